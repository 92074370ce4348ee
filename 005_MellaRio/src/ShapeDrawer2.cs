/*
 * Draws a built-in outline. It assembles a fixed ShapeGeometry from constant segments, coordinate
 * triples and one series, and asks it for paths sized to the shape's box. It then strokes each
 * path with the style's pen before the base content drawing. The box origin comes from
 * OriginX/OriginY or from the negated arna() position, depending on hex.armh.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeDrawer2 : ShapePainter2
{
    internal ShapeDrawer2(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 style) : base(context, offsetX, offsetY, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        int stringKey = 1;

        var segments = new[]
        {
            new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.None, -27273042329601L, 1L, 4L, true),
            new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.None, -27273042329601L, 3L, 4L, true)
        };

        var triples = new[]
        {
            new CoordinateTriple(-27273042329608L, -27273042329609L, -27273042329612L),
            new CoordinateTriple(-27273042329610L, -27273042329611L, -27273042329613L)
        };

        var series = new[]
        {
            new ChartSeriesData(new[] { CommentVisibility.Visible, CommentVisibility.Hidden }, new long[]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329610L,
                -27273042329611L
            }, 0L, 0L, FillMode4.Solid, true, true)
        };

        var geometry = new ShapeGeometry(new Snapshot[0], segments, triples, (AxisLayout[])null, series, (ValueRange)null, (ValueRange)null);

        geometry.State = RenderMode.Normal;

        float left = 0f;
        float top = 0f;

        // With hex.armh false the box is shifted by minus arna(), so a position of (5, 8) gives an
        // origin of (-5, -8).
        if (hex.armh)
        {
            left = OriginX;
            top = OriginY;
        }
        else
        {
            left = -hex.arna().X;
            top = -hex.arna().Y;
        }

        float width = hex.arnm().Width;
        float height = hex.arnm().Height;

        var bounds = new RectangleF(left, top, width, height);
        var smoothing = Graphics.__n8527a891e224136950ff32ca();

        Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

        var outline = new GraphicsPath();

        outline.AddRectangle(bounds);

        LabelLayout3.CreatePathBrush(hex.arnn(), outline);
        var pen = LabelLayout3.CreatePen(hex.arno());

        // The same constant geometry is rescaled to whatever box the shape has.
        GraphicsPath[] paths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);

        int count = paths.Length;

        if (count == 0)
        {
            return;
        }

        int index = 0;

        while (index < count)
        {
            // In this override paths are only stroked, never filled, and arno().akxz() returning
            // true skips the stroke.
            if (!hex.arno().akxz())
            {
                Graphics.__n5feceb66ffc86f38d952786c(pen, paths[index]);
            }

            index++;
        }

        base.DrawContent();

        Graphics.__n5feceb66ffc86f38d952786c(smoothing);
    }
}
