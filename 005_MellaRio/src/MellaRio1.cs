/// <summary>
/// Builds a record with id 477 and a two-byte payload whose first byte holds option bits. vkf, vkg
/// and vku set 1, 2 and 4, while vkj sets both 8 and 16. The second byte stays zero.
/// </summary>
internal class OptionFlagsRecord : FlagBase
{
    internal OptionFlagsRecord(Options options)
    {
        this.hqc = 477;
        this.hqb = new byte[2];
        if (options.vkf())
        {
            this.hqb[0] |= 1;
        }
        if (options.vkg())
        {
            this.hqb[0] |= 2;
        }
        if (options.vku())
        {
            this.hqb[0] |= 4;
        }
        if (options.vkj())
        {
            this.hqb[0] |= 24;
        }
    }
}

internal class HtmlWriter : FormatWriter
{
    public HtmlWriter()
    {
        this.klv = ContextMode.Html;
    }

    public HtmlWriter(ContextMode mode)
    {
        this.klv = ContextMode.Html;
    }

    internal HtmlWriter(FormatWriter source)
    {
        this.klv = ContextMode.Html;
        this.kmh(source);
    }
}
