/*
 * Null-object localization source: it never has a key and returns the "NotDefined" sentinel for
 * every lookup.
 */
namespace Assets.LorriTra.Core.Scripts.Localization
{
    public class EmptyLanguageDataBase : ILocalizationDataBase
    {
        public string GetKey(string pKey)
        {
            return "NotDefined";
        }

        public bool HasKey(string pKey)
        {
            return false;
        }
    }
}
