/*
 * Three clearing rules for asset links; OnUse is 0 and the default.
 */
namespace Assets.LorriTra.Core.Scripts.AssetManagement.Links
{
    public enum AssetLinkClearTypes
    {
        OnUse,
        OnSceneSwitch,
        NoClear
    }
}
