/*
 * Writes a range's entries as nested XML through an XmlTextWriter. WriteContainer returns early
 * when the range has no child. Otherwise it opens one element and writes a "row" element for each
 * note entry that has a record and is not matched by the range's validation rule. It then writes
 * either a single fallback element or the rule's own element set, followed by an optional trailing
 * element. WriteSizedRecord and WriteCellRecord are called for each row and for the rule, and each
 * closes every element it opens, so calls nest cleanly. HasEntries reports whether any item in a
 * collection carries a record.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

 internal partial class SheetXmlWriter2
    {
        /// <summary>
        /// Writes a table/column pair holding "min" and "max" children, each value divided by
        /// 4000.0 before formatting; for example, a stored 8000 is written as 2.
        /// </summary>
        private void WriteSizedRecord(XmlTextWriter writer, BorderRecord2 record, int mode)
        {
            writer.WriteStartElement("table", null);
            writer.WriteStartElement("column", null);
            // When rlj() holds, the record's two stored values are overwritten with differences
            // before they are read below, so this method mutates the record it writes.
            if (record.rlj())
            {
                // roj(false, false) runs on rka() only when rlk() is false, and always before the
                // subtractions.
                if (!record.rlk())
                    record.rka().roj(false, false);
                // The stored value is a difference; for example, 10000 minus 2000 stores 8000.
                record.rlr(record.__n4a44dc15364204a80fe80e90() - record.rll());
                record.rlt(record.rkj() - record.rlm());
            }
            WriteListElement(writer, "min", ValueFormatter.angb(record.rlq() / 4000.0));
            WriteListElement(writer, "max", ValueFormatter.angb(record.rls() / 4000.0));
            // Elements close in reverse order of opening: column first, then table.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private void WriteContainer(XmlTextWriter writer, RangeCell range)
        {
            // Every formatting call in this method passes key 0, while WriteCellRecord uses 4.
            int key = 0;
            // Nothing is written at all for a range without children, not even the outer element.
            if (!HasAnyChild(range))
                return;
            // The kind is read once and reused to format every style in both the row loop and the
            // rule section.
            RecordKind kind = range.auiq().akuc();
            BorderRecord2 rule = range.PeekValidationRule();
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            if (range.PeekNotes() != null)
            {
                NodeCollection notes = range.Notes();
                for (int index = 0; index < notes.Count(); index++)
                {
                    BoundsSource entry = notes.GetAt(index);
                    // Entries without a record produce no row.
                    if (entry.abds() == null)
                        continue;
                    // Entries that the rule's aean accepts are left out, so they produce no row.
                    if (rule != null && rule.aean(entry.abds()))
                        continue;
                    BorderRecord2 cellRecord = entry.abds();
                    writer.WriteStartElement("row", null);
                    WriteListElement(writer, "r", "http://schemas.openxmlformats.org/spreadsheetml/2006/main", ValueFormatter.anhq(entry.abcs));
                    if (cellRecord.aeao() || !cellRecord.aear())
                    {
                        writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                        writer.WriteEndElement();
                        continue;
                    }
                    // The sized record is skipped only when rkm() is true and rlj() is false.
                    if (!cellRecord.rkm() || cellRecord.rlj())
                        this.WriteSizedRecord(writer, cellRecord, 1);
                    // A non-empty text body takes precedence, and no cell is written. Otherwise a
                    // cell is written when there is no rule, the usi comparison fails, aeaw is
                    // non-zero, or the record has aean and its aecg is a BoundsSource.
                    if (cellRecord.aebb() != null && cellRecord.aebb().Length > 0)
                    {
                        this.WriteTextBody(writer, cellRecord);
                    }
                    else if (rule == null
                        || !usi(rule.aebf(), cellRecord.aebf())
                        || cellRecord.aeaw() != 0
                        || (cellRecord.aean() && cellRecord.aecg() is BoundsSource))
                    {
                        CellData3 cellData = cellRecord.rkh();
                        // The alternate data source is used only when rkh() is null and aeaw is
                        // non-zero, so null can still reach WriteCell when aeaw is zero.
                        if (cellData == null && cellRecord.aeaw() != 0)
                            cellData = cellRecord.__n2c624232cdd221771294dfbb();
                        this.WriteCell(writer, cellData, false, cellRecord.aeaw(), cellRecord);
                    }
                    if (cellRecord.aean())
                    {
                        writer.WriteStartElement("f", null);
                        string value = this.usi(cellRecord);
                        writer.WriteAttributeString("t", value);
                        if (cellRecord.aebl())
                            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                        writer.WriteEndElement();
                    }
                    // When usi writes nothing and aeaw is non-zero, an empty element with null
                    // content is written in its place.
                    bool written = this.usi(writer, cellRecord.rli());
                    if (!written && cellRecord.aeaw() != 0)
                        writer.WriteElementString(RecordTableEnumerator.b("", key), null);
                    bool hasStyle = false;
                    // A style is written only when aeal is false, the color is not Automatic, and
                    // formatting returns non-null. Writing it sets hasStyle, which makes
                    // WriteCellRecord emit the flags that are set.
                    if (!cellRecord.aeal && cellRecord.aecm() != ColorKind2.Automatic)
                    {
                        string style = ValueFormatter.angb(cellRecord.aecm(), kind);
                        if (style != null)
                        {
                            hasStyle = true;
                            WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), style);
                        }
                    }
                    this.WriteCellRecord(writer, cellRecord, true, hasStyle);
                    writer.WriteEndElement();
                }
            }
            // Without a rule, one fixed element stands in for the whole rule section.
            if (rule == null)
            {
                WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            else
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                string ruleName = this.usi(rule);
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), ruleName);
                // aecc() chooses which of two attribute pairs is written.
                if (rule.aecc())
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                else
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                writer.WriteEndElement();
                this.usi(writer, rule.rli());
                if (!usi(sheetContext.rpi().rkh(), rule.aebf()) || rule.aeaw() != 0)
                {
                    CellData3 ruleData = rule.rkh();
                    if (rule.aeaw() != 0)
                        ruleData = rule.__n2c624232cdd221771294dfbb();
                    this.WriteCell(writer, ruleData, false, rule.aeaw(), rule);
                }
                // Unlike the row path, Automatic colors are not excluded here; only a null
                // formatting result is skipped.
                if (!rule.aeal)
                {
                    string ruleStyle = ValueFormatter.angb(rule.aecm(), kind);
                    if (ruleStyle != null)
                        WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), ruleStyle);
                }
                // Both flags are false, so a stored value never forces flag output for the rule.
                this.WriteCellRecord(writer, rule, false, false);
                if (!rule.aeck())
                    WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            // The presence test reads akvj(), while the content comes from akuj().
            if (range.auiq().akvj() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                this.usi(writer, range.auiq().akuj());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns true at the first item whose abds() is non-null, and false for an empty
        /// collection or one where every record is null.
        /// </summary>
        private bool HasEntries(NodeCollection items)
        {
            int index = 0;
            while (index < items.Count())
            {
                BoundsSource entry = items.GetAt(index);
                if (entry.abds() != null)
                {
                    return true;
                }
                ++index;
            }
            return false;
        }

        private void WriteCellRecord(
          XmlTextWriter writer,
          BorderRecord2 record,
          bool isEntry,
          bool writeFlags)
        {
            int key = 4;
            string valueText = null;
            // valueText is set when aecf() holds and aece() is non-zero; it is written last as
            // "v". For row entries (isEntry true) it also turns on writeFlags.
            if (record.aecf() && record.aece() != 0)
            {
                valueText = ValueFormatter.angb(record.aece());
                if (isEntry)
                    writeFlags = true;
            }
            // When aeaj or rlj() holds, all five flags are written with either value. Otherwise,
            // with writeFlags, only the four true ones among aebk, aebq, aebs and aebw are
            // written, and aebx is not written.
            if (record.aeaj || record.rlj())
            {
                WriteListElement(writer, RecordTableEnumerator.b("", key), record.aebx() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
                WriteListElement(writer, RecordTableEnumerator.b("", key), record.aebk() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
                WriteListElement(writer, RecordTableEnumerator.b("", key), record.aebq() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
                WriteListElement(writer, RecordTableEnumerator.b("", key), record.aebs() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
                WriteListElement(writer, RecordTableEnumerator.b("", key), record.aebw() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
            }
            else if (writeFlags)
            {
                if (record.aebk())
                    WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                if (record.aebq())
                    WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                if (record.aebs())
                    WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                if (record.aebw())
                    WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            // The three AttributeRules checks on aebg() choose the branch that also handles aech
            // and aeau.
            if (AttributeRules.amng(record.aebg()) || AttributeRules.amnq(record.aebg()) || AttributeRules.amnr(record.aebg()))
            {
                // When aech() holds, aecg() must be a RangeCell, or the cast throws
                // InvalidCastException.
                if (record.aech())
                    WriteListElement(writer, RecordTableEnumerator.b("", key), ((RangeCell)record.aecg()).aulp() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
                if (record.aeaj)
                    WriteListElement(writer, RecordTableEnumerator.b("", key), record.aeau() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
                else if (writeFlags && record.aeau())
                    WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            else if (record.aeaj)
            {
                // When aeaj holds, this element is written even when writeFlags is false.
                WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            else if (writeFlags)
            {
                WriteListElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            // The value element comes after all flag elements.
            if (valueText != null)
                writer.WriteElementString("v", valueText);
        }
    }
