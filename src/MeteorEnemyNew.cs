using System.Collections;
using UnityEngine;

/// <summary>
/// A meteor of MeteorNew's volleys. It waits at the screen edge behind a warning line, then flies
/// straight along its direction and is removed once it has crossed the play area.
/// </summary>
public class MeteorEnemyNew : BaseEnemy
{
    [SerializeField] private LineRenderer aoeWarning;
    private Vector3 direction;
    private float speed;
    private float warningTime;
    private bool moving;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Speed is in units per second; the warning line fades over warningTime seconds.
    /// </summary>
    public void CreateMeteor(Vector3 direction, float speed, float warningTime)
    {
        this.direction = direction.normalized;
        this.speed = speed;
        this.warningTime = warningTime;
        moving = false;
        // A pooled meteor keeps the isInFormation its last kill set.
        isInFormation = false;
        enemyType = EnemyType.Meteor;
    }

    public void SetProp(float health)
    {
        this.health.SetHealth(health);
        this.health.SetMaxHealth(health);
    }

    public void ShowAoeWarning()
    {
        StartCoroutine(AoeWarning());
    }

    IEnumerator AoeWarning()
    {
        aoeWarning.gameObject.SetActive(true);
        aoeWarning.SetPosition(0, myTransform.position);
        aoeWarning.SetPosition(1, myTransform.position + direction * 30f);
        aoeWarning.widthMultiplier = 0.15f;
        do
        {
            aoeWarning.widthMultiplier -= 0.15f / warningTime * Time.deltaTime;
            yield return null;
        } while (aoeWarning.widthMultiplier > 0f);
        aoeWarning.gameObject.SetActive(false);
    }

    public void StartMove()
    {
        moving = true;
        inScreen = true;
    }

    void FixedUpdate()
    {
        if (moving)
        {
            myTransform.position += direction * speed * Time.fixedDeltaTime;
            Vector3 pos = myTransform.position;
            // Spawned just outside the edge and heading inward, so it is out only after crossing.
            if (Mathf.Abs(pos.x) > Static.MaxX + 3f || Mathf.Abs(pos.y) > Static.MaxY + 3f)
            {
                moving = false;
                GameController.Instance.RemoveEnemy(this, false);
            }
        }
    }

    public override void Die(bool killed = true)
    {
        base.Die(killed);
        moving = false;
        StopAllCoroutines();
        aoeWarning.gameObject.SetActive(false);
    }
}
