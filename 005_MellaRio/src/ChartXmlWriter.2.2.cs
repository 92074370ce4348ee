/*
 * Writes a chart's legend and its 3-D view settings as XML elements through an XmlWriter, as one
 * part of the partial ChartXmlWriter class. WriteLegend opens a legend element and writes the
 * position. It then calls WriteLegendEntry once per entry, passing the zero-based index, and adds
 * layout, fill and border, and text properties before closing the element. Most legend state is
 * read through a cast to XlsChartLegend, so a legend of any other type makes those reads throw a
 * NullReferenceException. WriteView3D writes nothing for charts that are not 3-D, and
 * WriteChartTypeElement writes nothing for charts that are not 3-D pivot charts.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartXmlWriter
{
	private void WriteLegend(XmlWriter writer, IChartLegend legend, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("textBoxElement");
		}
		if (legend == null)
		{
			throw new ArgumentNullException("");
		}
		if (chart == null)
		{
			throw new ArgumentNullException("");
		}
		writer.WriteStartElement("legend", "");
		LegendPositionType position = legend.Position;
		// A docked position is cast straight to XLSXLegendPosition, and the enum member's name
		// becomes the text, so the two enums' numeric values must line up.
		if (position != LegendPositionType.NotDocked)
		{
			XLSXLegendPosition legendPosition = (XLSXLegendPosition)position;
			ChartTextWriter.WriteStringElement(writer, "legendPos", legendPosition.ToString());
		}
		else
		{
			// For an undocked legend, the position comes from the legend record of chart.Legend
			// rather than from the legend argument. No legendPos element is written when the raw
			// data has 16 bytes or fewer.
			LegendDataRecord textProps = (chart.Legend as XlsChartLegend).LegendRecord;
			if (textProps != null && textProps.RawData != null && textProps.RawData.Length > 16)
			{
				// Byte 16 shifted right by one bit picks the position. For example, a byte value
				// of 6 gives code 3, which writes "r". Any code above 4 also falls back to "r".
				int positionCode = textProps.RawData[16] >> 1;
				string text = string.Empty;
				switch (positionCode)
				{
				case 0:
					text = XLSXLegendPosition.b.ToString();
					break;
				case 1:
					text = XLSXLegendPosition.tr.ToString();
					break;
				case 2:
					text = XLSXLegendPosition.t.ToString();
					break;
				case 3:
					text = XLSXLegendPosition.r.ToString();
					break;
				case 4:
					text = XLSXLegendPosition.l.ToString();
					break;
				default:
					text = XLSXLegendPosition.r.ToString();
					break;
				}
				ChartTextWriter.WriteStringElement(writer, "legendPos", text);
			}
		}
		IChartLegendEntries legendEntries = legend.LegendEntries;
		IWorkbook workbook = chart.Workbook;
		// The loop index is passed through as the entry's idx value.
		for (int i = 0; i < legendEntries.Count; i++)
		{
			WriteLegendEntry(writer, legendEntries[i], i, workbook);
		}
		// An auto-positioned legend gets only an empty layout element; otherwise a manual layout
		// is built from the legend's stored size and offsets.
		if ((legend as XlsChartLegend).AutoPosition)
		{
			writer.WriteStartElement("layout", "");
			writer.WriteEndElement();
		}
		else
		{
			ManualLayoutValues layout = new ManualLayoutValues();
			if ((legend as XlsChartLegend).InnerLayoutTarget)
			{
				layout.LayoutTarget = "inner";
			}
			// Height, Width, X and Y are each set only when non-negative, and each is divided by
			// 4000. A Height of 2000 gives "0.5". The invariant culture keeps the decimal
			// separator a period.
			if ((legend as XlsChartLegend).Height >= 0)
			{
				double height = ((legend as XlsChartLegend).Height / 4000.0);
				layout.Height = height.ToString(CultureInfo.InvariantCulture);
			}
			if ((legend as XlsChartLegend).Width >= 0)
			{
				double width = ((legend as XlsChartLegend).Width / 4000.0);
				layout.Width = width.ToString(CultureInfo.InvariantCulture);
			}
			if ((legend as XlsChartLegend).X >= 0)
			{
				double x = ((legend as XlsChartLegend).X / 4000.0);
				layout.X = x.ToString(CultureInfo.InvariantCulture);
			}
			if ((legend as XlsChartLegend).Y >= 0)
			{
				double y = ((legend as XlsChartLegend).Y / 4000.0);
				layout.Y = y.ToString(CultureInfo.InvariantCulture);
			}
			// Each mode string is set only when its matching value was also set, so a mode never
			// appears without its value.
			if (!(legend as XlsChartLegend).IsHMode && (legend as XlsChartLegend).Height >= 0)
			{
				layout.HeightMode = "factor";
			}
			if (!(legend as XlsChartLegend).IsWMode && (legend as XlsChartLegend).Width >= 0)
			{
				layout.WidthMode = "0.1";
			}
			if ((legend as XlsChartLegend).IsXMode && (legend as XlsChartLegend).X >= 0)
			{
				layout.XMode = "edge";
			}
			if ((legend as XlsChartLegend).IsYMode && (legend as XlsChartLegend).Y >= 0)
			{
				layout.YMode = "factor";
			}
			ChartTextWriter.WriteManualLayout(writer, layout);
		}
		if (legend.IncludeInLayout)
		{
			ChartTextWriter.WriteStringElement(writer, "layout", "");
		}
		else
		{
			ChartTextWriter.WriteStringElement(writer, "", "");
		}
		ChartTextWriter.WriteChartFillBorder(writer, (legend as XlsChartLegend).FrameFormat, chart, false);
		// Text properties are written only when the legend's text area has the Default paragraph
		// type.
		bool flag = (legend.TextArea as ChartLayoutHolder).ParagraphType == ChartParagraphType.Default;
		if (flag)
		{
			WriteTextArea(writer, legend.TextArea, workbook, 10.0);
		}
		writer.WriteEndElement();
	}

	private void WriteLegendEntry(XmlWriter writer, IChartLegendEntry entry, int index, IWorkbook workbook)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (entry == null)
		{
			throw new ArgumentNullException("entry");
		}
		// An entry produces XML only when it is deleted or formatted. Other entries are skipped,
		// so the written idx values can have gaps.
		if (entry.IsDeleted || entry.IsFormatted)
		{
			writer.WriteStartElement("legendEntry", "");
			ChartTextWriter.WriteStringElement(writer, "idx", index.ToString());
			if (entry.IsDeleted)
			{
				ChartTextWriter.WriteBooleanElement(writer, "delete", true);
			}
			if (entry.IsFormatted)
			{
				WriteTextArea(writer, entry.TextArea, workbook, 10.0);
			}
			writer.WriteEndElement();
		}
	}

	private void WriteChartTypeElement(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (chart == null)
		{
			throw new ArgumentNullException("");
		}
		if (!chart.IsPivot3DChart)
		{
			return;
		}
		// Surface 3-D pivot charts get "0", and every other 3-D pivot chart gets "-90".
		bool isSurface = chart.PivotChartType == ExcelChartType.Surface3D || chart.PivotChartType == ExcelChartType.Surface3DNoColor;
		string text = (isSurface ? "0" : "-90");
		string empty = string.Empty;
		string empty2 = string.Empty;
		writer.WriteStartElement("rotX", "");
		ChartTextWriter.WriteStringElement(writer, "val", text);
		ChartTextWriter.WriteStringElement(writer, "hPercent", empty);
		ChartTextWriter.WriteBooleanElement(writer, "rotY", false);
		ChartTextWriter.WriteStringElement(writer, "depthPercent", empty2);
		writer.WriteEndElement();
	}

	private void WriteView3D(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (chart == null)
		{
			throw new ArgumentNullException("");
		}
		if (!chart.IsChart3D)
		{
			return;
		}
		writer.WriteStartElement("view3D", "");
		XlsChartFormat xlsChartFormat = chart.XlsChartFormat;
		// Elevation, height percent and rotation are written only when they are not defaults, or
		// when auto scaling is off. Depth percent, right-angle axes and perspective are always
		// written.
		if (!xlsChartFormat.IsDefaultElevation)
		{
			int elevation = chart.Elevation;
			ChartTextWriter.WriteStringElement(writer, "rotX", elevation.ToString());
		}
		if (!chart.AutoScaling)
		{
			int heightPercent = chart.HeightPercent;
			ChartTextWriter.WriteStringElement(writer, "hPercent", heightPercent.ToString());
		}
		if (!xlsChartFormat.IsDefaultRotation)
		{
			int rotation = chart.Rotation;
			ChartTextWriter.WriteStringElement(writer, "rotY", rotation.ToString());
		}
		int depthPercent = chart.DepthPercent;
		ChartTextWriter.WriteStringElement(writer, "depthPercent", depthPercent.ToString());
		ChartTextWriter.WriteBooleanElement(writer, "rAngAx", chart.RightAngleAxes);
		// The stored perspective is doubled; for example, 15 is written as "30".
		int perspective = chart.Perspective * 2;
		ChartTextWriter.WriteStringElement(writer, "perspective", perspective.ToString());
		writer.WriteEndElement();
	}
}
