internal partial struct LabelLayout {
    internal static void RenderDataLabels(RenderContext context, Canvas2 canvas, bool flipped, float axisY, System.Drawing.Rectangle bounds, Series2 series) {
        // Nothing is drawn or laid out for these bounds when MathHelper.aevq reports true for
        // them.
        if (MathHelper.aevq(bounds)) return;
        TokenKind kind = series.__n4a44dc15364204a80fe80e90();
        PlotArea2 plotArea = canvas.arui();
        LabelStyle style = canvas.arun();
        DataPoint2 firstPoint = series.agwr().hiz(0);
        // When hiz(0) yields null, format stays empty, sourceLinked stays false and
        // useNumberFormat stays false, so every label then goes through FormatCellValue instead of
        // the point's own format.
        string format = firstPoint != null ? firstPoint.__n4523540f1504cd17100c4835() : "";
        bool sourceLinked = firstPoint != null && firstPoint.__n4ec9599fc203d176a301536c();
        bool useNumberFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && firstPoint != null) {
            useNumberFormat = true;
        }

        // Draws the axis line at axisY across the full width of bounds before any labels or marks.
        canvas.aruk().__n5feceb66ffc86f38d952786c((float)bounds.X, axisY, (float)bounds.Right, axisY);
        ElementLayout layout = canvas.aruc();
        float top = 0f;
        float padding = 2 * canvas.arut();
        float halfWidth = canvas.arth / 2f;
        // arto picks where the label band sits: 1 below bounds, 2 above bounds, 3 beside axisY on
        // the side set by flipped. Any other value leaves top at 0 and the layout element's Y
        // unchanged. Example for 1: Bottom 200, padding 4, arti 20 gives top 204 and hjm.Y 224.
        if (canvas.arto == 1) {
            top = bounds.Bottom;
            top += padding;
            layout.arqe().hjm.Y = (int)(top + canvas.arti);
        } else if (canvas.arto == 2) {
            top = bounds.Y - canvas.arti;
            layout.arqe().hjm.Y = (int)top - layout.arqe().__n5f9c4ab08cac7457e9111a30();
        } else if (canvas.arto == 3) {
            if (flipped) {
                top = axisY - canvas.arti;
                layout.arqe().hjm.Y = (int)top - layout.arqe().__n5f9c4ab08cac7457e9111a30();
            } else {
                top = axisY;
                top += padding;
                layout.arqe().hjm.Y = (int)(top + canvas.arti);
            }
        }
        // Right-aligns the layout element with the right edge of bounds.
        layout.arqe().hjm.X = bounds.Right - layout.arqe().hjm.Width;

        // When this flag is set, values are walked from last to first and mapped mirrored, so the
        // maximum lands at the left edge. Otherwise the order is forward and the minimum is at the
        // left.
        if (canvas.__n73475cb40a568e8da8a045ce()) {
            for (int index = canvas.artn.Count - 1; index >= 0; index--) {
                double value = (double)canvas.artn[index];
                bool onStep;
                // Step test: because the check is index - 1 > 0, only indices 2 and up compare
                // with the previous value. Index 0 and index 1 compare with the next value, unless
                // they are the last one, which passes outright. With three values, indices 0 and 1
                // look forward and index 2 looks back. A single value always passes.
                if (index - 1 > 0) {
                    double[] previousPair = new double[2];
                    previousPair[0] = value;
                    previousPair[1] = (double)canvas.artn[index - 1];
                    int previousPrecision = MathHelper.aevm(previousPair);
                    onStep = System.Math.Abs(MathHelper.aevr(value, (double)canvas.artn[index - 1])) == MathHelper.aevm(canvas.__n8527a891e224136950ff32ca(), previousPrecision);
                } else if (index + 1 >= canvas.artn.Count) {
                    onStep = true;
                } else {
                    double[] nextPair = new double[2];
                    nextPair[0] = value;
                    nextPair[1] = (double)canvas.artn[index + 1];
                    int nextPrecision = MathHelper.aevm(nextPair);
                    onStep = System.Math.Abs(MathHelper.aevr(value, (double)canvas.artn[index + 1])) == MathHelper.aevm(canvas.__n8527a891e224136950ff32ca(), nextPrecision);
                }
                // Values that fail the step test get neither a label nor a LayoutRow call.
                if (!onStep) continue;

                // Mirrored mapping: the maximum maps to bounds.X and the minimum to bounds.Right.
                // Example: min 0, max 10, value 2.5, X 100, Width 400 gives 100 + 7.5/10*400 =
                // 400.
                float x = (float)(bounds.X + (canvas.__nb17ef6d19c7a5b1ee83b907c() - value) / (canvas.__nb17ef6d19c7a5b1ee83b907c() - canvas.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width);
                if (canvas.arto != 0) {
                    if (LayoutEngine.IsNavigationKey(kind)) {
                        // The replaced format stays in effect for all later iterations, because it
                        // overwrites the variable shared by the loop.
                        value /= 100d;
                        format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
                    }
                    string text = "";
                    System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
                    // Scaling by 10 to the truncated exponent happens after x is computed, so it
                    // changes only the label text and color, not the position. Example: exponent
                    // -3 turns 5000 into 5.
                    value *= System.Math.Pow(10d, (double)(int)canvas.aruc().__n6b86b273ff34fce19d6b804e());
                    if (useNumberFormat) {
                        text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)value, format, sourceLinked);
                        color = TextFormatter2.ybm((object)value, format, color);
                    } else {
                        text = FormatCellValue(canvas, (object)value);
                        color = TextFormatter2.ybm((object)value, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    // Each label box is centred on x, arth wide and arti minus padding tall,
                    // starting at top.
                    System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(x - halfWidth, top, canvas.arth, canvas.arti - padding);
                    DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
                }
                // Runs for every value that passes the step test, even when arto is 0 and no label
                // was drawn.
                LayoutRow(context, canvas, flipped, x, axisY, bounds);
            }
        } else {
            for (int index = 0; index < canvas.artn.Count; index++) {
                double value = (double)canvas.artn[index];
                bool onStep;
                if (index - 1 > 0) {
                    double[] previousPair = new double[2];
                    previousPair[0] = value;
                    previousPair[1] = (double)canvas.artn[index - 1];
                    int previousPrecision = MathHelper.aevm(previousPair);
                    onStep = System.Math.Abs(MathHelper.aevr(value, (double)canvas.artn[index - 1])) == MathHelper.aevm(canvas.__n8527a891e224136950ff32ca(), previousPrecision);
                } else if (index + 1 >= canvas.artn.Count) {
                    onStep = true;
                } else {
                    double[] nextPair = new double[2];
                    nextPair[0] = value;
                    nextPair[1] = (double)canvas.artn[index + 1];
                    int nextPrecision = MathHelper.aevm(nextPair);
                    onStep = System.Math.Abs(MathHelper.aevr(value, (double)canvas.artn[index + 1])) == MathHelper.aevm(canvas.__n8527a891e224136950ff32ca(), nextPrecision);
                }
                if (!onStep) continue;

                // Forward mapping: the minimum maps to bounds.X. With the same numbers as above,
                // 2.5 lands at 100 + 2.5/10*400 = 200.
                float x = (float)(bounds.X + (value - canvas.__nf5ca38f748a1d6eaf726b8a4()) / (canvas.__nb17ef6d19c7a5b1ee83b907c() - canvas.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width);
                if (canvas.arto != 0) {
                    if (LayoutEngine.IsNavigationKey(kind)) {
                        value /= 100d;
                        format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
                    }
                    string text = "";
                    System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
                    value *= System.Math.Pow(10d, (double)(int)canvas.aruc().__n6b86b273ff34fce19d6b804e());
                    if (useNumberFormat) {
                        text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)value, format, sourceLinked);
                        color = TextFormatter2.ybm((object)value, format, color);
                    } else {
                        text = FormatCellValue(canvas, (object)value);
                        color = TextFormatter2.ybm((object)value, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(x - halfWidth, top, canvas.arth, canvas.arti - padding);
                    DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
                }
                LayoutRow(context, canvas, flipped, x, axisY, bounds);
            }
        }

        // Marks along the whole axis span are laid out after the per-value pass. The layout
        // element's final call comes last.
        LayoutLabelRow(context, canvas, flipped, axisY, (float)bounds.X, (float)bounds.Right, bounds);
        layout.__n5feceb66ffc86f38d952786c();
    }

    /// <summary>
    /// Decides from the label position, flipped and the target's artq flag which side of axisY gets
    /// marks. It then draws vertical marks of length aruu at even pixel spacing across start to
    /// end.
    /// </summary>
    private static void LayoutLabelRow(RenderContext context, Canvas2 canvas, bool flipped, float axisY, float start, float end, System.Drawing.Rectangle bounds) {
        // Returning here for None means the None case in the switch below is never reached.
        if (canvas.__n4523540f1504cd17100c4835() == LabelPosition4.None) return;
        Canvas2 target = SelectRangeTarget(canvas);
        bool drawAbove = false;
        bool drawBelow = false;
        LabelPosition4 position = canvas.__n4523540f1504cd17100c4835();
        switch (position) {
        case LabelPosition4.Cross:
            drawAbove = true;
            drawBelow = true;
            break;
        // Inside marks go above, or below when flipped. If artq is set, the side is swapped again:
        // above when flipped, below otherwise.
        case LabelPosition4.Inside:
            drawAbove = true;
            if (flipped) {
                drawAbove = false;
                drawBelow = true;
            }
            if (target.artq) {
                if (flipped) {
                    drawAbove = true;
                    drawBelow = false;
                } else {
                    drawAbove = false;
                    drawBelow = true;
                }
            }
            break;
        case LabelPosition4.None:
            break;
        // Outside mirrors Inside: below, or above when flipped, and artq swaps it back to above
        // when not flipped and below when flipped.
        case LabelPosition4.Outside:
            drawBelow = true;
            if (flipped) {
                drawBelow = false;
                drawAbove = true;
            }
            if (target.artq) {
                if (flipped) {
                    drawAbove = false;
                    drawBelow = true;
                } else {
                    drawAbove = true;
                    drawBelow = false;
                }
            }
            break;
        }

        // Converts the interval from value units to pixels. Example: interval 2, value range 10,
        // span 400 gives 80 pixels per mark.
        float step = (float)(canvas.__n4ec9599fc203d176a301536c() / (canvas.__nb17ef6d19c7a5b1ee83b907c() - canvas.__nf5ca38f748a1d6eaf726b8a4()) * (end - start));
        float first;
        if (canvas.__n73475cb40a568e8da8a045ce()) {
            first = end;
            step = -step;
        } else {
            first = start;
        }

        float offset = first;
        // The do-while draws at the first position before testing the range, so at least one mark
        // is always drawn. Marks then continue while offset stays within start to end, stepping
        // leftward from end in reversed mode.
        do {
            if (drawAbove) {
                // Above means toward smaller y, because System.Drawing y grows downward. The mark
                // runs from axisY up by aruu, and the below mark runs down by the same length.
                canvas.aruk().__n5feceb66ffc86f38d952786c(offset, axisY, offset, axisY - canvas.aruu());
            }
            if (drawBelow) {
                canvas.aruk().__n5feceb66ffc86f38d952786c(offset, axisY, offset, axisY + canvas.aruu());
            }
            offset += step;
        } while (start <= offset && offset <= end);
    }
}
