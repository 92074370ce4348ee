/*
 * Turns drawing XML into worksheet shape objects. ReadChartShape handles a drawing that holds one
 * chart, while ReadShapeElement walks a group drawing and dispatches on element names through a
 * lazily built lookup table. That walk collects child shapes and chart geometry, and keeps raw XML
 * fragments as streams on the group shape. Both readers rewind the incoming stream and open an
 * XmlReader over it, then hand chart bodies to ParseChartContent with the sheet's data holder
 * attached only for that call. CopyNodeToStream is the shared way to snapshot an element, and
 * ReadExtents and ReadOffset convert attribute pairs given in EMU.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Reads a chart shape from the drawing stream and adds its chart to the sheet.
    /// </summary>
    private XlsShape ReadChartShape(MemoryStream stream, XlsWorksheetBase sheet, string path)
    {
        if (stream == null)
            throw new ArgumentNullException("UldcA");
        if (sheet == null)
            throw new ArgumentNullException("UldcA");

        // Rewinding is required because callers may pass a stream positioned at its end after
        // writing it; without this the reader would see no content and the method would return
        // null.
        stream.Position = 0;
        XmlReader reader = UtilityMethods.buc(stream);
        reader.Read();
        string shapeName = null;
        // Default id used when the properties element carries no id attribute; it is later passed
        // to int.Parse, so a non-numeric value there throws FormatException.
        string shapeId = UtilityMethods.EnumChar[0];
        string shapeAltText = null;
        string shapeAltTextTitle = null;

        // Scans forward node by node until the chart element is reached or the document ends
        // (NodeType None), picking up name, id and alternative text from any properties element
        // passed on the way.
        while (reader.LocalName != "UldcA" && reader.NodeType != XmlNodeType.None)
        {
            // Attributes are read only when the first one is present; the id and both alternative
            // texts are optional after that.
            if (reader.LocalName == "UldcA" && reader.MoveToAttribute("UldcA"))
            {
                shapeName = reader.Value;
                if (reader.MoveToAttribute("UldcA"))
                    shapeId = reader.Value;
                if (reader.MoveToAttribute("UldcA"))
                    shapeAltText = reader.Value;
                if (reader.MoveToAttribute("UldcA"))
                    shapeAltTextTitle = reader.Value;
            }
            reader.Read();
        }

        XlsChartShape chartShape = null;
        // If the scan ended at the end of the document instead of at the chart element, no chart
        // is added and null is returned.
        if (reader.LocalName == "UldcA")
        {
            // Adding through the sheet's Charts collection creates the chart shape and registers
            // it with the sheet before its content is parsed.
            chartShape = (XlsChartShape)((XlsWorksheetChartsCollection)sheet.Charts).Add();
            XlsChart chart = chartShape.ChartObject;
            WorksheetDataHolder dataHolder = sheet.DataHolder;
            WorkbookSerializer chartData = dataHolder.uwz();
            RelationsCollection relations = dataHolder.uxh();
            // The data holder is attached only for the duration of ParseChartContent and cleared
            // right after, so the chart does not keep a reference to the sheet's serialization
            // state.
            chart.DataHolder = dataHolder;
            ParseChartContent(reader, chart, relations, chartData, path);
            chart.DataHolder = null;

            // Only values actually found in the XML overwrite the defaults the collection gave the
            // new shape.
            if (shapeName != null)
                chartShape.Name = shapeName;
            if (shapeAltText != null)
                chartShape.AlternativeText = shapeAltText;
            if (shapeAltTextTitle != null)
                chartShape.AlternativeTextTitle = shapeAltTextTitle;
            chartShape.ShapeId = int.Parse(shapeId);
        }
        return chartShape;
    }

    /// <summary>
    /// Reads a group shape with its child shapes, charts and preserved streams.
    /// </summary>
    private XlsShape ReadShapeElement(MemoryStream stream, XlsWorksheetBase sheet, string path, List<string> nameList, Dictionary<string, object> tokens)
    {
        if (stream == null)
            throw new ArgumentNullException("UldcA");
        if (sheet == null)
            throw new ArgumentNullException("UldcA");

        stream.Position = 0;
        XmlReader reader = UtilityMethods.buc(stream);
        reader.Read();
        string shapeName = null;
        string shapeId = UtilityMethods.EnumChar[0];
        XlsChartShape chartShape = null;
        // The group shape is added to the sheet first, so every later case can attach children,
        // streams and tokens to it.
        XlsShape parentShape = sheet.InnerShapes.AddShape(new XlsShape((CollectionOwner)sheet.AppImplementation, sheet.InnerShapes));
        parentShape.dtt = new Dictionary<string, object>();
        // Set by cases that copy a node with CopyNodeToStream, because XmlWriter.WriteNode already
        // advances the reader past that node and an extra Read would skip the following sibling.
        bool isNodeRead = false;

        while (reader.NodeType != XmlNodeType.None)
        {
            string localName = reader.LocalName;
            int elementIndex;
            if (localName != null)
            {
                // The element-name table is built once on first use and then shared by later
                // calls; each of the ten names maps to the case number used by the switch below.
                if (LookupTables2.bcxr == null)
                {
                    LookupTables2.bcxr = new Dictionary<string, int>(10)
                    {
                        { UtilityMethods.EnumChar[0], 0 },
                        { UtilityMethods.EnumChar[1], 1 },
                        { UtilityMethods.EnumChar[2], 2 },
                        { UtilityMethods.EnumChar[3], 3 },
                        { UtilityMethods.EnumChar[4], 4 },
                        { UtilityMethods.EnumChar[5], 5 },
                        { UtilityMethods.EnumChar[6], 6 },
                        { UtilityMethods.EnumChar[7], 7 },
                        { UtilityMethods.EnumChar[8], 8 },
                        { UtilityMethods.EnumChar[9], 9 }
                    };
                }

                // Element names not in the table fall through and are simply stepped over by the
                // Read at the bottom of the loop.
                if (LookupTables2.bcxr.TryGetValue(localName, out elementIndex))
                {
                    switch (elementIndex)
                    {
                        case 0:
                        case 1:
                            Stream sheetStream = CopyNodeToStream(reader);
                            // The cast assumes the sheet is a worksheet; these fragments are
                            // stored on the worksheet's own stream list, not on the group shape.
                            XlsWorksheet worksheet = (XlsWorksheet)sheet;
                            if (worksheet.qr == null)
                                worksheet.qr = new List<Stream>();
                            worksheet.qr.Add(sheetStream);
                            isNodeRead = true;
                            break;

                        case 2:
                            // Captures the name and id of the group's properties element for use
                            // when a chart is later found.
                            if (reader.LocalName == "UldcA" && reader.MoveToAttribute("UldcA"))
                            {
                                shapeName = reader.Value;
                                if (reader.MoveToAttribute("UldcA"))
                                    shapeId = reader.Value;
                            }
                            break;

                        case 3:
                            Stream groupStream = CopyNodeToStream(reader);
                            if (parentShape.dtl == null)
                                parentShape.dtl = new List<Stream>();
                            // An empty copy produces no child, but the loop still continues past
                            // the copied node.
                            if (groupStream != null && groupStream.Length > 0)
                            {
                                groupStream.Position = 0;
                                XmlReader groupReader = UtilityMethods.buc(groupStream);
                                XlsShape childShape = ReadShape(groupReader, sheet, path, nameList, tokens);
                                if (parentShape.dtp == null)
                                    parentShape.dtp = new Dictionary<int, List<int>>();
                                // The child is indexed against the most recently preserved stream,
                                // or -1 if none has been stored yet; for example, with two stored
                                // streams and three children already present, key 1 gets the value
                                // 3 appended, marking where this child sits relative to the
                                // preserved XML.
                                int streamIndex = parentShape.dtl.Count - 1;
                                if (!parentShape.dtp.ContainsKey(streamIndex))
                                {
                                    List<int> childIndexes = new List<int>();
                                    childIndexes.Add(parentShape.ChildShapes.Count);
                                    parentShape.dtp.Add(streamIndex, childIndexes);
                                }
                                else
                                {
                                    parentShape.dtp[streamIndex].Add(parentShape.ChildShapes.Count);
                                }
                                parentShape.ChildShapes.Add(childShape);
                                // Removing it from the sheet's top-level shapes keeps the child
                                // only under the group.
                                sheet.InnerShapes.Remove(childShape);
                            }
                            isNodeRead = true;
                            break;

                        case 4:
                            Stream preservedStream = CopyNodeToStream(reader);
                            if (parentShape.dtl == null)
                                parentShape.dtl = new List<Stream>();
                            parentShape.dtl.Add(preservedStream);
                            isNodeRead = true;
                            // Remembers which preserved stream follows the chart shape, so the
                            // chart can be matched to its stream by index.
                            if (chartShape != null)
                                chartShape.PreservedShapeStreamsIndex = parentShape.dtl.Count - 1;
                            break;

                        case 5:
                            // Only opening elements are copied; an end tag with this name is
                            // skipped by the normal Read.
                            if (reader.NodeType != XmlNodeType.EndElement)
                            {
                                Stream elementStream = CopyNodeToStream(reader);
                                if (parentShape.dtl == null)
                                    parentShape.dtl = new List<Stream>();
                                parentShape.dtl.Add(elementStream);
                                isNodeRead = true;
                            }
                            break;

                        case 6:
                            if (reader.LocalName == "UldcA")
                            {
                                if (chartShape == null)
                                    chartShape = new XlsChartShape((CollectionOwner)sheet.AppImplementation, parentShape);
                                parentShape.ChildShapes.Add(chartShape);
                                XlsChart chart = chartShape.ChartObject;
                                WorksheetDataHolder dataHolder = sheet.DataHolder;
                                WorkbookSerializer chartData = dataHolder.uwz();
                                RelationsCollection relations = dataHolder.uxh();
                                chart.DataHolder = dataHolder;
                                ParseChartContent(reader, chart, relations, chartData, path);
                                chart.DataHolder = null;
                                if (shapeName != null)
                                    chartShape.Name = shapeName;
                            }
                            // The id is applied even when the chart element itself was not found,
                            // as long as a chart shape already exists from geometry elements.
                            if (chartShape != null)
                                chartShape.ShapeId = int.Parse(shapeId);
                            // Binds the current shape id to the first key whose value equals the
                            // empty string, records the same pair in the group's token dictionary,
                            // marks the chart as a ChartEx one, and stops at that first match.
                            foreach (string key in asmo.Keys)
                            {
                                if (asmo[key].Equals(""))
                                {
                                    asmo[key] = shapeId;
                                    parentShape.dtt.Add(key, shapeId);
                                    chartShape.IsChartEx = true;
                                    break;
                                }
                            }
                            break;

                        case 7:
                            // Always starts a fresh chart shape, so an offset element begins a new
                            // chart; the offset values are stored as read, without EMU conversion.
                            chartShape = new XlsChartShape((CollectionOwner)sheet.AppImplementation, parentShape);
                            if (reader.LocalName == "UldcA")
                            {
                                if (reader.MoveToAttribute("UldcA"))
                                    chartShape.OffsetX = XmlConvert.ToInt32(reader.Value);
                                if (reader.MoveToAttribute("UldcA"))
                                    chartShape.OffsetY = XmlConvert.ToInt32(reader.Value);
                            }
                            break;

                        case 8:
                            // Creates a chart shape only when no offset element came before, so
                            // offset and extents normally end up on the same shape.
                            if (chartShape == null)
                                chartShape = new XlsChartShape((CollectionOwner)sheet.AppImplementation, parentShape);
                            if (reader.LocalName == "UldcA")
                            {
                                if (reader.MoveToAttribute("UldcA"))
                                    chartShape.ExtentsX = XmlConvert.ToInt32(reader.Value);
                                if (reader.MoveToAttribute("UldcA"))
                                    chartShape.ExtentsY = XmlConvert.ToInt32(reader.Value);
                            }
                            break;

                        case 9:
                            // Copied fragments of this kind go to a separate stream list on the
                            // group shape, kept apart from the preserved streams used by other
                            // cases.
                            Stream extraStream = CopyNodeToStream(reader);
                            if (parentShape == null)
                            {
                                parentShape = new XlsShape((CollectionOwner)sheet.AppImplementation, sheet.InnerShapes);
                                sheet.InnerShapes.AddShape(parentShape);
                            }
                            if (parentShape.dto == null)
                                parentShape.dto = new List<Stream>();
                            parentShape.dto.Add(extraStream);
                            isNodeRead = true;
                            break;
                    }
                }
            }

            // Cases that did not consume the node (properties, chart, offset and extents) need
            // this Read to make progress; without it the loop would not advance.
            if (!isNodeRead)
                reader.Read();
            isNodeRead = false;
        }
        return parentShape;
    }

    /// <summary>
    /// Copies the current node of the reader into a new stream.
    /// </summary>
    private MemoryStream CopyNodeToStream(XmlReader reader)
    {
        // The returned stream is left positioned at its end, so a caller that reads it back must
        // reset Position first, as the group-shape case does.
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.buc(stream, Encoding.UTF8);
        // Passing false leaves out default attributes from a schema; WriteNode copies the current
        // element with its whole subtree and moves the reader past it.
        writer.WriteNode(reader, false);
        writer.Flush();
        return stream;
    }

    /// <summary>
    /// Reads the extents of the current element, converted from EMU to pixels.
    /// </summary>
    private Size ReadExtents(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("UldcA");
        // A missing attribute leaves -1, and that value is still passed through the EMU conversion
        // along with any present value.
        int cx = -1;
        int cy = -1;
        if (reader.MoveToAttribute("UldcA"))
            cx = int.Parse(reader.Value);
        if (reader.MoveToAttribute("UldcA"))
            cy = int.Parse(reader.Value);
        // Conversion results are rounded to the nearest whole number before being truncated to
        // int.
        cx = (int)Math.Round(UnitConverter.vat(cx, MeasureUnits.EMU));
        cy = (int)Math.Round(UnitConverter.vat(cy, MeasureUnits.EMU));
        return new Size(cx, cy);
    }

    /// <summary>
    /// Reads the offset of the current element, converted from EMU to pixels.
    /// </summary>
    private Size ReadOffset(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("UldcA");
        // Same pattern as ReadExtents: the pair is parsed with int.Parse, so a non-integer
        // attribute throws FormatException instead of falling back to -1.
        int x = -1;
        int y = -1;
        if (reader.MoveToAttribute("UldcA"))
            x = int.Parse(reader.Value);
        if (reader.MoveToAttribute("UldcA"))
            y = int.Parse(reader.Value);
        x = (int)Math.Round(UnitConverter.vat(x, MeasureUnits.EMU));
        y = (int)Math.Round(UnitConverter.vat(y, MeasureUnits.EMU));
        // The offset is returned as a Size, with its width holding x and its height holding y.
        return new Size(x, y);
    }
}
