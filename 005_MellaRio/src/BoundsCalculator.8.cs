/*
 * Computes drawing geometry for a CellDescriptor: a flip-and-rotate matrix about the shape's
 * center, an outline box built by a PathBuilder and widened by the descriptor's aqeo().ajtg()
 * value, and the size of a rectangle turned by its rotation. The methods are static and keep no
 * state of their own, so they can be called in any order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct BoundsCalculator
{
    /// <summary>
    /// Each flipped axis gets scale -1 plus an offset of twice the center, which mirrors about the
    /// center: with x 10 and width 20, centerX is 20 and a point at 10 maps to 30.
    /// </summary>
    private static Matrix GetFlipMatrix(CellDescriptor descriptor)
    {
        float centerX = descriptor.aqej() + (descriptor.aqem().Width / 2f);
        float centerY = descriptor.aqek() + (descriptor.aqem().Height / 2f);
        Matrix matrix = new Matrix((descriptor.aqfi() ? -1 : 1), 0f, 0f, (descriptor.aqfh() ? -1 : 1), (descriptor.aqfi() ? (2f * centerX) : 0f), (descriptor.aqfh() ? (2f * centerY) : 0f));
        // RotateAt prepends by default, so points are rotated before the flip; a single flip
        // reverses the turning direction, so the angle is negated when exactly one of aqfi and
        // aqfh is set and kept when both or neither are.
        matrix.RotateAt((descriptor.aqfi() ^ descriptor.aqfh()) ? -descriptor.aqel() : descriptor.aqel(), new PointF(centerX, centerY));
        return matrix;
    }

    /// <summary>
    /// Builds a PathBuilder from fixed guide, axis, segment and series tables plus two adjust
    /// values, runs it over the descriptor's box, and grows the first result rectangle by
    /// aqeo().ajtg() on every side.
    /// </summary>
    internal static RectangleF GetInflatedBounds(CellDescriptor descriptor)
    {
        long firstAdjust;
        long secondAdjust;
        // Without aqdr both adjust values default to 50000; with it, mdc must hold at least one
        // entry, and the second value falls back to 50000 when only one is present.
        if (descriptor.aqdr == null)
        {
            firstAdjust = 50000L;
            secondAdjust = 50000L;
        }
        else
        {
            firstAdjust = Convert.ToInt64(descriptor.aqdr.mdc[0]);
            secondAdjust = (descriptor.aqdr.mdc.Count > 1) ? Convert.ToInt64(descriptor.aqdr.mdc[1]) : 50000L;
        }
        GuideValue[] guideValueArray = new GuideValue[] { new GuideValue(RecordTableEnumerator.b("䶚䶔䶞", 15), firstAdjust), new GuideValue(RecordTableEnumerator.b("䶚䶔䶞", 15), secondAdjust) };
        GuideValue[] guideValues = guideValueArray;
        AxisSpec[] axisSpecArray = new AxisSpec[] { new AxisSpec(RecordTableEnumerator.b("䶚䶔䶞", 15), FillMode.const_0, -27273042329602L, 27273042316901L, 100000L, false), new AxisSpec(RecordTableEnumerator.b("䶚䶔䶞", 15), FillMode.const_2, -27273042329612L, -27273042329610L, 2L, false), new AxisSpec(RecordTableEnumerator.b("䶚䶔䶞", 15), FillMode.const_0, -27273042329603L, 27273042316902L, 100000L, false), new AxisSpec(RecordTableEnumerator.b("䶚䶔䶞", 15), FillMode.const_2, -27273042329609L, -27273042329614L, 2L, false) };
        AxisSpec[] axisSpecs = axisSpecArray;
        PathSegment[] segmentArray = new PathSegment[] { new PathSegment(false, 27273042316901L, -2147483647L, 0x7fffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, -27273042329612L, -27273042329615L), new PathSegment(false, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 27273042316902L, -2147483647L, 0x7fffffffL, -27273042329613L, -27273042329614L) };
        PathSegment[] segments = segmentArray;
        MarkerKind[] markerKinds = new MarkerKind[5];
        markerKinds[0] = MarkerKind.const_1;
        markerKinds[1] = MarkerKind.const_2;
        markerKinds[2] = MarkerKind.const_2;
        markerKinds[3] = MarkerKind.const_2;
        markerKinds[4] = MarkerKind.const_2;
        SeriesSpec[] seriesSpecArray = new SeriesSpec[] { new SeriesSpec(markerKinds, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329614L, -27273042329610L, -27273042329614L, -27273042329610L, -27273042329611L }, 0L, 0L, FlagKind.const_0, true, true) };
        SeriesSpec[] seriesSpecs = seriesSpecArray;
        PathBuilder builder = new PathBuilder(guideValues, axisSpecs, null, segments, seriesSpecs, new AdjustRange(-27273042329608L, -27273042329609L), new AdjustRange(-27273042329610L, -27273042329611L));
        builder.azwo(RenderMode.const_0);
        float x = descriptor.aqej();
        float y = descriptor.aqek();
        float width = descriptor.aqem().Width;
        float height = descriptor.aqem().Height;
        RectangleF bounds = new RectangleF(x, y, width, height);
        RectangleF inflated = BoundsConverter.acqr(builder.azwo(bounds.X, bounds.Y, bounds.Width, bounds.Height)[0]);
        // Inflate adds the amount to each side, so width and height grow by twice it: a 100 by 50
        // box at the origin inflated by 2 becomes (-2, -2, 104, 54).
        inflated.Inflate(descriptor.aqeo().ajtg(), descriptor.aqeo().ajtg());
        return new RectangleF(inflated.X, inflated.Y, inflated.Width, inflated.Height);
    }

    /// <summary>
    /// Returns only the size of the box around the rotated rect, placed at (0, 0). Rotations at or
    /// below 90, including negative ones, take the first branch, and anything above 270 takes the
    /// last.
    /// </summary>
    internal static RectangleF GetRotatedBounds(CellDescriptor descriptor)
    {
        double firstSide;
        double secondSide;
        RectangleF rect = descriptor.aqem();
        float rotation = descriptor.aqel();
        double width = rect.Width;
        double height = rect.Height;
        double angle = AngleMath.afqq(Math.Atan(((double) rect.Height) / ((double) rect.Width)));
        double startAngle = angle + rotation;
        // Width and height swap between neighbouring quadrants, so the same sine and cosine sums
        // below fit every quadrant.
        if (rotation <= 90f)
        {
            firstSide = width;
            secondSide = height;
        }
        else if ((rotation > 90f) && (rotation <= 180f))
        {
            firstSide = height;
            secondSide = width;
        }
        else if ((rotation > 180f) && (rotation <= 270f))
        {
            firstSide = width;
            secondSide = height;
        }
        else
        {
            firstSide = height;
            secondSide = width;
        }
        double quadrantLimit = (rotation <= 90f) ? 90.0 : (((rotation > 90f) && (rotation <= 180f)) ? 180.0 : (((rotation > 180f) && (rotation <= 270f)) ? 270.0 : 360.0));
        double remaining = quadrantLimit - startAngle;
        // startAngle includes angle, so angle cancels here: offsetAngle equals rotation minus
        // (quadrantLimit - 90). For rotation 120 the limit is 180 and the offset is 30, with
        // firstSide being the height.
        double offsetAngle = (90.0 - angle) - remaining;
        double heightPart1 = firstSide * Math.Sin(AngleMath.afqp(offsetAngle));
        double heightPart2 = secondSide * Math.Cos(AngleMath.afqp(offsetAngle));
        double boundsHeight = heightPart1 + heightPart2;
        double widthPart1 = firstSide * Math.Cos(AngleMath.afqp(offsetAngle));
        double widthPart2 = secondSide * Math.Sin(AngleMath.afqp(offsetAngle));
        double boundsWidth = widthPart1 + widthPart2;
        return new RectangleF(0f, 0f, (float) boundsWidth, (float) boundsHeight);
    }
}
