/*
 * Converts a cell's stored value into typed numeric or boolean results, and builds and reconciles
 * the cell's style records, mostly their four side borders. DoubleValue unwraps a CellData3
 * wrapper and converts Int32, Double or DateTime values; FloatValue and the other typed readers
 * depend on the same unwrapping. NewRecord, CreateRecord and CreateResolvedRecord each build a
 * CellStyle4 bound to the workbook's agqe() context and this cell's ComputeSlot(). FindRecord
 * fills the empty sides of a record with the facing borders of adjacent cells. MergeRecord applies
 * a record and then pushes each changed side border onto the matching side of the adjacent cell.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell5 {
    public double DoubleValue() {
        object value = this.Value;
        if (value == null)
        {
            throw new SpreadsheetException(ErrorCode.InvalidValue, RecordTableEnumerator.b("", 5) + this.Address());
        }
        // A CellData3 wrapper carries the real value in afzt, so the type switch below runs on the
        // unwrapped value, and a wrapper holding null fails just like a null cell.
        if (value is CellData3)
        {
            value = ((CellData3) value).afzt;
            if (value == null)
            {
                throw new SpreadsheetException(ErrorCode.InvalidValue, RecordTableEnumerator.b("", 5) + this.Address());
            }
        }
        // Only three type codes are accepted; for example a stored Int32 7 returns 7.0, while a
        // string, long or decimal reaches the throw after the switch.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
            case TypeCode.Int32:
                return (int) value;
            case TypeCode.Double:
                return (double) value;
            case TypeCode.DateTime:
                // Dates are turned into a number by AddressParser.avfc using a setting read from
                // the workbook context chain, so the same DateTime can give different numbers in
                // different workbooks.
                return AddressParser.avfc((DateTime) value, this.workbook.agqe().tby().afmz().zpp());
        }
        throw new SpreadsheetException(ErrorCode.InvalidValue, RecordTableEnumerator.b("", 5) + this.Address());
    }

    public float FloatValue() {
        double num = this.DoubleValue();
        // The negated comparisons also reject NaN and both infinities, because every comparison
        // with NaN is false; a value exactly equal to the float maximum is rejected too, since the
        // bounds are strict.
        if (!(num < 3.4028234663852886E+38) || !(num > -3.4028234663852886E+38))
        {
            throw new SpreadsheetException(ErrorCode.InvalidValue, RecordTableEnumerator.b("", 16));
        }
        return (float) num;
    }

    public bool BoolValue() {
        if (this.Value == null)
        {
            throw new SpreadsheetException(ErrorCode.InvalidValue, RecordTableEnumerator.b("", 8) + this.Address());
        }
        object obj = this.Value;
        // Unlike DoubleValue, a wrapper is unwrapped without its own null check; a null afzt is
        // caught by the combined test below.
        if (obj is CellData3)
        {
            obj = ((CellData3) this.Value).afzt;
        }
        if (obj == null || !(obj is bool))
        {
            throw new SpreadsheetException(ErrorCode.InvalidValue, RecordTableEnumerator.b("", 8) + this.Address());
        }
        return (bool) obj;
    }

    /// <summary>
    /// Any cell whose kind is not String is rewritten to hold its current display text, so the
    /// stored value becomes exactly what DisplayText() shows.
    /// </summary>
    internal void Initialize() {
        if (this.GetValueKind() != CellKind6.String)
        {
            this.SetStringValue(this.DisplayText());
        }
    }

    /// <summary>
    /// The record is new on each call, so changes to it do not reach the cell until it is passed to
    /// a method such as Resolve or MergeRecord.
    /// </summary>
    internal CellStyle4 NewRecord() {
        CellStyle4 style = new CellStyle4(this.workbook.agqe());
        style.apat(this.workbook.agqe(), this.ComputeSlot());
        return style;
    }

    internal CellStyle4 FindRecord(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        CellStyle4 style = new CellStyle4(this.workbook.agqe());
        style.apat(this.workbook.agqe(), this.ComputeSlot());
        // With createNew false, the private overload writes any borrowed borders straight into the
        // record created here.
        style = this.FindRecord(style, firstRow, firstColumn, lastRow, lastColumn, false);
        return style;
    }

    /// <summary>
    /// Each of the four blocks borrows one side only when the cell is not on that edge of the given
    /// range or of the sheet, and only when the style has no border on that side (apaz() is null or
    /// the side's bbar() is 0). It then takes the facing side of the adjacent cell, such as the
    /// Bottom of the cell above for this cell's Top. When createNew is true, the first borrowed
    /// side swaps the working record for a new CellStyle4 built from style.apbb(), and later sides
    /// reuse that new record.
    /// </summary>
    private CellStyle4 FindRecord(CellStyle4 style, int firstRow, int firstColumn, int lastRow, int lastColumn, bool createNew) {
        // For example, with firstRow 5 a cell on row 5 skips this block, so no border is pulled in
        // from above the range; row 0 has no row above it at all.
        if (this.Row != firstRow && this.Row != 0 && (style.apaz() == null || (int) style.apba().aayy(PropertyKind3.Top).bbar() == 0))
        {
            CellRange7 rowAbove = this.workbook.agoy().wbs(this.Row - 1, true, false);
            // A row that is missing or for which akcl() is true contributes nothing.
            if (rowAbove != null && !rowAbove.akcl())
            {
                Cell5 above = rowAbove.akcd((int) this.Column);
                if (above != null)
                {
                    CellStyle4 aboveStyle = above.BuildFormula();
                    if (aboveStyle.apaz() != null && (int) aboveStyle.apba().aayy(PropertyKind3.Bottom).bbar() != 0)
                    {
                        if (createNew)
                        {
                            style = new CellStyle4(style.apbb());
                            createNew = false;
                        }
                        // Both parts of the border are copied: the value set with bbas and the
                        // bban part copied through gyx.
                        style.apba().aayy(PropertyKind3.Top).bbas(aboveStyle.apba().aayy(PropertyKind3.Bottom).bbar());
                        style.apba().aayy(PropertyKind3.Top).bban.gyx(aboveStyle.apba().aayy(PropertyKind3.Bottom).bban);
                    }
                }
            }
        }

        if (this.Row != lastRow && this.Row != 1048575 && (style.apaz() == null || (int) style.apba().aayy(PropertyKind3.Bottom).bbar() == 0))
        {
            CellRange7 rowBelow = this.workbook.agoy().wbs(this.Row + 1, true, false);
            if (rowBelow != null && !rowBelow.akcl())
            {
                Cell5 below = rowBelow.akcd((int) this.Column);
                if (below != null)
                {
                    CellStyle4 belowStyle = below.BuildFormula();
                    if (belowStyle.apaz() != null && (int) belowStyle.apba().aayy(PropertyKind3.Top).bbar() != 0)
                    {
                        if (createNew)
                        {
                            style = new CellStyle4(style.apbb());
                            createNew = false;
                        }
                        style.apba().aayy(PropertyKind3.Bottom).bbas(belowStyle.apba().aayy(PropertyKind3.Top).bbar());
                        style.apba().aayy(PropertyKind3.Bottom).bban.gyx(belowStyle.apba().aayy(PropertyKind3.Top).bban);
                    }
                }
            }
        }

        // row and index are shared with the right-hand block below, which can reuse the row and
        // the position found here instead of searching again.
        CellRange7 row = null;
        int index = -1;
        if (this.Column != firstColumn && this.Column != 0 && (style.apaz() == null || (int) style.apba().aayy(PropertyKind3.Left).bbar() == 0))
        {
            row = this.workbook.agoy().wbs(this.Row, true, false);
            if (row == null)
            {
                // An index of 0 with no row tells the right-hand block that the row was already
                // looked for and is absent, so it does not fetch it again.
                index = 0;
            }
            else
            {
                index = row.akbx((int) this.Column, 0, row.akbu() - 1);
                if (index > 0)
                {
                    // The entry just before the found position is used only if it sits exactly one
                    // column to the left; a gap means there is no direct neighbour.
                    Cell5 left = row.akby(index - 1);
                    if (left.Column == this.Column - 1)
                    {
                        CellStyle4 leftStyle = left.BuildFormula();
                        if (leftStyle.apaz() != null && (int) leftStyle.apba().aayy(PropertyKind3.Right).bbar() != 0)
                        {
                            if (createNew)
                            {
                                style = new CellStyle4(style.apbb());
                                createNew = false;
                            }
                            // The left border is taken unless the neighbour's column reports xus()
                            // true, in which case it is taken only if the style already has a
                            // nonzero border on some side.
                            if (!left.Workbook().lmx().agqj().arci(left.ColumnIndex()).xus()
                                || (style.apaz() != null
                                    && ((int) style.apba().aayy(PropertyKind3.Right).bbar() != 0
                                        || (int) style.apba().aayy(PropertyKind3.Left).bbar() != 0
                                        || (int) style.apba().aayy(PropertyKind3.Top).bbar() != 0
                                        || (int) style.apba().aayy(PropertyKind3.Bottom).bbar() != 0)))
                            {
                                style.apba().aayy(PropertyKind3.Left).bbas(leftStyle.apba().aayy(PropertyKind3.Right).bbar());
                                style.apba().aayy(PropertyKind3.Left).bban.gyx(leftStyle.apba().aayy(PropertyKind3.Right).bban);
                            }
                        }
                    }
                }
            }
        }

        if (this.Column != lastColumn && this.Column != 16383 && (style.apaz() == null || (int) style.apba().aayy(PropertyKind3.Right).bbar() == 0))
        {
            Cell5 right = null;
            // When the left block found the row, the right neighbour is the entry after the left
            // search position, and it is accepted only if its column is exactly Column + 1.
            if (row != null)
            {
                if (index >= 0)
                {
                    index++;
                    if (index < row.akbu())
                    {
                        right = row.akby(index);
                        if (right.Column != this.Column + 1)
                        {
                            right = null;
                        }
                    }
                }
                else
                {
                    // This branch searches afresh for Column + 1 and uses the entry it finds
                    // without the adjacency check made in the branch above.
                    index = row.akbx(this.Column + 1, 0, row.akbu() - 1);
                    if (index >= 0)
                    {
                        right = row.akby(index);
                    }
                }
            }
            else if (index < 0)
            {
                row = this.workbook.agoy().wbs(this.Row, true, false);
                if (row != null)
                {
                    index = row.akbx(this.Column + 1, 0, row.akbu() - 1);
                    if (index >= 0)
                    {
                        right = row.akby(index);
                    }
                }
            }
            if (right != null)
            {
                CellStyle4 rightStyle = right.BuildFormula();
                if (rightStyle.apaz() != null && (int) rightStyle.apba().aayy(PropertyKind3.Left).bbar() != 0)
                {
                    if (createNew)
                    {
                        style = new CellStyle4(style.apbb());
                        createNew = false;
                    }
                    // Same column-flag rule as for the left border.
                    if (!right.Workbook().lmx().agqj().arci(right.ColumnIndex()).xus()
                        || (style.apaz() != null
                            && ((int) style.apba().aayy(PropertyKind3.Right).bbar() != 0
                                || (int) style.apba().aayy(PropertyKind3.Left).bbar() != 0
                                || (int) style.apba().aayy(PropertyKind3.Top).bbar() != 0
                                || (int) style.apba().aayy(PropertyKind3.Bottom).bbar() != 0)))
                    {
                        style.apba().aayy(PropertyKind3.Right).bbas(rightStyle.apba().aayy(PropertyKind3.Left).bbar());
                        style.apba().aayy(PropertyKind3.Right).bban.gyx(rightStyle.apba().aayy(PropertyKind3.Left).bban);
                    }
                }
            }
        }
        return style;
    }

    /// <summary>
    /// ParseFormula receives the record already bound to this cell's slot and may return a
    /// different instance, which is the one returned here.
    /// </summary>
    public virtual CellStyle4 CreateResolvedRecord() {
        CellStyle4 style = new CellStyle4(this.workbook.agqe());
        style.apat(this.workbook.agqe(), this.ComputeSlot());
        style = this.ParseFormula(style, false);
        return style;
    }

    public CellStyle4 CreateRecord(bool resolve) {
        CellStyle4 style = new CellStyle4(this.workbook.agqe());
        style.apat(this.workbook.agqe(), this.ComputeSlot());
        if (resolve)
        {
            style = this.ParseFormula(style, false);
        }
        return style;
    }

    /// <summary>
    /// A null record only sets CompareResult to -1. Otherwise the cell's record is captured first,
    /// so each side comparison below is made against the record as it was when the method was
    /// entered.
    /// </summary>
    public virtual void MergeRecord(CellStyle4 style) {
        if (style == null)
        {
            this.CompareResult = -1;
            return;
        }
        CellStyle4 current = this.NewRecord();
        SheetContext3 context = this.workbook.agqe();
        // A record with no apbb() is first bound to this workbook's context before it is handed to
        // aayc.
        if (style.apbb() == null)
        {
            style.apat(context);
        }
        this.CompareResult = context.tdl().aayc(style);
        // Border spreading to neighbours happens only when the context setting zry() is true and
        // the record has some RecordKind.Any content; otherwise the merge stops after
        // CompareResult is set.
        if (!context.tby().afmz().zry())
        {
            return;
        }
        if (!style.apaq(RecordKind.Any))
        {
            return;
        }

        Cell5 neighbor;
        CellStyle4 neighborStyle;
        AttributeValue border;

        // A side is spread only when the record carries it and its border differs from the
        // captured one. Each neighbour gets the value on its facing side, here Right for this
        // Left, and is updated through its own Resolve.
        if (this.Column > 0 && style.apaq(RecordKind.Left) && !style.apba().aayy(PropertyKind3.Left).bbar(current.apba().aayy(PropertyKind3.Left)))
        {
            neighbor = this.workbook.agpi(this.Row, this.Column - 1);
            if (neighbor != null && neighbor.HasSlot())
            {
                neighborStyle = neighbor.NewRecord();
                border = style.apba().aayy(PropertyKind3.Left);
                neighborStyle.apba().aayy(PropertyKind3.Right).bbas(border.bbar());
                // A zero border value clears the neighbour's side, and in that case the bban part
                // is not copied, so the neighbour keeps its existing bban.
                if ((int) border.bbar() != 0)
                {
                    neighborStyle.apba().aayy(PropertyKind3.Right).bban.gyx(border.bban);
                }
                neighbor.Resolve(neighborStyle);
            }
        }

        if (this.Row > 0 && style.apaq(RecordKind.Top) && !style.apba().aayy(PropertyKind3.Top).bbar(current.apba().aayy(PropertyKind3.Top)))
        {
            neighbor = this.workbook.agpi(this.Row - 1, (int) this.Column);
            if (neighbor != null && neighbor.HasSlot())
            {
                neighborStyle = neighbor.NewRecord();
                border = style.apba().aayy(PropertyKind3.Top);
                neighborStyle.apba().aayy(PropertyKind3.Bottom).bbas(border.bbar());
                if ((int) border.bbar() != 0)
                {
                    neighborStyle.apba().aayy(PropertyKind3.Bottom).bban.gyx(border.bban);
                }
                neighbor.Resolve(neighborStyle);
            }
        }

        // 16383 and 1048575 are taken as the last column and row, so no neighbour is looked up
        // beyond them.
        if (this.Column < 16383 && style.apaq(RecordKind.Right) && !style.apba().aayy(PropertyKind3.Right).bbar(current.apba().aayy(PropertyKind3.Right)))
        {
            neighbor = this.workbook.agpi(this.Row, this.Column + 1);
            if (neighbor != null && neighbor.HasSlot())
            {
                neighborStyle = neighbor.NewRecord();
                border = style.apba().aayy(PropertyKind3.Right);
                neighborStyle.apba().aayy(PropertyKind3.Left).bbas(border.bbar());
                if ((int) border.bbar() != 0)
                {
                    neighborStyle.apba().aayy(PropertyKind3.Left).bban.gyx(border.bban);
                }
                neighbor.Resolve(neighborStyle);
            }
        }

        // Same pattern for the bottom edge: the cell below receives this record's Bottom border as
        // its Top.
        if (this.Row < 1048575 && style.apaq(RecordKind.Bottom) && !style.apba().aayy(PropertyKind3.Bottom).bbar(current.apba().aayy(PropertyKind3.Bottom)))
        {
            neighbor = this.workbook.agpi(this.Row + 1, (int) this.Column);
            if (neighbor != null && neighbor.HasSlot())
            {
                neighborStyle = neighbor.NewRecord();
                border = style.apba().aayy(PropertyKind3.Bottom);
                neighborStyle.apba().aayy(PropertyKind3.Top).bbas(border.bbar());
                if ((int) border.bbar() != 0)
                {
                    neighborStyle.apba().aayy(PropertyKind3.Top).bban.gyx(border.bban);
                }
                neighbor.Resolve(neighborStyle);
            }
        }
    }
}
