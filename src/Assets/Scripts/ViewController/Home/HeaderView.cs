/*
 * Renders the header: an SC amount eased toward a target, the XP bar and level, the club name and
 * logo, a level-up button and a club details button. Display registers the SC and XP colliders and
 * force fields with the global mediator and subscribes to its collection, particle arrival, bonus,
 * FTUE, frenzy, layer-switch and focus-loss events. Announced amounts build up in wait-to-collect
 * counters, and each arriving particle lowers them. Each change raises OnSCWaitingChange or
 * OnXPWaitingChange so the controller can recompute. Update clears counters that go negative or
 * stay untouched too long. Dispose removes the subscriptions made in Display.
 */
using System;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Data.GameConfigurations.Globals;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.GameSaves.sub.User;
using Assets.Scripts.Game.Data.Sounds;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Assets.Scripts.ViewController.Popups.ClubDetails;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.Utils.Time;

namespace Assets.Scripts.ViewController.Home
{
    public class HeaderView : MainView
    {
        /// <summary>
        /// These force fields, with the matching collider, are handed to the mediator in Display as
        /// the SC and XP particle targets.
        /// </summary>
        [SerializeField] private List<ParticleSystemForceField> m_SCAttractForceFields = new List<ParticleSystemForceField>();
        [SerializeField] private List<ParticleSystemForceField> m_XPAttractForceFields = new List<ParticleSystemForceField>();

        #region Fields
        [SerializeField] private TextMeshProUGUI m_CurrencySC;
        [SerializeField] private TextMeshProUGUI m_CurrencySCBonusText;
        public TextMeshProUGUI m_ClubName;
        public UIRenderedContainer m_ClubLogo;
        [SerializeField] private Button m_ClubDetailsButton;
        [SerializeField] private Animator m_ClubDetailsAnimator;
        [SerializeField] private Collider m_SCAttractCollider, m_XPAttractCollider;
        [SerializeField] private Button m_LevelUpButton;
        [SerializeField] private Slider m_XpSlider;
        [SerializeField] private Canvas m_MainCanvas;
        [SerializeField] private TextMeshProUGUI m_LevelTxt;
        /// <summary>
        /// The canvas sorting layer captured in Display, so SetModeHome(false) can restore it after
        /// SetModeHome(true) moved the canvas to layer 0.
        /// </summary>
        private int m_LayerID;
        [SerializeField] private float m_RatioHeightOverWidthMin = 0.48f;
        public string m_CurrencySCBonus;
        public UserSubGSH m_UserGSH;
        #endregion

        /// <summary>
        /// When the button is missing, a new throwaway event is returned on each access, so
        /// listeners added to it never fire.
        /// </summary>
        public UnityEvent OnClubDetailsClicked => m_ClubDetailsButton?.onClick ?? new Button.ButtonClickedEvent();

        private Func<double, string> m_AmountConverter;

        public Func<double, string> AmountConverter
        {
            get => m_AmountConverter;
            // Requires m_CurrencySC to be assigned and value to be non-null, because the text is
            // re-rendered before the converter is stored.
            set { m_CurrencySC.text = (value(m_CurrentSCAmount)); m_AmountConverter = value; }
        }

        private Animator m_Animator;
        /// <summary>
        /// These strings must match trigger parameter names on the header Animator.
        /// </summary>
        private string m_Trigger_IsCollecting = "IsCollecting";
        private string m_Trigger_IsGettingXP = "IsGettingXP";
        private string m_Trigger_NewBonusArrive = "NewBonusArrive";
        /// <summary>
        /// XP announced for collection whose particles have not arrived yet. The controller reads
        /// this to hold back the XP bar.
        /// </summary>
        public double m_XPWaitToCollect;
        private bool m_IsInFrenzyMode;
        private bool m_UserLevelLocked;
        private string m_SfxTypeGroupReceptionID;
        private string m_SfxTypeCashCollectionID;
        /// <summary>
        /// SC announced but not yet arrived. The controller both reads this and may reset it to 0.
        /// </summary>
        public double m_CurrencySCWaitToCollect;
        /// <summary>
        /// The target SC that Update eases m_CurrentSCAmount toward. m_CurrentSCAmount is what the
        /// text currently shows.
        /// </summary>
        private double m_CurrencySCTarget;
        private double m_CurrentSCAmount;
        [SerializeField] private double m_IncrementSpeedT = 0.2f;
        /// <summary>
        /// Velocity state for the smoothing, kept between frames by passing it by ref.
        /// </summary>
        private double m_VelocityIncrement;

        public double CurrencySC
        {
            get => m_CurrencySCTarget;
            // Math.Round uses banker's rounding by default: 12.6 becomes 13 and 12.5 becomes 12.
            set { m_CurrencySCTarget = Math.Round(value); }
        }

        public string CurrencySCBonus
        {
            get => m_CurrencySCBonusText.text;
            set { m_CurrencySCBonus = value; m_CurrencySCBonusText.text = m_CurrencySCBonus; }
        }

        public bool ConfirmLevelUpState
        {
            set
            {
                // The controller can set this before Display caches the Animator, so the component
                // is fetched lazily.
                if (!m_Animator) { m_Animator = GetComponent<Animator>(); }
                m_Animator?.SetBool("ConfirmLevelUp", value);
            }
        }

        public int Level
        {
            set
            {
                if (m_LevelTxt) { m_LevelTxt.text = $"{value}"; }
            }
        }

        public float LevelProgression
        {
            set
            {
                // The slider is clamped, so values above 1 from the controller still show a full
                // bar.
                if (m_XpSlider) { m_XpSlider.normalizedValue = Mathf.Clamp01(value); }
            }
        }

        public ClubAppearance ClubAppearance
        {
            set
            {
                m_ClubName.text = value.m_ClubName;
                m_ClubLogo.ApplyColor(value.ClubColors);
            }
        }

        public event System.Action OnSCGetClicked;
        public event System.Action OnHCGetClicked;
        public event System.Action OnLevelUpGetClicked;
        public event System.Action<bool> InFrenzyMode;

        private bool IsInFrenzyMode
        {
            set
            {
                m_IsInFrenzyMode = value;
                // The controller listens to InFrenzyMode to detach or restore the club details
                // click.
                InFrenzyMode?.Invoke(m_IsInFrenzyMode);
            }
        }

        private bool UserLevelLocked
        {
            get => m_UserLevelLocked;
            set
            {
                m_UserLevelLocked = value;

                if (value)
                {
                    // The level-up button only forwards clicks while XP gain is locked.
                    m_LevelUpButton.onClick.AddListener(OnLevelUpClicked);
                }
                else
                {
                    m_LevelUpButton.onClick.RemoveListener(OnLevelUpClicked);
                }
            }
        }

        public void SetModeHome(bool state)
        {
            // true puts the canvas on sorting layer ID 0, and false restores the layer captured in
            // Display.
            m_MainCanvas.sortingLayerID = state ? 0 : m_LayerID;
        }

        #region View Behaviour
        /// <summary>
        /// The time of the last particle arrival or reset per currency. Update uses it to expire
        /// pending amounts.
        /// </summary>
        public long m_LastTimeResetWaitToCollectXP = DorrobexDate.NowLong, m_LastTimeResetWaitToCollectSC = DorrobexDate.NowLong;
        public float m_IncrementDelay = 0.3f;
        


        public override void Display(bool instant = false)
        {
            base.Display(instant);

            // The layer must be captured before SetModeHome(true) overwrites it, or the original
            // layer would be lost.
            m_LayerID = m_MainCanvas.sortingLayerID;
            SetModeHome(true);

            ((GlobalGFCMediatorView)GlobalMediator).AddCurrencyColliderAndAttractors(CurrencyType.SC, new Tuple<Collider, List<ParticleSystemForceField>>(m_SCAttractCollider, m_SCAttractForceFields));
            ((GlobalGFCMediatorView)GlobalMediator).AddCurrencyColliderAndAttractors(CurrencyType.XP, new Tuple<Collider, List<ParticleSystemForceField>>(m_XPAttractCollider, m_XPAttractForceFields));
            ((GlobalGFCMediatorView)GlobalMediator).OnCollectSC += OnCollectSCStateChange;
            ((GlobalGFCMediatorView)GlobalMediator).OnCollectParticleSC += OnCollectParticleSCArrive;
            ((GlobalGFCMediatorView)GlobalMediator).OnCollectXP += OnCollectXPStateChange;
            ((GlobalGFCMediatorView)GlobalMediator).OnCollectParticleXP += OnCollectParticleXPArrive;
            m_SfxTypeGroupReceptionID = KeySounds.Income_GroupReception;
            m_SfxTypeCashCollectionID = KeySounds.Cash_Collection;
            ((GlobalGFCMediatorView)GlobalMediator).OnClubDetailsFtueAvailable += ClubDetailsFtueAvailable;
            ((GlobalGFCMediatorView)GlobalMediator).OnClubDetailsFtueGuided += ClubDetailsFtueGuided;
            ((GlobalGFCMediatorView)GlobalMediator).OnFrenzyModeStart += OnFrenzyModeStart;
            ((GlobalGFCMediatorView)GlobalMediator).OnFrenzyModeEnd += OnFrenzyModeEnd;
            ((GlobalGFCMediatorView)GlobalMediator).OnHeaderLayerSwitch += SetModeHome;
            ((GlobalGFCMediatorView)GlobalMediator).OnNewSCBonusArrival += OnNewSCBonusArrive;
            ((GlobalGFCMediatorView)GlobalMediator).OnHomeViewLostFocus += OnHomeViewLostFocus;

            m_Animator = GetComponent<Animator>();

            // Syncs the button listener with the current lock before listening for later changes.
            UserLevelLocked = m_UserGSH.LockedXPGain;
            m_UserGSH.OnXPLocked += OnUserXPLocked;
        }

        private void OnUserXPLocked(bool locked)
        {
            UserLevelLocked = locked;
        }

        private void OnFrenzyModeEnd()
        {
            IsInFrenzyMode = false;
        }

        private void OnFrenzyModeStart()
        {
            IsInFrenzyMode = true;
        }

        private void OnHomeViewLostFocus()
        {
            SetClubDetailsState(ClubDetailsState.Hidden);
        }

        /// <summary>
        /// Skips the easing and shows the target at once.
        /// </summary>
        public void SetCurrencyInstant()
        {
            m_CurrentSCAmount = m_CurrencySCTarget;
            m_CurrencySC.text = (m_AmountConverter(m_CurrentSCAmount));
        }

        private void OnLevelUpClicked()
        {
            OnLevelUpGetClicked?.Invoke();
        }

        public string DefaultAmountConverter(double amount)
        {
            return $"{amount}";
        }

        protected override void Awake()
        {
            base.Awake();
            // Set here so Update can format text before the controller supplies a converter.
            m_AmountConverter = DefaultAmountConverter;
        }
        #endregion

        #region Behaviour
        public void OnSCClick()
        {
            OnSCGetClicked?.Invoke();
        }

        public void OnHCClick()
        {
            OnHCGetClicked?.Invoke();
        }

        private void PlayGroupReceptionSfx()
        {
            Sounds.PlaySfx(m_SfxTypeGroupReceptionID);
        }

        private void PlayCashCollectionSfx()
        {
            Sounds.PlaySfx(m_SfxTypeCashCollectionID);
        }

        private void OnCollectSCStateChange(double amountToCollect)
        {
            // Announced amounts build up until particles arrive or Update expires them.
            m_CurrencySCWaitToCollect += amountToCollect;
            OnSCWaitingChange?.Invoke();
        }

        private void OnCollectParticleSCArrive(double amountToCollect)
        {
            double oldAmount = m_CurrencySCWaitToCollect;

            // The clamped value is used only to detect a change. The subtraction itself is not
            // clamped: 30 waiting and a 50 particle leave -20, which Update then resets to 0. With
            // nothing waiting, an arrival does nothing.
            double newAmount = Math.Max(0, (m_CurrencySCWaitToCollect - amountToCollect));
            if (oldAmount != newAmount)
            {
                m_CurrencySCWaitToCollect -= amountToCollect;
                m_LastTimeResetWaitToCollectSC = DorrobexDate.NowLong;

                if (m_Animator) { m_Animator.SetTrigger(m_Trigger_IsCollecting); }
                PlayGroupReceptionSfx();
                PlayCashCollectionSfx();
                OnSCWaitingChange?.Invoke();
            }
        }

        public event System.Action OnSCWaitingChange;
        public event System.Action OnXPWaitingChange;

        private void OnCollectXPStateChange(double amountToCollect)
        {
            m_XPWaitToCollect += amountToCollect;
            OnXPWaitingChange?.Invoke();
        }

        private void OnCollectParticleXPArrive(double amountToCollect)
        {
            double oldAmount = m_XPWaitToCollect;
            // Unlike SC, XP is always subtracted. Only a zero amount counts as no arrival.
            m_XPWaitToCollect -= amountToCollect;
            m_LastTimeResetWaitToCollectXP = DorrobexDate.NowLong;

            if (oldAmount != m_XPWaitToCollect)
            {
                if (m_Animator) { m_Animator.SetTrigger(m_Trigger_IsGettingXP); }
                PlayGroupReceptionSfx();
                PlayCashCollectionSfx();
                OnXPWaitingChange?.Invoke();
            }
        }

        private void OnNewSCBonusArrive(string amount)
        {
            m_CurrencySCBonusText.text = amount;
            m_Animator?.SetTrigger(m_Trigger_NewBonusArrive);
        }

        void Update()
        {
            // Eases the shown SC toward the target each frame. The text is rewritten only when the
            // value moves.
            var newAmount = ExtensionsMethods.SmoothDamp(m_CurrentSCAmount, m_CurrencySCTarget, ref m_VelocityIncrement, m_IncrementSpeedT, double.PositiveInfinity, Time.deltaTime);

            if (newAmount != m_CurrentSCAmount)
            {
                m_CurrentSCAmount = newAmount;
                m_CurrencySC.text = (m_AmountConverter(newAmount));
            }


            // A negative count is cleared at once. At exactly zero the timestamp is kept fresh, so
            // the timeout below only counts while something is pending.
            if (m_CurrencySCWaitToCollect <= 0)
            {
                if (m_CurrencySCWaitToCollect < 0)
                {
                    ResetSCWaitingToCollect();
                }
                else
                {
                    m_LastTimeResetWaitToCollectSC = DorrobexDate.NowLong;
                }
            }

            // A pending SC amount with no arrival for more than 1000 NowLong units is dropped, so
            // the display catches up with the saved amount.
            if (DorrobexDate.NowLong - m_LastTimeResetWaitToCollectSC > 1000)
            {
                ResetSCWaitingToCollect();
            }


            if (m_XPWaitToCollect <= 0)
            {
                if (m_XPWaitToCollect < 0)
                {
                    ResetXPWaitingToCollect();
                }
                else
                {
                    m_LastTimeResetWaitToCollectXP = DorrobexDate.NowLong;
                }
            }

            // XP uses a longer window of 2000 units before dropping pending amounts.
            if (DorrobexDate.NowLong - m_LastTimeResetWaitToCollectXP > 2000)
            {
                ResetXPWaitingToCollect();
            }
        }

        private void ResetSCWaitingToCollect()
        {
            m_CurrencySCWaitToCollect = 0;
            m_LastTimeResetWaitToCollectSC = DorrobexDate.NowLong;
            // Raising the event makes the controller recompute the shown value from the saved
            // amount.
            OnSCWaitingChange?.Invoke();
        }
        private void ResetXPWaitingToCollect()
        {
            m_XPWaitToCollect = 0;
            m_LastTimeResetWaitToCollectXP = DorrobexDate.NowLong;
            OnXPWaitingChange?.Invoke();
        }

        public void SetClubDetailsState(ClubDetailsState state)
        {
            if (m_ClubDetailsAnimator != null)
            {
                // Plays an Animator state named from the enum, for example
                // "ClubDetailsHome@Hidden", so each ClubDetailsState needs a matching state.
                m_ClubDetailsAnimator?.Play("ClubDetailsHome@" + state);
            }
        }

        private void ClubDetailsFtueAvailable()
        {
            SetClubDetailsState(ClubDetailsState.Normal);
        }

        private void ClubDetailsFtueGuided()
        {
            SetClubDetailsState(ClubDetailsState.Highlighted);
        }

        public override void Dispose(bool propagation = false)
        {
            ((GlobalGFCMediatorView)GlobalMediator).OnCollectSC -= OnCollectSCStateChange;
            ((GlobalGFCMediatorView)GlobalMediator).OnCollectParticleSC -= OnCollectParticleSCArrive;
            ((GlobalGFCMediatorView)GlobalMediator).OnCollectXP -= OnCollectXPStateChange;
            ((GlobalGFCMediatorView)GlobalMediator).OnCollectParticleXP -= OnCollectParticleXPArrive;
            ((GlobalGFCMediatorView)GlobalMediator).OnNewSCBonusArrival -= OnNewSCBonusArrive;
            ((GlobalGFCMediatorView)GlobalMediator).OnClubDetailsFtueAvailable -= ClubDetailsFtueAvailable;
            ((GlobalGFCMediatorView)GlobalMediator).OnClubDetailsFtueGuided -= ClubDetailsFtueGuided;
            ((GlobalGFCMediatorView)GlobalMediator).OnFrenzyModeStart -= OnFrenzyModeStart;
            ((GlobalGFCMediatorView)GlobalMediator).OnFrenzyModeEnd -= OnFrenzyModeEnd;
            ((GlobalGFCMediatorView)GlobalMediator).OnHeaderLayerSwitch -= SetModeHome;
            ((GlobalGFCMediatorView)GlobalMediator).OnHomeViewLostFocus -= OnHomeViewLostFocus;
            m_UserGSH.OnXPLocked -= OnUserXPLocked;
            // The button listener is removed in case the user was still locked when the view is
            // disposed.
            m_LevelUpButton.onClick.RemoveListener(OnLevelUpClicked);
            base.Dispose(propagation);
        }

        #endregion
    }

}
