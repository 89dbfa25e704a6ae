/*
 * Business is 0 here but 2 in SpecialCollectionEvent, so an integer cast between the two enums
 * does not keep names.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode
{
    public enum SpecialCollectionEventType
    {
        Business, 
        Matchday
    }
}
