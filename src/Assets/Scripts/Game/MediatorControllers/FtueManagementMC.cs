/*
 * Decides when first-time-user helper steps and gated content may appear by testing save data
 * against thresholds in the FTUE config: filled club slots, highest rank, idle times and play
 * time. The constructor maps each check type to a private validation method, and it caches the
 * config, the user infos, the local user save and the first active club; IsTriggerValid looks up
 * and runs the mapped method. A caller shows a step with DefineCurrentHelper and clears it with
 * ValidTrigger or UnValidTriggers. While a step is set, every validation fails through
 * ValidationGeneric, and a completed step stamps the time that starts the cooldown before the next
 * helper. Update polls content availability at a configured interval and raises OnContentAvailable
 * for each type that passes.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.GameSaves.sub.User;
using UnityEngine;

namespace Assets.Scripts.Game.MediatorControllers
{
    public class FtueManagementMC : MediatorController
    {


        /*===========================================================================================================*/
        [Header("CONFIG: Ftue")]
        public float m_FtueAvailabilityTestFrequence = 1;
        /*===========================================================================================================*/
        // Env.
        private float m_ElapsedT = 0;
        /// <summary>
        /// Maps each helper check type to its condition. IsTriggerValid indexes this dictionary
        /// directly, so a type not listed here throws KeyNotFoundException.
        /// </summary>
        private Dictionary<FtueCheckTypes, Func<bool>> CheckTypeToMethod;
        /*===========================================================================================================*/
        
        
        public FtueManagementMC(ContextMC context) : base(context)
        {
            EnabledGUI = false;

            CheckTypeToMethod = new Dictionary<FtueCheckTypes, Func<bool>>()
            {
                {FtueCheckTypes.BuyPlayer, Validation_I },
                {FtueCheckTypes.SwipeCollect, Validation_II },
                {FtueCheckTypes.PlayerDetails, Validation_III },
                {FtueCheckTypes.ClubAppearance, Validation_IV },
                {FtueCheckTypes.BuyPlayerSecond, Validation_VI },
        };
            
            // Dependencies are fetched once. Club is set only here, from the first active club
            // handler, so every slot and rank check reads that club.
            FtueConfig = Config.GetCH<Data.GameConfigurations.FTUE.FtueCH>();
            UserInfos = GameSave.GetGSH<Data.GameSaves.GlobalGSH>().UserInfos;
            LocalInfos = GameSave.GetGSH<Data.GameSaves.LocalUserGSH>();
            Club = GameSave.GetGSH<GlobalGSH>().m_ActiveClubsHandlers[0];
        }



        /*===========================================================================================================*/
        // Gameplay.
        public FtueCheckSubCH CurrentFtueStep { get; private set; }
        /// <summary>
        /// True while a helper is shown; ValidationGeneric rejects every check during that time, so
        /// a second helper cannot pass validation while one is displayed.
        /// </summary>
        public bool IsCurrentStep => CurrentFtueStep != null;

        public FtueCH FtueConfig { get; private set; }

        private ClubSubGSH Club { get; set; }
        /// <summary>
        /// Raised once per passing content type on every poll, so subscribers receive the same type
        /// again and again for as long as it stays available.
        /// </summary>
        public event Action<ContentAvailabilityTypes> OnContentAvailable;

        /*===========================================================================================================*/
        // Deps.
        private UserInfosSubGSH UserInfos { get; set; }
        private LocalUserGSH LocalInfos { get; set; }

        /// <summary>
        /// Raised by ValidTrigger before the current step is cleared and the completion time is
        /// stamped.
        /// </summary>
        public event Action OnFtueCheckComplete;


        /*===========================================================================================================*/


        public void DefineCurrentHelper(FtueCheckSubCH check)
        {
            CurrentFtueStep = check;
            // check must be non-null, because its Type is read for the analytics event.
            Services.Get<AnalyticsTP>().EventFTUEStepDisplayed(check.Type);
        }

        public void ValidTrigger(FtueCheckTypes type)
        {
            // Only the step currently shown can be completed. With no current step, the
            // null-conditional yields null, which equals no type, so the call is ignored.
            if (CurrentFtueStep?.Type == type)
            {
                OnFtueCheckComplete?.Invoke();
                CurrentFtueStep = null;
                // ValidationGeneric blocks new helpers until DelayBetweenHelpers has passed from
                // this timestamp.
                UserInfos.LastHelpersEnd = DorrobexDate.NowLong;
            }
        }

        public override void Update(double deltaTime)
        {
            base.Update(deltaTime);
            // Accumulates Unity's frame time, not the deltaTime argument. The reset sets the value
            // to zero instead of subtracting the interval, so any overshoot past the threshold is
            // dropped.
            m_ElapsedT += Time.deltaTime;
            if (m_ElapsedT > m_FtueAvailabilityTestFrequence)
            {
                m_ElapsedT = 0;
                TestFTUEConditions();
            }
        }

        void TestFTUEConditions() {
            // Every value of the enum is tested on each poll, and IsContentAvailable reads a
            // config entry for each one.
            foreach (ContentAvailabilityTypes item in Enum.GetValues(typeof(ContentAvailabilityTypes))) {
                if (IsContentAvailable(item)) {
                    OnContentAvailable?.Invoke(item);
                }
            }
        }

        public void UnValidTriggers()
        {
            CurrentFtueStep = null;
        }

        /// <summary>
        /// Vérifie si les conditions pour afficher un helper sont réunies.
        /// </summary>
        public bool IsTriggerValid(FtueCheckTypes type)
        {
            return CheckTypeToMethod[type].Invoke();
        }
        /*===========================================================================================================*/

        private bool Validation_I()
        {
            // Buy-player helper: shown while the club has at most I_MaxNumberFilled filled slots
            // and the user has gone longer than I_TWithoutTaping without tapping.
            return   Club.FilledSlots <= FtueConfig.I_MaxNumberFilled
                  && UserInfos.ElapsedTimeUserTap > FtueConfig.I_TWithoutTaping
                  && ValidationGeneric();
        }

        private bool I_IsDone()
        {
            // Inverse of Validation_I's slot condition; used only by the prerequisite gate in
            // Validation_IV.
            return Club.FilledSlots > FtueConfig.I_MaxNumberFilled;
        }

        private bool Validation_II()
        {

            // The idle time required grows linearly with the number of collects done. For example,
            // with base 10, increment 5 and 2 collects, the user must go more than 20 without
            // swiping.
            var requiredIdleTime = FtueConfig.II_TWithoutTaping + FtueConfig.II_TIncreaseValuePerCollect * UserInfos.PlayerCollectNumb;

            return Club.FilledSlots >= FtueConfig.II_MinNumberFilled
                   && UserInfos.PlayerCollectNumb < FtueConfig.II_MaxNumberCollectDone
                   && UserInfos.ElapsedTimeWithoutSwiping > requiredIdleTime
                   && ValidationGeneric();
        }

        private bool II_IsDone()
        {
            return UserInfos.PlayerCollectNumb >= FtueConfig.II_MaxNumberCollectDone;
        }

        private bool Validation_III()
        {
            return Club.FilledSlots >= FtueConfig.III_MinNumberFilled
                   && UserInfos.PlayerDetailsOpened < FtueConfig.III_MaxNumbPlayerDetailsOpened
                   && ValidationGeneric();
        }
        private bool III_IsDone()
        {
            return UserInfos.PlayerDetailsOpened >= FtueConfig.III_MaxNumbPlayerDetailsOpened;
        }

        private bool Validation_IV()
        {
            // When IV_MustCompleteAllBefore is set, the club-appearance helper waits until the
            // buy, swipe, details and second-buy steps are all done. Those steps are judged by the
            // current counts, not by recorded completions.
            return (!FtueConfig.IV_MustCompleteAllBefore || (I_IsDone() && II_IsDone() && III_IsDone() && VI_IsDone()))
                && Club.FilledSlots >= FtueConfig.IV_MinNumberFilled
                && UserInfos.ClubDetailsOpened <= FtueConfig.IV_MaxNumbClubDetailsOpened
                && ValidationGeneric();
        }

        private bool Validation_VI()
        {
            // Second buy needs enough SC currency for a recruit at the configured start rank, and
            // filled slots in the range from VI_MinPlayerSlotFilled to that value plus
            // VI_NumberOfRepetition. For example, min 2 and 3 repetitions allow 2 to 5 slots.
            return GameSave.GetGSH<GlobalGSH>().User.Currency.GetAmount(LorriTra.Addons.Scripts.Data.Currency.CurrencyType.SC) >= Mediators.GetMC<ClubManagementMC>().GetBaseRecruitmentCost(FtueConfig.StartRank)
                   && Club.FilledSlots >= FtueConfig.VI_MinPlayerSlotFilled && Club.FilledSlots <= (FtueConfig.VI_MinPlayerSlotFilled + FtueConfig.VI_NumberOfRepetition)
                   && ValidationGeneric();
        }

        private bool VI_IsDone()
        {
            // Done once the slot count passes the top of that range, e.g. 6 or more with min 2 and
            // 3 repetitions.
            return (Club.FilledSlots > (FtueConfig.VI_MinPlayerSlotFilled + FtueConfig.VI_NumberOfRepetition));
        }

        private bool ValidationGeneric()
        {
            // Shared by every validation: the cooldown since the last completed helper must have
            // passed, and no helper may be current.
            return UserInfos.LastHelpersEnd + FtueConfig.DelayBetweenHelpers < DorrobexDate.NowLong
                   && (!IsCurrentStep);
        }

        
        public bool IsContentAvailable(ContentAvailabilityTypes type) {
            ContentAvailabilitySubCH elem = FtueConfig.GetContentAvailability(type);
            // All four thresholds must hold. The calendar condition is written as not-greater,
            // which is the same as at-least. elem is read without a null check.
            return Club.FilledSlots >= elem.MinPlayerSlot
                && Club.HighestRank >= elem.MinPlayerRank
                && elem.MinTimePlayed <= LocalInfos.TotalTimePlayed
                && !(elem.MinCalendarTimePlayed > LocalInfos.CalendarTimePlayed);
        }

    }
}
