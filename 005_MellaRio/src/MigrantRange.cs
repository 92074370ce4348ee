/*
 * Repositions a reusable range onto a single cell. ResetRowColumn collapses its bounds, clears
 * cached fields and refills the cells via InfillCells.
 */
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Constants;
using MellaRio.Core.Exceptions;
using MellaRio.Core.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Collections;

internal partial class MigrantRange : XlsRange, IEnumerable, IExcelApplication, IMigrantRange, IXLSRange
{
	void IMigrantRange.ResetRowColumn(int iRow, int iColumn)
	{
		// Setting top to bottom and left to right makes the range exactly one cell, and the cached
		// fields are cleared before InfillCells runs.
		m_iTopRow = (m_iBottomRow = iRow);
		m_iLeftColumn = (m_iRightColumn = iColumn);
		list_2 = null;
		class1530_0 = null;
		bool_0 = false;
		InfillCells();
	}

	internal MigrantRange(IWorksheet worksheet)
		: base(worksheet)
	{
	}
}
