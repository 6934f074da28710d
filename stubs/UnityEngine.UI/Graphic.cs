// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI package): colour, raycast flag and CrossFadeColor/CrossFadeAlpha tweening the CanvasRenderer tint over time.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour, IEngineTick
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private CanvasRenderer m_CanvasRenderer;

        // A running cross-fade of the CanvasRenderer tint.
        private bool m_Fading;
        private Color m_FadeFrom, m_FadeTo;
        private float m_FadeDuration, m_FadeElapsed;
        private bool m_FadeUnscaled, m_FadeAlpha, m_FadeRGB;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (Same(m_Color, value)) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        /// <summary>This object's RectTransform; a plain Transform is replaced by one (keeping pose, parent and children) when first asked for.</summary>
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rect = transform as RectTransform;
                if (rect == null) rect = (RectTransform)gameObject.AddComponent(typeof(RectTransform));
                return rect;
            }
        }

        /// <summary>The CanvasRenderer beside this Graphic, added when missing.</summary>
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
        }

        /// <summary>
        /// This is empty here, unlike Unity, which queues the layout for a rebuild.
        /// </summary>
        public virtual void SetLayoutDirty() { }

        /// <summary>
        /// This is empty here, so nothing is rebuilt and a new color stays in m_Color without
        /// reaching anything drawn. Unity's Graphic queues a mesh rebuild so the colour reaches the
        /// vertices; in this stub only CrossFadeColor and CrossFadeAlpha change the CanvasRenderer
        /// tint.
        /// </summary>
        public virtual void SetVerticesDirty() { }

        protected override void OnDisable()
        {
            m_Fading = false;
            base.OnDisable();
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        /// <summary>Tweens the CanvasRenderer tint to targetColor (only RGB and/or alpha as asked) over duration seconds.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            Color current = canvasRenderer.GetColor();
            m_Fading = false;
            if (Same(current, targetColor)) return;
            m_FadeFrom = current;
            m_FadeTo = targetColor;
            m_FadeDuration = duration;
            m_FadeElapsed = 0f;
            m_FadeUnscaled = ignoreTimeScale;
            m_FadeAlpha = useAlpha;
            m_FadeRGB = useRGB;
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                ApplyFade(1f);
                return;
            }
            m_Fading = true;
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color target = canvasRenderer.GetColor();
            target.a = alpha;
            CrossFadeColor(target, duration, ignoreTimeScale, true, false);
        }

        void IEngineTick.EngineTick()
        {
            if (!m_Fading) return;
            m_FadeElapsed += m_FadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = Mathf.Clamp01(m_FadeElapsed / m_FadeDuration);
            ApplyFade(t);
            if (t >= 1f) m_Fading = false;
        }

        private static bool Same(Color a, Color b)
        {
            return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        }

        private void ApplyFade(float t)
        {
            Color step = Color.Lerp(m_FadeFrom, m_FadeTo, t);
            Color tint = canvasRenderer.GetColor();
            if (m_FadeRGB)
            {
                tint.r = step.r;
                tint.g = step.g;
                tint.b = step.b;
            }
            if (m_FadeAlpha) tint.a = step.a;
            canvasRenderer.SetColor(tint);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
