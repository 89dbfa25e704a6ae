/*
 * Read-only pairing of a localization key with its content string.
 */
namespace Assets.LorriTra.Core.Scripts.Localization
{
    public interface ILanguageKey
    {
        string Key { get; }

        string Content { get; }
    }
}
