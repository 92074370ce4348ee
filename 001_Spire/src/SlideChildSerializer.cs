/*
 * Reads and writes one child element named by ElementName, holding up to four optional
 * sub-serializers, two raw nodes and a TextFrame2 for properties. ReadChildren locates that child
 * and creates each serializer only when its marker element exists. WriteChildren obtains the child
 * under the given parent and writes each non-null part in a fixed order, ending with ChildElement.
 * Unlike ElementCollection, it does not remove the written element when nothing was added to it.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SlideChildSerializer
{
    internal ElementNode ChildElement = null;
    internal EnabledXmlSerializer NodeSerializer = null;
    internal EnabledFlag ListSerializer = null;
    internal EnabledSerializer ValueSerializer = null;
    internal ValueAttributeCodec FlagSerializer = null;
    internal ExtensionElement SoundElement = null;
    internal TextFrame2 GroupSerializer = null;
    internal static string ElementName = "";
    internal void ReadChildren(ElementNode element)
    {
        // Rebinds element to the named child; all later lookups are relative to it.
        element = element.bbg(ElementName, element.NamespaceURI);
        // Kept as a raw node; although it is read first, WriteChildren appends it last.
        ChildElement = element.bbg("", element.NamespaceURI);
        if (element.bbg(EnabledXmlSerializer.ElementTag, element.NamespaceURI) != null)
        {
            NodeSerializer = new EnabledXmlSerializer();
            NodeSerializer.ReadXml(element);
        }
        if (element.bbg(EnabledFlag.ElementName, element.NamespaceURI) != null)
        {
            ListSerializer = new EnabledFlag();
            ListSerializer.ReadEnabled(element);
        }
        if (element.bbg(EnabledSerializer.EnabledElementName, element.NamespaceURI) != null)
        {
            ValueSerializer = new EnabledSerializer();
            ValueSerializer.ReadEnabled(element);
        }
        if (element.bbg(ValueAttributeCodec.AttributeName, element.NamespaceURI) != null)
        {
            FlagSerializer = new ValueAttributeCodec();
            FlagSerializer.ReadValue(element);
        }
        // Cast directly from the lookup, so an absent node stays null and is skipped on write.
        SoundElement = (ExtensionElement)element.bbg("", element.NamespaceURI);
        if (element.bbg("", element.NamespaceURI) != null)
        {
            // Built with no active slide; only its property reading and writing are used.
            GroupSerializer = new TextFrame2((IActiveSlide)null);
            GroupSerializer.ReadProperties(element, "", element.NamespaceURI);
        }
    }

    internal void WriteChildren(ElementNode element)
    {
        // Write order differs from read order: node, value codec, enabled serializer, enabled
        // flag, raw nodes, properties, then ChildElement.
        element = element.__n7902699be42c8a8e46fbbb45(ElementName, element.NamespaceURI);
        if (NodeSerializer != null)
        {
            NodeSerializer.WriteXml(element);
        }
        if (FlagSerializer != null)
        {
            FlagSerializer.WriteValue(element);
        }
        if (ValueSerializer != null)
        {
            ValueSerializer.WriteEnabled(element);
        }
        if (ListSerializer != null)
        {
            ListSerializer.WriteEnabled(element);
        }
        if (SoundElement != null)
        {
            element.AppendChild(SoundElement);
        }
        if (GroupSerializer != null)
        {
            GroupSerializer.Initialize(element, "", element.NamespaceURI);
        }
        if (ChildElement != null)
        {
            element.AppendChild(ChildElement);
        }
    }
}
