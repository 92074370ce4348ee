/*
 * Strokes a curved outline inside the shape's bounds. Draw describes the outline as a
 * ShapeGeometry with one adjust value, a list of formula records and a single path. It then asks
 * the geometry for GraphicsPaths scaled to the bounding rectangle and draws each one with the line
 * pen. Only stroking is done, with anti-aliasing switched on while drawing and the earlier
 * smoothing mode set back after the base content is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class TreeShape : ShapePainter2
{
    internal TreeShape(RenderContext2 parentShape, float x, float y, ShapeStyle5 properties)
        : base(parentShape, x, y, properties)
    {
    }

    internal override void Draw()
    {
        int id = 1;

        /// <summary>
        /// The start value of PathItem 
        /// </summary>
        long start;
        // Missing or empty adjust values fall back to 50000; otherwise only the first value is
        // read.
        if (ShapeData.AdjustValues == null || ShapeData.AdjustValues.Values.Count <= 0)
            start = 50000;
        else
            start = Convert.ToInt64(ShapeData.AdjustValues.Values[0]);

        // The path's three commands need fourteen values: one move point plus three points for
        // each of the two cubic Bézier steps, two coordinates per point. Its fill mode is None,
        // matching the stroke-only drawing below.
        ShapeGeometry geometry = new ShapeGeometry(
            new Snapshot[]{
              new Snapshot(RecordTableEnumerator.GetName("", id), start)
            },
            new SegmentRecord[]{
                  new SegmentRecord(RecordTableEnumerator.GetName("", id), ContentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
                  new SegmentRecord(RecordTableEnumerator.GetName("", id), ContentKind.AddDivide, -27273042329608L, -27273042329612L, 2L, false),
                  new SegmentRecord(RecordTableEnumerator.GetName("", id), ContentKind.AddDivide, -27273042329610L, -27273042329612L, 2L, false),
                  new SegmentRecord(RecordTableEnumerator.GetName("", id), ContentKind.MultiplyDivide, -27273042329603L, 3L, 4L, false),
                  new SegmentRecord(RecordTableEnumerator.GetName("", id), ContentKind.MultiplyDivide, -27273042329603L, 1L, 4L, true)
            },
            null,
            new AxisLayout[]{
                   new AxisLayout(false, 27273042316901L,-2147483647L,2147483647L,9223372036854775807L,9223372036854775807L,9223372036854775807L,-27273042329612L,-27273042329607L)
              },
            new ChartSeriesData[]{
                  new ChartSeriesData(new CommentVisibility[]{CommentVisibility.MoveTo, CommentVisibility.CubicBezierTo, CommentVisibility.CubicBezierTo}, new long[]{
                                    -27273042329608L,-27273042329609L,-27273042329613L,-27273042329609L,
                                    -27273042329612L,-27273042329616L,-27273042329612L,-27273042329607L,
                                    -27273042329612L,-27273042329615L,-27273042329614L,-27273042329611L,
                                    -27273042329610L,-27273042329611L}, 0, 0, FillMode4.None, true, true)
            },
            new ValueRange(-27273042329608L, -27273042329609L),
            new ValueRange(-27273042329610L, -27273042329611L)
        );
        geometry.State(RenderMode.Default);
        // Position comes from OriginX and OriginY, while the size comes from the shape's bounds.
        // BuildPaths scales the geometry into that rectangle.
        float x = OriginX;
        float y = OriginY;
        float w = ShapeData.GetBounds().Width;
        float h = ShapeData.GetBounds().Height;

        RectangleF controlRect = new RectangleF(x, y, w, h);
        // The current smoothing mode is saved here so it can be restored after anti-aliased
        // drawing.
        SmoothingMode orgingMode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath path1 = new GraphicsPath();
        path1.AddRectangle(controlRect);

        LabelLayout3.CreatePathBrush(ShapeData.GetFill(), path1);

        Pen pen = LabelLayout3.CreatePen(ShapeData.GetLine());

        GraphicsPath[] path3 = geometry.BuildPaths(controlRect.X, controlRect.Y, controlRect.Width, controlRect.Height);
        // A geometry that yields no paths ends drawing here, before the base content is drawn.
        int len = path3.Length;
        if (len == 0)
            return;
        for (int i = 0; i < len; i++)
        {
            // With the line style set to none, no path is stroked, and since there is no fill pass
            // the shape itself leaves no mark.
            if (!ShapeData.GetLine().IsNone())
            {
                /// <summary>
                /// Draw the path.
                /// </summary>
                Graphics.DrawPath(pen, path3[i]);
            }
        }

        base.DrawContent();
        Graphics.SetSmoothingMode(orgingMode);
    }
}
