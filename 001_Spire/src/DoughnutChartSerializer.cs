/*
 * Loads and saves a doughnut chart XML element. ReadXml rebuilds the series list and the optional
 * parts from the element's children, and WriteXml writes them inside a new child element in a
 * fixed order. SetChartType fills in the settings for a plain or an exploded doughnut.
 * GetChartType tells which of the two it is from the first series.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;

internal class DoughnutChartSerializer : sprᵲ
{
    internal const string DoughnutChartTag = "doughnutChart";
    /// <summary>
    /// Child element kept as it was read and appended unchanged, as the last child, on write.
    /// </summary>
    internal XmlElementNode Element;
    internal XmlAttributeMapper DoughnutPoints;
    internal DoughnutHoleFormat HoleSize;

    internal override void ReadXml(XmlElementNode node)
    {
        base.ReadXml(node);
        Element = node.ᜀ(TextLineFormatCollection.b("", 10), node.NamespaceURI);
        if (node.ᜀ(XmlAttributeMapper.abop, node.NamespaceURI) != null)
        {
            DoughnutPoints = new XmlAttributeMapper();
            DoughnutPoints.ReadAttribute(node);
        }
        if (node.ᜀ(DoughnutHoleFormat.ygc, node.NamespaceURI) != null)
        {
            HoleSize = new DoughnutHoleFormat();
            HoleSize.ᜁ(node);
        }
        // The list is cleared first, so only series from this element remain after reading.
        eyy.Clear();
        XmlElementNode[] seriesNodes = node.ᜃ(DoughnutSeries.ᜄ, node.NamespaceURI);
        for (int i = 0; i < seriesNodes.Length; i++)
        {
            DoughnutSeries series = new DoughnutSeries();
            series.ᜁ(seriesNodes[i]);
            // Each series gets a back reference to this serializer through ebn.
            series.ebn = this;
            eyy.Add(series);
        }
        if (node.ᜀ(VaryColorsElement.VaryColorsElementName, node.NamespaceURI) != null)
        {
            eyx = new VaryColorsElement();
            eyx.ReadXml(node);
        }
    }

    internal override void WriteXml(XmlElementNode node)
    {
        // node now refers to the new child, so everything below is written inside it rather than
        // beside it.
        node = node.ᜇ(TextLineFormatCollection.b("", 5), node.NamespaceURI);
        base.WriteXml(node);
        if (eyx != null)
        {
            eyx.WriteXml(node);
        }
        foreach (DoughnutSeries series in eyy)
        {
            series.ᜀ(node);
        }
        if (DoughnutPoints != null)
        {
            DoughnutPoints.WriteAttribute(node);
        }
        if (HoleSize != null)
        {
            HoleSize.ᜀ(node);
        }
        if (Element != null)
        {
            node.AppendChild(Element);
        }
    }

    internal override SeriesBase CreateSeries()
    {
        DoughnutSeries series = new DoughnutSeries();
        eyy.Add(series);
        return series;
    }

    internal override ChartType GetChartType()
    {
        // Only the first series is checked: a non-null ebp on it means exploded.
        if (((DoughnutSeries)eyy[0]).ebp != null)
        {
            return ChartType.DoughnutExploded;
        }
        return ChartType.Doughnut;
    }

    internal override void SetChartType(ChartType chartType, PresentationWriter writer)
    {
        // The exploded type gives every series a new PieSliceFormat with mvz 25, and other types
        // leave the series as they are.
        if (chartType == ChartType.DoughnutExploded)
        {
            foreach (DoughnutSeries series in eyy)
            {
                series.ebp = new PieSliceFormat();
                series.ebp.mvz = 25;
            }
        }
        DoughnutPoints = new XmlAttributeMapper();
        DoughnutPoints.aboo = 0;
        // An existing HoleSize is kept and only a missing one is created, with ygb 50.
        // DoughnutPoints and eyx, by contrast, are replaced on every call.
        if (HoleSize == null)
        {
            HoleSize = new DoughnutHoleFormat();
            HoleSize.ygb = 50;
        }
        eyx = new VaryColorsElement();
        eyx.Enabled = true;
    }

    internal override bool Exploded
    {
        // Exploded reads and writes the VaryColorsElement flag. It is false when no such element
        // exists, and the setter creates one when needed.
        get
        {
            if (eyx == null)
            {
                return false;
            }
            return eyx.Enabled;
        }
        set
        {
            if (eyx == null)
            {
                eyx = new VaryColorsElement();
            }
            eyx.Enabled = value;
        }
    }
}
