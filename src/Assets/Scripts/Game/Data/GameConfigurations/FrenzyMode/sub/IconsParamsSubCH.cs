using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System.Collections.Generic;
using UnityEngine;
using Assets.LorriTra.Core.Scripts.Utils;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    /// <summary>
    /// Handler Class for accessing Frenzy Mode Icons Configuration
    /// </summary>
    public class IconsParamsSubCH : ModelSubCH<IconsParamsSubCHData, FrenzyModeCH>
    {
        #region Public Data
        
        /// <summary>
        /// Icon Asset ID
        /// </summary>
        public string IconAssetID => this.Data.m_IconAssetID;

        /// <summary>
        /// Icon Asset
        /// </summary>
        public Sprite IconAsset => AssetBank.GetAsset<Sprite>(this.Data.m_IconAssetID, false);

        /// <summary>
        /// Icon ID
        /// </summary>
        public int IconID => this.Data.m_IconID;
        
        /// <summary>
        /// Icon's Collect Text
        /// </summary>
        public string IconCollectText => new LocalizedField(this.Data.m_IconCollectText, null).m_LocalizationKey.Translate();

        /// <summary>
        /// Minimum value of the income factor
        /// </summary>
        public float MinIncomeFactor => this.Data.m_MinIncomeFactor;

        /// <summary>
        /// Maximum value of the income factor
        /// </summary>
        public float MaxIncomeFactor => this.Data.m_MaxIncomeFactor;
        
        /// <summary>
        /// Minimum Lifespan of the icon before to touch something
        /// </summary>
        public float MinIconLifespan => this.Data.m_MinIconLifespan;
        
        /// <summary>
        /// Maximum Lifespan of the icon before to touch something
        /// </summary>
        public float MaxIconLifespan => this.Data.m_MaxIconLifespan;
        
        /// <summary>
        /// Define if the icon need a subconfig to work
        /// </summary>
        public bool HasSubConfigLinked => this.Data.m_HasSubConfigLinked == 1;

        #endregion

        #region Weights
        
        /// <summary>
        /// Weights of the current icon in each positions 
        /// </summary>
        public List<float> Weights { get; private set; }
        
        #endregion
        
        /// <summary>
        /// Weights stays null until BuildData has run. IconAsset performs an AssetBank lookup, and
        /// IconCollectText translates, on every read.
        /// </summary>
        public IconsParamsSubCH(IconsParamsSubCHData data,  DataContext context, FrenzyModeCH mainHandler) : base(data, context, mainHandler)
        {
        }

        /// <inheritdoc />
        protected override void BuildData()
        {
            base.BuildData();

            // Weights are looked up by IconID only during BuildData. Later changes on the main
            // handler are not seen until the next build.
            this.Weights = this.MainHandler.GetWeightsForIconID(this.IconID);
        }
    }
}
