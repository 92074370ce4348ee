/*
 * Copies the attributes of the XML element the reader is positioned on into a CellFormat3, with
 * one method each for alignment, font, pattern fill and a looked-up string value. Each method
 * first rejects null arguments and returns at once when the element has no attributes. It then
 * probes a fixed sequence of attributes with MoveToAttribute and converts each value it finds.
 * Afterwards it moves the reader back to the element and, when format.kzq() yields zero, passes
 * false to one setter on the format.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PageBreakReader : XlsObject
{
    /// <summary>
    /// Reads the alignment attributes of the current element into the format.
    /// </summary>
    private void ReadAlignment(XmlReader reader, CellFormat3 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",6));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",6));
        }
        // An element with no attributes leaves the format untouched, and the closing kzq() check
        // is skipped as well.
        if (reader.AttributeCount == 0)
        {
            return;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",6), RecordTableEnumerator.b("",6)))
        {
            // TryParse leaves pos at 0.0 when the text is not a number, so an unreadable value
            // stores a rotation of 0 rather than throwing.
            double pos = 0.0d;
            double.TryParse(reader.Value, out pos);
            int rotate;
            // Negative angles are shifted, not kept. For example, pos = -45 gives 90 - (-45) =
            // 135, while pos = 30 stays 30. The cast to int truncates fractions, so 30.7 becomes
            // 30.
            if (pos < 0.0d)
                rotate = (int)(90.0d - pos);
            else
                rotate = (int)pos;
            format.kzm(rotate);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",6), RecordTableEnumerator.b("",6)))
        {
            // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" and throws
            // FormatException for anything else, as do the other boolean attributes below.
            format.__n19581e27de7ced00ff1ce50b(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",6), RecordTableEnumerator.b("",6)))
        {
            format.__nef2d127de37b942baad06145(XmlConvert.ToInt32(reader.Value));
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",6), RecordTableEnumerator.b("",6)))
        {
            // Enum.Parse ignores case here but throws for a name that is not a ReadingOrderType
            // member.
            format.__n5feceb66ffc86f38d952786c((ReadingOrderType)Enum.Parse(typeof(ReadingOrderType), reader.Value, true));
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",6), RecordTableEnumerator.b("",6)))
        {
            format.__n2c624232cdd221771294dfbb(XmlConvert.ToBoolean(reader.Value));
        }

        // This attribute is checked after the rotation attribute, so when it is true the 255
        // passed to kzm replaces any rotation stored above.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("",6), RecordTableEnumerator.b("",6)))
        {
            if (XmlConvert.ToBoolean(reader.Value))
            {
                format.kzm(255);
            }
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",6), RecordTableEnumerator.b("",6)))
        {
            format.__n5feceb66ffc86f38d952786c(HorizontalAlignMap[reader.Value]);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",6), RecordTableEnumerator.b("",6)))
        {
            format.__n5feceb66ffc86f38d952786c(VerticalAlignMap[reader.Value]);
        }

        // MoveToAttribute leaves the reader on an attribute, so returning to the element lets the
        // caller continue reading from the element itself.
        reader.MoveToElement();
        if ((int)format.kzq() == 0)
        {
            format.__n6b51d431df5d7f141cbececc(false);
        }
    }

    /// <summary>
    /// Reads the font attributes of the current element and assigns the font to the format.
    /// </summary>
    private void ReadFont(XmlReader reader, CellFormat3 format)
    {
        IFont font = null;
        XlsFont fontSrc = null;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",15));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",15));
        }
        if (reader.AttributeCount == 0)
        {
            return;
        }
        // The new font is bound to the collection that the format's owner exposes as InnerFonts.
        // It is only stored there by one of the two branches at the end.
        font = new XlsFont(ReservedHandle, format.__nf369cb89fc627e668987007d().InnerFonts);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            font.IsBold = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            font.Color = ParseColor(reader.Value);
        }

        // A font with no name attribute falls back to a fixed default name instead of staying
        // unset.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            font.FontName = reader.Value;
        }
        else
        {
            font.FontName = RecordTableEnumerator.b("",15);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            font.IsItalic = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            ((XlsFont)font).MacOSOutlineFont = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            ((XlsFont)font).MacOSShadow = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            // The size is parsed as a double and truncated, so 10.5 becomes 10.
            font.Size = (int)XmlConvert.ToDouble(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            font.IsStrikethrough = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            font.Underline = (FontUnderlineType)Enum.Parse(typeof(FontUnderlineType), reader.Value, true);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            // ApplyFontScript may return a different font, so the result replaces the local
            // reference used below.
            font = ApplyFontScript(font, reader.Value);
        }

        // When kzs() is nonzero, the font is added to InnerFonts and the format records the index
        // of the font that Add returns. When it is zero, no font is added: the parsed settings are
        // copied over the first font in the collection, and the format takes that font's index.
        if (format.kzs() != 0)
        {
            font = format.__nf369cb89fc627e668987007d().InnerFonts.Add(font);
            format.kzi(((IInternalFont)font).Index);
        }
        else
        {
            fontSrc = (XlsFont)font;
            fontSrc.CopyTo((XlsFont)format.__nf369cb89fc627e668987007d().InnerFonts[0]);
            format.kzi(((IInternalFont)format.__nf369cb89fc627e668987007d().InnerFonts[0]).Index);
        }

        reader.MoveToElement();
        if ((int)format.kzq() == 0)
        {
            format.__ne629fa6598d732768f7c726b(false);
        }
    }

    /// <summary>
    /// Reads the fill pattern and its colors from the current element.
    /// </summary>
    private void ReadPatternFill(XmlReader reader, CellFormat3 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",7));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",7));
        }
        if (reader.AttributeCount == 0)
        {
            return;
        }

        // The same kzm and kzi setters used for alignment and font are called here with ParseColor
        // results for the two fill colors.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("",7), RecordTableEnumerator.b("",7)))
        {
            format.kzm(ParseColor(reader.Value));
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",7), RecordTableEnumerator.b("",7)))
        {
            format.kzi(ParseColor(reader.Value));
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",7), RecordTableEnumerator.b("",7)))
        {
            // Array.IndexOf returns -1 for a name not in WorksheetXmlWriter3.Names2, and that -1
            // is cast to ExcelPatternType unchanged. A match yields its position in the array.
            format.__n5feceb66ffc86f38d952786c((ExcelPatternType)Array.IndexOf(WorksheetXmlWriter3.Names2, reader.Value));
        }

        reader.MoveToElement();
        if ((int)format.kzq() == 0)
        {
            format.kzm(false);
        }
    }

    /// <summary>
    /// Reads a value from the current element, translating it through the lookup table when known.
    /// </summary>
    private void ReadMappedValue(XmlReader reader, CellFormat3 format)
    {
        string value = null;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",14));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",14));
        }
        // The default string is assigned before the attribute check, so even an element without
        // attributes replaces whatever value the format held.
        format.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("",14));
        if (reader.AttributeCount == 0)
        {
            return;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("",14), RecordTableEnumerator.b("",14)))
        {
            value = reader.Value;
            // Values found as keys in acyy are translated, and any other value is stored exactly
            // as read.
            if (acyy.ContainsKey(value))
            {
                value = acyy[value];
            }
            format.__n5feceb66ffc86f38d952786c(value);
        }

        // Unlike the other methods, this check runs before the reader is moved back to the
        // element.
        if ((int)format.kzq() == 0)
        {
            format.__n4a44dc15364204a80fe80e90(false);
        }
        reader.MoveToElement();
    }
}
