/// <summary>
/// Draws a shape from a fixed definition: three guide values, six path segments, three stream
/// descriptors and one outline of six points, laid over a bounds rectangle whose size comes from
/// DialSettings.aooe(). Guide values are read from DialSettings.aonj.kql, with built-in defaults
/// for missing entries. With antialiasing on, the bounds rectangle goes to GraphicsHelper.mxe with
/// aoof(), each definition path is stroked with the aoog() pen, the base method runs, and the saved
/// smoothing mode is restored.
/// </summary>
internal class RectangleShape : ShapeBase
{
    internal RectangleShape(RenderContext context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        long adjust1;
        long adjust2;
        long adjust3;
        // A null aonj or an empty kql list selects all three defaults; otherwise the entries are
        // read by position and only the missing ones fall back, so a kql holding just 5 gives 5,
        // -670584 and 75000.
        if (DialSettings.aonj == null || DialSettings.aonj.kql.Count <= 0)
        {
            adjust1 = -25532L;
            adjust2 = -670584L;
            adjust3 = 75000L;
        }
        else
        {
            // Convert.ToInt64 throws on an entry that cannot be converted to a long and rounds a
            // fractional numeric entry.
            adjust1 = System.Convert.ToInt64(DialSettings.aonj.kql[0]);
            adjust2 = DialSettings.aonj.kql.Count > 1 ? System.Convert.ToInt64(DialSettings.aonj.kql[1]) : -670584L;
            adjust3 = DialSettings.aonj.kql.Count > 2 ? System.Convert.ToInt64(DialSettings.aonj.kql[2]) : 75000L;
        }

        GuideValue[] guides = new GuideValue[3]
        {
            new GuideValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), adjust1),
            new GuideValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), adjust2),
            new GuideValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), adjust3)
        };
        PathSegment[] segments = new PathSegment[6]
        {
            new PathSegment(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), PathType.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new PathSegment(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), PathType.MultiplyDivide, -27273042329602L, 27273042316903L, 100000L, false),
            new PathSegment(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), PathType.AddDivide, -27273042329612L, -27273042329613L, 2L, false),
            new PathSegment(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), PathType.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new PathSegment(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), PathType.AddDivide, -27273042329609L, -27273042329615L, 2L, false),
            new PathSegment(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), PathType.AddDivide, -27273042329611L, -27273042329615L, 2L, false)
        };
        StreamDescriptor[] descriptors = new StreamDescriptor[3]
        {
            new StreamDescriptor(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329616L),
            new StreamDescriptor(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L),
            new StreamDescriptor(false, 27273042316903L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329617L)
        };
        // The outline has one MoveTo followed by five LineTo commands, and its twelve values give
        // two per command, so the two arrays must change in step.
        ShapeConnection[] connections = new ShapeConnection[1]
        {
            new ShapeConnection(new PathCommand[6]
            {
                PathCommand.MoveTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo
            }, new long[12]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329612L,
                -27273042329609L,
                -27273042329612L,
                -27273042329615L,
                -27273042329613L,
                -27273042329615L,
                -27273042329613L,
                -27273042329611L,
                -27273042329610L,
                -27273042329611L
            }, 0L, 0L, ShapeFillMode.Normal, true, true)
        };
        ShapeDefinition definition = new ShapeDefinition(guides, segments, (ShapeImage[])null, descriptors, connections, new ShapeRange(-27273042329608L, -27273042329609L), new ShapeRange(-27273042329610L, -27273042329611L));
        definition.ayfu(ShapeTransform.None);

        float offsetX;
        float offsetY;
        // When aomz or aonb is set the shape keeps this instance's fsa and fsb offsets; otherwise
        // the origin is the negated aons() point, so an aons() of (30, 12) puts the shape at (-30,
        // -12).
        if (DialSettings.aomz || DialSettings.aonb)
        {
            offsetX = fsa;
            offsetY = fsb;
        }
        else
        {
            offsetX = -DialSettings.aons().X;
            offsetY = -DialSettings.aons().Y;
        }

        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(offsetX, offsetY, DialSettings.aooe().Width, DialSettings.aooe().Height);
        // The current smoothing mode is saved so the last line can put it back after the
        // antialiased drawing.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = ShapeRenderer.__n8527a891e224136950ff32ca();
        ShapeRenderer.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Drawing2D.GraphicsPath fillPath = new System.Drawing.Drawing2D.GraphicsPath();
        fillPath.AddRectangle(bounds);
        GraphicsHelper.mxe(DialSettings.aoof(), fillPath);
        System.Drawing.Pen pen = GraphicsHelper.mxe(DialSettings.aoog());
        // The definition turns the bounds into paths; with none the method returns at once, before
        // the base call and the restore below.
        System.Drawing.Drawing2D.GraphicsPath[] paths = definition.ayfu(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        if (paths.Length == 0)
        {
            return;
        }
        for (int i = 0; i < paths.Length; i++)
        {
            // The stroke is skipped for every path while aoog().aidj() returns true; the check
            // runs again for each path.
            if (!DialSettings.aoog().aidj())
            {
                ShapeRenderer.__n5feceb66ffc86f38d952786c(pen, paths[i]);
            }
        }
        base.__n6b86b273ff34fce19d6b804e();
        ShapeRenderer.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
