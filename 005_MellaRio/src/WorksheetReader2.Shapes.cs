/*
 * Reads shape descriptions from worksheet XML with a forward-only XmlReader and copies their
 * attributes and child values into XlsShape and XlsBitmapShape objects. Each method first checks
 * its arguments and the current element name, then reads attributes or walks child nodes up to an
 * end element before returning control to its caller. ReadShapeElement sends each child to
 * ReadShapeContent, SkipUnknownShape or ReadHyperlinkRelation, and ReadShapeContent does the same
 * for its own children. The relations, itemPath, context, names and values arguments are only
 * checked and passed along unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetReader2
{
    /// <summary>
    /// parse xlsBitmapShape
    /// </summary>
    private void ReadCropOffsets(XmlReader xmlReader, XlsBitmapShape shape)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException("xmlReader");
        }

        if (shape == null)
        {
            throw new ArgumentNullException("");
        }

        if (xmlReader.LocalName != "")
        {
            throw new XmlException("");
        }

        // Each crop value is parsed as a double and cast to int, which truncates toward zero:
        // "12.7" gives 12 and "-3.9" gives -3. A missing or unparsable attribute leaves that
        // offset unchanged.
        string value = xmlReader.GetAttribute("CropLeft");
        double offset = 0d;
        if (double.TryParse(value, out offset))
        {
            shape.CropLeftOffset = (int)offset;
        }

        value = xmlReader.GetAttribute("CropBottom");
        if (double.TryParse(value, out offset))
        {
            shape.CropBottomOffset = (int)offset;
        }

        value = xmlReader.GetAttribute("CropRight");
        if (double.TryParse(value, out offset))
        {
            shape.CropRightOffset = (int)offset;
        }

        value = xmlReader.GetAttribute("CropTop");
        if (double.TryParse(value, out offset))
        {
            shape.CropTopOffset = (int)offset;
        }

        // Skip moves past the whole element, including any children, so the caller resumes at the
        // next sibling.
        xmlReader.Skip();
    }

    private void ReadBitmapShape(XmlReader xmlReader, XlsBitmapShape shape)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException("xmlReader");
        }

        if (shape == null)
        {
            throw new ArgumentNullException("");
        }

        if (xmlReader.LocalName != "")
        {
            throw new XmlException("");
        }

        // An empty element returns without advancing the reader, so the caller must move past it.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "")
            {
                // This is captured before the call because ReadColorElement returns without moving
                // off an empty element. The extra Read below then advances the reader so the loop
                // can continue.
                bool isEmpty = xmlReader.IsEmptyElement;
                // Passing false stores the parsed color in ColorTo.
                ReadColorElement(xmlReader, shape, false);
                if (isEmpty)
                {
                    xmlReader.Read();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }
    }

    private void ReadColorStops(XmlReader xmlReader, XlsBitmapShape shape)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException("xmlReader");
        }

        if (shape == null)
        {
            throw new ArgumentNullException("");
        }

        if (xmlReader.LocalName != "")
        {
            throw new XmlException("");
        }

        // The reader then advances one node per pass and never skips. The loop ends at the first
        // end element it reaches.
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "")
            {
                // Passing true stores the parsed color in ColorFrom.
                ReadColorElement(xmlReader, shape, true);
            }

            xmlReader.Read();
        }
    }

    private void ReadColorElement(XmlReader xmlReader, XlsBitmapShape shape, bool isFromColor)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException("xmlReader");
        }

        if (shape == null)
        {
            throw new ArgumentNullException("");
        }

        if (xmlReader.LocalName != "")
        {
            throw new XmlException("");
        }

        // When the color attribute is absent, default(Color) (Color.Empty) is still assigned,
        // which replaces any earlier color on the shape.
        Color color = default(Color);
        if (xmlReader.MoveToAttribute(""))
        {
            // The attribute holds hex digits without a leading '#'. For example, "FF0000" becomes
            // "#FF0000", which is opaque red.
            color = ColorTranslator.FromHtml("#" + xmlReader.Value);
        }

        if (isFromColor)
        {
            shape.ColorFrom = color;
        }
        else
        {
            shape.ColorTo = color;
        }

        // This returns from the attribute to the element, so the empty check and the reads below
        // apply to the element itself.
        xmlReader.MoveToElement();
        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        // The loop starts on the color element and reads node by node until it reaches the first
        // end element.
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "" && xmlReader.MoveToAttribute(""))
            {
                if (isFromColor)
                {
                    // FromArgb(alpha, baseColor) keeps the RGB channels and replaces only alpha.
                    // For example, "128" on red gives half-transparent red. int.Parse throws on
                    // non-integer text, and FromArgb throws for values outside 0–255.
                    shape.ColorFrom = Color.FromArgb(int.Parse(xmlReader.Value), shape.ColorFrom);
                }
                else
                {
                    shape.ColorTo = Color.FromArgb(int.Parse(xmlReader.Value), shape.ColorTo);
                }
            }

            xmlReader.Read();
        }

        // This moves past the end element so the caller continues with the next node.
        xmlReader.Read();
    }

    private void ReadShapeElement(XmlReader xmlReader, XlsShape shape, RelationsCollection relations, string itemPath, ChartContext context, List<string> names, Dictionary<string, object> values)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException("xmlReader");
        }

        if (shape == null)
        {
            throw new ArgumentNullException("");
        }

        if (relations == null)
        {
            throw new ArgumentNullException("");
        }

        if (itemPath == null)
        {
            throw new ArgumentNullException("");
        }

        if (context == null)
        {
            throw new ArgumentNullException("");
        }

        if (names == null)
        {
            throw new ArgumentNullException("");
        }

        if (xmlReader.LocalName != "")
        {
            throw new XmlException("");
        }

        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                // Children are dispatched by local name. Any unrecognised element throws, so one
                // unexpected child fails the whole read.
                string name = xmlReader.LocalName;
                if (name == null)
                {
                    throw new XmlException("");
                }

                if (name == "")
                {
                    ReadShapeContent(xmlReader, shape, relations, itemPath, context, names, values);
                }
                else if (name == "ClientData")
                {
                    SkipUnknownShape(xmlReader, shape);
                }
                else if (name == "")
                {
                    ReadHyperlinkRelation(xmlReader, shape, relations, itemPath, context, names, values);
                }
                else
                {
                    throw new XmlException("");
                }
            }
            else
            {
                // Non-element nodes such as whitespace or comments are skipped.
                xmlReader.Skip();
            }
        }

        // This consumes the end element of the shape element.
        xmlReader.Read();
    }

    /// <summary>
    /// Confirms the reader is on a ClientData element and skips it together with its content. The
    /// shape argument is only null-checked.
    /// </summary>
    private static void SkipUnknownShape(XmlReader xmlReader, XlsShape shape)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException("xmlReader");
        }

        if (shape == null)
        {
            throw new ArgumentNullException("");
        }

        if (xmlReader.LocalName != "ClientData")
        {
            throw new XmlException("");
        }

        xmlReader.Skip();
    }

    internal static void ReadShapeContent(XmlReader xmlReader, XlsShape shape, RelationsCollection relations, string itemPath, ChartContext context, List<string> names, Dictionary<string, object> values)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException("xmlReader");
        }

        if (shape == null)
        {
            throw new ArgumentNullException("");
        }

        if (xmlReader.LocalName != "")
        {
            throw new XmlException("");
        }

        // Visible starts as true, and the last attribute inverts its parsed value. A value of
        // "true" or "1" hides the shape, and values other than true, false, 1 or 0 make XmlConvert
        // throw FormatException.
        shape.Visible = true;
        if (xmlReader.MoveToAttribute(""))
        {
            // XmlConvert.ToInt32 throws FormatException when the text is not an integer.
            shape.ShapeId = XmlConvert.ToInt32(xmlReader.Value);
        }

        if (xmlReader.MoveToAttribute(""))
        {
            shape.Name = xmlReader.Value;
        }

        if (xmlReader.MoveToAttribute(""))
        {
            shape.AlternativeText = xmlReader.Value;
        }

        if (xmlReader.MoveToAttribute(""))
        {
            shape.Visible = !XmlConvert.ToBoolean(xmlReader.Value);
        }

        // The element is re-selected before IsEmptyElement is tested, because that test is
        // meaningless on an attribute.
        xmlReader.MoveToElement();
        // Here the attributes have been read and the children are skipped unprocessed. When called
        // from ReadShapeElement, relations is never null, so only an empty element takes this
        // path.
        if (relations == null || xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                string name = xmlReader.LocalName;
                if (name == null)
                {
                    throw new XmlException("");
                }

                if (name == "")
                {
                    ReadHyperlinkRelation(xmlReader, shape, relations, itemPath, context, names, values);
                }
                else if (name == "ClientData")
                {
                    SkipUnknownShape(xmlReader, shape);
                }
                else if (name == "")
                {
                    // ReadOuterXml returns the element's markup with its content and already moves
                    // past it, so no extra Read is needed. The markup is stored as raw text under
                    // a fixed key.
                    string outerXml = xmlReader.ReadOuterXml();
                    shape.dvm.Add("", outerXml);
                }
                else
                {
                    throw new XmlException("");
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }

        // This consumes the end element so the caller's loop sees the next sibling.
        xmlReader.Read();
    }
}
