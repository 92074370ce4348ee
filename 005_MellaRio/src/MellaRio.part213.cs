/// <summary>
/// Holds a chart marker's fill style, line style, pixel size and shape, and draws that marker
/// centred on a point. The constructor stores the chart and owner, then Initialize builds both
/// styles and sets a default size of 7 points converted to pixels at the chart's render DPI, or 96
/// when no render context exists. Shape reports None whenever kind is None, and HasShape,
/// MatchesOther and DrawShape all read the shape through it. DrawAt passes the stored Size to
/// DrawShape, which builds a path or rectangle and hands it to the fill style and then the line
/// style. Disposal releases the fill style and guards against repeated calls.
/// </summary>
internal class FontModel : BorderBase
{
    #region 字段

    /// <summary>
    /// Source of the render context whose DPI converts point sizes to pixels.
    /// </summary>
    private ChartModel chart;
    private StrokeStyle fillStyle;
    private ArrowLineStyle lineStyle;
    private int size;
    private Alignment3 shape;
    /// <summary>
    /// Starts as Custom; only the value None makes Shape() ignore the stored shape.
    /// </summary>
    private AlignmentKind2 kind = AlignmentKind2.Custom;
    private object owner;
    /// <summary>
    /// Set once by Dispose6 so that a second Dispose or the finalizer does not release the fill
    /// style again.
    /// </summary>
    private bool disposed;

    #endregion

    #region 构造函数

    internal FontModel(ChartModel chart, object owner)
    {
        this.chart = chart;
        this.owner = owner;
        this.Initialize();
    }

    private void Initialize()
    {
        float dpi;
        this.fillStyle = new StrokeStyle(this.chart, this.owner, CellKind2.Marker);
        this.lineStyle = new ArrowLineStyle(this.chart, RecordKind3.Marker);
        RenderContext2 context = this.chart.__n5feceb66ffc86f38d952786c();
        // At 96 dpi the default size works out as 7 * 96 / 72 = 9.33 before RoundToInt turns it
        // into whole pixels.
        dpi = (context == null) ? 96f : context.__n7902699be42c8a8e46fbbb45();
        this.size = ShapeGeometry2.RoundToInt(7f * dpi / 72f);
    }

    #endregion

    #region 属性
    /// <summary>
    /// Clip and Fill return the same fillStyle object, one typed for internal callers and one as a
    /// FillWriter.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal StrokeStyle Clip()
    {
        return this.fillStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FillWriter Fill()
    {
        return this.fillStyle;
    }


    /// <summary>
    /// Stroke and StrokeSurface likewise expose the one lineStyle object under two types.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ArrowLineStyle Stroke()
    {
        return this.lineStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderWriter StrokeSurface()
    {
        return this.lineStyle;
    }


    /// <summary>
    /// Size is held in pixels; the setter stores its value as given, with no point-to-pixel
    /// conversion.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int Size()
    {
        return this.size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Size(int value)
    {
        this.size = value;
    }


    [System.Runtime.CompilerServices.SpecialName]
    public Alignment3 Shape()
    {
        if (this.kind == AlignmentKind2.None)
        {
            return Alignment3.None;
        }
        return this.shape;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Shape(Alignment3 value)
    {
        this.shape = value;
    }


    /// <summary>
    /// Goes through Shape(), so a kind of None also counts as having no shape.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasShape()
    {
        if (this.Shape() == Alignment3.None)
        {
            return false;
        }
        return true;
    }

    #endregion

    #region 方法

    /// <summary>
    /// Two markers without a shape match whatever their styles; otherwise shape, both styles and
    /// size must agree. other must not be null.
    /// </summary>
    internal bool MatchesOther(FontModel other)
    {
        if (this.HasShape() != other.HasShape())
        {
            return false;
        }
        if (!this.HasShape())
        {
            return true;
        }
        if ((this.Shape() == other.Shape()) && 
            (this.Clip().__n5feceb66ffc86f38d952786c(other.Clip())) && 
            (this.Stroke().__n5feceb66ffc86f38d952786c(other.Stroke())) && 
            (this.Shape() == other.Shape()) && 
            (this.Size() == other.Size()))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only an Automatic shape is replaced, so an explicitly chosen shape survives.
    /// </summary>
    internal void UpdateShape(Alignment3 value)
    {
        if (this.Shape() == Alignment3.Automatic)
        {
            this.Shape(value);
        }
    }

    /// <summary>
    /// Rescales only Automatic markers; for example 12 points at 96 dpi gives 12 * 96 / 72 = 16
    /// pixels.
    /// </summary>
    internal void ApplyFontSize(int points)
    {
        if (this.Shape() == Alignment3.Automatic)
        {
            float dpi;
            RenderContext2 context = this.chart.__n5feceb66ffc86f38d952786c();

            dpi = (context == null) ? 96f : context.__n7902699be42c8a8e46fbbb45();
            this.size = ShapeGeometry2.RoundToInt(points * dpi / 72f);
        }
    }

    internal void DrawAt(float x, float y)
    {
        this.DrawShape(x, y, (float) this.Size());
    }

    /// <summary>
    /// x and y are the marker's centre and markerSize its diameter in pixels; a None shape returns
    /// before anything is built.
    /// </summary>
    internal void DrawShape(float x, float y, float markerSize)
    {
        if (this.Shape() == Alignment3.None)
        {
            return;
        }

        int extent;
        int thickness;

        this.chart.__n5feceb66ffc86f38d952786c();
        float diameter = markerSize;

        // Half the diameter in whole pixels, the distance from centre to each edge for most
        // shapes.
        extent = ShapeGeometry2.RoundToInt(diameter / 2f);
        // Only the Diamond, Square, Triangle and Circle cases add figures to this path.
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        Alignment3 current = this.Shape();
        switch (current)
        {
            case Alignment3.Diamond:
            {
                // Vertices run left, top, right, bottom, each extent away from the centre.
                System.Drawing.PointF[] diamondPoints = new System.Drawing.PointF[4];

                diamondPoints[0].X = x - extent;
                diamondPoints[0].Y = y;
                diamondPoints[1].X = x;
                diamondPoints[1].Y = y - extent;
                diamondPoints[2].X = x + extent;
                diamondPoints[2].Y = y;
                diamondPoints[3].X = x;
                diamondPoints[3].Y = y + extent;
                path.AddPolygon(diamondPoints);
                // The same path goes to the fill style first and then to the line style.
                this.Clip().__n5feceb66ffc86f38d952786c(path);
                this.lineStyle.__n5feceb66ffc86f38d952786c(path);
                return;
            }

            case Alignment3.Square:
                // Moves from the centre to the top-left corner so the 2 * extent square stays
                // centred on the point.
                x -= extent;
                y -= extent;
                path.AddRectangle(new System.Drawing.RectangleF(x, y, (float) (2 * extent), (float) (2 * extent)));
                this.Clip().__n5feceb66ffc86f38d952786c(path);
                this.lineStyle.__n5feceb66ffc86f38d952786c(path);
                return;

            case Alignment3.Triangle:
            {
                // Base lies at y + extent and apex at y - extent, so with y growing downward the
                // triangle points up.
                System.Drawing.PointF[] trianglePoints = new System.Drawing.PointF[3];

                trianglePoints[0].X = x - extent;
                trianglePoints[0].Y = y + extent;
                trianglePoints[1].X = x;
                trianglePoints[1].Y = y - extent;
                trianglePoints[2].X = x + extent;
                trianglePoints[2].Y = y + extent;
                path.AddPolygon(trianglePoints);
                this.Clip().__n5feceb66ffc86f38d952786c(path);
                this.lineStyle.__n5feceb66ffc86f38d952786c(path);
                return;
            }

            // Fills the bounding square, then draws both diagonals.
            case Alignment3.X:
                x -= extent;
                y -= extent;
                this.Clip().__n5feceb66ffc86f38d952786c(new System.Drawing.RectangleF(x, y, (float) (extent * 2), (float) (extent * 2)));
                this.lineStyle.__n5feceb66ffc86f38d952786c(new System.Drawing.PointF(x, y), new System.Drawing.PointF(x + (extent * 2), y + (extent * 2)));
                this.lineStyle.__n5feceb66ffc86f38d952786c(new System.Drawing.PointF(x, y + (extent * 2)), new System.Drawing.PointF(x + (extent * 2), y));
                return;

            // Same two diagonals as X plus a vertical line through the centre.
            case Alignment3.Star:
                x -= extent;
                y -= extent;
                this.Clip().__n5feceb66ffc86f38d952786c(new System.Drawing.RectangleF(x, y, (float) (extent * 2), (float) (extent * 2)));
                this.lineStyle.__n5feceb66ffc86f38d952786c(x, y, x + (extent * 2), y + (extent * 2));
                this.lineStyle.__n5feceb66ffc86f38d952786c(x, y + (extent * 2), x + (extent * 2), y);
                this.lineStyle.__n5feceb66ffc86f38d952786c(x + extent, y, x + extent, y + (extent * 2));
                return;

            case Alignment3.Circle:
                x -= extent;
                y -= extent;
                path.AddEllipse(x, y, (float) (extent * 2), (float) (extent * 2));
                this.Clip().__n5feceb66ffc86f38d952786c(path);
                this.lineStyle.__n5feceb66ffc86f38d952786c(path);
                return;

            // Horizontal and vertical lines through the centre of the bounding square.
            case Alignment3.Plus:
                x -= extent;
                y -= extent;
                this.Clip().__n5feceb66ffc86f38d952786c(new System.Drawing.RectangleF(x, y, (float) (extent * 2), (float) (extent * 2)));
                this.lineStyle.__n5feceb66ffc86f38d952786c(x, y + extent, x + (extent * 2), y + extent);
                this.lineStyle.__n5feceb66ffc86f38d952786c(x + extent, y, x + extent, y + (extent * 2));
                return;

            // A bar extent wide and a quarter of the diameter tall, starting at x; y is raised by
            // half the thickness using integer division.
            case Alignment3.Dot:
                extent = ShapeGeometry2.RoundToInt(diameter / 2f);
                thickness = ShapeGeometry2.RoundToInt(diameter / 4f);
                if (thickness >= 2)
                {
                    y -= thickness / 2;
                }
                else
                {
                    // With thickness 0 or 1, thickness / 2 is 0, so y is only snapped to an
                    // integer; for example y = 10.6 becomes 11.
                    y = (int) ((y - (thickness / 2)) + 0.5);
                }
                break;

            // Width equals the diameter and is centred on x; for diameter 8, extent is 8,
            // thickness 2, x moves left 4 and y up 1.
            case Alignment3.Dash:
                extent = ShapeGeometry2.RoundToInt(diameter);
                thickness = ShapeGeometry2.RoundToInt(diameter / 4f);
                x -= extent / 2;
                y -= thickness / 2;
                break;

            // Any other shape value draws nothing.
            default:
                return;
        }
        // Dot and Dash reach here with the bar's top-left corner, width and height already set.
        this.Clip().__n5feceb66ffc86f38d952786c(new System.Drawing.RectangleF((float) x, (float) y, (float) extent, (float) thickness));
        this.lineStyle.__n5feceb66ffc86f38d952786c(new System.Drawing.RectangleF((float) x, (float) y, (float) extent, (float) thickness));
    }

    #region IDisposable 成员

    /// <summary>
    /// Passes false so the finalizer does not touch the fill style.
    /// </summary>
    ~FontModel()
    {
        this.Dispose6(false);
    }

    public void Dispose()
    {
        this.Dispose6(true);
        // Once disposed here, the finalizer has nothing left to do.
        System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose6(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing && (this.fillStyle != null))
            {
                this.fillStyle.Dispose();
            }
            this.disposed = true;
        }
    }

    #endregion

    #endregion
}
