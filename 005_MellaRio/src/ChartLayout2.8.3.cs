/*
 * Lays out a stacked profile chart and hands it to the drawing routines. It first builds one row
 * of curve shapes along the baseline, then one row per series. Each series row sits at the running
 * total of absolute values of that series and all series before it, either scaled directly or as a
 * percentage of each category's total. Each row serves as the lower edge of the next, so a label
 * point can be placed halfway between a shape and the shape beneath it. Label and series-name
 * positions go into one list of three-element arrays. The rows, together with the last valued
 * sample of each series, go to DrawBands, and then DrawEntries draws the list; a category range of
 * kind ScaleKind2.Right is passed to BuildSegments instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    internal static void BuildProfile(RenderContext context, ChartModel2 model, float baseline, double scale, int pointCount, bool asPercent)
    {
        SeriesCollection seriesCollection;
        ValueRange valueRange, categoryRange;

        float widthRatio, gapRatio, origin;
        ArrayList entries;
        int slots;
        bool centered;

        float step, width;
        ArrayList rows, baseRow;

        IList seriesList;
        DataPoint3[] lastSamples;
        ArrayList previousRow;

        // Fewer than two points draws nothing, not even through BuildSegments.
        if (pointCount < 2)
        {
            return;
        }
        seriesCollection = model.ahbx();
        valueRange = model.ahbz();
        categoryRange = model.__n4a44dc15364204a80fe80e90();
        if (categoryRange.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Right)
        {
            BuildSegments(context, model, baseline, scale, asPercent);
            return;
        }
        // Both ratios are read as percentages, so 50 and 25 become 0.5 and 0.25.
        widthRatio = model.__nb7a56873cd771f2c446d369b() / 100f;
        gapRatio = model.__n5f9c4ab08cac7457e9111a30() / 100f;
        // The zero line sits max/(max-min) of the extent away from the model's reference
        // coordinate, in the direction the flag selects. For example, a range of -50 to 150 puts
        // it three quarters of the way along.
        if (valueRange.__n44cb730c420480a0477b505a())
        {
            origin = (float)model.ahcd().hlv() - (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)
              (valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4())
                 * model.ahcd().hly();
        }
        else
        {
            origin = (float)(model.ahcd().hlv() - model.ahcd().hly()) + (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)
              (valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4())
                 * model.ahcd().hly();
        }

        entries = new ArrayList();
        centered = categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a();
        // A centered layout gives each point its own slot and puts it at the slot's middle;
        // otherwise points sit on slot edges, so four points share three slots.
        if (centered)
        {
            slots = pointCount;
        }
        else
        {
            slots = pointCount - 1;
            if (slots == 0)
            {
                slots = 1;
            }
        }

        // Example: a plot width of 300 with four edge-aligned points gives a step of 100, and
        // ratios of 0.5 and 0.25 give a shape width of 100 * 0.5 / 1.25 = 40.
        step = model.ahcd().hlw() / slots;
        width = step * widthRatio / (1f + gapRatio);
        rows = new ArrayList();
        baseRow = new ArrayList();
        // The baseline row is the lower edge for the first series, so it must hold one shape per
        // point index.
        for (int index = 0; index < pointCount; index++)
        {
            float x = model.ahcd().hlu() + step * index;
            if (centered)
            {
                x += step / 2f;
            }
            PointF[] points = ComputeCurvePoints(model, x, width, baseline, context);
            baseRow.Add(points);
        }
        rows.Add(baseRow);

        seriesList = seriesCollection.arxy();
        // Each slot keeps the last sample that had a value, and stays null for a series with none.
        lastSamples = new DataPoint3[seriesList.Count];
        previousRow = null;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = (DataSeries)seriesList[seriesIndex];
            int seriesId = series.mvo();
            SampleCollection samples = series.mvd();
            ArrayList row = new ArrayList();
            // The first series stacks on the baseline row; later series get the row before them,
            // set after each loop.
            if (seriesIndex == 0)
            {
                previousRow = baseRow;
            }

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                float x = model.ahcd().hlu() + step * pointIndex;
                if (centered)
                {
                    x += step / 2f;
                }
                // When the category flag is set, samples are read in reverse while x still grows
                // left to right.
                int sampleIndex = pointIndex;
                if (categoryRange.__n44cb730c420480a0477b505a())
                {
                    sampleIndex = pointCount - 1 - pointIndex;
                }

                DataPoint3 sample = samples.GetSample(sampleIndex);
                // A flagged or missing sample leaves stacked at zero, so its shape lies on the
                // zero line. It still adds its shape, so indexes stay aligned with the row below.
                bool hasValue = sample != null && !sample.__n5feceb66ffc86f38d952786c();
                double stacked = 0d;
                double total = 0d;
                if (hasValue)
                {
                    lastSamples[seriesIndex] = sample;
                    stacked = Math.Abs(sample.__n8527a891e224136950ff32ca());
                    // Series below are summed by absolute value whether or not their own samples
                    // are flagged; only null samples are skipped.
                    for (int below = 0; below < seriesIndex; below++)
                    {
                        DataPoint3 belowSample = ((DataSeries)seriesList[below]).mvd().GetSample(sampleIndex);
                        if (belowSample != null)
                        {
                            stacked += Math.Abs(belowSample.__n8527a891e224136950ff32ca());
                        }
                    }
                }
                // The total covers every series at this index, including the current one and any
                // after it.
                for (int other = 0; other < seriesList.Count; other++)
                {
                    DataPoint3 otherSample = ((DataSeries)seriesList[other]).mvd().GetSample(sampleIndex);
                    if (otherSample != null)
                    {
                        total += Math.Abs(otherSample.__n8527a891e224136950ff32ca());
                    }
                }

                float offset;
                if (asPercent)
                {
                    // A zero total means a zero stacked value; a unit divisor keeps the shape
                    // on the zero line and the row aligned by index.
                    if (total == 0d)
                    {
                        total = 1d;
                    }
                    // Example: stacked 30 of a total of 120, a range of 0 to 100 and an extent of
                    // 200 give 30 * 100 / 120 / 100 * 200 = 50.
                    offset = (float)stacked * 100f / (float)total / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hly();
                }
                else
                {
                    offset = (float)stacked / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hly();
                }
                // The same flag that chose the origin formula flips the direction in which stacks
                // grow.
                if (valueRange.__n44cb730c420480a0477b505a())
                {
                    offset = -offset;
                }

                PointF[] shape = ComputeCurvePoints(model, x, width, origin - offset, context);
                row.Add(shape);

                // Series that report mwd() as true get no per-point labels, but still get their
                // name entry.
                if (hasValue && !series.mwd() && previousRow.Count > pointIndex)
                {
                    PointF labelPoint = new PointF(0f, 0f);
                    PointF[] below = (PointF[])previousRow[pointIndex];
                    // Below 90 or from 270 on, the first point of each shape anchors the label;
                    // otherwise the second one does.
                    if (model.__nd029fa3a95e174a19934857f() < 90 || model.__nd029fa3a95e174a19934857f() >= 270)
                    {
                        labelPoint.X = shape[0].X;
                        labelPoint.Y = (below[0].Y + shape[0].Y) / 2f;
                    }
                    else
                    {
                        labelPoint.X = shape[1].X;
                        labelPoint.Y = (below[1].Y + shape[1].Y) / 2f;
                    }
                    // Label entries hold series id, sample index and position; name entries use 0
                    // for the index.
                    object[] label = new object[3];
                    label[0] = seriesId;
                    label[1] = sampleIndex;
                    label[2] = labelPoint;
                    entries.Add(label);
                }

                // The series name goes at the average of four corners around the middle of this
                // band. For four points the corners come from indexes 1 and 2.
                if (pointIndex == pointCount - 1)
                {
                    PointF[] upperLeft = (PointF[])row[Math.Max(pointCount / 2 - 1, 0)];
                    PointF[] upperRight = (PointF[])row[pointCount / 2];
                    PointF[] lowerLeft = (PointF[])previousRow[Math.Max(pointCount / 2 - 1, 0)];
                    PointF[] lowerRight = (PointF[])previousRow[pointCount / 2];
                    // For an odd count the right corner skips the middle index; five points use
                    // indexes 1 and 3.
                    if (pointCount % 2 != 0 && pointCount > 1)
                    {
                        upperRight = (PointF[])row[pointCount / 2 + 1];
                        lowerRight = (PointF[])previousRow[pointCount / 2 + 1];
                    }
                    PointF center = new PointF(0f, 0f);
                    if (model.__nd029fa3a95e174a19934857f() < 90 || model.__nd029fa3a95e174a19934857f() >= 270)
                    {
                        center.X = (upperLeft[0].X + lowerLeft[0].X + upperRight[0].X + lowerRight[0].X) / 4f;
                        center.Y = (upperLeft[0].Y + lowerLeft[0].Y + upperRight[0].Y + lowerRight[0].Y) / 4f;
                    }
                    else
                    {
                        center.X = (upperLeft[1].X + lowerLeft[1].X + upperRight[1].X + lowerRight[1].X) / 4f;
                        center.Y = (upperLeft[1].Y + lowerLeft[1].Y + upperRight[1].Y + lowerRight[1].Y) / 4f;
                    }
                    object[] name = new object[3];
                    name[0] = seriesId;
                    name[1] = 0;
                    name[2] = center;
                    entries.Add(name);
                }
            }

            // Rows end up in stacking order, with the baseline row first, which DrawBands receives
            // together with lastSamples.
            rows.Add(row);
            previousRow = row;
        }

        DrawBands(context, model, lastSamples, rows);
        ChartRenderer2.DrawEntries(context, model, entries);
    }
}
