/*
 * Binds a formula to one sheet of a workbook, keeping its source text, compiled tokens, a table of
 * cell references and a token block. SetFormula compiles text through the workbook's session while
 * this object is registered on it, and the Formula getter reverses that, falling back to the
 * stored text. BuildFormulaText and AppendFormulaText turn a reference entry into the value text
 * of the cell it points at, optionally with the sheet name. FindReferenceIndex goes the other way,
 * matching text to a cell and returning or adding its reference entry.
 */
#nullable disable
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaCell2
{
  internal Workbook Book;
  private int sheetIndex;
  internal string CellName;
  private string formulaText;
  internal byte[] CompiledTokens;
  internal CellRefTable RefTable;
  internal int DefaultIndex = -1;
  internal TokenBlock Tokens;

  /// <summary>
  /// Resolves entry refIndex in RefTable, takes the cell index from its first token, and reads that
  /// cell from the bound sheet; mode 1 adds the sheet name and pieces of a string from
  /// RecordTableEnumerator.b, any other mode returns the cell text alone.
  /// </summary>
  internal string BuildFormulaText(int refIndex, int mode)
  {
    string text = "";
    Workbook book = this.Book;
    Sheet sheet = (Sheet) book.ajcd[this.SheetIndex];
    CellRefTable refTable = this.RefTable;
    CellRef2 cellRef = refTable.ohp(refIndex);
    Cell cell = (Cell) sheet.anhz[(int) cellRef.anhv().atpi(0).acsh];
    object value = cell.jvb;
    string str;
    if (value != null)
      str = value.ToString();
    else
      str = RecordTableEnumerator.b("9i>½z(\u0001u\u0006J}73í\u0002<\u0019;4ó\r\u00BAu\u0012@", 5);
    // Cell text is wrapped in single quotes whenever StringHelper.ajhk reports true for it; the
    // sheet name gets the same treatment below.
    if (StringHelper.ajhk(str))
      str = '\'' + str + '\'';
    if (mode != 1)
      return str;
    text = sheet.anhx;
    if (StringHelper.ajhk(text))
      text = '\'' + text + '\'';
    return text + RecordTableEnumerator.b("9i>½z(\u0001u\u0006J}73í\u0002<\u0019;4ó\r\u00BAu\u0012@", 5) + str + RecordTableEnumerator.b("9i>½z(\u0001u\u0006J}73í\u0002<\u0019;4ó\r\u00BAu\u0012@", 5);
  }

  /// <summary>
  /// Same lookup as BuildFormulaText, but it writes into builder and decides quoting with
  /// FormulaFormatter.icm; with withSheet the form is sheet[cell], e.g. Data[Total] when neither
  /// part needs quotes.
  /// </summary>
  internal void AppendFormulaText(StringBuilder builder, int refIndex, bool withSheet)
  {
    Workbook book = this.Book;
    Sheet sheet = (Sheet) book.ajcd[this.SheetIndex];
    CellRefTable refTable = this.RefTable;
    CellRef2 cellRef = refTable.ohp(refIndex);
    Cell cell = (Cell) sheet.anhz[(int) cellRef.anhv().atpi(0).acsh];
    if (withSheet)
    {
      string sheetName = sheet.anhx;
      if (FormulaFormatter.icm(sheetName))
      {
        builder.Append('\'');
        builder.Append(sheetName);
        builder.Append('\'');
      }
      else
        builder.Append(sheetName);
      builder.Append('[');
    }
    string str;
    if (cell.jvb != null)
      str = cell.jvb.ToString();
    else
      str = RecordTableEnumerator.b("9i>½z(\u0001u\u0006J}73í\u0002<\u0019;4ó\r\u00BAu\u0012@", 7);
    if (FormulaFormatter.icm(str))
    {
      builder.Append('\'');
      builder.Append(str);
      builder.Append('\'');
    }
    else
      builder.Append(str);
    if (withSheet)
      builder.Append(']');
  }

  /// <summary>
  /// The name is uppercased, reduced to the text inside a trailing [...] and stripped of
  /// surrounding quotes; e.g. "Data[Total]" has its bracket at 4 and becomes Substring(5, 5) =
  /// "TOTAL". An empty name fails on the first index.
  /// </summary>
  internal int FindReferenceIndex(string name)
  {
    string upper = name.ToUpper();
    if (upper[upper.Length - 1] == ']')
    {
      int bracket = upper.LastIndexOf('[');
      if (bracket != -1)
        upper = upper.Substring(bracket + 1, upper.Length - 2 - bracket);
    }
    if (upper[0] == '\'')
      upper = upper.Substring(1, upper.Length - 2);
    CellRefTable refTable = this.RefTable;
    int result = -1;
    Sheet sheet = (Sheet) this.Book.ajcd[this.SheetIndex];
    if (sheet == null)
      return result;
    ArrayList cells = sheet.anhz;
    // Only the first cell whose uppercased value text equals the name is used; the method returns
    // inside this loop on that match.
    for (int cellIndex = 0; cellIndex < cells.Count; ++cellIndex)
    {
      Cell cell = (Cell) cells[cellIndex];
      string cellText = cell.jvb != null ? cell.jvb.ToString().ToUpper() : RecordTableEnumerator.b("9i>½z(\u0001u\u0006J}73í\u0002<\u0019;4ó\r\u00BAu\u0012@", 15);
      if (!cellText.Equals(upper))
        continue;
      // Looks for the first reference entry with any token pointing at the matched cell index.
      for (int refIndex = 0; refIndex < refTable.Count; ++refIndex)
      {
        CellRef2 cellRef = refTable.ohp(refIndex);
        for (int tokenIndex = 0; tokenIndex < cellRef.anhv().Count; ++tokenIndex)
        {
          TokenRef token = cellRef.anhv().atpi(tokenIndex);
          if (token.acsh == cellIndex)
          {
            result = refIndex;
            break;
          }
        }
        if (result != -1)
          break;
      }
      // With no such entry, a new CellRef2 for this sheet and cell goes to refTable.ohp, and the
      // index returned is the count read before that call; e.g. 3 entries give 3.
      if (result == -1)
      {
        result = refTable.Count;
        refTable.ohp(new CellRef2(this.SheetIndex, cellIndex));
      }
      return result;
    }
    // Reached with -1 when no cell text matches.
    return result;
  }

  /// <summary>
  /// sheetIndex is assigned before hum is built, so hum carries it; e.g. sheet 3 gives 3 | 1024 =
  /// 1027. hul is 2 for Value, 0 for Reference and left at its default for other kinds.
  /// </summary>
  internal FormulaCell2(Workbook book, ValueInfo info, string cellName, string sheetName, FormulaKind kind, int tokenValue)
  {
    this.Book = book;
    this.RefTable = new CellRefTable();
    this.sheetIndex = info.ojy();
    this.Tokens = new TokenBlock();
    this.Tokens.aljr = (byte) info.okb();
    TokenPart part = new TokenPart();
    this.Tokens.aljv.Add(part);
    if (kind == FormulaKind.Value)
      part.hul = 2;
    else if (kind == FormulaKind.Reference)
      part.hul = 0;
    part.hum = (ushort) (this.SheetIndex | 1024);
    part.hvc((ushort) 1);
    part.hun = new ArrayList();
    part.hun.Add(tokenValue);
    this.CellName = cellName;
  }

  /// <summary>
  /// SheetIndex is still 0 here, so hum is 1024.
  /// </summary>
  internal FormulaCell2(Workbook book)
  {
    this.Book = book;
    this.Tokens = new TokenBlock();
    this.RefTable = new CellRefTable();
    TokenPart part = new TokenPart();
    this.Tokens.aljv.Add(part);
    part.hum = (ushort) (this.SheetIndex | 1024);
    part.hvc((ushort) 1);
  }

  internal int SheetIndex
  {
    get => this.sheetIndex;
    set => this.sheetIndex = value;
  }

  /// <summary>
  /// sheetIndex is set before compiling so the compile step sees the new sheet; this object is
  /// registered on the session only for the duration of the kck call, and formulaText is stored
  /// after it returns.
  /// </summary>
  internal void SetFormula(int index, string formula)
  {
    Session session = this.Book.ajbq.aang;
    session.qwj((object) this);
    this.sheetIndex = index;
    this.CompiledTokens = session.qyh().kck(formula, 0, 0, FormulaFlags.None, CellValue3.Cell, false, false);
    session.qwj((object) null);
    this.formulaText = formula;
  }

  public string Formula
  {
    get
    {
      try
      {
        if (this.CompiledTokens == null)
          return this.formulaText;
        Session session = this.Book.ajbq.aang;
        session.qwj((object) this);
        string text = session.qwk().aluo(0, this.CompiledTokens, 0, 0, false);
        session.qwj((object) null);
        return text;
      }
      catch
      {
        return this.formulaText;
      }
    }
    internal set => this.formulaText = value;
  }

  internal string GetFormulaText() => this.formulaText;
}
