/*
 * Rewrites a worksheet's stored VML drawing and copies it into the output writer. The stream from
 * DataHolder.umw() is loaded into an XmlDocument. Each element named "xml" is matched to an entry
 * of InnerShapes by comparing one of its attributes with the shape's ID. For a match, that
 * attribute takes the shape's name, x:MoveWithCells on the anchor is set from ResizeBehave, and
 * the anchor's cell and offset values are rebuilt from the shape's position. The edited document
 * is saved, re-read and written out, wrapped by WriteSheetPrefix and WriteClosingTags when the
 * check on Shapes returns true.
 */
using System;

internal partial class WorksheetXmlWriter
{
    private void WriteDrawing(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsWorksheet A_1)
    {
        // Key passed with an empty string to RecordTableEnumerator.b for every attribute and
        // element name compared below.
        int stringKey = 15;
        if (A_0 == null) throw new System.ArgumentNullException("writer");
        if (A_1 == null) throw new System.ArgumentNullException("sheet");

        // With no stored VML nothing is written, not even the prefix, so the method returns before
        // any output.
        System.IO.Stream vmlData = A_1.DataHolder.umw();
        if (vmlData == null)
            return;
        // Evaluated once, before writing, so the prefix at the start and WriteClosingTags at the
        // end are written together or not at all.
        bool hasControls = __n5feceb66ffc86f38d952786c(A_1.Shapes);
        if (hasControls)
        {
            WriteSheetPrefix(A_0);
        }

        // Rewinds the stream so the reader starts at its beginning whatever reads happened before.
        vmlData.Position = 0;
        System.Xml.XmlReader vmlReader = MellaRio.Core.Spreadsheet.UtilityMethods.bwe(vmlData);
        System.Xml.XmlReader vmlWriter = null;

        System.Xml.XmlDocument vmlXmlDoc = new System.Xml.XmlDocument();
        Boolean hasShapeName = false;
        string shapeName = "";
        MellaRio.ResizeBehaveType resizeType = MellaRio.ResizeBehaveType.MoveNotResize;
        MellaRio.Core.Spreadsheet.Shapes.XlsShape vmlShapeTag = null;

        vmlXmlDoc.Load(vmlReader);
        System.Xml.XmlNodeList nodeList = vmlXmlDoc.GetElementsByTagName("xml");
        for (int i = 0; i < nodeList.Count; i++)
        {
            // Cleared for each element so a match on one element is not carried into the next.
            hasShapeName = false;
            shapeName = "";
            if (nodeList[i].Attributes.Count <= 0)
                continue;

            for (int t = 0; t < nodeList[i].Attributes.Count; t++)
            {
                if (nodeList[i].Attributes[t].Name != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                    continue;
                // The loop does not stop at the first hit, so when several shapes share the ID,
                // the last one in InnerShapes supplies the name, resize type and shape.
                for (int w = 0; w < A_1.InnerShapes.Count; w++)
                {
                    if (nodeList[i].Attributes[t].Value == A_1.InnerShapes[w].ID.ToString())
                    {
                        shapeName = A_1.InnerShapes[w].Name;
                        resizeType = A_1.InnerShapes[w].ResizeBehave;
                        // The cast gives null for shapes that are not XlsShape, and the anchor
                        // rewrite further down is then skipped.
                        vmlShapeTag = A_1.InnerShapes[w] as MellaRio.Core.Spreadsheet.Shapes.XlsShape;
                        hasShapeName = true;
                    }
                }
            }

            // Elements that match no shape are left exactly as loaded.
            if (!hasShapeName)
                continue;

            for (int x = 0; x < nodeList[i].Attributes.Count; x++)
            {
                if (nodeList[i].Attributes[x].Name != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                    continue;

                // The ID-bearing attribute is overwritten with the shape's name.
                nodeList[i].Attributes[x].Value = shapeName;
                foreach (System.Xml.XmlNode node in nodeList[i].ChildNodes)
                {
                    if (node.Name != "x:ClientData")
                        continue;

                    foreach (System.Xml.XmlNode n in node.ChildNodes)
                    {
                        if (n.Name != "x:Anchor")
                            continue;

                        // Records whether the anchor already has x:MoveWithCells, so it is only
                        // added when missing.
                        Boolean flag = false;
                        foreach (System.Xml.XmlAttribute attr in n.Attributes)
                        {
                            if (attr.Name == "x:MoveWithCells")
                            {
                                flag = true;
                                // Only FreeFloating and MoveNotResize overwrite the value; any
                                // other ResizeBehave leaves the existing attribute unchanged.
                                switch (resizeType)
                                {
                                    case MellaRio.ResizeBehaveType.FreeFloating:
                                        attr.Value = "";
                                        break;
                                    case MellaRio.ResizeBehaveType.MoveNotResize:
                                        attr.Value = "";
                                        break;
                                }
                                break;
                            }
                        }
                        // A missing attribute is appended only for MoveNotResize; a FreeFloating
                        // shape without one gets none.
                        if (!flag && resizeType == MellaRio.ResizeBehaveType.MoveNotResize)
                        {
                            System.Xml.XmlAttribute attribute = vmlXmlDoc.CreateAttribute("x:MoveWithCells");
                            attribute.Value = "";
                            n.Attributes.Append(attribute);
                        }

                        if (vmlShapeTag != null)
                        {
                            foreach (System.Xml.XmlNode anchorNode in n.ChildNodes)
                            {
                                // For this child, every grandchild is rewritten from the shape's
                                // top-left cell and offsets.
                                if (anchorNode.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                                {
                                    foreach (System.Xml.XmlNode chilNode in anchorNode.ChildNodes)
                                    {
                                        double width = 0, height = 0;
                                        int left = vmlShapeTag.LeftColumn;
                                        int top = vmlShapeTag.TopRow;
                                        int leftOffset = vmlShapeTag.LeftColumnOffset;
                                        int topOffset = vmlShapeTag.TopRowOffset;

                                        double backWidth;
                                        if (A_1 != null)
                                            backWidth = A_1.GetColumnWidthPixels(left);
                                        else
                                            backWidth = 1;
                                        // The column offset is read as a fraction of 1024 of the
                                        // column's pixel width: a 64-pixel column with offset 512
                                        // gives 32 before conversion.
                                        width = backWidth * leftOffset / 1024d;
                                        // The pixel value is passed to UnitConverter.upy with
                                        // MeasureUnits.EMU and rounded before it is stored as an
                                        // integer.
                                        width = System.Math.Round(UnitConverter.upy(width, MellaRio.MeasureUnits.EMU));
                                        // The written column is one less than LeftColumn, so
                                        // LeftColumn 3 is stored as 2.
                                        left = left - 1;

                                        double backHeight;
                                        if (A_1 != null)
                                            backHeight = A_1.GetRowHeightPixels(top);
                                        else
                                            backHeight = 1;
                                        // The row offset is a fraction of 256 of the row's pixel
                                        // height: a 20-pixel row with offset 128 gives 10 before
                                        // conversion.
                                        height = backHeight * topOffset / 256d;
                                        height = System.Math.Round(UnitConverter.upy(height, MellaRio.MeasureUnits.EMU));
                                        top = top - 1;

                                        // Each name is tested separately, so only the
                                        // grandchildren named x:Col, x:ColOff, x:Row or x:RowOff
                                        // are changed; all others keep their text.
                                        if (chilNode.Name == "x:Col")
                                        {
                                            chilNode.InnerText = left.ToString();
                                        }
                                        if (chilNode.Name == "x:ColOff")
                                        {
                                            chilNode.InnerText = ((int)width).ToString();
                                        }
                                        if (chilNode.Name == "x:Row")
                                        {
                                            chilNode.InnerText = top.ToString();
                                        }
                                        if (chilNode.Name == "x:RowOff")
                                        {
                                            chilNode.InnerText = ((int)height).ToString();
                                        }
                                    }
                                }
                                // This block uses the bottom-right fields, and here the column
                                // element is named x:Column rather than x:Col.
                                if (anchorNode.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                                {
                                    foreach (System.Xml.XmlNode nd in anchorNode.ChildNodes)
                                    {
                                        double w = 0, h = 0;
                                        int right = vmlShapeTag.RightColumn;
                                        int bottom = vmlShapeTag.BottomRow;
                                        int rightOffset = vmlShapeTag.RightColumnOffset;
                                        int bottomOffset = vmlShapeTag.BottomRowOffset;

                                        double backWidth;
                                        if (A_1 != null)
                                            backWidth = A_1.GetColumnWidthPixels(right);
                                        else
                                            backWidth = 1;
                                        // Same scaling as the top-left case: 1024 parts per column
                                        // width and 256 per row height, both taken at the right
                                        // and bottom cells.
                                        w = backWidth * rightOffset / 1024d;
                                        w = System.Math.Round(UnitConverter.upy(w, MellaRio.MeasureUnits.EMU));
                                        // Right column and bottom row are also written one less
                                        // than the shape's values.
                                        right = right - 1;

                                        double backHeight;
                                        if (A_1 != null)
                                            backHeight = A_1.GetRowHeightPixels(bottom);
                                        else
                                            backHeight = 1;
                                        h = backHeight * bottomOffset / 256d;
                                        h = System.Math.Round(UnitConverter.upy(h, MellaRio.MeasureUnits.EMU));
                                        bottom = bottom - 1;

                                        if (nd.Name == "x:Column")
                                        {
                                            nd.InnerText = right.ToString();
                                        }
                                        if (nd.Name == "x:ColOff")
                                        {
                                            nd.InnerText = ((int)w).ToString();
                                        }
                                        if (nd.Name == "x:Row")
                                        {
                                            nd.InnerText = bottom.ToString();
                                        }
                                        if (nd.Name == "x:RowOff")
                                        {
                                            nd.InnerText = ((int)h).ToString();
                                        }
                                    }
                                }
                            }
                        }
                        // Only the first x:Anchor under the client data is handled.
                        break;
                    }
                    // Only the first x:ClientData child is examined, even if it has no x:Anchor.
                    break;
                }
                // Only the first matching attribute on the element is rewritten.
                break;
            }
        }

        // The edited document is saved to memory and rewound so it can be read back from its start
        // as XML.
        System.IO.MemoryStream newStream = new System.IO.MemoryStream();
        vmlXmlDoc.Save(newStream);
        newStream.Position = 0;
        vmlWriter = MellaRio.Core.Spreadsheet.UtilityMethods.bwe(newStream);
        // If no reader is obtained for the edited copy, the original reader is passed to WriteNode
        // instead.
        if (vmlWriter != null)
        {
            // WriteNode copies the whole document, and false keeps default attributes from being
            // added.
            A_0.WriteNode(vmlWriter, false);
        }
        else
        {
            A_0.WriteNode(vmlReader, false);
        }
        // Flushes so the VML output is written to the underlying stream before any closing tags.
        A_0.Flush();
        if (hasControls)
        {
            // Matches the WriteSheetPrefix call above, under the same flag.
            WriteClosingTags(A_0);
        }
    }
}
