/*
 * Writes two kinds of shape markup. WriteDrawing emits one drawing element for shapes that are
 * VmlShape or belong to a header/footer collection. It works in two passes: the first collects
 * stored type fragments and registers the other shapes' types, and the second writes each shape's
 * body. Write emits a standalone drawing document for the remaining shapes, or for those with
 * alternate content enabled. It sends each shape to a per-type writer, a stored-XML copier, a
 * generic shape writer or a group writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetXmlWriter
{
    /// <summary>
    /// The serializators map is keyed by shape Instance and is used for both type definitions and
    /// shape bodies. Image relations of shapes with stored type streams are added to relations in
    /// place.
    /// </summary>
    internal void WriteDrawing(XmlWriter writer, ShapeCollectionBase shapes, ChartDataHolder dataCollection, Dictionary<int, IShapeWriter> serializators, RelationsCollection relations)
    {
        IShapeWriter serlializator;
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shapes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
        ShapeTypeRegistry chartTypes = new ShapeTypeRegistry();
        // The dictionary works as a set of streams, so a type fragment shared by several shapes is
        // written only once, and in key order.
        Dictionary<Stream, object> odrawingFragmentsChildsIDsStreams = new Dictionary<Stream, object>();
        for (int i = 0; i < shapes.Count; i++)
        {
            XlsShape shape = shapes[i] as XlsShape;
            // Both passes call PrepareForSerialization, so each selected shape is prepared twice
            // before its body is written.
            shape.PrepareForSerialization();
            if (!shape.VmlShape && !(shape.Parent is XlsHeaderFooterShapeCollection))
                continue;
            if (shape.XmlTypeStream != null)
            {
                // Assigning through the indexer avoids a duplicate-key exception when shapes share
                // the same stream.
                odrawingFragmentsChildsIDsStreams[shape.XmlTypeStream] = null;
                if (shape.ImageRelation != null)
                    relations[shape.ImageRelationId] = shape.ImageRelation;
            }
            else
                chartTypes.Register(shape);
        }
        // The layout fragment, then type definitions, then stored type fragments are all written
        // before any shape body, in that order.
        if (shapes.ShapeLayoutStream != null)
            ShapeParser.WriteNodeFromStream(writer, shapes.ShapeLayoutStream);
        // A registered type with no matching writer is skipped and produces no output.
        foreach (KeyValuePair<int, Type> pair in chartTypes.GetRegisteredTypes())
            if (serializators.TryGetValue(pair.Key, out serlializator))
                serlializator.Write(writer, pair.Value);
        foreach (Stream stream in odrawingFragmentsChildsIDsStreams.Keys)
        {
            // The stream is rewound because an earlier read may have left it at its end.
            stream.Position = 0;
            XmlReader childShapeReader = UtilityMethods.CreateReader(stream);
            writer.WriteNode(childShapeReader, false);
        }
        for (int i = 0; i < shapes.Count; i++)
        {
            XlsShape shape = (XlsShape)shapes[i];
            shape.PrepareForSerialization();
            int instance = shape.Instance;
            if (!shape.VmlShape && !(shape.Parent is XlsHeaderFooterShapeCollection))
                continue;
            // A writer wins when the shape has no stored XML or alternate content is enabled.
            // Otherwise the stored XML is copied verbatim. A shape with neither a writer nor
            // stored XML writes nothing.
            if ((shape.XmlDataStream == null || shape.EnableAlternateContent) && serializators.TryGetValue(instance, out serlializator))
            {
                serlializator.Write(writer, shape, dataCollection, relations);
                continue;
            }
            if (shape.XmlDataStream != null)
            {
                Stream shapeXmlStream = shape.XmlDataStream;
                shapeXmlStream.Position = 0;
                XmlReader newShapeReader = UtilityMethods.CreateReader(shapeXmlStream);
                writer.WriteNode(newShapeReader, false);
            }
        }
        writer.WriteEndElement();
        writer.Flush();
    }
    /// <summary>
    /// Nothing is written, not even the document start, when the early return below is taken.
    /// </summary>
    public void Write(XmlWriter writer, ShapeCollectionBase2 shapes, ChartDataHolder dataCollection)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        if (shapes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        // For example, with 3 shapes of which 3 are VML, 3 - 3 = 0, so writing continues only if
        // HasShapesToWrite reports something.
        if (shapes.Count - shapes.WorksheetBase.VmlShapesCount <= 0 && !HasShapesToWrite((IShapes)shapes))
            return;
        // A collection without a Worksheet uses the dependent set of names and writes the root
        // element with no prefix, because fileNamespace stays null.
        bool dependentDrawing = shapes.Worksheet == null;
        string qualifiedName, namespaceUri, shapePrefix, rootNamespace = null, fileNamespace = null;
        if (dependentDrawing)
        {
            qualifiedName = RecordTableEnumerator.b("", 7);
            namespaceUri = RecordTableEnumerator.b("", 7);
            shapePrefix = RecordTableEnumerator.b("", 7);
            rootNamespace = RecordTableEnumerator.b("", 7);
        }
        else
        {
            qualifiedName = RecordTableEnumerator.b("", 7);
            namespaceUri = RecordTableEnumerator.b("", 7);
            fileNamespace = RecordTableEnumerator.b("", 7);
            shapePrefix = RecordTableEnumerator.b("", 7);
            rootNamespace = namespaceUri;
        }
        writer.WriteStartDocument(true);
        writer.WriteStartElement(fileNamespace, shapePrefix, rootNamespace);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), qualifiedName, null, namespaceUri);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
        int relationsDepth = 0;
        IShapeWriter serlializator;
        for (int i = 0, len = shapes.Count; i < len; i++)
        {
            XlsShape shape = (XlsShape)shapes[i];
            // VML shapes are written by WriteDrawing, so they are skipped here unless alternate
            // content is enabled.
            if (shape.VmlShape && !shape.EnableAlternateContent)
                continue;
            // Preset-geometry shapes are checked before the exact-type lookup and reuse the writer
            // registered for XlsTextBoxShape.
            if (shape is XlsPrstGeomShape)
            {
                aibl.TryGetValue(typeof(XlsTextBoxShape), out serlializator);
                serlializator.Write(writer, shape, dataCollection, dataCollection.GetRelations());
            }
            else if (aibl.TryGetValue(shape.GetType(), out serlializator))
                serlializator.Write(writer, shape, dataCollection, dataCollection.GetRelations());
            else if (shape.XmlDataStream != null)
                new ShapeWriter().Write(writer, shape, dataCollection, dataCollection.GetRelations());
            else if (GetSerializationContext().SharedShapeData != null || shape.FillData != null || shape.LineData != null || shape.GeometryData != null)
            {
                WriteShape(writer, shape, dataCollection, dataCollection.GetRelations(), relationsDepth);
                // relationsDepth increases only after shapes with geometry, line data or children.
                // The first such shape gets 0 and the next gets 1.
                if (shape.GeometryData != null || shape.LineData != null || shape.ChildShapes.Count > 0)
                    relationsDepth++;
            }
            else if (shape.ChildShapes != null && shape.ChildShapes.Count > 0)
                new GroupShapeWriter().Write(writer, shape, dataCollection, dataCollection.GetRelations());
        }
        // This closes the root element opened before the loop.
        writer.WriteEndElement();
    }
}
