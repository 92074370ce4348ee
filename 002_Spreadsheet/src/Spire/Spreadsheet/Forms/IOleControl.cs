/*
 * Minimal embedded control view: settable text, a parent and Dispose.
 */
namespace Spire.Spreadsheet.Forms
{
    public interface IOleControl
    {
        string Text { get; set; }

        object Parent { [System.Diagnostics.DebuggerStepThrough] get; }

        void Dispose();
    }
}
