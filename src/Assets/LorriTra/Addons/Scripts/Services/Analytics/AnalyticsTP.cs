/*
 * Routes game analytics events and user properties to third-party actor objects, picking the
 * actors for each enum value from Actor attributes that are read once at initialization. Each
 * public Event method builds a parameter dictionary and calls DorrobexEvent. DorrobexEvent merges
 * in the common player and device parameters, logs on test devices and calls SendEvent on every
 * actor mapped to that event. Most methods also send a GA_DesignEvent carrying the event name.
 * Once-only progress and FTUE events are gated by flags kept in LocalUserGSH, keyed by the
 * EventType integer value. Initialize must run first, because the routing dictionaries and static
 * device parameters stay empty until it does.
 */
using System;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Addons.Scripts.Services.Analytics.ActorsTP;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Services.Analytics
{
    /// <summary>
    /// GAME SPECIFIC
    ///
    /// Main class for sending events from game to other analytics actors
    /// Business code of analytics should go there, and actor should remain dummy! It should be the first widely used class when writing any analysis code on the project
    /// WARN : enum values should be written exactly the same as in Firebase
    /// </summary>
    public class AnalyticsTP: ThirdPartyService<AnalyticsThirdPartActor>
    {
        /// <summary>
        /// Marks an enum member with the actor types that should receive it. Enum members are
        /// fields, which is why the usage target is Field. InitializeEnumToActors reads it back
        /// through GetAttributeOfType.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field)]
        private class ActorAttribute : Attribute
        {
            /// <summary>
            /// Holds the actor types in the order given to the constructor. DorrobexEvent and
            /// UpdateUserProperty call the actors in this same order.
            /// </summary>
            public Type[] m_Types;
            public ActorAttribute(params Type[] types)
            {
                m_Types = types;
            }
        }

        /// <summary>
        /// DorrobexEvent invokes this with the same formatted text it logs, and only when
        /// IsTestDevice is true, so subscribers receive nothing on other devices.
        /// </summary>
        public Action<string> OnEventSent;

        /// <summary>
        /// These values are passed as the screenName parameter and as GA_designPart2 of the
        /// showScreen and hideScreen events.
        /// </summary>
        public enum ScreenName
        {
            /// <summary>
            /// None marks "no previous screen". EventShowScreen skips the hideScreen event while
            /// m_PreviousScreen holds it. That is the case before the first screen is shown,
            /// because the field defaults to 0.
            /// </summary>
            None = 0,
            InitialLoadingScreen,
            Home,
            PlayerDetails,
            TransfertMarket,
            AFKPopup,
            ClubColorsPopup,
            ClubDetails,
            Settings,
            GDPRPopup,
            LanguageSelection,
            Share,
            UserLevelUp,
            AdErrorPopup, //ads are not always load properly, so we count the popup display
            AppRating,
            FrenzyRecap
        };

        /// <summary>
        /// Keys of every parameter dictionary sent to the actors. Only calendarTimePlayed,
        /// totalTimePlayed, attributionSource and attributionCampaign carry an Actor attribute, and
        /// all four route to FirebaseTPA. Every other member maps to an empty actor array, so
        /// UpdateUserProperty sends it nowhere, though it can still appear as an event parameter.
        /// </summary>
        public enum ParamName
        {
            [Actor(typeof(FirebaseTPA))] calendarTimePlayed, // In seconds - amount of time the user has as elapsed since first launch of the game
            [Actor(typeof(FirebaseTPA))] totalTimePlayed, // In seconds - amount of time the actual user really played take only screen states into account
            totalTimePlayedHours, // In hours - amount of time the user has as elapsed since first launch of the game (divided by 60x60)
            cumulativeAmountSpent, // In dollars - amount of money spent on in-game items or pack since the first launch of the game
            userXP, // Number - current user XP score
            userXPLevel, // Number - current user XP level
            currencyHC, // Number - Hard currency value
            currencySC, // Number - Soft currency value
            currencySCRaw, // Number - Soft currency value raw (usefull for ftue reward events)
            clubNumberMax, // The total number of user club
            playerCardRankMax, // The rank of the best player card
            playerCardRankMin, // The rank of the worst player card
            playerCardRankAvg, // The average of all player cards
            clubRating, // The overall rating of the club
            clubCountry, // User club country code
            nbClubRestart, // Number of time a club has been restarted
            screenName, // value from ScreenName enum
            timeSpentOnScreen, // The time spent on the screen represented by 'screenName' parameter
            purchaseStatus, // Output status string from StoreTP call. Same as purchase_success event if succeeded.
            ftueStep, // FTUE step reference (see FtueCheckTypes enum)
            ftueStepName, // FTUE step human readable name
            attributionToken, // The attribution token for the user
            [Actor(typeof(FirebaseTPA))] attributionSource, // The user id given by FB for attribution tracking
            [Actor(typeof(FirebaseTPA))] attributionCampaign, // The campaign id given by FB for attribution tracking
            attributionUserId, // The user id given by FB for attribution tracking
            rvAdStatus, // The value of the onRewarded callback for the video ad
            rvAdPlacement, // The Ad placement identifier
            totalAdsWatched, // The total number of ads the user has watched
            initialLoadingTime, // The time taken by the loading process of the game
            initialLoadingError, // The error message added if any during initial loading
            advertisingId, // The advertising ID of the user based on the Google ADS account
            userDeviceId, // The unique device identifier of the user
            userDeviceModel, // The name of the user device model
            userDeviceType, // The user device type: mobile, tablet, console, desktop, unknown...
            userDeviceSystemMemory, // The amount of the user device system memory in MB. System memory is RAM memory available to CPU.
            userDeviceGraphicsMemory, // The amount of the user device video memory in MB. Graphics memory is RAM memory available to GPU.
            gdprStatus, // The status of the GDPR consent the user has made on the current screen displayed
            notificationStatus, // The status of the notification consent the user has made on the current screen displayed
            soundStatus, // the current sound state for the current user
            musicStatus, // the current music state for the current user
            gameLanguage, // the language of the game at the time it is checked
            playerCardRank, // an integer identifying the player card rank
            oldPlayerRank, // an integer identifying the player card rank before lvl up
            newPlayerRank, // an integer identifying the player card rank after lvl up
            playerPosition, // an integer identifying the player position in the club formation
            playerXP, // an integer identifying the player XP value
            playerXPLevel, // an integer identifying the player XP level
            skillId, // a skillId identifier
            skillLevel, // an integer identifying the skill level
            playerRating, // an float identifying the player rating value
            playerCost, // an integer identifying the player cost
            teamFormation, // an integer identifying the team formation
            specialCollectionEventName, // the name of the special/daily event in corresponding enum
            specialCollectionEventReward, // the amount of SC given at the end of the special/daily event
            specialCollectionEventDuration, // the time taken to complete the event
            purchaseCurrency, // only defined for IAP, the purchased currency
            purchaseAmount,  // only defined for IAP, the purchased amount
            purchaseItemType,  // only defined for IAP, the purchased item type, see AndroidPurchases AClass
            purchaseItemId,  // only defined for IAP, the purchased item id, see AndroidPurchases ASku
            purchaseCartType,  // only defined for IAP, the store type, see AndroidPurchases AStore
            purchaseReceipt,  // only defined for IAP, the purchase receipt
            purchaseSignature, // only defined for IAP, the purchase signature
            notifType, // defined only for notdef type app opening event
            GA_flowType, // See https://gameanalytics.com/docs/item/design-events
            GA_currency,
            GA_resourceAmount,
            GA_resourceItemType,
            GA_resourceItemId,
            GA_progressionStatus,
            GA_progression01,
            GA_progression02,
            GA_progression03,
            GA_eventValue,
            GA_designPart1,
            GA_designPart2,
            GA_designPart3,
            GA_designPart4,
            GA_designPart5
        };

        /// <summary>
        /// Besides naming events, each member's integer value is the key LocalUserGSH uses for
        /// once-only progress flags, since ProgressEventHasBeenTriggered and ProgressEventTriggered
        /// take (int)eventType. Inserting or reordering members would therefore shift which saved
        /// flags match which events, while appending keeps existing flags valid. GA_* members route
        /// only to GameAnalyticsTPA and the rest to FirebaseTPA and FacebookTPA. TenjinTPA is added
        /// for the objective, achievement and ten-ads events.
        /// </summary>
        public enum EventType
        {
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] firstOpen,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] appOpened,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] appOpenedFromNotif,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] liveOpsSyncEnd,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] initialLoadingFinished,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] showScreen,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] hideScreen,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] languageChanged,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] settingsMusicSwitched,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] settingsSFXSwitched,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] settingsNotifPermissionSwitched,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] notificationStatusUpdated,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] attributionChanged,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] gdprScreenDisplayed,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] gdprScreenValidated,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] gdprScreenRefused,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] countrySelectionScreenDisplayed,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] countrySelectionScreenValidated,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] clubCreated, // no longer available since all club are created in advance as for now

            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] skillUpgraded, // rank up
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] newPlayerCardRankThresholdReached,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] clubRestarted,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userLevelUp,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] scCollectedBySwiping,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerDetailsScreenDisplayed,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] clubDetailsScreenDisplayed,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] clubDetailsEdited,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] dailyEventAccepted,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] dailyEventCompleted,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] specialCollectionEventProposed,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] specialCollectionEventAccepted,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] specialCollectionEventCompleted,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] formationChanged,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] socialShareCompleted,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] appRatingDisplayed,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] appRatingAccepted,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] appRatingRefused,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] storePurchaseStarted,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] storePurchaseFinished,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] adRewardedVideoStarted,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] adRewardedVideoFinished,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] adRewardedVideoWatchedX10ThisDay,

            // FTUE
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] ftue_objectiveReached1, // all 11 player slots filled, with at least a rank 25 player and a 1 star player
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] ftue_objectiveReached2, // 6 players recruited and at least 1 rank 22 player
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] ftue_objectiveReached3, // 1 player recruited, 1st income collected, 1st club details display and 1st skill update
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] ftue_firstIncomeCollected,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] ftue_playerSkillsUpdatedOnce,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] ftue_frenzyModeSwipedAfterHelper_1stDay, // the frenzy helper in the tuto could have been skipped

            // In-game events
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] ftue_countrySelected_ownLanguage,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] ftue_countrySelected_otherLanguage,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_1,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_2,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_3,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_4,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_5,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_6,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_7,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_8,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_9,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_10,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_11,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_1_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_2_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_3_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_4_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_5_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_6_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_7_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_8_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_9_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_10_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerSlotsFilled_11_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] clubDetailsEdited_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_1_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_5_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_10_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_20_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_30_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_55_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_70_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_80_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_2_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_5_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_10_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_20_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_30_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_40_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_50_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_75_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_90_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_100_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] specialCollectionEventCompleted_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] dailyEventCompleted_1stDay,

            // Achievements
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_1,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_5,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_10,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_20,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_30,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_55,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_70,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_80,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_2,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_5,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_10,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_20,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_30,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_40,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_50,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_75,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_90,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_100,

            // GA Design events
            [Actor(typeof(GameAnalyticsTPA))] GA_DesignEvent,
            [Actor(typeof(GameAnalyticsTPA))] GA_BusinessEvent,
            [Actor(typeof(GameAnalyticsTPA))] GA_ResourceEvent,
            [Actor(typeof(GameAnalyticsTPA))] GA_ErrorEvent,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_2_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_3_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_4_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_6_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_7_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_8_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] playerRecruited_Rank_9_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_3_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_4_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_6_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_7_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_8_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA))] userXPLevelReached_9_1stDay,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_2,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_3,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_4,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_6,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_7,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_8,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] playerRecruited_Rank_9,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_3,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_4,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_6,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_7,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_8,
            [Actor(typeof(FirebaseTPA), typeof(FacebookTPA), typeof(TenjinTPA))] userXPLevelReached_9,
        };

        /// <summary>
        /// InitializeEnumToActors builds this once, with one entry per EventType member. An empty
        /// array means the event is dispatched to no actor.
        /// </summary>
        private Dictionary<EventType, Type[]> m_EventTypeToActor = new Dictionary<EventType, Type[]>();
        /// <summary>
        /// Same mapping for ParamName, looked up by UpdateUserProperty.
        /// </summary>
        private Dictionary<ParamName, Type[]> m_ParamNameToActor = new Dictionary<ParamName, Type[]>();
        /// <summary>
        /// Device values captured once in Initialize and copied into every result of
        /// GetCommonPlayerParams, and therefore into every event sent.
        /// </summary>
        private Dictionary<ParamName, object> m_StaticCommonParams = new Dictionary<ParamName, object>();

        /// <summary>
        /// The screen most recently passed to EventShowScreen. Together with m_PreviousScreenTime,
        /// it lets the next EventShowScreen emit a hideScreen for this screen.
        /// </summary>
        private ScreenName m_PreviousScreen;
        /// <summary>
        /// Time.time, in seconds, when m_PreviousScreen was shown. The next EventShowScreen
        /// measures the elapsed time against the Time.time of that moment.
        /// </summary>
        private float m_PreviousScreenTime;

        public AnalyticsTP(ThirdPartyContext context) : base(context) { }

        /// <summary>
        /// Must run before any event is sent, because it fills the routing dictionaries that
        /// DorrobexEvent and UpdateUserProperty look up. Each actor initializes under its own
        /// sub-process of the given report.
        /// </summary>
        public void Initialize(AsyncProcessReport report)
        {
            // m_Initialized is set only in the onCompleteOK callback below, so this early return
            // applies only after the report has completed successfully.
            if (m_Initialized)
            {
                return;
            }

            // Routing tables are filled first. The SystemInfo values below are then read once here
            // and reused for every event, rather than queried for each send.
            InitializeEnumToActors();

            // Static
            m_StaticCommonParams[ParamName.userDeviceId] = SystemInfo.deviceUniqueIdentifier;
            m_StaticCommonParams[ParamName.userDeviceModel] = SystemInfo.deviceModel;
            m_StaticCommonParams[ParamName.userDeviceType] = SystemInfo.deviceType;
            m_StaticCommonParams[ParamName.userDeviceSystemMemory] = SystemInfo.systemMemorySize;
            m_StaticCommonParams[ParamName.userDeviceGraphicsMemory] = SystemInfo.graphicsMemorySize;

            // Third-part actors initialization and post-initialization
            report.onCompleteOK += delegate (AsyncProcessReport processReport)
            {
                m_Initialized = true;
            };
            // Each actor gets a sub-process named after its type, for example
            // "AnalyticsTPA_FirebaseTPA".
            foreach (AnalyticsThirdPartActor actorTP in m_ActorsTPList)
            {
                actorTP.Initialize(report.AddProcess("AnalyticsTPA_" + actorTP.GetType().Name));
            }
            // Called only after the loop has added every actor sub-process to the report.
            report.SetAsWaitForNeededSubOperationToComplete();
        }

        /// <summary>
        /// Reads the Actor attribute of each enum member once, so dispatch becomes a dictionary
        /// lookup instead of reflection on every event. It expects empty dictionaries, because
        /// Dictionary.Add throws ArgumentException on a key that is already present.
        /// </summary>
        private void InitializeEnumToActors()
        {
            // Fill dic EventType->ActorType[]
            foreach (EventType eventTypeEnumValue in Enum.GetValues(typeof(EventType)))
            {
                ActorAttribute actorAttribute = eventTypeEnumValue.GetAttributeOfType<ActorAttribute>();
                // When no attribute is found (null), an empty array is stored, so later lookups
                // never return a null array.
                m_EventTypeToActor.Add(eventTypeEnumValue, actorAttribute?.m_Types ?? new Type[]{});
            }

            // Fill dic PropertyType->ActorType[]
            foreach (ParamName paramNameEnumValue in Enum.GetValues(typeof(ParamName)))
            {
                ActorAttribute actorAttribute = paramNameEnumValue.GetAttributeOfType<ActorAttribute>();
                // Same fallback as for events; most ParamName members end up here with an empty
                // array.
                m_ParamNameToActor.Add(paramNameEnumValue, actorAttribute?.m_Types ?? new Type[]{});
            }
        }

        /// <summary>
        /// Central send path for every Event method. It completes the parameter dictionary, logs on
        /// test devices and hands that same dictionary to each actor mapped to eventType. The
        /// caller's dictionary is modified in place. For example, EventLanguageChanged("fr")
        /// arrives with one gameLanguage entry and leaves with that entry plus all common player
        /// and device parameters.
        /// </summary>
        private void DorrobexEvent(EventType eventType, Dictionary<ParamName, object> eventParams = null)
        {
            // Null means the event has no event-specific parameters. A new dictionary is still
            // needed because common parameters are added below.
            if (eventParams == null)
            {
                eventParams = new Dictionary<ParamName, object>();
            }

            // Common player params
            foreach (KeyValuePair<ParamName, object> playerParam in GetCommonPlayerParams())
            {
                // Common values are written after the caller's and overwrite any key both contain.
                // For example, EventFTUECompleted passes totalTimePlayed, and that entry is
                // replaced here by the value from GetCommonPlayerParams.
                eventParams[playerParam.Key] = playerParam.Value;
            }

            // Debug
            if (IsTestDevice)
            {
                // The message is built only on test devices, with each parameter on its own line.
                // The same text goes to the Unity console and to OnEventSent.
                string debugMsg = "<color=green>Analytics: </color> event <b>"+eventType+"</b>\n";
                foreach (KeyValuePair<ParamName, object> pair in eventParams)
                {
                    debugMsg += ".... <b>" + pair.Key + "</b> : " + pair.Value + "\n";
                }
                Debug.Log(debugMsg);
                OnEventSent?.Invoke(debugMsg);
            }

            // Send event to relevant actors
            if (!m_EventTypeToActor.ContainsKey(eventType))
            {
                // Reached only when the event has no dictionary entry, which happens before
                // InitializeEnumToActors has run. An empty actor array passes this check and
                // simply sends nothing.
                Debug.Log("no actor for this event : " + eventType);
                return;
            }
            // Each actor receives the same dictionary instance, in the order its Actor attribute
            // lists the types.
            foreach (Type actorType in m_EventTypeToActor[eventType])
            {
                Get(actorType).SendEvent(eventType, eventParams);
            }
        }

        // Warning : actors are not all the same type!
        public void UpdateUserProperty(ParamName property, object value)
        {
            // Pushes one user property to the actors mapped to the parameter. With the current
            // attributes, only four ParamName members have any actor; for every other member the
            // array is empty and nothing is sent.
            if (!m_ParamNameToActor.ContainsKey(property))
            {
                Debug.Log("no actor for this param name : " + property);
                return;
            }
            foreach (Type actorType in m_ParamNameToActor[property])
            {
                Get(actorType).UpdateUserProperty(property, value);
            }
        }

        /// <summary>
        /// Builds a new dictionary on each call, so callers can add to it without touching shared
        /// state. Values from the save are added only when GlobalGSH exists. Without it, the result
        /// holds just the static device parameters, and readers such as GetTotalTimePlayed then
        /// find the key missing and return 0.
        /// </summary>
        public Dictionary<ParamName, object> GetCommonPlayerParams()
        {
            Dictionary<ParamName, object> commonUserParams = new Dictionary<ParamName, object>();

            GlobalGSH globalGSH = GameSave.GetGSH<GlobalGSH>();
            if (globalGSH != null)
            {
                commonUserParams[ParamName.calendarTimePlayed] = GameSave.GetGSH<LocalUserGSH>().CalendarTimePlayed;
                commonUserParams[ParamName.totalTimePlayed] = GameSave.GetGSH<LocalUserGSH>().TotalTimePlayed;
                commonUserParams[ParamName.totalAdsWatched] = GameSave.GetGSH<LocalUserGSH>().TotalAdsWatched;
                commonUserParams[ParamName.cumulativeAmountSpent] = 0;
                // clubNumberMax holds a nullable Count: it is null when m_ActiveClubsHandlers is
                // null, which GetCommonPlayerParamNumeric converts to 0.
                commonUserParams[ParamName.clubNumberMax] = globalGSH.m_ActiveClubsHandlers?.Count;
                // Currency entries are skipped entirely when User or Currency is missing.
                // Consumers must therefore handle absent currencySC and currencySCRaw keys, as
                // GetPlayerSC does by returning "0".
                if (globalGSH.User != null && globalGSH.User.Currency != null)
                {
                    // HC and raw SC go through ?.Amount, so a currency type that Get does not
                    // return yields a null value under the key rather than no key.
                    commonUserParams[ParamName.currencyHC] = globalGSH.User.Currency.Get(CurrencyType.HC)?.Amount;
                    commonUserParams[ParamName.currencySC] = globalGSH.User.Currency.GetFormatted(CurrencyType.SC);
                    commonUserParams[ParamName.currencySCRaw] =  globalGSH.User.Currency.Get(CurrencyType.SC)?.Amount;
                }
            }

            // Static params
            foreach (KeyValuePair<ParamName, object> paramsBloc in m_StaticCommonParams)
            {
                // Static device values are copied last, so they replace any same-named key set
                // above.
                commonUserParams[paramsBloc.Key] = paramsBloc.Value;
            }

            return commonUserParams;
        }

        /// <summary>
        /// Produces one "key: value" line per common parameter. Three keys are dropped, six are
        /// shortened, and the rest keep their enum name. For example, calendarTimePlayed with value
        /// 3600 becomes the line "CTP: 3600", while userDeviceModel keeps its full name.
        /// </summary>
        public string CommonPlayerParamsRecap()
        {
            Dictionary<ParamName, object> dic = GetCommonPlayerParams();
            string recap = "";
            foreach (KeyValuePair<ParamName, object> pair in dic)
            {
                string key = pair.Key.ToString();
                // Inside this switch, continue moves to the next pair without appending a line,
                // while break keeps the shortened key for the line below.
                switch (pair.Key)
                {
                    case ParamName.totalTimePlayedHours : continue;
                    case ParamName.initialLoadingTime : continue;
                    case ParamName.initialLoadingError : continue;
                    case ParamName.calendarTimePlayed : key = "CTP"; break;
                    case ParamName.totalTimePlayed : key = "TTP"; break;
                    case ParamName.cumulativeAmountSpent : key = "CAS"; break;
                    case ParamName.totalAdsWatched : key = "TAW"; break;
                    case ParamName.userDeviceId : key = "UDID"; break;
                    case ParamName.advertisingId : key = "AID"; break;
                }
                recap += key + ": " + pair.Value + "\n";
            }
            return recap;
        }

        /// <summary>
        /// Returns the player's soft currency as text: the formatted currencySC by default, or the
        /// raw currencySCRaw amount when converted is false. Either way, "0" is returned when the
        /// key is absent, which happens without GlobalGSH or without currency data.
        /// </summary>
        private string GetPlayerSC(bool converted = true)
        {
            Dictionary<ParamName, object> commonUserParams = GetCommonPlayerParams();
            if (commonUserParams == null)
            {
                return "0";
            }

            if (!converted)
            {
                if (!commonUserParams.ContainsKey(ParamName.currencySCRaw))
                {
                    return "0";
                }
                return commonUserParams[ParamName.currencySCRaw].ToString();
            }

            if (!commonUserParams.ContainsKey(ParamName.currencySC))
            {
                return "0";
            }
            return commonUserParams[ParamName.currencySC].ToString();
        }

        /// <summary>
        /// Reads totalTimePlayed from a fresh GetCommonPlayerParams call and returns it as a long,
        /// or 0 when the key is absent. SimpleEventWithTimePlayed and several Event methods use it
        /// as GA_eventValue, and EventShowScreen uses it as a user property.
        /// </summary>
        private long GetTotalTimePlayed()
        {
            Dictionary<ParamName, object> commonUserParams = GetCommonPlayerParams();
            if (commonUserParams == null)
            {
                return 0;
            }
            if (!commonUserParams.ContainsKey(ParamName.totalTimePlayed))
            {
                return 0;
            }
            // Convert.ToInt64 accepts any boxed numeric type stored in the dictionary, and it
            // turns a null value into 0.
            return Convert.ToInt64(commonUserParams[ParamName.totalTimePlayed]);
        }

        /// <summary>
        /// Returns calendarTimePlayed as an int. A result of 0 is what
        /// CheckAndSendSimpleProgressEvent, FrenzyModeCompleted and EventClubDetailsEdited test
        /// before sending their first-day variants.
        /// </summary>
        private int GetCalendarTimePlayed()
        {
            Dictionary<ParamName, object> commonUserParams = GetCommonPlayerParams();
            if (commonUserParams == null)
            {
                return 0;
            }
            if (!commonUserParams.ContainsKey(ParamName.totalTimePlayed))
            {
                return 0;
            }
            return Convert.ToInt32(commonUserParams[ParamName.calendarTimePlayed]);
        }

        /// <summary>
        /// General numeric reader for any common parameter: the value converted to long, or 0 when
        /// the parameter is absent or null. For example, with 12 ads watched, passing
        /// totalAdsWatched returns 12.
        /// </summary>
        private long GetCommonPlayerParamNumeric(ParamName paramName)
        {
            Dictionary<ParamName, object> commonUserParams = GetCommonPlayerParams();
            if (commonUserParams == null)
            {
                return 0;
            }
            if (!commonUserParams.ContainsKey(paramName))
            {
                return 0;
            }
            return Convert.ToInt64(commonUserParams[paramName]);
        }

        /// <summary>
        /// Simple event with event_name and event_design parameters
        /// </summary>
        /// <param name="eventType"></param>
        public void SimpleEvent(EventType eventType)
        {
            // Each call makes two sends: the event itself to its mapped actors, then a
            // GA_DesignEvent, routed to GameAnalyticsTPA, whose designPart1 is the enum member
            // name, for example "appOpened". Both carry the common parameters added by
            // DorrobexEvent.
            DorrobexEvent(eventType);
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>{{ParamName.GA_designPart1, eventType.ToString()}});
        }

        /// <summary>
        /// Simple event with event_name and event_design parameters
        /// Adding the totalTimePlayed as GA_eventValue to the GameAnalytics event. May be useful for events sent without eventparam (GA requires event value on some events)
        /// </summary>
        /// <param name="eventType"></param>
        public void SimpleEventWithTimePlayed(EventType eventType)
        {
            // Same pair of sends as SimpleEvent. Only the GA_DesignEvent gains a GA_eventValue,
            // which is the total time played from GetTotalTimePlayed.
            DorrobexEvent(eventType);
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>{{ParamName.GA_designPart1, eventType.ToString()}, {ParamName.GA_eventValue, GetTotalTimePlayed()}});
        }

        /// <summary>
        /// appOpened is sent on every call. firstOpen follows only when LocalUserGSH exists and its
        /// firstOpen flag is unset; the flag is then set, so later launches skip it. Without
        /// LocalUserGSH, firstOpen is neither sent nor recorded.
        /// </summary>
        public void EventAppOpened()
        {
            SimpleEvent(EventType.appOpened);

            if (GameSave.GetGSH<LocalUserGSH>() != null &&
                !GameSave.GetGSH<LocalUserGSH>().ProgressEventHasBeenTriggered((int) EventType.firstOpen))
            {
                SimpleEvent(EventType.firstOpen);
                GameSave.GetGSH<LocalUserGSH>().ProgressEventTriggered((int) EventType.firstOpen);
            }
        }

        /// <summary>
        /// notifType goes into the event parameters and also becomes GA_designPart2, so
        /// GameAnalyticsTPA sees the notification type as the second design part.
        /// </summary>
        public void EventAppOpenedFromNotif(string notifType)
        {
            DorrobexEvent(EventType.appOpenedFromNotif, new Dictionary<ParamName, object> { { ParamName.notifType, notifType } });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.appOpenedFromNotif.ToString()},
                {ParamName.GA_designPart2, notifType}
            });
        }

        /// <summary>
        /// loadingTime is sent both as initialLoadingTime and as GA_eventValue. The GA design part
        /// only distinguishes success from failure. errorMsg must equal "SUCCESS" exactly,
        /// case-sensitive, to yield "success"; any other value, including null, yields "error".
        /// </summary>
        public void EventInitialLoadingFinished(int loadingTime, string errorMsg)
        {
            DorrobexEvent(EventType.initialLoadingFinished, new Dictionary<ParamName, object>
            {
                { ParamName.initialLoadingTime, loadingTime },
                { ParamName.initialLoadingError, errorMsg },
            });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>()
            {
                { ParamName.GA_designPart1, EventType.initialLoadingFinished.ToString() },
                { ParamName.GA_designPart2, (errorMsg == "SUCCESS" ? "success" : "error") },
                { ParamName.GA_eventValue, loadingTime }
            });
        }

        /// <summary>
        /// The language, music, SFX and two notification methods below share one pattern. The raw
        /// value is sent under its own parameter and repeated as GA_designPart2 after the event
        /// name.
        /// </summary>
        public void EventLanguageChanged(string gameLanguage)
        {
            DorrobexEvent(EventType.languageChanged, new Dictionary<ParamName, object> { { ParamName.gameLanguage, gameLanguage } });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.languageChanged.ToString()},
                {ParamName.GA_designPart2, gameLanguage}
            });
        }

        /// <summary>
        /// The status is placed in GA_designPart2 as a boxed bool, not as a string.
        /// </summary>
        public void EventMusicSwitched(bool status)
        {
            DorrobexEvent(EventType.settingsMusicSwitched, new Dictionary<ParamName, object> { { ParamName.musicStatus, status } });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.settingsMusicSwitched.ToString()},
                {ParamName.GA_designPart2, status}
            });
        }

        public void EventSFXSwitched(bool status)
        {
            DorrobexEvent(EventType.settingsSFXSwitched, new Dictionary<ParamName, object> { { ParamName.soundStatus, status } });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.settingsSFXSwitched.ToString()},
                {ParamName.GA_designPart2, status}
            });
        }

        /// <summary>
        /// Same payload as EventSettingsNotificationStatusUpdated below, but sent under
        /// notificationStatusUpdated, so the two events can be told apart by name.
        /// </summary>
        public void EventNotificationStatusUpdated(bool notifStatus)
        {
            DorrobexEvent(EventType.notificationStatusUpdated, new Dictionary<ParamName, object> { { ParamName.notificationStatus, notifStatus } });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.notificationStatusUpdated.ToString()},
                {ParamName.GA_designPart2, notifStatus}
            });
        }

        public void EventSettingsNotificationStatusUpdated(bool notifStatus)
        {
            DorrobexEvent(EventType.settingsNotifPermissionSwitched, new Dictionary<ParamName, object> { { ParamName.notificationStatus, notifStatus } });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.settingsNotifPermissionSwitched.ToString()},
                {ParamName.GA_designPart2, notifStatus}
            });
        }

        /// <summary>
        /// Reads the attribution data saved in LocalUserGSH and does nothing when it is absent. It
        /// sends attributionChanged with three fields, then pushes source and campaign as user
        /// properties, which reach FirebaseTPA through their Actor attributes. Last, it sends a GA
        /// design event carrying only the ad network.
        /// </summary>
        public void EventAttributionChanged()
        {
            LocalUserGSH localUserGSH = GameSave.GetGSH<LocalUserGSH>();
            if (localUserGSH)
            {
                DorrobexEvent(EventType.attributionChanged, new Dictionary<ParamName, object>()
                {
                    {ParamName.attributionSource, localUserGSH.AttrAdNetwork},
                    {ParamName.attributionCampaign, localUserGSH.AttrCampaignId},
                    {ParamName.attributionUserId, localUserGSH.AttrAdvertisingId},
                });
                UpdateUserProperty(ParamName.attributionSource, localUserGSH.AttrAdNetwork);
                UpdateUserProperty(ParamName.attributionCampaign, localUserGSH.AttrCampaignId);
                DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
                {
                    {ParamName.GA_designPart1, EventType.attributionChanged.ToString()},
                    {ParamName.GA_designPart2, localUserGSH.AttrAdNetwork}
                });
            }
        }

        /// <summary>
        /// Order matters: showScreen for the new screen is sent first, then hideScreen for the
        /// previous one, and only then is the new screen recorded. Example: Home is shown at
        /// Time.time 10.0 and Settings at 25.5, so the calls send showScreen(Settings) followed by
        /// hideScreen(Home, 15.5).
        /// </summary>
        public void EventShowScreen(ScreenName screenName)
        {
            DorrobexEvent(EventType.showScreen, new Dictionary<ParamName, object> { { ParamName.screenName, screenName } });

            // Compare time spent on previous screen
            if (m_PreviousScreen != ScreenName.None &&  m_PreviousScreenTime > 0)
            {
                // Skipped for None and for a screen recorded at Time.time 0, so such a screen
                // never gets a hideScreen.
                EventHideScreen(m_PreviousScreen, Time.time - m_PreviousScreenTime);
            }
            m_PreviousScreen = screenName;
            m_PreviousScreenTime = Time.time;

            // Each screen change also refreshes three counters as user properties: time played,
            // calendar time and ads watched, all read from the save through GetCommonPlayerParams.
            UpdateUserProperty(ParamName.totalTimePlayed, GetTotalTimePlayed());
            UpdateUserProperty(ParamName.calendarTimePlayed, GetCommonPlayerParamNumeric(ParamName.calendarTimePlayed));
            UpdateUserProperty(ParamName.totalAdsWatched, GetCommonPlayerParamNumeric(ParamName.totalAdsWatched));

            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.showScreen.ToString()},
                {ParamName.GA_designPart2, screenName}
            });
        }

        /// <summary>
        /// Public, but EventShowScreen also calls it with the elapsed seconds. time is sent as
        /// timeSpentOnScreen and as GA_eventValue.
        /// </summary>
        public void EventHideScreen(ScreenName screenName, float time)
        {
            DorrobexEvent(EventType.hideScreen, new Dictionary<ParamName, object>
            {
                { ParamName.screenName, screenName },
                { ParamName.timeSpentOnScreen, time }
            });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.hideScreen.ToString()},
                {ParamName.GA_designPart2, screenName},
                {ParamName.GA_eventValue, time}
            });
        }

        /// <summary>
        /// The country code travels both as clubCountry and as GA_designPart2.
        /// </summary>
        public void EventCountrySelectionValidated(string clubCountry)
        {
            DorrobexEvent(EventType.countrySelectionScreenValidated, new Dictionary<ParamName, object>
            {
                { ParamName.clubCountry, clubCountry }
            });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.countrySelectionScreenValidated.ToString()},
                {ParamName.GA_designPart2, clubCountry}
            });
        }

        /// <summary>
        /// Sends the two recruitment events, then runs three progress checks. CheckFTUEObjectives
        /// and CheckPlayerSlotsFilled read the first club from the save, while
        /// CheckPlayerRankRecruited uses newPlayerCardRank directly.
        /// </summary>
        public void EventPlayerRecruited(int playerPosition, int newPlayerCardRank, int oldPlayerCardRank)
        {
            DorrobexEvent(EventType.playerRecruited, new Dictionary<ParamName, object> {
                { ParamName.playerPosition, playerPosition} ,
                { ParamName.newPlayerRank, newPlayerCardRank },
                { ParamName.oldPlayerRank, oldPlayerCardRank }
            });
            // The GA event records the new card rank as designPart2 and total time played as its
            // value. oldPlayerCardRank and playerPosition appear only in the first event.
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.playerRecruited.ToString()},
                {ParamName.GA_designPart2, newPlayerCardRank},
                {ParamName.GA_eventValue, GetTotalTimePlayed()}
            });

            CheckFTUEObjectives();
            CheckPlayerSlotsFilled();
            CheckPlayerRankRecruited(newPlayerCardRank);
        }

        /// <summary>
        /// Evaluates three once-only FTUE objectives against the first active club and the
        /// LocalUserGSH statistics. Each objective is sent through SimpleEvent and its flag set in
        /// the same branch, so it fires at most once per save. All three are tested on every call,
        /// so one call can send several of them.
        /// </summary>
        private void CheckFTUEObjectives()
        {
            if (GameSave.GetGSH<LocalUserGSH>() != null && GameSave.GetGSH<GlobalGSH>() != null )
            {
                // Only index 0 of m_ActiveClubsHandlers is examined. A null entry there logs an
                // error and stops all three checks.
                ClubSubGSH clubOne = GameSave.GetGSH<GlobalGSH>().m_ActiveClubsHandlers[0];
                if (clubOne == null)
                {
                    Debug.LogError("Analytics CheckFTUEObjectives: invalid club");
                    return;
                }

                if (!GameSave.GetGSH<LocalUserGSH>().ProgressEventHasBeenTriggered((int)EventType.ftue_objectiveReached1))
                {
                    // Objective 1 example: 11 filled slots, highest rank 25 and highest star 1
                    // qualify, while 11 slots with highest rank 24 do not.
                    if (clubOne.FilledSlots == 11 && clubOne.HighestRank >= 25 && clubOne.HighestPlayerStar >= 1)
                    {
                        SimpleEvent(EventType.ftue_objectiveReached1);
                        GameSave.GetGSH<LocalUserGSH>().ProgressEventTriggered((int)EventType.ftue_objectiveReached1);
                    }
                }
                if (!GameSave.GetGSH<LocalUserGSH>().ProgressEventHasBeenTriggered((int)EventType.ftue_objectiveReached2))
                {
                    // Objective 2 needs at least 6 slots and rank 22. Any club meeting objective 1
                    // also meets this one, so both can fire in the same call.
                    if (clubOne.FilledSlots >= 6 && clubOne.HighestRank >= 22)
                    {
                        SimpleEvent(EventType.ftue_objectiveReached2);
                        GameSave.GetGSH<LocalUserGSH>().ProgressEventTriggered((int)EventType.ftue_objectiveReached2);
                    }
                }
                if (!GameSave.GetGSH<LocalUserGSH>().ProgressEventHasBeenTriggered((int)EventType.ftue_objectiveReached3))
                {
                    // Objective 3 combines club state with three counters, incremented by
                    // SCCollected, EventClubDetailsScreenDisplayed and EventSkillUpgraded. Each of
                    // those methods increments its counter before calling this method, so the new
                    // count is seen.
                    if (clubOne.FilledSlots >= 1 && GameSave.GetGSH<LocalUserGSH>().Stats_NbIncomeCollections >= 1 && GameSave.GetGSH<LocalUserGSH>().Stats_NbClubDetailsScreenDisplayed >= 1 && GameSave.GetGSH<LocalUserGSH>().Stats_NbSkillsUpgradesDone >= 1)
                    {
                        SimpleEvent(EventType.ftue_objectiveReached3);
                        GameSave.GetGSH<LocalUserGSH>().ProgressEventTriggered((int)EventType.ftue_objectiveReached3);
                    }
                }
            }
        }

        /// <summary>
        /// Sends playerSlotsFilled_N for every N from 1 up to the first club's filled slot count,
        /// each through CheckAndSendSimpleProgressEvent so it goes out once per save. The
        /// thresholds are cumulative, so a jump from 2 to 5 filled slots sends _3, _4 and _5 in one
        /// call, and counts above 11 behave like 11.
        /// </summary>
        private void CheckPlayerSlotsFilled()
        {
            if (GameSave.GetGSH<LocalUserGSH>() != null && GameSave.GetGSH<GlobalGSH>() != null )
            {
                ClubSubGSH clubOne = GameSave.GetGSH<GlobalGSH>().m_ActiveClubsHandlers[0];
                if (clubOne == null)
                {
                    Debug.LogError("Analytics CheckFTUEObjectives: invalid club");
                    return;
                }

                int filledSlots = clubOne.FilledSlots;
                if (filledSlots >= 1)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_1, EventType.playerSlotsFilled_1_1stDay);
                }
                if (filledSlots >= 2)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_2, EventType.playerSlotsFilled_2_1stDay);
                }
                if (filledSlots >= 3)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_3, EventType.playerSlotsFilled_3_1stDay);
                }
                if (filledSlots >= 4)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_4, EventType.playerSlotsFilled_4_1stDay);
                }
                if (filledSlots >= 5)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_5, EventType.playerSlotsFilled_5_1stDay);
                }
                if (filledSlots >= 6)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_6, EventType.playerSlotsFilled_6_1stDay);
                }
                if (filledSlots >= 7)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_7, EventType.playerSlotsFilled_7_1stDay);
                }
                if (filledSlots >= 8)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_8, EventType.playerSlotsFilled_8_1stDay);
                }
                if (filledSlots >= 9)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_9, EventType.playerSlotsFilled_9_1stDay);
                }
                if (filledSlots >= 10)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_10, EventType.playerSlotsFilled_10_1stDay);
                }
                if (filledSlots >= 11)
                {
                    CheckAndSendSimpleProgressEvent(EventType.playerSlotsFilled_11, EventType.playerSlotsFilled_11_1stDay);
                }
            }
        }

        /// <summary>
        /// Maps the recruited card rank to playerRecruited_Rank_N events, where N is the card rank
        /// minus 20. Rank 21 unlocks Rank_1, 30 unlocks Rank_10, 40 Rank_20, 50 Rank_30, 75
        /// Rank_55, 90 Rank_70 and 100 Rank_80. Thresholds are cumulative and each event is sent
        /// once. A first recruit at rank 27 therefore sends Rank_1 through Rank_7 together, and
        /// ranks of 20 or less send nothing.
        /// </summary>
        private void CheckPlayerRankRecruited(int playerCardRank)
        {
            if (playerCardRank >= 21)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_1, EventType.playerRecruited_Rank_1_1stDay);
            }
            if (playerCardRank >= 22)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_2, EventType.playerRecruited_Rank_2_1stDay);
            }
            if (playerCardRank >= 23)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_3, EventType.playerRecruited_Rank_3_1stDay);
            }
            if (playerCardRank >= 24)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_4, EventType.playerRecruited_Rank_4_1stDay);
            }
            if (playerCardRank >= 25)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_5, EventType.playerRecruited_Rank_5_1stDay);
            }
            if (playerCardRank >= 26)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_6, EventType.playerRecruited_Rank_6_1stDay);
            }
            if (playerCardRank >= 27)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_7, EventType.playerRecruited_Rank_7_1stDay);
            }
            if (playerCardRank >= 28)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_8, EventType.playerRecruited_Rank_8_1stDay);
            }
            if (playerCardRank >= 29)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_9, EventType.playerRecruited_Rank_9_1stDay);
            }
            if (playerCardRank >= 30)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_10, EventType.playerRecruited_Rank_10_1stDay);
            }
            if (playerCardRank >= 40)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_20, EventType.playerRecruited_Rank_20_1stDay);
            }
            if (playerCardRank >= 50)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_30, EventType.playerRecruited_Rank_30_1stDay);
            }
            if (playerCardRank >= 75)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_55, EventType.playerRecruited_Rank_55_1stDay);
            }
            if (playerCardRank >= 90)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_70, EventType.playerRecruited_Rank_70_1stDay);
            }
            if (playerCardRank >= 100)
            {
                CheckAndSendSimpleProgressEvent(EventType.playerRecruited_Rank_80, EventType.playerRecruited_Rank_80_1stDay);
            }
        }

        /// <summary>
        /// Sends userXPLevelReached_N for each threshold at or below the reached level: every level
        /// from 2 to 10, then 20, 30, 40, 50, 75, 90 and 100. For example, EventUserLevelUp(12)
        /// sends any of _2 through _10 not yet sent, and nothing for 20 or above; level 1 sends
        /// nothing.
        /// </summary>
        private void CheckUserXPLevelReached(int xpLevel)
        {
            if (xpLevel >= 2)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_2, EventType.userXPLevelReached_2_1stDay);
            }
            if (xpLevel >= 3)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_3, EventType.userXPLevelReached_3_1stDay);
            }
            if (xpLevel >= 4)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_4, EventType.userXPLevelReached_4_1stDay);
            }
            if (xpLevel >= 5)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_5, EventType.userXPLevelReached_5_1stDay);
            }
            if (xpLevel >= 6)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_6, EventType.userXPLevelReached_6_1stDay);
            }
            if (xpLevel >= 7)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_7, EventType.userXPLevelReached_7_1stDay);
            }
            if (xpLevel >= 8)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_8, EventType.userXPLevelReached_8_1stDay);
            }
            if (xpLevel >= 9)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_9, EventType.userXPLevelReached_9_1stDay);
            }
            if (xpLevel >= 10)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_10, EventType.userXPLevelReached_10_1stDay);
            }
            if (xpLevel >= 20)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_20, EventType.userXPLevelReached_20_1stDay);
            }
            if (xpLevel >= 30)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_30, EventType.userXPLevelReached_30_1stDay);
            }
            if (xpLevel >= 40)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_40, EventType.userXPLevelReached_40_1stDay);
            }
            if (xpLevel >= 50)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_50, EventType.userXPLevelReached_50_1stDay);
            }
            if (xpLevel >= 75)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_75, EventType.userXPLevelReached_75_1stDay);
            }
            if (xpLevel >= 90)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_90, EventType.userXPLevelReached_90_1stDay);
            }
            if (xpLevel >= 100)
            {
                CheckAndSendSimpleProgressEvent(EventType.userXPLevelReached_100, EventType.userXPLevelReached_100_1stDay);
            }
        }

        /// <summary>
        /// Test the eventType progress with the LocalUserGSH. Will send only one time the event
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="eventType1stDay"></param>
        private void CheckAndSendSimpleProgressEvent(EventType eventType, EventType eventType1stDay)
        {
            // The send requires both a LocalUserGSH and an unset flag for eventType. Without
            // LocalUserGSH, nothing is sent or recorded.
            if (GameSave.GetGSH<LocalUserGSH>() != null && !GameSave.GetGSH<LocalUserGSH>().ProgressEventHasBeenTriggered((int)eventType))
            {
                SimpleEventWithTimePlayed(eventType);
                // The flag is set right after the main event and before the first-day check, so a
                // later call cannot resend either event.
                GameSave.GetGSH<LocalUserGSH>().ProgressEventTriggered((int)eventType);
                // The first-day variant has no flag of its own. It is sent only inside this
                // once-only branch, and only when calendar time played is 0 at that moment.
                if (GetCalendarTimePlayed() == 0)
                {
                    SimpleEventWithTimePlayed(eventType1stDay);
                }
            }
        }

        /// <summary>
        /// Sends the highest card rank both as playerCardRankMax and as GA_designPart2, with total
        /// time played as the GA value. No progress checks run here.
        /// </summary>
        public void EventNewPlayerCardRankThresholdReached(int playerCardRankMax)
        {
            DorrobexEvent(EventType.newPlayerCardRankThresholdReached, new Dictionary<ParamName, object> {{ParamName.playerCardRankMax, playerCardRankMax}});
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.newPlayerCardRankThresholdReached.ToString()},
                {ParamName.GA_designPart2, playerCardRankMax},
                {ParamName.GA_eventValue, GetTotalTimePlayed()}
            });
        }

        /// <summary>
        /// After the two level-up sends, CheckUserXPLevelReached fires any level thresholds not yet
        /// recorded, using the same level value.
        /// </summary>
        public void EventUserLevelUp(int level)
        {
            DorrobexEvent(EventType.userLevelUp, new Dictionary<ParamName, object> { { ParamName.userXPLevel, level } });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.userLevelUp.ToString()},
                {ParamName.GA_designPart2, level},
                {ParamName.GA_eventValue, GetTotalTimePlayed()}
            });
            CheckUserXPLevelReached(level);
        }

        // WARN ! collectionEventType is external theme data!
        public void FrenzyModeStarted(int collectionEventType)
        {
            // Only 0 selects dailyEventAccepted. 1, 2, 3 and every other value, negatives
            // included, select specialCollectionEventAccepted, and the switch always overwrites
            // the initial assignment.
            EventType eventType = EventType.dailyEventAccepted;
            switch (collectionEventType)
            {
                case 0: eventType = EventType.dailyEventAccepted; break;
                case 1: eventType = EventType.specialCollectionEventAccepted; break;
                case 2: eventType = EventType.specialCollectionEventAccepted; break;
                case 3: eventType = EventType.specialCollectionEventAccepted; break;
                default: eventType = EventType.specialCollectionEventAccepted; break;
            }
            // The raw integer, not a name, is sent as specialCollectionEventName and as
            // GA_designPart2.
            DorrobexEvent(eventType, new Dictionary<ParamName, object>
            {
                { ParamName.specialCollectionEventName, collectionEventType }
            });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, eventType.ToString()},
                {ParamName.GA_designPart2, collectionEventType}
            });
        }

        // WARN ! collectionEventType is external theme data!
        public void FrenzyModeCompleted(int collectionEventType)
        {
            EventType eventType = EventType.dailyEventAccepted;
            // Mapping per value: 0 sends dailyEventCompleted, 1 and 2 send
            // specialCollectionEventCompleted, and any other value sends
            // specialCollectionEventCompleted with no first-day variant. The 0, 1 and 2 branches
            // first send a first-day variant when calendar time played is 0. That variant carries
            // no flag, so it is sent on each such completion while calendar time played stays 0.
            switch (collectionEventType)
            {
                case 0:
                    eventType = EventType.dailyEventCompleted;
                    if (GetCalendarTimePlayed() == 0)
                    {
                        SimpleEventWithTimePlayed(EventType.dailyEventCompleted_1stDay);
                    }
                    break;
                case 1:
                case 2:
                    eventType = EventType.specialCollectionEventCompleted;
                    if (GetCalendarTimePlayed() == 0)
                    {
                        SimpleEventWithTimePlayed(EventType.specialCollectionEventCompleted_1stDay);
                    }
                    break;
                default:
                    eventType = EventType.specialCollectionEventCompleted; break;
            }
            // The completion event and its GA design event follow any first-day variant already
            // sent by the switch.
            DorrobexEvent(eventType, new Dictionary<ParamName, object>
            {
                { ParamName.specialCollectionEventName, collectionEventType }
            });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, eventType.ToString()},
                {ParamName.GA_designPart2, collectionEventType}
            });
        }

        /// <summary>
        /// Passes the raw collection type integer as specialCollectionEventName and GA_designPart2,
        /// without the daily/special mapping that the Frenzy methods apply.
        /// </summary>
        public void EventSpecialCollectionEventProposed(int collectionEventType)
        {
            DorrobexEvent(EventType.specialCollectionEventProposed, new Dictionary<ParamName, object>
            {
                { ParamName.specialCollectionEventName, collectionEventType },
            });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.specialCollectionEventProposed.ToString()},
                {ParamName.GA_designPart2, collectionEventType}
            });
        }

        /// <summary>
        /// formationSelected is sent as an integer, both as teamFormation and as GA_designPart2.
        /// </summary>
        public void EventFormationChanged(int formationSelected)
        {
            DorrobexEvent(EventType.formationChanged, new Dictionary<ParamName, object> { { ParamName.teamFormation, formationSelected } });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.formationChanged.ToString()},
                {ParamName.GA_designPart2, formationSelected}
            });
        }

        /// <summary>
        /// Sends the event, then increments Stats_NbClubDetailsScreenDisplayed, then calls
        /// CheckFTUEObjectives. The increment must come before the check so objective 3 can see the
        /// first display.
        /// </summary>
        public void EventClubDetailsScreenDisplayed()
        {
            SimpleEvent(EventType.clubDetailsScreenDisplayed);

            if (GameSave.GetGSH<LocalUserGSH>() != null)
            {
                GameSave.GetGSH<LocalUserGSH>().Stats_NbClubDetailsScreenDisplayed++;
            }
            CheckFTUEObjectives();
        }

        /// <summary>
        /// The main event is sent on every call. The first-day variant follows whenever calendar
        /// time played is 0, and neither event has a once-only flag.
        /// </summary>
        public void EventClubDetailsEdited()
        {
            SimpleEventWithTimePlayed(EventType.clubDetailsEdited);
            if (GetCalendarTimePlayed() == 0)
            {
                SimpleEventWithTimePlayed(EventType.clubDetailsEdited_1stDay);
            }
        }

        /// <summary>
        /// Increments Stats_NbSkillsUpgradesDone before the objective check, and sends
        /// ftue_playerSkillsUpdatedOnce on the first upgrade recorded in the save.
        /// CheckFTUEObjectives runs on every upgrade; without LocalUserGSH it returns without
        /// sending.
        /// </summary>
        public void EventSkillUpgraded()
        {
            SimpleEvent(EventType.skillUpgraded);

            if (GameSave.GetGSH<LocalUserGSH>() != null)
            {
                GameSave.GetGSH<LocalUserGSH>().Stats_NbSkillsUpgradesDone++;
                if (!GameSave.GetGSH<LocalUserGSH>().ProgressEventHasBeenTriggered((int)EventType.ftue_playerSkillsUpdatedOnce))
                {
                    SimpleEvent(EventType.ftue_playerSkillsUpdatedOnce);
                    GameSave.GetGSH<LocalUserGSH>().ProgressEventTriggered((int)EventType.ftue_playerSkillsUpdatedOnce);
                }
            }
            CheckFTUEObjectives();
        }

        /// <summary>
        /// Counts each income collection in LocalUserGSH and sends nothing when it is absent. The
        /// first collection sends ftue_firstIncomeCollected and re-checks the FTUE objectives.
        /// scCollectedBySwiping goes out on the 1st collection and on every 20th, so counts 1, 20,
        /// 40 and 60 send it while 2 to 19 do not.
        /// </summary>
        public void SCCollected()
        {
            if (GameSave.GetGSH<LocalUserGSH>() != null)
            {
                GameSave.GetGSH<LocalUserGSH>().Stats_NbIncomeCollections++;
                if (!GameSave.GetGSH<LocalUserGSH>().ProgressEventHasBeenTriggered((int)EventType.ftue_firstIncomeCollected))
                {
                    SimpleEvent(EventType.ftue_firstIncomeCollected);
                    GameSave.GetGSH<LocalUserGSH>().ProgressEventTriggered((int)EventType.ftue_firstIncomeCollected);
                    // Objectives are re-checked only on the call that sets
                    // ftue_firstIncomeCollected, since objective 3 needs the collection counter at
                    // 1 or more.
                    CheckFTUEObjectives();
                }

                if (GameSave.GetGSH<LocalUserGSH>().Stats_NbIncomeCollections == 1 ||
                    GameSave.GetGSH<LocalUserGSH>().Stats_NbIncomeCollections % 20 == 0)
                {
                    SimpleEvent(EventType.scCollectedBySwiping);
                }
            }
        }

        /// <summary>
        /// adPlacement is sent as rvAdPlacement and as GA_designPart2. No counters change when a
        /// video starts.
        /// </summary>
        public void EventAdRewardedVideoStarted(string adPlacement)
        {
            DorrobexEvent(EventType.adRewardedVideoStarted, new Dictionary<ParamName, object> { { ParamName.rvAdPlacement, adPlacement } });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.adRewardedVideoStarted.ToString()},
                {ParamName.GA_designPart2, adPlacement}
            });
        }

        /// <summary>
        /// Refreshes totalAdsWatched as a user property, sends the finish event with placement and
        /// status, then updates the daily ad counter in LocalUserGSH. The counter grows on every
        /// call whatever the status string says.
        /// </summary>
        public void EventAdRewardedVideoFinished(string adPlacement, string status)
        {
            UpdateUserProperty(ParamName.totalAdsWatched, GetCommonPlayerParamNumeric(ParamName.totalAdsWatched));
            DorrobexEvent(EventType.adRewardedVideoFinished, new Dictionary<ParamName, object> {
                { ParamName.rvAdPlacement, adPlacement },
                { ParamName.rvAdStatus, status } } );
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.adRewardedVideoFinished.ToString()},
                {ParamName.GA_designPart2, adPlacement},
                {ParamName.GA_designPart3, status}
            });

            if (GameSave.GetGSH<LocalUserGSH>() != null)
            {
                // The day is compared as DateTime.ToOADate of today's date, a whole-number double,
                // against the stored Stats_LastDateAdsWatched. A mismatch resets the daily count
                // to 0 before this video is added.
                if (GameSave.GetGSH<LocalUserGSH>().Stats_LastDateAdsWatched != DorrobexDate.Now.Date.ToOADate())
                {
                    GameSave.GetGSH<LocalUserGSH>().Stats_NbAdsWatchedThisDay = 0;
                }
                GameSave.GetGSH<LocalUserGSH>().Stats_NbAdsWatchedThisDay++;

                // adRewardedVideoWatchedX10ThisDay fires at the 10th, 20th and 30th video of a
                // day, and so on; the 9th or 11th sends nothing.
                if (GameSave.GetGSH<LocalUserGSH>().Stats_NbAdsWatchedThisDay % 10 == 0)
                {
                    SimpleEvent(EventType.adRewardedVideoWatchedX10ThisDay);
                }
            }
        }

        // WARN : only means purchase was validated by Store and transaction receipt is available. But transaction is not yet committed to GameSave
        public void EventStorePurchaseFinished(string itemId, string purchaseStatus)
        {
            // Sends storePurchaseFinished with the item id and status to its mapped actors, then a
            // GA_BusinessEvent that reaches only GameAnalyticsTPA. itemId is the only caller value
            // in the business event, and no GA_DesignEvent is sent.
            DorrobexEvent(EventType.storePurchaseFinished, new Dictionary<ParamName, object>
            {
                    { ParamName.purchaseItemId, itemId },
                    { ParamName.purchaseStatus, purchaseStatus },
            });
            DorrobexEvent(EventType.GA_BusinessEvent, new Dictionary<ParamName, object>
            {
                { ParamName.purchaseCurrency, "CUR" },
                { ParamName.purchaseAmount, 99 },
                { ParamName.purchaseItemType, "item_type_tbd" },
                { ParamName.purchaseCartType, "cart_type_tbd" },
                { ParamName.purchaseItemId, itemId },
                { ParamName.purchaseReceipt, "receipt_tbd" },
                { ParamName.purchaseSignature, "signature_tbd" },
            });
        }

        // FTUE
        public void EventFTUEStepDisplayed(FtueCheckTypes step)
        {
        }

        public void EventFTUECompleted()
        {
            // Sends ftue_objectiveReached3 directly with total time played, and DorrobexEvent then
            // overwrites that key with the common value. The GA design event carries the same
            // event name, with the time as GA_eventValue.
            DorrobexEvent(EventType.ftue_objectiveReached3, new Dictionary<ParamName, object>()
            {
                {ParamName.totalTimePlayed, GetTotalTimePlayed()}
            });
            DorrobexEvent(EventType.GA_DesignEvent, new Dictionary<ParamName, object>
            {
                {ParamName.GA_designPart1, EventType.ftue_objectiveReached3.ToString()},
                {ParamName.GA_eventValue, GetTotalTimePlayed()}
            });
        }
    }
}
