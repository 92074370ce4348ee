internal partial struct sprᵣ
{
    /// <summary>
    /// Measures the axis text with TextMeasurer inside bounds and derives the length available
    /// along the axis (width) and the room one item needs (height). It counts items in Fit and
    /// checks whether Fit items fit. It then sets the step, halving and orientation members on
    /// axis, and can change the text angle from 0 to 45 to 90 when const2 is true and keepRotation
    /// is false. Which of four branches runs depends on the two boolean members tested at each
    /// branch head.
    /// </summary>
    private static void FitPagesToView(RenderContext2 context, sprᤵ axis, System.Drawing.Rectangle bounds, TokenKind kind, bool isVertical, bool keepRotation)
    {
        float height;
        float lineSpac;
        int Fit;
        LegendPosition textOrienta;

        bool const2;
        float width;

        int X;
        int Y;
        int fitCount;
        int value;
        int y;

        DataSeriesSource font_Renamed;
        // lineSpac is never changed from 0, so every fit test below compares Fit * height with
        // width.
        lineSpac = 0;
        string text = FormatHelper.ᜀ(axis, (object)axis.__n353581f5e56762bc03effb33());
        System.Drawing.SizeF pageSize = new System.Drawing.SizeF(bounds.Width, bounds.Height);
        const2 = axis.ᜆ().ᜋ();
        font_Renamed = axis.tsh();

        // The text is measured against the full bounds size. The Width or Height of the result is
        // used below, depending on orientation and angle.
        System.Drawing.Size size = TextMeasurer.ᜀ(font_Renamed.ᝅ(), text, 0, axis.ᜆ().ᜉ(), pageSize, sprἄ.ᜁ, sprἄ.ᜁ);

        // When vertical, items are stacked along bounds.Height and each one takes the measured
        // text height, whatever the angle.
        if (isVertical)
        {
            width = bounds.Height;
            height = size.Height;
        }
        else
        {
            width = bounds.Width;
            // When const2 is set or the angle is 0, each item takes the text's measured width
            // along the axis. At ±90 it takes the measured height. Any other angle divides the
            // height by sin|angle|; for example height 10 at 30 degrees gives 10 / 0.5 = 20.
            if (const2 || axis.ᜆ().ᜈ() == 0)
            {
                height = size.Width;
            }
            else if (axis.ᜆ().ᜈ() == 90 || axis.ᜆ().ᜈ() == -90)
            {
                height = size.Height;
            }
            else
            {
                height = (float)(size.Height / System.Math.Sin(System.Math.Abs(axis.ᜆ().ᜈ()) * System.Math.PI / 180));
            }
        }

        X = (int)axis.__n353581f5e56762bc03effb33();
        Y = (int)axis.__n9ba8e90e2376b82eff7294a5();
        textOrienta = axis.ᜢ();

        // Fit is one more than the FormatHelper count when either flag holds. Otherwise it is the
        // count raised to at least 1, so the later divisions and products never start from zero
        // items.
        if (axis.ᜎ() || font_Renamed.ᜠ())
            Fit = FormatHelper.ᜁ(textOrienta, X, Y, axis.tsh().__n7d47d6f177ecfcc035affa0d()) + 1;
        else
        {
            Fit = FormatHelper.ᜁ(textOrienta, X, Y, axis.tsh().__n7d47d6f177ecfcc035affa0d());
            if (Fit == 0)
                Fit = 1;
        }

        // Both flags set: the step is chosen from fixed tiers, and ᜈ is reset or halved alongside
        // it.
        if (axis.__n956e6de7a9f35b6174829277() && axis.__n7e6de8310002e8a3b1672ab1())
        {
            while (true)
            {
                // If all items fit, both step values become 1, both orientation members copy ᜢ(),
                // and the method ends. Otherwise, only when const2 is set, keepRotation is false
                // and the angle is still 0, the angle becomes 45 and the test runs once more. The
                // loop therefore runs at most twice.
                if (Fit * (height + lineSpac) < width)
                {
                    axis.ᜆ(1d);
                    axis.ᜈ(1d);
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜀ(axis.ᜢ());
                    return;
                }

                if (!const2 || keepRotation || axis.ᜆ().ᜈ() != 0)
                    break;

                axis.ᜆ().ᜂ(45);
                height = (float)(size.Height / System.Math.Sin(System.Math.Abs(axis.ᜆ().ᜈ()) * System.Math.PI / 180));
            }

            // Text still too long at 45 degrees is turned upright, and the item height returns to
            // the plain measured height.
            if (const2 && !keepRotation && axis.ᜆ().ᜈ() == 45)
            {
                axis.ᜆ().ᜂ(90);
                height = size.Height;
            }

            // Once the text is rotated, each item is counted as taking twice its height. This
            // makes fitCount smaller and the chosen step larger.
            if (const2 && !keepRotation && axis.ᜆ().ᜈ() > 0)
                height *= 2f;

            // fitCount is how many items fit in width, floored at 1. value is the ceiling of Fit /
            // fitCount; for example width 300 and height 40 give 7, and Fit 20 gives 20 / 7 = 2
            // remainder 6, so value is 3.
            fitCount = (int)(width / (height + lineSpac));
            if (fitCount == 0)
                fitCount = 1;
            value = (Fit % fitCount == 0) ? (Fit / fitCount) : (Fit / fitCount) + 1;

            // For ᜀ, value picks a tier: up to 2 keeps value, up to 7 uses 7, and up to 14 uses 14
            // with ᜈ set to 7. Larger values switch orientation: up to 30 uses step 1 with ᜁ, up
            // to 360 uses ceil(value / 30) with ᜁ, and beyond 360 uses ceil(value / 360) with ᜂ.
            if (axis.ᜢ() == LegendPosition.ᜀ)
            {
                if (value <= 2)
                {
                    axis.ᜆ((double)value);
                    axis.ᜈ(1d);
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜀ(axis.ᜢ());
                }
                else if (value <= 7)
                {
                    axis.ᜆ(7d);
                    axis.ᜈ(1d);
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜀ(axis.ᜢ());
                }
                else if (value <= 14)
                {
                    axis.ᜆ(14d);
                    axis.ᜈ(7d);
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜀ(axis.ᜢ());
                }
                else if (value <= 30)
                {
                    axis.ᜆ(1d);
                    axis.ᜈ(1d);
                    axis.ᜂ(LegendPosition.ᜁ);
                    axis.ᜀ(LegendPosition.ᜁ);
                }
                else if (value <= 360)
                {
                    axis.ᜆ((double)(value % 30 == 0 ? (value / 30) : (value / 30) + 1));
                    // ᜈ is halved with integer truncation and floored at 1. For example 5 becomes
                    // 2 and 1 becomes 0, which is then raised to 1.
                    axis.ᜈ((double)((int)(axis.ᜈ() / 2d) == 0 ? 1 : (int)(axis.ᜈ() / 2d)));
                    axis.ᜂ(LegendPosition.ᜁ);
                    axis.ᜀ(LegendPosition.ᜁ);
                }
                else
                {
                    axis.ᜆ((double)(value % 360 == 0 ? (value / 360) : (value / 360) + 1));
                    axis.ᜈ((double)((int)(axis.ᜈ() / 2d) == 0 ? 1 : (int)(axis.ᜈ() / 2d)));
                    axis.ᜂ(LegendPosition.ᜂ);
                    axis.ᜀ(LegendPosition.ᜂ);
                }
            }
            else if (axis.ᜢ() == LegendPosition.ᜁ)
            {
                // For ᜁ, 12 or more items switch to ᜂ with ceil(value / 12); for example 25 gives
                // 3. Fewer items keep ᜁ with the step equal to value.
                if (value >= 12)
                {
                    axis.ᜆ((double)(value % 12 == 0 ? (value / 12) : (value / 12) + 1));
                    axis.ᜈ((double)((int)(axis.ᜈ() / 2d) == 0 ? 1 : (int)(axis.ᜈ() / 2d)));
                    axis.ᜂ(LegendPosition.ᜂ);
                    axis.ᜀ(LegendPosition.ᜂ);
                }
                else
                {
                    axis.ᜆ((double)value);
                    axis.ᜈ((double)((int)(axis.ᜈ() / 2d) == 0 ? 1 : (int)(axis.ᜈ() / 2d)));
                    axis.ᜂ(LegendPosition.ᜁ);
                    axis.ᜀ(LegendPosition.ᜁ);
                }
            }
            else
            {
                // Any other orientation uses value directly as the step, with ᜂ.
                axis.ᜆ((double)value);
                axis.ᜈ((double)((int)(axis.ᜈ() / 2d) == 0 ? 1 : (int)(axis.ᜈ() / 2d)));
                axis.ᜂ(LegendPosition.ᜂ);
                axis.ᜀ(LegendPosition.ᜂ);
            }

            return;
        }
        else if (axis.__n956e6de7a9f35b6174829277() && !axis.__n7e6de8310002e8a3b1672ab1())
        {
            // Second branch: the item count comes from the range under the stored orientation
            // divided by the stored step, passed through MathHelper.ᜅ. The same plus-one or
            // at-least-one rule as above then applies.
            y = MathHelper.ᜅ((float)(FormatHelper.ᜀ(axis.__ndaa8f60f065c43639695d66b(), X, Y, axis.tsh().__n7d47d6f177ecfcc035affa0d()) / axis.__n01485efd6a05ab365aec7ee8()));

            if (axis.ᜎ() || font_Renamed.ᜠ())
                Fit = y + 1;
            else
            {
                Fit = y;
                if (Fit == 0)
                    Fit = 1;
            }

            while (true)
            {
                // When everything fits, the stored orientation and step are copied onto the axis
                // unchanged.
                if (Fit * (height + lineSpac) < width)
                {
                    axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                    axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                    return;
                }

                if (!const2 || keepRotation || axis.ᜆ().ᜈ() != 0)
                    break;

                axis.ᜆ().ᜂ(45);
                height = (float)(size.Height / System.Math.Sin(System.Math.Abs(axis.ᜆ().ᜈ()) * System.Math.PI / 180));
            }

            if (const2 && !keepRotation && axis.ᜆ().ᜈ() == 45)
            {
                axis.ᜆ().ᜂ(90);
                height = size.Height;
            }

            if (const2 && !keepRotation && axis.ᜆ().ᜈ() > 0)
                height *= 2f;

            fitCount = (int)(width / (height + lineSpac));
            if (fitCount == 0)
                fitCount = 1;
            value = (Fit % fitCount == 0) ? (Fit / fitCount) : (Fit / fitCount) + 1;

            if (axis.ᜢ() == LegendPosition.ᜀ)
            {
                if (value <= 2)
                {
                    // The orientation values are compared by their integer order. If the stored
                    // orientation ranks above the current one, the stored pair wins. Otherwise the
                    // tier step is used and raised to the stored step if it is smaller, so the
                    // result is never below the stored step.
                    if ((int)axis.__ndaa8f60f065c43639695d66b() > (int)axis.ᜢ())
                    {
                        axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                        return;
                    }
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜆ((double)value);
                    if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8())
                    {
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    return;
                }
                else if (value <= 7)
                {
                    if ((int)axis.__ndaa8f60f065c43639695d66b() > (int)axis.ᜢ())
                    {
                        axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                        return;
                    }
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜆ(7d);
                    if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8())
                    {
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    return;
                }
                else if (value <= 14)
                {
                    if ((int)axis.__ndaa8f60f065c43639695d66b() > (int)axis.ᜢ())
                    {
                        axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                        return;
                    }
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜆ(14d);
                    if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8())
                    {
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    return;
                }
                else if (value <= 30)
                {
                    // From this tier on, the stored pair is kept only when the stored orientation
                    // is ᜂ. The stored step is a lower bound only when the stored orientation is
                    // ᜁ.
                    if (axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜂ)
                    {
                        axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                        return;
                    }
                    axis.ᜂ(LegendPosition.ᜁ);
                    axis.ᜆ(1d);
                    if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8() && axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜁ)
                    {
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    return;
                }
                else if (value <= 360)
                {
                    if (axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜂ)
                    {
                        axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                        return;
                    }
                    axis.ᜂ(LegendPosition.ᜁ);
                    axis.ᜆ((double)(value % 30 == 0 ? (value / 30) : (value / 30) + 1));
                    if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8() && axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜁ)
                    {
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    return;
                }
                else
                {
                    // Past 360 the step is ceil(value / 360) under ᜂ. The stored step acts as a
                    // minimum only when the stored orientation is also ᜂ.
                    axis.ᜆ((double)(value % 360 == 0 ? (value / 360) : (value / 360) + 1));
                    axis.ᜂ(LegendPosition.ᜂ);
                    if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8() && axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜂ)
                    {
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    return;
                }
            }
            else if (axis.ᜢ() == LegendPosition.ᜁ)
            {
                // With 12 or more items, value is reduced to ceil(value / 12) and the orientation
                // becomes ᜂ. If the stored orientation is ᜁ, value is used as is. Otherwise the
                // larger of value and the stored step is used.
                if (value >= 12)
                {
                    value = (value % 12 == 0) ? (value / 12) : (value / 12) + 1;
                    if (axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜁ)
                    {
                        axis.ᜆ((double)value);
                        axis.ᜂ(LegendPosition.ᜂ);
                    }
                    else if (axis.__n01485efd6a05ab365aec7ee8() <= value)
                    {
                        axis.ᜆ((double)value);
                        axis.ᜂ(LegendPosition.ᜂ);
                    }
                    else
                    {
                        axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                        axis.ᜂ(LegendPosition.ᜂ);
                    }
                }
                else if (axis.__ndaa8f60f065c43639695d66b() != LegendPosition.ᜁ)
                {
                    axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                    axis.ᜂ(LegendPosition.ᜂ);
                }
                else if (axis.__n01485efd6a05ab365aec7ee8() <= value)
                {
                    axis.ᜆ((double)value);
                    axis.ᜂ(LegendPosition.ᜁ);
                }
                else
                {
                    axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                    axis.ᜂ(LegendPosition.ᜁ);
                }
                return;
            }
            else
            {
                // Other orientations take the larger of value and the stored step, always under ᜂ.
                if (axis.__n01485efd6a05ab365aec7ee8() <= value)
                    axis.ᜆ((double)value);
                else
                    axis.ᜆ(axis.__n01485efd6a05ab365aec7ee8());
                axis.ᜂ(LegendPosition.ᜂ);
                return;
            }
        }
        else if (!axis.__n956e6de7a9f35b6174829277() && axis.__n7e6de8310002e8a3b1672ab1())
        {
            // Third branch: ᜈ is halved (floored at 1) and ᜀ takes ᜡ() before any check, so these
            // two changes happen even when the rotation check below returns at once.
            axis.ᜈ((double)((int)(axis.ᜈ() / 2d) == 0 ? 1 : (int)(axis.ᜈ() / 2d)));
            axis.ᜀ(axis.ᜡ());

            if (!const2 || keepRotation)
                return;

            y = MathHelper.ᜅ((float)(FormatHelper.ᜀ(axis.ᜡ(), X, Y, axis.tsh().__n7d47d6f177ecfcc035affa0d()) / axis.ᜈ()));

            if (axis.ᜎ() || font_Renamed.ᜠ())
                Fit = y + 1;
            else
            {
                Fit = y;
                if (Fit == 0)
                    Fit = 1;
            }

            // This loop changes only the angle. From 0 it moves to 45 and retests with the new
            // height. A nonzero angle that still overflows becomes 90 if it was 45, and then the
            // method returns. No doubling of height happens here.
            while (Fit * (height + lineSpac) > width)
            {
                if (axis.ᜆ().ᜈ() != 0)
                {
                    if (axis.ᜆ().ᜈ() == 45)
                        axis.ᜆ().ᜂ(90);
                    return;
                }

                axis.ᜆ().ᜂ(45);
                height = (float)(size.Height / System.Math.Sin(System.Math.Abs(axis.ᜆ().ᜈ()) * System.Math.PI / 180));
            }

            return;
        }
        else
        {
            // Last branch: only the angle may change, and only when const2 is set and keepRotation
            // is false.
            if (!const2 || keepRotation)
                return;

            // Unlike the branch above, ᜈ is used here without halving.
            y = MathHelper.ᜅ((float)(FormatHelper.ᜀ(axis.ᜡ(), X, Y, axis.tsh().__n7d47d6f177ecfcc035affa0d()) / axis.ᜈ()));

            if (axis.ᜎ() || font_Renamed.ᜠ())
                Fit = y + 1;
            else
            {
                Fit = y;
                if (Fit == 0)
                    Fit = 1;
            }

            // Same 0 to 45 to 90 stepping as above, stopping as soon as Fit * height no longer
            // exceeds width.
            while (Fit * (height + lineSpac) > width)
            {
                if (axis.ᜆ().ᜈ() != 0)
                {
                    if (axis.ᜆ().ᜈ() == 45)
                        axis.ᜆ().ᜂ(90);
                    return;
                }

                axis.ᜆ().ᜂ(45);
                height = (float)(size.Height / System.Math.Sin(System.Math.Abs(axis.ᜆ().ᜈ()) * System.Math.PI / 180));
            }

            return;
        }
    }
    /// <summary>
    /// Builds a new ArrayList holding one int for each element of values, in the same order; an
    /// empty input gives an empty list and values itself is left unchanged. Every element is cast
    /// to CellValue8, so an element of another type throws InvalidCastException. The ᜀ() value of
    /// each element is converted by ConvertToInt with flag passed through.
    /// </summary>
    internal static System.Collections.ArrayList CopyNestedList(System.Collections.ArrayList values, bool flag)
    {
        System.Collections.ArrayList rows = new System.Collections.ArrayList();
        int i = 0;
        while (i < values.Count)
        {
            // The converted int is boxed when stored, so readers must unbox it as int.
            int cellData = ConvertToInt(((CellValue8)values[i]).ᜀ(), flag);
            rows.Add(cellData);
            i += 1;

        }

        return rows;
    }
}
