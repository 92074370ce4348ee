/*
 * Sort direction, where Ascending is 0 and Descending is 1.
 */
namespace MellaRio.Core.Spreadsheet.Sorting
{
    internal enum SortOrder
    {
        Ascending,
        Descending
    }
}
