internal partial struct LabelLayout3 {
    // Methods
    internal static void DrawValueAxisLabels(RenderContext2 context, ValueAxis axis, bool labelsAbove, float axisY, System.Drawing.Rectangle plotArea, ChartSeries2 series) {
        // When MathUtil.avmz(plotArea) is true the method returns at once, so no axis line, labels
        // or label box update happen.
        if (MathUtil.avmz(plotArea)) {
            return;
        }
        LineDrawer.amil(context, plotArea.X, axisY, plotArea.Right, axisY, axis.pdc());
        LabelBox labelBox = axis.pcv();
        float labelTop = 0f;
        float gap = axis.pdf().rdo();
        // axis.pcm chooses the vertical placement. Case 1 puts labels below the plot area and case
        // 2 above it. Case 3 puts them beside the axis line at axisY, on the side picked by
        // labelsAbove. Any other value leaves labelTop at 0 and the box Y unchanged. Example for
        // case 1: Bottom 300, gap 4 and pcg 20 give labelTop 304 and box Y 324.
        switch (axis.pcm) {
            case 1: {
                labelTop = plotArea.Bottom + gap;
                labelBox.fgm().arsr.Y = (int)(labelTop + axis.pcg);
                break;
            }
            case 2: {
                labelTop = plotArea.Y - gap - axis.pcg;
                labelBox.fgm().arsr.Y = (int)labelTop - labelBox.fgm().arsr.Height;
                break;
            }
            case 3: {
                if (labelsAbove) {
                    labelTop = axisY - gap - axis.pcg;
                    labelBox.fgm().arsr.Y = (int)labelTop - labelBox.fgm().arsr.Height;
                }
                else {
                    labelTop = axisY + gap;
                    labelBox.fgm().arsr.Y = (int)(labelTop + axis.pcg);
                }
                break;
            }
        }
        // The label box is right-aligned to the plot area's right edge whatever the vertical case.
        labelBox.fgm().arsr.X = plotArea.Right - labelBox.fgm().arsr.Width;
        TextFormat format = axis.pdf();
        // The first data point may be null, so the format string and link flag fall back to null
        // and false.
        DataPoint2 point = series.axva().ahyq(0);
        string pointFormat = point != null ? point.__n4fc82b26aecb47d2868c4efb() : null;
        bool linkedToSource = point != null && point.__n6b51d431df5d7f141cbececc();
        bool useSourceFormat = false;
        // The source number format is used only when the format asks for it and a first data point
        // exists. A missing point leaves the format empty and the link flag false.
        if (format.__n4e07408562bedb8b60ce05c1() && point != null) {
            useSourceFormat = true;
        }
        // When __ne7f6c011776e8db7cd330b54 is true, the maximum, minimum and unit pass through
        // MathUtil.avmy, while each value shown passes through MathUtil.avmz.
        System.Collections.ArrayList values = axis.pcl;
        double maximum = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmy(axis.__nb17ef6d19c7a5b1ee83b907c())
            : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmy(axis.__nf5ca38f748a1d6eaf726b8a4())
            : axis.__nf5ca38f748a1d6eaf726b8a4();
        double unit = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmy(axis.__n8527a891e224136950ff32ca())
            : axis.__n8527a891e224136950ff32ca();
        // This branch walks the values from last to first and measures X from the maximum, so the
        // scale runs right to left. With minimum 0, maximum 100, X 50 and width 200, value 25
        // lands at 200 here and at 100 in the other branch.
        if (axis.__n2c624232cdd221771294dfbb()) {
            for (int index = values.Count - 1; index >= 0; index--) {
                double value = (double)values[index];
                double shown = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmz(value) : value;
                bool draw;
                // Indices from 2 up are tested against the previous value, while indices 0 and 1
                // are tested against the next one. The last index always passes when it is 0 or 1.
                // Otherwise the value is drawn only if the absolute MathUtil.avna result equals
                // unit exactly. With three values, index 2 checks 1, index 1 checks 2, and index 0
                // checks 1.
                if (index - 1 > 0) {
                    draw = System.Math.Abs(MathUtil.avna(value, (double)values[index - 1])) == unit;
                }
                else {
                    draw = index + 1 >= values.Count
                        || System.Math.Abs(MathUtil.avna(value, (double)values[index + 1])) == unit;
                }
                if (!draw) {
                    continue;
                }
                float labelX = (float)(plotArea.X + (maximum - value) / (maximum - minimum) * plotArea.Width);
                // When pcm is 0 no text is drawn, but RenderLeftLabel below still runs for each
                // value that passed the test.
                if (axis.pcm != 0) {
                    string text;
                    System.Drawing.Color color = format.__n6b86b273ff34fce19d6b804e();
                    // The exponent is cast to int, which truncates, and then scales the value. An
                    // exponent of 3 turns 2 into 2000.
                    if (!axis.__ne7f6c011776e8db7cd330b54()) {
                        shown = shown * System.Math.Pow(10d, (int)axis.pcv().__n6b86b273ff34fce19d6b804e());
                    }
                    // The source-format path uses the first point's format for both text and
                    // color. The other path uses ffx for the text and the axis format's own number
                    // format for the color. Either way the color starts from the format's color.
                    if (useSourceFormat) {
                        text = TextFormatter2.bavo((object)shown, pointFormat, linkedToSource);
                        color = TextFormatter2.bavo((object)shown, pointFormat, color);
                    }
                    else {
                        text = ffx(axis, (object)shown);
                        color = TextFormatter2.bavo((object)shown, format.__nd4735e3a265e16eee03f5971(), color);
                    }
                    // Each text box is pcf wide and centered on labelX. labelX 100 with pcf 40
                    // gives a box starting at X 80.
                    System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(labelX - axis.pcf / 2f, labelTop, axis.pcf, axis.pcg);
                    DrawRotatedText(context, System.Drawing.Rectangle.Round(bounds), text, format.__nef2d127de37b942baad06145(),
                        format.__n5feceb66ffc86f38d952786c(), color, Alignment.Center, Alignment.Center);
                }
                RenderLeftLabel(context, axis, labelsAbove, labelX, axisY, plotArea);
            }
        }
        else {
            // This branch is the left-to-right case: the same test and drawing as above, with X
            // measured from the minimum.
            for (int index = 0; index < values.Count; index++) {
                double value = (double)values[index];
                double shown = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmz(value) : value;
                bool draw;
                if (index - 1 > 0) {
                    draw = System.Math.Abs(MathUtil.avna(value, (double)values[index - 1])) == unit;
                }
                else {
                    draw = index + 1 >= values.Count
                        || System.Math.Abs(MathUtil.avna(value, (double)values[index + 1])) == unit;
                }
                if (!draw) {
                    continue;
                }
                float labelX = (float)(plotArea.X + (value - minimum) / (maximum - minimum) * plotArea.Width);
                if (axis.pcm != 0) {
                    string text;
                    System.Drawing.Color color = format.__n6b86b273ff34fce19d6b804e();
                    if (!axis.__ne7f6c011776e8db7cd330b54()) {
                        shown = shown * System.Math.Pow(10d, (int)axis.pcv().__n6b86b273ff34fce19d6b804e());
                    }
                    if (useSourceFormat) {
                        text = TextFormatter2.bavo((object)shown, pointFormat, linkedToSource);
                        color = TextFormatter2.bavo((object)shown, pointFormat, color);
                    }
                    else {
                        text = ffx(axis, (object)shown);
                        color = TextFormatter2.bavo((object)shown, format.__nd4735e3a265e16eee03f5971(), color);
                    }
                    System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(labelX - axis.pcf / 2f, labelTop, axis.pcf, axis.pcg);
                    DrawRotatedText(context, System.Drawing.Rectangle.Round(bounds), text, format.__nef2d127de37b942baad06145(),
                        format.__n5feceb66ffc86f38d952786c(), color, Alignment.Center, Alignment.Center);
                }
                RenderLeftLabel(context, axis, labelsAbove, labelX, axisY, plotArea);
            }
        }
        // Both branches end here. Row painting spans the plot area's full width, then the label
        // box, with the X and Y set above, goes to ChartRenderer.vdb.
        PaintRowsHorizontal(context, axis, labelsAbove, axisY, (float)plotArea.X, (float)plotArea.Right, plotArea);
        ChartRenderer.vdb(axis.pda(), labelBox);
    }

    internal static void DrawRadialLabels(RenderContext2 context, ChartSeriesCollection seriesCollection, ValueAxis axis, System.Drawing.Rectangle plotArea) {
        if (MathUtil.avmz(plotArea)) {
            return;
        }
        // An orientation of None draws no radial labels.
        if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None) {
            return;
        }
        ChartModel2 dataSource = axis.pda();
        TextFormat format = axis.pdf();
        seriesCollection.SeriesAt(0);
        System.Collections.ArrayList labels;
        // A nonzero pdb() takes the label entries from SeriesNames, otherwise from Categories.
        // These entries only supply per-index formats; the text itself comes from axis.pcl.
        if (axis.pdb() != 0) {
            labels = dataSource.cxp().SeriesNames();
            dataSource.cxp().LabelSets();
        }
        else {
            labels = dataSource.cxp().Categories();
            dataSource.cxp().ValueSets();
        }
        float gap = axis.pdf().rdo();
        // The angle starts at π/2 plus one step and is decreased before each label, so the first
        // label sits at the top and the rest go clockwise. With count 4 the angles are 90, 0, -90
        // and -180 degrees.
        int count = ListHelper.vdu(seriesCollection.ItemList());
        double step = 2d * System.Math.PI / count;
        double centerX = plotArea.X + plotArea.Width / 2d;
        double centerY = plotArea.Y + plotArea.Height / 2d;
        double angle = System.Math.PI / 2d + step;
        // Width is an int, so the halving truncates before the conversion: width 201 gives radius
        // 100.
        double radius = plotArea.Width / 2;
        for (int index = 0; index < count; index++) {
            angle -= step;
            string text = "";
            System.Drawing.Color color = format.__n6b86b273ff34fce19d6b804e();
            System.Drawing.SizeF maxSize = new System.Drawing.SizeF(axis.pcf, axis.pcg);
            // Source formats apply only when the format asks for them and labels exist. An index
            // past the labels falls back to an empty format string and a false link flag. axis.pcl
            // must hold at least count entries.
            if (format.__n4e07408562bedb8b60ce05c1() && labels.Count > 0) {
                string labelFormat = index < labels.Count
                    ? ((LabelItem)labels[index]).__nd4735e3a265e16eee03f5971()
                    : "";
                bool linkedToSource = index < labels.Count
                    ? ((LabelItem)labels[index]).__n6b86b273ff34fce19d6b804e()
                    : false;
                text = TextFormatter2.bavo(axis.pcl[index], labelFormat, linkedToSource);
                color = TextFormatter2.bavo(axis.pcl[index], labelFormat, color);
            }
            else {
                text = ffx(axis, axis.pcl[index]);
                color = TextFormatter2.bavo(axis.pcl[index], format.__nd4735e3a265e16eee03f5971(), color);
            }
            System.Drawing.Font font = format.__n5feceb66ffc86f38d952786c();
            int rotation = format.__nef2d127de37b942baad06145();
            // The measured size already accounts for rotation and is capped by pcf and pcg. The
            // placement below uses it to pull the box so it sits outside the circle.
            System.Drawing.Size size = TextMeasurer.vdc(axis.pda().__n0b918943df0962bc7a1824c0(), text, rotation, font, maxSize,
                Alignment.Center, Alignment.Center);
            // The offsets use mathematical orientation, with Y pointing up. It is flipped when
            // converted to screen coordinates.
            double offsetX = (radius + gap) * System.Math.Cos(angle);
            double offsetY = (radius + gap) * System.Math.Sin(angle);
            double degrees = angle / System.Math.PI * 180d;
            // In each X case the first match wins. At -90 degrees (bottom) the shift is -45·w/90 =
            // -w/2, which centers the box. At 90 degrees (top) it is also centered. At -180 the
            // box sits wholly to the left of the point. At 0 no branch matches, so the box starts
            // at the point.
            if (degrees >= -135d && degrees <= -45d) {
                offsetX = (float)(offsetX + (degrees + 45d) * size.Width / 90d);
            }
            else if (degrees <= -225d && degrees >= -270d) {
                offsetX = (float)(offsetX - (degrees + 315d) * size.Width / 90d);
            }
            else if (degrees <= 90d && degrees >= 45d) {
                offsetX = (float)(offsetX - (degrees - 45d) * size.Width / 90d);
            }
            else if (degrees <= -135d && degrees >= -225d) {
                offsetX -= size.Width;
            }
            // Vertical placement works the same way. At 0 and -180 degrees the shift is h/2, which
            // centers the box vertically. At 90 degrees, adding h puts the box's bottom on the
            // point. At -90 no branch matches, so the box hangs below the point.
            if (degrees >= -225d && degrees <= -135d) {
                offsetY = (float)(offsetY - (degrees + 135d) * size.Height / 90d);
            }
            else if (degrees >= -45d && degrees <= 45d) {
                offsetY = (float)(offsetY + (degrees + 45d) * size.Height / 90d);
            }
            else if ((degrees <= -225d && degrees >= -270d) || (degrees <= 90d && degrees >= 45d)) {
                offsetY += size.Height;
            }
            // X is added to the center, but Y is subtracted because screen Y grows downward.
            offsetX = centerX + offsetX;
            offsetY = centerY - offsetY;
            // The int casts truncate the position, and the box keeps the measured size.
            System.Drawing.Rectangle bounds = new System.Drawing.Rectangle((int)offsetX, (int)offsetY, size.Width, size.Height);
            DrawRotatedText(context, bounds, text, rotation, font, color, Alignment.Center, Alignment.Center);
        }
    }
}
