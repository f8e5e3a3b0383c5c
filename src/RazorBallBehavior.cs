    /*
     * Controls a spinning ball mini boss that flies in straight lines, bouncing off the play-area
     * edges, while firing timed bursts. Phase index 0 runs Phase1 and a health watcher. At half
     * health the watcher stops movement and bursts and starts Phase2, which enlarges the boss and
     * makes it move and spin faster. FixedUpdate applies the movement and spin state that the
     * coroutines set, and stored coroutine handles let the watcher and PhaseEnd cancel those
     * routines.
     */
    using UnityEngine;
    using DG.Tweening;
    using System.Collections;
    using SimpleJSON;

    public class RazorBallBehavior : MinibossBehavior
    {
        /// <summary>
        /// Margin between the boss centre and the bounds; Phase1 sets it to 1 and Phase2 multiplies
        /// it by 1.44.
        /// </summary>
        [SerializeField] private float bossRadius;
        /// <summary>
        /// Measured in degrees: it is compared with Vector2.Angle, then converted with Deg2Rad.
        /// </summary>
        [SerializeField] private float minBounceRad;
        [SerializeField] GameObject targetMove;
        [SerializeField] ParticleSystem fx_charge;
        [SerializeField] CircleCollider2D cirCollider;
        [SerializeField] GameObject[] arrTrailRender;
        [SerializeField] GameObject objBody;

        private float xEdge;
        private float yEdge;
        private float speedMove;
        private float speedRotation;
        private Vector3 direction;
        private bool canMove;
        private bool canRote;
        private Coroutine corMove;
        private Coroutine corAroundShooting;
        private Coroutine corCenterShooting;
        private Coroutine corPhase1;
        private Coroutine corSwitchPhase;

        // params
        private float speedMove1;
        private float speedMove2;
        private float aroundShootingCoolDown;

        protected override void Start()
        {
            base.Start();
            // Replaces the serialized target with the player ship, which StartMove aims at.
            targetMove = GameController.Instance.PlayerShip.gameObject;
            animator.enabled = true;
            for (int i= 0; i < arrTrailRender.Length; i++)
            {
                arrTrailRender[i].SetActive(false);
            }
        }

        public override void SetMiniBossScaling(DifficultScaling difficultScaling, float myDifficult)
        {
            base.SetMiniBossScaling(difficultScaling, myDifficult);
            JSONNode scaling = null;
            JSONNode bossScalings = GameData.Instance.bossScalings;
            for (int i = 0; i < bossScalings.Count; i++)
            {
                JSONNode node = bossScalings[i];
                // Uses the first node named RazorBall; each stat is derived from this boss's
                // difficulty, the difficulty range and the node's min/max pair.
                if (node["boss_name"].Value.Equals("RazorBall"))
                {
                    scaling = node;
                    break;
                }
            }
            aroundShootingCoolDown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scaling["ars_cooldown_min"].AsFloat, scaling["ars_cooldown_max"].AsFloat);
            speedMove1 = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scaling["speedmove1_min"].AsFloat, scaling["speedmove1_max"].AsFloat);
            speedMove2 = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scaling["speedmove2_min"].AsFloat, scaling["speedmove2_max"].AsFloat);
        }

        public override void StartBehavior()
        {
            base.StartBehavior();
        }

        public override void StartNewPhase()
        {
            switch (currentPhaseIndex)
            {
                case 0:
                    // Phase1 starts first, so corAroundShooting is assigned before the watcher can
                    // stop it; other phase indices start nothing.
                    StartCoroutine(Phase1());
                    StartCoroutine(CheckSwitchPhase2());
                    break;
                default:
                    break;
            }
        }

        IEnumerator CheckSwitchPhase2()
        {
            bool isSwitched = false;
            do
            {
                // For example, 480 of 1000 max health gives 0.48, which triggers the switch. The
                // check runs at once and then every 2 seconds, so the switch can lag a hit by up
                // to 2 seconds.
                var curRemainPercentHealth = hitboxes[currentPhase.hitBoxNames[0]].health.CurrentHealth / baseEnemy.health.MaxHealth;
                if (curRemainPercentHealth <= 0.5f)
                {
                    isSwitched = true;
                    StopMove();
                    // The spin is left running; Phase2 raises its speed.
                    StopCoroutine(corAroundShooting);
                    StartCoroutine(Phase2());
                }
                yield return new WaitForSeconds(2f);
            }
            while (!isSwitched);
        }

        protected override void PhaseEnd()
        {
            base.PhaseEnd();
            StopMove();
            if (corAroundShooting != null)
            {
                StopCoroutine(corAroundShooting);
            }
            if (corCenterShooting != null)
            {
                StopCoroutine(corCenterShooting);
            }
        }

        public override void BossDie()
        {
            base.BossDie();
            StopAllCoroutines();
            // Started after StopAllCoroutines so the death sequence is not cancelled along with
            // the rest.
            StartCoroutine(DeadAnimation());
        }

        IEnumerator DeadAnimation()
        {
            baseEnemy.PlayAnimationState(AnimatorState.Dead);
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

        IEnumerator StartMove(float speedMove, float delay = 0.5f)
        {
            yield return new WaitForSeconds(delay);
            // Heads from the world origin toward the player, not from the boss; a player at (0,
            // -4) gives (0, -1).
            direction = targetMove.transform.position.normalized;
            canMove = true;
            this.speedMove = speedMove;
        }

        void StopMove()
        {
            canMove = false;
            if (corMove != null)
            {
                StopCoroutine(corMove);
            }
        }

        protected void FixedUpdate()
        {
            if (canMove)
            {
                var myPos = baseEnemy.myTransform.position;
                myPos += direction * Time.fixedDeltaTime * speedMove;
                baseEnemy.myTransform.position = myPos;
                FlyBounding(myPos);
            }

            if (canRote)
            {
                // At speedRotation 200 and a 0.02 s step, the body turns 4 degrees clockwise per
                // step.
                var rotationSign = -1f;
                objBody.transform.rotation = Quaternion.Euler(objBody.transform.eulerAngles.x, objBody.transform.eulerAngles.y, objBody.transform.eulerAngles.z + speedRotation * Time.fixedDeltaTime * rotationSign);
            }

        }

        void FlyBounding(Vector3 position)
        {
            // Recomputed on each call so that Phase2's larger radius applies.
            xEdge = Static.MaxX - bossRadius;
            yEdge = Static.MaxY - bossRadius;
            if (position.x < -xEdge || position.x > xEdge)
            {

                // Side walls mirror x. A path running nearly along the wall gives a small angle;
                // below minBounceRad, y is reset so the path leaves at minBounceRad minus half the
                // angle. With 30 and (0.1, 0.995): the angle is about 11.5, y = 0.1 × tan(24.25°)
                // ≈ 0.045, so the path leaves about 24° off horizontal.
                Vector2 newDirection = new Vector2(-direction.x, direction.y);
                float angle = Mathf.Abs(Vector2.Angle(direction, newDirection));
                if (angle < minBounceRad)
                {
                    float exceedPart = Mathf.Abs(newDirection.x) * Mathf.Tan(Mathf.Deg2Rad * (minBounceRad - angle / 2));
                    if (newDirection.y < 0)
                    {
                        newDirection.y = -exceedPart;
                    }
                    else
                    {
                        newDirection.y = exceedPart;
                    }
                }
                direction = newDirection.normalized;
                // Pulls the boss back to the edge: xEdge 4 and x 4.3 give exceed -0.3, so x
                // becomes 4.
                float exceed = position.x < -xEdge ? -xEdge - position.x : xEdge - position.x;
                baseEnemy.myTransform.position = new Vector3(position.x + exceed, position.y, position.z);
            }
            if (position.y < -yEdge || position.y > yEdge)
            {
                Vector2 newDirection = new Vector2(direction.x, -direction.y);
                // Here the measure is 180 minus the reflection angle, so the adjustment applies to
                // paths nearly perpendicular to the wall. For example, (0.1, 0.995) gives about
                // 11.5, and x becomes 0.995 × tan(24.25°) ≈ 0.45 with its sign kept.
                float angle = Mathf.Abs(180 - Vector2.Angle(direction, newDirection));
                if (angle < minBounceRad)
                {
                    float exceedPart = Mathf.Abs(newDirection.y) * Mathf.Tan(Mathf.Deg2Rad * (minBounceRad - angle / 2));
                    if (newDirection.x < 0)
                    {
                        newDirection.x = -exceedPart;
                    }
                    else
                    {
                        newDirection.x = exceedPart;
                    }
                }
                direction = newDirection.normalized;
                float exceed = position.y < -yEdge ? -yEdge - position.y : yEdge - position.y;
                baseEnemy.myTransform.position = new Vector3(position.x, position.y + exceed, position.z);
            }
        }

        IEnumerator StartRotation(float speedRote, float delaySmooth = 0.5f, float delay = 0f)
        {
            yield return new WaitForSeconds(delay);
            var smooth = 10f;
            // The spin-up takes ten steps: speedRote 200 over 0.5 s adds 20 every 0.05 s. The
            // do-while adds at least once and stops when speedRotation, counting from its current
            // value, reaches speedRote.
            var deltaTime = delaySmooth / smooth;
            var deltaSpeed = speedRote / smooth;
            canRote = true;
            do
            {
                speedRotation += deltaSpeed;
                yield return new WaitForSeconds(deltaTime);
            }
            while (speedRotation < speedRote);
        }

        IEnumerator StopRotation(float delay = 2f)
        {
            canRote = false;
            // The tween lasts speedRotation × fixedDeltaTime, e.g. 200 × 0.02 = 4 s.
            objBody.transform.DORotate(new Vector3(0, 0, 0), speedRotation * Time.fixedDeltaTime, RotateMode.FastBeyond360);
            yield return null;
        }

        /// <summary>
        /// Ban đạn xung quanh theo vòng tròn
        /// </summary>
        IEnumerator StartAroundShooting(float coolDown, float numBullet = 4, float delayBetween = 0.2f, float firstDelay = 0.5f)
        {
            yield return new WaitForSeconds(firstDelay);
            float count = 0;
            while (true)
            {
                // The do-while fires at least once; numBullet 4 fires at counts 3, 2, 1 and 0,
                // giving four volleys of guns 1 to 3, then coolDown.
                count = numBullet;
                do
                {
                    count--;
                    guns["gun1"].Shot();
                    guns["gun2"].Shot();
                    guns["gun3"].Shot();
                    InGameSound.Instance.MiniBossShootSmall();
                    yield return new WaitForSeconds(delayBetween);
                }
                while (count > 0);
                yield return new WaitForSeconds(coolDown);
            }
        }

        /// <summary>
        /// Đạn bên trong
        /// </summary>
        IEnumerator StartCenterShooting(float coolDown)
        {
            while (true)
            {
                fx_charge.Play();
                InGameSound.Instance.MiniBossCharge();
                // The charge lasts 1.2 s before gun4 fires, and coolDown follows each shot.
                yield return new WaitForSeconds(1.2f);
                guns["gun4"].Shot();
                InGameSound.Instance.MiniBossShootMedium();
                yield return new WaitForSeconds(coolDown);
            }
        }

        IEnumerator Phase1()
        {
            StartPhase();
            bossRadius = 1f;
            cirCollider.radius = bossRadius;
            StartCoroutine(StartRotation(200f));
            // Movement starts 2 s into the phase; bursts use the default 0.5 s first delay.
            corMove = StartCoroutine(StartMove(speedMove1, 2f));
            corAroundShooting = StartCoroutine(StartAroundShooting(aroundShootingCoolDown));
            yield return null;
        }

        IEnumerator Phase2()
        {
            for (int i = 0; i < arrTrailRender.Length; i++)
            {
                arrTrailRender[i].SetActive(true);
            }
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 1, true, false, true);
            bossRadius *= 1.44f;
            // From Phase1's radius 1, both values become 1.44; the collider is set outright, while
            // the logical radius changes relative to its current value.
            cirCollider.radius = 1.44f;
            corMove = StartCoroutine(StartMove(speedMove2, 3f));
            corAroundShooting = StartCoroutine(StartAroundShooting(aroundShootingCoolDown, 4f, 0.3f, 3f));
            // The 3 s invulnerability matches the delay before movement and bursts resume.
            hitboxes["hitBoxBody"].invulnerable = true;
            yield return new WaitForSeconds(3f);
            // The spin rises by half, e.g. from 200 to 300, as the body becomes hittable again.
            speedRotation *= 1.5f;
            hitboxes["hitBoxBody"].invulnerable = false;
        }
    }
