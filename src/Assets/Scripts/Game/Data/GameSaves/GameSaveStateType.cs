/*
 * Save load outcomes; Ok is 0, the default value.
 */
namespace Assets.Scripts.Game.Data.GameSaves
{
    public enum GameSaveStateType
    {
        Ok,
        NewUser,
        Restart,
    }
}
