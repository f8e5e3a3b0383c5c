    /*
     * Drives a mini boss. StartBehavior sets the idle animation, swinging movement and bobbing.
     * StartNewPhase runs Phase1, which calls StartPhase and, after one second, starts Attack1 and
     * then, half a second later, Attack2; each attack coroutine here only waits out its cooldown
     * once. Death stops every coroutine and loop, then plays a two-stage explosion that drops gold
     * and removes the enemy, and each hit plays a sound.
     */
    using System.Collections;
    using UnityEngine;

    public class NewMiniBossBihavior : MinibossBehavior
    {
        protected override void Start()
        {
            base.Start();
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
            StopAllCoroutines();
            baseEnemy.ExitAttackLoop();
            baseEnemy.ExitActionLoop();
        }

        public override void BossDie()
        {
            base.BossDie();
            // StopAll must run before DeadAnimation starts, because StopAllCoroutines would
            // otherwise cancel the death sequence too.
            StopAll();
            StartCoroutine(DeadAnimation());
            QuestDataCollection.Instance.KillMiniBoss();
        }

        /// <summary>
        /// The first explosion plays at death, and its pooled object is handed back after the
        /// effect's duration. After 2.5 seconds a stronger shake and a second explosion follow,
        /// gold drops at the boss position, and the enemy is removed from GameController.
        /// </summary>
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
            InGameSound.Instance.MiniBossGetHit();
        }

        IEnumerator ToPhase2()
        {
            StartCoroutine(Phase2());
            yield return null;
        }

        IEnumerator Phase1()
        {
            StartPhase();
            yield return new WaitForSeconds(1f);
            // Timings from StartPhase: Attack1 starts at 1 s with a 0.5 s cooldown, and Attack2
            // starts at 1.5 s with a 5 s cooldown.
            StartCoroutine(Attack1(0.5f));
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(Attack2(5f));
        }

        IEnumerator Phase2()
        {
            yield return null;
        }

        IEnumerator Attack1(float coolDown, bool loop = true)
        {
            yield return new WaitForSeconds(coolDown);
        }

        IEnumerator Attack2(float coolDown, bool loop = true)
        {
           
            yield return new WaitForSeconds(coolDown);
        }

        IEnumerator Attack3(float coolDown, bool loop = true)
        {
            yield return new WaitForSeconds(coolDown);
        }
    }
