/*
 * Moves the fill position to a cell named by a reference such as "r[2]c[-1]" and can copy the
 * style of the cell left behind. Parse reads "skip", an optional reference and an optional
 * trailing "styles". Apply resolves the reference against the origin and rewrites the caller's row
 * and column. CopyMarker extends this class and shares its reference helpers and base fields.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

[TemplateMarker]
internal class SkipMarker : TemplateMarker
{
  protected const string RowKeyword = "row";
  protected const string ColumnKeyword = "column";
  protected const string StylesLabel = "Styles";
  private const string SkipKeyword = "skip";
  protected const string StylesKeyword = "styles";
  protected const int MinimumOffset = 1;
  protected const int MaximumOffset = 2;
  protected const int DefaultStep = 2;
  protected const string CellReferencePattern = "r(\\[)?(?<row>[\\-]?[\\0-9]{0,5})(?(1)\\])c(\\[)?(?<column>[\\-]?[0-9]{0,3})(?(2)\\])";
  private static readonly Regex CellReferenceRegex = new Regex("r(\\[)?(?<row>[\\-]?[\\0-9]{0,5})(?(1)\\])c(\\[)?(?<column>[\\-]?[0-9]{0,3})(?(2)\\])", RegexOptions.Compiled);
  /// <summary>
  /// Parsed start reference: when the matching flag is set, the offset is added to the origin;
  /// otherwise the offset is used as the coordinate itself.
  /// </summary>
  protected int BaseRowOffset;
  protected int BaseColumnOffset;
  protected bool BaseRowAbsolute;
  protected bool BaseColumnAbsolute;
  protected bool StylesEnabled;

  public SkipMarker()
  {
  }

  public SkipMarker(int rowOffset, int columnOffset, bool rowAbsolute, bool columnAbsolute)
  {
    this.BaseRowOffset = rowOffset;
    this.BaseColumnOffset = columnOffset;
    this.BaseRowAbsolute = rowAbsolute;
    this.BaseColumnAbsolute = columnAbsolute;
  }

  public override TemplateMarker Parse(string value)
  {
    if (value == null || value.Length == 0)
      return (TemplateMarker) null;
    string[] strArray = value.Split(':');
    int strCnt = strArray.Length;
    if (strArray[0].ToLower() != SkipMarker.SkipKeyword)
      return (TemplateMarker) null;
    this.BaseRowOffset = 0;
    this.BaseColumnOffset = 0;
    this.BaseRowAbsolute = false;
    this.BaseColumnAbsolute = false;
    this.StylesEnabled = false;
    if (strCnt > 1)
    {
      this.StylesEnabled = strArray[strCnt - 1].ToLower() == "styles";
      if (this.StylesEnabled)
        strCnt--;
    }
    // Only the last part left after dropping "styles" is parsed as the reference, and any parts
    // between it and the keyword are not read. With "skip" alone no reference is parsed and the
    // base offsets stay 0.
    int num = strCnt - 1;
    if (num > 0 && !SkipMarker.TryParseReference(strArray[num], out this.BaseRowOffset, out this.BaseColumnOffset, out this.BaseRowAbsolute, out this.BaseColumnAbsolute))
      return (TemplateMarker) null;
    return (TemplateMarker) this.MemberwiseClone();
  }

  public override void Apply(
    IWorksheet sheet,
    System.Drawing.Point origin,
    ref int row,
    ref int column,
    global::System.Collections.Generic.IList<long> arrCells,
    MarkerOptions options)
  {
    int num1 = row;
    int num2 = column;
    System.Drawing.Point point = this.ResolveTarget(origin, options.Workbook);
    // Point X holds the row and Y the column; a target outside the sheet arrives here as 0.
    row = point.X;
    column = point.Y;
    // The style is copied only with "styles" and a target inside the sheet; the saved old row and
    // column name the source cell.
    if (!this.StylesEnabled || column == 0 || row == 0)
      return;
    if (sheet == null)
      throw new ArgumentNullException(nameof (sheet));
    XlsWorksheet xlsWorksheet = (XlsWorksheet) sheet;
    xlsWorksheet[row, column].Style = xlsWorksheet[num1, num2].Style;
  }

  protected System.Drawing.Point ResolveTarget(System.Drawing.Point origin, IWorkbook workbook)
  {
    return SkipMarker.ResolvePoint(origin, this.BaseRowOffset, this.BaseColumnOffset, this.BaseRowAbsolute, this.BaseColumnAbsolute, workbook);
  }

  private static bool TryParseOffset(string text, out int offset)
  {
    if (text.Length == 0)
    {
      offset = 0;
      return true;
    }
    offset = 0;
    double result;
    // NumberStyles.Integer accepts a leading sign, so "-1" gives -1; the magnitude check keeps the
    // cast to int in range.
    if (double.TryParse(text, NumberStyles.Integer, (IFormatProvider) null, out result) && Math.Abs(result) <= 2147483647.0)
    {
      offset = (int) result;
      return true;
    }
    return false;
  }

  protected static bool TryParseReference(
    string text,
    out int rowOffset,
    out int columnOffset,
    out bool rowAbsolute,
    out bool columnAbsolute)
  {
    columnOffset = 0;
    rowOffset = 0;
    columnAbsolute = false;
    rowAbsolute = false;
    if (text == null || text.Length == 0)
      return false;
    Match match1 = SkipMarker.CellReferenceRegex.Match(text.ToLower());
    // Requiring the match length to equal the text length rejects text with anything before or
    // after the reference. Square brackets set a flag, and so does an offset of 0, whether written
    // or empty. So "r[2]c" with origin row 10, column 5 resolves to row 12, column 5.
    bool flag = match1.Success && match1.Length == text.Length;
    if (flag)
    {
      rowAbsolute = match1.Groups[1].Value.Length > 0;
      columnAbsolute = match1.Groups[2].Value.Length > 0;
      if (!SkipMarker.TryParseOffset(match1.Groups["row"].Value, out rowOffset))
        return false;
      if (rowOffset == 0)
        rowAbsolute = true;
      if (!SkipMarker.TryParseOffset(match1.Groups["column"].Value, out columnOffset))
        return false;
      if (columnOffset == 0)
        columnAbsolute = true;
    }
    return flag;
  }

  protected static System.Drawing.Point ResolvePoint(
    System.Drawing.Point origin,
    int rowOffset,
    int columnOffset,
    bool rowAbsolute,
    bool columnAbsolute,
    IWorkbook workbook)
  {
    // Example: origin (10,5) with "r[2]c[-1]" gives row 12, column 4; "r3c4" sets no flags and
    // gives row 3, column 4. Coordinates below 1 or above the workbook limits become 0.
    int num1 = columnAbsolute ? origin.Y + columnOffset : columnOffset;
    int num2 = rowAbsolute ? origin.X + rowOffset : rowOffset;
    if (num1 < 1 || num1 > workbook.MaxColumnCount)
      num1 = 0;
    if (num2 < 1 || num2 > workbook.MaxRowCount)
      num2 = 0;
    return new System.Drawing.Point(num2, num1);
  }

  public override int Priority() => 2;

  public override bool ModifiesCells() => true;
}
