/*
 * Transfer screen view showing rank tabs, a player list, an intro text, a countdown to the next
 * player batch and a new-batch button. That button is swapped for a no-internet variant unless the
 * ads state is Ads. Display picks the sound IDs, plays the open sound and hooks sounds onto the
 * return, close and new-batch buttons; Dispose unhooks them along with the tab handlers. Tabs are
 * made from a prefab and kept in m_Tabs. Selecting one unselects every other rank and reports the
 * rank through OnTabSelected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Game.Components;
using static Assets.Scripts.Game.Components.AdsStatesButtons;
using Assets.Scripts.Game.Data.Sounds;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer;
using Object = UnityEngine.Object;

namespace Assets.Scripts.ViewController.Player
{
    public class TransferView : AnimatedInOutView
    {
        #region Fields

        [SerializeField]
        private Button m_BackToHomeScreenButton;
        [SerializeField]
        private TextMeshProUGUI m_IntroText;
        public int m_NumberOfTabsDisplayed;
        [SerializeField]
        private Button m_ReturnButton;
        [SerializeField]
        private GameObject m_TabsParent;
        [SerializeField]
        private DoubleProgressBar m_TimerProgressBar;
        [SerializeField]
        private TextMeshProUGUI m_TimerText;
        [SerializeField]
        private Button m_NewBatchPlayerButton;
        [SerializeField]
        private Button m_NewBatchPlayerButtonNoInternet;


        private readonly List<PlayerTransferTab> m_Tabs = new List<PlayerTransferTab>();
        private AdsButtonStates m_StateAdsView;
        private string m_SfxTypeCloseID;
        private string m_SfxTypeBackID;
        private string m_SfxTypeOpenID;
        private string m_SfxTypeTabSelectionID;

        #endregion

        #region Properties

        public UnityEvent OnNewBatchPlayerClicked
        {
            get
            {
                // When the button is not assigned, a new event that no button raises is returned,
                // a different instance on each call.
                return m_NewBatchPlayerButton?.onClick ?? new Button.ButtonClickedEvent();
            }
        }

        
        public AdsButtonStates StateAdsView
        {
            set
            {
                m_StateAdsView = value;
                // Any state other than Ads shows the no-internet button in place of the normal
                // one.
                if(value != AdsButtonStates.Ads)
                {
                    m_NewBatchPlayerButton.gameObject.SetActive(false);
                    m_NewBatchPlayerButtonNoInternet.gameObject.SetActive(true);
                }
                else
                {
                    m_NewBatchPlayerButton.gameObject.SetActive(true);
                    m_NewBatchPlayerButtonNoInternet.gameObject.SetActive(false);
                }
                   
            }
        }

        void PlayCloseSfx() => Sounds?.PlaySfx(m_SfxTypeCloseID);
        void PlayReturnSfx() => Sounds.PlaySfx(m_SfxTypeBackID);
        void PlayOpenSfx() => Sounds.PlaySfx(m_SfxTypeOpenID);
        void PlayTabSelectionSfx() => Sounds.PlaySfx(m_SfxTypeTabSelectionID);

        public void PlayPlayerRecruited() =>
            Sounds.PlaySfx( KeySounds.NewPlayerRank );

        public string IntroText
        {
            // Returns "NotDefined" when no intro label is assigned; setting a value then does
            // nothing.
            get => m_IntroText?.text ?? "NotDefined";
            set
            {
                if (m_IntroText)
                    m_IntroText.text = value;
            }
        }

        /// <summary>
        /// Before showing, switches the header layer off through the global mediator's
        /// OnHeaderLayerSwitch; this is skipped when the mediator or the handler is null.
        /// </summary>
        public override void Display(bool instant = false)
        {
            ((GlobalGFCMediatorView)GlobalMediator)?.OnHeaderLayerSwitch?.Invoke(false);

            // These IDs must be set before PlayOpenSfx runs, because it reads m_SfxTypeOpenID.
            m_SfxTypeCloseID = KeySounds.Tap_Close;
            m_SfxTypeBackID = KeySounds.Tap_Back;
            m_SfxTypeOpenID = KeySounds.Tap_Open;
            m_SfxTypeTabSelectionID = KeySounds.Selection_Tab;

            PlayOpenSfx();
            
            base.Display( instant );
            
            m_ReturnButton.onClick.AddListener(PlayReturnSfx);
            m_BackToHomeScreenButton.onClick.AddListener(PlayCloseSfx);
            OnNewBatchPlayerClicked.AddListener(PlayOpenSfx);
        }

        public void SetModeFtue()
        {
            m_ViewAnimator.SetBool("Ftue", true);
        }
        
        public Button ReturnButton => m_ReturnButton;
        public Button BackToHomeScreenButton => m_BackToHomeScreenButton;

        public void ClearTabs()
        {
            // Destroy is deferred to the end of the frame, so destroying children while iterating
            // the transform works; children without a PlayerTransferTab are kept.
            foreach (Transform child in m_TabsParent.transform)
            {
                var tab = child.GetComponent<PlayerTransferTab>();
                if (tab != null)
                {
                    m_Tabs.Remove(tab);
                    tab.OnTabSelected = null;

                    Destroy(child.gameObject);
                }
            }
        }

        public void EnterScoutingState(float durationInS, Action onExitingScoutingState = null)
        {
            StartCoroutine(ScoutingStateCoroutine(durationInS, onExitingScoutingState));
        }

        /// <summary>
        /// Keeps the animator's Scouting bool true for durationInS seconds of scaled time, then
        /// resets it and runs the callback. If this object is deactivated first, the coroutine
        /// stops and the callback never runs.
        /// </summary>
        private IEnumerator ScoutingStateCoroutine(float durationInS, Action onExitingScoutingState)
        {
            m_ViewAnimator.SetBool("Scouting", true);
            yield return new WaitForSeconds(durationInS);
            m_ViewAnimator.SetBool("Scouting", false);

            onExitingScoutingState?.Invoke();
        }

        public void CreateRankTab(int rank, bool selected = false, bool availableTab = true)
        {
            var tab = Instantiate(m_TabPrefab, m_TabsParent.transform);
            tab.Initialize(rank, selected, availableTab);

            // Released either by ClearTabs, which nulls the handler, or by Dispose.
            tab.OnTabSelected += OnTabSelection;
            m_Tabs.Add(tab);

        }

        private void OnTabSelection(int rank)
        {
            PlayTabSelectionSfx();

            // Every tab with a different rank is unselected; the clicked tab keeps its own state.
            for (int i = 0; i < m_Tabs.Count; i++)
                if (m_Tabs[i].Rank != rank)
                    m_Tabs[i].UnselectTab();

            // Invoked without a null check, so OnTabSelected must be assigned before any tab can
            // be selected.
            OnTabSelected.Invoke(rank);
        }

        [SerializeField]
        private PlayerTransferTab m_TabPrefab;
        public Action<int> OnTabSelected;
        public ListView PlayerList;

        public void RefreshNewBatchTimer(float remainingTimeDelta, float remainingTimeInSeconds)
        {
            // The bar runs from 0 to 1, so remainingTimeDelta is a fraction: 0.25 fills a quarter
            // of the background bar.
            m_TimerProgressBar.MinValue = 0f;
            m_TimerProgressBar.MaxValue = 1f;

            m_TimerProgressBar.BackgroundBarValue = remainingTimeDelta;

            // The seconds become a TimeSpan (3725 is 1 h 2 min 5 s) that is formatted into the
            // translated timer template.
            var timeSpan = TimeSpan.FromSeconds(remainingTimeInSeconds);
            if (m_TimerText)
                m_TimerText.text = "Transfer_TimerText".Translate(timeSpan.TimeSpanToStringWithExplicitUnits());
        }

        public void SelectTabRank(int rank)
        {
            // Only the first tab with that rank is selected; an unknown rank does nothing apart
            // from skipping the log.
            foreach (var tab in m_Tabs)
            {
                if (tab.Rank == rank)
                {
                    Debug.Log("tab selected : " + rank);
                    tab.SelectTab();
                    return;
                }
            }
        }

        public override void Dispose(bool propagation = false)
        {
            base.Dispose( propagation );
            // Unhooks the tabs still in m_Tabs; tabs removed by ClearTabs already had their
            // handler cleared there.
            for (int i = 0; i < m_Tabs.Count; i++)
                m_Tabs[i].OnTabSelected -= OnTabSelection;

            m_ReturnButton.onClick.RemoveListener(PlayReturnSfx);
            m_BackToHomeScreenButton.onClick.RemoveListener(PlayCloseSfx);
            OnNewBatchPlayerClicked.RemoveListener(PlayOpenSfx);
        }
        
        #endregion
    }
}
