/*
 * Event distribution groups; Daily is 0 and the default, and Other is 1.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode
{
    public enum SpecialCollectionEventDistrib
    {
        Daily,
        Other,
    }
}
