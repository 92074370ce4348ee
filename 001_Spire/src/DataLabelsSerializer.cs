/*
 * Loads a data-labels element into two raw nodes, a list of point serializers and an optional data
 * part, then writes them back. Reading clears DataPoints first and turns each point element into
 * its own DataPointSerializer, in document order. Writing emits FooterNode, then the data part,
 * then the points in list order, and finally HeaderNode.
 */
using Spire.OpenXml.Csharp;
using Spire.OpenXml.Schema;
using Spire.Drawing;
using Spire.Presentation.Charts;
using Spire.Presentation.Fonts;
using Spire.OpenXml.REL;
using System.Collections;
using Spire.Presentation.Collections;
using Spire.OpenXml.Collections;
using Spire.Presentation;

internal class DataLabelsSerializer
{
        internal XmlElementNode HeaderNode;
        internal XmlElementNode FooterNode;
        internal ChartDataSerializer DataPart;

        /// <summary>
        /// Must hold only DataPointSerializer instances: the foreach in WriteDataLabels casts each
        /// entry, so any other type throws InvalidCastException on write.
        /// </summary>
        internal ArrayList DataPoints = new ArrayList();

    #region namespace
    internal static string ElementName = TextLineFormatCollection.b(string.Empty, 10);
    #endregion

    #region tag
    internal void ReadDataLabels(XmlElementNode node)
    {
        node = node.dck(ElementName, node.NamespaceURI);
        HeaderNode = node.dck(TextLineFormatCollection.b(string.Empty, 8), node.NamespaceURI);
        FooterNode = node.dck(TextLineFormatCollection.b(string.Empty, 8), node.NamespaceURI);
        // Clearing makes a repeated read replace the points rather than append to them.
        DataPoints.Clear();
        // Every matching child becomes one point, added in array order.
        XmlElementNode[] pointNodes = node.dco(DataPointSerializer.ppc, node.NamespaceURI);
        foreach (XmlElementNode pointNode in pointNodes)
        {
            DataPointSerializer point = new DataPointSerializer();
            point.ppd(pointNode);
            DataPoints.Add(point);
        }
        if (node.dck(ChartDataSerializer.akqk, node.NamespaceURI) != null)
        {
            DataPart = new ChartDataSerializer();
            DataPart.akql(node);
        }
    }

    internal void WriteDataLabels(XmlElementNode node)
    {
        // Output order is fixed here: footer node first, header node last, with the data part and
        // points between.
        node = node.dcl(ElementName, node.NamespaceURI);
        if (FooterNode != null)
        {
            node.AppendChild(FooterNode);
        }
        if (DataPart != null)
        {
            DataPart.akqm(node);
        }
        foreach (DataPointSerializer point in DataPoints)
        {
            point.ppe(node);
        }
        if (HeaderNode != null)
        {
            node.AppendChild(HeaderNode);
        }
    }
    #endregion
}
