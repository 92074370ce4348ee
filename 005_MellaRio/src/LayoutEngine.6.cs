/*
 * Static layout helpers for a PlotArea2 and its Canvas2 items: they adjust a color's channels
 * relative to its lowest channel, set item sizes and alignment edges, and place item rectangles
 * (reached through aruo().alaw().hjm) around a given rectangle. Every placement and rotation
 * helper first calls item.arui(), then swaps its orientation flag when the item's DisplayMode is
 * Rotate90 or Rotate270, so a quarter-turned item is laid out along the other axis.
 * DockItemInBounds takes space from a bounds rectangle passed by ref, while PositionItemAnchored
 * and CenterItemInRect place an item against a fixed rectangle and keep it inside the plot area.
 * DefaultWidth and DefaultHeight supply the gaps left between items and edges. InterpolateValue
 * maps an item's clamped cross value to a position along an offset and length.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Margin PositionItemAnchored keeps from the plot area's edges when deciding whether an item
    /// fits beside rect; static, so one value is shared by every caller.
    /// </summary>
    public static int DefaultWidth;
    /// <summary>
    /// Gap DockItemInBounds leaves after each docked item, on the Y axis and also on the X axis.
    /// </summary>
    public static int DefaultHeight;

    /// <summary>
    /// Adjusts the channels only when all three are nonzero; otherwise the rwy() values go
    /// unchanged to FromArgb.
    /// </summary>
    private static Color ComputeBalancedColor(System.Drawing.Color color)
    {
        ColorChannel red = new ColorChannel("", color.R), green = new ColorChannel("", color.G), blue = new ColorChannel("", color.B);
        if (red.rwy() != 0 && green.rwy() != 0 && blue.rwy() != 0)
        {
            ArrayList channels = new ArrayList();
            channels.Add(red);
            channels.Add(green);
            channels.Add(blue);
            // ArrayList.Sort orders the channels through ColorChannel's own comparison, so indexes
            // 0, 1 and 2 are lowest, middle and highest by that ordering, not by red, green, blue.
            channels.Sort();
            ColorChannel lowest = (ColorChannel)channels[0], middle = (ColorChannel)channels[1], highest = (ColorChannel)channels[2];
            int baseValue = lowest.rwy();
            foreach (ColorChannel channel in channels)
            {
                // Each channel is given baseValue minus its current rwy(); for the lowest channel
                // that difference is 0.
                channel.rwy(baseValue - channel.rwy());
            }
            // total and weightTotal are read after that pass. steps is aevp of total / 42 in
            // float, so a total of 126 passes 3.0.
            int divisor = 42, total = lowest.rwy() + middle.rwy() + highest.rwy(), weightTotal = lowest.rwz() + middle.rwz() + highest.rwz();
            int steps = MathHelper.aevp((float)total / (float)divisor);
            // Totals of 30 or less skip every rwx call.
            if (total > 30)
            {
                // With no weight on the highest channel, steps is split evenly; steps / 3 is
                // integer division before aevn, so steps of 5 passes 1.
                if (highest.rwz() == 0)
                {
                    int share = MathHelper.aevn(steps / 3);
                    lowest.rwx(lowest.rwy() - share);
                    middle.rwx(middle.rwy() - share);
                    highest.rwx(highest.rwy() - share);
                }
                else
                {
                    // Otherwise steps is a budget: the lowest channel takes 1, the middle its
                    // weighted share (or 1 without weight), and the highest takes what remains, or
                    // 1 if nothing remains. E.g. steps 6 becomes 5; if the middle share is 2, the
                    // highest takes 3.
                    lowest.rwx(lowest.rwy() - 1);
                    steps -= 1;
                    if (middle.rwz() != 0)
                    {
                        // The casts are what make this a float division; with ints, middle.rwz() /
                        // weightTotal would truncate.
                        int share = MathHelper.aevn((float)middle.rwz() / (float)weightTotal * steps);   //必须使用真正的float(CPU)
                        middle.rwx(middle.rwy() - share);
                        steps -= share;
                    }
                    else
                    {
                        middle.rwx(middle.rwy() - 1);
                        steps -= 1;
                    }
                    if (steps > 0)
                    {
                        highest.rwx(highest.rwy() - steps);
                    }
                    else
                    {
                        highest.rwx(highest.rwy() - 1);
                    }
                }
            }
        }
        // The color is built from red, green and blue in RGB order; sorting changed only the list
        // order, not which object is which channel.
        return System.Drawing.Color.FromArgb(red.rwy(), green.rwy(), blue.rwy());
    }

    /// <summary>
    /// Runs FitItemToContent on five items of the plot area, in this order.
    /// </summary>
    internal static void ApplyCellLayouts(PlotArea2 plotArea)
    {
        FitItemToContent(plotArea.__n3fdba35f04dc8c462986c992());
        FitItemToContent(plotArea.alei());
        FitItemToContent(plotArea.alec());
        FitItemToContent(plotArea.alej());
        FitItemToContent(plotArea.alek());
    }

    private static void FitItemToContent(Canvas2 item)
    {
        LabelStyle style = item.arun();
        // (Size - 1) / 3 + 1 is the ceiling of Size / 3 for a positive whole size: 9 gives 3, 10
        // gives 4. The int cast truncates a fractional size first.
        item.arud(((int)style.__n5feceb66ffc86f38d952786c().Size - 1) / 3 + 1);
        // Rounds 70% of arut() to the nearest integer by adding 0.5 before truncating: 4 gives
        // 3.3, stored as 3.
        item.aruc((int)(item.arut() * 0.7f + 0.5f));
        // The checks read aruu() after the store: a value equal to arut() is lowered by one, and
        // anything below 1 is set to 1.
        if (item.aruu() == item.arut())
        {
            item.aruc(item.arut() - 1);
        }
        if (item.aruu() < 1)
        {
            item.aruc(1);
        }
    }

    /// <summary>
    /// Returns true for fifteen kinds: Kind6 to Kind11, Kind24 to Kind26, Kind31 to Kind33 and
    /// Kind53 to Kind55. Kind27 to Kind30 are listed but return false, as does every kind not
    /// named.
    /// </summary>
    internal static bool IsSpecialKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Kind6:
            case TokenKind.Kind7:
            case TokenKind.Kind8:
            case TokenKind.Kind9:
            case TokenKind.Kind10:
            case TokenKind.Kind11:
                return true;
            case TokenKind.Kind24:
            case TokenKind.Kind25:
            case TokenKind.Kind26:
            case TokenKind.Kind31:
            case TokenKind.Kind32:
            case TokenKind.Kind33:
                return true;
            case TokenKind.Kind53:
            case TokenKind.Kind54:
            case TokenKind.Kind55:
                return true;
            case TokenKind.Kind27:
            case TokenKind.Kind28:
            case TokenKind.Kind29:
            case TokenKind.Kind30:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Calls aruo().__n5feceb66ffc86f38d952786c(90) only when the flag, after the rotation swap, is
    /// true and aruo().alat is set; the result of arui() is not used.
    /// </summary>
    private static void UpdateAutoFit(Canvas2 item, bool flag)
    {
        item.arui();
        if (item.aruj() == DisplayMode.Rotate90 || item.aruj() == DisplayMode.Rotate270)
        {
            flag = !flag;
        }
        if (flag && item.aruo().alat)
        {
            item.aruo().__n5feceb66ffc86f38d952786c(90);
        }
    }

    /// <summary>
    /// Same pattern as UpdateAutoFit, tested against aruc().arqc() and applied to aruc().
    /// </summary>
    private static void UpdateAutoSize(Canvas2 item, bool flag)
    {
        item.arui();
        if (item.aruj() == DisplayMode.Rotate90 || item.aruj() == DisplayMode.Rotate270)   //反向
        {
            flag = !flag;
        }
        if (flag && item.aruc().arqc())
        {
            item.aruc().__n5feceb66ffc86f38d952786c(90);
        }
    }

    private static void DockItemInBounds(Canvas2 item, ref System.Drawing.Rectangle bounds, bool flag, Size size)
    {
        Size itemSize = new Size(size.Width, size.Height);
        item.arui();
        if (item.aruj() == DisplayMode.Rotate90 || item.aruj() == DisplayMode.Rotate270)
        {
            flag = !flag;
        }
        // flag false docks on Y: artp true at the bottom of bounds, otherwise at the top. The
        // position is read from bounds before they shrink.
        if (!flag)
        {
            if (item.artp == true)
            {
                // E.g. bounds Y 0 height 400, item height 30, DefaultHeight 5: item Y 370, bounds
                // height 365 with Y unchanged.
                item.aruo().alaw().hjm.Y = bounds.Bottom - itemSize.Height;
                //Y方向区域缩小
                bounds.Height -= itemSize.Height + DefaultHeight;
            }
            else
            {
                // With the same numbers: item Y 0, then bounds Y 35 and height 365.
                item.aruo().alaw().hjm.Y = bounds.Y;
                //Y方向区域缩小
                bounds.Y += itemSize.Height + DefaultHeight;
                bounds.Height -= itemSize.Height + DefaultHeight;
            }
        }
        else
        {
            // flag true docks on X: artp true at the left, otherwise at the right; the gap is
            // still DefaultHeight.
            if (item.artp == true)
            {
                item.aruo().alaw().hjm.X = bounds.X;
                //X方向区域缩小
                bounds.X += itemSize.Width + DefaultHeight;
                bounds.Width -= itemSize.Width + DefaultHeight;
            }
            else
            {
                item.aruo().alaw().hjm.X = bounds.Right - itemSize.Width;
                //X方向区域缩小
                bounds.Width -= itemSize.Width + DefaultHeight;
            }
        }
        // Each call sets one coordinate and the full size from size; the other coordinate keeps
        // its value.
        item.aruo().alaw().hjm.Size = itemSize;
    }

    /// <summary>
    /// 确保标题完全显示在视区中
    /// </summary>
    private static void PositionItemAnchored(Canvas2 item, System.Drawing.Rectangle rect, bool flag)
    {
        // itemSize is a copy taken at entry; the side decisions use it, while the final clamping
        // reads hjm directly.
        Size itemSize = new Size(item.aruo().alaw().hjm.Size.Width, item.aruo().alaw().hjm.Size.Height);
        PlotArea2 plotArea = item.arui();

        if (item.aruj() == DisplayMode.Rotate90 || item.aruj() == DisplayMode.Rotate270)
        {
            flag = !flag;
        }
        // flag true places the item beside rect on X: artp true to its left, otherwise to its
        // right.
        if (flag)
        {
            if (item.artp == true)
            {
                // When the left gap is too small, __n19581e27de7ced00ff1ce50b() is called but its
                // result is ignored; X is still rect.X minus the width, and a negative X is reset
                // by the clamp below.
                if (rect.X < itemSize.Width + DefaultWidth)
                {
                    item.aruo().alaw().__n19581e27de7ced00ff1ce50b();
                }
                item.aruo().alaw().hjm.X = rect.X - itemSize.Width;
            }
            else
            {
                Rectangle plotBounds = plotArea.__n7902699be42c8a8e46fbbb45();
                // The && short-circuits, so __n19581e27de7ced00ff1ce50b() runs only when the space
                // right of rect is short; if it returns true the item ends DefaultWidth inside the
                // plot bounds' right edge.
                if (plotBounds.Right - rect.Right < itemSize.Width + DefaultWidth && item.aruo().alaw().__n19581e27de7ced00ff1ce50b())
                {
                    item.aruo().alaw().hjm.X = plotArea.__n7902699be42c8a8e46fbbb45().Right - itemSize.Width - DefaultWidth;
                }
                else
                {
                    item.aruo().alaw().hjm.X = rect.Right;
                }
            }
        }
        else
        {
            // flag false places the item on Y: artp true below rect, otherwise above, with the
            // same short-circuit using __nc6f3ac57944a531490cd3990().
            if (item.artp == true)
            {
                Rectangle plotBounds = plotArea.__n7902699be42c8a8e46fbbb45();
                if (plotBounds.Bottom - rect.Bottom < itemSize.Height + DefaultWidth && item.aruo().alaw().__nc6f3ac57944a531490cd3990())
                {
                    item.aruo().alaw().hjm.Y = plotArea.__n7902699be42c8a8e46fbbb45().Bottom - itemSize.Height - DefaultWidth;
                }
                else
                {
                    item.aruo().alaw().hjm.Y = rect.Bottom;
                }
            }
            else
            {
                // E.g. rect.Y 10, item height 30, DefaultWidth 5: 10 < 35, so Y becomes 5 if that
                // call returns true, else -20, which the clamp turns into 0.
                if (rect.Y < itemSize.Height + DefaultWidth && item.aruo().alaw().__nc6f3ac57944a531490cd3990())
                {
                    item.aruo().alaw().hjm.Y = DefaultWidth;
                }
                else
                {
                    item.aruo().alaw().hjm.Y = rect.Y - itemSize.Height;
                }
            }
        }
        // A negative X is handled before the right-edge check; otherwise an item past
        // __nd4735e3a265e16eee03f5971() is moved back to that limit minus its width.
        if (item.aruo().alaw().hjm.X < 0)  // 超出左边
        {
            item.aruo().alaw().hjm.X = 0;
        }
        else if (item.aruo().alaw().hjm.Right > plotArea.__nd4735e3a265e16eee03f5971())
        {
            item.aruo().alaw().__nd4735e3a265e16eee03f5971(plotArea.__nd4735e3a265e16eee03f5971() - item.aruo().alaw().hjm.Width);
        }
        if (item.aruo().alaw().hjm.Y < 0)  // 超出上边
        {
            item.aruo().alaw().hjm.Y = 0;
            // Returning here skips the bottom check, so an item reset to Y 0 is not also moved
            // from the bottom.
            return;
        }
        if (item.aruo().alaw().hjm.Bottom > plotArea.__n4e07408562bedb8b60ce05c1())  // 超出下边
        {
            item.aruo().alaw().hjm.Y = plotArea.__n4e07408562bedb8b60ce05c1() - item.aruo().alaw().hjm.Height;
        }
    }

    private static void CenterItemInRect(Canvas2 item, bool flag, System.Drawing.Rectangle rect)
    {
        item.arui();
        if (item.aruj() == DisplayMode.Rotate90 || item.aruj() == DisplayMode.Rotate270)
        {
            flag = !flag;
        }
        if (flag)
        {
            // If the item is taller than rect the offset is negative: rect Y 100 height 50, item
            // 80 gives 100 + (-30) / 2 = 85, raised back to 100, so the item extends past the
            // bottom rather than the top.
            item.aruo().alaw().hjm.Y = rect.Y + (rect.Height - item.aruo().alaw().hjm.Height) / 2;
            if (item.aruo().alaw().hjm.Y < rect.Y)
            {
                item.aruo().alaw().hjm.Y = rect.Y;
            }
        }
        else
        {
            item.aruo().alaw().hjm.X = rect.X + (rect.Width - item.aruo().alaw().hjm.Width) / 2;
            if (item.aruo().alaw().hjm.X < rect.X)
            {
                item.aruo().alaw().hjm.X = rect.X;
            }
        }
    }

    /// <summary>
    /// Applies ApplyAlignment to four items, the alek item not among them, in an order that differs
    /// from ApplyCellLayouts.
    /// </summary>
    private static void ApplyAllLayouts(PlotArea2 plotArea)
    {
        ApplyAlignment(plotArea.__n3fdba35f04dc8c462986c992());
        ApplyAlignment(plotArea.alec());
        ApplyAlignment(plotArea.alei());
        ApplyAlignment(plotArea.alej());
    }

    /// <summary>
    /// 将对齐系统放置到合适的地方
    /// </summary>
    private static void ApplyAlignment(Canvas2 item)
    {
        // Low and Minimum give the same edge, as do Maximum and High: Bottom or Top when artp is
        // true, Left or Right otherwise. Each test re-reads arub(); any other mode leaves the edge
        // untouched.
        if (item.arub() == AlignmentMode.Low)
        {
            if (item.artp == true)
            {
                item.aruc(EdgeKind2.Bottom);
            }
            else
            {
                item.aruc(EdgeKind2.Left);
            }
        }
        if (item.arub() == AlignmentMode.Minimum)
        {
            if (item.artp == true)
            {
                item.aruc(EdgeKind2.Bottom);
            }
            else
            {
                item.aruc(EdgeKind2.Left);
            }
        }
        if (item.arub() == AlignmentMode.Maximum)
        {
            if (item.artp == true)
            {
                item.aruc(EdgeKind2.Top);
            }
            else
            {
                item.aruc(EdgeKind2.Right);
            }
        }
        if (item.arub() == AlignmentMode.High)
        {
            if (item.artp == true)
            {
                item.aruc(EdgeKind2.Top);
            }
            else
            {
                item.aruc(EdgeKind2.Right);
            }
        }
    }

    internal static float InterpolateValue(Canvas2 item, int offset, int length, bool flag)
    {
        float position = 0;
        bool fromMinimum;
        // fromMinimum is __n73475cb40a568e8da8a045ce() inverted when flag is true; it chooses
        // whether the position is measured from minValue or from maxValue.
        if (!flag)
        {
            fromMinimum = item.__n73475cb40a568e8da8a045ce();
        }
        else
        {
            fromMinimum = !item.__n73475cb40a568e8da8a045ce();
        }
        // When __ne7f6c011776e8db7cd330b54() is true, the cross, max and min values all pass
        // through aruh before comparison, and the stored cross value goes back through aruc.
        double crossValue = item.__ne7f6c011776e8db7cd330b54() ? item.aruh(item.__n4b227777d4dd1fc61c6f884f()) : item.__n4b227777d4dd1fc61c6f884f();
        double maxValue = item.__ne7f6c011776e8db7cd330b54() ? item.aruh(item.__nb17ef6d19c7a5b1ee83b907c()) : item.__nb17ef6d19c7a5b1ee83b907c();
        double minValue = item.__ne7f6c011776e8db7cd330b54() ? item.aruh(item.__nf5ca38f748a1d6eaf726b8a4()) : item.__nf5ca38f748a1d6eaf726b8a4();
        // Alignment3.Maximum moves the cross value to the maximum; in every case it is then
        // clamped into minValue to maxValue.
        if (item.__nef2d127de37b942baad06145() == Alignment3.Maximum)
        {
            crossValue = maxValue;
        }
        //确定轴原点
        if (crossValue > maxValue)
        {
            crossValue = maxValue;
        }
        if (crossValue < minValue)
        {
            crossValue = minValue;
        }
        // The clamped value is stored on the item before the position is computed.
        item.__n6b86b273ff34fce19d6b804e(item.__ne7f6c011776e8db7cd330b54() ? item.aruc(crossValue) : crossValue);
        // E.g. min 0, max 100, cross 25, offset 10, length 200: from the minimum 10 + 0.25 × 200 =
        // 60; from the maximum 10 + 0.75 × 200 = 160.
        if (fromMinimum)
        {
            position = (float)(offset + (crossValue - minValue) / (maxValue - minValue) * length);
        }
        else
        {
            position = (float)(offset + (maxValue - crossValue) / (maxValue - minValue) * length);
        }
        return position;
    }
}
