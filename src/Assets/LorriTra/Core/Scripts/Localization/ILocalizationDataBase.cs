/*
 * Looks up a string by key; HasKey tests whether a key exists.
 */
namespace Assets.LorriTra.Core.Scripts.Localization
{
    public interface ILocalizationDataBase
    {
        string GetKey(string pKey);

        bool HasKey(string pKey);
    }
}
