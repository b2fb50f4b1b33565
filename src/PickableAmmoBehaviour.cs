using UnityEngine;
using UnityEngine.UI;

public class PickableAmmoBehaviour : MonoBehaviour {
		
		// define name in inspector.
		public string weaponName;
		
		// audio to play when collected.
		public AudioClip pickupSound;
		
		// used to avoid picking it multiple times.
		private bool used = false;
		
		// Is called once per frame while a collider collides with an other collider.
		protected virtual void OnTriggerStay2D(Collider2D other)
		{
				if(!used && other.tag == "PlayerActivator")
				{
						PlayerController player = other.GetComponentInParent<PlayerController>();	
						// Only ammo for the player's current secondary weapon is taken; other
						// pickups stay in place until a matching weapon touches them.
						if(player.secondaryWeaponController.displayName == weaponName)
						{
								++player.secondaryWeaponController.currentAmmo;
								Singleton<RTInterface>.Instance.ShowPopup("SecondaryPopup", player.secondaryWeaponController.ammoName + " picked up");
								// The object lives one more second so the pickup sound can finish,
								// so the sprite is hidden and used is set to stop a second pickup.
								GetComponentInChildren<SpriteRenderer>().sprite = null;
								used = true;
								GetComponent<AudioSource>().PlayOneShot(pickupSound);
								Destroy(gameObject, 1.0f);
						}
				}
		}
}
