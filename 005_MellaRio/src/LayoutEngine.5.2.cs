/*
 * Tones down bright colours and shrinks, turns, wraps, places and centres the shapes of a chart's
 * series inside a layout rectangle, then maps a series value to a pixel position. The placement
 * methods share one rule: an AlignmentMode of 1 or 3 swaps the horizontal and vertical meaning of
 * their bool argument before any work is done. PlaceShapeInRect takes the free rectangle by ref,
 * so each call cuts the used strip out of it for the next call. PositionShapeAtEdge and
 * AlignShapeToRect only move a shape whose size is already set. InterpolateShapeValue clamps the
 * value it reads and writes it back before mapping it.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Leaves the colour as it is when any channel's pyw value is 0 or when the three values add up
    /// to 30 or less. Otherwise it lowers the channels by a total of about one 42nd of their sum,
    /// and the per-channel offsets set with pyx decide how that amount is shared out.
    /// </summary>
    private static Color BalanceColor(Color A_0)
    {
        int cipherKey = 18;
        ChannelValue red = new ChannelValue(RecordTableEnumerator.b("", cipherKey), A_0.R);
        ChannelValue green = new ChannelValue(RecordTableEnumerator.b("", cipherKey), A_0.G);
        ChannelValue blue = new ChannelValue(RecordTableEnumerator.b("", cipherKey), A_0.B);
        if (red.pyw() != 0 && green.pyw() != 0 && blue.pyw() != 0)
        {
            ArrayList channels = new ArrayList();
            channels.Add((object)red);
            channels.Add((object)green);
            channels.Add((object)blue);
            // Sorting decides which channel is treated as first, middle and last in the steps
            // below.
            channels.Sort();
            ChannelValue lowest = (ChannelValue)channels[0];
            ChannelValue middle = (ChannelValue)channels[1];
            ChannelValue highest = (ChannelValue)channels[2];
            int baseValue = lowest.pyw();
            foreach (ChannelValue channel in channels)
                channel.pyx(baseValue - channel.pyw());
            int divisor = 42;
            int total = lowest.pyw() + middle.pyw() + highest.pyw();
            int spread = lowest.pyx() + middle.pyx() + highest.pyx();
            // For example, a total of 210 gives acea(5f) as the amount to take away.
            int excess = RoundingHelper.acea((float)total / (float)divisor);
            if (total > 30)
            {
                // When the last channel's offset is zero, its value equals the first channel's
                // value, so all three get the same cut. That cut is excess / 3, using integer
                // division before acdy.
                if (highest.pyx() == 0)
                {
                    int share = RoundingHelper.acdy(excess / 3);
                    lowest.pyv(lowest.pyw() - share);
                    middle.pyv(middle.pyw() - share);
                    highest.pyv(highest.pyw() - share);
                }
                else
                {
                    // The first channel always loses exactly 1, and excess is reduced to match.
                    lowest.pyv(lowest.pyw() - 1);
                    excess--;
                    if (middle.pyx() != 0)
                    {
                        // The middle channel's share is its offset divided by the total offset,
                        // times the amount still left to take. Both offsets have the same sign, so
                        // the ratio is not negative.
                        int part = RoundingHelper.acdy((float)middle.pyx() / (float)spread * excess);
                        middle.pyv(middle.pyw() - part);
                        excess -= part;
                    }
                    else
                    {
                        middle.pyv(middle.pyw() - 1);
                        excess--;
                    }
                    // Whatever is still left comes off the last channel. When nothing is left,
                    // that channel still loses 1.
                    if (excess > 0)
                        highest.pyv(highest.pyw() - excess);
                    else
                        highest.pyv(highest.pyw() - 1);
                }
            }
        }
        return Color.FromArgb(red.pyw(), green.pyw(), blue.pyw());
    }

    /// <summary>
    /// Runs the same shrink step on the five series from the context, so each one is handled the
    /// same way on its own.
    /// </summary>
    internal static void ResizeAllShapes(LayoutContext A_0)
    {
        LayoutEngine.ShrinkShapeText(A_0.aikj());
        LayoutEngine.ShrinkShapeText(A_0.aikq());
        LayoutEngine.ShrinkShapeText(A_0.aikk());
        LayoutEngine.ShrinkShapeText(A_0.aikr());
        LayoutEngine.ShrinkShapeText(A_0.aiks());
    }

    private static void ShrinkShapeText(DataSeries A_0)
    {
        CellFont font = A_0.__ne7f6c011776e8db7cd330b54();
        // The first value comes from the font size. For example, size 10 gives (10 - 1) / 3 + 1 =
        // 4.
        A_0.aovr(((int)font.__n19581e27de7ced00ff1ce50b().Size - 1) / 3 + 1);
        // This scales aowa to 70 percent and rounds half up. For example, 10 becomes (int)(7.5) =
        // 7.
        A_0.__n6b86b273ff34fce19d6b804e((int)(A_0.aowa() * 0.7f + 0.5f));
        // The result must differ from aowa and be at least 1. A value equal to aowa is first
        // lowered by one, then raised back to 1 if it fell below that.
        if (A_0.aowh() == A_0.aowa())
            A_0.__n6b86b273ff34fce19d6b804e(A_0.aowa() - 1);
        if (A_0.aowh() < 1)
            A_0.__n6b86b273ff34fce19d6b804e(1);
    }

    /// <summary>
    /// Returns true for exactly fifteen kinds: 6 to 11, 24 to 26, 31 to 33 and 53 to 55. Every
    /// other kind returns false.
    /// </summary>
    internal static bool IsResizableCategory(SeriesChartKind A_0)
    {
        switch (A_0)
        {
            case (SeriesChartKind)6:
            case (SeriesChartKind)7:
            case (SeriesChartKind)8:
            case (SeriesChartKind)9:
            case (SeriesChartKind)10:
            case (SeriesChartKind)11:
            case (SeriesChartKind)24:
            case (SeriesChartKind)25:
            case (SeriesChartKind)26:
            case (SeriesChartKind)31:
            case (SeriesChartKind)32:
            case (SeriesChartKind)33:
            case (SeriesChartKind)53:
            case (SeriesChartKind)54:
            case (SeriesChartKind)55:
                return true;
        }
        return false;
    }

    private static void TurnShapeText(DataSeries A_0, bool A_1)
    {
        A_0.aovx();
        if (A_0.aovy() == (AlignmentMode)1 || A_0.aovy() == (AlignmentMode)3)
            A_1 = !A_1;
        if (!A_1)
            return;
        // The text is turned by 90 only when the flag still holds after the alignment swap and
        // aigz is set.
        if (A_0.aowc().aigz)
            A_0.aowc().aihc(90);
    }

    private static void TurnShapeBody(DataSeries A_0, bool A_1)
    {
        A_0.aovx();
        if (A_0.aovy() == (AlignmentMode)1 || A_0.aovy() == (AlignmentMode)3)
            A_1 = !A_1;
        if (!A_1)
            return;
        // As with the text, the body is turned by 90 only when the swapped flag holds and aorp
        // returns true.
        if (A_0.__n4b227777d4dd1fc61c6f884f().aorp())
            A_0.__n4b227777d4dd1fc61c6f884f().aorr(90);
    }

    /// <summary>
    /// In the horizontal case the shape goes to the left edge when aove is set, otherwise to the
    /// right edge. In the vertical case it goes to the bottom when aove is set, otherwise to the
    /// top. For example, a rectangle at X 0 with width 100 and a shape width of 20 places the shape
    /// at X 0. The rectangle then starts at 20 + ExtraGap and is 80 - ExtraGap wide.
    /// </summary>
    private static void PlaceShapeInRect(DataSeries A_0, ref Rectangle A_1, bool A_2, Size A_3)
    {
        Size size = new Size(A_3.Width, A_3.Height);
        A_0.aovx();
        if (A_0.aovy() == (AlignmentMode)1 || A_0.aovy() == (AlignmentMode)3)
            A_2 = !A_2;
        if (A_2)
        {
            if (A_0.aove)
            {
                A_0.aowc().aihc().fxh.X = A_1.X;
                A_1.X += size.Width + LayoutEngine.ExtraGap;
                A_1.Width -= size.Width + LayoutEngine.ExtraGap;
            }
            else
            {
                A_0.aowc().aihc().fxh.X = A_1.Right - size.Width;
                A_1.Width -= size.Width + LayoutEngine.ExtraGap;
            }
        }
        else if (A_0.aove)
        {
            A_0.aowc().aihc().fxh.Y = A_1.Bottom - size.Height;
            A_1.Height -= size.Height + LayoutEngine.ExtraGap;
        }
        else
        {
            A_0.aowc().aihc().fxh.Y = A_1.Y;
            A_1.Y += size.Height + LayoutEngine.ExtraGap;
            A_1.Height -= size.Height + LayoutEngine.ExtraGap;
        }
        // The size is set last and is always the requested one, whatever branch set the position.
        A_0.aowc().aihc().fxh.Size = size;
    }

    /// <summary>
    /// Sets the shape just outside one edge of the rectangle: left or right, bottom or top, chosen
    /// as in PlaceShapeInRect. At the right, bottom and top edges, the shape is pulled back inside
    /// the context frame or page edge by EdgeMargin when the gap there is smaller than the shape
    /// and the matching flag is set.
    /// </summary>
    private static void PositionShapeAtEdge(DataSeries A_0, Rectangle A_1, bool A_2)
    {
        Size size = new Size(A_0.aowc().aihc().fxh.Size.Width, A_0.aowc().aihc().fxh.Size.Height);
        LayoutContext context = A_0.aovx();
        if (A_0.aovy() == (AlignmentMode)1 || A_0.aovy() == (AlignmentMode)3)
            A_2 = !A_2;
        if (A_2)
        {
            if (A_0.aove)
            {
                A_0.aowc().aihc().fxh.X = A_1.X - size.Width;
            }
            else
            {
                Rectangle frame = context.ailg();
                if (frame.Right - A_1.Right < size.Width + LayoutEngine.EdgeMargin && A_0.aowc().aihc().__n19581e27de7ced00ff1ce50b())
                    A_0.aowc().aihc().fxh.X = context.ailg().Right - size.Width - LayoutEngine.EdgeMargin;
                else
                    A_0.aowc().aihc().fxh.X = A_1.Right;
            }
        }
        else if (A_0.aove)
        {
            Rectangle frame = context.ailg();
            if (frame.Bottom - A_1.Bottom < size.Height + LayoutEngine.EdgeMargin && A_0.aowc().aihc().__n4a44dc15364204a80fe80e90())
                A_0.aowc().aihc().fxh.Y = context.ailg().Bottom - size.Height - LayoutEngine.EdgeMargin;
            else
                A_0.aowc().aihc().fxh.Y = A_1.Bottom;
        }
        else
        {
            if (A_1.Y < size.Height + LayoutEngine.EdgeMargin && A_0.aowc().aihc().__n4a44dc15364204a80fe80e90())
                A_0.aowc().aihc().fxh.Y = LayoutEngine.EdgeMargin;
            else
                A_0.aowc().aihc().fxh.Y = A_1.Y - size.Height;
        }
        // Keeps the shape within zero and the context's width. The right side is corrected through
        // a setter rather than by writing fxh.X.
        if (A_0.aowc().aihc().fxh.X < 0)
            A_0.aowc().aihc().fxh.X = 0;
        else if (A_0.aowc().aihc().fxh.Right > context.__n5feceb66ffc86f38d952786c())
            A_0.aowc().aihc().__n4e07408562bedb8b60ce05c1(context.__n5feceb66ffc86f38d952786c() - A_0.aowc().aihc().fxh.Width);
        if (A_0.aowc().aihc().fxh.Y < 0)
        {
            A_0.aowc().aihc().fxh.Y = 0;
            // After a top clamp the bottom check is skipped, so a shape taller than the height
            // keeps Y at 0.
            return;
        }
        if (A_0.aowc().aihc().fxh.Bottom > context.__n02d20bbd7e394ad5999a4ceb())
            A_0.aowc().aihc().fxh.Y = context.__n02d20bbd7e394ad5999a4ceb() - A_0.aowc().aihc().fxh.Height;
    }

    /// <summary>
    /// Centres the shape along the axis across the flag's direction, and never lets it start before
    /// the rectangle's start. For example, Y 10 with height 50 and a shape height of 20 gives 10 +
    /// 15 = 25. A shape height of 70 gives 0, which is then raised to 10.
    /// </summary>
    private static void AlignShapeToRect(DataSeries A_0, bool A_1, Rectangle A_2)
    {
        A_0.aovx();
        if (A_0.aovy() == (AlignmentMode)1 || A_0.aovy() == (AlignmentMode)3)
            A_1 = !A_1;
        if (A_1)
        {
            A_0.aowc().aihc().fxh.Y = A_2.Y + (A_2.Height - A_0.aowc().aihc().fxh.Height) / 2;
            if (A_0.aowc().aihc().fxh.Y < A_2.Y)
                A_0.aowc().aihc().fxh.Y = A_2.Y;
        }
        else
        {
            A_0.aowc().aihc().fxh.X = A_2.X + (A_2.Width - A_0.aowc().aihc().fxh.Width) / 2;
            if (A_0.aowc().aihc().fxh.X < A_2.X)
                A_0.aowc().aihc().fxh.X = A_2.X;
        }
    }

    /// <summary>
    /// Sets the wrap mode for four of the series; aiks is not included in this pass.
    /// </summary>
    private static void ConfigureShapeGroupWrap(LayoutContext A_0)
    {
        LayoutEngine.ConfigureShapeWrap(A_0.aikj());
        LayoutEngine.ConfigureShapeWrap(A_0.aikk());
        LayoutEngine.ConfigureShapeWrap(A_0.aikq());
        LayoutEngine.ConfigureShapeWrap(A_0.aikr());
    }

    private static void ConfigureShapeWrap(DataSeries A_0)
    {
        // Anchors 1 and 2 give mode 0 when aove is set and mode 1 when it is not. Anchors 0 and 3
        // give mode 3 when aove is set and mode 2 when it is not. Any other anchor leaves the mode
        // as it is.
        if (A_0.aovq() == (AnchorKind)1)
        {
            if (A_0.aove)
                A_0.aovr((WrapMode)0);
            else
                A_0.aovr((WrapMode)1);
        }
        if (A_0.aovq() == (AnchorKind)2)
        {
            if (A_0.aove)
                A_0.aovr((WrapMode)0);
            else
                A_0.aovr((WrapMode)1);
        }
        if (A_0.aovq() == (AnchorKind)0)
        {
            if (A_0.aove)
                A_0.aovr((WrapMode)3);
            else
                A_0.aovr((WrapMode)2);
        }
        if (A_0.aovq() == (AnchorKind)3)
        {
            if (A_0.aove)
                A_0.aovr((WrapMode)3);
            else
                A_0.aovr((WrapMode)2);
        }
    }

    /// <summary>
    /// Maps a series value into the pixel span from A_1 to A_1 + A_2. Setting A_3 inverts the
    /// series' own direction flag.
    /// </summary>
    internal static float InterpolateShapeValue(DataSeries A_0, int A_1, int A_2, bool A_3)
    {
        float position = 0f;
        bool reversed;
        if (A_3)
            reversed = !A_0.__n2c624232cdd221771294dfbb();
        else
            reversed = A_0.__n2c624232cdd221771294dfbb();
        double value;
        // When this flag is set, value, maximum and minimum all pass through aowa first. The
        // stored value is turned back with aowb, so the stored number stays in the series' own
        // units.
        if (A_0.__n3fdba35f04dc8c462986c992())
            value = A_0.aowa(A_0.__n5f9c4ab08cac7457e9111a30());
        else
            value = A_0.__n5f9c4ab08cac7457e9111a30();
        double maximum;
        if (A_0.__n3fdba35f04dc8c462986c992())
            maximum = A_0.aowa(A_0.__nb17ef6d19c7a5b1ee83b907c());
        else
            maximum = A_0.__nb17ef6d19c7a5b1ee83b907c();
        double minimum;
        if (A_0.__n3fdba35f04dc8c462986c992())
            minimum = A_0.aowa(A_0.__nf5ca38f748a1d6eaf726b8a4());
        else
            minimum = A_0.__nf5ca38f748a1d6eaf726b8a4();
        // FlowState 1 forces the value to the maximum. After that the value is clamped to the
        // range from minimum to maximum.
        if (A_0.__nef2d127de37b942baad06145() == (FlowState)1)
            value = maximum;
        if (value > maximum)
            value = maximum;
        if (value < minimum)
            value = minimum;
        DataSeries series = A_0;
        double stored;
        if (A_0.__n3fdba35f04dc8c462986c992())
            stored = A_0.aowb(value);
        else
            stored = value;
        series.__n4b227777d4dd1fc61c6f884f(stored);
        // For example, with minimum 0, maximum 100, value 25, A_1 of 10 and A_2 of 200, the
        // reversed case gives 10 + 0.25 * 200 = 60. The other case gives 10 + 0.75 * 200 = 160.
        if (reversed)
            position = (float)(A_1 + (value - minimum) / (maximum - minimum) * A_2);
        else
            position = (float)(A_1 + (maximum - value) / (maximum - minimum) * A_2);
        return position;
    }
}
