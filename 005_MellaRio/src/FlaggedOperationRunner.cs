/// <summary>
/// Runs a ContextOperation with the workbook's IsProcessing option set, then clears it and
/// refreshes the container even if execution throws.
/// </summary>
internal class FlaggedOperationRunner
{
    internal static void RunWithFlag(Workbook2 workbook)
    {
        workbook.Options().IsProcessing = true;
        try
        {
            ContextOperation operation = new ContextOperation(workbook);
            operation.Execute();
        }
        finally
        {
            workbook.Options().IsProcessing = false;
            // The refresh runs after the flag is cleared, so it sees IsProcessing as false.
            workbook.package.Container.Refresh();
        }
    }
}
