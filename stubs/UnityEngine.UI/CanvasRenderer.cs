// Stand-in for UnityEngine.CanvasRenderer (Unity engine): the tint (colour and alpha) a UI Graphic is drawn with.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color GetColor() { return m_Color; }
        public void SetColor(Color color) { m_Color = color; }
        public float GetAlpha() { return m_Color.a; }
    }
}
