/*
 * Sort direction across data, Vertical 1 or Horizontal 2; zero names no member.
 */
namespace Spire.Spreadsheet.Forms
{
    enum SortOrientation
    {
        Vertical = 1,
        Horizontal = 2
    }
}
