/*
 * Boss body that hands combat to a MobBehavior on the same object. Its box collider is disabled in
 * Awake, and trigger contact and direct damage are ignored here. StartSelfBehavior clamps the
 * shared boss difficulty into the configured range and passes it to the behavior's scaling. It
 * then starts the behavior and marks the boss on screen.
 */
using UnityEngine;

public class Boss : BaseEnemy {
    protected MobBehavior mobBehavior;

    protected override void Awake() {
        base.Awake();
        boxCollider.enabled = false;
        mobBehavior = GetComponent<MobBehavior>();
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnTriggerEnter2D(Collider2D collision) {
    }

    public void SpawnBoss() {
        mobBehavior.SpawnBoss();
    }

    public override void StartSelfBehavior() {
        // The clamped value is written back to GameController, so later reads see it. Example:
        // with a range of 1 to 5, a stored difficulty of 7 becomes 5 and a stored 0 becomes 1.
        if (GameController.Instance.bossDifficult < GameData.Instance.difficultScaling.minBossDifficult) {
            GameController.Instance.bossDifficult = GameData.Instance.difficultScaling.minBossDifficult;
        }
        else if (GameController.Instance.bossDifficult > GameData.Instance.difficultScaling.maxBossDifficult) {
            GameController.Instance.bossDifficult = GameData.Instance.difficultScaling.maxBossDifficult;
        }
        mobBehavior.SetBossScaling(GameData.Instance.difficultScaling, GameController.Instance.bossDifficult);
        mobBehavior.StartBehavior();
        inScreen = true;
    }

    public override void TakeDamage(float damage) {
    }

    protected override void OnBecameVisible() {
        inScreen = true;
    }

    protected override void OnBecameInvisible() {
        inScreen = false;
    }
}
