/*
 * A sword swing that also plays one random clip from pops the first time an attack registers a
 * hit; the flag is reset after each attack.
 */
using UnityEngine;
using System;

public class PlungerWeaponController : SwordWeaponController {
	
	public AudioClip[] pops;
	
	private bool wasPopMade = false;
	
	protected override void AttackAction()
	{
		base.AttackAction();
		// making pop
		if (!wasPopMade && damageDone)
		{
			GetComponent<AudioSource>().PlayOneShot(pops[UnityEngine.Random.Range(0, pops.Length)]);
			wasPopMade = true;
		}
	}
	
	protected override void AfterAttackAction()
	{
		base.AfterAttackAction();
		wasPopMade = false;
	}
}
