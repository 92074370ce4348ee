/*
 * Parses a shape's XML into an ITextBox. ReadShape steps through the shape's child elements and
 * hands each recognised one to a reader for the text body, shape properties, non-visual properties
 * or style. Each of those readers consumes its own element and leaves the reader after it, so the
 * dispatching loop can go on. Text is rebuilt paragraph by paragraph into the box's
 * RichTextString, with run fonts taken from run properties, the paragraph default DefRpr and
 * stored style properties. Line and fill settings go into the shape's XlsShapeLineFormat and Fill,
 * with arrow ends mapped by the nested ArrowValueParser. Several name-to-index dictionaries are
 * built on first use in static LookupTables fields and shared by all later calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Maps arrow-end attribute strings to the shape arrow enums. Every method falls back to a
    /// fixed default when the value is null or matches none of the compared strings, so a missing
    /// or unknown attribute never throws here.
    /// </summary>
    private class ArrowValueParser
    {
        /// <summary>
        /// Compares the value with three strings using ordinal, case-sensitive string equality and
        /// returns long, medium or short. Null or any other text gives ArrowHeadMedium.
        /// </summary>
        internal static ShapeArrowLengthType ParseArrowLength(string value)
        {
            if (value != null)
            {
                if (value == RecordTableEnumerator.b("", 8))
                {
                    return ShapeArrowLengthType.ArrowHeadLong;
                }
                if (value == RecordTableEnumerator.b("", 8))
                {
                    return ShapeArrowLengthType.ArrowHeadMedium;
                }
                if (value == RecordTableEnumerator.b("", 8))
                {
                    return ShapeArrowLengthType.ArrowHeadShort;
                }
            }

            // This fallback equals the second branch's result, so an unmatched value reads as a
            // medium arrowhead.
            return ShapeArrowLengthType.ArrowHeadMedium;
        }

        /// <summary>
        /// Looks the value up in a six-entry dictionary and maps the stored index 0 to 5 onto an
        /// arrow style. Null or an unknown name yields LineNoArrow.
        /// </summary>
        internal static ShapeArrowStyleType ParseArrowStyle(string value)
        {
            if (value != null)
            {
                int index;
                // The table is built on the first call and cached in LookupTables.bats, and later
                // calls reuse it. The initial capacity equals the six entries added.
                if (LookupTables.bats == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                    dictionary.Add(RecordTableEnumerator.b("", 12), 0);
                    dictionary.Add(RecordTableEnumerator.b("", 21), 1);
                    dictionary.Add(RecordTableEnumerator.b("", 27), 2);
                    dictionary.Add(RecordTableEnumerator.b("", 32), 3);
                    dictionary.Add(RecordTableEnumerator.b("", 36), 4);
                    dictionary.Add(RecordTableEnumerator.b("", 41), 5);
                    LookupTables.bats = dictionary;
                }

                // The stored index only selects a switch case. For example, a value stored with
                // index 3 returns LineArrowOval, and index 2 returns LineNoArrow, the same as the
                // fallback.
                if (LookupTables.bats.TryGetValue(value, out index))
                {
                    switch (index)
                    {
                        case 0:
                            return ShapeArrowStyleType.LineArrow;
                        case 1:
                            return ShapeArrowStyleType.LineArrowDiamond;
                        case 2:
                            return ShapeArrowStyleType.LineNoArrow;
                        case 3:
                            return ShapeArrowStyleType.LineArrowOval;
                        case 4:
                            return ShapeArrowStyleType.LineArrowStealth;
                        case 5:
                            return ShapeArrowStyleType.LineArrowOpen;
                    }
                }
            }

            return ShapeArrowStyleType.LineNoArrow;
        }

        /// <summary>
        /// Follows the same pattern as ParseArrowLength. Three compared strings map to wide, medium
        /// and narrow, and anything else, including null, gives ArrowHeadMedium.
        /// </summary>
        internal static ShapeArrowWidthType ParseArrowWidth(string value)
        {
            if (value != null)
            {
                if (value == RecordTableEnumerator.b("", 14))
                    return ShapeArrowWidthType.ArrowHeadWide;
                else if (value == RecordTableEnumerator.b("", 14))
                    return ShapeArrowWidthType.ArrowHeadMedium;
                else if (value == RecordTableEnumerator.b("", 14))
                    return ShapeArrowWidthType.ArrowHeadNarrow;
            }

            return ShapeArrowWidthType.ArrowHeadMedium;
        }
    }

    /// <summary>
    /// Expects the reader on the shape's own element, steps inside it and dispatches each child
    /// element by local name. Non-element nodes are passed with Read, unmatched elements are
    /// skipped with their subtrees, and each matched reader consumes its element, so every pass of
    /// the loop moves the reader forward.
    /// </summary>
    public static void ReadShape(ITextBox textBox, XmlReader reader, RelationsCollection relations, string parentPath, List<string> names, WorkbookSerializer serializer, ColorParser colorParser)
    {
        if (textBox == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        // Moves off the opening element so that the loop starts with its first child.
        reader.Read();
        XlsShape xlsShape = textBox as XlsShape;
        // Both flags are cleared before any child is read, so their final state depends only on
        // what the child readers set afterwards. The as-cast result is used directly, so textBox
        // has to be an XlsShape.
        xlsShape.HasLineFormat = false;
        xlsShape.HasFill = false;

        // The loop ends on NodeType.None, which the reader reports once it has no further nodes,
        // not at the shape's closing tag.
        while (reader.NodeType != XmlNodeType.None)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            // A null local name is skipped like any unknown element.
            if (localName == null)
                reader.Skip();
            else if (localName == RecordTableEnumerator.b("", 14))
                ReadTextBody(reader, colorParser, textBox);
            else if (localName == RecordTableEnumerator.b("", 14))
                ReadShapeProperties(textBox, reader, colorParser, relations, serializer);
            else if (localName == RecordTableEnumerator.b("", 14))
                ReadNonVisualProperties(textBox as IShape, reader, relations, parentPath, names, serializer, colorParser);
            else if (localName == RecordTableEnumerator.b("", 14))
                ReadStyle(textBox, reader, colorParser);
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Reads the style element's children. Each of the four recognised children becomes a
    /// StyleProperty, filled through ktm from one attribute and refined by ReadStyleProperty when
    /// the element has content, then stored in the text box's StyleProperties under a fixed key.
    /// ReadRunProperties later looks these entries up to choose a font colour.
    /// </summary>
    private static void ReadStyle(ITextBox textBox, XmlReader reader, ColorParser colorParser)
    {
        // One variable is reused for every branch, and each branch assigns a fresh instance before
        // use.
        StyleProperty styleProperty = null;
        reader.Read();
        // This is a hard cast, so a text box that is not an XlsTextBoxShape raises
        // InvalidCastException before any child is read.
        XlsTextBoxShape xTextBox = (XlsTextBoxShape)textBox;

        // Runs until the style element's closing tag. The Read at the bottom of the loop advances
        // after every child, including after a Skip.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == null)
                {
                    reader.Skip();
                }
                else if (name == RecordTableEnumerator.b("", 7))
                {
                    styleProperty = new StyleProperty(RecordTableEnumerator.b("", 7));
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 7));
                    styleProperty.ktm(reader.Value);
                    // Only an element with content goes to ReadStyleProperty. An empty element
                    // keeps just the attribute value passed to ktm.
                    if (!reader.IsEmptyElement)
                    {
                        ReadStyleProperty(styleProperty, reader, colorParser, xTextBox);
                    }

                    // Dictionary.Add throws ArgumentException when the key already exists, so the
                    // same style child appearing twice for one text box raises an error.
                    xTextBox.StyleProperties.Add(RecordTableEnumerator.b("", 7), styleProperty);
                }
                else if (name == RecordTableEnumerator.b("", 7))
                {
                    styleProperty = new StyleProperty(RecordTableEnumerator.b("", 7));
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 7));
                    styleProperty.ktm(reader.Value);
                    // Returns from the attribute to the element node, so that IsEmptyElement
                    // describes the element itself.
                    reader.MoveToElement();
                    if (!reader.IsEmptyElement)
                    {
                        ReadStyleProperty(styleProperty, reader, colorParser, xTextBox);
                    }

                    xTextBox.StyleProperties.Add(RecordTableEnumerator.b("", 7), styleProperty);
                }
                else if (name == RecordTableEnumerator.b("", 7))
                {
                    styleProperty = new StyleProperty(RecordTableEnumerator.b("", 7));
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 7));
                    styleProperty.ktm(reader.Value);
                    reader.MoveToElement();
                    if (!reader.IsEmptyElement)
                    {
                        ReadStyleProperty(styleProperty, reader, colorParser, xTextBox);
                    }

                    xTextBox.StyleProperties.Add(RecordTableEnumerator.b("", 7), styleProperty);
                }
                else if (name == RecordTableEnumerator.b("", 7))
                {
                    styleProperty = new StyleProperty(RecordTableEnumerator.b("", 7));
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 7));
                    styleProperty.ktm(reader.Value);
                    reader.MoveToElement();
                    if (!reader.IsEmptyElement)
                    {
                        ReadStyleProperty(styleProperty, reader, colorParser, xTextBox);
                    }

                    xTextBox.StyleProperties.Add(RecordTableEnumerator.b("", 7), styleProperty);
                }
                else
                {
                    reader.Skip();
                }
            }

            // Advances after each child. For a matched child, this Read moves on from wherever
            // ReadStyleProperty or the attribute move left the reader.
            reader.Read();
        }
    }

    /// <summary>
    /// Refines a StyleProperty from the element under the reader. Depending on the local name, it
    /// records an attribute or a colour through ktp or ktn, or registers an extra StyleProperty in
    /// the text box's StyleProperties. It then reads an optional numeric attribute from the element
    /// the reader reaches next.
    /// </summary>
    private static void ReadStyleProperty(StyleProperty styleProperty, XmlReader reader, ColorParser colorParser, XlsTextBoxShape xTextBox)
    {
        if (styleProperty == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        if (colorParser == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        // ColorParser.arfk runs on the reader before the name is taken and again after the
        // branches. The name checks therefore see the reader in whatever position arfk leaves it.
        ColorParser.arfk(reader);
        StyleProperty childProperty = null;
        string localName = reader.LocalName;
        if (localName != null)
        {
            if (localName == RecordTableEnumerator.b("", 14))
            {
                reader.MoveToAttribute(RecordTableEnumerator.b("", 14));
                styleProperty.ktp(reader.Value);
            }
            else if (localName == RecordTableEnumerator.b("", 14))
            {
                // A colour element is read whole by ChartLineReader.ReadColor, and the method
                // returns at once, bypassing the numeric check below.
                styleProperty.ktp(ChartLineReader.ReadColor(reader, colorParser));
                return;
            }
            else if (localName == RecordTableEnumerator.b("", 14))
            {
                reader.MoveToAttribute(RecordTableEnumerator.b("", 14));
                styleProperty.ktn(reader.Value);
            }
            else if (localName == RecordTableEnumerator.b("", 14))
            {
                childProperty = new StyleProperty(RecordTableEnumerator.b("", 14));
                reader.MoveToAttribute(RecordTableEnumerator.b("", 14));
                childProperty.ktm(reader.Value);
                // Adding under a fixed key throws ArgumentException if that key is already in
                // StyleProperties, for example when the same child appears twice.
                xTextBox.StyleProperties.Add(RecordTableEnumerator.b("", 14), childProperty);
            }
            else if (localName == RecordTableEnumerator.b("", 14))
            {
                childProperty = new StyleProperty(RecordTableEnumerator.b("", 14));
                reader.MoveToAttribute(RecordTableEnumerator.b("", 14));
                childProperty.ktm(reader.Value);
                reader.MoveToElement();
                xTextBox.StyleProperties.Add(RecordTableEnumerator.b("", 14), childProperty);
            }
        }

        ColorParser.arfk(reader);
        // Unless the reader is now on the compared element, the method ends without reading
        // further.
        if (reader.LocalName != RecordTableEnumerator.b("", 14))
        {
            return;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
        {
            styleProperty.ktp(XmlConvert.ToDouble(reader.Value));
        }

        // Skip passes over that element. If the next node has the compared name as well, it is
        // skipped too.
        reader.Skip();
        if (reader.LocalName == RecordTableEnumerator.b("", 14))
        {
            reader.Skip();
        }
    }

    /// <summary>
    /// Walks the non-visual properties element and hands each matching child to ColorParser.arfh,
    /// together with the relations, parent path, serializer and name list. Other children are
    /// skipped. The final Read moves past the end tag, or past the element itself when it is empty.
    /// </summary>
    private static void ReadNonVisualProperties(IShape shape, XmlReader reader, RelationsCollection relations, string parentPath, List<string> names, WorkbookSerializer serializer, ColorParser colorParser)
    {
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        if (colorParser == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        // An empty element has neither children nor an end tag, so only the final Read is needed
        // to leave it.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 1))
                {
                    // The loop makes no Read of its own after this call, so progress through the
                    // children depends on arfh moving the reader.
                    ColorParser.arfh(reader, shape as XlsShape, relations, parentPath, serializer, names, (Dictionary<string, object>)null);
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        reader.Read();
    }

    /// <summary>
    /// Reads the shape properties element. Each child's local name is looked up in a seven-entry
    /// table cached in LookupTables.batp, and the index picks a handler: solid colour, line format,
    /// rotation with flips and coordinates, fill read into Fill, preset geometry, gradient or no
    /// fill. Unknown names and non-element nodes are skipped, and the loop stops at the parent's
    /// end tag.
    /// </summary>
    private static void ReadShapeProperties(ITextBox textBox, XmlReader reader, ColorParser colorParser, RelationsCollection relations, WorkbookSerializer serializer)
    {
        // Moves from the properties element to its first child.
        reader.Read();
        XlsTextBoxShape xTextBox = (XlsTextBoxShape)textBox;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Skip on a non-element node behaves like Read, so whitespace and comments are
                // passed one node at a time.
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == null)
            {
                reader.Skip();
                continue;
            }

            // The table is built once on first use and shared by every later call. Its capacity
            // matches the seven names added.
            if (LookupTables.batp == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                dictionary.Add(RecordTableEnumerator.b("", 15), 0);
                dictionary.Add(RecordTableEnumerator.b("", 15), 1);
                dictionary.Add(RecordTableEnumerator.b("", 15), 2);
                dictionary.Add(RecordTableEnumerator.b("", 15), 3);
                dictionary.Add(RecordTableEnumerator.b("", 15), 4);
                dictionary.Add(RecordTableEnumerator.b("", 15), 5);
                dictionary.Add(RecordTableEnumerator.b("", 15), 6);
                LookupTables.batp = dictionary;
            }

            int num;
            if (!LookupTables.batp.TryGetValue(localName, out num))
            {
                reader.Skip();
                continue;
            }

            switch (num)
            {
                case 0:
                    {
                        ShapeFill shapeFill = xTextBox.Fill as ShapeFill;
                        int alpha;
                        // Reads the colour into the object returned by __n6b86b273ff34fce19d6b804e
                        // and reports the alpha separately through the out parameter.
                        ChartLineReader.ReadColorInto(reader, colorParser, shapeFill.__n6b86b273ff34fce19d6b804e(), out alpha);
                        if (textBox is XlsPrstGeomShape)
                        {
                            // Transparency is the complement of alpha scaled by 100000. For
                            // example, alpha 75000 gives (100000 - 75000) / 100000 = 0.25, and
                            // alpha 100000 gives 0. Only XlsPrstGeomShape boxes receive this
                            // value.
                            shapeFill.Transparency = (100000d - alpha) / 100000d;
                        }

                        break;
                    }
                case 1:
                    {
                        XlsShapeLineFormat xLineFormat = (XlsShapeLineFormat)xTextBox.Line;
                        // Passes false for isDefault. That flag only reaches the arrow-end
                        // readers.
                        ReadLineFormat(reader, xLineFormat, false, colorParser);
                        // A line that ends up solid, opaque black, weight 0 and not marked NoFill
                        // is given weight 1. A line whose NoFill child set the weight to 0 keeps
                        // it, because NoFill is true.
                        if (xLineFormat.DashStyle == ShapeDashLineStyleType.Solid
                            && xLineFormat.ForeColor == Color.FromArgb(255, 0, 0, 0)
                            && xLineFormat.Weight == 0d
                            && !xLineFormat.NoFill)
                        {
                            xLineFormat.Weight = 1d;
                        }

                        break;
                    }
                case 2:
                    {
                        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
                        {
                            // The attribute is divided by 60000 with integer division, so the
                            // remainder is dropped. 5400000 gives 90, and 5430000 also gives 90.
                            // Convert.ToInt64 throws on non-numeric text.
                            xTextBox.Rotation = (int)(Convert.ToInt64(reader.Value) / 60000L);
                        }

                        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
                        {
                            // XmlConvert.ToBoolean accepts only true, false, 1 and 0, and throws
                            // FormatException on anything else.
                            xTextBox.IsFlipH = XmlConvert.ToBoolean(reader.Value);
                        }

                        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
                        {
                            xTextBox.IsFlipV = XmlConvert.ToBoolean(reader.Value);
                        }

                        // ReadCoordinates consumes the rest of this element, including its end
                        // tag, so the loop resumes at the next sibling.
                        xTextBox.Coordinates2007 = ReadCoordinates(reader);
                        break;
                    }
                case 3:
                    ChartLineReader.ReadShapeFill(reader, xTextBox.Fill, relations, serializer);
                    break;
                case 4:
                    ReadPresetGeometry(reader, textBox, colorParser, serializer);
                    break;
                case 5:
                    {
                        // A new GradientStops is set to GradientType.Liniar before the stops are
                        // read into it. The returned stops are then applied to the text box's
                        // fill, which must be a ShapeFill for the cast to succeed.
                        GradientStops gradstops = new GradientStops();
                        gradstops.GradientType = MellaRio.Core.Spreadsheet.Shapes.GradientType.Liniar;
                        GradientStops gradientStops = ChartLineReader.ReadGradientStops2(gradstops, reader, colorParser);
                        ChartLineReader.ApplyGradientFill(gradientStops, (ShapeFill)xTextBox.Fill);
                        break;
                    }
                case 6:
                    // Only the fill type changes here, and the element is skipped whole.
                    xTextBox.Fill.FillType = ShapeFillType.NoFill;
                    reader.Skip();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Expects the reader on the preset geometry element and throws ArgumentException if it is not
    /// there or if textBox is null. It passes through one attribute into the first child node. A
    /// matching non-empty child goes to ReadAdjustValues, and an empty child is skipped.
    /// </summary>
    private static void ReadPresetGeometry(XmlReader reader, ITextBox textBox, ColorParser colorParser, WorkbookSerializer serializer)
    {
        if (reader.LocalName != RecordTableEnumerator.b("", 18))
            throw new ArgumentException(RecordTableEnumerator.b("", 18));

        if (textBox == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 18));

        // The result of MoveToAttribute is ignored and the value is never read. The following Read
        // moves on from the attribute or element to the first child node, or to the end tag.
        reader.MoveToAttribute(RecordTableEnumerator.b("", 18));
        reader.Read();

        // An empty first child has no content, so Skip alone passes it.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else if (reader.NodeType != XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 18))
        {
            ReadAdjustValues(reader, textBox, colorParser, serializer);
        }

        // If the reader now rests on the compared name, the method returns without advancing.
        // Otherwise one Read steps past the current node.
        if (reader.LocalName == RecordTableEnumerator.b("", 18))
        {
            return;
        }

        reader.Read();
    }

    /// <summary>
    /// Collects adjustment entries into the text box's AdjustValueList in document order. Each
    /// matching child that has the first attribute becomes an AdjustValue built from two attribute
    /// values. Matching children without that attribute are still stepped over.
    /// </summary>
    private static void ReadAdjustValues(XmlReader reader, ITextBox textBox, ColorParser colorParser, WorkbookSerializer serializer)
    {
        if (reader == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 11));

        if (reader.LocalName != RecordTableEnumerator.b("", 11))
            throw new ArgumentException(RecordTableEnumerator.b("", 11));

        if (textBox == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 11));

        reader.Read();
        XlsTextBoxShape xTextBox = (XlsTextBoxShape)textBox;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Matching children are advanced with Read, which passes an empty element in one step.
            // Any other node, including whitespace, is skipped.
            if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
                {
                    string id = reader.Value;
                    // If the second attribute is missing, MoveToAttribute returns false and leaves
                    // the reader where it was. guide then receives the first attribute's value.
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 11));
                    string guide = reader.Value;
                    AdjustValue adjustValue = new AdjustValue(id, guide);
                    xTextBox.AdjustValueList.Add(adjustValue);
                }

                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }

        // Moves past the end tag of the adjustment list.
        reader.Read();
    }

    /// <summary>
    /// Builds a Rectangle from two child elements, one supplying x and y and the other width and
    /// height. An empty element yields Rectangle.Empty, and any attribute that is absent leaves its
    /// value at 0. For example, children giving 10, 20 and 300, 400 produce Rectangle(10, 20, 300,
    /// 400).
    /// </summary>
    private static Rectangle ReadCoordinates(XmlReader reader)
    {
        Rectangle rectangle = Rectangle.Empty;
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;

            // When an attribute was found, the reader rests on an attribute node. The non-element
            // branch then skips past it, and the owning element goes with it.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string localName = reader.LocalName;
                if (localName == RecordTableEnumerator.b("", 3))
                {
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
                    {
                        // XmlConvert.ToInt32 throws on non-integer text or on values outside the
                        // Int32 range.
                        x = XmlConvert.ToInt32(reader.Value);
                    }

                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
                    {
                        y = XmlConvert.ToInt32(reader.Value);
                    }
                }
                else if (localName == RecordTableEnumerator.b("", 3))
                {
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
                    {
                        width = XmlConvert.ToInt32(reader.Value);
                    }

                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
                    {
                        height = XmlConvert.ToInt32(reader.Value);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }

            rectangle = new Rectangle(x, y, width, height);
        }

        // Moves past the end tag, or past the empty element, so the caller continues at the next
        // sibling.
        reader.Read();
        return rectangle;
    }

    /// <summary>
    /// Reads the text body. An optional boolean attribute sets IsTextLocked, then body properties,
    /// list style and paragraphs are handled in document order, each paragraph appending to the
    /// box's RichTextString. Once the end tag is reached, TextObject.ike is called once before the
    /// reader moves past the tag.
    /// </summary>
    private static void ReadTextBody(XmlReader reader, ColorParser colorParser, ITextBox textBox)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        if (textBox == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        // The same RichTextString instance is passed to every child reader, so all paragraphs
        // accumulate in one text.
        RichTextString richText = textBox.RichText as RichTextString;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
        {
            textBox.IsTextLocked = XmlConvert.ToBoolean(reader.Value);
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == RecordTableEnumerator.b("", 3))
                ReadBodyProperties(reader, richText, textBox);
            else if (localName == RecordTableEnumerator.b("", 3))
                ReadListStyle(reader, richText);
            else if (localName == RecordTableEnumerator.b("", 3))
                ReadParagraph(reader, textBox, colorParser);
            else
                reader.Skip();
        }

        // Runs only after every paragraph has been appended.
        richText.TextObject.ike();
        reader.Read();
    }

    /// <summary>
    /// Copies every attribute into a dictionary keyed by local name and applies two of them to
    /// vertical alignment and text rotation. It drops one more and stores whatever remains as
    /// UnknownBodyProperties. Child elements are not read, and the element is skipped whole.
    /// </summary>
    private static void ReadBodyProperties(XmlReader reader, RichTextString richText, ITextBox textBox)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        if (richText == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        // Throws XmlException when called on any other element.
        if (reader.LocalName != RecordTableEnumerator.b("", 5))
            throw new XmlException(RecordTableEnumerator.b("", 5));

        if (reader.HasAttributes)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            // Attributes are walked by count from the first. A later attribute with the same local
            // name, for example one from another namespace, overwrites the earlier entry.
            reader.MoveToFirstAttribute();
            int count = reader.AttributeCount;
            for (int i = 0; i < count; i++)
            {
                attributes[reader.LocalName] = reader.Value;
                reader.MoveToNextAttribute();
            }

            if (attributes.ContainsKey(RecordTableEnumerator.b("", 5)))
            {
                ReadVerticalAlignment(attributes[RecordTableEnumerator.b("", 5)], textBox);
                // Handled keys are removed, so they do not reappear in the leftover set.
                attributes.Remove(RecordTableEnumerator.b("", 5));
            }

            if (attributes.ContainsKey(RecordTableEnumerator.b("", 5)))
            {
                ReadTextRotation(attributes[RecordTableEnumerator.b("", 5)], textBox);
                attributes.Remove(RecordTableEnumerator.b("", 5));
            }

            // Remove returns false and changes nothing when the key is absent. The as-cast result
            // is used directly, so the box must derive from TextBoxShapeBase.
            attributes.Remove(RecordTableEnumerator.b("", 5));
            (textBox as TextBoxShapeBase).UnknownBodyProperties = attributes;
        }

        // Back on the element node, Skip consumes the element along with any children.
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Parses the value case-sensitively as an XLSXTextRotation name and casts the result to
    /// TextRotationType, so the two enums are matched by numeric value. An unknown name makes
    /// Enum.Parse throw ArgumentException, while a numeric string is accepted and cast unchanged.
    /// </summary>
    private static void ReadTextRotation(string value, ITextBox textBox)
    {
        XLSXTextRotation rotation = (XLSXTextRotation)Enum.Parse(typeof(XLSXTextRotation), value, false);
        textBox.TextRotation = (TextRotationType)rotation;
    }

    /// <summary>
    /// Works like ReadTextRotation, but with XLSXCommentVAlign and CommentVAlignType. The parse is
    /// case-sensitive and throws on an unknown name.
    /// </summary>
    private static void ReadVerticalAlignment(string value, ITextBox textBox)
    {
        XLSXCommentVAlign alignment = (XLSXCommentVAlign)Enum.Parse(typeof(XLSXCommentVAlign), value, false);
        textBox.VAlignment = (CommentVAlignType)alignment;
    }

    /// <summary>
    /// Checks the element name, then skips the list style element with all its content. Nothing
    /// from it is kept.
    /// </summary>
    private static void ReadListStyle(XmlReader reader, RichTextString richText)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        if (richText == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        if (reader.LocalName != RecordTableEnumerator.b("", 1))
            throw new XmlException(RecordTableEnumerator.b("", 1));

        reader.Skip();
    }

    /// <summary>
    /// Appends one paragraph to the rich text. If the text so far is non-empty and lacks the
    /// trailing separator, the separator is appended first in the font of the last character.
    /// Children then go to the paragraph-properties, run, line-break and field readers, and
    /// endsWithBreak records whether the last handled child was a line break.
    /// </summary>
    private static void ReadParagraph(XmlReader reader, ITextBox textBox, ColorParser colorParser)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        if (textBox == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        if (reader.LocalName != RecordTableEnumerator.b("", 18))
            throw new XmlException(RecordTableEnumerator.b("", 18));

        RichTextString richText = textBox.RichText as RichTextString;
        string text = richText.Text;
        // For example, after a first paragraph abc, the separator is added in the font of c at
        // index 2 before the second paragraph's runs. An empty text gets no separator, so the
        // first paragraph starts at index 0.
        if (text != null && text.Length != 0 && !text.EndsWith(RecordTableEnumerator.b("", 18)))
        {
            richText.bxd(RecordTableEnumerator.b("", 18), richText.GetFont(text.Length - 1));
        }

        reader.Read();
        bool endsWithBreak = false;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == RecordTableEnumerator.b("", 18))
            {
                ReadParagraphProperties(reader, textBox, colorParser);
                endsWithBreak = false;
            }
            else if (localName == RecordTableEnumerator.b("", 18))
            {
                endsWithBreak = false;
                ReadRun(reader, richText, colorParser, textBox);
            }
            else if (localName == RecordTableEnumerator.b("", 18))
            {
                // Every other child kind resets this flag, so only a break that is the last
                // handled child counts.
                endsWithBreak = true;
                ReadLineBreak(reader, richText, colorParser, textBox);
            }
            else if (localName == RecordTableEnumerator.b("", 18))
            {
                endsWithBreak = false;
                ReadField(reader, textBox, colorParser);
            }
            else
            {
                reader.Skip();
            }
        }

        XlsTextBoxShape xTextBox = (XlsTextBoxShape)textBox;
        // eeg is cleared at the end of every paragraph. The DefRpr fallback in ReadRun therefore
        // reaches a later paragraph only if eeg is set again.
        if (xTextBox.eeg)
        {
            xTextBox.eeg = false;
        }

        // Moves past the paragraph's end tag.
        reader.Read();
        // When the next node is a start element with the compared name, the method returns here
        // and keeps any trailing break. The trim below runs only otherwise.
        if (reader.LocalName == RecordTableEnumerator.b("", 18) && reader.NodeType != XmlNodeType.EndElement)
        {
            return;
        }

        if (endsWithBreak && richText.Text != null && richText.Text.EndsWith(RecordTableEnumerator.b("", 18)))
        {
            // Calls bxd with 0 and the length minus 1, for example 0 and 4 for a five-character
            // text whose last character matched the EndsWith check.
            richText.bxd(0, richText.Text.Length - 1);
        }
    }

    /// <summary>
    /// Records the field's two attributes on the text box, then reads its children for run
    /// properties and text. Only when both a font and text were found is the text handed to bxd
    /// with that font. Boxes that are not XlsTextBoxShape return at once without moving the reader.
    /// </summary>
    private static void ReadField(XmlReader reader, ITextBox textBox, ColorParser colorParser)
    {
        XlsTextBoxShape xTextBox = textBox as XlsTextBoxShape;
        if (xTextBox == null)
        {
            return;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
        {
            xTextBox.TextFieldId = reader.Value;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
        {
            xTextBox.TextFieldType = reader.Value;
        }

        reader.Read();
        IFont font = null;
        string text = null;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == RecordTableEnumerator.b("", 3))
            {
                font = ReadRunProperties(reader, xTextBox.RichText as RichTextString, colorParser, textBox);
            }
            else if (localName == RecordTableEnumerator.b("", 3))
            {
                // ReadElementContentAsString leaves the reader after the text element's end tag,
                // and the following Read advances one more node.
                text = reader.ReadElementContentAsString();
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }

        // Skip on the field's end tag moves past it.
        reader.Skip();
        if (font != null && text != null)
        {
            (xTextBox.RichText as RichTextString).bxd(text, font);
        }
    }

    /// <summary>
    /// Uses the break element's run properties as the font and hands a fixed break string to bxd
    /// with that font. ReadRunProperties consumes the element, so nothing else here advances the
    /// reader.
    /// </summary>
    private static void ReadLineBreak(XmlReader reader, RichTextString richText, ColorParser colorParser, ITextBox textBox)
    {
        IFont font = ReadRunProperties(reader, richText, colorParser, textBox);
        richText.bxd(RecordTableEnumerator.b("", 9), font);
    }

    /// <summary>
    /// Steps into the line-spacing element. If the first node there has the compared name and
    /// attribute, its value goes to acc, but only while acc is still -1. The first value read for a
    /// text box is therefore kept and later ones are ignored. float.Parse uses the current culture.
    /// </summary>
    private static void ReadLineSpacing(XmlReader reader, TextBoxShapeBase textBox)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        if (textBox == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        reader.Read();
        if (reader.LocalName == RecordTableEnumerator.b("", 3)
            && reader.MoveToAttribute(RecordTableEnumerator.b("", 3))
            && textBox.acc == -1f)
        {
            textBox.acc = float.Parse(reader.Value);
        }

        // Skip leaves the child. The caller's extra Read then moves past the line-spacing end tag.
        reader.Skip();
    }

    /// <summary>
    /// Sets horizontal alignment from an optional attribute, parsed case-sensitively as
    /// XLSXCommentHAlign and cast to CommentHAlignType. It then reads line spacing and default run
    /// properties. The run properties become the box's DefRpr, the font ReadRun falls back to while
    /// eeg is set.
    /// </summary>
    private static void ReadParagraphProperties(XmlReader reader, ITextBox textBox, ColorParser colorParser)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

        if (textBox == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            XLSXCommentHAlign alignment = (XLSXCommentHAlign)Enum.Parse(typeof(XLSXCommentHAlign), reader.Value, false);
            textBox.HAlignment = (CommentHAlignType)alignment;
        }

        // Returns from the alignment attribute, so IsEmptyElement describes the element itself.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string localName = reader.LocalName;
                if (localName == RecordTableEnumerator.b("", 10))
                {
                    ReadLineSpacing(reader, (TextBoxShapeBase)textBox);
                    reader.Read();
                }
                else if (localName == RecordTableEnumerator.b("", 10))
                {
                    ((XlsTextBoxShape)textBox).DefRpr = ReadRunProperties(reader, textBox.RichText as RichTextString, colorParser, textBox);
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        // Skip consumes the end tag, or the element itself when it was empty.
        reader.Skip();
    }

    /// <summary>
    /// Reads one run. The run properties give the font, and the text child gives the string, which
    /// is handed to bxd. A missing or empty text is replaced by a fixed string, so every run still
    /// contributes.
    /// </summary>
    private static void ReadRun(XmlReader reader, RichTextString richText, ColorParser colorParser, ITextBox textBox)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        if (richText == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        if (reader.LocalName != RecordTableEnumerator.b("", 3))
            throw new XmlException(RecordTableEnumerator.b("", 3));

        reader.Read();
        string text = null;
        IFont font = null;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == RecordTableEnumerator.b("", 3))
            {
                font = ReadRunProperties(reader, richText, colorParser, textBox);
            }
            else if (localName == RecordTableEnumerator.b("", 3))
            {
                (reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
                // Whitespace handling is set to All only while the text is read, so spaces at the
                // run's edges are kept. It is set to Significant afterwards. The as-cast result is
                // used directly, so the reader must be an XmlTextReader.
                string content = reader.ReadElementContentAsString();
                (reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.Significant;
                text = content;
            }
            else
            {
                reader.Skip();
            }
        }

        if (text == null || text.Length == 0)
        {
            text = RecordTableEnumerator.b("", 3);
        }

        // Font fallback order: the run's own properties, then DefRpr while eeg is set, then the
        // rich text's DefaultFont.
        if (font == null && ((XlsTextBoxShape)textBox).eeg)
        {
            font = ((XlsTextBoxShape)textBox).DefRpr;
        }

        if (font == null)
        {
            font = richText.DefaultFont;
        }

        richText.bxd(text, font);
        // Moves past the run's end tag.
        reader.Read();
    }

    /// <summary>
    /// Creates a new XlsFont from the workbook's first inner font, then overrides it from stored
    /// style properties (for XlsPrstGeomShape only), from the element's attributes and from its
    /// children. Consumes the whole element and returns the font, which callers use directly or
    /// keep as DefRpr.
    /// </summary>
    private static XlsFont ReadRunProperties(XmlReader reader, RichTextString richText, ColorParser colorParser, ITextBox textBox)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        if (richText == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        XlsWorkbook workbook = richText.Workbook;
        XlsFont font = (XlsFont)workbook.CreateFont(workbook.InnerFonts[0], false);

        if (textBox is XlsPrstGeomShape)
        {
            XlsTextBoxShape xTextBox = (XlsTextBoxShape)textBox;
            // With no stored entry under this key, text in a preset geometry shape defaults to
            // white.
            if (!xTextBox.StyleProperties.ContainsKey(RecordTableEnumerator.b("", 5)))
            {
                font.Color = Color.White;
            }
            else if (string.IsNullOrEmpty(xTextBox.StyleProperties[RecordTableEnumerator.b("", 5)].ktp()))
            {
                // An entry whose ktp() string is null or empty supplies its colour through kto
                // instead.
                font.Color = xTextBox.StyleProperties[RecordTableEnumerator.b("", 5)].kto();
            }
            else
            {
                // colorIndex stays 0 when the name is not in the twelve-entry table cached in
                // LookupTables.batq.
                int colorIndex = 0;
                string colorName = xTextBox.StyleProperties[RecordTableEnumerator.b("", 5)].ktp();
                if (colorName != null)
                {
                    if (LookupTables.batq == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 0);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 1);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 2);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 3);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 4);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 5);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 6);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 7);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 8);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 9);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 10);
                        dictionary.Add(RecordTableEnumerator.b("", 5), 11);
                        LookupTables.batq = dictionary;
                    }

                    int index;
                    if (LookupTables.batq.TryGetValue(colorName, out index))
                    {
                        // Indices 0 and 1 swap, as do 2 and 3, while 4 to 11 pass through
                        // unchanged. For example, index 2 becomes colour index 3 and index 7 stays
                        // 7. The result goes to workbook.cfx.
                        switch (index)
                        {
                            case 0:
                                colorIndex = 1;
                                break;
                            case 1:
                                colorIndex = 0;
                                break;
                            case 2:
                                colorIndex = 3;
                                break;
                            case 3:
                                colorIndex = 2;
                                break;
                            default:
                                colorIndex = index;
                                break;
                        }
                    }
                }

                font.Color = workbook.cfx(colorIndex);
            }
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            font.IsBold = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            font.IsItalic = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            // Strikethrough is on for any value other than the compared one, and in that case the
            // raw value is kept as StrikethroughType.
            font.IsStrikethrough = reader.Value != RecordTableEnumerator.b("", 5);
            if (font.IsStrikethrough)
            {
                font.StrikethroughType = reader.Value;
            }
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            // The attribute holds hundredths, so 1100 gives 11 and 1050 gives 10.5. int.Parse uses
            // the current culture and rejects fractional text.
            font.Size = int.Parse(reader.Value) / 100d;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            font.Language = reader.Value;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            font.AltLanguage = reader.Value;
        }

        // Only two values change Underline. Any other value leaves the font's current setting.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            if (reader.Value == RecordTableEnumerator.b("", 5))
            {
                font.Underline = FontUnderlineType.Single;
            }
            else if (reader.Value == RecordTableEnumerator.b("", 5))
            {
                font.Underline = FontUnderlineType.Double;
            }
        }

        // Returns to the element node, so that IsEmptyElement and the child loop work from the
        // element.
        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string localName = reader.LocalName;
                if (localName == null)
                {
                    reader.Skip();
                }
                else if (localName == RecordTableEnumerator.b("", 5))
                {
                    // HasLatin is set even when the name attribute is absent. In that case
                    // FontName keeps its current value.
                    font.HasLatin = true;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
                    {
                        font.FontName = reader.Value;
                        font.HasCustomFontName = true;
                        reader.MoveToElement();
                    }

                    reader.Skip();
                }
                else if (localName == RecordTableEnumerator.b("", 5))
                {
                    font.HasEastAsianFont = true;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
                    {
                        if (reader.Value != null)
                        {
                            font.FontEAName = reader.Value;
                            font.HasCustomFontName = true;
                            // The east-Asian name also becomes FontName when no FontName is set
                            // yet and IsThemeFont accepts the name.
                            if (font.FontName == null && IsThemeFont(font.FontEAName))
                            {
                                font.FontName = font.FontEAName;
                            }
                        }

                        reader.MoveToElement();
                    }

                    reader.Skip();
                }
                else if (localName == RecordTableEnumerator.b("", 5))
                {
                    font.HasCsFont = true;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
                    {
                        if (reader.Value != null)
                        {
                            font.FontCSName = reader.Value;
                            // For this font the name is stored only in FontCSName.
                            // HasCustomFontName is raised only when FontName is still null.
                            if (font.FontName == null)
                            {
                                font.HasCustomFontName = true;
                            }
                        }

                        reader.MoveToElement();
                    }

                    reader.Skip();
                }
                else if (localName == RecordTableEnumerator.b("", 5))
                {
                    // Marks that the shape's text carries its own fill colour.
                    if (textBox is XlsPrstGeomShape)
                    {
                        ((XlsPrstGeomShape)textBox).IsTextHasFill = true;
                    }

                    int alpha;
                    ChartLineReader.ReadColorInto(reader, colorParser, font.OColor, out alpha);
                    // Alpha is scaled to two decimals and then to a byte. 50000 gives 0.5 × 255 =
                    // 127.5, truncated to 127; 33333 gives 0.33 × 255 = 84.15, so 84; and 100000
                    // gives 255.
                    int alphaValue = (int)(Math.Round(alpha / 100000d, 2) * 255d);
                    // The colour returned by aqd keeps its red, green and blue, and aqe receives
                    // it with alphaValue as the alpha byte.
                    Color color = font.OColor.aqd((IWorkbook)workbook);
                    font.OColor.aqe(Color.FromArgb((byte)alphaValue, color.R, color.G, color.B));
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        // Skip consumes the end tag, or the element itself when it was empty, so the caller
        // resumes at the next sibling.
        reader.Skip();
        return font;
    }

    /// <summary>
    /// Compares three characters of fontName, starting at index 1, with the first three characters
    /// of each of two fixed strings, and returns true if either matches. Null, empty or
    /// one-character names return false.
    /// </summary>
    private static bool IsThemeFont(string fontName)
    {
        if (string.IsNullOrEmpty(fontName) || fontName.Length <= 1)
        {
            return false;
        }

        return string.Compare(fontName, 1, RecordTableEnumerator.b("", 17), 0, 3) == 0
            || string.Compare(fontName, 1, RecordTableEnumerator.b("", 17), 0, 3) == 0;
    }

    /// <summary>
    /// Reads a line element into lineFormat. Optional attributes set the weight and style, and
    /// children are dispatched by local name through a seven-entry table cached in
    /// LookupTables.batr. A line that received a colour, or had no children at all, ends with
    /// DashStyle Solid. isDefault is only forwarded to the arrow-end readers.
    /// </summary>
    private static void ReadLineFormat(XmlReader reader, XlsShapeLineFormat lineFormat, bool isDefault, ColorParser colorParser)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        if (lineFormat == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        if (reader.LocalName != RecordTableEnumerator.b("", 13))
            throw new XmlException(RecordTableEnumerator.b("", 13));

        // Taken before MoveToAttribute moves to an attribute node, where IsEmptyElement would no
        // longer describe the element.
        bool isEmptyElement = reader.IsEmptyElement;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            // The attribute is divided by 12700, so 25400 gives 2.0 and 6350 gives 0.5. int.Parse
            // throws on non-integer text.
            double weight = int.Parse(reader.Value) / 12700d;
            lineFormat.Weight = weight;
        }
        else if (lineFormat.Parent is XlsPrstGeomShape)
        {
            // Without a weight attribute, only lines of XlsPrstGeomShape boxes get weight 2. Other
            // lines keep their current weight.
            lineFormat.Weight = 2d;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            // The parse is case-sensitive and throws ArgumentException on an unknown name. The
            // enum is matched to ShapeLineStyleType by numeric value.
            XLSXShapeLineStyle xlsxshapeLineStyle = (XLSXShapeLineStyle)Enum.Parse(typeof(XLSXShapeLineStyle), reader.Value, false);
            lineFormat.Style = (ShapeLineStyleType)xlsxshapeLineStyle;
        }

        bool isSolidLine = false;
        // An empty line element counts as a solid line with NoFill set.
        if (isEmptyElement)
        {
            isSolidLine = true;
            lineFormat.NoFill = true;
        }
        else
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string localName = reader.LocalName;
                if (localName == null)
                {
                    reader.Skip();
                    continue;
                }

                if (LookupTables.batr == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                    dictionary.Add(RecordTableEnumerator.b("", 13), 0);
                    dictionary.Add(RecordTableEnumerator.b("", 13), 1);
                    dictionary.Add(RecordTableEnumerator.b("", 13), 2);
                    dictionary.Add(RecordTableEnumerator.b("", 13), 3);
                    dictionary.Add(RecordTableEnumerator.b("", 13), 4);
                    dictionary.Add(RecordTableEnumerator.b("", 13), 5);
                    dictionary.Add(RecordTableEnumerator.b("", 13), 6);
                    LookupTables.batr = dictionary;
                }

                int index;
                if (!LookupTables.batr.TryGetValue(localName, out index))
                {
                    reader.Skip();
                    continue;
                }

                switch (index)
                {
                    case 0:
                        // Sets weight 0 and NoFill. Read rather than Skip advances here, which is
                        // enough for an empty child.
                        lineFormat.Weight = 0d;
                        lineFormat.NoFill = true;
                        reader.Read();
                        break;

                    case 1:
                        lineFormat.IsRound = true;
                        reader.Skip();
                        break;

                    case 2:
                        {
                            // The colour starts as ExcelColors.None, is filled by ReadColorInto
                            // and then converted through aqd against the workbook. Transparency is
                            // 1 minus alpha / 100000, so alpha 100000 gives 0 and alpha 25000
                            // gives 0.75.
                            OColor color = new OColor(ExcelColors.None);
                            int num;
                            ChartLineReader.ReadColorInto(reader, colorParser, color, out num);
                            lineFormat.ForeColor = color.aqd((IWorkbook)lineFormat.Workbook);
                            lineFormat.Transparency = 1f - num / 100000f;
                            isSolidLine = true;
                            break;
                        }

                    case 3:
                        // ChartLineReader.erq is left to move the reader past this child.
                        ChartLineReader.erq(reader);
                        break;

                    case 4:
                        reader.Skip();
                        break;

                    case 5:
                        // The arrow-end readers only read attributes and leave the reader on the
                        // element, so Skip is needed to pass it.
                        ReadHeadEnd(reader, lineFormat, isDefault, colorParser);
                        reader.Skip();
                        break;

                    case 6:
                        ReadTailEnd(reader, lineFormat, isDefault, colorParser);
                        reader.Skip();
                        break;

                    default:
                        reader.Skip();
                        break;
                }
            }
        }

        if (isSolidLine)
        {
            lineFormat.DashStyle = ShapeDashLineStyleType.Solid;
        }

        // Moves past the end tag, or past the element itself when it was empty.
        reader.Read();
    }

    /// <summary>
    /// Sets the begin arrowhead length, style and width from up to three attributes through
    /// ArrowValueParser. Absent attributes leave the current values. The reader stays on the
    /// element, and the caller skips it afterwards.
    /// </summary>
    private static void ReadHeadEnd(XmlReader reader, XlsShapeLineFormat lineFormat, bool isDefault, ColorParser colorParser)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        if (lineFormat == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        if (reader.LocalName != RecordTableEnumerator.b("", 13))
            throw new XmlException(RecordTableEnumerator.b("", 13));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            lineFormat.BeginArrowheadLength = ArrowValueParser.ParseArrowLength(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            lineFormat.BeginArrowHeadStyle = ArrowValueParser.ParseArrowStyle(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            lineFormat.BeginArrowheadWidth = ArrowValueParser.ParseArrowWidth(reader.Value);
        }
    }

    /// <summary>
    /// Mirrors ReadHeadEnd for the end arrowhead, setting EndArrowheadLength, EndArrowHeadStyle and
    /// EndArrowheadWidth from up to three attributes. It leaves the reader on the element for the
    /// caller's Skip.
    /// </summary>
    private static void ReadTailEnd(XmlReader reader, XlsShapeLineFormat lineFormat, bool isDefault, ColorParser colorParser)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

        if (lineFormat == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

        if (reader.LocalName != RecordTableEnumerator.b("", 10))
            throw new XmlException(RecordTableEnumerator.b("", 10));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            lineFormat.EndArrowheadLength = ArrowValueParser.ParseArrowLength(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            lineFormat.EndArrowHeadStyle = ArrowValueParser.ParseArrowStyle(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            lineFormat.EndArrowheadWidth = ArrowValueParser.ParseArrowWidth(reader.Value);
        }
    }
}
