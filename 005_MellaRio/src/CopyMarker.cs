/*
 * Copies a block of template cells to the current cell, shifted by how far the current cell lies
 * from the origin. Parse reads "copy", an optional start reference, an optional end reference and
 * an optional trailing "styles". It reuses SkipMarker's reference parser and base fields for the
 * start. Apply resolves both corners against the origin and hands the source, the destination and
 * the copy options to the worksheet. Parse overwrites this instance's fields before cloning, so
 * each returned clone keeps its own parse result.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections.Generic;

[TemplateMarker]
internal class CopyMarker : SkipMarker
{
  private const string CopyKeyword = "copy";
  private const CopyRangeOptions BasicCopyOptions = CopyRangeOptions.UpdateFormulas | CopyRangeOptions.UpdateMerges;
  /// <summary>
  /// End corner of the source block, parsed like the start reference; when no end is given Parse
  /// copies the start values, so the source is a single cell.
  /// </summary>
  private int endRowOffset;
  private int endColumnOffset;
  private bool endRowAbsolute;
  private bool endColumnAbsolute;

  public CopyMarker()
  {
  }

  public override TemplateMarker Parse(string value)
  {
    if (value == null || value.Length == 0)
      return (TemplateMarker) null;
    string[] strArray = value.Split(':');
    int num1 = strArray.Length;
    if (!strArray[0].ToLower().Equals("copy"))
      return (TemplateMarker) null;
    this.BaseRowOffset = 0;
    this.BaseColumnOffset = 0;
    this.BaseRowAbsolute = false;
    this.BaseColumnAbsolute = false;
    this.StylesEnabled = false;
    if (num1 > 1)
    {
      this.StylesEnabled = strArray[num1 - 1].ToLower().Equals("styles");
      if (this.StylesEnabled)
        --num1;
    }
    // Index 1 holds the start reference. With "copy" alone no reference is parsed, the start stays
    // 0 with both flags false, and ResolvePoint then yields row and column 0.
    int num2 = 1;
    if (num2 < num1)
    {
      if (!SkipMarker.TryParseReference(strArray[num2], out this.BaseRowOffset, out this.BaseColumnOffset, out this.BaseRowAbsolute, out this.BaseColumnAbsolute))
        return (TemplateMarker) null;
      ++num2;
    }
    if (num2 < num1)
    {
      if (!SkipMarker.TryParseReference(strArray[num2], out this.endRowOffset, out this.endColumnOffset, out this.endRowAbsolute, out this.endColumnAbsolute))
        return (TemplateMarker) null;
    }
    else
    {
      this.endRowOffset = this.BaseRowOffset;
      this.endColumnOffset = this.BaseColumnOffset;
      this.endRowAbsolute = this.BaseRowAbsolute;
      this.endColumnAbsolute = this.BaseColumnAbsolute;
    }
    return (TemplateMarker) this.MemberwiseClone();
  }

  public override void Apply(
    IWorksheet sheet,
    System.Drawing.Point origin,
    ref int row,
    ref int column,
    IList<long> arrCells,
    MarkerOptions options)
  {
    // Distance of the current cell from the origin; for example row 7 with origin row 5 gives 2.
    // The destination is the source start moved by that distance, so start (3,4) with offsets
    // (2,0) lands at (5,4). The caller's row and column are left unchanged.
    int num1 = row - origin.X;
    int num2 = column - origin.Y;
    System.Drawing.Point point1 = this.ResolveTarget(origin, options.Workbook);
    System.Drawing.Point valueRangeEnd = SkipMarker.ResolvePoint(origin, this.endRowOffset, this.endColumnOffset, this.endRowAbsolute, this.endColumnAbsolute, options.Workbook);
    System.Drawing.Point point2 = point1;
    point2.Offset(num1, num2);
    XlsWorksheet xlsWorksheet = (XlsWorksheet) sheet;
    IXLSRange destRange = sheet.AllocatedRange[point2.X, point2.Y];
    IXLSRange valueRange = sheet.AllocatedRange[point1.X, point1.Y, valueRangeEnd.X, valueRangeEnd.Y];
    // With styles on everything is copied; otherwise only formulas and merges are updated.
    CopyRangeOptions copyRangeOptions = this.StylesEnabled ? CopyRangeOptions.All : CopyMarker.BasicCopyOptions;
    xlsWorksheet.method_11(destRange, valueRange, copyRangeOptions);
  }

  /// <summary>
  /// Ranks one above SkipMarker's priority, giving 3.
  /// </summary>
  public override int Priority() => base.Priority() + 1;

  public override bool RequiresCopy() => true;
}
