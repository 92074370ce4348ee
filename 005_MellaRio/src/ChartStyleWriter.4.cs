/*
 * Writes parts of a chart or cell style as XML through the shared xmlWriter, taking values from an
 * AttributeRecord, an ArrayDecoder, a FontInfo4 and the workbook object. Each writer method opens
 * one element, adds attributes, many of them only when the source value is non-zero or non-empty,
 * and closes that element before returning, so callers can call them one after another inside an
 * enclosing element. ToHexColor turns colors into "#rrggbb" text, SpreadsheetTextHelper converts
 * lengths, and a position fraction becomes a percentage stop. WriteRowFormat and
 * WriteSummaryFormat nest the output of WriteSourceDetails and WriteValueElement inside their own
 * element.
 */
using System;
using System.Text;
using System.Drawing;

internal partial class ChartStyleWriter
{
   /// <summary>
   /// Writes one "a" element whose first attribute is ResolveArgumentText for the record with the
   /// alternate form off. The four-argument overload differs in its element name, in passing
   /// useAlternate, and in how it writes the decoder's pattern.
   /// </summary>
   private void WriteFill(Color color, AttributeRecord record, ArrayDecoder decoder)
    {
        double length;
        double size;
        Color lcolor;
        Color rcolor;
        string stop;
        double pos;

        xmlWriter.WriteStartElement("a");
        xmlWriter.WriteAttributeString("x", "x", null, ResolveArgumentText(record, false));
        length = record.argk();

        // A zero length writes no size attribute. Any other length is converted using the
        // workbook's rpr() value and written with a suffix.
        if (length != 0)
        {
            size = SpreadsheetTextHelper.ConvertPixelsToCentimeters(workbook.rpr(), length);
            xmlWriter.WriteAttributeString("x", "x", null, size.ToString() + "x");
        }

        if (record.argv())
        {
            lcolor = record.argc();

            // argc() is called three times here. The first two results only decide whether the
            // attribute is written, and a fresh argc() call supplies the value that is written.
            if (lcolor.Name != null)
            {
                rcolor = record.argc();

                if (!rcolor.IsEmpty)
                {
                    xmlWriter.WriteAttributeString("x", "x", null, ToHexColor(record.argc()));
                }
            }
        }

        if (!color.IsEmpty)
        {
            xmlWriter.WriteAttributeString("dist", "dist", null, ToHexColor(color));
        }

        if (decoder != null)
        {
            // The pattern is written only when bbfa() is non-zero and a color was given. Otherwise
            // a fixed "q" attribute takes its place, and neither is written when the decoder is
            // null.
            if (decoder.bbfa() != 0 && !color.IsEmpty)
            {
                xmlWriter.WriteAttributeString("dir", "dir", null, StyleConverter.FormatFillPattern(decoder.bbfa()));
            }
            else
            {
                xmlWriter.WriteAttributeString("q", "q", null, "q");
            }
        }

        pos = record.argf();

        if (pos != 0)
        {
            // Stores the complement of the position as a percentage, for example pos 0.25 gives (1
            // - 0.25) * 100 = 75, so "75%". The same text fills both attributes. A position of
            // zero writes neither.
            stop = ((1 - pos) * 100) + "%";

            xmlWriter.WriteAttributeString("x", "x", null, stop);
            xmlWriter.WriteAttributeString("x", "x", null, stop);
        }

        xmlWriter.WriteEndElement();
    }

   private void WriteFill(Color color, AttributeRecord record, ArrayDecoder decoder, bool useAlternate)
    {
        double length;
        double size;
        Color lcolor;
        Color rcolor;
        string stop;
        double pos;

        xmlWriter.WriteStartElement("x");
        xmlWriter.WriteAttributeString("x","x" , null, ResolveArgumentText(record, useAlternate));
        length = record.argk();

        if (length != 0)
        {
            size = SpreadsheetTextHelper.ConvertPixelsToCentimeters(workbook.rpr(), length);
            xmlWriter.WriteAttributeString("x", "x", null, size.ToString() + "x");
        }

        if (record.argv())
        {
            lcolor = record.argc();

            if (lcolor.Name != null)
            {
                rcolor = record.argc();

                if (!rcolor.IsEmpty)
                {
                    xmlWriter.WriteAttributeString("Q","Q", null, ToHexColor(record.argc()));
                }
            }
        }

        if (!color.IsEmpty)
        {
            xmlWriter.WriteAttributeString("q", "q", null, ToHexColor(color));
        }

        if (decoder != null)
        {
            // Unlike the three-argument overload, the pattern is written whenever a decoder is
            // supplied, even when bbfa() is zero or the color is empty.
            xmlWriter.WriteAttributeString("x","x", null, StyleConverter.FormatFillPattern(decoder.bbfa()));
        }

        pos = record.argf();

        if (pos != 0)
        {
            // Uses the same complement arithmetic as the other overload, for example 0.25 gives
            // "75x". Double-to-string conversion follows the current culture.
            stop = ((1 - pos) * 100) + "x";

            xmlWriter.WriteAttributeString("x","x", null, stop);
            xmlWriter.WriteAttributeString("w","w", null, stop);
        }

        xmlWriter.WriteEndElement();
    }

   /// <summary>
   /// Formats R, G and B each in base 16, lowercase, padded to two digits, and drops alpha. For
   /// example R=255, G=8, B=0 gives "#ff0800".
   /// </summary>
   private string ToHexColor(Color color)
    {          
        string s1 = Convert.ToString(color.R, 16).PadLeft(2,'0');
        string s2 = Convert.ToString(color.G, 16).PadLeft(2, '0');
        string s3 = Convert.ToString(color.B, 16).PadLeft(2, '0');

        StringBuilder builder = new StringBuilder();
        builder.Append("#");
        builder.Append(s1);
        builder.Append(s2);
        builder.Append(s3);

        return builder.ToString();
    }

   /// <summary>
   /// Writes the font's color from xrj() and its text from xrd(). It then adds fixed attribute
   /// groups when xqs() or xqr() is true or when xrc() is ColorKind.fXPath, and ends with the
   /// size-like value from xrg().
   /// </summary>
   private void WriteFontStyle(FontInfo4 font)
    {
        string stop;

        xmlWriter.WriteStartElement("x");
        xmlWriter.WriteAttributeString("x","x",  null, ToHexColor(font.xrj()));
        xmlWriter.WriteAttributeString("x","x", null, font.xrd());

        if (font.xqs())
        {
            xmlWriter.WriteAttributeString("x","x" , null, "x");
            xmlWriter.WriteAttributeString("x","x", null, "x");
            xmlWriter.WriteAttributeString("x", "x", null, "x");
        }

        if (font.xqr())
        {
            xmlWriter.WriteAttributeString("x","x", null , "x" );
            xmlWriter.WriteAttributeString("x","x" , null, "x");
            xmlWriter.WriteAttributeString("x","x", null, "x");
        }

        if (font.xrc() == ColorKind.fXPath)
        {
            xmlWriter.WriteAttributeString("x","x",null, "x");
            xmlWriter.WriteAttributeString("x","x",null, "x");
        }

        // One string built from xrg() is reused for all three attributes.
        stop = font.xrg() + "x"; 
        xmlWriter.WriteAttributeString("x", "x", null, stop);
        xmlWriter.WriteAttributeString("w","w", null, stop);
        xmlWriter.WriteAttributeString("x","x", null, stop);

        xmlWriter.WriteEndElement();
    }

   private void WriteStyleFlags()
    {
        bool flag;

        this.xmlWriter.WriteStartElement("x");
        // Only these three rpx() values get the builtin attribute.
        if (this.workbook.rpx() == TokenKind5.WzIstd_BodyText
            || this.workbook.rpx() == TokenKind5.WzIstd_FollowedHyperlink
            || this.workbook.rpx() == TokenKind5.WzIstd_KnownBad)
        {
            this.xmlWriter.WriteAttributeString("builtin", "builtin", null, "x");
        }
        // The chartKind tests are independent of each other, so several attributes can appear
        // together. IsInputMode is the exception and is consulted only when IsKnownCode is false.
        if (SpreadsheetTextHelper.IsAltCode(this.chartKind))
        {
            this.xmlWriter.WriteAttributeString("qAbcdSecurity", "qAbcdSecurity", null, "0x0190");
        }
        if (SpreadsheetTextHelper.IsHiddenCode(this.chartKind))
        {
            this.xmlWriter.WriteAttributeString("x", "x", null, "x");
        }
        if (SpreadsheetTextHelper.IsVisibleMode(this.chartKind))
        {
            this.xmlWriter.WriteAttributeString("x", "x", null, "x");
            this.xmlWriter.WriteAttributeString("x", "x", null, "x");
        }
        if (SpreadsheetTextHelper.IsKnownCode(this.chartKind))
        {
            this.xmlWriter.WriteAttributeString("x", "x", null, "x");
        }
        else if (SpreadsheetTextHelper.IsInputMode(this.chartKind))
        {
            this.xmlWriter.WriteAttributeString("x", "x", null, "x");
        }
        // These two attributes are written on every call, whatever chartKind holds.
        this.xmlWriter.WriteAttributeString("x", "x", null, "x");
        this.xmlWriter.WriteAttributeString("x", "x", null, "x");

        if (this.workbook.rrq())
        {
            this.xmlWriter.WriteAttributeString("hidden", "hidden", null, "x");
            flag = this.workbook.rqr();
            // bool.ToString gives "True" or "False", and lowering it yields "true" or "false".
            this.xmlWriter.WriteAttributeString("x", "x", null, flag.ToString().ToLower());
        }
        this.xmlWriter.WriteEndElement();

        return;
    }
    
   /// <summary>
   /// Attributes are written before WriteSourceDetails runs, because XmlWriter cannot add
   /// attributes to an element once child content has started. The value element from rqe() then
   /// follows inside the same element.
   /// </summary>
   private void WriteRowFormat(CellFormatSource source)
    {
        this.xmlWriter.WriteStartElement("");
        if (SpreadsheetTextHelper.IsSpecialCode(this.workbook.rpx()))
        {
            this.xmlWriter.WriteAttributeString("", "", null, source.tzh() ? "" : "");
        }
        else
        {
            this.xmlWriter.WriteAttributeString("", "", null, source.tzh() ? "" : "");
        }
        this.WriteSourceDetails(source);
        this.WriteValueElement(this.workbook.rqe());
        this.xmlWriter.WriteEndElement();

        return;
    }

   private void WriteSummaryFormat(CellFormatSource source)
    {

        this.xmlWriter.WriteStartElement("");
        // Works like WriteRowFormat without the rpx() branch, and it takes its value element from
        // rqf() instead of rqe().
        this.xmlWriter.WriteAttributeString("", "", null, source.tzh() ? "" : "");
        this.WriteSourceDetails(source);
        this.WriteValueElement(this.workbook.rqf());
        this.xmlWriter.WriteEndElement();

        return;
    }
}
