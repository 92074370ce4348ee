/*
 * Copies content, formulas and formats from one cell into another, and reads or writes the
 * CellRecord7 that CellValue may hold. Synchronize chooses a copy path by ChangeKind and sends it
 * to CopyFrom, Attach, Measure or SetObject. For some kinds it then shifts the copied record by
 * the row and column offset between the two cells, through CellRecordWriter.ansh and the block's
 * addj. Apply copies content under a CopyContext and maps format indexes between books through the
 * abdk table. The remaining members reach into the CellRecord7 when there is one, or fall back to
 * the raw CellValue.
 */
using System;

internal partial class Cell3
{
  /// <summary>
  /// Does nothing unless IsDirty is true. When A_0 is false, each cell in the block's range has its
  /// value re-set through SetObject(GetValue()). When A_0 is true, each cell's record is detached
  /// from the block: its block is cleared, aezo(false) is set and aezg is set to block.addm().
  /// </summary>
  public void Reload(bool A_0)
  {
    if (!this.IsDirty())
      return;
    CellRecord7 record = (CellRecord7) this.CellValue;
    BlockBody block = record.aezl();
    if (block == null)
    {
      byte[] aczc = record.aezg;
      int row;
      int column;
      // This record has no block, so lup turns its aezg bytes into a row and column, and that
      // cell's record supplies the block instead.
      this.Book.afpv().ssv().lup(aczc, out row, out column);
      record = (CellRecord7) this.Book.afoi(row, column, false).CellValue;
      block = record.aezl();
    }
    if (block == null)
      return;
    CellRange4 range = block.addk();
    for (int rowIndex = range.adcy; rowIndex <= range.LastRow; ++rowIndex)
    {
      // Rows with no cursor are skipped, and so are cells below with no CellRecord7.
      CellCursor cursor = this.Book.afon().vgq(rowIndex, true, true);
      if (cursor == null)
        continue;
      for (int columnIndex = range.adda; columnIndex <= range.LastColumn; ++columnIndex)
      {
        Cell3 cell = cursor.aize(columnIndex, true, true);
        if (cell == null || !cell.HasCellRecord())
          continue;
        if (!A_0)
        {
          cell.SetObject(cell.GetValue());
          continue;
        }
        CellRecord7 cellRecord = (CellRecord7) cell.CellValue;
        cellRecord.aezm((BlockBody) null);
        cellRecord.aezo(false);
        cellRecord.aezg = block.addm();
      }
    }
  }

  /// <summary>
  /// With no source cell, the copy kinds commit and reset Index to -1, Move only resets Index, and
  /// any other kind does nothing.
  /// </summary>
  internal void Synchronize(Cell3 A_0, ChangeKind A_1)
  {
    bool flag1 = false;
    if (A_0 == null)
    {
      switch (A_1)
      {
        case ChangeKind.Direct:
        case ChangeKind.CellsWithTableFormat:
        case ChangeKind.Copy:
        case ChangeKind.PasteSpecial:
        case ChangeKind.ValuesOnly:
        case ChangeKind.DirectFormatOnly:
          this.Commit();
          this.Index = -1;
          break;
        case ChangeKind.Move:
          this.Index = -1;
          break;
      }
      return;
    }
    switch (A_1)
    {
      case ChangeKind.Direct:
        this.CopyFrom(A_0);
        break;
      case ChangeKind.CellsWithTableFormat:
        this.Attach(A_0);
        // Builds this cell's format and copies into it the parts of the source format enabled by
        // the twelve options, then hands the result to Measure.
        CellFormat7 anvu = this.BuildDefaultRecord();
        CopyOptions copyOptions = new CopyOptions();
        copyOptions.afck(true);
        copyOptions.afbt(true);
        copyOptions.afcf(true);
        copyOptions.afci(true);
        copyOptions.afbx(true);
        copyOptions.afcr(true);
        copyOptions.afbz(true);
        copyOptions.afcs(true);
        copyOptions.afct(true);
        copyOptions.afcm(true);
        copyOptions.afch(true);
        copyOptions.afcu(true);
        SpreadsheetMetrics.CopyCellFormat(A_0.BuildDefaultRecord(), anvu, copyOptions);
        this.Measure(anvu);
        flag1 = A_0.HasCellRecord();
        break;
      case ChangeKind.Move:
        // When both books share afpv, the source's computed index is reused directly; otherwise
        // Measure receives the source's current format.
        if ((object) A_0.Book.afpv() == (object) this.Book.afpv())
        {
          this.Index = A_0.ComputeIndex();
          break;
        }
        this.Measure(A_0.CurrentCell());
        break;
      case ChangeKind.Copy:
        this.Attach(A_0);
        // Only CellsWithTableFormat, Copy and PasteSpecial shift formula references afterwards, and
        // only when the source held a record.
        flag1 = A_0.HasCellRecord();
        break;
      case ChangeKind.PasteSpecial:
        this.Attach(A_0);
        CopyOptions pasteOptions = new CopyOptions();
        pasteOptions.afck(true);
        CellFormat7 pasteFormat = this.BuildDefaultRecord();
        SpreadsheetMetrics.CopyCellFormat(A_0.BuildDefaultRecord(), pasteFormat, pasteOptions);
        this.Measure(pasteFormat);
        flag1 = A_0.HasCellRecord();
        break;
      case ChangeKind.ValuesOnly:
        this.SetObject(A_0.GetValue());
        break;
      case ChangeKind.DirectFormatOnly:
        CopyOptions formatOptions = new CopyOptions();
        formatOptions.afck(true);
        CellFormat7 format = this.BuildDefaultRecord();
        SpreadsheetMetrics.CopyCellFormat(A_0.BuildDefaultRecord(), format, formatOptions);
        this.Measure(format);
        break;
    }
    // References are shifted only when the chosen kind set flag1 and the destination now holds a
    // record.
    if (!flag1 || !this.HasCellRecord())
      return;
    // A source at the same row and column gives a zero offset, so nothing needs shifting.
    if (A_0.Row == this.Row && A_0.Column == this.Column)
      return;
    CellRecord7 record = (CellRecord7) this.CellValue;
    // For example, a source at row 2, column 1 copied to row 5, column 3 passes a row offset of 3
    // and a column offset of 2, together with the source coordinates and the record's aezg bytes.
    CellRecordWriter.ansh(this.Book.afpv(), this.Row, this.Row - A_0.Row, A_0.Row, (int) this.Column, this.Column - A_0.Column, (int) A_0.Column, record.aezg, -1, -1);
    if (record.aezl() == null)
      return;
    // addj is told whether both cells share one Book, and receives the source block's range.
    record.aezl().addj(this.Book.afoo(), (object) this.Book == (object) A_0.Book, A_0.Items.addk(), this.Row, (int) this.Column);
  }

  /// <summary>
  /// Commits, clears the source when it is valid, then merges from it. The self-check keeps a cell
  /// from clearing itself before it copies from itself.
  /// </summary>
  public void CopyFrom(Cell3 A_0)
  {
    if (this == A_0)
      return;
    this.Book.afpv().srt().aemw();
    this.Commit();
    if (A_0.IsValid())
      A_0.ClearContents();
    this.Merge(A_0);
    if (!this.HasCellRecord())
      return;
    // When srt().aelw is set, the cell is passed to aelx.aabq before the offsets are applied.
    if (this.Book.afpv().srt().aelw)
      this.Book.afpv().srt().aelx.aabq(this);
    if (A_0.Row == this.Row && A_0.Column == this.Column)
      return;
    CellRecord7 record = (CellRecord7) this.CellValue;
    CellRecordWriter.ansh(this.Book.afpv(), this.Row, this.Row - A_0.Row, A_0.Row, (int) this.Column, this.Column - A_0.Column, (int) A_0.Column, record.aezg, -1, -1);
    if (record.aezl() == null)
      return;
    record.aezl().addj(this.Book.afoo(), (object) this.Book == (object) A_0.Book, A_0.Items.addk(), this.Row, (int) this.Column);
  }

  /// <summary>
  /// Returns null when there is no CellRecord7, and the setter ignores assignments in that case.
  /// </summary>
  internal BlockBody Items
  {
    get
    {
      if (this.HasCellRecord())
        return ((CellRecord7) this.CellValue).aezl();
      return (BlockBody) null;
    }
    set
    {
      if (!this.HasCellRecord())
        return;
      ((CellRecord7) this.CellValue).aezm(value);
    }
  }

  /// <summary>
  /// Same guard as Items: reads aezn and writes through the ExtraInfo overload of aezm, only when a
  /// record exists.
  /// </summary>
  internal ExtraInfo Extra
  {
    get
    {
      if (this.HasCellRecord())
        return ((CellRecord7) this.CellValue).aezn();
      return (ExtraInfo) null;
    }
    set
    {
      if (!this.HasCellRecord())
        return;
      ((CellRecord7) this.CellValue).aezm(value);
    }
  }

  /// <summary>
  /// Formula cells with a formula go through Bind. Formula-kind cells without one become their
  /// formatted text. Cells without a record hand over their CellValue object. Otherwise a new
  /// CellRecord7 is filled from the source. The result of aezm is ignored and Index is left
  /// unchanged.
  /// </summary>
  internal void Attach(Cell3 A_0)
  {
    this.Commit();
    if (A_0.GetValueKind() == CellKind3.Formula)
    {
      if (A_0.HasFormula())
      {
        this.Bind(A_0, (CopyContext) null);
        return;
      }
      this.SetText2(A_0.FormatValue());
      return;
    }
    if (!A_0.HasCellRecord())
    {
      this.CellValue = A_0.CellValue;
      return;
    }
    if (this.Book.afpv().srt().aelw)
      this.Book.afpv().srt().aelx.aabq(this);
    this.CellValue = (object) new CellRecord7();
    ((CellRecord7) this.CellValue).aezm(A_0, (CellRecord7) A_0.CellValue, this, (CopyContext) null);
  }

  /// <summary>
  /// Works like Attach, but when aezm fails, non-rich-text sources hand over their raw CellValue
  /// and rich text is stored as formatted text. Index is then set from the source.
  /// </summary>
  internal void Merge(Cell3 A_0)
  {
    this.Commit();
    if (A_0.GetValueKind() == CellKind3.Formula)
    {
      if (A_0.HasFormula())
        this.Bind(A_0, (CopyContext) null);
      else
        this.SetText2(A_0.FormatValue());
    }
    else if (!A_0.HasCellRecord())
    {
      this.CellValue = A_0.CellValue;
    }
    else
    {
      if (this.Book.afpv().srt().aelw)
        this.Book.afpv().srt().aelx.aabq(this);
      this.CellValue = (object) new CellRecord7();
      if (!((CellRecord7) this.CellValue).aezm(A_0, (CellRecord7) A_0.CellValue, this, (CopyContext) null))
      {
        if (A_0.CurrentValueCategory() != ValueKind5.RichText)
          this.CellValue = A_0.CellValue;
        else
          this.SetText2(A_0.FormatValue());
      }
    }
    if ((object) A_0.Book.afpv() == (object) this.Book.afpv())
    {
      this.Index = A_0.ComputeIndex();
      return;
    }
    this.Measure(A_0.CurrentCell());
  }

  /// <summary>
  /// Within the same afpv, and when anhr is true, the source's Formula2 instance is shared and its
  /// ajag counter is raised. Otherwise a new Formula2 is built from ajaf, filled by anhn and
  /// registered through afom().arqq before it is assigned.
  /// </summary>
  internal void Bind(Cell3 A_0, CopyContext A_1)
  {
    Formula2 formula1 = (Formula2) A_0.CellValue;
    if ((object) this.Book.afpv() == (object) A_0.Book.afpv() && formula1.anhr())
    {
      formula1.ajag = formula1.ajag + 1;
      this.CellValue = (object) formula1;
      return;
    }
    Formula2 formula2 = new Formula2(formula1.ajaf, (byte[]) null);
    formula2.anhn(A_0, formula1, this);
    this.Book.afom().arqq(formula2);
    this.CellValue = (object) formula2;
  }

  /// <summary>
  /// A_1 must not be null, because it is dereferenced for the index mapping on every path.
  /// </summary>
  internal void Apply(Cell3 A_0, CopyContext A_1)
  {
    this.Commit();
    if (A_0.GetValueKind() == CellKind3.Formula)
    {
      if (A_0.HasFormula())
        this.Bind(A_0, A_1);
      else
        this.SetText2(A_0.FormatValue());
    }
    else if (!A_0.HasCellRecord())
    {
      this.CellValue = A_0.CellValue;
    }
    else
    {
      this.CellValue = (object) new CellRecord7();
      // Within one book, or when abdj is set, the record is copied across the two afpv objects.
      // Otherwise, when abdx holds and the source aezm check succeeds, only the value is copied.
      // Otherwise a full copy is tried, with SetObject as the fallback.
      if (A_1.abdj || (object) A_0.Book.afpv() == (object) this.Book.afpv())
        ((CellRecord7) this.CellValue).aezm((CellRecord7) A_0.CellValue, A_0.Book.afpv(), this.Book.afpv(), A_1);
      else if (A_1.abdx() && ((CellRecord7) A_0.CellValue).aezm(A_0.Book, A_0.Book.afpv(), A_1.abdp, A_1.abdq))
        this.SetObject(A_0.GetValue());
      else if (!((CellRecord7) this.CellValue).aezm(A_0, (CellRecord7) A_0.CellValue, this, A_1))
        this.SetObject(A_0.CellValue);
    }
    if (A_1.abdj || (object) A_0.Book.afpv() == (object) this.Book.afpv())
    {
      this.Index = A_0.Index;
      return;
    }
    // abdk caches source index to destination index, so cells that repeat a source index reuse the
    // first result.
    if (A_1.abdk[A_0.Index] != null)
    {
      this.Index = (int) A_1.abdk[A_0.Index];
      return;
    }
    int index = A_0.Index;
    CellFormat7 format = A_0.CurrentCell();
    // A null format stores -1. A format whose anvu is -1 or 0 is registered with squ. Any other
    // anvu is first mapped through abdk, and added via aacr when missing, before aacm derives the
    // index.
    if (format == null)
      this.Index = -1;
    else if (format.anvu() == -1 || format.anvu() == 0)
    {
      this.Index = this.Book.afpv().squ(format);
    }
    else
    {
      if (A_1.abdk[format.anvu()] == null)
      {
        CellFormat7 source = A_0.Book.afpv().ssj(format.anvu());
        A_1.abdk.Add(format.anvu(), this.Book.afpv().std().aacr(source));
      }
      int mapped = (int) A_1.abdk[format.anvu()];
      this.Index = this.Book.afpv().std().aacm(format, mapped);
    }
    // For example, if source index 7 resolves to 12, then abdk[7] = 12, and the next cell with
    // index 7 returns early at the cache check.
    A_1.abdk.Add(index, this.Index);
  }

  /// <summary>
  /// Unwraps aezi from a CellRecord7, or returns CellValue itself.
  /// </summary>
  internal object ResolveValue()
  {
    if (this.HasCellRecord())
      return ((CellRecord7) this.CellValue).aezi;
    return this.CellValue;
  }

  internal Formula2 GetSharedRecord()
  {
    return (Formula2) this.CellValue;
  }

  /// <summary>
  /// Doubles are rounded to 14 decimals after a ToString/TryParse round trip, so 0.1+0.2 comes back
  /// as 0.3. Int32 5 becomes 5.0. Strings that xmd flags become error values. DateTime is converted
  /// with the setting from aemp().yuc(). Anything else is returned unchanged, including a double
  /// that fails to parse.
  /// </summary>
  internal object ConvertValue()
  {
    object value = this.CellValue;
    double num;
    bool flag;
    ErrorValue error;
    if (value == null)
      return (object) null;
    if (value is CellRecord7)
    {
      value = ((CellRecord7) value).aezi;
      if (value == null)
        return (object) null;
    }
    if (value is DoubleValue)
      return (object) ((DoubleValue) value).ajaf;
    switch (Type.GetTypeCode(value.GetType()))
    {
      case TypeCode.Double:
        if (double.TryParse(value.ToString(), out num))
          return (object) Math.Round(num, 14);
        break;
      case TypeCode.DateTime:
        return (object) DateConverter3.atxt((DateTime) value, this.Book.afpv().srt().aemp().yuc());
      case TypeCode.String:
        error = ValueConverter.xmd((string) value, out flag);
        return flag ? (object) error : value;
      case TypeCode.Int32:
        return (object) (double) (int) value;
    }
    return value;
  }

  /// <summary>
  /// The setter is ignored when the cell has no CellRecord7.
  /// </summary>
  internal byte Status
  {
    get => this.CurrentCellRecord().aezo();
    set
    {
      if (!this.HasCellRecord())
        return;
      this.CurrentCellRecord().aezm(value);
    }
  }

  internal bool IsDirty2 => this.CurrentCellRecord().aezp();

  internal void IsDirty(bool A_0) => this.CurrentCellRecord().aezm(A_0);

  /// <summary>
  /// Like Status, the setter writes aezk only when a record exists.
  /// </summary>
  internal byte Mode
  {
    get => this.CurrentCellRecord().aezk;
    set
    {
      if (this.HasCellRecord())
        this.CurrentCellRecord().aezk = value;
    }
  }

  internal void AttachData(CellRecord7 A_0) => this.CellValue = (object) A_0;

  internal void AssignPayload(object A_0) => this.CellValue = A_0;

  /// <summary>
  /// Unlike AssignPayload, this keeps an existing CellRecord7 and its other data, replacing only
  /// aezi; without a record the whole CellValue is replaced.
  /// </summary>
  internal void StorePayload(object A_0)
  {
    if (this.CellValue is CellRecord7)
    {
      ((CellRecord7) this.CellValue).aezi = A_0;
    }
    else
    {
      this.CellValue = A_0;
    }
  }
}
