/*
 * Writes a chart sheet, a chart drawing frame and a chart data table to an XmlWriter, using helper
 * classes for most of the nested content. WriteChartSheet checks its arguments, writes zoom
 * settings, then interleaves output from a workbook-specific helper with page setup output that
 * shares one PageSetupContext. WriteChartFrame computes a pixel size from the chart's dimensions
 * before writing nested frame elements and an anchor. WriteDataTable writes nothing unless the
 * chart has a data table, and it adds the text area only for default paragraph types.
 */
using System;
using System.Xml;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.DataValidations;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.PivotTables;

/// <summary>
/// Represents the serializer of the XlsChart worksheet.
/// </summary>
internal partial class ChartSeriesWriter
{
	/// <summary>
	///  Performs serialization of the specified MellaRio.Core.Spreadsheet.Charts.XlsChart to the specified System.Xml.XmlWriter stream.
	/// </summary>
	/// <param name="writer">The XmlWriter stream to which you want to serialize the worksheet.</param>
	/// <param name="chart">The XlsChart to serialize.</param>
	internal void WriteChartSheet(XmlWriter writer, XlsChart chart, string ns)
	{
    

    if (writer == null) throw new ArgumentNullException(ns);
    if (chart == null) throw new ArgumentNullException(ns);
    // A null or zero-length ns is rejected before any output, so a failed call leaves the writer
    // untouched.
    if (ns == null || ns.Length == 0) throw new ArgumentOutOfRangeException(ns);

    writer.WriteStartDocument();
    writer.WriteStartElement(ns, ns);
    writer.WriteAttributeString(ns, ns, null, ns);
    writer.WriteElementString(ns, string.Empty);

    writer.WriteStartElement(ns);
    writer.WriteStartElement(ns);
    // Zoom and ZoomToFit are passed with the fixed values 100 and false beside them.
    ChartSerializationHelper.aiav(writer, ns, chart.Zoom, 100);
    writer.WriteAttributeString(ns, ns);
    ChartSerializationHelper.__n5feceb66ffc86f38d952786c(writer, ns, chart.ZoomToFit, false);
    writer.WriteEndElement();
    writer.WriteEndElement();

    XlsWorkbook wbook = chart.ParentWorkbook;
    ChartSerializationHelper ds = wbook.DataHolder.akib();

    ds.aiav(writer, chart);

    // One context object is shared by the three page setup calls below, so their order is kept as
    // written.
    IXmlContext pd = new PageSetupContext();

    ChartSerializationHelper.aibe(writer, chart.PageSetup, pd);

    ChartSerializationHelper.aiav(writer, chart.PageSetup, pd);
    ChartSerializationHelper.__n5feceb66ffc86f38d952786c(writer, chart.PageSetupBase, pd);

    writer.WriteStartElement(ns);
    writer.WriteAttributeString(ns, ns, ns);
    writer.WriteEndElement();

    ds.__n5feceb66ffc86f38d952786c(writer, chart);

    // The final helper call gets a fresh DefaultXmlContext and no relations collection.
    ChartSerializationHelper.__n5feceb66ffc86f38d952786c(writer, chart, new DefaultXmlContext(), (RelationsCollection)null);

    writer.WriteEndElement();

	}

	/// <summary>
	/// Performs serialization of the specified XlsChart to the specified System.Xml.XmlWriter stream.
	/// Here we write CHART sheet.
	/// </summary>
	/// <param name="writer">The XmlWriter stream to which you want to serialize the worksheet.</param>
	/// <param name="chart">The XlsChart to serialize.</param>
	/// <param name="ns">The attribute value written into the chart element.</param>
	public void WriteChartFrame(XmlWriter writer, XlsChart chart, string ns)
	{
		if (writer == null) throw new ArgumentNullException(ns);
		if (chart == null) throw new ArgumentNullException(ns);
		int margin, height;

		// Only a positive height is used, truncated toward zero, so 250.9 becomes 250; zero,
		// negative or NaN heights fall back to the fixed constant.
		if (chart.Height > 0.0)
			height = (int)(chart.Height );
		else
			height = 6293304;

		// Despite its name, margin holds the width and follows the same positive-or-fallback rule
		// as height.
		if (chart.Width > 0.0)
			margin = (int)chart.Width;
		else
			margin = 8666049;

		// The true argument makes the XML declaration standalone.
		writer.WriteStartDocument(true);
		writer.WriteStartElement(ns, ns, ns);
		writer.WriteAttributeString(ns, ns, null, ns);

		writer.WriteStartElement(ns, ns);
		writer.WriteStartElement(ns, ns);
		writer.WriteAttributeString(ns, ns);
		writer.WriteAttributeString(ns, ns);
		writer.WriteEndElement();

		// The size is built as width first, then height.
		ChartSerializationHelper.__n5feceb66ffc86f38d952786c(writer, new Size(margin, height));

		writer.WriteStartElement(ns, ns);
		writer.WriteAttributeString(ns, string.Empty);
		writer.WriteStartElement(ns, ns);
		writer.WriteStartElement(ns, ns);
		writer.WriteAttributeString(ns, ns);
		writer.WriteAttributeString(ns, chart.Name);
		writer.WriteEndElement();

		writer.WriteStartElement(ns, ns);
		writer.WriteStartElement(ns, ns);
		writer.WriteAttributeString(ns, ns);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();

		// The anchor is written with zeros for all four integer arguments.
		ChartAnchorWriter.__n5feceb66ffc86f38d952786c(writer, ns, ns, 0, 0, 0, 0);

		writer.WriteStartElement(ns, ns);
		writer.WriteStartElement(ns, ns);
		writer.WriteAttributeString(ns, ns);
		writer.WriteStartElement(ns, ns, ns);
		writer.WriteAttributeString(ns, ns, ns);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();

		writer.WriteEndElement();
		writer.WriteElementString(ns, ns, string.Empty);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteDataTable(XmlWriter writer, XlsChart chart)
	{
		// An empty string serves as both element name and exception parameter name here.
		string ns = string.Empty;
		if (writer == null) throw new ArgumentNullException(ns);
    if (chart == null) throw new ArgumentNullException(ns);

    if (chart.HasDataTable)
    {
        IChartDataTable dataTable = chart.DataTable;

        writer.WriteStartElement(ns, ns);
        ChartXmlHelper.ayfe(writer, ns, dataTable.HasHorzBorder);
        ChartXmlHelper.ayfe(writer, ns, dataTable.HasVertBorder);
        ChartXmlHelper.ayfe(writer, ns, dataTable.HasBorders);
        ChartXmlHelper.ayfe(writer, ns, dataTable.ShowSeriesKeys);

        // The cast assumes the text area is a ChartTextArea, otherwise an InvalidCastException is
        // thrown.
        Boolean isChartTextAreaDataSet = ((ChartTextArea)dataTable.TextArea).ParagraphType != ChartParagraphType.Default;

        // The text area is written only when its paragraph type is Default.
        if (!isChartTextAreaDataSet)
        {
            // The workbook is reached through the data table's parent chart and passed to
            // WriteTextArea together with 10.
            XlsWorkbook wbook = ((dataTable as ChartDataTableXls).Parent as XlsChart).ParentWorkbook;
            this.WriteTextArea(writer, dataTable.TextArea, wbook, 10d);
        }

        writer.WriteEndElement();
    }
	}
} // end of ChartSeriesWriter
