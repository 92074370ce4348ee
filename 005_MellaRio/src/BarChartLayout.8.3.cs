/*
 * Computes and paints stacked curved bands for a bar-style chart. LayoutStackedBands turns each
 * category into a pair of points through InterpolateCurve. It builds a base band at the given
 * baseline first, then one band per series at that series' cumulative stacked height, and collects
 * label positions as it goes. The list of bands goes to PaintSegments with one data point per
 * series, and the labels go to Painter.bbhq. PaintBand takes an alternating upper/lower list of
 * point pairs and fills the whole shape with FillCurvedBand. It then paints side faces segment by
 * segment, using TryIntersect to split a segment where the upper and lower front edges cross.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Produces bands ordered bottom to top: bands[0] is the base band from baseline, and bands[s +
    /// 1] belongs to series s, so each band's lower edge is the band just before it.
    /// </summary>
    private static void LayoutStackedBands(RenderContext renderContext, LayoutContext layout, float baseline, double origin, bool percentStacked)
    {
        SeriesCollection seriesCollection = layout.ahbh();
        AxisRange valueAxis = layout.ahbj();
        AxisRange categoryAxis = layout.__n4a44dc15364204a80fe80e90();
        // Both settings are stored as whole percentages, so a raw 150 becomes 1.5.
        float gapWidth = layout.__nb7a56873cd771f2c446d369b() / 100f;
        float overlap = layout.__n5f9c4ab08cac7457e9111a30() / 100f;
        float zeroLine = 0f;
        // Maps value zero onto the drawing axis; the flag chooses which end hlg() measures from.
        // With hlg 300, hlj 200 and an axis of -50..150, max/(max-min) is 0.75, giving 150 when
        // the flag is set and 100 + 150 = 250 when it is not.
        if (valueAxis.__n44cb730c420480a0477b505a())
        {
            zeroLine = (float)layout.ahbn().hlg() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * layout.ahbn().hlj();
        }
        else
        {
            zeroLine = (float)(layout.ahbn().hlg() - layout.ahbn().hlj()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * layout.ahbn().hlj();
        }
        ArrayList labels = new ArrayList();
        ScaleInfo scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int slotCount = 0;
        // In between-categories mode each category gets its own slot with a point at the slot's
        // center, so one extra slot is added; otherwise a minimum of one slot prevents a division
        // by zero in slotWidth.
        bool betweenCategories = categoryAxis.__n5feceb66ffc86f38d952786c() || layout.__ne29c9c180c6279b0b02abd6a();
        if (betweenCategories)
        {
            slotCount = Arithmetic.ayiz(scale, maximum, minimum, layout.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = Arithmetic.ayiz(scale, maximum, minimum, layout.__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        float slotWidth = layout.ahbn().hlh() / slotCount;
        // Shrinks or widens the slot by the gap setting and divides by the overlap; with slotWidth
        // 50, gap 1.5 and overlap 0.5 the width is 50 * 1.5 / 1.5 = 50.
        float width = slotWidth * gapWidth / (1f + overlap);
        // Categories come back as objects whose text must parse as an integer; int.Parse throws on
        // anything else.
        ArrayList categories = ArrangeLayoutHelper.FlattenNodes((IList)layout.ahbh().arwz(), layout.__n7a61b53701befdae0eeeffae());
        int count = categories.Count;
        ArrayList bands = new ArrayList();
        ArrayList baseBand = new ArrayList();
        int i = 0;
        while (i < count)
        {
            int category = int.Parse(categories[i].ToString());
            category = Arithmetic.ayix(scale, category, layout.__n7a61b53701befdae0eeeffae());
            // The slot index is counted from the category axis minimum, so x grows by slotWidth
            // per step from hlf().
            int slot = Arithmetic.ayiz(scale, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), layout.__n7a61b53701befdae0eeeffae());
            float slotOffset = (float)(slotWidth * slot);
            float x = layout.ahbn().hlf() + slotOffset;
            if (betweenCategories)
            {
                x += slotWidth / 2f;
            }
            // Each entry is the pair returned by InterpolateCurve; later code reads index 0 and
            // index 1 as the two points of a category.
            PointF[] items = InterpolateCurve(layout, x, width, baseline, renderContext);
            baseBand.Add((object)items);
            i++;
        }
        bands.Add((object)baseBand);
        IList seriesList = seriesCollection.arxi();
        // Holds the most recent non-flagged point seen for each series, so PaintSegments gets one
        // point per series, or null where none qualified.
        DataPoint2[] points = new DataPoint2[seriesList.Count];
        ArrayList previousBand = null;
        int seriesIndex = 0;
        while (seriesIndex < seriesList.Count)
        {
            ChartData series = (ChartData)seriesList[seriesIndex];
            int seriesId = series.muz();
            SliceCollection slices = series.muo();
            ArrayList band = new ArrayList();
            if (seriesIndex == 0)
            {
                // The first series stacks on the base band, which makes the base band the lower
                // edge for its labels.
                previousBand = baseBand;
            }
            int j = 0;
            while (j < count)
            {
                int category = int.Parse(categories[j].ToString());
                category = Arithmetic.ayix(scale, category, layout.__n7a61b53701befdae0eeeffae());
                int slot = Arithmetic.ayiz(scale, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), layout.__n7a61b53701befdae0eeeffae());
                float slotOffset = (float)(slotWidth * slot);
                float x = layout.ahbn().hlf() + slotOffset;
                if (betweenCategories)
                {
                    x += slotWidth / 2f;
                }
                int pointIndex = j;
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    // When the category axis flag is set, data points are read in reverse so that
                    // the drawing order still runs along x.
                    pointIndex = count - 1 - j;
                }
                DataPoint2 point = slices.owb(pointIndex);
                double stacked = 0.0;
                double total = 0.0;
                if (point != null && !point.__n5feceb66ffc86f38d952786c())
                {
                    points[seriesIndex] = point;
                    // Magnitudes are used, so negative values stack upward like positive ones, and
                    // the running sum adds every lower series at the same point index.
                    stacked = Math.Abs(point.__n8527a891e224136950ff32ca());
                    int k = 0;
                    while (k < seriesIndex)
                    {
                        DataPoint2 below = ((ChartData)seriesList[k]).muo().owb(pointIndex);
                        if (below != null && !below.__n5feceb66ffc86f38d952786c())
                        {
                            // Series below are summed only when their own flag check passes,
                            // matching the total further down.
                            stacked += Math.Abs(below.__n8527a891e224136950ff32ca());
                        }
                        k++;
                    }
                }
                // The total spans all series, including those above this one, so that percent mode
                // can scale each column to 100.
                int n = 0;
                while (n < seriesList.Count)
                {
                    DataPoint2 other = ((ChartData)seriesList[n]).muo().owb(pointIndex);
                    if (other != null && !other.__n5feceb66ffc86f38d952786c())
                    {
                        total += Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                    n++;
                }
                float offset;
                if (percentStacked)
                {
                    // A zero total means a zero stacked value; a unit divisor keeps the shape
                    // on the zero line and the row aligned by index.
                    if (total == 0.0)
                    {
                        total = 1.0;
                    }
                    // This converts the share to percent and then to pixels over the axis span;
                    // stacked 30 of total 60 on a 0..100 axis with hlj 200 gives 50 / 100 * 200 =
                    // 100.
                    offset = (float)stacked * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * layout.ahbn().hlj();
                }
                else
                {
                    offset = (float)stacked / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * layout.ahbn().hlj();
                }
                // This mirrors the flipped zeroLine formula, so that stacking moves away from zero
                // in the same direction in both axis modes.
                if (valueAxis.__n44cb730c420480a0477b505a())
                {
                    offset = -offset;
                }
                // The band's upper edge sits offset pixels from zeroLine, so each series band
                // reaches its cumulative height and not just its own value.
                PointF[] curve = InterpolateCurve(layout, x, width, zeroLine - offset, renderContext);
                band.Add((object)curve);
                if (point != null && !point.__n5feceb66ffc86f38d952786c())
                {
                    if (!series.mvo() && previousBand.Count > j)
                    {
                        PointF labelPosition = new PointF(0f, 0f);
                        PointF[] lower = (PointF[])previousBand[j];
                        // A value inside [90, 270) switches labels and centers from the first
                        // point of each pair to the second.
                        if (layout.__nd029fa3a95e174a19934857f() < 90 || layout.__nd029fa3a95e174a19934857f() >= 270)
                        {
                            labelPosition.X = curve[0].X;
                            labelPosition.Y = (lower[0].Y + curve[0].Y) / 2f;
                        }
                        else
                        {
                            labelPosition.X = curve[1].X;
                            labelPosition.Y = (lower[1].Y + curve[1].Y) / 2f;
                        }
                        // Each label entry is {series id, point index, position}, placed midway
                        // between this band and the band below it.
                        labels.Add((object)new object[3] { seriesId, pointIndex, labelPosition });
                    }
                    // After the last category a series-wide label is added, positioned at the
                    // average of four points near the middle of the band.
                    if (j == count - 1)
                    {
                        // This indexing assumes band and previousBand both hold every category.
                        // With a single category both pairs use index 0.
                        PointF[] first = (PointF[])band[Math.Max(count / 2 - 1, 0)];
                        PointF[] second = (PointF[])band[count / 2];
                        PointF[] firstLower = (PointF[])previousBand[Math.Max(count / 2 - 1, 0)];
                        PointF[] secondLower = (PointF[])previousBand[count / 2];
                        // With an odd count the pair skips the exact middle; for count 5 it uses
                        // indices 1 and 3 around index 2. For count 4 it uses indices 1 and 2.
                        if (count % 2 != 0 && count > 1)
                        {
                            second = (PointF[])band[count / 2 + 1];
                            secondLower = (PointF[])previousBand[count / 2 + 1];
                        }
                        PointF center = new PointF(0f, 0f);
                        if (layout.__nd029fa3a95e174a19934857f() < 90 || layout.__nd029fa3a95e174a19934857f() >= 270)
                        {
                            center.X = (first[0].X + firstLower[0].X + second[0].X + secondLower[0].X) / 4f;
                            center.Y = (first[0].Y + firstLower[0].Y + second[0].Y + secondLower[0].Y) / 4f;
                        }
                        else
                        {
                            center.X = (first[1].X + firstLower[1].X + second[1].X + secondLower[1].X) / 4f;
                            center.Y = (first[1].Y + firstLower[1].Y + second[1].Y + secondLower[1].Y) / 4f;
                        }
                        // Point index 0 marks this entry as the series-level label, as opposed to
                        // the per-point entries above.
                        labels.Add((object)new object[3] { seriesId, 0, center });
                    }
                }
                j++;
            }
            // The band just built becomes the lower edge for the next series' labels.
            previousBand = band;
            bands.Add((object)band);
            seriesIndex++;
        }
        PaintSegments(renderContext, layout, points, (IList)bands);
        Painter.bbhq(renderContext, layout, labels);
    }

    /// <summary>
    /// Expects curves to alternate upper and lower pairs, each a two-point array of front and back
    /// points. Fewer than four entries means under two category columns, so there is no segment to
    /// draw.
    /// </summary>
    private static void PaintBand(RenderContext renderContext, LayoutContext layout, DataPoint2 point, IList curves)
    {
        if (curves.Count < 4)
        {
            return;
        }
        if (point == null)
        {
            return;
        }
        // Every pair of entries produces one column, so an odd trailing entry would make curves[i
        // + 1] go out of range.
        int num = curves.Count / 2;
        PointF[] upperFront = new PointF[num];
        PointF[] upperBack = new PointF[num];
        PointF[] lowerFront = new PointF[num];
        PointF[] lowerBack = new PointF[num];
        for (int i = 0; i < curves.Count; i += 2)
        {
            PointF[] upper = (PointF[])curves[i];
            PointF[] lower = (PointF[])curves[i + 1];
            upperFront[i / 2] = upper[0];
            upperBack[i / 2] = upper[1];
            lowerFront[i / 2] = lower[0];
            lowerBack[i / 2] = lower[1];
        }
        // The whole band is filled first, and the side faces painted after it are drawn over the
        // fill.
        FillCurvedBand(renderContext, layout, point, upperFront, upperBack, lowerFront, lowerBack);
        int index = 1;
        while (index < num)
        {
            PointF frontCross;
            PointF backCross;
            // The front edges are tested for a crossing inside the segment; when there is none,
            // the segment is painted as one eight-point face: upper quad, then lower quad.
            bool crossed = TryIntersect(upperFront[index - 1], upperFront[index], lowerFront[index - 1], lowerFront[index], out frontCross);
            if (!crossed)
            {
                PointF[] items = new PointF[8]
                {
                    upperFront[index - 1],
                    upperFront[index],
                    upperBack[index],
                    upperBack[index - 1],
                    lowerFront[index - 1],
                    lowerFront[index],
                    lowerBack[index],
                    lowerBack[index - 1]
                };
                FillSideGradients(renderContext, layout, point, items);
            }
            else if (TryIntersect(upperBack[index - 1], upperBack[index], lowerBack[index - 1], lowerBack[index], out backCross))
            {
                // When both front and back edges cross, the segment is split at the crossings into
                // two faces, with the crossing points shared by the upper and lower quads.
                PointF[] items2 = new PointF[8]
                {
                    upperFront[index - 1],
                    frontCross,
                    backCross,
                    upperBack[index - 1],
                    lowerFront[index - 1],
                    frontCross,
                    backCross,
                    lowerBack[index - 1]
                };
                FillSideGradients(renderContext, layout, point, items2);
                items2 = new PointF[8]
                {
                    frontCross,
                    upperFront[index],
                    upperBack[index],
                    backCross,
                    frontCross,
                    lowerFront[index],
                    lowerBack[index],
                    backCross
                };
                FillSideGradients(renderContext, layout, point, items2);
            }
            index++;
        }
    }

    /// <summary>
    /// Intersects the lines through two segments and returns true only if the meeting point lies
    /// strictly inside the x-range of both. For (0,0)-(2,2) and (0,2)-(2,0) the slopes are 1 and -1
    /// and the offsets are 0 and 2, which gives x = 2 / 2 = 1 and y = 1.
    /// </summary>
    private static bool TryIntersect(PointF start1, PointF end1, PointF start2, PointF end2, out PointF intersection)
    {
        intersection = new PointF(0f, 0f);
        // Vertical segments have no finite slope, so they are reported as not intersecting.
        if (start1.X == end1.X)
        {
            return false;
        }
        if (start2.X == end2.X)
        {
            return false;
        }
        float slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
        float offset1 = start1.Y - slope1 * start1.X;
        float slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
        float offset2 = start2.Y - slope2 * start2.X;
        // Parallel or identical lines have no single crossing point.
        if (slope1 == slope2)
        {
            return false;
        }
        intersection.X = (offset2 - offset1) / (slope1 - slope2);
        intersection.Y = slope1 * intersection.X + offset1;
        // Both segments must run in the same x direction; an endpoint exactly on the crossing does
        // not count, which keeps touching segments from being split.
        if (start1.X < intersection.X && end1.X > intersection.X && start2.X < intersection.X && end2.X > intersection.X)
        {
            return true;
        }
        if (start1.X > intersection.X && end1.X < intersection.X && start2.X > intersection.X && end2.X < intersection.X)
        {
            return true;
        }
        return false;
    }
}
