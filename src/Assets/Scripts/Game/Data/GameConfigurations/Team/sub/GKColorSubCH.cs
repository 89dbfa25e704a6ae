/*
 * Wraps one goalkeeper jersey colour record, pairing a colour domination ID with a colour code
 * string. Although it sits in the team namespace, its main handler is PlayerEconomicCH, and both
 * fields read straight from Data.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;
using Assets.Scripts.Game.Data.GameConfigurations.Players;

namespace Assets.Scripts.Game.Data.GameConfigurations.Team.sub
{

    [Serializable]
    public class GKColorSubCHData
    {
        public int m_ColorDominationID;
        public string m_GKJerseyColorCode;
    }

    public class GKColorSubCH : ModelSubCH<GKColorSubCHData, PlayerEconomicCH>
    {
        public int ColorDominationID => Data.m_ColorDominationID;
        public string GKJerseyColorCode => Data.m_GKJerseyColorCode;

        public GKColorSubCH(GKColorSubCHData data, DataContext context, PlayerEconomicCH mainHandler = null) : base(data, context, mainHandler)
        { }
    }

}
