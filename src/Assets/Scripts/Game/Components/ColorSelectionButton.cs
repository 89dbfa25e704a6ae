/*
 * Thin wrapper exposing a colour swatch's Image colour and its Button's click event, so selection
 * logic can read or tint the swatch and subscribe to clicks.
 */
using Assets.LorriTra.Core.Scripts.Sounds;
using Assets.Scripts.Game.Data.Sounds;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components
{
    public class ColorSelectionButton : MonoBehaviour
    {
        [SerializeField] private Image m_Image;
        [SerializeField] private Button m_Button;
        /// <summary>
        /// Without an Image, reads return black and writes are ignored.
        /// </summary>
        public Color ButtonColor { get => m_Image ? m_Image.color : Color.black; set { if (m_Image) m_Image.color = value; } }
        /// <summary>
        /// Returns null when no Button is assigned, so callers must check before subscribing.
        /// </summary>
        public UnityEvent OnClick => m_Button?.onClick;

    }
}
