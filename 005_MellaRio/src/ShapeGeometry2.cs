internal partial struct ShapeGeometry2
{
    /// <summary>
    /// Assigned together with the other four statics in the static constructor, and not written
    /// anywhere else in this struct.
    /// </summary>
    internal static int DefaultColumnWidth;

    internal static int MinimumGap;

    internal static int PaddingSmall;

    internal static int PaddingLarge;

    internal static float ScaleFactor;

    /// <summary>
    /// Draws guide segments from each item in series.ycs. Height gives the extent on the plus side
    /// and Width the extent on the minus side. Each segment and each short cap is passed as (x1,
    /// y1, x2, y2) to series.ycu(). Nothing is drawn for an empty bounds rectangle or a null
    /// series.
    /// </summary>
    internal static void DrawShapeGuides(RenderContext2 context, Series2 series, TokenKind valueKind, System.Drawing.Rectangle bounds)
    {
        // These are declared outside the loop but reassigned for each item before use, so no value
        // carries over between items.
        float startX = 0f;
        float startY = 0f;
        float endX = 0f;
        float endY = 0f;
        if (IsEmptyRect(bounds))
        {
            return;
        }
        if (series == null)
        {
            return;
        }
        for (int index = 0; index < series.ycs.Count; index++)
        {
            PointOffset offset = (PointOffset)series.ycs[index];
            System.Drawing.PointF position = offset.Position;
            float width = offset.Width;
            float height = offset.Height;
            // Items with an empty position are skipped, as is every item when the series flag
            // reports FlagKind.None.
            if (position.IsEmpty)
            {
                continue;
            }
            if (series.__n4e07408562bedb8b60ce05c1() == FlagKind.None)
            {
                continue;
            }
            // Caps extend 3 units to each side of a segment's end, so each cap is 6 units long.
            int capSize = 3;
            bool vertical = series.__n7902699be42c8a8e46fbbb45();
            // Values of string type always take the horizontal branch, whatever orientation the
            // series reports.
            if (AxisLabelLayout.IsStringType(valueKind))
            {
                vertical = false;
            }
            startX = position.X;
            startY = position.Y;
            // Vertical case: a point outside the horizontal range is dropped entirely, while its Y
            // is clamped into the bounds so the segment starts on the edge.
            if (vertical)
            {
                if (startX < bounds.Left || startX > bounds.Right)
                {
                    continue;
                }
                if (startY < bounds.Top)
                {
                    startY = bounds.Top;
                }
                if (startY > bounds.Bottom)
                {
                    startY = bounds.Bottom;
                }
                if (series.__n4e07408562bedb8b60ce05c1() == FlagKind.Both || series.__n4e07408562bedb8b60ce05c1() == FlagKind.Plus)
                {
                    endX = position.X;
                    // The plus side extends upward. Example: Y 50, height 20, Top 40 gives endY
                    // 30, which is clamped to 40. The cap below is then skipped because 30 lies
                    // outside the bounds.
                    endY = position.Y - height;
                    if (endY < bounds.Top)
                    {
                        endY = bounds.Top;
                    }
                    if (endY > bounds.Bottom)
                    {
                        endY = bounds.Bottom;
                    }
                    // A zero extent draws no segment. The cap check that follows is independent of
                    // this, so a zero extent can still produce a cap at the point itself.
                    if (height != 0f)
                    {
                        series.ycu().__n5feceb66ffc86f38d952786c(startX, startY, endX, endY);
                    }
                    if (series.__n2c624232cdd221771294dfbb() && position.Y - height >= bounds.Top && position.Y - height <= bounds.Bottom)
                    {
                        series.ycu().__n5feceb66ffc86f38d952786c(position.X - capSize, position.Y - height, position.X + capSize, position.Y - height);
                    }
                }
                if (series.__n4e07408562bedb8b60ce05c1() == FlagKind.Both || series.__n4e07408562bedb8b60ce05c1() == FlagKind.Minus)
                {
                    endX = position.X;
                    // The minus side extends downward by Width, mirroring the plus side.
                    endY = position.Y + width;
                    if (endY < bounds.Top)
                    {
                        endY = bounds.Top;
                    }
                    if (endY > bounds.Bottom)
                    {
                        endY = bounds.Bottom;
                    }
                    if (width != 0f)
                    {
                        series.ycu().__n5feceb66ffc86f38d952786c(startX, startY, endX, endY);
                    }
                    if (series.__n2c624232cdd221771294dfbb() && position.Y + width >= bounds.Top && position.Y + width <= bounds.Bottom)
                    {
                        series.ycu().__n5feceb66ffc86f38d952786c(position.X - capSize, position.Y + width, position.X + capSize, position.Y + width);
                    }
                }
            }
            else
            {
                // Horizontal case: the roles swap, so X is clamped into the bounds and a point
                // outside the vertical range is dropped.
                if (startX < bounds.Left)
                {
                    startX = bounds.Left;
                }
                if (startX > bounds.Right)
                {
                    startX = bounds.Right;
                }
                if (startY < bounds.Top || startY > bounds.Bottom)
                {
                    continue;
                }
                if (series.__n4e07408562bedb8b60ce05c1() == FlagKind.Both || series.__n4e07408562bedb8b60ce05c1() == FlagKind.Plus)
                {
                    // The plus side extends to the right by Height, and the cap is drawn as a
                    // vertical tick.
                    endX = position.X + height;
                    endY = position.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }
                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }
                    if (height != 0f)
                    {
                        series.ycu().__n5feceb66ffc86f38d952786c(startX, startY, endX, endY);
                    }
                    if (series.__n2c624232cdd221771294dfbb() && position.X + height >= bounds.Left && position.X + height <= bounds.Right)
                    {
                        series.ycu().__n5feceb66ffc86f38d952786c(position.X + height, position.Y - capSize, position.X + height, position.Y + capSize);
                    }
                }
                if (series.__n4e07408562bedb8b60ce05c1() == FlagKind.Both || series.__n4e07408562bedb8b60ce05c1() == FlagKind.Minus)
                {
                    // The minus side extends to the left by Width.
                    endX = position.X - width;
                    endY = position.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }
                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }
                    if (width != 0f)
                    {
                        series.ycu().__n5feceb66ffc86f38d952786c(startX, startY, endX, endY);
                    }
                    if (series.__n2c624232cdd221771294dfbb() && position.X - width >= bounds.Left && position.X - width <= bounds.Right)
                    {
                        series.ycu().__n5feceb66ffc86f38d952786c(position.X - width, position.Y - capSize, position.X - width, position.Y + capSize);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes labels whose numeric value lies outside the axis range, together with the point at
    /// the same index in every series. It only acts when the axis reports LabelPosition2.Value and
    /// there is at least one label and one series. It also does nothing when both boundary flags on
    /// the axis are set.
    /// </summary>
    internal static void PruneEmptyNodes(AxisScale axis, System.Collections.ArrayList labels, SeriesCollection2 seriesList)
    {
        if (axis.__n4e07408562bedb8b60ce05c1() != LabelPosition2.Value)
        {
            return;
        }
        if (labels.Count <= 0)
        {
            return;
        }
        if (seriesList.Count <= 0)
        {
            return;
        }
        if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
        {
            return;
        }
        for (int index = 0; index < labels.Count; index++)
        {
            // The label is converted with the setting read from the axis' model, and the same
            // value is used for both range checks.
            double value = AxisLabelLayout.ConvertToInt(((LabelItem)labels[index]).__n5feceb66ffc86f38d952786c(), axis.arvd().__n7a61b53701befdae0eeeffae());
            if (!axis.__n59e19706d51d39f66711c265() && value > axis.__nb17ef6d19c7a5b1ee83b907c())
            {
                // The series points are trimmed before the label is removed, so both use the same
                // index. Stepping the index back makes the next label, which has shifted into this
                // slot, get examined.
                TrimPointsAt(seriesList, index);
                labels.RemoveAt(index);
                index--;
            }
            if (!axis.__n670671cd97404156226e5079() && value < axis.__nf5ca38f748a1d6eaf726b8a4())
            {
                TrimPointsAt(seriesList, index);
                labels.RemoveAt(index);
                index--;
            }
        }
    }

    /// <summary>
    /// Removes the point at index from each series, but only when at least one point follows it.
    /// Example: with 5 points, index 3 is removed and index 4 is kept.
    /// </summary>
    private static void TrimPointsAt(SeriesCollection2 seriesList, int index)
    {
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = seriesList.own(seriesIndex);
            DataPointCollection points = series.agxm();
            if (points.Count - 1 > index)
            {
                points.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Walks every point of every series and applies FilterLabelsByRange to it. Series reporting
    /// LegendPosition.Secondary are checked against the axis from __n3fdba35f… with the owm()
    /// labels. All other series use alex() with owo(). Each check only runs when its axis reports
    /// LabelPosition2.Value.
    /// </summary>
    internal static void ProcessChildren(ChartModel model)
    {
        SeriesCollection2 seriesList = model.alfb();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = seriesList.own(seriesIndex);
            DataPointCollection points = series.agxm();
            // This counts loop passes regardless of removals, so it keeps the point's original
            // position while pointIndex, passed by ref, tracks the shifted one.
            int offset = 0;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (series.agxv() == LegendPosition.Secondary)
                {
                    if (model.__n3fdba35f04dc8c462986c992().__n4e07408562bedb8b60ce05c1() == LabelPosition2.Value)
                    {
                        // pointIndex can come back decremented after a removal, so the loop's
                        // increment revisits the same slot.
                        FilterLabelsByRange(model.__n3fdba35f04dc8c462986c992(), model.alfb().owm(), seriesList, ref pointIndex, points, offset);
                    }
                }
                else if (model.alex().__n4e07408562bedb8b60ce05c1() == LabelPosition2.Value)
                {
                    FilterLabelsByRange(model.alex(), model.alfb().owo(), seriesList, ref pointIndex, points, offset);
                }
                offset++;
            }
        }
    }

    /// <summary>
    /// Checks one point against the upper and then the lower axis limit. On the first violation it
    /// removes the point and its label and decrements index, so the caller re-reads the slot. Each
    /// check is skipped when the matching axis flag is set, using the same flags as
    /// PruneEmptyNodes.
    /// </summary>
    private static void FilterLabelsByRange(AxisScale axis, System.Collections.ArrayList labels, SeriesCollection2 seriesList, ref int index, DataPointCollection points, int offset)
    {
        ChartModel model = axis.arvd();
        if (!axis.__n59e19706d51d39f66711c265())
        {
            double upperValue;
            // When labels run out before index, a placeholder label is appended with value offset
            // + 1. Example: the fifth point (offset 4) receives the value 5.
            if (labels.Count <= index)
            {
                string text;
                if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Category)
                {
                    text = "";
                }
                else if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Time)
                {
                    text = "";
                }
                else
                {
                    text = "";
                }
                upperValue = offset + 1;
                LabelItem label = new LabelItem(null, upperValue);
                label.__n5feceb66ffc86f38d952786c(text);
                labels.Add(label);
            }
            else
            {
                upperValue = AxisLabelLayout.ConvertToInt(((ChildNode)labels[index]).__n5feceb66ffc86f38d952786c(), model.__n7a61b53701befdae0eeeffae());
            }
            // A value above the upper limit removes both entries at index.
            if (upperValue > axis.__nb17ef6d19c7a5b1ee83b907c())
            {
                points.RemoveAt(index);
                labels.RemoveAt(index);
                index--;
            }
        }
        // Once a removal has taken index to -1 there is no current slot left, so the lower check
        // is skipped.
        if (axis.__n670671cd97404156226e5079() || index < 0)
        {
            return;
        }
        double lowerValue;
        // This mirrors the upper check, including the synthesized label when labels are exhausted.
        if (labels.Count <= index)
        {
            string text;
            if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Category)
            {
                text = "";
            }
            else if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Time)
            {
                text = "";
            }
            else
            {
                text = "";
            }
            lowerValue = offset + 1;
            LabelItem label = new LabelItem(null, lowerValue);
            label.__n5feceb66ffc86f38d952786c(text);
            labels.Add(label);
        }
        else
        {
            lowerValue = AxisLabelLayout.ConvertToInt(((LabelItem)labels[index]).__n5feceb66ffc86f38d952786c(), model.__n7a61b53701befdae0eeeffae());
        }
        if (lowerValue < axis.__nf5ca38f748a1d6eaf726b8a4())
        {
            points.RemoveAt(index);
            labels.RemoveAt(index);
            index--;
        }
    }

    /// <summary>
    /// The conversion casts to int, so values outside the int range do not give a meaningful
    /// result.
    /// </summary>
    internal static int CeilingToInt(double value)
    {
        return (int)System.Math.Ceiling(value);
    }

    internal static int FloorToInt(double value)
    {
        return (int)System.Math.Floor(value);
    }

    /// <summary>
    /// This adds 0.5 and then truncates toward zero. Example: 2.5 gives 3.0, which becomes 3, and
    /// 2.4 gives 2.9, which becomes 2.
    /// </summary>
    internal static int RoundToInt(double value)
    {
        return (int)(value + 0.5);
    }

    internal static bool IsPathEmpty(System.Drawing.PointF[] points)
    {
        return true;
    }

    /// <summary>
    /// The circle's bounding square is centred on (x, y). size / 2 is integer division, so an odd
    /// size of 5 offsets the square by 2.
    /// </summary>
    internal static void FillCircle(RenderContext2 context, float x, float y, System.Drawing.Color color, int size)
    {
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.SolidBrush(color), x - size / 2, y - size / 2, (float)size, (float)size);
    }

    /// <summary>
    /// Replaces point values with their logarithm, using the base the axis supplies. Example: a
    /// value of 1000 with base 10 becomes 3. Nothing happens when series.agyb() or series.agyd() is
    /// true. The horizontal pass additionally requires series.agyi().
    /// </summary>
    internal static void ApplyLogScale(AxisScale horizontalAxis, AxisScale verticalAxis, SeriesCollection2 seriesList, DataSeries series)
    {
        if (series.agyb() || series.agyd())
        {
            return;
        }
        if (horizontalAxis.__ne7f6c011776e8db7cd330b54() && series.agyi())
        {
            // Every series in the collection is transformed, not just the series argument.
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                for (int pointIndex = 0; pointIndex < seriesList.__n5feceb66ffc86f38d952786c(seriesIndex).__n4fc82b26aecb47d2868c4efb().Count; pointIndex++)
                {
                    DataPoint2 point = seriesList.own(seriesIndex).agxm().GetPoint(pointIndex);
                    if (point == null)
                    {
                        continue;
                    }
                    // A logarithm is only defined for positive values, so zero or negative points
                    // are instead flagged through __n5feceb66…(true) and keep their value.
                    if (point.__n9f14025af0065b30e47e23eb() > 0d)
                    {
                        point.__n6b86b273ff34fce19d6b804e(System.Math.Log(point.__n9f14025af0065b30e47e23eb(), horizontalAxis.__n7902699be42c8a8e46fbbb45()));
                    }
                    else
                    {
                        point.__n5feceb66ffc86f38d952786c(true);
                    }
                }
            }
        }
        // The vertical pass transforms the other coordinate of each point in the same way and is
        // independent of the series.agyi() condition.
        if (verticalAxis.__ne7f6c011776e8db7cd330b54())
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                for (int pointIndex = 0; pointIndex < seriesList.__n5feceb66ffc86f38d952786c(seriesIndex).__n4fc82b26aecb47d2868c4efb().Count; pointIndex++)
                {
                    DataPoint2 point = seriesList.own(seriesIndex).agxm().GetPoint(pointIndex);
                    if (point == null)
                    {
                        continue;
                    }
                    if (point.__n8527a891e224136950ff32ca() > 0d)
                    {
                        point.__nd4735e3a265e16eee03f5971(System.Math.Log(point.__n8527a891e224136950ff32ca(), verticalAxis.__n7902699be42c8a8e46fbbb45()));
                    }
                    else
                    {
                        point.__n5feceb66ffc86f38d952786c(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the integer logarithm rounded away from zero, with exact powers of ten kept as they
    /// are. Examples: 250 has log 2.398, giving 3. 1000 gives exactly 3. 0.05 has log -1.301; its
    /// absolute value 1.301 floors to 1, which is bumped to 2 and negated to -2.
    /// </summary>
    internal static int GetOrderOfMagnitude(double value)
    {
        double logarithm = System.Math.Log10(value);
        bool positive = true;
        if (logarithm < 0)
        {
            positive = false;
        }
        // Working on the absolute value lets a single floor-and-bump step round away from zero for
        // both signs.
        logarithm = System.Math.Abs(logarithm);
        int magnitude = FloorToInt(logarithm);
        if (magnitude != logarithm)
        {
            magnitude++;
        }
        if (!positive)
        {
            magnitude = -magnitude;
        }
        return magnitude;
    }

    /// <summary>
    /// Shifts the rectangle, without resizing it, so that it sits inside zero and the model's two
    /// limits. Example: limit 500, X 450 and width 100 moves to X 400. Because the right edge is
    /// checked after the left, a rectangle wider than the limit ends up with a negative X.
    /// </summary>
    internal static void ClampToBounds(ChartModel model, ref System.Drawing.RectangleF rectangle)
    {
        if (rectangle.X < 0)
        {
            rectangle.X = 0;
        }
        if (rectangle.Right > model.__nd4735e3a265e16eee03f5971())
        {
            rectangle.X = model.__nd4735e3a265e16eee03f5971() - rectangle.Width;
        }
        if (rectangle.Y < 0)
        {
            rectangle.Y = 0;
        }
        if (rectangle.Bottom > model.__n4e07408562bedb8b60ce05c1())
        {
            rectangle.Y = model.__n4e07408562bedb8b60ce05c1() - rectangle.Height;
        }
    }

    /// <summary>
    /// This mutates the caller's list: null entries are removed in place before copying. Any
    /// remaining entry that is not a boxed PointF throws InvalidCastException on unboxing.
    /// </summary>
    internal static System.Drawing.PointF[] ToPointArray(System.Collections.ArrayList points)
    {
        for (int index = 0; index < points.Count; index++)
        {
            if (points[index] != null)
            {
                continue;
            }
            points.RemoveAt(index);
            // Stepping back ensures that an element which has shifted into the removed slot is
            // still tested.
            index--;
        }
        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Count];
        for (int index = 0; index < points.Count; index++)
        {
            result[index] = (System.Drawing.PointF)points[index];
        }
        return result;
    }

    /// <summary>
    /// Fits a new amount on top of the existing values at pointIndex in the first seriesCount
    /// series, keeping the running sum within [minimum, maximum]. The sign of amount selects the
    /// side. A result of false means there was no room: amount becomes 0 and total is set to the
    /// bound or to 0.
    /// </summary>
    internal static bool DistributeAmount(ref double amount, out double total, System.Collections.IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum)
    {
        total = 0;
        if (amount >= 0)
        {
            // A positive amount needs maximum > 0, while a zero amount only needs maximum >= 0.
            if (amount > 0)
            {
                if (maximum <= 0)
                {
                    amount = 0;
                    total = 0;
                    return false;
                }
            }
            else if (maximum < 0)
            {
                amount = 0;
                total = 0;
                return false;
            }
            for (int index = 0; index < seriesCount; index++)
            {
                DataPoint2 point = ((DataSeries)seriesList[index]).agxm().GetPoint(pointIndex);
                if (point == null)
                {
                    continue;
                }
                double value = point.__n8527a891e224136950ff32ca();
                // Only values on the same side as amount are stacked, and null points are skipped.
                if (!(value >= 0))
                {
                    continue;
                }
                // If the existing values alone exceed the limit, the stack is pinned at the limit
                // and nothing is added.
                if (!(total + value <= maximum))
                {
                    total = maximum;
                    amount = 0;
                    return false;
                }
                total = total + value;
            }
            if (amount + total <= maximum)
            {
                total = total + amount;
                return true;
            }
            // Otherwise the amount is trimmed to the space left. Example: maximum 100 with values
            // 30 and 50 gives total 80. An amount of 40 would reach 120, so amount becomes 20,
            // total becomes 100, and the method returns true.
            amount = maximum - total;
            total = maximum;
            return true;
        }
        // The negative side mirrors the positive one, stacking values below zero down toward
        // minimum.
        if (amount < 0 && minimum >= 0)
        {
            amount = 0;
            total = 0;
            return false;
        }
        for (int index = 0; index < seriesCount; index++)
        {
            DataPoint2 point = ((DataSeries)seriesList[index]).agxm().GetPoint(pointIndex);
            if (point == null)
            {
                continue;
            }
            double value = point.__n8527a891e224136950ff32ca();
            if (!(value < 0))
            {
                continue;
            }
            if (!(total + value >= minimum))
            {
                total = minimum;
                amount = 0;
                return false;
            }
            total = total + value;
        }
        if (amount + total >= minimum)
        {
            total = total + amount;
            return true;
        }
        amount = minimum - total;
        total = minimum;
        return true;
    }

    /// <summary>
    /// Adds the absolute values at pointIndex across every series in the list, skipping null
    /// points. Example: 3 and -4 give 7.
    /// </summary>
    internal static double SumAbsoluteValues(System.Collections.IList seriesList, int pointIndex)
    {
        double sum = 0;
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataPoint2 point;
            point = ((DataSeries)seriesList[index]).agxm().GetPoint(pointIndex);
            if (point == null)
            {
                continue;
            }
            double value = point.__n8527a891e224136950ff32ca();
            sum = sum + System.Math.Abs(value);
        }
        return sum;
    }

    /// <summary>
    /// The axis limits are scaled by scale percent before being passed to DistributeAmount.
    /// Example: an upper limit of 50 with scale 200 gives a maximum of 100.
    /// </summary>
    internal static bool DistributeByPercent(ref double amount, out double total, System.Collections.IList seriesList, int seriesCount, int pointIndex, AxisScale axis, double scale)
    {
        double maximum = axis.__nb17ef6d19c7a5b1ee83b907c() * scale / 100d;
        double minimum = axis.__nf5ca38f748a1d6eaf726b8a4() * scale / 100d;
        return DistributeAmount(ref amount, out total, seriesList, seriesCount, pointIndex, maximum, minimum);
    }

    /// <summary>
    /// Starts from 250 and subtracts the percentage by which the model's width (or height) exceeds
    /// 480 (or 288). The result is floored at 100, so it always lies between 100 and 250. Example:
    /// a width of 720 is 50% over, giving 200. A width of 1200 or more gives 100.
    /// </summary>
    internal static float ComputeScaleFactor(ChartModel model, bool useWidth)
    {
        System.Drawing.SizeF baseSize = new System.Drawing.SizeF(480f, 288f);
        float scale = 250f;
        if (useWidth)
        {
            if (model.__nd4735e3a265e16eee03f5971() > baseSize.Width)
            {
                scale -= (model.__nd4735e3a265e16eee03f5971() - baseSize.Width) / baseSize.Width * 100f;
            }
        }
        else
        {
            if (model.__n4e07408562bedb8b60ce05c1() > baseSize.Height)
            {
                scale -= (model.__n4e07408562bedb8b60ce05c1() - baseSize.Height) / baseSize.Height * 100f;
            }
        }
        if (scale < 100f)
        {
            scale = 100f;
        }
        return scale;
    }

    /// <summary>
    /// Shrinks the longer side to match the shorter one and moves the rectangle so it stays
    /// centred. Example: 200×100 at X 0 becomes 100×100 at X 50. An odd difference rounds the shift
    /// down, so 101×100 does not move at all.
    /// </summary>
    internal static void MakeSquare(ref System.Drawing.Rectangle rectangle)
    {
        if (rectangle.Width > rectangle.Height)
        {
            rectangle.X = rectangle.X + ((rectangle.Width - rectangle.Height) / 2);
            rectangle.Width = rectangle.Height;
        }
        else
        {
            if (rectangle.Height > rectangle.Width)
            {
                rectangle.Y = rectangle.Y + ((rectangle.Height - rectangle.Width) / 2);
                rectangle.Height = rectangle.Width;
            }
        }
    }

    /// <summary>
    /// A zero or negative size on either axis counts as empty.
    /// </summary>
    internal static bool IsEmptyRect(System.Drawing.Rectangle rectangle)
    {
        if (rectangle.Width <= 0 || rectangle.Height <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Negative sizes are raised to zero, and the position is left unchanged.
    /// </summary>
    internal static void ClampNegativeSize(ref System.Drawing.Rectangle rectangle)
    {
        if (rectangle.Width < 0)
        {
            rectangle.Width = 0;
        }
        if (rectangle.Height < 0)
        {
            rectangle.Height = 0;
        }
    }

    internal static System.Drawing.RectangleF ToRectangleF(System.Drawing.Rectangle rectangle)
    {
        return new System.Drawing.RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    internal static System.Drawing.SizeF ToSizeF(System.Drawing.Size size)
    {
        return new System.Drawing.SizeF(size.Width, size.Height);
    }

    internal static System.Drawing.Size CloneSize(System.Drawing.Size size)
    {
        return new System.Drawing.Size(size.Width, size.Height);
    }

    internal static System.Drawing.SizeF CloneSizeF(System.Drawing.SizeF size)
    {
        return new System.Drawing.SizeF(size.Width, size.Height);
    }

    internal static System.Drawing.RectangleF CloneRectangleF(System.Drawing.RectangleF rectangle)
    {
        return new System.Drawing.RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    internal static System.Drawing.Rectangle CloneRectangle(System.Drawing.Rectangle rectangle)
    {
        return new System.Drawing.Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Converts a spreadsheet date serial to a DateTime. Serials above the cap return
    /// DateTime.MaxValue.
    /// </summary>
    internal static System.DateTime FromExcelSerial(double serial, bool date1904)
    {
        if (serial > 2958465.99)
        {
            return System.DateTime.MaxValue;
        }
        if (date1904)
        {
            // 1462 is the day offset between the 1904 and 1900 date systems, so after this step
            // 1904-based serials are treated as 1900-based.
            serial += 1462d;
        }
        // The 1900 system counts a nonexistent February 29, 1900, so serials below 60 are one day
        // behind OLE Automation dates. Example: serial 1 becomes 2, which is 1900-01-01.
        if (serial < 60)
        {
            serial++;
        }
        return System.DateTime.FromOADate(serial);
    }

    /// <summary>
    /// Inverse of FromExcelSerial. Dates before the epoch, and dates past the cap in the 1900
    /// system, return -1.
    /// </summary>
    internal static double ToExcelSerial(System.DateTime date, bool date1904)
    {
        if (date1904)
        {
            System.TimeSpan elapsed = date - new System.DateTime(1904, 1, 1);
            double days = elapsed.TotalDays;
            if (days < 0)
            {
                return -1.0;
            }
            return days;
        }
        System.DateTime epoch;
        // From March 1, 1900 onward, counting from 1899-12-30 absorbs the phantom leap day.
        // Earlier dates count from 1899-12-31. Example: 1900-01-01 gives 1.
        System.TimeSpan timeSpan = date - new System.DateTime(1900, 3, 1);
        if (timeSpan.TotalDays > 0)
        {
            epoch = new System.DateTime(1899, 12, 30);
        }
        else
        {
            epoch = new System.DateTime(1899, 12, 31);
        }
        System.DateTime maximum = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
        timeSpan = maximum - date;
        if (timeSpan.TotalDays < 0)
        {
            return -1.0;
        }
        timeSpan = date - epoch;
        if (timeSpan.TotalDays < 0)
        {
            return -1.0;
        }
        double result = timeSpan.TotalDays;
        // March 1, 1900 itself is exactly 0 days from the boundary, so it takes the earlier epoch
        // and yields 60. Incrementing gives 61, which keeps it consistent with the day after it.
        if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
        {
            result++;
        }
        return result;
    }

    /// <summary>
    /// Accepts only non-empty, unsigned strings made entirely of digits. Anything else returns
    /// defaultValue. value must be non-null because ToString is called on it directly. A digit
    /// string too large for int makes int.Parse throw OverflowException rather than return the
    /// default.
    /// </summary>
    internal static int ParseIntOrDefault(object value, int defaultValue)
    {
        string text = value.ToString();
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^((0*[1-9]0*)+|(0+))$");
        if (text != "")
        {
            if (regex.IsMatch(text))
            {
                int result = int.Parse(text);
                return result;
            }
            return defaultValue;
        }
        return defaultValue;
    }

    internal static string FormatScientific(double value)
    {
        string text = value.ToString();
        // The separator comes from the current culture, so the text comparison depends on the
        // thread's culture settings.
        char separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        if (text.IndexOf("E") >= 0 || text.Length <= 10 || text[1] != separator || text.IndexOf("E") <= 2)
        {
            return text;
        }
        int index = text.IndexOf("E");
        char digit = text[index + 7];
        if (System.Convert.ToInt32(digit.ToString()) < 5)
        {
            return text.Substring(0, index);
        }
        return text.Substring(0, index + 6) + "E";
    }

    /// <summary>
    /// When the requested style cannot be built for the family, the Font constructor throws. The
    /// catch then retries with the style taken from PathConverter.adtb(familyName, style).aaml(). A
    /// failure in the retry is not caught.
    /// </summary>
    internal static System.Drawing.Font CreateFontSafe(string familyName, float emSize, System.Drawing.FontStyle style)
    {
        System.Drawing.Font result;
        try
        {
            result = new System.Drawing.Font(familyName, emSize, style);
        }
        catch
        {
            FontMetrics metrics = PathConverter.adtb(familyName, style);
            result = new System.Drawing.Font(familyName, emSize, metrics.aaml());
        }
        return result;
    }

    internal static System.Drawing.Font CloneFont(System.Drawing.Font font)
    {
        // Rebuilding the font through CreateFontSafe means the clone gets the same style fallback.
        return CreateFontSafe(font.Name, font.Size, font.Style);
    }

    /// <summary>
    /// Runs once, before any static member of the struct is first used, and sets all five shared
    /// fields.
    /// </summary>
    static ShapeGeometry2()
    {
        DefaultColumnWidth = 80;
        MinimumGap = 10;
        PaddingSmall = 4;
        PaddingLarge = 5;
        ScaleFactor = 0.2f;
    }
}
