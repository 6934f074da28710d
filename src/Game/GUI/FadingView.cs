using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI {
	/// <summary>
	/// Base for views that fade a background image between m_FromColor (hidden) and m_ToColor
	/// (shown) and can close themselves once a fade-out ends.
	/// </summary>
	public abstract class FadingView : View {
		[HeaderAttribute("Fading View")]
		[SerializeField]
		private Image m_Background;
		[SerializeField]
		private float m_FadeInDuration = 0.25f;
		[SerializeField]
		private float m_FadeOutDuration = 1.0f;
		[SerializeField]
		private Color m_FromColor;
		[SerializeField]
		private Color m_ToColor;
		private float m_CurrentTime;
		private bool m_IsFadingIn;
		private bool m_IsFadingOut;

		protected FadingView() {
		}

		protected bool IsFadeOutClosing {
			get;
			private set;
		}

		protected float FadeInDuration {
			get {
				return m_FadeInDuration;
			}
		}

		protected float FadeOutDuration {
			get {
				return m_FadeOutDuration;
			}
		}

		protected virtual void OnAlphaChanged(float alpha) {
		}

		/// <summary>
		/// With fadeOut set, the view stays open until UpdateFadeOut sees the background reach
		/// m_FromColor and then closes it.
		/// </summary>
		public void Close(bool fadeOut) {
			// if fade outs are disabled, just close the view immediately without fading
			if (fadeOut == false) {
				Close();
			}
			// starts closing the view by fading it out to transparent color
			else {
				IsFadeOutClosing = true;
				FadeOut();
			}
		}

		protected override void OnOpen() {
			base.OnOpen();
			// always reset the cross-fade flag to avoid auto-close to happen on switched views
			IsFadeOutClosing = false;
			// a fade-out cut short by a direct Close must not run on, and the tint that a fade-out
			// left goes back to white so the reopened background shows
			m_IsFadingOut = false;
			m_Background.CrossFadeColor(Color.white, 0.0f, true, true);
			// if fade in is disabled, show background immediately
			if (m_FadeInDuration <= 0.0f) {
				m_Background.color = m_ToColor;
			}
			// otherwise play fade-in animation
			else {
				m_Background.color = m_FromColor;
			}
			// FadeIn runs in both branches so subclasses always get OnAlphaChanged; with a zero
			// duration it finishes at once.
			FadeIn();
		}

		protected override void OnUpdate() {
			base.OnUpdate();
			if (m_IsFadingIn == true) {
				UpdateFadeIn();
			}
			if (m_IsFadingOut == true) {
				UpdateFadeOut();
			}
		}

		private void FadeIn() {
			m_CurrentTime = 0.0f;
			m_IsFadingIn = true;
			if (m_FadeInDuration <= 0.0f) {
				m_Background.color = m_ToColor;
				OnAlphaChanged(m_Background.color.a);
				m_IsFadingIn = false;
			}
		}

		private void FadeOut() {
			m_CurrentTime = 0.0f;
			m_IsFadingOut = true;
			if (m_FadeOutDuration <= 0.0f) {
				m_Background.color = m_FromColor;
			}
		}

		private void UpdateFadeIn() {
			// m_CurrentTime is normalized progress, not seconds: with a 0.25 s fade and 60 fps it
			// grows by about 0.067 per frame, so full colour is reached after about 15 frames.
			// Lerp clamps values above 1.
			m_Background.color = Color.Lerp(m_FromColor, m_ToColor, m_CurrentTime);
			m_CurrentTime += m_FadeInDuration > 0.0f ? (Time.deltaTime / m_FadeInDuration) : 1000.0f;
			// Subclasses see the alpha set on this frame, one step behind the advanced time.
			OnAlphaChanged(m_Background.color.a);
			// Completion is exact colour equality, which holds only once the clamped Lerp returns
			// m_ToColor, so the last update lands one frame after time passes 1.
			if (IsFadeInFinished() == false) {
				return;
			}
			m_IsFadingIn = false;
		}

		private void UpdateFadeOut() {
			// Fade-out runs from m_ToColor back to m_FromColor, the reverse of fade-in.
			m_Background.color = Color.Lerp(m_ToColor, m_FromColor, m_CurrentTime);
			m_CurrentTime += m_FadeOutDuration > 0.0f ? (Time.deltaTime / m_FadeOutDuration) : 10;
			m_Background.CrossFadeColor(m_FromColor, m_FadeOutDuration, true, true);
			OnAlphaChanged(m_Background.color.a);
			if (IsFadeOutFinished() == false) {
				return;
			}
			// The flag is cleared before Close so a subclass reacting to the close does not
			// restart this update.
			m_IsFadingOut = false;
			// close the view if it has been flagged to do so
			if (IsFadeOutClosing == true) {
				Close();
			}
		}

		private bool IsFadeInFinished() {
			return m_Background.color == m_ToColor;
		}

		private bool IsFadeOutFinished() {
			return m_Background.color == m_FromColor;
		}
	}
}
