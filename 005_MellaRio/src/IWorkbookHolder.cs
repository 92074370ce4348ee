/// <summary>
/// Gives access to the Workbook4 held by the implementing object.
/// </summary>
internal interface IWorkbookHolder
{
    Workbook4 GetWorkbook();
}
