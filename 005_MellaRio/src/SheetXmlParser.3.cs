/*
 * Four readers turn one XML rule element each into a new DrawingObject that is appended to the
 * context's drawings list before its children are read. Each loop walks the element's children.
 * Named children set properties on the object, "DXF" children go to ReadSheetElement, and
 * non-empty formula-like children become BorderRecord2 entries added to the context's cells under
 * that object. On the closing tag each reader settles the object's final kind and registers it
 * with the context. Every reader except ReadRowElement also stores the accumulated condition text
 * in cellTextMap keyed by the object.
 */
using System;
using System.Text;
using System.Xml;

internal partial class SheetXmlParser {
    /// <summary>
    /// Expects the reader on the element's start tag; Read moves onto its first child. The object
    /// gets kind Value at first, which the closing tag may upgrade to ValueAll.
    /// </summary>
    private void ReadCellElement(XmlTextReader reader) {
        string text = null;
        string text2 = null;
        string text3 = null;
        string text4 = null;
        string text5 = null;
        // The object is added to the shared drawings list before any child is read, so
        // ReadSheetElement and ReadCellFormat already see it in the list.
        DrawingObject drawingObject = new DrawingObject(this.context2.GetDrawings());
        this.context2.GetDrawings().Add(drawingObject);
        drawingObject.ObjectKind(RecordKind.Value);
        // Condition texts collect here and are joined by the literal "contains"; for example,
        // values "A" then "B" give "AcontainsB".
        StringBuilder stringBuilder = new StringBuilder(20);
        reader.Read();
        while (true) {
            // The closing tag ends the loop, and only here are the final kind and the text map
            // entry written, so an object whose closing tag is never reached is left with its
            // starting kind.
            if (reader.NodeType == XmlNodeType.EndElement) {
                reader.ReadEndElement();
                bool flag = true;
                CellCollection cells = this.context2.GetCells();
                int num = 0;
                // Only cells whose owner is this very object count. ValueAll is kept unless one of
                // them is not visible, so an object with no cells also ends as ValueAll.
                while (num < cells.Count) {
                    RangeCell cell = cells.GetCell(num);
                    if (ReferenceEquals(cell.GetOwner(), drawingObject) && !cell.IsVisibleCell()) {
                        flag = false;
                        break;
                    }
                    num++;
                }
                if (flag) {
                    drawingObject.ObjectKind(RecordKind.ValueAll);
                } else {
                    drawingObject.ObjectKind(RecordKind.Value);
                }
                this.cellTextMap.Add(drawingObject, stringBuilder.ToString());
                this.context2.RegisterKind(drawingObject.ObjectKind());
                break;
            }
            // Whitespace, comments and other non-element nodes are skipped so that only child
            // elements are matched by name.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "Priority") {
                text = ReadStringValue(reader);
                if (text != null) {
                    drawingObject.Spacing(ValueFormatter.ParseInt(text));
                }
            } else if (reader.LocalName == "Min") {
                text2 = ReadStringValue(reader);
                if (text2 != null) {
                    // Any value other than "0" turns IsDirty on; a missing value leaves it
                    // unchanged.
                    drawingObject.IsDirty(text2 != "0");
                }
            } else if (reader.LocalName == "DXF") {
                this.ReadSheetElement(reader, drawingObject);
            } else if (reader.LocalName == "Max") {
                text3 = ReadStringValue(reader);
                drawingObject.IsHidden(text3 != "0");
            } else if (reader.LocalName == "Type") {
                text4 = ReadStringValue(reader);
                if (text4 == "Lowest") {
                    drawingObject.Anchor(AnchorPosition.Bottom);
                }
            } else if (reader.LocalName == "ConditionValue") {
                text5 = ReadStringValue(reader);
                if (text5 != null) {
                    if (stringBuilder.Length > 0) {
                        stringBuilder.Append("contains");
                    }
                    stringBuilder.Append(text5);
                }
            } else if (reader.LocalName == "Formula" && !reader.IsEmptyElement) {
                BorderRecord2 record = new BorderRecord2(this.context2, this.context2);
                this.ReadCellFormat(reader, record, null);
                this.context2.GetCells().Add(drawingObject, record);
            } else {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Same loop shape as ReadCellElement. The object starts as RangePending and gets no text map
    /// entry, although Value texts are still joined in the builder.
    /// </summary>
    private void ReadRowElement(XmlTextReader reader) {
        string text = null;
        string text2 = null;
        string text3 = null;
        string text4 = null;
        DrawingObject drawingObject = new DrawingObject(this.context2.GetDrawings());
        this.context2.GetDrawings().Add(drawingObject);
        drawingObject.ObjectKind(RecordKind.RangePending);
        StringBuilder stringBuilder = new StringBuilder(20);
        reader.Read();
        while (true) {
            if (reader.NodeType == XmlNodeType.EndElement) {
                reader.ReadEndElement();
                bool flag = false;
                CellCollection cells = this.context2.GetCells();
                int num = 0;
                // This scan checks every cell in the collection whatever its owner. It picks
                // RangeWithData at the first cell with a value count above zero, and Range
                // otherwise, which includes an empty collection.
                while (num < cells.Count) {
                    RangeCell cell = cells.GetCell(num);
                    if (cell.GetValueCount() > 0) {
                        flag = true;
                        break;
                    }
                    num++;
                }
                if (flag) {
                    drawingObject.ObjectKind(RecordKind.RangeWithData);
                } else {
                    drawingObject.ObjectKind(RecordKind.Range);
                }
                this.context2.RegisterKind(drawingObject.ObjectKind());
                break;
            }
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "AxisPosition") {
                text = ReadStringValue(reader);
                if (text != null) {
                    // Any AxisPosition text other than "0" sets IsDirty.
                    drawingObject.IsDirty(text != "0");
                }
            } else if (reader.LocalName == "DXF") {
                this.ReadSheetElement(reader, drawingObject);
            } else if (reader.LocalName == "Minimum") {
                text2 = ReadStringValue(reader);
                if (text2 != null) {
                    // Minimum and Maximum are parsed as integers into Rotation and Skew
                    // respectively; absent values leave those settings untouched.
                    drawingObject.Rotation(ValueFormatter.ParseInt(text2));
                }
            } else if (reader.LocalName == "Maximum") {
                text3 = ReadStringValue(reader);
                if (text3 != null) {
                    drawingObject.Skew(ValueFormatter.ParseInt(text3));
                }
            } else if (reader.LocalName == "Value") {
                text4 = ReadStringValue(reader);
                if (text4 != null) {
                    if (stringBuilder.Length > 0) {
                        stringBuilder.Append("contains");
                    }
                    stringBuilder.Append(text4);
                }
            } else if (reader.LocalName == "Formula" && !reader.IsEmptyElement) {
                BorderRecord2 record = new BorderRecord2(this.context2, this.context2);
                this.ReadCellFormat(reader, record, null);
                this.context2.GetCells().Add(drawingObject, record);
            } else {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// The kind is taken from icon style text. It starts from the default "IconSet" and is parsed
    /// again on the closing tag.
    /// </summary>
    private void ReadSharedStringElement(XmlTextReader reader) {
        string text = null;
        string text2 = null;
        DrawingObject drawingObject = new DrawingObject(this.context2.GetDrawings());
        this.context2.GetDrawings().Add(drawingObject);
        drawingObject.ObjectKind(RecordKind.IconSet);
        string strA = "IconSet";
        StringBuilder stringBuilder = new StringBuilder(20);
        reader.Read();
        while (true) {
            if (reader.NodeType == XmlNodeType.EndElement) {
                reader.ReadEndElement();
                // Parsing strA again here means the last IconStyle read wins, or "IconSet" when no
                // IconStyle appeared. This overwrites any kind set while reading children.
                drawingObject.ObjectKind(ValueFormatter.ParseKind(strA));
                this.cellTextMap.Add(drawingObject, stringBuilder.ToString());
                this.context2.RegisterKind(drawingObject.ObjectKind());
                break;
            }
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "IconStyle") {
                strA = ReadStringValue(reader);
                if (strA != null) {
                    // The kind is also set right away so that later children, such as a DXF block,
                    // see the updated kind.
                    drawingObject.ObjectKind(ValueFormatter.ParseKind(strA));
                }
            } else if (reader.LocalName == "IconAlone") {
                text = ReadStringValue(reader);
                if (text != null) {
                    // IconAlone follows the same rule as the other flags: only the exact text "0"
                    // means false.
                    drawingObject.IsDirty(text != "0");
                }
            } else if (reader.LocalName == "DXF") {
                this.ReadSheetElement(reader, drawingObject);
            } else if (reader.LocalName == "IconValue") {
                text2 = ReadStringValue(reader);
                if (text2 != null) {
                    if (stringBuilder.Length > 0) {
                        stringBuilder.Append("contains");
                    }
                    stringBuilder.Append(text2);
                }
            } else if (reader.LocalName == "Formula" && !reader.IsEmptyElement) {
                BorderRecord2 record = new BorderRecord2(this.context2, this.context2);
                this.ReadCellFormat(reader, record, null);
                this.context2.GetCells().Add(drawingObject, record);
            } else {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Text rules keep the kind Text throughout; there is no closing-tag recomputation as in the
    /// other readers.
    /// </summary>
    private void ReadTextElement(XmlTextReader reader) {
        string text = null;
        DrawingObject drawingObject = new DrawingObject(this.context2.GetDrawings());
        this.context2.GetDrawings().Add(drawingObject);
        drawingObject.ObjectKind(RecordKind.Text);
        StringBuilder stringBuilder = new StringBuilder(20);
        reader.Read();
        while (true) {
            if (reader.NodeType == XmlNodeType.EndElement) {
                reader.ReadEndElement();
                this.cellTextMap.Add(drawingObject, stringBuilder.ToString());
                this.context2.RegisterKind(drawingObject.ObjectKind());
                break;
            }
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            // Name checks are case-sensitive, so "DXF" goes to ReadSheetElement while the later
            // "Dxf" branch builds a cell format record.
            if (reader.LocalName == "DXF") {
                this.ReadSheetElement(reader, drawingObject);
            } else if (reader.LocalName == "RuleText") {
                // RuleText marks the object enabled and reads its children into the object's
                // comment collection, not into the object itself.
                drawingObject.IsEnabled(true);
                ReadChildren(reader, drawingObject.CommentCollection());
            } else if (reader.LocalName == "Text") {
                // Text marks the object visible and reads its children directly into the drawing
                // object.
                drawingObject.IsVisible(true);
                ReadChildren(reader, drawingObject);
            } else if (reader.LocalName == "ConditionText") {
                text = ReadStringValue(reader);
                if (text != null) {
                    if (stringBuilder.Length > 0) {
                        stringBuilder.Append("contains");
                    }
                    stringBuilder.Append(text);
                }
            } else if (reader.LocalName == "Dxf" && !reader.IsEmptyElement) {
                BorderRecord2 record = new BorderRecord2(this.context2, this.context2);
                this.ReadCellFormat(reader, record, null);
                this.context2.GetCells().Add(drawingObject, record);
            } else {
                reader.Skip();
            }
        }
    }
}
