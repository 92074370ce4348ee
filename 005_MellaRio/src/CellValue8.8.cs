/*
 * Reads and writes a cell's value through its DataSource, which the methods here treat as null, a
 * CellBinding, a BinaryRecord3 or a ChartObject, branching on which one it holds. ApplyValue
 * stores incoming values, errors and array results in the binding's agaj field. ReadValue unwraps
 * them again and passes numbers to DateConverter.avft when the first cell style's apcx() is true.
 * The formula-token methods replace a BinaryRecord3 or a shared ChartObject with a ChartObject of
 * this cell's own before editing its GridCell list, and register each ChartObject they create
 * through Workbook.agpn().asym. The range methods give each affected cell its own copy of a byte
 * array.
 */
using System;
using System.Collections;
using System.Text;

internal partial class CellValue8
{
    internal void ApplyValue(object value, byte flags)
    {
        // After uac runs, DataSource is cast to CellBinding, so any other DataSource type throws
        // InvalidCastException here.
        uac(flags);
        CellBinding binding = (CellBinding)DataSource;
        // Null is stored as AmPmMarkers.miq, the same value used below for an array whose top-left
        // element is null.
        if (value == null)
        {
            binding.agaj = AmPmMarkers.miq;
            return;
        }

        // An error is stored as the result of RecordKindToName, not as the ErrorValue object
        // itself.
        if (value is ErrorValue)
        {
            binding.agaj = RecordCodeLookup.RecordKindToName((ErrorValue)value);
            return;
        }

        if (value is Array)
        {
            // With a span, the whole array goes to BinaryEncoder.mcq; otherwise only the top-left
            // element is kept, so {{5, 6}, {7, 8}} stores 5.
            if (HasSpan())
            {
                BinaryEncoder.mcq(value, this);
                return;
            }

            // The value must be a jagged object[][]; any other array type throws
            // InvalidCastException, and an empty outer or inner array throws
            // IndexOutOfRangeException.
            object[][] array = (object[][])value;
            if (array[0][0] != null)
            {
                if (array[0][0] is ErrorValue)
                {
                    binding.agaj = RecordCodeLookup.RecordKindToName((ErrorValue)array[0][0]);
                    return;
                }
                binding.agaj = array[0][0];
                return;
            }

            binding.agaj = AmPmMarkers.miq;
            return;
        }

        CalendarContext calendar = Workbook.agqu().tcn().afnp();
        // Only doubles are passed through ApplyNumericFormat, and only when the calendar's zqh()
        // is true; every other value is stored unchanged.
        if (calendar.zqh() && value is double)
        {
            value = ApplyNumericFormat((double)value);
        }

        binding.agaj = value;
    }

    public object ReadValue()
    {
        if (DataSource == null)
        {
            return null;
        }

        // A BinaryRecord3 returns its akdo directly, with no unwrapping or number conversion.
        if (DataSource is BinaryRecord3)
        {
            return ((BinaryRecord3)DataSource).akdo;
        }

        object value = DataSource;
        if (value is CellBinding)
        {
            value = ((CellBinding)DataSource).agaj;
            if (value == null)
            {
                return null;
            }
        }

        // Only Int32 and Double values are converted, and only when the first cell style's apcx()
        // is true.
        TypeCode code = Type.GetTypeCode(value.GetType());
        if (code == TypeCode.Int32)
        {
            if (!LoadFirstCell().apcx())
            {
                return value;
            }

            // The int is widened first, so 3 is passed to avft as 3.0.
            return DateConverter.avft((double)(int)value, Workbook.agqu().tcn().afnp().zqe());
        }

        if (code == TypeCode.Double && LoadFirstCell().apcx())
        {
            double number = (double)value;
            // Negative doubles are returned unchanged: -1.5 stays -1.5, while 1.5 goes through
            // avft.
            if (number >= 0.0)
            {
                return DateConverter.avft((double)value, Workbook.agqu().tcn().afnp().zqe());
            }
        }

        return value;
    }

    public void WriteValue(object value)
    {
    }

    public bool IsEditable()
    {
        return HasRecord();
    }

    internal void SetFormulaTokens(string text, ArrayList segments)
    {
        // With zero or one segment, the text is stored through uab. A single segment also has its
        // entry applied to the style via xqd, after which Locate is called with that style.
        if (segments.Count == 0 || segments.Count == 1)
        {
            uab(text);
            if (segments.Count != 1)
            {
                return;
            }

            GridCell segment = (GridCell)segments[0];
            CellStyle5 style = __nc75cb66ae28d8ebc6eded002();
            style.apcl().xqd(segment.GetEntry());
            Locate(style);
            return;
        }

        // Two or more segments become a new ChartObject, which is registered with asym and becomes
        // the DataSource.
        ChartObject formula = new ChartObject(text, null);
        formula.aono(segments);
        Workbook.agpn().asym(formula);
        DataSource = formula;
    }

    internal GridCell FindOrCreateFormula(int start, int end)
    {
        // Throws unless GetValueKind2() reports PtgIntersec.
        if (GetValueKind2() != CellKind4.PtgIntersec)
        {
            throw new RecordException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }

        ChartObject formula = null;
        if (DataSource is ChartObject)
        {
            formula = (ChartObject)DataSource;
            if (formula.aonr())
            {
                // When akdp is above 1, this cell gets its own ChartObject with akdp set to 1, and
                // the original's akdp is lowered by one. Edits made after this point then reach
                // only this cell's copy.
                if (formula.akdp > 1)
                {
                    ChartObject copy = new ChartObject(formula.akdo, null, 1);
                    copy.aono(formula, this);
                    formula.akdp--;
                    DataSource = copy;
                    formula = copy;
                    Workbook.agpn().asym(formula);
                }
                else
                {
                    formula.aono(this);
                }
            }
        }
        else if (DataSource is BinaryRecord3)
        {
            // asym(DataSource, this) is called while the BinaryRecord3 is still the DataSource. It
            // is then replaced by a ChartObject built from its akdo, with an empty segment list.
            Workbook.agpn().asym(DataSource, this);
            formula = new ChartObject(((BinaryRecord3)DataSource).akdo, null, 1);
            formula.aono(new ArrayList());
            DataSource = formula;
            Workbook.agpn().asym(formula);
        }

        // A GridCell matches when its row index equals start and its column index equals end. For
        // example, FindOrCreateFormula(2, 5) returns the entry with row 2 and column 5, or appends
        // a new one built from the first cell style's apcl().
        ArrayList list = formula.aonq();
        for (int i = 0; i < list.Count; i++)
        {
            GridCell cell = (GridCell)list[i];
            if (cell.GetColumnIndex() == end && cell.GetRowIndex() == start)
            {
                return cell;
            }
        }

        GridCell created = new GridCell(start, end, Workbook.agqu(), false);
        created.GetEntry().xqd(LoadFirstCell().apcl());
        created.GetEntry().xqu();
        list.Add(created);
        return created;
    }

    internal void EnsureFormulaLoaded()
    {
        // Only a ChartObject whose aonr() is false is loaded. The index returned by asyn selects
        // the sink.asyh entry that replaces DataSource.
        if (!(DataSource is ChartObject))
        {
            return;
        }

        ChartObject formula = (ChartObject)DataSource;
        if (formula.aonr())
        {
            return;
        }

        BinaryRecordSink sink = Workbook.agpn();
        int index = sink.asyn(formula, LoadFirstCell().apcl().xpr(), Workbook.agqu());
        DataSource = sink.asyh[index];
    }

    public bool HasFormula2()
    {
        if (DataSource != null)
        {
            return DataSource is ChartObject;
        }

        return false;
    }

    public GridCell[] GetFormulaTokens()
    {
        // Returns null, not an empty array, when DataSource is not a ChartObject.
        GridCell[] result;
        if (HasFormula2())
        {
            ChartObject formula = (ChartObject)DataSource;
            ArrayList arrayList = formula.aono(Workbook.agqu(), this);
            result = new GridCell[arrayList.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (GridCell)arrayList[i];
            }

            return result;
        }

        return null;
    }

    internal ArrayList GetFormulaNodes()
    {
        ArrayList arrayList = new ArrayList();
        CellStyle5 style = __nc75cb66ae28d8ebc6eded002();
        if (HasFormula2())
        {
            ChartObject formula = (ChartObject)DataSource;
            ArrayList cells = formula.aono(Workbook.agqu(), this);
            for (int i = 0; i < cells.Count; i++)
            {
                GridCell cell = (GridCell)cells[i];
                TextSegment segment = new TextSegment();
                // The row index is the start offset and the column index is the length. With row 3
                // and column 4, "abcdefgh" gives "defg".
                segment.Text = formula.akdo.Substring(cell.GetRowIndex(), cell.GetColumnIndex());
                // A token without its own entry falls back to the style's apcl().
                segment.Format = ((cell.PeekEntry() != null) ? cell.GetEntry() : style.apcl());
                arrayList.Add(segment);
            }
        }
        else
        {
            // A non-formula cell yields a single segment holding FormatText() and the style's
            // apck().
            TextSegment segment = new TextSegment();
            segment.Text = FormatText();
            segment.Format = style.apck();
            arrayList.Add(segment);
        }

        return arrayList;
    }

    internal ArrayList GetTokenExpressions()
    {
        ArrayList arrayList = new ArrayList();
        CellStyle5 style = LoadFirstCell();
        if (HasFormula2())
        {
            ChartObject formula = (ChartObject)DataSource;
            ArrayList cells = formula.aono(Workbook.agqu(), this);
            CellData3 defaultFormat = style.apck();
            for (int i = 0; i < cells.Count; i++)
            {
                GridCell cell = (GridCell)cells[i];
                TextSegment segment = new TextSegment();
                segment.Text = formula.akdo.Substring(cell.GetRowIndex(), cell.GetColumnIndex());
                CellData3 format = cell.PeekEntry();
                if (format == null)
                {
                    format = defaultFormat;
                }

                // Each format goes into a new CellData3 filled through xqd, so the segment never
                // holds the cell's own CellData3 instance. When both the token's entry and apck()
                // are null, Format stays unset.
                if (format != null)
                {
                    segment.Format = new CellData3(Workbook.agqu(), null, false);
                    segment.Format.xqd(format);
                }

                arrayList.Add(segment);
            }
        }

        // A display-value segment is always appended, so a formula cell with n tokens yields n + 1
        // segments, and any other cell yields one.
        TextSegment last = new TextSegment();
        last.Text = GetDisplayValue();
        CellData3 lastFormat = style.apck();
        if (lastFormat != null)
        {
            last.Format = new CellData3(Workbook.agqu(), null, false);
            last.Format.xqd(lastFormat);
        }

        arrayList.Add(last);
        return arrayList;
    }

    internal void ApplyFormatting(Hashtable table)
    {
        CellBinding binding = (CellBinding)DataSource;
        // The agah bytes are read into the table first, then agam().aeej() when agam() is present;
        // -1 is passed for both positions.
        MessageRouter.ReadTable(binding.agah, -1, -1, table, Workbook.agqu());
        if (binding.agam() != null)
        {
            MessageRouter.ReadTable(binding.agam().aeej(), -1, -1, table, Workbook.agqu());
        }
    }

    internal bool HasStyle()
    {
        return Workbook.agpy().lwf(row, column);
    }

    internal CellRange3 GetCellStyle()
    {
        return Workbook.agpy().lwd(Workbook, row, column);
    }

    internal CellRange9 FindRangeAt()
    {
        // Linear scan that returns the first range whose tiz() and tjb() equal this cell's row and
        // column, or null when none matches.
        RecordList list = Workbook.agpp().lnl();
        int i = 0;
        while (i < list.Count)
        {
            CellRange9 range = list.odv(i);
            if (range.tiz() == row && range.tjb() == column)
            {
                return range;
            }

            i++;
        }

        return null;
    }

    internal string ReadText()
    {
        return string.Empty;
    }

    internal void WriteText(string text)
    {
    }

    internal void ReplaceBytes()
    {
        if (!IsMerged())
        {
            return;
        }

        CellBinding binding = (CellBinding)DataSource;
        // The bytes and the bounds are read before agan(null) is called, so the loop works from
        // these saved values and not from binding.agam().
        byte[] source = new byte[binding.agam().aeej().Length];
        Array.Copy(binding.agam().aeej(), source, source.Length);
        CellRange4 range = binding.agam().aeeg();
        int firstRow = range.aedv;
        int lastRow = range.aedw;
        int firstColumn = range.aedx;
        int lastColumn = range.aedy;
        binding.agan(null);
        // The bounds are inclusive. Only formula cells whose agah passes tds().mcq((byte)1, ...)
        // and whose owner position equals this cell are rewritten.
        for (int i = firstRow; i <= lastRow; i++)
        {
            for (int j = firstColumn; j <= lastColumn; j++)
            {
                CellValue8 cell = Workbook.agpy(i, j);
                if (cell == null || !cell.HasFormula())
                {
                    continue;
                }

                CellBinding cellBinding = (CellBinding)cell.DataSource;
                if (!Workbook.agqu().tds().mcq((byte)1, cellBinding.agah))
                {
                    continue;
                }

                int ownerRow = 0;
                int ownerColumn = 0;
                Workbook.agqu().tds().mcq(cellBinding.agah, out ownerRow, out ownerColumn);
                if (ownerRow != row || ownerColumn != column)
                {
                    continue;
                }

                // Each cell gets a fresh copy, adjusted by ReadRange for that cell's own row and
                // column, so no two cells share one array.
                byte[] copy = new byte[source.Length];
                Array.Copy(source, copy, source.Length);
                MessageRouter.ReadRange(copy, -1, -1, cell.row, cell.column, Workbook.agqu());
                cellBinding.agah = copy;
            }
        }
    }

    internal void SetTextRange(string text, int rowCount, int columnCount)
    {
        // Both counts must be at least 1.
        if (rowCount <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        if (columnCount <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        uah();
        Workbook.agqu().tds().mcq(this, text.Trim(), rowCount, columnCount);
        if (Workbook.agqu().tcn().afmw)
        {
            Workbook.agqu().tcn().afmx.aaxt(this);
        }

        // The bytes are read after tds().mcq has run, so every other cell receives the result of
        // that call.
        byte[] bytes = GetRawBytes();
        // Covers rowCount by columnCount cells starting at this one and skips this cell. Row 4,
        // column 2, rowCount 2 and columnCount 3 touch rows 4–5 and columns 2–4: five cells
        // besides this one.
        for (int i = row; i < row + rowCount; i++)
        {
            for (int j = column; j < column + columnCount; j++)
            {
                if (i == row && j == column)
                {
                    continue;
                }

                CellValue8 cell = Workbook.agqe(i, j, false);
                cell.uah();
                byte[] copy = new byte[bytes.Length];
                Array.Copy(bytes, copy, bytes.Length);
                cell.DataSource = new CellBinding(null, copy, null);
                if (cell.Workbook.agqu().tcn().afmw)
                {
                    cell.Workbook.agqu().tcn().afmx.aaxt(cell);
                }
            }
        }
    }

    internal byte[] SetRangeBytes(string text, CellRange4 range)
    {
        // The bounds are inclusive: aedv 1 and aedw 3 give 3 rows. Reversed bounds give a count of
        // 0 or less and throw.
        int rowCount = range.aedw - range.aedv + 1;
        int columnCount = range.aedy - range.aedx + 1;
        if (rowCount <= 0 || columnCount <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        uah();
        Workbook.agqu().tds().mcq(this, text.Trim(), rowCount, columnCount);
        CellBinding binding = (CellBinding)DataSource;
        binding.agam().aeeg(range);
        // Returns the binding's agah array itself, not a copy.
        return binding.agah;
    }

    internal void SetBytes(byte[] bytes)
    {
        // The cell keeps its own copy, so later changes to the caller's array do not reach it.
        byte[] array = new byte[bytes.Length];
        Array.Copy(bytes, array, bytes.Length);
        DataSource = new CellBinding(null, array, null);
    }

    internal void ClearExtra()
    {
        // Only a CellBinding has agai cleared; any other DataSource is left as it is.
        if (DataSource != null && DataSource is CellBinding)
        {
            CellBinding binding = (CellBinding)DataSource;
            binding.agai = null;
        }
    }

    public override string ToString2()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("  ; ");
        stringBuilder.Append(ToAddress());
        stringBuilder.Append(" Flags:");
        stringBuilder.Append(FormatMappings.PrintOrientationToName(ValueKind()));
        // The text value is skipped for formula cells, and the formula text is appended when
        // HasFormula() is true.
        if (ValueKind() != CellKind5.Formula)
        {
            stringBuilder.Append("  [" + FormatText());
        }

        if (HasFormula())
        {
            stringBuilder.Append("  [" + Formula2());
        }

        stringBuilder.Append("]");
        return stringBuilder.ToString();
    }
}
