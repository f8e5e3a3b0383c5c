/*
 * Builds a tank miniboss on top of MinibossBehavior. Phase 0 starts Phase1, which repeats a
 * six-shot lock-on burst and an AoE bomb volley. Meanwhile CheckChangeStatus polls the first hit
 * box, and at or below 60 percent it replaces Phase1 with Phase2, which adds a laser sweep that
 * outranks the burst. Each attack clears its canAttack flag, runs, then waits its cooldown before
 * setting the flag again, and the phase loops start only attacks whose flag is set. MoveFlight
 * loops the boss along a shifted path until PhaseEnd or BossDie.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class SuperTankBehavior : MinibossBehavior
{
    /// <summary>
    /// lazerGun fires the beam. spGun is the transform rotated to aim and sweep that beam.
    /// </summary>
    [SerializeField] private LaserBeam lazerGun;
    [SerializeField] private GameObject spGun;
    [SerializeField] private ParticleSystem paticalGun, paticalLazer;
    [SerializeField] private LineRenderer aoeWarning;

    [SerializeField]private AnimationClip dieAnim;

    /// <summary>
    /// Cast from guns["MainGun"] in Start, so the child gun with that name must be a
    /// UbhLinearLockOnShot.
    /// </summary>
    private UbhLinearLockOnShot mGun;
    private int cAttacked;
    /// <summary>
    /// These are default cooldowns in seconds, and SetMiniBossScaling replaces the AoE cooldown.
    /// </summary>
    private float coolDownAttackLockBullet = 0.1f, coolDownAttackLazer = 7f, coolDownAttackAoe = 10f;
    private float delayAttackBetween = 2.5f;
    private const float timeAttackShieldShooting = 3f, timeAttackNormal = 2.5f, timeShowShield = 3f;
    /// <summary>
    /// The canAttack flags are false from the start of an attack until its cooldown ends. The
    /// shooting flags are true only while shots or the beam are active, and AttackLazer and Phase2
    /// read them.
    /// </summary>
    private bool canAttackLockBullet = true, canAttackLazer = true, canAttackAoe = true;
    private bool lazerIsShooting, lockBulletShooting, aoeShooting;
    private float turnShootAoe = 1f;
    /// <summary>
    /// CheckChangeStatus sets this to keep Phase2 looping, and PhaseEnd clears it.
    /// </summary>
    private bool attackPhase2Seeking = false;
    /// <summary>
    /// Added to the sweep speed on every frame in ForwardLazerFollowShip, and scaled by difficulty.
    /// </summary>
    private float laserRotationAccel = 1;

    protected override void Start()
    {
        base.Start();
        mGun = (UbhLinearLockOnShot)guns["MainGun"];
        // The lock-on main gun aims at the player ship.
        mGun._TargetTransform = GameController.Instance.ShipTransform;
        baseEnemy.SetPreference();
        animator.enabled = true;
    }

    public override void SetMiniBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetMiniBossScaling(difficultScaling, myDifficult);

        SimpleJSON.JSONNode jsonStats = null;
        // Takes the first bossScalings entry whose boss_name is SuperTank. mGun is assigned in
        // Start, so this method must run after Start.
        for (int i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            SimpleJSON.JSONNode scaling = GameData.Instance.bossScalings[i];
            string bossName = scaling["boss_name"].Value;
            if (bossName.Equals("SuperTank"))
            {
                jsonStats = scaling;
                break;
            }
        }

        // Each stat comes from Static.DifficultStatCalculate, using the difficulty, the boss
        // difficulty bounds and that stat's _min and _max values.
        mGun._BulletSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonStats["as_bulletspeed_min"].AsFloat, jsonStats["as_bulletspeed_max"].AsFloat);

        laserRotationAccel = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonStats["laser_rotationaccel_min"].AsFloat, jsonStats["laser_rotationaccel_max"].AsFloat);

        coolDownAttackAoe = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonStats["aoe_cooldown_min"].AsFloat, jsonStats["aoe_cooldown_max"].AsFloat);
    }

    public override void StartBehavior()
    {
        // base.StartBehavior selects phase 0 and calls the StartNewPhase override below.
        // MoveFlight is started by name so that PhaseEnd can stop it by name.
        base.StartBehavior();
        StartCoroutine("MoveFlight");
        baseEnemy.PlayAnimationState(ObjectBase.AnimatorState.Idle, true);
    }

    public override void StartNewPhase()
    {
        // Base is not called, so hit-box setup happens when Phase1 calls StartPhase. Index 1 and
        // above start nothing here.
        switch (currentPhaseIndex)
        {
            case 0:
                StartCoroutine("Phase1");
                StartCoroutine(CheckChangeStatus());
                break;
            case 1:
                break;
        }

    }

    private IEnumerator CheckChangeStatus()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);
            // Divides the first hit box's health by the whole boss's max health. For example, 550
            // / 1000 = 0.55, which is at most 0.6, so Phase2 takes over and the polling loop
            // exits.
            float curRemainPercentHealth = hitboxes[currentPhase.hitBoxNames[0]].health.CurrentHealth / baseEnemy.health.MaxHealth;
            if (curRemainPercentHealth <= 0.6f)
            {
                StopCoroutine("Phase1");
                turnShootAoe = 2;
                attackPhase2Seeking = true;
                StartCoroutine("Phase2");
                break;
            }
        }
    }

    protected override void PhaseEnd()
    {
        // Also cancels a live beam, ends the Phase2 loop and stops the flight path.
        base.PhaseEnd();
        lazerGun.CancelLaser();
        attackPhase2Seeking = false;
        StopCoroutine("MoveFlight");
        StopCoroutine("Phase2");

    }

    private IEnumerator AttackLockBullet(){
        // Six shots are fired 1.1 s apart, so the burst lasts about 6.6 s before the 0.1 s
        // cooldown. Phase2 stops this coroutine by name and restores both flags itself, because
        // the stop skips the resets at the end.
        int numShooted = 6;
        canAttackLockBullet = false;
        lockBulletShooting = true;
        do{
            InGameSound.Instance.MiniBossShootMedium();
            numShooted--;
            mGun.Shot();
            paticalGun.Play();
            yield return new WaitForSeconds(1.1f);
        }while(numShooted > 0);

        lockBulletShooting = false;
        yield return new WaitForSeconds(coolDownAttackLockBullet);
        canAttackLockBullet = true;
    }

    private IEnumerator AttackLazer(float timeAttack = 2, float timePrepare = 1)
    {
        //check trước khi bắn 1 lần nếu có tiếng lock true thì wait lock bullet xong mới bắn lazer
        yield return new WaitUntil(() => !lockBulletShooting);
        canAttackLazer = false;
        lazerIsShooting = true;
        Vector3 posAimed = new Vector3(0,0,0);
        // The angle between the boss-to-ship vector and straight down is positive when the ship is
        // to the right. For example, a ship directly below gives 0, and one down-right at 45
        // degrees gives 45.
        float anglePrepare = Vector2.Angle(GameController.Instance.ShipTransform.position - baseEnemy.myTransform.position, Vector2.down) * (baseEnemy.myTransform.position.x < GameController.Instance.ShipTransform.position.x ? 1 : -1);
        spGun.transform.DORotate(new Vector3(0,0, anglePrepare), timePrepare);
        yield return new WaitForSeconds(timePrepare);
        baseEnemy.PlayAnimationState(ObjectBase.AnimatorState.Action, 1, true, true);
        lazerGun.ShootLaser(timeAttack, true, timePrepare, () => {InGameSound.Instance.MiniBossLaser(true);}, () => {InGameSound.Instance.MiniBossLaser(false);});
        // The aim point is captured as the beam starts. The sweep later compares it with where the
        // ship is timePrepare seconds afterwards.
        posAimed = GameController.Instance.ShipTransform.position;
        yield return new WaitForSeconds(timePrepare);
        // Yielding on the nested coroutine keeps lazerIsShooting true until the sweep has ended
        // and the beam is cancelled.
        yield return StartCoroutine(ForwardLazerFollowShip(posAimed));
        baseEnemy.ExitActionLoop();
        lazerIsShooting = false;
        // The cooldown counts from the end of the sweep, and Phase2 checks canAttackLazer only
        // every 2.5 s.
        yield return new WaitForSeconds(coolDownAttackLazer);
        canAttackLazer = true;
    }

    private IEnumerator ForwardLazerFollowShip(Vector3 posAimed)
    {
        float speedRota = 35;
        float sumDeltaAngle = 0;
        float deltaAngle = 0;
        float sweepAngle = 45;

        float directRote = 1;

        Vector3 curPosShip = GameController.Instance.ShipTransform.position;
        Vector3 curPos = baseEnemy.myTransform.position;
        // Builds the line y = a·x + b through the boss and the aim point. Comparing the ship's
        // current y with the line's y at the ship's x shows which side the ship has moved to.
        float aEquation = (posAimed.y - curPos.y) / (posAimed.x - curPos.x);
        float bEquation = curPos.y - aEquation * curPos.x;

        // If the aim point is right of the boss and the ship is below the line, z decreases during
        // the sweep. The rule is mirrored when the aim point is to the left, and equal x values
        // leave the direction at 1.
        if (posAimed.x > curPos.x)
        {
            if ( aEquation * curPosShip.x  + bEquation > curPosShip.y)
            {
                directRote = -1;
            }else{
                directRote = 1;
            }
        }else if (posAimed.x < curPos.x)
        {
            if ( aEquation * curPosShip.x  + bEquation > curPosShip.y)
            {
                directRote = 1;
            }else{
                directRote = -1;
            }
        }
        do
        {
            // Speed grows by laserRotationAccel per frame, not per second. For example, at 60 fps
            // with accel 1, the first frame turns 36/60 = 0.6 degrees, and the loop ends once the
            // summed absolute turn reaches 45 degrees.
            speedRota += laserRotationAccel;
            deltaAngle = speedRota * Time.deltaTime * directRote;
            
            sumDeltaAngle += Mathf.Abs(deltaAngle);
            float angle = spGun.transform.eulerAngles.z + deltaAngle;
            spGun.transform.rotation = Quaternion.Euler(
                spGun.transform.eulerAngles.x,
                spGun.transform.eulerAngles.y,
                angle);
            yield return null;
        } while (sumDeltaAngle < sweepAngle);
        // The beam is cut, and 0.2 s later the gun swings back to z 0 over 0.3 s without the
        // coroutine waiting for it.
        lazerGun.CancelLaser();
        
        yield return new WaitForSeconds(0.2f);
        spGun.transform.DORotate(new Vector3(0,0,0), 0.3f);
        
    }

    private IEnumerator AttackAoe(float numBullet = 5, float coolDown = 10)
    {
        float baseTurnBullet = 5;
        // Sets the number of volleys. The default 5 / 5 rounds to 1 volley.
        float turn = Mathf.Round(numBullet / baseTurnBullet);
        canAttackAoe = false;
        do
        {
            List<Vector3> arrAoe = new List<Vector3>();
            List<Vector3> ringPoints = GetTargetAoeAroundPlayer();
            List<Vector3> shipPoints = GetTargetAoeOnShip();

            // Takes up to four ring points, and the rest of the five targets come from shipPoints.
            // With five ring points the result is 4 ring and 1 ship target.
            float ringPointCount = 4;
            if (ringPointCount > ringPoints.Count)
            {
                ringPointCount = ringPoints.Count;
            }
            float shipPointCount = baseTurnBullet - ringPointCount;
            // Each pass adds one ring point and, while any remain, one ship point. The trace is:
            // pass 1 adds ring and ship, passes 2 to 4 add ring only, giving 5 targets. Ring
            // points are removed so they never repeat, while ship points are not removed. With no
            // ring points the volley is empty.
            while (shipPointCount >= 0 && ringPointCount > 0)
            {
                if (ringPointCount > 0)
                {
                    int index = Random.Range(0, ringPoints.Count);
                    arrAoe.Add(ringPoints[index]);
                    ringPoints.RemoveAt(index);
                    ringPointCount--;
                }
                
                if (shipPointCount > 0)
                {
                    int index = Random.Range(0, shipPoints.Count);
                    arrAoe.Add(shipPoints[index]);
                    shipPointCount--;
                }
                
            }
            
            for (int i = 0; i < arrAoe.Count; i++)
            {
                // Every target shares the single aoeWarning line. A new call resets its width to
                // 0.15, and each running copy shrinks the same width every frame.
                StartCoroutine(ShowWarningAoe(aoeWarning.transform.position, arrAoe[i]));
                CreateBoomBullet(arrAoe[i]);
                yield return new WaitForSeconds(0.3f);
            }
            turn--;

        }while(turn > 0);
        
        yield return new WaitForSeconds(coolDown);
        canAttackAoe = true;
    }

    private void CreateBoomBullet(Vector3 destination, float delay = 1.5f)
    {
        // Spawns a pooled ToxicZone at the target and starts it with Vector2.down, 0, true and the
        // delay.
        ToxicZone boomBullet = Pooling.Instance.SpawnObject("SuperShooterBulletRing", "Bullets/").GetComponent<ToxicZone>();
        boomBullet.myTransform.position = destination;
        boomBullet.StartFloating(Vector2.down, 0f, true, delay);
        InGameSound.Instance.MiniBossTargetBomb();
    }

    private IEnumerator ShowWarningAoe(Vector3 startPoint, Vector3 endPoint)
    {
        aoeWarning.gameObject.SetActive(true);
        aoeWarning.SetPosition(0, aoeWarning.transform.position);
        aoeWarning.SetPosition(1, endPoint);
        // A width of 0.15 shrinking at 0.3 per second keeps one warning visible for about 0.5 s.
        aoeWarning.widthMultiplier = 0.15f;
        float widthShrinkPerSecond = 0.3f;
        do
        {
            aoeWarning.SetPosition(0, aoeWarning.transform.position);
            aoeWarning.SetPosition(1, endPoint);
            aoeWarning.widthMultiplier -= Time.deltaTime * widthShrinkPerSecond;
            yield return null;
        } while (aoeWarning.widthMultiplier > 0);
        aoeWarning.gameObject.SetActive(false);

    }

    private List<Vector3> GetTargetAoeAroundPlayer()
    {
        List<Vector3> retArr = new List<Vector3>();

        float bombRadius = 1.25f;
        float distanceFromShip = 3;
        // distanceNBullet is 3 × 1.25 = 3.75. atan(3.75 / 1.25) is about 71.57 degrees, and
        // floor(360 / 71.57) = 5 ring points, each 3 units from the ship.
        float distanceNBullet = 2 * bombRadius + bombRadius; // khoang cach bullet cach bullet
        float angle = Mathf.Atan(distanceNBullet / bombRadius) * 180 / Mathf.PI;
        float numP = Mathf.Floor(360 / angle);
        for (int i = 0; i < numP; i++)
        {
            float a = angle * i; // vi tri radius duoc nhan tu toa do tam
            float xPos = GameController.Instance.ShipTransform.position.x + distanceFromShip * Mathf.Cos(a);
            float yPos = GameController.Instance.ShipTransform.position.y + distanceFromShip * Mathf.Sin(a);

            retArr.Add( new Vector3(xPos, yPos, GameController.Instance.ShipTransform.position.z));
        }
        return retArr;
    }

    private List<Vector3> GetTargetAoeOnShip()
    {
        List<Vector3> retArr = new List<Vector3>();
        retArr.Add(GameController.Instance.ShipTransform.position);
        return retArr;
    }

    IEnumerator Phase1()
    {
        // Runs the base phase setup, because StartNewPhase is overridden without calling base.
        StartPhase();

        yield return new WaitForSeconds(1);
        while (true){
            if (canAttackLockBullet)
            {
                // AttackLockBullet is started by name so that Phase2 can stop it with
                // StopCoroutine(string).
                StartCoroutine("AttackLockBullet");
            }

            if (canAttackAoe)
            {
                StartCoroutine(AttackAoe(coolDown: coolDownAttackAoe));
            }
            yield return new WaitForSeconds(delayAttackBetween);
        }
    }

    IEnumerator Phase2()
    {
        do
        {
            // The laser comes first: when it is ready, any running burst is cut and its flags are
            // reset. A burst starts only while the laser is neither ready nor firing. AoE runs on
            // its own cooldown, and the do-while runs at least once.
            if (canAttackLazer)
            {
                StopCoroutine("AttackLockBullet");
                canAttackLockBullet = true;
                lockBulletShooting = false;
                StartCoroutine(AttackLazer());
            }else if (canAttackLockBullet && !canAttackLazer && !lazerIsShooting)
            {
                StartCoroutine("AttackLockBullet");
            }
            if (canAttackAoe)
            {
                StartCoroutine(AttackAoe(coolDown: coolDownAttackAoe));
            }
            yield return new WaitForSeconds(delayAttackBetween);
        }while (attackPhase2Seeking);

    }

    private void CheckLaerShooting()
    {
        if (canAttackLazer)
        {
            StartCoroutine(AttackLazer());
        }
    }

    public override void BossDie()
    {
        base.BossDie();
        // StopAllCoroutines ends the phases, attacks, polling and flight. It runs before
        // DeadAnimation starts, so the death sequence is not stopped too, and DOKill removes the
        // flight tween.
        StopAllCoroutines();
        lazerGun.CancelLaser();
        baseEnemy.myTransform.DOKill();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillMiniBoss();
    }

    private IEnumerator DeadAnimation()
    {
        // Plays the death state and first explosion. After 2.5 s it shakes the camera, plays the
        // second explosion, drops gold and removes the enemy.
        baseEnemy.PlayAnimationState(ObjectBase.AnimatorState.Dead);

        InGameSound.Instance.MiniBossDie();

        ParticleSystem explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position).GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);

        // timeAttackNormal is reused here as the 2.5 s gap between the two explosions.
        yield return new WaitForSeconds(timeAttackNormal);

        CameraShake.Instance.Shake();
        ParticleSystem explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position).GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        // Restores the attack flags, which StopAllCoroutines may have left false mid-cooldown.
        canAttackLockBullet = true;
        canAttackAoe = true;
        canAttackLazer= true;

        GameController.Instance.RemoveEnemy(baseEnemy);
    }

    private IEnumerator MoveFlight()
	{
		// The path is shifted so that it starts at the boss. Each lap takes 6 s at linear speed,
		// and the next lap starts only after OnComplete sets isLoopPath.
		Vector3[] pathMove = PathFromOriginalPath("MinibossFlightPath", baseEnemy.myTransform);
		bool isLoopPath = false;
		while (true)
		{
            isLoopPath = false;
            baseEnemy.myTransform
                .DOPath(pathMove, 6, PathType.CatmullRom, PathMode.Full3D, 5, Color.green)
                .SetEase(Ease.Linear)
                .OnComplete(()=>isLoopPath = true);
            yield return new WaitUntil(() => isLoopPath);
		}
	}

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        // The base method is empty, so this only plays the hit sound.
        InGameSound.Instance.MiniBossGetHit();
    }
}
