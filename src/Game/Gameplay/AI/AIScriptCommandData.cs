/*
 * Serializable parameters for one scripted step. Type selects the command, and each command reads
 * only the fields it uses, such as Destination for movement or Sound for its activation clip.
 */
using System;
using UnityEngine;

namespace Game.Gameplay.AI
{
	[Serializable]
	public class AIScriptCommandData 
	{
		public ECommandType Type;
		public DragPoint.EDragPoint DragPoint;
		public Transform Destination;
		public GameObject GameObject;
		public float Duration;
		public int Attack;
		public float Speed;
		public bool UseRagdoll;
		public bool RemoveBodyparts;
		public bool IsSilent;
		public AudioClip Sound;
		public bool Is3DSound;
		public NPCSpawnPoint SpawnPoint;
		public InteractiveObject Interaction;
		public bool IsOpen;
		public bool IsOutOfFOV;
		public float Distance;
	}
}
