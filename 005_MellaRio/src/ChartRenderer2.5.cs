/*
 * Turns the samples of the line-type series on Series' axis into pixel points inside DataBound and
 * draws that series' line, drop lines, error bars and markers. It also draws high-low lines and
 * up/down bars, which compare points across all the gathered series column by column. A category
 * scale of ScaleKind2.Time skips all of this and hands off to BuildPointLists. LayoutLabels
 * returns object[4] records of series number, column, point and category range, which
 * DrawQueuedLabels later unpacks to place labels, so both must keep that record layout.
 * FitLabelInBounds clamps a segment's ends to near DataBound before it is drawn.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer2
{
    /// <summary>
    /// Pos is the pixel y of the Origin baseline that every point is offset from, and ColNumberX is
    /// the number of columns read from each series.
    /// </summary>
    internal static ArrayList LayoutLabels(RenderContext Context, DataSeries Series, Rectangle DataBound, float Pos, double Origin, int ColNumberX)
    {
        ArrayList ret = new ArrayList();
        ChartModel2 model = Series.muv();
        // Only series whose kind is Line or LineMarkers are gathered by the seriesCollection.arxq
        // call below.
        TokenKind[] kinds = new TokenKind[2];
        kinds[0] = TokenKind.Line;
        kinds[1] = TokenKind.LineMarkers;
        AxisKind axisKind = Series.mvm();

        ValueRange categoryRange;
        ValueRange valueRange;
        if (axisKind != AxisKind.Secondary)
        {
            categoryRange = model.ahbt();
            valueRange = model.ahca();
        }
        else
        {
            categoryRange = model.__n4a44dc15364204a80fe80e90();
            valueRange = model.ahbz();
        }

        if (categoryRange.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Time)
        {
            // The Time path returns here, so none of the drawing below runs; Origin is narrowed to
            // float precision on the way.
            return BuildPointLists(Context, Series, DataBound, Pos, (double)(float)Origin);
        }

        SeriesCollection seriesCollection = model.ahbx();
        // A stored value of 150 gives a gapRatio of 1.5, which sets the up/down bar width.
        float gapRatio = Series.__n4523540f1504cd17100c4835() / 100f;

        double maxValue, minValue;
        // When this flag is set, the max, the min and Origin all go through MathHelper2.ayiv, so
        // the offset scale below works on those transformed bounds.
        if (valueRange.__ne7f6c011776e8db7cd330b54())
            maxValue = MathHelper2.ayiv(valueRange.__nb17ef6d19c7a5b1ee83b907c());
        else
            maxValue = valueRange.__nb17ef6d19c7a5b1ee83b907c();

        if (valueRange.__ne7f6c011776e8db7cd330b54())
            minValue = MathHelper2.ayiv(valueRange.__nf5ca38f748a1d6eaf726b8a4());
        else
            minValue = valueRange.__nf5ca38f748a1d6eaf726b8a4();

        if (valueRange.__ne7f6c011776e8db7cd330b54())
            Origin = MathHelper2.ayiv(Origin);

        bool hasDropLines = Series.__n9400f1b21cb527d7fa3d3eab();
        LabelStyle2 dropLineStyle = Series.__nef2d127de37b942baad06145();
        LabelStyle2 highLowStyle = Series.mvg();
        Extent upBarStyle = Series.__n4b227777d4dd1fc61c6f884f();
        Extent downBarStyle = Series.mvi();

        int stepCount;
        int categoryCount = ColNumberX;
        // With oyt set, the range's upper bound replaces ColNumberX for spacing only; the sample
        // loop still runs over ColNumberX columns.
        if (categoryRange.oyt)
            categoryCount = (int)categoryRange.__nb17ef6d19c7a5b1ee83b907c();

        // In centered layout each category gets a full slot. Otherwise the first and last points
        // sit on the edges, so n points span n-1 steps. With Width 400 and 5 categories, that is
        // 80 px per slot against 100 px per step. A single category is forced to one step to avoid
        // dividing by zero.
        if ((categoryRange.__n5feceb66ffc86f38d952786c()) || (model.__ne29c9c180c6279b0b02abd6a()))
        {
            stepCount = categoryCount;
        }
        else
        {
            stepCount = categoryCount - 1;
            if (stepCount == 0)
                stepCount = 1;
        }

        double step = (double)DataBound.Width / (double)stepCount;
        ArrayList seriesPoints = new ArrayList();
        ArrayList visiblePoints = new ArrayList();
        IList seriesList = seriesCollection.arxq(axisKind, kinds);

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries crntSeries = (DataSeries)seriesList[seriesIndex];
            // Other series are kept only when the series' __n6f4b... or __nf5ca... flag is set,
            // because up/down bars and high-low lines need their points; model.ahcp() limits the
            // work to the target series alone.
            if ((model.ahcp()) && (!crntSeries.Equals((object)Series)))
                continue;
            if ((!Series.__n6f4b6612125fb3a0daecd279()) && (!Series.__nf5ca38f748a1d6eaf726b8a4()) && (!crntSeries.Equals((object)Series)))
                continue;

            int seriesNumber = crntSeries.mvo();
            Pen linePen = null;
            ArrayList listPoints = new ArrayList();
            SampleCollection samples = crntSeries.mvd();

            for (int i = 0; i < ColNumberX; i++)
            {
                DataPoint3 sample = samples.GetSample(i);
                // A missing or flagged sample adds a null, so a list index always equals its
                // column index; the column loop further down relies on this.
                if ((sample == null) || (sample.__n5feceb66ffc86f38d952786c()) || (sample.ydx()))
                {
                    listPoints.Add((object)null);
                    if (crntSeries.Equals((object)Series))
                        visiblePoints.Add((object)null);
                    continue;
                }

                // The pen is rebuilt from each valid sample and the old one disposed, so the line
                // is traced with the pen of the last valid sample.
                if (linePen != null)
                    linePen.Dispose();
                linePen = PenFactory.ycc(sample.ydu());

                // With step 100 and i = 2, x is 201, becoming 251 in centered layout, before it is
                // offset from DataBound.X or mirrored from the right edge.
                double x = (float)step * i + 1f;
                if ((categoryRange.__n5feceb66ffc86f38d952786c()) || (model.__ne29c9c180c6279b0b02abd6a()))
                    x += (float)(step / 2d);

                if (!categoryRange.__n44cb730c420480a0477b505a())
                    x = DataBound.X + x;
                else
                    x = DataBound.X + DataBound.Width - x;

                double y = Pos;
                double value = sample.__n8527a891e224136950ff32ca();
                // With value 30, Origin 0, a range of 0 to 100 and Height 200, the offset is 60
                // px.
                double offset = (value - Origin) / (maxValue - minValue) * DataBound.Height;
                Axis errorBars = Series.mux();

                // Error bars are worked out for every gathered series but drawn only for the
                // target series.
                if ((errorBars != null) && (errorBars.__n4e07408562bedb8b60ce05c1() != ScaleKind.Horizontal))
                {
                    PointF barOrigin = new PointF((float)x, Pos);
                    double plusAmount = 0d;
                    double minusAmount = 0d;
                    float plusLength = 0f;
                    float minusLength = 0f;

                    // Custom reads a per-column amount, or 0 when the list is shorter. Fixed uses
                    // one amount both ways. Percentage scales by |value|, so 10 percent of -50
                    // gives 5.
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                    case LabelPosition.Custom:
                        if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > i)
                            plusAmount = errorBars.aykn(errorBars.__n4b227777d4dd1fc61c6f884f()[i]);
                        else
                            plusAmount = 0d;
                        if (errorBars.__nef2d127de37b942baad06145().Count > i)
                            minusAmount = errorBars.aykn(errorBars.__nef2d127de37b942baad06145()[i]);
                        else
                            minusAmount = 0d;
                        break;
                    case LabelPosition.Fixed:
                        plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                        minusAmount = plusAmount;
                        break;
                    case LabelPosition.Percentage:
                        plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                        minusAmount = plusAmount;
                        break;
                    }

                    // Amounts are turned into pixels with the same scale as offset, so the bars
                    // line up with the point.
                    plusLength = (float)plusAmount / (float)(maxValue - minValue) * DataBound.Height;
                    minusLength = (float)minusAmount / (float)(maxValue - minValue) * DataBound.Height;

                    if (valueRange.__n44cb730c420480a0477b505a())
                        barOrigin.Y += (float)offset;
                    else
                        barOrigin.Y -= (float)offset;

                    if (crntSeries.Equals((object)Series))
                        errorBars.aykn(barOrigin, plusLength, minusLength);
                }

                // When the flag is set, y grows with the value; otherwise y shrinks, since screen
                // y increases downward.
                if (valueRange.__n44cb730c420480a0477b505a())
                    y += offset;
                else
                    y -= offset;

                PointF point = new PointF((float)x, (float)y);
                listPoints.Add((object)point);

                if (crntSeries.Equals((object)Series))
                {
                    // The drop line runs straight down or up from the point to the baseline Pos.
                    if (hasDropLines)
                        PenFactory.ycb(Context, (float)x, (float)y, (float)x, Pos, dropLineStyle);

                    visiblePoints.Add((object)point);
                    // Index 3 is read back as a ValueRange by DrawQueuedLabels, so the order and
                    // types here must match its casts.
                    object[] arrPoint = new object[4];
                    arrPoint[0] = (object)seriesNumber;
                    arrPoint[1] = (object)i;
                    arrPoint[2] = (object)point;
                    arrPoint[3] = categoryRange;
                    ret.Add((object)arrPoint);
                }
            }

            if (crntSeries.Equals((object)Series))
            {
                // If no sample was valid, the pen comes from the series itself, so TraceRoute
                // still gets one.
                if (linePen == null)
                    linePen = PenFactory.ycc(crntSeries.muz());
                TraceRoute(Context, Series, (IList)listPoints, linePen, DataBound);
            }

            if (linePen != null)
                linePen.Dispose();

            // Every gathered series is added, not just the target, so the column pass sees all of
            // them.
            seriesPoints.Add((object)listPoints);
        }

        // Per column, maxY and minY gather the pixel y of the present points, and hasMin is set
        // only once a second point is seen. For y values 50, 80 and 20, the first gives max 50,
        // the second gives min 50 and max 80, and the third gives min 20.
        for (int column = 0; column < ColNumberX; column++)
        {
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float lineX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int row = 0; row < seriesPoints.Count; row++)
            {
                ArrayList rowPoints = (ArrayList)seriesPoints[row];
                if ((rowPoints.Count <= column) || (rowPoints[column] == null))
                    continue;

                PointF crntPoint = (PointF)rowPoints[column];
                lineX = crntPoint.X;

                if (!hasMax)
                {
                    maxY = crntPoint.Y;
                    hasMax = true;
                }
                else if (!hasMin)
                {
                    if (maxY < crntPoint.Y)
                    {
                        minY = maxY;
                        maxY = crntPoint.Y;
                    }
                    else
                    {
                        minY = crntPoint.Y;
                    }
                    hasMin = true;
                }
                else
                {
                    if (maxY < crntPoint.Y)
                        maxY = crntPoint.Y;
                    if (minY > crntPoint.Y)
                        minY = crntPoint.Y;
                }

                // First and last mean the first and last gathered series, and each needs a point
                // in this column. With a single series, row 0 takes the first branch, so hasLast
                // stays false and no bar is drawn.
                if (row == 0)
                {
                    firstY = crntPoint.Y;
                    hasFirst = true;
                }
                else if (row == seriesPoints.Count - 1)
                {
                    lastY = crntPoint.Y;
                    hasLast = true;
                }
            }

            if ((Series.__nf5ca38f748a1d6eaf726b8a4()) && (hasMax) && (hasMin))
            {
                // lineX is passed for both x values, so the segment is vertical; the margin comes
                // from valueRange.ozt().
                if (FitLabelInBounds(valueRange.ozt(), DataBound, ref lineX, ref maxY, ref lineX, ref minY))
                    PenFactory.ycb(Context, lineX, maxY, lineX, minY, highLowStyle);
            }

            if ((Series.__n6f4b6612125fb3a0daecd279()) && (hasFirst) && (hasLast))
            {
                // With a step of 100 and a gapRatio of 1.5, the bar is 40 px wide, centered on
                // lineX.
                int barWidth = (int)(step / (1f + gapRatio));
                RectangleF barRect = default(RectangleF);
                // When the first series' point is level with or above the last one's on screen,
                // the bar uses downBarStyle; otherwise it uses upBarStyle. Either way it spans the
                // two y values.
                if (firstY <= lastY)
                {
                    barRect.Width = (float)barWidth;
                    barRect.Height = lastY - firstY;
                    barRect.X = lineX - barRect.Width / 2f;
                    barRect.Y = firstY;
                    DrawHeaderCell(Context, downBarStyle, barRect);
                }
                else
                {
                    barRect.Width = (float)barWidth;
                    barRect.Height = firstY - lastY;
                    barRect.X = lineX - barRect.Width / 2f;
                    barRect.Y = lastY;
                    DrawHeaderCell(Context, upBarStyle, barRect);
                }
            }
        }

        // Markers are drawn after the lines and bars, so they sit on top; visiblePoints keeps
        // nulls at gap columns.
        DrawVisiblePoints(Context, Series, (IList)visiblePoints, DataBound);
        return ret;
    }

    /// <summary>
    /// Margin is SimMargin times 1.5, so 4 gives 6. The method returns false when both ends lie
    /// beyond the margin on the same side. Otherwise each coordinate is clamped to at most Margin
    /// outside DataBound and it returns true.
    /// </summary>
    private static bool FitLabelInBounds(int SimMargin, Rectangle DataBound, ref float x1, ref float y1, ref float x2, ref float y2)
    {
        float Margin = SimMargin * 1.5f;

        if (((x1 + Margin) <= (DataBound.X)) && ((x2 + Margin) <= (DataBound.X)))
            return false;
        if (((x1 - Margin) >= (DataBound.Right)) && ((x2 - Margin) >= (DataBound.Right)))
            return false;
        if (((y1 + Margin) <= (DataBound.Y)) && ((y2 + Margin) <= (DataBound.Y)))
            return false;
        if (((y1 - Margin) >= (DataBound.Bottom)) && ((y2 - Margin) >= (DataBound.Bottom)))
            return false;

        if ((x1 + Margin) < (DataBound.X))
            x1 = (DataBound.X) - (Margin);
        if ((x1 - Margin) > (DataBound.Right))
            x1 = (DataBound.Right) + (Margin);
        if ((x2 + Margin) < (DataBound.X))
            x2 = (DataBound.X) - (Margin);
        if ((x2 - Margin) > (DataBound.Right))
            x2 = (DataBound.Right) + (Margin);
        // With DataBound.Y at 10 and a margin of 6, y1 = 0 passes 0 + 6 < 10 and becomes 4.
        if ((y1 + Margin) < (DataBound.Y))
            y1 = (DataBound.Y) - (Margin);
        if ((y1 - Margin) > (DataBound.Bottom))
            y1 = (DataBound.Bottom) + (Margin);
        if ((y2 + Margin) < (DataBound.Y))
            y2 = (DataBound.Y) - (Margin);
        if ((y2 - Margin) > (DataBound.Bottom))
            y2 = (DataBound.Bottom) + (Margin);

        return true;
    }

    /// <summary>
    /// Unpacks the records that LayoutLabels built and places one label per record at its stored
    /// point.
    /// </summary>
    internal static void DrawQueuedLabels(RenderContext Context, ChartModel2 Model, ArrayList ListPoints)
    {
        for (int i = 0; i < ListPoints.Count; i++)
        {
            object[] ArrPoint = (object[])ListPoints[i];
            int LayerNumber = (int)ArrPoint[0];
            int ColumnNumber = (int)ArrPoint[1];
            PointF Point = (PointF)ArrPoint[2];
            ValueRange Range = (ValueRange)ArrPoint[3];
            // AlignCenter depends only on Model, so it is the same value for each record.
            int AlignCenter = (int)(Model.__nd4735e3a265e16eee03f5971() * MathHelper2.ayip);
            #region Draw Points
            PlaceLabel(Context, Range, LayerNumber, ColumnNumber, Point, AlignCenter);
            #endregion
        }
    }
}
