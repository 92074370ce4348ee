/// <summary>
/// Opens a workbook with the settings' IsLoading flag raised, then clears the flag and flushes the
/// host notifier even if opening throws.
/// </summary>
internal class ScopedRunner
{
    internal static void RunScoped(WorkbookContext context)
    {
        context.GetSettings().IsLoading = true;
        try
        {
            FileOpener opener = new FileOpener(context);
            opener.Open();
        }
        finally
        {
            context.GetSettings().IsLoading = false;
            context.Host.Notifier.Flush();
        }
    }
}
