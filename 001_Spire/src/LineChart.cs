/*
 * Holds the line-chart part of a chart and moves it between XML and object state. ReadFrom fills
 * each optional sub-serializer only when its child element exists, rebuilds SeriesList from the
 * series elements, and then pushes any series-line settings into every series. WriteTo creates a
 * new child element and writes the parts in a fixed order that differs from the read order.
 * GetChartType works out the public chart type from the grouping and from whether any series shows
 * markers, and SetChartType sets that state from a chosen type. SmoothOption comes from the base
 * class and is shared by ReadFrom, WriteTo and Smooth.
 */
using System;
using System.Collections.Generic;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

class LineChart : ChartPartBase
{
    internal const string ElementName = "lineChart";

    internal DataNodeSerializer TitleBlock;
    /// <summary>
    /// Raw element kept exactly as read and appended unchanged as the last child on write.
    /// </summary>
    internal ElementNode ShapeElement;
    /// <summary>
    /// Stays null when ReadFrom finds no grouping element, yet GetChartType reads it without a
    /// check, so ReadFrom or SetChartType must have set it first.
    /// </summary>
    internal AnimationSerializer2 Grouping;
    internal ExtensionXml LabelSettings;
    /// <summary>
    /// Its Required flag lets GetChartType report LineMarkers for a standard grouping even when no
    /// series has markers.
    /// </summary>
    internal FlagXmlSerializer Markers;
    internal ChartLegendNode HighLowLines;
    /// <summary>
    /// When read, it is applied to each series in SeriesList at that moment; series added later do
    /// not get it.
    /// </summary>
    internal ShapeElementReader SeriesLines;
    /// <summary>
    /// Unlike WriteTo, this reads the children of node itself, so the caller passes the chart
    /// element when reading but its parent when writing.
    /// </summary>
    internal override void ReadFrom(ElementNode node)
    {
        base.ReadFrom(node);

        ElementNode[] seriesNodes;
        int index;
        if (node.GetChildElement(DataNodeSerializer.AxisElementName, node.NamespaceURI) != null)
        {
            TitleBlock = new DataNodeSerializer();
            TitleBlock.ReadNode(node);
        }
        ShapeElement = node.GetChildElement(AnimationEffectCollection.DecryptString("", 11), node.NamespaceURI);
        if (node.GetChildElement(AnimationSerializer2.GroupingElementName, node.NamespaceURI) != null)
        {
            Grouping = new AnimationSerializer2();
            Grouping.ReadElement(node);
        }
        if (node.GetChildElement(ExtensionXml.extensionName, node.NamespaceURI) != null)
        {
            LabelSettings = new ExtensionXml();
            LabelSettings.ReadXml(node);
        }
        if (node.GetChildElement(FlagXmlSerializer.ElementName, node.NamespaceURI) != null)
        {
            Markers = new FlagXmlSerializer();
            Markers.ReadXml(node);
        }

        // Clearing first means a second ReadFrom replaces the series instead of appending
        // duplicates.
        SeriesList.Clear();
        seriesNodes = node.GetChildElements(ChartSeries3.SeriesElementName, node.NamespaceURI);
        for (index = 0; index < seriesNodes.Length; index++)
        {
            ElementNode seriesNode;
            seriesNode = seriesNodes[index];
            ChartSeries3 series;
            series = new ChartSeries3();
            series.ReadXml(seriesNode);
            // Links each series back to this chart; AddSeries does not do this.
            series.BuildListField = this;
            SeriesList.Add(series);

        }

        if (node.GetChildElement(ChartLegendNode.ElementName, node.NamespaceURI) != null)
        {
            HighLowLines = new ChartLegendNode();
            HighLowLines.ReadXml(node);
        }

        if (node.GetChildElement(TimingAttributes.OptionElementName, node.NamespaceURI) != null)
        {
            SmoothOption = new TimingAttributes();
            SmoothOption.LoadEnabled(node);
        }

        // This block must run after the series loop, because it applies the series-line settings
        // to the series that are already in the list; moved earlier, it would find no series.
        if (node.GetChildElement(ShapeElementReader.elementName, node.NamespaceURI) != null)
        {
            SeriesLines = new ShapeElementReader();
            SeriesLines.LoadChildren(node);

            // The enumerator is walked by hand and disposed in finally, just as a foreach loop
            // would do.
            System.Collections.IEnumerator enumerator;
            enumerator = SeriesList.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ChartSeries3 series;
                    series = (ChartSeries3)enumerator.Current;
                    series.ApplySeriesLines(SeriesLines);
                }
            }
            finally
            {
                System.IDisposable disposable;
                disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }
    /// <summary>
    /// The getter reports false without creating SmoothOption. The setter creates it lazily, so
    /// setting even false makes WriteTo emit the option.
    /// </summary>
    internal override bool Smooth
    {
        get
        {
            if (SmoothOption == null)
            {
                return false;
            }
            else
            {
                return SmoothOption.Enabled;
            }
        }
        set
        {
            if (SmoothOption == null)
            {
                SmoothOption = new TimingAttributes();
            }
            SmoothOption.Enabled = value;
        }
    }
    internal override void WriteTo(ElementNode node)
    {
        // All later parts, the base's included, are written into this new element rather than into
        // the node that was passed in.
        node = node.AppendChildElement(AnimationEffectCollection.DecryptString("", 1), node.NamespaceURI);

        base.WriteTo(node);

        // Write order is grouping, smooth option, series, title block, label settings, series
        // lines, markers, high-low lines, raw shape element; changing these steps changes the
        // element order in the output.
        if (Grouping != null)
        {
            Grouping.WriteElement(node);
        }

        if (SmoothOption != null)
        {
            SmoothOption.SaveEnabled(node);
        }

        System.Collections.IEnumerator enumerator;
        enumerator = SeriesList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ChartSeries3 series;
                series = (ChartSeries3)enumerator.Current;
                series.WriteXml(node);
            }
        }
        finally
        {
            System.IDisposable disposable;
            disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        if (TitleBlock != null)
        {
            TitleBlock.WriteNode(node);
        }

        if (LabelSettings != null)
        {
            LabelSettings.WriteXml(node);
        }

        if (SeriesLines != null)
        {
            SeriesLines.SaveChildren(node);
        }

        if (Markers != null)
        {
            Markers.WriteXml(node);
        }

        if (HighLowLines != null)
        {
            HighLowLines.WriteXml(node);
        }

        if (ShapeElement != null)
        {
            node.AppendChild(ShapeElement);
        }
    }
    /// <summary>
    /// Appends an empty series without setting BuildListField and returns it for the caller to
    /// fill.
    /// </summary>
    internal override AnimationNodeBase AddSeries()
    {
        ChartSeries3 series;
        series = new ChartSeries3();
        SeriesList.Add(series);
        return series;
    }
    /// <summary>
    /// The scan stops at the first series that either has no CoreData or has a Plot whose marker
    /// type is not None. A series with CoreData but no Plot counts as having no markers, and an
    /// empty SeriesList gives false. Example: series one has MarkerType None and series two has
    /// CoreData null, so hasMarkers becomes true and a Standard grouping returns LineMarkers.
    /// </summary>
    internal override Spire.Presentation.Charts.ChartType GetChartType()
    {
        ChartSeries3 series;
        bool hasMarkers;
        hasMarkers = false;
        System.Collections.IEnumerator enumerator;
        enumerator = SeriesList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                series = (ChartSeries3)enumerator.Current;
                if (series.CoreData == null)
                {
                    hasMarkers = true;
                    break;
                }
                if (series.CoreData.Plot != null)
                {
                    if (series.CoreData.Plot.MarkerType != ChartMarkerType.None)
                    {
                        hasMarkers = true;
                        break;
                    }
                }

            }
        }
        finally
        {
            System.IDisposable disposable;
            disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // Only the Standard branch looks at Markers; the stacked and percent-stacked branches use
        // hasMarkers alone.
        if (Grouping.CurrentHandle == ChartGrouping.Stacked)
        {
            if (hasMarkers)
            {
                return Spire.Presentation.Charts.ChartType.LineMarkersStacked;
            }
            else
            {
                return Spire.Presentation.Charts.ChartType.LineStacked;
            }
        }
        else if (Grouping.CurrentHandle == ChartGrouping.Standard)
        {
            if (hasMarkers)
            {
                return Spire.Presentation.Charts.ChartType.LineMarkers;
            }
            else if (Markers != null && Markers.Required)
            {
                return Spire.Presentation.Charts.ChartType.LineMarkers;
            }
            else
            {
                return Spire.Presentation.Charts.ChartType.Line;

            }
        }
        else if (Grouping.CurrentHandle == ChartGrouping.PercentStacked)
        {
            if (hasMarkers)
            {
                return Spire.Presentation.Charts.ChartType.LineMarkers100PercentStacked;
            }
            else
            {
                return Spire.Presentation.Charts.ChartType.Line100PercentStacked;
            }
        }
        // Any other grouping value falls back to a plain line chart.
        return Spire.Presentation.Charts.ChartType.Line;
    }
    /// <summary>
    /// Grouping and Markers are always replaced with new instances, so whatever ReadFrom loaded
    /// into them is dropped, and every matched branch sets Markers.Required to true. Series that
    /// already have CoreData keep their markers. A chart type that matches no branch leaves both
    /// new objects at their defaults.
    /// </summary>
    internal override void SetChartType(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer effects)
    {
        Grouping = new AnimationSerializer2();
        Markers = new FlagXmlSerializer();
        if (chartType == Spire.Presentation.Charts.ChartType.Line)
        {
            Grouping.CurrentHandle = ChartGrouping.Standard;
            Markers.Required = (true);
            System.Collections.IEnumerator enumerator;
            enumerator = SeriesList.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ChartSeries3 series;
                    series = (ChartSeries3)enumerator.Current;
                    // A series without CoreData would count as a marker series in GetChartType, so
                    // it gets a plot with marker type None.
                    if (series.CoreData == null)
                    {
                        series.CoreData = new ComponentSerializer();
                        series.CoreData.Plot = new MarkerProperties();
                        series.CoreData.Plot.MarkerType = Spire.Presentation.Charts.ChartMarkerType.None;
                    }
                }
            }
            finally
            {
                System.IDisposable disposable;
                disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        else if (chartType == Spire.Presentation.Charts.ChartType.LineMarkers)
        {
            Grouping.CurrentHandle = ChartGrouping.Standard;
            Markers.Required = (true);
            System.Collections.IEnumerator enumerator;
            enumerator = SeriesList.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ChartSeries3 series;
                    series = (ChartSeries3)enumerator.Current;
                    if (series.CoreData == null)
                    {
                        series.CoreData = new ComponentSerializer();
                        series.CoreData.Plot = new MarkerProperties();
                        series.CoreData.Plot.MarkerType = Spire.Presentation.Charts.ChartMarkerType.None;
                    }
                }
            }
            finally
            {
                System.IDisposable disposable;
                disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

        }
        else if (chartType == Spire.Presentation.Charts.ChartType.LineStacked)
        {
            // Example: for LineStacked with every series lacking CoreData, each series gets
            // MarkerType None, hasMarkers ends false, and GetChartType returns LineStacked.
            Grouping.CurrentHandle = ChartGrouping.Stacked;
            Markers.Required = (true);
            System.Collections.IEnumerator enumerator;
            enumerator = SeriesList.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ChartSeries3 series;
                    series = (ChartSeries3)enumerator.Current;
                    if (series.CoreData == null)
                    {
                        series.CoreData = new ComponentSerializer();
                        series.CoreData.Plot = new MarkerProperties();
                        series.CoreData.Plot.MarkerType = Spire.Presentation.Charts.ChartMarkerType.None;
                    }
                }
            }
            finally
            {
                System.IDisposable disposable;
                disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

        }
        else if (chartType == Spire.Presentation.Charts.ChartType.Line100PercentStacked)
        {
            Grouping.CurrentHandle = ChartGrouping.PercentStacked;
            Markers.Required = (true);
            System.Collections.IEnumerator enumerator;
            enumerator = SeriesList.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ChartSeries3 series;
                    series = (ChartSeries3)enumerator.Current;
                    if (series.CoreData == null)
                    {
                        series.CoreData = new ComponentSerializer();
                        series.CoreData.Plot = new MarkerProperties();
                        series.CoreData.Plot.MarkerType = Spire.Presentation.Charts.ChartMarkerType.None;
                    }
                }
            }
            finally
            {
                System.IDisposable disposable;
                disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        else if (chartType == Spire.Presentation.Charts.ChartType.LineMarkers100PercentStacked)
        {
            Grouping.CurrentHandle = ChartGrouping.PercentStacked;
            Markers.Required = true;

        }
    }
}
