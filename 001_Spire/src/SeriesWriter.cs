/*
 * Moves a series element between an XML tree and this object. ReadSeries steps into a named child,
 * keeps two child nodes, rebuilds Items from the data-point children, and reads a
 * ChartDataSerializer when its child exists. WriteSeries writes these back under the node dcl
 * returns.
 */
using System.Collections;

internal class SeriesWriter
{
    #region constants
    // internal constants
    internal static string RootNameKey = Spire.Presentation.Collections.TextLineFormatCollection.b("", 8);
    #endregion

    #region fields
    // internal fields

    internal XmlElementNode HeaderNode;

    internal XmlElementNode FooterNode;

    internal ArrayList Items = new ArrayList();

    internal ChartDataSerializer ChartDataWriter;
    #endregion

    #region methods
    // internal methods
    internal void ReadSeries(XmlElementNode A_0)
    {
        A_0 = A_0.dck(RootNameKey, A_0.NamespaceURI);
        HeaderNode = A_0.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), A_0.NamespaceURI);
        FooterNode = A_0.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), A_0.NamespaceURI);
        // Items is cleared first, so a repeated read does not keep data points from an earlier
        // one.
        Items.Clear();
        {
            XmlElementNode[] a = A_0.dco(DataPointSerializer.ppc, A_0.NamespaceURI);
            for (int h = 0; h < a.Length; h++)
            {
                XmlElementNode b = a[h];
                DataPointSerializer c = new DataPointSerializer();
                c.ppd(b);
                Items.Add(c);
            }
        }
        // When the child is absent, ChartDataWriter keeps any value it already had.
        if (A_0.dck(ChartDataSerializer.akqk, A_0.NamespaceURI) != null)
        {
            ChartDataWriter = new ChartDataSerializer();
            ChartDataWriter.akql(A_0);
        }
    }

    internal void WriteSeries(XmlElementNode A_0)
    {
        A_0 = A_0.dcl(RootNameKey, A_0.NamespaceURI);
        // The output order is FooterNode, then chart data, then each data point, then HeaderNode.
        // A null node or writer is skipped, and an empty Items writes nothing.
        if (FooterNode != null)
        {
            A_0.AppendChild(FooterNode);
        }
        if (ChartDataWriter != null)
        {
            ChartDataWriter.akqm(A_0);
        }
        foreach (DataPointSerializer a in Items)
        {
            a.ppe(A_0);
        }
        if (HeaderNode != null)
        {
            A_0.AppendChild(HeaderNode);
        }
    }
    #endregion
}
