/*
 * Maps an index from 1 to 56 onto palette entries shifted by seven, and returns Color.Empty
 * otherwise.
 */
using System.Drawing;

internal class PaletteColorProvider : ColorProviderBase
{
    private ColorPalette2 palette;

    internal PaletteColorProvider(ColorPalette2 palette)
    {
        this.palette = palette;
    }

    public Color GetColor(int index)
    {
        // Index 1 reads entry 8 and index 56 reads entry 63, while 0, negative values and 57 or
        // more return Color.Empty.
        if (index < 57)
        {
            if (index > 0)
            {
                return palette.GetColor(index + 7);
            }
        }
        return Color.Empty;
    }
}
