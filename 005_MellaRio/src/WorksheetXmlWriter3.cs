/*
 * Writes a cell format to an XmlWriter as a "cellStyle" element. The element always has an xfId
 * attribute, may have a name or a numFmtId attribute, and then has one child element for each part
 * the format reports as present. WriteCellStyle and WriteStyleElement follow the same steps, and
 * both pass the format to WriteStyleChildren. That method calls WriteFont, WriteAlignment and the
 * other child writers in a fixed order. Each child writer opens and closes its own element, so it
 * must be called while the parent cellStyle element is still open.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlWriter3 : BaseRecordWriter
{
    #region Methods
    private void WriteCellStyle(XmlWriter writer, CellFormat3 format)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (format == null)
        {
            throw new ArgumentNullException("sst");
        }

        writer.WriteStartElement("cellStyle");

        // True only when __n6b51d431df5d7f141cbececc() returns true and kzu() is nonzero; this
        // decides whether a numFmtId attribute is written.
        bool flag = format.__n6b51d431df5d7f141cbececc() && format.kzu() != 0;

        int xfId = format.__n3e1e967e9b793e908f8eae83();
        // An xfId of 0 is written as an empty value, not "0"; an xfId of 3 is written as "3".
        writer.WriteAttributeString("xfId", null, xfId != 0 ? "" + xfId : "");

        // The style name is looked up only when kzq() is 0 and no numFmtId is due, so one element
        // never carries both a name and a numFmtId.
        if (format.kzq() == 0 && !flag)
        {
            string strValue = null;

            MellaRio.Core.Spreadsheet.XlsStyle style;

            MellaRio.Core.Spreadsheet.Collections.XlsStylesCollection stylesv =
               (MellaRio.Core.Spreadsheet.Collections.XlsStylesCollection)format.__nf369cb89fc627e668987007d().Styles;
            // If GetByXFIndex finds nothing for kzs(), strValue stays null and no name attribute
            // is written.
            style = stylesv.GetByXFIndex(format.kzs());

            if (style != null)
            {
                strValue = style.Name;
            }

            // A null name and an empty name both count as length 0, so neither produces a name
            // attribute.
            if ((strValue?.Length ?? 0) > 0)
            {
                writer.WriteAttributeString("name", null, strValue);

                flag = false;
            }
        }

        if (flag)
        {
            // The kzu() value is written as plain decimal text.
            writer.WriteAttributeString("numFmtId", null, "" + format.kzu());
        }

        // Child elements follow all attributes because XmlWriter does not accept attributes once
        // child content has started.
        WriteStyleChildren(writer, format);

        writer.WriteEndElement();
    }


    /// <summary>
    /// Produces the same cellStyle output as WriteCellStyle for the same format.
    /// </summary>
    private void WriteStyleElement(XmlWriter writer, CellFormat3 format, List<CellFormat3> formats)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (format == null)
        {
            throw new ArgumentNullException("sst");
        }

        writer.WriteStartElement("cellStyle");

        bool includesFormat = format.__n6b51d431df5d7f141cbececc() && format.kzu() != 0;

        int parentId = format.__n3e1e967e9b793e908f8eae83();
        // Same rule as in WriteCellStyle: a parent id of 0 becomes an empty attribute value.
        string parentText = parentId == 0 ? "" : "" + parentId;
        writer.WriteAttributeString("xfId", null, parentText);

        bool lookUpName = format.kzq() == 0 && !includesFormat;
        if (lookUpName)
        {
            MellaRio.Core.Spreadsheet.Collections.XlsStylesCollection styles =
               (MellaRio.Core.Spreadsheet.Collections.XlsStylesCollection)format.__nf369cb89fc627e668987007d().Styles;
            MellaRio.Core.Spreadsheet.XlsStyle namedStyle = styles.GetByXFIndex(format.kzs());

            string styleName = namedStyle != null ? namedStyle.Name : null;

            if (styleName != null && styleName.Length > 0)
            {
                writer.WriteAttributeString("name", null, styleName);
                includesFormat = false;
            }
        }

        if (includesFormat)
        {
            writer.WriteAttributeString("numFmtId", null, "" + format.kzu());
        }

        WriteStyleChildren(writer, format);

        writer.WriteEndElement();
    }


    private void WriteStyleChildren(XmlWriter writer, CellFormat3 format)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (format == null)
        {
            throw new ArgumentNullException("style");
        }

        format.__n6b51d431df5d7f141cbececc();

        // Children come out in a fixed order (font, alignment, attributes, borders, value, size),
        // and each one is written only when its test on the format returns true.
        if (format.__n2fca346db656187102ce806a())
            this.WriteFont(writer, format.__n5feceb66ffc86f38d952786c());

        if (format.__n3ada92f28b4ceda38562ebf0())
            WriteAlignment(writer, format);

        if (format.__n31489056e0916d59fe3add79())
            this.WriteRecordAttributes(writer, format);

        if (format.__n44c8031cb036a7350d8b9b86())
            this.WriteBorders(writer, format.__n41cfc0d1f2d127b04555b724());

        if (format.__nd029fa3a95e174a19934857f())
            this.WriteValueElement(writer, format);

        if (format.__n44cb730c420480a0477b505a())
            this.WriteSize(writer, format.__n02d20bbd7e394ad5999a4ceb());
    }


    private void WriteFont(XmlWriter writer, MellaRio.Core.IFont font)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }

        writer.WriteStartElement("font");

        if (font.IsBold)
        {
            writer.WriteAttributeString("bold", null, "true");
        }

        if (font.FontName != "")
        {
            writer.WriteAttributeString("name", null, font.FontName);
        }

        // The color attribute is written on every font element, even when the other attributes are
        // left out.
        writer.WriteAttributeString("color", null, this.FormatColor(font.Color));

        if (font.IsItalic)
        {
            writer.WriteAttributeString("italic", null, "true");
        }

        // The font must be an XlsFont at runtime; with any other IFont implementation this cast
        // throws InvalidCastException.
        if (((MellaRio.Core.Spreadsheet.XlsFont)font).MacOSOutlineFont)
        {
            writer.WriteAttributeString("outline", null, "true");
        }

        if (((MellaRio.Core.Spreadsheet.XlsFont)font).MacOSShadow)
        {
            writer.WriteAttributeString("shadow", null, "true");
        }

        // A size of 10.0 is left out; a size of 11.5 is written as "11.5" by XmlConvert.
        if (font.Size != 10.0)
        {
            writer.WriteAttributeString("sz", null, XmlConvert.ToString(font.Size));
        }

        if (font.IsStrikethrough)
        {
            writer.WriteAttributeString("strike", null, "true");
        }

        if (font.Underline != MellaRio.FontUnderlineType.None)
        {
            // The underline type is written as its enum member name.
            writer.WriteAttributeString("u", null, font.Underline.ToString());
        }

        string val = this.SerializeFont(font);

        // If SerializeFont returns an empty string, no style attribute is written.
        if (val != "")
        {
            writer.WriteAttributeString("style", null, val);
        }

        writer.WriteEndElement();
    }


    private void WriteAlignment(XmlWriter writer, CellFormat3 format)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (format == null)
        {
            throw new ArgumentNullException("style");
        }

        writer.WriteStartElement("alignment");

        // vertical="center" is written when this test returns false, and horizontal="center" when
        // the next test returns true; the two tests are independent.
        if (!format.__nc75cb66ae28d8ebc6eded002())
        {
            writer.WriteAttributeString("vertical", null, "center");
        }

        if (format.__n86e50149658661312a9e0b35())
        {
            writer.WriteAttributeString("horizontal", null, "center");
        }

        writer.WriteEndElement();
    }
    #endregion Methods
}
