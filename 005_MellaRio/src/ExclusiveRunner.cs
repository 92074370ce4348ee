/*
 * Runs the package conversion with the host book's OLE refresh flag set. The finally block clears
 * the flag and disposes the external workbooks even if Convert throws.
 */
using System;
using System.Text;

internal class ExclusiveRunner
{
    internal static void RunExclusive(WorkbookContext3 context)
    {
        context.HostBook()._bOleRefresh = true;
        try
        {
            PackageStreams converter = new PackageStreams(context);
            converter.Convert();
        }
        finally
        {
            context.HostBook()._bOleRefresh = false;
            context.ExternWorkbooks._externWorkbooks.Dispose();
        }
    }
}
