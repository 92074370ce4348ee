internal partial struct LabelRenderer
{
    /// <summary>
    /// Draws a date-based axis inside bounds. It draws the axis line at axisPosition and places
    /// labels vertically from node.opf. It splits bounds.Width into equal slots, one per date unit
    /// between the minimum and maximum, as measured by GetDateDifference. A first loop over
    /// node.ope draws labels and major ticks. A second do-while loop walks minor steps from the
    /// minimum date and draws each minor tick that does not land on a major date.
    /// </summary>
    private static void RenderRegion(RenderContext context, LayoutNode node, bool placeAbove, float axisPosition, System.Drawing.Rectangle bounds)
    {
        System.Collections.ArrayList values = node.ope;
        ChartSeries series = node.opz();
        LineRenderer.xgn(context, bounds.X, axisPosition, bounds.Right, axisPosition, node.oqc());
        float labelTop = 0f;
        // The label offset starts from the style's value, and node.__nef2d127de37b942baad06145()
        // is added only when node.opf is nonzero.
        float labelOffset = node.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        if (node.opf != 0)
        {
            labelOffset += node.__nef2d127de37b942baad06145();
        }
        float baseline = 0f;
        // With opf 1 the labels go below bounds and with opf 2 above it, raised by the label
        // height node.opa. With opf 3 they go beside the axis line, on the side chosen by
        // placeAbove. Any other opf leaves labelTop and baseline at 0.
        if (node.opf == 1)
        {
            labelTop = bounds.Bottom + labelOffset;
            baseline = bounds.Bottom + labelOffset;
        }
        else if (node.opf == 2)
        {
            labelTop = bounds.Y - labelOffset - node.opa;
            baseline = bounds.Y - labelOffset;
        }
        else if (node.opf == 3)
        {
            if (placeAbove)
            {
                labelTop = axisPosition - labelOffset - node.opa;
                baseline = axisPosition - labelOffset;
            }
            else
            {
                labelTop = axisPosition + labelOffset;
                baseline = axisPosition + labelOffset;
            }
        }

        TextStyle style = node.__ne7f6c011776e8db7cd330b54();
        System.Collections.ArrayList overrideItems;
        System.Collections.ArrayList[] overrideGroups;
        bool useOverrides;
        // The flag node.oqa() chooses between two sets of override items, groups and enable flag
        // on series.agbe(). Both sets are read the same way afterwards.
        if (node.oqa() != 0)
        {
            overrideItems = series.agbe().aqqp();
            overrideGroups = series.agbe().aqqq();
            useOverrides = series.agbe().aqqj;
        }
        else
        {
            overrideItems = series.agbe().aqqn();
            overrideGroups = series.agbe().aqqr();
            useOverrides = series.agbe().aqqi;
        }
        bool hasOverrides = false;
        // Either condition needs at least one override item, so hasOverrides stays false for an
        // empty list. overrideItems must not be null, because its Count is read here.
        if (style.__n4e07408562bedb8b60ce05c1() && overrideItems.Count > 0)
        {
            hasOverrides = true;
        }
        if (overrideGroups != null && overrideGroups.Length > 0 && overrideItems.Count > 0)
        {
            hasOverrides = true;
        }

        int intervalCount;
        int maxValue = (int)node.__nb17ef6d19c7a5b1ee83b907c();
        int minValue = (int)node.__nf5ca38f748a1d6eaf726b8a4();
        DateUnit dateUnit = node.__n86e50149658661312a9e0b35();
        // When either flag is set, one extra slot is added so that the last date gets a slot of
        // its own. For example, a minimum and maximum 3 units apart give 4 slots instead of 3. The
        // other branch raises 0 to 1 so the division below never divides by zero.
        if (series.agaz().__n5feceb66ffc86f38d952786c() || series.__ne29c9c180c6279b0b02abd6a())
        {
            intervalCount = GetDateDifference(dateUnit, maxValue, minValue, node.opz().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            intervalCount = GetDateDifference(dateUnit, maxValue, minValue, node.opz().__n7a61b53701befdae0eeeffae());
            if (intervalCount == 0)
            {
                intervalCount = 1;
            }
        }

        // For example, a width of 400 with 4 slots gives 100 pixels per date unit.
        double intervalWidth = (double)bounds.Width / (double)intervalCount;
        float labelX = 0f;
        float tickX;
        // When this flag is set, the axis runs right to left. Major ticks start at the right edge
        // and move left, and labels are measured back from the right edge.
        if (node.__n2c624232cdd221771294dfbb())
        {
            tickX = bounds.X + bounds.Width;
        }
        else
        {
            tickX = bounds.X;
        }

        System.Drawing.SizeF labelArea = new System.Drawing.SizeF(node.ooy, node.opa);
        for (int index = 0; index < values.Count; index++)
        {
            // Each value is parsed from its ToString text as an int, so a non-integer entry throws
            // FormatException.
            int dateValue = int.Parse(node.ope[index].ToString());
            int unitsFromMin = GetDateDifference(dateUnit, dateValue, minValue, node.opz().__n7a61b53701befdae0eeeffae());
            float positionOffset = (float)(intervalWidth * unitsFromMin);
            // stepWidth is the pixel width of one major interval that starts at this value. It is
            // found by adding the interval with AddDateInterval and measuring the difference back
            // to the value. Month-like units can therefore give steps of different widths.
            float stepWidth = (float)(intervalWidth * GetDateDifference(dateUnit, AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), dateValue, node.opz().__n7a61b53701befdae0eeeffae()), dateValue, node.opz().__n7a61b53701befdae0eeeffae()));
            // Labels are moved to the middle of their slot under the same flags that added the
            // extra slot. For example, a value 2 units from the minimum with 100-pixel slots lands
            // at 200, then at 250.
            if (node.__n5feceb66ffc86f38d952786c() || series.__ne29c9c180c6279b0b02abd6a())
            {
                positionOffset += (float)(intervalWidth / 2d);
            }
            // tickX is not recomputed from the value. It adds up the step widths, so after each
            // value the tick sits at the end of that value's major interval.
            if (node.__n2c624232cdd221771294dfbb())
            {
                labelX = bounds.X + bounds.Width - positionOffset;
                tickX -= stepWidth;
            }
            else
            {
                labelX = bounds.X + positionOffset;
                tickX += stepWidth;
            }

            // Labels are drawn only when opf is nonzero and only on every n-th index, where n
            // comes from the node. A divisor of zero throws DivideByZeroException.
            if (node.opf != 0 && index % node.__n535fa30d7e25dd8a49f15367() == 0)
            {
                string text = "";
                System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
                // The default text and color are set first. The first override item whose integer
                // value equals the current value then replaces them with its own number format and
                // link flag, and the break stops at that match.
                if (hasOverrides && useOverrides)
                {
                    text = FormatCellText(node, node.ope[index]);
                    color = TextFormatter2.azyl(node.ope[index], style.__nd4735e3a265e16eee03f5971(), color);
                    foreach (CellValue3 item in overrideItems)
                    {
                        if (AxisScaleCalculator.ToIntValue(item.__n5feceb66ffc86f38d952786c(), series.__n7a61b53701befdae0eeeffae()) != System.Convert.ToInt32(node.ope[index]))
                        {
                            continue;
                        }
                        string numberFormat = item.__nd4735e3a265e16eee03f5971();
                        bool sourceLinked = item.__n6b86b273ff34fce19d6b804e();
                        text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), node.ope[index], numberFormat, sourceLinked);
                        color = TextFormatter2.azyl(node.ope[index], numberFormat, color);
                        break;
                    }
                }
                else
                {
                    text = FormatCellText(node, node.ope[index]);
                    color = TextFormatter2.azyl(node.ope[index], style.__nd4735e3a265e16eee03f5971(), color);
                }

                // The label height is node.opa, lowered to the measured text height when the text
                // is shorter.
                float labelHeight = node.opa;
                System.Drawing.Size textSize = TextMeasure.mkd(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), labelArea, Alignment4.Center, Alignment4.Center);
                if (textSize.Height < node.opa)
                {
                    labelHeight = textSize.Height;
                }
                // The rectangle is centred horizontally on labelX and is node.ooy wide.
                System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float)(labelX - node.ooy / 2f), labelTop, node.ooy, labelHeight);
                // Angles of 0, 90 and -90 are drawn centred in the rectangle. Any other angle is
                // drawn from the point (labelX, baseline) through DrawTruncatedString.
                if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90)
                {
                    DrawAlignedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, Alignment4.Center, Alignment4.Center);
                }
                else
                {
                    DrawTruncatedString(context, text, new System.Drawing.PointF(labelX, baseline), new System.Drawing.SizeF(node.ooy, labelHeight), style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, node.zalnenor());
                }
            }

            // A major tick is drawn on every m-th index, and only while tickX lies inside bounds,
            // edges included. A tick that has run past the edge is skipped, but the loop keeps
            // going.
            if (index % node.__nb7a56873cd771f2c446d369b() == 0 && tickX >= bounds.X && tickX <= bounds.X + bounds.Width)
            {
                DrawTopBorder(context, node, placeAbove, tickX, axisPosition, bounds);
            }
        }

        // Minor ticks start again from the same edge as the major ticks did.
        float minorX;
        if (node.__n2c624232cdd221771294dfbb())
        {
            minorX = bounds.X + bounds.Width;
        }
        else
        {
            minorX = bounds.X;
        }
        int previousDate = minValue;
        // nextMajorDate stays one major interval ahead of the walk. A minor date that equals it is
        // not drawn, because the first loop already placed a major tick there.
        int nextMajorDate = AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), minValue, node.opz().__n7a61b53701befdae0eeeffae());
        do
        {
            bool drawMinor = true;
            // Each pass moves forward by the node's minor unit and step count, starting from the
            // previous minor date.
            int currentDate = AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__n9400f1b21cb527d7fa3d3eab(), (int)node.__n4ec9599fc203d176a301536c(), previousDate, node.opz().__n7a61b53701befdae0eeeffae());
            if (currentDate == nextMajorDate)
            {
                drawMinor = false;
                nextMajorDate = AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), nextMajorDate, node.opz().__n7a61b53701befdae0eeeffae());
            }
            if (currentDate >= nextMajorDate)
            {
                nextMajorDate = AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), nextMajorDate, node.opz().__n7a61b53701befdae0eeeffae());
            }
            float minorStep = (float)(intervalWidth * GetDateDifference(dateUnit, currentDate, previousDate, node.opz().__n7a61b53701befdae0eeeffae()));
            // A zero step would never move minorX and the loop would never end, so the walk stops
            // here. Otherwise the do-while runs at least once and ends as soon as minorX leaves
            // bounds.
            if (minorStep == 0f)
            {
                break;
            }
            if (node.__n2c624232cdd221771294dfbb())
            {
                minorX -= minorStep;
            }
            else
            {
                minorX += minorStep;
            }
            if (drawMinor && minorX >= bounds.X && minorX <= bounds.X + bounds.Width)
            {
                DrawBottomBorder(context, node, placeAbove, minorX, axisPosition, bounds);
            }
            previousDate = currentDate;
        }
        while (minorX >= bounds.X && minorX <= bounds.X + bounds.Width);
    }

    /// <summary>
    /// Draws a value axis where each entry of node.ope is placed linearly between the node's
    /// minimum and maximum. It returns at once when MathHelper3.axae(bounds) is true. Otherwise it
    /// draws the axis line, places the layout box above or below the label band and draws each kept
    /// value's label and tick. Last it draws the row segment and passes the box to
    /// ShapeRenderer.kbc.
    /// </summary>
    internal static void RenderRegion(RenderContext context, LayoutNode node, bool placeAbove, float axisPosition, System.Drawing.Rectangle bounds, CellItem cell)
    {
        // This id is passed to RecordTableEnumerator.b for separator kinds further down.
        int formatStringId = 5;
        if (MathHelper3.axae(bounds))
        {
            return;
        }

        CellKind4 kind = cell.mnp();
        TextStyle style = node.__ne7f6c011776e8db7cd330b54();
        // The number format and link flag come from the cell's first data point. When that point
        // is null, an empty format and false are used.
        DataPoint2 point = cell.mnd().oni(0);
        string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
        bool sourceLinked = point != null && point.__n4ec9599fc203d176a301536c();
        bool useCellFormat = false;
        // The cell's format is used only when the style flag is set and a data point exists.
        // Otherwise FormatCellText and the style's own format are used.
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            useCellFormat = true;
        }

        LineRenderer.xgn(context, bounds.X, axisPosition, bounds.Right, axisPosition, node.oqc());
        LayoutBox2 box = node.__n4b227777d4dd1fc61c6f884f();
        float labelTop = 0f;
        float padding = 2 * node.__nef2d127de37b942baad06145();
        float halfWidth = node.ooy / 2f;
        // The opf cases match the other overload. When labels go below, the box's Y is set just
        // under the label band at labelTop plus node.ooz. When labels go above, the box's Y is set
        // above the band, reduced by the box's own value.
        if (node.opf == 1)
        {
            labelTop = bounds.Bottom;
            labelTop += padding;
            box.atwh().afxy.Y = (int)(labelTop + node.ooz);
        }
        else if (node.opf == 2)
        {
            labelTop = bounds.Y - node.ooz;
            box.atwh().afxy.Y = (int)labelTop - box.atwh().__n535fa30d7e25dd8a49f15367();
        }
        else if (node.opf == 3)
        {
            if (placeAbove)
            {
                labelTop = axisPosition - node.ooz;
                box.atwh().afxy.Y = (int)labelTop - box.atwh().__n535fa30d7e25dd8a49f15367();
            }
            else
            {
                labelTop = axisPosition;
                labelTop += padding;
                box.atwh().afxy.Y = (int)(labelTop + node.ooz);
            }
        }
        // The box is right-aligned to bounds.
        box.atwh().afxy.X = bounds.Right - box.atwh().afxy.Width;

        System.Collections.ArrayList values = node.ope;
        node.oqf();
        node.oqg();
        double maxValue = node.oqh();
        node.oqi();
        // The tolerance is relative, because the neighbour test below divides by maxValue.
        double tolerance = 1e-10;

        if (!node.__n2c624232cdd221771294dfbb())
        {
            // Entries are unboxed as double, so an entry stored as any other type throws
            // InvalidCastException.
            for (int index = 0; index < node.ope.Count; index++)
            {
                double value = (double)node.ope[index];
                // A value is skipped unless the ratio of |axaf(maxValue, |axaf(value,
                // neighbour)|)| to maxValue is at most the tolerance. Index 2 and above compare
                // with the previous entry, and indexes 0 and 1 compare with the next one. A single
                // entry is never skipped.
                if (index - 1 > 0)
                {
                    if (System.Math.Abs(MathHelper3.axaf(maxValue, System.Math.Abs(MathHelper3.axaf(value, System.Convert.ToDouble(values[index - 1]))))) / maxValue > tolerance)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count)
                {
                    if (System.Math.Abs(MathHelper3.axaf(maxValue, System.Math.Abs(MathHelper3.axaf(value, System.Convert.ToDouble(values[index + 1]))))) / maxValue > tolerance)
                    {
                        continue;
                    }
                }

                // For example, with a minimum of 0, a maximum of 100, value 25, bounds.X 10 and
                // width 400, the position is 10 + 0.25 × 400 = 110.
                float position = (float)(bounds.X + (value - node.__nf5ca38f748a1d6eaf726b8a4()) / (node.__nb17ef6d19c7a5b1ee83b907c() - node.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width);
                if (node.opf != 0)
                {
                    if (AxisScaleCalculator.IsSeparatorKind(kind))
                    {
                        // The division by 100 applies only to this iteration's value. The
                        // replacement numberFormat stays in effect for all later entries, because
                        // the variable is declared outside the loop.
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", formatStringId);
                    }
                    string text = "";
                    System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
                    // The value is multiplied by 10 raised to the box's value, which is truncated
                    // to an int first.
                    value *= System.Math.Pow(10d, (double)(int)node.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
                    if (useCellFormat)
                    {
                        text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), (object)value, numberFormat, sourceLinked);
                        color = TextFormatter2.azyl((object)value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellText(node, (object)value);
                        color = TextFormatter2.azyl((object)value, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    // The label rectangle is centred on position, is node.ooy wide and is the band
                    // height minus the padding.
                    System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(position - halfWidth, labelTop, node.ooy, node.ooz - padding);
                    DrawAlignedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, Alignment4.Center, Alignment4.Center);
                }
                // A tick is drawn for every kept value, even when opf is 0 and no label is drawn.
                DrawTopBorder(context, node, placeAbove, position, axisPosition, bounds);
            }
        }
        else
        {
            // The mirrored axis walks the entries from last to first and measures from the
            // maximum. With the same numbers as above, value 25 lands at 10 + 0.75 × 400 = 310.
            for (int index = node.ope.Count - 1; index >= 0; index--)
            {
                double value = (double)node.ope[index];
                if (index - 1 > 0)
                {
                    if (System.Math.Abs(MathHelper3.axaf(maxValue, System.Math.Abs(MathHelper3.axaf(value, System.Convert.ToDouble(values[index - 1]))))) / maxValue > tolerance)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count)
                {
                    if (System.Math.Abs(MathHelper3.axaf(maxValue, System.Math.Abs(MathHelper3.axaf(value, System.Convert.ToDouble(values[index + 1]))))) / maxValue > tolerance)
                    {
                        continue;
                    }
                }

                float position = (float)(bounds.X + (node.__nb17ef6d19c7a5b1ee83b907c() - value) / (node.__nb17ef6d19c7a5b1ee83b907c() - node.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width);
                if (node.opf != 0)
                {
                    if (AxisScaleCalculator.IsSeparatorKind(kind))
                    {
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", formatStringId);
                    }
                    string text = "";
                    System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
                    value *= System.Math.Pow(10d, (double)(int)node.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
                    if (useCellFormat)
                    {
                        text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), (object)value, numberFormat, sourceLinked);
                        color = TextFormatter2.azyl((object)value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellText(node, (object)value);
                        color = TextFormatter2.azyl((object)value, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(position - halfWidth, labelTop, node.ooy, node.ooz - padding);
                    DrawAlignedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, Alignment4.Center, Alignment4.Center);
                }
                DrawTopBorder(context, node, placeAbove, position, axisPosition, bounds);
            }
        }

        // After all ticks, the row segment spans the full width. The box, now positioned, is then
        // handed to ShapeRenderer.kbc.
        DrawRowSegment(context, node, placeAbove, axisPosition, (float)bounds.X, (float)bounds.Right, bounds);
        ShapeRenderer.kbc(node.opz(), box);
    }
}
