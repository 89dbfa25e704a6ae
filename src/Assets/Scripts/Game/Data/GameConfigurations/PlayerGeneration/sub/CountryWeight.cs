/*
 * Serializable pairing of a country tag with an integer weight.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration.sub
{
    [Serializable]
    public struct CountryWeight
    {
        public string m_CountryTag;
        public int m_Weight;
    }
}
