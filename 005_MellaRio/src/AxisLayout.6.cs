/*
 * Places an axis crossing and the space set aside for axis labels within a chart layout.
 * ComputeFraction clamps a scale's crossing to its date, category or value range, writes the
 * clamped value back onto the scale, and maps it to a coordinate inside the span that starts at
 * A_1 and is A_2 long. SyncPhase derives one scale's arsy code from its label position and from
 * the other scale's crossing and direction. ArrangeBounds reads that code to shift or shrink
 * either the passed rectangle or the Worksheet3's own extents by two sizes. ClampToBounds pulls
 * those extents and the rectangle back inside the limits the Worksheet3 reports.
 */
using System.Drawing;

internal partial struct AxisLayout
{
    /// <summary>
    /// Returns A_1 plus the crossing's share of A_2, measured from the start of the span or, on a
    /// reversed axis, back from its end. A_3 inverts the scale's __n73475cb40a568e8da8a045ce() flag
    /// before it is used as the direction. Every branch after the empty check stores the clamped
    /// crossing on A_0 through __n6b86b273ff34fce19d6b804e, so calling this changes the scale.
    /// </summary>
    internal static float ComputeFraction(AxisScale A_0, int A_1, int A_2, bool A_3, SeriesList A_4)
    {
        // With no series there is nothing to place, so 0 is returned and the scale is left
        // untouched.
        if (A_4.Count == 0)
        {
            return 0f;
        }
        float result = 0f;
        bool reversed;
        if (A_3)
        {
            reversed = !A_0.__n73475cb40a568e8da8a045ce();
        }
        else
        {
            reversed = A_0.__n73475cb40a568e8da8a045ce();
        }
        Worksheet3 owner = A_0.arts();
        if (A_0.__n4e07408562bedb8b60ce05c1() == Alignment3.Date)
        {
            ScaleInfo info = A_0.__nd4735e3a265e16eee03f5971();
            int maxUnit = (int)A_0.__nb17ef6d19c7a5b1ee83b907c();
            int minUnit = (int)A_0.__nf5ca38f748a1d6eaf726b8a4();
            int unitCount;
            if (A_0.__n5feceb66ffc86f38d952786c() || owner.__ne29c9c180c6279b0b02abd6a())
            {
                // When either flag is set, maxUnit is first passed through ChartRenderer.ums, and
                // unitCount is measured against that adjusted maximum.
                maxUnit = ChartRenderer.ums(info, info, 1, maxUnit, owner.__n7a61b53701befdae0eeeffae());
                unitCount = ChartRenderer.umu(info, maxUnit, minUnit, A_0.arts().__n7a61b53701befdae0eeeffae());
            }
            else
            {
                unitCount = ChartRenderer.umu(info, maxUnit, minUnit, A_0.arts().__n7a61b53701befdae0eeeffae());
                // A zero count is raised to 1 so the divisions at the end of this branch get a
                // non-zero divisor.
                if (unitCount == 0)
                {
                    unitCount = 1;
                }
            }
            int crossUnit = ChartRenderer.ums(info, (int)A_0.__n4b227777d4dd1fc61c6f884f(), owner.__n7a61b53701befdae0eeeffae());
            // A Maximum crossing pins the crossing unit to maxUnit; any other value is held
            // between minUnit and maxUnit by the clamps below.
            if (A_0.__nef2d127de37b942baad06145() == Alignment2.Maximum)
            {
                crossUnit = maxUnit;
            }
            if (crossUnit > maxUnit)
            {
                crossUnit = maxUnit;
            }
            else if (crossUnit < minUnit)
            {
                crossUnit = minUnit;
            }
            A_0.__n6b86b273ff34fce19d6b804e((double)crossUnit);
            if (reversed)
            {
                // The crossing's offset from minUnit, as counted by ChartRenderer.umu, is divided
                // by unitCount to give a fraction of A_2; a reversed axis measures it back from
                // A_1 + A_2.
                result = A_1 + A_2 - (float)ChartRenderer.umu(info, crossUnit, minUnit, A_0.arts().__n7a61b53701befdae0eeeffae()) / (float)unitCount * A_2;
            }
            else
            {
                result = A_1 + (float)ChartRenderer.umu(info, crossUnit, minUnit, A_0.arts().__n7a61b53701befdae0eeeffae()) / (float)unitCount * A_2;
            }
        }
        else
        {
            int categoryCount = MaxGroupSize(A_4.ovk());
            // Either flag adds one extra slot to the category count, widening the range the
            // crossing is spread over.
            if (A_0.__n5feceb66ffc86f38d952786c() || owner.__ne29c9c180c6279b0b02abd6a())
            {
                categoryCount++;
            }
            int firstCategory = 1;
            // A count of 0 or 1 becomes 2, so the divisor categoryCount - firstCategory below is
            // at least 1.
            if (categoryCount <= firstCategory)
            {
                categoryCount = 2;
            }
            double crossValue = A_0.__n4b227777d4dd1fc61c6f884f();
            if (A_0.__nef2d127de37b942baad06145() == Alignment2.Maximum)
            {
                crossValue = categoryCount;
            }
            if (crossValue > categoryCount)
            {
                crossValue = categoryCount;
            }
            else if (crossValue < firstCategory)
            {
                crossValue = firstCategory;
            }
            // The first series alone decides whether the crossing is measured against the scale's
            // minimum and maximum instead of category positions; in that case the clamped category
            // value from above is discarded.
            if (A_4.ovd(0).agwx())
            {
                // When __ne7f6c011776e8db7cd330b54() is set, crossing, maximum and minimum all
                // pass through artr before being compared, and the stored value is turned back
                // with artm, so clamping and interpolation happen in artr's terms.
                if (A_0.__ne7f6c011776e8db7cd330b54())
                {
                    crossValue = A_0.artr(A_0.__n4b227777d4dd1fc61c6f884f());
                }
                else
                {
                    crossValue = A_0.__n4b227777d4dd1fc61c6f884f();
                }
                double maximum;
                if (A_0.__ne7f6c011776e8db7cd330b54())
                {
                    maximum = A_0.artr(A_0.__nb17ef6d19c7a5b1ee83b907c());
                }
                else
                {
                    maximum = A_0.__nb17ef6d19c7a5b1ee83b907c();
                }
                double minimum;
                if (A_0.__ne7f6c011776e8db7cd330b54())
                {
                    minimum = A_0.artr(A_0.__nf5ca38f748a1d6eaf726b8a4());
                }
                else
                {
                    minimum = A_0.__nf5ca38f748a1d6eaf726b8a4();
                }
                if (A_0.__nef2d127de37b942baad06145() == Alignment2.Maximum)
                {
                    crossValue = maximum;
                }
                if (crossValue > maximum)
                {
                    crossValue = maximum;
                }
                if (crossValue < minimum)
                {
                    crossValue = minimum;
                }
                AxisScale scale = A_0;
                double storedValue;
                if (A_0.__ne7f6c011776e8db7cd330b54())
                {
                    storedValue = A_0.artm(crossValue);
                }
                else
                {
                    storedValue = crossValue;
                }
                scale.__n6b86b273ff34fce19d6b804e(storedValue);
                // For example, minimum 0, maximum 10, crossing 4, A_1 = 100 and A_2 = 200 give 100
                // + 0.4 × 200 = 180 forward and 100 + 0.6 × 200 = 220 reversed.
                if (reversed)
                {
                    result = (float)(A_1 + (maximum - crossValue) / (maximum - minimum) * A_2);
                }
                else
                {
                    result = (float)(A_1 + (crossValue - minimum) / (maximum - minimum) * A_2);
                }
            }
            else
            {
                A_0.__n6b86b273ff34fce19d6b804e(crossValue);
                // Category positions run from firstCategory to categoryCount: with 5 categories,
                // crossing 2, A_1 = 100 and A_2 = 200, the forward result is 100 + (2 - 1) / 4 ×
                // 200 = 150 and the reversed one 100 + (5 - 2) / 4 × 200 = 250.
                if (reversed)
                {
                    result = (float)(A_1 + (categoryCount - crossValue) / (categoryCount - firstCategory) * A_2);
                }
                else
                {
                    result = (float)(A_1 + (crossValue - firstCategory) / (categoryCount - firstCategory) * A_2);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Sets A_0.arsy from A_0's label position, treating A_1 as the axis it crosses, and on
    /// AutoZero also rewrites A_1's crossing value. High gives 2 and Low gives 1, swapped when
    /// A_1's __n73475cb40a568e8da8a045ce() flag is set; None gives 0, and any unlisted position
    /// returns with arsy unchanged.
    /// </summary>
    internal static void SyncPhase(AxisScale A_0, AxisScale A_1, SeriesList A_2, Worksheet3 A_3)
    {
        TokenKind chartKind = A_2.ovd(0).__n4a44dc15364204a80fe80e90();
        AlignmentMode5 labelPosition = A_0.__n6f4b6612125fb3a0daecd279();
        switch (labelPosition)
        {
            case AlignmentMode5.High:
                A_0.arsy = 2;
                if (A_1.__n73475cb40a568e8da8a045ce())
                {
                    A_0.arsy = 1;
                }
                return;
            case AlignmentMode5.Low:
                A_0.arsy = 1;
                if (A_1.__n73475cb40a568e8da8a045ce())
                {
                    A_0.arsy = 2;
                }
                return;
            case AlignmentMode5.NextToAxis:
                break;
            case AlignmentMode5.None:
                A_0.arsy = 0;
                return;
            default:
                return;
        }
        // NextToAxis starts at 3 and becomes 1 or 2 only when A_1's crossing sits at an end of its
        // range, matching what High or Low would give.
        A_0.arsy = 3;
        // A Maximum crossing gets the same code as High, including the swap on a reversed A_1.
        if (A_1.__nef2d127de37b942baad06145() == Alignment2.Maximum)
        {
            if (A_1.__n73475cb40a568e8da8a045ce())
            {
                A_0.arsy = 1;
            }
            else
            {
                A_0.arsy = 2;
            }
        }
        else if (A_1.__nef2d127de37b942baad06145() == Alignment2.AutoZero)
        {
            // AutoZero stores 0 as the crossing on value axes and on scatter or bubble charts, and
            // the axis minimum on category or series axes of other chart kinds; arsy stays 3
            // either way.
            if (A_1.artt() == AlignmentMode3.Value || A_1.artt() == AlignmentMode3.SecondaryValue)
            {
                A_1.__n6b86b273ff34fce19d6b804e(0d);
            }
            else if (A_1.artt() == AlignmentMode3.Category || A_1.artt() == AlignmentMode3.Series)
            {
                if (chartKind == TokenKind.Bubble || chartKind == TokenKind.Scatter)
                {
                    A_1.__n6b86b273ff34fce19d6b804e(0d);
                }
                else
                {
                    A_1.__n6b86b273ff34fce19d6b804e(A_1.__nf5ca38f748a1d6eaf726b8a4());
                }
            }
        }
        // Only a Custom crossing goes on to be tested against the start of A_1's range; every
        // other alignment keeps the code set above.
        if (A_1.__nef2d127de37b942baad06145() != Alignment2.Custom)
        {
            return;
        }
        // For non-date category or series axes outside scatter and bubble charts, the custom value
        // is clamped to category positions as in ComputeFraction, and arsy changes only when it
        // lands on the first category.
        if (A_1.__n4e07408562bedb8b60ce05c1() != Alignment3.Date
            && (A_1.artt() == AlignmentMode3.Category || A_1.artt() == AlignmentMode3.Series)
            && A_2.ovd(0).__n4a44dc15364204a80fe80e90() != TokenKind.Scatter
            && A_2.ovd(0).__n4a44dc15364204a80fe80e90() != TokenKind.Bubble)
        {
            int categoryCount = MaxGroupSize(A_2.ovk());
            if (A_1.__n5feceb66ffc86f38d952786c() || A_3.__ne29c9c180c6279b0b02abd6a())
            {
                categoryCount++;
            }
            int firstCategory = 1;
            if (categoryCount <= firstCategory)
            {
                categoryCount = 2;
            }
            double crossValue = A_1.__n4b227777d4dd1fc61c6f884f();
            if (A_1.__nef2d127de37b942baad06145() == Alignment2.Maximum)
            {
                crossValue = categoryCount;
            }
            if (crossValue > categoryCount)
            {
                crossValue = categoryCount;
            }
            else if (crossValue < firstCategory)
            {
                crossValue = firstCategory;
            }
            bool reversed = A_1.__n73475cb40a568e8da8a045ce();
            if (crossValue == firstCategory)
            {
                // A crossing at the first category behaves like Low: 1, or 2 when A_1 is reversed;
                // any other position leaves arsy at 3.
                A_0.arsy = reversed ? 2 : 1;
            }
            return;
        }
        // The remaining cases compare the unclamped crossing with A_1's minimum and treat a value
        // at or below it like Low.
        double minimum = A_1.__nf5ca38f748a1d6eaf726b8a4();
        if (A_1.__n4b227777d4dd1fc61c6f884f() <= minimum)
        {
            if (A_1.__n73475cb40a568e8da8a045ce())
            {
                A_0.arsy = 2;
            }
            else
            {
                A_0.arsy = 1;
            }
        }
    }

    /// <summary>
    /// Reserves the label space given by A_3 and A_4 according to A_2.arsy; A_6 selects the
    /// vertical adjustments using heights, otherwise widths are used. When the compound condition
    /// on A_0 holds, A_0's extent fields grow and A_5 keeps its size; otherwise A_5 itself shrinks.
    /// </summary>
    private static void ArrangeBounds(Worksheet3 A_0, RenderContext A_1, AxisScale A_2, Size A_3, Size A_4, ref Rectangle A_5, bool A_6)
    {
        if (A_6)
        {
            switch (A_2.arsy)
            {
                case 0:
                    return;
                case 1:
                    // Under this condition aldh grows by both heights and the Y of aldo().ayhb
                    // moves down by the same amount, so space is added below while A_5 stays as it
                    // is.
                    if (!A_0.aldr().__n4fc82b26aecb47d2868c4efb()
                        && (A_0.__n4ec9599fc203d176a301536c().__n4fc82b26aecb47d2868c4efb() || A_0.__n535fa30d7e25dd8a49f15367()))
                    {
                        A_0.aldh += A_3.Height;
                        A_0.aldh += A_4.Height;
                        A_0.aldo().ayhb.Y += A_3.Height + A_4.Height;
                        return;
                    }
                    // Otherwise the rectangle loses both heights from its bottom edge, its Y
                    // staying put.
                    A_5.Height -= A_3.Height;
                    A_5.Height -= A_4.Height;
                    return;
                case 2:
                    if (!A_0.aldr().__n4fc82b26aecb47d2868c4efb()
                        && (A_0.__n4ec9599fc203d176a301536c().__n4fc82b26aecb47d2868c4efb() || A_0.__n535fa30d7e25dd8a49f15367()))
                    {
                        // aldf falls as aldh rises by the same amount, so the top edge moves up
                        // and aldf + aldh stays fixed; aldf 50, aldh 300 and heights 20 and 10
                        // give aldf 20 and aldh 330, bottom still 350.
                        A_0.aldf -= A_3.Height;
                        A_0.aldh += A_3.Height;
                        A_0.aldf -= A_4.Height;
                        A_0.aldh += A_4.Height;
                        return;
                    }
                    // Moving Y down while shrinking Height by the same amounts keeps the
                    // rectangle's bottom edge where it was.
                    A_5.Y += A_3.Height;
                    A_5.Height -= A_3.Height;
                    A_5.Y += A_4.Height;
                    A_5.Height -= A_4.Height;
                    return;
                case 3:
                    // Code 3 trims only 5 units from the rectangle's height, and only when both
                    // flags hold; code 0 changes nothing.
                    if (A_0.aldr().__n4fc82b26aecb47d2868c4efb() && A_0.__ne29c9c180c6279b0b02abd6a())
                    {
                        A_5.Height -= 5;
                    }
                    return;
                default:
                    return;
            }
        }
        // In the horizontal case only codes 1 and 2 change anything.
        switch (A_2.arsy)
        {
            case 1:
                if (!A_0.aldr().__n4fc82b26aecb47d2868c4efb()
                    && (A_0.__n4ec9599fc203d176a301536c().__n4fc82b26aecb47d2868c4efb() || A_0.__n535fa30d7e25dd8a49f15367()))
                {
                    // With __ne29c9c180c6279b0b02abd6a() set, only the part of the combined width
                    // that exceeds the width from aldo().ayhq() is reserved; widths 30 and 20
                    // against 40 move alde left by 10 and widen aldg by 10, keeping the right edge
                    // alde + aldg fixed.
                    if (A_0.__ne29c9c180c6279b0b02abd6a())
                    {
                        Size plotSize = A_0.aldo().ayhq();
                        if (A_3.Width + A_4.Width > plotSize.Width)
                        {
                            A_0.alde -= A_3.Width + A_4.Width - plotSize.Width;
                            A_0.aldg += A_3.Width + A_4.Width - plotSize.Width;
                        }
                        return;
                    }
                    // Otherwise the full widths are added on the left, again leaving alde + aldg
                    // unchanged.
                    A_0.alde -= A_3.Width;
                    A_0.aldg += A_3.Width;
                    A_0.alde -= A_4.Width;
                    A_0.aldg += A_4.Width;
                    return;
                }
                if (A_0.__ne29c9c180c6279b0b02abd6a())
                {
                    Size plotSize = A_0.aldo().ayhq();
                    if (A_3.Width + A_4.Width > plotSize.Width)
                    {
                        // The rectangle's left edge moves right by the excess while its right edge
                        // stays fixed.
                        A_5.X += A_3.Width + A_4.Width - plotSize.Width;
                        A_5.Width -= A_3.Width + A_4.Width - plotSize.Width;
                    }
                    return;
                }
                A_5.X += A_3.Width;
                A_5.Width -= A_3.Width;
                A_5.X += A_4.Width;
                A_5.Width -= A_4.Width;
                return;
            case 2:
                if (!A_0.aldr().__n4fc82b26aecb47d2868c4efb()
                    && (A_0.__n4ec9599fc203d176a301536c().__n4fc82b26aecb47d2868c4efb() || A_0.__n535fa30d7e25dd8a49f15367()))
                {
                    // Code 2 reserves the widths on the right: aldg grows with alde unchanged, or
                    // A_5 narrows with its X unchanged.
                    A_0.aldg += A_3.Width;
                    A_0.aldg += A_4.Width;
                    return;
                }
                A_5.Width -= A_3.Width;
                A_5.Width -= A_4.Width;
                return;
        }
    }

    /// <summary>
    /// Raises a negative alde or aldf to 0 and caps aldg and aldh at __nd4735e3a265e16eee03f5971()
    /// and __n4e07408562bedb8b60ce05c1(), then moves or trims A_1 so it keeps its incoming distance
    /// from each extent edge.
    /// </summary>
    private static void ClampToBounds(Worksheet3 A_0, ref Rectangle A_1)
    {
        // All four margins are taken before any field changes, so they describe A_1's position
        // against the extents as they came in.
        int leftMargin = A_1.X - A_0.alde;
        int rightMargin = A_0.alde + A_0.aldg - A_1.Right;
        int topMargin = A_1.Y - A_0.aldf;
        int bottomMargin = A_0.aldf + A_0.aldh - A_1.Bottom;

        if (A_0.alde < 0)
        {
            A_0.alde = 0;
            int right = A_1.Right;
            // X becomes its old distance from alde, shifting the left edge by -alde while Right
            // stays; alde -10 with X 5 and width 100 gives X 15 and width 90, right still 105.
            A_1.X = leftMargin;
            A_1.Width = right - A_1.X;
        }

        if (A_0.aldg > A_0.__nd4735e3a265e16eee03f5971())
        {
            A_0.aldg = A_0.__nd4735e3a265e16eee03f5971();
        }

        // The right limit keeps the original right margin inside __nd4735e3a265e16eee03f5971(),
        // and only Width shrinks, so X is kept.
        int maxRight = A_0.__nd4735e3a265e16eee03f5971() - rightMargin;
        if (A_1.Right > maxRight)
        {
            A_1.Width = maxRight - A_1.X;
        }

        // The vertical pass repeats the same steps with aldf, aldh, topMargin, bottomMargin and
        // __n4e07408562bedb8b60ce05c1().
        if (A_0.aldf < 0)
        {
            A_0.aldf = 0;
            int bottom = A_1.Bottom;
            A_1.Y = topMargin;
            A_1.Height = bottom - A_1.Y;
        }

        if (A_0.aldh > A_0.__n4e07408562bedb8b60ce05c1())
        {
            A_0.aldh = A_0.__n4e07408562bedb8b60ce05c1();
        }

        int maxBottom = A_0.__n4e07408562bedb8b60ce05c1() - bottomMargin;
        if (A_1.Bottom > maxBottom)
        {
            A_1.Height = maxBottom - A_1.Y;
        }
    }
}
