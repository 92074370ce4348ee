/*
 * Reports a cell state's row and column bounds, moves it, and exposes boolean and string
 * properties as getter/setter method pairs. The bounds methods build CellRange4 values from stored
 * coordinate fields; GetViewport and GetSelectionBounds first call Initialize while Closed is
 * false, and GetFullExtent combines their results. Most flags are single bits held in CellStore or
 * Dependents, while others map straight onto fields, some under another name or inverted.
 * ApplyValueKind stores a ChartKind, sets Closed back to false so the next bounds query
 * reinitializes, and adjusts styles and columns to suit that kind.
 */
using System;

internal partial class CellState
{
    internal int RowCount()
    {
        // A null ColumnGroups counts as zero rather than throwing; ColumnCount2 treats a null
        // ColumnList the same way.
        if (ColumnGroups == null)
        {
            return 0;
        }
		return ColumnGroups.Count;
    }

    internal int ColumnCount2()
    {
        if (ColumnList == null)
        {
            return 0;
        }
		return ColumnList.Count;
    }

    public CellRange4 GetViewport()
    {
        if (!Closed)
        {
            Initialize();
        }
        // LastRow is one less than ColumnIndex, so ColumnIndex itself is the first row past this
        // range. GetFullExtent relies on that.
        CellRange4 s = new CellRange4();
        s.adcy = BaseRow;
        s.LastRow = ColumnIndex - 1;
        s.adda = ColumnCount;
        s.LastColumn = ColumnWidth;
        return s;
    }

    public CellRange4 GetSelectionBounds()
    {
        if (!Closed)
        {
            Initialize();
        }
        CellRange4 result = default(CellRange4);
        // With no entries in Columns() the start row is ColumnIndex, the same row GetFullExtent
        // starts from; otherwise FrozenRows is used.
        if (Columns().aplo() == 0)
        {
            result.adcy = ColumnIndex;
        }
        else
        {
            result.adcy = FrozenRows;
        }
        result.adda = FirstColumn;
        // The last column is ColumnCount - 1 only when that still leaves it at or after
        // FirstColumn. For example, FirstColumn 2 and ColumnCount 5 give 4, but ColumnCount 2
        // stays 2.
        if (ColumnCount > FirstColumn)
        {
            result.LastColumn = ColumnCount - 1;
        }
        else
        {
            result.LastColumn = ColumnCount;
        }
        result.LastRow = EndRow;
        return result;
    }

    public CellRange4 GetFullExtent()
    {
        CellRange4 viewport = GetViewport();
        CellRange4 selection = GetSelectionBounds();
        CellRange4 result = new CellRange4();
        // The result starts at viewport.LastRow + 1, which works out to ColumnIndex. Its column
        // range comes from the viewport and its last row from the selection bounds. Both calls may
        // run Initialize.
        result.adcy = viewport.LastRow + 1;
        result.adda = viewport.adda;
        result.LastRow = selection.LastRow;
        result.LastColumn = viewport.LastColumn;
        return result;
    }

    public CellRange4 LoadBounds()
    {
        CellRange4 result = default(CellRange4);
        if (HasEntries())
        {
            // The first blob must hold at least 14 bytes: bounds are read as unsigned 16-bit
            // values at byte offsets 4, 6, 8 and 12, using the platform's byte order.
            byte[] array = (byte[])Blobs[0];
            result.adcy = (int)BitConverter.ToUInt16(array, 4);
            result.LastRow = (int)BitConverter.ToUInt16(array, 6);
            result.adda = (int)BitConverter.ToUInt16(array, 8);
            result.LastColumn = (int)BitConverter.ToUInt16(array, 12);
            return result;
        }
        // Without stored entries, an Editor is run first when the state is locked and
        // Container.akzu is set. The bounds are then read from the fields, so they reflect
        // anything asjk changed.
        if (GetLocked() && Container.akzu != null)
        {
            Editor editor = new Editor(this);
            editor.asjk();
        }
        result.adcy = BaseRow;
        result.adda = FirstColumn;
        result.LastRow = EndRow;
        result.LastColumn = ColumnWidth;
        return result;
    }

    public CellRange4 GetOffsetBounds()
    {
        // The margin is 2 when CellStore.booleans is empty, otherwise its count plus one. The
        // start row is BaseRow minus that margin, clamped to zero. Example: BaseRow 10 with 3
        // entries gives 10 - 4 = 6; BaseRow 2 with none gives 0.
        int num = 2;
        if (CellStore.booleans.aplo() != 0)
        {
            num = CellStore.booleans.aplo() + 1;
        }
        int num2 = BaseRow - num;
        if (num2 > 0)
        {
            num = num2;
        }
        else
        {
            num = 0;
        }
        CellRange4 bounds = LoadBounds();
        bounds.adcy = num;
        return bounds;
    }

    public void MoveTo(int row, int column)
    {
        // Both coordinates are validated before any field changes, so a rejected move leaves the
        // state untouched.
        SpreadsheetMetrics.ValidateRowNumber(row);
        SpreadsheetMetrics.ValidateColumnIndex(column);
        // Every stored row and column field shifts by the same delta, which keeps the size of the
        // range. Example: BaseRow 5 moved to row 8 adds 3 to ColumnIndex, FrozenRows and EndRow.
        // Column deltas are narrowed to short, matching FirstColumn.
        int num = row - BaseRow;
        short num2 = (short)(column - FirstColumn);
        BaseRow = row;
        FirstColumn = (short)column;
        ColumnIndex += num;
        FrozenRows += num;
        ColumnCount += (int)num2;
        ColumnWidth += (int)num2;
        EndRow += num;
    }

    public void MoveToAddress(string address)
    {
        int num = 0;
        int num2 = 0;
        // The address is parsed into a row and a column, and the move itself goes through MoveTo
        // so the same validation applies.
        DateConverter3.atxt(address, out num, out num2);
        MoveTo(num, num2);
    }

    public bool IsInvalidated()
    {
		// Bits 1, 2 and 8 of CellStore's flags back IsInvalidated, IsModified and IsProtected2.
		// The Dependents bits 1 to 128 back a separate set of properties.
		return CellStore.HasFlag(1);
    }

    public void IsInvalidated(bool value)
    {
        CellStore.SetFlag(value, 1);
    }

    public bool IsSelected()
    {
        return HasFilter;
    }

    public void IsSelected(bool value)
    {
        // Selecting also sets IsDirty and IsLocked, while deselecting clears only HasFilter and
        // leaves those two as they were.
        if (value)
        {
            IsDirty = true;
            IsLocked = true;
		}
        HasFilter = value;
    }

    public bool IsModified()
    {
        return CellStore.HasFlag(2);
    }

    public void IsModified(bool value)
    {
        CellStore.SetFlag(value, 2);
    }

    public bool IsArchived()
    {
        return Dependents.akxv(64);
    }

    public void IsArchived(bool value)
    {
        Dependents.akxv(value, 64);
    }

    public string Comment()
    {
        // A null akxk reads as an empty string; Label and Format treat akxj and akxd the same way.
        // The setters store the value as given, null included.
        if (Dependents.akxk == null)
        {
            return "";
        }
        return Dependents.akxk;
    }

    public void Comment(string value)
    {
        Dependents.akxk = value;
    }

    public bool IsExported()
    {
        return Dependents.akxv(32);
    }

    public void IsExported(bool value)
    {
        Dependents.akxv(value, 32);
    }

    public string Label()
    {
        if (Dependents.akxj == null)
        {
            return "";
        }
        return Dependents.akxj;
    }

    public void Label(string value)
    {
        Dependents.akxj = value;
    }

    public bool IsProtected2()
    {
        return CellStore.HasFlag(8);
    }

    public void IsProtected2(bool value)
    {
        CellStore.SetFlag(value, 8);
        // Clearing this flag also reapplies ChartKind.set_1. That kind falls outside every style
        // case in ApplyValueKind, so styles stay as they are, but Closed is reset.
        if (!value)
        {
            ApplyValueKind(ChartKind.set_1);
        }
    }

    internal bool IsNumericValue()
    {
        // The value kinds set_0, set_1 and set_12 through set_21 count as numeric; every other
        // kind returns false.
        ChartKind kind = Computer.akxg();
        switch (kind)
        {
            case ChartKind.set_0:
            case ChartKind.set_1:
            case ChartKind.set_12:
            case ChartKind.set_13:
            case ChartKind.set_14:
            case ChartKind.set_15:
            case ChartKind.set_16:
            case ChartKind.set_17:
            case ChartKind.set_18:
            case ChartKind.set_19:
            case ChartKind.set_20:
            case ChartKind.set_21:
                return true;
        }
        return false;
    }

    internal void SetValueKind(ChartKind value)
    {
        // Unlike ApplyValueKind, this only stores the kind: Closed, styles and columns are left
        // unchanged.
        Computer.akxe(value);
    }

    public ChartKind GetValueKind()
    {
        return Computer.akxg();
    }

    public void ApplyValueKind(ChartKind value)
    {
        // Clearing Closed makes the next GetViewport or GetSelectionBounds call Initialize again.
        Closed = false;
        Computer.akxe(value);
        for (int i = 0; i < Values().aplo(); i++)
        {
            StyleSet style = Values().aplp(i).qbv;
            // Each entry in Values() gets its style's vhc set from the kind. Kinds with no case,
            // such as set_0, set_1, set_17 or set_19, change nothing. The column updates run once
            // per entry.
            switch (value)
            {
                case ChartKind.set_2:
                case ChartKind.set_4:
                case ChartKind.set_10:
                    style.vhc = 160;
                    // Only the first column is marked, and only when there are at least two
                    // columns.
                    if (Columns().aplo() > 1)
                    {
                        Columns().aplp(0).qdy(true);
                    }
                    break;
                case ChartKind.set_3:
                case ChartKind.set_9:
                    style.vhc = 32;
                    if (Columns().aplo() > 1)
                    {
                        Columns().aplp(0).qdy(true);
                    }
                    break;
                case ChartKind.set_5:
                case ChartKind.set_6:
                case ChartKind.set_8:
                    style.vhc = 32;
                    // Every column except the last is marked; with zero or one column the loop
                    // does not run.
                    for (int j = 0; j < Columns().aplo() - 1; j++)
                    {
                        Columns().aplp(j).qdy(true);
                    }
                    break;
                case ChartKind.set_7:
                case ChartKind.set_11:
                    style.vhc = 160;
                    for (int j = 0; j < Columns().aplo() - 1; j++)
                    {
                        Columns().aplp(j).qdy(true);
                    }
                    break;
                case ChartKind.set_12:
                case ChartKind.set_13:
                case ChartKind.set_14:
                case ChartKind.set_15:
                case ChartKind.set_16:
                case ChartKind.set_18:
                    style.vhc = 0;
                    if (Columns().aplo() > 1)
                    {
                        Columns().aplp(0).qdy(true);
                    }
                    break;
            }
        }
    }

    public bool AllSelected()
    {
        return IsInitialized;
    }

    public void AllSelected(bool value)
    {
        IsInitialized = value;
        // The value is passed to every column through qdy, so later per-column changes can make
        // the columns differ from IsInitialized.
        for (int i = 0; i < Columns().aplo(); i++)
        {
            Columns().aplp(i).qdy(value);
        }
    }

    public bool IsSystem()
    {
        return Dependents.akxv(16);
    }

    public void IsSystem(bool value)
    {
        Dependents.akxv(value, 16);
    }

    public bool IsSealed()
    {
        return Dependents.akxv(8);
    }

    public void IsSealed(bool value)
    {
        Dependents.akxv(value, 8);
    }

    public bool IsWrapped()
    {
        return CanFilter;
    }

    public void IsWrapped(bool value)
    {
        CanFilter = value;
    }

    public bool IsIndexed()
    {
        return Dependents.akxv(2);
    }

    public void IsIndexed(bool value)
    {
        Dependents.akxv(value, 2);
    }

    public bool IsCached()
    {
        return Dependents.akxv(4);
    }

    public void IsCached(bool value)
    {
        Dependents.akxv(value, 4);
    }

    public bool IsTemporary()
    {
        return isLoaded;
    }

    public void IsTemporary(bool value)
    {
        isLoaded = value;
    }

    public bool IsReserved()
    {
        return Dependents.akxv(1);
    }

    public void IsReserved(bool value)
    {
        Dependents.akxv(value, 1);
    }

    public bool IsTemplate()
    {
        return Dependents.akxv(128);
    }

    public void IsTemplate(bool value)
    {
        Dependents.akxv(value, 128);
    }

    public string Format()
    {
        if (Computer.akxd == null)
        {
            return "";
        }
        return Computer.akxd;
    }

    public void Format(string value)
    {
        Computer.akxd = value;
    }

    public bool IsGlobal()
    {
        // This reads bit 64 through akxu, which is a different accessor from the akxv bit 64
        // behind IsArchived.
        return Dependents.akxu(64);
    }

    public void IsGlobal(bool value)
    {
        Dependents.akxu(value, 64);
    }

    public bool IsLinked()
    {
        return CanEdit;
    }

    public void IsLinked(bool value)
    {
        CanEdit = value;
    }

    public WindowState GetWindowState()
    {
        if (Container != null)
        {
            // Zero maps to set_2, anything above 32500 to set_1, and everything else, including a
            // missing Container, to set_0.
            if (Container.alai == 0)
            {
                return WindowState.set_2;
            }
            if (Container.alai > 32500)
            {
                return WindowState.set_1;
            }
            return WindowState.set_0;
        }
        return WindowState.set_0;
    }

    public void SetWindowState(WindowState value)
    {
        if (Container != null)
        {
            // The values written round-trip through GetWindowState: 0 reads back as set_2, 1048576
            // (above 32500) as set_1, and -1 as set_0. With no Container the call does nothing.
            switch (value)
            {
                case WindowState.set_2:
                    Container.alai = 0;
					return;
                case WindowState.set_1:
                    Container.alai = 1048576;
					return;
            }
            Container.alai = -1;
        }
    }

    public bool IsHidden2()
    {
        return IsItalic;
    }

    public void IsHidden2(bool value)
    {
        IsItalic = value;
    }

    public bool IsHighlighted()
    {
        return CanCopy;
    }

    public void IsHighlighted(bool value)
    {
        CanCopy = value;
    }

    public bool IsReadOnly()
    {
        return CanSort;
    }

    public void IsReadOnly(bool value)
    {
        CanSort = value;
    }

    public bool IsEditable()
    {
        // The property is stored inverted, so IsMerged true reads as not editable.
        return !IsMerged;
    }

    public void IsEditable(bool value)
    {
        IsMerged = !value;
    }

    public bool IsSorted()
    {
        return IsProtected;
    }

    public void IsSorted(bool value)
    {
        IsProtected = value;
    }

    public bool IsFiltered()
    {
        return IsAutoFit;
    }

    public void IsFiltered(bool value)
    {
        IsAutoFit = value;
    }

    public bool IsGrouped()
    {
        return WrapText;
    }

    public void IsGrouped(bool value)
    {
        WrapText = value;
    }

    public bool IsCollapsed()
    {
        return IsBold;
    }

    public void IsCollapsed(bool value)
    {
        IsBold = value;
    }

    public string Caption()
    {
        return Prefix;
    }

    public void Caption(string value)
    {
        Prefix = value;
    }

    public string Tooltip()
    {
        return Suffix;
    }

    public void Tooltip(string value)
    {
        Suffix = value;
    }

    public string Source()
    {
        // There is no matching setter; the name comes straight from CellStore.
        return CellStore.name;
    }
}
