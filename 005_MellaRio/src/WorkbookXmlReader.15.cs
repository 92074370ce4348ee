/*
 * Reads cell formatting from XML into CellFormat2 and CellFormat3 objects: alignment and
 * protection child elements, boolean flag attributes with optional defaults, and attributes that
 * index shared lists of number formats, fills and border collections. ReadAlignment walks the
 * children of the current element and sends "cols" elements to ReadAlignmentAttributes and "guid"
 * elements to ReadCellProtection, and both of those read attributes only. ReadStyleIndexes
 * resolves indexes into the lists it is given, then hands fills to ApplyFill and border
 * collections to WriteBorders, which uses IsBorderDifferent to decide which edges to copy. The
 * lists must already be filled before ReadStyleIndexes runs, because it indexes them directly.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookXmlReader
{
    #region 反序列化方法
    private void ReadAlignment(XmlReader reader, CellFormat2 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (format == null)
        {
            throw new ArgumentNullException("cols");
        }
        // MoveToElement returns the reader from any attribute to its element so that
        // IsEmptyElement describes the element itself; an empty element has no children and leaves
        // the format unchanged.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Steps onto the first child node. The loop then stops at the first EndElement it meets,
        // which is taken to be the closing tag of this element.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                // Any child element other than "cols" or "guid" throws NotImplementedException
                // with its name. Text, whitespace and other non-element nodes are skipped.
                if (localName == "cols")
                {
                    ReadAlignmentAttributes(reader, format);
                }
                else if (localName == "guid")
                {
                    ReadCellProtection(reader, format);
                }
                else
                {
                    throw new NotImplementedException(reader.LocalName);
                }
            }
            // The called readers leave the reader on an attribute, and Read from an attribute
            // moves on to the node after the owning element, so the loop does not read the same
            // child twice.
            reader.Read();
        }
    }

    private void ReadAlignmentAttributes(XmlReader reader, CellFormat2 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        // Guards against being called on the wrong node, because every value below comes from
        // attributes of this element. Each attribute is optional, and a missing one leaves its
        // setting on the format unchanged.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "cols")
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute("pro"))
        {
            var value = reader.Value;
            // Enum.Parse ignores case and throws ArgumentException for an unknown name. The
            // XLSXHAlign result is cast to HorizontalAlignType by its numeric value.
            format.ᜀ((HorizontalAlignType)Enum.Parse(typeof(XLSXHAlign), value, true));
        }
        if (reader.MoveToAttribute("bold"))
        {
            // XmlConvert.ToByte throws a FormatException or OverflowException for text outside 0
            // to 255. The boolean attributes below accept "true", "false", "1" or "0".
            format.ᜀ(XmlConvert.ToByte(reader.Value));
        }
        if (reader.MoveToAttribute("protsig"))
        {
            format.ᜄ(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute("len"))
        {
            format.ᜋ(XmlConvert.ToUInt16(reader.Value));
        }
        if (reader.MoveToAttribute("hiddendata"))
        {
            format.ᜌ(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute("width"))
        {
            format.ᜁ(XmlConvert.ToUInt16(reader.Value));
        }
        if (reader.MoveToAttribute("dataType"))
        {
            format.ᜈ(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute("valOffset"))
        {
            var value = reader.Value;
            // The vertical alignment is read the same way as the horizontal one: it is parsed as
            // XLSXVAlign and cast to VerticalAlignType.
            format.ᜀ((VerticalAlignType)Enum.Parse(typeof(XLSXVAlign), value, true));
        }
    }

    private void ReadCellProtection(XmlReader reader, CellFormat2 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        // Reads the two optional protection flags from a "guid" element and rejects being called
        // on any other node.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "guid")
        {
            throw new XmlException("fgcolor");
        }
        if (reader.MoveToAttribute("autoChange"))
        {
            format.ᜂ(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute("markback"))
        {
            format.ᜎ(XmlConvert.ToBoolean(reader.Value));
        }
    }

    /// <summary>
    /// Each of the six flags follows one rule. If its attribute is present, the parsed value goes
    /// to a setter on format. If it is absent and defaultValue is not null, the default goes to a
    /// setter on the CellFormat2 returned by format.ᜑ(). With a null defaultValue, missing
    /// attributes change nothing.
    /// </summary>
    private void ReadBorderFlags(XmlReader reader, CellFormat3 format, bool? defaultValue)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        CellFormat2 cellFormat = format.ᜑ();
        if (reader.MoveToAttribute("type"))
        {
            format.ᜈ(XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            cellFormat.ᜍ(defaultValue.Value);
        }
        if (reader.MoveToAttribute("set"))
        {
            format.ᜊ(XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            cellFormat.ᜆ(defaultValue.Value);
        }
        if (reader.MoveToAttribute("lead"))
        {
            format.ᜉ(XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            cellFormat.ᜃ(defaultValue.Value);
        }
        if (reader.MoveToAttribute("distmode"))
        {
            format.ᜃ(XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            cellFormat.ᜁ(defaultValue.Value);
        }
        if (reader.MoveToAttribute("xscale"))
        {
            format.ᜍ(XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            cellFormat.ᜋ(defaultValue.Value);
        }
        if (reader.MoveToAttribute("showraw"))
        {
            format.ᜋ(XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            cellFormat.ᜅ(defaultValue.Value);
        }
    }

    private void ReadStyleIndexes(XmlReader reader, CellFormat3 format, List<int> formatIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        if (formatIndexes == null)
        {
            throw new ArgumentNullException("formatIndexes");
        }
        if (fills == null)
        {
            throw new ArgumentNullException("fills");
        }
        if (borders == null)
        {
            throw new ArgumentNullException("borders");
        }
        CellFormat2 cellFormat = format.ᜑ();
        // "id" indexes formatIndexes, and the stored int is cast to ushort. An index outside the
        // list throws ArgumentOutOfRangeException.
        if (reader.MoveToAttribute("id"))
        {
            int formatIndex = XmlConvert.ToInt32(reader.Value);
            cellFormat.ᜉ((ushort)formatIndexes[formatIndex]);
        }
        // The "font" attribute value is used as an index into the fills list, and that fill is
        // applied through ApplyFill.
        if (reader.MoveToAttribute("font"))
        {
            int fillIndex = XmlConvert.ToInt32(reader.Value);
            XlsFill fill = fills[fillIndex];
            ApplyFill(fill, format);
        }
        if (reader.MoveToAttribute("border"))
        {
            int borderIndex = XmlConvert.ToInt32(reader.Value);
            // An index equal to Count is moved to the last entry. For example, with 3 collections,
            // an index of 3 reads borders[2], while 4 still throws.
            if (borderIndex == borders.Count)
            {
                borderIndex = borders.Count - 1;
            }
            XlsBordersCollection bordersCollection = borders[borderIndex];
            WriteBorders(bordersCollection, format);
        }
    }

    /// <summary>
    /// Each side is copied only if the collection has a border for it and either
    /// format.__n72e339a6c48df2d7f70e5ceb() returns true or IsBorderDifferent reports a change. A
    /// copy sets the ᜊ(true) flag, writes the colour through the side's colour object and sets that
    /// side's line style.
    /// </summary>
    private void WriteBorders(XlsBordersCollection borders, CellFormat3 format)
    {
        if (borders == null)
        {
            throw new ArgumentNullException("borders");
        }
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        IBorder border = borders[BordersLineType.EdgeLeft];
        if (border != null && (format.__n72e339a6c48df2d7f70e5ceb() || IsBorderDifferent(border, format.ᝅ(), format.ᝉ())))
        {
            format.ᜊ(true);
            format.ᝅ().ᜀ(border.OColor, true);
            format.ᜀ(border.LineStyle);
        }
        border = borders[BordersLineType.EdgeRight];
        if (border != null && (format.__n72e339a6c48df2d7f70e5ceb() || IsBorderDifferent(border, format.__nf3641ade59f69797afa199e8(), format.ᜫ())))
        {
            format.ᜊ(true);
            format.__nf3641ade59f69797afa199e8().ᜀ(border.OColor, true);
            format.ᜂ(border.LineStyle);
        }
        border = borders[BordersLineType.EdgeTop];
        if (border != null && (format.__n72e339a6c48df2d7f70e5ceb() || IsBorderDifferent(border, format.__n69c78427b02d2df401a01d7b(), format.__n7d47d6f177ecfcc035affa0d())))
        {
            format.ᜊ(true);
            format.__n69c78427b02d2df401a01d7b().ᜀ(border.OColor, true);
            format.ᜄ(border.LineStyle);
        }
        border = borders[BordersLineType.EdgeBottom];
        if (border != null && (format.__n72e339a6c48df2d7f70e5ceb() || IsBorderDifferent(border, format.ᜡ(), format.ᜍ())))
        {
            format.ᜊ(true);
            format.ᜡ().ᜀ(border.OColor, true);
            format.ᜅ(border.LineStyle);
        }
        // Both diagonals share the colour object from format.ᜟ() but are compared against
        // different line style getters. When both diagonals are copied, DiagonalUp runs last, so
        // its colour is the one that remains.
        border = borders[BordersLineType.DiagonalDown];
        if (border != null)
        {
            if (format.__n72e339a6c48df2d7f70e5ceb() || IsBorderDifferent(border, format.ᜟ(), format.__n8b3ded6986c981496ff2e029()))
            {
                format.ᜊ(true);
                format.ᜟ().ᜀ(border.OColor, true);
                format.ᜁ(border.LineStyle);
            }
            // The diagonal visibility flag is applied whenever the diagonal border exists, even if
            // its colour and style matched and were not copied.
            format.ᜄ(border.ShowDiagonalLine);
        }
        border = borders[BordersLineType.DiagonalUp];
        if (border != null)
        {
            if (format.__n72e339a6c48df2d7f70e5ceb() || IsBorderDifferent(border, format.ᜟ(), format.__nd1d331877692f8f41256dc49()))
            {
                format.ᜊ(true);
                format.ᜟ().ᜀ(border.OColor, true);
                format.ᜃ(border.LineStyle);
            }
            format.ᜀ(border.ShowDiagonalLine);
        }
    }

    /// <summary>
    /// Compares the colour type first, then the colour value, then the line style, and returns true
    /// at the first mismatch. For example, equal colours with Thin versus Medium styles give true,
    /// and all three equal give false.
    /// </summary>
    private static bool IsBorderDifferent(IBorder border, OColor color, LineStyleType lineStyle)
    {
        var localoColor = border.OColor;
        if (localoColor.ColorType != color.ColorType)
        {
            return true;
        }
        if (localoColor.Value != color.Value)
        {
            return true;
        }
        return border.LineStyle != lineStyle;
    }
    #endregion 反序列化方法
}
