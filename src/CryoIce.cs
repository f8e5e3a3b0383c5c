using UnityEngine;

/// <summary>
/// Cryo's turret ice. On a hit it shatters into scatterCount fragments that fly out evenly around
/// the hit point, each dealing the ice's damage.
/// </summary>
public class CryoIce : Bullet
{
    public int scatterCount;
    [SerializeField] private string fragmentName = "CryoIceFragment";

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        if (enemy != null)
        {
            // 4 fragments leave 90 degrees apart, the first straight up.
            Vector2 scatterDirection = Vector2.up;
            for (int i = 0; i < scatterCount; i++)
            {
                Flare fragment = Pooling.Instance.SpawnFlare(fragmentName);
                fragment.myTransform.position = myTransform.position;
                fragment.Setup(damage, enemy, scatterDirection);
                scatterDirection = Static.VectorByRotateAngle(360f / scatterCount, scatterDirection);
            }
        }
        base.HitEnemy(enemy);
    }
}
