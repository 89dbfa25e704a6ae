/*
 * Serialized fields of one loading quote, read unchanged through LoadingQuotesSubCH.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Loading
{
    using System;
	
	[Serializable]
    public class LoadingQuotesSubCHData
    {
        public String m_QuoteTextID;
        public String m_NameID;
        public String m_ColorName;
        public float m_Duration;
        public int m_FTUEOrder;
        public int m_Weight;
    }
}
