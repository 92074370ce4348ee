/*
 * Reads and writes a group of optional sub-parts of one XML element. ReadElements checks for each
 * part by name in the node's namespace and, when it finds one, creates the matching serializer and
 * lets it read from the same node. WriteElements obtains a node named tagName through dcl and
 * writes each part that is not null, in its own fixed order. A part that was absent on read
 * therefore stays null and is skipped on write.
 */
using Spire.Presentation.Collections;

internal partial class ElementSerializer
{
    internal NamespaceBinder namespaceBinder;
    internal EffectElement effect;
    internal XmlElementNode extraElement;
    internal AlignmentSerializer alignment;
    internal VisibilitySerializer visibility;
    internal SlideXmlSerializer slide;
    internal SectionSerializer section;
    internal BlackWhiteModeAttribute blackWhiteMode;
    internal static string tagName;
    /// <summary>
    /// Only extraElement and blackWhiteMode are assigned on every call. The other fields keep their
    /// previous values when their part is missing, so calling this twice on different nodes can mix
    /// parts from both.
    /// </summary>
    internal void ReadElements(XmlElementNode node)
    {
        if ((object)node.dck(AlignmentSerializer.AlignmentTagName, node.NamespaceURI) != null)
        {
            alignment = new AlignmentSerializer();
            alignment.ReadAlignment(node);
        }
        if ((object)node.dck(NamespaceBinder.ItemElementName, node.NamespaceURI) != null)
        {
            namespaceBinder = new NamespaceBinder();
            namespaceBinder.ReadAttribute(node);
        }
        if ((object)node.dck(EffectElement.tpi, node.NamespaceURI) != null)
        {
            effect = new EffectElement();
            effect.tpj(node);
        }
        extraElement = node.dck(TextLineFormatCollection.b(spr6782.miy, 3), node.NamespaceURI);
        if ((object)node.dck(VisibilitySerializer.VisibilityTagName, node.NamespaceURI) != null)
        {
            visibility = new VisibilitySerializer();
            visibility.ReadVisibility(node);
        }
        if ((object)node.dck(SlideXmlSerializer.NamespaceUri, node.NamespaceURI) != null)
        {
            slide = new SlideXmlSerializer();
            slide.ReadElement(node);
        }
        if ((object)node.dck(SectionSerializer.atpp, node.NamespaceURI) != null)
        {
            section = new SectionSerializer();
            section.ReadElement(node);
        }
        blackWhiteMode = (BlackWhiteModeAttribute)(object)node.dck(TextLineFormatCollection.b(spr6782.miy, 3), node.NamespaceURI);
    }
    /// <summary>
    /// Output order is alignment, visibility, slide, namespace binder, effect, black-and-white
    /// mode, section, then the extra element, which is not the order used when reading.
    /// </summary>
    internal void WriteElements(XmlElementNode node)
    {
        node = node.dcl(ElementSerializer.tagName, node.NamespaceURI);
        if (alignment != null)
        {
            alignment.WriteAlignment(node);
        }
        if (visibility != null)
        {
            visibility.WriteVisibility(node);
        }
        if (slide != null)
        {
            slide.WriteElement(node);
        }
        if (namespaceBinder != null)
        {
            namespaceBinder.WriteAttribute(node);
        }
        if (effect != null)
        {
            effect.tpk(node);
        }
        if (blackWhiteMode != null)
        {
            node.AppendChild(blackWhiteMode);
        }
        if (section != null)
        {
            section.WriteElement(node);
        }
        if (extraElement != null)
        {
            node.AppendChild(extraElement);
        }
    }
    /// <summary>
    /// Sets the container tag name once, before any instance reads or writes.
    /// </summary>
    static ElementSerializer()
    {
        ElementSerializer.tagName = TextLineFormatCollection.b("", 8);
    }
}
