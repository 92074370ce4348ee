/*
 * Moves one ushort between this object and an XML child named elementName: ReadAttribute loads it
 * from the first such child, and WriteAttribute stores it on the element ᜇ returns.
 */
using Spire.Presentation.Collections;

internal class XmlAttributeMapper { 
    internal ushort attributeValue = 0;

    internal static string elementName = TextLineFormatCollection.b("", 7);

    internal void ReadAttribute(XmlElementNode node) {
        int num = 18;
        node = node.FindFirstChildElement(elementName, node.NamespaceURI);
        // In an unchecked context the cast keeps the low 16 bits, so 65536 gives 0 and -1 gives
        // 65535.
        attributeValue = (ushort)node.GetIntAttribute(TextLineFormatCollection.b("", num), "", 0);
    }

    internal void WriteAttribute(XmlElementNode node) {
        int num = 9;
        // Reassigning node changes only the local parameter; the caller's reference is untouched.
        node = node.ᜇ(elementName, node.NamespaceURI);
        node.SetIntAttribute(TextLineFormatCollection.b("", num), "", (int)attributeValue);
    }
}
