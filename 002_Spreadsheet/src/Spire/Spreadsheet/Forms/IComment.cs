/*
 * Cell comment with size and visibility; its text is reachable both through PlainText and through
 * the GetPlainText and SetPlainText pair.
 */
namespace Spire.Spreadsheet.Forms
{
    public interface IComment
    {
        IWorksheet Worksheet { get; }

        CellAdressInfo Position { get; }

        string PlainText { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        bool Visible { get; set; }

        object Parent { [System.Diagnostics.DebuggerStepThrough] get; }

        string GetPlainText();

        void SetPlainText(string text);

        void Dispose();
    }
}
