/*
 * Serializes a sheet's shapes to XML through two entry points. Parse writes VML and header/footer
 * shapes: a first pass collects distinct type streams, image relations and shapes needing a type
 * entry, then it emits the layout stream, the sorted type entries, the type streams and each
 * shape. RecordListValueProvider writes the remaining drawing shapes as a standalone document,
 * choosing a writer per shape from aidt by runtime type, with fallbacks for stored XML, preserved
 * data and groups.
 */
using System.Xml;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

partial class SheetXmlWriter
{
    #region Methods

    internal void Parse(XmlWriter writer, ShapeCollectionBase shapes, WriteContext context, Dictionary<int, ShapeWriter2> writers, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(@"");
        }
        if (shapes == null)
        {
            throw new ArgumentNullException(@"");
        }

        writer.WriteStartElement(@"");
        writer.WriteAttributeString(@"", @"", null, @"");
        writer.WriteAttributeString(@"", @"", null, @"");
        writer.WriteAttributeString(@"", @"", null, @"");

        // Shapes without a type stream go to sorter, whose entries are later matched to writers by
        // integer key; taskByStream serves only as a set, so a stream shared by several shapes is
        // copied once.
        ImageRelationList sorter = new ImageRelationList();
        Dictionary<Stream, object> taskByStream = new Dictionary<Stream, object>();

        int count = shapes.Count;
        XlsShape shape;
        for (int index = 0; index < count; index++)
        {
            shape = shapes[index] as XlsShape;
            shape.edu();

            // Only VML and header/footer shapes are handled here. A relation registered under an
            // existing id replaces the earlier one.
            if (shape.VmlShape || shape.Parent is XlsHeaderFooterShapeCollection)
            {
                if (shape.XmlTypeStream != null)
                {
                    taskByStream[shape.XmlTypeStream] = null;
                    if (shape.ImageRelation != null)
                    {
                        relations[shape.ImageRelationId] = shape.ImageRelation;
                    }
                }
                else
                {
                    sorter.Insert(shape);
                }
            }
        }

        if (shapes.ShapeLayoutStream != null)
            ShapeParser.WriteNodeFromStream(writer, shapes.ShapeLayoutStream);

        foreach (KeyValuePair<int, Type> entry in sorter.GetEntries())
        {
            ShapeWriter2 typeWriter;
            if (writers.TryGetValue(entry.Key, out typeWriter))
            {
                typeWriter.Write(writer, entry.Value);
            }
        }

        foreach (Stream stream in taskByStream.Keys)
        {
            // Position is reset because the stream may already have been read; without it
            // WriteNode would copy only the unread tail.
            stream.Position = 0;
            XmlReader reader = UtilityMethods.CreateReader(stream);
            writer.WriteNode(reader, false);
        }

        int recordCounter = shapes.Count;
        int styleIndex;
        ShapeWriter2 parser;
        for (int index = 0; index < recordCounter; index++)
        {
            shape = (XlsShape)shapes[index];
            shape.edu();
            styleIndex = shape.Instance;

            if (!shape.VmlShape && !(shape.Parent is XlsHeaderFooterShapeCollection))
            {
                continue;
            }

            // A writer keyed by Instance is used when there is no stored XML or alternate content
            // is enabled; otherwise the stored XML is copied. A shape with neither a matching
            // writer nor a data stream writes nothing.
            if ((shape.XmlDataStream == null || shape.EnableAlternateContent) && writers.TryGetValue(styleIndex, out parser))
            {
                parser.Write(writer, shape, context, relations);
            }
            else if (shape.XmlDataStream != null)
            {
                Stream stream = shape.XmlDataStream;
                stream.Position = 0;
                XmlReader reader = UtilityMethods.CreateReader(stream);
                writer.WriteNode(reader, false);
            }
        }

        writer.WriteEndElement();
        writer.Flush();
    }

    public void RecordListValueProvider(XmlWriter writer, ShapeCollection list, WriteContext context)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(@"");
        }
        if (list == null)
        {
            throw new ArgumentNullException(@"");
        }

        // Nothing, not even the XML declaration, is written when all shapes are VML and there is
        // no other drawing content; 3 shapes with VmlShapesCount 3 give 0 and return early.
        if (list.Count - list.WorksheetBase.VmlShapesCount <= 0 && !HasDrawingContent((IShapes)list))
        {
            return;
        }

        bool empty = list.Worksheet == null;
        String constraintId = null, lastElement = null, lastElementPrefix = null, decoder = null, getter = null;

        // Both branches declare the same namespace; they differ only in the prefix and namespace
        // given to the root element.
        if (empty)
        {
            decoder = @"http://schemas.microsoft.com/office/drawing/2014/chartex";
            getter = @"xmlns:cx3";
            lastElement = @"v";
            constraintId = @"Id";
        }
        else
        {
            decoder = @"http://schemas.microsoft.com/office/drawing/2014/chartex";
            getter = @"xmlns:cx3";
            lastElementPrefix = @"";
            lastElement = @"v";
            constraintId = getter;
        }

        writer.WriteStartDocument(true);
        writer.WriteStartElement(lastElementPrefix, lastElement, constraintId);
        writer.WriteAttributeString(@"", decoder, null, getter);
        writer.WriteAttributeString(@"", @"", null, @"");
        int recordCounter = 0;
        int n = 0; int o = list.Count; XlsShape shape;
        ShapeWriter2 shapeWriter;
        while (n < o)
        {
            shape = (XlsShape)list[n];

            if (!shape.VmlShape || shape.EnableAlternateContent)
            {
                // Preset-geometry shapes reuse the text box writer; the next lookup matches the
                // exact runtime type, so a subclass without its own entry falls through to later
                // branches.
                if (shape is XlsPrstGeomShape)
                {
                    aidt.TryGetValue(typeof(XlsTextBoxShape), out shapeWriter);
                    shapeWriter.Write(writer, shape, context, context.EnsureContext());
                }
                else if (aidt.TryGetValue(shape.GetType(), out shapeWriter))
                {
                    shapeWriter.Write(writer, shape, context, context.EnsureContext());
                }
                else if (shape.XmlDataStream != null)
                {
                    AnchorWriter anchorWriter = new AnchorWriter();
                    anchorWriter.Write(writer, shape, context, context.EnsureContext());
                }
                else if (GetPreservedData().xr != null || shape.ecq != null || shape.ecr != null || shape.ecp != null)
                {
                    // recordCounter advances only after a shape with ecp, ecr or child shapes, so
                    // shapes A (with ecp), B (none), C receive 0, 1, 1.
                    this.RecordListValueProvider(writer, shape, context, context.EnsureContext(), recordCounter);
                    if (shape.ecp != null || shape.ecr != null || shape.ChildShapes.Count > 0)
                    {
                        recordCounter++;
                    }
                }
                else if (shape.ChildShapes != null && shape.ChildShapes.Count > 0)
                {
                    // Shapes matching no branch are skipped.
                    new ShapeWriter().Write(writer, shape, context, context.EnsureContext());
                }
            }

            n++;
        }

        writer.WriteEndElement();
    }

    #endregion
}
