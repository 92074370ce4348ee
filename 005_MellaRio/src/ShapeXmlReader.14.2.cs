/*
 * Reads parts of a drawing-shape XML stream from a forward-only XmlReader into shape objects: crop
 * offsets, a from and a to color with optional alpha, and the identity, text, visibility and child
 * elements of a generic shape. Each method first checks that the reader sits on the element it
 * expects and throws XmlException otherwise, so callers must position the reader before calling.
 * ReadShapeElement walks a shape's children and hands them to ReadShapeProperties,
 * SkipShapeElement or ReadShapeHyperlink. ReadBitmapShape and ReadBitmapChildren scan children and
 * pass matching ones to ReadColors, with a flag that selects the target color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;


internal partial class ShapeXmlReader
{

    /// <summary>
    /// Reads four optional numeric attributes into the crop offsets, then skips the whole element
    /// so the reader ends after it.
    /// </summary>
    private void ReadCropOffsets(XmlReader reader, XlsBitmapShape shape)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 7))
        {
            throw new XmlException(RecordTableEnumerator.b("", 7));
        }

        // A missing attribute gives null, so TryParse fails and that offset keeps its previous
        // value; parsing follows the current culture.
        string attribute = reader.GetAttribute(RecordTableEnumerator.b("", 7));
        double value = 0d;
        if (double.TryParse(attribute, out value))
        {
            // The int cast truncates toward zero, so "12.9" becomes 12 and "-3.7" becomes -3.
            shape.CropLeftOffset = (int)value;
        }
        attribute = reader.GetAttribute(RecordTableEnumerator.b("", 7));
        if (double.TryParse(attribute, out value))
        {
            shape.CropBottomOffset = (int)value;
        }
        attribute = reader.GetAttribute(RecordTableEnumerator.b("", 7));
        if (double.TryParse(attribute, out value))
        {
            shape.CropRightOffset = (int)value;
        }
        attribute = reader.GetAttribute(RecordTableEnumerator.b("", 7));
        if (double.TryParse(attribute, out value))
        {
            shape.CropTopOffset = (int)value;
        }
        reader.Skip();
    }

    private void ReadBitmapShape(XmlReader reader, XlsBitmapShape shape)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 19))
        {
            throw new XmlException(RecordTableEnumerator.b("", 19));
        }
        // An empty element has no children to scan, so the method returns with the reader still on
        // that element.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Steps into the children and stops at the parent's end tag, leaving the reader on it
        // rather than past it.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name != null && name == RecordTableEnumerator.b("", 19))
                {
                    // The false flag sends this element's color to ColorTo.
                    this.ReadColors(reader, shape, false);
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Matches ReadBitmapShape but writes to ColorFrom; it has no empty-element check, so it
    /// assumes the element has an end tag.
    /// </summary>
    private void ReadBitmapChildren(XmlReader reader, XlsBitmapShape shape)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 0))
        {
            throw new XmlException(RecordTableEnumerator.b("", 0));
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name != null && name == RecordTableEnumerator.b("", 0))
                {
                    this.ReadColors(reader, shape, true);
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Sets either ColorFrom or ColorTo from a color attribute, then applies an optional alpha
    /// taken from a child element.
    /// </summary>
    private void ReadColors(XmlReader reader, XlsBitmapShape shape, bool isFromColor)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
        {
            throw new XmlException(RecordTableEnumerator.b("", 8));
        }

        // When the color attribute is missing, the target is still overwritten with the default
        // Color, which has ARGB 0.
        Color color = default(Color);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            // A fixed prefix is joined to the attribute text before parsing, and FromHtml throws
            // if the combined text is not a color it recognizes.
            color = ColorTranslator.FromHtml(RecordTableEnumerator.b("", 8) + reader.Value);
        }
        if (isFromColor)
        {
            shape.ColorFrom = color;
        }
        else
        {
            shape.ColorTo = color;
        }

        // MoveToAttribute leaves the reader on an attribute node, so it must return to the element
        // before IsEmptyElement means anything.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name != null && name == RecordTableEnumerator.b("", 8)
                    && reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
                {
                    // int.Parse throws on non-numeric text, and Color.FromArgb throws unless alpha
                    // is between 0 and 255; the RGB values of the color already set are kept.
                    int alpha = int.Parse(reader.Value);
                    if (isFromColor)
                    {
                        shape.ColorFrom = Color.FromArgb(alpha, shape.ColorFrom);
                    }
                    else
                    {
                        shape.ColorTo = Color.FromArgb(alpha, shape.ColorTo);
                    }
                }
            }
            reader.Read();
        }
        // Moves past the end tag so the caller continues after this element.
        reader.Read();
    }

    /// <summary>
    /// Validates every argument except objects, then dispatches each child element of a shape by
    /// name. Unknown child names are rejected rather than ignored.
    /// </summary>
    private void ReadShapeElement(XmlReader reader, XlsShape shape, RelationsCollection relations, string itemPath, RelationResolver resolver, List<string> items, Dictionary<string, object> objects)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (relations == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (itemPath == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (resolver == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (items == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
        {
            throw new XmlException(RecordTableEnumerator.b("", 8));
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Whitespace, comments and other non-element nodes are skipped so that only element
            // children get dispatched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == null)
            {
                throw new XmlException(RecordTableEnumerator.b("", 8));
            }
            // No Read follows a dispatch, so the loop depends on each handler advancing the reader
            // past its child; otherwise the same node would be handled again.
            if (name == RecordTableEnumerator.b("", 8))
            {
                ReadShapeProperties(reader, shape, relations, itemPath, resolver, items, objects);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                SkipShapeElement(reader, shape);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadShapeHyperlink(reader, shape, relations, itemPath, resolver, items, objects);
            }
            else
            {
                throw new XmlException(RecordTableEnumerator.b("", 8));
            }
        }
        // Consumes the shape's end tag.
        reader.Read();
    }

    /// <summary>
    /// After checking the element name, Skip discards the element and its whole subtree; the shape
    /// is only null-checked.
    /// </summary>
    private static void SkipShapeElement(XmlReader reader, XlsShape shape)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            throw new XmlException(RecordTableEnumerator.b("", 9));
        }
        reader.Skip();
    }

    /// <summary>
    /// Reads id, name, alternative text and a hidden flag from attributes, then optionally
    /// processes the children.
    /// </summary>
    internal static void ReadShapeProperties(XmlReader reader, XlsShape shape, RelationsCollection relations, string itemPath, RelationResolver resolver, List<string> items, Dictionary<string, object> objects)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 10))
        {
            throw new XmlException(RecordTableEnumerator.b("", 10));
        }

        // Visible defaults to true, so a missing hidden attribute leaves the shape shown.
        shape.Visible = true;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            // XmlConvert parses with invariant rules and throws on text that is not an integer or
            // that overflows Int32.
            shape.ShapeId = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            shape.Name = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            shape.AlternativeText = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            // The attribute is inverted: "true" or "1" hides the shape, "false" or "0" shows it,
            // and any other text throws FormatException.
            shape.Visible = !XmlConvert.ToBoolean(reader.Value);
        }
        reader.MoveToElement();

        // A null relations collection or an empty element skips all children, and Skip moves the
        // reader past the element in both cases.
        if (relations == null || reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == null)
            {
                throw new XmlException(RecordTableEnumerator.b("", 10));
            }
            // Three child names are accepted: one builds a hyperlink, and the other two are
            // discarded without being read. Any other name throws.
            if (name == RecordTableEnumerator.b("", 10))
            {
                ReadShapeHyperlink(reader, shape, relations, itemPath, resolver, items, objects);
            }
            else if (name == RecordTableEnumerator.b("", 10))
            {
                SkipShapeElement(reader, shape);
            }
            else if (name == RecordTableEnumerator.b("", 10))
            {
                reader.Skip();
            }
            else
            {
                throw new XmlException(RecordTableEnumerator.b("", 10));
            }
        }
        // Consumes the end tag so the reader ends after the element.
        reader.Read();
    }
}
