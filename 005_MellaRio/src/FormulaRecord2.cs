/*
 * Holds a source range as formula bytes plus a selection stored as zero-based row offsets into
 * that range, optionally mirrored into a linked cell. ParseFormula and FormulaText convert between
 * formula text and the byte form, and RangeCount decodes the bytes to size the range. AssignIndex,
 * SetSingleIndex and UpdateIndex edit the selection, and only AssignIndex writes the linked cell.
 * ReferencedRanges turns each offset into a cell of the range's first column, possibly on another
 * sheet, and CopyFrom duplicates formula and selection into another workbook.
 */
using System;
using System.Collections;

internal class FormulaRecord2 : CellObject
{
  private byte[] formulaBytes;
  /// <summary>
  /// Entries are boxed ushort values and every reader unboxes with a ushort cast, so anything else
  /// stored through the ColumnIndexes setter throws InvalidCastException there; null and empty both
  /// mean nothing is selected.
  /// </summary>
  private ArrayList columnIndexes;
  private bool isShared;
  private SelectionKind formulaKind;
  /// <summary>
  /// These four fields and the two below are only stored and returned by their accessors here, with
  /// columnStep starting at 1 and defaultStride at 8.
  /// </summary>
  private int rowOffset;
  private int columnOffset;
  private int lastRow;
  private int columnStep = 1;
  private int defaultStride = 8;

  internal FormulaRecord2(ObjectFactory factory)
    : base(factory, ItemKind2.ListBox, factory)
  {
  }

  internal byte[] FormulaBytes()
  {
    return this.formulaBytes;
  }

  internal void FormulaBytes(byte[] value)
  {
    this.formulaBytes = value;
  }

  public string FormulaText()
  {
    string text = null;
    if (this.formulaBytes != null)
      text = this.GetWorkbook().FormulaReader().ToText(0, this.formulaBytes.Length, this.formulaBytes, 0, 0, false);
    if (text == null)
      return null;
    // Drops a single leading '=', so "=A1:A5" becomes "A1:A5"; empty text or text without '='
    // comes back unchanged.
    if (text.Length == 0 || text[0] != '=')
      return text;
    return text.Substring(1);
  }

  public void ParseFormula(string formula)
  {
    if (formula == null || formula.Length == 0)
    {
      this.formulaBytes = null;
    }
    else
    {
      bool parsed;
      try
      {
        byte[] bytes = TextCodec.Parse(this.GetWorkbook(), this.GetWorksheet().Name(), formula, false, true, false, out parsed);
        // When Parse does not succeed, the text is treated as a defined name instead.
        if (parsed)
        {
          this.formulaBytes = bytes;
        }
        else
        {
          // Element 1 of the result is the name index, with -1 meaning no match, which leaves no
          // formula.
          int[] resolved = this.GetWorkbook().NameResolver().Resolve(this.GetWorksheet().Name(), formula, false, false);
          int nameIndex = resolved[1];
          if (nameIndex == -1)
          {
            this.formulaBytes = null;
          }
          else
          {
            // A five-byte formula whose first byte is 35, followed by the one-based name index in
            // the next two bytes; on a little-endian platform index 4 gives 35, 5, 0, 0, 0.
            bytes = new byte[5];
            bytes[0] = 35;
            Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, bytes, 1, 2);
            this.formulaBytes = bytes;
          }
        }
      }
      catch
      {
        // Any exception from parsing or name lookup falls back to the formula writer, which
        // receives the text with '=' prepended.
        this.formulaBytes = this.GetWorkbook().FormulaWriter().Write('=' + formula, 0, 0, CellBorderMode.None, BorderStyle.None, false, false);
        return;
      }
    }
  }

  internal CellRange3 DecodeFormula()
  {
    bool isValid = false;
    return RangeHelper.Decode(this.GetWorkbook(), this.formulaBytes, 0, 0, 0, out isValid);
  }

  public int RangeCount()
  {
    if (this.formulaBytes == null)
      return 0;
    CellRange3 range = this.DecodeFormula();
    // Only rows count and both ends are inclusive: rows 2 through 6 give 5.
    return range.LastRow - range.FirstRow + 1;
  }

  public int GetFirstIndex()
  {
    if (this.columnIndexes != null && this.columnIndexes.Count != 0)
      return (ushort) this.columnIndexes[0];
    return -1;
  }

  public void AssignIndex(int index)
  {
    // The linked cell is written before the selection is validated, so an index of -2 clears that
    // cell's text and then throws.
    if (this.GetLinkedFormula() != null)
    {
      byte[] linkedFormula = this.GetLinkedFormula();
      bool isValid = false;
      CellRange3 linkedRange = RangeHelper.Decode(this.GetWorkbook(), linkedFormula, 0, 0, 0, out isValid);
      if (isValid)
      {
        Cell2 linkedCell = this.GetWorksheet().Cells().GetCell(linkedRange.FirstRow, linkedRange.FirstColumn, false);
        // For multi selection the passed index is ignored here; a numeric cell value is capped at
        // RangeCount, so 9 with 5 rows becomes 5, and any non-number becomes 0.
        if (this.formulaKind == SelectionKind.Multi)
        {
          if (linkedCell.GetValueKind() == ValueKind6.Number)
          {
            int current = linkedCell.GetInt();
            int count = this.RangeCount();
            if (current > count)
              current = count;
            linkedCell.SetInt(current);
          }
          else
            linkedCell.SetInt(0);
        }
        else if (index < 0)
        {
          linkedCell.SetText(null);
        }
        else
        {
          // Stores a one-based position capped at the row count: index 0 writes 1, index 9 with 5
          // rows writes 5.
          int position = index + 1;
          int count = this.RangeCount();
          if (position > count)
            position = count;
          linkedCell.SetInt(position);
        }
      }
    }
    if (index == -1)
    {
      this.columnIndexes = null;
    }
    else
    {
      if (index < 0)
        throw new ArgumentException("The prefix characters must be greater than -1 or equal to -1!");
      if (index > (int) ushort.MaxValue)
        throw new ArgumentException("The prefix characters must be greater than -1 or equal to -1!");
      if (this.columnIndexes == null)
        this.columnIndexes = new ArrayList();
      // Leaves exactly one entry, replacing any earlier multi selection.
      this.columnIndexes.Clear();
      this.columnIndexes.Add((ushort) index);
    }
  }

  /// <summary>
  /// Unlike AssignIndex this neither range-checks nor writes the linked cell.
  /// </summary>
  internal void SetSingleIndex(int index)
  {
    if (index == -1)
      this.columnIndexes = null;
    else
      this.columnIndexes = new ArrayList() { (ushort) index };
  }

  public void UpdateIndex(int index, bool selected)
  {
    if (index < 0)
      throw new ArgumentException("The prefix characters must be greater than -1!");
    // RangeCount is 0 when no formula is set, so every index throws in that case.
    if (index >= this.RangeCount())
      throw new ArgumentException("The prefix characters must be greater than -1!");
    // Single kind or an empty selection goes through AssignIndex, so selecting replaces the
    // selection and deselecting clears all of it.
    if (this.formulaKind == SelectionKind.Single || this.columnIndexes == null || this.columnIndexes.Count == 0)
    {
      if (!selected)
        this.AssignIndex(-1);
      else
        this.AssignIndex(index);
    }
    else
    {
      bool found = false;
      int position = 0;
      // Toggles one entry: deselect removes the first match, select appends only when absent, so
      // duplicates never arise here and order follows insertion.
      while (position < this.columnIndexes.Count)
      {
        if ((ushort) this.columnIndexes[position] == index)
        {
          found = true;
          if (!selected)
            this.columnIndexes.RemoveAt(position);
          break;
        }
        ++position;
      }
      if (selected && !found)
        this.columnIndexes.Add((ushort) index);
    }
  }

  public bool ContainsIndex(int index)
  {
    if (this.columnIndexes != null && this.columnIndexes.Count != 0)
    {
      foreach (ushort selectedIndex in this.columnIndexes)
      {
        if (selectedIndex == index)
          return true;
      }
      return false;
    }
    return false;
  }

  internal Cell2[] ReferencedRanges()
  {
    if (this.formulaBytes == null)
      return null;
    if (this.columnIndexes == null || this.columnIndexes.Count == 0)
      return null;
    ArrayList cells = new ArrayList();
    BlobResolver resolver = this.GetWorksheet().Cells();
    bool isValid = false;
    CellRange3 range = RangeHelper.Decode(this.GetWorkbook(), this.formulaBytes, 0, 0, 0, out isValid);
    // A result other than -1 redirects the lookup to the sheet found through the extern sheet
    // table, and an index outside the workbook's sheets gives null.
    int sheetReference = BlitHelper.GetSheetReference(this.GetWorkbook(), this.formulaBytes, 0);
    if (sheetReference != -1)
    {
      int sheetIndex = this.GetWorkbook().ExternSheets().GetSheetIndex(sheetReference);
      if (sheetIndex < 0 || sheetIndex >= this.GetWorkbook().Count)
        return null;
      resolver = this.GetWorkbook().GetSheet(sheetIndex).Cells();
    }
    // Each offset is added to the range's first row in its first column: a range starting at row
    // 10 with offsets 0 and 3 yields rows 10 and 13.
    foreach (ushort selectedIndex in this.columnIndexes)
      cells.Add(resolver.GetCell(range.FirstRow + selectedIndex, range.FirstColumn, false));
    Cell2[] result = new Cell2[cells.Count];
    for (int index = 0; index < result.Length; ++index)
      result[index] = (Cell2) cells[index];
    return result;
  }

  internal ArrayList ColumnIndexes()
  {
    return this.columnIndexes;
  }

  internal void ColumnIndexes(ArrayList value)
  {
    this.columnIndexes = value;
  }

  public bool IsShared()
  {
    return this.isShared;
  }

  public void IsShared(bool value)
  {
    this.isShared = value;
  }

  public SelectionKind FormulaKind()
  {
    return this.formulaKind;
  }

  public void FormulaKind(SelectionKind value)
  {
    this.formulaKind = value;
  }

  internal int RowOffset()
  {
    return this.rowOffset;
  }

  internal void RowOffset(int value)
  {
    this.rowOffset = value;
  }

  internal int ColumnOffset()
  {
    return this.columnOffset;
  }

  internal void ColumnOffset(int value)
  {
    this.columnOffset = value;
  }

  internal int LastRow()
  {
    return this.lastRow;
  }

  internal void LastRow(int value)
  {
    this.lastRow = value;
  }

  internal int ColumnStep()
  {
    return this.columnStep;
  }

  internal void ColumnStep(int value)
  {
    this.columnStep = value;
  }

  public int DefaultStride()
  {
    return this.defaultStride;
  }

  public void DefaultStride(int value)
  {
    this.defaultStride = value;
  }

  internal void CopyFrom(FormulaRecord2 source, CellStyle2 style)
  {
    this.CopyBase(source, style);
    this.formulaKind = source.formulaKind;
    this.isShared = source.isShared;
    // The formula bytes pass through CopyFormula between the two workbooks, and a fresh list is
    // built below so the two objects never share one selection; the offset, step and stride fields
    // keep this object's values.
    this.formulaBytes = ImageCodec.CopyFormula(source.GetWorkbook(), this.GetWorkbook(), source.formulaBytes, 0, 0, 0);
    if (source.columnIndexes == null)
    {
      this.columnIndexes = null;
    }
    else
    {
      this.columnIndexes = new ArrayList();
      foreach (ushort selectedIndex in source.columnIndexes)
        this.columnIndexes.Add(selectedIndex);
    }
  }
}
