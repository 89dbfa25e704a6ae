/*
 * Builds a PlayerAppearance from one ethnic group's configured options. For each feature list, it
 * draws one entry through Rand, passing each entry's m_Weight, and keeps that entry's first asset
 * ID. Eye colour takes only the first colour string of its drawn entry. Hair and skin keep every
 * colour string of theirs, parsed in order with ColorUtility.TryParseHtmlString. Each call draws
 * anew, so repeated calls can give different appearances.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration.sub
{
    using System.Linq;
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
    using static LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
    using LorriTra.Core.Scripts.Utils;
    using GameSaves.sub;
    using UnityEngine;

    public class EthnicGroupSubCH : ModelSubCH<EthnicGroupSubCHData, PlayerGenerationCH>
    {
        public EthnicGroupSubCH(EthnicGroupSubCHData data, DataContext context, PlayerGenerationCH mainHandler) : base(data, context, mainHandler)
        {
        }

        public int Id => this.Data.m_Id;

        public string Name => this.Data.m_Name;

        public PlayerAppearance GenerateAppearance()
        {
            // Every list read here needs at least one entry. Each drawn entry also needs a
            // non-empty m_AssetID or m_Colors, since index 0 is read without a check.
            ColorUtility.TryParseHtmlString(this.Data.m_EyesColor.Rand(p => p.m_Weight).m_Colors[0], out Color eyeColor);

            return new PlayerAppearance
            {
                m_FaceAssetId = this.Data.m_Face.Rand(p => p.m_Weight).m_AssetID[0],
                m_NoseStripsAssetId = this.Data.m_NoseStrip.Rand(p => p.m_Weight).m_AssetID[0],
                m_FacialTattooAssetId = this.Data.m_FacialTattoo.Rand(p => p.m_Weight).m_AssetID[0],
                m_NecklaceAssetId = this.Data.m_Necklace.Rand(p => p.m_Weight).m_AssetID[0],
                m_EarringLAssetId = this.Data.m_EarringL.Rand(p => p.m_Weight).m_AssetID[0],
                m_EarringRAssetId = this.Data.m_EarringR.Rand(p => p.m_Weight).m_AssetID[0],
                m_EyeBrowsAssetId = this.Data.m_Eyebrows.Rand(p => p.m_Weight).m_AssetID[0],
                m_EyeLidsAssetId = this.Data.m_Eyelids.Rand(p => p.m_Weight).m_AssetID[0],
                m_HairAssetId = this.Data.m_Haircut.Rand(p => p.m_Weight).m_AssetID[0],
                m_NeckTattooAssetId = this.Data.m_NeckTattoo.Rand(p => p.m_Weight).m_AssetID[0],
                m_FacialHairAssetId = this.Data.m_FacialHair.Rand(p => p.m_Weight).m_AssetID[0],
                m_EyesColor = eyeColor,
                m_HairsColors = this.Data.m_HairColor.Rand(p => p.m_Weight).m_Colors.Select(s =>
                {
                    // An entry with two colour strings yields a two-colour list in the same order.
                    ColorUtility.TryParseHtmlString(s, out Color color);
                    return color;
                }).ToList(),
                m_FacialColors = this.Data.m_SkinColor.Rand(p => p.m_Weight).m_Colors.Select(s =>
                {
                    ColorUtility.TryParseHtmlString(s, out Color color);
                    return color;
                }).ToList()
            };
        }
    }
}
