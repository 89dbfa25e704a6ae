/*
 * Holds the serializable settings for one frenzy distributor. String IDs are translation keys or
 * AssetBank IDs that the handler resolves on each read, and m_FrenzyModeDistribID selects the
 * weights fetched when the handler builds.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    [Serializable]
    public class FrenzyModeParamsPerDistribSubCHData
    {
        public int m_FrenzyModeConfigID;
        public int m_FrenzyModeDistribID;
        public int m_EventTypeID;
        public float m_MaxEffectDuration;
        public float m_MinEffectDuration;
        public float m_TimeToAccept;
        public int m_NumberOfEventsBeforeNextEligibility;
        public float m_CollectDelayReductionFactor;
        public float m_IncomeRateBonusFactor;
        public float m_ChanceToPrintText;
        /// <summary>
        /// This field and the collect variant are in seconds; the handler multiplies them by 1000,
        /// so 1.5 reads as 1500.
        /// </summary>
        public float m_TimeBetweenTwoPrintingInSameCard;
        public float m_ChanceToPrintAmountText;
        public float m_TimeBetweenTwoCollectPrintingInSameCard;
        public string m_StartBannerTextID;
        public string m_FinishBannerTextID;
        public string m_StartTitle;
        public string m_StartSubTitle;
        public string m_FXAudioThemeAssetID;
        public int m_IconGenerationConfigID;
        public string m_CollectionEventAssetID;
        public string m_ChestAssetID;
        /// <summary>
        /// A value of 1 makes HasToTapToEnd true.
        /// </summary>
        public int m_FinalInteractionType;
        public float m_GenerationAngleMin;
        public float m_GenerationAngleMax;
        public DelayBeforeNextSpawn[] m_DelaysBeforeNextSpawn;
        /// <summary>
        /// Indexed by the real player count minus one, floored at zero: 3 players read index 2,
        /// while 0 or 1 player read index 0.
        /// </summary>
        public float[] m_GenerationTimeFactor;
    }
}
