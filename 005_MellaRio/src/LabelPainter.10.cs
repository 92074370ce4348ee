internal partial struct LabelPainter {
    /// <summary>
    /// Draws a radar-style frame inside bounds: one spoke per category, value labels up the
    /// vertical radius, then major and minor tick marks across every spoke. Lines go through
    /// canvas.aqme().afwg and text through DrawRotatedText. Nothing is drawn when
    /// MathHelper.adtv(bounds) holds or the canvas check below fails.
    /// </summary>
    internal static void DrawRadialLabels(RenderContext context, ChartSeriesSet seriesSet, ChartCanvas canvas, System.Drawing.Rectangle bounds) {
        if (MathHelper.adtv(bounds)) {
            return;
        }

        if (!canvas.__n19581e27de7ced00ff1ce50b()) {
            return;
        }

        ChartSeries firstSeries = seriesSet.olo(0);
        PlotArea2 plotArea = canvas.aqmc();
        ChartLabelStyle labelStyle = canvas.__ne7f6c011776e8db7cd330b54();
        CellItem dataLabel = firstSeries.afut().hgd(0);
        // Data-label formatting applies only when the style flag is set and the first series has a
        // first data label; otherwise label text comes from ubs alone.
        bool useDataLabelFormat = labelStyle.__n4e07408562bedb8b60ce05c1() && dataLabel != null;

        int categoriesCount = AngleMath.awxc(seriesSet.olt());
        // One full turn is split evenly, so 4 categories give step = π/2.
        double step = 2 * System.Math.PI / categoriesCount;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        System.Drawing.PointF center = new System.Drawing.PointF((float)centerX, (float)centerY);
        // Starts one step past π/2 because the loop subtracts before use, so the first spoke
        // points straight up. Sin is subtracted from centerY because screen y grows downward, so
        // later spokes run clockwise: with 4 categories they point up, right, down, left.
        double angle = System.Math.PI / 2 + step;
        // Only the width is used, so the radius is half the bounds width whatever the height.
        double radius = bounds.Width / 2;

        // Spokes from the centre to every category.
        for (int index = 0; index < categoriesCount; index++) {
            angle -= step;
            double spokeX = centerX + radius * System.Math.Cos(angle);
            double spokeY = centerY - radius * System.Math.Sin(angle);
            System.Drawing.PointF spokeEnd = new System.Drawing.PointF((float)spokeX, (float)spokeY);
            canvas.aqme().afwg(spokeEnd, center);
        }

        // Sorts the value list in place, and values aliases that same list, so the neighbour
        // comparisons below see ascending order. The sorted order stays on canvas.aqlh for later
        // readers.
        canvas.aqlh.Sort();
        double maximum = canvas.aqmi();
        double minimum = canvas.aqmj();
        double majorUnit = canvas.aqmk();
        double minorUnit = canvas.aqml();
        System.Collections.ArrayList values = canvas.aqlh;

        // Value labels along the vertical radius.
        if (canvas.__n19581e27de7ced00ff1ce50b() && canvas.__n6f4b6612125fb3a0daecd279() != LayoutMode.None) {
            for (int valueIndex = 0; valueIndex < canvas.aqlh.Count; valueIndex++) {
                double value = System.Convert.ToDouble(values[valueIndex]);
                double displayValue = canvas.__n3fdba35f04dc8c462986c992() ? canvas.aqmg(value) : value;

                bool onMajorUnit;
                // Indices 0 and 1 are compared with the following value and every later index with
                // the preceding one. A list with a single value always gets its label. Otherwise a
                // label is drawn only when the absolute adtw result for the pair equals majorUnit
                // exactly.
                if (valueIndex - 1 <= 0) {
                    onMajorUnit = valueIndex + 1 >= values.Count
                        || System.Math.Abs(MathHelper.adtw(value, System.Convert.ToDouble(values[valueIndex + 1]))) == majorUnit;
                } else {
                    onMajorUnit = System.Math.Abs(MathHelper.adtw(value, System.Convert.ToDouble(values[valueIndex - 1]))) == majorUnit;
                }

                if (!onMajorUnit) {
                    continue;
                }

                double offset = System.Math.Abs(value - minimum);
                // Maps the value linearly onto the radius: with minimum 0, maximum 100 and radius
                // 50, a value of 40 sits 20 pixels from the centre.
                double distance = radius * offset / (maximum - minimum);
                // Cos(π/2) and Sin(π/2) put the point on the upward vertical radius, distance
                // pixels above the centre.
                double labelX = centerX + distance * System.Math.Cos(System.Math.PI / 2);
                double labelY = centerY - distance * System.Math.Sin(System.Math.PI / 2);
                string labelText = ubs(canvas, (object)displayValue);
                System.Drawing.Color labelColor = canvas.__ne7f6c011776e8db7cd330b54().Color();
                // The colour starts from the label style and may be replaced by TextFormatter.xey
                // according to the value and the style's label format. The data-label branch then
                // repeats this with the data label's format, starting from that result.
                labelColor = TextFormatter.xey((object)displayValue, canvas.__ne7f6c011776e8db7cd330b54().Label(), labelColor);

                if (useDataLabelFormat) {
                    labelText = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)displayValue, dataLabel.__n4523540f1504cd17100c4835(), dataLabel.__n4ec9599fc203d176a301536c());
                    labelColor = TextFormatter.xey((object)displayValue, dataLabel.__n4523540f1504cd17100c4835(), labelColor);
                }

                System.Drawing.Font labelFont = canvas.__ne7f6c011776e8db7cd330b54().Font();
                int fontStyle = canvas.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145();
                System.Drawing.Size labelSize = TextMeasurer.afrk(canvas.aqmc().__n5feceb66ffc86f38d952786c(), labelText, fontStyle, labelFont, bounds.Size, Alignment.Center, Alignment.Center);
                // Right-aligns the label just left of the radius, leaving a gap of 1.1% of the
                // plot area's __nd4735e3a265e16eee03f5971 value, and centres it vertically on the
                // value position.
                labelX = labelX - labelSize.Width - canvas.aqmc().__nd4735e3a265e16eee03f5971() * 0.011;
                labelY -= labelSize.Height / 2;
                System.Drawing.Rectangle labelBounds = new System.Drawing.Rectangle((int)labelX, (int)labelY, labelSize.Width, labelSize.Height);
                DrawRotatedText(context, labelBounds, labelText, fontStyle, labelFont, labelColor, Alignment.Center, Alignment.Center);
            }
        }

        // Tick spacing comes from the fields aqkv to aqky only when ajzk holds and this canvas is
        // the very object returned by akad(); those fields are passed through aqmf when the flag
        // is set. Otherwise the ticks reuse the same getters read for the labels.
        if (canvas.aqmc().ajzk && object.ReferenceEquals(canvas, canvas.aqmc().akad())) {
            maximum = canvas.__n3fdba35f04dc8c462986c992() ? canvas.aqmf(canvas.aqkv) : canvas.aqkv;
            minimum = canvas.__n3fdba35f04dc8c462986c992() ? canvas.aqmf(canvas.aqkw) : canvas.aqkw;
            majorUnit = canvas.__n3fdba35f04dc8c462986c992() ? canvas.aqmf(canvas.aqkx) : canvas.aqkx;
            minorUnit = canvas.__n3fdba35f04dc8c462986c992() ? canvas.aqmf(canvas.aqky) : canvas.aqky;
        } else {
            maximum = canvas.aqmi();
            minimum = canvas.aqmj();
            majorUnit = canvas.aqmk();
            minorUnit = canvas.aqml();
        }

        // Major tick marks on every spoke.
        if (majorUnit > 0d) {
            // The first mark is one unit above minimum, so no tick is drawn at the centre. The
            // enclosing check means a zero or negative unit draws no major ticks.
            for (double mark = minimum + majorUnit; mark <= maximum; mark = MathHelper.adtr(mark, majorUnit)) {
                double markRadius = radius * System.Math.Abs(mark - minimum) / (maximum - minimum);
                // Resets to the first spoke's direction for every mark, so each tick lines up with
                // the spokes drawn earlier and steps clockwise by the same step.
                angle = System.Math.PI / 2;

                for (int index = 0; index < categoriesCount; index++) {
                    if (!canvas.aqlw().afwh()
                        && canvas.__n3fdba35f04dc8c462986c992() != LabelPosition.Hidden
                        && !canvas.__n4a44dc15364204a80fe80e90().afwh()
                        && canvas.__n19581e27de7ced00ff1ce50b()) {
                        // Each tick is a segment perpendicular to the spoke. It crosses the spoke
                        // at markRadius and reaches aqmf() pixels to either side, so both ends lie
                        // at √(r²+h²) from the centre, rotated by ±atan(h/r). With r = 30 and h =
                        // 4, halfAngle ≈ 0.133 rad and tickRadius ≈ 30.27.
                        double halfAngle = System.Math.Atan(canvas.aqmf() / markRadius);
                        double tickRadius = System.Math.Sqrt(System.Math.Pow(markRadius, 2d) + System.Math.Pow(canvas.aqmf(), 2d));
                        System.Drawing.PointF tickStart = new System.Drawing.PointF(
                            (float)(centerX + tickRadius * System.Math.Cos(angle + halfAngle)),
                            (float)(centerY - tickRadius * System.Math.Sin(angle + halfAngle)));
                        System.Drawing.PointF tickEnd = new System.Drawing.PointF(
                            (float)(centerX + tickRadius * System.Math.Cos(angle - halfAngle)),
                            (float)(centerY - tickRadius * System.Math.Sin(angle - halfAngle)));
                        canvas.aqme().afwg(tickStart, tickEnd);
                    }

                    angle -= step;
                }
            }
        }

        // Minor tick marks on every spoke.
        if (minorUnit > 0d) {
            for (double mark = minimum + minorUnit; mark <= maximum; mark = MathHelper.adtr(mark, minorUnit)) {
                double markRadius = radius * System.Math.Abs(mark - minimum) / (maximum - minimum);
                angle = System.Math.PI / 2;

                for (int index = 0; index < categoriesCount; index++) {
                    if (!canvas.__n4a44dc15364204a80fe80e90().afwh()
                        && canvas.__n4523540f1504cd17100c4835() != LabelPosition.Hidden
                        && canvas.__n19581e27de7ced00ff1ce50b()) {
                        // Uses the same construction as the major ticks, with aqmm() as the
                        // half-length.
                        double halfAngle = System.Math.Atan(canvas.aqmm() / markRadius);
                        double tickRadius = System.Math.Sqrt(System.Math.Pow(markRadius, 2d) + System.Math.Pow(canvas.aqmm(), 2d));
                        System.Drawing.PointF tickStart = new System.Drawing.PointF(
                            (float)(centerX + tickRadius * System.Math.Cos(angle + halfAngle)),
                            (float)(centerY - tickRadius * System.Math.Sin(angle + halfAngle)));
                        System.Drawing.PointF tickEnd = new System.Drawing.PointF(
                            (float)(centerX + tickRadius * System.Math.Cos(angle - halfAngle)),
                            (float)(centerY - tickRadius * System.Math.Sin(angle - halfAngle)));
                        canvas.aqme().afwg(tickStart, tickEnd);
                    }

                    angle -= step;
                }
            }
        }
    }

    /// <summary>
    /// Returns the largest width and the largest height among the value labels, plus padding along
    /// one axis, and stores them in canvas.aqlb and aqlc before returning. A zero size is returned,
    /// leaving those fields untouched, when the canvas check fails, the layout mode is None or
    /// akac().hhr() holds.
    /// </summary>
    internal static System.Drawing.Size MeasureLabelLayout(RenderContext context, ChartCanvas canvas, ChartSeries series, bool vertical) {
        if (!canvas.__n19581e27de7ced00ff1ce50b()) {
            return new System.Drawing.Size(0, 0);
        }

        if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode.None) {
            return new System.Drawing.Size(0, 0);
        }

        if (canvas.aqmc().akac().hhr()) {
            return new System.Drawing.Size(0, 0);
        }

        PlotArea2 plotArea = canvas.aqmc();
        CellItem dataLabel = series.afut().hgd(0);
        AxisInfo axisInfo = series.afvf();
        ChartLabelStyle labelStyle = canvas.__ne7f6c011776e8db7cd330b54();
        string numberFormat = dataLabel != null ? dataLabel.__n4523540f1504cd17100c4835() : null;
        bool linkedFormat = dataLabel != null && dataLabel.__n4ec9599fc203d176a301536c();
        bool useDataLabelFormat = labelStyle.__n4e07408562bedb8b60ce05c1() && dataLabel != null;

        int width = 0;
        int height = 0;
        System.Collections.ArrayList values = canvas.aqlh;

        if (canvas.__n3fdba35f04dc8c462986c992()) {
            canvas.aqmf(canvas.__nb17ef6d19c7a5b1ee83b907c());
        } else {
            canvas.__nb17ef6d19c7a5b1ee83b907c();
        }

        if (canvas.__n3fdba35f04dc8c462986c992()) {
            canvas.aqmf(canvas.__nf5ca38f748a1d6eaf726b8a4());
        } else {
            canvas.__nf5ca38f748a1d6eaf726b8a4();
        }

        double interval = canvas.__n3fdba35f04dc8c462986c992()
            ? canvas.aqmf(canvas.__n8527a891e224136950ff32ca())
            : canvas.__n8527a891e224136950ff32ca();
        double tolerance = 1e-10;

        // Reads aqlh in its current order. DrawRadialLabels sorts that list in place, but this
        // method does not.
        for (int index = 0; index < canvas.aqlh.Count; index++) {
            double rawValue = System.Convert.ToDouble(values[index]);
            double labelValue = canvas.__n3fdba35f04dc8c462986c992() ? canvas.aqmg(rawValue) : rawValue;

            bool skip;
            // Uses the same neighbour pattern as the drawing loop: indices 0 and 1 look ahead, and
            // later indices look back.
            if (index - 1 <= 0) {
                skip = index + 1 < values.Count
                    && System.Math.Abs(MathHelper.adtw(interval, System.Math.Abs(MathHelper.adtw(rawValue, System.Convert.ToDouble(values[index + 1]))))) / tolerance > 1e+10;
            } else {
                skip = System.Math.Abs(MathHelper.adtw(interval, System.Math.Abs(MathHelper.adtw(rawValue, System.Convert.ToDouble(values[index - 1]))))) / interval > 1e+10;
            }

            if (skip) {
                continue;
            }

            // When the axis check holds, the value is divided by 100 and the number format is
            // replaced. The replacement persists for every later value in the loop and changes the
            // text only when data-label formatting is on.
            if (AngleMath.awxd(axisInfo)) {
                labelValue /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
            }

            if (!canvas.__n3fdba35f04dc8c462986c992()) {
                // Scales by a power of ten whose exponent is truncated to an integer, so an
                // exponent of 3 turns 2.5 into 2500.
                labelValue = labelValue * System.Math.Pow(10d, (int)canvas.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
            }

            string labelText;
            if (useDataLabelFormat) {
                labelText = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)labelValue, numberFormat, linkedFormat);
            } else {
                labelText = ubs(canvas, (object)labelValue);
            }

            // Measures against the size of akac().hgq rather than any chart bounds, using the
            // label style's font and font style.
            System.Drawing.Size labelSize = TextMeasurer.afrk(canvas.aqmc().__n5feceb66ffc86f38d952786c(), labelText, labelStyle.__nef2d127de37b942baad06145(), labelStyle.Font(), canvas.aqmc().akac().hgq.Size, Alignment.Center, Alignment.Center);

            if (labelSize.Width > width) {
                width = labelSize.Width;
            }

            if (labelSize.Height > height) {
                height = labelSize.Height;
            }
        }

        // Adds padding of twice aqmf(), rounded to the nearest integer, so aqmf() = 3.3 adds 7. It
        // goes to width when vertical is false and to height when it is true.
        if (!vertical) {
            width += (int)(2 * canvas.aqmf() + 0.5);
        } else {
            height += (int)(2 * canvas.aqmf() + 0.5);
        }

        canvas.aqlb = width;
        canvas.aqlc = height;
        return new System.Drawing.Size(width, height);
    }
}
