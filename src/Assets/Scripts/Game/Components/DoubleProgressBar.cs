/*
 * Keeps two overlapping Sliders (a background and an optional foreground) in sync from one set of
 * serialized values: range, direction, per-bar value and fill colour. Every property setter stores
 * its value and then calls RefreshDisplay, which copies all settings onto whichever sliders are
 * assigned. The foreground slider is shown only when DoubleBar is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components
{
    public class DoubleProgressBar : MonoBehaviour
    {
        [SerializeField] private bool m_DoubleBar = false;

        [SerializeField] private Slider m_BackgroundBar;
        /// <summary>
        /// Read-only at runtime; it can only be changed through the serialized field.
        /// </summary>
        public bool DoubleBar => m_DoubleBar;
        public Slider BackgroundBar { get => m_BackgroundBar; set { m_BackgroundBar = value; RefreshDisplay(); } }
        [SerializeField] private float m_BackgroundBarValue;
        public float BackgroundBarValue { get => m_BackgroundBarValue; set { m_BackgroundBarValue = value; RefreshDisplay(); } }
        /// <summary>
        /// Built from white's RGB channels, giving opaque white as the default.
        /// </summary>
        [SerializeField] private Color m_BackgroundBarColor = new Color(Color.white.r, Color.white.g, Color.white.b);
        public Color BackgroundBarColor { get => m_BackgroundBarColor; set { m_BackgroundBarColor = value; RefreshDisplay(); } }

        [SerializeField] private Slider m_ForegroundBar;
        public Slider ForegroundBar { get => m_ForegroundBar; set { m_ForegroundBar = value; RefreshDisplay(); } }

        [SerializeField] private float m_ForegroundBarValue;
        public float ForegroundBarValue { get => m_ForegroundBarValue; set { m_ForegroundBarValue = value; RefreshDisplay(); } }

        [SerializeField] private Color m_ForegroundBarColor = new Color(Color.white.r, Color.white.g, Color.white.b);
        public Color ForegroundBarColor { get => m_ForegroundBarColor; set { m_ForegroundBarColor = value; RefreshDisplay(); } }

        [SerializeField] private float m_minValue = 0;
        public float MinValue { get => m_minValue; set { m_minValue = value; RefreshDisplay(); } }
        [SerializeField] private float m_maxValue;
        public float MaxValue { get => m_maxValue; set { m_maxValue = value; RefreshDisplay(); } }

        [SerializeField] private Slider.Direction m_Direction;
        public Slider.Direction Direction
        {
            get => m_Direction; set
            {
                m_Direction = value;
                // These two lines use both sliders directly, so this setter needs both to be
                // assigned, unlike RefreshDisplay.
                m_BackgroundBar.direction = value;
                m_ForegroundBar.direction = value;
                RefreshDisplay();
            }
        }
        /// <summary>
        /// Overwrites every slider setting from the stored fields, so values set directly on the
        /// sliders are lost at the next refresh.
        /// </summary>
        public void RefreshDisplay()
        {
            // When DoubleBar is false, the foreground object is deactivated, but its values are
            // still updated below.
            m_ForegroundBar?.gameObject.SetActive(m_DoubleBar);

            if (m_BackgroundBar != null)
            {
                m_BackgroundBar.minValue = m_minValue;
                m_BackgroundBar.maxValue = m_maxValue;
                m_BackgroundBar.direction = m_Direction;
                m_BackgroundBar.value = m_BackgroundBarValue;

                // Colours the Image on the slider's fill rect, which must exist and carry an Image
                // component.
                m_BackgroundBar.fillRect.GetComponent<Image>().color = m_BackgroundBarColor;
            }
            if (m_ForegroundBar != null)
            {
                m_ForegroundBar.minValue = m_minValue;
                m_ForegroundBar.maxValue = m_maxValue;
                m_ForegroundBar.direction = m_Direction;
                m_ForegroundBar.value = m_ForegroundBarValue;

                m_ForegroundBar.fillRect.GetComponent<Image>().color = m_ForegroundBarColor;
            }
        }
    }
}
