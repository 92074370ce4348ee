/// <summary>
/// Reads and writes a slide content element. The raw size and customStyle nodes are kept as they
/// are, while lists, visibility, colors, the enabled flag and the overlay are handed to their own
/// serializers. Reading creates each sub-serializer only when its child element is present, so a
/// null field means the child was absent, and writing then skips it. Writing emits children in a
/// fixed order that differs from the read order, with Size last.
/// </summary>
internal class SlideContentSerializer
{
    internal ElementNode Size;
    internal ListSection Lists;
    internal VisibilitySerializer Effects;
    internal ColorSection Colors;
    internal BoolFlagElement FlagElement;
    internal ColorModeSettings Fragment;
    internal ActiveSlideWriter Bullets;
    internal static string RootElementName = "";
    internal void ReadSlideContent(ElementNode x)
    {
        x = x.Read(RootElementName, x.NamespaceURI);
        Size = x.Read("size", x.NamespaceURI);
        if (x.Read(ListSection.ElementName, x.NamespaceURI) != null)
        {
            Lists = new ListSection();
            Lists.Read(x);
        }
        if (x.Read(VisibilitySerializer.ElementName, x.NamespaceURI) != null)
        {
            Effects = new VisibilitySerializer();
            Effects.ReadVisibility(x);
        }
        if (x.Read(ColorSection.ElementName, x.NamespaceURI) != null)
        {
            Colors = new ColorSection();
            Colors.Read(x);
        }
        if (x.Read(BoolFlagElement.ElementName, x.NamespaceURI) != null)
        {
            FlagElement = new BoolFlagElement();
            FlagElement.ReadIsEnabled(x);
        }
        Fragment = (ColorModeSettings)(object)x.Read("customStyle", x.NamespaceURI);
        if (x.Read("overlay", x.NamespaceURI) != null)
        {
            // The overlay writer is built with no slide and then reads the overlay child by name
            // and namespace.
            Bullets = new ActiveSlideWriter((Spire.Presentation.IActiveSlide)null);
            Bullets.Read(x, "overlay", x.NamespaceURI);
        }
    }
    internal void WriteSlideContent(ElementNode x)
    {
        x = x.Write(RootElementName, x.NamespaceURI);
        if (Lists != null)
        {
            Lists.Write(x);
        }
        if (FlagElement != null)
        {
            FlagElement.WriteIsEnabled(x);
        }
        if (Colors != null)
        {
            Colors.Write(x);
        }
        if (Effects != null)
        {
            Effects.WriteVisibility(x);
        }
        if (Fragment != null)
        {
            x.AppendChild((System.Xml.XmlNode)Fragment);
        }
        // Bullets writes its content under an overlay element in the current namespace.
        if (Bullets != null)
        {
            Bullets.Write(x, "overlay", x.NamespaceURI);
        }
        if (Size != null)
        {
            x.AppendChild((System.Xml.XmlNode)Size);
        }
    }
}
