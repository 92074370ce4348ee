/*
 * Sort direction; values start at 1, so 0 matches neither member.
 */
namespace Spire.Spreadsheet.Forms
{
    public enum SortOrder { Ascending = 1, Descending = 2 };
}
