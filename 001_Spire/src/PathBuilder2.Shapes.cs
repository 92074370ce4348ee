// PathBuilder2 (this piece): the outline builder of the preset shapes (ShapeBase3), written from its callers, who
// name each step in several ways. A preset
// begins a path (its own width and height, its fill mode and two flags: the second is whether the path is stroked),
// moves, draws lines, elliptic arcs and Bezier curves in that path's coordinates, closes figures and sets the text
// box. Each path becomes a GraphicsPath scaled into the shape's frame. Angles are in 60,000ths of a degree, as in
// GeometryMath2. The other pieces of PathBuilder2 (PathBuilder2.cs, .2.cs) are a record-level point list; they stay
// out of the build.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation;

internal partial class PathBuilder2
{
    private const double AngleUnit = 60000d;

    private readonly ShapeContext context;
    private readonly List<ShapePathFigure> figures = new List<ShapePathFigure>();
    private ShapePathFigure current;
    private double x;
    private double y;
    private GuideSet textBox;

    public PathBuilder2(ShapeContext context)
    {
        this.context = context;
    }

    internal List<ShapePathFigure> Figures
    {
        get { return figures; }
    }

    // ---- begin a path
    public void ᜀ(double width, double height, sprẊ fill, bool flag, bool stroke)
    {
        BeginPath(width, height, ToFillMode(fill), flag, stroke);
    }

    public void ᜀ(double width, double height, PathFillMode fill, bool flag, bool stroke)
    {
        BeginPath(width, height, fill, flag, stroke);
    }

    public void BeginPath(double width, double height, PathFillMode fill, bool flag, bool stroke)
    {
        ShapeExtent frame = context.ᜂ();
        current = new ShapePathFigure(fill, stroke,
            width > 0d ? frame.Width() / width : 1d,
            height > 0d ? frame.Height() / height : 1d);
        figures.Add(current);
        x = 0d;
        y = 0d;
    }

    public void Add(double width, double height, PathFillMode fill, bool flag, bool stroke) { BeginPath(width, height, fill, flag, stroke); }
    public void AddPath(double width, double height, PathFillMode fill, bool flag, bool stroke) { BeginPath(width, height, fill, flag, stroke); }
    public void erc(double width, double height, sprẊ fill, bool flag, bool stroke) { ᜀ(width, height, fill, flag, stroke); }
    public void StartPath(double width, double height, PathFillMode fill, bool flag, bool stroke) { BeginPath(width, height, fill, flag, stroke); }
    public void Initialize(double width, double height, PathFillMode fill, bool flag, bool stroke) { BeginPath(width, height, fill, flag, stroke); }
    public void AddFigure(double width, double height, PathFillMode fill, bool flag, bool stroke) { BeginPath(width, height, fill, flag, stroke); }

    // ---- move (starts a new figure in the path)
    public void ᜀ(double x, double y)
    {
        Path().StartFigure();
        this.x = x;
        this.y = y;
    }

    public void MoveTo(double x, double y) { ᜀ(x, y); }
    public void PathMoveTo(double x, double y) { ᜀ(x, y); }
    public void erb(double x, double y) { ᜀ(x, y); }

    // ---- line
    public void ᜁ(double x, double y)
    {
        Path().AddLine(Map(this.x, this.y), Map(x, y));
        this.x = x;
        this.y = y;
    }

    public void LineTo(double x, double y) { ᜁ(x, y); }
    public void Add(double x, double y) { ᜁ(x, y); }
    public void erc(double x, double y) { ᜁ(x, y); }

    // ---- elliptic arc from the current point. Every version's arc step takes the height radius first (the pie wedge
    // passes the frame's height, then its width, for its quarter of the ellipse that fills the frame).
    public void ᜀ(double heightRadius, double widthRadius, double startAngle, double swingAngle)
    {
        ArcTo(heightRadius, widthRadius, startAngle, swingAngle);
    }

    public void Add(double heightRadius, double widthRadius, double startAngle, double swingAngle) { ArcTo(heightRadius, widthRadius, startAngle, swingAngle); }
    public void erc(double heightRadius, double widthRadius, double startAngle, double swingAngle) { ArcTo(heightRadius, widthRadius, startAngle, swingAngle); }

    public void ArcTo(double heightRadius, double widthRadius, double startAngle, double swingAngle)
    {
        // The current point lies on the ellipse at startAngle; the arc ends at startAngle + swingAngle.
        double start = startAngle / AngleUnit * Math.PI / 180d;
        double end = (startAngle + swingAngle) / AngleUnit * Math.PI / 180d;
        double sx, sy, ex, ey;
        EllipsePoint(widthRadius, heightRadius, start, out sx, out sy);
        EllipsePoint(widthRadius, heightRadius, end, out ex, out ey);
        double cx = x - sx;
        double cy = y - sy;
        if (widthRadius > 0d && heightRadius > 0d && swingAngle != 0d)
        {
            PointF topLeft = Map(cx - widthRadius, cy - heightRadius);
            PointF bottomRight = Map(cx + widthRadius, cy + heightRadius);
            Path().AddArc(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y,
                (float)(startAngle / AngleUnit), (float)(swingAngle / AngleUnit));
        }
        x = cx + ex;
        y = cy + ey;
    }

    // The point of an ellipse (centered at 0) that lies in the direction of a visual angle.
    private static void EllipsePoint(double widthRadius, double heightRadius, double angle, out double px, out double py)
    {
        double c = Math.Cos(angle);
        double s = Math.Sin(angle);
        double d = Math.Sqrt(heightRadius * c * heightRadius * c + widthRadius * s * widthRadius * s);
        double r = d > 0d ? widthRadius * heightRadius / d : 0d;
        px = r * c;
        py = r * s;
    }

    // ---- curves
    public void ᜀ(DoublePoint control, DoublePoint end)
    {
        // A quadratic curve drawn as the cubic curve that matches it.
        double c1x = x + 2d / 3d * (control.X() - x);
        double c1y = y + 2d / 3d * (control.Y() - y);
        double c2x = end.X() + 2d / 3d * (control.X() - end.X());
        double c2y = end.Y() + 2d / 3d * (control.Y() - end.Y());
        Path().AddBezier(Map(x, y), Map(c1x, c1y), Map(c2x, c2y), Map(end.X(), end.Y()));
        x = end.X();
        y = end.Y();
    }

    public void CubicBezierTo(DoublePoint control1, DoublePoint control2, DoublePoint end)
    {
        Path().AddBezier(Map(x, y), Map(control1.X(), control1.Y()), Map(control2.X(), control2.Y()), Map(end.X(), end.Y()));
        x = end.X();
        y = end.Y();
    }

    // ---- close the figure
    public void ᜄ()
    {
        Path().CloseFigure();
    }

    public void Close() { ᜄ(); }
    public void PathClose() { ᜄ(); }
    public void ere() { ᜄ(); }

    // ---- the text box
    public void ᜀ(GuideSet box)
    {
        textBox = box;
    }

    public void SetTextRect(GuideSet box) { ᜀ(box); }
    public void SetTextRectangle(GuideSet box) { ᜀ(box); }
    public void SetTextBounds(GuideSet box) { ᜀ(box); }
    public void Add(GuideSet box) { ᜀ(box); }
    public void erc(GuideSet box) { ᜀ(box); }

    internal GuideSet TextBox
    {
        get { return textBox; }
    }

    private GraphicsPath Path()
    {
        if (current == null)
        {
            ShapeExtent frame = context.ᜂ();
            BeginPath(frame.Width(), frame.Height(), PathFillMode.Normal, false, true);
        }
        return current.Path;
    }

    private PointF Map(double px, double py)
    {
        return new PointF((float)(px * current.ScaleX), (float)(py * current.ScaleY));
    }

    // sprẊ is the fill mode under its obfuscated names. The presets show its two ends: ᜀ fills the outline and ᜅ
    // leaves it unfilled (a callout's line paths); between them stand the shaded modes.
    private static PathFillMode ToFillMode(sprẊ fill)
    {
        switch (fill)
        {
            case sprẊ.ᜀ: return PathFillMode.Normal;
            case sprẊ.ᜁ: return PathFillMode.LightenLess;
            case sprẊ.ᜂ: return PathFillMode.Lighten;
            case sprẊ.ᜃ: return PathFillMode.DarkenLess;
            case sprẊ.ᜄ: return PathFillMode.Darken;
            default: return PathFillMode.None;
        }
    }
}

// One path of a preset shape: its outline in frame coordinates, how it is filled and whether it is stroked.
internal sealed class ShapePathFigure
{
    internal readonly GraphicsPath Path = new GraphicsPath();
    internal readonly PathFillMode Fill;
    internal readonly bool Stroke;
    internal readonly double ScaleX;
    internal readonly double ScaleY;

    internal ShapePathFigure(PathFillMode fill, bool stroke, double scaleX, double scaleY)
    {
        Fill = fill;
        Stroke = stroke;
        ScaleX = scaleX;
        ScaleY = scaleY;
    }
}

// The fill mode of a preset path under its obfuscated names (see PathBuilder2.ToFillMode).
internal enum sprẊ
{
    ᜀ,
    ᜁ,
    ᜂ,
    ᜃ,
    ᜄ,
    ᜅ
}

// A preset shape's text box: left, top, right and bottom in the shape's own box.
internal sealed class GuideSet
{
    internal readonly double Left;
    internal readonly double Top;
    internal readonly double Right;
    internal readonly double Bottom;

    internal GuideSet(double left, double top, double right, double bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }
}
