/*
 * A worksheet cell that keeps its own value, formula texts and lazily built helpers (rich text,
 * format, hyperlinks, borders, records, drawing links). Most formatting state lives in a
 * BiffRecord taken from the owning collection's context. Format reads check the cell's own
 * CellFormat8 first, then the record's format, then fall back to a default. SetValueState and
 * SetFormulaCell move the cell between entries of the context's record list: they reuse a matching
 * entry, retag a compatible one, or create and register a new one. Formula setters strip one
 * leading '=' and parse the rest with the sheet and workbook owners, and CopyFrom rebuilds every
 * formula against the target cell's owners.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Styles;
using drawing = System.Drawing;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.Frames;
using MellaRio.Core.SpreadsheetML.Chart;
using System.Linq;

internal partial class WorksheetCell
{
  /// <summary>
  /// Position set by the constructor or SetIndex and copied verbatim by CopyFrom; it is separate
  /// from RowIndex, which is found by scanning the owner.
  /// </summary>
  private int index;
  private CellRange3 richText;
  private CellFormat8 format;
  internal CellMetadata metadata;
  /// <summary>
  /// -1 means no resolved index has been stored, so ResolvedIndex falls back to index.
  /// </summary>
  private int resolvedIndex = -1;
  private CellCollection cells;
  /// <summary>
  /// Holds null, a string, or the parsed formula result stored by SetTextValue; TextValue and
  /// CopyFrom treat a byte array here as formula data.
  /// </summary>
  private object value;
  /// <summary>
  /// Cleared by every SetTextValue call and set to "" only when the trimmed input is empty.
  /// </summary>
  internal string textValue;
  /// <summary>
  /// Starts as "", so FormulaText returns null only if SetFormulaText was given null.
  /// </summary>
  private string formulaText = "";
  private CellFormula formula;
  private CellFormula arrayFormula;
  private CellFormula sharedFormula;
  private RecordCollection4 records;
  internal int sharedIndex;
  private CellHyperlinkSet hyperlinks;
  /// <summary>
  /// Not created by the constructor; it must be assigned through SetRecord, CopyFrom or
  /// SetValueState before any format, state or drawing-link method runs, because those dereference
  /// it without a null check.
  /// </summary>
  private BiffRecord record;
  /// <summary>
  /// Set to true only by SetFormulaString when a formula is parsed; CopyFrom copies it from the
  /// source.
  /// </summary>
  private bool dirty;
  private CellBorderSet borders;
  private CellBorderSet altBorders;
  private bool enabled = true;
  private bool marked;
  private bool mergedArea;
  private bool mergedFlag;
  /// <summary>
  /// Starts at -1 and is copied by CopyFrom; SharedRefCount() does not read this field but asks the
  /// formula instead.
  /// </summary>
  internal int sharedRefCount = -1;
  private CellRange2 drawingOwner;
  private ItemBase linkedItem;
  /// <summary>
  /// Created on demand by EvaluatorLink, or rebuilt by CopyFrom with the EvaluatorCopy kind.
  /// </summary>
  private CellDrawingLink evaluatorLink;
  /// <summary>
  /// Created on demand by DrawingLink with the collection's context, unlike evaluatorLink, which
  /// takes its context from the record.
  /// </summary>
  private CellDrawingLink evaluator;
  public int Index()
  {
    return index;
  }

  public void SetIndex(int value)
  {
    index = value;
  }

  /// <summary>
  /// Returns index until SetResolvedIndex stores a value; storing -1 again restores the fallback.
  /// </summary>
  internal int ResolvedIndex()
  {
    if (resolvedIndex == -1)
      return Index();
    return resolvedIndex;
  }

  internal void SetResolvedIndex(int value)
  {
    resolvedIndex = value;
  }

  /// <summary>
  /// Finds this cell's position with a linear scan, then passes a clamped span to the collection.
  /// Row 3 with offset -5 gives end -2, clamped to 0, so akrk(3, 0) is called. Row 2 with offset 1
  /// and Count 10 gives end 4, so akrl(2, 4) is called. Offset 0 takes the second branch with end =
  /// start + 1.
  /// </summary>
  public void UpdateRange(int offset)
  {
    if (offset < 0)
    {
      int start = RowIndex();
      int end = RowIndex() + offset;
      if (end < 0)
        end = 0;
      cells.akrk(start, end);
    }
    else
    {
      int start = RowIndex();
      int end = start + offset + 1;
      if (end >= cells.Count)
        end = cells.Count - 1;
      cells.akrl(start, end);
    }
  }

  /// <summary>
  /// Builds the rich text on first use; PeekRichText returns it without building, and ResetRichText
  /// drops it so the next call here starts fresh.
  /// </summary>
  public CellRange3 RichText()
  {
    if (richText == null)
      richText = new CellRange3(this);
    return richText;
  }

  internal CellRange3 PeekRichText()
  {
    return richText;
  }

  internal void ResetRichText()
  {
    richText = null;
  }

  /// <summary>
  /// Calling Format() creates a cell-local format if none exists; PeekFontInfo avoids that and
  /// returns null instead.
  /// </summary>
  public CellFontInfo FontInfo()
  {
    return Format().osl();
  }

  internal CellFontInfo PeekFontInfo()
  {
    if (format == null)
      return null;
    return format.oso();
  }

  public ItemBase StyleInfo()
  {
    return Format().osm();
  }

  public ItemBase StyleInfo2()
  {
    return Format().osm();
  }

  internal ItemBase PeekStyleInfo()
  {
    if (format == null)
      return null;
    return format.osn();
  }

  /// <summary>
  /// On first call creates a cell-local format and, when the record has a format (aktf), seeds it
  /// from that format through osd. Later calls return the same instance.
  /// </summary>
  internal CellFormat8 Format()
  {
    if (format == null)
    {
      format = new CellFormat8(this);
      if (record.aktf() != null)
        format.osd(record.aktf());
    }
    return format;
  }

  internal void SetFormat(CellFormat8 value)
  {
    format = value;
  }

  internal CellFormat8 PeekFormat()
  {
    return format;
  }

  /// <summary>
  /// The sheet argument is not stored; SheetOwner and BookOwner are always reached through the
  /// owning collection.
  /// </summary>
  internal WorksheetCell(SheetContext3 sheet, CellCollection owner, int cellIndex)
  {
    index = cellIndex;
    cells = owner;
    metadata = new CellMetadata();
  }

  internal CellCollection RowOwner()
  {
    return cells;
  }

  internal SheetContext3 SheetOwner()
  {
    return cells.akrl();
  }

  internal Workbook2 BookOwner()
  {
    return cells.akrk();
  }

  /// <summary>
  /// A string is returned as is, a byte array is rendered through the sheet's tbe().aoxy with fixed
  /// arguments, and null or any other type yields "".
  /// </summary>
  public string TextValue()
  {
    if (value is string)
      return (string) value;
    else if (value is byte[])
    {
      byte[] data = (byte[]) value;
      return SheetOwner().tbe().aoxy(-1, -1, data, 0, 0, false);
    }
    else
      return "";
  }

  /// <summary>
  /// Input is trimmed first. " abc " stores "abc", a blank string stores "" in both value and
  /// textValue, and " =A1+1" is parsed as "A1+1". The parsed formula's __n4b227777d4dd1fc61c6f884f
  /// result becomes the value.
  /// </summary>
  public void SetTextValue(string text)
  {
    textValue = null;
    if (text == null)
    {
      value = null;
    }
    else
    {
      string trimmed = text.Trim();
      if (trimmed == "")
      {
        value = "";
        textValue = "";
      }
      else if (trimmed[0] != '=')
        value = trimmed;
      else
        value = belsarel770.apij(SheetOwner(), BookOwner(), trimmed.Substring(1)).__n4b227777d4dd1fc61c6f884f();
    }
  }

  internal void SetValueObject(object newValue)
  {
    value = newValue;
  }

  internal object ValueObject()
  {
    return value;
  }

  public string FormulaText()
  {
    return formulaText;
  }

  internal void SetFormulaText(string text)
  {
    formulaText = text;
  }

  /// <summary>
  /// Returns 0 when there is no formula; otherwise the count comes from the formula object.
  /// </summary>
  public int SharedRefCount()
  {
    if (formula == null)
      return 0;
    return formula.__n19581e27de7ced00ff1ce50b();
  }

  public bool HasFormulaChange()
  {
    return !(formula.__n4fc82b26aecb47d2868c4efb() == formula.__n3fdba35f04dc8c462986c992());
  }

  public string FormulaString()
  {
    if (formula == null)
      return null;
    return formula.__ne7f6c011776e8db7cd330b54();
  }

  /// <summary>
  /// Null, blank or bare "=" input clears the formula and leaves dirty and rich text untouched. A
  /// real formula is parsed, marks the cell dirty, and notifies existing rich text through kfu; no
  /// rich text is created for this.
  /// </summary>
  public void SetFormulaString(string text)
  {
    string str = NormalizeFormula(text);
    if (str == null)
      formula = null;
    else if (str == "")
      formula = null;
    else
    {
      formula = belsarel770.apij(SheetOwner(), BookOwner(), str);
      dirty = true;
      if (richText == null)
        return;
      richText.kfu();
    }
  }

  /// <summary>
  /// Trims, removes exactly one leading '=', and returns null if nothing is left at either step. "
  /// = " becomes "=", then "", then null. "==A1" becomes "=A1". "= A1" becomes " A1" because there
  /// is no second trim.
  /// </summary>
  private string NormalizeFormula(string text)
  {
    if (text == null)
      return null;
    string str = text.Trim();
    if (str == "")
      return null;
    if (str[0] == '=')
      str = str.Substring(1);
    if (str == "")
      return null;
    return str;
  }

  internal CellFormula Formula()
  {
    return formula;
  }

  internal void SetFormula(CellFormula value)
  {
    formula = value;
  }

  public string ArrayFormulaText()
  {
    if (arrayFormula == null)
      return null;
    return arrayFormula.__ne7f6c011776e8db7cd330b54();
  }

  /// <summary>
  /// Uses the same normalization as SetFormulaString but neither sets dirty nor touches rich text;
  /// SetSharedFormulaText below behaves the same way.
  /// </summary>
  public void SetArrayFormulaText(string text)
  {
    string str = NormalizeFormula(text);
    if (str == null)
      arrayFormula = null;
    else if (str == "")
      arrayFormula = null;
    else
      arrayFormula = belsarel770.apij(SheetOwner(), BookOwner(), str);
  }

  internal CellFormula ArrayFormulaRef()
  {
    return arrayFormula;
  }

  internal void SetArrayFormula(CellFormula value)
  {
    arrayFormula = value;
  }

  public string SharedFormulaText()
  {
    if (sharedFormula == null)
      return null;
    return sharedFormula.__ne7f6c011776e8db7cd330b54();
  }

  public void SetSharedFormulaText(string text)
  {
    string str = NormalizeFormula(text);
    if (str == null)
      sharedFormula = null;
    else if (str == "")
      sharedFormula = null;
    else
      sharedFormula = belsarel770.apij(SheetOwner(), BookOwner(), str);
  }

  internal CellFormula SharedFormula()
  {
    return sharedFormula;
  }

  internal void SetSharedFormula(CellFormula value)
  {
    sharedFormula = value;
  }

  public RecordCollection4 Records()
  {
    if (records == null)
      records = new RecordCollection4(this);
    return records;
  }

  internal RecordCollection4 PeekRecords()
  {
    return records;
  }

  /// <summary>
  /// The cell-local format decides only when its ost() is true; otherwise the record's format
  /// decides, and with neither the result is false.
  /// </summary>
  public bool IsStyleFlagSet()
  {
    if (format != null && format.ost())
      return Format().osf();
    if (record.akth() != null)
      return record.aktf().osf();
    return false;
  }

  public void SetStyleFlag(bool value)
  {
    Format().osm(value);
  }

  public bool HasFormat()
  {
    if (format == null)
      return false;
    return Format().osg();
  }

  public void SetHasFormat(bool value)
  {
    Format().osx(value);
  }

  /// <summary>
  /// Gated on the current value state: when CellFilter.amml rejects it, the result is false
  /// whatever the formats hold. The local format is used only when its osv() is true.
  /// </summary>
  public bool IsValueFlagSet()
  {
    if (!CellFilter.amml(ValueState()))
      return false;
    if (format != null && format.osv())
      return Format().osu();
    if (record.aktf() != null)
      return record.aktf().osu();
    return false;
  }

  /// <summary>
  /// Silently ignored when the value state fails the same amml gate that IsValueFlagSet uses.
  /// </summary>
  public void SetValueFlag(bool value)
  {
    if (CellFilter.amml(ValueState()))
      Format().osd(value);
  }

  /// <summary>
  /// Returns the default BorderStyle4 when the value state fails ammp. Otherwise any existing local
  /// format wins, even one that was never explicitly set, before the record's format.
  /// </summary>
  public BorderStyle4 NumberFormat()
  {
    if (!CellFilter.ammp(ValueState()))
      return default(BorderStyle4);
    if (format != null)
      return Format().osi();
    if (record.aktf() != null)
      return record.aktf().osi();
    return default(BorderStyle4);
  }

  /// <summary>
  /// Ignored when ammp rejects the value state; SetNumberFormatDirect below writes without this
  /// gate.
  /// </summary>
  public void SetNumberFormat(BorderStyle4 value)
  {
    if (CellFilter.ammp(ValueState()))
      Format().osj(value);
  }

  internal void SetNumberFormatDirect(BorderStyle4 value)
  {
    Format().osd(value);
  }

  public BorderStyle4 NumberFormatAlias()
  {
    return NumberFormat();
  }

  public void SetNumberFormatAlias(BorderStyle4 value)
  {
    SetNumberFormat(value);
  }

  /// <summary>
  /// Makes this cell a copy of source. The record comes first because the evaluator link rebuilt at
  /// the end reads it: it is the context list's entry found by source's akto value. Format and
  /// formulas become new objects owned by this cell. Each formula is loaded from the source's
  /// version using the source workbook's lof() and the given context, so references can be rebased.
  /// A null source value leaves this cell's value as it was. Borders are only overwritten when the
  /// source has them, and records are appended, so existing entries stay.
  /// </summary>
  internal void CopyFrom(WorksheetCell source, CellFormat9 context)
  {
    SetRecord(cells.akro().rly.mjg(source.Record().akto()));
    if (source.format != null)
    {
      format = new CellFormat8(this);
      format.osd(source.format);
    }
    if (source.borders != null)
      Borders().arga(source.Borders());
    if (source.altBorders != null)
      AltBorders().arga(source.AltBorders());
    if (source.value != null)
    {
      textValue = source.textValue;
      if (source.value is string)
        value = source.value;
      else if (source.value is byte[])
      {
        CellFormula sourceFormula = belsarel770.apij(source.SheetOwner(), source.BookOwner());
        sourceFormula.__n5feceb66ffc86f38d952786c((byte[]) source.value);
        CellFormula copiedFormula = belsarel770.apij(SheetOwner(), BookOwner());
        copiedFormula.__n5feceb66ffc86f38d952786c(sourceFormula, source.BookOwner().lof(), context);
        value = copiedFormula.__n4b227777d4dd1fc61c6f884f();
      }
    }
    if (source.formula != null)
    {
      formula = belsarel770.apij(SheetOwner(), BookOwner());
      formula.__n5feceb66ffc86f38d952786c(source.formula, BookOwner().lof(), context);
    }
    if (source.arrayFormula != null)
    {
      arrayFormula = belsarel770.apij(SheetOwner(), BookOwner());
      arrayFormula.__n5feceb66ffc86f38d952786c(source.arrayFormula, BookOwner().lof(), context);
    }
    if (source.sharedFormula != null)
    {
      sharedFormula = belsarel770.apij(SheetOwner(), BookOwner());
      sharedFormula.__n5feceb66ffc86f38d952786c(source.sharedFormula, BookOwner().lof(), context);
    }
    if (source.hyperlinks != null)
    {
      // An existing hyperlink set is reused and filled from the source; when the source has none,
      // this cell's set is dropped.
      if (hyperlinks == null)
        hyperlinks = new CellHyperlinkSet(this, RowOwner().akro());
      hyperlinks.aeac(source.hyperlinks);
    }
    else
      hyperlinks = null;
    if (source.richText != null && source.richText.kfx() != 0)
      RichText().kfw(source.richText);
    if (source.records != null && source.records.Count != 0)
      Records().AddRange(source.Records());
    index = source.index;
    dirty = source.dirty;
    enabled = source.enabled;
    // linkedItem is shared by reference, while the evaluator link is rebuilt; the DrawingLink
    // object is not copied at all.
    linkedItem = source.linkedItem;
    if (source.evaluatorLink != null)
    {
      evaluatorLink = new CellDrawingLink(record.aktc().mjg(), this, spr4798.EvaluatorCopy);
      evaluatorLink.flh(source.evaluatorLink);
    }
    marked = source.marked;
    sharedRefCount = source.sharedRefCount;
  }

  public CellHyperlinkSet Hyperlinks()
  {
    if (hyperlinks == null)
      hyperlinks = new CellHyperlinkSet(this, RowOwner().akro());
    return hyperlinks;
  }

  internal CellHyperlinkSet PeekHyperlinks()
  {
    return hyperlinks;
  }

  internal int CellIndexValue()
  {
    return record.akto();
  }

  public TokenKind2 ValueState()
  {
    return record.aktm();
  }

  /// <summary>
  /// Changes the cell's value state. Several early exits only adjust formatting and keep the
  /// record; otherwise the cell moves to a record in the context list whose kind matches the new
  /// state. A setting equal to the current kind is a no-op.
  /// </summary>
  public void SetValueState(TokenKind2 value)
  {
    if (record.aktm() == value)
      return;
    SheetContext2 context = cells.akro();
    // In a one-cell collection, or when the new state or the context's current rom() state passes
    // ammp, the context applies the change itself and this cell's record is left as is.
    if (cells.Count == 1)
    {
      context.rnj(value);
      return;
    }
    if (CellFilter.ammp(value))
    {
      context.rnj(value);
      return;
    }
    if (CellFilter.ammp(context.rom()))
    {
      context.rnj(value);
      return;
    }
    if (CellFilter.ammm(value))
      throw new SpreadsheetException(default(ErrorCode), RecordTableEnumerator.b("", 8));
    // When both the old and new states pass ammy, the change is expressed only through this cell's
    // style flags and alignment; values without a case return with nothing changed.
    if (CellFilter.ammy(value) && CellFilter.ammy(record.aktm()))
    {
      switch (value)
      {
        case TokenKind2.LocalNumber:
          StyleInfo().arev(false);
          SetAlignment(PatternKind.Justify);
          return;
        case TokenKind2.LocalNumberGrouped:
          StyleInfo().arev(true);
          SetStyleFlag(true);
          SetAlignment(PatternKind.General);
          return;
        case TokenKind2.LocalDecimal:
          StyleInfo().arev(true);
          SetStyleFlag(true);
          SetAlignment(PatternKind.Justify);
          return;
        case TokenKind2.LocalPercent:
          StyleInfo().arev(true);
          SetStyleFlag(false);
          SetAlignment(PatternKind.Justify);
          return;
        case TokenKind2.LocalPercentDecimal:
          StyleInfo().arev(true);
          SetStyleFlag(false);
          SetAlignment(PatternKind.Justify);
          return;
        default:
          return;
      }
    }
    // Paired states swap with an alignment change only. From DecimalParensRed to NumberParens sets
    // Justify, and the reverse sets General; NumberParensRed/Accounting and
    // DecimalParens/AccountingCurrency work the same way. Unpaired transitions fall through to the
    // record search.
    if (CellFilter.amnb(value))
    {
      switch (value)
      {
        case TokenKind2.NumberParens:
          if (record.aktm() == TokenKind2.DecimalParensRed)
          {
            SetAlignment(PatternKind.Justify);
            return;
          }
          break;
        case TokenKind2.NumberParensRed:
          if (record.aktm() == TokenKind2.Accounting)
          {
            SetAlignment(PatternKind.Justify);
            return;
          }
          break;
        case TokenKind2.DecimalParens:
          if (record.aktm() == TokenKind2.AccountingCurrency)
          {
            SetAlignment(PatternKind.Justify);
            return;
          }
          break;
        case TokenKind2.DecimalParensRed:
          if (record.aktm() == TokenKind2.NumberParens)
          {
            SetAlignment(PatternKind.General);
            return;
          }
          break;
        case TokenKind2.Accounting:
          if (record.aktm() == TokenKind2.NumberParensRed)
          {
            SetAlignment(PatternKind.General);
            return;
          }
          break;
        case TokenKind2.AccountingCurrency:
          if (record.aktm() == TokenKind2.DecimalParens)
          {
            SetAlignment(PatternKind.General);
            return;
          }
          break;
      }
    }
    // Starting from a state accepted by ammn, moving from LocalMonthDay retags the record in place
    // with aktn and returns. Moving from LocalYearMonth adjusts font and alignment. Targeting
    // LocalMonthDay retags and then still continues to the record search.
    if (CellFilter.ammn(record.aktm()))
    {
      switch (value)
      {
        case TokenKind2.LocalDate:
          if (record.aktm() == TokenKind2.LocalYearMonth)
          {
            FontInfo().oqf(BooleanKind.True);
            SetAlignment(PatternKind.Justify);
            return;
          }
          if (record.aktm() == TokenKind2.LocalMonthDay)
          {
            record.aktn(value);
            return;
          }
          break;
        case TokenKind2.LocalYearMonth:
          if (record.aktm() == TokenKind2.LocalYearMonth)
          {
            FontInfo().oqf(BooleanKind.True);
            SetAlignment(PatternKind.General);
            return;
          }
          if (record.aktm() == TokenKind2.LocalMonthDay)
          {
            record.aktn(value);
            return;
          }
          break;
        case TokenKind2.LocalMonthDay:
          record.aktn(value);
          break;
      }
    }
    // single is true when the old record's aktp() is 1 and decides below whether that record can
    // be changed in place; rich text is dropped because it depends on the old state.
    BiffRecord previous = record;
    bool single = previous.aktp() == 1;
    bool formulaFlag = previous.aktq();
    ResetRichText();
    // For an incompatible transition, a record already flagged by aktq is rejected and the search
    // is forced to formula-flagged records. If the list's mjf() is false, an unshared record is
    // retagged in place and a shared one is replaced by a newly registered record.
    if (!CellFilter.ammm(previous.aktm(), value))
    {
      if (previous.aktq())
        throw new SpreadsheetException(default(ErrorCode), RecordTableEnumerator.b("", 8));
      formulaFlag = true;
      if (!context.rly.mjf())
      {
        if (!single)
        {
          record.akto();
          record = new BiffRecord(context.rly, value, true);
          context.rly.mjf(record);
          return;
        }
        record.aktn(value);
        Record().aktr(true);
        return;
      }
      if (!CellFilter.ammm(context.rly.mjg(true).aktm(), value))
        throw new SpreadsheetException(default(ErrorCode), RecordTableEnumerator.b("", 8));
    }
    // As in SetFormulaCell, a record with aktp() of 1 is handed to the list's mjg before the
    // search.
    if (single)
      context.rly.mjg(record);
    // The first entry with the same aktq flag wins, whether it has exactly the new kind or one
    // amml accepts, which is then retagged. List order therefore decides which record is reused.
    foreach (BiffRecord candidate in context.rly)
    {
      if (candidate.aktq() != formulaFlag)
        continue;
      if (candidate.aktm() == value)
      {
        record = candidate;
        return;
      }
      if (CellFilter.amml(candidate.aktm(), value))
      {
        record = candidate;
        candidate.aktn(value);
        return;
      }
    }
    // With no usable entry, a new record with the new kind and flag is created and registered in
    // the list.
    record = new BiffRecord(context.rly, value, formulaFlag);
    context.rly.mjf(record);
  }

  /// <summary>
  /// Points the cell at the list's mjg(0) entry; the value argument does not affect which record is
  /// chosen.
  /// </summary>
  internal void ResetValueState(TokenKind2 value)
  {
    record = cells.akro().rly.mjg(0);
  }

  internal TokenKind2 ValueStateKind()
  {
    return record.aktm();
  }

  internal BiffRecord Record()
  {
    return record;
  }

  internal void SetRecord(BiffRecord value)
  {
    record = value;
  }

  internal bool IsDirty()
  {
    return dirty;
  }

  internal void SetDirty(bool value)
  {
    dirty = value;
  }

  /// <summary>
  /// Returns true whenever the context's roa() is false; otherwise the formula's own flag decides,
  /// and a cell with no formula gives false.
  /// </summary>
  internal bool HasFormulaValue()
  {
    if (!cells.akro().roa())
      return true;
    if (formula != null)
      return formula.__n6b86b273ff34fce19d6b804e();
    return false;
  }

  /// <summary>
  /// Forces a cell-local format to exist; FormatStyle and PeekFormatStyle read without creating
  /// one.
  /// </summary>
  public CellDisplayStyle DisplayStyle()
  {
    return Format().osq();
  }

  internal CellDisplayStyle PeekFormatStyle()
  {
    if (format == null)
      return null;
    return format.osr();
  }

  /// <summary>
  /// Returns the local style when it is non-null, otherwise the record format's style, otherwise
  /// null.
  /// </summary>
  internal CellDisplayStyle FormatStyle()
  {
    if (format != null)
    {
      if (format.osr() != null)
        return format.osr();
      if (record.akth() != null)
        return record.akth().osr();
    }
    else if (record.akth() != null)
      return record.akth().osr();
    return null;
  }

  public PatternKind Alignment()
  {
    return DisplayStyle().aghp();
  }

  public void SetAlignment(PatternKind value)
  {
    DisplayStyle().aghq(value);
  }

  public int StyleSize()
  {
    return DisplayStyle().aghs();
  }

  /// <summary>
  /// Only sizes from 2 to 72 inclusive are applied; 1 or 73 is ignored without error.
  /// </summary>
  public void SetStyleSize(int value)
  {
    if (value >= 2 && value <= 72)
      DisplayStyle().aghr(value);
  }

  public drawing.Color FontColor()
  {
    return DisplayStyle().aghv();
  }

  public void SetFontColor(drawing.Color value)
  {
    DisplayStyle().aghr(value);
  }

  public BooleanKind FontStyleKind()
  {
    return DisplayStyle().aghw();
  }

  public void SetFontStyleKind(BooleanKind value)
  {
    DisplayStyle().aghx(value);
  }

  public drawing.Color FillColor()
  {
    return DisplayStyle().aghy();
  }

  public void SetFillColor(drawing.Color value)
  {
    DisplayStyle().aghq(value);
  }

  public BooleanKind BorderKind()
  {
    return DisplayStyle().aghz();
  }

  public void SetBorderKind(BooleanKind value)
  {
    DisplayStyle().aghn(value);
  }

  public bool IsFormulaCell()
  {
    return record.aktq();
  }

  /// <summary>
  /// Toggles the formula flag by moving the cell to a record with the requested aktq value. States
  /// that pass ammp always throw. Turning the flag on also throws when cells.akrk(false) is at most
  /// 1.
  /// </summary>
  public void SetFormulaCell(bool value)
  {
    if (record.aktq() == value)
      return;
    if (CellFilter.ammp(record.aktm()))
      throw new SpreadsheetException(default(ErrorCode), RecordTableEnumerator.b("", 9));
    if (!record.aktq() && cells.akrk(false) <= 1)
      throw new SpreadsheetException(default(ErrorCode), RecordTableEnumerator.b("", 9));
    SheetContext2 context = cells.akro();
    if (record.aktp() == 1)
      context.rly.mjg(record);
    // When the list already has a record with the requested flag, its kind must be compatible
    // (ammm) with the current one or the call throws. An exact or amml-compatible entry is then
    // reused, otherwise a copy is made.
    BiffRecord match = context.rly.mjg(value);
    if (match != null)
    {
      if (!CellFilter.ammm(match.aktm(), record.aktm()))
        throw new SpreadsheetException(default(ErrorCode), RecordTableEnumerator.b("", 9));
      foreach (BiffRecord candidate in context.rly)
      {
        if (candidate.aktq() != value)
          continue;
        if (candidate.aktm() == record.aktm())
        {
          record = candidate;
          return;
        }
        if (CellFilter.amml(candidate.aktm(), record.aktm()))
        {
          candidate.aktn(record.aktm());
          record = candidate;
          return;
        }
      }
      BiffRecord created = new BiffRecord(context.rly);
      created.aktg(record);
      created.aktr(value);
      record = created;
      context.rly.mjf(created);
      return;
    }
    // With no existing record for the flag, the current record is cloned through aktg, flagged and
    // registered. When the flag is being set, rox() is switched to Number unless rot() or rox()
    // reports txx() or rov().txt() is nonzero.
    BiffRecord copy = new BiffRecord(context.rly);
    copy.aktg(record);
    copy.aktr(value);
    record = copy;
    context.rly.mjf(copy);
    if (!value)
      return;
    if (context.rot().txx())
      return;
    if (context.rox().txx())
      return;
    if (context.rov().txt() != 0)
      return;
    context.rox().txc(CellValueType.Number);
  }

  /// <summary>
  /// Borders and AltBorders create separate sets, told apart by the boolean passed to the
  /// constructor; the Peek variants return null when a set was never requested.
  /// </summary>
  public CellBorderSet Borders()
  {
    if (borders == null)
      borders = new CellBorderSet(this, false);
    return borders;
  }

  internal CellBorderSet PeekBorders()
  {
    return borders;
  }

  public CellBorderSet AltBorders()
  {
    if (altBorders == null)
      altBorders = new CellBorderSet(this, true);
    return altBorders;
  }

  internal CellBorderSet PeekAltBorders()
  {
    return altBorders;
  }

  /// <summary>
  /// The accessors from here on read or write the record object itself rather than a cell-local
  /// format, and they need record to be assigned.
  /// </summary>
  public bool IsSharedFormula()
  {
    return record.akts();
  }

  public void SetSharedFormulaFlag(bool value)
  {
    record.aktt(value);
  }

  public ItemBase FillInfo()
  {
    return record.aktu();
  }

  public bool IsFillSet()
  {
    return record.aktv();
  }

  public void SetFillSet(bool value)
  {
    record.aktw(value);
  }

  public ItemBase StyleBorders()
  {
    return record.aktn();
  }

  public bool IsBorderSet()
  {
    return record.akty();
  }

  public void SetBorderSet(bool value)
  {
    record.aktz(value);
  }

  public ItemBase AlignmentInfo()
  {
    return record.akub();
  }

  public bool IsAlignmentSet()
  {
    return record.akuc();
  }

  public void SetAlignmentSet(bool value)
  {
    record.akte(value);
  }

  public RecordPart ProtectionState()
  {
    return record.aktx();
  }

  public RecordPart ProtectionKind()
  {
    return record.akud();
  }

  public bool IsProtected()
  {
    return record.akug();
  }

  public void SetProtected(bool value)
  {
    record.akuh(value);
  }

  public short Rotation()
  {
    return (short) record.aktz();
  }

  public void SetRotation(short value)
  {
    record.akui(value);
  }

  public short OffsetLevel()
  {
    return (short) record.akui();
  }

  public void SetOffsetLevel(short value)
  {
    record.aktt(value);
  }

  public short IndentLevel()
  {
    return (short) record.akuj();
  }

  public void SetIndentLevel(short value)
  {
    record.akub(value);
  }

  public short WrapLevel()
  {
    return (short) record.akuk();
  }

  public void SetWrapLevel(short value)
  {
    record.aktn(value);
  }

  public CellFontSettings FontSettings()
  {
    return record.akul();
  }

  /// <summary>
  /// After storing the settings, the record's akub flag is cleared as a second step.
  /// </summary>
  public void SetFontSettings(CellFontSettings value)
  {
    record.aktg(value);
    record.akub(false);
  }

  public double FontSize()
  {
    return record.akum();
  }

  public void SetFontSize(double value)
  {
    record.aktg(value);
  }

  public bool HasFont()
  {
    return record.akun();
  }

  public int FontIndex()
  {
    return record.akuo();
  }

  public void SetFontIndex(int value)
  {
    record.aktg(value);
  }

  public ValueType ValueKind()
  {
    return record.akup();
  }

  public void SetValueKind(ValueType value)
  {
    record.aktg(value);
  }

  public bool IsFormulaHidden()
  {
    return record.akuh();
  }

  public void SetFormulaHidden(bool value)
  {
    record.akth(value);
  }

  public int ParentIndex()
  {
    return record.aktw();
  }

  public void SetParentIndex(int value)
  {
    record.aktx(value);
  }

  /// <summary>
  /// Checks the local format's osp() first, then the record format, and returns 0 when neither has
  /// one.
  /// </summary>
  public int DecimalPlaces()
  {
    if (format != null && format.osp() != null)
      return format.osp().otb();
    if (record.akth() != null && record.aktf().osp() != null)
      return record.aktf().oss().otb();
    return 0;
  }

  /// <summary>
  /// Only states accepted by ammq or amna take a decimal count; others ignore the call. The write
  /// goes to a cell-local format, creating it if needed.
  /// </summary>
  public void SetDecimalPlaces(int value)
  {
    if (!CellFilter.ammq(record.aktm()))
    {
      if (!CellFilter.amna(record.aktm()))
        return;
    }
    Format().oss().otb(value);
  }

  /// <summary>
  /// True only when neither the local format nor the record's format has an osp() part, mirroring
  /// the checks in DecimalPlaces.
  /// </summary>
  internal bool HasNoFormat()
  {
    if (format != null && format.osp() != null)
      return false;
    if (record.akth() != null && record.aktf().osp() != null)
      return false;
    return true;
  }

  public bool IsRotated()
  {
    return record.akur();
  }

  public void SetRotated(bool value)
  {
    record.akto(value);
  }

  public bool IsShrunk()
  {
    return record.akus();
  }

  public void SetShrunk(bool value)
  {
    record.akut(value);
  }

  internal bool IsMarked()
  {
    return marked;
  }

  internal void SetMarked(bool value)
  {
    marked = value;
  }

  internal bool IsMergedArea()
  {
    return mergedArea;
  }

  internal void SetMergedArea(bool value)
  {
    mergedArea = value;
  }

  internal bool IsMergedFlag()
  {
    return mergedFlag;
  }

  internal void SetMergedFlag(bool value)
  {
    mergedFlag = value;
  }

  internal CellRange2 DrawingOwner()
  {
    return drawingOwner;
  }

  internal void SetDrawingOwner(CellRange2 value)
  {
    drawingOwner = value;
  }

  public ItemBase StyleItem()
  {
    return record.akuu();
  }

  internal ItemBase LinkedItem()
  {
    return linkedItem;
  }

  /// <summary>
  /// Needs record to be set because its context comes from record.aktc().mjg(); the link is built
  /// once with the Evaluator kind.
  /// </summary>
  internal CellDrawingLink EvaluatorLink()
  {
    if (evaluatorLink == null)
      evaluatorLink = new CellDrawingLink(record.aktc().mjg(), this, spr4798.Evaluator);
    return evaluatorLink;
  }

  /// <summary>
  /// Finds this cell by reference in a linear scan of the owner. It returns 0 when the cell is
  /// absent, which cannot be told apart from the first position. UpdateRange and the cell-reference
  /// lookups each pay this scan.
  /// </summary>
  internal int RowIndex()
  {
    for (int position = 0; position < RowOwner().Count; ++position)
    {
      if (RowOwner().akrk(position) == this)
        return position;
    }
    return 0;
  }

  public CellInfo2 CellRefValue()
  {
    return RowOwner().akro().rnt().abbi().rgd(RowIndex());
  }

  /// <summary>
  /// Returns null when the context's rnt().abbk() is null, and otherwise looks up with rge, where
  /// CellRefValue uses rgd.
  /// </summary>
  internal CellInfo2 CellRefOrNull()
  {
    if (RowOwner().akro().rnt().abbk() != null)
      return RowOwner().akro().rnt().abbi().rge(RowIndex());
    return null;
  }

  /// <summary>
  /// Uses the local format's orw when a local format exists, even if the record's format differs,
  /// and is false with no format at all.
  /// </summary>
  internal bool HasFormatOwner()
  {
    if (format != null)
      return format.orw;
    if (record.akth() != null)
      return record.aktf().orw;
    return false;
  }

  public CellDrawingLink DrawingLink()
  {
    if (evaluator == null)
      evaluator = new CellDrawingLink(cells.akro(), this, spr4798.Drawing);
    return evaluator;
  }

  internal CellDrawingLink PeekEvaluator()
  {
    return evaluator;
  }
}
