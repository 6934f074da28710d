// Stand-in for the TweenSequence kit component: while running, pulses the alpha of its CanvasGroup (or else its Graphic) once a second.
using UnityEngine;
using UnityEngine.UI;

public class TweenSequence : MonoBehaviour
{
    [SerializeField] private float m_Period = 1f;

    private bool m_Running;
    private float m_Elapsed;

    public void BeginSequence()
    {
        m_Running = true;
        m_Elapsed = 0f;
        SetAlpha(1f);
    }

    public void StopSequence()
    {
        m_Running = false;
    }

    private void Update()
    {
        if (!m_Running) return;
        m_Elapsed += Time.unscaledDeltaTime;
        SetAlpha(0.5f + 0.5f * Mathf.Cos(2f * Mathf.PI * m_Elapsed / m_Period));
    }

    private void SetAlpha(float alpha)
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.alpha = alpha;
            return;
        }
        Graphic graphic = GetComponent<Graphic>();
        if (graphic != null)
        {
            Color color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }
    }
}
