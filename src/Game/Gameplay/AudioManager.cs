/*
 * Gives read-only access to eight AudioSources, one per sound category, all assigned in the
 * inspector. Scripted AI commands, for example, play their clips that are not 3D on Scary.
 */
using UnityEngine;

namespace Game.Gameplay
{
	public class AudioManager : GameplayManager
	{
		/// <summary>
		/// Nothing in this class assigns these fields, so a source left empty in the inspector
		/// reads as null through its property.
		/// </summary>
		[SerializeField]
		private AudioSource m_Noises;

		public AudioSource Noises
		{
			get
			{
				return m_Noises;
			}
		}

		[SerializeField]
		private AudioSource m_Heart;

		public AudioSource Heart
		{
			get
			{
				return m_Heart;
			}
		}

		[SerializeField]
		private AudioSource m_Weapons;

		public AudioSource Weapons
		{
			get
			{
				return m_Weapons;
			}
		}

		[SerializeField]
		private AudioSource m_InteractiveObjects;

		public AudioSource InteractiveObjects
		{
			get
			{
				return m_InteractiveObjects;
			}
		}

		[SerializeField]
		private AudioSource m_Music;
		
		public AudioSource Music
		{
			get
			{
				return m_Music;
			}
		}
		
		[SerializeField]
		private AudioSource m_Scary;
		
		public AudioSource Scary
		{
			get
			{
				return m_Scary;
			}
		}
		
		[SerializeField]
		private AudioSource m_Breath;
		
		public AudioSource Breath
		{
			get
			{
				return m_Breath;
			}
		}

		[SerializeField]
		private AudioSource m_Cracks;

		public AudioSource Cracks
		{
			get
			{
				return m_Cracks;
			}
		}
	}
}
