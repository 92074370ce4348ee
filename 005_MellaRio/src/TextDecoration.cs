using System.Drawing;

/// <summary>
/// The line drawn with a run of text (underline or strike-through): the canvas's styled text
/// calls take it beside the font, and the PDF writer draws the line with its colour and width.
/// </summary>
internal class TextDecoration
{
	private readonly Color color;

	private readonly float lineWidth;

	internal TextDecoration(Color color, float lineWidth)
	{
		this.color = color;
		this.lineWidth = lineWidth;
	}

	internal Color GetColor()
	{
		return color;
	}

	internal float GetLineStyle()
	{
		return lineWidth;
	}
}
