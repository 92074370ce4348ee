/*
 * Serializes a sheet's shapes to XML in two forms: WriteWorkbookShapes emits the VML part, and
 * WriteWorksheetDrawing emits the drawing part. WriteWorksheetDrawing hands a shape to WriteShape
 * when no registered serializer or stored XML applies. The VML output makes one pass to collect
 * distinct type streams and generated shape types. A second pass then writes the shape layout, the
 * type definitions and the shapes themselves. The drawing output skips VML shapes unless they
 * enable alternate content, and WriteShape reads paired alternate-content entries from the shared
 * drawing content using a running index from its caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookSerializer
{
    #region Methods

    /// <summary>
    /// Writes one root element that holds only VML shapes and header/footer shapes; other shapes in
    /// the collection are ignored. Serializers are looked up by shape instance, and the image
    /// relations of shapes that have stored type XML are added to relations.
    /// </summary>
    internal void WriteWorkbookShapes(XmlWriter writer, ShapeCollectionBase shapes, WorksheetDataHolder holder, Dictionary<int, ShapeSerializer> serializers, RelationsCollection relations)
    {
        if (null == writer)
            throw new ArgumentNullException("writer");

        if (null == shapes)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

        writer.WriteStartElement(RecordTableEnumerator.b("", 15));

        writer.WriteAttributeString(RecordTableEnumerator.b("", 15),
                                    RecordTableEnumerator.b("", 15),
                                    null, RecordTableEnumerator.b("", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15),
                                    RecordTableEnumerator.b("", 15),
                                    null, RecordTableEnumerator.b("", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15),
                                    RecordTableEnumerator.b("", 15),
                                    null, RecordTableEnumerator.b("", 15));

        // The collector gathers types for shapes without a stored type stream, while the
        // dictionary serves as a set of streams.
        VmlShapeTypeCollector shapeVmlWriter = new VmlShapeTypeCollector();
        Dictionary<Stream, object> types = new Dictionary<Stream, object>();

        int j = 0, c = shapes.Count;
        XlsShape sp;
        while (j < c)
        {
            sp = shapes[j] as XlsShape;
            // Called in both passes, before any of the shape's streams or flags are read.
            sp.PrepareForSerialization();

            if (sp.VmlShape || sp.Parent is XlsHeaderFooterShapeCollection)
            {
                if (null != sp.XmlTypeStream)
                {
                    // Assigning through the indexer instead of Add means a stream shared by
                    // several shapes neither throws nor is written twice.
                    types[sp.XmlTypeStream] = null;

                    if (null != sp.ImageRelation)
                        relations[sp.ImageRelationId] = sp.ImageRelation;
                }
                else
                    shapeVmlWriter.AddShape(sp);
            }
            j++;
        }

        // shape layout
        if (null != shapes.ShapeLayoutStream)
            ShapeParser.WriteNodeFromStream(writer, shapes.ShapeLayoutStream);

        //write the other element data of xml type
        foreach (KeyValuePair<int, Type> item in shapeVmlWriter.GetShapeTypes())
        {
            // A generated type is written only if a serializer is registered for its instance;
            // otherwise it is dropped.
            int instance = item.Key;
            Type t = item.Value;
            ShapeSerializer shapeWriter;
            if (serializers.TryGetValue(instance, out shapeWriter))
            {
                shapeWriter.WriteObject(writer, t);
            }
        }

        foreach (Stream sh in types.Keys)
        {
            // Rewinding makes the copy start at the beginning wherever an earlier read left the
            // position, and WriteNode copies the node without default attributes.
            sh.Position = 0;
            XmlReader reader = UtilityMethods.CreateReader(sh);
            writer.WriteNode(reader, false);
        }

        // The second pass over the same collection places every shape element after the layout and
        // all type definitions.
        int i = 0, count = shapes.Count;
        while (i < count)
        {
            sp = (XlsShape)shapes[i];
            sp.PrepareForSerialization();
            int instance = sp.Instance;

            if (sp.VmlShape || sp.Parent is XlsHeaderFooterShapeCollection)
            {
                ShapeSerializer shapeWriter;
                // A registered serializer is used when the shape has no stored XML or enables
                // alternate content. Otherwise the stored XML is copied as is. A shape with
                // neither stored XML nor a serializer produces no output.
                if ((null == sp.XmlDataStream || sp.EnableAlternateContent) && serializers.TryGetValue(instance, out shapeWriter))
                    shapeWriter.WriteShapeXml(writer, sp, holder, relations);
                else if (null != sp.XmlDataStream)
                {
                    Stream shape = sp.XmlDataStream;
                    shape.Position = 0;
                    XmlReader reader = UtilityMethods.CreateReader(shape);
                    writer.WriteNode(reader, false);
                }
            }
            i++;
        }

        writer.WriteEndElement();
        // Flushing pushes buffered output to the underlying stream before returning.
        writer.Flush();
    }

    /// <summary>
    /// Writes a complete XML document for the drawing part. A list with no Worksheet is treated as
    /// nested and gets its own names and namespace, with no prefix on the root element.
    /// </summary>
    public void WriteWorksheetDrawing(XmlWriter writer, ShapeList shapes, WorksheetDataHolder holder)
    {
        if (null == writer)
            throw new ArgumentNullException("writer");

        if (null == shapes)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        // Returns without writing anything when all shapes are VML and none enables alternate
        // content; for example, 3 shapes with 3 VML shapes gives 0.
        if (shapes.Count - shapes.WorksheetBase.VmlShapesCount <= 0 && !HasAlternateContentShapes(shapes))
            return;

        bool nested = shapes.Worksheet == null;

        string namespacePrefix;
        string namespaceToken;
        string chart = null;
        string chartShortcut;
        string nsChart = null;

        if (nested)
        {
            namespacePrefix = RecordTableEnumerator.b("", 0);
            namespaceToken = RecordTableEnumerator.b("", 0);
            chartShortcut = RecordTableEnumerator.b("", 0);
            nsChart = RecordTableEnumerator.b("", 0);
        }
        else
        {
            namespacePrefix = RecordTableEnumerator.b("", 0);
            namespaceToken = RecordTableEnumerator.b("", 0);
            chart = RecordTableEnumerator.b("", 0);
            chartShortcut = RecordTableEnumerator.b("", 0);
            nsChart = namespaceToken;
        }

        // Passing true writes the XML declaration with standalone set to yes.
        writer.WriteStartDocument(true);
        writer.WriteStartElement(chart, chartShortcut, nsChart);

        writer.WriteAttributeString(RecordTableEnumerator.b("", 0),
                                    namespacePrefix,
                                    null, namespaceToken);

        writer.WriteAttributeString(RecordTableEnumerator.b("", 0),
                                    RecordTableEnumerator.b("", 0),
                                    null, RecordTableEnumerator.b("", 0));

        // j counts only the shapes passed to WriteShape, so alternate-content pairs are matched in
        // that subset's order, not by list position.
        int j = 0, i = 0, c = shapes.Count;
        XlsShape sp;

        while (i < c)
        {
            sp = (XlsShape)shapes[i];
            if (!sp.VmlShape || sp.EnableAlternateContent)
            {
                ShapeSerializer shapeWriter;
                // The lookup uses the shape's runtime type. A shape with stored XML but no
                // serializer goes through a fresh ShapeDrawingWriter. A shape with neither goes to
                // WriteShape only when preserved elements or alternate-content streams exist;
                // otherwise it is skipped.
                if (serializersByType.TryGetValue(sp.GetType(), out shapeWriter))
                    shapeWriter.WriteShapeXml(writer, sp, holder, holder.CommentRelations);
                else if (null != sp.XmlDataStream)
                {
                    ShapeDrawingWriter drawingWriter = new ShapeDrawingWriter();
                    drawingWriter.WriteShapeXml(writer, sp, holder, holder.CommentRelations);
                }
                else if (null != GetDrawingContent().AlternateContentStreams
                         || null != sp.PreservedAnchorElements
                         || null != sp.PreservedExtraElements
                         || null != sp.PreservedShapeElements)
                {
                    WriteShape(writer, sp, holder, holder.CommentRelations, j);
                    j++;
                }
            }
            i++;
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one anchor element in this order: the from and to cell anchors, the preserved anchor
    /// children, an optional inner element, and an empty trailing element.
    /// </summary>
    internal void WriteShape(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, RelationsCollection relations, int index)
    {
        if (null == writer)
            throw new ArgumentNullException("writer");

        if (null == shape)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        if (null == holder)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        int i = 0;
        int j = 0;
        int k = 0;
        int l = 0;

        writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));

        ShapeDrawingWriter anchorWriter = new ShapeDrawingWriter();
        // The two calls write the top-left and bottom-right cells with their offsets.
        anchorWriter.WriteCellAnchor(writer, RecordTableEnumerator.b("", 0), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 0));
        anchorWriter.WriteCellAnchor(writer, RecordTableEnumerator.b("", 0), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 0));

        if (null != shape.PreservedAnchorElements)
        {
            int count = shape.PreservedAnchorElements.Count;
            while (j < count)
                WriteStreamElement(writer, shape.PreservedAnchorElements[j++]);
        }

        // The inner element is opened only when there is preserved content or a child shape to put
        // in it.
        if (null != shape.PreservedShapeElements || null != shape.PreservedExtraElements || shape.ChildShapes.Count > 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
            // Alternate-content streams are stored in pairs, so the index is doubled; for example,
            // index 2 reads entries 4 and 5.
            index *= 2;

            if (null != GetDrawingContent().AlternateContentStreams && index < GetDrawingContent().AlternateContentStreams.Count)
            {
                WriteStreamElement(writer, GetDrawingContent().AlternateContentStreams[index]);
                WriteStreamElement(writer, GetDrawingContent().AlternateContentStreams[index + 1]);
            }

            // Preserved shape elements are written before the extra elements and the child charts,
            // keeping the order in which they are stored.
            if (null != shape.PreservedShapeElements)
            {
                while (i < shape.PreservedShapeElements.Count)
                    WriteStreamElement(writer, shape.PreservedShapeElements[i++]);
            }

            if (null != shape.PreservedExtraElements)
            {
                while (k < shape.PreservedExtraElements.Count)
                    WriteStreamElement(writer, shape.PreservedExtraElements[k++]);
            }

            while (l < shape.ChildShapes.Count)
            {
                // Each child shape is cast to XlsChartShape, and its chart is saved and written
                // through a new ChartSerializer2.
                XlsChartShape child = (XlsChartShape)shape.ChildShapes[l];
                XlsChart chart = child.ChartObject;
                ChartSerializer2 cbw = new ChartSerializer2();
                string temp = cbw.SaveChart(holder, chart, out string id);
                cbw.WriteChartShape(writer, child, temp, holder, true);
                // The first character of the id returned by SaveChart is dropped before the id
                // names the chart's relations.
                holder.WriteRelations(chart.Relations, id.Substring(1));
                l++;
            }

            writer.WriteEndElement();
        }

        // The empty element is written after the anchors and any inner content, just before the
        // anchor closes.
        writer.WriteElementString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns true at the first shape that enables alternate content, and false for an empty
    /// collection. The foreach casts each item to XlsShape.
    /// </summary>
    public static bool HasAlternateContentShapes(IShapes shapes)
    {
        foreach (XlsShape shape in shapes)
        {
            if (shape.EnableAlternateContent)
                return true;
        }

        return false;
    }

    #endregion Methods
}
