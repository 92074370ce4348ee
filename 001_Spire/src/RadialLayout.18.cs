/*
 * Chooses how one segment of a chart series is drawn and computes the two scale factors, b and c,
 * that the drawing routine receives; it also computes one corner of a slanted quadrilateral
 * centred on the first page host. RenderSegment switches on the series phase: Plain and Ring draw
 * at once with both factors at 1, the four stacked and traced phases first derive the factors from
 * curve extents, and any other phase draws nothing. GetQuadVertex builds all four corners for the
 * layout's spacing angle and returns the one requested.
 */
using System; using System.Collections;
internal partial struct RadialLayout {
    /// <summary>
    /// The defaultRatio value supplies both factors when the sequence offset is exactly zero.
    /// </summary>
    private static void RenderSegment(RenderContext context, AnimationSequence2 sequence, PrintLayout layout, float originX, float originY, float width, float height, float depth, double position, ref double defaultRatio) {
        ChartSeries2 series = sequence.Container().GetSeries();
        // Both factors start at 1, so Plain and Ring phases draw unscaled.
        double b = 1, c = 1;
        LayoutPhase phase = series.GetPhase();
        // These two flags split the four combined phases: StackedRing is a ring without trace, and
        // TracedRing is both a ring and traced.
        bool ring = phase == LayoutPhase.StackedRing || phase == LayoutPhase.TracedRing;
        bool traced = phase == LayoutPhase.Traced || phase == LayoutPhase.TracedRing;
        switch (phase) {
            case LayoutPhase.Plain:
                BuildBrushPolygon(context, sequence, layout, originX, originY, width, height, depth, (float)b, (float)c);
                return;
            case LayoutPhase.Ring:
                DrawCubeRing(context, sequence, layout, originX, originY, width, height, depth, (float)b, (float)c);
                return;
            case LayoutPhase.Stacked:
            case LayoutPhase.Traced:
            case LayoutPhase.StackedRing:
            case LayoutPhase.TracedRing:
                break;
            default:
                return;
        }

        double start = 0, end = 0, shift = 0;
        bool shiftOffset = false;
        bool measured = true;
        // Extents come from the trace when one exists, otherwise from offsets; with neither, the
        // factors are set directly further down and the measured step is skipped.
        if (series.HasTrace()) {
            if (traced) {
                LocateCurvePoint(series.GetEntries(), sequence.FindIndex(), out start, out end);
            }
            else {
                if (phase == LayoutPhase.Stacked) {
                    EntryCollection2 entries = layout.GetPageList();
                    ArrayList sorted = entries.SortedCopy();
                    ChartSeries2 first = (ChartSeries2)sorted[0];
                    int mode = LabelFormatter.GetMode(sorted);
                    // The label mode decides where the shift comes from, either the third page's
                    // Index or its IsVisible result; any other mode leaves the shift at 0.
                    if (mode == 1) shift = layout.GetThirdPage().Index();
                    else if (mode == 2) shift = layout.GetThirdPage().IsVisible();
                    // Only the first series in sorted order has the shift taken off its offset.
                    shiftOffset = series == first;
                }
                AccumulateCurveOffsets(series.GetEntries(), sequence.FindIndex(), out start, out end);
            }
        }
        else if (series.HasOffsets()) {
            AccumulateCurveOffsets(series.GetEntries(), sequence.FindIndex(), out start, out end);
        }
        else {
            measured = false;
            // Without extents, traced phases take b from ComputeRatio and untraced phases get b =
            // 0, while c stays 1 in both cases.
            if (traced) { b = (float)ComputeRatio(sequence); c = 1; }
            else b = 0;
        }

        if (measured) {
            double offset = sequence.Offset();
            if (offset == 0) { b = defaultRatio; c = defaultRatio; }
            else {
                // A positive offset is measured against the start extent and a negative one
                // against the end extent.
                double limit = offset > 0 ? start : end;
                if (shiftOffset) offset -= shift;
                // Example: limit 10, shift 0, position 4, offset 2 gives b = (10-4)/10 = 0.6 and c
                // = (10-2)/10 = 0.8. A zero limit yields 1 rather than dividing by zero.
                b = limit != 0 ? (limit - position) / (limit - shift) : 1;
                c = limit != 0 ? (limit - (position - offset)) / (limit - shift) : 1;
            }
        }

        if (ring) DrawCubeRing(context, sequence, layout, originX, originY, width, height, depth, (float)b, (float)c);
        else BuildBrushPolygon(context, sequence, layout, originX, originY, width, height, depth, (float)b, (float)c);
    }

    internal static System.Drawing.PointF GetQuadVertex(PrintLayout layout, float centerY, float first, float second, int index) {
        System.Drawing.PointF center = new System.Drawing.PointF(layout.GetPageOneHost().GetLeft() + layout.GetPageOneHost().GetWidth() / 2f, centerY);
        // The spacing angle is folded into the range 0 to 45. For example, spacing 60 gives 60 %
        // 90 = 60, which folds to 30, while spacing 130 gives 40 and stays 40. The octant for 130
        // is 130 / 45 = 2.
        int angle = layout.SpacingValue() % 90;
        if (angle >= 45) angle = 90 - angle;
        int octant = layout.SpacingValue() / 45;
        float edge, slant;
        switch (octant) {
            // In these octants, first is the straight edge and second is the slanted side; in the
            // other octants the two are swapped.
            case 0: case 3: case 4: case 7: case 8:
                edge = first; slant = second; break;
            default:
                edge = second; slant = first; break;
        }

        // The slanted side is projected horizontally by the folded spacing angle and vertically by
        // the margin angle, both converted from degrees.
        float slantX = slant * (float)Math.Sin(angle * Math.PI / 180d);
        float slantY = slant * (float)Math.Sin(layout.MarginValue() * Math.PI / 180d);
        System.Drawing.PointF[] by = new System.Drawing.PointF[4];
        switch (octant) {
            case 0:
            // Octant 8 (spacing 360 to 404) shares octant 0's layout, so a full turn draws the
            // same shape.
            case 8:
                by[0].X = center.X - (edge + slantX) / 2f; by[1].X = by[0].X + edge; by[2].X = by[1].X + slantX; by[3].X = by[0].X + slantX;
                by[0].Y = center.Y + slantY / 2f; by[1].Y = by[0].Y; by[2].Y = by[1].Y - slantY; by[3].Y = by[2].Y;
                break;
            case 1:
                by[0].X = center.X - (edge + slantX) / 2f; by[1].X = by[0].X + slantX; by[2].X = by[1].X + edge; by[3].X = by[0].X + edge;
                by[0].Y = center.Y - slantY / 2f; by[1].Y = by[0].Y + slantY; by[2].Y = by[1].Y; by[3].Y = by[0].Y;
                break;
            case 2:
                by[1].X = center.X - (edge + slantX) / 2f; by[0].X = by[1].X + slantX; by[2].X = by[1].X + edge; by[3].X = by[0].X + edge;
                by[0].Y = center.Y - slantY / 2f; by[1].Y = by[0].Y + slantY; by[2].Y = by[1].Y; by[3].Y = by[0].Y;
                break;
            case 3:
                by[1].X = center.X - (edge + slantX) / 2f; by[0].X = by[1].X + edge; by[2].X = by[1].X + slantX; by[3].X = by[2].X + edge;
                by[0].Y = center.Y - slantY / 2f; by[1].Y = by[0].Y; by[2].Y = by[1].Y + slantY; by[3].Y = by[2].Y;
                break;
            case 4:
                by[0].X = center.X + (edge + slantX) / 2f; by[1].X = by[0].X - edge; by[2].X = by[1].X - slantX; by[3].X = by[2].X + edge;
                by[0].Y = center.Y - slantY / 2f; by[1].Y = by[0].Y; by[2].Y = by[1].Y + slantY; by[3].Y = by[2].Y;
                break;
            case 5:
                by[0].X = center.X + (edge + slantX) / 2f; by[1].X = by[0].X - slantX; by[2].X = by[1].X - edge; by[3].X = by[0].X - edge;
                by[0].Y = center.Y + slantY / 2f; by[1].Y = by[0].Y - slantY; by[2].Y = by[1].Y; by[3].Y = by[0].Y;
                break;
            case 6:
                by[1].X = center.X + (edge + slantX) / 2f; by[0].X = by[1].X - slantX; by[2].X = by[1].X - edge; by[3].X = by[0].X - edge;
                by[0].Y = center.Y + slantY / 2f; by[1].Y = by[0].Y - slantY; by[2].Y = by[1].Y; by[3].Y = by[0].Y;
                break;
            case 7:
                by[1].X = center.X + (edge + slantX) / 2f; by[0].X = by[1].X - edge; by[2].X = by[1].X - slantX; by[3].X = by[2].X - edge;
                by[0].Y = center.Y + slantY / 2f; by[1].Y = by[0].Y; by[2].Y = by[1].Y - slantY; by[3].Y = by[2].Y;
                break;
        }

        // The index must be 0 to 3, otherwise array indexing throws IndexOutOfRangeException.
        return by[index];
    }
}
