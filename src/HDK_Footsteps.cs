/*
 * Plays footsteps for the walking player, choosing clips by the tag of the ground the controller
 * touches. Collision hits set the current GroundType and fill a clip pool. OnUpdate then plays one
 * clip per step interval while the player moves. Each step on ground with a cracking sound may
 * also play a crack and send a noise message that can draw enemies.
 */
using System.Collections.Generic;
using Game;
using Game.Gameplay;
using UnityEngine;

public class HDK_Footsteps : AgentComponent 
{
	[Header("Footsteps System")]
	public List<GroundType> GroundTypes = new List<GroundType>();

	public static bool CanRun;

	private Player m_Player;
	private AudioSource m_AudioSource;

	// Footsteps Variables
	private float m_ScanInterval = 0.5f;
	private Vector3 m_LastPosition = Vector3.zero;

	private GroundType m_CurrentGround;
	private List<AudioClip> m_Clips = new List<AudioClip>();

	private float m_NextFootStepTime;
	private float m_AttractEnemyChance;

    private float m_NextScanTime;

	private float m_VolumeOrg;

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
        // This countdown advances only on frames with a collision hit, so the tag is rechecked
        // after about 0.5 seconds of contact.
        if (m_NextScanTime > 0)
        {
            m_NextScanTime -= Time.deltaTime;
            return;
        }

        m_NextScanTime = m_ScanInterval;

        string tag = hit.transform.tag;

		// Staying on the same tag skips the list search.
		if(m_CurrentGround != null && m_CurrentGround.name == tag)
			return;

		// The search runs backward, so if two entries share a name, the later one wins.
		for(int i = GroundTypes.Count; i-->0;)
		{
			GroundType ground = GroundTypes[i];

			if(tag != ground.name)
				continue;

			SetGroundType(ground);

			break;
		}
	}

    protected override void OnInitialize(Agent agent)
    {
        base.OnInitialize(agent);

        m_Player = agent as Player;

		m_AudioSource = GetComponent<AudioSource>();  

		// Try to cache some basic values
		m_AttractEnemyChance = agent.GameplayDirector.Difficulty.CrackingFloorChance;
		m_VolumeOrg = m_AudioSource.volume;
    }

    protected override void OnUpdate()
    {
		base.OnUpdate();

		if(m_CurrentGround == null)
			return; 

		if(m_CurrentGround.footstepsounds.Clips.SafeLength() == 0)
			return;

		PlayFootStep();
    }

	private void SetGroundType(GroundType ground)
	{
		// Make sure nothing changes
		if(m_CurrentGround == ground)
			return;

		m_CurrentGround = ground;

		// Fetch the clips
		m_Clips.Clear();
		// The pool starts as a full copy of the ground's clips, and GetNextSound removes each clip
		// it plays.
		m_Clips.AddRange(ground.footstepsounds.Clips);
	}

	private void PlayFootStep()
	{
		// Make sure
		if(m_Player == null)
			return;

		if(!m_Player.IsAlive)
			return;

		// Don't play if we aren't running
		if(!m_Player.GameplayDirector.IsGameRunning)
			return;

		// Crouching drops the volume to 0.05, and standing restores the volume cached at
		// initialization.
		if(m_Player.IsCrouching)
			m_AudioSource.volume = 0.05f;
		else
			m_AudioSource.volume = m_VolumeOrg;

		float time = Time.timeSinceLevelLoad;

		// Validate the time
		if(m_NextFootStepTime > time)
			return;

		// Fetch the character controller
		CharacterController characterController = m_Player.CharacterController;

		// Velocity needs to be greater than 0
		if(characterController.velocity.Equals(Vector3.zero))
			return;

		AudioClip clip = GetNextSound();
		m_AudioSource.PlayOneShot(clip);

		// Get the next play time
		float interval = m_Player.IsCrouching ? 1f : 0.5f;
		m_NextFootStepTime = time + interval;

		// Attempt to attract an enemy
		TryAttractEnemy();
	}

	private AudioClip GetNextSound()
	{
		// Make sure we've very good clips left
		if(m_Clips.Count == 0)
			m_Clips.AddRange(m_CurrentGround.footstepsounds.Clips);

		// Pick a random one
		int index = Random.Range(0, m_Clips.Count);

		// Clip
		AudioClip clip = m_Clips[index];

		// Remove it
		m_Clips.RemoveAt(index);

		// Return this clip
		return clip;
	}

	private void TryAttractEnemy()
	{
		// Is our friend sneaking? Skip!
		if(m_Player.IsCrouching)
			return;

		// Make sure we are able to attract
		if(m_CurrentGround.crackingSound == null)
			return;

		// No crack chance
		if(m_AttractEnemyChance == 0)
			return;

		// Roll a dice
		float chance = Random.Range(0f, 1f);

		// Not enough chance...
		if(chance > m_AttractEnemyChance)
			return;

		// Get a random clip from the sound
		AudioClip cracking = m_CurrentGround.crackingSound.GetRandomClip();

		// make sure its okay to continue 
		if(cracking == null)
			return;

		// Yey, attract!
		Owner.GameplayDirector.AudioManager.Cracks.PlayOneShot(cracking);

		// The noise message follows the crack, so only steps that crack can draw enemies.
		Game.Messages.Send(MessageID.Noise.Appeared, m_Player, null);
	}
}

/// <summary>
/// name must match a collider tag for OnControllerColliderHit to select this ground.
/// </summary>
[System.Serializable]
public class GroundType
{
	public string name;
	public SoundData footstepsounds;
	public SoundData crackingSound;
	public bool canRunHere;
	public float walkSpeed = 5f;
	public float runSpeed = 10f;
}
