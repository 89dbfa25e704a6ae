using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.LorriTra.Core.Scripts.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    /// <summary>
    /// Handler Class for accessing Frenzy related Game Configuration
    /// </summary>
    public class FrenzyModeParamsPerDistribSubCH : ModelSubCH<FrenzyModeParamsPerDistribSubCHData, FrenzyModeCH>
    {
        /// <summary>
        /// The probability weight of each icon type
        /// </summary>
        public List<float> Weights;

        /// <summary>
        /// Weights stays null until BuildData has run.
        /// </summary>
        public FrenzyModeParamsPerDistribSubCH(FrenzyModeParamsPerDistribSubCHData data, DataContext context, FrenzyModeCH mainHandler) : base(data, context, mainHandler)
        {
        }

        /// <inheritdoc />
        protected override void BuildData()
        {
            base.BuildData();

            // The lookup is keyed by FrenzyModeDistribID, not by FrenzyModeConfigID. It happens
            // only during BuildData, so Weights holds whatever the main handler returned at that
            // moment.
            this.Weights = this.MainHandler.GetWeightsForConfigID(this.FrenzyModeDistribID);
        }
        
        /// <summary>
        /// Unique FrenzyModeModel Configuration id.
        /// </summary>
        public int FrenzyModeConfigID => this.Data.m_FrenzyModeConfigID;

        /// <summary>
        /// Configuration ID for FrenzyModeEvent 
        /// </summary>
        public int FrenzyModeDistribID => this.Data.m_FrenzyModeDistribID;

        /// <summary>
        /// Type of the event delivered by this distributor
        /// </summary>
        public int EventTypeID => this.Data.m_EventTypeID;

        /// <summary>
        /// Maximum time to end the Effect after activation
        /// </summary>
        public float MaxEffectDuration => this.Data.m_MaxEffectDuration;

        /// <summary>
        /// Minimum time to end the Effect after activation
        /// </summary>
        public float MinEffectDuration => this.Data.m_MinEffectDuration;

        /// <summary>
        /// Maximum time spent waiting for player acceptance
        /// </summary>
        public float TimeToAccept => this.Data.m_TimeToAccept;

        /// <summary>
        /// Number of event before being eligible again (0 means it can come back immediately)
        /// </summary>
        public int NumberOfEventsBeforeNextEligibility => this.Data.m_NumberOfEventsBeforeNextEligibility;

        /// <summary>
        /// Reduce Collect Delay
        /// </summary>
        public float CollectDelayReductionFactor => this.Data.m_CollectDelayReductionFactor;

        /// <summary>
        /// Increase income Rate
        /// </summary>
        public float IncomeRateBonusFactor => this.Data.m_IncomeRateBonusFactor;

        /// <summary>
        /// Set percentage between 0 and 1 of a chance to print text on each card
        /// </summary>
        public float ChanceToPrintText => this.Data.m_ChanceToPrintText;
        
        /// <summary>
        /// Set value in second between two texts printing in the same card
        /// </summary>
        public float TimeBetweenTwoPrintingInSameCard => this.Data.m_TimeBetweenTwoPrintingInSameCard * 1000;
        
        /// <summary>
        /// Set percentage between 0 and 1 of a chance to print amount text on each card
        /// </summary>
        public float ChanceToPrintAmountText => this.Data.m_ChanceToPrintAmountText;
        
        /// <summary>
        /// Set value in second between two texts printing in the same card
        /// </summary>
        public float TimeBetweenTwoCollectPrintingInSameCard => this.Data.m_TimeBetweenTwoCollectPrintingInSameCard * 1000;
        
         /// <summary>
        /// Key of the Event Start banner Text 
        /// </summary>
        public string StartBannerText => this.Data.m_StartBannerTextID.Translate();
        
        /// <summary>
        /// Key of the Event Finish banner Text 
        /// </summary>
        public string FinishBannerText => this.Data.m_FinishBannerTextID.Translate();
        
        /// <summary>
        /// Key of the Event Start  Title 
        /// </summary>
        public string StartTitle => this.Data.m_StartTitle.Translate();
        
         /// <summary>
        /// Key of the Event Start  Sub-Title 
        /// </summary>
        public string StartSubTitle => this.Data.m_StartSubTitle.Translate();

        /// <summary>
        /// Theme musical Asset ID for frenzy mode
        /// </summary>
        public string FXAudioThemeAssetID => this.Data.m_FXAudioThemeAssetID;
        
        /// <summary>
        /// Theme musical Asset for frenzy mode
        /// </summary>
        public GameObject FXAudioThemeAsset => AssetBank.GetAsset<GameObject>(this.FXAudioThemeAssetID, false);

        /// <summary>
        /// collection Event Asset ID for frenzy mode
        /// </summary>
        public string CollectionEventAssetID => this.Data.m_CollectionEventAssetID;
        
        /// <summary>
        /// collection Event Asset for frenzy mode
        /// </summary>
        public Sprite CollectionEventAsset => AssetBank.GetAsset<Sprite>(this.CollectionEventAssetID, false);

        /// <summary>
        /// This ID is passed unchanged to AssetBank by ChestAsset.
        /// </summary>
        public string ChestAssetID => this.Data.m_ChestAssetID;
        
        /// <summary>
        /// Every read of this property, like FXAudioThemeAsset and CollectionEventAsset, performs a
        /// new AssetBank lookup. The millisecond getters above multiply by 1000, so 1.5 reads as
        /// 1500.
        /// </summary>
        public GameObject ChestAsset => AssetBank.GetAsset<GameObject>(this.ChestAssetID, false);
        
        /// <summary>
        /// Icon generation configuration ID
        /// [-1] : Defined in the CH of the Unique Frenzy Mode Model
        /// [>=0] : ID of the config used to generate icons
        /// </summary>
        public int IconGenerationConfigID => this.Data.m_IconGenerationConfigID;

        /// <summary>
        /// Type of the action required to stop the Effect
        /// </summary>
        public int FinalInteractionType => this.Data.m_FinalInteractionType;

        /// <summary>
        /// Only the value 1 means tap-to-end. Every other FinalInteractionType value, including 0,
        /// reads as false.
        /// </summary>
        public bool HasToTapToEnd => FinalInteractionType == 1;

        /// <summary>
        /// Minimum angle to spawn a GO in the LTA2
        /// </summary>
        public float GenerationAngleMin => this.Data.m_GenerationAngleMin;

        /// <summary>
        /// Maximum angle to spawn a GO in the LTA2
        /// </summary>
        public float GenerationAngleMax => this.Data.m_GenerationAngleMax;

        /// <summary>
        /// The stored array itself is returned, so writing into it changes the configuration that
        /// every reader sees.
        /// </summary>
        public DelayBeforeNextSpawn[] DelaysBeforeNextSpawn => this.Data.m_DelaysBeforeNextSpawn;

        /// <summary>
        /// Factor on the Delay between two events spawn when number of real Opponents as function
        /// </summary>
        public float[] GenerationTimeFactor => this.Data.m_GenerationTimeFactor;

        /// <summary>
        /// Factor Used to modify delays between two throw
        /// </summary>
        /// <param name="nbRealPlayers"></param>
        /// <returns></returns>
        public float GetGenerationTimeFactor(int nbRealPlayers)
        {
            // The index is the real player count minus one, floored at 0. Zero or one player uses
            // entry 0, and three players use entry 2. A count larger than the array length throws
            // IndexOutOfRangeException, so the array needs one entry per possible player count.
            return GenerationTimeFactor[System.Math.Max(0, nbRealPlayers - 1)];
        }
    }
}
