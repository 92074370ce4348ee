/*
 * Five gradient directions, from Vertical at zero to Diagonal at four.
 */
namespace Spire.TransKing.Utils
{
    public enum GradientMode
    {
        Vertical,
        VerticalCenter,
        Horizontal,
        HorizontalCenter,
        Diagonal
    }
}
