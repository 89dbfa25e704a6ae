/*
 * Shows a quote and its author in two text fields and fires Appear or Disappear triggers on the
 * attached Animator. The setters skip fields left unassigned, and the author's color comes from an
 * HTML-style color string.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(Animator))]
public class Quote : MonoBehaviour
{
    private Animator m_AnimatorText;

    [SerializeField] private TextMeshProUGUI m_QuoteText;
    [SerializeField] private TextMeshProUGUI m_QuoteName;
    public string QuoteText
    {
        set
        {
            if (m_QuoteText)
            {
                m_QuoteText.text = value;
            }
        }
    }
    public string QuoteName
    {
        set
        {
            if (m_QuoteName)
            {
                m_QuoteName.text = value;
            }
        }
    }
    public string QuoteNameColor
    {
        set
        {
            if (m_QuoteName)
            {
                Color color = new Color();
                // Accepts strings such as "#FF0000" or named colors that ColorUtility understands.
                ColorUtility.TryParseHtmlString(value, out color);
                m_QuoteName.color = color;
            }
        }
    }

    private void Start()
    {
        m_AnimatorText = GetComponent<Animator>();
    }

    public void Appear()
    {
        // The animator is fetched in Start, so a call made before Start finds the field null and
        // does nothing.
        m_AnimatorText?.SetTrigger("Appear");
    }
    public void Disappear()
    {
        m_AnimatorText?.SetTrigger("Disappear");
    }
}
