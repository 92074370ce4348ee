/*
 * Reads and writes a 3D bar chart element, keeping each optional setting (direction, gap width,
 * axis size, grouping, shape, vary-colors) in its own serializer. A serializer exists only when
 * ReadXml found its child node or code assigned it, and WriteXml emits only those that exist.
 * ReadXml also rebuilds the series list and links each entry back to this part. A static table
 * maps every supported ChartType to a direction, grouping and shape: ResolveChartType searches it
 * by those three values and ApplyChartType by chart type. Getters substitute defaults when a
 * serializer is null.
 */
using System.Collections;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class Bar3DChartPart : ChartPartBase
{
	#region XmlName
	/// <summary>
	/// Name in the office drawing.
	/// </summary>
	internal const string ChartElementName = "bar3DChart";
	#endregion

	/// <summary>
	/// ResolveChartType reads valueKind from this without a null check, so ReadXml or
	/// ApplyChartType must have set it first.
	/// </summary>
	internal ChartValueSerializer DirectionOptions;
	/// <summary>
	/// Kept as found and re-appended at the end of WriteXml without being parsed.
	/// </summary>
	internal ElementNode ChartElement;
	/// <summary>
	/// Backs LayoutSize; null means the getter reports 150.
	/// </summary>
	internal GapWidthSerializer LayoutOptions;
	/// <summary>
	/// Backs GapSize through its Size; null means 150.
	/// </summary>
	internal AxisSettings AxisOptions;
	/// <summary>
	/// Holds the ImageFormat2 grouping that ResolveChartType treats as Clustered when this is null.
	/// </summary>
	internal EffectSerializer2 LabelOptions;
	/// <summary>
	/// Null is treated as Box by ResolveChartType.
	/// </summary>
	internal ShapeTypeHolder ShapeOptions;

	#region Method Overrided
	internal override void ReadXml(ElementNode chartNode)
	{
		ElementNode[] xnl;
		ElementNode xn;
		ChartSeriesEntry po;

		base.ReadXml(chartNode);

		//read bar direction.
		if (chartNode.SelectSingleNode(ChartValueSerializer.valueNodeName, chartNode.NamespaceURI) != null)
		{
			this.DirectionOptions = new ChartValueSerializer();
			this.DirectionOptions.ReadValue(chartNode);
		}

		this.ChartElement = chartNode.SelectSingleNode(AnimationEffectCollection.ResolveText("", 18), chartNode.NamespaceURI);

		if (chartNode.SelectSingleNode(GapWidthSerializer.GapWidthName, chartNode.NamespaceURI) != null)
		{
			this.LayoutOptions = new GapWidthSerializer();
			this.LayoutOptions.ReadGapWidth(chartNode);
		}

		if (chartNode.SelectSingleNode(AxisSettings.ElementName, chartNode.NamespaceURI) != null)
		{
			this.AxisOptions = new AxisSettings();
			this.AxisOptions.ReadSettings(chartNode);
		}

		// Presence is tested with AnimationSerializer2's element name, while the reading is done
		// by EffectSerializer2.
		if (chartNode.SelectSingleNode(AnimationSerializer2.ElementName, chartNode.NamespaceURI) != null)
		{
			this.LabelOptions = new EffectSerializer2();
			this.LabelOptions.ReadEffect(chartNode);
		}

		if (chartNode.SelectSingleNode(ShapeTypeHolder.ElementName, chartNode.NamespaceURI) != null)
		{
			this.ShapeOptions = new ShapeTypeHolder();
			this.ShapeOptions.ReadShapeType(chartNode);
		}

		//clear series
		this.Series.Clear();

		//get the all serie nodes.
		xnl = chartNode.SelectNodesNS(ChartSeriesEntry.ElementName, chartNode.NamespaceURI);

		//reading all serie nodes.
		for(int i = 0;i < xnl.Length; i++)
		{
			xn = xnl[i];
			
			po = new ChartSeriesEntry();
			// The owner link is set before the entry reads its own XML.
			po.BuildListField = this;
			po.ReadXml(xn);		
		
			this.Series.Add(po);
		}

		// m_varyColors is inherited, and IsVisible reads it.
		if (chartNode.SelectSingleNode(TimingAttributes.AttributeName, chartNode.NamespaceURI) != null)
		{
			this.m_varyColors = new TimingAttributes();
			this.m_varyColors.LoadEnabled(chartNode);
		}
	}
	
	internal override void WriteXml(ElementNode chartNode)
	{
		// Every write below goes into this child rather than into the node that was passed in.
		chartNode = chartNode.GetOrCreateChild(AnimationEffectCollection.ResolveText("", 5), chartNode.NamespaceURI);

		//call the _base save method
		base.WriteXml(chartNode);

		//save bar direction
		if (this.DirectionOptions != null)
		{
			this.DirectionOptions.WriteValue(chartNode);
		}

		if (this.LabelOptions != null)
		{
			this.LabelOptions.WriteEffect(chartNode);
		}

		if (this.m_varyColors != null)
		{
			this.m_varyColors.SaveEnabled(chartNode);
		}

		foreach (ChartSeriesEntry series in this.Series)
		{
			series.WriteXml(chartNode);
		}

		if (this.AxisOptions != null)
		{
			this.AxisOptions.WriteSettings(chartNode);
		}

		if (this.LayoutOptions != null)
		{
			this.LayoutOptions.WriteGapWidth(chartNode);
		}

		if (this.ShapeOptions != null)
		{
			this.ShapeOptions.WriteShapeType(chartNode);
		}

		if (this.ChartElement != null)
		{
			// The preserved element is always appended last.
			chartNode.AppendChild(this.ChartElement);
		}
	}
	#endregion

	#region Chart3D Helper
	internal override bool Is3D
	{
		get
		{
			return true;
		}
	}

	internal override ShapeTypeHolder Shape
	{
		get
		{
			return this.ShapeOptions;
		}

		set
		{
			this.ShapeOptions = value;
		}
	}

	#region Auto Random Color Management
	internal override bool IsVisible
	{			
		get
		{
			// Without a vary-colors node this reports false; the setter creates the node on
			// demand.
			if (this.m_varyColors == null)
			{
				return false;
			}

			return this.m_varyColors.Enabled;
		}

		set
		{
			if (this.m_varyColors == null)
			{
				this.m_varyColors = new TimingAttributes();
			}
			this.m_varyColors.Enabled = value;
		}
	}

	internal override int LayoutSize
	{
		get
		{
			return this.LayoutOptions == null ? 150 : this.LayoutOptions.GapWidth;
		}

		set
		{
			(this.LayoutOptions = new GapWidthSerializer()).GapWidth = value;
		}
	}

	internal override int GapSize
	{
		get
		{
			return this.AxisOptions == null ? 150 : this.AxisOptions.Size;
		}

		set
		{
			(this.AxisOptions = new AxisSettings()).Size = value;
		}
	}
	#endregion

	/// <summary>
	/// Appends a fresh entry and returns it as AnimationNodeBase. Unlike entries built by ReadXml,
	/// it gets no owner link here.
	/// </summary>
	internal override AnimationNodeBase AddSeries()
	{
		ChartSeriesEntry newSerie = new ChartSeriesEntry();
		this.Series.Add(newSerie);
		return newSerie;
	}
	#endregion

	#region auxiliary members

	/// <summary>
	/// Each row is an object[] of ChartType, BarDirection, ImageFormat2 and ChartShapeType, and
	/// lookups return the first matching row.
	/// </summary>
	internal static System.Collections.ArrayList SeriesTemplates = new ArrayList();

	/// <summary>
	/// Fills 27 rows: 16 column rows (four shapes by four groupings) and 11 bar rows. No bar row
	/// uses Standard, and there is no percent-stacked horizontal cone. For example, a Bar,
	/// Standard, Box combination matches nothing and falls back to Column3DClustered.
	/// </summary>
	static Bar3DChartPart()
	{
		SeriesTemplates.Add(new object[]{ChartType.Column3DClustered,	BarDirection.Column,	ImageFormat2.Clustered,		ChartShapeType.Box});
		SeriesTemplates.Add(new object[]{ChartType.Column3DStacked,	BarDirection.Column,	ImageFormat2.Stacked,		ChartShapeType.Box});
		SeriesTemplates.Add(new object[]{ChartType.Column3D100PercentStacked,	BarDirection.Column,	ImageFormat2.PercentStacked,	ChartShapeType.Box});
		SeriesTemplates.Add(new object[]{ChartType.Column3D,			BarDirection.Column,	ImageFormat2.Standard,		ChartShapeType.Box});

		SeriesTemplates.Add(new object[]{ChartType.CylinderClustered, BarDirection.Column,	ImageFormat2.Clustered,		ChartShapeType.Cylinder});
		SeriesTemplates.Add(new object[]{ChartType.CylinderStacked, BarDirection.Column,	ImageFormat2.Stacked,		ChartShapeType.Cylinder});
		SeriesTemplates.Add(new object[]{ChartType.Cylinder100PercentStacked, BarDirection.Column,	ImageFormat2.PercentStacked,	ChartShapeType.Cylinder});
		SeriesTemplates.Add(new object[] { ChartType.Cylinder3DClustered, BarDirection.Column, ImageFormat2.Standard, ChartShapeType.Cylinder });
		
		SeriesTemplates.Add(new object[]{ChartType.ConeClustered, BarDirection.Column,	ImageFormat2.Clustered,		ChartShapeType.Cone});
		SeriesTemplates.Add(new object[]{ChartType.ConeStacked, BarDirection.Column,	ImageFormat2.Stacked,		ChartShapeType.Cone});
		SeriesTemplates.Add(new object[]{ChartType.Cone100PercentStacked, BarDirection.Column,	ImageFormat2.PercentStacked,	ChartShapeType.Cone});
		SeriesTemplates.Add(new object[] { ChartType.Cone3DClustered, BarDirection.Column, ImageFormat2.Standard, ChartShapeType.Cone });
		
		SeriesTemplates.Add(new object[]{ChartType.PyramidClustered, BarDirection.Column,	ImageFormat2.Clustered,		ChartShapeType.Pyramid});
		SeriesTemplates.Add(new object[]{ChartType.PyramidStacked, BarDirection.Column,	ImageFormat2.Stacked,		ChartShapeType.Pyramid});
		SeriesTemplates.Add(new object[]{ChartType.Pyramid100PercentStacked, BarDirection.Column,	ImageFormat2.PercentStacked,	ChartShapeType.Pyramid});
		SeriesTemplates.Add(new object[] { ChartType.Pyramid3DClustered, BarDirection.Column, ImageFormat2.Standard, ChartShapeType.Pyramid });
		
		SeriesTemplates.Add(new object[]{ChartType.Bar3DClustered,	BarDirection.Bar,	ImageFormat2.Clustered,		ChartShapeType.Box});
		SeriesTemplates.Add(new object[]{ChartType.Bar3DStacked,		BarDirection.Bar,	ImageFormat2.Stacked,		ChartShapeType.Box});
		SeriesTemplates.Add(new object[]{ChartType.Bar3D100PercentStacked,		BarDirection.Bar,	ImageFormat2.PercentStacked,	ChartShapeType.Box});

		SeriesTemplates.Add(new object[]{ChartType.CylinderClusteredHorizontal,	BarDirection.Bar,	ImageFormat2.Clustered,		ChartShapeType.Cylinder});
		SeriesTemplates.Add(new object[]{ChartType.CylinderStackedHorizontal,		BarDirection.Bar,	ImageFormat2.Stacked,		ChartShapeType.Cylinder});
		SeriesTemplates.Add(new object[]{ChartType.CylinderPercentsStackedHorizontal,		BarDirection.Bar,	ImageFormat2.PercentStacked,	ChartShapeType.Cylinder});
		
		SeriesTemplates.Add(new object[]{ChartType.ConeClusteredHorizontal,	BarDirection.Bar,	ImageFormat2.Clustered,		ChartShapeType.Cone});
		SeriesTemplates.Add(new object[]{ChartType.ConeStackedHorizontal,		BarDirection.Bar,	ImageFormat2.Stacked,		ChartShapeType.Cone});
		
		SeriesTemplates.Add(new object[]{ChartType.PyramidClusteredHorizontal,	BarDirection.Bar,	ImageFormat2.Clustered,		ChartShapeType.Pyramid});
		SeriesTemplates.Add(new object[]{ChartType.PyramidStackedHorizontal,		BarDirection.Bar,	ImageFormat2.Stacked,		ChartShapeType.Pyramid});
		SeriesTemplates.Add(new object[]{ChartType.PyramidPercentsStackedHorizontal,		BarDirection.Bar,	ImageFormat2.PercentStacked,	ChartShapeType.Pyramid});
	}

	internal override ChartType ResolveChartType()
	{
		foreach(object[] row in SeriesTemplates)
		{
			// Example: direction Column, grouping Stacked and a null ShapeOptions (treated as Box)
			// match the second row, giving Column3DStacked.
			if (this.DirectionOptions.valueKind == (BarDirection)row[1] &&
				(this.LabelOptions == null ? ImageFormat2.Clustered : this.LabelOptions.Effect) == (ImageFormat2)row[2] &&
				(this.ShapeOptions == null ? ChartShapeType.Box : this.ShapeOptions.ShapeType) == (ChartShapeType)row[3]
				)
			{
				return (ChartType)row[0];
			}
		}
	
		// Any combination missing from the table resolves to this type.
		return ChartType.Column3DClustered;
	}

	internal override void ApplyChartType(ChartType value, EffectCollectionSerializer effects)
	{
		// Direction and grouping serializers are always replaced. ShapeOptions changes only when a
		// row matches, so an unknown type keeps the previous shape.
		this.DirectionOptions = new ChartValueSerializer();
		this.LabelOptions = new EffectSerializer2();

		foreach(object[] row in SeriesTemplates)
		{
			// Example: CylinderStackedHorizontal sets Bar, Stacked and Cylinder, and the loop
			// stops at that first match.
			if (value == (ChartType)row[0])
			{
				this.DirectionOptions.valueKind = (BarDirection)row[1];
				
				this.LabelOptions.Effect = (ImageFormat2)row[2];
				
				this.ShapeOptions = new ShapeTypeHolder((ChartShapeType)row[3]);
				break;
			}
		} 
	}
	#endregion
}
