/*
 * Serialized id together with arrays of first names and last names for one set.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration.sub
{
    using System;

	[Serializable]
    public class NameGenerationSubCHData
    {
        public int m_Id;
        public String[] m_FirstName;
        public String[] m_LastName;

    }
}
