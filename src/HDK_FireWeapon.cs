/*
 * A first-person firearm. Drawing it sends weapon.armed and putting it away weapon.disarmed, with
 * the weapon as the sender. FireSemi fires one round per call along the camera's view: the first
 * agent hit takes the damage (an enemy is knocked down, as a kill zone does). An empty gun first
 * reloads from the ammo the weapons manager keeps in storage.
 */
using Game;
using Game.Gameplay;
using UnityEngine;

public class HDK_FireWeapon : MonoBehaviour {

	public int ammo = 0;
	public int clipSize = 6;
	public float damage = 100f;
	public float range = 50f;
	public int hitMask = ~0;

	public AudioClip fireSound;
	public AudioClip emptySound;

	private HDK_WeaponsManager manager;

	public void Draw(HDK_WeaponsManager weaponsManager)
	{
		manager = weaponsManager;
		gameObject.SetActive(true);
		Messages.Send(MessageID.Weapon.Armed, this, null);
	}

	public void Holster()
	{
		gameObject.SetActive(false);
		Messages.Send(MessageID.Weapon.Disarmed, this, null);
	}

	public void FireSemi()
	{
		if(ammo <= 0)
			Reload();

		if(ammo <= 0)
		{
			PlaySound(emptySound);
			return;
		}

		ammo--;
		PlaySound(fireSound);

		Transform view = Camera.main != null ? Camera.main.transform : transform;
		Agent target = FindTarget(view.position, view.forward);

		if(target == null)
			return;

		Enemy enemy = target as Enemy;

		// Enemies keep their health in their AI state machine, so a hit knocks them down instead.
		if(enemy != null)
			enemy.Kill();
		else
			target.TakeDamage(damage);
	}

	private void Reload()
	{
		if(manager == null)
			return;

		ammo += manager.TakeStoredAmmo(clipSize - ammo);
	}

	private Agent FindTarget(Vector3 origin, Vector3 direction)
	{
		RaycastHit hit;

		// The ray starts inside the shooter's own body, which it therefore does not hit.
		if(!Physics.Raycast(origin, direction, out hit, range, hitMask, QueryTriggerInteraction.Ignore))
			return null;

		return hit.collider.GetComponentInParent<Agent>();
	}

	private void PlaySound(AudioClip clip)
	{
		AudioSource audio = GetComponent<AudioSource>();

		if(audio != null && clip != null)
			audio.PlayOneShot(clip);
	}
}
