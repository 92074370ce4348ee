/*
 * Name and value strings of a custom property attached to a worksheet.
 */
namespace Spire.Spreadsheet.Forms
{
    public interface IWorksheetCustomProperty
    {
        string Name { get; set; }

        string Value { get; set; }
    }
}
