/*
 * Serialized duration and income factor for one point on the AFK curve.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Globals.Sub
{
    using System;

	[Serializable]
    public class AFKInfosSubCHData
    {
        public double m_AFKDuration;
        public double m_IncomeGenerationFactor;
    }
}
