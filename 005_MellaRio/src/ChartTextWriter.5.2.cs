/*
 * Writes chart color and fill settings as XML through a caller-supplied XmlWriter. Each public
 * method opens one element, writes either a color (as a 24-bit RGB integer) or a property value as
 * an attribute, optionally adds child elements for alpha, integer values or a numeric property,
 * and then closes that element. The writer therefore ends at the nesting depth it started at.
 * Element and attribute names come from RecordTableEnumerator.b. WriteChartBorder simply forwards
 * to WriteLineBorder.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Xml;

internal partial class ChartTextWriter
{
    public static void WriteColorAndSizes(XmlWriter writer, System.Drawing.Color color, int alpha, int secondaryValue, int primaryValue)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\\o", 13));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("\a", 13), RecordTableEnumerator.b("\t", 13));
        // Masking ToArgb with 0xffffff drops the alpha byte, so an opaque 0xFF336699 is written
        // from 0x336699 (3368601).
        writer.WriteAttributeString(RecordTableEnumerator.b("\t", 13), (color.ToArgb() & 0xffffff).ToString(RecordTableEnumerator.b("\\o", 13)));
        // The alpha child is written only for 0 through 99999; negative values or 100000 and above
        // leave it out.
        if (alpha < 0x186a0 && alpha >= 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("3", 13), RecordTableEnumerator.b("\t", 13));
            writer.WriteAttributeString(RecordTableEnumerator.b("(", 13), alpha.ToString());
            writer.WriteEndElement();
        }
        // primaryValue takes precedence: if both values are non-negative, only primaryValue is
        // written. secondaryValue is used only when primaryValue is negative, and if both are
        // negative neither group is written.
        if (primaryValue >= 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("\a", 13), RecordTableEnumerator.b("\n", 13), string.Empty);
            writer.WriteStartElement(RecordTableEnumerator.b("v", 13), RecordTableEnumerator.b("\t", 13));
            writer.WriteAttributeString(RecordTableEnumerator.b("\f", 13), primaryValue.ToString());
            writer.WriteEndElement();
            writer.WriteElementString(RecordTableEnumerator.b("\r", 13), RecordTableEnumerator.b("\n", 13), string.Empty);
        }
        else if (secondaryValue >= 0)
        {
            writer.WriteElementString(RecordTableEnumerator.b("\n", 13), RecordTableEnumerator.b("\n", 13), string.Empty);
            writer.WriteStartElement(RecordTableEnumerator.b("v", 13), RecordTableEnumerator.b("\n", 13));
            writer.WriteAttributeString(RecordTableEnumerator.b("\t", 13), secondaryValue.ToString());
            writer.WriteEndElement();
            writer.WriteElementString(RecordTableEnumerator.b("\n", 13), RecordTableEnumerator.b("\n", 13), string.Empty);
        }
        // Closes the element opened before the color attribute; every child above was closed by
        // itself, so this matches it.
        writer.WriteEndElement();
    }

    public static void WriteFillProperties(XmlWriter writer, StyleProperty property, string elementName)
    {
        int key = 3;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("?", key));
        }
        writer.WriteStartElement(elementName, RecordTableEnumerator.b("\f", key));
        // For these two element names, the attribute holds the ktp() value instead of a color.
        if (elementName == RecordTableEnumerator.b("\a", key) || elementName == RecordTableEnumerator.b("\u0001", key))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("\v", key), property.ktp());
        }
        else
        {
            // Starts from ColorConstants.exj and takes kto() only when it differs.
            System.Drawing.Color color = ColorConstants.exj;
            if (property.kto() != ColorConstants.exj)
            {
                color = property.kto();
            }
            string str = RecordTableEnumerator.b("+", key);
            int num4 = color.ToArgb() & 0xffffff;
            writer.WriteAttributeString(str, num4.ToString(RecordTableEnumerator.b("?", key)));
        }
        // Uses an exact comparison with 0.0, so the child is left out only when ktr() is exactly
        // zero.
        if (property.ktr() != 0.0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("\n", key), RecordTableEnumerator.b("\f", key));
            // ToString() with no argument formats using the current culture.
            writer.WriteAttributeString(RecordTableEnumerator.b("\v", key), property.ktr().ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private static void WriteChartBorder(XmlWriter writer, XlsChartBorder border, bool isAutoLine, IWorkbook workbook, bool isRoundCorners)
    {
        // Forwards every argument unchanged and fixes the final WriteLineBorder argument to false.
        WriteLineBorder(writer, border, isAutoLine, workbook, isRoundCorners, false);
    }
}
