/// <summary>
/// Resolves, once in the constructor, where a record lives and how it is named, using lookups on
/// its FileNode. The container is a chart host when source.kcu is set; otherwise it is a sheet, and
/// the sheet's type picks the Kind. Names come from source.kcp for pictures and from source.kcr
/// entries for controls. Other records keep a null Name.
/// </summary>
internal class NameBinding
{
    internal BiffRecord Record;
    internal BindingKind Kind;
    internal int Position;
    internal string Name;
    internal bool HasAlias;
    internal string Description;
    internal ChartHost Formula;
    internal Document2 Sheet;
    internal BookContext Book;
    internal FileNode Source;
    internal bool IsExternal;

    internal NameBinding(FileNode source, BiffRecord record)
    {
        Source = source;
        Book = source.kcs;
        Record = record;
        if (source.kcu != null)
        {
            Formula = source.kcu;
            Kind = BindingKind.Chart;
        }
        else
        {
            Sheet = source.kct;
            CellType sheetType = source.kct.gpg.ffe();
            if (sheetType == CellType.Worksheet)
            {
                Kind = BindingKind.Worksheet;
                // A worksheet becomes MacroSheet only when record.fif is set and its aawy equals
                // what FilePassRecord.b returns for these arguments; a sheet type other than
                // Worksheet or Chart leaves Kind at its default.
                if (record.fif != null && record.fif.aawy == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 13))
                {
                    Kind = BindingKind.MacroSheet;
                }
            }
            else if (sheetType == CellType.Chart)
            {
                Kind = BindingKind.ChartSheet;
            }
        }

        if (record.flm() == ElementKind.Picture)
        {
            PictureShape picture = (PictureShape)(object)record;
            // ausm chooses which index into source.kcp names the picture, and only the ausk path
            // sets HasAlias.
            if (picture.ausm())
            {
                Name = (string)source.kcp[picture.ausk()];
                HasAlias = true;
            }
            else
            {
                int index = picture.aush();
                Name = (string)source.kcp[index];
            }
        }
        else if (record.flm() == ElementKind.Control)
        {
            // The loop has no break, so when several entries point at this record the last match
            // wins.
            for (int i = 0; i < source.kcr.Count; i++)
            {
                NameEntry entry = (NameEntry)source.kcr[i];
                if (ReferenceEquals(entry.aaxl.jqc(), record))
                {
                    Name = entry.aaxp;
                }
            }
        }

        if (record.fkm() != null)
        {
            Description = (string)source.kcq[record.fkm()];
        }

        Position = source.kcz(record);
    }
}
