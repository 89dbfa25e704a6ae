/*
 * Shared integer limits; as const fields, their values are compiled into each caller.
 */
namespace Assets.LorriTra.Addons.Scripts
{
    public static class SpecificGlobals
    {
        public const int NumberOfSkillsPerPlayer = 6;
        public const int NumberOfPlayersMaxPerClub = 11;

    }
}
