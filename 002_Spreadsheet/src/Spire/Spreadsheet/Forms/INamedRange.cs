/*
 * A renameable name paired with a read-only RefersTo string.
 */
namespace Spire.Spreadsheet.Forms
{
    public interface INamedRange
    {
        string Name { get; set; }

        string RefersTo { get; }
    }
}
