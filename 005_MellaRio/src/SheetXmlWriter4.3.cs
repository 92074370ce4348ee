/*
 * Rewrites a worksheet's stored drawing XML so its shape entries match the worksheet's current
 * inner shapes, then copies the result into the output writer. The drawing stream is loaded into
 * an XmlDocument. Each element with the vml tag name is paired with an inner shape through its
 * inner-shape-ID attribute. That element's id attribute, style attribute and anchor children are
 * then overwritten from the shape's name, resize behaviour and cell position. WriteFooterElements
 * and WriteClosingElements bracket the copied drawing only when the worksheet's shapes count as
 * empty.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class SheetXmlWriter4
{
    /// <summary>
    /// serialize the drawing of the current worksheet, updating its shapes
    /// </summary>
    /// <param name="writer">xml writer</param>
    /// <param name="worksheet">worksheet which holds the shapes</param>
    private void WriteWorksheetShapes(XmlWriter writer, XlsWorksheet worksheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        WorksheetDataHolder dataHolder = worksheet.DataHolder;
        Stream drawingStream = dataHolder.GetDrawingStream();
        // A worksheet without a drawing stream produces no output at all, not even the footer or
        // closing elements.
        if (drawingStream == null)
            return;

        // The same flag is checked again after the copy, so the footer and closing calls always
        // come as a pair around the drawing content.
        bool isEmptyShapes = IsEmptyShapes(worksheet.Shapes);
        if (isEmptyShapes)
            WriteFooterElements(writer);

        // The stream may have been read before, so it is rewound before the whole drawing is
        // loaded.
        drawingStream.Position = 0;

        XmlReader reader = UtilityMethods.GetReaderSkipXmlDeclaration(drawingStream);
        XmlReader content = null;
        XmlDocument doc = new XmlDocument();
        bool isVmlSerialized = false;
        string shapeName = string.Empty;
        // These hold the data of the inner shape matched for the current element. behaveType and
        // shape are not reset per element, but an element is only processed after the matching
        // loop has assigned them.
        ResizeBehaveType behaveType = ResizeBehaveType.MoveNotResize;
        XlsShape shape = null;
        doc.Load(reader);
        // Elements are found by tag name anywhere in the document, and each one is handled on its
        // own.
        XmlNodeList nodeList = doc.GetElementsByTagName(Resources.ContentRelationsCollection.vml);

        for (int i = 0; i < nodeList.Count; i++)
        {
            isVmlSerialized = false;
            shapeName = string.Empty;

            #region for INNER_SHAPE_ID
            // Finds the inner-shape-ID attribute and compares its text with each inner shape's ID
            // as a string. There is no break, so if several inner shapes share an ID, the last one
            // in the list wins.
            for (int k = 0; k < nodeList[i].Attributes.Count; k++)
            {
                if (nodeList[i].Attributes[k].Name != Resources.ContentRelationsCollection.innerShapeId)
                    continue;

                for (int j = 0; j < worksheet.InnerShapes.Count; j++)
                {
                    if (nodeList[i].Attributes[k].Value == worksheet.InnerShapes[j].ID.ToString())
                    {
                        shapeName = worksheet.InnerShapes[j].Name;
                        behaveType = worksheet.InnerShapes[j].ResizeBehave;
                        shape = worksheet.InnerShapes[j] as XlsShape;
                        isVmlSerialized = true;
                    }
                }
            }
            #endregion

            // Elements whose ID matches no inner shape are left untouched and are still written
            // out as loaded.
            if (!isVmlSerialized)
                continue;

            #region For SHAPE_ID
            for (int k = 0; k < nodeList[i].Attributes.Count; k++)
            {
                if (nodeList[i].Attributes[k].Name != Resources.ContentRelationsCollection.id)
                    continue;

                // The element's id attribute is overwritten with the matched shape's name.
                nodeList[i].Attributes[k].Value = shapeName;

                // Only the first clientData child and, inside it, the first shape child are
                // rewritten, because of the breaks at the end of each loop.
                foreach (XmlNode clientNode in nodeList[i].ChildNodes)
                {
                    if (clientNode.Name != Resources.BinaryTree.clientData)
                        continue;

                    foreach (XmlNode shapeNode in clientNode.ChildNodes)
                    {
                        if (shapeNode.Name != Resources.ContentRelationsCollection.shape)
                            continue;

                        #region For behave
                        // With no attributes at all, a style is added only for MoveNotResize,
                        // using the ContentRelationsCollection null style. FreeFloating and other
                        // behaviours get nothing.
                        if (shapeNode.Attributes.Count == 0)
                        {
                            if (behaveType == ResizeBehaveType.MoveNotResize)
                            {
                                XmlAttribute atts = doc.CreateAttribute(Resources.ContentRelationsCollection.style);
                                atts.Value = Resources.ContentRelationsCollection.nullstyle;
                                shapeNode.Attributes.Append(atts);
                            }
                        }
                        else
                        {
                            // An existing style is replaced only for FreeFloating and
                            // MoveNotResize, taking the values from WorksheetTab. Any other
                            // behaviour keeps the stored style.
                            bool hasStyle = false;
                            foreach (XmlAttribute TempAttribute in shapeNode.Attributes)
                            {
                                if (TempAttribute.Name == Resources.ContentRelationsCollection.style)
                                {
                                    hasStyle = true;
                                    switch (behaveType)
                                    {
                                        case ResizeBehaveType.FreeFloating:
                                            TempAttribute.Value = Resources.WorksheetTab.nullstyle;
                                            break;
                                        case ResizeBehaveType.MoveNotResize:
                                            TempAttribute.Value = Resources.WorksheetTab.visstyle;
                                            break;
                                    }
                                    break;
                                }
                            }
                            // The shape has attributes but no style, so MoveNotResize gets the
                            // ContentRelationsCollection visible style appended after the scan.
                            if (!hasStyle && behaveType == ResizeBehaveType.MoveNotResize)
                            {
                                XmlAttribute atts = doc.CreateAttribute(Resources.ContentRelationsCollection.style);
                                atts.Value = Resources.ContentRelationsCollection.visstyle;
                                shapeNode.Attributes.Append(atts);
                            }
                        }
                        #endregion

                        // Anchor text is rewritten only when the matched inner shape is an
                        // XlsShape. Otherwise the 'as' cast left shape null.
                        if (shape != null)
                        {
                            foreach (XmlNode node in shapeNode.ChildNodes)
                            {
                                if (node.Name == Resources.ContentRelationsCollection.x_Anchor)
                                {
                                    foreach (XmlNode childnode in node.ChildNodes)
                                    {
                                        double rnd_left = 0;
                                        double rnd_top = 0;
                                        // Every child of the anchor recomputes all four top-left
                                        // values, but each child only takes the one that matches
                                        // its own name.
                                        int left_col = shape.LeftColumn;
                                        int top_row = shape.TopRow;
                                        int left_off = shape.LeftColumnOffset;
                                        int top_off = shape.TopRowOffset;

                                        #region For the left
                                        int col_width = 1;
                                        if (worksheet != null)
                                            col_width = worksheet.GetColumnWidthPixels(left_col);
                                        rnd_left = col_width;
                                        // The column offset is read as 1024ths of the column's
                                        // pixel width. For example, a width of 64 px with offset
                                        // 512 gives 64 * 512 / 1024 = 32, which is then converted
                                        // from EMU and rounded.
                                        rnd_left = rnd_left * left_off / 1024.00;
                                        rnd_left = Math.Round(UnitConverter.GetRealPixelValue(rnd_left, MeasureUnits.EMU));
                                        // The column index written out is one lower than
                                        // shape.LeftColumn, so 3 becomes 2. The width was already
                                        // read with the undecremented index.
                                        left_col--;
                                        #endregion

                                        #region For the top
                                        int row_height = 1;
                                        if (worksheet != null)
                                            row_height = worksheet.GetRowHeightPixels(top_row);
                                        rnd_top = row_height;
                                        // The row offset is read as 256ths of the row's pixel
                                        // height. For example, a height of 20 px with offset 128
                                        // gives 20 * 128 / 256 = 10 before conversion and
                                        // rounding.
                                        rnd_top = rnd_top * top_off / 256.00;
                                        rnd_top = Math.Round(UnitConverter.GetRealPixelValue(rnd_top, MeasureUnits.EMU));
                                        top_row--;
                                        #endregion

                                        // The child names are compared separately, so a child
                                        // whose name matches none of the four keeps its text.
                                        if (childnode.Name == Resources.ContentRelationsCollection.left)
                                        {
                                            childnode.InnerText = left_col.ToString();
                                        }
                                        if (childnode.Name == Resources.ContentRelationsCollection.leftColumnoff)
                                        {
                                            // The rounded double is cast to int, so the text has
                                            // no decimal part.
                                            childnode.InnerText = ((int)rnd_left).ToString();
                                        }
                                        if (childnode.Name == Resources.ContentRelationsCollection.topRow)
                                        {
                                            childnode.InnerText = top_row.ToString();
                                        }
                                        if (childnode.Name == Resources.ContentRelationsCollection.top)
                                        {
                                            childnode.InnerText = ((int)rnd_top).ToString();
                                        }
                                    }
                                }

                                // This block tests the same anchor name as the one above and walks
                                // the same children again, this time filling the bottom-right
                                // corner from the shape's right and bottom fields.
                                if (node.Name == Resources.ContentRelationsCollection.x_Anchor)
                                {
                                    foreach (XmlNode childnode in node.ChildNodes)
                                    {
                                        double rnd_right = 0;
                                        double rnd_bottom = 0;
                                        int right_col = shape.RightColumn;
                                        int bottom_row = shape.BottomRow;
                                        int right_off = shape.RightColumnOffset;
                                        int bottom_off = shape.BottomRowOffset;

                                        #region For the right
                                        int col_width = 1;
                                        if (worksheet != null)
                                            col_width = worksheet.GetColumnWidthPixels(right_col);
                                        rnd_right = col_width;
                                        // The right offset uses the same 1024ths-of-column-width
                                        // rule as the left, taking the width of RightColumn before
                                        // that index is decremented.
                                        rnd_right = rnd_right * right_off / 1024.00;
                                        rnd_right = Math.Round(UnitConverter.GetRealPixelValue(rnd_right, MeasureUnits.EMU));
                                        right_col--;
                                        #endregion

                                        #region For the bottom
                                        int row_height = 1;
                                        if (worksheet != null)
                                            row_height = worksheet.GetRowHeightPixels(bottom_row);
                                        rnd_bottom = row_height;
                                        // The bottom offset uses the same 256ths-of-row-height
                                        // rule as the top, taking the height of BottomRow.
                                        rnd_bottom = rnd_bottom * bottom_off / 256.00;
                                        rnd_bottom = Math.Round(UnitConverter.GetRealPixelValue(rnd_bottom, MeasureUnits.EMU));
                                        bottom_row--;
                                        #endregion

                                        if (childnode.Name == Resources.ContentRelationsCollection.right)
                                        {
                                            childnode.InnerText = right_col.ToString();
                                        }
                                        if (childnode.Name == Resources.ContentRelationsCollection.rightColumnoff)
                                        {
                                            childnode.InnerText = ((int)rnd_right).ToString();
                                        }
                                        if (childnode.Name == Resources.ContentRelationsCollection.bottomRow)
                                        {
                                            childnode.InnerText = bottom_row.ToString();
                                        }
                                        if (childnode.Name == Resources.ContentRelationsCollection.bottom)
                                        {
                                            childnode.InnerText = ((int)rnd_bottom).ToString();
                                        }
                                    }
                                }
                            }
                        }
                        // Stops after the first shape child of this clientData node.
                        break;
                    }
                    // Stops after the first clientData child.
                    break;
                }
                // Stops after the first id attribute, so a later duplicate id attribute is not
                // overwritten.
                break;
            }
            #endregion
        }

        // The edited document is saved to memory and read back so the writer receives the
        // rewritten XML without its declaration.
        MemoryStream _ms = new MemoryStream();
        doc.Save(_ms);
        _ms.Position = 0;
        content = UtilityMethods.GetReaderSkipXmlDeclaration(_ms);

        // The edited copy is written whenever this helper returns a reader; the original reader is
        // used only when it returns null.
        if (content != null)
            writer.WriteNode(content, false);
        else
            writer.WriteNode(reader, false);

        // Flushes so the drawing content reaches the underlying output before the closing
        // elements, or before the caller writes more.
        writer.Flush();

        // Closes what WriteFooterElements opened earlier under the same flag.
        if (isEmptyShapes)
            WriteClosingElements(writer);
    }
}
