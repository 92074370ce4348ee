/*
 * Lays text segments along splines: the segments are split into consecutive groups, one group per
 * spline, and shrunk together if any segment is wider than its spline. Each run's outline points
 * are then moved onto a shifted copy of its spline. LayoutSegments drives the flow: ComputeScale
 * finds the shrink factor, ScaleSegments applies it, and PlaceSegment maps the runs. Segments are
 * read in list order through a running index that goes across the groups given by counts.
 */
using System.Collections.Generic;

internal abstract class SegmentLayout : ShapeModel
{
    internal override Frame2[] LayoutSegments(List<ShapeModel.Segment> segments)
    {
        Spline[] splines = GetSplines();
        int[] counts = ShapeModel.Distribute(segments.Count, splines.Length);
        // The scale is the smallest ratio of spline length to segment width, starting at 1, so
        // segments are only ever shrunk and never enlarged.
        double scale = ComputeScale(segments, splines, counts);
        if (scale < 1.0)
        {
            ScaleSegments(segments, scale);
        }
        List<Frame2> frames = new List<Frame2>();
        int index = 0;
        for (int i = 0; i < splines.Length; i++)
        {
            Spline spline = splines[i];
            int count = counts[i];
            // This first pass only sums the group's heights to get a starting offset and finds its
            // largest extent, which PlaceSegment uses for every segment in the group.
            double offset = 0.0;
            double extent = 0.0;
            for (int j = 0; j < count; j++)
            {
                ShapeModel.Segment segment = segments[index + j];
                offset += segment.GetHeight();
                if (segment.GetExtent() > extent)
                {
                    extent = segment.GetExtent();
                }
            }
            // For spline 2 the starting offset is negated and each height is added rather than
            // subtracted. For spline 1 with several segments the offset starts at three quarters.
            // Example: two segments of height 10 on spline 1 give 20 * 0.75 = 15, then offsets of
            // 5 and -5.
            if (i == 2)
            {
                offset *= -1.0;
            }
            else if (i == 1 && count > 1)
            {
                offset *= 0.75;
            }
            for (int j = 0; j < count; j++)
            {
                ShapeModel.Segment segment = segments[index];
                double height = (i == 2) ? segment.GetHeight() : -segment.GetHeight();
                offset += height;
                frames.AddRange(PlaceSegment(segment, spline.OffsetBy(offset), extent));
                index++;
            }
        }
        return frames.ToArray();
    }

    private void ScaleSegments(List<ShapeModel.Segment> segments, double scale)
    {
        // Every segment is scaled about the centre of one reference segment's bounds, so their
        // positions relative to each other are kept.
        ShapeModel.Segment reference = ShapeModel.Segment.SelectReference(segments);
        BoundingBox bounds = reference.GetBounds();
        DoublePoint center = bounds.GetCenter();
        foreach (ShapeModel.Segment segment in segments)
        {
            segment.ScaleAbout(center, scale);
        }
    }

    private double ComputeScale(IList<ShapeModel.Segment> segments, Spline[] splines, int[] counts)
    {
        double scale = 1.0;
        int index = 0;
        for (int i = 0; i < splines.Length; i++)
        {
            Spline spline = splines[i];
            int count = counts[i];
            for (int j = 0; j < count; j++)
            {
                ShapeModel.Segment segment = segments[index];
                // A segment of zero width gives an infinite ratio, so it never lowers the scale.
                double ratio = spline.Length() / segment.GetWidth();
                if (ratio < scale)
                {
                    scale = ratio;
                }
                index++;
            }
        }
        return scale;
    }

    private Frame2[] PlaceSegment(ShapeModel.Segment segment, Spline spline, double extent)
    {
        List<Frame2> frames = new List<Frame2>();
        double position = 0.0;
        // Any alignment other than Center or Right keeps position at 0, which starts the text at
        // the beginning of the spline.
        if (segment.GetAlignment() == SevenCode.Center)
        {
            position = (spline.Length() - segment.GetWidth()) / 2.0;
        }
        else if (segment.GetAlignment() == SevenCode.Right)
        {
            position = spline.Length() - segment.GetWidth();
        }
        DoubleVector origin = new DoubleVector(GetOwner().GetOffset().GetX(), GetOwner().GetOffset().GetY());
        Run[] runs = segment.GetRuns();
        for (int i = 0; i < runs.Length; i++)
        {
            Run run = runs[i];
            // t is the run's midpoint as a fraction of the spline's length. Example: length 100,
            // position 20 and run width 10 give t = 0.25.
            double t = (position + run.GetBounds().GetWidth() / 2.0) / spline.Length();
            DoublePoint anchor = spline.PointAt(t);
            DoubleVector tangent = spline.TangentAt(t, 1.0, true);
            DoubleVector normal = DoubleVector.Normalize(tangent.Perpendicular());
            anchor = DoubleVector.Translate(anchor, origin);
            Bucket[] buckets = run.GetFrame().GetPath().GetBuckets();
            for (int j = 0; j < buckets.Length; j++)
            {
                Bucket bucket = buckets[j];
                double centerX = run.GetBounds().GetLeft() + run.GetBounds().GetWidth() / 2.0;
                // The pivot is the run's bottom centre, lowered by half of the group's extent
                // times 127.
                DoublePoint pivot = new DoublePoint(centerX, run.GetBounds().GetBottom() - extent * 127.0 * 0.5);
                for (int k = 0; k < bucket.PointCount(); k++)
                {
                    DoubleVector delta = DoublePoint.Subtract(pivot, bucket.GetPoint(k));
                    // The pivot-to-point difference is rotated into the spline frame: its X part
                    // goes along the normal and its Y part along the tangent, and the result is
                    // added to the anchor.
                    DoubleVector moved = DoubleVector.Add(DoubleVector.Scale(normal, delta.X()), DoubleVector.Scale(tangent, delta.Y()));
                    bucket.SetPoint(k, DoubleVector.Translate(anchor, moved));
                }
            }
            frames.Add(run.GetFrame());
            // Moving position on by the run's width puts the next run directly after this one.
            position += run.GetBounds().GetWidth();
        }
        return frames.ToArray();
    }
}
