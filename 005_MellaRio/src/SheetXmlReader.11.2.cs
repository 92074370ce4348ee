/*
 * Parses a run of XML child elements with a forward-only XmlTextReader and copies the text, font,
 * brush and border settings it finds onto chart-style property objects. Each reader method expects
 * the cursor on its element's start tag, steps inside with Read, loops until the matching
 * EndElement, and leaves with ReadEndElement, so the caller resumes on the next sibling.
 * ReadSeries drives the work: it collects an optional field brush and body brush, applies them,
 * and only when neither was found falls back to defaults taken from workbook2. The fields
 * workbook2, formatter, apiz and bindings are shared by every call.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Drawing;
using System.Xml;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Needs a non-empty element, because Read is called without an IsEmptyElement check. Only
    /// non-empty rPr children are searched, and only their non-empty "t" children give text; which
    /// branch each text takes depends on what entry.arnx() returns at that moment.
    /// </summary>
    private void ReadTitle(XmlTextReader reader, IndexedEntry entry)
    {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement || reader.LocalName != "rPr")
            {
                reader.Skip();
                continue;
            }

            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement && reader.LocalName == "t")
                {
                    string text = reader.ReadElementString();
                    if (entry.arnx() != null)
                    {
                        entry.armj = text;
                    }
                    else
                    {
                        entry.arni((object)text);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            // Closes the rPr element, so the outer loop goes on with the next child of the title.
            reader.ReadEndElement();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// abkd(false) is reset before anything is read, so only what this element holds decides the
    /// result.
    /// </summary>
    private void ReadSeries(XmlTextReader reader, PropertyBag3 properties, bool applyDefaults)
    {
        properties.abkd(false);
        Brush2 fieldBrush = null;
        Brush2 bodyBrush = null;
        bool hasField = false;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            // This name is tested before the empty-element check, so it applies to both empty and
            // non-empty elements; ReadStringValue accepts either form.
            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                string value = ReadStringValue(reader);
                if (value == RecordTableEnumerator.b("", 4))
                {
                    properties.__n4e07408562bedb8b60ce05c1(true);
                }
                else
                {
                    properties.__n4e07408562bedb8b60ce05c1(false);
                }
            }
            else if (reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "fld")
            {
                fieldBrush = ReadColorRange(reader);
                // The flag is set even when ReadColorRange returns null, so the mere presence of
                // the element stops the abju(true) fallback below.
                hasField = true;
            }
            else if (reader.LocalName == "bodyPr")
            {
                bodyBrush = ReadBrush(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                Border border = ReadBorder(reader);
                if (border != null)
                {
                    border.aewe(workbook2, properties);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                this.ReadTitle(reader, properties.pqe());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();

        // The body brush is applied first so that its amwx data can be passed to the field brush
        // below.
        if (bodyBrush != null)
        {
            bodyBrush.amxe(properties, formatter, applyDefaults);
        }

        if (!hasField)
        {
            properties.abju(true);
        }
        else
        {
            if (fieldBrush != null)
            {
                CellData bodyData = null;
                if (bodyBrush != null)
                {
                    bodyData = bodyBrush.amwx;
                }
                fieldBrush.amxe(bodyData, properties, formatter, applyDefaults);
            }
            // After a field element, an empty string is stored through abjn when both abjr() and
            // abjt() are still null.
            if (properties.abjr() == null && properties.abjt() == null)
            {
                properties.abjn("");
            }
        }

        // Defaults apply only when neither brush was produced; any brush found ends the method
        // here.
        if (bodyBrush != null || fieldBrush != null)
        {
            return;
        }

        // Without applyDefaults, the only change is a white color when workbook2.psy() is between
        // 41 and 48; the size is left alone.
        if (!applyDefaults)
        {
            int chartStyle = workbook2.psy();
            switch (chartStyle)
            {
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                case 47:
                case 48:
                    properties.__n4a44dc15364204a80fe80e90().vit(Color.White);
                    break;
            }
            return;
        }

        properties.abju(true);
        // Sets vja(true) only when the workbook's vit(ColorRole.Bold) check returns false.
        if (!workbook2.pui().__n4a44dc15364204a80fe80e90().vit(ColorRole.Bold))
        {
            properties.__n4a44dc15364204a80fe80e90().vja(true);
        }
        // When the workbook's vit(ColorRole.Size) check passes, the size is 1.2 times the
        // workbook's vjm(), for example 10 becomes 12. The 18 default and the white color are then
        // skipped.
        if (workbook2.pui().__n4a44dc15364204a80fe80e90().vit(ColorRole.Size))
        {
            properties.__n4a44dc15364204a80fe80e90().viz(workbook2.pui().__n4a44dc15364204a80fe80e90().vjm() * 1.2);
            return;
        }

        // Every remaining path sets size 18; only indices 41 to 48 also get white, and the -1 and
        // 2 case gives the same result as the final line.
        int styleIndex = workbook2.psy();
        if (styleIndex == -1 || styleIndex == 2)
        {
            properties.__n4a44dc15364204a80fe80e90().viz(18.0);
            return;
        }
        switch (styleIndex)
        {
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 47:
            case 48:
                properties.__n4a44dc15364204a80fe80e90().viz(18.0);
                properties.__n4a44dc15364204a80fe80e90().vit(Color.White);
                return;
        }
        properties.__n4a44dc15364204a80fe80e90().viz(18.0);
    }

    /// <summary>
    /// A "typeface" attribute takes precedence; the element and any content are then skipped.
    /// Otherwise the element's text is returned, and ReadElementString throws if the element holds
    /// child elements. Both paths leave the reader after the element.
    /// </summary>
    private static string ReadStringValue(XmlTextReader reader)
    {
        string value = reader.GetAttribute("typeface");
        if (value != null)
        {
            reader.Skip();
            return value;
        }
        return reader.ReadElementString();
    }

    /// <summary>
    /// A new CellReader2 is built on each call from the shared fields and handed context.ebv.
    /// </summary>
    private void ReadExtension(XmlTextReader reader, ElementContext context)
    {
        CellReader2 cellReader = new CellReader2(context, apiz, workbook2, bindings);
        cellReader.aypk(reader, context.ebv);
    }

    /// <summary>
    /// Returns null for an empty element, or when no non-empty rPr child exists; when there are
    /// several, the last rPr read wins.
    /// </summary>
    private Border ReadBorder(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return null;
        }

        Border result = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "rPr" && !reader.IsEmptyElement)
            {
                result = ReadBorderProperties(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return result;
    }

    private Brush2 ReadBrush(XmlTextReader reader)
    {
        return ReadBrushStyle(reader);
    }

    /// <summary>
    /// Relies on the caller to have rejected empty elements. Each recognized child fills one field,
    /// a repeated child overwrites the earlier value, and unknown children are skipped.
    /// </summary>
    private Border ReadBorderProperties(XmlTextReader reader)
    {
        Border border = new Border();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "pitchFamily")
            {
                border.aevv = ReadStringValue(reader);
            }
            else if (reader.LocalName == "latin")
            {
                border.aevw = ReadStringValue(reader);
            }
            else if (reader.LocalName == "panose")
            {
                border.aevx = ReadStringValue(reader);
            }
            else if (reader.LocalName == "font")
            {
                border.aevy = ReadStringValue(reader);
            }
            else if (reader.LocalName == "sym")
            {
                border.aevz = ReadStringValue(reader);
            }
            else if (reader.LocalName == "script")
            {
                border.aewa = ReadStringValue(reader);
            }
            else if (reader.LocalName == "ea")
            {
                border.aewb = ReadStringValue(reader);
            }
            else if (reader.LocalName == "cs")
            {
                border.aewc = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 6))
            {
                border.aewd = ReadStringValue(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return border;
    }

    /// <summary>
    /// Only called for non-empty elements. The last matching child decides the result; a formula
    /// child replaces the brush only when index 0 or 1 of the returned parts is non-null, and
    /// otherwise the earlier brush is kept.
    /// </summary>
    private Brush2 ReadColorRange(XmlTextReader reader)
    {
        Brush2 brush = null;
        string[] parts = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 6))
            {
                brush = ReadBrushStyle(reader);
            }
            else if (reader.LocalName == "t"
                || reader.LocalName == RecordTableEnumerator.b("", 6)
                || reader.LocalName == RecordTableEnumerator.b("", 6))
            {
                parts = ReadFormulaParts(reader);
                if (parts[0] != null || parts[1] != null)
                {
                    brush = new Brush2();
                    brush.amxe(parts[0], parts[1]);
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return brush;
    }

    /// <summary>
    /// Always returns a new Brush2, even when no child matches.
    /// </summary>
    private static Brush2 ReadBrushStyle(XmlTextReader reader)
    {
        Brush2 brush = new Brush2();
        reader.Read();
        bool isFirst = true;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                // All three attributes are read before the Skip below, because reading attributes
                // does not move the reader.
                string rotation = reader.GetAttribute("val");
                string spacing = reader.GetAttribute("kern");
                string mode = reader.GetAttribute(RecordTableEnumerator.b("", 18));
                if (rotation != null)
                {
                    // The "val" result is divided by -60000, so if akrf yields 5400000, amwr
                    // becomes -90.
                    brush.amwr = ValueConverter.akrf(rotation) / -60000;
                }
                if (spacing != null)
                {
                    brush.amxe(ValueConverter.akrl(spacing));
                }
                // A matching mode overrides any value derived from "val", because these
                // assignments come after it.
                if (mode != null && mode == RecordTableEnumerator.b("", 18))
                {
                    brush.amwr = 255;
                }
                if (mode != null && mode == RecordTableEnumerator.b("", 18))
                {
                    brush.amwr = 90;
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                // isFirst is true only for the first matching element, so ReadSheetData can treat
                // that one differently from later ones.
                ReadSheetData(reader, brush, isFirst);
                if (isFirst)
                {
                    isFirst = false;
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return brush;
    }
}
