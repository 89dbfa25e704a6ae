/*
 * Language key groups with explicit values; Global is 0 and the default.
 */
namespace Assets.LorriTra.Core.Scripts.Localization
{
    public enum LanguageKeyGroup
    {
        Global = 0,
        Buildings = 1
    }
}
