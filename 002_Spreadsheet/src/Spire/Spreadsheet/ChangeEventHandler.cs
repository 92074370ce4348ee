/*
 * Declares a void callback that receives the sending object and an event argument.
 */
namespace Spire.Spreadsheet
{
    internal delegate void ChangeEventHandler(object sender, t e);
}
