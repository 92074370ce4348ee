/*
 * Handler signature for events that carry RangeArgs.
 */
using Spire.Spreadsheet.Forms;

internal delegate void RangeEventHandler(object sender, RangeArgs e);
