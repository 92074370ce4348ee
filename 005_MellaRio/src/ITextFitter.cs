/// <summary>
/// Tests whether a string in a given font family, style and integer em size fits when drawn at a
/// point or inside a rectangle with a StringFormat. The Measured overloads also hand back the
/// measured width and height through ref floats, together with the boolean result.
/// </summary>
internal interface ITextFitter
{
	bool FitsText(RenderContext2 context, System.Drawing.FontFamily ff, System.Drawing.FontStyle fstyle, int emSize, string str, System.Drawing.Point position, System.Drawing.StringFormat format);

	bool FitsText(RenderContext2 context, System.Drawing.FontFamily ff, System.Drawing.FontStyle fstyle, int emSize, string str, System.Drawing.Rectangle rectangle, System.Drawing.StringFormat format);

	bool FitsTextMeasured(RenderContext2 context, System.Drawing.FontFamily ff, System.Drawing.FontStyle fstyle, int emSize, string str, System.Drawing.Point position, System.Drawing.StringFormat format, ref float width, ref float height);

	bool FitsTextMeasured(RenderContext2 context, System.Drawing.FontFamily ff, System.Drawing.FontStyle fstyle, int emSize, string str, System.Drawing.Rectangle rectangle, System.Drawing.StringFormat format, ref float width, ref float height);
}
