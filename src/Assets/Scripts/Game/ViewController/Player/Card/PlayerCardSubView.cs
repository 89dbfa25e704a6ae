/*
 * Unity UI behaviour for one player card. It holds the serialized text, button, portrait and
 * animator references and exposes setters that the controller uses to push data, mostly by writing
 * animator parameters and states. A pointer entering the card raises a collect, which fires
 * OnCollectClicked back to the controller. It also spawns the collect particle effects through the
 * global mediator, moves the card between formation slots with a curve-driven coroutine, and shows
 * generation progress as an animation scrubbed to a normalized time.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.Sounds;
using Assets.Scripts.Utils;
using Assets.Scripts.ViewController;
using Assets.Scripts.ViewController.Player;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Game.ViewController.Player.Card
{
    public class PlayerCardSubView : SubView, IPointerEnterHandler, IPointerDownHandler
    {
        [SerializeField] private TextMeshProUGUI m_SoftCurrencyAmount;
        [SerializeField] private Button m_PlayerDetailsButton;
        [SerializeField] private Transform m_FXCollectStartPosition;
        [SerializeField] private TextMeshProUGUI m_AmountAddedTxt;
        [SerializeField] private PlayerAppearanceView m_AppearanceView;

        [SerializeField]
        private PlayerStatsSubView m_PlayerStats;
        [SerializeField]
        private RectTransform m_FxProgress;
        public PlayerStatsSubView Stats
        {
            get
            {
                return m_PlayerStats;
            }
        }
        /// <summary>
        /// Raised by Collect when the card is collectable; the controller adds and removes its own
        /// Collect here.
        /// </summary>
        public UnityEvent OnCollectClicked { get; private set; } = new UnityEvent();
        
        /// <summary>
        /// Animator state and layer that UpdateCollectDelayProgressBars scrubs to show generation
        /// progress.
        /// </summary>
        [Header("Animation")]
        public  string      m_CollectProgressionState;
        public  int         m_CollectProgressionLayer;
        
        /// <summary>
        /// The attributes list the parameters and states this animator uses, named by the constants
        /// below.
        /// </summary>
        [AnimatorNecessities(CollectAnimTriggerTag, AnimatorControllerParameterType.Trigger)]
        [AnimatorNecessities(ReplaceableAnimBoolTag, AnimatorControllerParameterType.Bool)]
        [AnimatorNecessities(IsNewTriggerTag, AnimatorControllerParameterType.Trigger)]
        [AnimatorNecessities(IsNewBestTriggerTag, AnimatorControllerParameterType.Trigger)]
        [AnimatorNecessities(FrenzyModeTag, AnimatorControllerParameterType.Bool)]
        [AnimatorNecessities(ShareModeTag, AnimatorControllerParameterType.Bool)]
        [AnimatorNecessities(FtueStateNoPortrait)]
        [AnimatorNecessities(FtueStatePortrait)]
        public Animator                     m_GlobalAnimator;
        
        [AnimatorNecessities(CollectableStateAnimBoolTag, AnimatorControllerParameterType.Bool)]
        [AnimatorNecessities(GenerationCycleCompleteTag)]
        public Animator                     m_CollectableAnimator;
        
        [AnimatorNecessities(UpgradableSkillsIntTag, AnimatorControllerParameterType.Int)]
        public Animator                     m_SkillUpgradeIndicatorAnimator;

        /// <summary>
        /// Animator parameter and state names; they must match the animator controllers assigned in
        /// the inspector.
        /// </summary>
        public const string CollectableStateAnimBoolTag = "CanBeCollected";
        public const string GenerationCycleCompleteTag = "GenerationCycleComplete";
        public const string UpgradableSkillsIntTag = "AvailableUpgrades";
        public const string CollectAnimTriggerTag = "Collect";
        public const string ReplaceableAnimBoolTag = "IsReplaceable";
        public const string IsNewTriggerTag = "IsNew";
        public const string IsNewBestTriggerTag = "IsNewBest";
        public const string FrenzyModeTag = "FrenzyMode";
        public const string ShareModeTag = "ShareMode";
        public const string FtueStateNoPortrait = "PlayerView@FtueNoPortrait";
        public const string FtueStatePortrait = "PlayerView@FtueWithPortrait";
        
        [HideInInspector] public int m_OverridenRank;

        /// <summary>
        /// Filled in Display from KeySounds.Swipe_Collect.
        /// </summary>
        private string m_SfxTypeSwipeCollectID;
        [HideInInspector] public RectTransform m_RectTransform;
        [SerializeField] private string m_FXAssetKeySC = "Fx_Money_Recolt_Sc";
        [SerializeField] private string m_FXAssetKeyXP = "Fx_Money_Recolt_Xp";
         /// <summary>
         /// Update compares this against a squared distance, so 50 means about 7.07 units per
         /// frame.
         /// </summary>
         public float m_MaxFXDistancePerFrame = 50f;
        [SerializeField] private AnimationCurve m_PlayerMovementCurve;
        
        /// <summary>
        /// Timestamps written by the controller's frenzy text throttles.
        /// </summary>
        public long m_LastTextIconTime;
        public long m_LastIncomeTextIconTime;

        /// <summary>
        /// Position of the progress effect on the previous frame, used by the jump check in Update.
        /// </summary>
        private Vector2 m_OldFxPos;

        /// <summary>
        /// Written by the controller; Collect returns early while it is false.
        /// </summary>
        public bool m_IsCollectable = false;

        
        /// <summary>
        /// Holds the last frenzy value so that OnEnable can reapply it.
        /// </summary>
        private bool m_FtueModeState;

        private bool m_IsGoalKeeper;
        
        private void PlaySwipeCollectSfx()
        {
            this.Sounds?.PlaySfx(m_SfxTypeSwipeCollectID);
        }
        
        /// <summary>
        /// Converts the card's world position to screen space with the UI camera, then to a local
        /// point in the parent RectTransform.
        /// </summary>
        public Vector2 PlayerUIPosition
        {
            get
            {
                Vector2 localPoint;
                RectTransformUtility.ScreenPointToLocalPointInRectangle((m_RectTransform.parent as RectTransform), RectTransformUtility.WorldToScreenPoint(UICamera, m_RectTransform.position), this.UICamera, out localPoint);
                return localPoint;

            }
        }

        /// <summary>
        /// A pointer passing over the card triggers a collect, which is how swipe collecting works.
        /// The frame the left button goes down and frenzy mode are excluded.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if(!FrenzyMode && !Input.GetMouseButtonDown(0))
            Collect();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Logs an error instead of throwing when no appearance view is assigned.
        /// </summary>
        public PlayerAppearance PlayerPortrait
        {
            set{
                if (m_AppearanceView)
                {
                    m_AppearanceView.SetPortrait( value);
                }
                else
                {
                    Debug.LogError("Portrait displayer field is empty");
                }
            }
        }

        public ClubAppearance ClubAppearance
        {
            set
            {
                m_AppearanceView.ClubAppearance = value;
            }
        }

        
        public string SoftCurrencyAmount
        {
            set
            {
                if (m_SoftCurrencyAmount)
                {
                    m_SoftCurrencyAmount.text = value;
                }
            }
        }
        
        public Button PlayerDetailsButton
        {
            get
            {
                return m_PlayerDetailsButton;
            }
        }


        public PlayerRankAppearanceSubCH Appearance
        {
            get
            {
                return m_AppearanceView.CurrentApparance;
            }
            set
            {
                m_AppearanceView.CustomizeCard(value);
            }
        }
        
        /// <summary>
        /// Only a true value is forwarded to the appearance view; false just updates the local
        /// flag.
        /// </summary>
        public bool m_IsGK
        {
            get
            {
                return m_IsGoalKeeper;
            }
            set
            {
                m_IsGoalKeeper = value;
                if (value)
                {
                    m_AppearanceView.IsGK = (value);
                }
            }
        }
        
        /// <summary>
        /// Unlike writing the raw field, this also updates the collectable animator bool.
        /// </summary>
        public bool Collectable
        {
            get
            {
                return m_IsCollectable;
            }

            set
            {
                m_IsCollectable = value;
                m_CollectableAnimator.SetBool(CollectableStateAnimBoolTag, m_IsCollectable);
            }
        }

        /// <summary>
        /// Acts only on true, by playing the FTUE state without portrait.
        /// </summary>
        public bool IsFtue
        {
            set
            {
                if (value)
                {
                    m_GlobalAnimator.Play(FtueStateNoPortrait);
                }
            }
        }

        public bool IsReplaceable
        {
            set
            {
                if (m_GlobalAnimator)
                {
                    m_GlobalAnimator.SetBool(ReplaceableAnimBoolTag, value);
                }
            }
        }

        /// <summary>
        /// The getter reads the animator bool, so it reports the last value set on the animator.
        /// </summary>
        public bool FrenzyMode
        {
            get
            {
                return m_GlobalAnimator.GetBool(FrenzyModeTag);
            }
            set
            {
                m_FtueModeState = value;
                m_GlobalAnimator.SetBool(FrenzyModeTag, value);
            }
        }

        public bool ShareMode
        {
            get
            {
                return m_GlobalAnimator.GetBool(ShareModeTag);
            }
            set
            {
                m_GlobalAnimator.SetBool(ShareModeTag, value);
            }
        }

        public int AvailableSkillUpgrades
        {
            set
            {
                if (m_SkillUpgradeIndicatorAnimator)
                {
                    m_SkillUpgradeIndicatorAnimator.SetInteger(UpgradableSkillsIntTag, value);
                }
            }
        }
        

        /// <summary>
        /// Plays the swipe sound and the collect trigger, then tells the controller through
        /// OnCollectClicked.
        /// </summary>
        private void Collect()
        {
            if (!m_IsCollectable) return;
            
            PlaySwipeCollectSfx();
            
            m_GlobalAnimator?.SetTrigger(CollectAnimTriggerTag);
            this.OnCollectClicked?.Invoke();
        }

        /// <summary>
        /// Notifies the global mediator of the soft currency collected, and of XP only when some
        /// was gained.
        /// </summary>
        public void CurrenciesAddedInGSH(System.Tuple<double, float> collectReport)
        {
            ((GlobalGFCMediatorView)GlobalMediator).OnCollectSC.Invoke(collectReport.Item1);
            if (collectReport.Item2 > 0)
            {
                ((GlobalGFCMediatorView)GlobalMediator).OnCollectXP.Invoke(collectReport.Item2);
            }
        }

        /// <summary>
        /// Hides the progress effect on any frame where it jumped by at least the threshold, and
        /// shows it again once it stays put. Example: a move of (6, 5) has squared length 61, which
        /// is not under 50, so it is hidden that frame.
        /// </summary>
        public void Update()
        {
            if (m_FxProgress)
            {
                m_FxProgress.gameObject.SetActive((m_FxProgress.anchoredPosition - m_OldFxPos).sqrMagnitude < m_MaxFXDistancePerFrame);
                m_OldFxPos = m_FxProgress.anchoredPosition;
            }
        }

        /// <summary>
        /// Reapplies the stored frenzy value to the animator when the card is enabled again.
        /// </summary>
        void OnEnable()
        {
            FrenzyMode = m_FtueModeState;
        }
        
        /// <summary>
        /// Spawns a soft currency particle effect under this card, aimed at the collider and
        /// attractors the global mediator gives for that currency and driven by factorJuicy and the
        /// amount. A second, XP effect is spawned only when XP was gained. Both start at
        /// m_FXCollectStartPosition, or at the card when none is set.
        /// </summary>
        public void PulseCollectFX(double amountSCToCollect, double amountXPToCollect, float factorJuicy)
        {
            MoneyAttractParticleLifeCycle newAttractFx = Object.Instantiate(this.AssetBank.GetAsset<MoneyAttractParticleLifeCycle>(m_FXAssetKeySC), transform);
            var particleSCValues = ((GlobalGFCMediatorView)GlobalMediator).GetCurrencyColliderAndAttractors(CurrencyType.SC);
            newAttractFx.Initialize(particleSCValues?.Item1, particleSCValues?.Item2,  factorJuicy, amountSCToCollect, ((GlobalGFCMediatorView)GlobalMediator).OnCollectParticleSC);
            newAttractFx.transform.position = m_FXCollectStartPosition?.position ?? transform.position;

            if(amountXPToCollect > 0)
            {
                MoneyAttractParticleLifeCycle newAttractFx2 = Object.Instantiate(this.AssetBank.GetAsset<MoneyAttractParticleLifeCycle>(m_FXAssetKeyXP), this.transform);
                var particleXPValues = ((GlobalGFCMediatorView)GlobalMediator).GetCurrencyColliderAndAttractors(CurrencyType.XP);
                newAttractFx2.Initialize(particleXPValues?.Item1, particleXPValues?.Item2,  factorJuicy, amountXPToCollect, ((GlobalGFCMediatorView)GlobalMediator).OnCollectParticleXP);
                newAttractFx2.transform.position = m_FXCollectStartPosition?.position ?? transform.position;
            }
            
        }

        /// <summary>
        /// Eases the card from start to the target slot over duration along m_PlayerMovementCurve.
        /// The start values are copied first because start is this card's own RectTransform, which
        /// the loop overwrites each frame.
        /// </summary>
        IEnumerator LerpDisplacement(float duration, RectTransform start, RectTransform to)
        {
            // The progress effect is hidden during the move and shown again at the end.
            m_FxProgress.gameObject.SetActive(false);
            
            float elapsedT = 0;
            Vector2 anchorMaxStart = start.anchorMax;
            Vector2 anchorMin = start.anchorMin;
            Vector2 anchoredPosition = start.anchoredPosition;
            Vector2 sizeDelta = start.sizeDelta;
            while (elapsedT < duration)
            {
                elapsedT += Time.deltaTime;
                float percentageDone = m_PlayerMovementCurve.Evaluate(elapsedT / duration);
                m_RectTransform.anchorMax = Vector2.Lerp(anchorMaxStart, to.anchorMax, percentageDone);
                m_RectTransform.anchorMin = Vector2.Lerp(anchorMin, to.anchorMin, percentageDone);
                m_RectTransform.anchoredPosition = Vector2.Lerp(anchoredPosition, to.anchoredPosition, percentageDone);
                m_RectTransform.sizeDelta = Vector2.Lerp(sizeDelta, to.sizeDelta, percentageDone);
                yield return null;
            }
            // The last step can land short of or past the end of the curve, so the exact target
            // values are written after the loop.
            m_RectTransform.anchorMax = to.anchorMax;
            m_RectTransform.anchorMin = to.anchorMin;
            m_RectTransform.anchoredPosition = to.anchoredPosition;
            m_RectTransform.sizeDelta = to.sizeDelta;
            
            m_FxProgress.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// A duration shorter than one frame snaps at once, and any other starts LerpDisplacement;
        /// an immediate move passes 0 and so snaps.
        /// </summary>
        public void ChangeLocation(float timeToGo, RectTransform newLocation)
        {
            if (m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
            
            if (Mathf.Abs(timeToGo) < Time.deltaTime)
            {
                m_RectTransform.anchorMax = newLocation.anchorMax;
                m_RectTransform.anchorMin = newLocation.anchorMin;
                m_RectTransform.anchoredPosition = newLocation.anchoredPosition;
                m_RectTransform.sizeDelta = newLocation.sizeDelta;
            }
            else
            {
                StartCoroutine(LerpDisplacement(timeToGo, m_RectTransform, newLocation));
            }
        }

        /// <summary>
        /// The sound ID is set before base.Display, and the appearance and stats subviews are
        /// registered after it.
        /// </summary>
        public override void Display(bool instant = false)
        {
            m_SfxTypeSwipeCollectID = KeySounds.Swipe_Collect;
            base.Display(instant);
            AddSubView(m_AppearanceView);
            AddSubView(Stats);
        }
        
        /// <summary>
        /// Scrubs the progress animation to value and pushes the current collectable flag to its
        /// animator; this is how a change to m_IsCollectable reaches the animator.
        /// </summary>
        public void RefreshGenerationDelay(float value)
        {
            UpdateCollectDelayProgressBars(value);
            
            if (m_CollectableAnimator)
            {
                m_CollectableAnimator.SetBool(CollectableStateAnimBoolTag, m_IsCollectable);
            }
        }

        public void TriggerNewPlayerAnimation(bool isBest)
        {
            if (isBest)
            {
                m_GlobalAnimator?.SetTrigger(IsNewBestTriggerTag);
            }
            else
            {
                m_GlobalAnimator?.SetTrigger(IsNewTriggerTag);
            }
        }
        
        /// <summary>
        /// Plays the progress state at the given normalized time, so 0.5 shows the frame halfway
        /// through the clip.
        /// </summary>
        private void UpdateCollectDelayProgressBars(float completion)
        {
            m_GlobalAnimator.Play(m_CollectProgressionState, m_CollectProgressionLayer, completion);
        }

        /// <summary>
        /// Shows the added amount with a leading plus and plays the cycle-complete state.
        /// </summary>
        public void PlayCycleGenerationCompleteFx(string amountadded)
        {
            m_AmountAddedTxt.text = "+"+amountadded;
            if (m_CollectableAnimator)
            {
                m_CollectableAnimator.Play(GenerationCycleCompleteTag);
            }
        }
    }
    
    
}
