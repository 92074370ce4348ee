internal partial class MigrantRange : MellaRio.Core.Spreadsheet.XlsRange, MellaRio.Core.IMigrantRange {
    internal MigrantRange(CollectionOwner application, MellaRio.Core.IWorksheet worksheet) : base(application, worksheet) { }
    /// <summary>
    /// Collapses the range to a single cell and drops the cached validation and rich text so they
    /// are not reused for the new position.
    /// </summary>
    public void ResetRowColumn(int row, int column) {
        m_dataValidation = null;
        m_rtfString = null;
        m_iTopRow = m_iBottomRow = row;
        m_iLeftColumn = m_iRightColumn = column;
        // The style's format index is refreshed only after the coordinates change, and only if a
        // style exists.
        if (m_style != null) {
            m_style.SetFormatIndex(ExtendedFormatIndex);
        }
    }
}
