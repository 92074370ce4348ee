internal partial struct AutoFitLayout {
    /// <summary>
    /// Draws one value label per item around a circle inscribed in bounds, starting at the top and
    /// stepping clockwise. The label area comes from effect.scaleX/scaleY, which MeasureLabel sets,
    /// so measuring before placing supplies the area used here. Nothing is drawn for a degenerate
    /// rectangle, an effect that is not preserved, or fill mode None.
    /// </summary>
    internal static void PlaceCircularLabels(RenderContext context, EntryCollection2 entries, AnimationEffect6 effect, System.Drawing.Rectangle bounds) {
        if (ShapeLayoutHelper.IsDegenerateRectangle(bounds)) {
            return;
        }

        if (!effect.IsPreserved()) {
            return;
        }

        if (effect.FillMode() == QuadKind.None) {
            return;
        }

        PrintLayout layout = effect.Slide();
        ShapeTextFormat format = effect.KeyFrames();
        entries.GetSegment(0);
        System.Collections.ArrayList labels;
        // Kind selects which label list of the page list supplies the per-index format codes.
        if (effect.Kind() != 0) {
            labels = layout.GetPageList().SecondaryItems();
            layout.GetPageList().OverflowBuckets();
        } else {
            labels = layout.GetPageList().PrimaryItems();
            layout.GetPageList().Buckets();
        }

        // The alpha level of the key-frame format pushes every label this many pixels beyond the
        // circle's edge.
        float offset = effect.KeyFrames().GetAlphaLevel();
        int count = LabelFormatter.CountItems(entries.Items());
        // The step is a full turn divided by the item count; with zero items the step is infinite
        // but the loop body never runs.
        double step = 6.283185307179586 / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // The angle starts one step past π/2 and is decremented before use, so item 0 sits at the
        // top (90°) and later items go clockwise; with four items the angles are 90°, 0°, -90° and
        // -180°.
        double angle = 1.5707963267948966 + step;
        // This is integer division: a width of 101 gives a radius of 50.
        double radius = bounds.Width / 2;
        for (int index = 0; index < count; index++) {
            angle -= step;
            string text;
            System.Drawing.Color color = format.ForeColor();
            System.Drawing.SizeF area = new System.Drawing.SizeF(effect.scaleX, effect.scaleY);
            // With source linking and a non-empty label list, each item uses its own label's
            // format code; indexes beyond the list get an empty format code and no source link.
            if (format.IsLinkedToSource() && labels.Count > 0) {
                string formatCode = index < labels.Count ? ((LabelItem2)labels[index]).FormatCode() : "";
                bool sourceLinked = index < labels.Count && ((LabelItem2)labels[index]).IsSourceLinked();
                text = TextBlockRenderer.FormatCellValue(effect.pathPoints[index], formatCode, sourceLinked);
                color = TextBlockRenderer.ParseColorOrDefault(effect.pathPoints[index], formatCode, color);
            } else {
                text = FormatCellValue(effect, effect.pathPoints[index]);
                color = TextBlockRenderer.ParseColorOrDefault(effect.pathPoints[index], format.Caption(), color);
            }

            System.Drawing.Font font = format.GetDefaultSpacing();
            int rotation = format.Rotation();
            System.Drawing.Size size = TextMeasurer3.MeasureTextInArea(effect.Slide().GetRenderer(), text, rotation, font, area, TextAlignment.Center, TextAlignment.Center);
            // left and top are offsets from the centre in y-up math coordinates; they become
            // screen coordinates at the end, where top is subtracted from centerY.
            double left = (radius + offset) * System.Math.Cos(angle);
            double top = (radius + offset) * System.Math.Sin(angle);
            double degrees = angle / 3.141592653589793 * 180d;

            // These bands slide the box horizontally so it hangs outward from its point. At -90°
            // (bottom), left moves by (-90+45)*w/90 = -w/2, which centres the label under the
            // point. On the left side (-135° to -225°) the whole width is subtracted, so the box
            // ends at the point.
            if (degrees >= -135d && degrees <= -45d) {
                left = (float)(left + (degrees - -45d) * size.Width / 90d);
            } else if (degrees <= -225d && degrees >= -270d) {
                left = (float)(left - (degrees - -315d) * size.Width / 90d);
            } else if (degrees <= 90d && degrees >= 45d) {
                left = (float)(left - (degrees - 45d) * size.Width / 90d);
            } else if (degrees <= -135d && degrees >= -225d) {
                left -= size.Width;
            }

            // The vertical bands do the same for height. At 0° (right), top grows by 45*h/90 =
            // h/2, which centres the box vertically on the point once top is flipped. Near the top
            // of the circle the full height is added, so the box sits above the point.
            if (degrees >= -225d && degrees <= -135d) {
                top = (float)(top - (degrees - -135d) * size.Height / 90d);
            } else if (degrees >= -45d && degrees <= 45d) {
                top = (float)(top + (degrees + 45d) * size.Height / 90d);
            } else if ((degrees <= -225d && degrees >= -270d) || (degrees <= 90d && degrees >= 45d)) {
                top += size.Height;
            }

            left = centerX + left;
            top = centerY - top;
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int)left, (int)top, size.Width, size.Height);
            DrawRotatedText(context, rect, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
        }
    }

    /// <summary>
    /// Draws a spoke from each perimeter point to the centre, then labels selected axis values
    /// along the upward vertical radius, placed to its left. The spokes are added to the effect's
    /// timeline before the fill-mode check, so fill mode None suppresses the labels but not the
    /// spokes.
    /// </summary>
    internal static void PlaceRadialLabels(RenderContext context, EntryCollection2 entries, AnimationEffect6 effect, System.Drawing.Rectangle bounds) {
        if (ShapeLayoutHelper.IsDegenerateRectangle(bounds)) {
            return;
        }

        if (!effect.IsPreserved()) {
            return;
        }

        ChartSeries2 series = entries.GetSegment(0);
        ShapeTextFormat format = effect.KeyFrames();
        // Only the first label of the first series decides whether its own format replaces the
        // key-frame format for every value.
        AnimationSequence2 label = series.GetLabels().GetItem(0);
        bool useLabelFormat = false;
        if (format.IsLinkedToSource() && label != null) {
            useLabelFormat = true;
        }

        int count = LabelFormatter.CountItems(entries.Items());
        // This uses the same angular layout as PlaceCircularLabels: the first spoke is at the top,
        // and later spokes go clockwise by a full turn divided by the item count.
        double step = 6.283185307179586 / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        System.Drawing.PointF center = new System.Drawing.PointF((float)centerX, (float)centerY);
        double angle = 1.5707963267948966 + step;
        double radius = bounds.Width / 2;
        for (int index = 0; index < count; index++) {
            angle -= step;
            double pointX = centerX + radius * System.Math.Cos(angle);
            double pointY = centerY - radius * System.Math.Sin(angle);
            System.Drawing.PointF point = new System.Drawing.PointF((float)pointX, (float)pointY);
            effect.Timeline().AddLine(point, center);
        }

        // The values are sorted in place, so pathPoints stays in ascending order for anything that
        // reads it afterwards.
        effect.pathPoints.Sort();
        double start = effect.ScaledStartOffset();
        double distance = effect.ScaledMoveDistance();
        double repeat = effect.ScaledRepeatCount();
        effect.ScaledEndOffset();
        System.Collections.ArrayList values = effect.pathPoints;
        if (!effect.IsPreserved()) {
            return;
        }

        if (effect.FillMode() == QuadKind.None) {
            return;
        }

        // A value is labelled only when its rounded distance to a neighbour equals repeat. The
        // neighbour is the previous value from index 2 on and the next value for indexes 0 and 1.
        // Index 0 or 1 with no next value always passes.
        for (int index = 0; index < values.Count; index++) {
            double raw = (double)values[index];
            // When the effect is running, the displayed value goes through ComputePow, while
            // placement still uses raw.
            double value = effect.IsRunning() ? effect.ComputePow(raw) : raw;
            bool matches;
            if (index - 1 > 0) {
                matches = System.Math.Abs(ShapeLayoutHelper.RoundDifference(raw, (double)values[index - 1])) == repeat;
            } else {
                matches = index + 1 >= values.Count
                    || System.Math.Abs(ShapeLayoutHelper.RoundDifference(raw, (double)values[index + 1])) == repeat;
            }

            if (!matches) {
                continue;
            }

            // Maps the value linearly onto the radius: with distance 0, start 100, raw 50 and
            // radius 80, length is 80*50/100 = 40, so the label sits 40 pixels above the centre.
            double relative = System.Math.Abs(raw - distance);
            double length = radius * relative / (start - distance);
            // The angle is fixed at π/2, so labelX stays at centerX (the cosine is only nearly
            // zero in floating point) and labelY moves straight up.
            double labelX = centerX + length * System.Math.Cos(1.5707963267948966);
            double labelY = centerY - length * System.Math.Sin(1.5707963267948966);
            string text = FormatCellValue(effect, value);
            System.Drawing.Color color = effect.KeyFrames().ForeColor();
            color = TextBlockRenderer.ParseColorOrDefault(value, effect.KeyFrames().Caption(), color);
            if (useLabelFormat) {
                text = TextBlockRenderer.FormatCellValue(value, label.Title(), label.IsVisible());
                color = TextBlockRenderer.ParseColorOrDefault(value, label.Title(), color);
            }

            System.Drawing.Font font = effect.KeyFrames().GetDefaultSpacing();
            int rotation = effect.KeyFrames().Rotation();
            System.Drawing.Size size = TextMeasurer3.MeasureText(effect.Slide().GetRenderer(), text, rotation, font, bounds.Size, TextAlignment.Center, TextAlignment.Center);
            // The box moves left by its own width plus 1.1% of the slide width, and up by half its
            // height, so it is vertically centred on the value's position.
            labelX = labelX - size.Width - effect.Slide().GetWidth() * 0.011;
            labelY -= size.Height / 2;
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
            DrawRotatedText(context, rect, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
        }
    }

    /// <summary>
    /// Returns the largest label size among the effect's values plus a margin and stores it in
    /// effect.scaleX/scaleY for PlaceCircularLabels. It returns 0 by 0, without storing anything,
    /// when the effect is not preserved, the fill mode is None, or the zoom control is hidden.
    /// </summary>
    internal static System.Drawing.Size MeasureLabel(RenderContext context, AnimationEffect6 effect, ChartSeries2 series, bool vertical) {
        if (!effect.IsPreserved()) {
            return new System.Drawing.Size(0, 0);
        }

        if (effect.FillMode() == QuadKind.None) {
            return new System.Drawing.Size(0, 0);
        }

        if (effect.Slide().GetZoomControl().IsHidden()) {
            return new System.Drawing.Size(0, 0);
        }

        AnimationSequence2 label = series.GetLabels().GetItem(0);
        SymbolSet symbols = series.GetSymbolSet();
        ShapeTextFormat format = effect.KeyFrames();
        // The format code and source link come from the first label of the series; without one
        // they stay null and false.
        string formatCode = null;
        bool sourceLinked = false;
        if (label != null) {
            formatCode = label.Title();
            sourceLinked = label.IsVisible();
        }

        bool useLabelFormat = false;
        if (format.IsLinkedToSource() && label != null) {
            useLabelFormat = true;
        }

        int width = 0;
        int height = 0;
        System.Collections.ArrayList values = effect.pathPoints;
        if (effect.IsRunning()) {
            effect.ComputeLog(effect.StartOffset());
        } else {
            effect.StartOffset();
        }

        if (effect.IsRunning()) {
            effect.ComputeLog(effect.MoveDistance());
        } else {
            effect.MoveDistance();
        }

        // major is the repeat count, passed through ComputeLog when the effect is running; it
        // drives the skip test below.
        double major = effect.IsRunning() ? effect.ComputeLog(effect.RepeatCount()) : effect.RepeatCount();
        double tolerance = 1e-10;
        // Values that fail the neighbour-gap test are skipped and do not affect the size. The
        // neighbour is the previous value from index 2 on and the next value for indexes 0 and 1.
        for (int index = 0; index < effect.pathPoints.Count; index++) {
            double raw = (double)values[index];
            double value = effect.IsRunning() ? effect.ComputePow(raw) : raw;
            bool skip;
            if (index - 1 > 0) {
                skip = System.Math.Abs(ShapeLayoutHelper.RoundDifference(major, System.Math.Abs(ShapeLayoutHelper.RoundDifference(raw, (double)values[index - 1])))) / major > 1e+10;
            } else {
                skip = index + 1 < values.Count
                    && System.Math.Abs(ShapeLayoutHelper.RoundDifference(major, System.Math.Abs(ShapeLayoutHelper.RoundDifference(raw, (double)values[index + 1])))) / tolerance > 1e+10;
            }

            if (skip) {
                continue;
            }

            // For percentage symbol sets the value is divided by 100, so 50 is measured as 0.5.
            // formatCode also switches to the string returned by this call for the rest of the
            // loop.
            if (LabelFormatter.IsPercentage(symbols)) {
                value /= 100d;
                formatCode = Spire.Presentation.Collections.AnimationEffectCollection.b("", 18);
            }

            // Outside running mode the value is scaled by ten to the display-unit exponent, which
            // is truncated to int first; exponent 3 turns 2.5 into 2500.
            if (!effect.IsRunning()) {
                value = value * System.Math.Pow(10d, (int)effect.MotionPath().DisplayUnitExponent());
            }

            string text;
            System.Drawing.Color color = format.ForeColor();
            if (useLabelFormat) {
                text = TextBlockRenderer.FormatCellValue(value, formatCode, sourceLinked);
                color = TextBlockRenderer.ParseColorOrDefault(value, formatCode, color);
            } else {
                text = FormatCellValue(effect, value);
                color = TextBlockRenderer.ParseColorOrDefault(value, format.Caption(), color);
            }

            // Labels are measured within the zoom control's bounds. Width and height are maxima
            // taken independently, so they may come from different labels.
            System.Drawing.Size size = TextMeasurer3.MeasureText(effect.Slide().GetRenderer(), text, format.Rotation(), format.GetDefaultSpacing(), effect.Slide().GetZoomControl().bounds.Size, TextAlignment.Center, TextAlignment.Center);
            if (size.Width > width) {
                width = size.Width;
            }

            if (size.Height > height) {
                height = size.Height;
            }
        }

        // The margin is added twice along one axis only and then rounded: a margin of 4.3 adds
        // (int)(8.6 + 0.5) = 9 pixels.
        float margin = ScaleByZeroPointFour(effect.KeyFrames().GetDefaultSpacing().Size);
        if (vertical) {
            height += (int)(2f * margin + 0.5);
        } else {
            width += (int)(2f * margin + 0.5);
        }

        // These stored sizes become the label area that PlaceCircularLabels reads.
        effect.scaleX = width;
        effect.scaleY = height;
        return new System.Drawing.Size(width, height);
    }
}
