using System.Drawing;

/// <summary>
/// One run of a shape's text as the label painter lays it out: its text, font, colour and kind (text,
/// separator, whitespace, line break), its measured extent and the bounds it is placed in.
/// </summary>
internal class TextRun4
{
	private string text;
	private readonly Font font;
	private readonly Color color;

	internal RunKind2 Kind;

	/// <summary>The measured size of the run.</summary>
	internal SizeF Extent;

	/// <summary>Where the run is drawn.</summary>
	internal RectangleF Bounds;

	internal float FontSize;

	internal TextRun4(string text, Font font, Color color, RunKind2 kind)
	{
		this.text = text;
		this.font = font;
		this.color = color;
		Kind = kind;
		if (font != null)
		{
			FontSize = font.SizeInPoints;
		}
	}

	internal string GetText() { return text; }
	internal void SetText(string value) { text = value; }
	internal Font GetFont() { return font; }
	internal Color GetColor() { return color; }
}

/// <summary>The kind of a text run.</summary>
internal enum RunKind2
{
	Text,
	Whitespace,
	Separator,
	LineBreak,
}
