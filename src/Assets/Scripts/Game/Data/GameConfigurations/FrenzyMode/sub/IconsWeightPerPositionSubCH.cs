using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.LorriTra.Core.Scripts.Utils;
using UnityEngine;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    /// <summary>
    /// Handler Class for accessing Icons Weight Per Position Configuration
    /// </summary>
    public class IconsWeightPerPositionSubCH : ModelSubCH<IconsWeightPerPositionSubCHData, FrenzyModeCH>
    {
        /// <summary>
        /// Icon Asset ID
        /// </summary>
        public string IconAssetID => this.Data.m_IconAssetID;

        /// <summary>
        /// Icon's Collect Text
        /// </summary>
        public string IconCollectText => new LocalizedField(this.Data.m_IconCollectText, null).m_LocalizationKey.Translate();
        
        /// <summary>
        /// Icon Asset
        /// </summary>
        public Sprite IconAsset => AssetBank.GetAsset<Sprite>(IconAssetID, false);
        
        /// <summary>
        /// DataSystem to access the Weight for each positions
        /// </summary>
        public float[] PositionsWeight => this.Data.m_PositionsWeight;

        /// <summary>
        /// There is no BuildData override, so nothing is precomputed. PositionsWeight is the stored
        /// array itself, and IconAsset and IconCollectText are resolved again on each read.
        /// </summary>
        public IconsWeightPerPositionSubCH(IconsWeightPerPositionSubCHData data,  DataContext context,
            FrenzyModeCH mainHandler) : base(data, context, mainHandler)
        {
        }
    }
}
