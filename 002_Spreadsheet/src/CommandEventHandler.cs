/*
 * Handler signature for events that carry CommandEventArgs.
 */
using Spire.Spreadsheet.Forms;

internal delegate void CommandEventHandler(object sender, CommandEventArgs e);
