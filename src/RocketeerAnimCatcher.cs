    /*
     * Receives animation events from the Rocketeer model and forwards each one to the linked
     * RocketeerBehavior. ShootBothAoe fires launcher 0 and then launcher 1, and each shot counts
     * against the current AoE volley.
     */
    using UnityEngine;

    public class RocketeerAnimCatcher : MonoBehaviour
    {
        [SerializeField] RocketeerBehavior behavior;
        public void ShootBothAoe()
        {
            behavior.ShootAoeMissile(0);
            behavior.ShootAoeMissile(1);
        }

        public void ShootAoeRocket(int index)
        {
            behavior.ShootAoeMissile(index);
        }

        public void Attack2Finish()
        {
            behavior.Attack2Finish();
        }

        public void ShootHomingMissile(int index)
        {
            behavior.ShootHomingMissile(index);
        }   
    
    }
