internal partial class AxisScaleCalculator {
        private static void ResolveLayoutStatus(LayoutNode target, LayoutNode source, ItemList items, ChartSeries series) {
            int count = default(int), minimum = default(int);
            double value = default(double), limit = default(double);
            CellKind4 kind;
            int childCount;
            AxisKind2 axisKind;

            // The kind read here comes from index 0 of items, so this method expects items to hold
            // at least one entry.
            kind = items.aqqq(0).mnp();
            axisKind = target.__n6f4b6612125fb3a0daecd279();
            // Sets target.opf to a code from 0 to 3 that AdjustBoundsWithPadding and
            // AdjustBoundsWithMargin later switch on. Left gives 2, or 1 when
            // source.__n2c624232cdd221771294dfbb() is true. Center uses the opposite mapping.
            // Bottom gives 0. Any other kind leaves opf unchanged.
            switch (axisKind) {
                case AxisKind2.Left:
                    target.opf = 2;
                    if (source.__n2c624232cdd221771294dfbb()) {
                        target.opf = 1;
                    }
                    return;

                case AxisKind2.Center:
                    target.opf = 1;
                    if (source.__n2c624232cdd221771294dfbb()) {
                        target.opf = 2;
                    }
                    return;

                case AxisKind2.Top:
                    // Top is the only case that falls through to the logic below. It starts at 3,
                    // and the checks that follow may replace that with 1 or 2.
                    target.opf = 3;
                    break;

                case AxisKind2.Bottom:
                    target.opf = 0;
                    return;

                default:
                    return;
            }
            // Above alignment maps the source flag the same way as the Left case: true gives 1,
            // false gives 2.
            if (source.__n4e07408562bedb8b60ce05c1() == AlignmentMode.Above) {
                if (source.__n2c624232cdd221771294dfbb()) {
                    target.opf = 1;
                }
                else {
                    target.opf = 2;
                }
            }
            else if (source.__n4e07408562bedb8b60ce05c1() == AlignmentMode.Center) {
                // Center alignment leaves opf at 3 and instead passes a value to
                // __nd4735e3a265e16eee03f5971. It passes 0 for Left or LeftIfTheresNoRoom nodes,
                // and 0 for Top or Bottom nodes whose first item is a terminator kind. Other Top
                // or Bottom nodes receive __nf5ca38f748a1d6eaf726b8a4().
                if (source.oqa() == NodeKind2.Left || source.oqa() == NodeKind2.LeftIfTheresNoRoom) {
                    source.__nd4735e3a265e16eee03f5971(0d);
                }
                else if (source.oqa() == NodeKind2.Top || source.oqa() == NodeKind2.Bottom) {
                    if (IsTerminatorKind(kind)) {
                        source.__nd4735e3a265e16eee03f5971(0d);
                    }
                    else {
                        source.__nd4735e3a265e16eee03f5971(source.__nf5ca38f748a1d6eaf726b8a4());
                    }
                }
            }
            // Only Below alignment goes on; every other alignment keeps the opf chosen so far.
            if (source.__n4e07408562bedb8b60ce05c1() != AlignmentMode.Below)
                return;
            // Pie and Doughnut first items skip the count-based path and fall to the limit
            // comparison at the end.
            if (source.__n4e07408562bedb8b60ce05c1() != Orientation3.Logarithmic
                && (source.oqa() == NodeKind2.Top || source.oqa() == NodeKind2.Bottom)
                && items.aqqq(0).mnp() != CellKind4.Pie && items.aqqq(0).mnp() != CellKind4.Doughnut) {
                // The upper bound comes from the largest child count among the entries returned by
                // items.aqqv().
                childCount = LargestChildCount((System.Collections.IList)items.aqqv());
                count = childCount;
                // Either flag adds one slot, so 4 children become a count of 5.
                if (source.__n5feceb66ffc86f38d952786c() || series.__ne29c9c180c6279b0b02abd6a()) {
                    count++;
                }
                minimum = 1;
                // The count never ends below 2. For example, no children and no flags give 0,
                // which is raised to 2.
                if (count <= minimum) {
                    count = 2;
                }
                // The value is clamped into the range from 1 to count. With count 5, a value of 7
                // becomes 5 and a value of 0.3 becomes 1.
                value = source.__n5f9c4ab08cac7457e9111a30();
                if (source.__n4e07408562bedb8b60ce05c1() == AlignmentMode.Above) {
                    value = count;
                }
                if (value > count) {
                    value = count;
                }
                else if (value < minimum) {
                    value = minimum;
                }
                // Only a value that ends at exactly 1 changes opf. The mapping is the inverse of
                // the Above case: flag true gives 2, false gives 1.
                if (value == minimum) {
                    if (source.__n2c624232cdd221771294dfbb()) {
                        target.opf = 2;
                    }
                    else {
                        target.opf = 1;
                    }
                }
                return;
            }
            // Outside the count path, opf switches with the same mapping when
            // __n5f9c4ab08cac7457e9111a30() is at or below __nf5ca38f748a1d6eaf726b8a4().
            // Otherwise it stays at 3.
            limit = source.__nf5ca38f748a1d6eaf726b8a4();
            if (source.__n5f9c4ab08cac7457e9111a30() <= limit) {
                if (source.__n2c624232cdd221771294dfbb()) {
                    target.opf = 2;
                }
                else {
                    target.opf = 1;
                }
            }
        }
        /// <summary>
        /// Shrinks bounds by the label and title sizes, on the side chosen by node.opf. When
        /// vertical is false, it works on width and X. When vertical is true, it works on height
        /// and Y. Codes with no case, such as 0, leave bounds as they are before the final call.
        /// </summary>
        private static void AdjustBoundsWithPadding(ChartSeries series, RenderContext context, LayoutNode node, System.Drawing.Size labelSize, System.Drawing.Size titleSize, ref System.Drawing.Rectangle bounds, bool vertical) {
            System.Drawing.Size legendSize = default(System.Drawing.Size);
            int position = default(int);

            if (!vertical) {
                position = node.opf;
                switch (position) {
                    case 1:
                        // With the series flag set, the legend already occupies part of the left
                        // edge. Only the amount by which label plus title exceed the legend width
                        // is removed.
                        if (series.__ne29c9c180c6279b0b02abd6a()) {
                            legendSize = series.__ne7f6c011776e8db7cd330b54().axct();
                            // Example: label 30 plus title 20 is 50, against a legend of 40, so X
                            // moves right by 10 and Width shrinks by 10.
                            if (labelSize.Width + titleSize.Width > legendSize.Width) {
                                bounds.X += labelSize.Width + titleSize.Width - legendSize.Width;
                                bounds.Width -= labelSize.Width + titleSize.Width - legendSize.Width;
                            }
                        }
                        else {
                            bounds.X += labelSize.Width;
                            bounds.Width -= labelSize.Width;
                            bounds.X += titleSize.Width;
                            bounds.Width -= titleSize.Width;
                        }
                        break;
                    // Code 2 trims only the far side, so X stays where it is.
                    case 2:
                        bounds.Width -= labelSize.Width;
                        bounds.Width -= titleSize.Width;
                        break;
                }
            }
            else {
                position = node.opf;
                switch (position) {
                    case 1:
                        bounds.Height -= labelSize.Height;
                        bounds.Height -= titleSize.Height;
                        break;
                    case 2:
                        bounds.Y += labelSize.Height;
                        bounds.Height -= labelSize.Height;
                        bounds.Y += titleSize.Height;
                        bounds.Height -= titleSize.Height;
                        break;
                    // Code 3 reserves a fixed 5 units, and only when the series flag is set.
                    case 3:
                        if (series.__ne29c9c180c6279b0b02abd6a()) {
                            bounds.Height -= 5;
                        }
                        break;
                }
            }
            // MathHelper3.awzz runs on bounds after every path, including when no case matched.
            MathHelper3.awzz(ref bounds);
        }
        /// <summary>
        /// Works like AdjustBoundsWithPadding but with label size plus one margin. The axes are
        /// swapped: when vertical is false, height and Y are trimmed; when vertical is true, width
        /// and X are trimmed.
        /// </summary>
        private static void AdjustBoundsWithMargin(ChartSeries series, RenderContext context, LayoutNode node, System.Drawing.Size labelSize, int margin, ref System.Drawing.Rectangle bounds, bool vertical) {
            System.Drawing.Size legendSize = default(System.Drawing.Size);
            int position = default(int);

            if (!vertical) {
                // With the series flag set and a non-Logarithmic orientation, opf is forced to 0
                // and margin is zeroed. Since no case below handles 0, bounds reach awzz
                // unchanged.
                if (series.__ne29c9c180c6279b0b02abd6a() && node.__n4e07408562bedb8b60ce05c1() != Orientation3.Logarithmic) {
                    node.opf = 0;
                    node.__n6b86b273ff34fce19d6b804e(EdgeKind.InverseLogarithmic);
                    node.opu(EdgeKind.InverseLogarithmic);
                    margin = 0;
                }
                position = node.opf;
                switch (position) {
                    case 1:
                        bounds.Height -= labelSize.Height + margin;
                        break;
                    case 2:
                        // In the flagged Logarithmic case, the height loses an extra ExtraSpacing
                        // beyond the label and margin.
                        if (series.__ne29c9c180c6279b0b02abd6a() && node.__n4e07408562bedb8b60ce05c1() == Orientation3.Logarithmic) {
                            bounds.Y += labelSize.Height + margin;
                            bounds.Height -= labelSize.Height + margin + ExtraSpacing;
                        }
                        else {
                            bounds.Y += labelSize.Height + margin;
                            bounds.Height -= labelSize.Height + margin;
                        }
                        break;
                    case 3:
                        if (series.__ne29c9c180c6279b0b02abd6a() && node.__n4e07408562bedb8b60ce05c1() == Orientation3.Logarithmic) {
                            bounds.Height -= ExtraSpacing;
                        }
                        else {
                            // Code 3 sizes bounds against the scale's cross position through
                            // FitRectToScale, using the node returned by
                            // LabelRenderer.ResolveTarget.
                            FitRectToScale(LabelRenderer.ResolveTarget(node), ref bounds, vertical, labelSize, margin);
                        }
                        break;
                }
            }
            else {
                position = node.opf;
                switch (position) {
                    case 1:
                        if (series.__ne29c9c180c6279b0b02abd6a()) {
                            legendSize = series.__ne7f6c011776e8db7cd330b54().axct();
                            // Example: label width 60 plus margin 10 against a legend width of 50
                            // shifts X by 10. A legend at least 70 wide leaves bounds untouched.
                            if (labelSize.Width + margin > legendSize.Width) {
                                bounds.X += labelSize.Width + margin - legendSize.Width;
                                bounds.Width -= labelSize.Width + margin - legendSize.Width;
                            }
                        }
                        else {
                            bounds.X += labelSize.Width + margin;
                            bounds.Width -= labelSize.Width + margin;
                        }
                        break;
                    case 2:
                        bounds.Width -= labelSize.Width + margin;
                        break;
                    case 3:
                        FitRectToScale(LabelRenderer.ResolveTarget(node), ref bounds, vertical, labelSize, margin);
                        break;
                }
            }
            MathHelper3.awzz(ref bounds);
        }
        /// <summary>
        /// Finds where the cross value falls along the axis length in pixels, then trims bounds so
        /// that label plus margin fits before that point. Two passes are made. Each pass starts
        /// from the bounds as passed in, while the position is rescaled by the shrink ratio of the
        /// previous pass.
        /// </summary>
        internal static void FitRectToScale(LayoutNode node, ref System.Drawing.Rectangle bounds, bool vertical, System.Drawing.Size labelSize, int margin) {
            double crossValue = default(double), maximum = default(double), minimum = default(double);
            float position = default(float);
            int widthPasses = default(int);
            double rawMaximum, rawMinimum, rawCross;
            System.Drawing.Rectangle originalWidthBounds = default(System.Drawing.Rectangle);
            int widthOverflow = default(int), heightPasses = default(int);
            System.Drawing.Rectangle originalHeightBounds = default(System.Drawing.Rectangle);
            int heightOverflow = default(int);
            System.Drawing.Size required;
            float length;

            required = new System.Drawing.Size(labelSize.Width, labelSize.Height);
            required.Width += margin;
            required.Height += margin;
            // When vertical is false the length is bounds.Height; when vertical is true it is
            // bounds.Width.
            length = bounds.Height;
            if (vertical) {
                length = bounds.Width;
            }
            // When __n3fdba35f04dc8c462986c992() is true, cross, maximum and minimum all pass
            // through MathHelper3.axad, so the three values stay in the same space.
            if (node.__n3fdba35f04dc8c462986c992()) {
                rawCross = MathHelper3.axad(node.__n5f9c4ab08cac7457e9111a30());
            }
            else {
                rawCross = node.__n5f9c4ab08cac7457e9111a30();
            }
            crossValue = rawCross;
            if (node.__n3fdba35f04dc8c462986c992()) {
                rawMaximum = MathHelper3.axad(node.__nb17ef6d19c7a5b1ee83b907c());
            }
            else {
                rawMaximum = node.__nb17ef6d19c7a5b1ee83b907c();
            }
            maximum = rawMaximum;
            if (node.__n3fdba35f04dc8c462986c992()) {
                rawMinimum = MathHelper3.axad(node.__nf5ca38f748a1d6eaf726b8a4());
            }
            else {
                rawMinimum = node.__nf5ca38f748a1d6eaf726b8a4();
            }
            minimum = rawMinimum;
            // Above alignment puts the cross at the maximum. The cross is then clamped into the
            // range from minimum to maximum.
            if (node.__n4e07408562bedb8b60ce05c1() == AlignmentMode.Above) {
                crossValue = maximum;
            }
            if (crossValue > maximum) {
                crossValue = maximum;
            }
            if (crossValue < minimum) {
                crossValue = minimum;
            }
            // Example: minimum 0, maximum 100, cross 25 and length 200 give a position of 50.
            position = (float)((crossValue - minimum) / (maximum - minimum) * length);
            if (vertical) {
                widthPasses = 2;
                originalWidthBounds = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                // Example: required width 80, position 50 and width 200. The first pass gives an
                // overflow of 30, width 170 and position 42.5. The second pass restarts from width
                // 200 and gives an overflow of 37 and width 163, which is the result kept.
                while (widthPasses > 0) {
                    // Restarting from the saved rectangle keeps overflows from piling up across
                    // passes; only the position carries over.
                    bounds = new System.Drawing.Rectangle(originalWidthBounds.X, originalWidthBounds.Y, originalWidthBounds.Width, originalWidthBounds.Height);
                    widthOverflow = (int)(required.Width - position);
                    if (widthOverflow > 0) {
                        // With the flag set, the overflow comes off the right side. Otherwise X
                        // moves right, so the left side is trimmed.
                        if (node.__n2c624232cdd221771294dfbb()) {
                            bounds.Width -= widthOverflow;
                        }
                        else {
                            bounds.X += widthOverflow;
                            bounds.Width -= widthOverflow;
                        }
                    }
                    position = bounds.Width * position / originalWidthBounds.Width;
                    widthPasses--;
                }
            }
            else {
                heightPasses = 2;
                originalHeightBounds = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                while (heightPasses > 0) {
                    bounds = new System.Drawing.Rectangle(originalHeightBounds.X, originalHeightBounds.Y, originalHeightBounds.Width, originalHeightBounds.Height);
                    heightOverflow = (int)(required.Height - position);
                    if (heightOverflow > 0) {
                        // This mirrors the width branch. With the flag set, the top moves down;
                        // otherwise only the height shrinks, so the bottom is trimmed.
                        if (node.__n2c624232cdd221771294dfbb()) {
                            bounds.Y += heightOverflow;
                            bounds.Height -= heightOverflow;
                        }
                        else {
                            bounds.Height -= heightOverflow;
                        }
                    }
                    // The position is scaled by new height over original height, so the next pass
                    // measures overflow against the shrunken axis.
                    position = bounds.Height * position / originalHeightBounds.Height;
                    heightPasses--;
                }
            }
        }
    }
