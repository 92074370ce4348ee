/*
 * Creates a ContentProvider for the workbook context and, only when the context's storage entry
 * gives a base path, sets TempPath to that path plus a separator, "Excel" and a new GUID string,
 * so each instance gets its own path.
 */
using System;

internal class TempPathBuilder
{
    internal ContentProvider Provider;
    internal string TempPath;

    public TempPathBuilder(WorkbookContext2 context)
    {
        ContentProvider provider = new ContentProvider(context);
        this.Provider = provider;
        if (context.rbi() != null)
        {
            StorageEntry entry = context.rbi();
            if (entry.glv() != null)
            {
                this.TempPath = entry.glv();
                // The path must be non-empty here; a '/' is appended unless it already ends in '/'
                // or '\', so "C:\tmp" becomes "C:\tmp/Excel" followed by the GUID.
                char ch = this.TempPath[this.TempPath.Length - 1];
                if (ch != '/' && ch != '\\')
                {
                    this.TempPath += '/';
                }
                this.TempPath += "Excel";
                this.TempPath += Guid.NewGuid().ToString();
            }
        }
    }
}
