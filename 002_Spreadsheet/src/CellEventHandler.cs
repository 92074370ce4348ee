/*
 * Handler signature for events that carry CellEventArgs.
 */
using Spire.Spreadsheet.Forms;

internal delegate void CellEventHandler(object sender, CellEventArgs e);
