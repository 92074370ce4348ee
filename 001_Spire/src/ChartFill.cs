// ChartFill: the fill format of the renderer's chart model (a point's, a series' or a label's fill). Written from its
// callers: it makes the System.Drawing brush that fills a box or a path, its colour scaled by a shade factor (1 keeps
// the colour, 0.5 halves each component; the 3-D faces pass 2/3, 0.5, ...). BrushFactory (BrushFactory.cs) hands on
// to it. A fill that is not visible gives no brush. Each value is kept in a field under the names its callers use.
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChartFill
{
    private bool _visible = true;
    private bool _automatic = true;
    private Color _foreColor = Color.Empty;
    private Color _defaultColor = Color.Gray;
    private bool _invertIfNegative;

    internal bool IsVisible() => _visible;
    internal void SetVisible(bool value) => _visible = value;
    internal bool IsAutomatic() => _automatic;
    // The box the fill covers, recorded by a layout that places its shape (a bar's fill).
    private RectangleF _bounds;
    internal void SetBounds(RectangleF bounds) => _bounds = bounds;
    // A point's fill is inherited from its series while it is automatic (no colour of its own).
    internal bool IsInherited => _automatic;
    internal void SetAutomatic(bool value) => _automatic = value;
    internal bool HasCustomColor() => !_foreColor.IsEmpty;
    internal Color GetForeColor() => _foreColor.IsEmpty ? _defaultColor : _foreColor;
    internal void SetForeColor(Color value) => _foreColor = value;
    internal Color GetDefaultColor() => _defaultColor;
    // A colour set by the layout makes the fill solid in that colour.
    internal void SetColor(Color value)
    {
        _foreColor = value;
        _automatic = false;
    }
    internal Color GetColor() => GetForeColor();
    // Solid while the fill is visible, NoFill otherwise (the layouts test it against 0 and NoFill).
    internal ColorSlot GetFillType() => _visible ? ColorSlot.Solid : ColorSlot.NoFill;
    internal ColorSlot FillType() => GetFillType();
    internal bool InvertIfNegative() => _invertIfNegative;
    internal void SetInvertIfNegative(bool value) => _invertIfNegative = value;
    internal void SetDefaultColor(Color value) => _defaultColor = value;

    internal Brush CreateBrush(RectangleF bounds) => CreateBrush(bounds, 1f);

    internal Brush CreateBrush(RectangleF bounds, float shade)
    {
        if (!_visible)
        {
            return null;
        }
        Color c = GetForeColor();
        return new SolidBrush(Color.FromArgb(c.A, Scale(c.R, shade), Scale(c.G, shade), Scale(c.B, shade)));
    }

    internal Brush CreateBrush(GraphicsPath path) => CreateBrush(path.GetBounds(), 1f);
    internal Brush CreateBrush(GraphicsPath path, float shade) => CreateBrush(path.GetBounds(), shade);

    // The names the 3-D layout files give the same step.
    internal Brush vcv(GraphicsPath path) => CreateBrush(path);
    internal Brush vcv(GraphicsPath path, float shade) => CreateBrush(path, shade);
    internal Brush FillPath(GraphicsPath path) => CreateBrush(path);
    internal Brush FillPath(GraphicsPath path, float shade) => CreateBrush(path, shade);
    internal Brush ApplyShade(GraphicsPath path, float shade) => CreateBrush(path, shade);

    private static int Scale(byte component, float shade)
    {
        int value = (int)(component * shade);
        return value < 0 ? 0 : value > 255 ? 255 : value;
    }
}
