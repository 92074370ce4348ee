/*
 * Stores a cell record's encoded formula bytes together with a list of selected positions inside
 * the range that the formula resolves to. SetFormula turns text into bytes and FormulaText turns
 * them back into text. CellCount, BuildIndexes, ApplyIndex and ResolveCells all resolve the stored
 * bytes to a range again on each call, so the selection only has meaning relative to the current
 * formula. BuildIndexes can also write the selection into a linked cell found through fux().
 * CopyFrom duplicates formula and selection state from another instance.
 */
using System;
using System.Collections;
internal class CellFormula : RecordBase
{
    private byte[] data;
    private ArrayList indexes;
    private bool isShared;
    private AlignmentKind formulaType;
    private int rowIndex;
    private int columnIndex;
    private int sheetIndex;
    private int formatVersion = 1;
    private int tokenLimit = 8;
    internal CellFormula(CellList A_0)
        : base(A_0, RecordKind3.ListBox, A_0)
    {
    }
    internal byte[] Data()
    {
        return data;
    }
    internal void Data(byte[] A_0)
    {
        data = A_0;
    }
    public string FormulaText()
    {
        string text;
        if (data == null)
        {
            return null;
        }
        // Decodes the whole data array back to text; the result may begin with '='.
        text = frt().sqy().ansp(0, data.Length, data, 0, 0, false);
        // The empty-string check keeps text[0] from being read on an empty result; "=A1" comes
        // back as "A1".
        if (text != null && text != "" && text[0] == '=')
        {
            return text.Substring(1);
        }
        return text;
    }
    public void SetFormula(string A_0)
    {
        int nameIndex;
        bool isResolved;
        byte[] array;
        int[] array2;
        // Null or empty text clears the formula, so CellCount then returns 0.
        if (A_0 == null || A_0 == "")
        {
            data = null;
            return;
        }
        try
        {
            array = CryptoRouter.Transform(frt(), fru().lhu(), A_0, false, true, false, out isResolved);
            if (!isResolved)
            {
                // Fallback when the first encoding does not resolve: element [1] of the lookup
                // result is taken as an index, and -1 clears the formula.
                array2 = frt().src().qfk(fru().lhu(), A_0, false, false);
                nameIndex = array2[1];
                if (nameIndex == -1)
                {
                    data = null;
                    return;
                }
                // Builds a 5-byte array: byte 0 is 35, bytes 1–2 are the low two bytes of
                // nameIndex + 1 in BitConverter's byte order, and bytes 3–4 stay zero. For
                // example, nameIndex 4 stores 5 in those two bytes.
                array = new byte[5];
                array[0] = 35;
                Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, array, 1, 2);
                data = array;
            }
            else
            {
                data = array;
            }
        }
        catch
        {
            // Any exception thrown in either path above lands here, and the text is encoded again
            // with textDefns.const_0 put in front of it.
            data = frt().ssv().lup(textDefns.const_0 + A_0, 0, 0, default(CalcFlags), default(CellFormat8), false, false);
        }
    }
    internal CellRange4 ResolveRange()
    {
        bool boolean = default;
        CellRange4 result = RangeResolver.anry(frt(), data, 0, 0, 0, out boolean);
        return result;
    }
    public int CellCount()
    {
        if (data == null)
        {
            return 0;
        }
        CellRange4 range = ResolveRange();
        // Inclusive count of rows in the resolved range: LastRow 9 with adcy 5 gives 5.
        return range.LastRow - range.adcy + 1;
    }
    public int FirstTokenIndex()
    {
        if (indexes == null || indexes.Count == 0)
        {
            return -1;
        }
        // Only the first entry is returned, and -1 means there is no selection.
        return (ushort)indexes[0];
    }
    public void BuildIndexes(int A_0)
    {
        // The linked-cell update runs before A_0 is range-checked, and only when the out flag from
        // resolving fux() is true.
        if (fux() != null)
        {
            byte[] array = fux();
            bool boolean = false;
            CellRange4 range = RangeResolver.anry(frt(), array, 0, 0, 0, out boolean);
            if (boolean)
            {
                Cell3 cell = fru().lfm().afoi(range.adcy, range.adda, false);
                if (formulaType == AlignmentKind.Multi)
                {
                    // In Multi mode the cell keeps its own number, capped at CellCount, or is
                    // reset to 0 if it holds no number. For example, a count of 4 and a value of 7
                    // store 4.
                    if (cell.CurrentValueCategory() != ValueKind5.Number)
                    {
                        cell.SetInt(0);
                    }
                    else
                    {
                        int num = cell.ToInt32Value();
                        int num2 = CellCount();
                        if (num > num2)
                        {
                            cell.SetInt(num2);
                        }
                        else
                        {
                            cell.SetInt(num);
                        }
                    }
                }
                else if (A_0 >= 0)
                {
                    // Otherwise the cell gets a one-based position: A_0 2 stores 3, capped at
                    // CellCount. A negative A_0 clears the cell's text.
                    int num3 = A_0 + 1;
                    int num4 = CellCount();
                    if (num3 > num4)
                    {
                        num3 = num4;
                    }
                    cell.SetInt(num3);
                }
                else
                {
                    cell.SetText2(null);
                }
            }
        }
        if (A_0 == -1)
        {
            indexes = null;
            return;
        }
        // Only 0..65535 is accepted, which is the range that fits the ushort stored below.
        if (A_0 < 0 || A_0 > 65535)
        {
            throw new ArgumentException(textDefns.const_17);
        }
        if (indexes == null)
        {
            indexes = new ArrayList();
        }
        // Replaces any earlier selection with this single entry.
        indexes.Clear();
        indexes.Add((ushort)A_0);
    }
    /// <summary>
    /// Sets the selection without the range check or the linked-cell update that BuildIndexes
    /// performs.
    /// </summary>
    internal void SetIndex(int A_0)
    {
        if (A_0 == -1)
        {
            indexes = null;
            return;
        }
        indexes = new ArrayList();
        indexes.Add((ushort)A_0);
    }
    public void ApplyIndex(int A_0, bool A_1)
    {
        // A_0 must lie in [0, CellCount), or an ArgumentException is thrown.
        if (A_0 < 0)
        {
            throw new ArgumentException(textDefns.const_5);
        }
        int integer = CellCount();
        if (A_0 >= integer)
        {
            throw new ArgumentException(textDefns.const_5);
        }
        // With the default type or no current selection, a single selection is used: A_1 true
        // selects A_0, and false clears everything.
        if (FormulaType() == default(AlignmentKind) || indexes == null || indexes.Count == 0)
        {
            if (A_1)
            {
                BuildIndexes(A_0);
            }
            else
            {
                BuildIndexes(-1);
            }
            return;
        }
        bool boolean = false;
        // Otherwise membership is toggled in the list. Starting from {1,3}, A_0 3 with A_1 false
        // leaves {1}, and A_0 5 with A_1 true gives {1,3,5}.
        for (int num = 0; num < indexes.Count; num++)
        {
            if ((ushort)indexes[num] != A_0)
            {
                continue;
            }
            boolean = true;
            if (!A_1)
            {
                indexes.RemoveAt(num);
            }
            break;
        }
        if (A_1 && !boolean)
        {
            indexes.Add((ushort)A_0);
        }
    }
    public bool ContainsIndex(int A_0)
    {
        if (indexes == null || indexes.Count == 0)
        {
            return false;
        }
        // Each element is unboxed as a ushort, so the list must hold only ushort values.
        foreach (ushort u in indexes)
        {
            if (u == A_0)
            {
                return true;
            }
        }
        return false;
    }
    internal Cell3[] ResolveCells()
    {
        ArrayList arrayList;
        Cell3[] array;
        int integer;
        if (data == null || indexes == null || indexes.Count == 0)
        {
            // Null when there is no formula or no selection.
            return null;
        }
        arrayList = new ArrayList();
        Workbook2 sheet = fru().lfm();
        bool boolean = false;
        CellRange4 range = RangeResolver.anry(frt(), data, 0, 0, 0, out boolean);
        int integer2 = CellRecordWriter.ansh(frt(), data, 0);
        // A result other than -1 is mapped through srz().lwf to a sheet position. A position
        // outside 0..Count-1 returns null; otherwise cells are taken from that sheet instead of
        // this record's own.
        if (integer2 != -1)
        {
            int integer3 = frt().srz().lwf(integer2);
            if (integer3 < 0 || integer3 >= frt().Count)
            {
                return null;
            }
            sheet = frt().sru(integer3).lfm();
        }
        foreach (ushort u in indexes)
        {
            // Each index is an offset from range.adcy in column range.adda: adcy 10 with index 2
            // asks for 12.
            arrayList.Add(sheet.afoi(range.adcy + u, range.adda, false));
        }
        // Copies into a typed array, keeping the order of the selection.
        array = new Cell3[arrayList.Count];
        integer = 0;
        while (integer < array.Length)
        {
            array[integer] = (Cell3)arrayList[integer];
            integer++;
        }
        return array;
    }
    internal ArrayList Indexes()
    {
        return indexes;
    }
    internal void Indexes(ArrayList A_0)
    {
        indexes = A_0;
    }
    public bool IsShared()
    {
        return isShared;
    }
    public void IsShared(bool A_0)
    {
        isShared = A_0;
    }
    public AlignmentKind FormulaType()
    {
        return formulaType;
    }
    public void FormulaType(AlignmentKind A_0)
    {
        formulaType = A_0;
    }
    internal int RowIndex()
    {
        return rowIndex;
    }
    internal void RowIndex(int A_0)
    {
        rowIndex = A_0;
    }
    internal int ColumnIndex()
    {
        return columnIndex;
    }
    internal void ColumnIndex(int A_0)
    {
        columnIndex = A_0;
    }
    internal int SheetIndex()
    {
        return sheetIndex;
    }
    internal void SheetIndex(int A_0)
    {
        sheetIndex = A_0;
    }
    internal int FormatVersion()
    {
        return formatVersion;
    }
    internal void FormatVersion(int A_0)
    {
        formatVersion = A_0;
    }
    public int TokenLimit()
    {
        return tokenLimit;
    }
    public void TokenLimit(int A_0)
    {
        tokenLimit = A_0;
    }
    internal void CopyFrom(CellFormula A_0, CopyContext A_1)
    {
        // fql handles the shared base state first. The formula bytes then pass through
        // ChangeNotifier.lup between the source's frt() and this one's.
        fql(A_0, A_1);
        formulaType = A_0.formulaType;
        isShared = A_0.isShared;
        data = ChangeNotifier.lup(A_0.frt(), frt(), A_0.data, 0, 0, 0);
        if (A_0.indexes == null)
        {
            indexes = null;
            return;
        }
        // The selection is copied into a new list, so later edits to either instance do not affect
        // the other. Row, column, sheet, format version and token limit are not copied.
        indexes = new ArrayList();
        foreach (ushort u in A_0.indexes)
        {
            indexes.Add(u);
        }
    }
}
