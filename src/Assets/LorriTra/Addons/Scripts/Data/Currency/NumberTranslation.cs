/*
 * Two number translation modes; Gaming is 0 and the default value.
 */
namespace Assets.LorriTra.Addons.Scripts.Data.Currency
{
    public enum NumberTranslation
    {
        Gaming,
        Literal,
    }
}
