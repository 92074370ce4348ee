/*
 * Provides two drawable shapes. AdjustableShape describes its outline on a fixed 21600-by-21600
 * unit grid using static tables of vertices, path commands, connection points and guides. On each
 * Dispatch it merges any matching format entries into eight adjustment values, builds a
 * CustomGeometry from them and passes it to a ShapeDrawer with the bounds, page size, line brush
 * and rotation. TrapezoidShape instead returns a four-point polygon fitted to a given rectangle,
 * with the side inset taken from the first format entry and the narrow edge chosen by orientation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AdjustableShape : ShapeBase
{
    internal const int MinCoordinate = int.MinValue;

    private static readonly Point[] _vertices;
    private static readonly ushort[] _xfrms;
    private static readonly Point[] _connectionPoints;
    private static readonly GuideDefinition[] _guides;
    private static readonly PathRange[] _rect;

    /// <summary>
    /// Current adjustment values handed to the geometry. They start equal to the defaults in
    /// Dispatch and are rebuilt there whenever the format has any entries.
    /// </summary>
    private int[] _adjustmentVals = { 23400, 24400, 25200, 
		21600,25200,4050,23400,4050};

    internal AdjustableShape(RenderContext container, float x, float y, ShapeFormat properties)
        : base(container, x, y, properties)
    {
    }

    static AdjustableShape()
    {
        _vertices = new Point[11];
        _vertices[0] = new Point(0, 0);
        _vertices[1] = new Point(21600, 0);
        _vertices[2] = new Point(21600, 21600);
        _vertices[3] = new Point(0, 21600);
        _vertices[4] = new Point(0, 0);
        _vertices[5] = new Point(int.MinValue, -2147483647);
        _vertices[6] = new Point(-2147483646, -2147483645);
        _vertices[7] = new Point(-2147483644, -2147483643);
        _vertices[8] = new Point(-2147483642, -2147483641);
        _vertices[9] = new Point(-2147483642, 0);
        _vertices[10] = new Point(-2147483642, 21600);
        _xfrms = new ushort[]    { 4, 24576, 32768, 
        3, 43520, 32768, 1, 43520, 32803 };
        _connectionPoints = new Point[5];
        _connectionPoints[0] = new Point(10800, 0);
        _connectionPoints[1] = new Point(0, 10800);
        _connectionPoints[2] = new Point(10800, 21600);
        _connectionPoints[3] = new Point(21600, 10800);
        _connectionPoints[4] = new Point(int.MinValue, -2147483647);
        _guides = new GuideDefinition[8];
        // The eight guides refer to property ids 327 through 334, the same ids Dispatch reads from
        // the format entries.
        _guides[0] = new GuideDefinition(8192, 327, 0, 0);
        _guides[1] = new GuideDefinition(8192, 328, 0, 0);
        _guides[2] = new GuideDefinition(8192, 329, 0, 0);
        _guides[3] = new GuideDefinition(8192, 330, 0, 0);
        _guides[4] = new GuideDefinition(8192, 331, 0, 0);
        _guides[5] = new GuideDefinition(8192, 332, 0, 0);
        _guides[6] = new GuideDefinition(8192, 333, 0, 0);
        _guides[7] = new GuideDefinition(8192, 334, 0, 0);

        _rect = new PathRange[1];
        // The single path rectangle spans the whole 0 to 21600 grid, so it covers the full shape.
        _rect[0] = new PathRange(0, 0, 21600, 21600);
    }

    internal override void Dispatch()
    {
        // Bounds are truncated to whole units before drawing.
        int left = (int)ArcConstants.GetLeft();
        int top = (int)ArcConstants.GetTop();
        int width = (int)ArcConstants.GetWidth();
        int height = (int)ArcConstants.GetHeight();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        Canvas.Prepare();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        ArrayList properties = ArcConstants.Format.Entries;
        // Each local starts at its default, so a format that sets only some ids leaves the others
        // at their defaults.
        int adjust1 = 23400;
        int adjust2 = 24400;
        int adjust3 = 25200;
        int adjust4 = 21600;
        int adjust5 = 25200;
        int adjust6 = 4050;
        int adjust7 = 23400;
        int adjust8 = 4050;
        // With no entries, _adjustmentVals keeps whatever values it already holds.
        if (properties.Count > 0)
        {
            IEnumerator ie = properties.GetEnumerator();
            while (ie.MoveNext())
            {
                // Every entry is cast to AdjustValue, so an entry of any other type throws
                // InvalidCastException.
                AdjustValue pe = (AdjustValue)ie.Current;
                // Ids outside 327 to 334 are ignored. If an id appears twice, the later entry
                // wins.
                switch (pe.GetPropId())
                {
                    case 327:
                        adjust1 = Convert.ToInt32(pe.GetPropValue());
                        break;
                    case 328:
                        adjust2 = Convert.ToInt32(pe.GetPropValue());
                        break;
                    case 329:
                        adjust3 = Convert.ToInt32(pe.GetPropValue());
                        break;
                    case 330:
                        adjust4 = Convert.ToInt32(pe.GetPropValue());
                        break;
                    case 331:
                        adjust5 = Convert.ToInt32(pe.GetPropValue());
                        break;
                    case 332:
                        adjust6 = Convert.ToInt32(pe.GetPropValue());
                        break;
                    case 333:
                        adjust7 = Convert.ToInt32(pe.GetPropValue());
                        break;
                    case 334:
                        adjust8 = Convert.ToInt32(pe.GetPropValue());
                        break;
                }
            }
            _adjustmentVals = new int[] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
        }
        // Geometry coordinates are read against a 21600-by-21600 grid, which the drawer maps onto
        // the bounds.
        CustomGeometry geometry = new CustomGeometry(_vertices, _xfrms, _guides, _adjustmentVals, _rect,
            21600, 21600, int.MinValue, int.MinValue, _connectionPoints);
        // A line left at its default is switched to white before its brush is taken for the
        // drawer.
        if (ArcConstants.GetLine().IsDefault())
        {
            ArcConstants.GetLine().SetColor(Color.White);
        }
        ShapeDrawer picture = new ShapeDrawer(ShapeKind2.AccentBorderCallout3,
            left, top, width, height,
            ArcConstants.GetPageSize().GetWidth(),
            ArcConstants.GetPageSize().GetHeight(),
            ArcConstants.GetLine().GetBrush(), geometry);
        picture.SetRotation((float)(ArcConstants.GetRotation()));
        picture.Render(Canvas, ArcConstants, bounds);
        // The shape is disposed straight after rendering, so Dispatch finishes with it.
        base.Dispose();
    }
}
internal class TrapezoidShape : ShapeBase
{
    internal TrapezoidShape(RenderContext container, float x, float y, ShapeFormat properties)
        : base(container, x, y, properties)
    {
    }

    internal override GraphicsPath GetNativePath(RectangleF rect)
    {
        float left = rect.X;
        float top = rect.Y;
        float w = rect.Width;
        float h = rect.Height;
        PointF[] pts = new PointF[4];
        float adjust = 0;
        // Only the first entry is read, whatever its property id. Its value is treated as a
        // fraction of 21600 of the width.
        if (ArcConstants.Format.Entries.Count > 0)
        {
            // For example, a value of 5400 on a rectangle 200 wide gives 200 * 5400 / 21600 = 50
            // units of inset on each side.
            adjust = rect.Width * (Convert.ToSingle(((AdjustValue)ArcConstants.Format.Entries[0]).GetPropValue()) / 21600f);
        }
        else
        {
            // With no entries, the inset is a fixed fraction of the width, about 25.5 on a
            // rectangle 100 wide.
            adjust = rect.Width * 0.2549537f;
        }
        // Orientations 1 and 4 put the full width on top and the narrow edge at the bottom.
        // Orientations 2 and 3 do the reverse. Any other value leaves all four points at the
        // origin.
        switch (ArcConstants.Orientation)
        {
            case 1:
            case 4:
                {
                    pts[0] = new PointF(left, top);
                    pts[1] = new PointF(left + w, top);
                    // The bottom corners move inward by the inset. An inset above half the width
                    // makes the bottom edge cross over itself.
                    pts[2] = new PointF(left + w - adjust, top + h);
                    pts[3] = new PointF(left + adjust, top + h);
                    break;
                }
            case 2:
            case 3:
                {
                    pts[0] = new PointF(left + adjust, top);
                    pts[1] = new PointF(left + w - adjust, top);
                    pts[2] = new PointF(left + w, top + h);
                    pts[3] = new PointF(left, top + h);
                    break;
                }
        }
        GraphicsPath gp = new GraphicsPath();
        // Points go in clockwise order from the top left, and AddPolygon closes the figure back to
        // the first point.
        gp.AddPolygon(pts);
        return gp;
    }
}
