/*
 * Converts a scatter chart group between its XML element and its in-memory settings, and between
 * those settings and the public ChartType values. ReadXml fills the inherited fields through the
 * base class, then the layout, a rebuilt series list, the vary-colors flag and one raw child node.
 * WriteXml emits all of them under a new child element. GetChartType infers the type from the
 * layout kind and the first series, and ApplyChartType rewrites both for a requested type.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class ScatterChartSerializer : ChartGroupSerializer
{
	internal const string ScatterChartElementName = "scatterChart";

	internal XmlElementNode ChartNode;

	internal ScatterLayoutSettings ScatterLayout;

	public ScatterChartSerializer()
	{
	}

	internal override void ReadXml(XmlElementNode node)
	{
		int num = 13;
		base.ReadXml(node);
		// Here node is already the scatter element: series and settings are looked up among its
		// own children.
		ChartNode = node.GetChild(TextLineFormatCollection.b("", num), node.NamespaceURI);
		if (node.GetChild(ScatterLayoutSettings.ElementName, node.NamespaceURI) != null)
		{
			ScatterLayout = new ScatterLayoutSettings();
			ScatterLayout.ReadXml(node);
		}
		// Clearing first stops series from an earlier read or from CreateSeries piling up; each
		// new series is linked back to this group.
		Series.Clear();
		XmlElementNode[] seriesNodes = node.GetChildren(ChartSeries.ElementName, node.NamespaceURI);
		for (int i = 0; i < seriesNodes.Length; i++)
		{
			ChartSeries series = new ChartSeries();
			series.ReadXml(seriesNodes[i]);
			series.ChartGroup = this;
			Series.Add(series);
		}
		if (node.GetChild(VaryColorsElement.VaryColorsElementName, node.NamespaceURI) != null)
		{
			VaryColorsSettings = new VaryColorsElement();
			VaryColorsSettings.ReadXml(node);
		}
	}

	internal override void WriteXml(XmlElementNode node)
	{
		int num = 13;
		// Children are written in this order: base content, layout, vary colors, series, then the
		// raw node kept by ReadXml.
		node = node.AddChild(TextLineFormatCollection.b("", num), node.NamespaceURI);
		base.WriteXml(node);
		if (ScatterLayout != null)
		{
			ScatterLayout.WriteXml(node);
		}
		if (VaryColorsSettings != null)
		{
			VaryColorsSettings.WriteXml(node);
		}
		foreach (ChartSeries series in Series)
		{
			series.WriteXml(node);
		}
		if (ChartNode != null)
		{
			node.AppendChild(ChartNode);
		}
	}

	internal override SeriesBase CreateSeries()
	{
		ChartSeries series = new ChartSeries();
		Series.Add(series);
		return series;
	}

	internal override bool VaryColors
	{
		get
		{
			// Reading reports false when no settings exist; setting any value creates them, so
			// WriteXml then emits the element.
			if (VaryColorsSettings == null)
			{
				return false;
			}
			return VaryColorsSettings.Enabled;
		}
		set
		{
			if (VaryColorsSettings == null)
			{
				VaryColorsSettings = new VaryColorsElement();
			}
			VaryColorsSettings.Enabled = value;
		}
	}

	internal override ChartType GetChartType()
	{
		// Any kind other than LineMarker counts as smooth, and the first series' marker chooses
		// lines only or lines with markers; for example, SmoothMarker with marker symbol None
		// gives ScatterSmoothLines.
		if (ScatterLayout.Kind != ScatterLayoutKind.LineMarker)
		{
			ChartSeries firstSeries = (ChartSeries)Series[0];
			if (firstSeries.DataLabels.Marker != null && firstSeries.DataLabels.Marker.Symbol == ChartMarkerType.None)
			{
				return ChartType.ScatterSmoothLines;
			}
			return ChartType.ScatterSmoothLinesAndMarkers;
		}
		if (Series == null || Series.Count == 0)
		{
			return ChartType.ScatterStraightLinesAndMarkers;
		}
		ChartSeries series = (ChartSeries)Series[0];
		if (series.DataLabels.Marker != null && series.DataLabels.Marker.Symbol == ChartMarkerType.None)
		{
			return ChartType.ScatterStraightLines;
		}
		if (series.ShapeProperties != null)
		{
			return ChartType.ScatterMarkers;
		}
		return ChartType.ScatterStraightLinesAndMarkers;
	}

	internal override void ApplyChartType(ChartType chartType, PresentationWriter writer)
	{
		// Each listed type installs a fresh layout, and other types change nothing. Smooth types
		// enable a line format on every series, and line-only types set each marker symbol to
		// None.
		if (chartType == ChartType.ScatterMarkers)
		{
			ScatterLayout = new ScatterLayoutSettings();
			ScatterLayout.Kind = ScatterLayoutKind.LineMarker;
		}
		if (chartType == ChartType.ScatterSmoothLinesAndMarkers)
		{
			ScatterLayout = new ScatterLayoutSettings();
			ScatterLayout.Kind = ScatterLayoutKind.SmoothMarker;
			foreach (ChartSeries series in Series)
			{
				series.LineFormat = new TextLineFormatSerializer();
				series.LineFormat.IsEnabled = true;
			}
		}
		if (chartType == ChartType.ScatterSmoothLines)
		{
			ScatterLayout = new ScatterLayoutSettings();
			ScatterLayout.Kind = ScatterLayoutKind.SmoothMarker;
			foreach (ChartSeries series in Series)
			{
				series.LineFormat = new TextLineFormatSerializer();
				series.LineFormat.IsEnabled = true;
				series.DataLabels.Marker = new MarkerProperties();
				series.DataLabels.Marker.Symbol = ChartMarkerType.None;
			}
		}
		if (chartType == ChartType.ScatterStraightLinesAndMarkers)
		{
			ScatterLayout = new ScatterLayoutSettings();
			ScatterLayout.Kind = ScatterLayoutKind.LineMarker;
		}
		if (chartType == ChartType.ScatterStraightLines)
		{
			ScatterLayout = new ScatterLayoutSettings();
			ScatterLayout.Kind = ScatterLayoutKind.LineMarker;
			foreach (ChartSeries series in Series)
			{
				series.DataLabels = new SeriesDataLabels();
				series.DataLabels.Marker = new MarkerProperties();
				series.DataLabels.Marker.Symbol = ChartMarkerType.None;
			}
		}
	}
}
