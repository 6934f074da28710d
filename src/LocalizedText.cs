using Game.Attributes;
using Game.Localization;
using UnityEngine;
using UnityEngine.UI;

/*!
 Feeds a localized value to its Text component. Its value is either taken from the localization sheat based on its value's TextID,
 or, if the value is empty (i.e. textID is 0), get value from the Text component's value.
 */
public class LocalizedText : Text
{
    [LocalizeID]
    [SerializeField]
    private int m_TextID;

    private string m_DisplayText;

    /// <summary>
    /// The getter is cached. The setter stores raw text and drops any TextID, so literal text
    /// overrides localization.
    /// </summary>
    public override string text
    {
        get { return GetDisplayText(); }
        set { SetText(value); }
    }

    private string GetDisplayText()
    {
        if (m_DisplayText != null)
        {
            return m_DisplayText;
        }

        // A non-zero TextID wins. Otherwise the serialized text is used, with null treated as
        // empty.
        m_DisplayText = m_TextID != 0 ? LocalizationManager.Instance.GetText(m_TextID) : ( m_Text ?? string.Empty );

        // does text uses a newline string?
        if (m_DisplayText != null)
        {
            // Turns a literal backslash-n in the source into a "\n\r" line break.
            m_DisplayText = m_DisplayText.Replace ("\\n", "\n\r");
        }

        return m_DisplayText;
    }

    private void SetText(string text)
    {
        // Setting the same literal text again skips invalidating the cache.
        if (m_TextID == 0 && m_Text == text)
        {
            return;
        }

        m_Text   = text ?? string.Empty;
        m_TextID = 0;

        SetTextDirty();
    }

    private void SetTextDirty()
    {
        m_DisplayText = null;
        // As a Text does when its text changes, so the new text is laid out and drawn.
        SetVerticesDirty();
        SetLayoutDirty();
    }
}
