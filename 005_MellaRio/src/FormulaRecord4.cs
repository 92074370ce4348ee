/*
 * A shape record built with RecordKind2.ListBox that keeps a compiled formula for its source range
 * in bytes and a list of selected item indices in tokens. Formula and SetFormula convert between
 * text and those bytes through the workbook's decoder and compilers. ParseRange reads the bytes as
 * a cell range, and its row count is the item count that TokenCount reports. SetTokenAt,
 * RemoveToken and ContainsToken maintain the selection, and SetTokenAt also writes it into the
 * cell named by Data2 when that parses. GetFormats maps each selected index to a cell of the
 * source range, and CopyFrom duplicates formula and selection from another record.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaRecord4 : ShapeRecord
{
  /// <summary>
  /// Compiled source-range formula; null means no source range, and most readers then return null,
  /// zero or an empty result.
  /// </summary>
  private byte[] bytes = (byte[]) null;
  /// <summary>
  /// Selected indices boxed as ushort; null and an empty list both mean nothing is selected.
  /// </summary>
  private ArrayList tokens = (ArrayList) null;
  private bool isDirty = false;
  private SelectionKind valueKind;
  private int row = 0;
  private int column = 0;
  private int span = 0;
  private int level = 1;
  private int maxCount = 8;

  internal FormulaRecord4(ShapeEnvironment A_0)
    : base(A_0, RecordKind2.ListBox, (object) A_0)
  {
  }

  internal byte[] Bytes() => this.bytes;

  internal void SetBytes(byte[] A_0) => this.bytes = A_0;

  public string Formula()
  {
    if (this.bytes == null)
      return (string) null;
    // A formula that starts with '=' (char 61) is returned without it, so "=A1:A5" comes back as
    // "A1:A5".
    string str = this.SourceInfo().FormulaDecoder().Decode(0, this.bytes.Length, this.bytes, 0, 0, false);
    if (str == null || str == "" || (int) str[0] != 61)
      return str;
    return str.Substring(1);
  }

  public void SetFormula(string A_0)
  {
    if (A_0 == null || A_0 == "")
    {
      this.bytes = (byte[]) null;
      return;
    }
    bool succeeded = false;
    try
    {
      byte[] compiled = FormulaCompiler.Compile(this.SourceInfo(), this.SourceDetails().Sheet(), A_0, false, true, false, out succeeded);
      if (succeeded)
      {
        this.bytes = compiled;
        return;
      }
      // Index 1 of the resolver's result is used as the name index, and -1 means the text matched
      // no name.
      int nameIndex = this.SourceInfo().NameTable().Resolve(this.SourceDetails().Sheet(), A_0, false, false)[1];
      if (nameIndex == -1)
      {
        this.bytes = (byte[]) null;
        return;
      }
      compiled = new byte[5];
      compiled[0] = (byte) 35;
      // Only the two low bytes of nameIndex + 1 are copied, in BitConverter's machine byte order,
      // so index 4 stores 5; the last two bytes stay zero.
      Array.Copy((Array) BitConverter.GetBytes(nameIndex + 1), 0, (Array) compiled, 1, 2);
      this.bytes = compiled;
    }
    catch
    {
      // Any exception from the steps above falls back to compiling the text behind a prefix string
      // from the string table.
      this.bytes = this.SourceInfo().Compiler().Compile(RecordTableEnumerator.GetString("", 10) + A_0, 0, 0, ParseOptions.Default, TokenKind6.Default, false, false);
    }
  }

  internal CellRange ParseRange()
  {
    bool succeeded = false;
    return RangeParser.Parse(this.SourceInfo(), this.bytes, 0, 0, 0, out succeeded);
  }

  public int TokenCount()
  {
    if (this.bytes == null)
      return 0;
    CellRange range = this.ParseRange();
    // The success flag from ParseRange is not checked here; a range over rows 3 to 7 gives 5.
    return range.LastRow - range.FirstRow + 1;
  }

  public int FirstToken()
  {
    if (this.tokens != null && this.tokens.Count != 0)
      return (int) (ushort) this.tokens[0];
    return -1;
  }

  public void SetTokenAt(int A_0)
  {
    if (this.Data2() != null)
    {
      byte[] linkedCell = this.Data2();
      bool succeeded = false;
      CellRange range = RangeParser.Parse(this.SourceInfo(), linkedCell, 0, 0, 0, out succeeded);
      if (succeeded)
      {
        EvaluationContext cell = this.SourceDetails().Cells().GetCell(range.FirstRow, range.FirstColumn, false);
        // In Multi mode the linked cell is left at its number, capped at the item count, or set to
        // 0 when it holds no number; A_0 is not written.
        if (this.valueKind == SelectionKind.Multi)
        {
          if (cell.CellKind() != CellKind6.Number)
          {
            cell.SetNumber(0);
          }
          else
          {
            int value = cell.GetNumber();
            int count = this.TokenCount();
            if (value > count)
              value = count;
            cell.SetNumber(value);
          }
        }
        else if (A_0 < 0)
        {
          cell.SetText((string) null);
        }
        else
        {
          // The index is zero-based but the cell stores it one-based, so A_0 = 2 writes 3, capped
          // at TokenCount.
          int value = A_0 + 1;
          int count = this.TokenCount();
          if (value > count)
            value = count;
          cell.SetNumber(value);
        }
      }
    }
    // -1 clears the selection; any other negative, or a value above 65535, throws because entries
    // are stored as ushort.
    if (A_0 == -1)
    {
      this.tokens = (ArrayList) null;
      return;
    }
    if (A_0 < 0 || A_0 > 65535)
      throw new ArgumentException(RecordTableEnumerator.GetString("", 12));
    if (this.tokens == null)
      this.tokens = new ArrayList();
    // Whatever was selected before is replaced by this single index.
    this.tokens.Clear();
    this.tokens.Add((object) (ushort) A_0);
  }

  /// <summary>
  /// Unlike SetTokenAt this leaves the linked cell alone and checks no range; the ushort cast keeps
  /// only the low 16 bits.
  /// </summary>
  internal void AssignToken(int A_0)
  {
    if (A_0 == -1)
    {
      this.tokens = (ArrayList) null;
      return;
    }
    this.tokens = new ArrayList();
    this.tokens.Add((object) (ushort) A_0);
  }

  public void RemoveToken(int A_0, bool A_1)
  {
    if (A_0 < 0 || A_0 >= this.TokenCount())
      throw new ArgumentException(RecordTableEnumerator.GetString("", 18));
    // A_1 true selects A_0 and false deselects it; in Single mode or with nothing selected,
    // deselecting clears the whole selection.
    if (this.ValueKind() == SelectionKind.Single || this.tokens == null || this.tokens.Count == 0)
    {
      if (!A_1)
      {
        this.SetTokenAt(-1);
        return;
      }
      this.SetTokenAt(A_0);
      return;
    }
    bool found = false;
    // In multi mode the index is removed if present, or appended only if absent, so the list never
    // gets a duplicate this way.
    for (int index = 0; index < this.tokens.Count; ++index)
    {
      if ((int) (ushort) this.tokens[index] == A_0)
      {
        found = true;
        if (!A_1)
          this.tokens.RemoveAt(index);
        break;
      }
    }
    if (A_1 && !found)
      this.tokens.Add((object) (ushort) A_0);
  }

  public bool ContainsToken(int A_0)
  {
    if (this.tokens == null || this.tokens.Count == 0)
      return false;
    foreach (ushort token in this.tokens)
    {
      if ((int) token == A_0)
        return true;
    }
    return false;
  }

  internal EvaluationContext[] GetFormats()
  {
    if (this.bytes == null || this.tokens == null || this.tokens.Count == 0)
      return (EvaluationContext[]) null;
    ArrayList cells = new ArrayList();
    Workbook3 sheetCells = this.SourceDetails().Cells();
    bool succeeded = false;
    CellRange range = RangeParser.Parse(this.SourceInfo(), this.bytes, 0, 0, 0, out succeeded);
    // A result of -1 keeps the record's own sheet; otherwise the reference is mapped to a
    // worksheet, and an out-of-range sheet yields null.
    int reference = ArrayCalculationEngine.GetExternSheetIndex(this.SourceInfo(), this.bytes, 0);
    if (reference != -1)
    {
      int sheetIndex = this.SourceInfo().SheetReferences().GetSheetIndex(reference);
      if (sheetIndex < 0 || sheetIndex >= this.SourceInfo().Count)
        return (EvaluationContext[]) null;
      sheetCells = this.SourceInfo().GetWorksheet(sheetIndex).Cells();
    }
    foreach (ushort token in this.tokens)
      cells.Add((object) sheetCells.GetCell(range.FirstRow + (int) token, range.FirstColumn, false));
    EvaluationContext[] result = new EvaluationContext[cells.Count];
    for (int index = 0; index < result.Length; ++index)
      result[index] = (EvaluationContext) cells[index];
    return result;
  }

  internal ArrayList Tokens() => this.tokens;

  internal void SetTokens(ArrayList A_0) => this.tokens = A_0;

  public bool IsDirty() => this.isDirty;

  public void SetIsDirty(bool A_0) => this.isDirty = A_0;

  public SelectionKind ValueKind() => this.valueKind;

  public void SetValueKind(SelectionKind A_0) => this.valueKind = A_0;

  internal int Row() => this.row;

  internal void SetRow(int A_0) => this.row = A_0;

  internal int Column() => this.column;

  internal void SetColumn(int A_0) => this.column = A_0;

  internal int Span() => this.span;

  internal void SetSpan(int A_0) => this.span = A_0;

  internal int Level() => this.level;

  internal void SetLevel(int A_0) => this.level = A_0;

  public int MaxCount() => this.maxCount;

  public void SetMaxCount(int A_0) => this.maxCount = A_0;

  internal void CopyFrom(FormulaRecord4 A_0, CopyContext A_1)
  {
    base.CopyFrom((ShapeRecord) A_0, A_1);
    this.valueKind = A_0.valueKind;
    this.isDirty = A_0.isDirty;
    // The bytes are rewritten between the two records' SourceInfo contexts; row, column, span,
    // level and maxCount are not copied.
    this.bytes = FormulaCopier.Copy(A_0.SourceInfo(), this.SourceInfo(), A_0.bytes, 0, 0, 0);
    if (A_0.tokens == null)
    {
      this.tokens = (ArrayList) null;
      return;
    }
    // A new list is built so the two records never share one selection list.
    this.tokens = new ArrayList();
    foreach (ushort token in A_0.tokens)
      this.tokens.Add((object) token);
  }
}
