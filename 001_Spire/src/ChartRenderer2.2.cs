/*
 * Draws a data table under a chart: a header row of category names, optional multi-level category
 * label rows, and one row per series holding an optional legend key, the series name and each
 * point's formatted value. MeasureLabelBlock writes each series' padded row size into series.axup,
 * and DrawChartLabels later reads that field for row heights and name widths, so the measuring
 * pass has to run first. ComputeLabelHeight measures the header and the label rows and passes the
 * header height plus padding to chartContext.aepr(int). DrawCategoryLabels places label rows by
 * item span, using MeasureLabelRows for row size and DrawCategoryDividers for child divider lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Spire.Presentation;

internal partial struct ChartRenderer2
{
    /// <summary>
    /// Returns at once when either of the two leading flags rules the table out. Otherwise it
    /// draws, in order: outer borders, row separators, the header row of category names, the
    /// multi-level label rows, then one row per series. The text rendering hint is switched to
    /// AntiAlias and switched back at the end, both under the same condition, so the graphics state
    /// is left as it was found.
    /// </summary>
    internal static void DrawChartLabels(RenderContext2 context, ChartContext chartContext, bool itemFlag)
    {
        if (!chartContext.aepr().__n624b60c58c9d8bfb6ff1886c())
        {
            return;
        }
        if (chartContext.aepr().cxq().artp())
        {
            return;
        }
        ChartModel2 dataSource = chartContext.aepr();
        // The current hint is saved before any change so the last block can restore it.
        TextRenderingHint renderingHint = dataSource.__n0b918943df0962bc7a1824c0().__ne629fa6598d732768f7c726b();
        if (dataSource.cxl().artd().__nd4735e3a265e16eee03f5971())
        {
            dataSource.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
        }
        dataSource.__n4a44dc15364204a80fe80e90();
        bool reversed = dataSource.cxj().__n2c624232cdd221771294dfbb();
        int left = chartContext.aepm.X;
        int top = chartContext.aepm.Y;
        int width = chartContext.aepm.Width;
        Size headerSize = chartContext.aeqa();
        // The table spans the header height plus the chartContext.aeqb() band above it.
        int height = headerSize.Height + chartContext.aeqb();
        AxisDrawer.tfk(context, chartContext.aepr().cxo());
        ArrayList items = chartContext.aepy().__n5feceb66ffc86f38d952786c(true, itemFlag);
        Rectangle tableRect = new Rectangle(left, top, width, height);
        // The series block overlaps the lower part of the table and extends left by the header
        // width. For example, left 100, top 50, width 400, headerSize (80, 60) and aeqb 20 give
        // tableRect (100, 50, 400, 80) and legendRect (20, 70, 480, 60).
        Rectangle legendRect = new Rectangle(left - headerSize.Width, top + chartContext.aeqb(), width + headerSize.Width, headerSize.Height);
        if (chartContext.__ne7f6c011776e8db7cd330b54())
        {
            LineDrawer.amim(context, tableRect, chartContext.aeps());
            LineDrawer.amim(context, legendRect, chartContext.aeps());
        }
        if (chartContext.__nef2d127de37b942baad06145())
        {
            float lineY = legendRect.Top;
            // The loop stops one short so separators fall only between rows. For row heights 20,
            // 25 and 30, lines go at Top+20 and Top+45, with none under the last row.
            for (int i = 0; i < items.Count - 1; i++)
            {
                ChartItem2 item = (ChartItem2) items[i];
                ChartSeries2 series = item.cvm();
                lineY += series.axup.Height;
                LineDrawer.amil(context, (float) legendRect.Left, lineY, (float) legendRect.Right, lineY, chartContext.aeps());
            }
        }
        int categoryCount = dataSource.cxp().atjn();
        Font font = chartContext.__n5feceb66ffc86f38d952786c();
        Brush textBrush = new SolidBrush(chartContext.__n6b86b273ff34fce19d6b804e());
        // Every category gets an equal share of the table width. The header loop, the value cells
        // and the label rows all use this one width, so their columns line up.
        float columnWidth = ((float) width) / ((float) categoryCount);
        for (int column = 0; column < categoryCount; column++)
        {
            if (chartContext.__n4b227777d4dd1fc61c6f884f())
            {
                // This vertical line sits on the left edge of each column and reaches down by
                // chartContext.aeqc().
                float lineX = left + columnWidth * column;
                float lineTop = tableRect.Top;
                LineDrawer.amil(context, lineX, lineTop, lineX, lineTop + chartContext.aeqc(), chartContext.aeps());
            }
            // When the axis is reversed, columns are filled from the last category backwards. With
            // 4 categories, column 0 shows index 3.
            int categoryIndex = reversed ? categoryCount - column - 1 : column;
            string categoryText;
            // The count from atjn() may exceed the number of category labels in atjh(), so the
            // surplus columns get an empty string.
            if (categoryIndex > dataSource.cxp().atjh().Count - 1)
            {
                categoryText = "";
            }
            else
            {
                categoryText = ((LabelItem) dataSource.cxp().atjh()[categoryIndex]).__n5feceb66ffc86f38d952786c().ToString();
            }
            // The cell is inset from the top by chartContext.aept(), and its height is reduced by
            // the same amount.
            RectangleF textRect = new RectangleF(left + column * columnWidth, (float) (top + chartContext.aept()), columnWidth, (float) (chartContext.aeqc() - chartContext.aept()));
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Center;
            context.__n5feceb66ffc86f38d952786c(categoryText, font, textBrush, textRect, format);
        }
        ArrayList[] labelRows = dataSource.cxp().atjl();
        // Multi-level labels are drawn only when label rows exist and at least one category label
        // is present.
        if ((labelRows != null) && (labelRows.Length > 0) && (dataSource.cxp().atjh().Count > 0))
        {
            ValueAxis axis = dataSource.cxj();
            float rowSpacing = chartContext.aept();
            IList firstRow = labelRows[0];
            LabelItem firstItem = (LabelItem) firstRow[0];
            string firstText = TextFormatter2.bavo(firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
            TextMeasurer.vdc(axis.pda().__n0b918943df0962bc7a1824c0(), firstText, 0, font, new Size(width, chartContext.aeqb()), Alignment.Center, Alignment.Center);
            float lineTop = top;
            float startY = legendRect.Top;
            // When the axis is reversed, DrawCategoryLabels steps leftward, so it starts at the
            // right edge. Both flags come from the same dataSource.cxj() axis.
            float startX = reversed ? tableRect.Right : tableRect.Left;
            // Passing false for downward stacks the label rows upward from the top of the series
            // block.
            DrawCategoryLabels(context, labelRows, startX, startY, rowSpacing, false, axis, (double) columnWidth, chartContext, Alignment.Center, lineTop, tableRect, false);
        }
        float rowY = legendRect.Top;
        for (int i = 0; i < items.Count; i++)
        {
            ChartItem2 item = (ChartItem2) items[i];
            ChartSeries2 series = item.cvm();
            // Name text is inset by aepu() horizontally and aept() vertically from the row's
            // top-left corner.
            PointF textOrigin = new PointF((float) (legendRect.Left + chartContext.aepu()), rowY + chartContext.aept());
            float labelWidth = series.axup.Width;
            float labelHeight = series.axup.Height;
            // When a key is shown, the text moves right and narrows by aepv()+aepw(). This matches
            // the width that MeasureLabelBlock added for the key.
            if (chartContext.__n4e07408562bedb8b60ce05c1())
            {
                RectangleF keyRect = new RectangleF((float) (legendRect.Left + chartContext.aepv()), rowY + chartContext.aept(), (float) chartContext.aepw(), chartContext.aepz());
                DrawLabelElement(context, chartContext, keyRect, series);
                textOrigin.X += chartContext.aepv() + chartContext.aepw();
                labelWidth -= chartContext.aepv() + chartContext.aepw();
            }
            string seriesName = series.__n19581e27de7ced00ff1ce50b();
            RectangleF nameRect = new RectangleF(textOrigin.X, textOrigin.Y, labelWidth, labelHeight);
            StringFormat nameFormat = new StringFormat(StringFormat.GenericTypographic);
            context.__n5feceb66ffc86f38d952786c(seriesName, font, textBrush, nameRect, nameFormat);
            for (int column = 0; column < series.axva().Count; column++)
            {
                // Column dividers go on the right edge of every cell except the last. The table's
                // outer border already covers the last edge.
                if (chartContext.__n4b227777d4dd1fc61c6f884f() && (column < series.axva().Count - 1))
                {
                    float lineX = left + (column + 1) * columnWidth;
                    LineDrawer.amil(context, lineX, rowY, lineX, rowY + series.axup.Height, chartContext.aeps());
                }
                // Value cells follow the same reversed order as the header, so each value stays
                // under its category.
                int pointIndex = reversed ? series.axva().Count - column - 1 : column;
                DataPoint2 point = series.axva().ahyq(pointIndex);
                // A point whose flag is set gets no text, but its divider has already been drawn
                // above.
                if (point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }
                string numberFormat = point.__ne629fa6598d732768f7c726b();
                bool linkedFormat = point.__nb17ef6d19c7a5b1ee83b907c();
                string valueText = TextFormatter2.bavo((object) point.__n3fdba35f04dc8c462986c992(), numberFormat, linkedFormat);
                // Value cells are inset by aept() at the top and trimmed by twice that amount in
                // height.
                RectangleF valueRect = new RectangleF(left + column * columnWidth, rowY + chartContext.aept(), columnWidth, (float) (series.axup.Height - 2 * chartContext.aept()));
                StringFormat valueFormat = new StringFormat(StringFormat.GenericTypographic);
                valueFormat.Alignment = StringAlignment.Center;
                valueFormat.LineAlignment = StringAlignment.Near;
                context.__n5feceb66ffc86f38d952786c(valueText, font, textBrush, valueRect, valueFormat);
            }
            // Rows advance by the height stored by MeasureLabelBlock, which matches the separator
            // positions drawn earlier.
            rowY += series.axup.Height;
        }
        if (dataSource.cxl().artd().__nd4735e3a265e16eee03f5971())
        {
            dataSource.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(renderingHint);
        }
    }

    /// <summary>
    /// Draws a legend key in one of three ways. Bubble and Bubble3D series get a square of side
    /// aepx(), filled and outlined and centred vertically. Series whose axvm() is false get a
    /// full-width bar of height aepx(). All others get a horizontal line through the middle when
    /// axuw().avpl() holds, plus a centred marker unless the marker type is ChartFlag.None.
    /// </summary>
    internal static void DrawLabelElement(RenderContext2 context, ChartContext chartContext, RectangleF bounds, ChartSeries2 series)
    {
        if ((series.__n8527a891e224136950ff32ca() == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bubble) || (series.__n8527a891e224136950ff32ca() == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bubble3D))
        {
            float keySize = chartContext.aepx();
            RectangleF bubbleRect = new RectangleF(bounds.X, bounds.Y + ((bounds.Height - keySize) / 2f), keySize, keySize);
            Brush brush = BrushFactory.ahym(series.axux(), bubbleRect);
            Pen pen = LineDrawer.amim(series.axuw());
            context.__n5feceb66ffc86f38d952786c(brush, bubbleRect);
            context.__n5feceb66ffc86f38d952786c(pen, bubbleRect);
            return;
        }
        if (!series.axvm())
        {
            float keyWidth = bounds.Width;
            float keyHeight = chartContext.aepx();
            RectangleF keyRect = new RectangleF(bounds.X, (bounds.Y + (bounds.Height / 2f)) - (keyHeight / 2f), keyWidth, keyHeight);
            BrushFactory.ahym(context, keyRect, series.axux());
            LineDrawer.amim(context, keyRect, series.axuw());
            return;
        }
        if (series.axuw().avpl())
        {
            LineDrawer.amil(context, bounds.X, bounds.Y + (bounds.Height / 2f), bounds.X + bounds.Width, bounds.Y + (bounds.Height / 2f), series.axuw());
        }
        if (series.axuy().__n4e07408562bedb8b60ce05c1() == ChartFlag.None)
        {
            return;
        }
        float x = bounds.X + (bounds.Width / 2f);
        float y = bounds.Y + (bounds.Height / 2f);
        float scale;
        if (series.axuy().__nd4735e3a265e16eee03f5971() != 0)
        {
            // The marker size is scaled by 72 and divided by the context value, with integer
            // truncation. For example, 8 with a context value of 96 gives 6.
            int markerPoints = (int) ((series.__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971() * 72) / context.__n7902699be42c8a8e46fbbb45());
            // A marker that fits within bounds.Height times AxisDrawer.tfg keeps its own size.
            if (markerPoints <= bounds.Height * AxisDrawer.tfg)
            {
                scale = series.axuy().__nd4735e3a265e16eee03f5971();
            }
            else
            {
                // Larger markers are capped instead. The ratio is clamped to 1, so the result is
                // at most twice bounds.Height times tfg. It is then multiplied back by the context
                // value over 72 and rounded half up by the +0.5 cast.
                float ratio = markerPoints / series.axus().cxl().__nef2d127de37b942baad06145();
                if (ratio > 1f)
                {
                    ratio = 1f;
                }
                scale = bounds.Height * AxisDrawer.tfg * (1f + ratio);
                scale = (int) (((scale * context.__n7902699be42c8a8e46fbbb45()) / 72f) + 0.5);
            }
        }
        else
        {
            // A marker without its own size is sized from the key height alone.
            scale = bounds.Height * AxisDrawer.tfg;
        }
        AxisDrawer.tfj(context, x, y, series.axuy(), scale);
    }

    /// <summary>
    /// Walks each label row and gives every item span times unitWidth. It moves x left when the
    /// axis flag is set and right otherwise, and centres each item's text on the midpoint of its
    /// span. Each row is placed one step (rowSpacing plus the row's tallest text) above or below
    /// the last. When the axis's divider flag is set, it draws a line at each item's start edge and
    /// after the last item, and it draws child dividers for items that have children.
    /// </summary>
    private static void DrawCategoryLabels(RenderContext2 context, ArrayList[] labelRows, float startX, float startY, float rowSpacing, bool downward, ValueAxis axis, double unitWidth, ChartContext chartContext, Alignment alignment, float lineTop, Rectangle bounds, bool reserved)
    {
        int rotation = 0;
        float rowY = startY;
        SizeF boundSize = new SizeF((float) unitWidth, ((float) bounds.Height) / 2f);
        for (int i = 0; i < labelRows.Length; i++)
        {
            IList row = labelRows[i];
            Size rowSize = MeasureLabelRows(context, row, rotation, chartContext, boundSize);
            float x = startX;
            for (int j = 0; j < row.Count; j++)
            {
                LabelItem item = (LabelItem) row[j];
                string toDrawString = TextFormatter2.bavo(item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
                int span = LabelLayout3.ffw(item);
                float width = (float) (span * unitWidth);
                float textX;
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    // For example, x 500, span 2, unitWidth 50 and text width 40 give textX = 500
                    // - 50 - 20 = 430. That centres the box on 450, the midpoint of the span
                    // running left to 400.
                    textX = x - width / 2f - rowSize.Width / 2;
                }
                else
                {
                    textX = x + width / 2f - rowSize.Width / 2;
                }
                // When stacking upward, the text box sits above rowY rather than below it.
                float textY = downward ? rowY : rowY - rowSize.Height;
                RectangleF rect = new RectangleF(textX, textY, (float) rowSize.Width, (float) rowSize.Height);
                LabelLayout3.DrawRotatedText(context, Rectangle.Round(rect), toDrawString, rotation, chartContext.__n5feceb66ffc86f38d952786c(), chartContext.__n6b86b273ff34fce19d6b804e(), Alignment.Center, alignment);
                if (axis.pda().__n3fdba35f04dc8c462986c992().__n4b227777d4dd1fc61c6f884f())
                {
                    LineDrawer.amil(context, x, lineTop, x, rowY, chartContext.aeps());
                }
                if (axis.pda().__n3fdba35f04dc8c462986c992().__n4b227777d4dd1fc61c6f884f() && item.__nef2d127de37b942baad06145() != null)
                {
                    // Child dividers reach one row step further in the stacking direction.
                    float childBottom = downward ? rowY + (rowSpacing + rowSize.Height) : rowY - (rowSpacing + rowSize.Height);
                    DrawCategoryDividers(context, item.__nef2d127de37b942baad06145(), x, lineTop, childBottom, downward, axis, unitWidth);
                }
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    x -= width;
                }
                else
                {
                    x += width;
                }
            }
            // The closing divider sits at the far edge of the row's last item.
            if (axis.pda().__n3fdba35f04dc8c462986c992().__n4b227777d4dd1fc61c6f884f())
            {
                LineDrawer.amil(context, x, lineTop, x, rowY, chartContext.aeps());
            }
            if (downward)
            {
                rowY += rowSpacing + rowSize.Height;
            }
            else
            {
                rowY -= rowSpacing + rowSize.Height;
            }
        }
    }

    /// <summary>
    /// Takes the widest and tallest measured text independently, so the two maxima may come from
    /// different items. An empty row yields (0, 0).
    /// </summary>
    internal static Size MeasureLabelRows(RenderContext2 context, IList row, int rotation, ChartContext chartContext, SizeF maxSize)
    {
        int width = 0;
        int height = 0;
        for (int i = 0; i < row.Count; i++)
        {
            LabelItem item = (LabelItem) row[i];
            string toDrawString = TextFormatter2.bavo(item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
            Size listSize = TextMeasurer.vdc(context, toDrawString, rotation, chartContext.__n5feceb66ffc86f38d952786c(), maxSize, Alignment.Center, Alignment.Center);
            if (listSize.Width > width)
            {
                width = listSize.Width;
            }
            if (listSize.Height > height)
            {
                height = listSize.Height;
            }
        }
        return new Size(width, height);
    }

    /// <summary>
    /// x moves by each child's span before drawing, so lines mark the end edge of every child. The
    /// start edge is the parent's divider, which the caller has already drawn.
    /// </summary>
    private static void DrawCategoryDividers(RenderContext2 context, ItemList items, float startX, float top, float bottom, bool downward, ValueAxis axis, double unitWidth)
    {
        float x = startX;
        for (int i = 0; i < items.Count; i++)
        {
            LabelItem item = (LabelItem) (object) items.__n5feceb66ffc86f38d952786c(i);
            int span = LabelLayout3.ffw(item);
            float width = (float) (span * unitWidth);
            if (axis.__n2c624232cdd221771294dfbb())
            {
                x -= width;
            }
            else
            {
                x += width;
            }
            LineDrawer.amil(context, x, top, x, bottom, axis.pda().cxm().aeps());
        }
    }

    /// <summary>
    /// Each series name is measured within a third of the bounds, minus the key width when a key is
    /// shown. Padding of 2*aepu() and 2*aept() is added, plus the key width. The rounded result is
    /// stored in series.axup for DrawChartLabels. The block is as wide as the widest row and as
    /// tall as all rows together. For example, names of (50, 14) and (70, 16) with aepu 2, aept 3
    /// and no key give rows (54, 20) and (74, 22), for a total of (74, 42).
    /// </summary>
    internal static Size MeasureLabelBlock(RenderContext2 context, ChartContext chartContext, Rectangle bounds)
    {
        if (!chartContext.aepr().__n624b60c58c9d8bfb6ff1886c())
        {
            return new Size(0, 0);
        }
        chartContext.aepr();
        // Integer division of the bound sizes happens before the conversion to float.
        SizeF maxSize = new SizeF((float) (bounds.Width / 3), (float) (bounds.Height / 3));
        int keyWidth = chartContext.aepw();
        if (chartContext.__n4e07408562bedb8b60ce05c1())
        {
            maxSize.Width -= chartContext.aepv() + keyWidth;
        }
        SizeF total = new SizeF(0f, 0f);
        LabelCollection items = chartContext.aepy();
        for (int i = 0; i < items.Count; i++)
        {
            ChartItem2 item = items.apwl(i);
            ChartSeries2 series = item.cvm();
            string toDrawString = series.__n19581e27de7ced00ff1ce50b();
            SizeF textSize = TextMeasurer.vdd(context, toDrawString, chartContext.__n5feceb66ffc86f38d952786c(), maxSize);
            textSize.Width += 2 * chartContext.aepu();
            textSize.Height += 2 * chartContext.aept();
            if (chartContext.__n4e07408562bedb8b60ce05c1())
            {
                textSize.Width += chartContext.aepv() + keyWidth;
            }
            series.axup = new Size(MathUtil.avmv(textSize.Width), MathUtil.avmv(textSize.Height));
            if (total.Width < textSize.Width)
            {
                total.Width = textSize.Width;
            }
            total.Height += textSize.Height;
        }
        return new Size(MathUtil.avmv(total.Width), MathUtil.avmv(total.Height));
    }

    /// <summary>
    /// Adds the height from chartContext.aeqc() to the height of every label row and the spacing
    /// before it. Along the way it measures the header and passes the capped header height plus
    /// 2*aept() to chartContext.aepr(int).
    /// </summary>
    internal static int ComputeLabelHeight(RenderContext2 context, ChartContext chartContext, Rectangle bounds)
    {
        Size sampleSize = TextMeasurer.vde(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), chartContext.__n5feceb66ffc86f38d952786c());
        int height = 0;
        Font font = chartContext.__n5feceb66ffc86f38d952786c();
        ChartModel2 dataSource = chartContext.aepr();
        ArrayList categories = dataSource.cxp().atjh();
        ArrayList[] labelRows = dataSource.cxp().atjl();
        float columnWidth = ((float) bounds.Width) / ((float) categories.Count);
        SizeF boundSize = new SizeF(columnWidth, ((float) bounds.Height) / 2f);
        Size headerSize = new Size(0, 0);
        // With no categories, the sample string is measured in place of the category names.
        if (categories.Count > 0)
        {
            for (int i = 0; i < categories.Count; i++)
            {
                LabelItem item = (LabelItem) categories[i];
                string toDrawString = TextFormatter2.bavo(item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
                Size textSize = TextMeasurer.vdc(context, toDrawString, 0, font, boundSize, Alignment.Center, Alignment.Center);
                if (textSize.Width > headerSize.Width)
                {
                    headerSize.Width = textSize.Width;
                }
                if (textSize.Height > headerSize.Height)
                {
                    headerSize.Height = textSize.Height;
                }
            }
        }
        else
        {
            headerSize = TextMeasurer.vdc(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), 0, font, boundSize, Alignment.Center, Alignment.Center);
        }
        // The header is capped at twice the sample text height. For example, a sample height of 12
        // limits a 30-pixel header to 24.
        if (headerSize.Height > sampleSize.Height * 2)
        {
            headerSize.Height = sampleSize.Height * 2;
        }
        chartContext.aepr(headerSize.Height + (chartContext.aept() * 2));
        height += chartContext.aeqc();
        int rowsHeight = 0;
        if ((labelRows != null) && (labelRows.Length > 0) && (categories.Count > 0))
        {
            // Each label row adds aept() of spacing plus its tallest text. DrawCategoryLabels uses
            // the same step, since DrawChartLabels passes aept() as rowSpacing.
            height += chartContext.aept() * labelRows.Length;
            for (int index = 0; index < labelRows.Length; index++)
            {
                IList row = labelRows[index];
                Size rowSize = MeasureLabelRows(context, row, 0, chartContext, boundSize);
                rowsHeight += rowSize.Height;
            }
        }
        height += rowsHeight;
        return height;
    }
}
