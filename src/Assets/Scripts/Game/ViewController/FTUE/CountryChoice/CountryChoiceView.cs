/*
 * Builds the country picker: one toggle per country tag, cloned from a hidden template, labelled
 * with a translated name and sorted alphabetically by that label. Picking a flag switches off the
 * previous one, records SelectedTag, and fills a confirmation popup with that flag and a
 * translated sentence. The popup is shown through an animator bool, and the cancel button sets the
 * bool back to false. The validate button's click event is exposed as OnValidateCountry for the
 * controller, and the view adds its own tap sound to it. Listeners added in Awake are removed in
 * Dispose.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Data.Sounds;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.ViewController.FTUE.CountryChoice
{
    public class CountryChoiceView : AnimatedInOutView
    {
        //  VARIABLES
        
        // SelectionStatemachine

        private string m_AnimParam_ShowConfirmationPopup = "ShowConfirmationPopup";

        // Inspector

        [SerializeField]
        private Transform m_FlagContainer;
        [SerializeField]
        private Toggle m_ButtonFlagPrefab;
        [SerializeField]
        private Button m_ValidateButton;
        [SerializeField]
        private Button m_CancelButton;

        [SerializeField]
        private TextMeshProUGUI m_ConfirmContent;
        [SerializeField]
        private Image m_FlagConfirmation;

        // Privates

        private string ConfirmContent
        {
            get
            {
                // Null-safe wrapper: with no text component assigned, reading gives null and
                // writing does nothing.
                return m_ConfirmContent?.text;
            }
            set
            {
                if (m_ConfirmContent != null)
                {
                    m_ConfirmContent.text = value;
                }
            }
        }

        /// <summary>
        /// The toggle whose culture name equals CultureInfoTag. It stays null when none matches,
        /// and SetPositionOnDeviceCountry then does nothing.
        /// </summary>
        private Toggle m_DeviceCountry;
        /// <summary>
        /// The last selected toggle, switched off when another flag is picked so that only one
        /// stays on.
        /// </summary>
        private Toggle m_Selected;

        // Publics
        
        public UnityEvent OnValidateCountry
        {
            get
            {
                // Yields null when no validate button is assigned.
                return m_ValidateButton?.onClick;
            }
        }

        public string SelectedTag { get; set; }

        public string CultureInfoTag { get; set; }

        //  AWAKE METHODS

        protected override void Awake()
        {
            base.Awake();
            // The template stays inactive; each clone is activated individually in
            // InitializeContext.
            m_ButtonFlagPrefab?.gameObject.SetActive(false);
            RefreshValidationState();
            m_CancelButton.onClick.AddListener(DismissConfirmationPopup);
            m_CancelButton.onClick.AddListener(PlayCloseSfx);
            OnValidateCountry.AddListener(PlayOpenSfx);
        }

        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(KeySounds.Tap_Open);
        }

        private void PlayCloseSfx()
        {
            Sounds.PlaySfx(KeySounds.Tap_Close);
        }

        //  OTHER METHODS
        public void InitializeContext(Dictionary<string, string> countryTags)
        {
            if (!m_ButtonFlagPrefab)
            {
                UnityEngine.Debug.LogError("There is no flag prefab for instantiate content");
                return;
            }

            List<Toggle> toggleList = new List<Toggle>();
            foreach (KeyValuePair<string,string> tags in countryTags)
            {
                Toggle flag = Instantiate(m_ButtonFlagPrefab, m_FlagContainer);
                flag.gameObject.SetActive(true);
                // isOn is assigned here and on the next lines before the listener is attached, so
                // these assignments trigger no selection. The matching flag is instead selected
                // explicitly below.
                flag.isOn = false;
                flag.image.sprite = AssetBank.GetAsset<Sprite>("Flag_" + tags.Key);
                flag.isOn = tags.Key == SelectedTag;
                // Only a switch to on selects. The false event raised when OnSelectFlag turns the
                // previous toggle off is ignored.
                flag.onValueChanged.AddListener(isOn => { if (isOn) OnSelectFlag(flag, tags.Key); });
                toggleList.Add(flag);
                flag.GetComponentInChildren<TextMeshProUGUI>().text = ("Cnt_" + tags.Key).Translate();
                if (flag.isOn) OnSelectFlag(flag, tags.Key);
                // Device matching uses the dictionary value (the culture name side), not the tag.
                if (CultureInfoTag == tags.Value)
                {
                    m_DeviceCountry = flag;
                }
            }

            // Sorting uses the translated label, so the order follows the current language. For
            // example, labels France, Brazil, Japan become Brazil, France, Japan and receive
            // sibling indices 0, 1, 2.
            toggleList = toggleList.OrderBy(toggle => toggle.GetComponentInChildren<TextMeshProUGUI>().text).ToList();

            for (int i = 0; i < toggleList.Count; i++)
            {
                toggleList[i].transform.SetSiblingIndex(i);
            }
            RefreshValidationState();
        }

        public void SetPositionOnDeviceCountry()
        {
            if (m_DeviceCountry != null)
            {
                // Only y changes: the absolute value of containerY plus flagY, minus half the
                // parent's y. For example, container 0, flag -300 and parent 200 give 300 - 100 =
                // 200.
                Vector2 containerPos = new Vector2(m_FlagContainer.transform.localPosition.x, Mathf.Abs(m_FlagContainer.transform.localPosition.y + m_DeviceCountry.transform.localPosition.y) - m_FlagContainer.transform.parent.transform.localPosition.y / 2);
                m_FlagContainer.transform.localPosition = containerPos;
            }
        }
        // Privates

        private void OnSelectFlag(Toggle target, string selectedCountry)
        {
            PlayOpenSfx();
            // Unity's implicit bool conversion on the Toggle is false before any selection and
            // after the toggle is destroyed.
            if (m_Selected)
            {
                m_Selected.isOn = false;
            }

            m_Selected = target;
            SelectedTag = selectedCountry;
            m_FlagConfirmation.sprite = AssetBank.GetAsset<Sprite>("Flag_" + SelectedTag);
            // The translated country name is passed as the argument of the translated confirmation
            // sentence.
            ConfirmContent = "Ftue_Confirmation_Country".Translate(("Cnt_" + selectedCountry).Translate());

            RefreshValidationState();
        }

        private void RefreshValidationState()
        {
            // Sets the popup bool to true whenever an animator exists. It is called from Awake,
            // after the list is built, and after each pick.
            if (m_ViewAnimator)
            {
                m_ViewAnimator.SetBool(m_AnimParam_ShowConfirmationPopup, true);
            }
        }

        private void DismissConfirmationPopup()
        {
            if (m_ViewAnimator)
            {
                m_ViewAnimator.SetBool(m_AnimParam_ShowConfirmationPopup, false);
            }
        }

        public override void Display(bool instant = false)
        {
            base.Display(instant);
            // The main loop sound starts after the base display.
            Sounds.PlaySfx(KeySounds.MainLoop);
        }

        public override void Dispose(bool propagation = false)
        {
            // Mirrors the three listeners added in Awake.
            m_CancelButton.onClick.RemoveListener(DismissConfirmationPopup);
            m_CancelButton.onClick.RemoveListener(PlayCloseSfx);
            OnValidateCountry.RemoveListener(PlayOpenSfx);

            base.Dispose(propagation);
        }
    }
}
