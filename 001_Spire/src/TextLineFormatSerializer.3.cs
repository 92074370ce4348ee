/*
 * Reads and writes one boolean attribute on a dedicated child element. A new instance starts with
 * IsEnabled true, but ReadElement passes false as the last argument of the read, so the two
 * starting points differ.
 */
using Spire.Presentation.Collections;

partial class TextLineFormatSerializer
    {
        internal bool IsEnabled = true;
        internal static string ElementName;

        internal void ReadElement(XmlElementNode element)
        {
            element = element.ᜀ(ElementName, element.NamespaceURI);
            IsEnabled = element.ᜂ(TextLineFormatCollection.b("祐", 19), "", false);
        }

        internal void WriteElement(XmlElementNode element)
        {
            element = element.ᜇ(ElementName, element.NamespaceURI);
            element.ᜀ(TextLineFormatCollection.b("杊", 3), "", IsEnabled);
        }

        static TextLineFormatSerializer()
        {
            ElementName = TextLineFormatCollection.b("骳", 1);
        }
    }
