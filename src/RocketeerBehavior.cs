    /*
     * Runs the Rocketeer attacks: twin guns (Attack1), an AoE rocket volley (Attack2) and homing
     * missiles (Attack3). Phase1 loops Attack1 and Attack2 side by side, and the shooting flags
     * keep an attack from starting while another fires. When the HitBox falls to half health,
     * TakeDamage resets everything and Phase2 picks one ready attack at a time by priority.
     * Animation events call ShootAoeMissile, ShootHomingMissile and Attack2Finish, which lower the
     * shot counters and flags that the attack coroutines wait on.
     */
    using UnityEngine;
    using System.Collections.Generic;
    using System.Collections;
    using SimpleJSON;

    public class RocketeerBehavior : MinibossBehavior
    {
        [SerializeField] Transform[] missileSpawnPoints;

        bool inPhase1 = false;
        /// <summary>
        /// Shooting flags mark an attack in progress; ready flags stay false from an attack's start
        /// until its cooldown ends.
        /// </summary>
        [SerializeField] bool attack2Shooting = false;
        [SerializeField] bool attack1Shooting = false;
        [SerializeField] bool attack3Shooting = false;
        [SerializeField] bool attack1Ready = true;
        [SerializeField] bool attack2Ready = true;
        [SerializeField] bool attack3Ready = true;
        [SerializeField] int defaultHomingShotCount = 6;

        /// <summary>
        /// Landing points already picked in the current AoE volley; cleared when the volley
        /// finishes.
        /// </summary>
        List<Vector3> attack2AoePositions = new List<Vector3>();
        [SerializeField] int homingShotCount = 0;
        [SerializeField] int aoeShotCount = 0;
        bool inAction = false;

        /// <summary>
        /// Defaults used until SetMiniBossScaling replaces them with values from the Rocketeer
        /// scaling node.
        /// </summary>
        private float twinGunCooldown = 0.5f;
        private float explosiveRocketCooldown = 4f;
        private float homingmissileNormalRotateSpeed = 100f;

        protected override void Start()
        {
            base.Start();
        }

        public override void SetMiniBossScaling(DifficultScaling difficultScaling, float myDifficult)
        {
            base.SetMiniBossScaling(difficultScaling, myDifficult);
            JSONNode scaling = null;
            JSONNode bossScalings = GameData.Instance.bossScalings;
            for (int i = 0; i < bossScalings.Count; i++)
            {
                JSONNode node = bossScalings[i];
                if (node["boss_name"].Value.Equals("Rocketeer"))
                {
                    scaling = node;
                    break;
                }
            }
            twinGunCooldown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scaling["twingun_cooldown_min"].AsFloat, scaling["twingun_cooldown_max"].AsFloat);
            explosiveRocketCooldown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scaling["explosiverocket_cooldown_min"].AsFloat, scaling["explosiverocket_cooldown_max"].AsFloat);
            homingmissileNormalRotateSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scaling["homingmissile_rotatespeed_min"].AsFloat, scaling["homingmissile_rotatespeed_max"].AsFloat);
        }

        public override void StartBehavior()
        {
            base.StartBehavior();
            baseEnemy.PlayAnimationState(AnimatorState.Idle, true);
            bossMovement.StartMovement(BossMovementType.Swing);
            baseEnemy.Bob(true, false);
        }

        public override void StartNewPhase()
        {
            StartCoroutine(Phase1());
        }

        protected override void PhaseEnd()
        {
            base.PhaseEnd();
        }

        private void StopAll()
        {
            // Resets all flags and counters after stopping the coroutines, so Phase2 starts with
            // every attack ready; it also leaves the attack and action loops on the enemy.
            StopAllCoroutines();
            attack1Ready = true;
            attack2Ready = true;
            attack3Ready = true;
            attack2Shooting = false;
            attack1Shooting = false;
            attack3Shooting = false;
            homingShotCount = 0;
            aoeShotCount = 0;
            attack2AoePositions.Clear();
            baseEnemy.ExitAttackLoop();
            baseEnemy.ExitActionLoop();
            inAction = false;
        }

        public override void BossDie()
        {
            base.BossDie();
            StopAll();
            // Started after StopAll, whose StopAllCoroutines would otherwise cancel the death
            // sequence.
            StartCoroutine(DeadAnimation());
            QuestDataCollection.Instance.KillMiniBoss();
        }

        IEnumerator DeadAnimation()
        {
            baseEnemy.Bob(false, false);
            bossMovement.StopMovement();
            baseEnemy.PlayAnimationState(AnimatorState.Dead);
            CameraShake.Instance.Shake(1f, 0.1f);
            InGameSound.Instance.MiniBossDie();
            ParticleSystem explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position).GetComponent<ParticleSystem>();
            explode1.Play();
            Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);
            yield return new WaitForSeconds(2.5f);
            CameraShake.Instance.Shake(1f, 0.2f);
            ParticleSystem explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position).GetComponent<ParticleSystem>();
            explode2.Play();
            GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
            Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
            GameController.Instance.RemoveEnemy(baseEnemy);
        }


        public override void TakeDamage(float damage)
        {
            base.TakeDamage(damage);
            // inPhase1 makes the switch happen once: the first hit that leaves the HitBox at 50%
            // or less starts ToPhase2.
            if (inPhase1 && hitboxes["HitBox"].health.GetHealthLeftPercent() <= 0.5f)
            {
                inPhase1 = false;
                StartCoroutine(ToPhase2());
            }
            
            InGameSound.Instance.MiniBossGetHit();
        }

        IEnumerator ToPhase2()
        {
            // StopAll cancels Phase1's attack loops and resets the flags; Phase2 then sets
            // inAction again.
            StopAll();
            StartCoroutine(Phase2());
            yield return null;
        }

        IEnumerator Phase1()
        {
            inPhase1 = true;
            inAction = true;
            StartPhase();
            yield return new WaitForSeconds(1f);
            // Attack1 starts 1 s after StartPhase and Attack2 0.5 s later; both loop while
            // inAction holds.
            StartCoroutine(Attack1(twinGunCooldown));
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(Attack2(explosiveRocketCooldown));
        }

        IEnumerator Phase2()
        {
            inAction = true;
            do
            {
                // Priority order is Attack3, then Attack2, then Attack1; each runs once and is
                // awaited until its shooting flag clears. After StopAll every attack is ready, so
                // Attack3 comes first, and the others are picked during its 10 s cooldown. If no
                // attack is ready, the loop just waits 0.2 s.
                if (attack3Ready)
                {
                    StartCoroutine(Attack3(10f, false));
                    yield return new WaitUntil(() => !attack3Shooting);
                }
                else if (attack2Ready)
                {
                    StartCoroutine(Attack2(explosiveRocketCooldown, false));
                    yield return new WaitUntil(() => !attack2Shooting);
                }
                else if (attack1Ready)
                {
                    StartCoroutine(Attack1(twinGunCooldown, false));
                    yield return new WaitUntil(() => !attack1Shooting);
                }
                yield return new WaitForSeconds(0.2f);
            }
            while (inAction);

        }

        IEnumerator Attack1(float coolDown, bool loop = true)
        {
            int index = 0;
            do
            {
                // Waits until neither other attack is firing, so the twin guns do not start during
                // AoE or homing volleys.
                yield return new WaitUntil(() => !attack2Shooting && !attack3Shooting);
                attack1Ready = false;
                attack1Shooting = true;
                guns["GunR"].Shot();
                guns["GunL"].Shot();

                index = index >= 1 ? 0 : index + 1;
                // The shot ends only when both guns report they have stopped shooting; the
                // cooldown runs after that.
                yield return new WaitUntil(() => !guns["GunR"].IsShooting && !guns["GunL"].IsShooting);
                attack1Shooting = false;
                yield return new WaitForSeconds(coolDown);
                attack1Ready = true;
            }
            while (loop && inAction);
        }

        IEnumerator Attack2(float coolDown, bool loop = true)
        {
            aoeShotCount = 4;
            do
            {
                yield return new WaitUntil(() => !attack1Shooting && !attack3Shooting);
                attack2Ready = false;
                attack2Shooting = true;
                // Four rockets per volley; each ShootAoeMissile lowers the count, and the fourth
                // calls Attack2Finish, which clears attack2Shooting.
                aoeShotCount = 4;
                baseEnemy.Bob(false, false);
                // Bobbing and movement are halted during the firing animation and restored by
                // Attack2Finish.
                bossMovement.PauseMovement();
                baseEnemy.PlayAnimationState(AnimatorState.Attack, 1, false, true, false);
                // The cooldown counts from the end of the volley, not its start.
                yield return new WaitUntil(() => !attack2Shooting);
                yield return new WaitForSeconds(coolDown);
                attack2Ready = true;
            }
            while (loop && inAction);
        }

        public void ShootAoeMissile(int launcherIndex)
        {
            var targetPos = GameController.Instance.ShipTransform.position;
            float minDistance = 3 * 3;
            Vector3 position = targetPos;
            int safeLoop = 100;
            do
            {
                // Builds a candidate landing point from the ship position, a distance of 1.0 to
                // 2.9 (an integer from 10 to 29 divided by 10), and the up vector turned by a
                // multiple of 10 between -360 and 360.
                float distance = Random.Range(10, 30) / 10f;
                float rotateAngle = Random.Range(0, 37) * 10 * (Random.value < 0.5 ? -1 : 1);
                Vector2 vector = Static.VectorByRotateAngle(rotateAngle, Vector2.up);
                position = Static.PointDistanceFromPoint(distance, vector, targetPos);
                // Clamped to stay one unit inside the bounds.
                position.y = Mathf.Clamp(position.y, Static.MinY + 1, Static.MaxY - 1);
                position.x = Mathf.Clamp(position.x, Static.MinX + 1, Static.MaxX - 1);
                var canSpawnOrg = true;
                for (int i = 0; i < attack2AoePositions.Count; i++)
                {
                    // Rejects points closer than 3 units (squared 9, using x and y only) to any
                    // earlier landing point of this volley.
                    if (((Vector2)(position - attack2AoePositions[i])).sqrMagnitude < minDistance)
                    {
                        canSpawnOrg = false;
                        break;
                    }
                }
                if (canSpawnOrg)
                {
                    break;
                }
                // After 100 rejected tries, the last candidate is used anyway.
                safeLoop--;
            }
            while (safeLoop > 0);
            attack2AoePositions.Add(position);
            CurveMissile missile = Pooling.Instance.SpawnObject("RocketeerMissile", "Bullets/").GetComponent<CurveMissile>();
            var missleSpawner = missileSpawnPoints[launcherIndex];
            // The missile flies from the launcher along its up axis to the landing point; the last
            // argument is -1 for launcher 0 and 1 for any other launcher.
            missile.Launch(
                missleSpawner.up
                , missleSpawner.position
                , position
                , launcherIndex == 0 ? -1 : 1);
            aoeShotCount--;
            if (aoeShotCount <= 0)
            {
                Attack2Finish();
            }
        }

        public void Attack2Finish()
        {
            attack2Shooting = false;
            bossMovement.PlayMovement();
            baseEnemy.Bob(true, false);
            // Clearing the points lets the next volley land anywhere near the ship again.
            attack2AoePositions.Clear();
        }

        IEnumerator Attack3(float coolDown, bool loop = true)
        {
            homingShotCount = defaultHomingShotCount;
            do
            {
                yield return new WaitUntil(() => !attack1Shooting && !attack2Shooting);
                attack3Ready = false;
                attack3Shooting = true;
                // Each volley has defaultHomingShotCount (6) missiles; the animation's events fire
                // them through ShootHomingMissile, and the coroutine resumes once the count
                // reaches zero.
                homingShotCount = defaultHomingShotCount;
                baseEnemy.Bob(false, false);
                bossMovement.PauseMovement();
                baseEnemy.PlayAnimationState(AnimatorState.Attack, 2, true, false, false);
                yield return new WaitUntil(() => homingShotCount == 0);
                attack3Shooting = false;
                // Ends the attack loop and restores movement and bobbing before the cooldown
                // starts.
                baseEnemy.ExitAttackLoop();
                bossMovement.PlayMovement();
                baseEnemy.Bob(true, false);
                yield return new WaitForSeconds(coolDown);
                attack3Ready = true;
            }
            while (loop && inAction);
        }

        public void ShootHomingMissile(int launcherIndex)
        {
            RocketeerHomingMissile missile = Pooling.Instance.SpawnObject("RocketeerHomingMissle", "Bullets/").GetComponent<RocketeerHomingMissile>();
            var missleSpawner = missileSpawnPoints[launcherIndex];
            missile.myTransform.position = missleSpawner.position;
            // The turn rate comes from the difficulty scaling; the missile chases the ship's
            // transform, starting along the launcher's up axis.
            missile.SetNormalRotateSpeed(homingmissileNormalRotateSpeed);
            missile.Shoot(GameController.Instance.ShipTransform
                , missleSpawner.up
                , 0f
                , false);
            // Each shot counts down toward the zero that Attack3 waits for.
            homingShotCount--;
        }   
    
    }
