/*
 * Runs phased boss fights and the pooled projectiles they fire. MobBehavior looks up hitboxes and
 * guns by child object name; Start fills those lookups, so calls that use names need Start to have
 * run first. Damage goes through TakeDamage, which lowers both the enemy's total health and the
 * current phase's share. When that share runs out, the phase's hitboxes explode, the index
 * advances, and either the next phase starts or BossDie runs. The move and rotate helpers wrap
 * DOTween tweens and record instance IDs while they run, so subclasses can poll them. Flare is the
 * pooled projectile base that CryoIceFragment extends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
/// <summary>
/// Counts broken hitboxes for one phase. StartPhase must reset the count before each phase.
/// </summary>
[System.Serializable]
public class MiniBossPhase
{
    public float phaseHealthPercento;
    public float invulnerableHitBoxDelay;
    public List<string> hitBoxNames = new List<string>();
    public List<string> phaseGuns = new List<string>();
    public List<DamagedPart> damagedParts = new List<DamagedPart>();
    public bool ableToSummonMob;
    public string summonWaveId;
    public string[] pathNames;
    int brokenPartCount;
    public MiniBossPhase() { }
    public void StartPhase()
    {
        brokenPartCount = 0;
    }
    /// <summary>
    /// Counts calls, not distinct hitboxes, so breaking the same hitbox twice counts twice. With
    /// three names, the third call returns true. With an empty list, the first call does.
    /// </summary>
    public bool HitBoxBroken(MiniBossHitBox hitBox)
    {
        ++brokenPartCount;
        if (brokenPartCount >= hitBoxNames.Count)
        {
            return true;
        }
        return false;
    }
}
public class MobBehavior : MonoBehaviour
{
    [SerializeField] protected Animator animator;
    protected Transform myTransform;
    protected BossMovement bossMovement;
    protected MobPhase currentPhase;
    protected int currentPhaseIndex;
    protected float maxX, maxY;
    [SerializeField] protected BaseEnemy baseEnemy;
    /// <summary>
    /// Keyed by child object name. Dictionary.Add throws on a duplicate, so hitbox names must be
    /// unique, and gun names as well.
    /// </summary>
    protected Dictionary<string, BossHitBox> hitboxes = new Dictionary<string, BossHitBox>();
    protected Dictionary<string, UbhBaseShot> guns = new Dictionary<string, UbhBaseShot>();
    [SerializeField] protected List<MobPhase> phases = new List<MobPhase>();
    /// <summary>
    /// These names are pool keys for the death and phase explosion effects that Awake prepares.
    /// </summary>
    protected string bossExplodeDie1 = "BossExplode_Die1";
    protected string bossExplodeDie2 = "BossExplode_Die2";
    protected string bossExplodeObject = "BossExplode_Object";
    protected string bossExplodePhase = "BossExplode_Phase";
    protected string miniBossDie = "Miniboss_Die";
    /// <summary>
    /// Holds instance IDs of transforms with a running tween, one entry per call. An object moved
    /// twice appears twice, and each completion removes one entry.
    /// </summary>
    protected List<int> movingObjects = new List<int>();
    protected List<int> rotatingObjects = new List<int>();
    public int CurrentPhaseIndex
    {
        get { return currentPhaseIndex; }
    }
    void Awake()
    {
        myTransform = transform;
        // Replaces any Animator assigned in the inspector with the first one found in the
        // children.
        animator = GetComponentInChildren<Animator>();
        baseEnemy = GetComponent<BaseEnemy>();
        bossMovement = GetComponent<BossMovement>();
        // Each effect is spawned from the Effects/ folder and handed back with zero delay, so its
        // first spawn happens in Awake. The object explosion is handled this way four times.
        Pooling.Instance.ReturnObject(bossExplodeDie1, Pooling.Instance.SpawnObject(bossExplodeDie1, "Effects/"), 0f);
        Pooling.Instance.ReturnObject(bossExplodeDie2, Pooling.Instance.SpawnObject(bossExplodeDie2, "Effects/"), 0f);
        Pooling.Instance.ReturnObject(bossExplodeObject, Pooling.Instance.SpawnObject(bossExplodeObject, "Effects/"), 0f);
        Pooling.Instance.ReturnObject(bossExplodeObject, Pooling.Instance.SpawnObject(bossExplodeObject, "Effects/"), 0f);
        Pooling.Instance.ReturnObject(bossExplodeObject, Pooling.Instance.SpawnObject(bossExplodeObject, "Effects/"), 0f);
        Pooling.Instance.ReturnObject(bossExplodeObject, Pooling.Instance.SpawnObject(bossExplodeObject, "Effects/"), 0f);
        Pooling.Instance.ReturnObject(bossExplodePhase, Pooling.Instance.SpawnObject(bossExplodePhase, "Effects/"), 0f);
        Pooling.Instance.ReturnObject(miniBossDie, Pooling.Instance.SpawnObject(miniBossDie, "Effects/"), 0f);

    }
    protected virtual void Start()
    {
        BossHitBox[] temp = GetComponentsInChildren<BossHitBox>();

        for (int i = 0; i < temp.Length; i++)
        {
            hitboxes.Add(temp[i].name, temp[i]);
        }

        UbhShotCtrl shotCtrl = GetComponent<UbhShotCtrl>();
        UbhBaseShot[] allGuns = transform.GetComponentsInChildren<UbhBaseShot>();

        for (int i = 0; i < allGuns.Length; i++)
        {
            // Each gun gets this object's shot controller before it is registered by name.
            allGuns[i].SetShotCtrl(shotCtrl);
            guns.Add(allGuns[i].name, allGuns[i]);
        }
        // GetObjCoordinate uses these bounds to turn positions into percentages.
        maxX = Static.MaxX;
        maxY = Static.MaxY;
        movingObjects.Clear();
        rotatingObjects.Clear();
    }
    protected virtual void OnEnable()
    {
        // Hides the damaged-state visuals of every phase, so the boss shows no damage each time it
        // is enabled.
        for (int i = 0; i < phases.Count; i++)
        {
            phases[i].DisableAllDamagedPart();
        }
    }
    public virtual void SpawnBoss()
    {
    }
    public virtual void SetBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
    }
    /// <summary>
    /// Phases must not be empty, or indexing phase 0 throws.
    /// </summary>
    public virtual void StartBehavior()
    {
        currentPhaseIndex = 0;
        currentPhase = phases[currentPhaseIndex];
        StartNewPhase();
        UIInGame.Instance.ShowBossHealthBar();
    }
    public virtual void StartNewPhase()
    {
    }
    public virtual void StartPhase()
    {
        currentPhase.StartPhase();
        // Runs with the default delay of 0, so the phase's own invulnerableHitBoxDelay decides
        // when the hitboxes open.
        StartCoroutine(EnableHitBox());
    }
    protected virtual void PhaseEnd()
    {
        baseEnemy.ExitAttackLoop();
        baseEnemy.ExitActionLoop();
    }
    #region move
    /// <summary>
    /// Shifts a stored path so its first point sits on the object's current position. Example:
    /// original (0,0),(2,1) with the object at (5,5) gives an offset of (5,5), so the result is
    /// (5,5),(7,6). An empty path throws at index 0.
    /// </summary>
    protected Vector3[] PathFromOriginalPath(string pathName, Transform objTransform)
    {
        Vector3[] originalPath = GameData.Instance.paths[pathName].path;
        Vector3[] desPath = new Vector3[originalPath.Length];
        desPath[0] = objTransform.position;
        Vector3 differenceVector = objTransform.position - originalPath[0];
        for (int i = 1; i < desPath.Length; ++i)
        {
            desPath[i] = originalPath[i] + differenceVector;
        }
        return desPath;
    }
    /// <summary>
    /// This short overload uses CatmullRom with OutQuad easing. The full overload's default ease is
    /// Linear, so the two give different motion.
    /// </summary>
    protected void MoveObject(Transform objTransform, Vector3[] path, float duration, System.Action onMoveFinish = null)
    {
        MoveObject(objTransform, path, duration, PathType.CatmullRom, Ease.OutQuad, onMoveFinish);
    }
    protected void MoveObject(Transform objTransform, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom, Ease ease = Ease.Linear, System.Action onMoveFinish = null)
    {
        int objId = objTransform.GetInstanceID();
        movingObjects.Add(objId);
        // Snaps the object to the path's first point so the tween starts there. Point 0 of
        // PathFromOriginalPath is already the current position.
        objTransform.position = path[0];
        objTransform.DOPath(path, duration, pathType, PathMode.Full3D, 5, Color.cyan).SetEase(ease)
            .OnComplete(() =>
            {
                movingObjects.Remove(objId);
                if (onMoveFinish != null)
                    onMoveFinish.Invoke();
            });
    }
    protected void MoveObjectLocal(Transform objTransform, Vector3[] path, float duration, System.Action onMoveFinish = null)
    {
        MoveObjectLocal(objTransform, path, duration, PathType.CatmullRom, Ease.OutQuad, onMoveFinish);
    }
    /// <summary>
    /// Same as MoveObject, but it works in parent-local space through localPosition and
    /// DOLocalPath.
    /// </summary>
    protected void MoveObjectLocal(Transform objTransform, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom, Ease ease = Ease.OutQuad, System.Action onMoveFinish = null)
    {
        int objId = objTransform.GetInstanceID();
        movingObjects.Add(objId);
        objTransform.localPosition = path[0];
        objTransform.DOLocalPath(path, duration, pathType, PathMode.Full3D, 5, Color.cyan).SetEase(ease)
            .OnComplete(() =>
            {
                movingObjects.Remove(objId);
                if (onMoveFinish != null)
                    onMoveFinish.Invoke();
            });
    }
    /// <summary>
    /// Expects the transform's GetInstanceID, the same key the move helpers store.
    /// </summary>
    protected bool IsObjectMoving(int id)
    {
        if (movingObjects.Contains(id))
        {
            return true;
        }
        return false;
    }
    #endregion
    #region coordinate
    protected Vector2 GetObjCoordinate(Transform objTransform)
    {
        Vector2 pos = objTransform.position;
        // Gives the position as a percentage of the bounds. With maxX 5, an x of 2.5 gives 50.
        return new Vector2(pos.x / maxX * 100, pos.y / maxY * 100);
    }
    #endregion
    #region rotate
    /// <summary>
    /// Sets an absolute clock-face heading. Hour 3 gives an angle of -90, so z is 90. Hour 6 gives
    /// z 0. Hour 12 gives z -180.
    /// </summary>
    protected void Rotate(Transform objTransform, int hour, float duration, System.Action actionOnFinish = null)
    {
        int objId = objTransform.GetInstanceID();
        rotatingObjects.Add(objId);
        float angle = hour * 30 - 180;
        objTransform.DORotate(new Vector3(0, 0, -angle), duration).OnComplete(() =>
        {
            rotatingObjects.Remove(objId);
            if (actionOnFinish != null)
                actionOnFinish.Invoke();
        });
    }
    /// <summary>
    /// Counter-clockwise is the same relative rotation with the degree negated.
    /// </summary>
    protected void Rotate(Transform objTransform, bool clockwise, float degree, float duration, System.Action actionOnFinish = null)
    {
        if (clockwise)
        {
            Rotate(objTransform, degree, duration, actionOnFinish);
        }
        else
        {
            Rotate(objTransform, -degree, duration, actionOnFinish);
        }
    }
    /// <summary>
    /// Relative turn: the target z is the current z minus degree. From z 90, a degree of 30 ends at
    /// 60. Because Unity's positive z turns counter-clockwise, a positive degree turns clockwise.
    /// </summary>
    protected void Rotate(Transform objTransform, float degree, float duration, System.Action actionOnFinish = null)
    {
        int objId = objTransform.GetInstanceID();
        rotatingObjects.Add(objId);
        objTransform.DORotate(new Vector3(0, 0, objTransform.eulerAngles.z - degree), duration).OnComplete(() =>
        {
            rotatingObjects.Remove(objId);
            if (actionOnFinish != null)
                actionOnFinish.Invoke();
        });

    }
    /// <summary>
    /// Treats local -up as the facing direction and turns it toward -desDiretion, which leaves
    /// local up pointing along desDiretion. The angle's sign is flipped when Static.AngleDir is
    /// positive. Offset is then added, and the result goes to the relative Rotate.
    /// </summary>
    protected void RotateToCoordinate(Transform objTransform, Vector2 desDiretion, float offset, float duration, System.Action actionOnFinish = null)
    {
        Vector2 currentDir = -objTransform.up;
        float angle = Vector2.Angle(currentDir, -desDiretion);
        if (Static.AngleDir(currentDir, -desDiretion) > 0)
        {
            angle = -angle;
        }
        angle += offset;
        Rotate(objTransform, angle, duration, actionOnFinish);
    }
    protected bool IsObjectRotating(int id)
    {
        if (rotatingObjects.Contains(id))
        {
            return true;
        }
        return false;
    }
    #endregion
    #region gun management
    /// <summary>
    /// Fires the gun, then waits until it stops shooting. A caller can yield on it to hold a
    /// sequence until the volley ends.
    /// </summary>
    protected IEnumerator Shoot(string gunName, float countDown = -1)
    {
        UbhBaseShot gun = guns[gunName];
        gun.Shot();
        yield return new WaitUntil(() => gun.IsShooting == false);
    }
    protected bool GunIsShooting(string gunName)
    {
        return guns[gunName].IsShooting;
    }
    #endregion
    #region hitbox management
    protected void ActiveInvulnerableHitBox(string hitBoxName)
    {
        hitboxes[hitBoxName].Init(this);
    }
    /// <summary>
    /// Phase health is max health times the percentage over 100. A max of 1000 at 40 gives 400. A
    /// missing hitbox name throws KeyNotFoundException.
    /// </summary>
    protected IEnumerator EnableHitBox(float invulnerableDelay = 0f)
    {
        float phaseHealth = (baseEnemy.health.MaxHealth * currentPhase.phaseHealthPercento) / 100;
        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            hitboxes[currentPhase.hitBoxNames[i]].Init(this);
        }
        if (invulnerableDelay > 0)
        {
            // A positive argument overwrites the phase's stored delay, so later runs of this phase
            // use the new value too.
            currentPhase.invulnerableHitBoxDelay = invulnerableDelay;
        }
        // Resets both the full and current phase health, so IsPhaseOver is false again as long as
        // the value is above zero.
        currentPhase.SetPhaseHealth(phaseHealth);
        yield return new WaitForSeconds(currentPhase.invulnerableHitBoxDelay);
        // The hitboxes stay invulnerable until the delay passes. Any invulnerable state Init sets
        // lasts that long.
        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            hitboxes[currentPhase.hitBoxNames[i]].invulnerable = false;
        }
    }
    protected void SetHitBoxInVulnerable(string hitBoxName, bool invulnerable)
    {
        hitboxes[hitBoxName].invulnerable = invulnerable;
    }
    #endregion
    /// <summary>
    /// Turns on every damaged visual listed for the current phase at once.
    /// </summary>
    public virtual void HitBoxBroken(Transform damagedPart, BossHitBox hitBox)
    {
        for (int i = 0; i < currentPhase.damagedParts.Count; i++)
        {
            for (int j = 0, length = currentPhase.damagedParts[i].damaged.Count; j < length; j++)
            {
                currentPhase.damagedParts[i].damaged[j].SetActive(true);
            }
        }
    }
    protected virtual void BossDie()
    {
        foreach (var gun in guns.Values)
        {
            gun.StopAllCoroutines();
        }
        // On the last wave, the player ship also stops firing, becomes invulnerable and is flagged
        // as ended.
        GameController.Instance.waveTiming = false;
        if (GameController.Instance.IsLastWave)
        {
            GameController.Instance.PlayerShip.ShipStopShooting();
            GameController.Instance.PlayerShip.invulnerable = true;
            GameController.Instance.PlayerShip.DisableAllHitBox();
            GameController.Instance.PlayerShip.gameEnd = true;
        }
        UIInGame.Instance.HideBossHealthBar();
    }
    public virtual void TakeDamage(float damage)
    {
        baseEnemy.health.TakeDamage(damage);
        float remainningPhaseHealth = currentPhase.TakeDamage(damage);
        // The UI gets the remaining fraction for the phase being hit. Overkill makes it negative:
        // 100 of 400 left, hit for 150, gives -50/400 = -0.125.
        UIInGame.Instance.SetBossHealth(currentPhaseIndex, remainningPhaseHealth);
        if (currentPhase.IsPhaseOver)
        {
            for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
            {
                var hitBox = hitboxes[currentPhase.hitBoxNames[i]];
                hitBox.HitBoxExplode();
            }
            // The index advances before the check. With three phases, finishing index 2 makes it
            // 3, which equals Count, so BossDie runs instead of a new phase.
            ++currentPhaseIndex;
            PhaseEnd();
            if (currentPhaseIndex >= phases.Count)
            {
                BossDie();
            }
            else
            {
                currentPhase = phases[currentPhaseIndex];
                StartNewPhase();
            }
        }
    }
}
#region huge mob phase
[System.Serializable]
public class MobPhase
{
    public float phaseHealthPercento;
    public float invulnerableHitBoxDelay;
    public List<string> hitBoxNames = new List<string>();
    public List<string> phaseGuns = new List<string>();
    public List<DamagedPart> damagedParts = new List<DamagedPart>();
    /// <summary>
    /// Both values stay 0 until SetPhaseHealth runs. That makes IsPhaseOver true, and a zero
    /// phaseHealth makes TakeDamage's float division give infinity or NaN.
    /// </summary>
    float currentPhaseHealth, phaseHealth;
    public MobPhase() { }
    public void StartPhase()
    {
    }
    public float PhaseHealth { get { return phaseHealth; } }
    public void SetPhaseHealth(float health)
    {
        currentPhaseHealth = health;
        phaseHealth = health;
    }
    public float TakeDamage(float damage)
    {
        currentPhaseHealth -= damage;
        // Returns the fraction of the phase's health left, not an absolute amount.
        return currentPhaseHealth / phaseHealth;
    }
    public bool IsPhaseOver { get { return currentPhaseHealth <= 0f; } }
    public void DisableAllDamagedPart()
    {
        for (int i = 0; i < damagedParts.Count; ++i)
        {
            for (int j = 0, length = damagedParts[i].damaged.Count; j < length; ++j)
            {
                damagedParts[i].damaged[j].SetActive(false);
            }
        }
    }
}
#endregion
#region cryo flare
/// <summary>
/// An ice shard that drifts, decelerates, can hit once, and fades back into the pool.
/// </summary>
public class CryoIceFragment : Flare
{
    bool hitable;
    float minSpeed = 0.3f;
    float speed = 10, duration = 3;
    Vector2 scatterDirection = Vector2.zero;
    void OnEnable()
    {
        // The collider stays off until Disappear enables it 0.1 seconds after Setup.
        boxCollider.enabled = false;
    }
    protected override void FixedUpdate()
    {
        Vector2 pos = myTransform.position;
        // Moves by direction times speed per physics step. The direction is not normalized, so its
        // length also scales the motion.
        pos += scatterDirection * speed * Time.fixedDeltaTime;
        myTransform.position = pos;
        if (speed > minSpeed)
        {
            // Speed decays 4% per physics step (5, 4.8, 4.608…) until it is at or below 0.3, then
            // holds.
            speed *= 0.96f;
        }
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // Any first trigger uses up hitable, whatever the other collider's tag, so the shard hits
        // only once.
        if (hitable)
        {
            hitable = false;
            if (collision.tag.Equals("Bullet"))
            {
                Bullet bullet = collision.GetComponent<Bullet>();
                if (bullet != null)
                {
                    bullet.HitEnemy(null);
                }
            }
            else if (collision.tag.Equals("Enemy"))
            {
                BaseEnemy enemy = collision.GetComponent<BaseEnemy>();
                enemy.TakeDamage(damage);
            }
            // Stopping Disappear keeps its fade from returning this shard to the pool a second
            // time after FlareExplode has returned it.
            StopAllCoroutines();
            FlareExplode();
        }
    }
    public override void Setup(float damage, params object[] pars)
    {
        base.Setup(damage, pars);
        // Resets alpha, because the previous fade left a pooled shard nearly transparent.
        spr.color = Color.white;
        // Overrides the field's initial 10, so each shard starts at 5.
        speed = 5;
        // pars[1] must hold a boxed Vector2, or the cast throws.
        scatterDirection = (Vector2)pars[1];
        Static.LookAtDirection2DMinus90(myTransform, myTransform.position + (Vector3)scatterDirection);
        StartCoroutine(Disappear());
        hitable = true;
    }
    IEnumerator Disappear()
    {
        yield return new WaitForSeconds(0.1f);
        boxCollider.enabled = true;
        float fadeOutTime = 0.5f;
        // With duration 3, waits 0.1 plus 2.4 seconds. The fade then drops alpha by 2 per second,
        // about 0.45 seconds from 1 down to 0.1, for roughly 2.95 seconds in all.
        yield return new WaitForSeconds(duration - fadeOutTime - 0.1f);
        Color color = spr.color;
        float fadeSpeed = 1 / fadeOutTime;
        do
        {
            color.a -= fadeSpeed * Time.deltaTime;
            spr.color = color;
            yield return null;
        } while (color.a > 0.1f);
        Pooling.Instance.ReturnFlare(this, 0f);
    }
}
#endregion
#region mob fight skill control 
#region flare
/// <summary>
/// Base for pooled projectiles. Awake caches the transform, collider and sprite that subclasses
/// use.
/// </summary>
public class Flare : MonoBehaviour
{
    protected Transform mytransform;
    public Transform myTransform
    {
        get { return mytransform; }
    }
    public BoxCollider2D boxCollider;
    protected SpriteRenderer spr;
    public float damage;
    protected Vector3 direction;
    public bool inPool;
    [SerializeField] protected string flareExplodeName = "BulletExplode";
    protected virtual void Awake()
    {
        mytransform = transform;
        boxCollider = GetComponent<BoxCollider2D>();
        spr = GetComponent<SpriteRenderer>();
    }
    protected virtual void FixedUpdate()
    {
    }
    public virtual void Setup(float damage, params object[] pars)
    {
        this.damage = damage;
    }
    public virtual void FlareExplode()
    {
        // The explosion effect is spawned at this position and returned after one second. The
        // flare itself goes back to the pool at once.
        Pooling.Instance.ReturnFlareExplode(Pooling.Instance.SpawnFlareExplode(flareExplodeName, myTransform.position), 1f);
        Pooling.Instance.ReturnFlare(this, 0f);
    }
    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
    }
}
#endregion
#endregion
