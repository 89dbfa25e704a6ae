/*
 * Exposes one configured popup's ID, priority and cooldown, plus per-event delays and timeouts.
 * Each delay and timeout is stored as a float and returned as a long scaled by 1000. GetDelayFor
 * and GetTimeoutFor map a PopupEvent to the matching value and return 1 for any event they do not
 * list.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using static Assets.Scripts.Game.MediatorControllers.ServicesMC;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals
{
    public class PopupDisplayPrioritiesSubCH : ModelSubCH<PopupDisplayPrioritiesSubCHData, ServiceGlobalsCH>
    {
        public PopupDisplayPrioritiesSubCH(PopupDisplayPrioritiesSubCHData data, DataContext context, ServiceGlobalsCH mainHandler)
            : base(data, context, mainHandler)
        {
        }

        /// <summary>
        /// Explicit int values, since the serialized field m_PopupID stores the enum by its number.
        /// </summary>
        public enum PopupType : int
        {
            NPPopup = 0,
            AppRating = 1
        };

        public PopupType PopupID => Data.m_PopupID;
        public int PriorityPopup => Data.m_PriorityPopup;
        public int CooldownPopup => Data.m_CooldownPopup;

        //----------------DELAYS------------------------

        public long DelayFrenzyModeEvents => Convert.ToInt64(Data.m_DelayFrenzyModeEvents * 1000f);
        /// <summary>
        /// The stored float is multiplied by 1000 and converted to long; a stored 2.5 becomes 2500.
        /// </summary>
        public long DelayNewPlayerRecruited => Convert.ToInt64(Data.m_DelayNewPlayerRecruited * 1000f);
        public long DelayPlayerLevelUp => Convert.ToInt64(Data.m_DelayPlayerLevelUp * 1000f);
        public long DelayClubLevelUp => Convert.ToInt64(Data.m_DelayClubLevelUp * 1000f);

        /// <summary>
        /// Covers four events; any other PopupEvent falls through to the default.
        /// </summary>
        public long GetDelayFor(PopupEvent appRatingEvent)
        {
            switch (appRatingEvent)
            {
                case PopupEvent.SpecialCollectionEvent:
                    return DelayFrenzyModeEvents;
                case PopupEvent.NewPlayerRecruited:
                    return DelayNewPlayerRecruited;
                case PopupEvent.UserLevelUp:
                    return DelayPlayerLevelUp;
                case (PopupEvent.ClubLevelUp):
                    return DelayClubLevelUp;
                // Unlisted events get 1, not a configured value.
                default:
                    return 1;
            }
        }

        //--------------TIMEOUTS-----------------------

        public long TimeoutFrenzyModeEvents => Convert.ToInt64(Data.m_TimeoutFrenzyModeEvents * 1000f);
        /// <summary>
        /// Scaled like the delays: a stored 4 becomes 4000.
        /// </summary>
        public long TimeoutNewPlayerRecruited => Convert.ToInt64(Data.m_TimeoutNewPlayerRecruited * 1000f);
        public long TimeoutPlayerLevelUp => Convert.ToInt64(Data.m_TimeoutPlayerLevelUp * 1000f);
        public long TimeoutClubLevelUp => Convert.ToInt64(Data.m_TimeoutClubLevelUp * 1000f);

        /// <summary>
        /// Same event mapping as GetDelayFor, but reads the timeout values.
        /// </summary>
        public long GetTimeoutFor(PopupEvent appRatingEvent)
        {
            switch (appRatingEvent)
            {
                case PopupEvent.SpecialCollectionEvent:
                    return TimeoutFrenzyModeEvents;
                case PopupEvent.NewPlayerRecruited:
                    return TimeoutNewPlayerRecruited;
                case PopupEvent.UserLevelUp:
                    return TimeoutPlayerLevelUp;
                case (PopupEvent.ClubLevelUp):
                    return TimeoutClubLevelUp;
                // Unlisted events get 1, not a configured value.
                default:
                    return 1;
            }
        }
    }

    /// <summary>
    /// Serialized row; delay and timeout fields hold the unscaled floats that the handler
    /// multiplies by 1000.
    /// </summary>
    [Serializable]
    public class PopupDisplayPrioritiesSubCHData
    {
        public PopupDisplayPrioritiesSubCH.PopupType m_PopupID;
        public int m_PriorityPopup;
        public int m_CooldownPopup;
        public float m_DelayFrenzyModeEvents;
        public float m_DelayNewPlayerRecruited;
        public float m_DelayPlayerLevelUp;
        public float m_DelayClubLevelUp;
        public float m_TimeoutFrenzyModeEvents;
        public float m_TimeoutNewPlayerRecruited;
        public float m_TimeoutPlayerLevelUp;
        public float m_TimeoutClubLevelUp;
    }
}
