/*
 * Reads a cell's value as a double, float or bool, throwing a type-mismatch FormulaException when
 * the stored value has another type. It also builds format records from the book's collection and
 * this cell's index, and keeps borders consistent between touching cells. BuildRecord fills each
 * empty edge of a format from the facing edge of the adjacent cell, for cells that are not on the
 * edge of the given range. UpdateFrom stores a new format and then copies each of its changed
 * edges onto the facing edge of any neighbour that already has an index.
 */
using System;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial class Cell3
{
    public double NumericValue()
    {
        // A CellRecord7 wrapper is unwrapped to its aezi value first, so the type checks below act
        // on the inner value.
        object value = CellValue;
        if (value is CellRecord7)
        {
            value = ((CellRecord7)value).aezi;
        }
        if (value == null)
        {
            throw new FormulaException(ErrorCode3.TypeMismatch, RecordTableEnumerator.b("Ƽ纽", 1) + GetCellName());
        }
        if (value is int)
        {
            return (int)value;
        }
        if (value is double)
        {
            return (double)value;
        }
        if (value is DateTime)
        {
            // A DateTime becomes a number through DateConverter3, using a setting read from the
            // book's options. The same date can therefore give different numbers in different
            // books.
            return DateConverter3.atxt((DateTime)value, Book.afpv().srt().aemp().yuc());
        }
        throw new FormulaException(ErrorCode3.TypeMismatch, RecordTableEnumerator.b("Ƽ纽", 1) + GetCellName());
    }

    public float FloatValue()
    {
        double num = NumericValue();
        // The bounds are the float maximum and its negative, and both comparisons are strict. A
        // value exactly at the limit, an infinity or NaN fails the test and throws.
        if (num < 3.4028234663852886E+38 && num > -3.4028234663852886E+38)
        {
            return (float)num;
        }
        throw new FormulaException(ErrorCode3.TypeMismatch, RecordTableEnumerator.b("欤", 10));
    }

    public bool BoolValue()
    {
        object value = CellValue;
        if (value is CellRecord7)
        {
            value = ((CellRecord7)value).aezi;
        }
        if (value == null)
        {
            throw new FormulaException(ErrorCode3.TypeMismatch, RecordTableEnumerator.b("Ҽ纼", 19) + GetCellName());
        }
        if (value is bool)
        {
            return (bool)value;
        }
        throw new FormulaException(ErrorCode3.TypeMismatch, RecordTableEnumerator.b("Ҽ纼", 19) + GetCellName());
    }

    internal void Rebuild()
    {
        // Only non-string values have their text regenerated from FormatValue. String cells keep
        // the text they already have.
        if (GetValueKind() != CellKind3.String)
        {
            SetText2(FormatValue());
        }
    }

    internal CellFormat7 CreateRecord()
    {
        CellFormat7 format = new CellFormat7(Book.afpv());
        format.anvj(Book.afpv(), ComputeIndex());
        return format;
    }

    internal CellFormat7 BuildRecord(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        CellFormat7 format = new CellFormat7(Book.afpv());
        format.anvj(Book.afpv(), ComputeIndex());
        return BuildRecord(format, firstRow, firstColumn, lastRow, lastColumn, false);
    }

    /// <summary>
    /// When shared is true, the format may be used elsewhere. It is cloned through anvp() before
    /// the first change, and shared is then cleared so that it is cloned only once. Each side is
    /// filled only when its own border is absent, meaning anvg() is null or the side's width is 0.
    /// </summary>
    private CellFormat7 BuildRecord(CellFormat7 format, int firstRow, int firstColumn, int lastRow, int lastColumn, bool shared)
    {
        // The top edge is skipped for the range's first row and for row 0, which has nothing above
        // it. The bottom border of the cell above then becomes this cell's top border: azrg copies
        // the width and gxn copies the colour.
        if (Row != firstRow && Row != 0 && (format.anvg() == null || format.anvo().aado(FieldId.Top).azri() == 0))
        {
            CellCursor previousRow = Book.afon().vgq(Row - 1, true, false);
            if (previousRow != null && !previousRow.aizf())
            {
                Cell3 above = previousRow.aizo(Column);
                if (above != null)
                {
                    CellFormat7 aboveFormat = above.CurrentCell();
                    if (aboveFormat.anvg() != null && aboveFormat.anvo().aado(FieldId.Bottom).azri() != 0)
                    {
                        if (shared)
                        {
                            format = new CellFormat7(format.anvp());
                            shared = false;
                        }
                        format.anvo().aado(FieldId.Top).azrg(aboveFormat.anvo().aado(FieldId.Bottom).azri());
                        format.anvo().aado(FieldId.Top).azrd.gxn(aboveFormat.anvo().aado(FieldId.Bottom).azrd);
                    }
                }
            }
        }

        // The code treats 1048575 as the last row, so no row below it is looked up.
        if (Row != lastRow && Row != 1048575 && (format.anvg() == null || format.anvo().aado(FieldId.Bottom).azri() == 0))
        {
            CellCursor nextRow = Book.afon().vgq(Row + 1, true, false);
            if (nextRow != null && !nextRow.aizf())
            {
                Cell3 below = nextRow.aizo(Column);
                if (below != null)
                {
                    CellFormat7 belowFormat = below.CurrentCell();
                    if (belowFormat.anvg() != null && belowFormat.anvo().aado(FieldId.Top).azri() != 0)
                    {
                        if (shared)
                        {
                            format = new CellFormat7(format.anvp());
                            shared = false;
                        }
                        format.anvo().aado(FieldId.Bottom).azrg(belowFormat.anvo().aado(FieldId.Top).azri());
                        format.anvo().aado(FieldId.Bottom).azrd.gxn(belowFormat.anvo().aado(FieldId.Top).azrd);
                    }
                }
            }
        }

        // cells and index are kept after the left-side search so that the right-side lookup can
        // reuse them instead of searching the row again.
        CellCursor cells = null;
        int index = -1;
        if (Column != firstColumn && Column != 0 && (format.anvg() == null || format.anvo().aado(FieldId.Left).azri() == 0))
        {
            cells = Book.afon().vgq(Row, true, false);
            if (cells == null)
            {
                // A missing row is recorded as index 0. The right-side code then neither fetches
                // the row again nor finds a right neighbour, so the method returns the format
                // unchanged.
                index = 0;
            }
            else
            {
                // The row's cells are searched from position 0 to the last position for this
                // column. The entry just before the result is only used if its column is exactly
                // Column - 1, so a gap leaves the left edge alone.
                index = cells.aize(Column, 0, cells.aizb() - 1);
                if (index > 0)
                {
                    Cell3 left = cells.aizi(index - 1);
                    if (left.Column == Column - 1)
                    {
                        CellFormat7 leftFormat = left.CurrentCell();
                        if (leftFormat.anvg() != null && leftFormat.anvo().aado(FieldId.Right).azri() != 0)
                        {
                            if (shared)
                            {
                                format = new CellFormat7(format.anvp());
                                shared = false;
                            }
                            // The edge is copied when wzq() is false for the neighbour's column
                            // entry, or when this format already has a border on any side. It is
                            // not copied when wzq() is true and this format has no borders at all.
                            if (!left.tpk().lfm().afqa().apvt(left.Column2()).wzq()
                                || (format.anvg() != null
                                    && (format.anvo().aado(FieldId.Right).azri() != 0
                                        || format.anvo().aado(FieldId.Left).azri() != 0
                                        || format.anvo().aado(FieldId.Top).azri() != 0
                                        || format.anvo().aado(FieldId.Bottom).azri() != 0)))
                            {
                                format.anvo().aado(FieldId.Left).azrg(leftFormat.anvo().aado(FieldId.Right).azri());
                                format.anvo().aado(FieldId.Left).azrd.gxn(leftFormat.anvo().aado(FieldId.Right).azrd);
                            }
                        }
                    }
                }
            }
        }

        // The method stops here for the range's last column, for column 16383 (beyond which no
        // column is looked up), or when a right border is already set.
        if (Column == lastColumn || Column == 16383 || (format.anvg() != null && format.anvo().aado(FieldId.Right).azri() != 0))
        {
            return format;
        }

        Cell3 right = null;
        // The row is fetched again only if the left side never looked it up, which happens when
        // index is still -1.
        if (cells == null && index < 0)
        {
            cells = Book.afon().vgq(Row, true, false);
        }
        if (cells != null)
        {
            if (index >= 0)
            {
                // If the left search returned a position, the next entry is checked as the right
                // neighbour. For example, a result of 4 checks entry 5 and keeps it only if its
                // column is Column + 1.
                index++;
                if (index < cells.aizb())
                {
                    right = cells.aizi(index);
                    if (right.Column != Column + 1)
                    {
                        right = null;
                    }
                }
            }
            else
            {
                // When no usable position exists from the left search, the row is searched
                // directly for Column + 1.
                index = cells.aize(Column + 1, 0, cells.aizb() - 1);
                if (index >= 0)
                {
                    right = cells.aizi(index);
                }
            }
        }
        if (right == null)
        {
            return format;
        }

        CellFormat7 rightFormat = right.CurrentCell();
        if (rightFormat.anvg() == null || rightFormat.anvo().aado(FieldId.Left).azri() == 0)
        {
            return format;
        }
        // shared is not cleared after this clone because no later step changes the format again.
        if (shared)
        {
            format = new CellFormat7(format.anvp());
        }
        // The same wzq rule as on the left side decides whether the right neighbour's left edge is
        // copied onto this cell's right edge.
        if (!right.tpk().lfm().afqa().apvt(right.Column2()).wzq()
            || (format.anvg() != null
                && (format.anvo().aado(FieldId.Right).azri() != 0
                    || format.anvo().aado(FieldId.Left).azri() != 0
                    || format.anvo().aado(FieldId.Top).azri() != 0
                    || format.anvo().aado(FieldId.Bottom).azri() != 0)))
        {
            format.anvo().aado(FieldId.Right).azrg(rightFormat.anvo().aado(FieldId.Left).azri());
            format.anvo().aado(FieldId.Right).azrd.gxn(rightFormat.anvo().aado(FieldId.Left).azrd);
        }
        return format;
    }

    public virtual CellFormat7 BuildDefaultRecord()
    {
        CellFormat7 format = new CellFormat7(Book.afpv());
        format.anvj(Book.afpv(), ComputeIndex());
        // The fresh format is passed through FindCell, which is the step EnsureRecord only takes
        // when resolve is true.
        return FindCell(format, false);
    }

    public CellFormat7 EnsureRecord(bool resolve)
    {
        CellFormat7 format = new CellFormat7(Book.afpv());
        format.anvj(Book.afpv(), ComputeIndex());
        if (resolve)
        {
            format = FindCell(format, false);
        }
        return format;
    }

    public virtual void UpdateFrom(CellFormat7 format)
    {
        // A null format clears the cell's index to -1, and no neighbour is updated.
        if (format == null)
        {
            Index = -1;
            return;
        }
        // The current format is captured before Index is reassigned, so it still reflects the old
        // format. The side comparisons below depend on that order.
        CellFormat7 current = CreateRecord();
        RowCollection rows = Book.afpv();
        if (format.anvp() == null)
        {
            format.anvj(rows);
        }
        // The cell's Index becomes the value aacm returns for the format in the book's collection.
        // Neighbour syncing then runs only if the book option yvt() is set and the format has the
        // Border flag.
        Index = rows.std().aacm(format);
        if (!rows.srt().aemp().yvt())
        {
            return;
        }
        if (!format.anvj(ColorFlag.Border))
        {
            return;
        }

        Cell3 neighbor;
        CellFormat7 neighborFormat;
        FieldHandle border;

        // A side is pushed to the neighbour only when its flag is set and azrg reports it differs
        // from the old format's side. The guards on Column and Row keep the neighbour lookup
        // inside the grid.
        if (Column > 0 && format.anvj(ColorFlag.LeftBorder) && !format.anvo().aado(FieldId.Left).azrg(current.anvo().aado(FieldId.Left)))
        {
            neighbor = Book.afoi(Row, Column - 1);
            // Only neighbours that already have an index are updated, so blank positions never
            // gain a format.
            if (neighbor != null && neighbor.HasIndex())
            {
                neighborFormat = neighbor.CreateRecord();
                border = format.anvo().aado(FieldId.Left);
                neighborFormat.anvo().aado(FieldId.Right).azrg(border.azri());
                // The width is always copied, even when it is 0, but the colour is copied only for
                // a nonzero width. Removing a border therefore clears the neighbour's width
                // without touching its colour.
                if (border.azri() != 0)
                {
                    neighborFormat.anvo().aado(FieldId.Right).azrd.gxn(border.azrd);
                }
                // Measure applies the adjusted format to the neighbour.
                neighbor.Measure(neighborFormat);
            }
        }

        if (Row > 0 && format.anvj(ColorFlag.TopBorder) && !format.anvo().aado(FieldId.Top).azrg(current.anvo().aado(FieldId.Top)))
        {
            neighbor = Book.afoi(Row - 1, Column);
            if (neighbor != null && neighbor.HasIndex())
            {
                neighborFormat = neighbor.CreateRecord();
                border = format.anvo().aado(FieldId.Top);
                neighborFormat.anvo().aado(FieldId.Bottom).azrg(border.azri());
                if (border.azri() != 0)
                {
                    neighborFormat.anvo().aado(FieldId.Bottom).azrd.gxn(border.azrd);
                }
                neighbor.Measure(neighborFormat);
            }
        }

        if (Column < 16383 && format.anvj(ColorFlag.RightBorder) && !format.anvo().aado(FieldId.Right).azrg(current.anvo().aado(FieldId.Right)))
        {
            neighbor = Book.afoi(Row, Column + 1);
            if (neighbor != null && neighbor.HasIndex())
            {
                neighborFormat = neighbor.CreateRecord();
                border = format.anvo().aado(FieldId.Right);
                neighborFormat.anvo().aado(FieldId.Left).azrg(border.azri());
                if (border.azri() != 0)
                {
                    neighborFormat.anvo().aado(FieldId.Left).azrd.gxn(border.azrd);
                }
                neighbor.Measure(neighborFormat);
            }
        }

        // The bottom edge is mirrored onto the top of the cell below, following the same rules as
        // the other three sides.
        if (Row < 1048575 && format.anvj(ColorFlag.BottomBorder) && !format.anvo().aado(FieldId.Bottom).azrg(current.anvo().aado(FieldId.Bottom)))
        {
            neighbor = Book.afoi(Row + 1, Column);
            if (neighbor != null && neighbor.HasIndex())
            {
                neighborFormat = neighbor.CreateRecord();
                border = format.anvo().aado(FieldId.Bottom);
                neighborFormat.anvo().aado(FieldId.Top).azrg(border.azri());
                if (border.azri() != 0)
                {
                    neighborFormat.anvo().aado(FieldId.Top).azrd.gxn(border.azrd);
                }
                neighbor.Measure(neighborFormat);
            }
        }
    }
}
