/*
 * Reads and writes a stock-chart element. Reading runs the base reader first. It then creates the
 * DataPointPart, TitleSerializer and AxisPart only when the node holds a child with their element
 * name, and rebuilds fsy from every body node. Writing emits the same pieces in a fixed order and
 * requires fsy to hold three or four parts. fsy is shared by reading, writing and AddChartItem, so
 * items added between a read and a write count toward that limit.
 */
using Spire.Presentation.Charts;
using System;

partial class StockChartPart : ChartPartBase
{
    internal const string StockChartName = "stockChart";
    internal DataPointPart DataPointSettings = null;
    internal XmlElementNode ChartElementNode = null;
    internal TitleSerializer PlotArea = null;
    internal AxisPart AxisSettings = null;

    internal override void __n5feceb66ffc86f38d952786c(XmlElementNode node)
    {
        int key = 4;
        base.__n5feceb66ffc86f38d952786c(node);
        // DataPointSettings stays null unless this lookup returns a node, and a null setting is
        // skipped when writing.
        if (node.dck(DataPointPart.ppp, node.NamespaceURI) != null)
        {
            DataPointSettings = new DataPointPart();
            DataPointSettings.ppq(node);
        }
        // The node returned here is kept as is and later appended back when writing.
        ChartElementNode = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), node.NamespaceURI);
        if (node.dck(TitleSerializer.ElementName, node.NamespaceURI) != null)
        {
            PlotArea = new TitleSerializer();
            PlotArea.ReadTitle(node);
        }
        // Clearing first makes a repeated read replace the list rather than grow it.
        fsy.Clear();
        XmlElementNode[] bodyNodes = node.dco(TextBodyPart.BodyElementName, node.NamespaceURI);
        for (int i = 0; i < bodyNodes.Length; i++)
        {
            TextBodyPart part = new TextBodyPart();
            part.__n5feceb66ffc86f38d952786c(bodyNodes[i]);
            // Each part gets this chart part as dpi after its own read has finished.
            part.dpi = this;
            fsy.Add(part);
        }
        // ChartHelper.ozh gets the kept node, a formatted string, this part and the rebuilt list,
        // so fsy must be filled before this call.
        if (ChartElementNode != null)
        {
            string format = string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
            ChartHelper.ozh(ChartElementNode, format, this, fsy);
        }
        if (node.dck(AxisPart.aqbj, node.NamespaceURI) != null)
        {
            AxisSettings = new AxisPart();
            AxisSettings.aqbk(node);
        }
    }

    internal override void WriteElement(XmlElementNode node)
    {
        int key = 9;
        node = node.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), node.NamespaceURI);
        base.WriteElement(node);
        // Three and four are the only counts allowed; for example, with two or five parts this
        // throws after the base writer has run but before any part is written.
        if (fsy.Count < 3 || fsy.Count > 4)
        {
            throw new BadStructureException(Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }
        foreach (TextBodyPart part in fsy)
        {
            part.WriteElement(node);
        }
        if (DataPointSettings != null)
        {
            DataPointSettings.ppr(node);
        }
        if (PlotArea != null)
        {
            PlotArea.WriteTitle(node);
        }
        if (AxisSettings != null)
        {
            AxisSettings.aqbl(node);
        }
        // fsz is written after the axis settings; it is not filled anywhere in this part.
        foreach (ChartElementPart item in fsz)
        {
            item.asbl(node);
        }
        if (ChartElementNode != null)
        {
            node.AppendChild(ChartElementNode);
        }
        foreach (TextBodyPart part in fsy)
        {
            string format = string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
            // Parts with dpj set are skipped in this last pass, and every other part is passed
            // with the node and format string.
            if (!part.dpj)
            {
                ChartHelper.ozh(part, node, format);
            }
        }
    }

    internal override ChartElementSerializerBase AddChartItem()
    {
        TextBodyPart part = new TextBodyPart();
        // The new empty part joins fsy, so it counts toward the three-to-four limit checked in
        // WriteElement.
        fsy.Add(part);
        return part;
    }

    internal override Spire.Presentation.Charts.ChartType __n5feceb66ffc86f38d952786c()
    {
        return Spire.Presentation.Charts.ChartType.StockHighLowClose;
    }

    internal override void __n5feceb66ffc86f38d952786c(Spire.Presentation.Charts.ChartType chartType, ChartContext2 context)
    {
    }
}
