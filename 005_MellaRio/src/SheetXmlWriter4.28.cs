/*
 * Writes a sheet's vertical page breaks and a drawing size to XML through an XmlWriter. The
 * page-break writer groups breaks by id in a sorted list so they come out in ascending id order,
 * then passes each one to a single-break writer that emits its id, min, max and a manual flag.
 * Save converts the size to EMU and replaces non-positive dimensions with fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter4
{
    public enum FormulaType
    {
        array,
        dataTable,
        normal,
        shared,
    }

    public enum CellValueKind
    {
        None,
        Primary,
        Secondary,
        Tertiary,
        Quaternary,
        Quinary,
        Senary,
    }

    private void SerializePageBreaks(XmlWriter stream, XlsVPageBreaksCollection items)
    {
        if (stream == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("乩", 1));

        if (items == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("丩", 1));

        int count = items.Count;
        // An empty collection writes nothing at all, not even the enclosing element.
        if (count == 0)
            return;

        stream.WriteStartElement(RecordTableEnumerator.b("丩", 1));
        // The total break count is written first, then the count of manual breaks.
        WriteIntAttribute(stream, RecordTableEnumerator.b("丩", 1), count, 0);
        WriteIntAttribute(stream, RecordTableEnumerator.b("丩", 1), items.ManualBreakCount, 0);


        // Keying by id makes the output ascending by id, while breaks that share an id keep their
        // collection order; ids 5, 2, 5 come out as 2, 5, 5.
        SortedList<int, List<XlsVPageBreak>> dic = new SortedList<int, List<XlsVPageBreak>>();
        for (int i = 0; i < count; i++)
        {
            XlsVPageBreak item = (XlsVPageBreak)items[i];
            int row = item.VPageBreak.GetId();
            List<XlsVPageBreak> list;

            if (!dic.TryGetValue(row, out list))
            {
                list = new List<XlsVPageBreak>();
                dic.Add(row, list);
            }

            list.Add(item);
        }

        int dicCount = dic.Count;

        for (int i = 0; i < dicCount; i++)
        {
            // SortedList.Values is indexed in key order, which is what gives the sorted output.
            List<XlsVPageBreak> list = dic.Values[i];

            int listCount = list.Count;
            for (int j = 0; j < listCount; j++)
            {
                XlsVPageBreak colBeak = list[j];

                var record = colBeak.VPageBreak;
                SerializePageBreak(stream, record.GetId(), record.GetMin(), record.GetMax(), colBeak.Type);
            }
        }

        stream.WriteEndElement();
    }

    private void SerializePageBreak(XmlWriter stream, int id, int min, int max, PageBreakType pageBreakType)
    {
        // Every string lookup in this method uses this same offset.
        int sBreak = 18;

        stream.WriteStartElement(RecordTableEnumerator.b("丩", sBreak));
        WriteIntAttribute(stream, RecordTableEnumerator.b("丩", sBreak), id, 0);
        WriteIntAttribute(stream, RecordTableEnumerator.b("丩", sBreak), min, 0);
        WriteIntAttribute(stream, RecordTableEnumerator.b("丩", sBreak), max, 0);
        // Only PageBreakType.Manual writes true; every other type writes false.
        WriteBoolAttribute(stream, RecordTableEnumerator.b("丩", sBreak), pageBreakType == PageBreakType.Manual, false);

        stream.WriteEndElement();
    }

    private delegate void ProtectionWriter(XmlWriter stream, string tagName, SheetProtectionType defValue,
        bool sum, SheetProtectionType options);

    public static void Save(XmlWriter stream, Size size)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("丩", 10));
        }
        int width = size.Width;
        int height = size.Height;

        // The conversion runs before the range checks, so a size that converts to zero or below
        // also falls back to the defaults.
        width = (int)UnitConverter.ConvertDoubleValue(width, MeasureUnits.EMU);
        height = (int)UnitConverter.ConvertDoubleValue(height, MeasureUnits.EMU);

        stream.WriteStartElement(RecordTableEnumerator.b("丩", 10), RecordTableEnumerator.b("丩", 10));
        if (width <= 0)
        {
            width = 8666049;
        }
        if (height <= 0)
        {
            height = 6293304;
        }
        stream.WriteAttributeString(RecordTableEnumerator.b("丩", 10), width.ToString());
        stream.WriteAttributeString(RecordTableEnumerator.b("丩", 10), height.ToString());
        stream.WriteEndElement();
    }
}
