/*
 * Moves as a base Bullet and returns itself to the pool by object name once below y = -15.
 */
using DG.Tweening;
using UnityEngine;

public class VisionElectricBall : Bullet
{
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (myTransform.position.y < -15f)
        {
            Pooling.Instance.ReturnObject(this.gameObject.name, this.gameObject, 0f);
        }
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {

    }
}
