internal partial class Excel2007Serializer {
    /// <summary>
    /// Writes a "picture" element in two passes over the same collection, and only VML shapes or
    /// shapes owned by a header/footer collection take part. The first pass gathers type
    /// definitions: shapes with a stored type stream are grouped by stream, and the rest go into
    /// shapeTypes. Type definitions are written next, and then the shapes themselves, so every type
    /// appears before the shapes that follow it in the output.
    /// </summary>
    internal void WriteShapeTree(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Collections.ShapeCollectionBase shapes, sprᶂ holder, System.Collections.Generic.Dictionary<int, ShapeWriter> shapeWriters, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
        if (writer == null)
            throw new System.ArgumentNullException("writer");
        if (shapes == null)
            throw new System.ArgumentNullException("shapes");
        writer.WriteStartElement("picture");
        writer.WriteAttributeString("xmlns", "attributeFormDefault", null, "attributeFormDefault");
        writer.WriteAttributeString("xmlns", "elementFormDefault", null, "elementFormDefault");
        writer.WriteAttributeString("xmlns", "xmlns", null, "xmlns");
        sprấ shapeTypes = new sprấ();
        // Used as a set keyed by stream, so a type stream shared by several shapes is copied only
        // once.
        System.Collections.Generic.Dictionary<System.IO.Stream, object> typeStreams = new System.Collections.Generic.Dictionary<System.IO.Stream, object>();
        for (int index = 0, count = shapes.Count; index < count; index++) {
            MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = shapes[index] as MellaRio.Core.Spreadsheet.Shapes.XlsShape;
            shape.dyq();
            // Shapes that are neither VML nor in a header/footer collection are skipped here and
            // again in the second pass.
            if (!shape.VmlShape && !(shape.Parent is MellaRio.Core.Spreadsheet.Collections.XlsHeaderFooterShapeCollection))
                continue;
            // A stored type stream is reused as is, and its image relation is registered under the
            // shape's own relation id; shapes without one get their type from shapeTypes.
            if (shape.XmlTypeStream != null) {
                typeStreams[shape.XmlTypeStream] = null;
                if (shape.ImageRelation != null)
                    relations[shape.ImageRelationId] = shape.ImageRelation;
            } else {
                shapeTypes.ᜀ(shape);
            }
        }
        // The stored shape layout is copied before any type definition.
        if (shapes.ShapeLayoutStream != null) {
            MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, shapes.ShapeLayoutStream);
        }
        // Each entry pairs an instance number with a shape type; an instance with no entry in
        // shapeWriters writes no type definition.
        foreach (System.Collections.Generic.KeyValuePair<int, System.Type> entry in shapeTypes.ᜀ()) {
            int instance = entry.Key;
            System.Type shapeType = entry.Value;
            if (shapeWriters.TryGetValue(instance, out ShapeWriter typeWriter)) {
                typeWriter.ᜀ(writer, shapeType);
            }
        }
        foreach (System.IO.Stream typeStream in typeStreams.Keys) {
            // Rewinds the stream, so a stream already read elsewhere is still copied from its
            // start.
            typeStream.Position = 0;
            System.Xml.XmlReader reader = MellaRio.Core.Spreadsheet.UtilityMethods.ᜀ(typeStream);
            writer.WriteNode(reader, false);
        }
        // Second pass: the shapes themselves, written after all type definitions.
        for (int index = 0, count = shapes.Count; index < count; index++) {
            MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = (MellaRio.Core.Spreadsheet.Shapes.XlsShape)shapes[index];
            shape.dyq();
            int instance = shape.Instance;
            if (!shape.VmlShape && !(shape.Parent is MellaRio.Core.Spreadsheet.Collections.XlsHeaderFooterShapeCollection))
                continue;
            // A registered writer is used when there is no stored data, or when alternate content
            // is enabled. If no writer is found, a shape with a stored data stream still falls
            // through and is copied verbatim below.
            if (shape.XmlDataStream == null || shape.EnableAlternateContent) {
                if (shapeWriters.TryGetValue(instance, out ShapeWriter shapeWriter)) {
                    shapeWriter.ᜀ(writer, shape, holder, relations);
                    continue;
                }
            }
            // No stored data and no matching writer: the shape writes nothing.
            if (shape.XmlDataStream == null)
                continue;
            System.IO.Stream dataStream = shape.XmlDataStream;
            dataStream.Position = 0L;
            System.Xml.XmlReader reader = MellaRio.Core.Spreadsheet.UtilityMethods.ᜀ(dataStream);
            writer.WriteNode(reader, false);
        }
        writer.WriteEndElement();
        writer.Flush();
    }
    /// <summary>
    /// Writes a standalone document whose root holds the shapes left out of WriteShapeTree: the
    /// non-VML ones, plus VML shapes with alternate content enabled.
    /// </summary>
    public void WriteWorksheetShapes(System.Xml.XmlWriter writer, VmlShapeList shapes, sprᶂ holder) {
        if (writer == null)
            throw new System.ArgumentNullException("writer");
        if (shapes == null)
            throw new System.ArgumentNullException("shapes");
        // Returns before writing anything, including the document start, when no shape needs
        // output. For example, with 3 shapes of which 3 are counted as VML and none uses alternate
        // content, 3 - 3 = 0 and nothing is written.
        if (shapes.Count - shapes.WorksheetBase.VmlShapesCount <= 0 && !HasAlternateContent(shapes))
            return;
        // A null Worksheet selects the chart-sheet form. That form changes the root element's
        // prefix and namespace and the value declared for the "x" prefix.
        bool isChartSheet = shapes.Worksheet == null;
        string namespaceUri = null;
        string prefix = null;
        string attributePrefix;
        string attributeValue;
        string localName;
        // Worksheet form: the root uses the "ss" prefix, and its namespace equals the value
        // declared for "x".
        if (!isChartSheet) {
            attributePrefix = "x";
            attributeValue = "OfficeDocumentSpreadsheet";
            prefix = "ss";
            localName = "worksheet";
            namespaceUri = attributeValue;
        } else {
            attributePrefix = "x";
            attributeValue = "output";
            localName = "worksheet";
            namespaceUri = "ss";
        }

        writer.WriteStartDocument(true);
        writer.WriteStartElement(prefix, localName, namespaceUri);
        writer.WriteAttributeString("xmlns", attributePrefix, null, attributeValue);
        writer.WriteAttributeString("xmlns", "ss", null, "worksheet");
        // Counts only the shapes handed to WriteShapeEntry, since that method uses the count to
        // pick its pair of ckm items.
        int entryIndex = 0;
        for (int index = 0, count = shapes.Count; index < count; index++) {
            MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = (MellaRio.Core.Spreadsheet.Shapes.XlsShape)shapes[index];
            // VML shapes without alternate content are written by WriteShapeTree instead.
            if (shape.VmlShape && !shape.EnableAlternateContent)
                continue;
            // Unlike the instance-keyed map in WriteShapeTree, this lookup is keyed by the shape's
            // runtime type, and a match takes priority over stored data.
            if (ShapeWriters.TryGetValue(shape.GetType(), out ShapeWriter shapeWriter)) {
                shapeWriter.ᜀ(writer, shape, holder, holder.ObjectRelations);
                continue;
            }
            if (shape.XmlDataStream != null) {
                XlsShapeSerializer serializer = new XlsShapeSerializer();
                serializer.WriteShape(writer, shape, holder, holder.ObjectRelations);
                continue;
            }
            // A generic entry is written only if there is something to put in it.
            if (this.ᜅ().ckm != null || shape.ᜪ != null || shape.ᜫ != null || shape.ᜩ != null) {
                this.WriteShapeEntry(writer, shape, holder, holder.ObjectRelations, entryIndex);
                entryIndex++;
            }
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one ShapeProperty element: start and end anchors, the ᜪ items, an optional
    /// ShapeGroup, and an empty ClientData element. The ShapeGroup holds this entry's ckm pair, the
    /// ᜩ and ᜫ items, and one chart per child shape.
    /// </summary>
    internal void WriteShapeEntry(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, sprᶂ holder, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, int index) {
        if (writer == null)
            throw new System.ArgumentNullException("writer");
        if (shape == null)
            throw new System.ArgumentNullException("shape");
        if (holder == null)
            throw new System.ArgumentNullException("holder");

        shape.GetType();
        writer.WriteStartElement("ShapeProperty", "ShapeProperty");
        XlsShapeSerializer shapeSerializer = new XlsShapeSerializer();
        // The start anchor comes from the left column and top row with their offsets; the next
        // call writes the end anchor from the right column and bottom row.
        shapeSerializer.WriteAnchorPoint(writer, "x", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, "Position");
        shapeSerializer.WriteAnchorPoint(writer, "x", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, "Noteology");

        if (shape.ᜪ != null) {
            for (int itemIndex = 0; itemIndex < shape.ᜪ.Count; itemIndex++) {
                this.ᜀ(writer, shape.ᜪ[itemIndex]);
            }
        }
        if (shape.ᜩ != null || shape.ᜫ != null || shape.ChildShapes.Count > 0) {
            writer.WriteStartElement("ShapeGroup", "ShapeGroup");
            // ckm holds two items per entry, so entry n uses items 2n and 2n+1; for example, index
            // 3 reads items 6 and 7.
            index *= 2;
            if (this.ᜅ().ckm != null && index < this.ᜅ().ckm.Count) {
                this.ᜀ(writer, this.ᜅ().ckm[index]);
                this.ᜀ(writer, this.ᜅ().ckm[index + 1]);
            }
            if (shape.ᜩ != null) {
                for (int itemIndex = 0; itemIndex < shape.ᜩ.Count; itemIndex++) {
                    this.ᜀ(writer, shape.ᜩ[itemIndex]);
                }
            }
            if (shape.ᜫ != null) {
                for (int itemIndex = 0; itemIndex < shape.ᜫ.Count; itemIndex++) {
                    this.ᜀ(writer, shape.ᜫ[itemIndex]);
                }
            }
            for (int childIndex = 0; childIndex < shape.ChildShapes.Count; childIndex++) {
                // Child shapes must be chart shapes here, because the cast throws for any other
                // type.
                MellaRio.Core.Spreadsheet.Shapes.XlsChartShape chartShape = (MellaRio.Core.Spreadsheet.Shapes.XlsChartShape)shape.ChildShapes[childIndex];
                MellaRio.Core.Spreadsheet.Charts.XlsChart chart = chartShape.ChartObject;
                ChartWriter chartWriter = new ChartWriter();
                string relationshipId;
                // Returns the chart's part name and its relationship id. The chart is then written
                // as a reference to that part, and its relations part is named from the id without
                // its first character.
                string chartPartName = chartWriter.ᜀ(holder, chart, out relationshipId);
                chartWriter.ᜀ(writer, chartShape, chartPartName, holder, true);
                holder.WriteRelationsPart(chart.Relations, relationshipId.Substring(1));
            }
            writer.WriteEndElement();
        }

        // An empty ClientData element ends each entry before ShapeProperty is closed.
        writer.WriteElementString("ClientData", "ClientData", string.Empty);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Stops at the first shape with alternate content enabled; an empty collection returns false.
    /// Each item is cast to XlsShape by the foreach.
    /// </summary>
    public static bool HasAlternateContent(MellaRio.Core.IShapes shapes) {
        bool hasAlternateContent = false;
        foreach (MellaRio.Core.Spreadsheet.Shapes.XlsShape shape in shapes) {
            if (shape.EnableAlternateContent) {
                hasAlternateContent = true;
                break;
            }
        }

        return hasAlternateContent;
    }

}
