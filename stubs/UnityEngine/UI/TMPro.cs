// Stand-in for TextMesh Pro's UI text (TMPro): it keeps the text. Not Unity's code.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
