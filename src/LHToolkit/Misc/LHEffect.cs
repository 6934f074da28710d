/*
 * Spawns each configured effect prefab at its anchor, or at the main camera when no anchor is set,
 * and schedules removal of each copy and then of this spawner.
 */
using UnityEngine;

namespace LHToolkit.Misc
{
	public class LHEffect : MonoBehaviour
	{
		[System.Serializable]
		public class LHEffects
		{
			public Transform effect;	// Path to effect
			public Transform createAt;	// The location to create the effect
			public float removeAfter = 2; // How long before the effect is removed after initialization
		}

		public LHEffects[] effects;
		public float removeAfter = 2; // How long before the effect is removed after initialization

		// Create Effect
		public void CreateEffect()
		{
			foreach(LHEffects fx in effects)
			{
				Transform fxTransform = null;

				if(fx.createAt)
				{
					fxTransform = Instantiate(fx.effect, fx.createAt.position, fx.createAt.rotation);
				} else {
					// Relies on Camera.main, which needs a camera tagged MainCamera.
					fxTransform = Instantiate(fx.effect, Camera.main.transform.position, Camera.main.transform.rotation);
				}

				// A removeAfter of zero or below keeps that spawned effect indefinitely.
				if(fx.removeAfter > 0.0f)
				{
					Destroy(fxTransform.gameObject, fx.removeAfter);
				}
			}

			// This outer delay removes the spawner object itself, not the effects.
			if(removeAfter > 0.0f)
			{
				Destroy(this.gameObject, removeAfter);
			}
		}
	}
}
