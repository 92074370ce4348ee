/*
 * Represents one spreadsheet cell. It holds its row and column, a stored value, and two indexes
 * into shared pools of cell styles and text formats owned by the spreadsheet. Values are
 * normalized on write: plain strings become pooled CountedText entries, formula strings are
 * wrapped in a ProcessStatusInfo carrying formula text, result and status, and numbers become int
 * or double. Style and format reads fall back from the cell's own index to the column, then the
 * row, then the spreadsheet defaults, and return clones. ApplyValue and the style and format
 * setters release the old pool entry before adding the new one, can record an undo command, and
 * then raise a change event or invalidate the view.
 */
using System;
using System.Collections;
using System.Drawing;
using Font = System.Drawing.Font;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula;
using Spire.Spreadsheet.Forms.Utility;

internal partial class SheetCell : ISpreadCell
{
    private int row;
    private int column;
    /// <summary>
    /// Style object cached by the Style getter on first read and returned unchanged on later reads.
    /// </summary>
    private CellStyle style;
    /// <summary>
    /// Index into RangeSelectionState's style pool; zero means the cell has no style of its own, so
    /// ResolveStyle falls back to column, row or default.
    /// </summary>
    internal int styleIndex;
    /// <summary>
    /// Index into CellSelectionState's format pool; zero means ResolveFormat falls back to column,
    /// row or default font and color.
    /// </summary>
    internal int formatIndex;
    /// <summary>
    /// Holds null, a pooled CountedText, a ProcessStatusInfo for formulas, an int or double for
    /// numbers, or any other object as it was passed in.
    /// </summary>
    internal object storedValue;
    private Worksheet2 worksheet;

    /// <summary>
    /// Leaves row and column at zero; callers position the cell afterwards with SetRow and
    /// SetColumn.
    /// </summary>
    internal SheetCell(Worksheet2 owner)
    {
      this.worksheet = owner;
      this.styleIndex = 0;
      this.formatIndex = 0;
    }

    internal SheetCell(Worksheet2 owner, int rowIndex, int columnIndex)
    {
      this.worksheet = owner;
      this.row = rowIndex;
      this.column = columnIndex;
      this.styleIndex = 0;
      this.formatIndex = 0;
    }

    IWorksheet ISpreadCell.Worksheet
    {
      get
      {
        return (IWorksheet) this.worksheet;
      }
    }

    int ISpreadCell.Row
    {
      get
      {
        return this.row;
      }
    }

    internal void SetRow(int rowIndex)
    {
      this.row = rowIndex;
    }

    int ISpreadCell.Column
    {
      get
      {
        return this.column;
      }
    }

    internal void SetColumn(int columnIndex)
    {
      this.column = columnIndex;
    }

    string ISpreadCell.Name
    {
      get
      {
        // The spreadsheet-wide R1C1 flag selects the notation, so the same cell reports a
        // different Name when that flag changes.
        if (this.GetWorksheet().Spreadsheet.UseR1C1Address)
          return CellReferenceConverter.ToRowColumnReference(this.row, this.column);
        else
          return CellReferenceConverter.ToA1Reference(this.row, this.column);
      }
    }

    CellAdressInfo ISpreadCell.Location
    {
      get
      {
        return new CellAdressInfo(this.row, this.column);
      }
    }

    object ISpreadCell.Value
    {
      get
      {
        // Unwraps the storage form: pooled text yields its Text, and a formula yields its computed
        // Payload rather than the formula text.
        if (this.storedValue is CountedText)
        {
          CountedText countedText = (CountedText) this.storedValue;
          return countedText.Text;
        }
        else
        {
          if (this.storedValue is ProcessStatusInfo)
          {
            ProcessStatusInfo statusInfo = (ProcessStatusInfo) this.storedValue;
            return statusInfo.Payload;
          }
          else
            return this.storedValue;
        }
      }
      set
      {
        // Undo is recorded only while the undo manager is recording; the cell is then recalculated
        // alone, as a one-element list, when auto-calculation is on.
        Spreadsheet spreadsheet = this.worksheet.GetSpreadsheet();
        this.ApplyValue(value, spreadsheet.UndoManager.IsRecording);
        if (spreadsheet.EnableAutoCalculate)
        {
          ArrayList arrayList = new ArrayList();
          arrayList.Add((object) this);
          spreadsheet.CalculateFormulaList(arrayList);
        }
      }
    }

    /// <summary>
    /// Same write as the Value setter but never triggers recalculation.
    /// </summary>
    public void SetCellValue(object value)
    {
      this.ApplyValue(value, this.worksheet.GetSpreadsheet().UndoManager.IsRecording);
    }

    internal void ApplyValueSilently(object value)
    {
      // Passes false so no undo command is created, though the change event is still raised.
      this.ApplyValue(value, false);
    }

    internal void ApplyValue(object value, bool recordUndo)
    {
      // The previous value is captured before anything is overwritten, so the undo command and the
      // change event can both report what the cell held before.
      object copy;
      if (this.IsFormula())
        copy = this.GetFormulaText();
      else
        copy = this.GetValue();
      Spreadsheet spreadsheet = this.worksheet.GetSpreadsheet();
      // Pooled text is released before the slot is replaced, pairing with the AddText call that
      // stored it.
      if (this.storedValue is CountedText)
        spreadsheet.FormulaEditor.ReleaseText((CountedText) this.storedValue);
      if (value == null)
      {
        this.storedValue = value;
      }
      else if (value is string)
      {
        string text = (string) value;
        // Plain text goes to the shared text pool, while formula text is wrapped with an empty
        // Payload and the default status until it is calculated.
        if (!FormulaValidator.IsFormula(text))
        {
          this.storedValue = (object) spreadsheet.FormulaEditor.AddText((string) value);
        }
        else
        {
          ProcessStatusInfo re = new ProcessStatusInfo();
          re.Description = text;
          this.storedValue = (object) re;
        }
      }
      else
      {
        // Numbers are narrowed to two storage types: a byte 7 or a char becomes int, and a long 5
        // becomes double 5.0.
        TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
          case TypeCode.Char:
          case TypeCode.SByte:
          case TypeCode.Byte:
          case TypeCode.Int16:
          case TypeCode.UInt16:
            this.storedValue = (object) System.Convert.ToInt32(value);
            break;
          case TypeCode.Int32:
          case TypeCode.Double:
            this.storedValue = value;
            break;
          // Conversion to double keeps magnitude, but 64-bit values above 2^53 lose their low
          // digits.
          case TypeCode.UInt32:
          case TypeCode.Int64:
          case TypeCode.UInt64:
            this.storedValue = (object) System.Convert.ToDouble(value);
            break;
          // A float goes through decimal, which keeps at most seven significant digits, so 0.1f is
          // stored as 0.1 rather than 0.100000001490116.
          case TypeCode.Single:
            this.storedValue = (object) (decimal.ToDouble(System.Convert.ToDecimal(value)));
            break;
          case TypeCode.Decimal:
            this.storedValue = (object) (decimal.ToDouble((decimal) value));
            break;
          // Booleans, dates and any other objects are stored as given, without conversion.
          default:
            this.storedValue = value;
            break;
        }
      }
      // Undo needs both the caller's request and the spreadsheet's EnableUndo; the command pairs
      // the captured old value with the newly stored form.
      if (recordUndo && spreadsheet.EnableUndo)
      {
        CellEditCommand cellEditCommand = CellEditCommand.Create(copy, this.storedValue, this);
        spreadsheet.UndoManager.AddAction((SheetActionBase) cellEditCommand);
      }
      // Raised whether or not undo was recorded, passing the value the cell held before the write.
      spreadsheet.RaiseCellDataChanged(copy, this);
    }

    /// <summary>
    /// Bulk storage path: every string is pooled, even one that looks like a formula. No previous
    /// pooled text is released, no undo is recorded and no event is raised.
    /// </summary>
    internal void StoreValue(object value)
    {
      if (value == null)
      {
        this.storedValue = value;
      }
      else if (value is string)
      {
        this.storedValue = (object) this.worksheet.GetSpreadsheet().FormulaEditor.AddText((string) value);
      }
      else
      {
        TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
          case TypeCode.Char:
          case TypeCode.SByte:
          case TypeCode.Byte:
          case TypeCode.Int16:
          case TypeCode.UInt16:
            this.storedValue = (object) System.Convert.ToInt32(value);
            break;
          case TypeCode.Int32:
          case TypeCode.Double:
            this.storedValue = value;
            break;
          case TypeCode.UInt32:
          case TypeCode.Int64:
          case TypeCode.UInt64:
            this.storedValue = (object) System.Convert.ToDouble(value);
            break;
          case TypeCode.Single:
            this.storedValue = (object) (decimal.ToDouble(System.Convert.ToDecimal(value)));
            break;
          case TypeCode.Decimal:
            this.storedValue = (object) (decimal.ToDouble((decimal) value));
            break;
          default:
            this.storedValue = value;
            break;
        }
      }
    }

    /// <summary>
    /// Replaces the stored value with a new wrapper holding both formula and result, so any earlier
    /// status object is discarded.
    /// </summary>
    internal void StoreFormulaResult(string formula, object result)
    {
      ProcessStatusInfo re = new ProcessStatusInfo();
      re.Description = formula;
      re.Payload = result;
      this.storedValue = (object) re;
    }

    /// <summary>
    /// Cells that hold no formula report Passed, so callers need not check IsFormula first.
    /// </summary>
    internal FormulaProcessStatus GetFormulaStatus()
    {
      if (this.storedValue is ProcessStatusInfo)
      {
        ProcessStatusInfo statusInfo = (ProcessStatusInfo) this.storedValue;
        return statusInfo.Status;
      }
      return FormulaProcessStatus.Passed;
    }

    internal void SetFormulaStatus(FormulaProcessStatus status)
    {
      // Non-formula cells ignore the status.
      if (!(this.storedValue is ProcessStatusInfo))
        return;
      ProcessStatusInfo statusInfo = (ProcessStatusInfo) this.storedValue;
      statusInfo.Status = status;
    }

    CellStyle ISpreadCell.Style
    {
      get
      {
        // On first read, the resolved style is cloned and then passed to ApplyStyle, which gives
        // this cell its own pooled style index and may record an undo step.
        if (this.style == null)
        {
          this.style = this.GetStyleCopy();
          this.ApplyStyle(this.style);
        }
        return this.style;
      }
    }

    string ISpreadCell.FormulaValue
    {
      get
      {
        // Returns the formula text, or null for any cell that is not a formula.
        if (this.storedValue is ProcessStatusInfo)
        {
          ProcessStatusInfo statusInfo = (ProcessStatusInfo) this.storedValue;
          return statusInfo.Description;
        }
        return (string) null;
      }
    }

    internal void SetFormulaText(string formula)
    {
      // Only rewrites text of a cell that already holds a formula, and only with text that is
      // itself a formula; any other call is ignored.
      if (FormulaValidator.IsFormula(formula) && this.storedValue is ProcessStatusInfo)
      {
        ProcessStatusInfo statusInfo = (ProcessStatusInfo) this.storedValue;
        statusInfo.Description = formula;
      }
    }

    public bool IsFormula()
    {
      // A cell counts as a formula exactly when GetFormulaText returns a non-null value.
      if (this.GetFormulaText() == null)
        return false;
      return true;
    }

    internal void SetFormulaValue(object value)
    {
      // Results are only stored on formula cells; other cells are left untouched.
      if (!(this.storedValue is ProcessStatusInfo))
        return;
      ProcessStatusInfo statusInfo = (ProcessStatusInfo) this.storedValue;
      object oldValue = statusInfo.Payload;
      // An empty-string result is stored as null, so the Value getter reports no value instead of
      // "".
      if (value is string && ((string) value).Length == 0)
        statusInfo.Payload = (object) null;
      else
        statusInfo.Payload = value;
      // Notifies listeners with the previous result but records no undo.
      this.worksheet.GetSpreadsheet().RaiseCellDataChanged(oldValue, this);
    }

    internal void ClearCell()
    {
      Spreadsheet spreadsheet = this.worksheet.GetSpreadsheet();
      // Releases the pooled text, style and format entries held by this cell, then empties the
      // value.
      if (this.storedValue is CountedText)
        spreadsheet.FormulaEditor.ReleaseText((CountedText) this.storedValue);
      this.storedValue = (object) null;
      spreadsheet.RangeSelectionState.ReleaseStyle(this.styleIndex);
      spreadsheet.CellSelectionState.ReleaseFormat(this.formatIndex);
    }

    internal void ApplyStyle(CellStyle cellStyle)
    {
      this.ApplyStyleInternal(cellStyle, this.worksheet.GetSpreadsheet().UndoManager.IsRecording);
    }

    internal void ApplyStyleSilently(CellStyle cellStyle)
    {
      this.ApplyStyleInternal(cellStyle, false);
    }

    internal void ApplyStyleInternal(CellStyle cellStyle, bool recordUndo)
    {
      Spreadsheet spreadsheet = this.worksheet.GetSpreadsheet();
      // Copies of the current style and format are taken before the index changes, so the
      // StyleApplier in the undo command can restore them.
      CellStyle style = this.GetStyleCopy();
      TextStyle cellFormat = this.GetFormat();
      // Release comes before add so the cell never holds two pool entries at once.
      spreadsheet.RangeSelectionState.ReleaseStyle(this.styleIndex);
      this.styleIndex = spreadsheet.RangeSelectionState.AddStyle(cellStyle);
      if (spreadsheet.EnableUndo && recordUndo)
      {
        CellRangeInfo cellRangeInfo = new CellRangeInfo(this.row, this.column, this.row, this.column);
        cellRangeInfo.SetWorksheet(this.worksheet);
        StyleApplier styleApplier = new StyleApplier(this, style, cellFormat);
        ArrayList arrayList = new ArrayList();
        arrayList.Add((object) styleApplier);
        // The undo command covers a one-cell range at this cell's position and records the new
        // style next to the unchanged format.
        RangeStyleCommand rangeStyleCommand = RangeStyleCommand.Create(cellRangeInfo, cellStyle, cellFormat, arrayList);
        spreadsheet.UndoManager.AddAction((SheetActionBase) rangeStyleCommand);
      }
      spreadsheet.Invalidate();
    }

    internal void CopyStyleProperties(CellStyle source, StyleSet properties)
    {
      // A zero mask means copy everything, which goes through ApplyStyle and may record undo; the
      // masked path below records no undo.
      if ((int) properties == 0)
      {
        this.ApplyStyle(source);
        return;
      }
      // Starts from a clone of the resolved style and overwrites only the flagged properties. With
      // Color and Border set, foreground color and all six border lines and colors are copied,
      // while alignment, wrap and number format stay as they were.
      CellStyle cellStyle = this.GetStyleCopy();
      Spreadsheet spreadsheet = this.worksheet.GetSpreadsheet();
      spreadsheet.RangeSelectionState.ReleaseStyle(this.styleIndex);
      if ((properties & StyleSet.Color) == StyleSet.Color)
        cellStyle.ForegroundColor = source.ForegroundColor;
      if ((properties & StyleSet.TextWrapped) == StyleSet.TextWrapped)
        cellStyle.WrapText = source.WrapText;
      if ((properties & StyleSet.HAlignment) == StyleSet.HAlignment)
        cellStyle.HorizontalAlignment = source.HorizontalAlignment;
      if ((properties & StyleSet.VAlignment) == StyleSet.VAlignment)
        cellStyle.VerticalAlignment = source.VerticalAlignment;
      if ((properties & StyleSet.NumberFormat) == StyleSet.NumberFormat)
        cellStyle.BuiltInFormatIndex = source.BuiltInFormatIndex;
      if ((properties & StyleSet.Custom) == StyleSet.Custom)
        cellStyle.NumberFormat = source.NumberFormat;
      if ((properties & StyleSet.PatternColor) == StyleSet.PatternColor)
        cellStyle.BackgroundColor = source.BackgroundColor;
      if ((properties & StyleSet.Shrink) == StyleSet.Shrink)
        cellStyle.Trimming = source.Trimming;
      if ((properties & StyleSet.CellLocked) == StyleSet.CellLocked)
        cellStyle.Readonly = source.Readonly;
      if ((properties & StyleSet.Border) == StyleSet.Border)
      {
        cellStyle.SetBorderLine(BorderType.Left, source.GetBorderLineType(BorderType.Left));
        cellStyle.SetBorderLine(BorderType.Top, source.GetBorderLineType(BorderType.Top));
        cellStyle.SetBorderLine(BorderType.Right, source.GetBorderLineType(BorderType.Right));
        cellStyle.SetBorderLine(BorderType.Bottom, source.GetBorderLineType(BorderType.Bottom));
        cellStyle.SetBorderLine(BorderType.DiagonalDown, source.GetBorderLineType(BorderType.DiagonalDown));
        cellStyle.SetBorderLine(BorderType.DiagonalUp, source.GetBorderLineType(BorderType.DiagonalUp));
        cellStyle.SetBorderColor(BorderType.Left, source.GetBorderColor(BorderType.Left));
        cellStyle.SetBorderColor(BorderType.Top, source.GetBorderColor(BorderType.Top));
        cellStyle.SetBorderColor(BorderType.Right, source.GetBorderColor(BorderType.Right));
        cellStyle.SetBorderColor(BorderType.Bottom, source.GetBorderColor(BorderType.Bottom));
        cellStyle.SetBorderColor(BorderType.DiagonalDown, source.GetBorderColor(BorderType.DiagonalDown));
        cellStyle.SetBorderColor(BorderType.DiagonalUp, source.GetBorderColor(BorderType.DiagonalUp));
      }
      if ((properties & StyleSet.TextDirection) == StyleSet.TextDirection)
        cellStyle.TextDirection = source.TextDirection;
      // The merged style is pooled as a new entry after the old index was released.
      this.styleIndex = spreadsheet.RangeSelectionState.AddStyle(cellStyle);
      spreadsheet.Invalidate();
    }

    /// <summary>
    /// Mirrors ApplyStyleInternal for the text format pool: it captures old copies, swaps the index
    /// and optionally records a range command with the current style and the new text style.
    /// </summary>
    internal void ApplyFormat(TextStyle textStyle, bool recordUndo)
    {
      Spreadsheet spreadsheet = this.worksheet.GetSpreadsheet();
      CellStyle style = this.GetStyleCopy();
      TextStyle cellFormat = this.GetFormat();
      spreadsheet.CellSelectionState.ReleaseFormat(this.formatIndex);
      this.formatIndex = spreadsheet.CellSelectionState.AddFormat(textStyle);
      if (spreadsheet.EnableUndo && recordUndo)
      {
        CellRangeInfo cellRangeInfo = new CellRangeInfo(this.row, this.column, this.row, this.column);
        cellRangeInfo.SetWorksheet(this.worksheet);
        StyleApplier styleApplier = new StyleApplier(this, style, cellFormat);
        ArrayList arrayList = new ArrayList();
        arrayList.Add((object) styleApplier);
        RangeStyleCommand rangeStyleCommand = RangeStyleCommand.Create(cellRangeInfo, style, textStyle, arrayList);
        spreadsheet.UndoManager.AddAction((SheetActionBase) rangeStyleCommand);
      }
      spreadsheet.Invalidate();
    }

    internal void ApplyFormatSilently(TextStyle textStyle)
    {
      this.ApplyFormat(textStyle, false);
    }

    internal void ReplaceStyle(CellStyle cellStyle)
    {
      // Swaps the pooled style with no undo and no repaint, for callers that handle those
      // themselves.
      Spreadsheet spreadsheet = this.worksheet.GetSpreadsheet();
      spreadsheet.RangeSelectionState.ReleaseStyle(this.styleIndex);
      this.styleIndex = spreadsheet.RangeSelectionState.AddStyle(cellStyle);
    }

    internal void ReplaceFormat(TextStyle textStyle)
    {
      // Format counterpart of ReplaceStyle, likewise with no undo and no repaint.
      Spreadsheet spreadsheet = this.worksheet.GetSpreadsheet();
      spreadsheet.CellSelectionState.ReleaseFormat(this.formatIndex);
      this.formatIndex = spreadsheet.CellSelectionState.AddFormat(textStyle);
    }

    internal CellStyle GetStyleCopy()
    {
      // Callers receive a clone, so editing it cannot alter the shared pooled or default style.
      return (CellStyle) this.ResolveStyle().Clone();
    }

    internal CellStyle ResolveStyle()
    {
      CellStyle cellStyle1 = (CellStyle) null;
      Spreadsheet spreadsheet = this.worksheet.GetSpreadsheet();
      // Precedence: own index, then column style, then row style, then DefaultCellStyle. A column
      // style therefore wins over a row style, and the result is the shared instance, not a copy.
      if (this.styleIndex != 0)
      {
        cellStyle1 = spreadsheet.RangeSelectionState.GetStyle(this.styleIndex);
      }
      else
      {
        cellStyle1 = spreadsheet.DefaultCellStyle;
        SpreadColumn spreadColumn = this.worksheet.ColumnAt(this.column);
        if (spreadColumn != null && spreadColumn.GetStyleIndex() != 0)
        {
          cellStyle1 = spreadsheet.RangeSelectionState.GetStyle(spreadColumn.GetStyleIndex());
        }
        else
        {
          WorksheetRow worksheetRow = this.worksheet.RowAt(this.row);
          if (worksheetRow != null && worksheetRow.GetStyleIndex() != 0)
            cellStyle1 = spreadsheet.RangeSelectionState.GetStyle(worksheetRow.GetStyleIndex());
        }
      }
      return cellStyle1;
    }

    Font ISpreadCell.Font
    {
      get
      {
        return this.GetFont();
      }
      set
      {
        this.ApplyFont(value);
      }
    }

    Color ISpreadCell.FontColor
    {
      get
      {
        return this.ReadFontColor();
      }
      set
      {
        this.ApplyFontColor(value);
      }
    }

    internal int GetStyleIndex()
    {
      return this.styleIndex;
    }

    internal Font GetFont()
    {
      // Returns a clone of the font so a caller cannot change the pooled format through it.
      return (Font) this.GetFormat().GetFont().Clone();
    }

    internal int GetFormatIndex()
    {
      return this.formatIndex;
    }

    internal Color ReadFontColor()
    {
      return this.GetFormat().GetColor();
    }

    internal void ApplyFont(Font font)
    {
      // Edits a clone of the resolved format, then pools that clone as this cell's own format.
      TextStyle cellFormat = this.GetFormat();
      cellFormat.SetFont(font);
      this.ApplyFormat(cellFormat, this.worksheet.GetSpreadsheet().UndoManager.IsRecording);
    }

    internal void ApplyFontColor(Color color)
    {
      TextStyle cellFormat = this.GetFormat();
      cellFormat.SetColor(color);
      this.ApplyFormat(cellFormat, this.worksheet.GetSpreadsheet().UndoManager.IsRecording);
    }

    internal TextStyle GetFormat()
    {
      // Same cloning rule as GetStyleCopy, applied to the text format.
      return (TextStyle) this.ResolveFormat().Clone2();
    }

    internal TextStyle ResolveFormat()
    {
      TextStyle textStyle = (TextStyle) null;
      Spreadsheet spreadsheet = this.worksheet.GetSpreadsheet();
      // Same precedence as ResolveStyle; when nothing is set, a fresh TextStyle is built from the
      // spreadsheet's default font and fore color.
      if (this.formatIndex != 0)
      {
        textStyle = spreadsheet.CellSelectionState.GetFormat(this.formatIndex);
      }
      else
      {
        SpreadColumn spreadColumn = this.worksheet.ColumnAt(this.column);
        if (spreadColumn != null && spreadColumn.GetFontIndex() != 0)
        {
          textStyle = spreadsheet.CellSelectionState.GetFormat(spreadColumn.GetFontIndex());
        }
        else
        {
          WorksheetRow worksheetRow = this.worksheet.RowAt(this.row);
          if (worksheetRow != null && worksheetRow.GetFontIndex() != 0)
            textStyle = spreadsheet.CellSelectionState.GetFormat(worksheetRow.GetFontIndex());
          else
            textStyle = new TextStyle(spreadsheet.DefaultFont, spreadsheet.DefaultForeColor);
        }
      }
      return textStyle;
    }

    internal SheetCell CloneCell()
    {
      // Copies position, value reference and both pool indexes; reference-type values such as a
      // formula wrapper end up shared between the two cells.
      return new SheetCell(this.worksheet, this.row, this.column)
      {
        storedValue = this.storedValue,
        styleIndex = this.styleIndex,
        formatIndex = this.formatIndex
      };
    }

    bool ISpreadCell.Protected
    {
      get
      {
        // Lock state lives in the sheet view keyed by position, not in this cell's style.
        return this.worksheet.GetSheetView().IsCellLocked(this.GetRowIndex(), this.GetColumnIndex());
      }
      set
      {
        if (value)
          this.worksheet.GetSheetView().LockCell(this.GetRowIndex(), this.GetColumnIndex());
        else
          this.worksheet.GetSheetView().UnlockCell(this.GetRowIndex(), this.GetColumnIndex());
      }
    }
  }
