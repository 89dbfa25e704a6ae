/*
 * Wraps the first-time-user-experience configuration asset and turns its serialized lists into
 * sub-handlers. BuildSubHandlers builds one FtueCheckSubCH per configured check and one
 * ContentAvailabilitySubCH per availability entry. It then adds a default check for any
 * FtueCheckTypes value the config left out. The remaining members read tuning values straight from
 * Data; the timing ones that are multiplied by 1000 are returned as integer-valued results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using UnityEngine;

namespace Assets.Scripts.Game.Data.GameConfigurations.FTUE
{
    /// <summary>
    /// The menu attribute lets designers create this asset from the editor. Callers must run
    /// BuildSubHandlers before using the handler lists or the lookups.
    /// </summary>
    [CreateAssetMenu(fileName = "FtueCH", menuName = "Data/GameConfiguration/FtueCH")]
    public class FtueCH: ModelCH<FtueCHData>
    {
        /// <summary>
        /// Holds one handler per configured check, followed by default handlers for the types the
        /// config left out.
        /// </summary>
        public List<FtueCheckSubCH> m_FtueCheckHandlers;
        
        public List<ContentAvailabilitySubCH> m_ContentAvailabilityHandlers;
        
        /// <summary>
        /// Runs the base build first, then rebuilds both lists from scratch, so a second call
        /// replaces the earlier handlers rather than adding to them.
        /// </summary>
        public override void BuildSubHandlers()
        {
            base.BuildSubHandlers();
            
            m_FtueCheckHandlers = Data.m_FtueChecks.Select(data => new FtueCheckSubCH(data, Context, this).BuildData<FtueCheckSubCH>()).ToList();

            m_ContentAvailabilityHandlers = Data.m_ContentAvailability
                .Select(data => new ContentAvailabilitySubCH(data, Context, this).BuildData<ContentAvailabilitySubCH>())
                .ToList();
            
            // After this loop, GetCheckByType returns a handler for every FtueCheckTypes value. A
            // missing type is logged and gets a default entry whose ValidationNumb is 1, from the
            // field initializer.
            foreach (FtueCheckTypes type in Enum.GetValues(typeof(FtueCheckTypes)))
            {
                // If the config lists a type twice, Find returns the first entry, so the later
                // duplicate is never returned by GetCheckByType.
                if (GetCheckByType(type) == null)
                {
                    Debug.LogError(type + " ftue check type is not added inside the config, default state applied");
                    
                    m_FtueCheckHandlers.Add(new FtueCheckSubCH(new FtueCheckSubCHData(){m_Type = type}
                        , Context
                        , this).BuildData<FtueCheckSubCH>());
                }
            }
        }

        public FtueCheckSubCH GetCheckByType(FtueCheckTypes type)
        {
            return m_FtueCheckHandlers.Find(ch => ch.Type == type);
        }
        
        /// <summary>
        /// Unlike checks, missing availability types get no default entry, so this returns null
        /// when the config has no entry for the type.
        /// </summary>
        public ContentAvailabilitySubCH GetContentAvailability(ContentAvailabilityTypes type)
        {
            return m_ContentAvailabilityHandlers.Find(ch => ch.Type == type);
        }

        public int FormationID => Data.m_FormationID;
        public ClubAppearance ClubAppearance => Data.m_ClubAppearance;
        public int InitialSC => Data.m_InitialSC;
        public int InitialHC => Data.m_InitialHC;
        public int InitialXP => Data.m_InitialXP;
        public int StartRank => Data.m_StartRank;

        /// <summary>
        /// ToArray builds a new array on each call, so a caller that changes the result leaves the
        /// configured list untouched.
        /// </summary>
        public int[] InitialPlayerRates => Data.m_InitialPlayerRates.ToArray();
        /// <summary>
        /// The stored value is multiplied by 1000 and the fraction is truncated by the int cast.
        /// For example, 0.75 gives 750 and 1.0004 gives 1000.
        /// </summary>
        public long DelayBetweenHelpers => (int) (Data.m_DelayBetweenHelpers * 1000);

        /*   PLAYER COLLECT  */

        public int I_MaxNumberFilled => Data.m_I_MaxNumberFilled;
        public int I_PlayerSlotMaxForHiddenTransferCross => Data.m_I_PlayerSlotMaxForHiddenTransferCross;
        /// <summary>
        /// Same truncating ×1000 conversion as DelayBetweenHelpers, whereas I_TBetweenPlayers below
        /// is returned unscaled.
        /// </summary>
        public long I_TWithoutTaping => (int) (Data.m_I_TWithoutTaping * 1000);
        public float I_TBetweenPlayers => Data.m_I_TBetweenPlayers;

        /*   PROGRESSIVE COLLECT  */
        public int II_MinNumberFilled => Data.m_II_MinNumberFilled;
        public int II_MaxNumberCollectDone => Data.m_II_MaxNumberCollectDone;
        public long II_TWithoutTaping => (int) (Data.m_II_TWithoutTaping * 1000);
        /// <summary>
        /// An int setting multiplied by 1000 with integer arithmetic, so 3 becomes 3000 with no
        /// rounding involved.
        /// </summary>
        public int II_TIncreaseValuePerCollect => Data.m_II_TIncreaseValuePerCollect * 1000;
        public float II_TBetweenPlayers => Data.m_II_TBetweenPlayers;


        /*   SKILL UPGRADE  */
        public int III_MinNumberFilled => Data.m_III_MinNumberFilled;
        public int III_MaxNumbPlayerDetailsOpened => Data.m_III_MaxNumbPlayerDetailsOpened;
        public float III_TBetweenPlayers => Data.m_III_TBetweenPlayers;
        public int III_MinSkillUpgradable => Data.m_III_MinSkillUpgradable;
        public int III_MinSkillUpgradablePlayerDetails => Data.m_III_MinSkillUpgradablePlayerDetails;


        /*  CLUB UPGRADE  */
        public int IV_MinNumberFilled => Data.m_IV_MinNumberFilled;
        public int IV_MaxNumbClubDetailsOpened => Data.m_IV_MaxNumbClubDetailsOpened;
        public bool IV_MustCompleteAllBefore => Data.m_IV_MustCompleteAllBefore;

        public int NbTimesToShowCheckbox => Data.m_NbTimesToShowCheckbox;
        
        public int VI_MinPlayerSlotFilled => Data.m_VI_MinPlayerSlotFilled;
        public int VI_NumberOfRepetition => Data.m_VI_NumberOfRepetition;
    }

    [Serializable]
    public class FtueCHData : GameConfigurationData
    {
        public List<FtueCheckSubCHData> m_FtueChecks;
        public List<ContentAvailabilitySubCHData> m_ContentAvailability;
        public int m_FormationID;
        public ClubAppearance m_ClubAppearance;
        
        public int m_InitialSC;
        public int m_InitialHC;
        public int m_InitialXP;
        public int m_StartRank;

        public List<int> m_InitialPlayerRates;
        
        public float m_DelayBetweenHelpers;
        
        public int m_I_MaxNumberFilled;
        public float m_I_TWithoutTaping;
        public int m_I_PlayerSlotMaxForHiddenTransferCross;
        public float m_I_TBetweenPlayers;
        
        public int m_II_MinNumberFilled;
        public int m_II_MaxNumberCollectDone;
        public float m_II_TWithoutTaping;
        public int m_II_TIncreaseValuePerCollect;
        public float m_II_TBetweenPlayers;

        public int m_III_MinNumberFilled;
        public int m_III_MaxNumbPlayerDetailsOpened;
        public float m_III_TBetweenPlayers;
        public int m_III_MinSkillUpgradable;
        public int m_III_MinSkillUpgradablePlayerDetails;

        public int m_IV_MinNumberFilled;
        public int m_IV_MaxNumbClubDetailsOpened;
        public bool m_IV_MustCompleteAllBefore;

        public int m_NbTimesToShowCheckbox;
        
        public int m_VI_MinPlayerSlotFilled;
        public int m_VI_NumberOfRepetition;
    }
}
