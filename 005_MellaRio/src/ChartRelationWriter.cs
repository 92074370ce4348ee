/*
 * Serializes a chart shape into drawing XML and also writes the chart itself as a separate package
 * entry. The entry method first calls SaveChartPart. That method numbers the part through a
 * counter kept on the holder's package context, writes the chart XML into memory, stores it in the
 * package and registers a relationship whose id it returns. WriteGraphicFrame and WriteGraphic
 * then write that id into nested frame elements, placed after the anchor's two cell markers and
 * before the anchor element closes. Finally the chart's own relations are saved next to its part.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Charts;

/// <summary>
/// Overrides the base serializer's shape-writing entry point for chart shapes, reusing the
/// inherited WriteCellMarker and the static helpers named __n5feceb66ffc86f38d952786c.
/// </summary>
internal class ChartRelationWriter : DrawingShapeSerializer
{
    public const string ChartPartFormat = "/xl/charts/chart{0}.xml";
    /// <summary>
    /// Expects shape to be an XlsChartShape; any other XlsShape fails the cast with
    /// InvalidCastException after the null checks. flag is true when the shape's parent collection
    /// has no worksheet, which selects the client-anchor branch below.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, RelationsCollection relations)
    {
        XlsChartShape chartShape = null;
        XlsChart chart = null;
        string relationId;
        string partName;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (holder == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        bool flag = shape.ParentShapes.Worksheet == null;
        chartShape = (XlsChartShape)shape;
        chart = chartShape.ChartObject;
        // Runs before any anchor XML is written, so the relation id and part name exist when the
        // graphic frame refers to them; it also advances the package's chart counter.
        relationId = this.SaveChartPart(holder, chart, out partName);
        if (!flag)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), DrawingShapeSerializer.__n5feceb66ffc86f38d952786c(shape));
            // The two markers give the top-left and bottom-right corners from the shape's own
            // column, row and offset fields.
            this.WriteCellMarker(writer, RecordTableEnumerator.b("", 13), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 13));
            this.WriteCellMarker(writer, RecordTableEnumerator.b("", 13), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 13));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
            // Here the column values come from the client anchor's alsq and alsr, while the
            // offsets and rows still come from the shape.
            this.WriteCellMarker(writer, RecordTableEnumerator.b("", 13), shape.ClientAnchor.alsq(), shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 13));
            this.WriteCellMarker(writer, RecordTableEnumerator.b("", 13), shape.ClientAnchor.alsr(), shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 13));
        }
        // Passed false for isGrouped, so the frame gets zero transform values and is followed by
        // the trailing empty element.
        this.WriteGraphicFrame(writer, chartShape, relationId, holder, false);
        // Closes the anchor element opened in whichever branch ran above, after the markers and
        // frame written inside it.
        writer.WriteEndElement();
        // Substring(1) drops the first character of the part name, so partName must not be empty
        // here.
        holder.SaveRelationsFile(chart.Relations,
             partName.Substring(1));
    }

    /// <summary>
    /// Writes the chart into a MemoryStream and hands that stream, undisposed, to the package entry
    /// writer. It then records the part in two places: a relationship on the shape relations, and
    /// an entry in context.alnv() keyed by part name, where indexer assignment replaces any earlier
    /// value for the same name.
    /// </summary>
    internal string SaveChartPart(WorksheetDataHolder holder, 
        XlsChart chart, out string partName)
    {
        MemoryStream memoryStream = null;
        StreamWriter streamWriter = null;
        XmlWriter xmlWriter = null;
        ChartXmlWriter2 chartWriter = null;
        ChartContext context = null;
        if (holder == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        memoryStream = new MemoryStream();
        streamWriter = new StreamWriter(memoryStream);
        xmlWriter = UtilityMethods.bur(streamWriter);
        // Each call takes a new number from the package counter, so calling this twice for one
        // chart would leave a gap in the numbering.
        partName = ChartRelationWriter.GetChartPartName(holder, chart);
        chartWriter = new ChartXmlWriter2();
        context = holder.Package();
        // Only charts without their own DataHolder are passed to almz, and this happens before
        // serialization.
        if (chart.DataHolder == null)
            context.almz(chart, partName);
        chartWriter.azqp(xmlWriter, chart, partName);
        // The XML writer is flushed before the StreamWriter so its buffered text reaches the
        // stream writer, which then pushes the bytes into memoryStream; skipping either flush can
        // leave the stored entry truncated.
        xmlWriter.Flush();
        streamWriter.Flush();
        string entryName = UtilityMethods.bur(partName);
        context.alne().sep(entryName, memoryStream, true, FileAttributes.Archive);
        // The id is generated from the same collection it is then added to, under the chart's part
        // name.
        string id = holder.ShapeRelations().GenerateRelationId();
        holder.ShapeRelations()[id] = new RelationEntry(partName, RecordTableEnumerator.b("", 19));
        context.alnv()[partName] = RecordTableEnumerator.b("", 19);
        return id;
    }
    /// <summary>
    /// Reads the package's current chart count, stores count plus one and formats that number into
    /// the name. For example, a count of 2 gives chart number 3 and leaves 3 stored, so the next
    /// call gives 4.
    /// </summary>
    public static string GetChartPartName(WorksheetDataHolder holder,
        XlsChart chart)
    {
        if (holder == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        var context = holder.Package();
        int chartNumber = context.alnp() + 1;
        context.alnq(chartNumber);
        return
            string.Format(RecordTableEnumerator.b("", 4), chartNumber);
    }

    /// <summary>
    /// relationId must be non-null and non-empty; both cases throw ArgumentOutOfRangeException
    /// rather than ArgumentNullException.
    /// </summary>
    internal void WriteGraphicFrame(XmlWriter writer, XlsChartShape chartShape, 
        string relationId, WorksheetDataHolder holder, bool isGrouped)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        if (chartShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        if (relationId == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
        if (relationId.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
        if (holder == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        // As in the entry method, a missing worksheet decides which of the two start-element calls
        // runs.
        bool flag = chartShape.ParentShapes.Worksheet == null;
        if (!flag)
            writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        else
            writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), string.Empty);
        this.WriteNonVisualProperties(writer, chartShape, holder);
        // Only grouped frames carry the shape's OffsetX, OffsetY, ExtentsX and ExtentsY; ungrouped
        // frames get all-zero values in either branch.
        if (isGrouped)
            DrawingShapeSerializer.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), chartShape.OffsetX, chartShape.OffsetY, chartShape.ExtentsX, chartShape.ExtentsY);
        else if (flag)
            DrawingShapeSerializer.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), 0, 0, 0, 0);
        else
            DrawingShapeSerializer.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), 0, 0, 0, 0);
        this.WriteGraphic(writer, chartShape, relationId);
        writer.WriteEndElement();
        // The empty element is written after the frame closes, so it becomes a sibling of the
        // frame inside the enclosing element rather than a child.
        if (!isGrouped)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), string.Empty);
        }
    }

    /// <summary>
    /// Opens three nested elements and closes all three at the end; the innermost one carries the
    /// relation id that ties this graphic to the part registered in SaveChartPart.
    /// </summary>
    private void WriteGraphic(XmlWriter writer, XlsChartShape chartShape, string relationId)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (chartShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (relationId == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
        if (relationId.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        // IsChartEx chooses which attribute goes on the second element and which
        // namespace-qualified element is nested inside it.
        bool isChartEx = chartShape.IsChartEx;
        if (isChartEx)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
            writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
            writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        }

        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), relationId);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// holder is not checked for null here; it is passed straight on to the four-argument
    /// __n5feceb66ffc86f38d952786c together with a name string.
    /// </summary>
    private void WriteNonVisualProperties(XmlWriter writer, XlsChartShape chartShape, WorksheetDataHolder holder)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (chartShape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        bool flag = chartShape.ParentShapes.Worksheet == null;
        if (flag)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            this.__n5feceb66ffc86f38d952786c(writer, chartShape, holder, RecordTableEnumerator.b("", 17));
            writer.WriteElementString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), string.Empty);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            this.__n5feceb66ffc86f38d952786c(writer, chartShape, holder, RecordTableEnumerator.b("", 17));
            writer.WriteElementString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), string.Empty);
        }
        // Closes the element opened in either branch; the empty element written just before stays
        // inside it.
        writer.WriteEndElement();
    }
}
