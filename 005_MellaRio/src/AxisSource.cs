/*
 * Describes a chart marker symbol and draws it on the chart area's canvas. Construction builds a
 * BrushFactory used for filling and a ChartGridLines used for outlines and cross lines, then sets
 * a marker size of 7 points converted to device units with the canvas page scale. DrawSymbol
 * places the chosen shape around the given point, fills it through the BrushFactory and strokes it
 * through the ChartGridLines. IsSameAs compares two markers by symbol, fill, outline and size, and
 * the dispose pattern releases the BrushFactory.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class AxisSource : IDisposable, ISlideItem
{
    internal AxisSource(ChartArea chartArea, object fillSource)
    {
        this.chartArea = chartArea;
        this.fillSource = fillSource;
        Initialize();
    }

    /// <summary>
    /// Creates both drawing helpers and the starting size. With no canvas the scale falls back to
    /// 96, so 7 * 96 / 72 = 9.33 gives a size of 9.
    /// </summary>
    private void Initialize()
    {
        brushFactory = new BrushFactory(chartArea, fillSource, FillKind.Value5);
        gridLines = new ChartGridLines(chartArea, AxisKind2.Value7);
        IGraphicsCanvas canvas = chartArea.GetCanvas();
        float scale;
        if (canvas == null)
        {
            scale = 96f;
        }
        else
        {
            scale = canvas.GetPageScale();
        }
        size = DrawingUtilities.RoundHalfUpToInt(7f * scale / 72f);
    }

    internal BrushFactory GetPen()
    {
        return brushFactory;
    }

    /// <summary>
    /// The ISlideItem accessors expose the same BrushFactory and ChartGridLines that GetPen and
    /// GetBrush return.
    /// </summary>
    IPaddingStyle ISlideItem.Owner()
    {
        return brushFactory;
    }

    internal ChartGridLines GetBrush()
    {
        return gridLines;
    }

    IShapeStyle ISlideItem.Format()
    {
        return gridLines;
    }

    int ISlideItem.Index()
    {
        return size;
    }

    public void SetSize(int size)
    {
        this.size = size;
    }

    /// <summary>
    /// Reports Value5 while fontWeight equals the FontWeight2 default, and the stored symbol
    /// otherwise.
    /// </summary>
    WeekDay ISlideItem.Mode()
    {
        if (fontWeight == default(FontWeight2))
        {
            return WeekDay.Value5;
        }
        return symbol;
    }

    public void SetSymbol(WeekDay symbol)
    {
        this.symbol = symbol;
    }

    /// <summary>
    /// Value5 stands for no marker; DrawSymbol draws nothing for it.
    /// </summary>
    internal bool HasSymbol()
    {
        return GetSymbol() != WeekDay.Value5;
    }

    /// <summary>
    /// The detailed comparison runs only when both markers have a symbol; then any difference in
    /// symbol, fill, outline or size gives false. Every other path returns true.
    /// </summary>
    internal bool IsSameAs(AxisSource other)
    {
        if (HasSymbol() == other.HasSymbol())
        {
            if (HasSymbol())
            {
                if (GetSymbol() != other.GetSymbol())
                {
                    return false;
                }
                if (!GetPen().IsEqualTo(other.GetPen()))
                {
                    return false;
                }
                if (!GetBrush().IsEquivalentTo(other.GetBrush()))
                {
                    return false;
                }
                if (GetSymbol() != other.GetSymbol())
                {
                    return false;
                }
                if (GetSize() != other.GetSize())
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Only assigns when the current symbol is still the WeekDay default, so a symbol that is
    /// already set is kept.
    /// </summary>
    internal void TrySetSymbol(WeekDay symbol)
    {
        if (GetSymbol() == default(WeekDay))
        {
            SetSymbol(symbol);
        }
    }

    /// <summary>
    /// Converts a point size to device units, with the same guard as TrySetSymbol; for example 10
    /// points at scale 96 gives 10 * 96 / 72 = 13.33, so 13.
    /// </summary>
    internal void ScaleSize(int points)
    {
        if (GetSymbol() == default(WeekDay))
        {
            IGraphicsCanvas canvas = chartArea.GetCanvas();
            float scale;
            if (canvas == null)
            {
                scale = 96f;
            }
            else
            {
                scale = canvas.GetPageScale();
            }
            size = DrawingUtilities.RoundHalfUpToInt((float)points * scale / 72f);
        }
    }

    internal void Draw(float x, float y)
    {
        DrawSymbol(x, y, GetSize());
    }

    /// <summary>
    /// symbolSize is the full width of the marker, and most shapes span one radius each way from
    /// (x, y). Each case returns after drawing, and unknown values draw nothing.
    /// </summary>
    internal void DrawSymbol(float x, float y, float symbolSize)
    {
        if (GetSymbol() == WeekDay.Value5)
        {
            return;
        }
        chartArea.GetCanvas();
        float diameter = symbolSize;
        float radius = diameter / 2f;
        int width;
        int height;
        GraphicsPath graphicsPath = new GraphicsPath();
        switch (GetSymbol())
        {
            default:
                return;
            // Diamond whose four corners sit one radius left, above, right and below the point.
            case WeekDay.Value3:
                PointF[] diamond = new PointF[4];
                diamond[0].X = x - radius;
                diamond[0].Y = y;
                diamond[1].X = x;
                diamond[1].Y = y - radius;
                diamond[2].X = x + radius;
                diamond[2].Y = y;
                diamond[3].X = x;
                diamond[3].Y = y + radius;
                graphicsPath.AddPolygon(diamond);
                GetPen().FillPath(graphicsPath);
                gridLines.StrokePath(graphicsPath);
                return;
            // Square shifted so its top-left corner is one radius up and left, which centres it on
            // the point.
            case WeekDay.Value7:
                x -= radius;
                y -= radius;
                graphicsPath.AddRectangle(new RectangleF(x, y, 2f * radius, 2f * radius));
                GetPen().FillPath(graphicsPath);
                gridLines.StrokePath(graphicsPath);
                return;
            // Triangle with its apex one radius above the point, since y grows downward, and its
            // base one radius below.
            case WeekDay.Value9:
                PointF[] triangle = new PointF[3];
                triangle[0].X = x - radius;
                triangle[0].Y = y + radius;
                triangle[1].X = x;
                triangle[1].Y = y - radius;
                triangle[2].X = x + radius;
                triangle[2].Y = y + radius;
                graphicsPath.AddPolygon(triangle);
                GetPen().FillPath(graphicsPath);
                gridLines.StrokePath(graphicsPath);
                return;
            // Filled square crossed by both diagonals.
            case WeekDay.Value10:
                x -= radius;
                y -= radius;
                GetPen().FillRectangleF(new RectangleF(x, y, radius * 2f, radius * 2f));
                gridLines.DrawLine(new PointF(x, y), new PointF(x + radius * 2f, y + radius * 2f));
                gridLines.DrawLine(new PointF(x, y + radius * 2f), new PointF(x + radius * 2f, y));
                return;
            // Same square and diagonals as the previous case, plus a vertical line through the
            // centre.
            case WeekDay.Value8:
                x -= radius;
                y -= radius;
                GetPen().FillRectangleF(new RectangleF(x, y, radius * 2f, radius * 2f));
                gridLines.DrawLine(x, y, x + radius * 2f, y + radius * 2f);
                gridLines.DrawLine(x, y + radius * 2f, x + radius * 2f, y);
                gridLines.DrawLine(x + radius, y, x + radius, y + radius * 2f);
                return;
            // Circle of the full diameter, centred on the point.
            case WeekDay.Value1:
                x -= radius;
                y -= radius;
                graphicsPath.AddEllipse(x, y, radius * 2f, radius * 2f);
                GetPen().FillPath(graphicsPath);
                gridLines.StrokePath(graphicsPath);
                return;
            // Filled square with horizontal and vertical centre lines.
            case WeekDay.Value6:
                x -= radius;
                y -= radius;
                GetPen().FillRectangleF(new RectangleF(x, y, radius * 2f, radius * 2f));
                gridLines.DrawLine(x, y + radius, x + radius * 2f, y + radius);
                gridLines.DrawLine(x + radius, y, x + radius, y + radius * 2f);
                return;
            // Bar half the size wide and a quarter high, starting at x and centred only
            // vertically. height / 2 is integer division: at size 12 the height is 3 and y moves
            // up by 1, while a height of 1 moves it by 0 and y is then rounded to a whole pixel.
            case WeekDay.Value4:
                width = DrawingUtilities.RoundHalfUpToInt(diameter / 2f);
                height = DrawingUtilities.RoundHalfUpToInt(diameter / 4f);
                if (height < 2)
                {
                    y = (int)(y - height / 2 + 0.5);
                }
                else
                {
                    y -= height / 2;
                }
                GetPen().FillRectangleF(new RectangleF(x, y, width, height));
                gridLines.DrawRectangle(new RectangleF(x, y, width, height));
                return;
            // Bar the full size wide and a quarter high, centred on both axes with integer halves;
            // at size 12 it is 12 by 3, shifted 6 left and 1 up.
            case WeekDay.Value2:
                width = DrawingUtilities.RoundHalfUpToInt(diameter);
                height = DrawingUtilities.RoundHalfUpToInt(diameter / 4f);
                x -= width / 2;
                y -= height / 2;
                GetPen().FillRectangleF(new RectangleF(x, y, width, height));
                gridLines.DrawRectangle(new RectangleF(x, y, width, height));
                return;
        }
    }

    /// <summary>
    /// The finalizer passes false, so it never disposes the BrushFactory.
    /// </summary>
    ~AxisSource()
    {
        Dispose(disposing: false);
    }

    void IDisposable.Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes repeated calls do nothing after the first.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing && brushFactory != null)
            {
                brushFactory.Dispose();
            }
            disposed = true;
        }
    }

    private ChartArea chartArea;

    private BrushFactory brushFactory = null;

    private ChartGridLines gridLines = null;

    /// <summary>
    /// Marker size in device units, read by Draw through GetSize.
    /// </summary>
    private int size;

    private WeekDay symbol;

    private object fillSource;

    private bool disposed = false;

    /// <summary>
    /// Starts at Value1; Mode compares it to the enum default to decide whether to report a symbol.
    /// </summary>
    private FontWeight2 fontWeight = FontWeight2.Value1;
}
