/*
 * Implements the part of BlockTable that writes values into cells and converts row heights and
 * column widths between points, inches, pixels and stored character widths. The SetValues
 * overloads check that the start row is in 0..1048575 and the start column is in 0..16383, trim
 * the input so it fits inside those limits, then write through GetCell(..., false).trl. Row
 * heights are kept on Row2 entries in nodes as twentieths of a point. Column widths are kept on
 * entries in blocks, or read from Cells().apxv when a column has no entry. Width conversions use
 * Settings().svv() for pixels per character and a fixed 5-pixel padding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

internal partial class BlockTable : IEnumerable
{
    /// <summary>
    /// The getter and setter pair both use the isProtected field; they have no other side effects.
    /// </summary>
    internal bool IsSuspended()
    {
        return isProtected;
    }

    internal void IsSuspended(bool value)
    {
        isProtected = value;
    }
    
    public void SetValues(double[,] A_0, int A_1, int A_2)
    {
        // This runs before the range checks, so it runs even when the call then throws.
        this.Settings().stw().aepa();

        if (A_1 < 0 || A_1 > 1048575)
            throw new ArgumentException("");
        if (A_2 < 0 || A_2 > 16383)
            throw new ArgumentException("");

        int lastColumn = A_0.GetUpperBound(1);
        int lastRow = A_0.GetUpperBound(0);

        // The upper bounds are inclusive indexes, so the block is trimmed to the last row.
        // Example: A_1 = 1048570 with 10 rows gives lastRow 9 → 5, so rows 1048570..1048575 are
        // written and the other source rows are skipped.
        if (A_1 + lastRow > 1048575)
        {
            lastRow = 1048575 - A_1;
        }
        if (A_2 + lastColumn > 16383)
        {
            lastColumn = 16383 - A_2;
        }

        for (int r = 0; r <= lastRow; r++)
        {
            for (int c = 0; c <= lastColumn; c++)
            {
                this.GetCell(A_1 + r, A_2 + c, false).trl(A_0[r, c]);
            }
        }
    }

    public void SetValues(double[] A_0, int A_1, int A_2, bool A_3)
    {
        this.Settings().stw().aepa();

        if (A_1 < 0 || A_1 > 1048575)
            throw new ArgumentException("");
        if (A_2 < 0 || A_2 > 16383)
            throw new ArgumentException("");

        int column = A_0.Length;

        // A_3 chooses the direction: true writes the array down one column, false writes it across
        // one row.
        if (A_3)
        {
            // The count is trimmed to the number of slots left, including the start slot. Example:
            // A_1 = 1048574 with 5 values leaves 2 writes.
            if (A_1 + column > 1048575)
                column = 1048575 - A_1 + 1;
            for (int i = 0; i < column; ++i)
                this.GetCell(A_1 + i, A_2, false).trl(A_0[i]);
        }
        else
        {
            if (A_2 + column > 16383)
                column = 16383 - A_2 + 1;

            for (int i = 0; i < column; ++i)
            {
                this.GetCell(A_1, A_2 + i, false).trl(A_0[i]);
            }
        }
    }

    private void WriteColumnCaptions(DataTable A_0, int A_1, int A_2, int A_3)
    {
        this.Settings().stw().aepa();

        // A_3 is a maximum count. It is lowered to the number of columns, so only columns that
        // exist are read.
        if (A_0.Columns.Count < A_3)
            A_3 = A_0.Columns.Count;
        for (int i = 0; i < A_3; i++)
        {
            string text = A_0.Columns[i].Caption;
            Cell2 xfcell = this.GetCell(A_1, (short)(A_2 + i), false);
            xfcell.trp(text);
        }
    }
    
    internal void RecordRange(int A_0, int A_1, int A_2, int A_3)
    {
        this.changeNotifier.lqi(this, A_0, A_1, A_2, A_3);
    }

    /// <summary>
    /// This overload always passes true as the fifth lqi argument and forwards A_4 as the sixth.
    /// </summary>
    internal void RecordRange(int A_0, int A_1, int A_2, int A_3, bool A_4)
    {
        this.changeNotifier.lqi(this, A_0, A_1, A_2, A_3, true, A_4);
    }

    internal void RecordRange(int A_0, int A_1, int A_2, int A_3, bool A_4, bool A_5)
    {
        this.changeNotifier.lqi(this, A_0, A_1, A_2, A_3, A_4, A_5);
    }

    internal void AddRecord(int A_0, int A_1, int A_2, int A_3)
    {
        this.changeNotifier.lqi(A_0, A_1, A_2, A_3);
    }

    internal void ResetRowHeight(int A_0)
    {
        ApplyRowHeight(A_0, 0.0);
    }

    /// <summary>
    /// The height is reset only when A_1 is false. ajbv(true) is set on the row from viy in both
    /// cases.
    /// </summary>
    internal void SetRowHidden(int A_0, bool A_1)
    {
        if (!A_1)
            ApplyRowHeight(A_0, 0.0);
        this.nodes.viy(A_0).ajbv(true);
    }

    internal void SetRowHeight(int A_0, double A_1)
    {
        this.ApplyRowHeight(A_0, A_1);
    }

    /// <summary>
    /// Converts pixels to points with A_1 * 72 / svy(). Example: 20 pixels with svy() = 96 gives 15
    /// points.
    /// </summary>
    public void SetRowHeightPixels(int A_0, int A_1)
    {
        double points = A_1 * 72f / this.Settings().svy();
        this.ApplyRowHeight(A_0, points);
    }

    public void SetRowHeightInches(int A_0, double A_1)
    {
        this.ApplyRowHeight(A_0, A_1 * 72.0);
    }

    public void ApplyRowHeight(int A_0, double A_1)
    {
        // The range is checked in points, before conversion. 409.5 points is 8190 twentieths,
        // which fits in the ushort.
        if (A_1 < 0.0 || A_1 > 409.5)
        {
            throw new SpreadsheetException2(ErrorCode2.ArgumentOutOfRange, "");
        }
        // Rounds to the nearest twentieth of a point. Example: 12.75 → 255.5 → 255.
        int num = (int)(A_1 * 20.0 + 0.5);
        ushort num2 = (ushort)num;
        // The call to nodes.viw is given true as its last argument, so the row entry is requested
        // even if none exists yet.
        Row2 xfcolinfo = this.nodes.viw(A_0, false, true);
        xfcolinfo.ajbm(num2);
        // A height of zero sets the ajbo flag. Any other height clears it, so a later non-zero
        // height undoes a zero one.
        if (A_1 == 0.0)
        {
            xfcolinfo.ajbo(true);
            return;
        }
        xfcolinfo.ajbo(false);
    }

    public double GetRowHeight(int A_0)
    {
        RangeHelper.babn(A_0);
        int num = this.nodes.vjb(A_0);
        // -1 means no row entry exists. The result then falls back to 0 when IsEditable() is true,
        // and to PointsPerUnit() otherwise.
        if (num != -1)
        {
            Row2 row = this.nodes.vix(num);
            // When ajbn() is true the row reports 0, whatever height is stored.
            if (!row.ajbn())
            {
                return (double)row.ajbz() / 20.0;
            }
            return 0.0;
        }
        if (this.IsEditable())
        {
            return 0.0;
        }
        return this.PointsPerUnit();
    }

    /// <summary>
    /// Returns a pixel height: points * stx() / 72, rounded. Example: 300 stored twentieths = 15
    /// points, and with stx() = 96 that gives 20 pixels. Row numbers outside the range, or rows
    /// with no entry, use PointsPerUnit().
    /// </summary>
    internal int MeasureRowHeight(int A_0)
    {
        if (A_0 < 0 || A_0 > 1048575)
        {
            return (int)(this.PointsPerUnit() * (double)this.Settings().stx() / 72.0 + 0.5);
        }
        int num = this.nodes.vjb(A_0);
        if (num != -1)
        {
            Row2 row = this.nodes.vix(num);
            return (int)((double)row.ajbz() / 20.0 * (double)this.Settings().stx() / 72.0 + 0.5);
        }
        return (int)(this.PointsPerUnit() * (double)this.Settings().stx() / 72.0 + 0.5);
    }

    internal void ResetColumnWidth(int A_0)
    {
        this.SetColumnWidth(A_0, 0.0);
    }

    public int GetColumnWidthPixels(int A_0)
    {
        double num = this.GetRowHeight(A_0);
        return (int)(num * (double)this.Settings().svy() / 72.0);
    }

    public double GetColumnWidthInches(int A_0)
    {
        double num = this.GetRowHeight(A_0);
        return num / 72.0;
    }

    /// <summary>
    /// Converts pixels to a character width. Below svv()+svw() pixels the width is a fraction of
    /// that size. At or above it, 5 padding pixels are removed and the rest is divided by svv(),
    /// rounded to hundredths. Example: svv() = 7, 64 pixels → 59*100/7 + 0.5 = 843 → 8.43.
    /// </summary>
    public void SetColumnWidthPixels(int A_0, int A_1)
    {
        int value = (int)this.Settings().svv();
        this.Settings().svu();
        int num = this.Settings().svw();
        double num2;
        if (A_1 < value + num)
        {
            num2 = 1.0 * (double)A_1 / (double)(value + num);
        }
        else
        {
            num2 = (double)((int)(((double)A_1 - 5.0) * 100.0 / (double)value + 0.5)) / 100.0;
        }
        this.SetColumnWidth(A_0, num2);
    }

    /// <summary>
    /// Works like SetColumnWidthPixels, but on the large-width path it caps the result at 255 so
    /// SetColumnWidth does not throw for wide pixel values.
    /// </summary>
    internal void SetColumnWidthClamped(int A_0, int A_1)
    {
        double num2;
        int value = (int)this.Settings().svv();
        this.Settings().svu();
        int num = this.Settings().svw();
        if (A_1 < value + num)
        {
            double num3 = 1.0 * (double)A_1 / (double)(value + num);
            this.SetColumnWidth(A_0, num3);
            return;
        }
        num2 = (double)((int)(((double)A_1 - 5.0) * 100.0 / (double)value + 0.5)) / 100.0;
        if (num2 > 255.0)
        {
            num2 = 255.0;
        }
        this.SetColumnWidth(A_0, num2);
    }

    /// <summary>
    /// Works like SetColumnWidthClamped, but it also applies the 255 cap on the fractional path.
    /// </summary>
    internal void SetColumnWidthBounded(int A_0, int A_1)
    {
        double num;
        double num2;
        int value = (int)this.Settings().svv();
        this.Settings().svu();
        int num3 = this.Settings().svw();
        if (A_1 < value + num3)
        {
            num = 1.0 * (double)A_1 / (double)(value + num3);
            if (num > 255.0)
            {
                num = 255.0;
            }
            this.SetColumnWidth(A_0, num);
            return;
        }
        num2 = (double)((int)(((double)A_1 - 5.0) * 100.0 / (double)value + 0.5)) / 100.0;
        if (num2 > 255.0)
        {
            num2 = 255.0;
        }
        this.SetColumnWidth(A_0, num2);
    }

    /// <summary>
    /// A_1 is multiplied by svy() and rounded to whole pixels. The pixel conversion then sets the
    /// width.
    /// </summary>
    public void SetColumnWidthScaled(int A_0, double A_1)
    {
        this.SetColumnWidthPixels(A_0, (int)((double)this.Settings().svy() * A_1 + 0.5));
    }

    public void SetColumnWidth(int A_0, double A_1)
    {
        double num;
        int num2;
        int num3;
        if (A_1 < 0.0 || A_1 > 255.0)
        {
            throw new SpreadsheetException2(ErrorCode2.ArgumentOutOfRange, "");
        }
        // Widths of 1 or more are snapped to a whole pixel count and back. Example: svv() = 7,
        // width 8.43 → (9.43*7 + 5 + 0.5) = 71 pixels → (71-5-7)*100/7 rounded = 843 → 8.43.
        if (A_1 >= 1.0)
        {
            num = this.Settings().svv();
            num2 = 5;
            num3 = (int)((A_1 + 1.0) * num + (double)num2 + 0.5);
            A_1 = (double)((int)(((double)num3 - (double)num2 - num) * 100.0 / num + 0.5)) / 100.0;
        }
        else
        {
            // Widths below 1 scale linearly over svv()+5 pixels. Example: 0.5 with svv() = 7 → 6
            // pixels → 6*100/12 = 50 → 0.50.
            num = (double)this.Settings().svv();
            num3 = (int)(A_1 * (num + 5.0) + 0.5);
            A_1 = (double)((int)((double)num3 * 100.0 / (num + 5.0) + 0.5)) / 100.0;
        }
        this.blocks.apyb(A_0).xbq(A_1);
    }

    internal int MeasureColumnSpan(int A_0)
    {
        RangeHelper.babo(A_0);

        // Starts from the apxv default with true as its second argument. A stored block entry for
        // the column replaces it.
        double num = this.Cells().apxv(A_0, true);
        int num2 = this.blocks.apyd(A_0);
        if (num2 != -1)
        {
            Cursor cursor = this.blocks.apxy(num2);
            num = cursor.xbq();
        }
        // Widths above 1 become svv() pixels per character plus 5 padding pixels. Example: 8.43
        // with svv() = 7 → 59 + 5 = 64 pixels.
        if (num > 1.0)
        {
            int num3 = (int)(num * (double)this.Settings().svv() + 0.5);
            int num4 = 5;
            return num3 + num4;
        }
        return (int)(num * ((double)this.Settings().svv() + 5.0) + 0.5);
    }

    public int MeasureColumnScaled(int A_0)
    {
        RangeHelper.babo(A_0);
        double num = this.ComputeColumnSize(A_0);
        // The pixel result is scaled by 1.05 only when the calculation mode is Manual. Example: 64
        // pixels → 67.
        double num2 = this.bucket.lkj() == CalcMode.Manual ? 1.05 : 1.0;
        if (num > 1.0)
        {
            int num3 = (int)(num * (double)this.Settings().svv() + 0.5);
            int num4 = 5;
            return (int)((double)(num3 + num4) * num2 + 0.5);
        }
        int num5 = (int)(num * ((double)this.Settings().svv() + 5.0) + 0.5);
        return (int)((double)num5 * num2 + 0.5);
    }

    public double GetRowHeightInches(int A_0)
    {
        return (double)this.MeasureRowAutoHeight(A_0) / (double)this.Settings().svy();
    }

    public int MeasureRowAutoHeight(int A_0)
    {
        int num = this.ComputeColumnWidth2(A_0);
        CellContent defaultFont = (CellContent)this.Settings().svi()[0];
        string fontName = defaultFont.wwl();
        int num2;
        bool bold;
        if (defaultFont.wwm())
        {
            bold = false;
        }
        else
        {
            bold = !defaultFont.wwk();
        }
        num2 = defaultFont.wxa();
        int dpiY = this.Settings().stx(this.Owner().liw()).lji().vol();

        return num;
    }

    public int ComputeColumnWidth(int A_0)
    {
        int result = this.ComputeColumnWidth2(A_0);

        return result;
    }

    public double ComputeColumnWidthInches(int A_0)
    {
        double result = (double)ComputeColumnWidth(A_0) / (double)Settings().svy();

        return result;
    }
    
    /// <summary>
    /// Uses the same pixel formula as MeasureColumnSpan, but the width comes from
    /// ComputeColumnSize, which also returns 0 for entries whose xbw() is true.
    /// </summary>
    public int ComputeColumnWidth2(int A_0)
    {
        RangeHelper.babo(A_0);
        double num2 = this.ComputeColumnSize(A_0);
        if (num2 > 1.0)
        {
            int num3 = (int)(num2 * (double)this.Settings().svv() + 0.5);
            int num4 = 5;
            return num3 + num4;
        }
        return (int)(num2 * ((double)this.Settings().svv() + 5.0) + 0.5);
    }

    public double ComputeColumnSize(int A_0)
    {
        Cursor cursor = default(Cursor);
        RangeHelper.babo(A_0);
        int num = this.blocks.apyd(A_0);
        if (num != -1)
        {
            cursor = this.blocks.apxy(num);
            if (cursor.xbw())
            {
                return 0.0;
            }
            return cursor.xbq();
        }
        else
        {
            return this.Cells().apxv(A_0, false);
        }
    }

    internal ChangeNotifier Recorder()
    {
        return this.changeNotifier;
    }

    internal WorkbookContext2 Settings()
    {
        return this.bucket.lho();
    }

    /// <summary>
    /// Returns ajbd of the first row entry in nodes order whose ajbl() is true. Returns 0 when no
    /// entry qualifies or nodes is empty.
    /// </summary>
    public int Count2()
    {
        for (int i = 0; i < this.nodes.Count; i++)
        {
            Row2 row = this.nodes.vix(i);
            if (row.ajbl())
            {
                return row.ajbd;
            }
        }
        return 0;
    }

    public int RowLimit()
    {
        return (int)this.nodes.vjf();
    }

    public int ColumnLimit()
    {
        return (int)this.nodes.viw();
    }

    public int FindLastRow()
    {
        // -1 marks that no value has been seen yet. Across rows whose ajbl() is true, the smallest
        // trz() of each row's first cell is kept. The result is 0 when none qualify.
        int num = -1;
        for (int i = 0; i < this.nodes.Count; i++)
        {
            Row2 xfcolinfo = this.nodes.vix(i);
            if (xfcolinfo.ajbl())
            {
                Cell2 xfcell = xfcolinfo.ajbq(0);
                if (xfcell.trz() < num || num < 0)
                {
                    num = xfcell.trz();
                }
            }
        }
        if (num < 0)
        {
            return 0;
        }
        return num;
    }
    
    public int IsHiddenRow(int A_0)
    {
        int result = this.FindEntryIndex(A_0);

        return result;
    }
}
