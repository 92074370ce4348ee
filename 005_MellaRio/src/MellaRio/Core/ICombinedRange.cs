using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents a range combined from several ranges.
    /// </summary>
    [CLSCompliant(false)]
    public interface ICombinedRange : IEnumerable, IExcelApplication, IXLSRange
    {
        /// <summary>
        /// Gets the location of the range after worksheet names are changed.
        /// </summary>
        /// <param name="names">Old and new worksheet names.</param>
        /// <param name="strSheetName">Name of the worksheet.</param>
        /// <returns>New range location.</returns>
        string GetNewRangeLocation(Dictionary<string, string> names, out string strSheetName);

        /// <summary>
        /// Creates a copy of the range.
        /// </summary>
        /// <param name="parent">Parent of the new range.</param>
        /// <param name="hashNewNames">Old and new worksheet names.</param>
        /// <param name="book">Workbook of the new range.</param>
        /// <returns>Copy of the range.</returns>
        IXLSRange Clone(object parent, Dictionary<string, string> hashNewNames, XlsWorkbook book);

        /// <summary>
        /// Clears conditional formats of the range.
        /// </summary>
        void ClearConditionalFormats();

        /// <summary>
        /// Gets rectangles of the range.
        /// </summary>
        Rectangle[] GetRectangles();

        /// <summary>
        /// Gets the number of rectangles of the range.
        /// </summary>
        int GetRectanglesCount();

        /// <summary>
        /// Gets the number of cells.
        /// </summary>
        int CellsCount { get; }

        /// <summary>
        /// Gets the global address of the range in Excel 2007 format.
        /// </summary>
        string RangeGlobalAddress2007 { get; }

        /// <summary>
        /// Gets the name of the worksheet.
        /// </summary>
        string WorksheetName { get; }
    }
}
