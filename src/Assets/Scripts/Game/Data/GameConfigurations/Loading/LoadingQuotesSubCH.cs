/*
 * Read-only view of one loading quote for LoadingCH: text and name identifiers, color name,
 * duration, FTUE position and weight.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Loading
{
    using System;
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
    using static LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

    public class LoadingQuotesSubCH : ModelSubCH<LoadingQuotesSubCHData, LoadingCH>
    {
        public LoadingQuotesSubCH(LoadingQuotesSubCHData data, DataContext context, LoadingCH mainHandler) : base(data, context, mainHandler)
        {
        }
        public String QuoteTextID => this.Data.m_QuoteTextID;
        public String NameID => this.Data.m_NameID;
        public String ColorName => this.Data.m_ColorName;
        public float Duration => this.Data.m_Duration;
        /// <summary>
        /// A value of zero or below leaves the quote out of the FTUE set. Positive values give its
        /// place in that sequence.
        /// </summary>
        public int FTUEOrder => this.Data.m_FTUEOrder;
        public int Weight => this.Data.m_Weight;
    }
}
