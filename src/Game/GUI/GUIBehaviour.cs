/*
 * Base for HUD pieces driven by Frontend. Initialize stores the frontend and runs the OnInitialize
 * hook before it sets IsInitialized, which Frontend polls for readiness. Show and Hide toggle the
 * GameObject before running their hooks, and Unity calls Update only on active objects, so
 * OnUpdate runs only while shown.
 */
using Game.Gameplay;
using UnityEngine;

namespace Game.GUI {
	public abstract class GUIBehaviour : MonoBehaviour {
		protected GUIBehaviour() {
		}

		public bool IsInitialized {
			get;
			private set;
		}

		public Frontend Frontend {
			get;
			private set;
		}

		public void Show() {
			SetActive(true);
			OnShow();
		}

		public void Hide() {
			SetActive(false);
			OnHide();
		}

		public void Initialize(Frontend frontend) {
			Frontend = frontend;
			OnInitialize();
			IsInitialized = true;
		}

		public void Deinitialize() {
			OnDeinitialize();
			IsInitialized = false;
		}

		protected virtual void OnInitialize() {
		}

		protected virtual void OnUpdate() {
		}

		protected virtual void OnDeinitialize() {
		}

		protected virtual void OnShow() {
		}

		protected virtual void OnHide() {
		}

		private void Update() {
			OnUpdate();
		}

		/// <summary>
		/// Subclass teardown runs on destruction as well as from Deinitialize, so it can run in
		/// both places.
		/// </summary>
		private void OnDestroy() {
			OnDeinitialize();
		}

		protected void SetActive(bool isActive) {
			gameObject.SetActive(isActive);
		}
	}
}
