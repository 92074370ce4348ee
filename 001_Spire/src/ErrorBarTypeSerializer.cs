/*
 * Maps one element's attribute to an ErrorBarSimpleType and back. The read side finds the element
 * and converts the attribute through the three-entry ErrorBarTypeValues table. The write side
 * looks the enum's integer value up in the same table.
 */
using Spire.OpenXml.Csharp;
using Spire.OpenXml.Schema;
using Spire.Drawing;
using Spire.Presentation.Charts;
using Spire.Presentation.Fonts;
using Spire.OpenXml.REL;
using Spire.Presentation.Collections;
using Spire.OpenXml.Collections;
using Spire.Presentation;

internal class ErrorBarTypeSerializer
{

        #region field/property
        internal ErrorBarSimpleType ErrorBarType;
        #endregion

    #region namespace
    internal static string ElementName = TextLineFormatCollection.b(string.Empty, 6);
    #endregion

    #region schema变量
    // attribute value
    internal static readonly AttributeNameSet ErrorBarTypeValues = new AttributeNameSet(new string[]
    {
        TextLineFormatCollection.b(string.Empty, 6),
        TextLineFormatCollection.b(string.Empty, 6),
        TextLineFormatCollection.b(string.Empty, 6)
    });
    #endregion

    #region tag
    internal void ReadErrorBarType(XmlElementNode node)
    {
        node = node.dck(ElementName, node.NamespaceURI);
        // The integer that dck returns is cast straight to ErrorBarSimpleType, with no range
        // check.
        ErrorBarType = (ErrorBarSimpleType)node.dck(ErrorBarTypeValues, TextLineFormatCollection.b(string.Empty, 19), string.Empty, 0);
    }

    internal void WriteErrorBarType(XmlElementNode node)
    {
        node = node.dcl(ElementName, node.NamespaceURI);
        // This is the reverse of the read: (int)ErrorBarType selects the table entry to write.
        node.dcl(ErrorBarTypeValues, TextLineFormatCollection.b(string.Empty, 17), string.Empty, (int)ErrorBarType);
    }
    #endregion
}
