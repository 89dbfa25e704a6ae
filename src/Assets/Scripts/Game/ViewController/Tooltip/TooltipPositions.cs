/*
 * Tooltip positions are multiples of 45: Top is 0, and the value rises by 45 at each step through
 * TopLeft, Left, BottomLeft, Bottom, BottomRight and Right, ending at TopRight with 315.
 */
namespace Assets.Scripts.Game.ViewController.Tooltip
{
    public enum TooltipPositions
    {
        TopLeft = 45,
        Top = 0,
        TopRight = 315,
        Right = 270,
        BottomRight = 225,
        Bottom = 180,
        BottomLeft = 135,
        Left = 90,
    }
}
