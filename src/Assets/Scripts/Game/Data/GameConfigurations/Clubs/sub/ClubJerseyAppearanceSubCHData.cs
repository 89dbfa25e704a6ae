/*
 * Holds serializable jersey keys; the handler returns a fresh array copy on each read.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    [Serializable]
    public class ClubJerseyAppearanceSubCHData
    {
        public string[] m_JerseyKeys;
    }
}
