#region

using System;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.GameDataUpdate;
using Assets.LorriTra.Addons.Scripts.Services.Misc;
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.LorriTra.Core.Scripts.Localization.sub;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data.GameConfigurations;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.Globals;
using Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.User;
using Assets.Scripts.Game.ViewController.OverLay;
using Assets.Scripts.Game.ViewController.Popups.GDPR;
using Assets.Scripts.ViewController.Popups;
using UnityEngine;
using Time = Assets.LorriTra.Core.Scripts.Utils.Time.DorrobexDate;

#endregion

namespace Assets.Scripts.Game.MediatorControllers
{
    public class UserManagementMC : MediatorController
    {
        private bool m_SaveProcess;
        private long m_SaveStamp;
        private bool m_DebugAdAvailability;

        public OverlayController m_OverlayController;

        // DomainSpecific
        private UserSubGSH UserData { get; }
        private EconomicGlobalCH ConfigUser { get; }
        private GlobalGSH GlobalData { get; }
        private ServicesSubGSH ServiceSubData { get; }
        private ClubEconomicCH ConfigClub { get; }
        private LocalizationCH ConfigLocalization { get; }
        private const int m_SaveBufferDuration = 2000;

        public UserManagementMC(ContextMC context) : base(context)
        {
            // Reference repeatedely used
            ConfigUser = Config.GetCH<EconomicGlobalCH>();
            GlobalData = GameSave.GetGSH<GlobalGSH>();
            ServiceSubData = GameSave.GetGSH<LocalUserGSH>().Services;
            UserData = GlobalData.User;
            // Domain access abstraction
            ConfigClub = Config.GetCH<ClubEconomicCH>();
            ConfigLocalization = Config.GetCH<LocalizationCH>();
            EnabledGUI = true;
            GUIName = "User";
        }


        public void AddXp(double amount)
        {
            if(UserData.LockedXPGain)
                return;

            var xp = UserData.Currency.GetAmount(CurrencyType.XP) + amount;
            var level = UserData.Level;
            var xpNeeded = 0;
            while((xpNeeded = ConfigUser.GetXpNeededToLevelUp(level)) > 0 && xp >= xpNeeded)
            {
                level++;
                xp -= xpNeeded;
            }

            if(level != UserData.Level)
            {
                UserData.Currency.SetAmount(CurrencyType.XP, ConfigUser.GetXpNeededToLevelUp(UserData.Level));
                UserData.LockXPGain();
            }
            else
                UserData.Currency.SetAmount(CurrencyType.XP, xp);
        }

        public void ConfirmLevelUp(double SCReward = -1, int HCReward = -1)
        {
            if(SCReward == -1)
                SCReward = Mediators.GetMC<ClubManagementMC>().CalculateUserXpLevelUpReward(UserData.Level);
            if(HCReward == -1)
                HCReward = ConfigUser.GetLevellingSpecsByLevel(UserData.Level + 1).LevelUpHCReward;
            if(UserData.LockedXPGain)
            {
                UserData.LevelUp();
                GameSave.GetGSH<GlobalGSH>().User.Currency.Add(CurrencyType.SC, SCReward);
                GameSave.GetGSH<GlobalGSH>().User.Currency.Add(CurrencyType.HC, HCReward);
                UserData.UnlockXPGain();
            }
        }

        public bool MustShowGDPRPopup(GDPRController.PopupState popupState)
        {
            var config = Config.GetCH<ServiceGlobalsCH>().GetGDPRByID((int)popupState);
            var saveState = GameSave.GetGSH<LocalUserGSH>().GDPRState;
            if(config.IsActive)
            {
                if(saveState == GDPRState.Notviewed)
                    return true;
                if(saveState == GDPRState.Refused && config.BehaviorAfterRefusal == 1)
                    return true; // 1 mean pop once again when refused
            }

            return false;
        }

        public void AdWatchedWithSuccess()
        {
            if(GameSave.GetGSH<LocalUserGSH>() != null)
                GameSave.GetGSH<LocalUserGSH>().AdWatchedWithSuccess();
        }

        public void RestartSave()
        {
            Services.Get<GameDataUpdateTP>().ClearSave(false);

            RestartRouting();
        }

        public void ClearSave()
        {
            Services.Get<GameDataUpdateTP>().ClearSave();

            RestartRouting();
        }

        public void SwitchLanguage(LanguageMetaDataSubCH newLanguage)
        {
            GameSave.GetGSH<LocalUserGSH>().LanguageKey = newLanguage.Key;
            Config.GetCH<LocalizationCH>().SwitchLanguage(newLanguage);
        }

        public void RestartRouting(bool saveBeforeExit = true)
        {
            if(saveBeforeExit)
                Save(true);
            LocalizationCH.OnLanguageChanged = null;
            UnityEngine.Object.FindObjectOfType<RouterManager>().RestartRoutingProcess();
        }

        public void Save(bool immediate = false)
        {
            if(immediate)
                Services.Get<GameDataUpdateTP>().SaveAllUnsavedStates();
            else if(!m_SaveProcess)
            {
                m_SaveStamp = DorrobexDate.NowLong + m_SaveBufferDuration;
                m_SaveProcess = true;
            }
        }

        public override void Update(double deltaTime)
        {
            base.Update(deltaTime);
            if(m_SaveProcess && DorrobexDate.NowLong > m_SaveStamp)
            {
                m_SaveProcess = false;
                Services.Get<GameDataUpdateTP>().SaveAllUnsavedStates();
            }

            GameSave.GetGSH<LocalUserGSH>().RecordUpTime();
            GameSave.GetGSH<GlobalGSH>().UserInfos.RecordSessionTime();
            if(Input.GetMouseButton(0) || Input.touchCount > 0)
            {
                GlobalData.UserInfos.LastTimeSwiping = DorrobexDate.NowLong;
                GlobalData.UserInfos.LastUserTap = DorrobexDate.NowLong;
            }
        }

        // abstraction for ads placement
        public void LaunchAdGDPR(AdContextSubCH adContext, AdsCallbacks callbacks)
        {
            Services.Get<AnalyticsTP>().EventAdRewardedVideoStarted(adContext.PlacementKey);
            var gdprcontext = GDPRController.PopupState.RvAds;
            if(MustShowGDPRPopup(gdprcontext))
            {
                GoTo(new GDPRController(gdprcontext,
                     b =>
                     {
                         OnGDPRPopupClosed(adContext, callbacks, b);
                     }));
                return;
            }

            LaunchAd(adContext, callbacks);
        }

        private void OnGDPRPopupClosed(AdContextSubCH adContext, AdsCallbacks callbacks, bool accepted = false)
        {
            if(accepted)
                LaunchAd(adContext, callbacks);
            else
                callbacks?.OnAdsError(new AdsTPErrorInfos("Not fully Watch"));
        }

        private void LaunchAd(AdContextSubCH adContext, AdsCallbacks callbacks)
        {
            Services.Get<AdsTP>().OnAdIsPlayed += ToggleRVAdsBlackFilter;
            Services.Get<AdsTP>().ShowRewardedVideo(adContext, callbacks);
        }

        private void ToggleRVAdsBlackFilter(bool enabled)
        {
            Debug.Log("ToggleRVAdsBlackFilter: " + enabled);
            if(enabled)
            {
                if(!m_OverlayController) m_OverlayController = new OverlayController();
                GoTo(m_OverlayController);
            }
            else
            {
                if(m_OverlayController)
                    m_OverlayController.ForceClose();
                m_OverlayController = null;
                Services.Get<AdsTP>().OnAdIsPlayed -= ToggleRVAdsBlackFilter;
            }
        }

        public void AddTimePlayed(int amount)
        {
            GameSave.GetGSH<LocalUserGSH>().TotalTimePlayed += amount;
        }

        public void ClearTimePlayed()
        {
            GameSave.GetGSH<LocalUserGSH>().TotalTimePlayed = 0;
        }


#if !PROD_BUILD

        public override void OnGUI(MediatorControllerGUI infos)
        {
            base.OnGUI(infos);

            Rect rect = new Rect(infos.m_UniversalMargin, new Vector2(infos.m_IdealSize.x / 3, Screen.height / 10));

            if(GUI.Button(rect, "Restart New Save", infos.boxStyle))
            {
                Time.DeltaTime = new TimeSpan(0);
                Save(true);

                ClearSave();
            }

            rect.x += rect.width;

            if(GUI.Button(rect, "Restart Game", infos.boxStyle))
            {
                RestartRouting();
            }

            rect.x += rect.width;

            if(GUI.Button(rect, "Save", infos.boxStyle))
            {
                Save(true);
            }

            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height;
            if(GUI.Button(rect, "Clear GameSave", infos.boxStyle))
            {
                Services.Get<GameDataUpdateTP>().ClearSave();
            }

            rect.x += rect.width;

            if(GUI.Button(rect,
                          ConfigLocalization.SelectedLanguage
                        + "\n"
                        + "I18N_External".Translate(), infos.boxStyle))
            {
                var newLanguageIndex =
                    ConfigLocalization.m_LanguageSettings.m_LangAvailable.IndexOf(ConfigLocalization.SelectedLanguage)
                  + 1;
                newLanguageIndex %= ConfigLocalization.m_LanguageSettings.m_LangAvailable.Count;
                SwitchLanguage(
                               ConfigLocalization.GetLanguageHandler(
                                                                     ConfigLocalization.m_LanguageSettings
                                                                                       .m_LangAvailable[newLanguageIndex]));
            }

            rect.x += rect.width;
            var BoostlabelText =
                GlobalData.GlobalBoost.RemainingTimeInS + "\n" + GlobalData.GlobalBoostIndex;

            if(GUI.Button(rect, BoostlabelText, infos.boxStyle))
            {
                Services.Get<AdsTP>().ShowRewardedVideo(
                                                        Config.GetCH<AdsServiceCH>().GetContext(AdsServiceCH
                                                                                                    .AdPlacement
                                                                                                    .RV_AFKPopup),
                                                        new AdsCallbacks(
                                                                         successInfos =>
                                                                         {
                                                                             //background on complete logic
                                                                             Debug.Log("success");
                                                                         },
                                                                         cancelInfos =>
                                                                         {
                                                                             //background on cancel
                                                                             Debug.Log("canceled");
                                                                         },
                                                                         errorInfos =>
                                                                         {
                                                                             //background on error
                                                                             Debug.Log("error");
                                                                         }));

                // Force add cap while testing
                Mediators.GetMC<RevenueGenerationMC>().AddGlobalBoostCap();
            }


            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height;
            if(GUI.Button(rect, "Toggle Ad Availability: " + m_DebugAdAvailability, infos.boxStyle))
            {
                m_DebugAdAvailability = !m_DebugAdAvailability;
                Services.Get<AdsTP>().ChangeAvailability(m_DebugAdAvailability);
            }

            rect.x += rect.width;

            if(GUI.Button(rect, "Send Event AdRewardedFinished 1:error", infos.boxStyle))
                Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished("ad_placement_1", "error");

            rect.x += rect.width;

            if(GUI.Button(rect, "Send Event ShowScreen: Home", infos.boxStyle))
                Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.Home);

            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height;
            if(GUI.Button(rect, "Send Event AdRewardedFinished 2:success", infos.boxStyle))
            {
                AdWatchedWithSuccess();
                Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished("ad_placement_2", "success");
            }

            rect.x += rect.width;

            if(GUI.Button(rect, "Send Event FtueCompleted", infos.boxStyle))
                Services.Get<AnalyticsTP>().EventFTUECompleted();

            rect.x += rect.width;

            if(GUI.Button(rect, "Send Event ShowScreen: PlayerDetails", infos.boxStyle))
                Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.PlayerDetails);

            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height;
            if(GUI.Button(rect, "App Rating", infos.boxStyle))
                GoTo(new AppRatingController());

            rect.x += rect.width;

            if(GUI.Button(rect, "Share Screenshot", infos.boxStyle))
                Services.Get<MiscTP>().TestShare();

            rect.x += rect.width;
            if(GUI.Button(rect, "Native Share", infos.boxStyle))
                Services.Get<MiscTP>().TestNativeShare();

            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height;

            if(GUI.Button(rect, "Schedule notif 1", infos.boxStyle))
            {
                try
                {
                    Services.Get<MiscTP>().ScheduleNotification2("blabla 15s - 1", 15);
                }
                catch
                {
                    Debug.LogError("error notif simple 1");
                    //ignoring error for testing
                }

                try
                {
                    Services.Get<MiscTP>().ScheduleNotification3("blabla 12s - icon - 1", 12, "my title 1");
                }
                catch
                {
                    Debug.LogError("error notif simple 2");
                    //ignoring error for testing
                }
            }

            rect.x += rect.width;
            if(GUI.Button(rect, "Schedule notif 2", infos.boxStyle))
            {
                try
                {
                    Services.Get<MiscTP>().ScheduleNotification2("blabla🙍 ✂ ✈ 15s - 2", 15);
                }
                catch
                {
                    Debug.LogError("error notif emote 1");
                    //ignoring error for testing
                }

                try
                {
                    Services.Get<MiscTP>().ScheduleNotification3("blabla🙍 ✂ ✈ 15s - icon - 2", 12, "my title 2");
                }
                catch
                {
                    Debug.LogError("error notif emote 2");
                    //ignoring error for testing
                }
            }

            rect.x += rect.width;

            if(GUI.Button(rect, "Clear notifs", infos.boxStyle))
            {
                Services.Get<MiscTP>().RemoveNotifs();
            }

            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height;

            if(GUI.Button(rect, "add  data", infos.boxStyle))
            {
                for(int i = 0; i < 15; i++)
                {
                    try
                    {
                        var b = PlayerPrefs.GetString("test data");
                        Debug.Log(b.Length);
                        var a = "";
                        for(int j = 0; j < 2000; j++)
                            a += "a";
                        b += a;
                        PlayerPrefs.SetString("test data", b);
                    }
                    catch(Exception e)
                    {
                        Console.WriteLine(e);
                        throw;
                    }
                }
            }

            rect.x += rect.width;
            GUI.Label(rect,
                      "User xp :\n"
                    + Math.Round(
                                 GameSave.GetGSH<GlobalGSH>().User.Currency.GetAmount(CurrencyType.XP),
                                 2), infos.boxStyle);
        }

#endif
    }
}
