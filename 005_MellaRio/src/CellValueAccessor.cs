/*
 * Wraps one position, CurrentIndex, in the item lists reached through the loader's Context, and
 * reads that item's value as an object, text, number or date. Several booleans are packed as bits
 * into optionFlags through HasFlag and SetFlag. Value prefers the pivotRange list whenever it
 * holds a non-null item at the position, and falls back to the aoro list. The position starts at
 * -1 in both constructors, and Text treats -1 as a request to load cachedText from the loader.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellValueAccessor
{
  internal CacheLoader table;
  internal ushort outlineLevel;
  internal ushort optionFlags;
  internal string cachedText;
  internal CellRecord2 sheet;
  private int currentIndex;
  internal bool hasBorder;
  internal bool hasShadow;
  internal bool hasFill;
  internal object cachedValue;

  internal CellValueAccessor(CacheLoader loader)
  {
    table = loader;
    outlineLevel = (ushort) 0;
    currentIndex = -1;
  }

  internal CellValueAccessor(CacheLoader loader, CellRecord2 record)
  {
    table = loader;
    sheet = record;
    currentIndex = -1;
  }

  /// <summary>
  /// Copies only the outline level, flags and cached text; table, sheet, position and cached value
  /// stay as they are.
  /// </summary>
  internal void CopyFrom(CellValueAccessor other)
  {
    outlineLevel = other.outlineLevel;
    optionFlags = other.optionFlags;
    cachedText = other.cachedText;
  }

  public bool IsVisible
  {
    get
    {
      return this.HasFlag(1);
    }
    set
    {
      this.SetFlag(value, 1);
    }
  }

  /// <summary>
  /// A negative offset clamps its target at 0 and calls pqb(from, to). Zero or a positive offset
  /// aims at CurrentIndex + offset + 1, clamped to the last index given by pqb(), and calls pqd.
  /// Example: index 2 with offset -5 targets 0; with 10 items, index 7 with offset 4 gives end 12,
  /// clamped to 9.
  /// </summary>
  public void ShiftCells(int offset)
  {
    if (offset < 0)
    {
      int target = this.CurrentIndex + offset;
      if (target < 0)
        target = 0;
      this.table.pqb(this.CurrentIndex, target);
    }
    else
    {
      int end = this.CurrentIndex + offset + 1;
      if (end >= this.table.pqb())
        end = this.table.pqb() - 1;
      this.table.pqd(this.CurrentIndex, end);
    }
  }

  internal bool IsLocked
  {
    get
    {
      return this.HasFlag(2);
    }
    set
    {
      this.SetFlag(value, 2);
    }
  }

  internal bool IsHighlighted
  {
    get
    {
      return this.HasFlag(8);
    }
    set
    {
      this.SetFlag(value, 8);
    }
  }

  internal bool IsEmphasized
  {
    get
    {
      return this.HasFlag(16);
    }
    set
    {
      this.SetFlag(value, 16);
    }
  }

  /// <summary>
  /// True when any bit of mask is set, so a mask with several bits matches if only one of them is
  /// on.
  /// </summary>
  internal bool HasFlag(int mask)
  {
    return ((int) this.optionFlags & mask) != 0;
  }

  /// <summary>
  /// Clears the mask bits first, then sets them only when enabled, so other flags keep their state.
  /// Example: flags 0x0B with mask 2 and false gives 0x09.
  /// </summary>
  internal void SetFlag(bool enabled, int mask)
  {
    this.optionFlags = (ushort) ((uint) this.optionFlags & (uint) ~mask);
    this.optionFlags |= !enabled ? (ushort) 0 : (ushort) mask;
  }

  internal DefinedName3 Context
  {
    get
    {
      return this.table.ppz.pqk;
    }
  }

  public string GetDisplayText()
  {
    object obj = this.Value;
    // A null value gives an empty string, never null.
    if (obj == null)
      return "";
    return obj.ToString();
  }

  /// <summary>
  /// Ints are widened and DateTime values go through atin; null or any other type gives 0.0.
  /// </summary>
  public double GetNumber()
  {
    object obj = this.Value;
    if (obj == null)
      return 0.0;
    if (obj is double)
      return (double) obj;
    if (obj is int)
      return (double) (int) obj;
    if (obj is DateTime)
      return CellReferenceParser2.atin((DateTime) obj, false);
    return 0.0;
  }

  /// <summary>
  /// DateTime.MinValue stands for null or a value of any other type.
  /// </summary>
  public DateTime GetDate()
  {
    object obj = this.Value;
    if (obj == null)
      return DateTime.MinValue;
    if (obj is DateTime)
      return (DateTime) obj;
    if (obj is double)
      return CellReferenceParser2.atin((double) obj, false);
    if (obj is int)
      return CellReferenceParser2.atin((double) (int) obj, false);
    return DateTime.MinValue;
  }

  public object Value
  {
    get
    {
      // Any missing link in the chain, an index past the end of the list, or a null item makes the
      // pivot list be skipped; the aoro list is then checked the same way and gives null on any
      // gap.
      if (this.Context != null && this.Context.pivotRange != null && this.Context.pivotRange.dlb != null && this.currentIndex < this.Context.pivotRange.dlb.Count && this.Context.pivotRange.dlb[this.currentIndex] != null)
        return ((CellItem) this.Context.pivotRange.dlb[this.currentIndex]).lca;
      if (this.Context == null || this.Context.aoro == null || this.currentIndex >= this.Context.aoro.Count || this.Context.aoro[this.currentIndex] == null)
        return (object) null;
      return ((CellItem) this.Context.aoro[this.currentIndex]).lca;
    }
  }

  public string Text
  {
    get
    {
      if (this.cachedText != null)
        return this.cachedText;
      // With no position set, the text is fetched from the loader and cached for later reads.
      if (this.CurrentIndex == -1)
      {
        this.cachedText = this.table.ppz.pqe.aowv.ftq();
        if (this.cachedText == null)
          return RecordTableEnumerator.b("", 1);
      }
      // Published contexts read the pivot list and others the aoro list; a missing list, item or
      // value gives null.
      if (this.Context.IsPublished())
      {
        if (this.Context.pivotRange == null || this.Context.pivotRange.dlb == null || this.Context.pivotRange.dlb[this.CurrentIndex] == null)
          return (string) null;
        return ((CellItem) this.Context.pivotRange.dlb[this.currentIndex]).lca.ToString();
      }
      if (this.Context.aoro == null || this.Context.aoro[this.CurrentIndex] == null || ((CellItem) this.Context.aoro[this.CurrentIndex]).lca == null)
        return (string) null;
      return ((CellItem) this.Context.aoro[this.CurrentIndex]).lca.ToString();
    }
  }

  internal string DisplayName
  {
    get
    {
      if (this.cachedText != null)
        return this.cachedText;
      if (this.Context.aoro[this.CurrentIndex] != null)
        return ((CellItem) this.Context.aoro[this.CurrentIndex]).lca.ToString();
      return RecordTableEnumerator.b("", 1);
    }
  }

  public int CurrentIndex
  {
    get
    {
      return this.currentIndex;
    }
    set
    {
      this.currentIndex = value;
    }
  }
}
