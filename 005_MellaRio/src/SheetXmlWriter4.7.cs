/*
 * Writes one drawing anchor for a shape into drawing XML and registers the picture and chart
 * relations it needs along the way. The main Write emits the two cell markers, then an optional
 * child block holding preserved streams, pictures and charts, then an empty data element. For
 * ChartEx charts it calls the second Write, which wraps the chart in an alternate-content Choice
 * and uses a preserved stream as the Fallback. The chart loop runs before the loop over dvc, so
 * any slot the Fallback consumes has already been cleared when that later loop reaches it. Two
 * helpers test a sheet for alternate content and choose how an external workbook's relations are
 * written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter4
{
    /// <summary>
    /// Every element written below nests inside the anchor opened here, which is closed only at the
    /// final WriteEndElement.
    /// </summary>
    internal void Write(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetDataHolder relations, RelationsCollection parentRelations, int chartIndex)
    {
        if(writer == null)
            throw new ArgumentNullException("writer");
        if(shape == null)
            throw new ArgumentNullException("shapes");
        if(relations == null)
            throw new ArgumentNullException("relations");

        writer.WriteStartElement("anchor", "url");
        DrawingShapeSerializer drawingSerializer = new DrawingShapeSerializer();
        // The kind attribute comes from a static helper that computes it from the shape.
        writer.WriteAttributeString("kind", DrawingShapeSerializer.__n5feceb66ffc86f38d952786c(shape));
        // The first marker holds the top-left corner (left column and top row with offsets), and
        // the next line writes the bottom-right corner the same way.
        drawingSerializer.WriteCellMarker(writer, "r:id", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, "r:href");
        drawingSerializer.WriteCellMarker(writer, "r:href", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, "r:href");

        // Entries in dvd are written before the child block, one per entry through the matching
        // Write overload.
        if(shape.dvd != null)
        {
            for(int i = 0; i < shape.dvd.Count; i++)
            {
                Write(writer, shape.dvd[i]);
            }
        }

        // The child block is written only if dvc or dve is set or there are child shapes;
        // otherwise the anchor holds just the markers and the data element.
        if(shape.dvc != null || shape.dve != null || shape.ChildShapes.Count > 0)
        {
            writer.WriteStartElement("alternateContentChild", "url");
            // The index is doubled to address a pair of entries in ql; for example, chartIndex 3
            // becomes 6 and writes ql[6] and ql[7] when ql has 8 entries.
            chartIndex *= 2;

            if(this.ajet().ql != null && chartIndex < this.ajet().ql.Count)
            {
                Write(writer, this.ajet().ql[chartIndex]);
                Write(writer, this.ajet().ql[chartIndex + 1]);
            }
            else
                if(this.ajet().ql != null && this.ajet().ql.Count > 1)
                {
                    Write(writer, this.ajet().ql[0]);
                    Write(writer, this.ajet().ql[1]);
                }

            // shape headers
            if(shape.dvg != null && shape.dvg.ContainsKey(-1))
            {
                // Key -1 in dvg lists child indices that are written before the charts.
                foreach(int i in shape.dvg[-1])
                {
                    XlsBitmapShape xlsBitmap = shape.ChildShapes[i] as XlsBitmapShape;
                    ColorHelper3 serializer;
                    // Only child types that have an entry in serializersByType are written; a
                    // relation id is obtained first and then passed in when the pic element is
                    // written.
                    if(serializersByType.TryGetValue(shape.ChildShapes[i].GetType(), out serializer))
                    {
                        PictureShapeXmlWriter pictureWriter = (PictureShapeXmlWriter)serializer;
                        string relationId = pictureWriter.__n5feceb66ffc86f38d952786c(relations, xlsBitmap, parentRelations);
                        pictureWriter.__n5feceb66ffc86f38d952786c(writer, xlsBitmap, relationId, relations, "pic");
                    }
                }
            }

            // charts
            Dictionary<string, object> chartIds = shape.dvl;
            // Non-chart children are skipped; each chart gets its own relation id and target.
            for(int i = 0; i < shape.ChildShapes.Count; i++)
            {
                XlsChartShape chartShape = shape.ChildShapes[i] as XlsChartShape;
                if(chartShape == null)
                    continue;

                XlsChart chart = chartShape.ChartObject;
                ChartRelationWriter chartWriter = new ChartRelationWriter();
                string target;
                string chartRelationId = chartWriter.__n5feceb66ffc86f38d952786c(relations, chart, out target);

                // The first dvl key whose value equals the chart shape's ID as a string, such as
                // "5" for ID 5, is recorded under the relation id; break keeps that first match.
                foreach(string key in chartIds.Keys)
                {
                    if(chartIds[key].Equals(string.Concat(chartShape.ID)))
                    {
                        relations.uyc()[chartRelationId] = new RelationEntry(key, "chart");
                        break;
                    }
                }

                if(chartShape.IsChartEx)
                    Write(writer, chartShape, chartRelationId, relations, chartWriter, shape);
                else
                    chartWriter.__n5feceb66ffc86f38d952786c(writer, chartShape, chartRelationId, relations, true);

                // Merges the chart's own relations, using the target with its first character
                // dropped.
                relations.uxw(chart.Relations, target.Substring(1));
            }

            // preserved streams with their related shapes
            if(shape.dvc != null)
            {
                for(int i = 0; i < shape.dvc.Count; i++)
                {
                    Write(writer, shape.dvc[i]);
                    // The dvc position i doubles as a dvg key, so pictures listed under dvg[i] are
                    // written right after stream i.
                    if(shape.dvg != null && shape.dvg.ContainsKey(i))
                    {
                        foreach(int index in shape.dvg[i])
                        {
                            XlsBitmapShape xlsBitmap = shape.ChildShapes[index] as XlsBitmapShape;
                            ColorHelper3 serializer;
                            if(serializersByType.TryGetValue(shape.ChildShapes[index].GetType(), out serializer))
                            {
                                PictureShapeXmlWriter pictureWriter = (PictureShapeXmlWriter)serializer;
                                string relationId = pictureWriter.__n5feceb66ffc86f38d952786c(relations, xlsBitmap, parentRelations);
                                pictureWriter.__n5feceb66ffc86f38d952786c(writer, xlsBitmap, relationId, relations, "pic");
                            }
                        }
                    }
                }
            }

            if(shape.dvf != null)
            {
                // The dvf streams are written last, after the charts and dvc streams.
                foreach(Stream s in shape.dvf)
                {
                    Write(writer, s);
                }
            }

            writer.WriteEndElement();
        }

        writer.WriteElementString("data", "url", string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Emits a ChartEx chart inside alternate content, with a Choice and a Fallback.
    /// </summary>
    internal void Write(System.Xml.XmlWriter writer, XlsChartShape chart, string id, WorksheetDataHolder relations, ChartRelationWriter charts, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape)
    {
        if(writer == null)
            throw new ArgumentNullException("writer");
        if(chart == null)
            throw new ArgumentNullException("chart");
        // An empty id is rejected the same way as a null one.
        if(id == null || id.Length == 0)
            throw new ArgumentOutOfRangeException("id");
        if(relations == null)
            throw new ArgumentNullException("relations");

        writer.WriteStartElement("alternateContent");
        writer.WriteAttributeString("xmlns", "http://schemas.openxmlformats.org/markup-compatibility/2006");


        // create choice
        writer.WriteStartElement("Choice");
        writer.WriteAttributeString("xmlns:c14", "http://schemas.microsoft.com/office/drawing/2007/8/2/chart");
        // The Requires attribute makes c14 a condition for the Choice, so a consumer that does not
        // know c14 takes the Fallback.
        writer.WriteAttributeString("Requires", "c14");

        charts.__n5feceb66ffc86f38d952786c(writer, chart, id, relations, true);

        writer.WriteEndElement(); //choice

        // create fallback

        writer.WriteStartElement("Fallback");
        // The Fallback is written only when the chart's preserved index falls inside dvc;
        // otherwise the element is left empty.
        int index = chart.PreservedShapeStreamsIndex;
        if(shape.dvc != null && shape.dvc.Count > index)
        {
            Write(writer, shape.dvc[index]);
            // Clearing the slot means the stream no longer sits there when the later dvc loop in
            // the anchor writer reaches it.
            shape.dvc[index] = null;
        }

        writer.WriteEndElement(); //fallback

        writer.WriteEndElement(); //alternate content
    }

    /// <summary>
    /// Returns true at the first shape with EnableAlternateContent and false for a sheet with no
    /// shapes.
    /// </summary>
    public static bool HasAlternateContent(MellaRio.Core.IShapes sheet)
    {
        foreach(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape in sheet)
        {
            if(shape.EnableAlternateContent)
                return true;
        }

        return false;
    }

    public MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection GetExternWorkbookRelations(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook externBook)
    {
        // Add-in function and internal references produce no relations; an OLE link gets a link
        // document, and any other book gets an external book part.
        if(externBook.IsAddInFunctions)
            return null;
        else
            if(externBook.IsInternalReference)
                return null;
            else
                if(externBook.IsOleLink)
                    return WriteExternalLinkDocument(writer, externBook);
                else
                    return WriteExternalBookPart(writer, externBook);
    }
}
