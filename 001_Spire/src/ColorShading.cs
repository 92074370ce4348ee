/*
 * Darkens or lightens an RGB color by a signed amount and keeps its alpha. Negative amounts scale
 * each channel toward 0, and positive ones move each channel that fraction of the way toward 255.
 */
using System.Drawing;

internal struct ColorShading
{
    public static readonly float ShadowRatio = 0.3f;
    public static readonly float HighlightRatio = 0.5f;

    public static Color Shade(Color color, float amount)
    {
        if (amount == 0f)
        {
            return color;
        }

        float red = color.R;
        float green = color.G;
        float blue = color.B;

        if (amount < 0f)
        {
            // For example, -0.3 becomes a factor of 0.7, so red 200 becomes 140.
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

        return Color.FromArgb(color.A, (int)red, (int)green, (int)blue);
    }
}
