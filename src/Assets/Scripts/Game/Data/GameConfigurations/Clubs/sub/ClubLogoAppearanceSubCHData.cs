/*
 * Holds serializable logo keys; the handler hands out copies of this array.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    [Serializable]
    public class ClubLogoAppearanceSubCHData
    {
        public string[] m_LogoKeys;
    }
}
