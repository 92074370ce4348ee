/// <summary>
/// Holds a text line format together with a color adjuster, both set by the constructor, as a
/// BorderLine.
/// </summary>
internal class LineFormatPair : BorderLine
{
    internal Spire.Presentation.TextLineFormat Format;

	internal Spire.Presentation.Drawing.ColorFormat.ColorAdjuster Adjuster;

	public LineFormatPair(Spire.Presentation.TextLineFormat format, Spire.Presentation.Drawing.ColorFormat.ColorAdjuster adjuster)
	{
		Format = format;
		Adjuster = adjuster;
	}
}
