/// <summary>
/// Mutable holder pairing an XlsRange with an ICellRecord format; both properties are plain get/set
/// over fields with no checks and start as null.
/// </summary>
internal class RangeBinding
{
    private MellaRio.Core.Spreadsheet.XlsRange range;
    private ICellRecord format;

    public RangeBinding()
    {
    }

    public MellaRio.Core.Spreadsheet.XlsRange Range
    {
        get
        {
            return range;
        }
        set
        {
            range = value;
        }
    }

    internal ICellRecord Format
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }
}
