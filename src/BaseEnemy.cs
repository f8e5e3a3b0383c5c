/*
 * Core enemy component that holds an enemy's stats, health and set of behavior components, and
 * reacts to bullets and the player's ship while it is visible on screen. SetProp configures health
 * and bullet speed from difficulty data and adds one behavior component per listed BehaviorType.
 * isFree then polls those components along with isDoingSomething. TakeDamage drives a short alpha
 * flash on a flash renderer and, when health reports a kill, spawns a pooled explosion and
 * notifies the game controller. Bob moves the first child up and down in a coroutine, and the
 * animation helpers turn named states into Animator parameters.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class BaseEnemy : MonoBehaviour
{
    [HideInInspector]
    public string enemyName = string.Empty;
    private Transform mytransform;
    public Transform myTransform
    {
        get { return mytransform; }
    }

    public BoxCollider2D boxCollider;

    [SerializeField]
    protected Animator animator;
    [SerializeField]
    protected string bulletName = "EnemyBullet";
    [SerializeField]
    protected string explodeEffectName = "EnemyExplode";
    [SerializeField]
    protected float bulletSpeed;

    /// <summary>
    /// Set by OnBecameVisible and cleared by OnBecameInvisible; collisions are ignored while it is
    /// false.
    /// </summary>
    public bool inScreen;
    /// <summary>
    /// Extra busy flag checked by isFree on top of the behaviors' own states; Dive.LastDive clears
    /// it before waiting for the enemy to become free.
    /// </summary>
    public bool isDoingSomething;

    public EnemyType enemyType;
    public EnemySlot enemySlot;
    public int damage;
    /// <summary>
    /// Health provider whose TakeDamage result decides whether this enemy dies; it must be assigned
    /// before SetProp or TakeDamage run.
    /// </summary>
    public IHealth health;

    /// <summary>
    /// One component per BehaviorType, filled by SetProp. Entries persist across SetProp calls, so
    /// a reused enemy keeps earlier behaviors.
    /// </summary>
    public Dictionary<BehaviorType, EnemyBehavior> behaviors = new Dictionary<BehaviorType, EnemyBehavior>();

    [SerializeField]
    protected SpriteRenderer flashRenderer;
    protected bool flashing;
    /// <summary>
    /// Alpha the flash renderer jumps to on a hit; it also scales the per-frame fade step.
    /// </summary>
    protected float maxFlashAlpha = 1;

    public bool isInFormation;

    // Bob
    protected bool isBobing;
    [SerializeField]
    protected float bobOffset = 0.125f;
    [SerializeField]
    protected float bobSpeed = 0.55f;
    /// <summary>
    /// Read when the bob coroutine ends, so the value from the latest Bob call decides whether the
    /// model eases back to 0.
    /// </summary>
    protected bool backToZero = false;

    public int goldCarry = 0;

    protected virtual void Awake()
    {
        mytransform = transform;
    }

    protected virtual void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
    }

    protected virtual void OnDisable()
    {

    }

    /// <summary>
    /// Both branches fetch a component without a null check, so objects tagged Bullet or Ship must
    /// carry a Bullet or ShipController.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (inScreen)
        {
            if (collision.tag.Equals("Bullet"))
            {
                Bullet bullet = collision.GetComponent<Bullet>();
                // The bullet is told about the hit before the damage is applied, using the damage
                // value read from the same bullet.
                bullet.HitEnemy(this);
                TakeDamage(bullet.damage);
            }
            else if (collision.tag.Equals("Ship"))
            {
                collision.GetComponent<ShipController>().ShipGetHit();
            }
        }
    }

    public virtual void Action(params object[] args)
    {

    }

    public virtual void ActionEnd(params object[] args)
    {

    }

    public virtual void StartSelfBehavior()
    {

    }

    public virtual void TakeDamage(float damage)
    {
        // The flash and hit sound play on every hit, including the killing one.
        HitFlash();
        InGameSound.Instance.MiniBossGetHit();
        // decrease health
        if (health.TakeDamage(damage))
        {
            // Reached when health.TakeDamage returns true. The pooled explosion goes back to the
            // pool after 1.5 s, and the kill is recorded under ENEMY_NAME.DIVER whatever the enemy
            // type.
            GameObject explode = Pooling.Instance.SpawnObject(explodeEffectName, myTransform.position, true, "Effects/");
            Pooling.Instance.ReturnObject(explodeEffectName, explode, 1.5f);
            GameController.Instance.EnemyDie(this);
            QuestDataCollection.Instance.KilledEnemy(ENEMY_NAME.DIVER);
        }
    }

    protected void HitFlash()
    {
        // A new flash starts only when none is running and the previous one has fully faded, so
        // rapid hits during the fade do not restart it. The active check is needed because
        // coroutines cannot start on an inactive object.
        if (flashRenderer && !flashing && flashRenderer.color.a <= 0)
        {
            if (gameObject.activeSelf)
            {
                Color color = flashRenderer.color;
                color.a = maxFlashAlpha;
                flashRenderer.color = color;
                flashing = true;
                StartCoroutine(EnemyHitFlash());
            }
        }
    }

    IEnumerator EnemyHitFlash()
    {
        // The step is applied once per rendered frame and is based on the physics step, not frame
        // time. With a 0.02 s fixed step and alpha 1, each frame removes 0.2, so the flash lasts
        // five frames.
        float fadeOutSpeed = 10 * Time.fixedDeltaTime * maxFlashAlpha;
        Color color = flashRenderer.color;
        do
        {
            color.a -= fadeOutSpeed;
            flashRenderer.color = color;
            yield return null;
        } while(color.a > 0 && flashRenderer != null);
        // Alpha is forced to exactly 0 so the next HitFlash passes its alpha <= 0 check.
        color.a = 0;
        flashRenderer.color = color;
        flashing = false;
    }

    public void SetPreference()
    {
        // Takes the Animator from the first child and leaves it off until the enemy first becomes
        // visible.
        animator = myTransform.GetChild(0).GetComponent<Animator>();
        animator.enabled = false;
    }

    public void Init(Enemy enemy, EnemySlot enemySlot)
    {
        // animator must already be assigned, either serialized or by SetPreference.
        animator.enabled = false;

        enemyType = enemy.enemyType;
        // Only Creep and BigCreep look up their flash renderer here. The first child
        // SpriteRenderer named Flash is made transparent and used for hit flashes; other types
        // keep the serialized one.
        if (enemyType.Equals(EnemyType.Creep) || enemyType.Equals(EnemyType.BigCreep))
        {
            SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < srs.Length; i++)
            {
                if (srs[i].gameObject.name == "Flash")
                {
                    Color color = srs[i].color;
                    color.a = 0;
                    srs[i].color = color;
                    this.flashRenderer = srs[i];
                    break;
                }
            }
        }
    }

    public void SetProp(Enemy enemy, MobBehaviorDifficult difficult, EnemySlot es, DifficultScaling difficultScaling)
    {
        enemyType = enemy.enemyType;
        health.SetHealth(enemy.baseHP);
        health.SetMaxHealth(enemy.baseHP);

        isInFormation = false;

        bulletSpeed = difficultScaling.bulletSpeed * difficult.bulletSpeed;

        goldCarry = 0;

        // The slot is copied into a fresh instance, so later changes to the passed slot do not
        // reach this enemy.
        enemySlot = new EnemySlot();
        enemySlot.Copy(es);

        // Types already in the dictionary are skipped, which also ignores duplicates in the list.
        // Types not listed are left untouched, and ones without a case fall to default.
        for (int i = 0; i < enemy.behaviors.Count; i++)
        {
            if (!behaviors.ContainsKey(enemy.behaviors[i]))
            {
                switch (enemy.behaviors[i])
                {
                    case BehaviorType.Shoot:
                        behaviors.Add(BehaviorType.Shoot, gameObject.AddComponent<Attack>());
                        break;
                    case BehaviorType.Dive:
                        behaviors.Add(BehaviorType.Dive, gameObject.AddComponent<Dive>());
                        // Right after the Dive component is created, the virtual SetDiverType hook
                        // is called, letting subclasses pick a diver type before any dive stats
                        // are set.
                        SetDiverType((Dive)behaviors[BehaviorType.Dive]);
                        break;
                    case BehaviorType.Stalk:
                        behaviors.Add(BehaviorType.Stalk, gameObject.AddComponent<Stalk>());
                        break;
                    case BehaviorType.Retreat:
                        behaviors.Add(BehaviorType.Retreat, gameObject.AddComponent<Retreat>());
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public virtual void ReassignMobBevior(MobBehaviorDifficult mobDifficult, DifficultScaling difficultScaling, float bulletSpeedMod)
    {
        // Same product as in SetProp with an extra multiplier: 2 × 1.5 × 0.5 gives 1.5.
        bulletSpeed = difficultScaling.bulletSpeed * mobDifficult.bulletSpeed * bulletSpeedMod;
    }

    protected virtual void SetDiverType(Dive dive)
    {
        dive.diverType = Dive.DiverType.Normal;
    }

    protected virtual void SetAttackType()
    {

    }

    protected virtual void SetStalkType()
    {

    }

    protected virtual void OnBecameVisible()
    {
        // Follows the renderer's visibility to any camera; the animator switched off in Init and
        // SetPreference turns on here.
        animator.enabled = true;
        inScreen = true;
    }

	protected virtual void OnBecameInvisible()
	{
        inScreen = false;
	}

    public virtual void Die(bool killed = true)
    {
        // Stops bobbing with the model easing back to 0, and hides any flash in progress so no
        // half-faded flash remains.
        Bob(false, true);
        if (flashRenderer != null)
        {
            Color color = flashRenderer.color;
            color.a = 0;
            flashRenderer.color = color;
        }
        flashing = false;
    }

    public virtual bool isFree
    {
        get
        {
            // Free only when every behavior reports free and isDoingSomething is off; with no
            // behaviors, only the flag counts.
            bool isFree = true;

            foreach(EnemyBehavior behavior in behaviors.Values)
            {
                if (!behavior.isFree())
                {
                    isFree = false;
                    break;
                }
            }

            return isFree && !isDoingSomething;
        }
    }

    public void Bob(bool start = true, bool backToZero = true)
    {
        this.backToZero = backToZero;
        // Starting while a bob is already running only updates backToZero. Stopping just clears
        // the flag, and the coroutine exits after its current frame.
        if (start)
        {
            if (!isBobing)
            {
                isBobing = true;
                StartCoroutine(Bobing());
            }
        }
        else
        {
            isBobing = false;
        }
    }

    IEnumerator Bobing()
    {
        // Moves the first child's local y between about -offset and +offset. It slows in the outer
        // half of the swing and speeds up when heading back toward the middle.
        Transform model = myTransform.GetChild(0);
        float offset = this.bobOffset;
        float bobMaxSpeed = this.bobSpeed;
        float bobSpeed = bobMaxSpeed;
        // Acceleration is maxSpeed squared over offset: with the defaults 0.55 and 0.125 it is
        // 0.55 × 0.55 / 0.125 = 2.42 units per second squared.
        float bobAccelration = bobMaxSpeed / (offset / bobMaxSpeed);
        bool movingUp = false;
        do
        {
            Vector3 position = model.localPosition;
            var newValue = bobSpeed * Time.deltaTime;
            if (movingUp)
            {
                position.y += newValue;
            }  
            else
            {
                position.y -= newValue;
            }
            var y = position.y;
            // While moving up, passing offset/2 starts decelerating and passing offset turns the
            // model down; below -offset/2 it still gains speed toward the centre. The downward
            // branch mirrors this.
            if (movingUp)
            {
                if (y > offset / 2)
                {
                    bobSpeed += (-bobAccelration) * Time.deltaTime;
                    if(y > offset)
                    {
                        movingUp = false;
                    }
                }
                else if(y < -offset / 2)
                {
                    bobSpeed += bobAccelration * Time.deltaTime;
                }
            }
            else
            {
                if (y > offset / 2)
                {
                    bobSpeed += bobAccelration * Time.deltaTime;
                }                    
                else if(y < -offset / 2)
                {
                    bobSpeed += (-bobAccelration) * Time.deltaTime;
                    if (y < -offset)
                    {
                        movingUp = true;
                    }
                }
            }
            model.localPosition = position;
            yield return null;
        } while (isBobing && model != null);
        if (backToZero)
        {
            // Tweens the model back to local y 0 over 0.2 s with DOTween.
            model.DOLocalMoveY(0, 0.2f);
        }
    }    

    #region Animation
    /// <summary>
    /// The overloads all funnel into the version taking an index, passing 0 and defaulting any
    /// flags they do not take.
    /// </summary>
    public void PlayAnimationState(AnimatorState state)
    {
        PlayAnimationState(state, false);
    }

    public void PlayAnimationState(AnimatorState state, bool looping = false)
    {
        PlayAnimationState(state, 0, looping, false, false);
    }

    public void PlayAnimationState(AnimatorState state, bool looping = false, bool hasFinishAnimation = false, bool hasStartAnimation = false)
    {
        PlayAnimationState(state, 0, looping, hasFinishAnimation, hasStartAnimation);
    }

    /// <summary>
    /// exitLoop is forwarded as the HasEnd parameter, so it marks an end animation rather than
    /// leaving a loop.
    /// </summary>
    public void PlayAnimationState(AnimatorState state, int index = 0, bool loop = false, bool exitLoop = false, bool hasStartAnimation = false)
    {
        switch (state)
        {
            // Set the animator back to the default
            case AnimatorState.Idle:
                // Idle and Flying reset the same five bools and differ only in Flying.
                animator.SetBool("Dead", false);
                animator.SetBool("Stunned", false);
                animator.SetBool("Flying", false);
                animator.SetBool("AttackLoop", false);
                animator.SetBool("ActionLoop", false);
                break;
            case AnimatorState.Flying:
                animator.SetBool("Dead", false);
                animator.SetBool("Stunned", false);
                animator.SetBool("Flying", true);
                animator.SetBool("AttackLoop", false);
                animator.SetBool("ActionLoop", false);
                break;
            case AnimatorState.Dead:
                // Dead and Stunned set their bool and fire a trigger but leave the other bools as
                // they were.
                animator.SetBool("Dead", true);
                animator.SetTrigger("Die");
                break;
            case AnimatorState.Stunned:
                animator.SetBool("Stunned", true);
                animator.SetTrigger("Stun");
                animator.SetInteger("AnimIndex", index);
                break;
            // Available for attack transitions
            case AnimatorState.Attack:
                TriggerAttack(index, loop, exitLoop, hasStartAnimation);
                break;
            // Available for action transitions
            case AnimatorState.Action:
                animator.SetBool("Stunned", false);
                TriggerAction(index, loop, exitLoop, hasStartAnimation);
                break;
        }
    }

    public void TriggerAttack(int index, bool looping = false, bool hasFinishAnimation = false, bool hasStartAnimation = false)
    {
        // Parameters are set before the triggers so a transition taken on Attack or SubAttack sees
        // the new index and flags.
        animator.SetBool("AttackLoop", looping);
        animator.SetBool("HasEnd", hasFinishAnimation);
        animator.SetBool("HasStart", hasStartAnimation);
        animator.SetInteger("AttackIndex", index);
        animator.SetTrigger("SubAttack");
        animator.SetTrigger("Attack");
    }

    /// <summary>
    /// Use this to exit a looping attack and go back to the regular attack flow
    /// </summary>
    public void ExitAttackLoop()
    {
        animator.SetBool("AttackLoop", false);
    }

    public void TriggerAction(int index, bool looping = false, bool hasFinishAnimation = false, bool hasStartAnimation = false)
    {
        animator.SetBool("ActionLoop", looping);
        animator.SetBool("HasEnd", hasFinishAnimation);
        animator.SetBool("HasStart", hasStartAnimation);
        animator.SetInteger("ActionIndex", index);
        animator.SetTrigger("SubAction");
        animator.SetTrigger("Action");
    }

    /// <summary>
    /// Use this to exit a looping action and go back to the regular action flow
    /// </summary>
    public void ExitActionLoop()
    {
        animator.SetBool("ActionLoop", false);
    }

    public float GetCurrentAnimStateDuration()
    {
        // Length in seconds of the state currently playing on layer 0.
        return animator.GetCurrentAnimatorStateInfo(0).length;
    }

    public string GetCurrentAnimation()
    {
        // Reads the first clip of layer 0 and returns an empty string when that clip is null.
        if (animator.GetCurrentAnimatorClipInfo(0)[0].clip)
        {
            return animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
        } 
        else
        {
            return "";
        }        
    }

    public float GetAnimtionLengthByName(string animationName)
    {
        float length = 0;
        RuntimeAnimatorController controller = animator.runtimeAnimatorController;
        // Linear search over all clips of the controller; the first name match wins, and 0 is
        // returned when none matches.
        for(int i = 0; i < controller.animationClips.Length; i++)
        {
            if (controller.animationClips[i].name.Equals(animationName))
            {
                length = controller.animationClips[i].length;
                break;
            }
        }
        return length;
    }
    #endregion
}
