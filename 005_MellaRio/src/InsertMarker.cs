/*
 * Inserts one blank row or column after the current cell so the next value has room, then shifts
 * the stored cell keys to match. Parse is inherited from TemplateMarker and needs the regex to
 * match the whole value case-sensitively, so "add" and "add:styles" are accepted and "ADD" is not.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.TemplateMarkers;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

[TemplateMarker]
internal class InsertMarker : TemplateMarker
{
  private const int StylesGroupIndex = 1;
  private const string AddKeyword = "add";
  private static readonly Regex AddPattern = new Regex("add(:styles)?", RegexOptions.Compiled);
  private const int InsertCount = 1;
  private bool copyStyles;

  public InsertMarker()
  {
  }

  protected override TemplateMarker CreateFromMatch(Match m)
  {
    if (m == null)
      throw new ArgumentNullException(nameof (m));
    // A non-empty ":styles" group makes inserted cells take the formatting before them instead of
    // the default.
    this.copyStyles = m.Groups[1].Value.Length > 0;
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
    InsertOptionsType insertOptions = this.copyStyles ? InsertOptionsType.FormatAsBefore : InsertOptionsType.FormatDefault;
    // Every direction except the two horizontal ones takes the row branch, including plain
    // Vertical.
    if (options.Direction != DataMarkerDirection.Horizontal && options.Direction != DataMarkerDirection.HorizontalToLeft)
    {
      int num = row + 1;
      // Bottom-to-top inserts one cell below and pushes only that column down, while other
      // vertical directions insert a whole row.
      if (options.Direction == DataMarkerDirection.VerticalToTop)
        ((XlsWorksheet) sheet).InsertRange(num, column, 1, 1, InsertMoveOption.MoveDown, insertOptions);
      else
        ((XlsWorksheet) sheet).InsertRow(num, 1, insertOptions);
      // Keys from options.Position onward whose row is at or below the new row move down by one,
      // so they keep pointing at the same data.
      TemplateMarker.ShiftRowIndices(arrCells, options.Position, num);
    }
    else
    {
      int num = column + 1;
      if (options.Direction == DataMarkerDirection.HorizontalToLeft)
        ((XlsWorksheet) sheet).InsertRange(row, num, 1, 1, InsertMoveOption.MoveRight, insertOptions);
      else
        ((XlsWorksheet) sheet).InsertColumn(num, 1, insertOptions);
      TemplateMarker.ShiftColumnIndices(arrCells, options.Position, num);
    }
  }

  public override int Priority() => 1;

  public override bool ModifiesCells() => true;

  protected override Regex MatchPattern() => InsertMarker.AddPattern;
}
