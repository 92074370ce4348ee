// ChartMarker: the marker of a point or a series of the renderer's chart model (line, scatter and radar charts): its
// symbol, its size in pixels, its fill and its border. Written from its callers (the line layouts read it from a point's
// ajub()/GetMarker(), the series' marker defaults set its symbol and colours); ShapeDrawer2 draws it.
internal class ChartMarker
{
    private ShapeKind3 _style = ShapeKind3.Automatic;
    private float _size = 7f;
    private ChartFill _fill;
    private LabelFormat _border;

    internal ShapeKind3 GetStyle() => _style;
    internal void SetStyle(ShapeKind3 value) => _style = value;
    // Whether a symbol is drawn.
    internal bool avoz() => _style != ShapeKind3.None;
    internal float GetSize() => _size;
    internal void SetSize(float value) => _size = value;
    internal float __nd4735e3a265e16eee03f5971() => _size;
    internal ChartFill GetFill() => _fill ??= new ChartFill();
    internal LabelFormat GetBorder() => _border ??= new LabelFormat();
}
