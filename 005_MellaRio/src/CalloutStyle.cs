/*
 * Holds a horizontal and a vertical StringAlignment as two plain settable properties, with no
 * checks or defaults.
 */
using System.Drawing;

internal class CalloutStyle
{
    private StringAlignment horizontal;

    private StringAlignment vertical;

    public StringAlignment Horizontal
    {
		get
		{
			return this.horizontal;
		}
		set
		{
			this.horizontal = value;
		}
	}

	public StringAlignment Vertical
    {
		get
		{
			return this.vertical;
		}
		set
		{
			this.vertical = value;
		}
	}
}
