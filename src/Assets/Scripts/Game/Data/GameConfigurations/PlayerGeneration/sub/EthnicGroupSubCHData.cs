/*
 * Serialized options for one ethnic group, with one AssetPortrait list per facial feature.
 * EthnicGroupSubCH reads m_Colors from the eye, hair and skin colour lists, and m_AssetID from the
 * others.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration.sub
{
    using System;
    using System.Collections.Generic;
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;

	[Serializable]
    public class EthnicGroupSubCHData
    {
        public int m_Id;
        public String m_Name;
        public List<AssetPortrait> m_Face;
        public List<AssetPortrait> m_Haircut;
        public List<AssetPortrait> m_FacialHair;
        /// <summary>
        /// Only the first colour of the drawn entry is used for the eyes.
        /// </summary>
        public List<AssetPortrait> m_EyesColor;
        public List<AssetPortrait> m_HairColor;
        public List<AssetPortrait> m_SkinColor;
        public List<AssetPortrait> m_Eyelids;
        public List<AssetPortrait> m_Eyebrows;
        public List<AssetPortrait> m_NoseStrip;
        public List<AssetPortrait> m_EarringL;
        public List<AssetPortrait> m_EarringR;
        public List<AssetPortrait> m_Necklace;
        public List<AssetPortrait> m_NeckTattoo;
        public List<AssetPortrait> m_FacialTattoo;

	}
}
