/*
 * Wraps one serialized share-message row, exposing its text and an integer weight through
 * read-only properties.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals
{
    public class ShareMessageSubCH : ModelSubCH<ShareMessageSubCHData, ServiceGlobalsCH>
    {
        public ShareMessageSubCH(ShareMessageSubCHData data, DataContext context, ServiceGlobalsCH mainHandler) 
            : base(data, context, mainHandler)
        {
        }

        public string MessageContent => Data.m_MessageContent;
        /// <summary>
        /// Passed straight through from the data, with no range check here.
        /// </summary>
        public int Weight => Data.m_Weight;
    }

    [Serializable]
    public class ShareMessageSubCHData
    {
        public string m_MessageContent;
        public int m_Weight;
    }
}
