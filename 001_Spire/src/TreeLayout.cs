/*
 * Arranges the Group-kind children of a layout node into a grid that fits the node's padded
 * extent. The main arrange override wraps each child in a LayoutEntry together with its parent
 * found among the siblings. It then picks a row and column count by one of three strategies, and
 * each strategy ends in CreateGroup. CreateGroup measures the grid through LayoutRows or
 * LayoutColumns, which write each entry's offset as a side effect, and derives a scale of at most
 * 1. The arrange method copies those offsets onto the nodes, and if LayoutBase.ein accepts the
 * scale, it rescales spacing and every entry and returns false instead of true.
 */
using System;
using System.Collections.Generic;

internal class TreeLayout : LayoutBase {
    /// <summary>
    /// Answers true only for ShapeProperty.Spacing; every other property gets false.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(ShapeProperty A_0) {
        return A_0 == ShapeProperty.Spacing;
    }
    /// <summary>
    /// Forwards the value to the node's ehb, tagged with ShapeProperty.Spacing.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(LayoutNode A_0, double A_1) {
        A_0.ehb(A_1, ShapeProperty.Spacing);
    }
    /// <summary>
    /// Applies each of the node's constraints whose related node qualifies, writing the target
    /// through ehv. Returns true when the node has no ehj, and otherwise clears the flag for any
    /// constraint whose value reads back equal to its target after the write.
    /// </summary>
    public override bool ArrangeChildren(LayoutNode A_0) {
        bool flag = true;
        if (A_0.ehj() == null) {
            return flag;
        }
        ConstraintSpec[] constraints = A_0.ehj().tzn();
        for (int i = 0; i < constraints.Length; i++) {
            ConstraintSpec constraint = constraints[i];
            LayoutNode related = constraint.alki(A_0);
            // Constraints with no related node, or whose related node LayoutBase.eiu rejects, are
            // passed over.
            if (related == null || !LayoutBase.eiu(related)) {
                continue;
            }
            double factor = A_0.ehb(constraint);
            double target = related.ehm(constraint.alkb()) * factor;
            // When GeometryHelper.bcar holds for alkb and the factor is negative, the target comes
            // from the related node's Width or Height format value instead, unless that value is
            // 0; for example, a size of 200 with a factor of -0.5 gives -100.
            if (GeometryHelper.bcar(constraint.alkb()) && factor < 0.0) {
                FormatProperty property = constraint.aljw() == ShapeProperty.Width ? FormatProperty.Width : FormatProperty.Height;
                double size = related.ehf().goo(property);
                if (size != 0.0) {
                    target = size * factor;
                }
            }
            double reference = related.ehr(constraint.alkb()) * factor;
            // A constraint goes on only while LayoutBase.ein accepts the target against the scaled
            // ehr reference.
            if (!LayoutBase.ein(target, reference)) {
                continue;
            }
            double current = A_0.eht(constraint.aljw());
            // Constraints with a nonzero alkg are skipped, even though the current value has
            // already been read.
            if (constraint.alkg() != 0) {
                continue;
            }
            if (!LayoutBase.ein(target, current)) {
                continue;
            }
            // The instance ein check on the constrained property has the last word before the
            // write.
            if (!this.ein(constraint.aljw())) {
                continue;
            }
            A_0.ehv(constraint.aljw(), target);
            flag &= !(A_0.eht(constraint.aljw()) == target);
        }
        return flag;
    }
    public override bool __n5feceb66ffc86f38d952786c(LayoutNode A_0) {
        // Only Group-kind children are collected; their parent is looked up among the same child
        // list, so a parent outside it leaves the entry with zero margins.
        List<TreeLayout.LayoutEntry> list = new List<TreeLayout.LayoutEntry>();
        foreach (LayoutNode layoutNode in A_0.ega()) {
            if (layoutNode.ehc().efr() == NodeKind.Group) {
                TreeLayout.LayoutEntry item = new TreeLayout.LayoutEntry(this.FindGroupParent(layoutNode, A_0.ega()), layoutNode);
                list.Add(item);
            }
        }
        if (list.Count == 0) {
            return true;
        }
        // The starting extent is the node's full width and height; one side is then replaced by
        // that size minus both paddings, clamped to at least 1. For example, a width of 100 with
        // paddings of 10 and 15 gives 75, and a width of 20 with the same paddings gives 1.
        double spacing = A_0.eht(ShapeProperty.Spacing);
        Extent extent = new Extent(A_0.eht(ShapeProperty.Width), A_0.eht(ShapeProperty.Height));
        if (this.GetOptions().astq()) {
            extent.asty(Math.Max(1.0, A_0.eht(ShapeProperty.Width) - A_0.eht(ShapeProperty.PaddingStart) - A_0.eht(ShapeProperty.PaddingEnd)));
        }
        else {
            extent.astx(Math.Max(1.0, A_0.eht(ShapeProperty.Height) - A_0.eht(ShapeProperty.PaddingStart) - A_0.eht(ShapeProperty.PaddingEnd)));
        }
        TreeLayout.PlacedGroup group;
        // Fit balances the row and column counts, FitHOnly fixes the count per line from astm, and
        // any other mode searches for a grid with ComputeAutoGrid.
        switch (this.GetOptions().astl()) {
            case AlignMode.Fit:
                group = this.ComputeBalancedGrid(list, extent, spacing, A_0.eht(ShapeProperty.Stagger));
                break;
            case AlignMode.FitHOnly:
                // astm is clamped to at least 1, so ComputeFixedGrid never divides by zero.
                group = this.ComputeFixedGrid(list, extent, spacing, A_0.eht(ShapeProperty.Stagger), Math.Max(1, this.GetOptions().astm()));
                break;
            default:
                group = this.ComputeAutoGrid(list, extent, spacing, A_0.eht(ShapeProperty.Stagger));
                break;
        }
        // The node receives the grid's measured size multiplied by the chosen scale.
        A_0.ehf().gpd(group.ScaledHeight());
        A_0.ehf().gpc(group.ScaledWidth());
        if (this.GetOptions().astq()) {
            A_0.ehf().gou(Math.Max(1.0, A_0.eht(ShapeProperty.Width) - A_0.eht(ShapeProperty.PaddingStart) - A_0.eht(ShapeProperty.PaddingEnd)));
            A_0.ehf().gow(A_0.eht(ShapeProperty.Height));
        }
        else {
            A_0.ehf().gou(A_0.eht(ShapeProperty.Width));
            A_0.ehf().gow(Math.Max(1.0, A_0.eht(ShapeProperty.Height) - A_0.eht(ShapeProperty.PaddingStart) - A_0.eht(ShapeProperty.PaddingEnd)));
        }
        LayoutBase.ein(A_0, this.GetOptions().qes(), this.GetOptions().qeu());
        // These offsets come from the last MeasureGrid call, made in CreateGroup with every entry
        // at scale 1.
        foreach (TreeLayout.LayoutEntry entry in list) {
            entry.Node().ehf().goo(new Vector2(entry.OffsetX(), entry.OffsetY()));
        }
        // When LayoutBase.ein rejects the scale, the unscaled placement stands and the method
        // reports true.
        if (!LayoutBase.ein(group.Scale())) {
            return true;
        }
        // Spacing, every entry and its parent are scaled by the same factor before ehv is called
        // on the node.
        A_0.ehb(group.Scale(), ShapeProperty.Spacing);
        foreach (TreeLayout.LayoutEntry entry2 in list) {
            entry2.SetScale(group.Scale());
            entry2.ApplyLayout();
        }
        A_0.ehv();
        return false;
    }
    /// <summary>
    /// Returns the sibling whose ehc is the same reference as this node's egc. Returns null when
    /// the node is not a group, has no egc, or no sibling matches.
    /// </summary>
    private LayoutNode FindGroupParent(LayoutNode A_0, LayoutContext2 A_1) {
        if (A_0.ehc().efr() != NodeKind.Group) {
            return null;
        }
        IShapeNode parent = A_0.ehc().egc();
        if (parent == null) {
            return null;
        }
        foreach (LayoutNode layoutNode in A_1) {
            if (layoutNode.ehc() == parent) {
                return layoutNode;
            }
        }
        return null;
    }
    /// <summary>
    /// Each pass starts from a 1 by 1 grid at the current scale and grows one dimension and then
    /// the other while the measured extent still fits A_1. It keeps going until the cell count
    /// covers every entry. remaining starts at Count minus 1 because one cell already exists.
    /// Adding along the first dimension subtracts 1, and adding along the second subtracts the
    /// whole first count. For example, 7 entries with 3 columns fitting gives 6, then 4, then 1
    /// after one more row, and -2 after another.
    /// </summary>
    private TreeLayout.PlacedGroup ComputeAutoGrid(List<TreeLayout.LayoutEntry> A_0, Extent A_1, double A_2, double A_3) {
        int rows = 1;
        int columns = 1;
        double scale = 1.0;
        int remaining = A_0.Count;
        while (remaining > 0) {
            remaining = A_0.Count - 1;
            rows = 1;
            columns = 1;
            // At scale 1 no call is needed, because entries are built with scale 1 and a later
            // pass only changes scale when it differs.
            if (scale != 1.0) {
                foreach (TreeLayout.LayoutEntry entry in A_0) {
                    entry.SetScale(scale);
                }
            }
            double spacing = A_2 * scale;
            Extent extent = this.MeasureGrid(A_0, rows, columns, spacing, A_3);
            if (this.GetOptions().astq()) {
                while (remaining > 0 && extent.asty() <= A_1.asty()) {
                    extent = this.MeasureGrid(A_0, rows, columns + 1, spacing, A_3);
                    if (extent.asty() <= A_1.asty()) {
                        columns++;
                        remaining--;
                    }
                }
                while (remaining > 0 && extent.astw() <= A_1.astw()) {
                    extent = this.MeasureGrid(A_0, rows + 1, columns, spacing, A_3);
                    if (extent.astw() <= A_1.astw()) {
                        rows++;
                        remaining -= columns;
                    }
                }
            }
            else {
                while (remaining > 0 && extent.astw() <= A_1.astw()) {
                    extent = this.MeasureGrid(A_0, rows + 1, columns, spacing, A_3);
                    if (extent.astw() <= A_1.astw()) {
                        rows++;
                        remaining--;
                    }
                }
                while (remaining > 0 && extent.asty() <= A_1.asty()) {
                    extent = this.MeasureGrid(A_0, rows, columns + 1, spacing, A_3);
                    if (extent.asty() <= A_1.asty()) {
                        columns++;
                        remaining -= rows;
                    }
                }
            }
            // If the grid is still too small, the scale shrinks by the better of the two fit
            // ratios for one more row or one more column, and the search restarts.
            if (remaining > 0) {
                Extent moreColumns = this.MeasureGrid(A_0, rows, columns + 1, spacing, A_3);
                Extent moreRows = this.MeasureGrid(A_0, rows + 1, columns, spacing, A_3);
                // Each ratio is the tighter of the two sides; for example, an available 300 by 200
                // against a measured 400 by 150 gives min(0.75, 1.33) = 0.75.
                double fitRows = Math.Min(A_1.astw() / moreRows.astw(), A_1.asty() / moreRows.asty());
                double fitColumns = Math.Min(A_1.astw() / moreColumns.astw(), A_1.asty() / moreColumns.asty());
                scale *= Math.Max(fitRows, fitColumns);
            }
        }
        // The scale is reset to 1 and the unscaled spacing is passed on, so CreateGroup works out
        // its own scale from the chosen counts.
        foreach (TreeLayout.LayoutEntry entry2 in A_0) {
            entry2.ResetScale();
        }
        return this.CreateGroup(A_0, rows, columns, A_2, A_3, A_1);
    }
    /// <summary>
    /// Grows whichever count is smaller until the cells cover every entry. Ties go to columns when
    /// astq holds and to rows otherwise. With 5 entries and astq, it steps 1x1, 1x2, 2x2, 2x3 and
    /// ends with 2 rows and 3 columns.
    /// </summary>
    private TreeLayout.PlacedGroup ComputeBalancedGrid(List<TreeLayout.LayoutEntry> A_0, Extent A_1, double A_2, double A_3) {
        int rows = 1;
        int columns = 1;
        while (rows * columns < A_0.Count) {
            if (this.GetOptions().astq()) {
                if (columns <= rows) {
                    columns++;
                }
                else {
                    rows++;
                }
            }
            else {
                if (rows <= columns) {
                    rows++;
                }
                else {
                    columns++;
                }
            }
        }
        return this.CreateGroup(A_0, rows, columns, A_2, A_3, A_1);
    }
    /// <summary>
    /// count is the number of entries per line, capped by the entry total, and lines is the ceiling
    /// of entries over A_4. For example, 7 entries with A_4 = 3 give 3 per line and 3 lines, and 2
    /// entries with A_4 = 5 give 2 per line and 1 line.
    /// </summary>
    private TreeLayout.PlacedGroup ComputeFixedGrid(List<TreeLayout.LayoutEntry> A_0, Extent A_1, double A_2, double A_3, int A_4) {
        int count = Math.Min(A_4, A_0.Count);
        int lines = (int)Math.Ceiling(A_0.Count / (double)A_4);
        int rows = this.GetOptions().astq() ? lines : count;
        int columns = this.GetOptions().astq() ? count : lines;
        return this.CreateGroup(A_0, rows, columns, A_2, A_3, A_1);
    }
    /// <summary>
    /// Measures the grid at unscaled spacing and returns a scale no larger than 1 that makes it fit
    /// A_5. For example, an available 300 by 200 against a measured 600 by 100 gives 0.5.
    /// PlacedGroup takes the column count first.
    /// </summary>
    private TreeLayout.PlacedGroup CreateGroup(List<TreeLayout.LayoutEntry> A_0, int A_1, int A_2, double A_3, double A_4, Extent A_5) {
        Extent extent = this.MeasureGrid(A_0, A_1, A_2, A_3, A_4);
        double scale = Math.Min(1.0, Math.Min(A_5.astw() / extent.astw(), A_5.asty() / extent.asty()));
        return new TreeLayout.PlacedGroup(A_2, A_1, scale, extent);
    }
    /// <summary>
    /// With astn the stagger is zeroed, because astn centers lines instead. Otherwise the stagger
    /// factor is turned into a distance using the first entry's scaled size plus margin, so a
    /// factor of 0.5 with width 40 and margin 10 gives 25. The list must not be empty.
    /// </summary>
    private Extent MeasureGrid(List<TreeLayout.LayoutEntry> A_0, int A_1, int A_2, double A_3, double A_4) {
        if (this.GetOptions().astn()) {
            A_4 = 0.0;
        }
        if (this.GetOptions().astq()) {
            return this.LayoutRows(A_0, A_1, A_2, A_3, A_4 * (A_0[0].ScaledWidth() + A_0[0].MarginX()));
        }
        return this.LayoutColumns(A_0, A_1, A_2, A_3, A_4 * (A_0[0].ScaledHeight() + A_0[0].MarginY()));
    }
    /// <summary>
    /// Places up to A_1 lines of up to A_2 entries each along x, writing offsets as it goes. It
    /// returns the widest line plus its indent and the sum of the line heights, with spacing added
    /// between lines. forwardX decides the x direction within a line and forwardY decides whether
    /// lines advance up or down in y.
    /// </summary>
    private Extent LayoutRows(List<TreeLayout.LayoutEntry> A_0, int A_1, int A_2, double A_3, double A_4) {
        FlowDirection direction = this.GetOptions().astp();
        bool forwardX = direction == FlowDirection.Upright || direction == FlowDirection.Shifted;
        bool forwardY = direction == FlowDirection.Upright || direction == FlowDirection.Row;
        double width = 0.0;
        double height = 0.0;
        double indent = 0.0;
        double x = 0.0;
        double y = 0.0;
        double minX = double.MaxValue;
        double minY = double.MaxValue;
        int index = 0;
        int line = 0;
        while (line < A_1 && index < A_0.Count) {
            bool evenLine = line % 2 == 0;
            // With asto every line keeps the same x direction; without it, odd lines run backward,
            // which gives a serpentine order.
            bool forward = (this.GetOptions().asto() || evenLine) ? forwardX : !forwardX;
            double lineHeight = 0.0;
            double lineWidth = 0.0;
            int lineStart = index;
            int column = 0;
            while (column < A_2 && index < A_0.Count) {
                // The margin follows every slot except the last column slot.
                double step = A_0[index].ScaledWidth() + ((column < A_2 - 1) ? A_0[index].MarginX() : 0.0);
                lineWidth += step;
                lineHeight = Math.Max(lineHeight, A_0[index].ScaledHeight());
                A_0[index].OffsetX(x);
                A_0[index].OffsetY(y);
                if (x < minX) {
                    minX = x;
                }
                if (y < minY) {
                    minY = y;
                }
                if (forward) {
                    x += step;
                }
                else {
                    if (column < A_2 - 1) {
                        x -= A_0[index].MarginX();
                    }
                    if (index + 1 < A_0.Count) {
                        x -= A_0[index + 1].ScaledWidth();
                    }
                }
                index++;
                column++;
            }
            // Entries in the finished line are shifted within its tallest height according to
            // asts.
            this.AlignRow(A_0, lineStart, A_2, lineHeight);
            if (line != A_1 - 1) {
                lineHeight += A_3;
            }
            if (forwardY) {
                y += lineHeight;
            }
            else {
                if (line != A_1 - 1) {
                    y -= A_3;
                }
                y -= MaxHeight(A_0, index, A_2);
            }
            height += lineHeight;
            if (lineWidth + indent > width) {
                width = lineWidth + indent;
            }
            // With asto, x returns to the start of this line. Without it, x moves by one
            // next-entry width, so the reversed next line ends flush with the edge this line
            // finished on.
            if (this.GetOptions().asto()) {
                x -= forward ? lineWidth : -lineWidth;
            }
            else if (index < A_0.Count) {
                x -= (forward ? 1 : -1) * A_0[index].ScaledWidth();
            }
            // astn centers the next line on this one by half their width difference. For example,
            // lines of 300 and 200 give a shift of 50, with the sign flipped when asto is false.
            if (this.GetOptions().astn()) {
                int count = Math.Min(A_2, A_0.Count - index);
                double nextWidth = SumWidth(A_0, index, count);
                double shift = (forward ? 1 : -1) * (lineWidth - nextWidth) / 2.0;
                x += this.GetOptions().asto() ? shift : -shift;
            }
            else {
                // Stagger shifts each line by A_4. With asto the indent grows line after line;
                // otherwise it stays at A_4, and the width accounts for it.
                double stagger = forward ? A_4 : -A_4;
                x += this.GetOptions().asto() ? stagger : -stagger;
                if (this.GetOptions().asto()) {
                    indent += A_4;
                }
                else {
                    indent = A_4;
                }
            }
            line++;
        }
        // Backward moves can give negative offsets, so all offsets are shifted until the smallest
        // x and y become 0.
        foreach (TreeLayout.LayoutEntry entry in A_0) {
            entry.OffsetX(entry.OffsetX() - minX);
            entry.OffsetY(entry.OffsetY() - minY);
        }
        return new Extent(width, height);
    }
    /// <summary>
    /// Mirrors LayoutRows with the axes swapped: entries stack along y within a column, forwardY
    /// picks that direction, and forwardX decides whether columns advance left or right.
    /// </summary>
    private Extent LayoutColumns(List<TreeLayout.LayoutEntry> A_0, int A_1, int A_2, double A_3, double A_4) {
        FlowDirection direction = this.GetOptions().astp();
        bool forwardX = direction == FlowDirection.Upright || direction == FlowDirection.Shifted;
        bool forwardY = direction == FlowDirection.Upright || direction == FlowDirection.Row;
        double width = 0.0;
        double height = 0.0;
        double indent = 0.0;
        double x = 0.0;
        double y = 0.0;
        double minX = double.MaxValue;
        double minY = double.MaxValue;
        int index = 0;
        int line = 0;
        while (line < A_2 && index < A_0.Count) {
            bool evenLine = line % 2 == 0;
            bool forward = (this.GetOptions().asto() || evenLine) ? forwardY : !forwardY;
            double lineWidth = 0.0;
            double lineHeight = 0.0;
            int lineStart = index;
            int row = 0;
            while (row < A_1 && index < A_0.Count) {
                double step = A_0[index].ScaledHeight() + ((row < A_1 - 1) ? A_0[index].MarginY() : 0.0);
                lineHeight += step;
                lineWidth = Math.Max(lineWidth, A_0[index].ScaledWidth());
                A_0[index].OffsetX(x);
                A_0[index].OffsetY(y);
                if (x < minX) {
                    minX = x;
                }
                if (y < minY) {
                    minY = y;
                }
                if (forward) {
                    y += step;
                }
                else {
                    if (row < A_1 - 1) {
                        y -= A_0[index].MarginY();
                    }
                    if (index + 1 < A_0.Count) {
                        y -= A_0[index + 1].ScaledHeight();
                    }
                }
                index++;
                row++;
            }
            this.AlignColumn(A_0, lineStart, A_1, lineWidth);
            if (line != A_2 - 1) {
                lineWidth += A_3;
            }
            if (forwardX) {
                x += lineWidth;
            }
            else {
                if (line != A_2 - 1) {
                    x -= A_3;
                }
                x -= MaxWidth(A_0, index, A_1);
            }
            width += lineWidth;
            if (lineHeight + indent > height) {
                height = lineHeight + indent;
            }
            if (this.GetOptions().asto()) {
                y -= forward ? lineHeight : -lineHeight;
            }
            else if (index < A_0.Count) {
                y -= (forward ? 1 : -1) * A_0[index].ScaledHeight();
            }
            if (this.GetOptions().astn()) {
                int count = Math.Min(A_1, A_0.Count - index);
                double nextHeight = SumHeight(A_0, index, count);
                double shift = (forward ? 1 : -1) * (lineHeight - nextHeight) / 2.0;
                y += this.GetOptions().asto() ? shift : -shift;
            }
            else {
                double stagger = forward ? A_4 : -A_4;
                y += this.GetOptions().asto() ? stagger : -stagger;
                if (this.GetOptions().asto()) {
                    indent += A_4;
                }
                else {
                    indent = A_4;
                }
            }
            line++;
        }
        foreach (TreeLayout.LayoutEntry entry in A_0) {
            entry.OffsetX(entry.OffsetX() - minX);
            entry.OffsetY(entry.OffsetY() - minY);
        }
        return new Extent(width, height);
    }
    /// <summary>
    /// Shifts up to A_2 entries, starting at A_1, in y within a line of height A_3.
    /// ArrangeMode.Right adds the full difference and Center adds half of it, so a line height of
    /// 50 and an entry height of 30 give 20 or 10. Any other mode leaves the entries unchanged.
    /// </summary>
    private void AlignRow(List<TreeLayout.LayoutEntry> A_0, int A_1, int A_2, double A_3) {
        int num2 = 0;
        while (num2 < A_2 && A_1 < A_0.Count) {
            double num = 0.0;
            if (this.GetOptions().asts() == ArrangeMode.Right) {
                num = A_3 - A_0[A_1].ScaledHeight();
            }
            else if (this.GetOptions().asts() == ArrangeMode.Center) {
                num = (A_3 - A_0[A_1].ScaledHeight()) / 2.0;
            }
            TreeLayout.LayoutEntry entry = A_0[A_1];
            entry.OffsetY(entry.OffsetY() + num);
            A_1++;
            num2++;
        }
    }
    /// <summary>
    /// Shifts entries in x within a column of width A_3: AnchorMode.Right adds the full width
    /// difference, Center adds half, and other modes add nothing.
    /// </summary>
    private void AlignColumn(List<TreeLayout.LayoutEntry> A_0, int A_1, int A_2, double A_3) {
        int num2 = 0;
        while (num2 < A_2 && A_1 < A_0.Count) {
            double num = 0.0;
            if (this.GetOptions().astr() == AnchorMode.Right) {
                num = A_3 - A_0[A_1].ScaledWidth();
            }
            else if (this.GetOptions().astr() == AnchorMode.Center) {
                num = (A_3 - A_0[A_1].ScaledWidth()) / 2.0;
            }
            TreeLayout.LayoutEntry entry = A_0[A_1];
            entry.OffsetX(entry.OffsetX() + num);
            A_1++;
            num2++;
        }
    }
    /// <summary>
    /// Returns the tallest scaled height among up to A_2 entries from A_1, or 0 when A_1 is already
    /// past the end.
    /// </summary>
    private static double MaxHeight(List<TreeLayout.LayoutEntry> A_0, int A_1, int A_2) {
        double num = 0.0;
        int num2 = 0;
        while (A_1 < A_0.Count && num2 < A_2) {
            if (A_0[A_1].ScaledHeight() > num) {
                num = A_0[A_1].ScaledHeight();
            }
            A_1++;
            num2++;
        }
        return num;
    }
    /// <summary>
    /// Returns the widest scaled width among up to A_2 entries from A_1, or 0 when none remain.
    /// </summary>
    private static double MaxWidth(List<TreeLayout.LayoutEntry> A_0, int A_1, int A_2) {
        double num = 0.0;
        int num2 = 0;
        while (A_1 < A_0.Count && num2 < A_2) {
            if (A_0[A_1].ScaledWidth() > num) {
                num = A_0[A_1].ScaledWidth();
            }
            A_1++;
            num2++;
        }
        return num;
    }
    /// <summary>
    /// Adds scaled widths plus a margin after every slot but the A_2-th; three entries of width 40
    /// and margin 10 with A_2 = 3 give 140.
    /// </summary>
    private static double SumWidth(List<TreeLayout.LayoutEntry> A_0, int A_1, int A_2) {
        double num = 0.0;
        int num2 = 0;
        while (A_1 < A_0.Count && num2 < A_2) {
            num += A_0[A_1].ScaledWidth() + ((num2 < A_2 - 1) ? A_0[A_1].MarginX() : 0.0);
            A_1++;
            num2++;
        }
        return num;
    }
    /// <summary>
    /// Adds scaled heights plus a margin after every slot but the A_2-th, matching the steps
    /// LayoutColumns takes.
    /// </summary>
    private static double SumHeight(List<TreeLayout.LayoutEntry> A_0, int A_1, int A_2) {
        double num = 0.0;
        int num2 = 0;
        while (A_1 < A_0.Count && num2 < A_2) {
            num += A_0[A_1].ScaledHeight() + ((num2 < A_2 - 1) ? A_0[A_1].MarginY() : 0.0);
            A_1++;
            num2++;
        }
        return num;
    }
    /// <summary>
    /// Casts the base options to LayoutOptions; any other type throws InvalidCastException.
    /// </summary>
    private LayoutOptions GetOptions() {
        return (LayoutOptions)base.eio();
    }
    public TreeLayout() {
    }
    /// <summary>
    /// Holds the chosen column and row counts, the fit scale, and the unscaled measured bounds. The
    /// scaled getters multiply the bounds by the scale.
    /// </summary>
    private struct PlacedGroup {
        private int column;
        private int row;
        private double scale;
        private Extent bounds;
        public int Column() {
            return column;
        }
        public int Row() {
            return row;
        }
        public double Scale() {
            return scale;
        }
        public double ScaledHeight() {
            return bounds.asty() * scale;
        }
        public double ScaledWidth() {
            return bounds.astw() * scale;
        }
        public PlacedGroup(int A_0, int A_1, double A_2, Extent A_3) {
            column = A_0;
            row = A_1;
            scale = A_2;
            bounds = A_3;
        }
    }
    /// <summary>
    /// Couples a group node with its parent and caches the node's size and the parent's gpc and gpg
    /// as margins. All four values are multiplied by the current scale on read. The offsets are
    /// written by LayoutRows or LayoutColumns and read back by the arrange method.
    /// </summary>
    private class LayoutEntry {
        private double offsetX;
        private double offsetY;
        private double scale;
        private double width;
        private double height;
        private double marginX;
        private double marginY;
        private LayoutNode parent;
        private LayoutNode node;
        public double OffsetX() {
            return offsetX;
        }
        public void OffsetX(double A_0) {
            offsetX = A_0;
        }
        public double OffsetY() {
            return offsetY;
        }
        public void OffsetY(double A_0) {
            offsetY = A_0;
        }
        public double ScaledWidth() {
            return width * scale;
        }
        public double ScaledHeight() {
            return height * scale;
        }
        public double MarginX() {
            return marginX * scale;
        }
        public double MarginY() {
            return marginY * scale;
        }
        public LayoutNode Parent() {
            return parent;
        }
        public LayoutNode Node() {
            return node;
        }
        public LayoutEntry(LayoutNode A_0, LayoutNode A_1) {
            node = A_1;
            parent = A_0;
            width = A_1.ehf().gpc();
            height = A_1.ehf().gpg();
            // Without a parent, both margins stay 0.
            if (A_0 != null) {
                marginX = A_0.ehf().gpc();
                marginY = A_0.ehf().gpg();
            }
            scale = 1.0;
        }
        public void SetScale(double A_0) {
            scale = A_0;
        }
        public void ResetScale() {
            scale = 1.0;
        }
        /// <summary>
        /// Pushes the entry's scale onto its node. When the node has a nonzero AspectRatio,
        /// separate width and height factors come from the bcap extent over gpf and gpi, times the
        /// scale. Otherwise one uniform factor is used, so a scale of 0.5 on an 80 by 40 entry
        /// writes Width 40 and Height 20.
        /// </summary>
        public void ApplyLayout() {
            double ratio = node.ehf().goo(FormatProperty.AspectRatio);
            if (ratio != 0.0) {
                Extent extent = GeometryHelper.bcap(ratio, node.ehf().gpf(), node.ehf().gpi());
                double widthScale = extent.asty() / node.ehf().gpf() * scale;
                double heightScale = extent.astw() / node.ehf().gpi() * scale;
                node.ehb(heightScale, ShapeProperty.Height);
                node.ehb(widthScale, ShapeProperty.Width);
                // ScaleX and ScaleY are written only when LayoutBase.ein accepts the unscaled
                // width ratio.
                if (LayoutBase.ein(extent.asty() / node.ehf().gpf())) {
                    node.ehb(widthScale, ShapeProperty.ScaleX);
                    node.ehb(heightScale, ShapeProperty.ScaleY);
                }
                node.ehf().goo(FormatProperty.Height, height * heightScale);
                node.ehf().goo(FormatProperty.Width, width * widthScale);
            }
            else {
                node.ehb(scale, new ShapeProperty[] { ShapeProperty.Width, ShapeProperty.Height });
                node.ehf().goo(FormatProperty.Height, ScaledHeight());
                node.ehf().goo(FormatProperty.Width, ScaledWidth());
            }
            // The parent, whose size supplied the margins, is scaled by the same uniform factor.
            if (parent != null) {
                parent.ehb(scale, new ShapeProperty[] { ShapeProperty.Width, ShapeProperty.Height });
            }
        }
    }
}
