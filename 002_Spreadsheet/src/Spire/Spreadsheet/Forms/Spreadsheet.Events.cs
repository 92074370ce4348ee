/*
 * Declares the control's events and the internal helpers that raise them. Every event has custom
 * add and remove accessors that swap its private delegate field with a compare-and-swap retry
 * loop. Because of that loop, handlers attached or detached from several threads at once are all
 * kept. Each Raise method first checks that its field holds subscribers, then builds an event-args
 * object and invokes the field with the control as sender. RaiseBeforeCellEdit hands a result back
 * through its ref argument, and RaiseCellDataChanged skips edits that leave the cell's stored
 * value or formula unchanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace Spire.Spreadsheet.Forms
{
	public partial class Spreadsheet : UserControl
	{
		/// <summary>
		/// Public event shown in the designer under Behavior; its handlers are kept in the
		/// activeSheetChanged field.
		/// </summary>
		[Category("Behavior")]
		[Description("The event of selected worksheet changed.")]
		public event EventHandler ActiveSheetChanged
		{
		    add
		    {
		        // Take a snapshot of the current invocation list. The loop below retries from
		        // whatever the field holds if another thread replaced it first.
		        EventHandler eventHandler = activeSheetChanged;
		        EventHandler eventHandler2;
		        do
		        {
		            eventHandler2 = eventHandler;
		            // Delegate.Combine builds a new list with value appended and leaves the
		            // snapshot untouched. A null snapshot gives value itself, and a null value
		            // gives the snapshot back.
		            EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
		            // CompareExchange stores value2 only if the field still equals the snapshot,
		            // and it returns what it found. Example: thread A snapshots [H1], then thread
		            // B stores [H1, H2]. A's exchange then returns [H1, H2], which differs from
		            // its snapshot, so A loops and combines onto [H1, H2], and no handler is lost.
		            eventHandler = Interlocked.CompareExchange(ref activeSheetChanged, value2, eventHandler2);
		        }
		        while (eventHandler != eventHandler2);
		    }
		    remove
		    {
		        // Removal uses the same snapshot-and-retry loop as add, so a concurrent add or
		        // remove is not overwritten.
		        EventHandler eventHandler = activeSheetChanged;
		        EventHandler eventHandler2;
		        do
		        {
		            eventHandler2 = eventHandler;
		            // Delegate.Remove drops the last occurrence of value. If value was never
		            // added, the list comes back unchanged. Removing the only handler yields null,
		            // and the Raise methods below read null as no subscribers.
		            EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
		            eventHandler = Interlocked.CompareExchange(ref activeSheetChanged, value2, eventHandler2);
		        }
		        while (eventHandler != eventHandler2);
		    }
		}
		/// <summary>
		/// Internal event kept in cellDataChanged and invoked only from RaiseCellDataChanged; it
		/// uses the same add/remove retry pattern.
		/// </summary>
		internal event CellDataEventHandler CellDataChanged
		{
		    add
		    {
		        CellDataEventHandler cellDataEventHandler = cellDataChanged;
		        CellDataEventHandler cellDataEventHandler2;
		        do
		        {
		            // On each pass the working snapshot is refreshed from the value
		            // CompareExchange last returned.
		            cellDataEventHandler2 = cellDataEventHandler;
		            CellDataEventHandler value2 = (CellDataEventHandler)Delegate.Combine(cellDataEventHandler2, value);
		            cellDataEventHandler = Interlocked.CompareExchange(ref cellDataChanged, value2, cellDataEventHandler2);
		        }
		        while (cellDataEventHandler != cellDataEventHandler2);
		    }
		    remove
		    {
		        CellDataEventHandler cellDataEventHandler = cellDataChanged;
		        CellDataEventHandler cellDataEventHandler2;
		        do
		        {
		            cellDataEventHandler2 = cellDataEventHandler;
		            CellDataEventHandler value2 = (CellDataEventHandler)Delegate.Remove(cellDataEventHandler2, value);
		            cellDataEventHandler = Interlocked.CompareExchange(ref cellDataChanged, value2, cellDataEventHandler2);
		        }
		        while (cellDataEventHandler != cellDataEventHandler2);
		    }
		}
		/// <summary>
		/// Internal event whose accessors store handlers in the cellDeselectedRelay field, so
		/// whatever raises it must invoke that field.
		/// </summary>
		internal event CellDataEventHandler _SelectedCellChanged
		{
		    add
		    {
		        CellDataEventHandler cellDataEventHandler = cellDeselectedRelay;
		        CellDataEventHandler cellDataEventHandler2;
		        do
		        {
		            cellDataEventHandler2 = cellDataEventHandler;
		            CellDataEventHandler value2 = (CellDataEventHandler)Delegate.Combine(cellDataEventHandler2, value);
		            cellDataEventHandler = Interlocked.CompareExchange(ref cellDeselectedRelay, value2, cellDataEventHandler2);
		        }
		        while (cellDataEventHandler != cellDataEventHandler2);
		    }
		    remove
		    {
		        CellDataEventHandler cellDataEventHandler = cellDeselectedRelay;
		        CellDataEventHandler cellDataEventHandler2;
		        do
		        {
		            cellDataEventHandler2 = cellDataEventHandler;
		            CellDataEventHandler value2 = (CellDataEventHandler)Delegate.Remove(cellDataEventHandler2, value);
		            cellDataEventHandler = Interlocked.CompareExchange(ref cellDeselectedRelay, value2, cellDataEventHandler2);
		        }
		        while (cellDataEventHandler != cellDataEventHandler2);
		    }
		}
		/// <summary>
		/// Internal event typed as RowChangedHandler whose handlers are kept in cellEventHub.
		/// </summary>
		internal event RowChangedHandler CellValidationFailed
		{
		    add
		    {
		        RowChangedHandler rowChangedHandler = cellEventHub;
		        RowChangedHandler rowChangedHandler2;
		        do
		        {
		            rowChangedHandler2 = rowChangedHandler;
		            RowChangedHandler value2 = (RowChangedHandler)Delegate.Combine(rowChangedHandler2, value);
		            rowChangedHandler = Interlocked.CompareExchange(ref cellEventHub, value2, rowChangedHandler2);
		        }
		        while (rowChangedHandler != rowChangedHandler2);
		    }
		    remove
		    {
		        RowChangedHandler rowChangedHandler = cellEventHub;
		        RowChangedHandler rowChangedHandler2;
		        do
		        {
		            rowChangedHandler2 = rowChangedHandler;
		            RowChangedHandler value2 = (RowChangedHandler)Delegate.Remove(rowChangedHandler2, value);
		            rowChangedHandler = Interlocked.CompareExchange(ref cellEventHub, value2, rowChangedHandler2);
		        }
		        while (rowChangedHandler != rowChangedHandler2);
		    }
		}
		/// <summary>
		/// Internal event typed as ColumnEventHandler whose handlers are kept in cellComboBoxCopy.
		/// </summary>
		internal event ColumnEventHandler CellComboBoxCopy
		{
		    add
		    {
		        ColumnEventHandler columnEventHandler = cellComboBoxCopy;
		        ColumnEventHandler columnEventHandler2;
		        do
		        {
		            columnEventHandler2 = columnEventHandler;
		            ColumnEventHandler value2 = (ColumnEventHandler)Delegate.Combine(columnEventHandler2, value);
		            columnEventHandler = Interlocked.CompareExchange(ref cellComboBoxCopy, value2, columnEventHandler2);
		        }
		        while (columnEventHandler != columnEventHandler2);
		    }
		    remove
		    {
		        ColumnEventHandler columnEventHandler = cellComboBoxCopy;
		        ColumnEventHandler columnEventHandler2;
		        do
		        {
		            columnEventHandler2 = columnEventHandler;
		            ColumnEventHandler value2 = (ColumnEventHandler)Delegate.Remove(columnEventHandler2, value);
		            columnEventHandler = Interlocked.CompareExchange(ref cellComboBoxCopy, value2, columnEventHandler2);
		        }
		        while (columnEventHandler != columnEventHandler2);
		    }
		}
		/// <summary>
		/// Raises CellDataChanged after an edit, but only when the cell's current content differs
		/// from oldValue, which the caller captured before the edit.
		/// </summary>
		internal void RaiseCellDataChanged(object oldValue, SheetCell cell)
		{
		    // With no subscribers the method returns at once, without reading the cell.
		    if (cellDataChanged != null)
		    {
		        object newValue;
		        // A formula cell is compared by its formula, not its computed result. So oldValue
		        // must be taken in the same form for an unchanged formula to be skipped.
		        if (cell.IsFormula())
		        {
		            newValue = cell.GetFormula();
		        }
		        else
		        {
		            newValue = cell.GetValue();
		        }
		        // object.Equals treats two nulls as equal and otherwise uses the runtime type's
		        // Equals. Example: a boxed int 5 against a boxed int 5 raises nothing. A boxed int
		        // 5 against a boxed double 5.0 counts as a change, because int.Equals rejects a
		        // double.
		        if (!object.Equals(oldValue, newValue))
		        {
		            // The args carry the old value and the cell itself. Handlers get the new state
		            // from the cell, since newValue is not passed on.
		            SenderEventArgs e = new SenderEventArgs(oldValue, cell);
		            cellDataChanged(this, e);
		        }
		    }
		}
		/// <summary>
		/// Lets subscribers of beforeCellEdit see a proposed value for a cell before it is applied.
		/// </summary>
		internal void RaiseBeforeCellEdit(int row, int column, object value, ref bool cancel)
		{
		    // With no subscribers, cancel keeps whatever value the caller passed in.
		    if (beforeCellEdit != null)
		    {
		        // One entry object is shared by every handler in the multicast list, so a later
		        // handler sees any flag an earlier one set.
		        CellValueEntry cellValueEntry = new CellValueEntry(row, column, value);
		        beforeCellEdit(this, cellValueEntry);
		        // cancel is read back only after all handlers have run, from the entry's IsFlagged
		        // result.
		        cancel = cellValueEntry.IsFlagged();
		    }
		}
		/// <summary>
		/// Invokes the delegate in cellCheckedChangedHandler with the row and column packed into
		/// CellIndexEventArgs.
		/// </summary>
		internal void RaiseSizeChanged(int row, int column)
		{
		    if (cellCheckedChangedHandler != null)
		    {
		        CellIndexEventArgs e = new CellIndexEventArgs(row, column);
		        cellCheckedChangedHandler(this, e);
		    }
		}
		/// <summary>
		/// Passes both the raw text and its formatted form to subscribers of cellFormat, together
		/// with the cell position.
		/// </summary>
		internal void RaiseCellFormat(int row, int column, string text, string formattedText)
		{
		    if (cellFormat != null)
		    {
		        CellEditEventArgs e = new CellEditEventArgs(row, column, text, formattedText);
		        cellFormat(this, e);
		    }
		}
		/// <summary>
		/// Reports rows or columns being hidden or shown, turning the two flags into one
		/// WorksheetEvents value.
		/// </summary>
		internal void RaiseWorksheetVisibilityChanged(bool isRow, bool hide, ArrayList indexes)
		{
		    if (rowColumnHiddenChangedHandler != null)
		    {
		        // The ArrayList is copied into an int array only when someone is listening. An
		        // empty list still raises the event, with a zero-length array.
		        int count = indexes.Count;
		        int[] array = new int[count];
		        for (int i = 0; i < count; i++)
		        {
		            // Unboxing with (int) needs each element to be a boxed int. Any other boxed
		            // type, such as a long, throws InvalidCastException here.
		            array[i] = (int)indexes[i];
		        }
		        // RowsHide is the starting value and is kept when isRow and hide are both true.
		        // The other three flag combinations replace it below.
		        WorksheetEvents worksheetEvent = WorksheetEvents.RowsHide;
		        if (isRow)
		        {
		            if (!hide)
		            {
		                worksheetEvent = WorksheetEvents.RowsUnHide;
		            }
		        }
		        else if (!hide)
		        {
		            worksheetEvent = WorksheetEvents.ColumnsUnHide;
		        }
		        else
		        {
		            worksheetEvent = WorksheetEvents.ColumnsHide;
		        }
		        // The event kind and the copied indexes travel together in
		        // WorksheetIndexEventArgs.
		        rowColumnHiddenChangedHandler(this, new WorksheetIndexEventArgs(worksheetEvent, array));
		    }
		}
		/// <summary>
		/// Public event for changes of the active cell, shown in the designer; its handlers are
		/// kept in cellClickHandler.
		/// </summary>
		[Description("The event of actived cell changed.")]
		[Category("Spreadsheet")]
		public event CellActionEventHandler SelectedCellChanged
		{
		    add
		    {
		    	CellActionEventHandler cellActionEventHandler = cellClickHandler;
		        CellActionEventHandler cellActionEventHandler2;
		        do
		        {
		            // Same retry step as the other accessors: combine onto the snapshot and store
		            // it only if the field has not moved.
		            cellActionEventHandler2 = cellActionEventHandler;
		            CellActionEventHandler value2 = (CellActionEventHandler)Delegate.Combine(cellActionEventHandler2, value);
		            cellActionEventHandler = Interlocked.CompareExchange(ref cellClickHandler, value2, cellActionEventHandler2);
		        }
		        while (cellActionEventHandler != cellActionEventHandler2);
		    }
		    remove
		    {
		    	CellActionEventHandler cellActionEventHandler = cellClickHandler;
		        CellActionEventHandler cellActionEventHandler2;
		        do
		        {
		            cellActionEventHandler2 = cellActionEventHandler;
		            CellActionEventHandler value2 = (CellActionEventHandler)Delegate.Remove(cellActionEventHandler2, value);
		            cellActionEventHandler = Interlocked.CompareExchange(ref cellClickHandler, value2, cellActionEventHandler2);
		        }
		        while (cellActionEventHandler != cellActionEventHandler2);
		    }
		}
		/// <summary>
		/// Public cell-click event whose handlers are kept in cellClick.
		/// </summary>
		[Category("Spreadsheet")]
		[Description("The event of cell clicked.")]
		public event CellActionEventHandler CellClick
		{
		    add
		    {
		    	CellActionEventHandler cellActionEventHandler = cellClick;
		        CellActionEventHandler cellActionEventHandler2;
		        do
		        {
		            cellActionEventHandler2 = cellActionEventHandler;
		            CellActionEventHandler value2 = (CellActionEventHandler)Delegate.Combine(cellActionEventHandler2, value);
		            cellActionEventHandler = Interlocked.CompareExchange(ref cellClick, value2, cellActionEventHandler2);
		        }
		        while (cellActionEventHandler != cellActionEventHandler2);
		    }
		    remove
		    {
		    	CellActionEventHandler cellActionEventHandler = cellClick;
		        CellActionEventHandler cellActionEventHandler2;
		        do
		        {
		            cellActionEventHandler2 = cellActionEventHandler;
		            CellActionEventHandler value2 = (CellActionEventHandler)Delegate.Remove(cellActionEventHandler2, value);
		            cellActionEventHandler = Interlocked.CompareExchange(ref cellClick, value2, cellActionEventHandler2);
		        }
		        while (cellActionEventHandler != cellActionEventHandler2);
		    }
		}
		/// <summary>
		/// Public cell double-click event whose handlers are kept in cellDoubleClick.
		/// </summary>
		[Category("Spreadsheet")]
		[Description("The event of cell double clicked.")]
		public event CellActionEventHandler CellDoubleClick
		{
		    add
		    {
		    	CellActionEventHandler cellActionEventHandler = cellDoubleClick;
		        CellActionEventHandler cellActionEventHandler2;
		        do
		        {
		            cellActionEventHandler2 = cellActionEventHandler;
		            CellActionEventHandler value2 = (CellActionEventHandler)Delegate.Combine(cellActionEventHandler2, value);
		            cellActionEventHandler = Interlocked.CompareExchange(ref cellDoubleClick, value2, cellActionEventHandler2);
		        }
		        while (cellActionEventHandler != cellActionEventHandler2);
		    }
		    remove
		    {
		    	CellActionEventHandler cellActionEventHandler = cellDoubleClick;
		        CellActionEventHandler cellActionEventHandler2;
		        do
		        {
		            cellActionEventHandler2 = cellActionEventHandler;
		            CellActionEventHandler value2 = (CellActionEventHandler)Delegate.Remove(cellActionEventHandler2, value);
		            cellActionEventHandler = Interlocked.CompareExchange(ref cellDoubleClick, value2, cellActionEventHandler2);
		        }
		        while (cellActionEventHandler != cellActionEventHandler2);
		    }
		}
		/// <summary>
		/// Public key event for cells whose handlers are kept in cellKeyHandler.
		/// </summary>
		[Description("Occurs after key pressed on a cell.")]
		[Category("Spreadsheet")]
		public event CellKeyEventHandler CellKeyPressed
		{
		    add
		    {
		    	CellKeyEventHandler cellKeyEventHandler = cellKeyHandler;
		        CellKeyEventHandler cellKeyEventHandler2;
		        do
		        {
		            cellKeyEventHandler2 = cellKeyEventHandler;
		            CellKeyEventHandler value2 = (CellKeyEventHandler)Delegate.Combine(cellKeyEventHandler2, value);
		            // A mismatch between the returned list and the snapshot means another thread
		            // changed cellKeyHandler, so the loop runs again.
		            cellKeyEventHandler = Interlocked.CompareExchange(ref cellKeyHandler, value2, cellKeyEventHandler2);
		        }
		        while (cellKeyEventHandler != cellKeyEventHandler2);
		    }
		    remove
		    {
		    	CellKeyEventHandler cellKeyEventHandler = cellKeyHandler;
		        CellKeyEventHandler cellKeyEventHandler2;
		        do
		        {
		            cellKeyEventHandler2 = cellKeyEventHandler;
		            CellKeyEventHandler value2 = (CellKeyEventHandler)Delegate.Remove(cellKeyEventHandler2, value);
		            cellKeyEventHandler = Interlocked.CompareExchange(ref cellKeyHandler, value2, cellKeyEventHandler2);
		        }
		        while (cellKeyEventHandler != cellKeyEventHandler2);
		    }
		}
		/// <summary>
		/// Public row-header click event whose handlers are kept in the columnHeaderClickHandler
		/// field.
		/// </summary>
		[Description("The event of row header clicked.")]
		[Category("Spreadsheet")]
		public event HeaderClickHandler RowHeaderClick
		{
		    add
		    {
		        HeaderClickHandler headerClickEventHandler = columnHeaderClickHandler;
		        HeaderClickHandler headerClickEventHandler2;
		        do
		        {
		            headerClickEventHandler2 = headerClickEventHandler;
		            HeaderClickHandler value2 = (HeaderClickHandler)Delegate.Combine(headerClickEventHandler2, value);
		            headerClickEventHandler = Interlocked.CompareExchange(ref columnHeaderClickHandler, value2, headerClickEventHandler2);
		        }
		        while (headerClickEventHandler != headerClickEventHandler2);
		    }
		    remove
		    {
		        HeaderClickHandler headerClickEventHandler = columnHeaderClickHandler;
		        HeaderClickHandler headerClickEventHandler2;
		        do
		        {
		            headerClickEventHandler2 = headerClickEventHandler;
		            HeaderClickHandler value2 = (HeaderClickHandler)Delegate.Remove(headerClickEventHandler2, value);
		            headerClickEventHandler = Interlocked.CompareExchange(ref columnHeaderClickHandler, value2, headerClickEventHandler2);
		        }
		        while (headerClickEventHandler != headerClickEventHandler2);
		    }
		}
		/// <summary>
		/// Public row-header double-click event whose handlers are kept in rowHeaderClickHandler.
		/// </summary>
		[Description("The event of row header double clicked.")]
		[Category("Spreadsheet")]
		public event HeaderClickHandler RowHeaderDoubleClick
		{
		    add
		    {
		        HeaderClickHandler headerClickEventHandler = rowHeaderClickHandler;
		        HeaderClickHandler headerClickEventHandler2;
		        do
		        {
		            headerClickEventHandler2 = headerClickEventHandler;
		            HeaderClickHandler value2 = (HeaderClickHandler)Delegate.Combine(headerClickEventHandler2, value);
		            headerClickEventHandler = Interlocked.CompareExchange(ref rowHeaderClickHandler, value2, headerClickEventHandler2);
		        }
		        while (headerClickEventHandler != headerClickEventHandler2);
		    }
		    remove
		    {
		        HeaderClickHandler headerClickEventHandler = rowHeaderClickHandler;
		        HeaderClickHandler headerClickEventHandler2;
		        do
		        {
		            headerClickEventHandler2 = headerClickEventHandler;
		            HeaderClickHandler value2 = (HeaderClickHandler)Delegate.Remove(headerClickEventHandler2, value);
		            headerClickEventHandler = Interlocked.CompareExchange(ref rowHeaderClickHandler, value2, headerClickEventHandler2);
		        }
		        while (headerClickEventHandler != headerClickEventHandler2);
		    }
		}
		/// <summary>
		/// Public column-header click event whose handlers are kept in columnHeaderClick.
		/// </summary>
		[Category("Spreadsheet")]
		[Description("The event of column header clicked.")]
		public event HeaderClickHandler ColumnHeaderClick
		{
		    add
		    {
		        HeaderClickHandler headerClickEventHandler = columnHeaderClick;
		        HeaderClickHandler headerClickEventHandler2;
		        do
		        {
		            headerClickEventHandler2 = headerClickEventHandler;
		            HeaderClickHandler value2 = (HeaderClickHandler)Delegate.Combine(headerClickEventHandler2, value);
		            headerClickEventHandler = Interlocked.CompareExchange(ref columnHeaderClick, value2, headerClickEventHandler2);
		        }
		        while (headerClickEventHandler != headerClickEventHandler2);
		    }
		    remove
		    {
		        HeaderClickHandler headerClickEventHandler = columnHeaderClick;
		        HeaderClickHandler headerClickEventHandler2;
		        do
		        {
		            headerClickEventHandler2 = headerClickEventHandler;
		            HeaderClickHandler value2 = (HeaderClickHandler)Delegate.Remove(headerClickEventHandler2, value);
		            headerClickEventHandler = Interlocked.CompareExchange(ref columnHeaderClick, value2, headerClickEventHandler2);
		        }
		        while (headerClickEventHandler != headerClickEventHandler2);
		    }
		}
		/// <summary>
		/// Public column-header double-click event whose handlers are kept in
		/// columnAutoFitRequested.
		/// </summary>
		[Category("Spreadsheet")]
		[Description("The event of column header double clicked.")]
		public event HeaderClickHandler ColumnHeaderDoubleClick
		{
		    add
		    {
		        HeaderClickHandler headerClickEventHandler = columnAutoFitRequested;
		        HeaderClickHandler headerClickEventHandler2;
		        do
		        {
		            headerClickEventHandler2 = headerClickEventHandler;
		            HeaderClickHandler value2 = (HeaderClickHandler)Delegate.Combine(headerClickEventHandler2, value);
		            headerClickEventHandler = Interlocked.CompareExchange(ref columnAutoFitRequested, value2, headerClickEventHandler2);
		        }
		        while (headerClickEventHandler != headerClickEventHandler2);
		    }
		    // As in every remove accessor, unsubscribing a handler that was never attached leaves
		    // columnAutoFitRequested unchanged after a single pass.
		    remove
		    {
		        HeaderClickHandler headerClickEventHandler = columnAutoFitRequested;
		        HeaderClickHandler headerClickEventHandler2;
		        do
		        {
		            headerClickEventHandler2 = headerClickEventHandler;
		            HeaderClickHandler value2 = (HeaderClickHandler)Delegate.Remove(headerClickEventHandler2, value);
		            headerClickEventHandler = Interlocked.CompareExchange(ref columnAutoFitRequested, value2, headerClickEventHandler2);
		        }
		        while (headerClickEventHandler != headerClickEventHandler2);
		    }
		}
	}
}
