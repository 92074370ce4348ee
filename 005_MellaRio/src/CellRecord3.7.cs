/*
 * Reads, writes and converts the formula state of a worksheet cell, which lives in a CellData
 * payload holding token bytes, cached formula text and an optional group record. Most readers call
 * the calculator's ParsePending first, so text stored for deferred parsing becomes tokens before
 * use. Cells inside an array or table group hold a short reference token that points at the anchor
 * cell. BuildExpression, EvaluateCondition, GetRange, RefreshLinks and ApplyToRange follow that
 * reference to reach the anchor's shared record or note. SetTextRange and SetSharedFormula write
 * such groups, and ApplyToRange breaks them up again.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecord3
{
  /// <summary>
  /// Builds an expression tree for the cell, or returns null when there is none. If the tokens
  /// parse directly, that result is used. Otherwise they must be exactly one token of kind 1 or 2
  /// naming an anchor cell. Kind 1 parses the anchor's shared-record tokens. Kind 2 builds a group
  /// from the anchor's note, with the row and column input cells as items.
  /// </summary>
  private Cell BuildExpression(FormulaContext context, bool strict)
  {
    if (!this.HasFormula())
      return null;
    CellData data = (CellData) this.Payload;
    RangeAccessor accessor = new RangeAccessor(context);
    byte[] tokens = data.Tokens;
    Cell expression = accessor.Parse(tokens, 0, -1, strict);
    if (expression != null)
      return expression;
    Cursor cursor = accessor.CreateCursor();
    cursor.Reset(tokens, 0, -1);
    if (!cursor.MoveNext())
      return null;
    byte kind = tokens[cursor.GetPosition()];
    if (kind != 1 && kind != 2)
      return null;
    CellArea2 area = cursor.ReadArea(context);
    // A second token means this is not a lone reference, so nothing is built.
    if (cursor.MoveNext())
      return null;
    CellRecord3 source = this.workbook.GetCell(area.GetRow(), area.GetColumn());
    if (source == null)
      return null;
    if (kind == 1)
    {
      if (!source.HasFormula())
        return null;
      CellFormat4 shared = source.GetSharedRecord();
      if (shared == null)
        return null;
      return accessor.Parse(shared.GetTokens(), 0, -1, strict);
    }
    CellNote note = source.GetCellNote();
    if (note == null)
      return null;
    ArrayGroup group = new ArrayGroup(Formatter.FromName(RecordTableEnumerator.GetString("", 17)));
    // Slot 0 holds the row input and slot 1 the column input. An input the note lacks stays null
    // in its slot.
    Cell[] items = new Cell[2];
    if (note.HasRowInputCell())
      items[0] = new StringOperand(note.GetRowInputCell());
    if (note.HasColumnInputCell())
      items[1] = new StringOperand(note.GetColumnInputCell());
    group.SetItems(items);
    return group;
  }

  internal string GetFormulaText()
  {
    return this.FormatFormula(new FormulaContext(this.workbook.GetSettings()));
  }

  internal string FormatFormula(FormulaContext context)
  {
    this.PrepareContext(context);
    Cell expression = this.BuildExpression(context, false);
    if (null == expression)
      return null;
    // The result always starts with '='. A function node whose source name matches the looked-up
    // string is also wrapped in braces.
    StringBuilder stringBuilder = new StringBuilder();
    stringBuilder.Append('=');
    if (expression.GetKind() == ValueKind2.Function && RecordTableEnumerator.GetString("", 11).Equals(((ArrayGroup) expression).GetSource().GetName()))
    {
      stringBuilder.Append('{');
      expression.AppendTo(stringBuilder, context);
      stringBuilder.Append('}');
    }
    else
    {
      expression.AppendTo(stringBuilder, context);
    }
    return stringBuilder.ToString();
  }

  public string GetFormula()
  {
    if (!this.HasFormula())
      return null;
    this.workbook.GetParentBook().GetCalculator().ParsePending();
    CellData payload = (CellData) this.Payload;
    // The rendered text is cached in the payload. A null or empty cache is rebuilt on each call
    // until rendering gives non-empty text.
    if (payload.FormulaText == null || payload.FormulaText == "")
      payload.FormulaText = this.workbook.GetParentBook().GetRenderer().Render(this);
    return payload.FormulaText;
  }

  public void SetFormula(string formula)
  {
    // Unlink runs before parsing, so a null or empty formula leaves the cell detached with no new
    // tokens. The tracker still records the cell either way.
    this.Unlink();
    if (formula != null && formula != "")
      this.workbook.GetParentBook().GetParser().ParseFormula(this, formula.Trim(), (byte) 0, true);
    if (this.workbook.GetParentBook().GetCalculator().IsTracking)
      this.workbook.GetParentBook().GetCalculator().Tracker.Add(this);
  }

  internal string GetStringValue()
  {
    if (!this.HasFormula())
      return null;
    // Tokens take precedence over stored text, so text kept by StoreRawText is returned only while
    // unparsed.
    if (((CellData) this.Payload).Tokens != null)
      return this.workbook.GetParentBook().GetRenderer().Render(this);
    return ((CellData) this.Payload).FormulaText;
  }

  internal void StoreRawText(string text)
  {
    // Parses at once when the options ask for it. Otherwise the untrimmed text is stored behind a
    // prefix string, for ParsePending to handle later.
    if (this.workbook.GetParentBook().GetCalculator().GetOptions().ParseImmediately())
    {
      this.workbook.GetParentBook().GetParser().ParseFormula(this, text.Trim(), (byte) 0, false);
    }
    else
    {
      CellData cellData = new CellData();
      cellData.FormulaText = RecordTableEnumerator.GetString("", 17) + text;
      this.Payload = cellData;
    }
  }

  public string GetEvaluatedText()
  {
    if (!this.HasFormula())
      return null;
    this.workbook.GetParentBook().GetCalculator().ParsePending();
    return FormulaConverter.GetDisplayText(this);
  }

  public void SetFormulaWithOffset(string formula)
  {
    this.SetFormula(FormulaConverter.OffsetFormula(formula, this.row, this.column));
  }

  internal void ApplyText(string text)
  {
    // Null or empty text leaves the cell unchanged. Unlike SetFormula, this method neither unlinks
    // the cell nor tracks it.
    if (text == null || !(text != ""))
      return;
    this.workbook.GetParentBook().GetParser().ParseFormula(this, text.Trim(), (byte) 0, true);
  }

  public bool EvaluateCondition()
  {
    if (!this.HasFormula())
      return false;
    this.workbook.GetParentBook().GetCalculator().ParsePending();
    byte[] tokens = this.GetRawBytes();
    // Plain tokens are evaluated as they are. A kind 1 reference is followed to its anchor, and
    // the anchor's shared-record tokens are evaluated in its place.
    if (!this.workbook.GetParentBook().GetParser().IsToken((byte) 1, tokens))
      return CellWriter.Evaluate(tokens, -1, -1, this.workbook.GetParentBook());
    int sourceRow;
    int sourceColumn;
    this.workbook.GetParentBook().GetParser().GetReferencedCell(tokens, out sourceRow, out sourceColumn);
    CellRecord3 source = this.workbook.GetCell(sourceRow, sourceColumn);
    if (source == null)
      return false;
    CellFormat4 shared = source.GetSharedRecord();
    byte[] sharedTokens = shared.GetTokens();
    return CellWriter.Evaluate(sharedTokens, -1, -1, this.workbook.GetParentBook());
  }

  internal FormulaBuffer ToFormulaBuffer()
  {
    if (!this.HasFormula())
      return null;
    this.workbook.GetParentBook().GetCalculator().ParsePending();
    byte[] lbs = this.GetRawBytes();
    FormulaBuffer formulaBuffer = new FormulaBuffer();
    // The cell's own row and column and the workbook's version setting are passed, so relative
    // references resolve against this cell's position.
    CellWriter.Convert(lbs, -1, -1, this.row, this.column, this.workbook.GetParentBook(), this.workbook, formulaBuffer, false, null, this.workbook.GetSettings().GetVersion());
    return formulaBuffer;
  }

  public CellRecord3[] GetRelatedCells(bool includeSelf)
  {
    return this.workbook.GetRelatedCells(includeSelf, this.row, this.column);
  }

  internal byte[] GetRawBytes()
  {
    if (this.HasFormula())
      return ((CellData) this.Payload).Tokens;
    return null;
  }

  internal void SetRawBytes(byte[] tokens)
  {
    // Creates a payload when the cell has no formula yet. Clearing FormulaText makes GetFormula
    // render fresh text from the new tokens.
    if (!this.HasFormula())
      this.Payload = new CellData();
    CellData payload = (CellData) this.Payload;
    payload.FormulaText = null;
    payload.Tokens = tokens;
  }

  internal void SetRecordBytes(byte[] data)
  {
    if (data == null)
      return;
    // A record of kind 5 whose byte 4 is 1 or 2 is repacked into 15 bytes. Byte 0 becomes 7, byte
    // 4 is kept, bytes 5-8 are kept, and source bytes 13-14 move to 9-10. This is the inverse of
    // BuildRecordBytes.
    if (data[0] == 5 && (data[4] == 1 || data[4] == 2))
    {
      byte[] numArray = new byte[15];
      numArray[0] = 7;
      numArray[4] = data[4];
      Array.Copy(data, 5, numArray, 5, 4);
      Array.Copy(data, 13, numArray, 9, 2);
      this.SetRawBytes(numArray);
    }
    else
    {
      this.SetRawBytes(data);
    }
  }

  public int ComputeHash()
  {
    CellStyle3 record = this.CreateRecord();
    // The hash combines the cell's text with the key of a freshly created style record.
    return RecordComparer2.Combine(this.Text(), record.GetKey());
  }

  internal byte[] BuildRecordBytes()
  {
    byte[] a = this.GetRawBytes();
    if (a == null)
      return null;
    // Only a kind 1 reference is expanded. It becomes 17 bytes, with byte 0 set to 5, byte 4 set
    // to 1, bytes 5-8 copied, byte 9 set to 4, and bytes 9-10 moved to 13-14.
    if (!this.workbook.GetParentBook().GetParser().IsToken((byte) 1, a))
      return a;
    byte[] numArray = new byte[17];
    numArray[0] = 5;
    numArray[4] = 1;
    Array.Copy(a, 5, numArray, 5, 4);
    numArray[9] = 4;
    Array.Copy(a, 9, numArray, 13, 2);
    return numArray;
  }

  internal bool HasBooleanValue()
  {
    if (this.HasFormula())
      return ((CellData) this.Payload).IsBoolean();
    return false;
  }

  internal CellBounds GetRange()
  {
    // A cell with no group record gets default bounds. A member cell follows its reference to the
    // anchor and returns the anchor's range.
    if (!this.HasFormulaRecord())
      return new CellBounds();
    CellData cellData = (CellData) this.Payload;
    if (cellData.GetRecord() != null)
      return cellData.GetRecord().GetRange();
    int ownerRow;
    int ownerColumn;
    this.workbook.GetParentBook().GetParser().GetReferencedCell(cellData.Tokens, out ownerRow, out ownerColumn);
    CellRecord3 owner = this.workbook.GetCell(ownerRow, ownerColumn, false);
    cellData = (CellData) owner.Payload;
    return cellData.GetRecord().GetRange();
  }

  internal bool IsSharedValue()
  {
    if (this.HasFormula())
      return ((CellData) this.Payload).IsShared();
    return false;
  }

  internal bool HasFormulaRecord()
  {
    if (!this.HasFormula())
      return false;
    return ((CellData) this.Payload).HasRecord();
  }

  internal bool IsLinked()
  {
    if (this.HasFormula())
      return ((CellData) this.Payload).IsLinked(this.workbook);
    return false;
  }

  public bool HasDependencies()
  {
    if (this.HasFormula())
      return ((CellData) this.Payload).HasDependencies(this.workbook);
    return false;
  }

  /// <summary>
  /// Reads the referenced row and column from this cell's tokens and looks up that cell.
  /// </summary>
  internal CellRecord3 GetPrecedentCell()
  {
    int row;
    int column;
    this.workbook.GetParentBook().GetParser().GetReferencedCell(this.GetRawBytes(), out row, out column);
    return this.workbook.GetCell(row, column, false);
  }

  internal void RefreshLinks()
  {
    if (!this.HasFormula())
      return;
    byte[] ab = ((CellData) this.Payload).Tokens;
    // Only kind 1 references are followed. The anchor's dependents are refreshed only when it has
    // a record that is not up to date.
    if (!this.workbook.GetParentBook().GetParser().IsToken((byte) 1, ab))
      return;
    int row;
    int column;
    this.workbook.GetParentBook().GetParser().GetReferencedCell(ab, out row, out column);
    CellRecord3 source = this.workbook.GetCell(row, column);
    if (source == null || !source.HasFormula())
      return;
    CellData sourceData = (CellData) source.Payload;
    if (sourceData.GetRecord() == null || sourceData.GetRecord().IsUpToDate())
      return;
    source.RefreshDependents();
  }

  internal void SetTextRange(string formula, int rowCount, int columnCount)
  {
    if (rowCount <= 0)
      throw new ArgumentOutOfRangeException();
    if (columnCount <= 0)
      throw new ArgumentOutOfRangeException();
    // Validates the bottom-right corner. For example, an anchor at row 3, column 2 with counts 2
    // and 3 checks (4, 4).
    AddressValidator.Validate(this.row + rowCount - 1, this.column + columnCount - 1);
    this.Unlink();
    formula = formula.Trim();
    this.workbook.GetParentBook().GetParser().ParseArrayFormula(this, formula, rowCount, columnCount);
    // The anchor keeps the parsed tokens. Each other cell in the block gets its own copy together
    // with the formula text, and every cell is marked as part of an array.
    byte[] tokens = ((CellData) this.Payload).Tokens;
    ((CellData) this.Payload).SetArray(true);
    for (int index1 = this.row; index1 < this.row + rowCount; ++index1)
    {
      for (int index2 = this.column; index2 < this.column + columnCount; ++index2)
      {
        if (index1 != this.row || index2 != this.column)
        {
          CellRecord3 cell = this.workbook.GetCell(index1, index2, false);
          cell.Unlink();
          byte[] numArray = new byte[tokens.Length];
          Array.Copy(tokens, numArray, tokens.Length);
          cell.Payload = new CellData(formula, numArray, null);
          ((CellData) cell.Payload).SetArray(true);
          if (cell.workbook.GetParentBook().GetCalculator().IsTracking)
            cell.workbook.GetParentBook().GetCalculator().Tracker.Add(cell);
        }
      }
    }
  }

  internal void SetSharedFormula(int rowCount, int columnCount, bool twoInputs, bool reserved, string firstInput, string secondInput, bool alwaysCalculate, bool calculateOnOpen)
  {
    this.Unlink();
    // The anchor's tokens are a kind 2 reference to the anchor itself. Every other cell in the
    // block gets a separate copy, so BuildExpression resolves each one to the anchor's note.
    byte[] expression = this.workbook.GetParentBook().GetParser().GetTokenFactory().CreateReference((byte) 2, this.row, this.column);
    CellData cellData = new CellData(null, expression, null);
    this.Payload = cellData;
    CellNote cellNote = new CellNote();
    CellBounds bounds = new CellBounds();
    // The bounds are inclusive. For example, row 5 with rowCount 3 gives rows 5 through 7.
    bounds.FirstRow = this.row;
    bounds.LastRow = this.row + rowCount - 1;
    bounds.FirstColumn = this.column;
    bounds.LastColumn = this.column + columnCount - 1;
    cellNote.Bounds = bounds;
    cellData.SetRecord(cellNote);
    cellNote.SetAlwaysCalculate(alwaysCalculate);
    cellNote.SetCalculateOnOpen(calculateOnOpen);
    if (twoInputs)
    {
      cellNote.SetTwoInputs(true);
      cellNote.SetRowInputCell(firstInput);
      cellNote.SetColumnInputCell(secondInput);
    }
    else if (cellNote.HasColumnInputCell())
    {
      cellNote.SetTwoInputs(false);
      cellNote.SetRowOriented(false);
      cellNote.SetColumnInputCell(firstInput);
    }
    else
    {
      cellNote.SetTwoInputs(false);
      cellNote.SetRowOriented(true);
      cellNote.SetColumnInputCell(firstInput);
    }
    for (int index1 = this.row; index1 < this.row + rowCount; ++index1)
    {
      for (int index2 = this.column; index2 < this.column + columnCount; ++index2)
      {
        if (index1 != this.row || index2 != this.column)
        {
          CellRecord3 cell = this.workbook.GetCell(index1, index2, false);
          cell.Unlink();
          byte[] numArray = new byte[expression.Length];
          Array.Copy(expression, numArray, expression.Length);
          cell.Payload = new CellData(null, numArray, null);
          if (cell.workbook.GetParentBook().GetCalculator().IsTracking)
            cell.workbook.GetParentBook().GetCalculator().Tracker.Add(cell);
        }
      }
    }
  }

  /// <summary>
  /// Resolves the group record from the anchor, following the reference when this is a member cell.
  /// It then visits every formula cell inside the record's inclusive bounds.
  /// </summary>
  public void ApplyToRange(bool keepFormulas)
  {
    if (!this.HasFormulaRecord())
      return;
    CellFormat4 record = null;
    CellData data = (CellData) this.Payload;
    if (data.GetRecord() == null)
    {
      int ownerRow;
      int ownerColumn;
      this.workbook.GetParentBook().GetParser().GetReferencedCell(data.Tokens, out ownerRow, out ownerColumn);
      CellRecord3 owner = this.workbook.GetCell(ownerRow, ownerColumn, false);
      data = (CellData) owner.Payload;
      record = data.GetRecord();
    }
    else
    {
      record = data.GetRecord();
    }
    if (record == null)
      return;
    CellBounds bounds = record.GetRange();
    for (int rowIndex = bounds.FirstRow; rowIndex <= bounds.LastRow; ++rowIndex)
    {
      ChannelGroup rowCells = this.workbook.GetRowStore().GetRow(rowIndex, true, true);
      if (rowCells == null)
        continue;
      for (int columnIndex = bounds.FirstColumn; columnIndex <= bounds.LastColumn; ++columnIndex)
      {
        CellRecord3 cell = rowCells.GetCell(columnIndex, true, true);
        if (cell == null || !cell.HasFormula())
          continue;
        // With keepFormulas, each cell is detached from the group and given the record's tokens as
        // a standalone formula. Otherwise the formula is replaced by its computed value.
        if (keepFormulas)
        {
          CellData cellData = (CellData) cell.Payload;
          cellData.SetRecord((CellFormat4) null);
          cellData.SetArray(false);
          cellData.Tokens = record.GetTokens();
        }
        else
        {
          cell.SetObjectValue(cell.ComputedValue());
        }
      }
    }
  }
}
