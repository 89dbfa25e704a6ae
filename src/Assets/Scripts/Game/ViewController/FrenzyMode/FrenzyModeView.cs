/*
 * Runs the on-screen frenzy event: a timed phase in which collectable icons appear over player
 * cards, fly to a chest and report their income, followed by a two-step ending, with an optional
 * tutorial before it all. Display must run first: it builds the chest sub-view, fills the texts
 * from m_Appearance and picks FTUE or PreStart as the first state. Assigning CurrentState runs
 * SetState, which fires matching animator triggers, sets chest and sound states and sets DoAction,
 * the per-frame callback that Update invokes. Some transitions wait on public callbacks such as
 * PreStartAnimationEnd and RecapPopupCollected, and results leave through the public events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.ViewController.FrenzyMode.sub;
using Assets.Scripts.Game.ViewController.Player.Card;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.Scripts.ViewController;
using Assets.Scripts.Game.Data.Sounds;

namespace Assets.Scripts.Game.ViewController.FrenzyMode
{
    public class FrenzyModeView : AnimatedInOutView
    {
        /// <summary>
        /// Key looked up in AssetBank each time an icon spawns; if no asset is found under it,
        /// SpawnIcon skips that icon without creating anything.
        /// </summary>
        public const string m_FrenzyIconPrefabAssetID = "FrenzyIcon";
        public GameObject m_BusinessBackground;
        public GameObject m_MatchdayBackground;
        public Transform m_ThemeContainer, m_PlayGroundSlot, m_ChestContainer;

        public Image m_GlobalCountdown;
        public TextMeshProUGUI m_CountdownText;
        /// <summary>
        /// Passed to the chest sub-view's Initialize in Display; the default is 7.
        /// </summary>
        public int m_SortingLayer = 7;
        public Canvas m_Canvas;
        public TextMeshProUGUI m_IntroductionTitleText, m_IntroductionSubTitleText, m_StartText, m_FinishText;

        [SerializeField] private Button m_OKButtonTutorial;
        [SerializeField] private Toggle m_DontShowAgainTutorialToogle;

        public Transform m_IconContainer;

        [HideInInspector] public GameObject m_PlayGround;

        [HideInInspector] public FrenzyModeAppearance m_Appearance;

        [HideInInspector] public List<PlayerCardSubController> m_PlayerCardsControllers;

        /// <summary>
        /// Both must be set before Display: m_IsFTUECompleted selects PreStart rather than FTUE as
        /// the first state, and m_IsDontShowAgainToogleAvailable shows or hides the tutorial
        /// toggle.
        /// </summary>
        [HideInInspector] public bool m_IsFTUECompleted , m_IsDontShowAgainToogleAvailable;

        /// <summary>
        /// Falls back to a new event that no button raises when m_OKButtonTutorial is unassigned,
        /// so the AddListener in Display does not fail on a missing button.
        /// </summary>
        public UnityEvent OnOKTutorialClicked => m_OKButtonTutorial?.onClick ?? new Button.ButtonClickedEvent();

        /// <summary>
        /// Trigger names for the progress bar skin; Display fires one of them on the global
        /// animator according to m_IsBusinessEvent.
        /// </summary>
        const string m_AnimatorProgressBarBusinessTheme = "ProgressBarBusiness", m_AnimatorProgressBarMatchdayTheme = "ProgressBarMatchday";
        
        /// <summary>
        /// The attributes list the triggers this animator is declared to need: one per state that
        /// SetAnimationState sends, plus the two progress bar triggers that only the global
        /// animator receives.
        /// </summary>
        [SerializeField, AnimatorNecessities(FrenzyModeState.PreStart, AnimatorControllerParameterType.Trigger), AnimatorNecessities(FrenzyModeState.InProgress, AnimatorControllerParameterType.Trigger), AnimatorNecessities(FrenzyModeState.EndingFirstStep, AnimatorControllerParameterType.Trigger), AnimatorNecessities(FrenzyModeState.EndingSecondStep, AnimatorControllerParameterType.Trigger), AnimatorNecessities(FrenzyModeState.EndingFTUE, AnimatorControllerParameterType.Trigger), AnimatorNecessities(FrenzyModeState.FTUE, AnimatorControllerParameterType.Trigger), AnimatorNecessities(m_AnimatorProgressBarBusinessTheme, AnimatorControllerParameterType.Trigger), AnimatorNecessities(m_AnimatorProgressBarMatchdayTheme, AnimatorControllerParameterType.Trigger)]
        private Animator m_GlobalAnimator;
        [SerializeField, AnimatorNecessities(FrenzyModeState.PreStart, AnimatorControllerParameterType.Trigger), AnimatorNecessities(FrenzyModeState.InProgress, AnimatorControllerParameterType.Trigger), AnimatorNecessities(FrenzyModeState.EndingFirstStep, AnimatorControllerParameterType.Trigger), AnimatorNecessities(FrenzyModeState.EndingSecondStep, AnimatorControllerParameterType.Trigger), AnimatorNecessities(FrenzyModeState.EndingFTUE, AnimatorControllerParameterType.Trigger), AnimatorNecessities(FrenzyModeState.FTUE, AnimatorControllerParameterType.Trigger)]
        public Animator m_ThemeAnimator;

        /// <summary>
        /// Fires the trigger named by the enum value's text on both animators, so each state sent
        /// here needs a trigger of exactly that name on each; for example
        /// FrenzyModeState.InProgress sets the trigger "InProgress".
        /// </summary>
        private void SetAnimationState(FrenzyModeState state)
        {
            m_GlobalAnimator.SetTrigger(state.ToString());
            m_ThemeAnimator.SetTrigger(state.ToString());
        }

        /// <summary>
        /// Seconds accumulated during InProgress, used only to derive the remaining time shown in
        /// m_CountdownText.
        /// </summary>
        private float m_GlobalDeltaTime;

        /// <summary>
        /// Created by Display from m_Appearance.m_ChestAsset; every state entry and icon wiring
        /// uses it, so Display must have run first.
        /// </summary>
        private FrenzyChestSubView m_ChestSubView;

        private FrenzyModeState m_CurrentState;

        /// <summary>
        /// Writing this property, not m_CurrentState, is what runs a transition; assigning the same
        /// value again replays its entry steps.
        /// </summary>
        public FrenzyModeState CurrentState
        {
            get => m_CurrentState;
            set
            {
                m_CurrentState = value;
                SetState(m_CurrentState);
            }
        }

        [HideInInspector] public bool m_IsBusinessEvent;
        private string m_KeyBusinessStart;
        private string m_KeyBusinessEnd;
        private string m_KeyMatchDayStart;
        private string m_KeyMatchDayEnd;
        private string m_KeyLoopBusiness;
        private string m_KeyLoopMatchday;
        /// <summary>
        /// Set from outside and handed to the global mediator's bonus event in
        /// EndingSecondStepAnimationBeforeEnd.
        /// </summary>
        public string AmountCollected
        {
            get;
            set;
        }

        /// <summary>
        /// Entry step of each state. States with per-frame work (InProgress, EndingSecondStep)
        /// store it in DoAction; the others clear it so nothing from the previous state keeps
        /// running.
        /// </summary>
        private void SetState(FrenzyModeState state)
        {
            switch (state)
            {
                case FrenzyModeState.PreStart:
                    DoAction = null;
                    PreStartAction();
                    Sounds.StopAllLooping(false);
                    break;
                case FrenzyModeState.FTUE:
                    DoAction = null;
                    FTUEAction();
                    SetAnimationState(FrenzyModeState.FTUE);
                    m_ChestSubView.SetState(FrenzyChestAnimationState.Idle);
                    break;
                case FrenzyModeState.InProgress:
                    DoAction = InProgressAction;
                    // One coroutine per configured icon; each waits its own arrival time, so icons
                    // appear on a schedule rather than all at once.
                    foreach (FrenzyIconAppearance iconAppearance in m_Appearance.m_IconsAppearances) StartCoroutine(SpawnIcon(iconAppearance));
                    SetAnimationState(FrenzyModeState.InProgress);
                    m_ChestSubView.SetState(FrenzyChestAnimationState.Idle);
                    PlayLoopSfx(m_IsBusinessEvent ? m_KeyLoopBusiness : m_KeyLoopMatchday);
                    // Starts the sound countdown with the same duration that drives the fill bar.
                    Sounds.StartCountDown(m_Appearance.m_FrenzyModeDuration);
                    break;
                
                case FrenzyModeState.EndingFirstStep:
                    // Stops the theme loop that InProgress started, chosen by the same
                    // m_IsBusinessEvent test, then plays the main loop.
                    Sounds.StopLooping(m_IsBusinessEvent ? m_KeyLoopBusiness : m_KeyLoopMatchday, false);
                    Sounds.PlaySfx(KeySounds.MainLoop);
                    DoAction = null;
                    EndingFirstStepAction();
                    break;
                case FrenzyModeState.EndingSecondStep:
                    // Registered for later frames and also called now, so when no tap is required
                    // the ending starts in this same frame.
                    DoAction = EndingSecondStepAction;
                    EndingSecondStepAction();
                    break;
            }
        }

        public void PlayFrenzySfx(string s)
        {
            Sounds.PlaySfx(s);
        }

        public void PlayStartSfx()
        {
            PlayFrenzySfx(m_IsBusinessEvent ? m_KeyBusinessStart : m_KeyMatchDayStart);
        }

        public void PlayEndSfx()
        {
            PlayFrenzySfx(m_IsBusinessEvent ? m_KeyBusinessEnd : m_KeyMatchDayEnd);
        }
        
        public void PlayLoopSfx(string s)
        {
            Sounds.PlaySfx(s);
        }

        #region State machine singleton

        //Need to be private to security of enum states go through Action Process (using set/get) to keep consistency of state machine
        private event Action DoAction;

        public event Action<double> OnCollectIcon;
        public event Action OnFrenzyModeEnd;
        public event Action OnFirstStepEndAnimationEnd;
        public event Action<int> OnRecapPopupCollected;
        public event Action OnCloseFrenzyMode;
        public event Action<bool> OnFrenzyModeFTUECompleted;
        

        /// <summary>
        /// Drives the state machine: runs whatever per-frame action the current state registered,
        /// if any.
        /// </summary>
        private void Update()
        {
            DoAction?.Invoke();
        }

        #endregion

        /// <summary>
        /// Sound keys are set before base.Display, and CurrentState is assigned last, because the
        /// state entry steps use the chest sub-view and texts prepared here.
        /// </summary>
        public override void Display(bool instant = false)
        {
            m_KeyBusinessStart = KeySounds.Business_Start;
            m_KeyBusinessEnd = KeySounds.Business_End;
            m_KeyMatchDayStart = KeySounds.Matchday_Start;
            m_KeyMatchDayEnd = KeySounds.Matchday_End;
            m_KeyLoopBusiness = KeySounds.Business_Loop;
            m_KeyLoopMatchday = KeySounds.Matchday_Loop;
            base.Display(instant);
            m_ChestSubView = Instantiate(m_Appearance.m_ChestAsset , m_ChestContainer).GetComponent<FrenzyChestSubView>();
            AddSubView(m_ChestSubView);
            m_ChestSubView.Initialize(m_SortingLayer);
            // Duration is in seconds and converted to milliseconds; for 30 the text is built from
            // 30000.
            m_CountdownText.text = DorrobexDate.GetStringSecondsFromLong(m_Appearance.m_FrenzyModeDuration * 1000);
            m_IntroductionTitleText.text = m_Appearance.m_IntroductionTitleText;
            m_IntroductionSubTitleText.text = m_Appearance.m_IntroductionSubTitleText;
            m_StartText.text = m_Appearance.m_StartText;
            m_FinishText.text = m_Appearance.m_FinishText;

            m_DontShowAgainTutorialToogle.gameObject.SetActive(m_IsDontShowAgainToogleAvailable);
            m_BusinessBackground.SetActive(m_IsBusinessEvent);
            m_MatchdayBackground.SetActive(!m_IsBusinessEvent);
            m_GlobalAnimator.SetTrigger(m_IsBusinessEvent ? m_AnimatorProgressBarBusinessTheme : m_AnimatorProgressBarMatchdayTheme);
            OnOKTutorialClicked.AddListener(CompleteFTUE);
            if (m_IsFTUECompleted) CurrentState = FrenzyModeState.PreStart;
            else CurrentState = FrenzyModeState.FTUE;
        }

        void FTUEAction()
        {
        }

        /// <summary>
        /// Reports the toggle's value to listeners and starts the closing tutorial animation; the
        /// move to PreStart waits for OnEndAnimationFTUEClose.
        /// </summary>
        void CompleteFTUE()
        {
            OnFrenzyModeFTUECompleted?.Invoke(m_DontShowAgainTutorialToogle.isOn);
            SetAnimationState(FrenzyModeState.EndingFTUE);
        }

        void OnEndAnimationFTUEClose()
        {
            CurrentState = FrenzyModeState.PreStart;
        }

        void PreStartAction()
        {
            SetAnimationState(FrenzyModeState.PreStart);
            m_ChestSubView.SetState(FrenzyChestAnimationState.Start);
        }

        /// <summary>
        /// Leaving PreStart depends on this call; until then no icons spawn and the timer does not
        /// run.
        /// </summary>
        public void PreStartAnimationEnd()
        {
            CurrentState = FrenzyModeState.InProgress;
        }

        /// <summary>
        /// The bar empties linearly: each frame removes deltaTime divided by the duration, so with
        /// a 20 second duration a full bar loses 0.05 per second and reaches zero after 20 seconds.
        /// The check comes first, so the switch to EndingFirstStep happens on the frame after the
        /// bar reaches zero.
        /// </summary>
        void InProgressAction()
        {
            if (m_GlobalCountdown.fillAmount <= 0)
            {
                CurrentState = FrenzyModeState.EndingFirstStep;
                return;
            }

            m_GlobalCountdown.fillAmount -= (1f / m_Appearance.m_FrenzyModeDuration) * Time.deltaTime;
            m_GlobalDeltaTime += Time.deltaTime;
            // Remaining milliseconds: with a 20 second duration and 4.5 seconds elapsed, 20000 -
            // 4500 = 15500.
            m_CountdownText.text = DorrobexDate.GetStringSecondsFromLong(m_Appearance.m_FrenzyModeDuration * 1000 - (long) (m_GlobalDeltaTime * 1000));
        }

        /// <summary>
        /// Runs as a coroutine of this view, so the wait of m_ArrivalTime seconds counts from the
        /// InProgress entry; the asset lookup is done once as a guard and once to instantiate.
        /// </summary>
        IEnumerator SpawnIcon(FrenzyIconAppearance iconAppearance)
        {
            yield return new WaitForSeconds(iconAppearance.m_ArrivalTime);
            if (AssetBank.GetAsset<GameObject>(m_FrenzyIconPrefabAssetID, false) == null) yield break;
            iconAppearance.m_IconGameObject = Instantiate(AssetBank.GetAsset<GameObject>(m_FrenzyIconPrefabAssetID, false));
            AddIconInView(iconAppearance);
        }

        /// <summary>
        /// Registers the spawned icon as a sub-view, subscribes to its click and destroy events,
        /// gives it the chest's particle force and collider, parents it under m_IconContainer
        /// keeping its local layout values, places it and only then initializes it.
        /// </summary>
        private void AddIconInView(FrenzyIconAppearance iconAppearance)
        {
            GameObject iconGO = iconAppearance.m_IconGameObject;
            RectTransform iconRT = iconGO.GetComponent<RectTransform>();
            FrenzyIconSubView iconSubView = iconGO.GetComponent<FrenzyIconSubView>();
            AddSubView(iconSubView);
            iconSubView.OnIconClicked += OnIconCollected;
            iconSubView.OnIconDestroyed += OnIconDestroyed;
            iconSubView.m_ChestAttractionForce = m_ChestSubView.m_ParticleForceSystem;
            iconSubView.m_ChestCollider = m_ChestSubView.m_Collider;
            iconAppearance.m_IconGameObject = iconGO;
            iconSubView.m_Appearance = iconAppearance;
            iconGO.transform.SetParent(m_IconContainer, false);
            iconRT.anchoredPosition = GetFreeIconPositionInCard(iconAppearance);
            iconSubView.Initialize(m_IsBusinessEvent);
        }

        /// <summary>
        /// Picks a random point over the associated player card: x centred on the card position and
        /// y from it upward. The card size is reduced by the icon size divided by 1.8; for a 200 by
        /// 300 card and a 90 by 90 icon, x offsets fall in -75..75 and y offsets in 0..250. Up to
        /// 20 tries are made; if none is free, the last one is returned.
        /// </summary>
        private Vector2 GetFreeIconPositionInCard(FrenzyIconAppearance currentIcon)
        {
            RectTransform cardRT = currentIcon.m_PlayerCardAssociated.RectTransform;
            RectTransform iconRT = currentIcon.m_IconGameObject.GetComponent<RectTransform>();
            float maxWidthCard = cardRT.rect.width - iconRT.rect.width / 1.8f;
            float maxHeightCard = cardRT.rect.height - iconRT.rect.height / 1.8f;
            Vector2 finalPosition;
            Vector2 currentPlayerCardPosition = currentIcon.m_PlayerCardAssociated.PlayerUIPosition;
            int i = 0;
            do
            {
                Vector2 randomPosition = new Vector2(UnityEngine.Random.Range(0f, maxWidthCard) - (maxWidthCard / 2), UnityEngine.Random.Range(0f, maxHeightCard));
                finalPosition = currentPlayerCardPosition + randomPosition;
                i++;
            } while (!IsPositionFree(finalPosition, iconRT) && i < 20);
            return finalPosition;
        }

        /// <summary>
        /// Builds bounds at the candidate position with the icon's size and rejects it if it
        /// overlaps any listed icon that has a GameObject; icons removed by OnIconDestroyed are no
        /// longer listed and so are ignored.
        /// </summary>
        private bool IsPositionFree(Vector2 position, RectTransform currentIcon)
        {
            Bounds currentBounds = new Bounds(position, currentIcon.rect.size);

            foreach (FrenzyIconAppearance iconAppearance in m_Appearance.m_IconsAppearances)
            {
                if (iconAppearance.m_IconGameObject != null)
                {
                    RectTransform iconRT = iconAppearance.m_IconGameObject.GetComponent<RectTransform>();
                    Bounds iconBounds = new Bounds(iconRT.anchoredPosition , iconRT.rect.size);
                    if (currentBounds.Intersects(iconBounds))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes the icon from the view and the list before raising OnCollectIcon, so listeners
        /// already find it gone from m_IconsAppearances.
        /// </summary>
        private void OnIconCollected(FrenzyIconAppearance iconAppearance)
        {
            OnIconDestroyed(iconAppearance);
            m_ChestSubView.SetState(FrenzyChestAnimationState.Collect);
            OnCollectIcon?.Invoke(iconAppearance.m_IncomeValue);
        }

        void OnIconDestroyed(FrenzyIconAppearance iconAppearance)
        {
            RemoveSubView(iconAppearance.m_IconGameObject.GetComponent<FrenzyIconSubView>());
            m_Appearance.m_IconsAppearances.Remove(iconAppearance);
        }

        /// <summary>
        /// Tells each icon still listed that it was not taken; collected or destroyed icons were
        /// already removed, and entries whose GameObject was never spawned are skipped by the null
        /// check.
        /// </summary>
        void EndingFirstStepAction()
        {
            m_Appearance.m_IconsAppearances.ForEach(icon =>
            {
                icon.m_IconGameObject?.GetComponent<FrenzyIconSubView>().IconNotTaken(FrenzyModeState.EndingFirstStep);
            });
            SetAnimationState(FrenzyModeState.EndingFirstStep);
            m_ChestSubView.SetState(FrenzyChestAnimationState.FirstStepEnd);
        }

        /// <summary>
        /// Changes no state; the move to EndingSecondStep waits for RecapPopupCollected.
        /// </summary>
        public void EndingFirstStepAnimationEnd()
        {
            OnFirstStepEndAnimationEnd?.Invoke();
        }

        public void RecapPopupCollected()
        {
            CurrentState = FrenzyModeState.EndingSecondStep;
        }

        /// <summary>
        /// With m_HasToTapAtEnd set, this polls every frame until a touch or a held left mouse
        /// button is seen; clearing DoAction then makes the final animation start only once.
        /// Without it, the animation starts at once.
        /// </summary>
        void EndingSecondStepAction()
        {
            if (m_Appearance.m_HasToTapAtEnd)
            {
                if (Input.touchCount > 0 || Input.GetMouseButton(0))
                {
                    DoAction = null;
                    SetAnimationState(FrenzyModeState.EndingSecondStep);
                    m_ChestSubView.SetState(FrenzyChestAnimationState.SecondStepEnd);
                }
            }
            else
            {
                DoAction = null;
                SetAnimationState(FrenzyModeState.EndingSecondStep);
                m_ChestSubView.SetState(FrenzyChestAnimationState.SecondStepEnd);
            }
        }

        /// <summary>
        /// Turns off interactivity behind the view, then signals the end and passes AmountCollected
        /// to the global mediator's bonus event; the cast requires GlobalMediator to be a
        /// GlobalGFCMediatorView.
        /// </summary>
        public void EndingSecondStepAnimationBeforeEnd()
        {
            ChangeInteractivityBehind = false;
            OnFrenzyModeEnd?.Invoke();
            ((GlobalGFCMediatorView) GlobalMediator).OnNewSCBonusArrival?.Invoke(AmountCollected);
        }

        /// <summary>
        /// Only raises OnCloseFrenzyMode; closing is left to its listeners.
        /// </summary>
        public void EndingSecondStepAnimationEnd()
        {
            OnCloseFrenzyMode?.Invoke();
        }
    }
}
