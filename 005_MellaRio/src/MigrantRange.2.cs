/*
 * Lets one range object be moved to a single cell: ResetRowColumn collapses its bounds to one
 * cell, drops cached validation and rich text, and updates the style's format index.
 */
using Core = MellaRio.Core;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;


internal partial class MigrantRange : XlsRange, Core.IMigrantRange
{
    internal MigrantRange( IWorkbookApplication application, IWorksheet worksheet )
        : base( application, worksheet )
    {
    }

    public void ResetRowColumn( int topRow, int leftColumn )
    {
        m_dataValidation = null;
        m_rtfString = null;
        m_iBottomRow = m_iTopRow = topRow;
        m_iRightColumn = m_iLeftColumn = leftColumn;

		if( m_style != null )
        	m_style.SetFormatIndex( ExtendedFormatIndex );
    }
}
