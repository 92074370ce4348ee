/// <summary>
/// Keeps one child node as ColorMode: ReadElement steps into the ElementName child and casts the
/// node dcg finds there, and WriteElement appends it under the dch element when present.
/// </summary>
internal class OptionalElementSerializer
{
    internal ColorModeSettings ColorMode;

    internal static string ElementName = ncd("");

    internal void ReadElement(ElementNode A_0)
    {
        A_0 = A_0.dcg(ElementName, A_0.NamespaceURI);
        ColorMode = (ColorModeSettings)A_0.dcg(ncd(""), A_0.NamespaceURI);
    }

    internal void WriteElement(ElementNode A_0)
    {
        A_0 = A_0.dch(ElementName, A_0.NamespaceURI);

        if (ColorMode != null)
        {
            A_0.AppendChild(ColorMode);
        }
    }
}
