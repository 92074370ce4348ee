/*
 * Serializes spreadsheet content into XML through a caller-supplied XmlTextWriter, as one part of
 * the SpreadsheetXmlWriter partial class. Cell, shape and sheet writers open nested elements and
 * hand font-driven attributes to WriteElementBody. The small WriteNamedValue, WriteTaggedValue and
 * WriteAttributedValue helpers each emit one element carrying a single attribute. Instance methods
 * read the styleSheet, context and drawingContext fields; static methods receive everything as
 * arguments. Each method here ends every element it starts itself, so calls nest cleanly inside
 * whatever element the caller has open.
 */
using System;
using System.Globalization;
using System.Xml;

internal partial class SpreadsheetXmlWriter
{
    /// <summary>
    /// Writes one self-contained element from a RichTextValue: a named value built from axhs and
    /// axht, then a body from axhu styled with axhx. It flushes afterwards, so the output is pushed
    /// to the underlying stream before returning.
    /// </summary>
    internal static void WriteSheet(XmlTextWriter writer, RichTextValue value)
    {
        writer.WriteStartElement("", "", null);
        SpreadsheetXmlWriter.WriteNamedValue(writer, value.axhs, value.axht);
        SpreadsheetXmlWriter.WriteElementBody(writer, value.axhu, "", value.axhx);
        writer.WriteEndElement();
        writer.Flush();
    }

    private void WriteCell(XmlTextWriter writer, CellData4 cell)
    {
        // A cell with neither adat nor adau produces no output at all, not even an empty element.
        if (cell.adat() == null && cell.adau() == null)
        {
            return;
        }
        writer.WriteStartElement("", null);
        // When adau is present it takes precedence, and adat, if any, is passed along as a
        // one-element array; a null adat is passed as null rather than as an empty array.
        if (cell.adau() != null)
        {
            string text = cell.adat();
            this.WriteStringItems(writer, cell.adau(), (text != null) ? new string[]
            {
                text
            } : null);
        }
        else
        {
            writer.WriteStartElement("", null);
            this.WriteAngleAttribute(writer, cell.adal(), false, cell.adap());
            writer.WriteElementString("", null);
            // Without adau, the cell's content is rebuilt as rich text against the shared
            // styleSheet and written inside its own nested element.
            RichTextValue richText = RichTextValue.axia(cell, this.styleSheet);
            this.WriteRichText(writer, richText);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing when font is null. A null cell is allowed: the angle attribute then uses
    /// ElementKind.Default, and the cell-specific attributes are skipped.
    /// </summary>
    private void WriteShape(XmlTextWriter writer, FontInfo font, bool vertical, int rotation, CellData4 cell)
    {
        if (font == null)
        {
            return;
        }
        writer.WriteStartElement("", null);
        ElementKind kind = ElementKind.Default;
        if (cell != null)
        {
            kind = cell.adal();
        }
        this.WriteAngleAttribute(writer, kind, vertical, rotation);
        writer.WriteElementString("", null);
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        if (cell != null)
        {
            // The alignment attribute is written only when adaj holds a value other than
            // ElementKind.None, and the extra attribute only for DisplayMode.Wrapped.
            if (cell.adaj() != ElementKind.None)
            {
                writer.WriteAttributeString("", ValueFormatter.amcz(cell.adaj()));
            }
            if (cell.adav() == DisplayMode.Wrapped)
            {
                writer.WriteAttributeString("", "");
            }
        }
        SpreadsheetXmlWriter.WriteElementBody(writer, font, "", this.styleSheet);
        // These three end calls close, in reverse order, the two inner elements and the outer
        // element opened at the start of the method.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private static void WriteIdentifiedElement(XmlTextWriter writer, FontInfo font, string text, StyleSheet2 styles, bool withId)
    {
        // With withId set, a new Guid is generated on every call, so repeated output of the same
        // font and text differs in this attribute.
        if (withId)
        {
            writer.WriteStartElement("", "", null);
            writer.WriteAttributeString("", "" + Guid.NewGuid().ToString(null, CultureInfo.InvariantCulture) + "");
            writer.WriteAttributeString("", "");
        }
        else
        {
            writer.WriteStartElement("", "", null);
        }
        SpreadsheetXmlWriter.WriteElementBody(writer, font, "", styles);
        writer.WriteStartElement("", "", null);
        // The text goes through ValueFormatter.amda before being written as element content.
        writer.WriteString(ValueFormatter.amda(text));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens an element named by name and always writes its first attribute. Everything else
    /// depends on font: with a null font the element holds only that attribute. Each optional
    /// attribute is gated by font.wuq for its BorderEdge flag, so only the properties the font
    /// marks are emitted.
    /// </summary>
    private static void WriteElementBody(XmlTextWriter writer, FontInfo font, string name, StyleSheet2 styles)
    {
        writer.WriteStartElement("", name, null);
        writer.WriteAttributeString("", "");
        if (font != null)
        {
            if (font.wuq(BorderEdge.Size))
            {
                // The value from wvl is multiplied by 5 before formatting; for example, 12 becomes
                // 60.
                writer.WriteAttributeString("", ValueFormatter.amen(font.wvl() * 5));
            }
            if (font.wuq(BorderEdge.Bold))
            {
                string text;
                if (!font.wuw())
                {
                    text = "";
                }
                else
                {
                    text = "";
                }
                writer.WriteAttributeString("", text);
            }
            if (font.wuq(BorderEdge.Italic))
            {
                string text;
                if (!font.wuu())
                {
                    text = "";
                }
                else
                {
                    text = "";
                }
                writer.WriteAttributeString("", text);
            }
            writer.WriteAttributeString("", ValueFormatter.amcy(font.wvg()));
            if (font.wva())
            {
                writer.WriteAttributeString("", "");
            }
            // Always written for a non-null font; GetPriority supplies 30000, -25000 or 0.
            writer.WriteAttributeString("", ValueFormatter.amen(SpreadsheetXmlWriter.GetPriority(font)));
            // The nested element for wub is emitted only when gyd reports false, and it is closed
            // here rather than by ElementWriter2.
            if (!font.wub.gyd())
            {
                writer.WriteStartElement("", "", null);
                ElementWriter2.aqzm(writer, font.wub, -1, styles);
                writer.WriteEndElement();
            }
            if (font.wuq(BorderEdge.Color))
            {
                // The same wuv value is written three times, each time as its own single-attribute
                // element.
                SpreadsheetXmlWriter.WriteAttributedValue(writer, "", "", "", font.wuv());
                SpreadsheetXmlWriter.WriteAttributedValue(writer, "", "", "", font.wuv());
                SpreadsheetXmlWriter.WriteAttributedValue(writer, "", "", "", font.wuv());
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Wraps the bag in two nested elements. Each of the nine properties, agik through agis,
    /// becomes one named value in that fixed order, and null properties are skipped.
    /// </summary>
    private void WriteProperties(XmlTextWriter writer, PropertyBag properties)
    {
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        if (properties.agik != null)
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", properties.agik);
        }
        if (properties.agil != null)
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", properties.agil);
        }
        if (properties.agim != null)
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", properties.agim);
        }
        if (properties.agin != null)
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", properties.agin);
        }
        if (properties.agio != null)
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", properties.agio);
        }
        if (properties.agip != null)
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", properties.agip);
        }
        if (properties.agiq != null)
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", properties.agiq);
        }
        if (properties.agir != null)
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", properties.agir);
        }
        if (properties.agis != null)
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", properties.agis);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Three outcomes, checked in order. An anchor carrying qyn is written as properties and
    /// nothing else. When writeEmpty is set, or either context dimension from ren is zero or
    /// negative, a single empty element is written. Otherwise the full position block is written.
    /// </summary>
    private void WriteAnchor(XmlTextWriter writer, AnchorData anchor, string name, bool skipExtent, bool writeEmpty, bool usePoint)
    {
        bool isPoint = anchor is PointData;
        PointData point = null;
        if (isPoint)
        {
            point = (PointData)anchor;
        }
        if (anchor.qyn != null)
        {
            this.WriteProperties(writer, anchor.qyn);
            return;
        }
        if (writeEmpty || this.context.ren().fub() <= 0.0 || this.context.ren().fug() <= 0.0)
        {
            writer.WriteElementString("", null);
            return;
        }
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        if (usePoint)
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", "");
        }
        SpreadsheetXmlWriter.WriteNamedValue(writer, "", name);
        SpreadsheetXmlWriter.WriteNamedValue(writer, "", name);
        // Coordinates come from the PointData accessors only when usePoint is requested and the
        // anchor really is a PointData; otherwise the base anchor values are used.
        if (usePoint && isPoint)
        {
            // Raw values are divided by 4000 before formatting, so 8000 is written through amcy as
            // 2.
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", ValueFormatter.amcy(point.aafg() / 4000.0));
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", ValueFormatter.amcy(point.aafh() / 4000.0));
        }
        else
        {
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", ValueFormatter.amcy(anchor.rbe() / 4000.0));
            SpreadsheetXmlWriter.WriteNamedValue(writer, "", ValueFormatter.amcy(anchor.rbg() / 4000.0));
        }
        // With skipExtent set, only position values are written and the two extent values are
        // omitted.
        if (!skipExtent)
        {
            double num = anchor.rbi() / 4000.0;
            double num2 = anchor.rbf() / 4000.0;
            if (usePoint && isPoint)
            {
                SpreadsheetXmlWriter.WriteNamedValue(writer, "", ValueFormatter.amcy(point.aafj() / 4000.0));
                SpreadsheetXmlWriter.WriteNamedValue(writer, "", ValueFormatter.amcy(point.__nef2d127de37b942baad06145() / 4000.0));
            }
            else
            {
                SpreadsheetXmlWriter.WriteNamedValue(writer, "", ValueFormatter.amcy(num));
                SpreadsheetXmlWriter.WriteNamedValue(writer, "", ValueFormatter.amcy(num2));
            }
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Delegates entirely to ElementWriter2.aqzm with the instance drawingContext and returns
    /// whatever result it reports.
    /// </summary>
    private bool WriteReference(XmlTextWriter writer, ReferenceData reference)
    {
        return ElementWriter2.aqzm(writer, this.drawingContext, reference);
    }

    private static void WriteNamedValue(XmlTextWriter writer, string name, string value)
    {
        // The element name is built by concatenation with the given name, and the element carries
        // exactly one attribute holding value.
        writer.WriteStartElement("" + name, null);
        writer.WriteAttributeString("", value);
        writer.WriteEndElement();
    }

    private static void WriteTaggedValue(XmlTextWriter writer, string prefix, string name, string value)
    {
        writer.WriteStartElement(prefix + "" + name, null);
        writer.WriteAttributeString("", value);
        writer.WriteEndElement();
    }

    private static void WriteAttributedValue(XmlTextWriter writer, string prefix, string name, string attributeName, string value)
    {
        writer.WriteStartElement(prefix + "" + name, null);
        writer.WriteAttributeString(attributeName, value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns an empty string only when Position is 0 and Label is null. A non-null Label always
    /// wins, even when Position is nonzero; otherwise Position is formatted with amem, so Position
    /// 5 with no Label gives amem(5).
    /// </summary>
    private string FormatBoundValue(CellRecordBuilder builder)
    {
        if (builder.Position() == 0 && builder.Label() == null)
        {
            return "";
        }
        if (builder.Label() != null)
        {
            return builder.Label();
        }
        return ValueFormatter.amem(builder.Position());
    }

    private string FormatItemValue(CellData4 item)
    {
        // adbw short-circuits to an empty string before adbs or adbm are consulted.
        if (item.adbw())
        {
            return "";
        }
        if (item.adbs() != null)
        {
            return item.adbs();
        }
        return ValueFormatter.amem(item.adbm());
    }

    /// <summary>
    /// wve is checked first, so a font for which both wve and wux are true still gets 30000.
    /// </summary>
    private static int GetPriority(FontInfo font)
    {
        if (font.wve())
        {
            return 30000;
        }
        if (font.wux())
        {
            return -25000;
        }
        return 0;
    }

    /// <summary>
    /// Two null fonts compare equal. A null first with a non-null second does not. A non-null first
    /// with a null second returns true without calling wuw. Otherwise first.wuw(second) decides.
    /// </summary>
    private static bool AreEquivalent(FontInfo first, FontInfo second)
    {
        if (first == null)
        {
            return second == null;
        }
        if (second == null)
        {
            return true;
        }
        return first.wuw(second);
    }
}
