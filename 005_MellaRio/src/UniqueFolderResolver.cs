/*
 * Builds a folder path from the workbook's location that is unique to each instance. It adds a
 * slash if one is missing, then appends a looked-up string and a new Guid. FolderPath stays null
 * without a location or path.
 */
using System;

internal class UniqueFolderResolver
{
    internal SourceAdapter Source;
    internal string FolderPath;

    public UniqueFolderResolver(Workbook3 workbook)
    {
        this.Source = new SourceAdapter(workbook);
        if (workbook.GetLocation() != null)
        {
            ItemLocation location = workbook.GetLocation();
            if (location.GetPath() != null)
            {
                this.FolderPath = location.GetPath();
                // An empty path gets no separator.
                if (this.FolderPath.Length > 0)
                {
                    char c = this.FolderPath[this.FolderPath.Length - 1];
                    if (c != '/' && c != '\\')
                    {
                        this.FolderPath += '/';
                    }
                }
                this.FolderPath = this.FolderPath + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4) + Guid.NewGuid();
            }
        }
    }
}
