/*
 * Delegate types for internal notifications; each pairs a sender with one event-argument type and
 * returns void, except ArrayResultHandler, which takes an argument list and an array flag and
 * returns an object.
 */
using System.Collections;

internal delegate void CellValueChangedHandler(object sender, CellValueEntry e);

internal delegate void SelectionChangedHandler(object sender, CellRangeEventArgs e);

internal delegate object ArrayResultHandler(ArrayList arguments, bool isArray);

internal delegate void RangeChangedHandler(object sender, StyleChangedEventArgs e);

internal delegate void WorksheetChangedHandler(object sender, CellIndexEventArgs e);

internal delegate void RowChangedHandler(object sender, CellObjectEventArgs e);

internal delegate void CellDataEventHandler(object sender, SenderEventArgs e);

internal delegate void ColumnChangedHandler(object sender, WorksheetIndexEventArgs e);

internal delegate void ToolBarActionHandler(object sender, CellEditEventArgs e);

internal delegate void ColumnEventHandler(object sender, CellSelectionEventArgs e);
