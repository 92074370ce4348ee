using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
/// <summary>
/// Holds a horizontal and vertical string alignment pair; both start as Near. (The chart label
/// renderers named it TextAlignment3, the name the cell styles give their alignment enum.)
/// </summary>
internal class StringAlignmentPair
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
