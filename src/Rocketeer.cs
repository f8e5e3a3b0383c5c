    /// <summary>
    /// Mini boss type whose Start and StartSelfBehavior only defer to MiniBoss.
    /// </summary>
    public class Rocketeer : MiniBoss
    {
        protected override void Start()
        {
            base.Start();
        }

        public override void StartSelfBehavior()
        {
            base.StartSelfBehavior();
        }
    }
