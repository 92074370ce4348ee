/// <summary>
/// Pairs a text line format with a color transform, holding both references exactly as they were
/// passed to the constructor.
/// </summary>
internal class LineColorBinding : LineFormatBase
{
    internal Spire.Presentation.TextLineFormat LineFormat;
    internal Spire.Presentation.Drawing.ColorFormat.ColorTransform ColorFormat;

    public LineColorBinding(Spire.Presentation.TextLineFormat lineFormat, Spire.Presentation.Drawing.ColorFormat.ColorTransform colorTransform)
    {
        LineFormat = lineFormat;
        ColorFormat = colorTransform;
    }
}
