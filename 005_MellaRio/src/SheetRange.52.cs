/*
 * Reuses one range object for different cells: ResetRowColumn collapses it to a single cell, drops
 * the cached rich text and data validation, and re-syncs the style's format index.
 */
using System;
using System.IO.Compression;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using DrawingNamespace = System.Drawing;

internal class SheetRange : XlsRange, IMigrantRange
{
	#region Constructors

	internal SheetRange( AppContext workbook, IWorksheet sheet )
		:base(workbook, sheet )
	{
	}

	#endregion

	#region Methods

	public void ResetRowColumn( int row, int column )
	{
		m_iTopRow = m_iBottomRow = row;
		m_iLeftColumn = m_iRightColumn = column;

		m_rtfString = null;
		m_dataValidation = null;
		// Keeps an existing style object pointing at the format of the new cell.
		if ( m_style != null )
			m_style.SetFormatIndex( ExtendedFormatIndex );

	}
	#endregion
}
