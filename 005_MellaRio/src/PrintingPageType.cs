namespace MellaRio.Core.Converter.Exporting.EMF
{
    // How the printed area of a sheet is found: all used cells, cells with content only, or cells with
    // content or style.
    public enum PrintingPageType
    {
        Default,
        IgnoreBlank,
        IgnoreStyle
    }
}
