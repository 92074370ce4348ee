/*
 * Declares a void region callback that receives the sending object and an event argument.
 */
namespace Spire.Spreadsheet
{
    internal delegate void RegionEventHandler(object sender, bu e);
}
