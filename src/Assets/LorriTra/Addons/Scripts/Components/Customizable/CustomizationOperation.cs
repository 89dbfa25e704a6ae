/*
 * Lists the three kinds of change a customization can apply.
 */
namespace Assets.LorriTra.Addons.Scripts.Components.Customizable
{
    public enum CustomizationOperation
    {
        SpriteSwap,
        Recolor,
        PrefabSwap,
    }
}
