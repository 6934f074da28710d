// Stand-in for UnityEngine.UI.Image (Unity UI package): a Graphic showing a sprite, with a fill amount.
namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps only sprite and fillAmount; Unity's Image also has image type and fill method.
    /// </summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_FillAmount == v) return;
                m_FillAmount = v;
                SetVerticesDirty();
            }
        }
    }
}
