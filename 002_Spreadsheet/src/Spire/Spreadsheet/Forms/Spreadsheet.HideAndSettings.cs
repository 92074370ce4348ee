/*
 * Hides and unhides whole rows or columns of the selection, and exposes control settings for
 * auto-calculation, undo and scroll bars. UnhideSelection works on the one range from
 * GetSelectedRange. It clears hidden flags inside that range, then walks outward on each side
 * while neighbouring rows or columns are still hidden, so a hidden run touching the selection is
 * revealed too. HideSelection copies every range of the selection list into a CellRangeCollection
 * and hides each range in turn. Both methods collect only the indexes whose hidden state actually
 * changed and pass them to RaiseWorksheetVisibilityChanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Utility;

#nullable disable
namespace Spire.Spreadsheet.Forms
{
  public partial class Spreadsheet : UserControl
  {
    /// <summary>
    /// Only row and column selections do anything; any other SelectModel leaves indexes empty, so
    /// no event is raised.
    /// </summary>
    private void UnhideSelection(object sender, EventArgs e)
    {
      ArrayList indexes = new ArrayList();
      bool isRow = true;
      CellRangeInfo range = this.sheet.GetSelectedRange();
      SelectModel model = this.GetSelectModel(range);
      if (model == SelectModel.ROW || model == SelectModel.ROWFLOW)
      {
        // Every row in the range is set visible, but only rows that were hidden are recorded, so
        // the event lists real changes only.
        for (int row = range.Top; row <= range.Bottom; ++row)
        {
          // Unmark runs for an index that Covers rejects, before that row is read. HideSelection's loops
          // read rows without this step.
          if (!this.sheet.GetRowIndex().Covers(row))
            this.sheet.GetRowIndex().Unmark(row);
          WorksheetRow worksheetRow = this.sheet.GetRows()[row] as WorksheetRow;
          if (worksheetRow.IsHidden())
            indexes.Add((object) row);
          worksheetRow.SetHidden(false);
        }
        // Walks upward from the row just above the selection and stops at the first visible row or
        // after row 0. Example: selection rows 5–7, rows 3 and 4 hidden, row 2 visible: rows 4 and
        // 3 are unhidden and recorded, then the loop breaks at row 2.
        for (int row = range.Top - 1; row >= 0; --row)
        {
          if (!this.sheet.GetRowIndex().Covers(row))
            this.sheet.GetRowIndex().Unmark(row);
          WorksheetRow worksheetRow = this.sheet.GetRows()[row] as WorksheetRow;
          if (!worksheetRow.IsHidden())
            break;
          indexes.Add((object) row);
          worksheetRow.SetHidden(false);
        }
        // Same walk downward. The GetRowCount() result is an exclusive upper
        // bound.
        for (int row = range.Bottom + 1; row < this.sheet.GetRowCount(); ++row)
        {
          if (!this.sheet.GetRowIndex().Covers(row))
            this.sheet.GetRowIndex().Unmark(row);
          WorksheetRow worksheetRow = this.sheet.GetRows()[row] as WorksheetRow;
          if (!worksheetRow.IsHidden())
            break;
          indexes.Add((object) row);
          worksheetRow.SetHidden(false);
        }
      }
      else if (model == SelectModel.COLUMN || model == SelectModel.COLUMNFLOW)
      {
        isRow = false;
        // The column branch mirrors the row branch: inside the range, then leftward, then
        // rightward, with isRow set to false for the event.
        for (int column = range.Left; column <= range.Right; ++column)
        {
          if (!this.sheet.GetColumnIndex().Covers(column))
            this.sheet.GetColumnIndex().Unmark(column);
          SpreadColumn spreadColumn = this.sheet.GetColumns()[column] as SpreadColumn;
          if (spreadColumn.IsHidden())
            indexes.Add((object) column);
          spreadColumn.SetHidden(false);
        }
        // Unhides the hidden run directly left of the selection, stopping at the first visible
        // column or after column 0.
        for (int column = range.Left - 1; column >= 0; --column)
        {
          if (!this.sheet.GetColumnIndex().Covers(column))
            this.sheet.GetColumnIndex().Unmark(column);
          SpreadColumn spreadColumn = this.sheet.GetColumns()[column] as SpreadColumn;
          if (!spreadColumn.IsHidden())
            break;
          indexes.Add((object) column);
          spreadColumn.SetHidden(false);
        }
        // Unhides the hidden run directly right of the selection; GetColumnCount() is an exclusive
        // upper bound, as for rows.
        for (int column = range.Right + 1; column < this.sheet.GetColumnCount(); ++column)
        {
          if (!this.sheet.GetColumnIndex().Covers(column))
            this.sheet.GetColumnIndex().Unmark(column);
          SpreadColumn spreadColumn = this.sheet.GetColumns()[column] as SpreadColumn;
          if (!spreadColumn.IsHidden())
            break;
          indexes.Add((object) column);
          spreadColumn.SetHidden(false);
        }
      }
      // The false argument marks an unhide; HideSelection passes true for the same event.
      if (indexes.Count > 0)
        this.RaiseWorksheetVisibilityChanged(isRow, false, indexes);
    }

    private void HideSelection(object sender, EventArgs e)
    {
      // Each selection range is added to a separate collection, and the loop below runs over that
      // collection rather than over the selection list itself.
      CellRangeCollection ranges = new CellRangeCollection(this.sheet, false);
      foreach (CellRangeInfo cellRangeInfo in this.sheet.GetSelectionList())
        ranges.AddRange(cellRangeInfo);
      foreach (CellRangeInfo range in ranges)
      {
        ArrayList indexes = new ArrayList();
        bool isRow = true;
        SelectModel model = this.GetSelectModel(range);
        if (model == SelectModel.ROW || model == SelectModel.ROWFLOW)
        {
          // Rows already hidden are set hidden again but not recorded, so the event holds only
          // newly hidden rows.
          for (int row = range.Top; row <= range.Bottom; ++row)
          {
            WorksheetRow worksheetRow = this.sheet.GetRows()[row] as WorksheetRow;
            if (!worksheetRow.IsHidden())
              indexes.Add((object) row);
            worksheetRow.SetHidden(true);
          }
        }
        else if (model == SelectModel.COLUMN || model == SelectModel.COLUMNFLOW)
        {
          isRow = false;
          for (int column = range.Left; column <= range.Right; ++column)
          {
            SpreadColumn spreadColumn = this.sheet.GetColumns()[column] as SpreadColumn;
            if (!spreadColumn.IsHidden())
              indexes.Add((object) column);
            spreadColumn.SetHidden(true);
          }
        }
        // One event is raised per range, so a selection of several ranges can raise several
        // events, each with its own isRow value.
        if (indexes.Count > 0)
          this.RaiseWorksheetVisibilityChanged(isRow, true, indexes);
      }
    }

    [DefaultValue(true)]
    [Description("Indicates whether calculate all the formula when value changed.")]
    [Category("Behavior")]
    public bool EnableAutoCalculate
    {
      get => this.enableAutoCalculate;
      set => this.enableAutoCalculate = value;
    }

    /// <summary>
    /// Gives internal code access to the stateStore history that EnableUndo, Undo and Redo also
    /// use.
    /// </summary>
    internal UndoHistory UndoManager => this.stateStore;

    [DefaultValue(false)]
    [Category("Behavior")]
    [Description("Indicates whether the undo is enabled.")]
    public bool EnableUndo
    {
      // EnableUndo has no field of its own; it reads and writes the history's IsLocked flag.
      get => this.stateStore.IsLocked;
      set => this.stateStore.IsLocked = value;
    }

    public bool ScrollBarsVisibility
    {
      // Reports true only when both scroll bars are enabled; setting it applies the same value to
      // both.
      get => this.HorizontalScrollBarVisibility && this.VerticalScrollBarVisibility;
      set
      {
        this.HorizontalScrollBarVisibility = value;
        this.VerticalScrollBarVisibility = value;
      }
    }

    public void Undo() => this.UndoManager.Redo();

    public void Redo() => this.UndoManager.Undo();

    public bool VerticalScrollBarVisibility
    {
      // Works through the scroll bar control's Enabled property, not its Visible property.
      get => this.verticalScroll.Enabled;
      set => this.verticalScroll.Enabled = value;
    }

    public bool HorizontalScrollBarVisibility
    {
      get => this.horizontalScroll.Enabled;
      set => this.horizontalScroll.Enabled = value;
    }

    private delegate void FillListCallback();

    /// <summary>
    /// Every member returns null whatever name, arguments or context it receives; the constructor
    /// only stores the owner and builds a ReferenceFormulaEvaluator around it.
    /// </summary>
    private class CellFunctionHost : IFunctionEvaluator
    {
      private ReferenceFormulaEvaluator evaluator;
      private Spreadsheet owner;

      public CellFunctionHost(Spreadsheet spreadsheet)
      {
        this.owner = spreadsheet;
        this.evaluator = new ReferenceFormulaEvaluator(this.owner);
      }

      public object Resolve(string name, object context) => (object) null;

      public object Evaluate(
        string name,
        ArrayList arguments,
        bool flag,
        object context)
      {
        return (object) null;
      }

      public object[,] ResolveArray(string reference, object context) => (object[,]) null;
    }

    internal struct NativeMessage
    {
      public IntPtr Handle;
      public int Flags;
      public IntPtr Owner;
      public IntPtr Tag;
      public int Width;
      public int Height;
      public int Style;
    }

    /// <summary>
    /// Sequential layout keeps X before Y in memory, so instances marshal as a pair of ints in that
    /// order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class NativePoint
    {
      public int X;
      public int Y;

      /// <summary>
      /// The parameterless constructor leaves X and Y at zero.
      /// </summary>
      public NativePoint()
      {
      }

      public NativePoint(int x, int y)
      {
        this.X = x;
        this.Y = y;
      }
    }

    private struct CellRecord
    {
      public int ValueA;
      public int ValueB;
      public int ValueC;
    }

    private struct ColumnGroupRange
    {
      public int ValueD;
      public int ValueE;
      public int ValueF;
    }

    private struct CellLocation
    {
      public int Row;
      public int Column;
    }

    /// <summary>
    /// Pairs a cell's CellStyle with a TextStyle record in one object.
    /// </summary>
    internal class CellDisplayInfo
    {
      public CellStyle cellStyle;
      public TextStyle styleRecord;
    }
  }
}
