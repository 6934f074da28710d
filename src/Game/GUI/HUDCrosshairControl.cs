/*
 * Crosshair with a basic image and an interaction image. On initialize it shows only the basic
 * one. Either setter first makes the whole crosshair active, then toggles its own image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI {
	public class HUDCrosshairControl : GUIBehaviour {
		private Image m_Basic;
		private Image m_Interaction;

		public HUDCrosshairControl() {
		}

		public void ShowInteraction(bool show) {
			if (isActiveAndEnabled == false) {
				// The parent must be active for the child image to be visible.
				Show();
			}
			m_Interaction.gameObject.SetActive(show);
		}

		public void ShowBasic(bool show) {
			if (isActiveAndEnabled == false) {
				Show();
			}
			m_Basic.gameObject.SetActive(show);
		}

		protected override void OnInitialize() {
			base.OnInitialize();
			// Images are looked up with the child names passed here.
			m_Basic = this.GetComponentInChildren<Image>("ImageBasic", true);
			m_Interaction = this.GetComponentInChildren<Image>("ImageInteraction", true);
			m_Basic.gameObject.SetActive(true);
			m_Interaction.gameObject.SetActive(false);
		}
	}
}
