internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes one xdr:sp element for the shape, holding a macro attribute, from/to anchors, raw
    /// streams and possibly an a:a wrapper, and ends it with an empty xdr:empty element. It throws
    /// ArgumentNullException when writer, shape or context is null, while relations is passed on to
    /// the bitmap writers without a check.
    /// </summary>
    internal void WriteGroupShape(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WriteContext context, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, int index)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }
        if (shape == null)
        {
            throw new System.ArgumentNullException("shape");
        }
        if (context == null)
        {
            throw new System.ArgumentNullException("context");
        }
        // Opened here and closed by the last WriteEndElement, so everything written in between
        // becomes a child of sp.
        writer.WriteStartElement("xdr", "sp");
        AnchorWriter anchorWriter = new AnchorWriter();
        writer.WriteAttributeString("macro", AnchorWriter.__n5feceb66ffc86f38d952786c(shape));
        // The "from" anchor uses the left column and top row with their offsets; the "to" anchor
        // below uses the right column and bottom row.
        anchorWriter.kud(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, "def");
        anchorWriter.kud(writer, "to", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, "def");
        // Each stream in ecq is copied verbatim, in list order, before any wrapper.
        if (shape.ecq != null)
        {
            for (int q = 0; q < shape.ecq.Count; q++)
            {
                this.WriteRawXml(writer, shape.ecq[q]);
            }
        }
        // The a:a wrapper is written only when one of these has content; otherwise sp holds just
        // the anchors, the ecq streams and xdr:empty.
        if (shape.ecp != null || shape.ecr != null || shape.ChildShapes.Count > 0)
        {
            writer.WriteStartElement("a", "a");
            // Preserved entries are read in pairs, so the shape's index maps to the pair starting
            // at twice that index; for example, index 3 reads entries 6 and 7.
            index *= 2;
            if (this.GetPreservedXml().xr != null && index < this.GetPreservedXml().xr.Count)
            {
                this.WriteRawXml(writer, this.GetPreservedXml().xr[index]);
                this.WriteRawXml(writer, this.GetPreservedXml().xr[index + 1]);
            }
            else if (this.GetPreservedXml().xr != null && 1 < this.GetPreservedXml().xr.Count)
            {
                // When the doubled index is past the end, the first pair is reused, provided at
                // least two entries exist.
                this.WriteRawXml(writer, this.GetPreservedXml().xr[0]);
                this.WriteRawXml(writer, this.GetPreservedXml().xr[1]);
            }
            // Key -1 in ect lists the child indices of bitmaps written before the charts and ecp
            // streams; the other keys are positions in ecp.
            if (shape.ect != null && shape.ect.ContainsKey(-1))
            {
                System.Collections.Generic.List<int> list = shape.ect[-1];
                for (int i = 0; i < list.Count; i++)
                {
                    MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape xlsBitmapShape = shape.ChildShapes[list[i]] as MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape;
                    ShapeWriter2 shapeWriter;
                    // The writer is looked up by the child's runtime type and then cast to
                    // BitmapShapeWriter, so any type that has an entry here must map to that
                    // writer; children whose type has no entry are skipped.
                    if (this.aidt.TryGetValue(shape.ChildShapes[list[i]].GetType(), out shapeWriter))
                    {
                        BitmapShapeWriter bitmapWriter = (BitmapShapeWriter)shapeWriter;
                        // The first call derives a relation id from the context, the bitmap and
                        // relations; the second call writes the bitmap element with that id under
                        // the prefix "a".
                        string relationId = bitmapWriter.__n5feceb66ffc86f38d952786c(context, xlsBitmapShape, relations);
                        bitmapWriter.__n5feceb66ffc86f38d952786c(writer, xlsBitmapShape, relationId, context, "a");
                    }
                }
            }
            // Charts are found by type rather than through ect, so every XlsChartShape child is
            // written, in ChildShapes order, after the -1 bitmaps.
            for (int k = 0; k < shape.ChildShapes.Count; k++)
            {
                if (shape.ChildShapes[k] is MellaRio.Core.Spreadsheet.Shapes.XlsChartShape)
                {
                    MellaRio.Core.Spreadsheet.Shapes.XlsChartShape xlsChartShape = (MellaRio.Core.Spreadsheet.Shapes.XlsChartShape)shape.ChildShapes[k];
                    MellaRio.Core.Spreadsheet.Charts.XlsChart chartObject = xlsChartShape.ChartObject;
                    ChartShapeWriter chartWriter = new ChartShapeWriter();
                    string xmlName;
                    string sid = chartWriter.__n5feceb66ffc86f38d952786c(context, chartObject, out xmlName);
                    chartWriter.__n5feceb66ffc86f38d952786c(writer, xlsChartShape, sid, context, true);
                    // The chart's own relations are handed to the context under xmlName without
                    // its first character.
                    context.uoo(chartObject.Relations, xmlName.Substring(1));
                }
            }
            if (shape.ecp != null)
            {
                for (int j = 0; j < shape.ecp.Count; j++)
                {
                    this.WriteRawXml(writer, shape.ecp[j]);
                    // Bitmaps listed under key j are written right after the j-th ecp stream, so
                    // their position in the output follows ecp order.
                    if (shape.ect != null && shape.ect.ContainsKey(j))
                    {
                        System.Collections.Generic.List<int> children = shape.ect[j];
                        for (int m = 0; m < children.Count; m++)
                        {
                            MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape childBitmap = shape.ChildShapes[children[m]] as MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape;
                            ShapeWriter2 childWriter;
                            if (this.aidt.TryGetValue(shape.ChildShapes[children[m]].GetType(), out childWriter))
                            {
                                BitmapShapeWriter bitmapWriter = (BitmapShapeWriter)childWriter;
                                string relationId = bitmapWriter.__n5feceb66ffc86f38d952786c(context, childBitmap, relations);
                                bitmapWriter.__n5feceb66ffc86f38d952786c(writer, childBitmap, relationId, context, "a");
                            }
                        }
                    }
                }
            }
            // The ecs streams come last inside the wrapper, after all the children.
            if (shape.ecs != null)
            {
                foreach (System.IO.Stream stream in shape.ecs)
                {
                    this.WriteRawXml(writer, stream);
                }
            }
            writer.WriteEndElement();
        }
        // Written in every case, including when no wrapper was produced.
        writer.WriteElementString("xdr", "empty", string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns true at the first shape that has EnableAlternateContent set; an empty collection
    /// gives false.
    /// </summary>
    public static bool HasAlternateContent(MellaRio.Core.IShapes shapes)
    {
        foreach (MellaRio.Core.Spreadsheet.Shapes.XlsShape xlsShape in shapes)
        {
            if (xlsShape.EnableAlternateContent)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Chooses by link kind: add-in and internal links produce nothing and return null, OLE links
    /// go to WriteExternalLinkPart, and all other links go to WriteExternalLink.
    /// </summary>
    public MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection WriteExternRelations(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook link)
    {
        if (link.IsAddInFunctions)
        {
            return null;
        }
        if (link.IsInternalReference)
        {
            return null;
        }
        if (link.IsOleLink)
        {
            return this.WriteExternalLinkPart(writer, link);
        }
        return this.WriteExternalLink(writer, link);
    }

    public MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection WriteExternalLink(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook link)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }
        if (link == null)
        {
            throw new System.ArgumentNullException("link");
        }
        if (link.IsInternalReference)
        {
            return null;
        }
        if (link.IsAddInFunctions)
        {
            return null;
        }
        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relationsCollection = new MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection();
        // The collection is new, so the generated id belongs to the only relation this method
        // adds.
        string relationId = relationsCollection.GenerateRelationId();
        string url = this.GetLinkUrl(link.URL);
        bool exists = true;
        bool isRelative;
        // file URLs count as absolute; any other value counts as relative unless it starts with
        // '/'.
        if (url.StartsWith("file:///") || url.StartsWith("file://"))
        {
            isRelative = false;
        }
        else
        {
            isRelative = url[0] != '/';
        }
        if (isRelative)
        {
            if (!url.Contains("://") && !url.StartsWith("../"))
            {
                exists = System.IO.File.Exists(url);
            }
            if (exists)
            {
                url = "file:///" + url;
            }
        }
        // A missing local file changes only the relation type, and its URL stays without the
        // prefix.
        string relationType = exists ? "externalLinkPath" : "externalLinkPathMissing";
        relationsCollection[relationId] = new Relation(url, relationType, true);
        writer.WriteStartElement("xdr", "externalLinkPath");
        // The inner element carries the relation id, followed by the sheet names, the defined
        // names and the sheets, in that order.
        writer.WriteStartElement("xdr");
        writer.WriteAttributeString("id", "xdr", relationId);
        this.WriteSheetNames(writer, link);
        this.WriteDefinedNames(writer, link);
        this.WriteExternalSheets(writer, link);
        writer.WriteEndElement();
        writer.WriteEndElement();
        // The caller gets the single-relation collection that belongs with the element just
        // written.
        return relationsCollection;
    }
}
