/*
 * Writes the series part of a chart's XML through the System.Xml.XmlWriter passed to each method.
 * WriteChartSeries finds the first series in a given chart group and sends it to a type-specific
 * writer based on that series' SerieType. The two surface writers, WriteChartSerieNode and
 * WriteChartSerieElement, each open an element, run the shared WriteChartSerieDispatch step, add
 * axis IDs and close the element. WriteChartSerieDispatch writes the series items through a
 * WriteSeriesLabels callback and then copies any band-format XML stored on the chart. The integer
 * from the series-item writer is passed back unchanged through these layers.
 */
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartXmlWriter
{
	/// <summary>
	/// Throws ArgumentNullException for a null writer or chart and then starts an element. A string
	/// element is added only when the chart's PivotChartType is Surface3DNoColor or
	/// SurfaceContourNoColor; for any other type, only the start element is written.
	/// </summary>
	private void WritePivotChartHeader(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Charts.XlsChart A_1)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("xmlWriter");
		}
		if (A_1 == null)
		{
			throw new System.ArgumentNullException("chart");
		}
		A_0.WriteStartElement(RecordTableEnumerator.b("ⴶ뉸㱺➼ᕾ넀昂率", 11), RecordTableEnumerator.b("ⴶ蹸㱺傼ᕾꡀ昂", 11));
		MellaRio.ExcelChartType pivotChartType = A_1.PivotChartType;
		bool isSurface = pivotChartType == MellaRio.ExcelChartType.Surface3DNoColor || pivotChartType == MellaRio.ExcelChartType.SurfaceContourNoColor;
		if (isSurface)
		{
			ChartTextWriter.WriteStringElement(A_0, RecordTableEnumerator.b("捻肾屜剞示", 11), RecordTableEnumerator.b("捻肾屜剞示", 11));
		}
	}

	/// <summary>
	/// Used by WriteChartSeries for SurfaceContour and SurfaceContourNoColor series, and shaped
	/// like WriteChartSerieNode except for the element name passed to WriteStartElement. The series
	/// argument is not null-checked here.
	/// </summary>
	private int WriteChartSerieElement(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Charts.XlsChart A_1, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie A_2)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("xmlWriter");
		}
		if (A_1 == null)
		{
			throw new System.ArgumentNullException("chart");
		}
		A_0.WriteStartElement(RecordTableEnumerator.b("メ荂", 16), RecordTableEnumerator.b("それ屜", 16));
		// The count from the dispatch step is returned unchanged as this method's result.
		int num = WriteChartSerieDispatch(A_0, A_1, A_2);
		// Axis IDs go after all series content and before WriteEndElement, so they end up inside
		// the same element as the series.
		WriteAxisIds(A_0, A_1, A_2);
		A_0.WriteEndElement();
		return num;
	}

	/// <summary>
	/// Follows the same steps as WritePivotChartHeader with different name strings: it validates
	/// the arguments, starts an element and adds a string element only for the two no-color surface
	/// types of PivotChartType.
	/// </summary>
	private void WritePivotChartSettings(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Charts.XlsChart A_1)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("xmlWriter");
		}
		if (A_1 == null)
		{
			throw new System.ArgumentNullException("chart");
		}
		A_0.WriteStartElement(RecordTableEnumerator.b("쾻㋽肿㋽崿礁弃⏅䢇⚉㢋醍㫏", 7), RecordTableEnumerator.b("쾻㋽耿 ㋽砿礁吃", 7));
		MellaRio.ExcelChartType pivotChartType = A_1.PivotChartType;
		bool isSurface = pivotChartType == MellaRio.ExcelChartType.Surface3DNoColor || pivotChartType == MellaRio.ExcelChartType.SurfaceContourNoColor;
		if (isSurface)
		{
			ChartTextWriter.WriteStringElement(A_0, RecordTableEnumerator.b("쾻㋽耿礁吃魅歇芉卋饍", 7), RecordTableEnumerator.b("쾻㋽耿礁吃魅歇芉卋饍", 7));
		}
	}

	/// <summary>
	/// Used by WriteChartSeries for Surface3D and Surface3DNoColor series. It starts an element,
	/// writes the shared series content and axis IDs, then closes the element.
	/// </summary>
	private int WriteChartSerieNode(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Charts.XlsChart A_1, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie A_2)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("xmlWriter");
		}
		if (A_1 == null)
		{
			throw new System.ArgumentNullException("chart");
		}
		A_0.WriteStartElement(RecordTableEnumerator.b("㞘ೝ廟碡矣祥", 9), RecordTableEnumerator.b("㞘ೝ廟碡徣", 9));
		int num = WriteChartSerieDispatch(A_0, A_1, A_2);
		WriteAxisIds(A_0, A_1, A_2);
		A_0.WriteEndElement();
		return num;
	}

	/// <summary>
	/// Holds the steps shared by both surface writers. It checks the no-color surface types, writes
	/// the series items and then writes the preserved band formats, in that order.
	/// </summary>
	private int WriteChartSerieDispatch(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Charts.XlsChart A_1, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie A_2)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("xmlWriter");
		}
		if (A_1 == null)
		{
			throw new System.ArgumentNullException("chart");
		}
		// The type is read from the series argument, not from the chart's PivotChartType as in the
		// header and settings methods. A null series is not rejected by the checks above.
		MellaRio.ExcelChartType pivotChartType = A_2.SerieType;
		bool isSurface = pivotChartType == MellaRio.ExcelChartType.Surface3DNoColor || pivotChartType == MellaRio.ExcelChartType.SurfaceContourNoColor;
		if (isSurface)
		{
			ChartTextWriter.WriteStringElement(A_0, RecordTableEnumerator.b("밐軲뗐醊", 6), RecordTableEnumerator.b("밐軲뗐醊鄌", 6));
		}
		// WriteSeriesLabels is handed over as a ChartSerieWriter callback, and the integer from
		// WriteSeriesItems becomes this method's result.
		int num = WriteSeriesItems(A_0, A_1, A_2, new ChartXmlWriter.ChartSerieWriter(WriteSeriesLabels));
		// Band formats are written after the series items, so their XML follows the series content
		// in the output.
		WritePreservedBandFormats(A_0, A_1);
		return num;
	}

	/// <summary>
	/// Copies stored XML from the chart's PreservedBandFormats stream into the writer. A null
	/// stream or a stream of zero length writes nothing.
	/// </summary>
	private void WritePreservedBandFormats(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Charts.XlsChart A_1)
	{
		System.IO.Stream preservedBandFormats = A_1.PreservedBandFormats;
		if (preservedBandFormats != null && preservedBandFormats.Length > 0L)
		{
			// Rewinding first makes the whole stream get copied even if it was read before;
			// without it, copying would start at whatever position an earlier read left behind.
			preservedBandFormats.Position = 0L;
			ShapeParser.WriteNodeFromStream(A_0, preservedBandFormats);
		}
	}

	/// <summary>
	/// Picks the series to write for chart group A_2 and sends it to the writer for its type. Only
	/// the first matching series is used to choose the writer. The result is that writer's count,
	/// or 0 when nothing is written.
	/// </summary>
	private int WriteChartSeries(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Charts.XlsChart A_1, int A_2)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("xmlWriter");
		}
		if (A_1 == null)
		{
			throw new System.ArgumentNullException("chart");
		}
		MellaRio.Core.Spreadsheet.Charts.XlsChartSeries collection = A_1.Series;
		MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie = null;
		int num = 0;
		int count = collection.Count;
		// Linear search by ChartGroup. For example, with groups [1, 0, 0] and A_2 = 0, the loop
		// stops at num = 1 and the second series is chosen.
		while (num < count)
		{
			serie = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerie)collection[num];
			if (serie.ChartGroup == A_2)
			{
				break;
			}
			num++;
		}
		// Covers an empty collection (count 0) and a group with no series. In both cases nothing
		// is written.
		if (num >= count)
		{
			return 0;
		}
		// Each case group calls one writer. The surface and contour types reach the
		// element-wrapping writers above, which add axis IDs after the series content.
		switch (serie.SerieType)
		{
		case MellaRio.ExcelChartType.ColumnClustered:
		case MellaRio.ExcelChartType.ColumnStacked:
		case MellaRio.ExcelChartType.Column100PercentStacked:
		case MellaRio.ExcelChartType.BarClustered:
		case MellaRio.ExcelChartType.BarStacked:
		case MellaRio.ExcelChartType.Bar100PercentStacked:
			return WriteBarChartSeries(A_0, A_1, serie);
		case MellaRio.ExcelChartType.Column3DClustered:
		case MellaRio.ExcelChartType.Column3DStacked:
		case MellaRio.ExcelChartType.Column3D100PercentStacked:
		case MellaRio.ExcelChartType.Column3D:
		case MellaRio.ExcelChartType.Bar3DClustered:
		case MellaRio.ExcelChartType.Bar3DStacked:
		case MellaRio.ExcelChartType.Bar3D100PercentStacked:
		case MellaRio.ExcelChartType.CylinderClustered:
		case MellaRio.ExcelChartType.CylinderStacked:
		case MellaRio.ExcelChartType.Cylinder100PercentStacked:
		case MellaRio.ExcelChartType.CylinderBarClustered:
		case MellaRio.ExcelChartType.CylinderBarStacked:
		case MellaRio.ExcelChartType.CylinderBar100PercentStacked:
		case MellaRio.ExcelChartType.Cylinder3DClustered:
		case MellaRio.ExcelChartType.ConeClustered:
		case MellaRio.ExcelChartType.ConeStacked:
		case MellaRio.ExcelChartType.Cone100PercentStacked:
		case MellaRio.ExcelChartType.ConeBarClustered:
		case MellaRio.ExcelChartType.ConeBarStacked:
		case MellaRio.ExcelChartType.ConeBar100PercentStacked:
		case MellaRio.ExcelChartType.Cone3DClustered:
		case MellaRio.ExcelChartType.PyramidClustered:
		case MellaRio.ExcelChartType.PyramidStacked:
		case MellaRio.ExcelChartType.Pyramid100PercentStacked:
		case MellaRio.ExcelChartType.PyramidBarClustered:
		case MellaRio.ExcelChartType.PyramidBarStacked:
		case MellaRio.ExcelChartType.PyramidBar100PercentStacked:
		case MellaRio.ExcelChartType.Pyramid3DClustered:
			return WriteChartGroup(A_0, A_1, serie);
		case MellaRio.ExcelChartType.Line:
		case MellaRio.ExcelChartType.LineStacked:
		case MellaRio.ExcelChartType.Line100PercentStacked:
		case MellaRio.ExcelChartType.LineMarkers:
		case MellaRio.ExcelChartType.LineMarkersStacked:
		case MellaRio.ExcelChartType.LineMarkers100PercentStacked:
			return WriteSerieFormat(A_0, A_1, serie);
		case MellaRio.ExcelChartType.Line3D:
			return WriteDataLabels(A_0, A_1, serie);
		case MellaRio.ExcelChartType.Pie:
		case MellaRio.ExcelChartType.PieExploded:
			return WritePieChart(A_0, A_1, serie);
		case MellaRio.ExcelChartType.Pie3D:
		case MellaRio.ExcelChartType.Pie3DExploded:
			return WritePie3DChart(A_0, A_1, serie);
		case MellaRio.ExcelChartType.PieOfPie:
		case MellaRio.ExcelChartType.PieBar:
			return WriteOfPieChart(A_0, A_1, serie);
		case MellaRio.ExcelChartType.ScatterMarkers:
		case MellaRio.ExcelChartType.ScatterSmoothedLineMarkers:
		case MellaRio.ExcelChartType.ScatterSmoothedLine:
		case MellaRio.ExcelChartType.ScatterLineMarkers:
		case MellaRio.ExcelChartType.ScatterLine:
			return WriteScatterChart(A_0, A_1, serie);
		case MellaRio.ExcelChartType.Area:
		case MellaRio.ExcelChartType.AreaStacked:
		case MellaRio.ExcelChartType.Area100PercentStacked:
			return WriteSeriesEntry(A_0, A_1, serie);
		case MellaRio.ExcelChartType.Area3D:
		case MellaRio.ExcelChartType.Area3DStacked:
		case MellaRio.ExcelChartType.Area3D100PercentStacked:
			return WriteSeriesElement(A_0, A_1, serie);
		case MellaRio.ExcelChartType.Doughnut:
		case MellaRio.ExcelChartType.DoughnutExploded:
			return WriteDoughnutChart(A_0, A_1, serie);
		case MellaRio.ExcelChartType.Radar:
		case MellaRio.ExcelChartType.RadarMarkers:
		case MellaRio.ExcelChartType.RadarFilled:
			return WriteRadarChart(A_0, A_1, serie);
		// Both 3D surface variants share one writer, and the no-color variant gets its extra
		// string element later in WriteChartSerieDispatch.
		case MellaRio.ExcelChartType.Surface3D:
		case MellaRio.ExcelChartType.Surface3DNoColor:
			return WriteChartSerieNode(A_0, A_1, serie);
		case MellaRio.ExcelChartType.SurfaceContour:
		case MellaRio.ExcelChartType.SurfaceContourNoColor:
			return WriteChartSerieElement(A_0, A_1, serie);
		case MellaRio.ExcelChartType.Bubble:
		case MellaRio.ExcelChartType.Bubble3D:
			return WriteBubbleSeries(A_0, A_1, serie);
		case MellaRio.ExcelChartType.StockHighLowClose:
		case MellaRio.ExcelChartType.StockOpenHighLowClose:
		case MellaRio.ExcelChartType.StockVolumeHighLowClose:
		case MellaRio.ExcelChartType.StockVolumeOpenHighLowClose:
			return WriteLineChart(A_0, A_1, serie);
		}
		// Any SerieType not listed above writes nothing and gives 0, the same result as finding no
		// series in the group.
		return 0;
	}
}
