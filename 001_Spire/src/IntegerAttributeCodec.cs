/*
 * Reads and writes one integer index kept on an "idx" child element of the node passed in.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Spire.Presentation.Drawing;
using Spire.Presentation.Utilities;
using Spire.Presentation.Collections;

internal class IntegerAttributeCodec
{
    internal int StoredIndex;

    internal static string ElementPrefix = "idx";

    internal void ReadIndex(ElementNode xmlReader)
    {
        xmlReader = xmlReader.GetChild(ElementPrefix, xmlReader.NamespaceURI);
        // Falls back to 0 when the attribute is missing.
        StoredIndex = xmlReader.GetIntegerAttribute("val", "", 0);
    }

    internal void WriteIndex(ElementNode xmlWriter)
    {
        // The child is added under the parent's namespace URI, and the value is then written on
        // that child, not on the parent.
        xmlWriter = xmlWriter.AddChild(ElementPrefix, xmlWriter.NamespaceURI);
        xmlWriter.SetIntegerAttribute("", "", StoredIndex);
    }
}
