internal partial class WorksheetRecord : CellFormat
{
    /// <summary>
    /// Hands the workbook, cast to WorkbookOwner, and the parent to the base constructor.
    /// </summary>
    internal WorksheetRecord(Workbook workbook, object parent)
        : base((WorkbookOwner)workbook, parent)
    {
    }
}
