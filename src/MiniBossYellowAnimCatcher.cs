/*
 * Relays ShootAttack3 calls to the behavior so the shard guns fire.
 */
using UnityEngine;

public class MiniBossYellowAnimCatcher : MonoBehaviour
{
    [SerializeField] private MiniBossYellowBihavior behavior;

    public void ShootAttack3()
    {
        this.behavior.ShotAttack3();
    }
}
