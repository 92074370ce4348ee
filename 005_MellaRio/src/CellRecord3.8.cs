/*
 * Copies values, formulas and styles from another cell into this one according to a ChangeKind,
 * and exposes typed accessors over the cell's payload. Payload is either a CellData, a Formula2 or
 * a plain value, and each copy method branches on which of these the source holds. When a formula
 * or CellData moves to a different row or column, its references and format anchor are shifted by
 * the position delta. Style indexes are copied directly inside one book; across books the style
 * object is attached, or imported through the range's StyleMap.
 */
using System;

internal partial class CellRecord3 {
  /// <summary>
  /// A null source clears the cell instead: Formats only resets the style index, and every other
  /// kind also unlinks the content. With a source, the switch copies the requested parts, and shift
  /// is set only where formulas were copied from a source holding CellData.
  /// </summary>
  internal void HandleChange(CellRecord3 source, ChangeKind kind) {
    bool shift;
    CellData data;
    CellStyle3 style;
    CellOptions options;
    if (source != null) {
      shift = false;
      switch (kind) {
      case ChangeKind.All:
        this.CopyFrom(source);
        break;
      case ChangeKind.FormulasAndFormats:
        this.CopyValueFrom(source);
        // Clones this cell's own style and copies only the flagged parts from a clone of the
        // source's style, then attaches the result, so parts without a flag keep the target's
        // settings.
        style = this.CloneLoaded();
        options = new CellOptions();
        options.SetCopyNumberFormat(true);
        options.SetCopyAlignment(true);
        options.SetCopyBorders(true);
        options.SetCopyFill(true);
        options.SetCopyFont(true);
        options.SetCopyProtection(true);
        options.SetCopyIndent(true);
        options.SetCopyRotation(true);
        options.SetCopyWrapText(true);
        options.SetCopyShrinkToFit(true);
        options.SetCopyReadingOrder(true);
        options.SetCopyPattern(true);
        AddressValidator.CopyStyle(source.CloneLoaded(), style, options);
        this.AttachRecord(style);
        shift = source.HasCellData();
        break;
      case ChangeKind.Formats:
        // Inside one book the style index can be shared directly. Across books the source's style
        // object is attached instead of its index.
        if (source.workbook.GetBook() == this.workbook.GetBook())
          this.FoundIndex = source.GetStyleIndex();
        else
          this.AttachRecord(source.GetStyle());
        break;
      case ChangeKind.Formulas:
        this.CopyValueFrom(source);
        shift = source.HasCellData();
        break;
      case ChangeKind.FormulasAndNumberFormats:
        this.CopyValueFrom(source);
        options = new CellOptions();
        options.SetCopyNumberFormat(true);
        style = this.CloneLoaded();
        AddressValidator.CopyStyle(source.CloneLoaded(), style, options);
        this.AttachRecord(style);
        shift = source.HasCellData();
        break;
      case ChangeKind.Values:
        this.SetObjectValue(source.ComputedValue);
        break;
      case ChangeKind.NumberFormats:
        options = new CellOptions();
        options.SetCopyNumberFormat(true);
        style = this.CloneLoaded();
        AddressValidator.CopyStyle(source.CloneLoaded(), style, options);
        this.AttachRecord(style);
        break;
      }
      // Only the Formulas, FormulasAndFormats and FormulasAndNumberFormats kinds set shift; other kinds return here.
      if (!shift || !this.HasCellData())
        return;
      // At the same row and column the deltas would be zero, so nothing needs shifting.
      if (this.row == source.row && (int) this.column == (int) source.column)
        return;
      data = (CellData) this.Payload;
      // Deltas are target minus source; for example, copying from row 3 to row 5 passes a row
      // delta of 2, and the column delta works the same way.
      CellWriter.ShiftReferences(this.workbook.GetBook(), this.row, this.row - source.row, source.row, (int) this.column, (int) this.column - (int) source.column, (int) source.column, data.Formula, -1, -1);
      if (data.GetFormat() == null)
        return;
      // Moves the format anchor to this cell's row and column, and passes whether both cells share
      // a workbook.
      data.GetFormat().UpdateAnchor(this.workbook.GetOwner(), this.workbook == source.workbook, source.Format.GetAnchor(), this.row, (int) this.column);
    } else {
      switch (kind) {
      case ChangeKind.All:
      case ChangeKind.FormulasAndFormats:
      case ChangeKind.Formulas:
      case ChangeKind.FormulasAndNumberFormats:
      case ChangeKind.Values:
      case ChangeKind.NumberFormats:
        this.Unlink();
        this.FoundIndex = -1;
        break;
      case ChangeKind.Formats:
        this.FoundIndex = -1;
        break;
      }
    }
  }
  /// <summary>
  /// Copying a cell onto itself returns at once; otherwise the book settings are invalidated before
  /// the old content is unlinked.
  /// </summary>
  public void CopyFrom(CellRecord3 source) {
    if (this == source)
      return;
    this.workbook.GetBook().GetSettings().Invalidate();
    this.Unlink();
    // A linked source has its links refreshed first, so the copy reads current content.
    if (source.IsLinked)
      source.RefreshLinks();
    this.CopyContentFrom(source);
    if (!this.HasCellData())
      return;
    // In deferred mode the cell is queued in PendingCells for later processing rather than handled
    // now.
    if (this.workbook.GetBook().GetSettings().IsDeferred)
      this.workbook.GetBook().GetSettings().PendingCells.Add(this);
    if (this.row == source.row && (int) this.column == (int) source.column)
      return;
    CellData data = (CellData) this.Payload;
    CellWriter.ShiftReferences(this.workbook.GetBook(), this.row, this.row - source.row, source.row, (int) this.column, (int) this.column - (int) source.column, (int) source.column, data.Formula, -1, -1);
    if (data.GetFormat() == null)
      return;
    data.GetFormat().UpdateAnchor(this.workbook.GetOwner(), this.workbook == source.workbook, source.Format.GetAnchor(), this.row, (int) this.column);
  }
  /// <summary>
  /// Without CellData the getter returns null and the setter does nothing.
  /// </summary>
  internal CellFormat4 Format {
    get {
      if (this.HasCellData())
        return ((CellData) this.Payload).GetFormat();
      return (CellFormat4) null;
    }
    set {
      if (!this.HasCellData()) return;
      ((CellData) this.Payload).SetFormat(value);
    }
  }
  /// <summary>
  /// Same rule as Format: with no CellData, reads give null and writes are dropped.
  /// </summary>
  internal CellNote Note {
    get {
      if (this.HasCellData())
        return ((CellData) this.Payload).GetNote();
      return (CellNote) null;
    }
    set {
      if (!this.HasCellData()) return;
      ((CellData) this.Payload).SetNote(value);
    }
  }
  /// <summary>
  /// Copies only the value or formula, not the style. A source in formula mode shares its formula,
  /// or gives its Text when it has none. A non-CellData payload is reused as is, and a CellData
  /// payload is copied into a new instance.
  /// </summary>
  internal void CopyValueFrom(CellRecord3 source) {
    this.Unlink();
    if (source.GetCalcMode() == CalcMode.Formula) {
      if (source.HasFormula)
        this.ShareFormula(source, (CellRange3) null);
      else
        this.SetStringValue(source.Text);
    } else if (!source.HasCellData()) {
      this.Payload = source.Payload;
    } else {
      if (this.workbook.GetBook().GetSettings().IsDeferred)
        this.workbook.GetBook().GetSettings().PendingCells.Add(this);
      this.Payload = (object) new CellData();
      ((CellData) this.Payload).CopyFrom(source, (CellData) source.Payload, this, (CellRange3) null);
    }
  }
  internal void CopyContentFrom(CellRecord3 source) {
    this.Unlink();
    if (source.GetCalcMode() == CalcMode.Formula) {
      if (source.HasFormula)
        this.ShareFormula(source, (CellRange3) null);
      else
        this.SetStringValue(source.Text);
    } else if (!source.HasCellData()) {
      this.Payload = source.Payload;
    } else {
      if (this.workbook.GetBook().GetSettings().IsDeferred)
        this.workbook.GetBook().GetSettings().PendingCells.Add(this);
      this.Payload = (object) new CellData();
      // When the CellData copy reports failure, rich text falls back to its plain Text and
      // anything else reuses the source payload.
      if (!((CellData) this.Payload).CopyFrom(source, (CellData) source.Payload, this, (CellRange3) null)) {
        if (source.GetValueKind() == ValueKind6.RichText)
          this.SetStringValue(source.Text);
        else
          this.Payload = source.Payload;
      }
    }
    // Unlike CopyValueFrom, this also carries the style across.
    if (source.workbook.GetBook() == this.workbook.GetBook())
      this.FoundIndex = source.GetStyleIndex();
    else
      this.AttachRecord(source.GetStyle());
  }
  /// <summary>
  /// The same Formula2 instance is reused, with UseCount raised, only when both cells are in one
  /// book and the formula can be shared. Otherwise a new copy is made and registered in this
  /// workbook's formula list.
  /// </summary>
  internal void ShareFormula(CellRecord3 source, CellRange3 range) {
    Formula2 formula = (Formula2) source.Payload;
    if (this.workbook.GetBook() != source.workbook.GetBook() || !formula.CanShare()) {
      Formula2 copy = new Formula2(formula.Expression, (byte[]) null);
      copy.InitializeFrom(source, formula, this);
      this.workbook.GetFormulas().Add(copy);
      this.Payload = (object) copy;
      return;
    }
    ++formula.UseCount;
    this.Payload = (object) formula;
  }
  /// <summary>
  /// Range copy: range is dereferenced on every path, so it must not be null. StyleMap caches
  /// source style indexes against target indexes, so a style met again in the same range is not
  /// imported a second time.
  /// </summary>
  internal void CopyFrom(CellRecord3 source, CellRange3 range) {
    this.Unlink();
    if (source.GetCalcMode() == CalcMode.Formula) {
      if (source.HasFormula)
        this.ShareFormula(source, range);
      else
        this.SetStringValue(source.Text);
    } else if (!source.HasCellData()) {
      this.Payload = source.Payload;
    } else {
      this.Payload = (object) new CellData();
      if (range.KeepStyleIndices || source.workbook.GetBook() == this.workbook.GetBook())
        ((CellData) this.Payload).RemapFrom((CellData) source.Payload, source.workbook.GetBook(), this.workbook.GetBook(), range);
      else if (range.HasExternalSource() && ((CellData) source.Payload).ReferencesOutside(source.workbook, source.workbook.GetBook(), range.SourceNames, range.TargetNames))
        this.SetObjectValue(source.ComputedValue);
      else if (!((CellData) this.Payload).CopyFrom(source, (CellData) source.Payload, this, range))
        this.SetObjectValue(source.Payload);
    }
    // With KeepStyleIndices set, or inside one book, the raw index is copied with no mapping.
    if (range.KeepStyleIndices || source.workbook.GetBook() == this.workbook.GetBook()) {
      this.FoundIndex = source.FoundIndex;
      return;
    }
    if (range.StyleMap[(object) source.FoundIndex] != null) {
      this.FoundIndex = (int) range.StyleMap[(object) source.FoundIndex];
      return;
    }
    int sourceIndex = source.FoundIndex;
    CellStyle3 style = source.GetStyle();
    if (style == null) {
      this.FoundIndex = -1;
    } else if (style.GetParentIndex() == -1 || style.GetParentIndex() == 0) {
      this.FoundIndex = this.workbook.GetBook().AddStyle(style);
    } else {
      if (range.StyleMap[(object) style.GetParentIndex()] == null) {
        var parent = source.workbook.GetBook().GetStyle(style.GetParentIndex());
        range.StyleMap.Add((object) style.GetParentIndex(), (object) this.workbook.GetBook().GetStyles().Import(parent));
      }
      int parentIndex = (int) range.StyleMap[(object) style.GetParentIndex()];
      this.FoundIndex = this.workbook.GetBook().GetStyles().Register(style, parentIndex);
    }
    // Records the mapping so later cells with the same source index take the early return above.
    range.StyleMap.Add((object) sourceIndex, (object) this.FoundIndex);
  }
  internal object GetRawValue() {
    if (this.HasCellData())
      return ((CellData) this.Payload).Value;
    return this.Payload;
  }
  internal Formula2 GetFormula() {
    return (Formula2) this.Payload;
  }
  /// <summary>
  /// Normalizes the stored value for comparison. Doubles are rounded to 14 decimals
  /// (0.30000000000000004 becomes 0.3), dates become serial numbers using the book's 1904 setting,
  /// strings that parse as errors become CalcError, ints become doubles, and ListValue is
  /// unwrapped.
  /// </summary>
  internal object GetNormalizedValue() {
    if (this.Payload == null)
      return (object) null;
    object obj = this.Payload;
    if (obj is CellData) {
      obj = ((CellData) obj).Value;
      if (obj == null)
        return (object) null;
    }
    switch (Type.GetTypeCode(obj.GetType())) {
    case TypeCode.Double:
      double result;
      if (double.TryParse(obj.ToString(), out result))
        return (object) Math.Round(result, 14);
      return obj;
    case TypeCode.DateTime:
      return (object) DateConverter.ToSerial((DateTime) obj, this.workbook.GetBook().GetSettings().GetOptions().Uses1904DateSystem());
    case TypeCode.String:
      bool parsed = false;
      CalcError error = ErrorFactory.Parse((string) obj, out parsed);
      if (!parsed)
        return obj;
      return (object) error;
    case TypeCode.Int32:
      return (object) (double) (int) obj;
    }
    if (obj is ListValue)
      return ((ListValue) obj).Value;
    return obj;
  }
  /// <summary>
  /// The getter reads cell info unconditionally, while the setter is ignored when there is no
  /// CellData. Level follows the same pattern.
  /// </summary>
  internal byte Kind {
    get {
      return this.GetCellInfo().GetKind();
    }
    set {
      if (!this.HasCellData())
        return;
      this.GetCellInfo().SetKind(value);
    }
  }
  /// <summary>
  /// Unlike Kind and Level, the setter here has no CellData guard.
  /// </summary>
  internal bool Checked {
    get {
      return this.GetCellInfo().IsChecked();
    }
    set {
      this.GetCellInfo().SetChecked(value);
    }
  }
  internal byte Level {
    get {
      return this.GetCellInfo().Level;
    }
    set {
      if (!this.HasCellData())
        return;
      this.GetCellInfo().Level = value;
    }
  }
  internal void SetCellData(CellData data) {
    this.Payload = (object) data;
  }
  internal void SetPayload(object value) {
    this.Payload = value;
  }
  internal void SetValue(object value) {
    // Writes into the existing CellData when present; otherwise the whole payload is replaced.
    if (this.Payload is CellData && this.Payload != null)
      ((CellData) this.Payload).Value = value;
    else
      this.Payload = value;
  }
  /// <summary>
  /// Payload must already be CellData. Returns true when the stored value is considered unchanged.
  /// </summary>
  private bool UpdateValue(object value) {
    CellData data = (CellData) this.Payload;
    bool unchanged = false;
    // A null result counts as unchanged when the stored value is null (which then becomes 0.0) or
    // a double within 1E-05 of zero. Otherwise null is stored and false returned.
    if (value == null) {
      if (data.Value == null) {
        data.Value = 0.0;
        return true;
      }
      if (data.Value is double && Math.Abs((double) data.Value) < 1E-05)
        return true;
      data.Value = value;
      return false;
    }
    if (value is CalcError) {
      value = ErrorFactory.ToValue((CalcError) value);
    } else if (value is Array) {
      if (this.HasFormulaRecord) {
        FormulaSerializer.WriteArrayValues(value, this);
        return false;
      }
      object[][] rows = (object[][]) value;
      value = rows[0][0];
    }
    object current = value;
    // Equality uses the value's own Equals, so 1 and 1.0 stored as different types count as
    // changed.
    if (current.Equals(data.Value))
      unchanged = true;
    data.Value = current;
    return unchanged;
  }
}
