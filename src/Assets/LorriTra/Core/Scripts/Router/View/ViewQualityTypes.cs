/*
 * Four view quality levels, valued from 0 (NOTVISIBLE) to 3 (HIGHEST) in declaration order.
 */
namespace Assets.LorriTra.Core.Scripts.Router.View
{
    public enum ViewQualityTypes
    {
        NOTVISIBLE,
        MINIMAL,
        NORMAL,
        HIGHEST
    }
}
