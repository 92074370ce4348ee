// LabelFormat: the line format of the renderer's chart model (an axis line, gridlines, a series line, a point's
// border, drop and high-low lines). Written from its callers: StrokeDrawing (also named PenFactory and LineDrawer,
// see GlobalUsings.Chart.cs) builds its pen from it, and a line that is not visible draws nothing. The renderer's
// files also name it ShapeFormat2 (StrokeDrawing.cs; pointed here: the document's ShapeFormat2 is another class).
// Each value is kept in a field and read under the names its callers use; a value that nothing sets keeps its default.
using System.Drawing;

internal class LabelFormat
{
    private bool _visible = true;
    private Color _color = Color.Black;
    private double _width = 1d;
    private ColorSlot _dashType = ColorSlot.Solid;
    // The segments a layout places for this line (series lines between stacked bars, grid rings), in order: each is a
    // PointF[2] of its two ends.
    internal readonly System.Collections.ArrayList Lines = new System.Collections.ArrayList();

    internal void AddLine(PointF start, PointF end) => Lines.Add(new PointF[] { start, end });
    internal void Add(PointF start, PointF end) => AddLine(start, end);
    internal void __n5feceb66ffc86f38d952786c(PointF start, PointF end) => AddLine(start, end);

    // Whether the line is drawn (avpg is the name most layout files use).
    internal bool IsVisible() => _visible;
    internal bool avpg() => _visible;
    internal bool tde() => _visible;
    internal void SetVisible(bool value) => _visible = value;
    internal bool HasFill => _visible;

    internal Color FillColor
    {
        get => _color;
        set => _color = value;
    }

    // The width and the dash type stand on the format itself; StrokeDrawing reads them through Format.
    internal LabelFormat Format => this;

    internal float GetWidth() => (float)_width;
    // The box the line borders, recorded by a layout that places its shape (a bar's border).
    private RectangleF _bounds;
    internal void SetBounds(RectangleF bounds) => _bounds = bounds;
    internal ColorSlot GetFillType() => _visible ? ColorSlot.Solid : ColorSlot.NoFill;
    internal void SetColor(Color value) => _color = value;
    internal Color GetColor() => _color;
    // The series-line steps of the curve layouts: a colour set, and the pen that strokes a path.
    internal void tcw(Color value) => _color = value;
    internal Pen tcw(System.Drawing.Drawing2D.GraphicsPath path) => StrokeDrawing.CreatePen(this);
    internal Pen tdc(System.Drawing.Drawing2D.GraphicsPath path) => StrokeDrawing.CreatePen(this);
    internal LabelFormat Clone() => (LabelFormat)MemberwiseClone();
    // Whether another line format strokes alike (visibility, colour, width and dash).
    internal bool IsSameAs(LabelFormat other) => other != null && _visible == other._visible && _color == other._color && _width == other._width && _dashType == other._dashType;

    internal double Width
    {
        get => _width;
        set => _width = value;
    }

    internal ColorSlot DashType
    {
        get => _dashType;
        set => _dashType = value;
    }
}
