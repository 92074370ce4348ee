/*
 * Converts one element's attribute to a TickLabelPositionType and back through the four-entry
 * TickLabelPositionValues table. The enum's integer value serves as the table index in both
 * directions.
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

internal partial class TickLabelPositionSerializer
{

        /// <summary>
        /// This initial value is what WriteTickLabelPosition emits if ReadTickLabelPosition is
        /// never called.
        /// </summary>
        internal TickLabelPositionType TickLabelPosition = TickLabelPositionType.TickLabelPositionNextToAxis;


    #region namespace
    internal static string TickLabelPositionName = TextLineFormatCollection.b(string.Empty, 19);
    #endregion

    #region schema变量
    // attribute value
    internal static readonly AttributeNameSet TickLabelPositionValues = new AttributeNameSet(new string[]
    {
        TextLineFormatCollection.b(string.Empty, 19),
        TextLineFormatCollection.b(string.Empty, 19),
        TextLineFormatCollection.b(string.Empty, 19),
        TextLineFormatCollection.b(string.Empty, 19)
    });
    #endregion

    #region tag
    internal void ReadTickLabelPosition(XmlElementNode node)
    {
        node = node.dck(TickLabelPositionName, node.NamespaceURI);
        // Passes 2 where the error-bar reader passes 0; the resulting integer is cast straight to
        // the enum, with no range check.
        TickLabelPosition = (TickLabelPositionType)node.dck(TickLabelPositionValues, TextLineFormatCollection.b(string.Empty, 14), string.Empty, 2);
    }

    internal void WriteTickLabelPosition(XmlElementNode node)
    {
        node = node.dcl(TickLabelPositionName, node.NamespaceURI);
        // For example, the default NextToAxis is written as the entry at index
        // (int)TickLabelPositionNextToAxis.
        node.dcl(TickLabelPositionValues, TextLineFormatCollection.b(string.Empty, 9), string.Empty, (int)TickLabelPosition);
    }
    #endregion
}
