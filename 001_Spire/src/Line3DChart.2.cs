/*
 * Reads and writes a 3D line chart node with optional view, gap depth, plot settings and
 * vary-colors parts. The series list is held in the inherited eyy and vary colors in the inherited
 * eyx.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class Line3DChart : sprᵲ
{
	internal const string ChartElementName = "line3DChart";

	internal View3DElement view3D;
	internal XmlElementNode element;
	internal GapDepthElement depthSettings;
	internal PlotSettingsElement plotSettings;

	internal override void ReadXml(XmlElementNode node)
	{
		base.ReadXml(node);

		// Each optional part is created only when its child is found, and its reader is given the
		// chart node, not the child.
		if (node.ᜀ(View3DElement.lhe, node.NamespaceURI) != null)
		{
			view3D = new View3DElement();
			view3D.ᜁ(node);
		}

		element = node.ᜀ(
			TextLineFormatCollection.b("", 12), node.NamespaceURI);

		if (node.ᜀ(GapDepthElement.mcz, node.NamespaceURI) != null)
		{
			depthSettings = new GapDepthElement();
			depthSettings.ᜁ(node);
		}

		if (node.ᜀ(PlotSettingsElement.ebt, node.NamespaceURI) != null)
		{
			plotSettings = new PlotSettingsElement();
			plotSettings.ᜁ(node);
		}

		// Clearing first makes a second read replace the series instead of adding to them, and
		// each series gets this chart as its owner in ebn.
		eyy.Clear();
		XmlElementNode[] seriesNodes = node.ᜃ(sprἦ.ᜆ, node.NamespaceURI);
		for (int i = 0; i < seriesNodes.Length; i++)
		{
			sprἦ series = new sprἦ();
			series.ᜁ(seriesNodes[i]);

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
		// Everything below is written into the new child, so the order of these calls sets the
		// child order; the element kept from ReadXml is appended last, unchanged.
		node = node.ᜇ(TextLineFormatCollection.b("", 12), node.NamespaceURI);
		base.WriteXml(node);

		if (plotSettings != null)
		{
			plotSettings.ᜀ(node);
		}

		if (eyx != null)
		{
			eyx.WriteXml(node);
		}

		foreach (sprἦ series in eyy)
		{
			series.ᜀ(node);
		}

		if (view3D != null)
		{
			view3D.ᜀ(node);
		}

		if (depthSettings != null)
		{
			depthSettings.ᜀ(node);
		}

		if (element != null)
		{
			node.AppendChild(element);
		}
	}

	internal override int GapDepth
	{
		get
		{
			if (depthSettings == null)
			{
				// The default is 150 when no gap depth element is present.
				return 150;
			}
			return depthSettings.mcy;
		}
		// Each set replaces the element with a fresh one before storing the value.
		set
		{
			(depthSettings = new GapDepthElement()).mcy = value;
		}
	}

	internal override SeriesBase AddSeries()
	{
		sprἦ gss = new sprἦ();
		eyy.Add(gss);
		return gss;
	}

	internal override ChartType GetChartKind()
	{
		return ChartType.Line3D;
	}

	internal override void Initialize(ChartType chartType, PresentationWriter writer)
	{
		// Both parameters are unused, and plot settings are reset to a default style.
		plotSettings = new PlotSettingsElement();
		plotSettings.ebs = ChartStyleDefaults.ᜂ;
	}

	internal override bool ExtensionEnabled
	{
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
			// The element is created on demand, so even setting false leaves an element for
			// WriteXml to write.
			if (eyx == null)
			{
				eyx = new VaryColorsElement();
			}
			eyx.Enabled = value;
		}
	}

	internal override bool IsSupported
	{
		get { return true; }
	}
}
