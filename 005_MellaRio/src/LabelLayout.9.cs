internal partial struct LabelLayout
{
    /// <summary>
    /// Draws one category label around the outside of a radial plot for each column. It returns
    /// without drawing when the bounds are empty, the canvas is hidden, or the layout mode is
    /// Hidden. Each label sits on a circle of radius half the bounds width plus the style offset.
    /// It is then shifted so that the label's box sits outside that circle on whichever side of the
    /// chart it falls.
    /// </summary>
    internal static void DrawRadialLabels(RenderContext context, SeriesCollection2 seriesCollection, Canvas2 canvas, System.Drawing.Rectangle bounds)
    {
        if (MathHelper.IsEmpty(bounds))
        {
            return;
        }
        if (!canvas.IsVisible())
        {
            return;
        }
        bool showLabels = canvas.GetLayoutMode() != LayoutMode2.Hidden;
        if (!showLabels)
        {
            return;
        }
        PlotArea2 plotArea = canvas.GetPlotArea();
        LabelStyle labelStyle = canvas.GetLabelStyle();
        seriesCollection.GetSeries(0);
        System.Collections.ArrayList cells;
        // A non-zero category type takes the axis text labels, and zero takes its value labels.
        // The chosen list is also reset on the axis. The local reference is still used below for
        // per-index number formats.
        if (canvas.GetCategoryType() != 0)
        {
            cells = plotArea.GetCategoryAxis().GetTextLabels();
            plotArea.GetCategoryAxis().ResetTextLabels();
        }
        else
        {
            cells = plotArea.GetCategoryAxis().GetValueLabels();
            plotArea.GetCategoryAxis().ResetValueLabels();
        }
        float offset = canvas.GetLabelStyle().GetOffset();
        // Slots are spaced evenly by the widest column count. For example, 4 columns give a step
        // of π/2.
        int count = LayoutEngine.MaxColumnCount(seriesCollection.GetValueLists());
        double step = 2 * System.Math.PI / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Angle starts one step past π/2 because it is decremented at the top of the loop. The
        // first label lands at the top (90°), and the rest go clockwise with falling angles. For 4
        // columns the angles are 90°, 0°, -90° and -180°, so degrees always stay between 90 and
        // above -270.
        double angle = System.Math.PI / 2 + step;
        double radius = bounds.Width / 2;
        for (int index = 0; index < count; index++)
        {
            angle -= step;
            string text;
            System.Drawing.Color color = labelStyle.GetColor();
            System.Drawing.SizeF maxSize = new System.Drawing.SizeF(canvas.MaxLabelWidth, canvas.MaxLabelHeight);
            // A source-linked style takes each label's number format and link flag from the
            // matching cell. An index past the end of the cell list gets an empty format and is
            // not linked. Either branch reads canvas.Values[index], so Values must hold at least
            // count entries.
            if (labelStyle.IsSourceLinked() && cells.Count > 0)
            {
                string format = index < cells.Count ? ((CellValue4)cells[index]).GetNumberFormat() : "";
                bool linked = index < cells.Count && ((CellValue4)cells[index]).IsFormatLinked();
                text = TextFormatter2.FormatValue(plotArea.GetFormatContext(), canvas.Values[index], format, linked);
                color = TextFormatter2.ResolveFormatColor(canvas.Values[index], format, color);
            }
            else
            {
                text = FormatCellValue(canvas, canvas.Values[index]);
                color = TextFormatter2.ResolveFormatColor(canvas.Values[index], labelStyle.GetNumberFormat(), color);
            }
            System.Drawing.Font font = labelStyle.GetFont();
            int rotation = labelStyle.GetRotation();
            System.Drawing.Size size = TextLayoutHelper.MeasureTextSize2(canvas.GetPlotArea().GetRenderContext(), text, rotation, font, maxSize, TextAlignment.Center, TextAlignment.Center);
            // labelX and labelY are offsets from the center with Y pointing up. They are flipped
            // into screen coordinates only after the box adjustments below.
            double labelX = (radius + offset) * System.Math.Cos(angle);
            double labelY = (radius + offset) * System.Math.Sin(angle);
            // Each band below slides the label's left edge so the box stays outside the circle. On
            // the bottom band (-135° to -45°) the shift runs from -width to 0, so at -90° the
            // label is centered horizontally. On the upper-left (-270° to -225°) and upper-right
            // (45° to 90°) bands it moves toward -width/2 at the top. The left band (-225° to
            // -135°) shifts by a full width. The right band (-45° to 45°) needs no shift.
            double degrees = angle / System.Math.PI * 180d;
            if (degrees >= -135d && degrees <= -45d)
            {
                labelX = (float)(labelX + (degrees + 45d) * size.Width / 90d);
            }
            else if (degrees <= -225d && degrees >= -270d)
            {
                labelX = (float)(labelX - (degrees + 315d) * size.Width / 90d);
            }
            else if (degrees <= 90d && degrees >= 45d)
            {
                labelX = (float)(labelX - (degrees - 45d) * size.Width / 90d);
            }
            else if (degrees <= -135d && degrees >= -225d)
            {
                labelX -= size.Width;
            }
            // The vertical shift raises the box's top edge in up-positive coordinates. On both
            // side bands it grows from 0 to the full height across the band, so at 0° or -180° the
            // label is centered vertically on the anchor. The top bands get a full height so the
            // box sits above the anchor, and the bottom band is left hanging below it.
            if (degrees >= -225d && degrees <= -135d)
            {
                labelY = (float)(labelY - (degrees + 135d) * size.Height / 90d);
            }
            else if (degrees >= -45d && degrees <= 45d)
            {
                labelY = (float)(labelY + (degrees + 45d) * size.Height / 90d);
            }
            else if ((degrees <= -225d && degrees >= -270d) || (degrees <= 90d && degrees >= 45d))
            {
                labelY += size.Height;
            }
            labelX = centerX + labelX;
            labelY = centerY - labelY;
            System.Drawing.Rectangle labelBounds = new System.Drawing.Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
            DrawRotatedText(context, labelBounds, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
        }
    }

    /// <summary>
    /// Builds the radial value axis. It adds one spoke per column to the canvas grid lines and
    /// draws value labels up the vertical spoke. It then adds short cross-ticks on every spoke at
    /// each major and minor unit. Unlike the category labels, the spokes are added even when the
    /// layout mode is Hidden.
    /// </summary>
    internal static void DrawCircularAxisLabels(RenderContext context, SeriesCollection2 seriesCollection, Canvas2 canvas, System.Drawing.Rectangle bounds)
    {
        if (MathHelper.IsEmpty(bounds))
        {
            return;
        }
        if (!canvas.IsVisible())
        {
            return;
        }
        Series2 series = seriesCollection.GetSeries(0);
        PlotArea2 plotArea = canvas.GetPlotArea();
        LabelStyle labelStyle = canvas.GetLabelStyle();
        DataPoint2 dataPoint = series.GetDataPoints().GetPoint(0);
        bool useSourceFormat = false;
        // Source formatting comes from the first data point of the first series, and only when one
        // exists.
        if (labelStyle.IsSourceLinked() && dataPoint != null)
        {
            useSourceFormat = true;
        }
        int count = LayoutEngine.MaxColumnCount(seriesCollection.GetValueLists());
        double step = 2 * System.Math.PI / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        System.Drawing.PointF center = new System.Drawing.PointF((float)centerX, (float)centerY);
        double angle = System.Math.PI / 2 + step;
        double radius = bounds.Width / 2;
        for (int index = 0; index < count; index++)
        {
            angle -= step;
            double spokeX = centerX + radius * System.Math.Cos(angle);
            double spokeY = centerY - radius * System.Math.Sin(angle);
            System.Drawing.PointF spokeEnd = new System.Drawing.PointF((float)spokeX, (float)spokeY);
            canvas.GetGridLines().AddLine(spokeEnd, center);
        }
        // Values is sorted in place, which changes the canvas's own list. That order lets the
        // neighbour comparison below find steps of one major unit.
        canvas.Values.Sort();
        double maximum = canvas.GetMaximum();
        double minimum = canvas.GetMinimum();
        double majorUnit = canvas.GetMajorUnit();
        double minorUnit = canvas.GetMinorUnit();
        System.Collections.ArrayList values = canvas.Values;
        if (canvas.IsVisible() && canvas.GetLayoutMode() != LayoutMode2.Hidden)
        {
            for (int index = 0; index < canvas.Values.Count; index++)
            {
                double value = System.Convert.ToDouble(values[index]);
                // On a logarithmic axis Values holds scaled numbers, so they are converted back
                // before formatting.
                double labelValue = canvas.IsLogarithmic() ? canvas.FromScaleValue(value) : value;
                bool onMajorUnit;
                // From the third value on, a value is labelled when it differs from its
                // predecessor by exactly majorUnit. The first two values compare with their
                // successor instead, and a value with no successor is always labelled. For
                // example, with values 0, 10, 20 and majorUnit 10, all three get labels.
                if (index - 1 > 0)
                {
                    onMajorUnit = System.Math.Abs(MathHelper.Subtract(value, System.Convert.ToDouble(values[index - 1]))) == majorUnit;
                }
                else
                {
                    onMajorUnit = index + 1 >= values.Count || System.Math.Abs(MathHelper.Subtract(value, System.Convert.ToDouble(values[index + 1]))) == majorUnit;
                }
                if (!onMajorUnit)
                {
                    continue;
                }
                double distance = System.Math.Abs(value - minimum);
                // Distance from the center is proportional to the value's place in the range. For
                // example, with minimum 0, maximum 100 and radius 50, the value 40 sits 20 px
                // above the center.
                double labelRadius = radius * distance / (maximum - minimum);
                double labelX = centerX + labelRadius * System.Math.Cos(System.Math.PI / 2);
                double labelY = centerY - labelRadius * System.Math.Sin(System.Math.PI / 2);
                string text = FormatCellValue(canvas, labelValue);
                System.Drawing.Color color = canvas.GetLabelStyle().GetColor();
                color = TextFormatter2.ResolveFormatColor(labelValue, canvas.GetLabelStyle().GetNumberFormat(), color);
                if (useSourceFormat)
                {
                    text = TextFormatter2.FormatValue(plotArea.GetFormatContext(), labelValue, dataPoint.GetNumberFormat(), dataPoint.IsFormatLinked());
                    color = TextFormatter2.ResolveFormatColor(labelValue, dataPoint.GetNumberFormat(), color);
                }
                System.Drawing.Font font = canvas.GetLabelStyle().GetFont();
                int rotation = canvas.GetLabelStyle().GetRotation();
                System.Drawing.Size size = TextLayoutHelper.MeasureTextSize2(canvas.GetPlotArea().GetRenderContext(), text, rotation, font, bounds.Size, TextAlignment.Center, TextAlignment.Center);
                // The label ends just left of the vertical spoke, with a gap of 1.1% of the plot
                // width. It is centered vertically on the value's position.
                labelX = labelX - size.Width - canvas.GetPlotArea().GetWidth() * 0.011;
                labelY -= size.Height / 2;
                System.Drawing.Rectangle labelBounds = new System.Drawing.Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
                DrawRotatedText(context, labelBounds, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
            }
        }
        // The value axis of a fixed-scale plot area uses the canvas's stored bounds and units for
        // the tick pass. On a logarithmic axis these are converted to scale values. Otherwise the
        // computed scale is read again.
        if (canvas.GetPlotArea().UseFixedScale && object.ReferenceEquals(canvas, canvas.GetPlotArea().GetValueAxis()))
        {
            maximum = canvas.IsLogarithmic() ? canvas.ToScaleValue(canvas.MaxValue) : canvas.MaxValue;
            minimum = canvas.IsLogarithmic() ? canvas.ToScaleValue(canvas.MinValue) : canvas.MinValue;
            majorUnit = canvas.IsLogarithmic() ? canvas.ToScaleValue(canvas.MajorUnitValue) : canvas.MajorUnitValue;
            minorUnit = canvas.IsLogarithmic() ? canvas.ToScaleValue(canvas.MinorUnitValue) : canvas.MinorUnitValue;
        }
        else
        {
            maximum = canvas.GetMaximum();
            minimum = canvas.GetMinimum();
            majorUnit = canvas.GetMajorUnit();
            minorUnit = canvas.GetMinorUnit();
        }
        // A positive unit is required, or the tick loop would never advance. Ticks start one unit
        // above the minimum, so the tick radius is non-zero and Atan never divides by zero at the
        // center.
        if (majorUnit > 0d)
        {
            for (double tickValue = minimum + majorUnit; tickValue <= maximum; tickValue = MathHelper.Add(tickValue, majorUnit))
            {
                double tickRadius = radius * System.Math.Abs(tickValue - minimum) / (maximum - minimum);
                // Ticks restart at the top spoke for each value and follow the spokes clockwise
                // with the same step.
                angle = System.Math.PI / 2;
                for (int index = 0; index < count; index++)
                {
                    // Major cross-ticks are drawn only when both major and minor gridlines are
                    // hidden, a major tick mark is set, and the axis is visible.
                    if (!canvas.GetMajorGridlines().IsVisible() && canvas.GetMajorTickMark() != LabelPosition4.None && !canvas.GetMinorGridlines().IsVisible() && canvas.IsVisible())
                    {
                        // The tick is a segment of length twice the tick length, perpendicular to
                        // the spoke at the tick radius. Its ends lie at distance √(r²+L²) and at
                        // angles ±atan(L/r) from the spoke. For example, r = 30 and L = 4 give
                        // about ±0.133 rad at 30.27 px, which is 4 px either side of the spoke.
                        double halfAngle = System.Math.Atan(canvas.GetMajorTickLength() / tickRadius);
                        double tickDistance = System.Math.Sqrt(System.Math.Pow(tickRadius, 2d) + System.Math.Pow(canvas.GetMajorTickLength(), 2d));
                        double startX = centerX + tickDistance * System.Math.Cos(angle + halfAngle);
                        double startY = centerY - tickDistance * System.Math.Sin(angle + halfAngle);
                        System.Drawing.PointF start = new System.Drawing.PointF((float)startX, (float)startY);
                        double endX = centerX + tickDistance * System.Math.Cos(angle - halfAngle);
                        double endY = centerY - tickDistance * System.Math.Sin(angle - halfAngle);
                        System.Drawing.PointF end = new System.Drawing.PointF((float)endX, (float)endY);
                        canvas.GetGridLines().AddLine(start, end);
                    }
                    angle -= step;
                }
            }
        }
        if (minorUnit > 0d)
        {
            for (double tickValue = minimum + minorUnit; tickValue <= maximum; tickValue = MathHelper.Add(tickValue, minorUnit))
            {
                double tickRadius = radius * System.Math.Abs(tickValue - minimum) / (maximum - minimum);
                angle = System.Math.PI / 2;
                for (int index = 0; index < count; index++)
                {
                    // Minor cross-ticks are drawn only when minor gridlines are hidden, a minor
                    // tick mark is set, and the axis is visible. They use the same perpendicular
                    // construction with the minor tick length.
                    if (!canvas.GetMinorGridlines().IsVisible() && canvas.GetMinorTickMark() != LabelPosition4.None && canvas.IsVisible())
                    {
                        double halfAngle = System.Math.Atan(canvas.GetMinorTickLength() / tickRadius);
                        double tickDistance = System.Math.Sqrt(System.Math.Pow(tickRadius, 2d) + System.Math.Pow(canvas.GetMinorTickLength(), 2d));
                        double startX = centerX + tickDistance * System.Math.Cos(angle + halfAngle);
                        double startY = centerY - tickDistance * System.Math.Sin(angle + halfAngle);
                        System.Drawing.PointF start = new System.Drawing.PointF((float)startX, (float)startY);
                        double endX = centerX + tickDistance * System.Math.Cos(angle - halfAngle);
                        double endY = centerY - tickDistance * System.Math.Sin(angle - halfAngle);
                        System.Drawing.PointF end = new System.Drawing.PointF((float)endX, (float)endY);
                        canvas.GetGridLines().AddLine(start, end);
                    }
                    angle -= step;
                }
            }
        }
    }
}
