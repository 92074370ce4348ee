/*
 * Draws a shape from a formula-driven geometry. It reads the first adjustment value (18750 when
 * none is stored) and packages it with a fixed table of guide records, eight connection triples,
 * one handle and one path description into a ShapeGeometry. That geometry is scaled to the shape's
 * size at OriginX/OriginY and turned into GraphicsPaths. Each path is filled and then outlined
 * with anti-aliasing switched on, and the base class's DrawContent runs last so its output sits
 * over the shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class ChartPageRenderer : ShapePainter2
{
    internal ChartPageRenderer(RenderContext2 shape, float x, float y, ShapeStyle5 parent)
        : base(shape, x,y, parent)
    {

    }

    #region method Draw
    /// <summary>
    /// Override Draw method
    /// </summary>
    internal override void Draw()
    {
        // Every name lookup below passes this same key, so the adjustment entry and all guide
        // records get their names from one lookup.
        int key = 5;

        // Default adjustment used when the shape stores none; a stored value replaces it through
        // Convert.ToInt64, which throws if the value cannot be converted.
        long d = 18750;

        // Both checks are needed: Adjustments may be null, and an empty Values list also keeps the
        // default.
        if (ShapeData.Adjustments != null)
        {
            if (ShapeData.Adjustments.Values.Count > 0)
                d = Convert.ToInt64(ShapeData.Adjustments.Values[0]);
        }

        // The single adjustment entry; d is the only value here that changes from shape to shape,
        // as every other record below is fixed.
        Snapshot[] adjustValues = new Snapshot[]
        {
            new Snapshot(RecordTableEnumerator.GetString("", key), d)
        };

        // Each record pairs an operation kind with three long operands, which are handed to
        // ShapeGeometry exactly as written; the final flag is true only on the last five records.
        SegmentRecord[] guides = new SegmentRecord[]
        {
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Pin, 0L, 27273042316901L, 50000L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329644L, 0L, -27273042329613L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329645L, 0L, -27273042329613L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.ArcTan, -27273042329602L, -27273042329603L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Cosine, -27273042329615L, -27273042329616L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Sine, -27273042329614L, -27273042329616L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Modulus, -27273042329617L, -27273042329618L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.MultiplyDivide, -27273042329614L, -27273042329615L, -27273042329619L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.MultiplyDivide, -27273042329613L, 1L, 2L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.ArcTan, -27273042329620L, -27273042329621L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.MultiplyDivide, -27273042329622L, 2L, 1L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -10800000L, -27273042329623L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.ArcTan, -27273042329602L, -27273042329603L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329625L, 0L, -27273042329622L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329626L, 0L, -27273042329646L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Cosine, -27273042329615L, -27273042329626L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Sine, -27273042329614L, -27273042329626L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Modulus, -27273042329628L, -27273042329629L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.MultiplyDivide, -27273042329614L, -27273042329615L, -27273042329630L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Cosine, -27273042329631L, -27273042329626L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Sine, -27273042329631L, -27273042329626L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329606L, -27273042329632L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329607L, -27273042329633L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329606L, 0L, -27273042329632L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329607L, 0L, -27273042329633L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Cosine, -27273042329644L, 2700000L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.Sine, -27273042329645L, 2700000L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329606L, 0L, -27273042329638L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329606L, -27273042329638L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329607L, 0L, -27273042329639L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.AddSubtract, -27273042329607L, -27273042329639L, 0L, false),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new SegmentRecord(RecordTableEnumerator.GetString("", key), ContentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };

        // Eight fixed triples, passed unchanged to the geometry; the last one has a zero third
        // operand.
        CoordinateTriple[] connections = new CoordinateTriple[]
        {
            new CoordinateTriple(-27273042329606L, -27273042329609L, -27273042329647L),
            new CoordinateTriple(-27273042329640L, -27273042329642L, -27273042329647L),
            new CoordinateTriple(-27273042329608L, -27273042329607L, -27273042329646L),
            new CoordinateTriple(-27273042329640L, -27273042329643L, -27273042329648L),
            new CoordinateTriple(-27273042329606L, -27273042329611L, -27273042329648L),
            new CoordinateTriple(-27273042329641L, -27273042329643L, -27273042329648L),
            new CoordinateTriple(-27273042329610L, -27273042329607L, 0L),
            new CoordinateTriple(-27273042329641L, -27273042329642L, -27273042329647L)
        };

        // One handle entry; its third, fourth and fifth arguments (27273042316901, 0, 50000) are
        // the same three operands as the first guide record, and its three long.MaxValue arguments
        // are passed where the other fields take operands.
        AxisLayout[] handles = new AxisLayout[]
        {
            new AxisLayout(true, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329607L)
        };

        // Twelve slots but only nine are assigned, so indices 5, 8 and 11 stay at
        // default(CommentVisibility).
        CommentVisibility[] commands = new CommentVisibility[12];
        commands[0] = CommentVisibility.MoveTo;
        commands[1] = CommentVisibility.ArcTo;
        commands[2] = CommentVisibility.ArcTo;
        commands[3] = CommentVisibility.ArcTo;
        commands[4] = CommentVisibility.ArcTo;
        commands[6] = CommentVisibility.MoveTo;
        commands[7] = CommentVisibility.ArcTo;
        commands[9] = CommentVisibility.MoveTo;
        commands[10] = CommentVisibility.ArcTo;

        // A single path: the command array plus a flat list of 30 long operands, then two zero
        // values, FillMode4.Normal and two true flags.
        ChartSeriesData[] pathList = new ChartSeriesData[]
        {
            new ChartSeriesData(commands, new long[]
            {
                -27273042329608L, -27273042329607L, -27273042329644L, -27273042329645L, -27273042329646L, -27273042329648L,
                -27273042329644L, -27273042329645L, -27273042329647L, -27273042329648L, -27273042329644L, -27273042329645L,
                0L, -27273042329648L, -27273042329644L, -27273042329645L, -27273042329648L, -27273042329648L,
                -27273042329634L, -27273042329635L, -27273042329614L, -27273042329615L, -27273042329626L, -27273042329624L,
                -27273042329636L, -27273042329637L, -27273042329614L, -27273042329615L, -27273042329627L, -27273042329624L
            }, 0L, 0L, FillMode4.Normal, true, true)
        };

        // The two ValueRange arguments reuse four operands that also appear in the connection
        // triples.
        ShapeGeometry geometry = new ShapeGeometry(adjustValues, guides, connections, handles, pathList,
            new ValueRange(-27273042329640L, -27273042329642L), new ValueRange(-27273042329641L, -27273042329643L));
        // State is set before BuildPaths is called below.
        geometry.State(RenderMode.Default);

        // Position comes from OriginX/OriginY and size from the shape's bounds, so the drawing
        // follows the painter's origin rather than the bounds' own location.
        RectangleF bounds = new RectangleF(OriginX, OriginY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);

        // The current smoothing mode is saved so it can be restored after drawing.
        SmoothingMode oldMode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);

        // One pen is created from the line format and reused for every region.
        Pen pen = LabelLayout3.CreatePen(ShapeData.GetLineFormat());
        // BuildPaths scales the geometry into the bounds and may return any number of paths.
        GraphicsPath[] regions = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int count = regions.Length;
        // An empty result ends the method here, before DrawContent and before the saved smoothing
        // mode is put back.
        if (count == 0)
            return;

        // Each region is filled before it is stroked, so its outline is drawn over its own fill.
        for (int i = 0; i < count; i++)
        {
            if (!ShapeData.GetFillFormat().IsNoFill())
            {
                // The brush is built per region because CreatePathBrush receives that region's
                // path as well as the fill format.
                Brush brush = LabelLayout3.CreatePathBrush(ShapeData.GetFillFormat(), regions[i]);
                Graphics.FillPath(brush, regions[i]);
            }

            // The outline is skipped when the line format reports no line; the pen is still
            // created above either way.
            if (!ShapeData.GetLineFormat().IsNoLine())
                Graphics.DrawPath(pen, regions[i]);
        }

        // Content drawn by the base class goes on top of the filled and outlined paths; restoring
        // the smoothing mode afterwards leaves Graphics as it was found.
        base.DrawContent();
        Graphics.SetSmoothingMode(oldMode);
    }
    #endregion
}
