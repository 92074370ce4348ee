/*
 * Inserts one new column or row after the current cell when a marker is applied, taking the
 * direction from the context and the formatting from whether the matched marker carried text in
 * its first group. ParseMatch stores that choice on this instance before cloning, so the returned
 * clone keeps it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class MarkerInsertRule : MarkerRuleBase
{
  private const int DefaultCount = 1;
  private const string MarkerName = "add";
  private const int Step = 1;
  private static readonly Regex PatternRegex;
  private bool copyStyles;

  public MarkerInsertRule()
  {
  }

  protected override MarkerRuleBase ParseMatch(Match match)
  {
    if (match == null)
    {
      throw new ArgumentNullException("");
    }
    this.copyStyles = match.Groups[1].Value.Length > 0;
    return (MarkerRuleBase) this.Clone();
  }

  public override void ApplyInsert(
    IWorksheet worksheet,
    Point position,
    ref int row,
    ref int column,
    IList<long> indexes,
    MarkerContext context)
  {
    var insertOptionsType = this.copyStyles
      ? InsertOptionsType.FormatAsBefore
      : InsertOptionsType.FormatDefault;

    if (context.ᜁ() == TemplateMarkers.DataMarkerDirection.Horizontal)
    {
      // For column 4 the new column goes in at 5; the ref column is read but not changed, and the
      // row branch below works the same way.
      int newColumn = column + 1;
      ((XlsWorksheet) worksheet).ᜃ(newColumn, 1, insertOptionsType);
      MarkerRuleBase.ᜀ(indexes, context.ᜃ(), newColumn);
      return;
    }

    int newRow = row + 1;
    ((XlsWorksheet) worksheet).InsertRow(newRow, 1, insertOptionsType);
    MarkerRuleBase.ᜁ(indexes, context.ᜃ(), newRow);
  }

  public override int Priority => 1;

  public override bool IsRepeatable => true;

  protected override Regex Pattern => MarkerInsertRule.PatternRegex;

  static MarkerInsertRule()
  {
    MarkerInsertRule.PatternRegex = new Regex("", RegexOptions.Compiled);
  }
}
