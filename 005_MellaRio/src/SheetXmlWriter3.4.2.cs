/*
 * Writes a sheet's "sheetData" element. It keeps only the cell ranges whose ker() collection has
 * entries, and counts how many "r" elements will be written. It then writes one "r" element per
 * slice of at most 100 entries. WriteValueRange turns each slice into an "r" element with
 * attributes taken from the range's flags and strings, plus a "spans" attribute built from the
 * slice. It also adds an optional "f" child holding the formula text and an optional "v" child
 * holding the value, with date and time text turned into numbers where it can be parsed.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter3
{
    /// <summary>
    /// Calls WriteValueRange for every chunk of buffer size entries
    /// </summary>
    private void WriteRecords(XmlTextWriter writer)
    {
        CellRange6 range;
        int bufferSize;
        int count;
        int chunkCount;
        int entryIndex;
        CellRange6 entry;
        int rangeIndex;
        int chunks;
        // Ranges with no entries are dropped here, so they neither produce an element nor add to
        // the count.
        ArrayList ranges = new ArrayList(this.Sheet.lpz().Count);
        foreach (CellRange6 current in this.Sheet.lpz())
        {
            if (current.ker().Count > 0)
            {
                ranges.Add(current);
            }
        }
        count = ranges.Count;
        // When no range has entries, the method returns without writing any "sheetData" element.
        if (count == 0)
        {
            return;
        }
        else
        {
            // This is the largest number of entries written into one "r" element.
            bufferSize = 100;
            writer.WriteStartElement("sheetData");
            chunkCount = 0;
            entryIndex = 0;
            // This first pass only computes the count, because the "count" attribute has to be
            // written before any child element is started.
            while (entryIndex < count)
            {
                entry = (CellRange6)ranges[entryIndex];
                if (entry.ker().Count > bufferSize)
                {
                    // A range with 250 entries adds 250 / 100 = 2 here and 1 more below, for 3 in
                    // total.
                    chunkCount += entry.ker().Count / bufferSize;
                }
                chunkCount++;
                entryIndex++;
            }
            writer.WriteAttributeString("count", ValueFormatter.anhq(chunkCount));
            rangeIndex = 0;
            while (rangeIndex < count)
            {
                range = (CellRange6)ranges[rangeIndex];
                if (range.ker().Count <= bufferSize)
                {
                    // A range with at most 100 entries is written as a single slice covering all
                    // of it.
                    this.WriteValueRange(range, 0, range.ker().Count, writer);
                }
                else
                {
                    chunks = range.ker().Count / bufferSize;
                    int chunk = 0;
                    while (chunk < chunks)
                    {
                        // For 250 entries this loop writes the slices [0,100) and [100,200).
                        this.WriteValueRange(range, chunk * bufferSize, (chunk + 1) * bufferSize, writer);
                        chunk++;
                    }
                    // This writes the leftover slice, [200,250) in the 250-entry example. The
                    // slice may be empty, which WriteValueRange skips.
                    this.WriteValueRange(range, chunks * bufferSize, range.ker().Count, writer);
                }
                rangeIndex++;
            }
            writer.WriteEndElement();
        }
    }

    private void WriteValueRange(CellRange6 range, int start, int end, XmlTextWriter writer)
    {
        // An empty slice writes nothing at all.
        if (start >= end)
        {
            return;
        }
        writer.WriteStartElement("r");
        // Only these two source kinds set "s". Any other kind leaves it out.
        if (range.kea() == SourceKind.None)
        {
            writer.WriteAttributeString("s", "0");
        }
        else if (range.kea() == SourceKind.Custom)
        {
            writer.WriteAttributeString("s", "2");
        }
        if (range.keb() != FillStyle2.None)
        {
            writer.WriteAttributeString("t", ValueFormatter.angb(range.keb()));
        }
        if (range.kdy() != DataKind.None && range.kdy() != DataKind.Missing)
        {
            writer.WriteAttributeString("cm", ValueFormatter.angb(range.kdy()));
        }
        if (range.keh())
        {
            writer.WriteAttributeString("hidden", "1");
        }
        if (range.keb() == FillStyle2.String && !range.kep())
        {
            writer.WriteAttributeString("t", "str");
        }
        if (range.kei())
        {
            writer.WriteAttributeString("ph", "1");
        }
        if (range.kej())
        {
            writer.WriteAttributeString("vm", "1");
        }
        if (range.ked() != null && range.ked().Length > 0)
        {
            writer.WriteAttributeString("name", range.ked());
        }
        if (range.kdz() != null && range.kdz().Length > 0)
        {
            writer.WriteAttributeString("caption", range.kdz());
        }
        if (range.keg() != null && range.keg().Length > 0)
        {
            writer.WriteAttributeString("format", range.keg());
        }
        if (range.kec() != null && range.kec().Length > 0)
        {
            writer.WriteAttributeString("comment", range.kec());
        }
        if (range.kes() != 0)
        {
            writer.WriteAttributeString("r", ValueFormatter.angb(range.kes()));
        }
        // The spans text is built from only the ker() entries between start and end.
        string spans = ValueFormatter.angb(range.ker(), start, end);
        writer.WriteAttributeString("spans", spans);

        if (range.kek() != null && range.kek().Length > 0)
        {
            string text = range.kek();
            if (range.keb() == FillStyle2.String)
            {
                // For strings, a leading '=' is removed. Text that does not start with a double
                // quote is wrapped in "<t>" tags, and quoted text is kept as it is.
                if (text[0] == '=')
                {
                    text = text.Substring(1);
                }
                else if (text[0] != '"')
                {
                    text = "<t>" + text + "</t>";
                }
            }
            else if (range.keb() == FillStyle2.Date || range.keb() == FillStyle2.Time)
            {
                if (text[0] == '=')
                {
                    text = text.Substring(1);
                }
                // Parsing is attempted only when bbjk rejects the text. Dates are converted
                // through DateConverter using the host's setting, while times become a fraction of
                // a day, so 06:00 gives 0.25.
                if (!NameValidator2.bbjk(text))
                {
                    try
                    {
                        DateTime dateTime = DateTime.Parse(text);
                        if (range.keb() != FillStyle2.Time)
                        {
                            text = ValueFormatter.angb(DateConverter.avft(dateTime, this.Host.afnp().zqe()));
                        }
                        else
                        {
                            TimeSpan timeSpan = dateTime.TimeOfDay;
                            text = ValueFormatter.angb(timeSpan.TotalDays);
                        }
                    }
                    catch
                    {
                        // Text that cannot be parsed as a date falls back to the anhx formatting
                        // instead of failing the write.
                        text = ValueFormatter.anhx(text);
                    }
                }
            }
            else
            {
                text = ValueFormatter.anhx(text);
            }
            writer.WriteStartElement("f");
            // angd is applied to the final text just before it is written.
            writer.WriteString(ValueFormatter.angd(text));
            writer.WriteEndElement();
        }

        // A "v" child is written only for the None and Mixed data kinds.
        if (range.kdy() == DataKind.None || range.kdy() == DataKind.Mixed)
        {
            if (range.keo() != null && range.keo().Length > 0)
            {
                writer.WriteStartElement("v");
                string value = ValueFormatter.anhx(range.keo());
                // This uses the same date and time conversion as the formula text, but here the
                // value has already been passed through anhx.
                if ((range.keb() == FillStyle2.Date || range.keb() == FillStyle2.Time) && !NameValidator2.bbjk(value))
                {
                    try
                    {
                        DateTime dateTime2 = DateTime.Parse(value);
                        if (range.keb() != FillStyle2.Time)
                        {
                            value = ValueFormatter.angb(DateConverter.avft(dateTime2, this.Host.afnp().zqe()));
                        }
                        else
                        {
                            TimeSpan timeSpan2 = dateTime2.TimeOfDay;
                            value = ValueFormatter.angb(timeSpan2.TotalDays);
                        }
                    }
                    catch
                    {
                        value = ValueFormatter.anhx(value);
                    }
                }
                writer.WriteString(ValueFormatter.angd(value));
                writer.WriteEndElement();
            }
        }
        // This closes the "r" element opened at the start of the method.
        writer.WriteEndElement();
    }
}
