/*
 * Router layers with explicit values 0 to 6, listed in numeric order.
 */
namespace Assets.LorriTra.Core.Scripts.Router
{
    public enum Route
    {
        Background = 0,
        Main = 1,
        Header = 2,
        OverHidden = 3,
        HeaderOver = 4,
        Over = 5,
        CoverAll = 6
    }
}
