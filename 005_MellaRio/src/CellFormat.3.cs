/*
 * Wraps one extended-format record of a workbook and presents its alignment, border, font, number
 * format, fill and protection settings as a cell format that can inherit from a parent format.
 * Each getter reads either this record or the parent's record, chosen by that group's include
 * flag. Each setter usually turns the group's flag on, writes this record and marks the workbook
 * unsaved. Seven color objects mirror the record's color indexes and write changes back through
 * change handlers. Cloning, merging, comparison and serialization work on copies of the record or
 * fill its unincluded groups from the parent or from format 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class CellFormat : XlsObject, IInternalAddtionalFormat, IExtendIndex, IDisposable, IComparable, ICloneParent
{
  /// <summary>
  /// Set through SetOwnFormatFlag; when true, HasCustomXf also requires the record to report a
  /// parent style before treating the format as having a parent.
  /// </summary>
  internal bool ownFormatFlag;
  /// <summary>
  /// 700 and 400 are the standard bold and normal font weight values.
  /// </summary>
  private int boldWeight = 700;
  private int normalWeight = 400;
  /// <summary>
  /// The record every accessor reads and writes in place; AssignFormatRecord and SetFormatRecord
  /// replace it, Release nulls it.
  /// </summary>
  private ExtendedFormatRecord formatRecord;
  /// <summary>
  /// Position of this format in the workbook's format collection; AssignFormatRecord seeds it with
  /// the collection's current count and Clone sets it to 65535.
  /// </summary>
  private int extFormatIndex;
  private MellaRio.Core.Spreadsheet.XlsWorkbook workbook;
  /// <summary>
  /// Color mirrors built by CreateColorObjects; each one's change handler writes its index back
  /// into formatRecord. They stay null when AssignFormatRecord skips creating them during a load.
  /// </summary>
  private OColor mainColor;
  private OColor patternColor;
  private OColor topBorderColor;
  private OColor bottomBorderColor;
  private OColor leftBorderColor;
  private OColor rightBorderColor;
  private OColor diagonalBorderColor;
  /// <summary>
  /// Optional gradient fill, kept as the concrete shape type; it takes part in IsEquivalentTo and
  /// GetHashCode and is cloned with the format.
  /// </summary>
  private XlsShapeFill fill;

  [SpecialName]
  internal void SetOwnFormatFlag(bool value)
  {
    this.ownFormatFlag = value;
  }

  /// <summary>
  /// Takes the font index from this record when the font group is included, otherwise from the
  /// parent record; for a format without a parent GetParentRecord returns this record, so both
  /// paths read the same field.
  /// </summary>
  [SpecialName]
  public int GetFontIndex()
  {
    if (this.GetIncludeFont())
      return this.formatRecord.GetFontIndex();
    return this.GetParentRecord().GetFontIndex();
  }

  /// <summary>
  /// Comparing against the effective index means a write that matches the inherited font leaves the
  /// font group off. The value is cast to ushort, so it must lie in 0..65535.
  /// </summary>
  [SpecialName]
  public void SetFontIndex(int value)
  {
    if (this.GetFontIndex() == value)
      return;
    this.SetIncludeFont(true);
    this.formatRecord.SetFontIndex((ushort) value);
    this.MarkUnsaved();
  }

  int MellaRio.Core.Interfaces.IExtendIndex.ExtendedFormatIndex
  {
    get
    {
      return this.GetExtFormatIndex();
    }
  }

  /// <summary>
  /// The getter follows the number-format include flag like the font index. The setter rejects an
  /// index absent from the workbook's format collection before anything changes, and marks the
  /// workbook unsaved even when the index was already equal.
  /// </summary>
  int MellaRio.Core.IExtendedFormat.NumberFormatIndex
  {
    get
    {
      if (!this.GetIncludeNumberFormat())
        return this.GetParentRecord().GetNumberFormatIndex();
      return this.formatRecord.GetNumberFormatIndex();
    }
    set
    {
      if (!this.workbook.InnerFormats.Contains(value))
        throw new ArgumentOutOfRangeException("Unknown number format.");
      if (this.GetNumberFormatIndex() != value)
      {
        this.SetIncludeNumberFormat(true);
        this.formatRecord.SetNumberFormatIndex((ushort) value);
      }
      this.MarkUnsaved();
    }
  }

  ExcelPatternType MellaRio.Core.IExtendedFormat.FillPattern
  {
    get
    {
      if (!this.GetIncludePatterns())
        return (ExcelPatternType) this.GetParentRecord().GetFillPattern();
      return (ExcelPatternType) this.formatRecord.GetFillPattern();
    }
    set
    {
      if (this.GetFillPattern() == value)
        return;
      this.SetIncludePatterns(true);
      // Choosing None also resets the background to no color and the pattern color to black. The
      // colors are set first and the pattern written afterwards, so the requested pattern is the
      // one kept even if the color setters change the stored pattern.
      if (value == ExcelPatternType.None)
      {
        this.SetKnownColor(ExcelColors.None);
        this.SetPatternKnownColor(ExcelColors.BlackCustom);
      }
      this.formatRecord.SetFillPattern((ushort) value);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// This and the following methods forward to the main and pattern color accessors without adding
  /// any logic of their own.
  /// </summary>
  [SpecialName]
  public ExcelColors GetKnownColorValue()
  {
    return this.GetKnownColor();
  }

  [SpecialName]
  public void SetKnownColorValue(ExcelColors value)
  {
    this.SetKnownColor(value);
  }

  [SpecialName]
  public Color GetColorValue()
  {
    return this.GetColor();
  }

  [SpecialName]
  public void SetColorValue(Color value)
  {
    this.SetColor(value);
  }

  [SpecialName]
  public ExcelColors GetPatternKnownColorValue()
  {
    return this.GetPatternKnownColor();
  }

  [SpecialName]
  public void SetPatternKnownColorValue(ExcelColors value)
  {
    this.SetPatternKnownColor(value);
  }

  [SpecialName]
  public Color GetPatternColorValue()
  {
    return this.GetPatternColor();
  }

  [SpecialName]
  public void SetPatternColorValue(Color value)
  {
    this.SetPatternColor(value);
  }

  /// <summary>
  /// The getter picks the record by the alignment flag; the setter skips writes equal to the
  /// effective value, so an unchanged alignment stays inherited.
  /// </summary>
  HorizontalAlignType MellaRio.Core.IExtendedFormat.HorizontalAlignment
  {
    get
    {
      return (this.GetIncludeAlignment() ? this.formatRecord : this.GetParentRecord()).GetHorizontalAlignment();
    }
    set
    {
      if (this.GetHorizontalAlignment() == value)
        return;
      this.SetIncludeAlignment(true);
      this.formatRecord.SetHorizontalAlignment(value);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// The getter reads this record only, not the parent. The setter rejects values above the
  /// workbook's MaxIndent.
  /// </summary>
  int MellaRio.Core.IExtendedFormat.IndentLevel
  {
    get
    {
      return (int) (ushort) this.formatRecord.GetIndentLevel();
    }
    set
    {
      if (this.GetIndentLevel() == value)
        return;
      if (value > (int) this.workbook.MaxIndent)
        throw new ArgumentOutOfRangeException("IndentLevel");
      this.SetIncludeAlignment(true);
      this.formatRecord.SetIndentLevel((byte) value);
      // Indent and rotation are kept exclusive: setting indent 2 on a format with rotation 45
      // leaves rotation 0, and the Rotation setter does the reverse.
      if (value != 0)
        this.formatRecord.SetRotation((ushort) 0);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// Reads and writes this record directly; no include flag is touched and the workbook is marked
  /// unsaved even if the value did not change.
  /// </summary>
  bool MellaRio.Core.IExtendedFormat.FormulaHidden
  {
    get
    {
      return this.formatRecord.GetFormulaHidden();
    }
    set
    {
      this.formatRecord.SetFormulaHidden(value);
      this.MarkUnsaved();
    }
  }

  bool MellaRio.Core.IExtendedFormat.Locked
  {
    get
    {
      return this.formatRecord.GetLocked();
    }
    set
    {
      // The protection group is turned on only when the lock state actually changes.
      if (this.GetLocked() == value)
        return;
      this.SetIncludeProtection(true);
      this.formatRecord.SetLocked(value);
      this.MarkUnsaved();
    }
  }

  bool MellaRio.Core.IExtendedFormat.JustifyLast
  {
    get
    {
      return this.formatRecord.GetJustifyLast();
    }
    set
    {
      this.formatRecord.SetJustifyLast(value);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// The getter resolves the effective index to its format string. The setter finds or adds the
  /// string in the workbook's formats and stores the resulting index through SetNumberFormatIndex,
  /// which checks it exists.
  /// </summary>
  string MellaRio.Core.IExtendedFormat.NumberFormat
  {
    get
    {
      return this.workbook.InnerFormats.GetFormat(this.GetNumberFormatIndex()).GetFormatString();
    }
    set
    {
      this.SetNumberFormatIndex((int) (ushort) this.workbook.InnerFormats.FindOrCreateFormat(value));
      this.MarkUnsaved();
    }
  }

  string MellaRio.Core.IExtendedFormat.NumberFormatLocal
  {
    get
    {
      return this.GetNumberFormatLocal();
    }
    set
    {
      this.SetNumberFormatLocal(value);
    }
  }

  /// <summary>
  /// Returns the workbook's shared entry for the effective index, not a copy owned by this format.
  /// </summary>
  INumberFormat MellaRio.Core.IExtendedFormat.NumberFormatSettings
  {
    get
    {
      return this.workbook.InnerFormats.GetFormat(this.GetNumberFormatIndex());
    }
  }

  /// <summary>
  /// ShrinkToFit and WrapText read this record directly, while their setters turn on the alignment
  /// group before writing.
  /// </summary>
  bool MellaRio.Core.IExtendedFormat.ShrinkToFit
  {
    get
    {
      return this.formatRecord.GetShrinkToFit();
    }
    set
    {
      if (value == this.GetShrinkToFit())
        return;
      this.SetIncludeAlignment(true);
      this.formatRecord.SetShrinkToFit(value);
      this.MarkUnsaved();
    }
  }

  bool MellaRio.Core.IExtendedFormat.WrapText
  {
    get
    {
      return this.formatRecord.GetWrapText();
    }
    set
    {
      if (this.GetWrapText() == value)
        return;
      this.SetIncludeAlignment(true);
      this.formatRecord.SetWrapText(value);
      this.MarkUnsaved();
    }
  }

  VerticalAlignType MellaRio.Core.IExtendedFormat.VerticalAlignment
  {
    get
    {
      return (this.GetIncludeAlignment() ? this.formatRecord : this.GetParentRecord()).GetVerticalAlignment();
    }
    set
    {
      if (this.GetVerticalAlignment() == value)
        return;
      this.SetIncludeAlignment(true);
      this.formatRecord.SetVerticalAlignment(value);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// When the format has no parent, the flag is stored inverted: the getter and setter both negate
  /// the record bit, so a stored true reads as false there. With a parent the bit is used as is.
  /// </summary>
  bool MellaRio.Core.IExtendedFormat.IncludeAlignment
  {
    get
    {
      bool includeAlignment = this.formatRecord.GetIncludeAlignment();
      if (!this.HasCustomXf())
        return !includeAlignment;
      return includeAlignment;
    }
    set
    {
      if (this.HasCustomXf())
      {
        if (this.GetIncludeAlignment() == value)
          return;
        if (value)
        {
          // Turning the group on outside loading first copies the parent's alignment, so the
          // format shows the same values it inherited; while loading, the record already holds its
          // own values and is left alone.
          if (!this.workbook.Loading)
          {
            ExtendedFormatRecord parentRecord = this.GetParentRecord();
            this.formatRecord.CopyAlignmentFrom(parentRecord);
          }
        }
        this.formatRecord.SetIncludeAlignment(value);
        this.MarkUnsaved();
      }
      else
      {
        this.formatRecord.SetIncludeAlignment(!value);
        this.MarkUnsaved();
      }
    }
  }

  /// <summary>
  /// Same scheme as alignment, but turning the group on copies border styles and the five border
  /// colors from the parent format object.
  /// </summary>
  bool MellaRio.Core.IExtendedFormat.IncludeBorder
  {
    get
    {
      bool includeBorder = this.formatRecord.GetIncludeBorder();
      if (!this.HasCustomXf())
        return !includeBorder;
      return includeBorder;
    }
    set
    {
      if (this.HasCustomXf())
      {
        if (this.GetIncludeBorder() == value)
          return;
        if (value)
        {
          if (!this.workbook.Loading)
          {
            CellFormat parentFormat = this.GetParentFormat();
            this.CopyBorderFrom(parentFormat);
          }
        }
        this.formatRecord.SetIncludeBorder(value);
        this.MarkUnsaved();
      }
      else
      {
        this.formatRecord.SetIncludeBorder(!value);
        this.MarkUnsaved();
      }
    }
  }

  /// <summary>
  /// Same scheme; turning the group on copies only the parent's font index.
  /// </summary>
  bool MellaRio.Core.IExtendedFormat.IncludeFont
  {
    get
    {
      bool includeFont = this.formatRecord.GetIncludeFont();
      if (!this.HasCustomXf())
        return !includeFont;
      return includeFont;
    }
    set
    {
      if (this.HasCustomXf())
      {
        if (this.GetIncludeFont() == value)
          return;
        if (value)
        {
          if (!this.workbook.Loading)
            this.formatRecord.SetFontIndex(this.GetParentRecord().GetFontIndex());
        }
        this.formatRecord.SetIncludeFont(value);
        this.MarkUnsaved();
      }
      else
      {
        this.formatRecord.SetIncludeFont(!value);
        this.MarkUnsaved();
      }
    }
  }

  /// <summary>
  /// Same scheme; turning the group on copies the parent's number format index.
  /// </summary>
  bool MellaRio.Core.IExtendedFormat.IncludeNumberFormat
  {
    get
    {
      bool includeNumberFormat = this.formatRecord.GetIncludeNumberFormat();
      if (!this.HasCustomXf())
        return !includeNumberFormat;
      return includeNumberFormat;
    }
    set
    {
      if (this.HasCustomXf())
      {
        if (this.GetIncludeNumberFormat() == value)
          return;
        if (value)
        {
          if (!this.workbook.Loading)
            this.formatRecord.SetNumberFormatIndex(this.GetParentRecord().GetNumberFormatIndex());
        }
        this.formatRecord.SetIncludeNumberFormat(value);
        this.MarkUnsaved();
      }
      else
      {
        this.formatRecord.SetIncludeNumberFormat(!value);
        this.MarkUnsaved();
      }
    }
  }

  /// <summary>
  /// Same scheme; turning the group on copies the parent's fill pattern and its main and pattern
  /// colors.
  /// </summary>
  bool MellaRio.Core.IExtendedFormat.IncludePatterns
  {
    get
    {
      bool includePatterns = this.formatRecord.GetIncludePatterns();
      if (!this.HasCustomXf())
        return !includePatterns;
      return includePatterns;
    }
    set
    {
      if (this.HasCustomXf())
      {
        if (this.GetIncludePatterns() == value)
          return;
        if (value)
        {
          if (!this.workbook.Loading)
          {
            CellFormat parentFormat = this.GetParentFormat();
            this.CopyPatternFrom(parentFormat);
          }
        }
        this.formatRecord.SetIncludePatterns(value);
        this.MarkUnsaved();
      }
      else
      {
        this.formatRecord.SetIncludePatterns(!value);
        this.MarkUnsaved();
      }
    }
  }

  /// <summary>
  /// Same scheme; turning the group on copies the parent's protection settings.
  /// </summary>
  bool MellaRio.Core.IExtendedFormat.IncludeProtection
  {
    get
    {
      bool includeProtection = this.formatRecord.GetIncludeProtection();
      if (!this.HasCustomXf())
        return !includeProtection;
      return includeProtection;
    }
    set
    {
      if (this.HasCustomXf())
      {
        if (this.GetIncludeProtection() == value)
          return;
        if (value)
        {
          if (!this.workbook.Loading)
            this.formatRecord.CopyProtectionFrom(this.GetParentRecord());
        }
        this.formatRecord.SetIncludeProtection(value);
        this.MarkUnsaved();
      }
      else
      {
        this.formatRecord.SetIncludeProtection(!value);
        this.MarkUnsaved();
      }
    }
  }

  /// <summary>
  /// Resolves the effective font index against the workbook's font list.
  /// </summary>
  IFont MellaRio.Core.IExtendedFormat.Font
  {
    get
    {
      return (IFont) this.workbook.InnerFonts[this.GetFontIndex()];
    }
  }

  /// <summary>
  /// Each read builds a new borders collection bound to this format and its workbook.
  /// </summary>
  IBorders MellaRio.Core.IExtendedFormat.Borders
  {
    get
    {
      return (IBorders) new XlsBordersCollection(this.ReservedHandle, (object) this.workbook, (IInternalAddtionalFormat) this);
    }
  }

  bool MellaRio.Core.IExtendedFormat.IsFirstSymbolApostrophe
  {
    get
    {
      return this.formatRecord.GetIsFirstSymbolApostrophe();
    }
    set
    {
      this.formatRecord.SetIsFirstSymbolApostrophe(value);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// The pattern group is turned on before GetPatternOColor is called, so the color is written into
  /// this format's own object rather than the parent's. The fill pattern then gets its low bit set,
  /// so a pattern of 0 becomes 1.
  /// </summary>
  ExcelColors MellaRio.Core.IExtendedFormat.PatternKnownColor
  {
    get
    {
      return this.GetPatternOColor().GetIndexedColor((IWorkbook) this.workbook);
    }
    set
    {
      if (value == this.GetPatternKnownColor())
        return;
      this.SetIncludePatterns(true);
      this.GetPatternOColor().SetKnownColor(value);
      this.formatRecord.SetFillPattern((ushort) ((uint) this.formatRecord.GetFillPattern() | 1U));
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// Same ordering as PatternKnownColor; here the pattern is raised to 1 only when it was 0.
  /// </summary>
  Color MellaRio.Core.IExtendedFormat.PatternColor
  {
    get
    {
      return this.GetPatternOColor().GetRgb((IWorkbook) this.workbook);
    }
    set
    {
      this.SetIncludePatterns(true);
      this.GetPatternOColor().SetRgb(value, (IWorkbook) this.workbook);
      if (this.formatRecord.GetFillPattern() == 0)
        this.formatRecord.SetFillPattern((ushort) ((uint) this.formatRecord.GetFillPattern() | 1U));
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// Returns the live object of this format or of its parent, depending on the pattern flag;
  /// changing it changes whichever format owns it.
  /// </summary>
  [SpecialName]
  public OColor GetPatternOColor()
  {
    return (this.GetIncludePatterns() ? this : this.GetParentFormat()).GetRawPatternOColor();
  }

  /// <summary>
  /// The pattern group is turned on first so GetMainOColor returns this format's own color object;
  /// an empty fill pattern is then set to 1 so the background color is stored with a pattern.
  /// </summary>
  ExcelColors MellaRio.Core.IExtendedFormat.KnownColor
  {
    get
    {
      return this.GetMainOColor().GetIndexedColor((IWorkbook) this.workbook);
    }
    set
    {
      if (value == this.GetKnownColor())
        return;
      this.SetIncludePatterns(true);
      this.GetMainOColor().SetKnownColor(value, true, this.workbook);
      if (this.formatRecord.GetFillPattern() == 0)
        this.formatRecord.SetFillPattern((ushort) 1);
      this.MarkUnsaved();
    }
  }

  Color MellaRio.Core.IExtendedFormat.Color
  {
    get
    {
      return this.GetMainOColor().GetRgb((IWorkbook) this.workbook);
    }
    set
    {
      this.SetIncludePatterns(true);
      this.GetMainOColor().SetRgb(value, (IWorkbook) this.workbook);
      if (this.formatRecord.GetFillPattern() == 0)
        this.formatRecord.SetFillPattern((ushort) 1);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// Returns the live main color object of this format or its parent, chosen by the pattern flag.
  /// </summary>
  [SpecialName]
  public OColor GetMainOColor()
  {
    return (this.GetIncludePatterns() ? this : this.GetParentFormat()).GetRawMainOColor();
  }

  /// <summary>
  /// True only for a format with a parent that includes at least one group; a format without a
  /// parent reports false whatever its flags hold.
  /// </summary>
  bool MellaRio.Core.IExtendedFormat.IsModified
  {
    get
    {
      bool flag = false;
      if (this.HasCustomXf())
        flag = this.GetIncludeAlignment() || this.GetIncludeBorder() || this.GetIncludeFont() || this.GetIncludeNumberFormat() || this.GetIncludePatterns() || this.GetIncludeProtection();
      return flag;
    }
  }

  /// <summary>
  /// Written straight into the record without touching any include flag.
  /// </summary>
  ReadingOrderType MellaRio.Core.IExtendedFormat.ReadingOrder
  {
    get
    {
      return (ReadingOrderType) this.formatRecord.GetReadingOrder();
    }
    set
    {
      this.formatRecord.SetReadingOrder((ushort) value);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// The getter reads this record only; a nonzero rotation zeroes the indent level, the reverse of
  /// the IndentLevel setter.
  /// </summary>
  int MellaRio.Core.IExtendedFormat.Rotation
  {
    get
    {
      return (int) (ushort) this.formatRecord.GetRotation();
    }
    set
    {
      if (value == this.GetRotation())
        return;
      this.SetIncludeAlignment(true);
      this.formatRecord.SetRotation((ushort) value);
      if (value != 0)
        this.formatRecord.SetIndentLevel((byte) 0);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// The XF type decides in GetWritableFormatCore and MergeFormat whether a copy is made.
  /// </summary>
  [SpecialName]
  internal ExtendedFormatRecord.TXFType GetTxfType()
  {
    return this.formatRecord.GetXfType();
  }

  [SpecialName]
  internal void SetTxfType(ExtendedFormatRecord.TXFType value)
  {
    this.formatRecord.SetXfType(value);
    this.MarkUnsaved();
  }

  [SpecialName]
  internal IGradient GetFillShape()
  {
    return (IGradient) this.fill;
  }

  /// <summary>
  /// The cast throws InvalidCastException for any other IGradient implementation; null is stored as
  /// no fill.
  /// </summary>
  [SpecialName]
  internal void SetFillShape(IGradient value)
  {
    this.fill = (XlsShapeFill) value;
  }

  [SpecialName]
  internal int GetExtFormatIndex()
  {
    return this.extFormatIndex;
  }

  [SpecialName]
  internal void SetExtFormatIndex(int value)
  {
    this.extFormatIndex = value;
  }

  [SpecialName]
  internal ExtendedFormatRecord GetFormatRecord()
  {
    return this.formatRecord;
  }

  /// <summary>
  /// Color objects are not rebuilt here, so they keep values read from the previous record, while
  /// their handlers write into the new one because they read the field.
  /// </summary>
  [SpecialName]
  internal void SetFormatRecord(ExtendedFormatRecord value)
  {
    if (value == null)
      throw new ArgumentNullException();
    this.formatRecord = value;
  }

  /// <summary>
  /// The record's parent index; when it equals the workbook's MaxXFCount the format has no parent.
  /// </summary>
  [SpecialName]
  internal int GetXfIndex()
  {
    return (int) (ushort) this.formatRecord.GetParentXfIndex();
  }

  [SpecialName]
  internal void SetXfIndex(int value)
  {
    this.formatRecord.SetParentXfIndex((ushort) value);
  }

  MellaRio.Core.Spreadsheet.XlsWorkbook MellaRio.Core.Interfaces.IInternalAddtionalFormat.Workbook
  {
    get
    {
      return this.workbook;
    }
  }

  [SpecialName]
  protected internal ExtFormatCollection GetExtFormats()
  {
    return this.workbook.InnerExtFormats;
  }

  /// <summary>
  /// Border color getters return the live object of this format or the parent, chosen by the border
  /// flag; colors are changed through those objects.
  /// </summary>
  OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.BottomBorderColor
  {
    get
    {
      return (this.GetIncludeBorder() ? this : this.GetParentFormat()).GetRawBottomOColor();
    }
  }

  OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.TopBorderColor
  {
    get
    {
      return (this.GetIncludeBorder() ? this : this.GetParentFormat()).GetRawTopOColor();
    }
  }

  OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.LeftBorderColor
  {
    get
    {
      return (this.GetIncludeBorder() ? this : this.GetParentFormat()).GetRawLeftOColor();
    }
  }

  OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.RightBorderColor
  {
    get
    {
      return (this.GetIncludeBorder() ? this : this.GetParentFormat()).GetRawRightOColor();
    }
  }

  OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalBorderColor
  {
    get
    {
      return (this.GetIncludeBorder() ? this : this.GetParentFormat()).GetRawDiagonalOColor();
    }
  }

  /// <summary>
  /// The getter picks the record by the border flag. The setter turns the group on, lets the record
  /// prepare its borders for the workbook, writes the style, then normalizes the matching color
  /// object.
  /// </summary>
  LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.LeftBorderLineStyle
  {
    get
    {
      ExtendedFormatRecord record = this.GetIncludeBorder() ? this.formatRecord : this.GetParentRecord();
      return (LineStyleType) record.GetLeftBorderLineStyle();
    }
    set
    {
      if (this.GetLeftBorderLineStyle() == value)
        return;
      this.SetIncludeBorder(true);
      this.formatRecord.PrepareBorders(this.workbook);
      this.formatRecord.SetLeftBorderLineStyle(value);
      this.GetLeftBorderColor().Normalize();
      this.MarkUnsaved();
    }
  }

  LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.RightBorderLineStyle
  {
    get
    {
      ExtendedFormatRecord record = this.GetIncludeBorder() ? this.formatRecord : this.GetParentRecord();
      return (LineStyleType) record.GetRightBorderLineStyle();
    }
    set
    {
      if (this.GetRightBorderLineStyle() == value)
        return;
      this.SetIncludeBorder(true);
      this.formatRecord.PrepareBorders(this.workbook);
      this.formatRecord.SetRightBorderLineStyle(value);
      this.GetRightBorderColor().Normalize();
      this.MarkUnsaved();
    }
  }

  LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.TopBorderLineStyle
  {
    get
    {
      ExtendedFormatRecord record = this.GetIncludeBorder() ? this.formatRecord : this.GetParentRecord();
      return (LineStyleType) record.GetTopBorderLineStyle();
    }
    set
    {
      if (this.GetTopBorderLineStyle() == value)
        return;
      this.SetIncludeBorder(true);
      this.formatRecord.PrepareBorders(this.workbook);
      this.formatRecord.SetTopBorderLineStyle(value);
      this.GetTopBorderColor().Normalize();
      this.MarkUnsaved();
    }
  }

  LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.BottomBorderLineStyle
  {
    get
    {
      ExtendedFormatRecord record = this.GetIncludeBorder() ? this.formatRecord : this.GetParentRecord();
      return (LineStyleType) record.GetBottomBorderLineStyle();
    }
    set
    {
      if (this.GetBottomBorderLineStyle() == value)
        return;
      this.SetIncludeBorder(true);
      this.formatRecord.PrepareBorders(this.workbook);
      this.formatRecord.SetBottomBorderLineStyle(value);
      this.GetBottomBorderColor().Normalize();
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// Up and down diagonals share one line style in the record. Setting either writes that style and
  /// then makes its direction visible, e.g. setting up when only down was visible leaves both
  /// visible with the new style.
  /// </summary>
  LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalUpBorderLineStyle
  {
    get
    {
      ExtendedFormatRecord record = this.GetIncludeBorder() ? this.formatRecord : this.GetParentRecord();
      return (LineStyleType) record.GetDiagonalLineStyle();
    }
    set
    {
      if (this.GetDiagonalUpBorderLineStyle() != value)
      {
        this.SetIncludeBorder(true);
        this.formatRecord.SetDiagonalLineStyle((ushort) value);
        this.GetDiagonalBorderColor().Normalize();
        this.MarkUnsaved();
      }
      if (this.formatRecord.GetDiagonalUpVisible())
        return;
      this.SetIncludeBorder(true);
      this.formatRecord.SetDiagonalUpVisible(true);
      this.MarkUnsaved();
    }
  }

  LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalDownBorderLineStyle
  {
    get
    {
      ExtendedFormatRecord record = this.GetIncludeBorder() ? this.formatRecord : this.GetParentRecord();
      return (LineStyleType) record.GetDiagonalLineStyle();
    }
    set
    {
      if (this.GetDiagonalDownBorderLineStyle() != value)
      {
        this.SetIncludeBorder(true);
        this.formatRecord.SetDiagonalLineStyle((ushort) value);
        this.GetDiagonalBorderColor().Normalize();
        this.MarkUnsaved();
      }
      if (this.formatRecord.GetDiagonalDownVisible())
        return;
      this.SetIncludeBorder(true);
      this.formatRecord.SetDiagonalDownVisible(true);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// Visibility getters follow the border flag; setters skip equal values and otherwise turn the
  /// border group on.
  /// </summary>
  bool MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalUpVisible
  {
    get
    {
      return (this.GetIncludeBorder() ? this.formatRecord : this.GetParentRecord()).GetDiagonalUpVisible();
    }
    set
    {
      if (this.GetDiagonalUpVisible() == value)
        return;
      this.SetIncludeBorder(true);
      this.formatRecord.SetDiagonalUpVisible(value);
      this.MarkUnsaved();
    }
  }

  bool MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalDownVisible
  {
    get
    {
      return (this.GetIncludeBorder() ? this.formatRecord : this.GetParentRecord()).GetDiagonalDownVisible();
    }
    set
    {
      if (this.GetDiagonalDownVisible() == value)
        return;
      this.SetIncludeBorder(true);
      this.formatRecord.SetDiagonalDownVisible(value);
      this.MarkUnsaved();
    }
  }

  /// <summary>
  /// Without ownFormatFlag, a format has a parent whenever its parent index differs from
  /// MaxXFCount; with it, the record must also report a parent style. Every inherited getter and
  /// the include-flag inversion depend on this answer.
  /// </summary>
  [SpecialName]
  public bool HasCustomXf()
  {
    if (this.ownFormatFlag)
      return this.formatRecord.HasParentStyle() && this.GetXfIndex() != this.workbook.MaxXFCount;
    return this.GetXfIndex() != this.workbook.MaxXFCount;
  }

  /// <summary>
  /// Both checks use the effective colors, which may come from the parent.
  /// </summary>
  [SpecialName]
  public bool IsKnownColorNone()
  {
    return this.GetKnownColor() == ExcelColors.None;
  }

  [SpecialName]
  public bool IsPatternColorBlack()
  {
    return this.GetPatternKnownColor() == ExcelColors.BlackCustom;
  }

  /// <summary>
  /// For a format without a parent this returns its own record, so callers can read through it
  /// unconditionally; otherwise the cast expects the workbook's format at the parent index to be a
  /// CellFormat.
  /// </summary>
  [SpecialName]
  private ExtendedFormatRecord GetParentRecord()
  {
    if (!this.HasCustomXf())
      return this.formatRecord;
    return ((CellFormat) this.workbook.GetExtFormat((int) (ushort) this.GetXfIndex())).GetFormatRecord();
  }

  [SpecialName]
  private CellFormat GetParentFormat()
  {
    if (!this.HasCustomXf())
      return this;
    return (CellFormat) this.workbook.GetExtFormat((int) (ushort) this.GetXfIndex());
  }

  /// <summary>
  /// Looks up the workbook's number format record for the effective index.
  /// </summary>
  [SpecialName]
  public NumberFormatRecord GetNumberFormatRecord()
  {
    return this.workbook.InnerFormats.GetFormat(this.GetNumberFormatIndex());
  }

  /// <summary>
  /// Raw getters return this format's own fields whatever the include flags; the effective getters
  /// above choose between these and the parent's.
  /// </summary>
  [SpecialName]
  protected OColor GetRawMainOColor()
  {
    return this.mainColor;
  }

  [SpecialName]
  protected OColor GetRawPatternOColor()
  {
    return this.patternColor;
  }

  [SpecialName]
  protected OColor GetRawTopOColor()
  {
    return this.topBorderColor;
  }

  [SpecialName]
  protected OColor GetRawBottomOColor()
  {
    return this.bottomBorderColor;
  }

  [SpecialName]
  protected OColor GetRawLeftOColor()
  {
    return this.leftBorderColor;
  }

  [SpecialName]
  protected OColor GetRawRightOColor()
  {
    return this.rightBorderColor;
  }

  [SpecialName]
  protected OColor GetRawDiagonalOColor()
  {
    return this.diagonalBorderColor;
  }

  internal void MarkUnsaved()
  {
    this.workbook.Saved = false;
  }

  /// <summary>
  /// Also repoints twin at this workbook before copying its record into this one; this format's
  /// color objects are not refreshed by the copy.
  /// </summary>
  public void CopyFormatFrom(CellFormat twin)
  {
    if (twin == null)
      throw new ArgumentNullException("twin");
    twin.workbook = this.workbook;
    this.formatRecord.CopyFrom(twin.formatRecord);
  }

  public CellFormat GetWritableFormat()
  {
    return this.GetWritableFormatCore(true);
  }

  /// <summary>
  /// A cell-type format is replaced by a workbook copy retyped as a style whose parent index is
  /// this format's position; with register set, the workbook's registered instance is returned
  /// instead of the copy. Other types return this object unchanged.
  /// </summary>
  internal CellFormat GetWritableFormatCore(bool register)
  {
    CellFormat extendedFormatImpl = this;
    if (extendedFormatImpl.GetFormatRecord().GetXfType() == ExtendedFormatRecord.TXFType.XF_CELL)
    {
      extendedFormatImpl = this.workbook.CreateExtFormatCopy((IExtendedFormat) extendedFormatImpl);
      extendedFormatImpl.GetFormatRecord().SetXfType(ExtendedFormatRecord.TXFType.XF_STYLE);
      extendedFormatImpl.SetXfIndex(this.GetExtFormatIndex());
      if (register)
        extendedFormatImpl = this.workbook.RegisterExtFormat(extendedFormatImpl);
    }
    return extendedFormatImpl;
  }

  /// <summary>
  /// For a cell-type format, each group this format does not include is filled from source into a
  /// clone of the writable format and switched on. Only when at least one group was filled is the
  /// clone added to the workbook's formats, and the format returned by Add replaces the result.
  /// </summary>
  internal CellFormat MergeFormat(CellFormat source)
  {
    ExtendedFormatRecord.TXFType txfType = this.GetFormatRecord().GetXfType();
    CellFormat result = this.GetWritableFormat();
    if (txfType == ExtendedFormatRecord.TXFType.XF_CELL)
    {
      CellFormat clone = (CellFormat) result.CloneAsObject();
      bool flag = false;
      if (!this.GetIncludeAlignment())
      {
        CellFormat.CopyAlignment(source, clone, false);
        clone.SetIncludeAlignment(true);
        flag = true;
      }
      if (!this.GetIncludeBorder())
      {
        CellFormat.CopyBorder(source, clone, false);
        clone.SetIncludeBorder(true);
        flag = true;
      }
      if (!this.GetIncludeFont())
      {
        CellFormat.CopyFont(source, clone, false);
        clone.SetIncludeFont(true);
        flag = true;
      }
      if (!this.GetIncludeNumberFormat())
      {
        CellFormat.CopyNumberFormat(source, clone, false);
        clone.SetIncludeNumberFormat(true);
        flag = true;
      }
      if (!this.GetIncludePatterns())
      {
        CellFormat.CopyPatterns(source, clone, false);
        clone.SetIncludePatterns(true);
        flag = true;
      }
      if (!this.GetIncludeProtection())
      {
        CellFormat.CopyProtection(source, clone, false);
        clone.SetIncludeProtection(true);
        flag = true;
      }
      if (flag)
        result = this.workbook.InnerExtFormats.Add(clone);
    }
    return result;
  }

  /// <summary>
  /// Fills every group this format does not include with the parent's values while leaving the
  /// include flags off, so later reads of the raw record see concrete values.
  /// </summary>
  internal void InheritUnmodified()
  {
    ExtendedFormatRecord parentRecord = this.GetParentRecord();
    if (!this.GetIncludeAlignment())
      this.formatRecord.CopyAlignmentFrom(parentRecord);
    if (!this.GetIncludeBorder())
      this.CopyBorderFrom(this.GetParentFormat());
    if (!this.GetIncludeFont())
      this.formatRecord.SetFontIndex((ushort) parentRecord.GetFontIndex());
    if (!this.GetIncludeNumberFormat())
      this.formatRecord.SetNumberFormatIndex(parentRecord.GetNumberFormatIndex());
    if (!this.GetIncludePatterns())
      this.CopyPatternFrom(this.GetParentFormat());
    if (this.GetIncludeProtection())
      return;
    this.formatRecord.CopyProtectionFrom(parentRecord);
  }

  /// <summary>
  /// Copies the record's border fields and then the five border color objects, so the objects match
  /// the copied indexes.
  /// </summary>
  private void CopyBorderFrom(CellFormat source)
  {
    if (source == null)
      throw new ArgumentNullException("source");
    this.formatRecord.CopyBordersFrom(source.formatRecord);
    this.topBorderColor.CopyFrom(source.topBorderColor, false);
    this.bottomBorderColor.CopyFrom(source.bottomBorderColor, false);
    this.leftBorderColor.CopyFrom(source.leftBorderColor, false);
    this.rightBorderColor.CopyFrom(source.rightBorderColor, false);
    this.diagonalBorderColor.CopyFrom(source.diagonalBorderColor, false);
  }

  private void CopyPatternFrom(CellFormat source)
  {
    if (source == null)
      throw new ArgumentNullException("source");
    this.formatRecord.CopyPatternsFrom(source.formatRecord);
    // During a load the color objects may not have been created; see AssignFormatRecord.
    if (this.mainColor == null && this.workbook.Loading)
      return;
    this.mainColor.CopyFrom(source.mainColor, false);
    this.patternColor.CopyFrom(source.patternColor, false);
  }

  /// <summary>
  /// Both update hooks are empty, so bracketing changes with them has no effect.
  /// </summary>
  public void BeginUpdate()
  {
  }

  public void EndUpdate()
  {
  }

  /// <summary>
  /// The workbook must be found before AssignFormatRecord, which reads the workbook's font and
  /// format collections. A blank extended-format record is created for the new format.
  /// </summary>
  internal CellFormat(ParentContext application, object parent)
    : base(application, parent)
  {
    this.FindWorkbook();
    this.formatRecord = (ExtendedFormatRecord) RecordFactory.GetRecord(TBIFFRecord.ExtendedFormat);
    this.AssignFormatRecord(this.formatRecord);
  }

  /// <summary>
  /// LoadFormatData has an empty body, so this constructor leaves the blank record from the base
  /// constructor.
  /// </summary>
  private CellFormat(ParentContext application, object parent, FormatData data)
    : this(application, parent)
  {
    this.LoadFormatData(data);
  }

  /// <summary>
  /// Builds the blank format first, then replaces its record with the one at position in the list.
  /// </summary>
  internal CellFormat(ParentContext application, object parent, BiffRecordRaw[] data, int position)
    : this(application, parent)
  {
    this.Parse((IList<BiffRecordRaw>) data, position);
  }

  internal CellFormat(ParentContext application, object parent, List<BiffRecordRaw> data, int position)
    : this(application, parent)
  {
    this.Parse((IList<BiffRecordRaw>) data, position);
  }

  /// <summary>
  /// Passes createColors true, so color objects are always built for this record.
  /// </summary>
  internal CellFormat(ParentContext application, object parent, ExtendedFormatRecord record)
    : this(application, parent, record, true)
  {
  }

  /// <summary>
  /// Assigns the given record itself; with createColors false the color objects may be skipped
  /// during load.
  /// </summary>
  internal CellFormat(ParentContext application, object parent, ExtendedFormatRecord record, bool createColors)
    : base(application, parent)
  {
    this.FindWorkbook();
    this.AssignFormatRecord(record, createColors);
  }

  /// <summary>
  /// Walks the parent chain for the workbook and throws when none is found, so every constructor
  /// fails without one.
  /// </summary>
  private void FindWorkbook()
  {
    this.workbook = this.FindParent(typeof (MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
    if (this.workbook == null)
      throw new ArgumentNullException("Parent object cannot be found.");
  }

  internal void LoadFormatData(FormatData data)
  {
  }

  /// <summary>
  /// An empty list always throws, since position must lie in 0..Count-1; the element at position
  /// must be an extended-format record or the cast throws.
  /// </summary>
  internal void Parse(IList<BiffRecordRaw> data, int position)
  {
    if (data == null)
      throw new ArgumentNullException("data");
    if (position < 0 || position > data.Count - 1)
      throw new ArgumentOutOfRangeException("position", "Value cannot be less than 0 and greater than data length.");
    this.AssignFormatRecord((ExtendedFormatRecord) data[position]);
  }

  internal void AssignFormatRecord(ExtendedFormatRecord record)
  {
    this.AssignFormatRecord(record, true);
  }

  [CLSCompliant(false)]
  protected void AssignFormatRecord(ExtendedFormatRecord record, bool createColors)
  {
    this.formatRecord = record;
    // An index equal to the font count is accepted: with 5 fonts, index 5 passes and 6 throws.
    if ((int) (ushort) this.formatRecord.GetFontIndex() > this.workbook.InnerFonts.Count)
      throw new ApplicationException("Extended Format record FontIndex field has wrong value");
    // Takes the format collection's current count as this format's index.
    this.SetExtFormatIndex((int) (ushort) this.workbook.InnerExtFormats.Count);
    // In a 97–2003 workbook being loaded, a format with a parent that does not include patterns
    // skips color creation when createColors is false; RefreshStyleColors can build them later.
    if (!createColors && this.workbook.Loading && this.workbook.Version == MellaRio.ExcelVersion.Version97to2003 && !this.GetIncludePatterns() && this.HasCustomXf())
      return;
    this.CreateColorObjects();
  }

  /// <summary>
  /// Applies only to a 97–2003 workbook and a format with a parent that does not include patterns;
  /// other formats return before anything changes.
  /// </summary>
  internal void RefreshStyleColors()
  {
    CellFormat parentFormat = this.GetParentFormat();
    if (this.workbook.Version != MellaRio.ExcelVersion.Version97to2003 || this.GetIncludePatterns() || !this.HasCustomXf())
      return;
    // When the stored colors differ from the parent's, the stored indexes are saved before
    // SetIncludePatterns, because that setter can copy the parent's patterns over them, and are
    // then written back.
    if ((ushort) parentFormat.GetKnownColorValue() != this.formatRecord.GetMainColorIndex() || (ushort) parentFormat.GetPatternKnownColorValue() != this.formatRecord.GetPatternColorIndex())
    {
      ushort patternIndex = this.formatRecord.GetPatternColorIndex();
      ushort mainIndex = this.formatRecord.GetMainColorIndex();
      this.SetIncludePatterns(true);
      this.formatRecord.SetPatternColorIndex(patternIndex);
      this.formatRecord.SetMainColorIndex(mainIndex);
    }
    // Builds the color objects from the record's current indexes, replacing any existing ones.
    this.CreateColorObjects();
  }

  /// <summary>
  /// Each color object starts from the record's index and subscribes a handler, so any later change
  /// to it is written back into formatRecord.
  /// </summary>
  protected void CreateColorObjects()
  {
    this.mainColor = new OColor((ExcelColors) (int) this.formatRecord.GetMainColorIndex());
    this.mainColor.AfterChange += new OColor.AfterChangeHandler(this.OnMainColorChanged);
    this.patternColor = new OColor((ExcelColors) (int) this.formatRecord.GetPatternColorIndex());
    this.patternColor.AfterChange += new OColor.AfterChangeHandler(this.OnPatternColorChanged);
    this.topBorderColor = new OColor((ExcelColors) (int) this.formatRecord.GetTopBorderColorIndex());
    this.topBorderColor.AfterChange += new OColor.AfterChangeHandler(this.OnTopBorderColorChanged);
    this.bottomBorderColor = new OColor((ExcelColors) (int) this.formatRecord.GetBottomBorderColorIndex());
    this.bottomBorderColor.AfterChange += new OColor.AfterChangeHandler(this.OnBottomBorderColorChanged);
    this.leftBorderColor = new OColor((ExcelColors) (int) this.formatRecord.GetLeftBorderColorIndex());
    this.leftBorderColor.AfterChange += new OColor.AfterChangeHandler(this.OnLeftBorderColorChanged);
    this.rightBorderColor = new OColor((ExcelColors) (int) this.formatRecord.GetRightBorderColorIndex());
    this.rightBorderColor.AfterChange += new OColor.AfterChangeHandler(this.OnRightBorderColorChanged);
    this.diagonalBorderColor = new OColor((ExcelColors) (int) this.formatRecord.GetDiagonalBorderColorIndex());
    this.diagonalBorderColor.AfterChange += new OColor.AfterChangeHandler(this.OnDiagonalBorderColorChanged);
  }

  /// <summary>
  /// Handlers store the color's workbook palette index, cast to ushort, into the matching record
  /// field.
  /// </summary>
  private void OnMainColorChanged()
  {
    this.formatRecord.SetMainColorIndex((ushort) this.mainColor.GetIndexedColor((IWorkbook) this.workbook));
  }

  private void OnPatternColorChanged()
  {
    this.formatRecord.SetPatternColorIndex((ushort) this.patternColor.GetIndexedColor((IWorkbook) this.workbook));
  }

  private void OnTopBorderColorChanged()
  {
    this.formatRecord.SetTopBorderColorIndex((ushort) this.topBorderColor.GetIndexedColor((IWorkbook) this.workbook));
  }

  private void OnBottomBorderColorChanged()
  {
    this.formatRecord.SetBottomBorderColorIndex((ushort) this.bottomBorderColor.GetIndexedColor((IWorkbook) this.workbook));
  }

  private void OnLeftBorderColorChanged()
  {
    this.formatRecord.SetLeftBorderColorIndex((ushort) this.leftBorderColor.GetIndexedColor((IWorkbook) this.workbook));
  }

  private void OnRightBorderColorChanged()
  {
    this.formatRecord.SetRightBorderColorIndex((ushort) this.rightBorderColor.GetIndexedColor((IWorkbook) this.workbook));
  }

  private void OnDiagonalBorderColorChanged()
  {
    this.formatRecord.SetDiagonalBorderColorIndex((ushort) this.diagonalBorderColor.GetIndexedColor((IWorkbook) this.workbook));
  }

  /// <summary>
  /// Works on a clone so the live record is unchanged; the clone gets the effective, possibly
  /// inherited, main and pattern colors and has unincluded groups filled from format 0 before being
  /// appended.
  /// </summary>
  public void Serialize(RecordArrayList records)
  {
    ExtendedFormatRecord record = (ExtendedFormatRecord) this.formatRecord.Clone();
    record.SetMainColorIndex((ushort) this.GetKnownColor());
    record.SetPatternColorIndex((ushort) this.GetPatternKnownColor());
    this.ApplyDefaultFormat(record);
    records.AddRecord((IRecordStorage) record);
  }

  /// <summary>
  /// The defaults are the record of the workbook's format at index 0.
  /// </summary>
  protected void ApplyDefaultFormat(ExtendedFormatRecord record)
  {
    ExtendedFormatRecord defaults = ((CellFormat) (IExtendedFormat) this.workbook.GetExtFormat(0)).formatRecord;
    // A format whose parent index is 0 gets every unincluded group copied from the defaults.
    if ((int) this.GetXfIndex() == 0)
    {
      if (!record.GetIncludeAlignment())
        record.CopyAlignmentFrom(defaults);
      if (!record.GetIncludeBorder())
        record.CopyBordersFrom(defaults);
      if (!record.GetIncludeProtection())
        record.CopyProtectionFrom(defaults);
      if (!record.GetIncludeFont())
        record.SetFontIndex(defaults.GetFontIndex());
      if (!record.GetIncludeNumberFormat())
        record.SetNumberFormatIndex(defaults.GetNumberFormatIndex());
      if (record.GetIncludePatterns())
        return;
      record.CopyPatternsFrom(defaults);
    }
    else
    {
      // Other formats are filled only when they have no parent and sit past index 20 in the
      // collection; all remaining formats keep their record as it is.
      if (this.HasCustomXf() || this.extFormatIndex <= 20)
        return;
      if (!record.GetIncludeAlignment())
        record.CopyAlignmentFrom(defaults);
      if (!record.GetIncludeBorder())
        record.CopyBordersFrom(defaults);
      if (!record.GetIncludeProtection())
        record.CopyProtectionFrom(defaults);
      if (!record.GetIncludeFont())
        record.SetFontIndex(defaults.GetFontIndex());
      if (!record.GetIncludeNumberFormat())
        record.SetNumberFormatIndex(defaults.GetNumberFormatIndex());
      if (record.GetIncludePatterns())
        return;
      record.CopyPatternsFrom(defaults);
    }
  }

  /// <summary>
  /// Throws ArgumentException for anything that is not a CellFormat, including null.
  /// </summary>
  public int CompareTo(object obj)
  {
    if (!(obj is CellFormat))
      throw new ArgumentException("Type is not same.", nameof (obj));
    CellFormat extendedFormatImpl = (CellFormat) obj;
    return this.CompareTo(extendedFormatImpl);
  }

  /// <summary>
  /// Applies the defaults to both live records before comparing, so comparison changes the records
  /// being compared. Bytes are compared in order, then lengths: [1,2] against [1,3] is negative,
  /// and [1,2] against [1,2,0] is negative from the length difference.
  /// </summary>
  public int CompareTo(CellFormat other)
  {
    this.ApplyDefaultFormat(this.formatRecord);
    other.ApplyDefaultFormat(other.formatRecord);
    byte[] data1 = this.formatRecord.Data;
    byte[] data2 = other.formatRecord.Data;
    for (int index = 0; index < System.Math.Min(data1.Length, data2.Length); ++index)
    {
      int num = ((IComparable) data1[index]).CompareTo((object) data2[index]);
      if (num != 0)
        return num;
    }
    return data1.Length - data2.Length;
  }

  /// <summary>
  /// Returns 0 when equivalent and 1 otherwise, never a negative value. Fills are compared first,
  /// then the main and pattern color objects by reference, then the records.
  /// </summary>
  public int IsEquivalentTo(CellFormat other)
  {
    int num1 = 1;
    int num2;
    if (this.fill != null)
    {
      num2 = this.fill.CompareTo(other.GetFillShape());
    }
    else
    {
      int num3;
      if (other.GetFillShape() != null)
        num3 = 1;
      else
        num3 = 0;
      num2 = num3;
    }
    if (num2 == 0)
    {
      int num3;
      if (this.mainColor == other.mainColor && this.patternColor == other.patternColor)
      {
        num3 = 0;
      }
      else
      {
        num3 = 1;
      }
      num2 = num3;
    }
    if (num2 == 0 && this.formatRecord.CompareTo(other.formatRecord) == 0)
      return 0;
    return num1;
  }

  /// <summary>
  /// Combines the record's hash with the fill's hash when a fill is present.
  /// </summary>
  public override int GetHashCode()
  {
    if (this.fill == null)
      return this.formatRecord.GetHashCode();
    return this.formatRecord.GetHashCode() ^ this.fill.GetHashCode();
  }

  /// <summary>
  /// Non-CellFormat values, including null, are unequal; otherwise IsEquivalentTo decides.
  /// </summary>
  public override bool Equals(object obj)
  {
    CellFormat other = obj as CellFormat;
    if (other == null)
      return false;
    return this.IsEquivalentTo(other) == 0;
  }

  /// <summary>
  /// Runs all six group copies in order; with clearSource set, each group's include flag on source
  /// is turned off after it is copied.
  /// </summary>
  public static void CopyAllFormatFields(CellFormat source, CellFormat target, bool clearSource)
  {
    CellFormat.CopyAlignment(source, target, clearSource);
    CellFormat.CopyBorder(source, target, clearSource);
    CellFormat.CopyFont(source, target, clearSource);
    CellFormat.CopyNumberFormat(source, target, clearSource);
    CellFormat.CopyPatterns(source, target, clearSource);
    CellFormat.CopyProtection(source, target, clearSource);
  }

  /// <summary>
  /// Goes through the setters, so target's alignment group is turned on for any value that differs.
  /// Rotation is set after indent, so a nonzero source rotation leaves target's indent at 0.
  /// </summary>
  private static void CopyAlignment(CellFormat source, CellFormat target, bool clearSource)
  {
    target.SetVerticalAlignment(source.GetVerticalAlignment());
    target.SetHorizontalAlignment(source.GetHorizontalAlignment());
    target.SetWrapText(source.GetWrapText());
    target.SetIndentLevel(source.GetIndentLevel());
    target.SetRotation(source.GetRotation());
    target.SetReadingOrder(source.GetReadingOrder());
    if (!clearSource)
      return;
    source.SetIncludeAlignment(false);
  }

  /// <summary>
  /// Writes target's record directly rather than through setters, so target's border flag is not
  /// turned on here; MergeFormat turns it on afterwards.
  /// </summary>
  private static void CopyBorder(CellFormat source, CellFormat target, bool clearSource)
  {
    target.GetFormatRecord().SetBottomBorderLineStyle(source.GetFormatRecord().GetBottomBorderLineStyle());
    target.GetFormatRecord().SetLeftBorderLineStyle(source.GetFormatRecord().GetLeftBorderLineStyle());
    target.GetFormatRecord().SetRightBorderLineStyle(source.GetFormatRecord().GetRightBorderLineStyle());
    target.GetFormatRecord().SetTopBorderLineStyle(source.GetFormatRecord().GetTopBorderLineStyle());
    target.GetFormatRecord().SetDiagonalUpVisible(source.GetFormatRecord().GetDiagonalUpVisible());
    target.GetFormatRecord().SetDiagonalDownVisible(source.GetFormatRecord().GetDiagonalDownVisible());
    target.GetFormatRecord().SetDiagonalLineStyle(source.GetFormatRecord().GetDiagonalLineStyle());
    target.GetTopBorderColor().CopyFrom(source.GetTopBorderColor(), true);
    target.GetBottomBorderColor().CopyFrom(source.GetBottomBorderColor(), true);
    target.GetLeftBorderColor().CopyFrom(source.GetLeftBorderColor(), true);
    target.GetRightBorderColor().CopyFrom(source.GetRightBorderColor(), true);
    target.GetDiagonalBorderColor().CopyFrom(source.GetDiagonalBorderColor(), true);
    if (!clearSource)
      return;
    source.SetIncludeBorder(false);
  }

  private static void CopyFont(CellFormat source, CellFormat target, bool clearSource)
  {
    target.SetFontIndex(source.GetFontIndex());
    if (!clearSource)
      return;
    source.SetIncludeFont(false);
  }

  /// <summary>
  /// Copies through the local format string, so target ends up with the index that string maps to
  /// in the workbook.
  /// </summary>
  private static void CopyNumberFormat(CellFormat source, CellFormat target, bool clearSource)
  {
    target.SetNumberFormatLocal(source.GetNumberFormatLocal());
    if (!clearSource)
      return;
    source.SetIncludeNumberFormat(false);
  }

  /// <summary>
  /// The colors are copied into the effective color objects first, then the fill pattern is set
  /// through its setter.
  /// </summary>
  private static void CopyPatterns(CellFormat source, CellFormat target, bool clearSource)
  {
    target.GetMainOColor().CopyFrom(source.GetMainOColor(), true);
    target.GetPatternOColor().CopyFrom(source.GetPatternOColor(), true);
    target.SetFillPattern(source.GetFillPattern());
    if (!clearSource)
      return;
    source.SetIncludePatterns(false);
  }

  /// <summary>
  /// Hidden formula is written without a flag change; Locked goes through its setter and may turn
  /// on target's protection group.
  /// </summary>
  private static void CopyProtection(CellFormat source, CellFormat target, bool clearSource)
  {
    target.SetFormulaHidden(source.GetFormulaHidden());
    target.SetLocked(source.GetLocked());
    if (!clearSource)
      return;
    source.SetIncludeProtection(false);
  }

  /// <summary>
  /// Copies the seven color values into this format's existing objects; they must already exist.
  /// </summary>
  protected void CopyColorValues(CellFormat source)
  {
    this.mainColor.CopyFrom(source.mainColor, false);
    this.patternColor.CopyFrom(source.patternColor, false);
    this.topBorderColor.CopyFrom(source.topBorderColor, false);
    this.bottomBorderColor.CopyFrom(source.bottomBorderColor, false);
    this.leftBorderColor.CopyFrom(source.leftBorderColor, false);
    this.rightBorderColor.CopyFrom(source.rightBorderColor, false);
    this.diagonalBorderColor.CopyFrom(source.diagonalBorderColor, false);
  }

  public object CloneAsObject()
  {
    return this.Clone((object) this);
  }

  /// <summary>
  /// MemberwiseClone shares every reference, so the record, fill and color objects are replaced
  /// with fresh copies before the clone is returned.
  /// </summary>
  public CellFormat Clone(object parent)
  {
    CellFormat extendedFormatImpl = this.MemberwiseClone() as CellFormat;
    extendedFormatImpl.formatRecord = this.formatRecord.Clone() as ExtendedFormatRecord;
    extendedFormatImpl.SetExtFormatIndex(65535);
    // A new parent may belong to a different workbook, so the workbook is looked up again.
    if (parent != extendedFormatImpl.Parent)
    {
      extendedFormatImpl.SetParent(parent);
      extendedFormatImpl.FindWorkbook();
    }
    if (extendedFormatImpl.fill != null)
      extendedFormatImpl.fill = this.fill.Clone((object) extendedFormatImpl);
    // Keeps the no-parent marker in the new workbook's terms when the source had no parent.
    if (this.GetXfIndex() == this.workbook.MaxXFCount)
      extendedFormatImpl.SetXfIndex(extendedFormatImpl.workbook.MaxXFCount);
    // Fresh color objects are needed because the shared ones would write into the source's record;
    // the source's color values are then copied into them.
    extendedFormatImpl.CreateColorObjects();
    extendedFormatImpl.mainColor.CopyFrom(this.mainColor, false);
    extendedFormatImpl.patternColor.CopyFrom(this.patternColor, false);
    extendedFormatImpl.topBorderColor.CopyFrom(this.topBorderColor, false);
    extendedFormatImpl.bottomBorderColor.CopyFrom(this.bottomBorderColor, false);
    extendedFormatImpl.leftBorderColor.CopyFrom(this.leftBorderColor, false);
    extendedFormatImpl.rightBorderColor.CopyFrom(this.rightBorderColor, false);
    extendedFormatImpl.diagonalBorderColor.CopyFrom(this.diagonalBorderColor, false);
    return extendedFormatImpl;
  }

  object ICloneParent.Clone(object parent)
  {
    return this.Clone(parent);
  }

  /// <summary>
  /// Drops the record and color references and then disposes, so the format cannot be used
  /// afterwards.
  /// </summary>
  public void Release()
  {
    this.formatRecord = (ExtendedFormatRecord) null;
    this.mainColor = (OColor) null;
    this.patternColor = (OColor) null;
    this.topBorderColor = (OColor) null;
    this.bottomBorderColor = (OColor) null;
    this.leftBorderColor = (OColor) null;
    this.rightBorderColor = (OColor) null;
    this.diagonalBorderColor = (OColor) null;
    this.Dispose();
  }

  /// <summary>
  /// Only suppresses finalization; no other resources are freed here.
  /// </summary>
  void IDisposable.Dispose()
  {
    GC.SuppressFinalize((object) this);
  }
}
