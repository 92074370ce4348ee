// BrushFactory: builds the System.Drawing brush that fills a box of the chart from the model's fill format
// (ChartFill). Written from its callers: ahyg, ath, ahym, CreateBrush and Create are the names its callers give the
// one step (the fill, the box it covers, an optional shade factor); FillRectangle fills a box with it.
using System.Drawing;

internal static class BrushFactory
{
    internal static Brush CreateBrush(ChartFill fill, RectangleF bounds) => fill?.CreateBrush(bounds);
    internal static Brush CreateBrush(ChartFill fill, RectangleF bounds, float shade) => fill?.CreateBrush(bounds, shade);
    internal static Brush CreateBrush(ChartFill fill, RectangleF bounds, bool inverted) => Create(fill, bounds, inverted);
    internal static Brush ahyg(ChartFill fill, RectangleF bounds) => CreateBrush(fill, bounds);
    internal static Brush ahyg(ChartFill fill, RectangleF bounds, float shade) => CreateBrush(fill, bounds, shade);
    internal static Brush ath(ChartFill fill, RectangleF bounds) => CreateBrush(fill, bounds);
    internal static Brush ath(ChartFill fill, RectangleF bounds, float shade) => CreateBrush(fill, bounds, shade);
    internal static Brush ahym(ChartFill fill, RectangleF bounds) => CreateBrush(fill, bounds);
    internal static Brush ahym(ChartFill fill, RectangleF bounds, float shade) => CreateBrush(fill, bounds, shade);
    internal static Brush Create(ChartFill fill, RectangleF bounds) => CreateBrush(fill, bounds);
    // An inverted fill (a negative value drawn with the series' invert-if-negative setting) is white.
    internal static Brush Create(ChartFill fill, RectangleF bounds, bool inverted)
    {
        if (inverted && fill != null && fill.IsVisible())
        {
            return new SolidBrush(Color.White);
        }
        return CreateBrush(fill, bounds);
    }

    internal static void FillRectangle(RenderContext context, RectangleF bounds, ChartFill fill)
    {
        Brush brush = CreateBrush(fill, bounds);
        if (brush != null)
        {
            context.FillRectangle(brush, bounds);
        }
    }
}
