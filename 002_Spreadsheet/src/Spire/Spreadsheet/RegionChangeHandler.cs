/*
 * Declares a void callback for region changes, given the sending object and an event argument.
 */
namespace Spire.Spreadsheet
{
    internal delegate void RegionChangeHandler(object sender, sprὤ e);
}
