/*
 * Handler signature for events that carry SelectionArgs.
 */
using Spire.Spreadsheet.Forms;

internal delegate void SelectionEventHandler(object sender, SelectionArgs e);
