/*
 * Holds a text string with its bounding rectangle and TextStyle2, set once in the constructor and
 * only read afterwards.
 */
using System.Drawing;

internal sealed class TextRun
{
	private string text;
	private System.Drawing.RectangleF bounds;
	private TextStyle2 style;
	public TextRun(string A_0, System.Drawing.RectangleF A_1, TextStyle2 A_2)
	{
		text = A_0;bounds = A_1;style = A_2;
	}
	public string Text()
	{
		return text;
	}
	public System.Drawing.RectangleF Bounds()
	{
		return bounds;
	}
	public TextStyle2 Style()
	{
		return style;
	}
}
