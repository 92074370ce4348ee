/*
 * Holds one set of font and cell formatting values and records in ChangeTracker which of them have
 * been set, so that later steps act only on marked values. Most setters mark an ExtendedFlags
 * entry. Active, Caption, Format, Fallback, Level and Priority do not, so nothing in this class
 * copies or writes them by mark. CopyFrom merges in marked values from another instance that this
 * one has not marked yet. Both WriteTo and ReadFrom push marked values into a FontInfo4: WriteTo
 * leaves alone anything the font already flags as set, while ReadFrom overwrites it.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FontFormat
{
  private bool active;
  private string title;
  private bool hidden;
  private bool locked;
  private ColorKind owner;
  private string caption;
  private string format;
  /// <summary>
  /// Plain fields with no change tracking, so CopyFrom, WriteTo and ReadFrom never read them.
  /// </summary>
  internal string Identifier;
  internal string Alias;
  internal string Comment;
  private string pendingValue;
  private string fallback;
  private bool wrapped;
  private bool frozen;
  private bool automatic;

  internal bool Active
  {
    get { return this.active; }
    set { this.active = value; }
  }

  internal string Title
  {
    get { return this.title; }
    set
    {
      this.title = value;
      this.ChangeTracker.Mark(ExtendedFlags.General);
    }
  }

  internal bool Hidden
  {
    get { return this.hidden; }
    set
    {
      this.hidden = value;
      this.ChangeTracker.Mark(ExtendedFlags.General);
    }
  }

  internal bool Locked
  {
    get { return this.locked; }
    set
    {
      this.locked = value;
      this.ChangeTracker.Mark(ExtendedFlags.Locked);
    }
  }

  internal ColorKind Owner
  {
    get { return this.owner; }
    set
    {
      this.owner = value;
      this.ChangeTracker.Mark(ExtendedFlags.Owner);
    }
  }

  internal string Caption
  {
    get { return this.caption; }
    set { this.caption = value; }
  }

  internal string Format
  {
    get { return this.format; }
    set { this.format = value; }
  }

  /// <summary>
  /// Derived from height at 20 units per point, with -1 kept as the unset marker. For example, a
  /// height of 240 reads as 12.0. Setting 12.5 stores Height 250 (the product is truncated), which
  /// marks both Scale and Height.
  /// </summary>
  internal double Scale
  {
    get
    {
      if (this.height == -1)
        return -1.0;
      return this.height / 20f;
    }
    set
    {
      this.Height = (int) (value * 20.0);
      this.ChangeTracker.Mark(ExtendedFlags.Scale);
    }
  }

  /// <summary>
  /// Defaults to -1, and -1 is skipped by WriteTo and ReadFrom. Any other value is passed through
  /// Convert.ToByte there, which throws OverflowException outside 0 to 255.
  /// </summary>
  internal int ColumnIndex
  {
    get { return this.columnIndex; }
    set
    {
      this.columnIndex = value;
      this.ChangeTracker.Mark(ExtendedFlags.ColumnIndex);
    }
  }

  /// <summary>
  /// A value equal to the string from RecordTableEnumerator.Decrypt("", 5) is dropped: the old
  /// value stays and no mark is recorded. Null is stored and marked.
  /// </summary>
  internal string PendingValue
  {
    get { return this.pendingValue; }
    set
    {
      if (value != null && value == RecordTableEnumerator.Decrypt("", 5))
        return;
      this.pendingValue = value;
      this.ChangeTracker.Mark(ExtendedFlags.PendingValue);
    }
  }

  /// <summary>
  /// Returns the pending value when no fallback is stored or when it is empty. It is therefore
  /// non-null whenever either field holds a value.
  /// </summary>
  internal string Fallback
  {
    get
    {
      if (string.IsNullOrEmpty(this.fallback))
        return this.pendingValue;
      return this.fallback;
    }
    set { this.fallback = value; }
  }

  internal ColorValue Shading
  {
    get { return this.shading; }
    set
    {
      this.shading = value;
      this.ChangeTracker.Mark(ExtendedFlags.Shading);
    }
  }

  internal int Level
  {
    get { return this.level; }
    set { this.level = value; }
  }

  internal int Priority
  {
    get { return this.priority; }
    set { this.priority = value; }
  }

  internal bool Wrapped
  {
    get { return this.wrapped; }
    set
    {
      this.wrapped = value;
      this.ChangeTracker.Mark(ExtendedFlags.Wrapped);
    }
  }

  internal bool Frozen
  {
    get { return this.frozen; }
    set
    {
      this.frozen = value;
      this.ChangeTracker.Mark(ExtendedFlags.Frozen);
    }
  }

  internal bool Automatic
  {
    get { return this.automatic; }
    set
    {
      this.automatic = value;
      this.ChangeTracker.Mark(ExtendedFlags.Automatic);
    }
  }

  /// <summary>
  /// Marks Scale as well as Height because Scale is computed from height.
  /// </summary>
  internal int Height
  {
    get { return this.height; }
    set
    {
      this.height = value;
      this.ChangeTracker.Mark(ExtendedFlags.Scale);
      this.ChangeTracker.Mark(ExtendedFlags.Height);
    }
  }

  /// <summary>
  /// Fills in only properties that source has marked and this instance has not, so values already
  /// set here win. Each copy goes through a setter, which marks it here, so a second CopyFrom
  /// cannot override it. A null source does nothing.
  /// </summary>
  internal void CopyFrom(FontFormat source, double coef)
  {
    if (source == null)
      return;
    // Copies into the existing ColorValue rather than through the setter, so this instance's
    // Shading mark stays unset.
    if (source.ChangeTracker.IsMarked(ExtendedFlags.Shading) && !this.ChangeTracker.IsMarked(ExtendedFlags.Shading))
      this.Shading.CopyFrom(source.Shading);
    if (source.ChangeTracker.IsMarked(ExtendedFlags.ColumnIndex) && !this.ChangeTracker.IsMarked(ExtendedFlags.ColumnIndex))
      this.ColumnIndex = source.ColumnIndex;
    if (source.ChangeTracker.IsMarked(ExtendedFlags.Locked) && !this.ChangeTracker.IsMarked(ExtendedFlags.Locked))
      this.Locked = source.Locked;
    // The General mark guards Hidden here; the Title setter also marks General.
    if (source.ChangeTracker.IsMarked(ExtendedFlags.General) && !this.ChangeTracker.IsMarked(ExtendedFlags.General))
      this.Hidden = source.Hidden;
    if (source.ChangeTracker.IsMarked(ExtendedFlags.Owner) && !this.ChangeTracker.IsMarked(ExtendedFlags.Owner))
      this.Owner = source.Owner;
    if (source.ChangeTracker.IsMarked(ExtendedFlags.Wrapped) && !this.ChangeTracker.IsMarked(ExtendedFlags.Wrapped))
      this.Wrapped = source.Wrapped;
    if (source.ChangeTracker.IsMarked(ExtendedFlags.Frozen) && !this.ChangeTracker.IsMarked(ExtendedFlags.Frozen))
      this.Frozen = source.Frozen;
    if (source.ChangeTracker.IsMarked(ExtendedFlags.Automatic) && !this.ChangeTracker.IsMarked(ExtendedFlags.Automatic))
      this.Automatic = source.Automatic;
    if (source.ChangeTracker.IsMarked(ExtendedFlags.PendingValue) && !this.ChangeTracker.IsMarked(ExtendedFlags.PendingValue))
      this.PendingValue = source.PendingValue;
    // Height is scaled by coef and truncated toward zero. For example, 250 with coef 0.3 becomes
    // 75. An unset source height of -1 is not special-cased here.
    if (source.ChangeTracker.IsMarked(ExtendedFlags.Height) && !this.ChangeTracker.IsMarked(ExtendedFlags.Height))
      this.Height = (int) (source.Height * coef);
    if (source.ChangeTracker.IsMarked(ExtendedFlags.Title) && !this.ChangeTracker.IsMarked(ExtendedFlags.Title))
      this.Title = source.Title;
  }

  /// <summary>
  /// Does nothing when the style returns no font.
  /// </summary>
  internal void WriteTo(CellStyle2 style)
  {
    FontInfo4 font = style.GetFont();
    if (font == null)
      return;
    this.WriteTo(font);
  }

  /// <summary>
  /// Each marked value is written only if the font does not already flag that property as set, so
  /// existing font settings take priority.
  /// </summary>
  internal void WriteTo(FontInfo4 font)
  {
    if (font == null)
      return;
    // Shading is the one property here that also sets its flag on the font after copying.
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Shading) && !font.IsFlagSet(CellFlag.Shading))
    {
      font.Shading.CopyFrom(this.Shading);
      font.SetFlag(CellFlag.Shading);
    }
    if (this.ColumnIndex != -1 && this.ChangeTracker.IsMarked(ExtendedFlags.ColumnIndex) && !font.IsFlagSet(CellFlag.ColumnIndex))
      font.SetColumnIndex(Convert.ToByte(this.ColumnIndex));
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Locked) && !font.IsFlagSet(CellFlag.Locked))
      font.SetLocked(this.Locked);
    if (this.ChangeTracker.IsMarked(ExtendedFlags.General) && !font.IsFlagSet(CellFlag.Hidden))
      font.SetHidden(this.Hidden);
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Owner) && !font.IsFlagSet(CellFlag.Owner))
      font.SetOwner(this.Owner);
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Wrapped) && !font.IsFlagSet(CellFlag.Wrapped))
      font.SetWrapped(this.Wrapped);
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Frozen) && !font.IsFlagSet(CellFlag.Frozen))
      font.SetFrozen(this.Frozen);
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Automatic) && !font.IsFlagSet(CellFlag.Frozen))
      font.SetAutomatic(this.Automatic);
    // After storing the pending value, one pair of comparison strings forces the font locked and
    // another pair forces it hidden. Both setters are unconditional, whatever Locked and Hidden
    // hold.
    if (this.PendingValue != null && this.ChangeTracker.IsMarked(ExtendedFlags.PendingValue) && !font.IsFlagSet(CellFlag.PendingValue))
    {
      font.SetPendingValue(this.PendingValue);
      string value = this.PendingValue;
      if (value != null)
      {
        if (value == RecordTableEnumerator.Decrypt("", 12) || value == RecordTableEnumerator.Decrypt("", 12))
          font.SetLocked(true);
        else if (value == RecordTableEnumerator.Decrypt("", 12) || value == RecordTableEnumerator.Decrypt("", 12))
          font.SetHidden(true);
      }
    }
    // Both checks treat -1 as unset; Scale is -1.0 exactly when height is -1.
    if (this.Height != -1 && this.ChangeTracker.IsMarked(ExtendedFlags.Height) && !font.IsFlagSet(CellFlag.Locked))
      font.SetHeight(this.Height);
    if (this.Scale != -1.0 && this.ChangeTracker.IsMarked(ExtendedFlags.Scale) && !font.IsFlagSet(CellFlag.Scale))
      font.SetScale(this.Scale);
    // Title and Fallback are written whenever they are non-null, with no mark or font-flag check.
    if (this.Title != null)
      font.SetTitle(this.Title);
    if (this.Fallback == null)
      return;
    font.SetFallback(this.Fallback);
  }

  /// <summary>
  /// Pushes the marked values into the font like WriteTo, but ignores the font's own flags, so
  /// marked values overwrite what the font holds.
  /// </summary>
  internal void ReadFrom(FontInfo4 font)
  {
    if (font == null)
      return;
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Shading))
    {
      font.Shading.CopyFrom(this.Shading);
      font.SetFlag(CellFlag.Shading);
    }
    if (this.ColumnIndex != -1 && this.ChangeTracker.IsMarked(ExtendedFlags.ColumnIndex))
      font.SetColumnIndex(Convert.ToByte(this.ColumnIndex));
    // Locked is also written when it is false but unmarked, so an untouched default still clears
    // the font's lock.
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Locked) || !this.Locked)
      font.SetLocked(this.Locked);
    if (this.ChangeTracker.IsMarked(ExtendedFlags.General))
      font.SetHidden(this.Hidden);
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Owner))
      font.SetOwner(this.Owner);
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Wrapped))
      font.SetWrapped(this.Wrapped);
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Frozen))
      font.SetFrozen(this.Frozen);
    if (this.ChangeTracker.IsMarked(ExtendedFlags.Automatic))
      font.SetAutomatic(this.Automatic);
    // Same pending-value handling as in WriteTo, compared against strings from Decrypt("", 2)
    // instead.
    if (this.PendingValue != null && this.ChangeTracker.IsMarked(ExtendedFlags.PendingValue))
    {
      font.SetPendingValue(this.PendingValue);
      string value = this.PendingValue;
      if (value != null)
      {
        if (value == RecordTableEnumerator.Decrypt("", 2) || value == RecordTableEnumerator.Decrypt("", 2))
          font.SetLocked(true);
        else if (value == RecordTableEnumerator.Decrypt("", 2) || value == RecordTableEnumerator.Decrypt("", 2))
          font.SetHidden(true);
      }
    }
    if (this.Height != -1 && this.ChangeTracker.IsMarked(ExtendedFlags.Height))
      font.SetHeight(this.Height);
    if (this.Scale != -1.0 && this.ChangeTracker.IsMarked(ExtendedFlags.Scale))
      font.SetScale(this.Scale);
    // Unlike WriteTo, no fallback is written.
    if (this.Title == null)
      return;
    font.SetTitle(this.Title);
  }

  /// <summary>
  /// Returns true only when ChangeTracker does not report ExtendedFlags.All as marked.
  /// </summary>
  internal bool HasChanges()
  {
    return !this.ChangeTracker.IsMarked(ExtendedFlags.All);
  }

  internal PropertyChangeSet ChangeTracker = new PropertyChangeSet();
  /// <summary>
  /// The -1 defaults for columnIndex, level and height mean unset; priority starts at 1.
  /// </summary>
  private int columnIndex = -1;
  /// <summary>
  /// The shading instance is created up front, so the in-place CopyFrom calls always have a target.
  /// </summary>
  private ColorValue shading = new ColorValue(false);
  private int level = -1;
  private int priority = 1;
  private int height = -1;

  public FontFormat()
  {
  }
}
