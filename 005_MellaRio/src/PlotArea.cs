/*
 * Models a chart's plot area: its layout, data table, shape properties and extension list, plus
 * any number of charts and axes kept in two pairs of parallel lists, one holding the objects and
 * one holding an enum tag for each. LoadFromXml walks the child elements in order and appends each
 * chart or axis with its tag. Serialize and ToXml then walk those lists by index and use the tag
 * to choose the cast and the output. The binary form writes axes before charts and leaves out the
 * extension list, while the XML form writes charts before axes and includes it.
 */
using System.Xml;
using System.Collections.Generic;
using System.Text;

/// <summary>
///  Contain the class for plot area of chart.
/// 
/// </summary>
class PlotArea : ChartElement
{
	internal Layout2 Layout;

	/// <summary>
	/// ChartTypes[i] is the tag for Charts[i]; it decides which class Charts[i] is cast to and
	/// which element name it gets. LoadFromXml always adds to both lists together, and any other
	/// code adding a chart must do the same, since Serialize and ToXml index ChartTypes by the
	/// position in Charts.
	/// </summary>
	internal List<Enum239> ChartTypes;

	internal List<object> Charts;

	/// <summary>
	/// AxisKinds[i] tags Axes[i] the same way: Item0 goes with catAx, Item1 with dateAx, Item2 with
	/// serAx and Item3 with valAx, and the two lists must keep equal length.
	/// </summary>
	internal List<GainMode> AxisKinds;

	internal List<object> Axes;

	internal DataTable2 DataTable;

	internal ShapeProperties ShapeProperties;

	internal ExtensionList ExtensionList;

	#region Constructors
	/// <summary>
	/// The four lists start empty so the loader can Add and the writers can read Count without null
	/// checks; the single members stay null until their element is read.
	/// </summary>
	internal PlotArea()
	{
		ChartTypes = new List<Enum239>();
		AxisKinds = new List<GainMode>();
		Charts = new List<object>();
		Axes = new List<object>();
	}
	#endregion

	/// <summary>
	/// Writes Layout, DataTable, ShapeProperties, then every axis, then every chart, each under its
	/// own ElementIds code, and returns what class61_0.method_92 yields; ExtensionList has no
	/// record here.
	/// </summary>
	internal override byte[] Serialize()
	{
		this.vmethod_36(ElementIds.byte_573, Layout);
		this.vmethod_36(ElementIds.byte_596, DataTable);
		// When no spPr was read, an empty ShapeProperties is created and kept, so after Serialize
		// the field is no longer null and a later ToXml writes it too.
		if (ShapeProperties == null)
		{
			ShapeProperties = new ShapeProperties();
		}
		// class61_0.string_0 is copied from this element's class61_0 into the shape properties'
		// class61_0 before method_11 writes them.
		ShapeProperties.class61_0.string_0 = class61_0.string_0;
		this.method_11(ElementIds.byte_597, ShapeProperties);
		for (int i = 0; i < Axes.Count; i++)
		{
			object o = Axes[i];
			// A tag with no case writes nothing for that axis; a tag that does not match the
			// stored object's class makes the cast throw InvalidCastException.
			switch (AxisKinds[i])
			{
				case GainMode.Item0:
					{
						this.vmethod_36(ElementIds.byte_592, (CategoryAxis)o);
					}
					break;
				case GainMode.Item1:
					{
						this.vmethod_36(ElementIds.byte_593, (ChartAxis2)o);
					}
					break;
				case GainMode.Item2:
					{
						this.vmethod_36(ElementIds.byte_594, (Axis2)o);
					}
					break;
				case GainMode.Item3:
					{
						this.vmethod_36(ElementIds.byte_595, (ValueAxis)o);
					}
					break;
			}
		}
		for (int i = 0; i < Charts.Count; i++)
		{
			object o = Charts[i];
			// Same scheme for charts: for example const_9 casts the entry to AreaChart and writes
			// it under byte_584.
			switch (ChartTypes[i])
			{
				case Enum239.const_0:
					{
						this.vmethod_36(ElementIds.byte_575, (Area3DChart)o);
					}
					break;
				case Enum239.const_1:
					{
						this.vmethod_36(ElementIds.byte_576, (AreaChart3)o);
					}
					break;
				case Enum239.const_2:
					{
						this.vmethod_36(ElementIds.byte_577, (BarChart)o);
					}
					break;
				case Enum239.const_3:
					{
						this.vmethod_36(ElementIds.byte_578, (BarChart2)o);
					}
					break;
				case Enum239.const_4:
					{
						this.vmethod_36(ElementIds.byte_579, (BubbleChart)o);
					}
					break;
				case Enum239.const_5:
					{
						this.vmethod_36(ElementIds.byte_580, (DoughnutChart)o);
					}
					break;
				case Enum239.const_6:
					{
						this.vmethod_36(ElementIds.byte_581, (AreaChart2)o);
					}
					break;
				case Enum239.const_7:
					{
						this.vmethod_36(ElementIds.byte_582, (LineChart)o);
					}
					break;
				case Enum239.const_8:
					{
						this.vmethod_36(ElementIds.byte_583, (OfPieChart)o);
					}
					break;
				case Enum239.const_9:
					{
						this.vmethod_36(ElementIds.byte_584, (AreaChart)o);
					}
					break;
				case Enum239.const_10:
					{
						this.vmethod_36(ElementIds.byte_585, (PieChart)o);
					}
					break;
				case Enum239.const_11:
					{
						this.vmethod_36(ElementIds.byte_586, (RadarChart)o);
					}
					break;
				case Enum239.const_12:
					{
						this.vmethod_36(ElementIds.byte_587, (ScatterChart)o);
					}
					break;
				case Enum239.const_13:
					{
						this.vmethod_36(ElementIds.byte_588, (StockChart)o);
					}
					break;
				case Enum239.const_14:
					{
						this.vmethod_36(ElementIds.byte_589, (SurfaceChart)o);
					}
					break;
				case Enum239.const_15:
					{
						this.vmethod_36(ElementIds.byte_590, (Surface3DChart)o);
					}
					break;
			}
		}
		return class61_0.method_92();
	}
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		// Children are handled in document order and the lists are not cleared first, so loading
		// twice into one object appends a second set of charts and axes. Repeated spPr, dTable,
		// layout or extLst elements replace the earlier object, while each chart or axis element
		// adds a new entry; names that match no case, including text nodes, are skipped.
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			string localName = xmlNode.LocalName;
			// The name is hashed once with NameHasher.smethod_0 and the nested range tests narrow
			// the hash down to one small switch; every case still compares localName itself, so a
			// name that only shares a hash is ignored.
			uint hash = NameHasher.smethod_0(localName);
			// Worked trace: a hash of 1374592913u passes <= 1374592913u, fails <= 614081702u and
			// <= 892668347u, and reaches the switch holding case 1374592913u, where localName must
			// also equal lineChart before a LineChart is added with const_7.
			if (hash <= 1374592913u)
			{
				if (hash <= 614081702u)
				{
					if (hash <= 271552528u)
					{
						switch (hash)
						{
							case 271552528u:
								if (localName == "dateAx")
								{
									ChartAxis2 dateAxis = new ChartAxis2();
									dateAxis.vmethod_7(xmlNode);
									Axes.Add(dateAxis);
									AxisKinds.Add(GainMode.Item1);
								}
								break;
							case 239599171u:
								if (localName == "bar3DChart")
								{
									// Each tag is bound here to one class and one Enum239 constant
									// (bar3DChart to BarChart and const_2); Serialize and
									// WriteChart cast by that constant, so changing a pairing
									// means changing all three places.
									BarChart bar3DChart = new BarChart();
									bar3DChart.ReadXml(xmlNode);
									Charts.Add(bar3DChart);
									ChartTypes.Add(Enum239.const_2);
								}
								break;
							case 187049056u:
								if (localName == "spPr")
								{
									ShapeProperties = new ShapeProperties();
									ShapeProperties.ParseXml(xmlNode);
								}
								break;
						}
					}
					else
					{
						switch (hash)
						{
							case 614081702u:
								if (localName == "ofPieChart")
								{
									OfPieChart ofPieChart = new OfPieChart();
									ofPieChart.ReadXml(xmlNode);
									Charts.Add(ofPieChart);
									ChartTypes.Add(Enum239.const_8);
								}
								break;
							case 498633413u:
								if (localName == "surface3DChart")
								{
									SurfaceChart surface3DChart = new SurfaceChart();
									surface3DChart.ReadXml(xmlNode);
									Charts.Add(surface3DChart);
									ChartTypes.Add(Enum239.const_14);
								}
								break;
							case 368185909u:
								if (localName == "dTable")
								{
									DataTable = new DataTable2();
									DataTable.ReadXml(xmlNode);
								}
								break;
						}
					}
				}
				else if (hash <= 892668347u)
				{
					switch (hash)
					{
						case 892668347u:
							if (localName == "pieChart")
							{
								PieChart pieChart = new PieChart();
								// The reading method differs by class: Deserialize for pieChart,
								// scatterChart, doughnutChart, barChart and pie3DChart, vmethod_7
								// for dateAx and extLst, and ReadXml for most others.
								pieChart.Deserialize(xmlNode);
								Charts.Add(pieChart);
								ChartTypes.Add(Enum239.const_10);
							}
							break;
						case 808690432u:
							if (localName == "line3DChart")
							{
								AreaChart2 line3DChart = new AreaChart2();
								line3DChart.ReadXml(xmlNode);
								Charts.Add(line3DChart);
								ChartTypes.Add(Enum239.const_6);
							}
							break;
						case 777508719u:
							if (localName == "extLst")
							{
								ExtensionList = new ExtensionList();
								ExtensionList.vmethod_7(xmlNode);
							}
							break;
					}
				}
				else
				{
					switch (hash)
					{
						case 1374592913u:
							if (localName == "lineChart")
							{
								LineChart lineChart = new LineChart();
								lineChart.ReadXml(xmlNode);
								Charts.Add(lineChart);
								ChartTypes.Add(Enum239.const_7);
							}
							break;
						case 1340094189u:
							if (localName == "valAx")
							{
								ValueAxis valueAxis = new ValueAxis();
								valueAxis.ReadXml(xmlNode);
								Axes.Add(valueAxis);
								AxisKinds.Add(GainMode.Item3);
							}
							break;
						case 1312774782u:
							if (localName == "catAx")
							{
								CategoryAxis categoryAxis = new CategoryAxis();
								categoryAxis.ReadXml(xmlNode);
								Axes.Add(categoryAxis);
								AxisKinds.Add(GainMode.Item0);
							}
							break;
					}
				}
			}
			else if (hash <= 2721985318u)
			{
				if (hash <= 1670041207u)
				{
					switch (hash)
					{
						case 1670041207u:
							if (localName == "scatterChart")
							{
								ScatterChart scatterChart = new ScatterChart();
								scatterChart.Deserialize(xmlNode);
								Charts.Add(scatterChart);
								ChartTypes.Add(Enum239.const_12);
							}
							break;
						case 1437215212u:
							if (localName == "areaChart")
							{
								AreaChart3 areaChart = new AreaChart3();
								areaChart.ReadXml(xmlNode);
								Charts.Add(areaChart);
								ChartTypes.Add(Enum239.const_1);
							}
							break;
						case 1402885220u:
							if (localName == "surfaceChart")
							{
								Surface3DChart surfaceChart = new Surface3DChart();
								surfaceChart.ReadXml(xmlNode);
								Charts.Add(surfaceChart);
								ChartTypes.Add(Enum239.const_15);
							}
							break;
					}
				}
				else
				{
					switch (hash)
					{
						case 1916396077u:
							if (localName == "area3DChart")
							{
								Area3DChart area3DChart = new Area3DChart();
								area3DChart.ReadXml(xmlNode);
								Charts.Add(area3DChart);
								ChartTypes.Add(Enum239.const_0);
							}
							break;
						case 2341815614u:
							if (localName == "barChart")
							{
								BarChart2 barChart = new BarChart2();
								barChart.Deserialize(xmlNode);
								Charts.Add(barChart);
								ChartTypes.Add(Enum239.const_3);
							}
							break;
						case 2721985318u:
							if (localName == "pie3DChart")
							{
								AreaChart pie3DChart = new AreaChart();
								pie3DChart.Deserialize(xmlNode);
								Charts.Add(pie3DChart);
								ChartTypes.Add(Enum239.const_9);
							}
							break;
					}
				}
			}
			else if (hash <= 3857998341u)
			{
				// From here the tree tests single hash values for equality instead of using a
				// switch, but each match is still confirmed by the name compare.
				if (hash != 3401678079u)
				{
					if (hash != 3763467617u)
					{
						if (hash == 3857998341u)
						{
							if (localName == "radarChart")
							{
								RadarChart radarChart = new RadarChart();
								radarChart.ReadXml(xmlNode);
								Charts.Add(radarChart);
								ChartTypes.Add(Enum239.const_11);
							}
						}
					}
					else if (localName == "doughnutChart")
					{
						DoughnutChart doughnutChart = new DoughnutChart();
						doughnutChart.Deserialize(xmlNode);
						Charts.Add(doughnutChart);
						ChartTypes.Add(Enum239.const_5);
					}
				}
				else if (localName == "layout")
				{
					Layout = new Layout2();
					Layout.ReadFromXml(xmlNode);
				}
			}
			else if (hash != 4065604443u)
			{
				if (hash != 4196799788u)
				{
					if (hash == 4209412217u)
					{
						if (localName == "bubbleChart")
						{
							BubbleChart bubbleChart = new BubbleChart();
							bubbleChart.ReadXml(xmlNode);
							Charts.Add(bubbleChart);
							ChartTypes.Add(Enum239.const_4);
						}
					}
				}
				else if (localName == "serAx")
				{
					Axis2 seriesAxis = new Axis2();
					seriesAxis.ReadXml(xmlNode);
					Axes.Add(seriesAxis);
					AxisKinds.Add(GainMode.Item2);
				}
			}
			else if (localName == "stockChart")
			{
				StockChart stockChart = new StockChart();
				stockChart.ReadXml(xmlNode);
				Charts.Add(stockChart);
				ChartTypes.Add(Enum239.const_13);
			}
		}
	}

	/// <summary>
	/// Writes an opening tag, then layout, all charts, all axes, dTable, spPr and extLst in that
	/// order, skipping null members, then the closing tag; both tags are written even when nothing
	/// lies between them. The result is the whole content of stringBuilder_0, so text already in
	/// that builder comes out at the front.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (Layout != null)
		{
			stringBuilder_0.Append(Layout.ToXmlString("c:layout"));
		}
		// Charts come before axes here, the reverse of Serialize; each pair is read by the same
		// index, so ChartTypes must be at least as long as Charts.
		for (int i = 0; i < Charts.Count; i++)
		{
			Enum239 chartType = ChartTypes[i];
			WriteChart(stringBuilder_0, false, chartType, Charts[i]);
		}
		for (int i = 0; i < Axes.Count; i++)
		{
			GainMode axisKind = AxisKinds[i];
			WriteAxis(stringBuilder_0, false, axisKind, Axes[i]);
		}
		if (DataTable != null)
		{
			stringBuilder_0.Append(DataTable.ToXml("c:dTable"));
		}
		if (ShapeProperties != null)
		{
			// ShapeProperties is written by vmethod_5 with no element name, unlike the other
			// members.
			stringBuilder_0.Append(ShapeProperties.vmethod_5());
		}
		if (ExtensionList != null)
		{
			stringBuilder_0.Append(ExtensionList.vmethod_6("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}

	/// <summary>
	/// Appends one chart's XML to builder under the tag that LoadFromXml reads for the same Enum239
	/// constant, so reading then writing keeps element names (const_9 with an AreaChart comes out
	/// as c:pie3DChart). Nothing is appended when chart is null, when skip is true, or when the
	/// constant has no case; ToXml always passes false for skip.
	/// </summary>
	private void WriteChart(StringBuilder builder, bool skip, Enum239 chartType, object chart)
	{
		switch (chartType)
		{
			case Enum239.const_0:
				if (chart != null)
				{
					Area3DChart area3DChart = (Area3DChart)chart;
					if (!skip)
					{
						builder.Append(area3DChart.ToXmlString("c:area3DChart"));
					}
				}
				break;
			case Enum239.const_1:
				if (chart != null)
				{
					AreaChart3 areaChart = (AreaChart3)chart;
					if (!skip)
					{
						builder.Append(areaChart.ToXmlString("c:areaChart"));
					}
				}
				break;
			case Enum239.const_2:
				if (chart != null)
				{
					BarChart bar3DChart = (BarChart)chart;
					if (!skip)
					{
						builder.Append(bar3DChart.ToXmlString("c:bar3DChart"));
					}
				}
				break;
			case Enum239.const_3:
				if (chart != null)
				{
					BarChart2 barChart = (BarChart2)chart;
					if (!skip)
					{
						builder.Append(barChart.ToXmlString("c:barChart"));
					}
				}
				break;
			case Enum239.const_4:
				if (chart != null)
				{
					BubbleChart bubbleChart = (BubbleChart)chart;
					if (!skip)
					{
						builder.Append(bubbleChart.ToXml("c:bubbleChart"));
					}
				}
				break;
			case Enum239.const_5:
				if (chart != null)
				{
					DoughnutChart doughnutChart = (DoughnutChart)chart;
					if (!skip)
					{
						builder.Append(doughnutChart.ToXmlString("c:doughnutChart"));
					}
				}
				break;
			case Enum239.const_6:
				if (chart != null)
				{
					AreaChart2 line3DChart = (AreaChart2)chart;
					if (!skip)
					{
						builder.Append(line3DChart.ToXml("c:line3DChart"));
					}
				}
				break;
			case Enum239.const_7:
				if (chart != null)
				{
					LineChart lineChart = (LineChart)chart;
					if (!skip)
					{
						builder.Append(lineChart.ToXmlString("c:lineChart"));
					}
				}
				break;
			case Enum239.const_8:
				if (chart != null)
				{
					OfPieChart ofPieChart = (OfPieChart)chart;
					if (!skip)
					{
						builder.Append(ofPieChart.ToXmlString("c:ofPieChart"));
					}
				}
				break;
			case Enum239.const_9:
				if (chart != null)
				{
					AreaChart pie3DChart = (AreaChart)chart;
					if (!skip)
					{
						builder.Append(pie3DChart.ToXmlString("c:pie3DChart"));
					}
				}
				break;
			case Enum239.const_10:
				if (chart != null)
				{
					PieChart pieChart = (PieChart)chart;
					if (!skip)
					{
						builder.Append(pieChart.ToXmlString("c:pieChart"));
					}
				}
				break;
			case Enum239.const_11:
				if (chart != null)
				{
					RadarChart radarChart = (RadarChart)chart;
					if (!skip)
					{
						builder.Append(radarChart.ToXml("c:radarChart"));
					}
				}
				break;
			case Enum239.const_12:
				if (chart != null)
				{
					ScatterChart scatterChart = (ScatterChart)chart;
					if (!skip)
					{
						builder.Append(scatterChart.ToXmlString("c:scatterChart"));
					}
				}
				break;
			case Enum239.const_13:
				if (chart != null)
				{
					StockChart stockChart = (StockChart)chart;
					if (!skip)
					{
						builder.Append(stockChart.ToXml("c:stockChart"));
					}
				}
				break;
			case Enum239.const_14:
				if (chart != null)
				{
					SurfaceChart surface3DChart = (SurfaceChart)chart;
					if (!skip)
					{
						builder.Append(surface3DChart.ToXml("c:surface3DChart"));
					}
				}
				break;
			case Enum239.const_15:
				if (chart != null)
				{
					Surface3DChart surfaceChart = (Surface3DChart)chart;
					if (!skip)
					{
						builder.Append(surfaceChart.ToXml("c:surfaceChart"));
					}
				}
				break;
		}
	}
	/// <summary>
	/// Does the same for axes: Item0 to c:catAx, Item1 to c:dateAx through vmethod_6, Item2 to
	/// c:serAx and Item3 to c:valAx, with null axes, skip and unknown kinds writing nothing.
	/// </summary>
	private void WriteAxis(StringBuilder builder, bool skip, GainMode axisKind, object axis)
	{
		switch (axisKind)
		{
			case GainMode.Item0:
				if (axis != null)
				{
					CategoryAxis categoryAxis = (CategoryAxis)axis;
					if (!skip)
					{
						builder.Append(categoryAxis.ToXml("c:catAx"));
					}
				}
				break;
			case GainMode.Item1:
				if (axis != null)
				{
					ChartAxis2 dateAxis = (ChartAxis2)axis;
					if (!skip)
					{
						builder.Append(dateAxis.vmethod_6("c:dateAx"));
					}
				}
				break;
			case GainMode.Item2:
				if (axis != null)
				{
					Axis2 seriesAxis = (Axis2)axis;
					if (!skip)
					{
						builder.Append(seriesAxis.ToXml("c:serAx"));
					}
				}
				break;
			case GainMode.Item3:
				if (axis != null)
				{
					ValueAxis valueAxis = (ValueAxis)axis;
					if (!skip)
					{
						builder.Append(valueAxis.ToXml("c:valAx"));
					}
				}
				break;
		}
	}
}
