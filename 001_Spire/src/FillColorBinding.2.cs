/*
 * Pairs a fill format with a color context, storing both as fields that the constructor sets.
 */
using Spire.Presentation.Drawing;

internal class FillColorBinding : BindingBase
{
    internal FillFormat Fill;
    internal ColorFormat.ColorContext Color;

    public FillColorBinding(
    FillFormat fill,
            Spire.Presentation.Drawing.ColorFormat.ColorContext color)
    {
        Fill = fill;
        Color = color;
    }


}
