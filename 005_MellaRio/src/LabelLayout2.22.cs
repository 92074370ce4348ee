/*
 * Sizes the plot rectangle of a tilted 3D pie and places its slice labels. ApplySeriesLayout reads
 * the first series and builds per-slice colors, values and label strings.
 * ComputeRotatedLabelBounds then places every label rectangle, measures how far outer labels spill
 * past the area, and shrinks the area by that amount. FitRotatedBounds reshapes a rectangle to
 * match the tilt angle and depth, and hands a depth-to-height ratio back to the model through
 * agav. Label rectangles travel from the layout step to the overflow step in each label's aapu
 * field, so layout must run first.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// 按字号缩小选区，再按倾斜角度调整饼图区域
    /// </summary>
    /// <param name="model"></param>
    /// <param name="rect"></param>
    internal static void InsetLabelBounds(ChartModel model, ref Rectangle rect)
    {
        // Empty or inverted rectangles are left untouched, and so are chart kinds other than the
        // two 3D pie kinds checked next.
        if (rect.Width <= 0 || rect.Height <= 0)
        {
            return;
        }
        if (model.__n6b51d431df5d7f141cbececc() != ElementKind2.Pie3D && model.__n6b51d431df5d7f141cbececc() != ElementKind2.PieExploded3D)
        {
            return;
        }
        // size is the smaller of the two model values.
        int size = model.__nd4735e3a265e16eee03f5971();
        if (model.__n4e07408562bedb8b60ce05c1() < size)
        {
            size = model.__n4e07408562bedb8b60ce05c1();
        }
        int inset = 6;
        // The inset grows linearly with size. For size 300, (300 - 70) * 14 / 230 gives 14f before
        // MathUtil.awzs, so inset becomes 20. At size 70 the added part is 0, and below 70 it is
        // negative.
        inset += MathUtil.awzs((size - 70) * 14f / 230f);
        // When this flag is set, the inset is applied here. FitRotatedBounds may apply it a second
        // time when the pie fits by height.
        if (model.agbc().__n4fc82b26aecb47d2868c4efb())
        {
            rect.X += inset;
            rect.Y += inset;
            rect.Width -= 2 * inset;
            rect.Height -= 2 * inset;
        }
        FitRotatedBounds(ref rect, model, inset);
    }

    /// <summary>
    /// 按倾斜角度和厚度让饼图适应区域
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="model"></param>
    /// <param name="inset"></param>
    internal static void FitRotatedBounds(ref Rectangle rect, ChartModel model, int inset)
    {
        // depthFactor scales the model's depth value, read as a percentage further down, into a
        // share of the pie width.
        double depthFactor = 0.14285714285714285 / Math.Cos(0.17453292519943295);
        double angle = model.__n59e19706d51d39f66711c265() * Math.PI / 180d;
        // height is the projected pie height for the current width, and width is the projected
        // width for the current height. Both divide or multiply by the same factor sin(angle) +
        // depthFactor * depth / 100 * cos(angle).
        double height = rect.Width * (Math.Sin(angle) + depthFactor * model.__n35135aaa6cc23891b40cb3f3() / 100d * Math.Cos(angle));
        double width = rect.Height / (Math.Sin(angle) + depthFactor * model.__n35135aaa6cc23891b40cb3f3() / 100d * Math.Cos(angle));
        // If the full-width projection fits vertically, the rectangle keeps its width minus the
        // inset and is centered vertically with the recomputed height. Otherwise it keeps its
        // height and is centered horizontally, with no inset applied.
        if (height <= rect.Height)
        {
            rect.X += inset;
            rect.Y += inset;
            rect.Width -= 2 * inset;
            rect.Height -= 2 * inset;
            // Height is recomputed because the width has just been reduced by 2 * inset.
            height = rect.Width * (Math.Sin(angle) + depthFactor * model.__n35135aaa6cc23891b40cb3f3() / 100d * Math.Cos(angle));
            rect.Y = MathUtil.awzu(rect.Y + rect.Height / 2f - height / 2d);
            rect.Height = MathUtil.awzu(height);
        }
        else
        {
            // At a 90 degree angle the factor is 1, so for a 200 x 100 rectangle height is 200,
            // which exceeds 100. This branch then gives width 100 and moves X right by 100 - 50 =
            // 50.
            rect.X = MathUtil.awzu(rect.X + rect.Width / 2f - width / 2d);
            rect.Width = MathUtil.awzu(width);
        }
        // Depth is computed from the final width and stored as a ratio of the final height, which
        // is 0 when cos(angle) is 0.
        double depth = rect.Width * depthFactor * model.__n35135aaa6cc23891b40cb3f3() / 100d * Math.Cos(angle);
        double ratio = depth / rect.Height;
        model.agav((float)ratio);
    }

    /// <summary>
    /// 生成各扇区的颜色、数值和标签文字，并排布饼图区域
    /// </summary>
    /// <param name="context"></param>
    /// <param name="model"></param>
    internal static void ApplySeriesLayout(RenderContext context, ChartModel model)
    {
        // Only the first series of the collection is laid out.
        DataSeries series = (DataSeries)model.agbb().aqqr()[0];
        NodeList points = series.mnb();
        Color[] colors = new Color[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint3 point = points.ong(i);
            // When this series flag is set, each slice takes color i from the model palette chosen
            // by the series. Otherwise every slice takes the series' single color.
            if (series.__nb17ef6d19c7a5b1ee83b907c())
            {
                point.xic().hky(model.__ne7f6c011776e8db7cd330b54(series.__n0b918943df0962bc7a1824c0()).ucv(i));
            }
            else
            {
                point.xic().hky(series.mmy().__n4e07408562bedb8b60ce05c1());
            }
            colors[i] = point.xic().__n4e07408562bedb8b60ce05c1();
        }
        double[] values = new double[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint3 point = points.ong(i);
            values[i] = point.__n8527a891e224136950ff32ca();
        }
        string[] texts = new string[points.Count];
        double total = 0d;
        // The total sums absolute values. The percent below divides each signed value by it.
        for (int i = 0; i < points.Count; i++)
        {
            total += Math.Abs(points.__n5feceb66ffc86f38d952786c(i).__n8527a891e224136950ff32ca());
        }
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint3 point = points.ong(i);
            double value = point.__n8527a891e224136950ff32ca();
            double percent = value / total;
            texts[i] = BuildLabelText(series, i, percent);
        }
        Rectangle bounds = model.agbc().afxv;
        // Exploded pies lose 5 pixels at the top and at the bottom before labels are considered.
        if (model.__n6b51d431df5d7f141cbececc() == ElementKind2.PieExploded3D)
        {
            bounds.Y += 5;
            bounds.Height -= 10;
        }
        // The label pass builds its own LabelShape on these bounds. The shape below is built again
        // on the final bounds, with the series set before the context.
        bounds = ComputeRotatedLabelBounds(context, series, bounds, values, colors, texts);
        // The final bounds are written back to the model before BoundsPainter.akbv reads agbc().
        model.agbc().afxv = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        BoundsPainter.akbv(context, model.agbc());
        LabelShape shape = new LabelShape((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, values, colors, model.__n3fdba35f04dc8c462986c992(), texts, points);
        shape.attj(series);
        shape.__n6b86b273ff34fce19d6b804e(context);
        shape.attj(context);
    }

    /// <summary>
    /// 拼接扇区标签文字：系列名、类别、数值和百分比
    /// </summary>
    /// <param name="series"></param>
    /// <param name="index"></param>
    /// <param name="percent"></param>
    private static string BuildLabelText(DataSeries series, int index, double percent)
    {
        ChartModel model = series.mmt();
        DataPoint3 point = series.mnb().ong(index);
        ArrayList items = model.agbb().aqqi();
        ValueAxis axis = model.agaw();
        SliceLabel label = point.xie();
        bool formatFlag = label.__n8527a891e224136950ff32ca();
        bool useItemFormat = label.__n3fdba35f04dc8c462986c992();
        // When the percent flag is set (the same flag that appends percentText below), the number
        // format becomes empty. Otherwise it is the label's format string.
        string numberFormat = label.__nb17ef6d19c7a5b1ee83b907c() ? "" : label.__n6b51d431df5d7f141cbececc();
        string percentFormat = label.__n6b51d431df5d7f141cbececc() == "" ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) : label.__n6b51d431df5d7f141cbececc();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();
        // Slices past the end of the axis category list get empty category text.
        string categoryText = index < axis.opc.Count ? TextFormatter.azyd(model.__n02d20bbd7e394ad5999a4ceb(), axis.opc[index], numberFormat, formatFlag) : "";
        string valueText;
        // With per-item formatting, the category is reformatted with the format and flag of the
        // matching entry in items, or with "" and false when the index has no entry. The value
        // uses the point's own format and flag.
        if (useItemFormat)
        {
            bool hasItem = index >= 0 && index < items.Count;
            string itemFormat = hasItem ? ((LabelItem2)items[index]).__nd4735e3a265e16eee03f5971() : "";
            bool itemFlag = hasItem && ((LabelItem2)items[index]).__n6b86b273ff34fce19d6b804e();
            categoryText = (index >= 0 && index < axis.opc.Count) ? TextFormatter.azyd(model.__n02d20bbd7e394ad5999a4ceb(), axis.opc[index], itemFormat, itemFlag) : "";
            valueText = TextFormatter.azyd(model.__n02d20bbd7e394ad5999a4ceb(), (object)point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
        }
        else
        {
            valueText = TextFormatter.azyd(model.__n02d20bbd7e394ad5999a4ceb(), (object)point.__n8527a891e224136950ff32ca(), numberFormat, formatFlag);
        }
        string percentText = TextFormatter.azyd(model.__n02d20bbd7e394ad5999a4ceb(), (object)percent, percentFormat, formatFlag);
        string separator = TextFormatter.azyd(label.__n2c624232cdd221771294dfbb());
        label.aaqc().__n5f9c4ab08cac7457e9111a30();
        label.__n19581e27de7ced00ff1ce50b();
        label.__n4a44dc15364204a80fe80e90();
        label.__n4fc82b26aecb47d2868c4efb();
        // Parts are appended in a fixed order: series name, category, value, percent. The
        // separator goes in only when text is already non-empty. With only the name and percent
        // flags set, the result is name + separator + percentText. An empty series name adds
        // nothing, so no separator leads the category.
        string text = "";
        if (label.__nef2d127de37b942baad06145())
        {
            text += seriesName;
        }
        if (label.__n6b86b273ff34fce19d6b804e())
        {
            if (text != "")
            {
                text += separator;
            }
            text += categoryText;
        }
        if (label.__n4b227777d4dd1fc61c6f884f())
        {
            if (text != "")
            {
                text += separator;
            }
            text += valueText;
        }
        if (label.__nb17ef6d19c7a5b1ee83b907c())
        {
            if (text != "")
            {
                text += separator;
            }
            text += percentText;
        }
        return text;
    }

    /// <summary>
    /// 计算标签占用后饼图的实际区域
    /// </summary>
    /// <param name="context"></param>
    /// <param name="series"></param>
    /// <param name="bounds"></param>
    /// <param name="values"></param>
    /// <param name="colors"></param>
    /// <param name="texts"></param>
    internal static Rectangle ComputeRotatedLabelBounds(RenderContext context, DataSeries series, Rectangle bounds, double[] values, Color[] colors, string[] texts)
    {
        ChartModel model = series.mmt();
        NodeList points = series.mnb();
        LabelShape shape = new LabelShape((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, values, colors, model.__n3fdba35f04dc8c462986c992(), texts, points);
        shape.attj(series);
        Rectangle result = bounds;
        // This stores each label rectangle in its label's aapu field, which MeasureOverflow reads
        // next. The returned list is not used here.
        LayoutLabelRects(context, shape);
        // When this flag is false, the bounds come back unchanged.
        if (series.mmt().agbc().__n19581e27de7ced00ff1ce50b())
        {
            SizeF overflow = MeasureOverflow(bounds, series);
            //标签最多占用区域的30%
            if (overflow.Width > bounds.Width * 0.3f)
            {
                overflow.Width = bounds.Width * 0.3f;
            }
            if (overflow.Height > bounds.Height * 0.3f)
            {
                overflow.Height = bounds.Height * 0.3f;
            }
            // Overflow is removed from both sides of each axis. A width of 400 with overflow 150
            // is clamped to 120, so X moves by 120 and Width becomes 400 - 240 = 160.
            result.X = bounds.X + (int)overflow.Width;
            result.Width = bounds.Width - 2 * (int)overflow.Width;
            result.Y = bounds.Y + (int)overflow.Height;
            result.Height = bounds.Height - 2 * (int)overflow.Height;
            // Inset 0 reshapes the shrunken rectangle for the tilt without insetting it further.
            FitRotatedBounds(ref result, model, 0);
        }
        return result;
    }

    /// <summary>
    /// 按扇区角度和标签位置排布各标签的矩形
    /// </summary>
    /// <param name="context"></param>
    /// <param name="shape"></param>
    private static ArrayList LayoutLabelRects(RenderContext context, LabelShape shape)
    {
        ChartModel model = shape.attk().__n5feceb66ffc86f38d952786c();
        double total = 0d;
        double[] values = shape.atti();
        // This total sums signed values, and the percent below uses the absolute value of each
        // point.
        for (int i = 0; i < values.Length; i++)
        {
            double value = values[i];
            total += value;
        }
        ArrayList rects = new ArrayList();
        LabelSegment[] segments = shape.attw();
        for (int i = 0; i < segments.Length; i++)
        {
            LabelSegment segment = segments[i];
            // Skipped segments leave their label's aapu field as it was.
            if (segment == null || segment.aqow().Length < 1)
            {
                continue;
            }
            DataPoint3 point = segment.aqpd();
            DataSeries series = point.xia().ong();
            SliceLabel label = point.xie();
            double percent;
            if (total != 0d)
            {
                percent = Math.Abs(point.__n8527a891e224136950ff32ca()) / total;
            }
            else
            {
                // With a zero total, every label is measured as 1 percent.
                percent = 0.01;
            }
            float fontScale;
            // The font scale is 0.175 or 0.2 times the model's size value, chosen by this nested
            // label flag.
            if (label.aaqc().afyk().axbb())
            {
                fontScale = model.__nd4735e3a265e16eee03f5971() * 0.175f;
            }
            else
            {
                fontScale = model.__nd4735e3a265e16eee03f5971() * 0.2f;
            }
            float size = model.__n4e07408562bedb8b60ce05c1();
            SizeF textSize = PieChartRenderer.MeasureContent(context, model.agbb(), series.mnp(), point.xih(), percent, fontScale, size, 0d);
            LabelPosition position = label.__n7902699be42c8a8e46fbbb45();
            PointF location;
            float angle;
            switch (position)
            {
                case LabelPosition.Center:
                    // Centered labels sit on the segment point at 0.25 with the text box centered
                    // on it.
                    location = segment.__n5feceb66ffc86f38d952786c(0.25f, out angle);
                    location.X -= textSize.Width / 2f;
                    location.Y -= textSize.Height / 2f;
                    break;
                case LabelPosition.InsideBase:
                    location = segment.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    double radians = angle * Math.PI / 180d;
                    // Labels in the right half (angle above 270 or below 90) shift left by width *
                    // cos. Labels with angle between 0 and 180 shift up by height * sin.
                    if (angle > 270f || angle < 90f)
                    {
                        location.X = location.X - (float)(textSize.Width * Math.Cos(radians));
                    }
                    if (angle > 0f && angle < 180f)
                    {
                        location.Y = location.Y - (float)(textSize.Height * Math.Sin(radians));
                    }
                    break;
                default:
                    location = segment.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    // Between 67.5 and 112.5 the box slides left linearly from 0 to its full
                    // width. At 90, (90 - 67.5) * w / 45 is w / 2, so the box is centered. From
                    // 247.5 to 292.5 it slides back from full width to 0.
                    if (angle > 67.5 && angle < 112.5)
                    {
                        location.X = (float)(location.X - (angle - 67.5) * textSize.Width / 45d);
                    }
                    else if (angle >= 112.5 && angle <= 247.5)
                    {
                        location.X = location.X - textSize.Width;
                    }
                    else if (angle > 247.5 && angle < 292.5)
                    {
                        location.X = (float)(location.X - textSize.Width + (angle - 247.5) * textSize.Width / 45d);
                    }
                    // From 0 to 180 the label is pushed down by segment.aqpa().
                    if (angle >= 0f && angle <= 180f)
                    {
                        location.Y += segment.aqpa();
                    }
                    else if (angle < 225f && angle > 180f)
                    {
                        // Between 180 and 225 the box rises from half its height to its full
                        // height: at 180, (180 - 135) / 90 gives h / 2. From 315 to 360 it falls
                        // back from h to h / 2.
                        location.Y = location.Y - (angle - 135f) * textSize.Height / 90f;
                    }
                    else if (angle >= 225f && angle <= 315f)
                    {
                        location.Y = location.Y - textSize.Height;
                    }
                    else if (angle > 315f && angle <= 360f)
                    {
                        location.Y = location.Y - textSize.Height + (angle - 315f) * textSize.Height / 90f;
                    }
                    break;
            }
            RectangleF rect = new RectangleF(location, textSize);
            // A copy of the rectangle is kept on the label so later overflow checks can read it.
            label.aapu = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            rects.Add(rect);
        }
        return rects;
    }

    /// <summary>
    /// 计算标签超出区域的最大宽度和高度
    /// </summary>
    /// <param name="area"></param>
    /// <param name="series"></param>
    private static SizeF MeasureOverflow(RectangleF area, DataSeries series)
    {
        SizeF overflow = new SizeF(0f, 0f);
        for (int i = 0; i < series.mnb().Count; i++)
        {
            DataPoint3 point = series.mnb().ong(i);
            SliceLabel label = point.xie();
            // Only labels set to Automatic, OutsideEnd or BestFit count toward overflow. Overflow
            // is the largest spill over all such labels.
            if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.Automatic
                || label.__n7902699be42c8a8e46fbbb45() == LabelPosition.OutsideEnd
                || label.__n7902699be42c8a8e46fbbb45() == LabelPosition.BestFit)
            {
                GrowOverflow(area, label.aapu, ref overflow);
            }
        }
        return overflow;
    }

    private static SizeF MeasureOverflow(Rectangle area, DataSeries series)
    {
        // Converts the integer area to floats so both overloads measure the same way.
        RectangleF areaF = new RectangleF((float)area.X, (float)area.Y, (float)area.Width, (float)area.Height);
        return MeasureOverflow(areaF, series);
    }

    /// <summary>
    /// 用标签矩形超出区域的部分更新最大超出量
    /// </summary>
    /// <param name="area"></param>
    /// <param name="labelRect"></param>
    /// <param name="overflow"></param>
    private static void GrowOverflow(RectangleF area, RectangleF labelRect, ref SizeF overflow)
    {
        // An empty rectangle, such as one never laid out, contributes nothing.
        if (labelRect.IsEmpty)
        {
            return;
        }
        // Each axis keeps the largest single-side excess, not the sum of both sides. A label 10
        // past the left edge and another 25 past the right edge give Width 25, which the caller
        // removes from both sides.
        if (labelRect.Left < area.Left)
        {
            float left = area.Left - labelRect.Left;
            if (left > overflow.Width)
            {
                overflow.Width = left;
            }
        }
        if (labelRect.Right > area.Right)
        {
            float right = labelRect.Right - area.Right;
            if (right > overflow.Width)
            {
                overflow.Width = right;
            }
        }
        if (labelRect.Top < area.Top)
        {
            float top = area.Top - labelRect.Top;
            if (top > overflow.Height)
            {
                overflow.Height = top;
            }
        }
        if (labelRect.Bottom > area.Bottom)
        {
            float bottom = labelRect.Bottom - area.Bottom;
            if (bottom > overflow.Height)
            {
                overflow.Height = bottom;
            }
        }
    }
}
