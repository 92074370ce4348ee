/*
 * Hyperlink anchored at a worksheet cell, whose target can be set through TargetUri or
 * SetTargetUri.
 */
namespace Spire.Spreadsheet.Forms
{
    public interface IHyperlink
    {
        IWorksheet Worksheet { get; }

        CellAdressInfo Position { get; }

        string TargetUri { get; set; }

        object Parent { [System.Diagnostics.DebuggerStepThrough] get; }

        void SetTargetUri(string uri);

        void Dispose();
    }
}
