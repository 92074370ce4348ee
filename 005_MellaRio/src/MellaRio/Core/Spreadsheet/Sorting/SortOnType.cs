namespace MellaRio.Core.Spreadsheet.Sorting
{
    internal enum SortOnType
    {
        /// <summary>
        /// Sort by values.
        /// </summary>
        Value,
        /// <summary>
        /// Sort by cell color.
        /// </summary>
        CellColor,
        /// <summary>
        /// Sort by font color.
        /// </summary>
        FontColor,
        /// <summary>
        /// Sort by icon.
        /// </summary>
        Icon
    }
}
