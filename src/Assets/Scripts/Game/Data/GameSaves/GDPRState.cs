/*
 * Consent states; Accepted is 0, so an unset value reads as Accepted.
 */
namespace Assets.Scripts.Game.Data.GameSaves
{
    public enum GDPRState
    {
        Accepted,
        Refused,
        Notviewed
    }
}
