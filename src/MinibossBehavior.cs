/*
 * Runs a miniboss through its serialized phases in list order. Start indexes every child
 * MiniBossHitBox and UbhBaseShot by GameObject name, and StartBehavior begins phase 0. Each phase
 * gives a share of the BaseEnemy's max health to its named hit boxes, which become damageable
 * after the phase's delay. When the phase reports a broken hit box as final, the next phase
 * starts, or BossDie runs once no phases remain. Subclasses build attacks from the protected
 * helpers, which tween or rotate transforms with DOTween while tracking busy objects by instance
 * ID, and which fire guns by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MinibossBehavior : MonoBehaviour
{
    #region Basic components

    [SerializeField] protected Animator animator;
    /// <summary>
    /// Cached in Awake and exposed read-only through myTransform.
    /// </summary>
    protected Transform mytransform;
    protected BossMovement bossMovement;

    /// <summary>
    /// StartBehavior and HitBoxBroken always set these two together, so currentPhase is
    /// phases[currentPhaseIndex] while the index is in range.
    /// </summary>
    protected MiniBossPhase currentPhase;
    protected int currentPhaseIndex;
    protected float maxX;
    protected float maxY;
    protected BaseEnemy baseEnemy;
    /// <summary>
    /// Both dictionaries are keyed by child GameObject name, so two hit boxes or two guns with the
    /// same name make Dictionary.Add throw in Start.
    /// </summary>
    protected Dictionary<string, MiniBossHitBox> hitboxes = new Dictionary<string, MiniBossHitBox>();
    protected Dictionary<string, UbhBaseShot> guns = new Dictionary<string, UbhBaseShot>();
    /// <summary>
    /// The count of entries decides how many phases must be cleared before BossDie runs.
    /// </summary>
    [SerializeField] protected List<MiniBossPhase> phases = new List<MiniBossPhase>();

    /// <summary>
    /// These are pool keys for effect prefabs loaded from the Effects/ folder.
    /// </summary>
    protected string bossExplodeDie1 = "MiniBoss_Die1";
    protected string bossExplodeDie2 = "MiniBoss_Die2";
    protected string bossExplodeObject = "BossExplode_Object";
    protected string bossExplodePhase = "BossExplode_Phase";
    protected string miniBossDie = "Miniboss_Die";

    


    #endregion

    public Transform myTransform
    {
        get { return mytransform; }
    }

    private void Awake()
    {
        mytransform = transform;
        animator = GetComponentInChildren<Animator>();
        baseEnemy = GetComponent<BaseEnemy>();
        bossMovement = GetComponent<BossMovement>();
        // Each effect is spawned from Effects/ and handed straight back to the pool. The object
        // explosion, which HitBoxBroken spawns for each broken part, is cycled through four times.
        Pooling.Instance.ReturnObject(bossExplodeDie1, Pooling.Instance.SpawnObject(bossExplodeDie1, "Effects/"));
        Pooling.Instance.ReturnObject(bossExplodeDie2, Pooling.Instance.SpawnObject(bossExplodeDie2, "Effects/"));
        Pooling.Instance.ReturnObject(bossExplodeObject, Pooling.Instance.SpawnObject(bossExplodeObject, "Effects/"));
        Pooling.Instance.ReturnObject(bossExplodeObject, Pooling.Instance.SpawnObject(bossExplodeObject, "Effects/"));
        Pooling.Instance.ReturnObject(bossExplodeObject, Pooling.Instance.SpawnObject(bossExplodeObject, "Effects/"));
        Pooling.Instance.ReturnObject(bossExplodeObject, Pooling.Instance.SpawnObject(bossExplodeObject, "Effects/"));
        Pooling.Instance.ReturnObject(bossExplodePhase, Pooling.Instance.SpawnObject(bossExplodePhase, "Effects/"));
        Pooling.Instance.ReturnObject(miniBossDie, Pooling.Instance.SpawnObject(miniBossDie, "Effects/"));

    }

    protected virtual void Start()
    {
        // Hit boxes are looked up later by the names listed in each phase's hitBoxNames, so those
        // names must match child GameObject names exactly.
        MiniBossHitBox[] childHitBoxes = GetComponentsInChildren<MiniBossHitBox>();
        for (int i = 0; i < childHitBoxes.Length; ++i){
            hitboxes.Add(childHitBoxes[i].name, childHitBoxes[i]);
        }

        UbhShotCtrl coreShotCtrl = GetComponent<UbhShotCtrl>();
        UbhBaseShot[] allGuns = transform.GetComponentsInChildren<UbhBaseShot>();
        for (int i = 0; i < allGuns.Length; i++)
        {
            // Every child gun is bound to this object's UbhShotCtrl before it is stored, so Shoot
            // and subclasses can fire any of them by name.
            allGuns[i].SetShotCtrl(coreShotCtrl);
            guns.Add(allGuns[i].name, allGuns[i]);
        }
        

        // These screen bounds are the 100% reference for GetObjCoordinate.
        maxX = Static.MaxX;
        maxY = Static.MaxY;
        movingObjects.Clear();
        rotatingObjects.Clear();

    }

    /// <summary>
    /// This is an empty hook that subclasses override to read difficulty scaling.
    /// </summary>
    public virtual void SetMiniBossScaling(DifficultScaling difficultScaling, float myDifficult){}

    public virtual void StartBehavior(){
        // The method resets to the first phase and calls StartNewPhase, which a subclass may
        // override to start its own attack coroutines instead.
        currentPhaseIndex = 0;
		currentPhase = phases[currentPhaseIndex];
        StartNewPhase();
    }

    public virtual void StartNewPhase(){
        currentPhase.StartPhase();
        StartCoroutine(EnableHitBox());
    }

    /// <summary>
    /// Its body is the same as StartNewPhase, so a subclass that overrides StartNewPhase can still
    /// run the base phase setup by calling StartPhase.
    /// </summary>
    public virtual void StartPhase()
    {
        currentPhase.StartPhase();
        StartCoroutine(EnableHitBox());
    }

    /// <summary>
    /// Stops the BaseEnemy attack and action loops. HitBoxBroken calls it before choosing either
    /// the next phase or death.
    /// </summary>
    protected virtual void PhaseEnd(){
        baseEnemy.ExitAttackLoop();
        baseEnemy.ExitActionLoop();
    }

    #region Cac ham dung trong di chuyen Miniboss

    /// <summary>
    /// The returned path keeps the stored path's shape but starts at the object. For example, with
    /// path (0,5),(2,5) and the object at (1,3), the offset is (1,-2) and the result is
    /// (1,3),(3,3).
    /// </summary>
    protected Vector3[] PathFromOriginalPath(string pathName, Transform objTransform){
        Vector3[] path = GameData.Instance.paths[pathName].path;
        Vector3[] shiftedPath = new Vector3[path.Length];
        shiftedPath[0] = objTransform.position;
        Vector3 offset = objTransform.position - path[0];
        for (int i = 1; i < shiftedPath.Length; i++)
        {
            shiftedPath[i] = path[i] + offset;
        }
        return shiftedPath;
		
    }

    /// <summary>
    /// This short overload uses CatmullRom with Ease.OutQuad, not the Linear default of the long
    /// overload.
    /// </summary>
    protected void MoveObject(Transform objTransform, Vector3[] path, float duration, Action onMoveFinish = null ){
        MoveObject(objTransform, path, duration, PathType.CatmullRom, Ease.OutQuad, onMoveFinish);
    }

    protected void MoveObject(Transform objTransform, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom, Ease ease = Ease.Linear, Action onMoveFinish = null)
    {
        // The object snaps to path[0] first. Its instance ID stays in movingObjects until
        // OnComplete, so IsObjectMoving reports it as busy for the whole tween. The list allows
        // duplicates and Remove drops one entry, so an object tweened twice stays busy until both
        // tweens finish.
        int objId = objTransform.GetInstanceID();
        movingObjects.Add(objId);
        objTransform.position = path[0];
        objTransform.DOPath(path, duration, pathType, PathMode.Full3D, 5, Color.cyan).SetEase(ease).OnComplete(() =>
        {
            movingObjects.Remove(objId);
            if (onMoveFinish != null) onMoveFinish.Invoke();
        });
    }

    protected void MoveObjectLocal(Transform objTransform, Vector3[] path, float duration, Action onMoveFinish = null){
        MoveObjectLocal(objTransform, path, duration, PathType.CatmullRom, Ease.OutQuad, onMoveFinish);
    }

    /// <summary>
    /// Works like MoveObject, but the path and the snap are in localPosition, relative to the
    /// parent.
    /// </summary>
    protected void MoveObjectLocal(Transform objTransform, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom, Ease ease = Ease.OutQuad, Action onMoveFinish = null)
    {
        int objId = objTransform.GetInstanceID();
        movingObjects.Add(objId);
        objTransform.localPosition = path[0];
        objTransform.DOLocalPath(path, duration, pathType, PathMode.Full3D, 5, Color.cyan).SetEase(ease).OnComplete(() =>
        {
            movingObjects.Remove(objId);
            if (onMoveFinish != null) onMoveFinish.Invoke();
        });
    }

    protected List<int> movingObjects = new List<int>();
    protected bool IsObjectMoving(int id)
    {
        if (movingObjects.Contains(id))
        {
            return true;
        }
        return false;
    }
    #endregion

    #region Cac ham dung trong di chuyen xoay boi Miniboss, tao va chay hanh dong cua miniboss, ...
    
    /// <summary>
    /// Gives the position as a percentage of the screen bounds. For example, x = 2.5 with maxX = 5
    /// gives 50.
    /// </summary>
    protected Vector2 GetObjCoordinate(Transform objTransform)
    {
        Vector2 objPos = objTransform.position;
        return new Vector2(objPos.x / maxX * 100, objPos.y / maxY * 100);
    }

    #region Cac loai xoay theo thoi gian

    protected List<int> rotatingObjects = new List<int>();
    /// <summary>
    /// Converts a clock hour into a z angle. Hour 3 gives angle -90 and targets z 90, hour 6
    /// targets z 0, and hour 12 targets z -180. The rotating ID is tracked the same way as
    /// movingObjects.
    /// </summary>
    protected void Rotate(Transform objTransform, int hour, float duration, Action actionOnFinish = null)
    {
     
        int objId = objTransform.GetInstanceID();
        rotatingObjects.Add(objId);
        float angle = hour * 30 - 180;
        objTransform.DORotate(new Vector3(0, 0, -angle), duration).OnComplete(() =>
        {
            rotatingObjects.Remove(objId);
            if (actionOnFinish != null) actionOnFinish.Invoke();
        });
    }

    /// <summary>
    /// Clockwise passes degree unchanged, because the float Rotate subtracts it from z.
    /// Counterclockwise negates it.
    /// </summary>
    protected void Rotate(Transform objTransform, bool clockwise, float degree, float duration, Action actionOnFinish = null){
        if (clockwise){
            Rotate(objTransform, degree, duration, actionOnFinish);
        }else{
            Rotate(objTransform, -degree, duration, actionOnFinish);
        }
    }

    protected void Rotate(Transform objTransform, float degree, float duration, Action actionOnFinish = null)
    {
        int objId = objTransform.GetInstanceID();
        rotatingObjects.Add(objId);
        // The target is the current z minus degree, so a positive degree turns clockwise. For
        // example, z 90 with degree 30 tweens to z 60.
        objTransform.DORotate(new Vector3(0, 0, objTransform.eulerAngles.z - degree), duration).OnComplete(() =>
        {
            rotatingObjects.Remove(objId);
            if (actionOnFinish != null) actionOnFinish.Invoke();
        });
    }

    protected void RotateToCoordinate(Transform objTransform, Vector2 desDiretion, float offset, float duration, Action actionOnFinish = null)
    {
        // Measures the unsigned angle between the object's down vector and the reversed target
        // direction. The sign is flipped when Static.AngleDir is positive, and the offset is added
        // before the float Rotate subtracts the result from z.
        float angle = Vector2.Angle(-objTransform.up, -desDiretion);
        if (Static.AngleDir(-objTransform.up, -desDiretion) > 0){
            angle = -angle;
        }
        angle = angle + offset;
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

    #region Shooting, AddAction

    /// <summary>
    /// Fires the named gun and finishes once IsShooting turns false, so callers can yield on it to
    /// chain attacks. A name missing from guns throws KeyNotFoundException.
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

    #endregion

    #region Invunerable and broke HitBox

    protected void ActiveInvulnerableHitBox(string hitBoxName)
    {
        // Calls the named hit box's Init with a health of 0.
        hitboxes[hitBoxName].Init(this, 0);
    }

    // tạo lượng máu phase dropheal cho hitboxes
    protected IEnumerator EnableHitBox(float invulnerableDelay = 0)
    {
        // The phase's share of the boss's max health is split evenly. For example, MaxHealth 1000
        // at 40 percent with two hit box names gives 400, so each box gets 200.
        float phaseHealth = baseEnemy.health.MaxHealth * currentPhase.phaseHealthPercento / 100;
        float hitBoxHealth = phaseHealth / currentPhase.hitBoxNames.Count;
        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            hitboxes[currentPhase.hitBoxNames[i]].Init(this, hitBoxHealth);
        }

        // A positive delay is written into the phase itself, so it also applies to later calls for
        // this phase.
        if (invulnerableDelay > 0)
        {
            currentPhase.invulnerableHitBoxDelay = invulnerableDelay;
        }
        // After the wait, every hit box named by the phase is set to not invulnerable.
        yield return new WaitForSeconds(currentPhase.invulnerableHitBoxDelay);
        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            hitboxes[currentPhase.hitBoxNames[i]].invulnerable = false;
        }
    }

    protected void SetHitBoxInVulnerable(string hitBoxName, bool invulnerable)
    {
        hitboxes[hitBoxName].invulnerable = invulnerable;
    }

    public void HealthDrop(float damage)
    {
        // Sends damage to the BaseEnemy's health, whose MaxHealth is the total that EnableHitBox
        // divides among the hit boxes.
        baseEnemy.health.TakeDamage(damage);
    }

    public virtual void HitBoxBroken(Transform damagedPart, MiniBossHitBox hitBox)
    {
        if (damagedPart)
        {
            // Only the first damagedParts entry whose parent is the broken part is used. Its
            // damaged objects are shown, and an explosion plays at the part and is returned to the
            // pool after its main duration.
            for (int i = 0; i < currentPhase.damagedParts.Count; ++i)
            {
                if (currentPhase.damagedParts[i].damagedParent == damagedPart)
                {
                    for (int j = 0; j < currentPhase.damagedParts[i].damaged.Count; ++j)
                    {
                        currentPhase.damagedParts[i].damaged[j].SetActive(true);
                    }
                    ParticleSystem explode = Pooling.Instance.SpawnObject(bossExplodeObject, damagedPart.position).GetComponent<ParticleSystem>();
                    explode.Play();
                    Pooling.Instance.ReturnObject(bossExplodeObject, explode.gameObject, explode.main.duration);
                    break;
                }
            }
        }

        // When the phase reports itself finished, the index advances and PhaseEnd runs before
        // BossDie or the next phase. For example, with two phases, finishing index 1 moves the
        // index to 2 and calls BossDie.
        if (currentPhase.HitBoxBroken(hitBox))
        {
            currentPhaseIndex++;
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

    public virtual void BossDie()
    {
        foreach (UbhBaseShot gun in guns.Values)
		{
            // Stops each gun's coroutines so no pattern keeps firing after death.
            gun.StopAllCoroutines();
		}
        GameController.Instance.waveTiming = false;
        // Only on the last wave is the player ship stopped, made invulnerable, stripped of hit
        // boxes and flagged as game end.
        if (GameController.Instance.IsLastWave)
        {
            GameController.Instance.PlayerShip.ShipStopShooting();
            GameController.Instance.PlayerShip.invulnerable = true;
            GameController.Instance.PlayerShip.DisableAllHitBox();
            GameController.Instance.PlayerShip.gameEnd = true;
        }
    }

    /// <summary>
    /// This is empty here, and subclasses add hit feedback.
    /// </summary>
    public virtual void TakeDamage(float damage)
    {

    }
    #endregion

    protected void SummonMob(){
        // The method only clears the phase's ableToSummonMob flag, so later calls in the same
        // phase do nothing.
        if (currentPhase.ableToSummonMob){
            currentPhase.ableToSummonMob = false;
        }
    }
}
