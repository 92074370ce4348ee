/*
 * Draws a callout shape. Format reads the element's bounds and merges up to four adjust values
 * from the shape's list into the defaults. It passes them, with the static point, path, handle and
 * inscribe tables, to a PathGeometry. A ShapePainter built from the element's colours then draws
 * that geometry into the shared graphics, and the base class adds its decoration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

class PolygonShape : ShapePainter2
{
    internal const int MinInt = -2147483648;
    static readonly Point[] defaultConnectionSites = new Point[]{
    new Point(0, 0),
    new Point(21600, 0),
    new Point(21600, 21600),
    new Point(0, 21600),
    new Point(0, 0),
    new Point(int.MinValue, -2147483647),
    new Point(-2147483646, -2147483645),
    new Point(-2147483646, 0),
    new Point(-2147483646, 21600)};
    static readonly ushort[] defaultPath = new ushort[] { 4, 24576, 32784, 1, 43520, 32768, 1, 43520, 32803 };
    static readonly Point[] defaultPathCoordinates = new Point[]{
    new Point(10800, 0),
    new Point(0, 10800),
    new Point(10800, 21600),
    new Point(21600, 10800),
    new Point(int.MinValue, -2147483647)};
    static readonly Handle[] defaultHandles = new Handle[]{
    new Handle(8192, 327, 0, 0),
    new Handle(8192, 328, 0, 0),
    new Handle(8192, 329, 0, 0),
    new Handle(8192, 330, 0, 0),
    new Handle(8192, 331, 0, 0),
    new Handle(8192, 332, 0, 0),
    new Handle(8192, 333, 0, 0),
    new Handle(8192, 334, 0, 0)};
    static readonly ArcGuide[] defaultInscribe = new ArcGuide[]{new ArcGuide(0, 0, 21600, 21600)};
    /// <summary>
    /// These adjust values are passed to PathGeometry. They start at the same defaults Format uses
    /// and are replaced only when the element's adjust list is non-empty, so an empty list keeps
    /// whatever an earlier Format call stored.
    /// </summary>
    int[] adjusts=new int[] {-8280, 24300, -1800, 4050} ;
    internal PolygonShape(RenderContext container, float left, float top, ShapeStyle2 gf)
        : base(container, left, top, gf)
    { 
    }

    internal override void Format()
    {
        // Bounds are truncated to whole pixels, so a width of 99.7 becomes 99 for both the painter
        // and the drawing rectangle.
        int left =(int)element.Left;
        int top =(int)element.Top;
        int width =(int)element.Width;
        int height =(int)element.Height;
        RectangleF rect =new RectangleF(left, top, width, height);
        graphics.ResetTransform();
        graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        ArrayList guidList = element.Shape.AVListItem;
        // Each adjust the list does not supply keeps its default from here.
        int adj1 = -8280;
        int adj2 = 24300;
        int adj3 = -1800;
        int adj4 = 4050;
        if (guidList.Count > 0)
        {
            IEnumerator enumerator1 = guidList.GetEnumerator();
            try
            {
                while (enumerator1.MoveNext())
                {
                    AdjustValue guid = (AdjustValue)enumerator1.Current;
                    // Only ids 327 to 330 are read, although the handles refer to 327 through 334,
                    // and other entries are skipped. A list holding just 328 = 12000 yields
                    // {-8280, 12000, -1800, 4050}.
                    if (guid.PropertyId() == 327)
                        adj1 = Convert.ToInt32(guid.Value());
                    else if (guid.PropertyId() == 328)
                    {
                        adj2 = Convert.ToInt32(guid.Value());
                    }
                    else if (guid.PropertyId() == 329)
                    {
                        adj3 = Convert.ToInt32(guid.Value());
                    }
                    else if (guid.PropertyId() == 330)
                    {
                        adj4 = Convert.ToInt32(guid.Value());
                    }
                }
            }
            finally
            {
                // The non-generic enumerator is disposed only when it implements IDisposable.
                IDisposable disposable1 =(enumerator1 as IDisposable);
                if (disposable1 != null)
                {
                    disposable1.Dispose();
                }
            }
            adjusts = new int[] { adj1, adj2, adj3, adj4 };
        }
        PathGeometry geom = new PathGeometry(defaultConnectionSites, defaultPath, defaultHandles, adjusts, defaultInscribe, 21600, 21600, int.MinValue, int.MinValue, defaultPathCoordinates);
        // An empty background fill is set to white before the painter reads its colour, and this
        // change stays on the element.
        if (element.BackgroundFill.IsEmpty)
        {
            element.BackgroundFill.Color = Color.White;
        }
        ShapePainter gp = new ShapePainter(ShapeKind3.AccentCallout1, left, top, width, height, element.ShapeGraphicFormat.FillColor, element.ShapeGraphicFormat.LineColor, element.BackgroundFill.Color, geom);
        gp.SetFlipAngle((float)element.FlipAngle);
        gp.DrawGeometry(graphics, element, rect);
        base.RenderDecoration();
    }
}
