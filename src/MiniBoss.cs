/*
 * Miniboss root enemy. It fetches its MinibossBehavior in Start and, when told to start, clamps
 * the shared boss difficulty into the configured range, applies the scaling and then starts the
 * behavior.
 */
using UnityEngine;

public class MiniBoss : BaseEnemy
{
    protected MinibossBehavior mobBehavior;

    protected override void Awake ()
    {
        base.Awake();
        this.boxCollider.enabled = false;
    }

    protected override void Start()
    {
        base.Start();
        this.mobBehavior = this.GetComponent<MinibossBehavior>();
    }

    public override void Die(bool killed = true)
    {
        AnalyticDataCollector.Instance.analIngame.KillEnemy("MiniBoss");
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    public override void StartSelfBehavior()
    {
        // Example: with a range of 2 to 8, a difficulty of 10 is written back as 8 before scaling.
        if (GameController.Instance.bossDifficult < GameData.Instance.difficultScaling.minBossDifficult)
            GameController.Instance.bossDifficult = GameData.Instance.difficultScaling.minBossDifficult;
        else if (GameController.Instance.bossDifficult > GameData.Instance.difficultScaling.maxBossDifficult)
            GameController.Instance.bossDifficult = GameData.Instance.difficultScaling.maxBossDifficult;

        // Scaling must come before StartBehavior, because the phases read the values it sets.
        this.mobBehavior.SetMiniBossScaling(GameData.Instance.difficultScaling, GameController.Instance.bossDifficult);
        this.mobBehavior.StartBehavior();
        this.inScreen = true;
    }
}
