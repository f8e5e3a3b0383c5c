/*
 * Ten seconds after the wave behavior starts, every enemy with a Retreat behavior runs its retreat
 * action, unless the WaveEnd event cancels the pending timer first.
 */
using System.Linq;

public class WaveRetreat : WaveBehavior
{
    private float countDownTime = 10;
	
	protected override void Start ()
	{
        base.Start();
        this.RegisterListener(EventID.WaveEnd, obj => OnWaveEnd());

	}

    private void OnWaveEnd()
    {
        // Cancels the Invoke of Vanish that StartWaveBehavior scheduled.
        CancelInvoke();
    }

    public override void StartWaveBehavior()
    {
        base.StartWaveBehavior();
        // Vanish is looked up by name, so renaming that method means updating this string.
        Invoke("Vanish", countDownTime);
    }

    private void Vanish()
    {
        BaseEnemy[] enemies = GameController.Instance.enemies.Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Retreat)).ToArray();
        for (int i = 0; i < enemies.Length; ++i)
        {
            enemies[i].behaviors[BehaviorType.Retreat].Action(new object[] { });
        }
    }
}
