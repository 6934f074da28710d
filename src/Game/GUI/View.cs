/*
 * Base for full-screen views that Frontend opens and closes. Initialize stores the frontend and
 * close callback and leaves the view inactive. Show runs OnOpen before activation and OnOpened
 * after IsOpened is set. Close runs OnClose, deactivates, then reports to Frontend. The audio
 * helpers use the frontend's shared AudioSource.
 */
using UnityEngine;

namespace Game.GUI {
	public abstract class View : MonoBehaviour {
		private System.Action<View> m_CloseCallback;

		protected View() {
		}

		public Frontend Frontend {
			get;
			private set;
		}

		public bool IsOpened {
			get;
			private set;
		}

		public bool IsInitialized {
			get;
			private set;
		}

		public void Initialize(Frontend frontend, System.Action<View> onCloseCallback) {
			Frontend = frontend;
			m_CloseCallback = onCloseCallback;
			// Deactivated before the OnInitialize hook, so views start hidden until Frontend shows
			// them.
			SetActive(false);
			OnInitialize();
			IsInitialized = true;
		}

		public void Deinitialize() {
			OnDeinitialize();
			Frontend = null;
			m_CloseCallback = null;
			IsInitialized = false;
		}

		public void Show() {
			// OnOpen runs while the object is still inactive, so a subclass can set its starting
			// state, such as a fade color, before the view becomes visible.
			OnOpen();
			SetActive(true);
			IsOpened = true;
			OnOpened();
		}

		public void Close() {
			OnClose();
			SetActive(false);
			IsOpened = false;
			// The callback comes last, so Frontend drops the view from its open list only after it
			// is hidden and marked closed.
			if (m_CloseCallback != null) {
				m_CloseCallback(this);
			}
		}

		protected virtual void OnUpdate() {
		}

		protected virtual void OnOpen() {
		}

		protected virtual void OnOpened() {
		}

		protected virtual void OnClose() {
		}

		protected virtual void OnInitialize() {
		}

		protected virtual void OnDeinitialize() {
		}

		protected void AudioPlay(AudioClip clip, ulong delay = 0){
			if (clip == null) {
				return;
			}
			AudioSource audioSource = Frontend.AudioSource;
			if (audioSource == null) {
				return;
			}
			// Replaces the clip on the shared source, which stops whatever it was playing;
			// AudioPlayOneShot layers a sound without doing that.
			audioSource.clip = clip;
			audioSource.Play(delay);
		}

		protected void AudioPlayOneShot(AudioClip clip) {
			if (clip == null) {
				return;
			}
			if (Frontend.AudioSource == null) {
				return;
			}
			Frontend.AudioSource.PlayOneShot(clip);
		}

		protected void AudioStop() {
			if (Frontend.AudioSource == null) {
				return;
			}
			Frontend.AudioSource.Stop();
		}

		protected void SetActive(bool isActive) {
			gameObject.SetActive(isActive);
		}

		private void Update() {
			// Unity calls Update only while the view's object is active, so OnUpdate runs only
			// between Show and Close.
			OnUpdate();
		}
	}
}
