using System;

using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet.Collections;
namespace MellaRio.Core
{
    /// <summary>
    /// This class is a very simple wrapper around XlsDataValidationCollection
    /// and is added to provide better access to data validations
    /// </summary>
    [CLSCompliant(false)]
    public interface IDataValidationTable
	{
		/// <summary>
		/// Gets workbook.
		/// </summary>
		Workbook Workbook { get; }

		/// <summary>
		/// Gets Worksheet.
		/// </summary>
		Worksheet Worksheet { get; }

		/// <summary>
		/// Gets shapes count.
		/// </summary>
		int ShapesCount { get; }

		/// <summary>
		/// Indexer to access data validations collection by index.
		/// </summary>	
        XlsDataValidationCollection this[int index] { get; }	

		/// <summary>
		/// Finds data validation by cell index (row and column)
		/// </summary>
		/// <param name="iCellIndex">Cell index</param>
		/// <returns>Data validation.</returns>
		IDataValidation FindDataValidation(long iCellIndex);

		/// <summary>
		/// Removes a data validations collection
		/// </summary>
		/// <param name="rectangles">Rectangles to remove.</param>
		void Remove(System.Drawing.Rectangle[] rectangles);
    }
}
