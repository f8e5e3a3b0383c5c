    /// <summary>
    /// Mini boss type whose Awake and Start only defer to MiniBoss.
    /// </summary>
    public class RazorBall : MiniBoss
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
        }
    }
