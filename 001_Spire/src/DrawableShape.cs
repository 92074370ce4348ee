/// <summary>
/// Holds the fill, outline, marker kind and pixel size of a chart marker, and draws the marker
/// centred on a point. The constructor builds marker-style fill and outline objects from the model
/// and owner, and sets a default size of 7 points converted to pixels at the render context's DPI,
/// or 96 DPI when there is no context. Kind doubles as the visibility switch, and IsVisible,
/// IsEquivalentTo and DrawShape all read it. ChangeKind and UpdatePixelSize only take effect while
/// the kind is Auto. DrawAt passes the stored pixel size to DrawShape, which builds a path or
/// rectangle for each kind and hands it first to the fill, then to the outline.
/// </summary>
internal class DrawableShape : ShapeBase
{
    private ChartModel2 model;

    private Fill2 fill;

    private OutlineFormat outline;

    private int pixelSize;

    private ChartFlag kind;

    private object owner;

    /// <summary>
    /// Starts as Solid; when it is None, Kind reports None whatever kind is stored, so the marker
    /// counts as invisible and nothing is drawn.
    /// </summary>
    private BorderStyle2 borderStyle = BorderStyle2.Solid;

    internal DrawableShape(ChartModel2 model, object owner)
    {
        this.model = model;
        this.owner = owner;
        // Must run after model and owner are assigned, since it passes both to the fill and reads
        // the model's render context.
        this.Initialize();
    }

    private void Initialize()
    {
        this.fill = new Fill2(this.model, this.owner, FillStyle.Marker);
        this.outline = new OutlineFormat(this.model, OutlineStyle.Marker);
        RenderContext2 context = this.model.RenderContext();
        float dpi = (context != null) ? context.Dpi() : 96f;
        // At 96 DPI, 7 * 96 / 72 gives 9.33 pixels before rounding to an integer.
        this.pixelSize = MathHelper.Round((double)(7f * dpi / 72f));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Fill2 Fill()
    {
        return this.fill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IFill FillView()
    {
        return this.fill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal OutlineFormat Outline()
    {
        return this.outline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IOutline OutlineView()
    {
        return this.outline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int PixelSize()
    {
        return this.pixelSize;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPixelSize(int size)
    {
        this.pixelSize = size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ChartFlag Kind()
    {
        // The border style check comes first, so a stored kind such as Circle still reads as None
        // while the border style is None.
        if (this.borderStyle == BorderStyle2.None)
        {
            return ChartFlag.None;
        }
        return this.kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetKind(ChartFlag kind)
    {
        this.kind = kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsVisible()
    {
        return this.Kind() != ChartFlag.None;
    }

    internal bool IsEquivalentTo(DrawableShape other)
    {
        // Visibility is compared first, so one visible and one hidden marker are never equal.
        if (this.IsVisible() != other.IsVisible())
        {
            return false;
        }
        if (!this.IsVisible())
        {
            // Two hidden markers count as equal whatever their fill, outline or size.
            return true;
        }
        if (this.Kind() != other.Kind())
        {
            return false;
        }
        if (!this.Fill().IsEquivalentTo(other.Fill()))
        {
            return false;
        }
        if (!this.Outline().IsEquivalentTo(other.Outline()))
        {
            return false;
        }
        if (this.Kind() != other.Kind())
        {
            return false;
        }
        return this.PixelSize() == other.PixelSize();
    }

    internal void ChangeKind(ChartFlag kind)
    {
        // Only an Auto marker takes the new kind. Once it is set, the kind is no longer Auto, so
        // later calls do nothing.
        if (this.Kind() != ChartFlag.Auto)
        {
            return;
        }
        this.SetKind(kind);
    }

    internal void UpdatePixelSize(int points)
    {
        // Size is recomputed only for Auto markers. For example, 10 points at 144 DPI gives 10 *
        // 144 / 72 = 20 pixels.
        if (this.Kind() != ChartFlag.Auto)
        {
            return;
        }
        RenderContext2 context = this.model.RenderContext();
        float dpi = (context != null) ? context.Dpi() : 96f;
        this.pixelSize = MathHelper.Round((double)(points * dpi / 72f));
    }

    internal void DrawAt(float x, float y)
    {
        this.DrawShape(x, y, (float)this.PixelSize());
    }

    internal void DrawShape(float x, float y, float size)
    {
        // x and y are the marker's centre and size is its full extent in pixels.
        if (this.Kind() == ChartFlag.None)
        {
            return;
        }
        // Half the size, rounded to a whole pixel; a size of 10 gives 5, so most shapes span 10
        // pixels around the centre.
        int half = MathHelper.Round((double)(size / 2f));
        int width;
        int height;
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        ChartFlag shapeKind = this.Kind();
        switch (shapeKind)
        {
            case ChartFlag.Diamond:
            {
                // The vertices sit left, top, right and bottom of the centre, each half a size
                // away.
                System.Drawing.PointF[] points = new System.Drawing.PointF[4];
                points[0].X = x - half;
                points[0].Y = y;
                points[1].X = x;
                points[1].Y = y - half;
                points[2].X = x + half;
                points[2].Y = y;
                points[3].X = x;
                points[3].Y = y + half;
                graphicsPath.AddPolygon(points);
                this.Fill().Draw(graphicsPath);
                this.outline.Draw(graphicsPath);
                return;
            }
            case ChartFlag.Square:
                // Moves from the centre to the top-left corner, because RectangleF is placed by
                // its corner.
                x -= half;
                y -= half;
                graphicsPath.AddRectangle(new System.Drawing.RectangleF(x, y, (float)(2 * half), (float)(2 * half)));
                this.Fill().Draw(graphicsPath);
                this.outline.Draw(graphicsPath);
                return;
            case ChartFlag.Triangle:
            {
                System.Drawing.PointF[] points = new System.Drawing.PointF[3];
                // Screen y grows downward, so the base lies at y + half and the apex at y - half,
                // giving an upward-pointing triangle.
                points[0].X = x - half;
                points[0].Y = y + half;
                points[1].X = x;
                points[1].Y = y - half;
                points[2].X = x + half;
                points[2].Y = y + half;
                graphicsPath.AddPolygon(points);
                this.Fill().Draw(graphicsPath);
                this.outline.Draw(graphicsPath);
                return;
            }
            case ChartFlag.X:
                x -= half;
                y -= half;
                // Fills the bounding square, then the outline draws its two diagonals as the
                // cross.
                this.Fill().Draw(new System.Drawing.RectangleF(x, y, (float)(half * 2), (float)(half * 2)));
                this.outline.DrawLine(new System.Drawing.PointF(x, y), new System.Drawing.PointF(x + half * 2, y + half * 2));
                this.outline.DrawLine(new System.Drawing.PointF(x, y + half * 2), new System.Drawing.PointF(x + half * 2, y));
                return;
            case ChartFlag.Star:
                x -= half;
                y -= half;
                this.Fill().Draw(new System.Drawing.RectangleF(x, y, (float)(half * 2), (float)(half * 2)));
                // Two diagonals plus a vertical centre line form the star.
                this.outline.DrawLine(x, y, x + half * 2, y + half * 2);
                this.outline.DrawLine(x, y + half * 2, x + half * 2, y);
                this.outline.DrawLine(x + half, y, x + half, y + half * 2);
                return;
            case ChartFlag.Circle:
                x -= half;
                y -= half;
                graphicsPath.AddEllipse(x, y, (float)(half * 2), (float)(half * 2));
                this.Fill().Draw(graphicsPath);
                this.outline.Draw(graphicsPath);
                return;
            case ChartFlag.Plus:
                x -= half;
                y -= half;
                this.Fill().Draw(new System.Drawing.RectangleF(x, y, (float)(half * 2), (float)(half * 2)));
                // One horizontal and one vertical line through the centre form the plus.
                this.outline.DrawLine(x, y + half, x + half * 2, y + half);
                this.outline.DrawLine(x + half, y, x + half, y + half * 2);
                return;
            case ChartFlag.Dot:
                // The width is half the size and the height a quarter; x is not shifted, so the
                // bar starts at the centre. For size 12 the bar is 6 by 3.
                width = MathHelper.Round((double)(size / 2f));
                height = MathHelper.Round((double)(size / 4f));
                if (height >= 2)
                {
                    // With a height of 3, integer division moves y up by 1.
                    y -= height / 2;
                }
                else
                {
                    // Heights of 0 or 1 halve to 0, so this only rounds y to a whole pixel by
                    // adding 0.5 and truncating.
                    y = (int)(y - height / 2 + 0.5);
                }
                this.Fill().Draw(new System.Drawing.RectangleF(x, y, (float)width, (float)height));
                this.outline.Draw(new System.Drawing.RectangleF(x, y, (float)width, (float)height));
                return;
            case ChartFlag.Dash:
                width = MathHelper.Round((double)size);
                // A full-width bar a quarter as tall, centred both ways; size 12 gives 12 by 3,
                // shifted left by 6 and up by 1.
                height = MathHelper.Round((double)(size / 4f));
                x -= width / 2;
                y -= height / 2;
                this.Fill().Draw(new System.Drawing.RectangleF(x, y, (float)width, (float)height));
                this.outline.Draw(new System.Drawing.RectangleF(x, y, (float)width, (float)height));
                return;
            case ChartFlag.Picture:
            {
                System.Drawing.Image image = this.FillView().PictureFill().Picture().Image();
                // The picture is drawn at 80% of its width and 70% of its height, centred on the
                // point, with no outline.
                width = (int)(image.Width * 0.8);
                height = (int)(image.Height * 0.7);
                x -= width / 2;
                y -= height / 2;
                this.Fill().Draw(new System.Drawing.RectangleF(x, y, (float)width, (float)height));
                return;
            }
            default:
                // Any other kind draws nothing.
                return;
        }
    }
}
