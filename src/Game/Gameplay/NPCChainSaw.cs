using UnityEngine;

namespace Game.Gameplay
{
	/// <summary>
	/// Replays each finished child effect while running. The effects are off from start and
	/// switched on when StartEffect is called.
	/// </summary>
	public class NPCChainSaw : BaseBehaviour
	{
		private GameplayEffect[] m_Effects;

		private bool m_IsEffectRunning;

		public void StartEffect()
		{
			m_IsEffectRunning = true;
			
			for (int i = 0; i < m_Effects.SafeLength(); i++)
			{
				m_Effects[i].Activate();
			}
		}

		public void StopEffect()
		{
			m_IsEffectRunning = false;
		}

		protected override void OnStart()
		{
			base.OnStart();

			m_Effects = GetComponentsInChildren<GameplayEffect>();
			
			SetEffectActive(false);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			if (!m_IsEffectRunning)
			{
				return;
			}
			
			for (int i = 0; i < m_Effects.SafeLength(); i++)
			{
				GameplayEffect e = m_Effects[i];
				
				if (!e.IsFinished)
				{
					continue;
				}

				e.Activate();
			}
		}

		private void SetEffectActive(bool active)
		{
			for (int i = 0; i < m_Effects.SafeLength(); i++)
			{
				m_Effects[i].SetActive(active);
			}
		}
	}
}
