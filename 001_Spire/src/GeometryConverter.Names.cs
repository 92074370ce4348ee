// The names that the chart renderer's files give GeometryConverter's steps: they call it PathConverter and
// PathHelper (GlobalUsings.Chart.cs); amfa, amfg and GetBounds give a path's (or a box's) bounds, amfb and Copy
// copy a box or a size. Each hands on to the step it names.
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GeometryConverter
{
    internal static RectangleF amfa(GraphicsPath path) => GetPathBounds(path);
    internal static RectangleF amfa(Rectangle rect) => ToRectangleF(rect);
    internal static RectangleF amfg(GraphicsPath path) => GetPathBounds(path);
    internal static RectangleF GetBounds(GraphicsPath path) => GetPathBounds(path);
    internal static Rectangle amfb(Rectangle rect) => CloneRect(rect);
    internal static Size amfb(Size size) => CloneSize(size);
    internal static Rectangle Copy(Rectangle rect) => CloneRect(rect);
    internal static Size Copy(Size size) => CloneSize(size);
}
