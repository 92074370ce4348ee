/*
 * Draws one category at a time: each series' value becomes a bar segment sized as a percentage of
 * the category total from MathHelper.rce, scaled by the value axis range. PlaceLabels keeps each
 * category's segments in a list ordered by InsertCandidate and passes each one to PlaceSegment,
 * which picks taper ratios and a drawing routine from the series shape. Label anchors from
 * ComputeAnchor are gathered across all categories, and DrawLabels handles them only after every
 * segment has been placed.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    private static void PlaceLabels(RenderContext2 context, ChartModel2 model, float baseLine, double total)
    {
        ChartBuilder builder = model.aghe();
        AxisScale valueScale = model.aghg();
        AxisScale categoryScale = model.__n6b51d431df5d7f141cbececc();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryScale.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)categoryScale.__nf5ca38f748a1d6eaf726b8a4();
        SeriesRange range = categoryScale.__n4523540f1504cd17100c4835();
        // The plot width returned by aget() is split evenly into this many slots: one more than
        // AxisLabelLayout.paf gives for the axis range and bounds.
        int categoryCount = AxisLabelLayout.paf(range, maximum, minimum, model.__n9f14025af0065b30e47e23eb()) + 1;
        float categoryWidth = model.aghk().aget() / categoryCount;
        float barWidth = model.aghk().ageo(true, categoryCount, 1);
        float depth = model.aghk().ageo();
        // The gap is a percentage of the bar width; for example, barWidth 40 and a setting of 50
        // give a gap of 20, so x starts 10 into its slot.
        float gap = barWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
        ArrayList categories = ChartLayoutHelper2.CollectDescendants(model.aghe().avlv(), model.__n9f14025af0065b30e47e23eb());
        int count = categories.Count;
        for (int index = 0; index < count; index++)
        {
            ArrayList segments = new ArrayList();
            // Entries are parsed from their string form, so int.Parse throws on any entry whose
            // text is not an integer.
            int category = int.Parse(categories[index].ToString());
            category = AxisLabelLayout.pag(range, category, model.__n9f14025af0065b30e47e23eb());
            int position = AxisLabelLayout.paf(range, category, (int)categoryScale.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
            float offset = (float)(categoryWidth * position);
            float x = offset + gap / 2f;
            // The position is mirrored against agep(), so x is measured back from that edge rather
            // than forward from zero.
            x = model.aghk().agep() - x;
            IList seriesList = builder.avme();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
                int seriesNumber = series.avky();
                PointCollection points = series.avko();
                int pointIndex = index;
                // When the category axis flag is set, points are read in reverse; with count 5,
                // index 1 reads point 3.
                if (categoryScale.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = count - 1 - pointIndex;
                }
                DataPoint3 point = points.aeog(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }
                double sum = MathHelper.rce(seriesList, pointIndex);
                // A zero category total is skipped because every height below divides by it.
                if (sum == 0d)
                {
                    continue;
                }
                double start = point.__n3fdba35f04dc8c462986c992();
                double end;
                // start is passed by ref and may be changed; end is read only when rce returns
                // true, and a false result leaves the point undrawn and unlabelled.
                if (!MathHelper.rce(ref start, out end, seriesList, seriesIndex, pointIndex, valueScale, sum))
                {
                    continue;
                }
                // Example: start 30, sum 120, axis 0 to 100 and ager() 200 give 30*100/120 = 25,
                // then 25/100 = 0.25, then 0.25*200 = 50.
                float height = (float)start * 100f / (float)sum / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().ager();
                float endHeight = (float)end * 100f / (float)sum / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().ager();
                float top;
                // With the value axis flag set, the segment is shifted the other way from baseLine
                // and its height is negated, so it extends in the opposite direction.
                if (valueScale.__n2c624232cdd221771294dfbb())
                {
                    top = baseLine - (endHeight - height);
                    height = -height;
                }
                else
                {
                    top = baseLine + (endHeight - height);
                }
                // The slot order is point, x, top, height, end; InsertCandidate and the drawing
                // loop below read the entries by these indices.
                object[] segment = new object[] { point, x, top, height, end };
                InsertCandidate(start, segment, segments, valueScale);
                PointF anchor = ComputeAnchor(model, x, barWidth, depth, top, height);
                labels.Add(new object[] { seriesNumber, pointIndex, anchor });
            }
            for (int i = 0; i < segments.Count; i++)
            {
                object[] entry = (object[])segments[i];
                PlaceSegment(context, (DataPoint3)entry[0], model, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            segments.Clear();
        }
        DrawLabels(context, model, labels);
    }

    /// <summary>
    /// Keeps the list sorted ascending by top + height, so segments are passed to PlaceSegment in
    /// that order; for example, keys 10 and 30 with a new key of 20 insert it at index 1.
    /// </summary>
    private static void InsertCandidate(double value, object[] item, ArrayList list, AxisScale scale)
    {
        scale.ahxw();
        float key = (float)item[2] + (float)item[3];
        if (list.Count == 0)
        {
            list.Add(item);
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            object[] current = (object[])list[i];
            float currentKey = (float)current[2] + (float)current[3];
            if (key < currentKey)
            {
                list.Insert(i, item);
                return;
            }
            // A tie is settled at the first equal key: with the scale flag set, positive values go
            // before it, and without the flag, negative values go before it; all other values go
            // right after it.
            if (key == currentKey)
            {
                if (scale.__n2c624232cdd221771294dfbb())
                {
                    if (value > 0d)
                    {
                        list.Insert(i, item);
                    }
                    else
                    {
                        list.Insert(i + 1, item);
                    }
                }
                else if (value < 0d)
                {
                    list.Insert(i, item);
                }
                else
                {
                    list.Insert(i + 1, item);
                }
                return;
            }
            // When the new key exceeds every existing key, it is appended at the end.
            if (i == list.Count - 1)
            {
                list.Add(item);
                return;
            }
        }
    }

    /// <summary>
    /// Uses the segment's far end (top + height) to choose between four corner branches, from which
    /// side of the middle ageq() it lies on and from whether top lies beyond it.
    /// </summary>
    private static PointF ComputeLabelPoint(ChartModel2 model, float x, float width, float depth, float top, float height)
    {
        float end = top + height;
        float middle = model.aghk().ageq();
        float span;
        int branch;
        if (end <= middle)
        {
            span = 2f * (middle - end);
            branch = top > end ? 0 : 3;
        }
        else
        {
            span = 2f * (end - middle);
            branch = top > end ? 1 : 2;
        }
        PointF corner = ChartLabelLayout2.GetBranchCorners(model, x, span, depth, branch);
        PointF baseCorner = ChartLabelLayout2.GetBranchCorners(model, x, 1f, depth, 0);
        // The angle is converted from degrees to radians, and the depth's vertical share is added
        // to the width before halving, which places y above the base corner.
        float offset = depth * (float)Math.Sin(model.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180d);
        return new PointF(corner.X, baseCorner.Y - (width + offset) / 2f);
    }

    private static PointF ComputeAnchor(ChartModel2 model, float x, float width, float depth, float top, float height)
    {
        // The segment's vertical midpoint decides the branch; for example, top 40, height 20 and
        // middle 60 give midpoint 50, span 20 and branch 0.
        top += height / 2f;
        float middle = model.aghk().ageq();
        float span;
        if (top <= middle)
        {
            span = 2f * (middle - top);
            return ChartLabelLayout2.GetBranchCorners(model, x - width / 2f, span, depth, 0);
        }
        span = 2f * (top - middle);
        return ChartLabelLayout2.GetBranchCorners(model, x - width / 2f, span, depth, 1);
    }

    private static void DrawLabels(RenderContext2 context, ChartModel2 model, ArrayList labels)
    {
        ChartBuilder builder = model.aghe();
        for (int i = 0; i < labels.Count; i++)
        {
            object[] label = (object[])labels[i];
            int seriesNumber = (int)label[0];
            int pointIndex = (int)label[1];
            PointF anchor = (PointF)label[2];
            builder.avlw(seriesNumber).avkh();
            // This first call, with an integer, only measures the label; the second call, with the
            // rectangle, draws the text centred on the anchor.
            SizeF size = TextFormatter.cud(context, model.__n6b51d431df5d7f141cbececc(), builder, seriesNumber, pointIndex, (int)model.aghk().ager());
            // For example, a 30 by 10 label at anchor (100, 50) gets the rectangle (85, 45, 30,
            // 10).
            RectangleF bounds = new RectangleF(anchor.X - size.Width / 2f, anchor.Y - size.Height / 2f, size.Width, size.Height);
            TextFormatter.cud(context, model.__n6b51d431df5d7f141cbececc(), builder, seriesNumber, pointIndex, bounds);
        }
    }

    private static void PlaceSegment(RenderContext2 context, DataPoint3 point, ChartModel2 model, float x, float width, float depth, float top, float height, double endValue)
    {
        ChartSeries3 series = point.amic().aeof();
        double startRatio = 1d;
        double endRatio = 1d;
        double first = 0d;
        double second = 0d;
        bool measured = false;
        // Box and Cylinder keep both ratios at 1, so they have no taper; any kind not listed
        // returns without drawing.
        BranchKind kind = series.__ne629fa6598d732768f7c726b();
        switch (kind)
        {
            case BranchKind.Box:
            case BranchKind.Cylinder:
                break;
            case BranchKind.Pyramid:
            case BranchKind.Cone:
                if (series.avlc() || series.avle())
                {
                    ChartLabelLayout2.batu(series.avkx(), point.__n4e07408562bedb8b60ce05c1(), out first, out second);
                    measured = true;
                }
                else
                {
                    // A Pyramid or Cone with neither flag set gets a start ratio of 0, so it
                    // narrows fully at the start.
                    startRatio = 0d;
                }
                break;
            case BranchKind.PyramidToMax:
            case BranchKind.ConeToMax:
                if (series.avlc())
                {
                    ChartLabelLayout2.batv(series.avkx(), point.__n4e07408562bedb8b60ce05c1(), out first, out second);
                    measured = true;
                }
                else if (series.avle())
                {
                    ChartLabelLayout2.batu(series.avkx(), point.__n4e07408562bedb8b60ce05c1(), out first, out second);
                    measured = true;
                }
                else
                {
                    startRatio = (float)ChartLabelLayout2.batv(point);
                    endRatio = 1d;
                }
                break;
            default:
                return;
        }
        if (measured)
        {
            double value = point.__n3fdba35f04dc8c462986c992();
            double extent = value > 0d ? first : second;
            // Ratios give the fraction of the shape's extent left at each end of the segment; for
            // example, extent 100, endValue 60 and value 20 give a start of 0.4 and an end of 0.6.
            // A zero extent falls back to 1 to avoid dividing by zero.
            startRatio = extent == 0d ? 1d : (extent - endValue) / extent;
            endRatio = extent == 0d ? 1d : (extent - (endValue - value)) / extent;
        }
        // Box, Pyramid and PyramidToMax are drawn with flat side faces, and Cylinder, Cone and
        // ConeToMax with curved bands.
        if (kind == BranchKind.Box || kind == BranchKind.Pyramid || kind == BranchKind.PyramidToMax)
        {
            DrawSideFaces(context, point, model, x, width, depth, top, height, (float)startRatio, (float)endRatio);
        }
        else
        {
            DrawCurveBands(context, point, model, x, width, depth, top, height, (float)startRatio, (float)endRatio);
        }
    }
}
