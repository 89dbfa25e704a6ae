/*
 * Holds the serializable type name keys that the handler translates on each read.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    [Serializable]
    public class ClubTypeNamesSubCHData
    {
        public string[] m_ClubTypes;
    }
}
