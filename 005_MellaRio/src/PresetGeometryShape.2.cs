/// <summary>
/// Draws a shape through ShapeRenderer2 with type ShapeType3.BlockArc. The renderer gets a
/// PathGeometry built from the static vertex, segment, formula and connection-point tables on a
/// 21600 by 21600 grid. The draw call reads up to two adjust values from the context into an angle
/// and thickness pair, which is kept in adjustValues and passed to the geometry. The pen and fill
/// data, the rotation and the integer frame are then handed to the renderer, which draws onto the
/// canvas.
/// </summary>
class PresetGeometryShape : ShapeBase2
{
    internal const int UnboundedValue = -2147483648;
    private static readonly System.Drawing.Point[] Vertices;
    private static readonly ushort[] Segments;
    private static readonly System.Drawing.Point[] ConnectionPoints;
    private static readonly FormulaEntry[] Formulas;
    /// <summary>
    /// This pair is used when the context has no adjust values. A call that does read adjust values
    /// replaces it, and the new pair persists into later calls.
    /// </summary>
    private int[] adjustValues = new int[] { 0xB40000, 5400 };
    internal PresetGeometryShape(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        PathGeometry geometry = default;
        int adjustCount = default;
        System.Drawing.RectangleF bounds;
        int left, top, width, height;
        int angle, thickness;
        ShapeRenderer2 renderer;

        // The frame is truncated to whole numbers before it feeds both the renderer and the bounds
        // passed to Draw.
        left = (int)base.ShapeContext.aury();
        top = (int)base.ShapeContext.ausa();
        width = (int)base.ShapeContext.aurv();
        height = (int)base.ShapeContext.aurx();
        bounds = new System.Drawing.RectangleF(left, top, width, height);
        base.Canvas2.__n8527a891e224136950ff32ca();
        base.Canvas2.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        angle = 0;
        thickness = 0;

        if (base.ShapeContext.aurl.agsc.Count > 0)
        {
            adjustCount = base.ShapeContext.aurl.agsc.Count;
            // Each entry's xyq() code decides what its xyp() value sets. With one entry, code 327
            // sets the angle and keeps thickness at 5400, while 328 sets the thickness and keeps
            // the angle at 0xB40000. With two entries, 327 then 328 sets both in order, 327 then
            // 329 sets only the angle, and 328 then 329 takes the thickness from the first entry.
            // Three or more entries use both defaults. For example, codes 327 and 328 with values
            // 100 and 3000 give {100, 3000}.
            switch (adjustCount)
            {
                case 1:
                    if (((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyq() == 327)
                    {
                        angle = System.Convert.ToInt32(((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyp());
                        thickness = 5400;
                    }
                    else if (((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyq() == 328)
                    {
                        angle = 0xB40000;
                        thickness = System.Convert.ToInt32(((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyp());
                    }
                    break;
                case 2:
                    if (((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyq() == 327
                        && ((AdjustValue)base.ShapeContext.aurl.agsc[1]).xyq() == 328)
                    {
                        angle = System.Convert.ToInt32(((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyp());
                        thickness = System.Convert.ToInt32(((AdjustValue)base.ShapeContext.aurl.agsc[1]).xyp());
                    }
                    else if (((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyq() == 327
                        && ((AdjustValue)base.ShapeContext.aurl.agsc[1]).xyq() == 329)
                    {
                        angle = System.Convert.ToInt32(((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyp());
                        thickness = 5400;
                    }
                    else if (((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyq() == 328
                        && ((AdjustValue)base.ShapeContext.aurl.agsc[1]).xyq() == 329)
                    {
                        angle = 0xB40000;
                        thickness = System.Convert.ToInt32(((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyp());
                    }
                    break;
                default:
                    angle = 0xB40000;
                    thickness = 5400;
                    break;
            }

            this.adjustValues = new int[] { angle, thickness };
        }

        geometry = new PathGeometry(Vertices, Segments, Formulas, this.adjustValues, (PointPair[])null, 21600, 21600,
            int.MinValue, int.MinValue, ConnectionPoints);
        // When ausf().xym() is true, xyk is given White before xyl() is read for the renderer
        // below.
        if (base.ShapeContext.ausf().xym())
        {
            base.ShapeContext.ausf().xyk(System.Drawing.Color.White);
        }

        renderer = new ShapeRenderer2(
            ShapeType3.BlockArc,
            left,
            top,
            width,
            height,
            base.ShapeContext.ausg().aydq(),
            base.ShapeContext.ausg().aydu(),
            base.ShapeContext.ausf().xyl(),
            geometry);
        // Rotation from the context is set on the renderer before Draw runs.
        renderer.Rotation = (float)base.ShapeContext.ausc();
        renderer.Draw(base.Canvas2, base.ShapeContext, bounds);
    }

    /// <summary>
    /// The tables are built once and shared by every instance. Within this class they are only
    /// passed to PathGeometry.
    /// </summary>
    static PresetGeometryShape()
    {
        Vertices =
            new System.Drawing.Point[]
            {
                new System.Drawing.Point(0, 0),
                new System.Drawing.Point(21600, 21600),
                new System.Drawing.Point(-2147483644, -2147483645),
                new System.Drawing.Point(-2147483646, -2147483645),
                new System.Drawing.Point(-2147483643, -2147483643),
                new System.Drawing.Point(-2147483642, -2147483642),
                new System.Drawing.Point(-2147483646, -2147483645),
                new System.Drawing.Point(-2147483644, -2147483645),
                new System.Drawing.Point(0, 0),
                new System.Drawing.Point(21600, 21600)
            };
        Segments = new ushort[] { 0xa404, 0xa504, 0x6000, 0x8000 };
        ConnectionPoints = new System.Drawing.Point[]
        {
            new System.Drawing.Point(10800, -2147483633),
            new System.Drawing.Point(-2147483636, -2147483635),
            new System.Drawing.Point(10800, -2147483632),
            new System.Drawing.Point(-2147483634, -2147483635)
        };
        Formulas = new FormulaEntry[]
        {
            new FormulaEntry(0x400A, 10800, 327, 0), new FormulaEntry(0x4009, 10800, 327, 0),
            new FormulaEntry(0x2000, 1024, 10800, 0), new FormulaEntry(0x2000, 1025, 10800, 0),
            new FormulaEntry(0x8000, 21600, 0, 1026), new FormulaEntry(0x8000, 10800, 0, 328),
            new FormulaEntry(0x4000, 10800, 328, 0), new FormulaEntry(0x600A, 1029, 327, 0),
            new FormulaEntry(0x6009, 1029, 327, 0), new FormulaEntry(0x600A, 1035, 327, 0),
            new FormulaEntry(0x6009, 1035, 327, 0), new FormulaEntry(0x4002, 10800, 328, 0),
            new FormulaEntry(0x2000, 1033, 10800, 0), new FormulaEntry(0x2000, 1034, 10800, 0),
            new FormulaEntry(0x8000, 21600, 0, 1036), new FormulaEntry(0x2006, 1024, 21600, 0),
            new FormulaEntry(0xE006, 1024, 1030, 1029)
        };
    }
}
