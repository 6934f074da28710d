/*
 * Holds the player's weapon and the ammo kept in storage. SetWeapon chooses the weapon object,
 * DrawGun raises it and gun_Putdown lowers it again, at once or after the put-down time. Unless
 * skipRaise is set, the chosen weapon is raised again once the old one is down, which is how a
 * newly set weapon replaces the one in the hand.
 */
using System.Collections;
using UnityEngine;

public class HDK_WeaponsManager : MonoBehaviour {

	public float putdownTime = 0.5f;

	public int storedAmmo = 0;

	public GameObject currentGun;

	private GameObject nextGun;

	private Coroutine putdownCoroutine;

	/// <summary>
	/// The gun in the hand; null while none is drawn or it is being put down.
	/// </summary>
	public HDK_FireWeapon CurrentFireWeapon
	{
		get
		{
			if(currentGun == null || putdownCoroutine != null)
				return null;

			return currentGun.GetComponent<HDK_FireWeapon>();
		}
	}

	public void SetWeapon(GameObject weapon)
	{
		nextGun = weapon;
	}

	public void DrawGun()
	{
		if(nextGun == null)
			return;

		// A different gun in the hand is put away first; the chosen one follows.
		if(currentGun != null && currentGun != nextGun)
		{
			gun_Putdown(true, false);
			return;
		}

		// Drawing the gun that is being put down keeps it in the hand.
		if(putdownCoroutine != null)
		{
			StopCoroutine(putdownCoroutine);
			putdownCoroutine = null;
			return;
		}

		if(currentGun == nextGun)
			return;

		currentGun = nextGun;

		HDK_FireWeapon fireWeapon = currentGun.GetComponent<HDK_FireWeapon>();

		if(fireWeapon != null)
			fireWeapon.Draw(this);
		else
			currentGun.SetActive(true);
	}

	public void gun_Putdown(bool instant, bool skipRaise)
	{
		if(currentGun == null)
			return;

		if(putdownCoroutine != null)
			StopCoroutine(putdownCoroutine);

		putdownCoroutine = null;

		if(instant || putdownTime <= 0f || !isActiveAndEnabled)
		{
			Putdown(skipRaise);
			return;
		}

		putdownCoroutine = StartCoroutine(Putdown_Coroutine(skipRaise));
	}

	public void AddAmmos(int amount, bool toStorage)
	{
		HDK_FireWeapon fireWeapon = CurrentFireWeapon;

		// Without a gun in the hand the rounds can only go to storage.
		if(toStorage || fireWeapon == null)
			storedAmmo += amount;
		else
			fireWeapon.ammo += amount;
	}

	public int TakeStoredAmmo(int amount)
	{
		int taken = Mathf.Clamp(amount, 0, storedAmmo);
		storedAmmo -= taken;
		return taken;
	}

	private IEnumerator Putdown_Coroutine(bool skipRaise)
	{
		yield return new WaitForSeconds(putdownTime);

		putdownCoroutine = null;
		Putdown(skipRaise);
	}

	private void Putdown(bool skipRaise)
	{
		HDK_FireWeapon fireWeapon = currentGun.GetComponent<HDK_FireWeapon>();

		if(fireWeapon != null)
			fireWeapon.Holster();
		else
			currentGun.SetActive(false);

		currentGun = null;

		if(!skipRaise)
			DrawGun();
	}
}
