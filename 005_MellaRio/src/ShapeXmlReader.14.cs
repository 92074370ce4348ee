/*
 * Reads the picture parts of a DrawingML shape from an XmlReader into spreadsheet shape objects:
 * crop offsets, fill and from colors, and the non-visual properties of a picture. Each reader
 * checks that it is positioned on its expected element and throws XmlException otherwise. Callers
 * depend on how each method leaves the reader, which is usually past the element it handled,
 * because the parent loops only move forward through the calls they make. ReadShapeProperties
 * sends cNvPr to ReadShapeElement, extLst to ReadShapeAnchor and hlinkClick to ReadShapeHyperlink,
 * and ReadShapeElement handles its own hlinkClick, extLst and decorative children the same way.
 */
using System;
using MellaRio;
using System.Drawing; 

partial class ShapeXmlReader
{
    void ReadCropOffsets(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape)
    {
        string text;
        double num;

        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }

        if (shape == null)
        {
            throw new System.ArgumentNullException("shape");
        }

        if (!(reader.LocalName == "srcRect"))
        {
throw new System.Xml.XmlException("UnknownTag");
        }

        // Each side is parsed as a double and truncated to int, so "1500.7" gives 1500. A missing
        // or unparsable attribute leaves that offset unchanged. TryParse uses the current culture.
        text = reader.GetAttribute("l", "");
        if (double.TryParse(text, out num))
        {
            shape.CropLeftOffset = (int)num;
        }

        text = reader.GetAttribute("t", "");
        if (double.TryParse(text, out num))
        {
            shape.CropTopOffset = (int)num;
        }

        text = reader.GetAttribute("r", "");
        if (double.TryParse(text, out num))
        {
            shape.CropRightOffset = (int)num;
        }

        text = reader.GetAttribute("b", "");
        if (double.TryParse(text, out num))
        {
            shape.CropBottomOffset = (int)num;
        }
        // Skip moves past srcRect and any children, so the caller resumes at the next sibling.
        reader.Skip();
    }

    void ReadBitmapShape(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape)
    {
        string empty;

        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }

        if (shape == null)
        {
            throw new System.ArgumentNullException("shape");
        }

        if (reader.LocalName != "fill")
        {
            throw new System.Xml.XmlException("InvalidXml");
        }

        // An empty fill element sets nothing, and the reader stays on it.
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            // Any srgbClr child is treated as the target color, so false routes it to ColorTo.
            // Other child elements are passed over one node at a time.
            if ((empty = reader.LocalName) != null && empty == "srgbClr")
            {
                ReadColorRange(reader, shape, false);
            }

            // This Read advances past whatever node the branch above left the reader on.
            reader.Read();
        }
    }

    void ReadBitmapColors(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape)
    {
        string empty;

        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }

        if (shape == null)
        {
            throw new System.ArgumentNullException("shape");
        }

        if (reader.LocalName != "clrFrom")
        {
            throw new System.Xml.XmlException("InvalidXml");
        }

        reader.Read();

        // The loop stops at the first end tag it reaches, which for well-formed input is the end
        // of clrFrom. The reader is left on that end tag.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            if ((empty = reader.LocalName) != null && empty == "srgbClr")
            {
                // Here true routes the color to ColorFrom.
                ReadColorRange(reader, shape, true);
            }

            reader.Read();
        }
    }

    void ReadColorRange(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape, bool isFromColor)
    {
        Color color;
        string empty;

        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }

        if (shape == null)
        {
            throw new System.ArgumentNullException("shape");
        }

        if (reader.LocalName != "srgbClr")
        {
            throw new System.Xml.XmlException("InvalidXml");
        }

        // If there is no val attribute, the target receives default(Color), not the earlier value.
        color = default(Color);
        if (reader.MoveToAttribute("val"))
        {
            // val holds hex digits without a leading hash. For example, val "FF0000" becomes
            // "#FF0000", which FromHtml reads as red.
            color = System.Drawing.ColorTranslator.FromHtml("#" + reader.Value);
        }

        if (isFromColor)
        {
            shape.ColorFrom = color;
        }
        else
        {
            shape.ColorTo = color;
        }

        // MoveToElement returns from the attribute to srgbClr, so that IsEmptyElement and the loop
        // test the element itself.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
        {
            // An empty srgbClr is not advanced here, and the caller's own Read moves past it.
            return;
        }

        // The first iteration sees srgbClr itself, which matches no child name and is simply read
        // past.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            if ((empty = reader.LocalName) != null && empty == "alphaModFix" && reader.MoveToAttribute("amt"))
            {
                // The amt value becomes the alpha of ColorTo whichever color was set above.
                // int.Parse throws on non-integer text, and FromArgb throws on values outside 0 to
                // 255.
                shape.ColorTo = System.Drawing.Color.FromArgb(int.Parse(reader.Value), shape.ColorTo);
            }

            reader.Read();
        }

        // This consumes the srgbClr end tag.
        reader.Read();
    }

    void ReadShapeProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string worksheetLocation, ChartDataRecords drawingTransform, System.Collections.Generic.List<string> unusedExternalIds, System.Collections.Generic.Dictionary<string, object> formattingInfo)
    {
        string empty;

        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }

        if (shape == null)
        {
            throw new System.ArgumentNullException("shape");
        }

        if (relations == null)
        {
throw new System.ArgumentNullException("relations");
        }

        if (worksheetLocation == null)
        {
throw new System.ArgumentNullException("worksheetLocation");
        }

        if (drawingTransform == null)
        {
throw new System.ArgumentNullException("drawingTransform");
        }

        if (unusedExternalIds == null)
        {
throw new System.ArgumentNullException("unusedExternalIds");
        }

        if (reader.LocalName != "nvPicPr")
        {
throw new System.Xml.XmlException("UnknownTag");
        }

        reader.Read();

        // Every branch must move the reader past its element, or this loop would not progress. The
        // helpers called here do that with Skip, ReadOuterXml or a final Read.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if ((empty = reader.LocalName) == null)
            {
                throw new System.Xml.XmlException("UnknownTag");
            }

            if (empty == "cNvPr")
            {
                ReadShapeElement(reader, shape, relations, worksheetLocation, drawingTransform, unusedExternalIds, formattingInfo);
            }
            else if (empty == "extLst")
            {
                ReadShapeAnchor(reader, shape);
            }
            else if (empty == "hlinkClick")
            {
                ReadShapeHyperlink(reader, shape, relations, worksheetLocation, drawingTransform, unusedExternalIds, formattingInfo);
            }
            else
            {
                // Any unexpected child element aborts the whole read, not just this shape.
                throw new System.Xml.XmlException("UnknownTag");
            }
        }

        // This consumes the nvPicPr end tag.
        reader.Read();
    }

    private static void ReadShapeAnchor(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }

        if (shape == null)
        {
            throw new System.ArgumentNullException("shape");
        }

        if (reader.LocalName != "extLst")
        {
            throw new System.Xml.XmlException("UnknownTag");
        }

        // The extension list is discarded whole, and the shape is not modified.
        reader.Skip();
    }

    internal static void ReadShapeElement(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string worksheetLocation, ChartDataRecords drawingTransform, System.Collections.Generic.List<string> unusedExternalIds, System.Collections.Generic.Dictionary<string, object> formattingInfo)
    {
        string empty;

        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }

        if (shape == null)
        {
            throw new System.ArgumentNullException("shape");
        }

        if (!(reader.LocalName == "cNvPr"))
        {
throw new System.Xml.XmlException("UnknownTag");
        }

        if (reader.MoveToAttribute("id"))
        {
            // XmlConvert.ToInt32 throws FormatException on non-numeric text rather than leaving
            // the id unchanged.
            shape.ShapeId = System.Xml.XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("name"))
        {
            shape.Name = reader.Value;
        }

        // XmlConvert.ToBoolean accepts "true", "false", "1" and "0". For example, hidden="1" gives
        // Visible false, and an absent attribute gives Visible true.
        if (reader.MoveToAttribute("hidden"))
        {
            shape.Visible = !System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        else
        {
            shape.Visible = true;
        }

        if (reader.MoveToAttribute("descr"))
        {
            shape.AlternativeText = reader.Value;
        }

        // Returning to the element is required before the IsEmptyElement test and Skip, which act
        // on the current node.
        reader.MoveToElement();

        // With no relations, children such as hyperlinks are not read, and Skip passes over the
        // whole cNvPr subtree.
        if (relations == null || reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if ((empty = reader.LocalName) == null)
            {
                throw new System.Xml.XmlException("UnknownTag");
            }

            if (empty == "hlinkClick")
            {
                ReadShapeHyperlink(reader, shape, relations, worksheetLocation, drawingTransform, unusedExternalIds, formattingInfo);
            }
            else if (empty == "extLst")
            {
                ReadShapeAnchor(reader, shape);
            }
            else if (empty == "decorative")
            {
                // ReadOuterXml returns the element's markup and also advances past it, which keeps
                // the loop moving.
                string text = reader.ReadOuterXml();
                shape.dut.Add("decorative", text);
            }
            else
            {
                throw new System.Xml.XmlException("UnknownTag");
            }
        }

        // This consumes the cNvPr end tag, so ReadShapeProperties continues with the next sibling.
        reader.Read();
    }

}
