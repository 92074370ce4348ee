using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
/// <summary>
/// Holds a horizontal and vertical string alignment pair; both start as Near.
/// </summary>
internal class TextAlignment3
{
	private StringAlignment horizontal;
	private StringAlignment vertical;
	public StringAlignment Horizontal
	{
		get { return horizontal; }
		set { horizontal = value; }
	}
	public StringAlignment Vertical
	{
		get { return vertical; }
		set { vertical = value; }
	}
}
