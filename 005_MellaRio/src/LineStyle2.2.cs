/*
 * Holds a pen and optional start and end line caps together as one line style. The class only
 * stores the references it is given and does no drawing or checking.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LineStyle2
{
    private Pen linePen;
    private CustomLineCap startCap;
    private CustomLineCap endCap;

    internal LineStyle2()
    {
    }

    internal Pen LinePen
    {
        get
        {
            return linePen;
        }
        set
        {
            linePen = value;
        }
    }

    internal CustomLineCap StartCap
    {
        get
        {
            return startCap;
        }
        set
        {
            startCap = value;
        }
    }

    internal CustomLineCap EndCap
    {
        get
        {
            return endCap;
        }
        set
        {
            endCap = value;
        }
    }
}
