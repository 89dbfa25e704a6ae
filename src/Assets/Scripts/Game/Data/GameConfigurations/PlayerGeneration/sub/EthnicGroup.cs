/*
 * A serializable weighted ethnic group entry, with an ID and a name generation ID.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration.sub
{
    [Serializable]
    public struct EthnicGroup
    {
        public int m_EthnicId;
        public int m_Weight;
        public int m_NameGenerationId;
    }
}
