/// <summary>
/// Exposes an XML element's ColorMode as a BlackWhiteMode, routing both get and set through dcg
/// with the shared LookupTable and the same "aeqr" key. The getter casts the returned int to the
/// enum, and the setter passes the enum as an int.
/// </summary>
internal class ColorModeSettings : ElementNode
{
    internal static readonly NamedIndexList LookupTable;
    internal static readonly string DefaultKey;
    public ColorModeSettings(string prefix, string localName, string namespaceURI, System.Xml.XmlDocument document) : base(prefix, localName, namespaceURI, document)
    {
    }

    public Spire.Presentation.Drawing.BlackWhiteMode ColorMode
    {
        get
        {
            return (Spire.Presentation.Drawing.BlackWhiteMode)this.dcg(LookupTable, "aeqr", "", -1);
        }
        set
        {
            this.dcg(LookupTable, "aeqr", "", (int)value, -1);
        }
    }

    static ColorModeSettings()
    {
        // The eleven names are built once when the type loads and are shared by every instance.
        LookupTable = new NamedIndexList(new string[]{"WhiteAndBlack", "Automatic", "ZapHnd", "Luminance", "Hidden", "Colour", 
            "Black", "GrayScale", "BlackTextAndLines", "GrayOutline", "Undrawn"});
        DefaultKey = default(string);
    }
}
