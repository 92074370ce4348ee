/// <summary>
/// Builds a unique temporary path from the workbook's storage: it takes the base path from knb,
/// makes sure the path ends in a slash, then appends a string from RecordTableEnumerator.b and a
/// fresh GUID.
/// </summary>
internal class TempFolderContext
{
    internal RecordContext source;
    internal string tempPath;
    public TempFolderContext(WorkbookContext context)
    {
        this.source = new RecordContext(context);
        // If aeno or knb returns null, tempPath stays null.
        if (context.aeno() != null)
        {
            BufferBase storage = context.aeno();
            if (storage.knb() != null)
            {
                this.tempPath = storage.knb();
                // Reading the last character requires knb to be non-empty, because an empty string
                // would make this index throw.
                char last = this.tempPath[this.tempPath.Length - 1];
                if (last != '/' && last != '\\')
                {
                    this.tempPath = string.Concat(this.tempPath, '/');
                }
                string separator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                System.Guid id = System.Guid.NewGuid();
                this.tempPath = this.tempPath + separator + id.ToString();
            }
        }
    }
}
