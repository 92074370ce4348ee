/*
 * Writes parts of a worksheet's XML through an XmlTextWriter, each method emitting at the writer's
 * current position so the caller fixes the order of sections. Stored text runs and raw entries
 * from the sheet's extra data are copied out unchanged. Attribute sets become child elements of a
 * list element. A flag record becomes one options element carrying an optional hash token. Range
 * records are written by WriteRecord, which gives each entry a sub-range and hands it to
 * WriteFormatting.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class WorksheetXmlWriter
{
    /// <summary>
    /// WriteRaw does no escaping, so each run's Xml and each raw entry string must already be
    /// well-formed markup. Nothing is written when ExtraData is null.
    /// </summary>
    private void WriteRawValues(XmlTextWriter writer)
    {
        ArrayList runs;
        int l;
        ArrayList item;
        int length;
        CellTextRun run;
        // The fixed fragments around the runs are written only when at least one run exists, so an
        // empty list produces no output at all.
        if (this.sheet.ExtraData != null && this.sheet.ExtraData.TextRuns.Count > 0)
        {
            runs = this.sheet.ExtraData.TextRuns;
            writer.WriteRaw("");
            writer.WriteRaw("");
            writer.WriteRaw("");
            for (l = 0; l < runs.Count; l++)
            {
                run = (CellTextRun)runs[l];
                writer.WriteRaw(run.Xml);
            }
            writer.WriteRaw("");
            writer.WriteRaw("");
            writer.WriteRaw("");
        }
        // Raw entries are checked separately from text runs and are written with no surrounding
        // fragments.
        if (this.sheet.ExtraData != null && this.sheet.ExtraData.RawEntries.Count != 0)
        {
            item = this.sheet.ExtraData.RawEntries;
            for (length = 0; length < item.Count; length++)
            {
                writer.WriteRaw((string)item[length]);
            }
        }
    }

    /// <summary>
    /// Writes nothing for an empty list; otherwise one container element with a child per attribute
    /// set.
    /// </summary>
    private void WriteItems(XmlTextWriter writer)
    {
        ItemList items = this.sheet.GetItems();
        if (items.Count != 0)
        {
            writer.WriteStartElement("");
            foreach (AttributeSet attributeSet in items)
            {
                // Sets whose ranges are null or empty are skipped, so the container can end up
                // with no children if every set lacks ranges.
                if (attributeSet.GetRanges() == null || attributeSet.GetRanges().Count == 0)
                {
                    continue;
                }
                writer.WriteStartElement("");
                // An id of 0 is treated as absent; any other id is written as hex.
                if (attributeSet.GetId() != 0)
                {
                    writer.WriteAttributeString("", NumberFormatter2.ToHex((int)attributeSet.GetId()));
                }
                // The whole range list, from index 0 through Count, is joined into one attribute
                // value.
                string str = ValueConverter2.JoinRanges(attributeSet.GetRanges(), 0, attributeSet.GetRanges().Count);
                writer.WriteAttributeString("", str);
                writer.WriteAttributeString("", attributeSet.GetValue());
                if (attributeSet.GetName() != null)
                {
                    writer.WriteAttributeString("", attributeSet.GetName());
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns without writing anything when the sheet has no flag record; otherwise writes exactly
    /// one element.
    /// </summary>
    private void WriteOptions(XmlTextWriter writer)
    {
        Token token;
        FlagRecord flags = this.sheet.GetFlags();
        if (flags == null)
        {
            return;
        }
        writer.WriteStartElement("");
        // When AlgorithmName is set, the algorithm, base64 hash, base64 salt and spin count are
        // written. Otherwise the legacy hash is written only if nonzero. With neither, no hash
        // attributes appear.
        if (flags.target != null)
        {
            token = flags.target;
            if (token.AlgorithmName != null)
            {
                writer.WriteAttributeString("", token.AlgorithmName);
                writer.WriteAttributeString("", Convert.ToBase64String(token.HashValue));
                writer.WriteAttributeString("", Convert.ToBase64String(token.SaltValue));
                writer.WriteAttributeString("", ValueConverter2.ToText(token.SpinCount));
            }
            else if (token.GetLegacyHash() != 0)
            {
                writer.WriteAttributeString("", NumberFormatter2.ToHex(token.GetLegacyHash()));
            }
        }
        // Some flags emit their attribute when false (Selected, Ready, Active, Marked, Dirty) and
        // the rest when true, so a reader must take a missing attribute as the opposite of each
        // condition here.
        if (!flags.Selected())
        {
            writer.WriteAttributeString("", "");
        }
        if (!flags.Ready())
        {
            writer.WriteAttributeString("", "");
        }
        if (!flags.Active())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.Pinned())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.Archived())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.Shared())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.Starred())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.Hidden())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.Muted())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.Enabled())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.Visible())
        {
            writer.WriteAttributeString("", "");
        }
        if (!flags.Marked())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.ReadOnly())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.Locked())
        {
            writer.WriteAttributeString("", "");
        }
        if (flags.Expanded())
        {
            writer.WriteAttributeString("", "");
        }
        if (!flags.Dirty())
        {
            writer.WriteAttributeString("", "");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element per range record: flag attributes, the range reference, an optional name,
    /// then one child per entry.
    /// </summary>
    internal static void WriteRecord(XmlTextWriter writer, RangeRecord record)
    {
        writer.WriteStartElement("");
        if (record.IsFlagged())
        {
            writer.WriteAttributeString("", "");
        }
        if (record.IsRowBased())
        {
            writer.WriteAttributeString("", "");
        }
        CellRange range = record.GetRange();
        writer.WriteAttributeString("", ValueConverter2.ToReference(range));
        // A null name and an empty name are both left out.
        if (record.Name != null && record.Name != "")
        {
            writer.WriteAttributeString("", record.Name);
        }
        foreach (CellContext3 entry in record.GetEntries())
        {
            CellRange entryRange = new CellRange();
            // Not row-based: keeps the record's first row and column and ends at the entry
            // position in both row and column. For a range starting at row 2, column 3 and an
            // entry at position 5, this gives rows 2–5, columns 3–5. Row-based: starts at the
            // position for both and ends at the record's last row and column.
            if (!record.IsRowBased())
            {
                entryRange.FirstRow = range.FirstRow;
                entryRange.FirstColumn = range.FirstColumn;
                entryRange.LastRow = entry.GetPosition();
                entryRange.LastColumn = entry.GetPosition();
            }
            else
            {
                entryRange.FirstRow = entry.GetPosition();
                entryRange.FirstColumn = entry.GetPosition();
                entryRange.LastRow = range.LastRow;
                entryRange.LastColumn = range.LastColumn;
            }
            WorksheetXmlWriter.WriteFormatting(writer, entry, entryRange);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element for an entry: an automatic marker, type-specific attributes, then the
    /// range reference last.
    /// </summary>
    private static void WriteFormatting(XmlTextWriter writer, CellContext3 entry, CellRange range)
    {
        CellType cellType;
        writer.WriteStartElement("");
        // The automatic marker does not depend on the cell type.
        if (entry.GetKind() == ValueKind.Automatic)
        {
            writer.WriteAttributeString("", "");
        }
        cellType = entry.GetCellType();
        switch (cellType)
        {
            // Number and Percent take the same steps: a fixed attribute, then the number converted
            // by ValueConverter2.ToText.
            case CellType.Number:
                writer.WriteAttributeString("", "");
                writer.WriteAttributeString("", ValueConverter2.ToText(entry.GetNumber()));
                break;
            case CellType.Text:
                // Null or empty text falls back to a fixed attribute instead of the text itself.
                if (!string.IsNullOrEmpty(entry.GetText()))
                {
                    writer.WriteAttributeString("", entry.GetText());
                }
                else
                {
                    writer.WriteAttributeString("", "");
                }
                break;
            case CellType.Formula:
                writer.WriteAttributeString("", "");
                writer.WriteAttributeString("", ValueConverter2.ToReference(entry.GetFormula()));
                // An index of -1 means there is none, so the attribute is left out.
                if (entry.GetIndex() != -1)
                {
                    writer.WriteAttributeString("", ValueConverter2.ToText(entry.GetIndex()));
                }
                break;
            case CellType.Percent:
                writer.WriteAttributeString("", "");
                writer.WriteAttributeString("", ValueConverter2.ToText(entry.GetNumber()));
                break;
            // Other cell types add no type attributes but still receive the range reference below.
            default:
                break;
        }
        // Every case writes the reference, after any type-specific attributes.
        writer.WriteAttributeString("", ValueConverter2.ToReference(range));
        writer.WriteEndElement();
    }
}
