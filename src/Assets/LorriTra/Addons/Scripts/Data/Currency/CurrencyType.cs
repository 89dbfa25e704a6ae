/*
 * Five currency codes with implicit values 0 to 4, SC being the default.
 */
namespace Assets.LorriTra.Addons.Scripts.Data.Currency
{
    public enum CurrencyType
    {
        SC,
        HC,
        XP,
        UC,
        TP
    }
}
