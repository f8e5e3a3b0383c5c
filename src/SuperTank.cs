/*
 * A miniboss whose shield flag, set by UseShield and cleared by EndUseShield, bypasses the base
 * trigger handling; while shielded, only Bullet-tagged colliders are handled, by calling their
 * HitEnemy with this tank.
 */
using UnityEngine;
using DG.Tweening;

public class SuperTank : MiniBoss
{

	private bool useShield;

	protected override void Awake()
	{
		base.Awake();
	}


	protected override void Start()
	{
		base.Start();
	}

	public void UseShield()
	{
		useShield = true;
	}

	public void EndUseShield()
	{
		
		useShield = false;
	}
	protected override void OnTriggerEnter2D(Collider2D collision)
	{
		if (useShield == false)
		{
			base.OnTriggerEnter2D(collision);
		}
		else
		{
			if (collision.tag.Equals("Bullet"))
			{
				collision.GetComponent<Bullet>().HitEnemy(this);
			}
		}
	}

}
