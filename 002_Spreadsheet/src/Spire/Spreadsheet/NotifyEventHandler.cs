/*
 * Declares a void notification callback that receives the sending object and an event argument.
 */
namespace Spire.Spreadsheet
{
    internal delegate void NotifyEventHandler(object sender, spr᷋ e);
}
