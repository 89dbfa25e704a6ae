/*
 * Wraps one skill appearance record: an appearance ID, name, asset ID and colour string.
 * TeamEconomicCH reaches entries by the computed index skillID + 6 × category rather than by
 * SkillAppearanceID, so the order of records in the list must follow that layout.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Team.sub
{
    [Serializable]
    public class SkillAppearanceSubCHData
    {
        public int    m_SkillAppearanceID;
        public string m_SkillName;
        public string m_SkillAssetID;
        public string m_SkillColor;
    }

    public class SkillAppearanceSubCH : ModelSubCH<SkillAppearanceSubCHData, TeamEconomicCH>
    {
        public int     SkillAppearanceID => Data.m_SkillAppearanceID;
        public string  SkillName         => Data.m_SkillName;
        public string  SkillAssetID      => Data.m_SkillAssetID;
        public string  SkillColor        => Data.m_SkillColor;

        public SkillAppearanceSubCH(SkillAppearanceSubCHData data, DataContext context, TeamEconomicCH mainHandler = null) : base(data, context, mainHandler)
        { }
    }
}
