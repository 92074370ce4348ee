/*
 * Draws the preset shape of kind ShapeKind3.NoSmoking from fixed geometry tables laid out in a
 * 0x5460 by 0x5460 unit square. On each render it takes the shape's first adjustment value, or the
 * default 0xa8c when there is none, and builds a ShapeGeometry3 from the tables. A PresetShape5
 * then draws that geometry on the canvas, using the shape's bounds, rotation, flips and the values
 * read from autt() and auts(). Finally base.RenderContent runs, after the shape has been drawn.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using MellaRio.Core;

using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Escher;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;

internal class PresetShape6 : ShapeRenderer3
{
    internal const int IntMinimum = int.MinValue;

    private static readonly Point[] Vertices = new Point[] { new Point(0, 0), new Point(0x5460, 0x5460), new Point(-2147483648, -2147483648), new Point(-2147483647, -2147483647), new Point(-2147483639, -2147483638), new Point(-2147483637, -2147483636), new Point(-2147483648, -2147483648), new Point(-2147483647, -2147483647), new Point(-2147483635, -2147483634), new Point(-2147483633, -2147483632) };
    private static readonly ushort[] Segments = new ushort[] { 0xa302, 0xa404, 0x6000, 0xa404, 0x6000, 0x8000 };
    /// <summary>
    /// Eight sites placed symmetrically in the square: 0x2a30 is half of 0x5460 (10800 of 21600),
    /// and 0xc58 plus 0x4808 equals 0x5460 (3160 + 18440), so each site has a mirror across both
    /// axes.
    /// </summary>
    private static readonly Point[] ConnectionSites = new Point[] { new Point(0x2a30, 0), new Point(0xc58, 0xc58), new Point(0, 0x2a30), new Point(0xc58, 0x4808), new Point(0x2a30, 0x5460), new Point(0x4808, 0x4808), new Point(0x5460, 0x2a30), new Point(0x4808, 0xc58) };
    private static readonly ShapeGuide[] Guides = new ShapeGuide[] { new ShapeGuide(0x2000, 0x147, 0, 0), new ShapeGuide(0x8000, 0x5460, 0, 0x147), new ShapeGuide(0x8000, 0x2a30, 0, 0x147), new ShapeGuide(0x2001, 0x147, 1, 2), new ShapeGuide(0xa080, 0x403, 0, 0x402), new ShapeGuide(0x8000, 0x2a30, 0, 0x403), new ShapeGuide(0x4000, 0x2a30, 0x403, 0), new ShapeGuide(0x8000, 0x2a30, 0, 0x404), new ShapeGuide(0x4000, 0x2a30, 0x404, 0), new ShapeGuide(0x6081, 0x405, 0x407, 450), new ShapeGuide(0x6082, 0x405, 0x407, 450), new ShapeGuide(0x6081, 0x405, 0x408, 450), new ShapeGuide(0x6082, 0x405, 0x408, 450), new ShapeGuide(0x6081, 0x406, 0x408, 450), new ShapeGuide(0x6082, 0x406, 0x408, 450), new ShapeGuide(0x6081, 0x406, 0x407, 450), new ShapeGuide(0x6082, 0x406, 0x407, 450) };
    /// <summary>
    /// Text area inset 0xc80 units from the top-left corner of the 0x5460 square.
    /// </summary>
    private static readonly TextRect[] TextRects = new TextRect[] { new TextRect(0xc80, 0xc80, 0x47e0, 0x47e0) };

    /// <summary>
    /// Holds the adjustment used for the most recent render; every render replaces it before it is
    /// used.
    /// </summary>
    private int[] adjustValues = new int[] { 0xa8c };

    internal PresetShape6(RenderContext2 context, float width, float height, ShapeStyle style) : base(context, width, height, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // The four values read from the shape are truncated to int, and the rectangle is rebuilt
        // from the truncated values, so fractional bounds are dropped.
        int left = (int) base.Shape.autk();
        int top = (int) base.Shape.autm();
        int width = (int) base.Shape.auth();
        int height = (int) base.Shape.autj();
        RectangleF rect = new RectangleF((float) left, (float) top, (float) width, (float) height);
        this.Canvas.__n8527a891e224136950ff32ca();
        // Antialiasing is set before anything is drawn, so the shape's edges are smoothed.
        this.Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        int adjustValue = 0;
        // Only the first adjustment counts. When the list is empty, the default is set again so
        // that a value from an earlier render of this object is not reused.
        if (base.Shape.ausx.agtn.Count > 0)
        {
            adjustValue = Convert.ToInt32(((ShapeAdjustment) base.Shape.ausx.agtn[0]).xzz());
            this.adjustValues = new int[] { adjustValue };
        }
        else
        {
            this.adjustValues = new int[] { 0xa8c };
        }
        // The geometry uses the same 0x5460 square as the static tables, and it receives the new
        // adjustValues array built for this render.
        ShapeGeometry3 geometry = new ShapeGeometry3(Vertices, Segments, Guides, this.adjustValues, TextRects, 0x5460, 0x5460, -2147483648, -2147483648, ConnectionSites);
        // The white color has to be set here, before xzv() reads it in the next statement.
        if (base.Shape.auts().xzw())
        {
            base.Shape.auts().xzu(Color.White);
        }
        new PresetShape5(ShapeKind3.NoSmoking, left, top, width, height, base.Shape.autt().ayfd(), base.Shape.autt().ayfh(), base.Shape.auts().xzv(), geometry) { Rotation = (float) base.Shape.autp(), FlipVertical = base.Shape.auuk(), FlipHorizontal = base.Shape.auuj() }.Draw(this.Canvas, base.Shape, rect);
        // Content is rendered after the shape, so it lands on top of the drawn geometry.
        base.RenderContent();
    }
}
