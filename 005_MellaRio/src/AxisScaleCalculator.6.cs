/*
 * Sizes, rotates, positions and maps values for chart layout nodes. ArrangeAll runs five nodes
 * from a series through FitItemToContent, which derives two integer sizes from a text style's font
 * size. The rotate, dock, anchor and center helpers each call node.opz() and flip the vertical
 * flag when node.oqa() is right or center, so nodes on those sides work along the other axis.
 * DockToEdge shrinks a caller's rectangle by ref so that items docked one after another stack
 * against each other, while AnchorToBounds places an item just outside a rectangle, pulled back
 * inside the display limits when room runs short. InterpolateValue and InterpolateFromList clamp a
 * node's value to its range, store the clamped value back on the node, and turn it into a float
 * position between start and start + length.
 */
using System;
using System.Drawing;

internal partial class AxisScaleCalculator
{
    internal static void ArrangeAll(ChartSeries series)
    {

        // Each of the five nodes taken from the series gets the same font-based sizing.
        FitItemToContent(series.agaz());
        FitItemToContent(series.agbg());
        FitItemToContent(series.agba());
        FitItemToContent(series.agbh());
        FitItemToContent(series.agbi());
    }

    private static void FitItemToContent(LayoutNode node)
    {

        TextStyle style = node.__ne7f6c011776e8db7cd330b54();
        // For positive sizes this is the ceiling of one third of the truncated font size: Size 10
        // gives 9 / 3 + 1 = 4, and Size 9 gives 8 / 3 + 1 = 3. A size below 1 still gives 1,
        // because integer division truncates toward zero.
        node.opu(((int) style.__n19581e27de7ced00ff1ce50b().Size - 1) / 3 + 1);
        // Rounds 70% of the value read back to the nearest integer: 4 gives 2.8 + 0.5 = 3.3, which
        // becomes 3.
        node.__n6b86b273ff34fce19d6b804e((int) (((float) node.__nef2d127de37b942baad06145()) * 0.7f + 0.5f));

        // When rounding returns the same number, one is taken off. A base of 1 gives 1.2, so it is
        // set to 0 here and then raised to 1 below.
        if (node.oqj() == node.__nef2d127de37b942baad06145())
            node.__n6b86b273ff34fce19d6b804e(node.__nef2d127de37b942baad06145() - 1);

        if (node.oqj() < 1)
            node.__n6b86b273ff34fce19d6b804e(1);
    }

    /// <summary>
    /// Returns true for the fifteen CellKind4 members in the four case groups. Every other kind
    /// falls through to false.
    /// </summary>
    internal static Boolean IsSpacerKind(CellKind4 kind)
    {

        switch (kind)
        {
            case CellKind4.light_shading_accent_1:
            case CellKind4.light_list_accent_1:
            case CellKind4.light_grid_accent_1:
            case CellKind4.medium_shading_1_accent_1:
            case CellKind4.medium_shading_2_accent_1:
            case CellKind4.medium_list_1_accent_1:
                return true;
            case CellKind4.light_shading_accent_2:
            case CellKind4.light_list_accent_2:
            case CellKind4.light_grid_accent_2:
                return true;
            case CellKind4.dark_list_accent_4:
            case CellKind4.dark_list_accent_5:
            case CellKind4.dark_list_accent_6:
                return true;
            case CellKind4.colorful_list_accent_2:
            case CellKind4.colorful_shading_accent_3:
            case CellKind4.colorful_list_accent_3:
                return true;
        }

        return false;
    }

    private static void RotateItem(LayoutNode node, Boolean vertical)
    {

        node.opz();

        // A node on the right or center side swaps the axis it is treated along. The same test
        // starts every positioning helper below.
        if (node.oqa() == NodeKind2.right || node.oqa() == NodeKind2.center)
            vertical = !vertical;

        if (vertical && node.oqd().kbn)
            node.oqd().kbp(90);
    }

    /// <summary>
    /// Works like RotateItem, but checks and rotates the object from __n4b227777d4dd1fc61c6f884f
    /// through atwf and atwh rather than oqd.
    /// </summary>
    private static void RotateContentItem(LayoutNode node, Boolean vertical)
    {

        node.opz();

        if (node.oqa() == NodeKind2.right || node.oqa() == NodeKind2.center)
            vertical = !vertical;

        if (vertical && node.__n4b227777d4dd1fc61c6f884f().atwf())
            node.__n4b227777d4dd1fc61c6f884f().atwh(90);
    }

    private static void DockToEdge(LayoutNode node, ref Rectangle area, Boolean vertical, Size itemSize)
    {

        Size bounds = new Size(itemSize.Width, itemSize.Height);
        node.opz();

        if (node.oqa() == NodeKind2.right || node.oqa() == NodeKind2.center)
            vertical = !vertical;

        // Vertical items take a left or right strip and horizontal items take a bottom or top
        // strip. In each case the area loses the item's extent plus ExtraSpacing. For example,
        // with area X = 0, Width = 500, an item width of 40 and ExtraSpacing of 5, the item sits
        // at X = 0 and the area becomes X = 45, Width = 455.
        if (vertical)
        {
            if (node.opg)
            {
                node.oqd().kbp().afxy.X = area.X;
                area.X += bounds.Width + ExtraSpacing;
                area.Width -= bounds.Width + ExtraSpacing;
            }
            else
            {
                // Docking on the right leaves area.X unchanged, since only the right edge moves
                // inward.
                node.oqd().kbp().afxy.X = area.Right - bounds.Width;
                area.Width -= bounds.Width + ExtraSpacing;
            }
        }
        else if (node.opg)
        {
            node.oqd().kbp().afxy.Y = area.Bottom - bounds.Height;
            area.Height -= bounds.Height + ExtraSpacing;
        }
        else
        {
            node.oqd().kbp().afxy.Y = area.Y;
            area.Y += bounds.Height + ExtraSpacing;
            area.Height -= bounds.Height + ExtraSpacing;
        }

        // The size is set after the position, and only the one coordinate chosen above is written.
        node.oqd().kbp().afxy.Size = bounds;
    }

    private static void AnchorToBounds(LayoutNode node, Rectangle area, Boolean vertical)
    {
        Size size = new Size(node.oqd().kbp().afxy.Size.Width, node.oqd().kbp().afxy.Size.Height);
        ChartSeries displayArea = node.opz();

        if (node.oqa() == NodeKind2.right || node.oqa() == NodeKind2.center)
            vertical = !vertical;

        // Vertical items go to the left of the area, or to the right of it starting at area.Right.
        // Horizontal items go below it at area.Bottom, or above it at area.Y minus their height.
        if (vertical)
        {
            if (node.opg)
            {
                // When this flag is set, the item touches the area's left edge. Otherwise it
                // leaves an extra ClearanceMargin gap.
                if (node.oqd().kbp().__n19581e27de7ced00ff1ce50b())
                    node.oqd().kbp().afxy.X = area.X - size.Width;
                else
                    node.oqd().kbp().afxy.X = area.X - size.Width - ClearanceMargin;
            }
            else if (displayArea.__nd4735e3a265e16eee03f5971() - area.Right < size.Width + ClearanceMargin
                && node.oqd().kbp().__n19581e27de7ced00ff1ce50b())
                node.oqd().kbp().afxy.X = displayArea.__nd4735e3a265e16eee03f5971() - size.Width - ClearanceMargin;
            else
                node.oqd().kbp().afxy.X = area.Right;
        }
        else if (node.opg)
        {
            if (displayArea.__n4e07408562bedb8b60ce05c1() - area.Bottom < size.Height + ClearanceMargin
                && node.oqd().kbp().__n4a44dc15364204a80fe80e90())
                node.oqd().kbp().afxy.Y = displayArea.__n4e07408562bedb8b60ce05c1() - size.Height - ClearanceMargin;
            else
                node.oqd().kbp().afxy.Y = area.Bottom;
        }
        else if (area.Y < size.Height + ClearanceMargin && node.oqd().kbp().__n4a44dc15364204a80fe80e90())
            node.oqd().kbp().afxy.Y = ClearanceMargin;
        else
            node.oqd().kbp().afxy.Y = area.Y - size.Height;
    }

    private static void CenterItem(LayoutNode node, Boolean vertical)
    {
        ChartSeries relative = node.opz();

        if (node.oqa() == NodeKind2.right || node.oqa() == NodeKind2.center)
            vertical = !vertical;

        // Centers the item across the relative container using integer halving. A container Y of
        // 100 and Height of 200 with an item height of 50 gives Y = 100 + 75 = 175.
        if (vertical)
            node.oqd().kbp().afxy.Y = relative.agbf().afxy.Y + (relative.agbf().afxy.Height - node.oqd().kbp().afxy.Height) / 2;
        else
            node.oqd().kbp().afxy.X = relative.agbf().afxy.X + (relative.agbf().afxy.Width - node.oqd().kbp().afxy.Width) / 2;
    }

    internal static Single InterpolateValue(LayoutNode node, Int32 start, Int32 length, Boolean reversed)
    {
        Single result = 0.0f;
        Boolean fromMinimum;

        // The reversed argument flips the node's direction flag.
        if (reversed)
            fromMinimum = !node.__n2c624232cdd221771294dfbb();
        else
            fromMinimum = node.__n2c624232cdd221771294dfbb();

        Double val;
        Double maxVal;
        Double minVal;

        // When this flag is set, the value, maximum and minimum all pass through MathHelper3.axad
        // before clamping. The stored result is converted back with axae.
        if (node.__n3fdba35f04dc8c462986c992())
            val = MathHelper3.axad(node.__n5f9c4ab08cac7457e9111a30());
        else
            val = node.__n5f9c4ab08cac7457e9111a30();

        if (node.__n3fdba35f04dc8c462986c992())
            maxVal = MathHelper3.axad(node.__nb17ef6d19c7a5b1ee83b907c());
        else
            maxVal = node.__nb17ef6d19c7a5b1ee83b907c();

        if (node.__n3fdba35f04dc8c462986c992())
            minVal = MathHelper3.axad(node.__nf5ca38f748a1d6eaf726b8a4());
        else
            minVal = node.__nf5ca38f748a1d6eaf726b8a4();

        if (node.__n4e07408562bedb8b60ce05c1() == AlignmentMode.Minimum)
            val = maxVal;

        if (val > maxVal)
            val = maxVal;

        if (val < minVal)
            val = minVal;

        if (node.__n3fdba35f04dc8c462986c992())
            node.__nd4735e3a265e16eee03f5971(MathHelper3.axae(val));
        else
            node.__nd4735e3a265e16eee03f5971(val);

        // With start 10, length 200, range 0–100 and value 25, this gives 10 + 0.25 × 200 = 60
        // from the minimum, or 160 from the maximum.
        if (fromMinimum)
            result = (float) (start + (val - minVal) / (maxVal - minVal) * length);
        else
            result = (float) (start + (maxVal - val) / (maxVal - minVal) * length);

        return result;
    }

    internal static Single InterpolateFromList(LayoutNode node, Int32 start, Int32 length, Boolean reversed, ItemList items)
    {
        // An empty list maps every value to position 0.
        if (items.Count == 0)
            return 0f;

        Single result = 0f;
        Boolean fromMaximum;

        if (reversed)
            fromMaximum = !node.__n2c624232cdd221771294dfbb();
        else
            fromMaximum = node.__n2c624232cdd221771294dfbb();

        ChartSeries view = node.opz();

        // Date axes measure positions in whole date units between the minimum and maximum dates.
        if (node.__n4e07408562bedb8b60ce05c1() == Orientation3.Date)
        {
            DateUnit unit = node.__n86e50149658661312a9e0b35();
            Int32 maxDate = (Int32) node.__nb17ef6d19c7a5b1ee83b907c();
            Int32 minDate = (Int32) node.__nf5ca38f748a1d6eaf726b8a4();
            Int32 span = 0;

            // With either flag set, the maximum is pushed out by one unit before the span is
            // measured. Otherwise a zero span becomes 1, so the division below always has a
            // nonzero divisor.
            if (node.__n5feceb66ffc86f38d952786c() || view.__ne29c9c180c6279b0b02abd6a())
            {
                maxDate = LabelRenderer.AddDateInterval(unit, unit, 1, maxDate, view.__n7a61b53701befdae0eeeffae());
                span = LabelRenderer.GetDateDifference(unit, maxDate, minDate, node.opz().__n7a61b53701befdae0eeeffae());
            }
            else
            {
                span = LabelRenderer.GetDateDifference(unit, maxDate, minDate, node.opz().__n7a61b53701befdae0eeeffae());

                if (span == 0)
                    span = 1;
            }

            // The value is truncated to the unit, clamped into the date range, and stored back on
            // the node.
            Int32 position = LabelRenderer.TruncateDateUnit(unit, (Int32) node.__n5f9c4ab08cac7457e9111a30(), view.__n7a61b53701befdae0eeeffae());

            if (node.__n4e07408562bedb8b60ce05c1() == AlignmentMode.Minimum)
                position = maxDate;

            if (position > maxDate)
                position = maxDate;
            else if (position < minDate)
                position = minDate;

            node.__nd4735e3a265e16eee03f5971((Double) position);

            // With a span of 10 units, a position 3 units past the minimum, start 0 and length
            // 100, the result is 30, or 70 when measured from the maximum.
            if (fromMaximum)
                result = start + length - (float) LabelRenderer.GetDateDifference(unit, position, minDate, node.opz().__n7a61b53701befdae0eeeffae()) / (float) span * length;
            else
                result = start + (float) LabelRenderer.GetDateDifference(unit, position, minDate, node.opz().__n7a61b53701befdae0eeeffae()) / (float) span * length;

            return result;
        }

        // Without date orientation, positions are category indexes from 1 to the largest child
        // count.
        Int32 count = LargestChildCount(items.aqqv());

        if (node.__n5feceb66ffc86f38d952786c() || view.__ne29c9c180c6279b0b02abd6a())
            count++;

        Int32 lowest = 1;

        // Forcing at least 2 keeps count − lowest at 1 or more. For example, a count of 1 becomes
        // 2.
        if (count <= lowest)
            count = 2;

        Double val = node.__n5f9c4ab08cac7457e9111a30();

        if (node.__n4e07408562bedb8b60ce05c1() == AlignmentMode.Minimum)
            val = count;

        if (val > count)
            val = count;
        else if (val < lowest)
            val = lowest;

        if (!items.aqqq(0).mod())
        {
            node.__nd4735e3a265e16eee03f5971(val);

            // With count 5, value 2, start 0 and length 400, the result is (2 − 1) / 4 × 400 =
            // 100, or 300 from the maximum.
            if (fromMaximum)
                result = (float) (start + (count - val) / (count - lowest) * length);
            else
                result = (float) (start + (val - lowest) / (count - lowest) * length);

            return result;
        }

        Double maxVal;
        Double minVal;

        // On this path the value is read again from the node, so the index clamp above has no
        // effect. Unlike InterpolateValue, a true direction flag here measures from the maximum.
        if (node.__n3fdba35f04dc8c462986c992())
            val = MathHelper3.axad(node.__n5f9c4ab08cac7457e9111a30());
        else
            val = node.__n5f9c4ab08cac7457e9111a30();

        if (node.__n3fdba35f04dc8c462986c992())
            maxVal = MathHelper3.axad(node.__nb17ef6d19c7a5b1ee83b907c());
        else
            maxVal = node.__nb17ef6d19c7a5b1ee83b907c();

        if (node.__n3fdba35f04dc8c462986c992())
            minVal = MathHelper3.axad(node.__nf5ca38f748a1d6eaf726b8a4());
        else
            minVal = node.__nf5ca38f748a1d6eaf726b8a4();

        if (node.__n4e07408562bedb8b60ce05c1() == AlignmentMode.Minimum)
            val = maxVal;

        if (val > maxVal)
            val = maxVal;

        if (val < minVal)
            val = minVal;

        if (node.__n3fdba35f04dc8c462986c992())
            node.__nd4735e3a265e16eee03f5971(MathHelper3.axae(val));
        else
            node.__nd4735e3a265e16eee03f5971(val);

        if (fromMaximum)
            result = (float) (start + (maxVal - val) / (maxVal - minVal) * length);
        else
            result = (float) (start + (val - minVal) / (maxVal - minVal) * length);

        return result;
    }
}
