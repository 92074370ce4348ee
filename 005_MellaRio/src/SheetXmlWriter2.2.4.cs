/*
 * Writes one worksheet as XML through an XmlTextWriter. It opens an outer element, may reset
 * several settings on workbook.ror() before computing visibility, and writes a bounds element. It
 * then walks workbook.ron(), sending each record to one writer chosen by its TokenKind2 while
 * SheetFlags gathers state from every record. After the loop it uses those flags to write
 * condition and difference elements, then an optional filter list and the remaining records. Each
 * per-record writer opens its own element, emits the cells of workbook.roo() that point back to
 * that exact record instance, adds record-specific children, calls WriteFlagsElement and closes
 * its element, so the nesting stays balanced.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary />
    private void WriteWorksheetElement(XmlTextWriter writer)
    {
        // The matching WriteEndElement at the end of the method closes this element, so every call
        // in between must leave the writer at the same depth.
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
        // When abad() is true, rnu and five setters on ror() are set to false first, so the
        // visibility check below reads the reset values.
        if (workbook.ror().abad())
        {
            workbook.rnu(false, false);
            workbook.ror().rjz(false);
            workbook.ror().rkb(false);
            workbook.ror().rkd(false);
            workbook.ror().rkr(false);
            workbook.ror().riy(false);
        }
        // The mask test fails only when both bits of 24 are set: rny() of 8 gives 8, which is not
        // 24, so it passes, while 24 or 31 give 24, so visible is false. All three ror() getters
        // must also be true.
        bool visible = (workbook.rny() & 24) != 24
            && workbook.ror().rjy()
            && workbook.ror().rka()
            && workbook.ror().rkc();
        WriteBoundsElement(writer, workbook.ror(), RecordTableEnumerator.b("", 12), false, visible, workbook.ror().rix());

        // flags builds up over the whole loop and is read only after it, because the blocks below
        // depend on every record.
        SheetFlags flags = new SheetFlags();
        RecordCollection records = workbook.ron();
        // The first matching test wins, so a kind that satisfies two predicates goes only to the
        // earlier writer, and reordering the branches changes the output. A record that matches no
        // test writes nothing but still reaches ysb.
        for (int index = 0; index < records.Count; index++)
        {
            BiffRecord record = records.mjg(index);
            TokenKind2 kind = record.aktm();
            if (CellFilter.ammu(kind) || CellFilter.ammx(kind))
            {
                WriteTextRecord(writer, record);
            }
            else if (CellFilter.amnb(kind))
            {
                WriteRangeRecord(writer, record);
            }
            else if (kind == TokenKind2.TopN
                || kind == TokenKind2.TopPercent
                || kind == TokenKind2.BottomN
                || kind == TokenKind2.BottomPercent)
            {
                WriteNumberRecord(writer, record);
            }
            else if (kind == TokenKind2.BelowAverage || kind == TokenKind2.AboveAverage)
            {
                WriteValueRecord(writer, record);
            }
            else if (CellFilter.ammk(kind))
            {
                WriteDataItems(writer, record);
            }
            else if (CellFilter.ammy(kind))
            {
                WriteFormulaItems(writer, record);
            }
            else if (CellFilter.amna(kind))
            {
                WriteItemList(writer, record);
            }
            else if (ValueFormatter.angk(kind))
            {
                WriteFormulaList(writer, record);
            }
            else if (CellFilter.amml(kind))
            {
                WriteValueItems(writer, record);
            }
            else if (CellFilter.ammm(kind))
            {
                WriteRuleItems(writer, record);
            }
            else if (CellFilter.amms(kind))
            {
                WriteCellItems(writer, record);
            }
            // Runs for every record, including those no branch handled.
            flags.ysb(record);
        }

        // Everything in this block depends on yrz. For the rot/rou pair yrv takes precedence over
        // yrr, and if neither is set nothing is written for that pair.
        if (flags.yrz)
        {
            if (flags.yrv)
            {
                // The two calls swap their first two arguments, so the pair is written in both
                // directions, each with the last argument true.
                WriteConditionElement(writer, workbook.rot(), workbook.rou(), flags.yrx, flags.yrt, true);
                WriteConditionElement(writer, workbook.rou(), workbook.rot(), flags.yrx, flags.yrt, true);
            }
            else if (flags.yrr)
            {
                // When only yrr holds, a difference element is written one way and a condition
                // element the other way with the last argument false.
                WriteCellDifference(writer, workbook.rot(), workbook.rou(), flags.yrx, flags.yrt);
                WriteConditionElement(writer, workbook.rou(), workbook.rot(), flags.yrx, flags.yrt, false);
            }
            // Only reachable when yrz is set. yry both selects the branch and is passed as an
            // argument, so it is always true in the first branch and false in the second.
            if (flags.yrs)
            {
                if (flags.yry)
                {
                    WriteConditionElement(writer, workbook.rox(), workbook.rov(), flags.yry, flags.yru, true);
                    WriteConditionElement(writer, workbook.rov(), workbook.rox(), flags.yry, flags.yru, true);
                }
                else
                {
                    WriteCellDifference(writer, workbook.rox(), workbook.rov(), flags.yry, flags.yru);
                    WriteConditionElement(writer, workbook.rov(), workbook.rox(), flags.yry, flags.yru, false);
                }
            }
            if (flags.ysa)
            {
                WriteRecord(writer);
            }
        }
        // Depends only on rpg(), not on the gathered flags.
        if (workbook.rpg())
        {
            WriteFilterList(writer);
        }
        // Written after every per-record and condition element, as the last child before the outer
        // element closes.
        WriteRecords(writer, workbook.ror().rkt());
        writer.WriteEndElement();
    }

    /// <summary />
    private void WriteRuleItems(XmlTextWriter writer, BiffRecord record)
    {
        // Opens the element that holds this record's rule content; the WriteEndElement at the end
        // of the method closes it.
        writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
        CellCollection cells = workbook.roo();
        // Matching uses reference equality on auhz(), so a record that is equal but a separate
        // instance does not match. The index passed is the cell's position in the whole
        // collection, not a count of matches, and the full scan repeats for every record.
        for (int index = 0; index < cells.Count; index++)
        {
            WorksheetCell cell = cells.akrk(index);
            if (ReferenceEquals(cell.auhz(), record))
            {
                WriteNode(writer, cell, index);
            }
        }
        // Optional text child built from akuy().
        if (record.akts())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
            WriteTextElement(writer, record.akuy());
            writer.WriteEndElement();
        }
        // Writes an inner element that contains an optional scalar (omitted when aktz() equals
        // 150), then two wrapped text children from aktx() and akud(), each read through abbw().
        // The three start calls are each closed before the outer WriteEndElement.
        if (record.akuc())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
            if (record.aktz() != 150)
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 6), ValueFormatter.anha(record.aktz()));
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
            RecordPart part = record.aktx();
            WriteTextElement(writer, part.abbw());
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
            part = record.akud();
            WriteTextElement(writer, part.abbw());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        // Every writer here calls WriteFlagsElement last, just before closing its element.
        WriteFlagsElement(writer, record);
        writer.WriteEndElement();
    }

    /// <summary />
    private void WriteValueItems(XmlTextWriter writer, BiffRecord record)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
        CellCollection cells = workbook.roo();
        for (int index = 0; index < cells.Count; index++)
        {
            WorksheetCell cell = cells.akrk(index);
            if (ReferenceEquals(cell.auhz(), record))
            {
                WriteNode(writer, cell, index);
            }
        }
        // The scalar child appears only when akuo() differs from 100; a value of 100 produces no
        // element.
        if (record.akuo() != 100)
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 3), ValueFormatter.anha(record.akuo()));
        }
        // akuh() and a Bottom value type each add one fixed-content child, independently of each
        // other.
        if (record.akuh())
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
        }
        if (record.akup() == ValueType.Bottom)
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
        }
        WriteFlagsElement(writer, record);
        writer.WriteEndElement();
    }

    /// <summary />
    private void WriteCellItems(XmlTextWriter writer, BiffRecord record)
    {
        // The element name depends on whether the kind is one of the two blank kinds.
        if (record.aktm() == TokenKind2.ContainsBlanks || record.aktm() == TokenKind2.NotContainsBlanks)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
        }
        // For the two negated kinds this child is written before the cells, so it comes first
        // inside the element. ContainsBlanks passes the first test but not this one.
        if (record.aktm() == TokenKind2.NotContainsErrors || record.aktm() == TokenKind2.NotContainsBlanks)
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        CellCollection cells = workbook.roo();
        for (int index = 0; index < cells.Count; index++)
        {
            WorksheetCell cell = cells.akrk(index);
            if (ReferenceEquals(cell.auhz(), record))
            {
                WriteNode(writer, cell, index);
            }
        }
        WriteFlagsElement(writer, record);
        writer.WriteEndElement();
    }

    /// <summary />
    private void WriteFormulaItems(XmlTextWriter writer, BiffRecord record)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 13), null);
        // The kind is turned into text by angd, and the next child depends on akug(). Both are
        // written before the matching cells.
        string val = ValueFormatter.angd(record.aktm());
        WriteSimpleElement(writer, RecordTableEnumerator.b("", 13), val);
        string str1 = record.akug() ? RecordTableEnumerator.b("", 13) : RecordTableEnumerator.b("", 13);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", 13), str1);
        CellCollection cells = workbook.roo();
        for (int index = 0; index < cells.Count; index++)
        {
            WorksheetCell cell = cells.akrk(index);
            if (ReferenceEquals(cell.auhz(), record))
            {
                WriteNode(writer, cell, index);
            }
        }
        WriteFlagsElement(writer, record);
        writer.WriteEndElement();
    }

    /// <summary />
    private void WriteFormulaList(XmlTextWriter writer, BiffRecord record)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
        // Same layout as WriteFormulaItems, but the kind is turned into text by anfm.
        string val = ValueFormatter.anfm(record.aktm());
        WriteSimpleElement(writer, RecordTableEnumerator.b("", 14), val);
        string str1 = record.akug() ? RecordTableEnumerator.b("", 14) : RecordTableEnumerator.b("", 14);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", 14), str1);
        CellCollection cells = workbook.roo();
        for (int index = 0; index < cells.Count; index++)
        {
            WorksheetCell cell = cells.akrk(index);
            if (ReferenceEquals(cell.auhz(), record))
            {
                WriteNode(writer, cell, index);
            }
        }
        WriteFlagsElement(writer, record);
        writer.WriteEndElement();
    }

    /// <summary />
    private void WriteDataItems(XmlTextWriter writer, BiffRecord record)
    {
        // flag is computed once and used twice: it picks the element name here, and it gates the
        // rpk() child at the end.
        bool flag = CellFilter.ammp(record.aktm());
        if (flag)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
        }
        string val = ValueFormatter.angz(record.aktm());
        WriteSimpleElement(writer, RecordTableEnumerator.b("", 1), val);
        string val1 = record.akug() ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", 1), val1);
        CellCollection cells = workbook.roo();
        for (int index = 0; index < cells.Count; index++)
        {
            WorksheetCell cell = cells.akrk(index);
            if (ReferenceEquals(cell.auhz(), record))
            {
                WriteNode(writer, cell, index);
            }
        }
        // Optional text child built from akux(), placed after the cells.
        if (record.akty())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
            WriteTextElement(writer, record.akux());
            writer.WriteEndElement();
        }
        // The value is read from workbook rather than from the record. It is written only when
        // flag is set and rpk() is not 150.
        if (flag && workbook.rpk() != 150)
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 1), ValueFormatter.anha(workbook.rpk()));
        }
        WriteFlagsElement(writer, record);
        writer.WriteEndElement();
    }
}
