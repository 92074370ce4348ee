internal partial class ChartXmlWriter2
{
	/// <summary>
	/// Writes the legend as one element that opens here and closes at the end, so every later write
	/// lands inside it. All three arguments are checked first. The legend must also be an
	/// XlsChartLegend, because its layout, frame and auto-position data are read through the cast
	/// below.
	/// </summary>
	private void WriteLegend(System.Xml.XmlWriter writer, MellaRio.Core.IChartLegend legend, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
	{
		if (writer == null)
			throw new System.ArgumentNullException("writer");
		if (legend == null)
			throw new System.ArgumentNullException("legend");
		if (chart == null)
			throw new System.ArgumentNullException("chart");

		MellaRio.Core.Spreadsheet.Charts.XlsChartLegend legendImpl = legend as MellaRio.Core.Spreadsheet.Charts.XlsChartLegend;

		writer.WriteStartElement("c:legendPos", "http://schemas.openxmlformats.org/drawingml/2006/chart");
		MellaRio.LegendPositionType position = legend.Position;
		// For a NotDocked legend, the position is read from the raw record on the chart's legend
		// rather than from the enum. If that record is missing or has 16 bytes or fewer, no
		// position value is written.
		if (position == MellaRio.LegendPositionType.NotDocked)
		{
			RawBiffRecord record = (chart.Legend as MellaRio.Core.Spreadsheet.Charts.XlsChartLegend).dky;
			if (record != null && record.RecordBytes != null && record.RecordBytes.Length > 16)
			{
				// Shifting byte 16 right by one drops its lowest bit. For example, a byte of 7
				// gives code 3, which maps to r, and any code above 4 also falls back to r.
				int positionCode = record.RecordBytes[16] >> 1;
				string positionName = string.Empty;
				switch (positionCode)
				{
					case 0:
						positionName = MellaRio.XLSXLegendPosition.b.ToString();
						break;
					case 1:
						positionName = MellaRio.XLSXLegendPosition.tr.ToString();
						break;
					case 2:
						positionName = MellaRio.XLSXLegendPosition.t.ToString();
						break;
					case 3:
						positionName = MellaRio.XLSXLegendPosition.r.ToString();
						break;
					case 4:
						positionName = MellaRio.XLSXLegendPosition.l.ToString();
						break;
					default:
						positionName = MellaRio.XLSXLegendPosition.r.ToString();
						break;
				}
				ChartXmlWriter.WriteElement(writer, "width", positionName);
			}
		}
		else
		{
			// Docked positions are cast straight to XLSXLegendPosition, so the two enums must keep
			// matching numeric values.
			MellaRio.XLSXLegendPosition xlsxPosition = (MellaRio.XLSXLegendPosition)position;
			ChartXmlWriter.WriteElement(writer, "applyNumberStylesTo", xlsxPosition.ToString());
		}

		MellaRio.Core.IChartLegendEntries entries = legend.LegendEntries;
		MellaRio.Core.IWorkbook workbook = chart.Workbook;
		int count = entries.Count;
		// Entries are written in collection order, and each gets its zero-based index, which
		// WriteLegendEntry emits as text.
		for (int index = 0; index < count; index++)
		{
			this.WriteLegendEntry(writer, entries[index], index, workbook);
		}

		// With auto position, an empty legend element is written and the manual layout below is
		// skipped.
		if (legendImpl.AutoPosition)
		{
			writer.WriteStartElement("c:legend", "http://schemas.openxmlformats.org/drawingml/2006/chart");
			writer.WriteEndElement();
		}
		else
		{
			// Each coordinate is written only when it is non-negative, and it is scaled by 1/4000
			// with invariant culture. For example, a Height of 2000 becomes "0.5" whatever the
			// thread's locale. The mode flags then add a setting only for values that were
			// written.
			TextFields layout = new TextFields();
			if (legendImpl.InnerLayoutTarget)
				layout.TextPart5 = "ctr";
			if (legendImpl.Height >= 0)
				layout.TextPart4 = (legendImpl.Height / 4000d).ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (legendImpl.Width >= 0)
				layout.TextPart3 = (legendImpl.Width / 4000d).ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (legendImpl.X >= 0)
				layout.TextPart1 = (legendImpl.X / 4000d).ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (legendImpl.Y >= 0)
				layout.TextPart2 = (legendImpl.Y / 4000d).ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (!legendImpl.IsHMode && legendImpl.Height >= 0)
				layout.TextPart9 = "center";
			if (!legendImpl.IsWMode && legendImpl.Width >= 0)
				layout.TextPart8 = "wedge";
			if (legendImpl.IsXMode && legendImpl.X >= 0)
				layout.TextPart6 = "center";
			if (legendImpl.IsYMode && legendImpl.Y >= 0)
				layout.TextPart7 = "center";
			ChartXmlWriter.WriteTextPropertySet(writer, layout);
		}

		// Exactly one of these two elements is written, chosen by IncludeInLayout.
		if (legend.IncludeInLayout)
			ChartXmlWriter.WriteElement(writer, "outerShdw", "http://schemas.openxmlformats.org/drawingml/2006/chart");
		else
			ChartXmlWriter.WriteElement(writer, "location", "http://schemas.openxmlformats.org/drawingml/2006/chart");

		// The frame fill and border are always written. The text area is written only when its
		// paragraph type is Default, with 10 passed as the size argument.
		ChartXmlWriter.WriteChartFill(writer, (MellaRio.Core.IChartFillBorder)legendImpl.FrameFormat, chart, false);
		bool isDefaultParagraph = ((ChartTextArea2)legend.TextArea).ParagraphType == MellaRio.ChartParagraphType.Default;
		if (isDefaultParagraph)
			this.WriteTextArea(writer, legend.TextArea, workbook, 10d);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Emits an entry only when it is deleted, formatted or both. Plain entries produce no output,
	/// so the caller can pass every entry without filtering.
	/// </summary>
	private void WriteLegendEntry(System.Xml.XmlWriter writer, MellaRio.Core.IChartLegendEntry entry, int index, MellaRio.Core.IWorkbook workbook)
	{
		if (writer == null)
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		if (entry == null)
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		if (!entry.IsDeleted && !entry.IsFormatted)
			return;

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		ChartXmlWriter.WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), index.ToString());
		// Deletion is written as an optional element set to true. A formatted entry also gets its
		// own text area, so an entry that is both deleted and formatted gets both.
		if (entry.IsDeleted)
			ChartXmlWriter.WriteOptionalElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), true);
		if (entry.IsFormatted)
			this.WriteTextArea(writer, entry.TextArea, workbook, 10d);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Produces output only for pivot 3D charts; other charts return after the argument checks.
	/// Surface3D and Surface3DNoColor select one set of three values and every other type selects
	/// the other set. The three values are written in fixed order, with a false optional element
	/// between the second and third.
	/// </summary>
	private void WriteChartType(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
	{
		if (writer == null)
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		if (chart == null)
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		if (!chart.IsPivot3DChart)
			return;

		bool isSurface = chart.PivotChartType == MellaRio.ExcelChartType.Surface3D
			|| chart.PivotChartType == MellaRio.ExcelChartType.Surface3DNoColor;

		string firstValue;
		string secondValue;
		string thirdValue;
		if (isSurface)
		{
			firstValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			secondValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			thirdValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		}
		else
		{
			firstValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			secondValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			thirdValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		ChartXmlWriter.WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), firstValue);
		ChartXmlWriter.WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), secondValue);
		ChartXmlWriter.WriteOptionalElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), false);
		ChartXmlWriter.WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), thirdValue);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing for charts that are not 3D. Elevation and rotation are written only when the
	/// chart format says they differ from the default, and height percent only when auto scaling is
	/// off. Depth percent and the right-angle flag are always written.
	/// </summary>
	private void WriteView3D(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
	{
		if (writer == null)
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		if (chart == null)
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		if (!chart.IsChart3D)
			return;

		writer.WriteStartElement("c:layout", "http://schemas.openxmlformats.org/drawingml/2006/chart");
		MellaRio.Core.Spreadsheet.Charts.XlsChartFormat chartFormat = chart.XlsChartFormat;
		if (!chartFormat.IsDefaultElevation)
		{
			int elevation = chart.Elevation;
			ChartXmlWriter.WriteElement(writer, "fewerHeight", elevation.ToString());
		}
		if (!chart.AutoScaling)
		{
			int heightPercent = chart.HeightPercent;
			ChartXmlWriter.WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), heightPercent.ToString());
		}
		if (!chartFormat.IsDefaultRotation)
		{
			int rotation = chart.Rotation;
			ChartXmlWriter.WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), rotation.ToString());
		}
		int depthPercent = chart.DepthPercent;
		ChartXmlWriter.WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), depthPercent.ToString());
		ChartXmlWriter.WriteOptionalElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), chart.RightAngleAxes);
		// The stored perspective is doubled before writing, so a value of 15 is written as 30.
		int perspective = chart.Perspective * 2;
		ChartXmlWriter.WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), perspective.ToString());
		writer.WriteEndElement();
	}
}
