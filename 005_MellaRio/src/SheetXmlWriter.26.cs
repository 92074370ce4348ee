/*
 * Writes workbook and worksheet XML fragments for a spreadsheet: the book views, the external
 * workbook references, the row and column page breaks, and a chart extent. Book views take the
 * first attribute dictionary, set its tab values from the workbook in `aido`, and write each
 * dictionary as its own element. External references skip some extern workbooks and register one
 * relationship per written link in the caller's `RelationsCollection`. Row and column breaks are
 * grouped by a position key, written in ascending key order, and share one `brk` helper. The
 * extent converts a `Size` to EMU and falls back to fixed values.
 */
using System;
using System.Xml;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Only the first dictionary in `views` receives the `activeTab` and `firstSheet` values, and
    /// it is changed in place, so the caller's dictionary is changed too. Any further dictionaries
    /// are written unchanged. A non-null but empty list makes `views[0]` throw. When `views` is
    /// null, a new dictionary is used, and the element is written only if a value is non-zero. For
    /// example, ActiveSheetIndex 2 and DisplayedTab 0 give one view `{activeTab="2"}`.
    /// </summary>
    private void WriteBookViews(XmlWriter writer, List<Dictionary<string, string>> views)
    {
        Dictionary<string, string> view = null;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (views != null)
        {
            view = views[0];
        }
        else
        {
            view = new Dictionary<string, string>();
        }

        this.SetNonZeroValue(view, "activeTab", this.aido.ActiveSheetIndex);
        this.SetNonZeroValue(view, "firstSheet", this.aido.DisplayedTab);
        // With no incoming list and both values zero, `views` stays null and the early return
        // below writes nothing.
        if (views == null && view.Count != 0)
        {
            views = new List<Dictionary<string, string>>();
            views.Add(view);
        }

        if (views == null)
        {
            return;
        }

        writer.WriteStartElement("bookViews");
        foreach (Dictionary<string, string> viewAttributes in views)
        {
            this.WriteViewElement(writer, viewAttributes);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Attributes follow the dictionary's enumeration order. A value without '=' goes through
    /// `WriteStringAttribute` with an empty last argument.
    /// </summary>
    private void WriteViewElement(XmlWriter writer, Dictionary<string, string> attributes)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (attributes != null)
        {
            writer.WriteStartElement("workbookPr");
            foreach (KeyValuePair<string, string> attribute in attributes)
            {
                // For a value with '=', `parts[0]` is passed as the attribute value and `parts[1]`
                // as its namespace URI. For example, "v=urn:x" writes value "v" in namespace
                // "urn:x". Anything after a second '=' is dropped.
                string[] parts = attribute.Value.Split('=');
                if (parts.Length <= 1)
                {
                    WriteStringAttribute(writer, attribute.Key, attribute.Value, string.Empty);
                }
                else
                {
                    writer.WriteAttributeString(attribute.Key, parts[1], parts[0]);
                }
            }
        }
        else
        {
            throw new ArgumentNullException("writer");
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// A zero value removes any existing key, so that attribute is left out of the output. A
    /// non-zero value is stored as its decimal string. For example, 3 becomes "3", and a later call
    /// with 0 removes it again.
    /// </summary>
    private void SetNonZeroValue(Dictionary<string, string> values, string key, int value)
    {
        if (values.ContainsKey(key))
        {
            if (value != 0)
            {
                values[key] = value.ToString();
            }
            else
            {
                values.Remove(key);
            }
        }
        else if (value != 0)
        {
            values.Add(key, value.ToString());
        }
    }

    /// <summary>
    /// Extern workbooks that are internal references, that hold add-in functions, or that have a
    /// null or empty URL are skipped.
    /// </summary>
    private void WriteExternalReferences(XmlWriter writer, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        XlsExternWorkbook externWorkbook = null;
        XlsWorkbook wb = this.aido;
        XlsExternBookCollection externWorkbooks = wb.ExternWorkbooks;
        // The `externalReferences` wrapper is opened only when the first workbook passes the
        // filters. It is closed only if it was opened, so the output has no empty wrapper.
        bool isFirst = true;
        if (externWorkbooks.Count == 0)
        {
            return;
        }

        int index = 0;
        int count = externWorkbooks.Count;
        for (; index < count; ++index)
        {
            externWorkbook = externWorkbooks[index];
            if (externWorkbook.IsInternalReference)
            {
                continue;
            }

            if (externWorkbook.IsAddInFunctions)
            {
                continue;
            }

            if (string.IsNullOrEmpty(externWorkbook.URL))
            {
                continue;
            }

            if (isFirst)
            {
                isFirst = false;
                writer.WriteStartElement("externalReferences");
            }

            this.WriteExternalReference(externWorkbook, writer, relations);
        }

        if (!isFirst)
        {
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Each call asks `relations` for a new relation id and maps it to a relation of type
    /// "externalLink". Its target is '/' followed by the name that `DataHolder.akld` returns for
    /// the workbook. `relations` is used without a null check.
    /// </summary>
    private void WriteExternalReference(XlsExternWorkbook workbook, XmlWriter writer, RelationsCollection relations)
    {
        if (workbook == null)
        {
            throw new ArgumentNullException("workbook");
        }

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        string linkName = aido.DataHolder.akld(workbook);
        string relationId = null;
        writer.WriteStartElement("externalReference");
        relationId = relations.GenerateRelationId();
        relations[relationId] = new Relation('/' + linkName, "externalLink");
        // The relation id is written in the officeDocument relationships namespace, so it matches
        // the entry just added to `relations`.
        writer.WriteAttributeString("r_id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", relationId);
        writer.WriteEndElement();
    }

    private void WritePageBreaks(XmlWriter writer, IWorksheet sheet)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        // The collections are cast to their concrete types, so any other implementation throws
        // `InvalidCastException`. A null collection skips that kind of break.
        XlsHPageBreaksCollection horizontalPageBreaks = (XlsHPageBreaksCollection)sheet.HPageBreaks;
        if (horizontalPageBreaks != null)
        {
            this.WriteRowBreaks(writer, horizontalPageBreaks);
        }

        XlsVPageBreaksCollection verticalPageBreaks = (XlsVPageBreaksCollection)sheet.VPageBreaks;
        if (verticalPageBreaks != null)
        {
            this.WriteColumnBreaks(writer, verticalPageBreaks);
        }
    }

    /// <summary>
    /// The `count` attribute is the total number of breaks, including those that share a key.
    /// Breaks are grouped in a `SortedList` keyed by `psp()`, so groups come out in ascending key
    /// order. Within a group, breaks keep their collection order. For example, keys 5, 2, 5 are
    /// written as 2, 5, 5.
    /// </summary>
    private void WriteRowBreaks(XmlWriter writer, XlsHPageBreaksCollection pageBreaks)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (pageBreaks == null)
        {
            throw new ArgumentNullException("pageBreaks");
        }

        int count = pageBreaks.Count;
        if (count == 0)
        {
            return;
        }

        writer.WriteStartElement("rowBreaks");
        WriteIntAttribute(writer, "count", count, 0);
        WriteIntAttribute(writer, "manualBreakCount", pageBreaks.ManualBreakCount, 0);

        // `psp()` serves both as the grouping key and as the `id` passed to `WriteBreak`.
        SortedList<int, List<XlsHPageBreak>> breaksById = new SortedList<int, List<XlsHPageBreak>>();
        for (int i = 0; i < count; ++i)
        {
            XlsHPageBreak item = (XlsHPageBreak)pageBreaks[i];
            int breakId = item.HPageBreak.psp();
            List<XlsHPageBreak> breaks;
            if (!breaksById.TryGetValue(breakId, out breaks))
            {
                breaks = new List<XlsHPageBreak>();
                breaksById.Add(breakId, breaks);
            }
            breaks.Add(item);
        }

        int j = 0;
        int groupCount = breaksById.Count;
        for (; j < groupCount; ++j)
        {
            List<XlsHPageBreak> group = breaksById.Values[j];
            int k = 0;
            int groupSize = group.Count;
            while (k < groupSize)
            {
                XlsHPageBreak breakItem = group[k];
                HorizontalPageBreakModel.HorizontalBreakPosition position = breakItem.HPageBreak;
                this.WriteBreak(writer, position.psp(), position.psq(), position.pss(), breakItem.Type);
                k++;
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// This mirrors `WriteRowBreaks`, but groups and sorts by `ilm()` and passes `ilo()` and
    /// `iln()` as min and max.
    /// </summary>
    private void WriteColumnBreaks(XmlWriter writer, XlsVPageBreaksCollection pageBreaks)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (pageBreaks == null)
        {
            throw new ArgumentNullException("pageBreaks");
        }

        int count = pageBreaks.Count;
        if (count == 0)
        {
            return;
        }

        writer.WriteStartElement("colBreaks");
        WriteIntAttribute(writer, "count", count, 0);
        WriteIntAttribute(writer, "manualBreakCount", pageBreaks.ManualBreakCount, 0);

        SortedList<int, List<XlsVPageBreak>> breaksById = new SortedList<int, List<XlsVPageBreak>>();
        for (int i = 0; i < count; ++i)
        {
            XlsVPageBreak item = (XlsVPageBreak)pageBreaks[i];
            int breakId = item.VPageBreak.ilm();
            List<XlsVPageBreak> breaks;
            if (!breaksById.TryGetValue(breakId, out breaks))
            {
                breaks = new List<XlsVPageBreak>();
                breaksById.Add(breakId, breaks);
            }
            breaks.Add(item);
        }

        int j = 0;
        int groupCount = breaksById.Count;
        for (; j < groupCount; ++j)
        {
            List<XlsVPageBreak> group = breaksById.Values[j];
            int k = 0;
            int groupSize = group.Count;
            while (k < groupSize)
            {
                XlsVPageBreak breakItem = group[k];
                VerticalPageBreakModel.VerticalBreakPosition position = breakItem.VPageBreak;
                this.WriteBreak(writer, position.ilm(), position.ilo(), position.iln(), breakItem.Type);
                k++;
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Only a break whose type is `PageBreakType.Manual` passes true for the `man` flag. Every
    /// other type passes false.
    /// </summary>
    private void WriteBreak(XmlWriter writer, int id, int min, int max, PageBreakType type)
    {
        writer.WriteStartElement("brk");
        WriteIntAttribute(writer, "id", id, 0);
        WriteIntAttribute(writer, "min", min, 0);
        WriteIntAttribute(writer, "max", max, 0);
        __n5feceb66ffc86f38d952786c(writer, "man", type == PageBreakType.Manual, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Width and height are converted with `UnitConverter.use` to EMU and truncated to `int`. The
    /// conversion happens before the check for values that are not positive.
    /// </summary>
    public static void WriteExtent(XmlWriter writer, Size size)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        int cx = size.Width;
        int cy = size.Height;
        cx = (int)UnitConverter.use(cx, MeasureUnits.EMU);
        cy = (int)UnitConverter.use(cy, MeasureUnits.EMU);

        writer.WriteStartElement("c:ext", "{056B9404-6BEF-4097-930D-97E332B2FA95}");

        // A zero or negative converted value is replaced by a fixed constant, which is written
        // without conversion. An empty `Size` therefore yields both constants, and `cx` and `cy`
        // are always positive.
        if (cx <= 0)
        {
            cx = 8666049;
        }
        if (cy <= 0)
        {
            cy = 6293304;
        }
        writer.WriteAttributeString("cx", cx.ToString());
        writer.WriteAttributeString("cy", cy.ToString());
        writer.WriteEndElement();
    }
}
