/*
 * Stone used by MagboltBehavior. Each attack method sets the acceleration on one shot component,
 * then starts a charge coroutine that shows the charge effect for 0.25 s, fires and finally
 * deactivates the stone so SpawnStone can reuse it. Attack1 and Attack2 wait for the shot to
 * finish and play the dispart animation first; UltimateAttack deactivates straight after firing.
 */
using DG.Tweening;
using UnityEngine;

public class MagboltStone : Bullet
{
    [SerializeField] private Animator animator;
    [SerializeField] public AnimationClip gatherClip;
    [SerializeField] public AnimationClip dispartClip;
    [SerializeField] private GameObject chargeEffect;

    public UbhLinearLockOnShot lockOnShot;
    public UbhRandomLockOnShot spreadShot;
    public UbhCircleShot circleShot;

    private float speed;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void FixedUpdate()
    {
        // Resets the world rotation each physics step, so the stone stays upright while the
        // spinning container carries it around.
        this.myTransform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Empty, so hitting an enemy has no effect on the stone.
    /// </summary>
    public override void HitEnemy(BaseEnemy enemy = null) { }

    public float GatherStone(MagboltBehavior mb)
    {
        StartCoroutine(GatherAndRotate(gatherClip.length));
        // Returns the gather clip length so the caller can wait for it.
        return this.gatherClip.length;
    }

    private System.Collections.IEnumerator GatherAndRotate(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The integer range 21 to 27, divided by 10, gives 2.1 to 2.7; a random sign is then
        // applied.
        this.speed = Random.Range(21, 28) / 10f;
        this.speed *= Random.value < 0.5f ? -1 : 1;
    }

    public void StoneDispart()
    {
        animator.SetTrigger("Disappear");
        StartCoroutine(DisableAfterDispart());
    }
    private System.Collections.IEnumerator DisableAfterDispart()
    {
        yield return new WaitForSeconds(this.dispartClip.length);
        // Deactivating the stone also ends any coroutine still running on it.
        this.gameObject.SetActive(false);
    }

    public void Attack1(float accel)
    {
        this.lockOnShot._AccelerationSpeed = accel;
        StartCoroutine(ChargeAndLockOnShot());
    }
    private System.Collections.IEnumerator ChargeAndLockOnShot()
    {
        // Turning the effect off and then on restarts it even if it is still active.
        this.chargeEffect.gameObject.SetActive(false);
        this.chargeEffect.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        this.chargeEffect.gameObject.SetActive(false);
        this.lockOnShot.Shot();
        // The stone stays in place until the lock-on shot reports that it has finished.
        yield return new WaitUntil(() => !this.lockOnShot.IsShooting);
        this.StoneDispart();
    }

    public void Attack2(float accel)
    {
        this.spreadShot._AccelerationSpeed = accel;
        StartCoroutine(ChargeAndSpreadShot());
    }
    private System.Collections.IEnumerator ChargeAndSpreadShot ()
    {
        this.chargeEffect.gameObject.SetActive(false);
        this.chargeEffect.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        this.chargeEffect.gameObject.SetActive(false);
        this.spreadShot.Shot();
        yield return new WaitUntil(() => !this.spreadShot.IsShooting);
        this.StoneDispart();
    }

    public void UltimateAttack(float accel)
    {
        this.circleShot._AccelerationSpeed = accel;
        StartCoroutine(ChargeAndCircleShot());
    }

    private System.Collections.IEnumerator ChargeAndCircleShot()
    {
        this.chargeEffect.gameObject.SetActive(false);
        this.chargeEffect.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        this.chargeEffect.gameObject.SetActive(false);
        this.circleShot.Shot();
        this.gameObject.SetActive(false);
    }


}
