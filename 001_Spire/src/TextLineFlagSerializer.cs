/*
 * Reads and writes one boolean flag kept as an attribute on a dedicated child element. ReadFlag
 * passes true as the last argument, matching the field's initial value, and WriteFlag targets the
 * same child through ᜇ.
 */
using Spire.Presentation.Collections;

class TextLineFlagSerializer
    {
        internal bool IsFlagged = true;
        internal static string FlagElementName;

        internal void ReadFlag(XmlElementNode element)
        {
            element = element.ᜀ(FlagElementName, element.NamespaceURI);
            IsFlagged = element.ᜂ(TextLineFormatCollection.b("祈", 15), "", true);
        }

        internal void WriteFlag(XmlElementNode element)
        {
            element = element.ᜇ(FlagElementName, element.NamespaceURI);
            element.ᜀ(TextLineFormatCollection.b("杌", 12), "", IsFlagged, true);
        }

        static TextLineFlagSerializer()
        {
            FlagElementName = TextLineFormatCollection.b("骷", 5);
        }
    }
