/*
 * Writes parts of a sheet as XML through an XmlTextWriter: raw record text taken from the sheet's
 * lmi lists, an element with one child per AttributeItem that has data, an element whose
 * attributes come from a CapabilitySource and its optional ExtendedStyle, and a CellFormatting
 * element with one child per CellData4. The static WriteFormatting builds a CellRange4 for each
 * CellData4 and passes it to WriteCellData, which writes that range as the child's last attribute.
 * Each method except WriteRecordTable opens and closes its own elements, so the writer must be
 * positioned where an element may start.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter3
{
    /// <summary>
    /// Copies lmi text to the output through WriteRaw, which does no escaping. If ayon has entries,
    /// it writes three fixed strings, each CellRecord5's rzv, then three more fixed strings. The
    /// ayop lines are written after that. Each list is checked on its own, so an empty ayon with a
    /// non-empty ayop writes only the ayop lines.
    /// </summary>
    private void WriteRecordTable(XmlTextWriter writer)
    {
        if (this.Sheet.lmi != null && this.Sheet.lmi.ayon.Count > 0)
        {
            ArrayList li = this.Sheet.lmi.ayon;
            writer.WriteRaw(RecordTableEnumerator.b("", 7));
            writer.WriteRaw(RecordTableEnumerator.b("", 7));
            writer.WriteRaw(RecordTableEnumerator.b("", 7));
            int i = 0;
            for (; i < li.Count; i++)
            {
                // The cast throws InvalidCastException if an entry is not a CellRecord5.
                CellRecord5 item = (CellRecord5)li[i];
                writer.WriteRaw(item.rzv);
            }
            writer.WriteRaw(RecordTableEnumerator.b("", 7));
            writer.WriteRaw(RecordTableEnumerator.b("", 7));
            writer.WriteRaw(RecordTableEnumerator.b("", 7));
        }
        if (this.Sheet.lmi == null || this.Sheet.lmi.ayop.Count == 0)
        {
            return;
        }
        ArrayList lines = this.Sheet.lmi.ayop;
        for (int j = 0; j < lines.Count; j++)
        {
            writer.WriteRaw((string)lines[j]);
        }
    }

    /// <summary>
    /// Writes nothing when lqa() returns an empty list. Otherwise it writes one wrapper element,
    /// whose children come from the loop below.
    /// </summary>
    private void WriteItemElements(XmlTextWriter writer)
    {
        ColumnList items = this.Sheet.lqa();
        if (items.Count == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 6));
        foreach (AttributeItem item in items)
        {
            // Items whose aacz() is null or empty are skipped without output, so the wrapper can
            // be written with no children if every item is skipped.
            if (item.aacz() == null || item.aacz().Count == 0)
            {
                continue;
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 6));
            // A zero aacw() writes no attribute, so zero is the omitted case.
            if (item.aacw() != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), NumberFormatter2.aubh((int)item.aacw()));
            }
            // The whole aacz() list, from index 0 for Count entries, becomes one attribute value.
            // aacv() is always written, while aadb() is written only when non-null.
            string value = ValueFormatter.angb(item.aacz(), 0, item.aacz().Count);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), value);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), item.aacv());
            if (item.aadb() != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), item.aadb());
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns without output when lne() gives null. Otherwise it writes one element whose
    /// attributes come from the optional style and from a fixed series of boolean checks on the
    /// source. The attributes are written in the order of those checks.
    /// </summary>
    private void WriteFlagAttributes(XmlTextWriter writer)
    {
        CapabilitySource source = this.Sheet.lne();
        if (source == null)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        if (source.qjo != null)
        {
            ExtendedStyle style = source.qjo;
            // When arbw is set, four attributes are written: arbw itself, arbx and arby as Base64,
            // and arbz through anhq. In that case arca() is not consulted. Convert.ToBase64String
            // throws ArgumentNullException if arbx or arby is null.
            if (style.arbw != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 10), style.arbw);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 10), Convert.ToBase64String(style.arbx));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 10), Convert.ToBase64String(style.arby));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ValueFormatter.anhq(style.arbz));
            }
            else if (style.arca() != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 10), NumberFormatter2.aubh(style.arca()));
            }
        }
        // The checks on qkq, qkt, qku, qkg and qkx are negated, so their attributes appear when
        // those methods return false. Every other attribute appears when its method returns true.
        if (!source.qkq())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (!source.qkt())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (!source.qku())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qkb())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qkf())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qjs())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qkk())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qkn())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qjw())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qjr())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qjq())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (!source.qkg())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qkj())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qjx())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (source.qko())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (!source.qkx())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Static, so the output depends only on its two arguments. It writes the optional adwb() and
    /// adwa() flags, the advo() range formatted by angc, advj when it is non-empty, and then one
    /// child per advn() entry.
    /// </summary>
    internal static void WriteFormatting(XmlTextWriter writer, CellFormatting formatting)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        if (formatting.adwb())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        }
        if (formatting.adwa())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        }
        CellRange4 range = formatting.advo();
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), ValueFormatter.angc(range));
        if (formatting.advj != null && formatting.advj != "")
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), formatting.advj);
        }
        // adwa() decides which pair of bounds each entry narrows. When it is true, aedv and aedw
        // become data.rev() and aedx and aedy are copied from the range; otherwise aedv and aedw
        // are copied and aedx and aedy become data.rev(). For example, take range bounds aedv=2,
        // aedw=9, aedx=4, aedy=6 and a rev() of 5. With adwa() true the target is 5,5,4,6; with it
        // false the target is 2,9,5,5.
        foreach (CellData4 data in formatting.advn())
        {
            CellRange4 target = default(CellRange4);
            if (formatting.adwa())
            {
                target.aedv = data.rev();
                target.aedw = data.rev();
                target.aedx = range.aedx;
                target.aedy = range.aedy;
            }
            else
            {
                target.aedv = range.aedv;
                target.aedw = range.aedw;
                target.aedx = data.rev();
                target.aedy = data.rev();
            }
            WriteCellData(writer, data, target);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element with a flag attribute when rex() is DataFlag.Set, then value attributes
    /// chosen by rey(), then the passed range formatted by angc, which is always written. A
    /// CellValueKind outside the four cases adds no value attribute, but the range is still
    /// written.
    /// </summary>
    private static void WriteCellData(XmlTextWriter writer, CellData4 data, CellRange4 range)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        if (data.rex() == DataFlag.Set)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        CellValueKind kind = data.rey();
        switch (kind)
        {
            case CellValueKind.Text:
                // If rfa() is null or empty, a fixed string is written instead, so the attribute
                // is never left out.
                if (data.rfa() != null && data.rfa() != "")
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 19), data.rfa());
                }
                else
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
                }
                break;
            // Number and Percent both format rez() with anhq and differ only in the first
            // attribute they write.
            case CellValueKind.Number:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), ValueFormatter.anhq(data.rez()));
                break;
            case CellValueKind.Percent:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), ValueFormatter.anhq(data.rez()));
                break;
            case CellValueKind.Reference:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), ValueFormatter.angc(data.rfb()));
                // An rfc() of -1 suppresses this attribute. Any other value, including 0, is
                // formatted by anhq.
                if (data.rfc() != -1)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 19), ValueFormatter.anhq(data.rfc()));
                }
                break;
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), ValueFormatter.angc(range));
        writer.WriteEndElement();
    }
}
