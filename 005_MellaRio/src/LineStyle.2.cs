/// <summary>
/// Holds a line's color and width. IsSameStyle treats two styles as matching when the widths are
/// exactly equal as floats and the alpha, red, green and blue channels all agree, so a named color
/// and an unnamed color with the same channel values count as the same style.
/// </summary>
internal class LineStyle
{
    private System.Drawing.Color lineColor;

    private float lineWidth;

    public System.Drawing.Color LineColor
    {
        get { return lineColor; }
        set { lineColor = value; }
    }

    public float LineWidth
    {
        get { return lineWidth; }
        set { lineWidth = value; }
    }

    internal bool IsSameStyle(LineStyle other)
    {
        if (LineWidth == other.LineWidth)
        {
            if (LineColor.A == other.LineColor.A)
            {
                if (LineColor.R == other.LineColor.R)
                {
                    if (LineColor.G == other.LineColor.G)
                    {
                        if (LineColor.B == other.LineColor.B)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
