/*
 * Drives a timed launcher button for a collection event. Initialize must run first: it decides
 * from the GDPR state whether an ad is offered, picks the ad placement from the event type, hooks
 * the button click and starts the countdown. Update drains the fill image until the end time, then
 * destroys the launcher and raises the cooldown event. A click plays a sound, raises its event,
 * pauses the countdown and fires an animator trigger. Ad cancel or error lets the countdown
 * resume, and LaunchFrenzyMode hands the stored config to subscribers before destroying the
 * launcher.
 */
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Core.Scripts.Sounds;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.Sounds;
using Assets.Scripts.Game.MediatorControllers;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FrenzyModeLauncher : MonoBehaviour
{
    #region Events

    /// <summary>
    /// With no button assigned, each read returns a new, unattached event, so listeners added to it
    /// are never invoked.
    /// </summary>
    public UnityEvent OnFrenzyModeClicked => m_FrenzyModeButton?.onClick ?? new Button.ButtonClickedEvent();
    public event Action OnCollectionEventCooldownEnd;
    public event Action OnCollectionEventClicked;
    public event Action<AdsTPInfos> OnFrenzyAdsWatchFailed;
    public event Action<FrenzyModeParamsPerDistribSubCH> OnCollectionEventReadyToLaunch;

    #endregion
    #region Fields
    [SerializeField] private Image m_FillDuration;
    [SerializeField] private Image m_AdsImage;
    [SerializeField] private Button m_FrenzyModeButton;

    /// <summary>
    /// The animator must have these triggers, and they are fired by name through the enum values'
    /// ToString.
    /// </summary>
    [AnimatorNecessities(FrenzyModeLauncherState.ClickedNoAds, AnimatorControllerParameterType.Trigger)]
    [AnimatorNecessities(FrenzyModeLauncherState.ClickedWithAds, AnimatorControllerParameterType.Trigger)]
    [AnimatorNecessities(FrenzyModeLauncherState.AfterAds, AnimatorControllerParameterType.Trigger)]
    [SerializeField] private Animator m_Animator;

    public FrenzyModeLauncherAppearance m_Appearance;

    private FrenzyModeParamsPerDistribSubCH m_ConfigFrenzyMode;
    private bool m_IsInitialized;
    private bool m_IsInfinite;
    private bool m_HasBeenClicked;
    public bool m_IsDestroying;
    private bool m_CanWatchAd;
    /// <summary>
    /// Stored in the same unit as DorrobexDate.NowLong, which Initialize treats as milliseconds by
    /// adding the duration times 1000.
    /// </summary>
    private long m_EndTime;
    private UserManagementMC m_UserMC;
    private AnalyticsTP m_AnalyticsTP;
    private AdContextSubCH m_AdContext;
    /// <summary>
    /// Countdown handle from the sound manager, set only for a finite duration and stopped in
    /// OnDestroy.
    /// </summary>
    private Coroutine coroutine;
    #endregion

    public void Initialize(FrenzyModeParamsPerDistribSubCH configFrenzyMode, LocalUserGSH localUserGSH, UserManagementMC userMC, AnalyticsTP analyticsTP, AdsServiceCH adServiceCH)
    {
        // An ad is offered only when consent was accepted or never shown; any other GDPR state
        // hides the ad badge.
        m_CanWatchAd = localUserGSH.GDPRState == GDPRState.Accepted || localUserGSH.GDPRState == GDPRState.Notviewed;

        m_UserMC = userMC;
        m_AnalyticsTP = analyticsTP;
        // An EventTypeID of 0 selects the daily-event placement, and any other value selects the
        // special collection placement.
        m_AdContext = adServiceCH.GetContext(configFrenzyMode.EventTypeID == 0 ? AdsServiceCH.AdPlacement.RV_DailyEvent : AdsServiceCH.AdPlacement.RV_SpecialCollectionEvent);

        OnFrenzyModeClicked.AddListener(CollectionEventClicked);
        m_ConfigFrenzyMode = configFrenzyMode;
        m_Appearance = new FrenzyModeLauncherAppearance()
        {
            m_CollectionEventID = m_ConfigFrenzyMode.FrenzyModeConfigID,
            m_CollectionEventIconID = m_ConfigFrenzyMode.CollectionEventAssetID,
            m_CollectionEventIcon = m_ConfigFrenzyMode.CollectionEventAsset,
            m_FXAudioThemeAssetID = m_ConfigFrenzyMode.FXAudioThemeAssetID,
            m_FXAudioThemeAsset = m_ConfigFrenzyMode.FXAudioThemeAsset,
            m_Duration = m_ConfigFrenzyMode.TimeToAccept
        };

        // A negative TimeToAccept means no expiry: the fill stays empty, no countdown starts, and
        // Update never expires the launcher.
        m_IsInfinite = m_Appearance.m_Duration < 0;
        if (m_IsInfinite)
            m_FillDuration.fillAmount = 0;
        else
            coroutine = SoundManagerView.m_Instance.StartCountDown(m_Appearance.m_Duration);

        m_FrenzyModeButton.GetComponent<Image>().sprite = m_Appearance.m_CollectionEventIcon;
        m_AdsImage.gameObject.SetActive(m_CanWatchAd);

        // For example, a duration of 30 gives an end time 30000 after now.
        m_EndTime = DorrobexDate.NowLong + (long)(m_Appearance.m_Duration*1000f);
        m_IsInitialized = true;
    }
    void Update()
    {
        // The countdown pauses while a click is being handled and resumes only when an ad callback
        // clears m_HasBeenClicked.
        if (m_IsInitialized && !m_IsInfinite && !m_HasBeenClicked)
        {
            // Remaining time over total time: 12000 left of 30000 gives 0.4, and the value reaches
            // 0 or below once the end time passes.
            m_FillDuration.fillAmount = (m_EndTime - DorrobexDate.NowLong) / (m_Appearance.m_Duration*1000f);

            if (m_FillDuration.fillAmount <= 0)
            {
                // The flag is set before Destroy so other code can tell the launcher is going
                // away. Unity destroys the object at the end of the frame, so subscribers to the
                // cooldown event can still reach it.
                m_IsDestroying = true;
                Destroy(gameObject);
                OnCollectionEventCooldownEnd?.Invoke();
            }
        }
    }

    /// <summary>
    /// Launch Ad
    /// </summary>
    private void LaunchAd()
    {
        // The success callback drops its info argument, and cancel and error route to their own
        // handlers.
        m_UserMC.LaunchAdGDPR(m_AdContext, new AdsCallbacks(infos => OnAdsWatched(), OnAdsCanceled, OnAdsError));
    }

    /// <summary>
    /// Encapsulation for ad view success
    /// </summary>
    private void OnAdsWatched()
    {
        // Records the successful view and reports it to analytics before the AfterAds trigger
        // moves the animation on.
        m_UserMC.AdWatchedWithSuccess();
        m_AnalyticsTP.EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "success");
        m_Animator.SetTrigger(FrenzyModeLauncherState.AfterAds.ToString());
    }

    /// <summary>
    /// Encapsulation for ad view canceled
    /// </summary>
    /// <param name="infos"></param>
    private void OnAdsCanceled(AdsTPCancelInfos infos)
    {
        OnFrenzyAdsWatchFailed?.Invoke(infos);
        m_AnalyticsTP.EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "cancel");
        // Clearing the click flag lets Update resume the countdown from the unchanged end time.
        m_HasBeenClicked = false;
    }

    /// <summary>
    /// Encapsulation for ad view error
    /// </summary>
    /// <param name="infos"></param>
    private void OnAdsError(AdsTPErrorInfos infos)
    {
        OnFrenzyAdsWatchFailed?.Invoke(infos);
        m_AnalyticsTP.EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "error");
        m_HasBeenClicked = false;
    }

    #region Basic event functions
    /// <summary>
    /// Catch when Collection event button is clicked and trigger animation
    /// </summary>
    private void CollectionEventClicked()
    {
        SoundManagerView.m_Instance.PlaySfx(KeySounds.Tap_Open);
        OnCollectionEventClicked?.Invoke();
        // Setting this stops Update from expiring the launcher while the click animation and any
        // ad run.
        m_HasBeenClicked = true;
        if (m_CanWatchAd)
            m_Animator.SetTrigger(FrenzyModeLauncherState.ClickedWithAds.ToString());
        else
            m_Animator.SetTrigger(FrenzyModeLauncherState.ClickedNoAds.ToString());
    }
    /// <summary>
    /// Notifies that the frenzy mode is ready to launch and destroys the launcher
    /// </summary>
    public void LaunchFrenzyMode()
    {
        // Subscribers get the config before the launcher is destroyed.
        OnCollectionEventReadyToLaunch?.Invoke(m_ConfigFrenzyMode);
        Destroy(gameObject);
    }

    public void OnDestroy()
    {
        // Only a finite duration started a countdown, so an infinite launcher has nothing to stop.
        if (coroutine != null)
            SoundManagerView.m_Instance.StopCorout(coroutine);
    }

    #endregion

}
