/*
 * Shows the club's logo and jersey and lets the user recolor them one color slot at a time. Awake
 * wires the switch, close and per-slot buttons. Display loads the logo and jersey from the asset
 * bank by the keys in m_Appearance and paints them with its colors. Clicking a slot makes it the
 * selected index and loads its color into the picker; each later picker change writes back into
 * that slot's button and repaints both previews at that index. The edited colors live in the slot
 * buttons' ButtonColor values, since m_Appearance is only read, in Display.
 */
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.Sounds;
using Assets.Scripts.Game.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Popups.ClubDetails
{
    public class ClubColorsView : AnimatedInOutView
    {
        /// <summary>
        /// Supplies the logo key, jersey key and initial colors read by Display, so it must be set
        /// before Display runs.
        /// </summary>
        public ClubAppearance m_Appearance;

        [SerializeField] private UIRenderedContainer m_ClubLogo;
        [SerializeField] private UIRenderedContainer m_ClubJersey;

        public List<ColorSelectionButton> m_ColorButtons = new List<ColorSelectionButton>();

        /// <summary>
        /// Index into m_ColorButtons of the slot being edited; the same number is passed to
        /// ApplyColor as the color index.
        /// </summary>
        private int m_SelectedColor;

        [SerializeField] private Button m_Switch12Button;
        [SerializeField] private Button m_Switch23Button;
        [SerializeField] private Button m_CloseButton;

        /// <summary>
        /// Animator integer parameter that mirrors SelectedColor.
        /// </summary>
        private string m_SelectedColorIntAnimator = "SelectedColor";

        [SerializeField] private ColorPicker m_ColorPicker;

        public int SelectedColor
        {
            get { return m_SelectedColor; }
            // Setting through the property also pushes the index to the view animator when there
            // is one; writing the field directly would skip that.
            set
            {
                m_SelectedColor = value;
                m_ViewAnimator?.SetInteger(m_SelectedColorIntAnimator, value);
            }
        }

        /// <summary>
        /// With no button assigned, a new empty event is returned, so listeners added through it
        /// are never raised.
        /// </summary>
        public UnityEngine.Events.UnityEvent OnSwitch12Clicked
        { get { return m_Switch12Button?.onClick ?? new Button.ButtonClickedEvent(); } }
        public UnityEngine.Events.UnityEvent OnSwitch23Clicked
        { get { return m_Switch23Button?.onClick ?? new Button.ButtonClickedEvent(); } }
        public UnityEngine.Events.UnityEvent OnCloseClicked
        { get { return m_CloseButton?.onClick ?? new Button.ButtonClickedEvent(); } }

        public ColorPicker ColorPicker => m_ColorPicker;

        private void PlayCloseSfx()
        { Sounds.PlaySfx(KeySounds.Tap_Close); }

        private void PlayOpenSfx()
        { Sounds.PlaySfx(KeySounds.Tap_Open); }

        private void PlayTabSelectionSfx()
        { Sounds.PlaySfx(KeySounds.Selection_Tab); }


        protected override void Awake()
        {
            base.Awake();
            OnSwitch12Clicked?.AddListener(Switch12Colors);
            OnSwitch23Clicked?.AddListener(Switch23Colors);
            OnCloseClicked?.AddListener(PlayCloseSfx);

            for (var i = 0; i < m_ColorButtons.Count; i++)
            {
                // Copies the loop index so each lambda captures its own slot; capturing i would
                // make every button select the slot equal to the final count.
                var colorIndex = i;
                // Both listeners are anonymous, so Dispose can only remove them with
                // RemoveAllListeners.
                m_ColorButtons[i]?.OnClick.AddListener(() => { SelectColor(colorIndex); });
                m_ColorButtons[i]?.OnClick.AddListener(() => { PlayOpenSfx(); });
            }

            m_ColorPicker.OnColorChanged += OnSelectedColorChanged;
        }

        public override void Display(bool instant = false)
        {
            PlayOpenSfx();
            base.Display(instant);

            m_ColorPicker.m_Camera = UICamera;

            // Copies the logo and jersey content looked up by the appearance keys, then applies
            // all club colors at once; later edits recolor one index at a time.
            m_ClubLogo.CopyContent(AssetBank.GetAsset<UIRenderedContainer>(m_Appearance.m_LogoKey, false));
            m_ClubJersey.CopyContent(AssetBank.GetAsset<UIRenderedContainer>(m_Appearance.m_JerseyKey, false));

            m_ClubJersey.ApplyColor(m_Appearance.ClubColors);
            m_ClubLogo.ApplyColor(m_Appearance.ClubColors);
        }

        private void OnSelectedColorChanged()
        {
            // Unity's object truth test skips a slot whose button is missing or destroyed; an
            // index past the end of the list still throws.
            if (m_ColorButtons[SelectedColor])
            {
                m_ColorButtons[SelectedColor].ButtonColor = m_ColorPicker.SelectedColor;
            }

            // Repaints only the channel at the selected index, leaving the other colors as they
            // were.
            m_ClubJersey.ApplyColor(m_ColorPicker.SelectedColor, SelectedColor);
            m_ClubLogo.ApplyColor(m_ColorPicker.SelectedColor, SelectedColor);
        }

        /// <summary>
        /// Selects the slot, then loads that slot's current color into the picker so the next
        /// picker change edits it.
        /// </summary>
        public void SelectColor(int colorIndex)
        {
            SelectedColor = colorIndex;
            m_ColorPicker.SelectedColor = m_ColorButtons[SelectedColor].ButtonColor;
        }

        /// <summary>
        /// After a swap the selected slot may hold a different color, so the picker is resynced to
        /// it.
        /// </summary>
        private void UpdateCurrentPickedColor()
        {
            if (m_ColorButtons[SelectedColor])
            {
                m_ColorPicker.SelectedColor = m_ColorButtons[SelectedColor].ButtonColor;
                RefreshMaterials(SelectedColor, m_ColorPicker.SelectedColor);
            }
        }

        private void RefreshMaterials(int colorIndex, Color value)
        {
        }

        private void Switch12Colors()
        {
            PlayTabSelectionSfx();
            SwitchColors(0, 1);
        }

        private void Switch23Colors()
        {
            PlayTabSelectionSfx();
            SwitchColors(1, 2);
        }

        /// <summary>
        /// Swaps the two slots' button colors and repaints both indices on jersey and logo.
        /// Example: slot 0 red and slot 1 blue become blue and red; if slot 1 was selected, the
        /// picker then shows red.
        /// </summary>
        private void SwitchColors(int colorIndex1, int colorIndex2)
        {
            var oldColorValue = m_ColorButtons[colorIndex1].ButtonColor;
            m_ColorButtons[colorIndex1].ButtonColor = m_ColorButtons[colorIndex2].ButtonColor;
            m_ColorButtons[colorIndex2].ButtonColor = oldColorValue;

            m_ClubJersey.ApplyColor(m_ColorButtons[colorIndex1].ButtonColor, colorIndex1);
            m_ClubJersey.ApplyColor(m_ColorButtons[colorIndex2].ButtonColor, colorIndex2);

            m_ClubLogo.ApplyColor(m_ColorButtons[colorIndex1].ButtonColor, colorIndex1);
            m_ClubLogo.ApplyColor(m_ColorButtons[colorIndex2].ButtonColor, colorIndex2);

            UpdateCurrentPickedColor();
        }

        public override void Dispose(bool propagation = false)
        {
            OnSwitch12Clicked?.RemoveListener(Switch12Colors);
            OnSwitch23Clicked?.RemoveListener(Switch23Colors);
            OnCloseClicked?.RemoveListener(PlayCloseSfx);

            for (var i = 0; i < m_ColorButtons.Count; i++)
            {
                // Drops both the SelectColor and the sound listeners added in Awake.
                m_ColorButtons[i]?.OnClick.RemoveAllListeners();
            }
            base.Dispose(propagation);
        }
    }
}
