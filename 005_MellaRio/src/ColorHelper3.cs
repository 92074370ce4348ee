/*
 * Shades colors by a signed factor: negative amounts darken toward black, positive amounts lighten
 * toward white, and alpha is kept.
 */
using System.Drawing;

internal struct ColorHelper3
{
    public static readonly float DarkenAmount = 0.3f;

    public static readonly float LightenAmount = 0.5f;

    /// <summary>
    /// Red 100 becomes 70 with amount -0.3, and 177 with amount 0.5, where the int cast drops the
    /// fraction.
    /// </summary>
    public static Color ShadeColor(Color color, float amount)
    {
        if (amount == 0f)
        {
            return color;
        }
        float red = (int)color.R;
        float green = (int)color.G;
        float blue = (int)color.B;
        if (amount < 0f)
        {
            amount = 1f + amount;
            red *= amount;
            green *= amount;
            blue *= amount;
        }
        else
        {
            red = (255f - red) * amount + red;
            green = (255f - green) * amount + green;
            blue = (255f - blue) * amount + blue;
        }
        return Color.FromArgb((int)color.A, (int)red, (int)green, (int)blue);
    }
}
