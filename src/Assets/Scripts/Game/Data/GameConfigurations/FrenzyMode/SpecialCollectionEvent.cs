/*
 * Special collection event kinds: Daily is 0, Matchday 1 and Business 2.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode
{
    public enum SpecialCollectionEvent
    {
        Daily,
        Matchday,
        Business,
    }
}
