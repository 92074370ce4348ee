/*
 * Base class for template markers: a prototype instance parses marker text into a configured
 * clone, which then applies itself to the worksheet or to the shared MarkerOptions. The default
 * Parse needs a subclass to supply MatchPattern and CreateFromMatch. Apply, ApplyOptions,
 * CreateFromMatch and MatchPattern throw NotSupportedException unless overridden. Priority,
 * IsDirectional, ModifiesCells and RequiresCopy describe a marker to its caller.
 */
using MellaRio;
using MellaRio.Core;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal abstract class TemplateMarker : ICloneable
{
  protected const char Separator = ':';
  internal bool IsActive;

  public virtual TemplateMarker Parse(string value)
  {
    if (value == null || value.Length == 0)
      return (TemplateMarker) null;
    Match match = this.MatchPattern().Match(value);
    // A partial match is rejected: "add:x" against the insert pattern finds "add", but the lengths
    // differ, so the result is null.
    return !match.Success || match.Length != value.Length ? (TemplateMarker) null : this.CreateFromMatch(match);
  }

  protected virtual TemplateMarker CreateFromMatch(Match m)
  {
    throw new NotSupportedException();
  }

  public virtual void Apply(
    IWorksheet sheet,
    System.Drawing.Point origin,
    ref int row,
    ref int column,
    IList<long> arrCells,
    MarkerOptions options)
  {
    throw new NotSupportedException();
  }

  public virtual void ApplyOptions(MarkerOptions options) => throw new NotSupportedException();

  object ICloneable.Clone() => this.MemberwiseClone();

  protected virtual Regex MatchPattern() => throw new NotSupportedException();

  public virtual int Priority() => int.MaxValue;

  public virtual bool IsDirectional() => false;

  public virtual bool ModifiesCells() => false;

  public virtual bool RequiresCopy() => false;

  protected static void ShiftRowIndices(IList<long> arrCells, int i, int insertedRow)
  {
    if (arrCells == null)
      throw new ArgumentNullException(nameof (arrCells));
    int count = arrCells.Count;
    // An empty list always fails this check, since no index lies in range.
    if (i < 0 || i > count - 1)
      throw new ArgumentOutOfRangeException(nameof (i), "Value cannot be less than 0 and greater than count.");
    // Example: with insertedRow 4, keys with rows 3, 4 and 6 become rows 3, 5 and 7, and their
    // columns are kept.
    for (; i < count; ++i)
    {
      long num1 = arrCells[i];
      int row = CellAddressHelper.UnpackRow(num1);
      if (row >= insertedRow)
      {
        int shiftedRow = row + 1;
        long num2 = CellAddressHelper.PackCellKey(CellAddressHelper.UnpackColumn(num1), shiftedRow);
        arrCells[i] = num2;
      }
    }
  }

  protected static void ShiftColumnIndices(IList<long> arrCells, int i, int insertedColumn)
  {
    if (arrCells == null)
      throw new ArgumentNullException(nameof (arrCells));
    if (i < 0 || i > arrCells.Count - 1)
      throw new ArgumentOutOfRangeException(nameof (i), "Value cannot be less than 0 and greater than count.");
    for (; i < arrCells.Count; ++i)
    {
      long num1 = arrCells[i];
      int num2 = CellAddressHelper.UnpackColumn(num1);
      if (num2 >= insertedColumn)
      {
        int shiftedColumn = num2 + 1;
        int row = CellAddressHelper.UnpackRow(num1);
        long num3 = CellAddressHelper.PackCellKey(shiftedColumn, row);
        arrCells[i] = num3;
      }
    }
  }
}
