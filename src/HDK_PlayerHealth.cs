/*
 * Holds the player's health. The first hit that takes it to zero or below sends player.died once,
 * with the Player as the sender; Revive fills it up again for the next life.
 */
using Game;
using Game.Gameplay;
using UnityEngine;

public class HDK_PlayerHealth : MonoBehaviour {

	public float maxHealth = 100f;

	private float health;

	public float Health
	{
		get { return health; }
	}

	void Awake ()
	{
		health = maxHealth;
	}

	public void TakeDamage(float damage)
	{
		// A dead player takes no more damage, so the death message goes out only once.
		if(health <= 0f)
			return;

		health -= damage;

		if(health <= 0f)
		{
			Messages.Send(MessageID.Player.Died, GetComponent<Player>(), null);
		}
	}

	public void Revive()
	{
		health = maxHealth;
	}
}
