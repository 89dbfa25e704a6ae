/*
 * Two currency categories; Permanent is 0 and the default value.
 */
namespace Assets.LorriTra.Addons.Scripts.Data.Currency
{
    public enum CurrencyCategory
    {
        Permanent,
        SpecialAbilities,
    }
}
