/*
 * Writes the worksheet's entries from lqu() as XML: entries whose kfn() list is empty are dropped,
 * and the rest go inside one outer element whose attribute holds the number of child elements
 * planned. WriteSheetData picks the entries, counts the children and splits any kfn() list longer
 * than 100 into slices of 100. WriteCells then writes one child element per slice. Each child
 * carries optional attributes, the joined slice of kfn() and up to two formula child elements,
 * with date and time text turned into numbers. If no entry qualifies, nothing at all is written.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;

#pragma warning disable 1591
#pragma warning disable 219
#pragma warning disable 164
#pragma warning disable 162
#pragma warning disable 649
#pragma warning disable 162
#pragma warning disable 219

internal partial class SheetXmlWriter5 {
    /// <summary>
    /// Writes the outer element only when at least one entry has a non-empty kfn() list; otherwise
    /// it returns before the writer is touched.
    /// </summary>
    private void WriteSheetData(XmlTextWriter writer) {
        int key = 9;
        // Capacity is preset to the full entry count, so the filtered list never needs to grow.
        ArrayList items = new ArrayList(worksheet.lqu().Count);
        foreach (BoolValue candidate in worksheet.lqu())
        {
            if (candidate.kfn().Count > 0)
            {
                items.Add(candidate);
            }
        }
        int count = items.Count;
        if (count == 0)
        {
            return;
        }
        // A kfn() list longer than this size is split, so each child element holds at most this
        // many entries.
        int chunkSize = 100;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        int entryCount = 0;
        // The count adds Count / chunkSize extra children for long lists. For 250 entries that is
        // 2 + 1 = 3, matching the slices 0–100, 100–200 and 200–250 written below.
        for (int index = 0; index < count; index++)
        {
            BoolValue item = (BoolValue)items[index];
            if (item.kfn().Count > chunkSize)
            {
                entryCount += item.kfn().Count / chunkSize;
            }
            entryCount++;
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeTranslator.anil(entryCount));
        for (int index = 0; index < count; index++)
        {
            BoolValue item = (BoolValue)items[index];
            // A list of exactly 100 entries is not split and goes out whole as one child.
            if (item.kfn().Count <= chunkSize)
            {
                this.WriteCells(item, 0, item.kfn().Count, writer);
            }
            else
            {
                int chunks = item.kfn().Count / chunkSize;
                for (int chunk = 0; chunk < chunks; chunk++)
                {
                    this.WriteCells(item, chunk * chunkSize, (chunk + 1) * chunkSize, writer);
                }
                // Writes the remainder after the full slices. WriteCells returns without output
                // when this range is empty.
                this.WriteCells(item, chunks * chunkSize, item.kfn().Count, writer);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one child element for the kfn() entries from start up to end of a single item. All
    /// attributes must be written before the formula children, because XmlTextWriter accepts
    /// attributes only while the start tag is still open.
    /// </summary>
    private void WriteCells(BoolValue item, int start, int end, XmlTextWriter writer) {
        int key = 9;
        // An empty or reversed range writes nothing, not even the start tag.
        if (start >= end)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        if (item.kev() == AlignKind.Left)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        else if (item.kev() == AlignKind.Right)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (item.kew() != CellKind3.Any)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeTranslator.angw(item.kew()));
        }
        // The operator attribute is left out for both Between and None.
        if (item.ket() != ValueKind.Between && item.ket() != ValueKind.None)
        {
            string operatorText = CodeTranslator.DescribeToken(item.ket());
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), operatorText);
        }
        if (item.kfd())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        // This attribute is written only for List items whose kfl() is false.
        if (item.kew() == CellKind3.List && !item.kfl())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (item.kfe())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (item.kff())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        // Each of these string attributes is skipped when it is null or empty.
        if (item.kez() != null && item.kez().Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), item.kez());
        }
        if (item.keu() != null && item.keu().Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), item.keu());
        }
        if (item.kfc() != null && item.kfc().Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), item.kfc());
        }
        if (item.kex() != null && item.kex().Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), item.kex());
        }
        if (item.kfo() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeTranslator.angw(item.kfo()));
        }
        // Joins only the slice of kfn() assigned to this child, so split items list disjoint parts
        // of the same list.
        string ranges = CodeTranslator.JoinSegmentsReversed(item.kfn(), start, end);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), ranges);

        // The length check guards the formula[0] reads below.
        if (item.kfg() != null && item.kfg().Length > 0)
        {
            string formula = item.kfg();
            // For List items, a leading '=' is dropped. Text that starts with neither '=' nor '"'
            // is placed between two added strings.
            if (item.kew() == CellKind3.List)
            {
                if (formula[0] == '=')
                {
                    formula = formula.Substring(1);
                }
                else if (formula[0] != '"')
                {
                    formula = RecordTableEnumerator.b("", key) + formula + RecordTableEnumerator.b("", key);
                }
            }
            else if (item.kew() == CellKind3.Date || item.kew() == CellKind3.Time)
            {
                if (formula[0] == '=')
                {
                    formula = formula.Substring(1);
                }
                // Only text rejected by NameValidator.bbkf is parsed as a date. Anything else is
                // written as it stands, minus any '='.
                if (!NameValidator.bbkf(formula))
                {
                    try
                    {
                        // DateTime.Parse uses the current culture, so the same text can parse
                        // differently on other machines.
                        DateTime date = DateTime.Parse(formula);
                        if (item.kew() != CellKind3.Time)
                        {
                            formula = CodeTranslator.angw(DateConverter.avgo(date, pageState.afok().zqz()));
                        }
                        else
                        {
                            // Time items keep only the time of day as a fraction of a day: 18:00
                            // gives 0.75.
                            TimeSpan time = date.TimeOfDay;
                            formula = CodeTranslator.angw(time.TotalDays);
                        }
                    }
                    catch
                    {
                        // Text that fails to parse falls back to the plain prefix-stripped
                        // formula.
                        formula = CodeTranslator.StripFormulaPrefix(formula);
                    }
                }
            }
            else
            {
                formula = CodeTranslator.StripFormulaPrefix(formula);
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteString(CodeTranslator.angy(formula));
            writer.WriteEndElement();
        }

        // A second formula is written only for Between and NotBetween when kfk() has text. Unlike
        // the first formula, it is never wrapped for List items.
        if ((item.ket() == ValueKind.Between || item.ket() == ValueKind.NotBetween)
            && item.kfk() != null && item.kfk().Length > 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            // The prefix is stripped before the date check here, whereas the first formula strips
            // only a leading '='.
            string secondFormula = CodeTranslator.StripFormulaPrefix(item.kfk());
            if (item.kew() == CellKind3.Date || item.kew() == CellKind3.Time)
            {
                if (!NameValidator.bbkf(secondFormula))
                {
                    try
                    {
                        DateTime date = DateTime.Parse(secondFormula);
                        if (item.kew() != CellKind3.Time)
                        {
                            secondFormula = CodeTranslator.angw(DateConverter.avgo(date, pageState.afok().zqz()));
                        }
                        else
                        {
                            TimeSpan time = date.TimeOfDay;
                            secondFormula = CodeTranslator.angw(time.TotalDays);
                        }
                    }
                    catch
                    {
                        secondFormula = CodeTranslator.StripFormulaPrefix(secondFormula);
                    }
                }
            }
            writer.WriteString(CodeTranslator.angy(secondFormula));
            writer.WriteEndElement();
        }
        // Closes the child element opened at the start of this method.
        writer.WriteEndElement();
    }
}
