/*
 * Key-style moves that shift a selection: arrows, Home, End, Prior and Next.
 */
namespace Spire.Spreadsheet.Forms
{
    enum SelectionType
    {
        Left,
        Right,
        Up,
        Down,
        Home,
        End,
        Prior,
        Next
    }
}
