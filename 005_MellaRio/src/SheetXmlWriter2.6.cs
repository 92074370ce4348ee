/*
 * Writes a cell record's object tree as XML through an XmlTextWriter: one child element per list
 * entry, then the record's own options, then an optional trailing shape. WriteObjectTree drives
 * the output. For each entry it kept, it calls WriteBoundsElement, then either WriteRunProperties
 * or WriteCellElement, then WriteShapeElement and WriteNode, which adds flag attributes and an
 * orientation element. Every element and attribute name is taken from a RecordTableEnumerator.b
 * call, so each WriteStartElement must be closed by a WriteEndElement on the same branch.
 * HasNonNullEntry scans a list of the same shape for any entry that has options.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes two nested elements holding two values. When rme is true, it first sets rmm and rmo
    /// on options from two differences, so later reads of options see the changed values.
    /// </summary>
    private void WriteBoundsElement(XmlTextWriter writer, BorderOptions options, int level)
    {
        int num = 7;
        writer.WriteStartElement(RecordTableEnumerator.b("", num), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", num), null);
        if (options.rme())
        {
            if (!options.rmf())
            {
                // This call runs before the two setters, so anything it changes is already in
                // place when the differences are taken.
                options.rkv().rpf(false, false);
            }
            options.rmm(options.__n4a44dc15364204a80fe80e90() - options.rmg());
            options.rmo(options.rle() - options.rmh());
        }
        // Both values are divided by the double 4000.0 before CodeTranslator.angw formats them.
        // For example, 6000 becomes 1.5 and 0 stays 0.
        WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), CodeTranslator.angw(options.rml() / 4000.0));
        WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), CodeTranslator.angw(options.rmn() / 4000.0));
        // These two calls close the two elements opened at the top, innermost first.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteObjectTree(XmlTextWriter writer, CellRecord3 record)
    {
        int num = 11;
        // Returning here writes nothing at all, so no empty outer element is produced when
        // HasAnchorData is false.
        if (!HasAnchorData(record))
        {
            return;
        }
        // kind is read once and used to resolve label text for every entry and for the record
        // itself.
        TokenKind5 kind = record.aujl().akux();
        // options may be null. A null value skips the comparison that filters entries, always
        // takes the cell-element branch for entries, and leads to the fallback coded element near
        // the end.
        BorderOptions options = record.aukw();
        writer.WriteStartElement(RecordTableEnumerator.b("", num), null);
        // The null check is on aujn, but the list that is walked comes from aujm.
        if (record.aujn() != null)
        {
            ItemList items = record.aujm();
            for (int index = 0; index < items.khh(); index++)
            {
                CellRecord7 entry = items.khf(index);
                // An entry is skipped, and writes nothing, when it has no options or when the
                // record's options.aebi returns true for those options.
                if (entry.aben() == null || (options != null && options.aebi(entry.aben())))
                {
                    continue;
                }
                BorderOptions entryOptions = entry.aben();
                writer.WriteStartElement(RecordTableEnumerator.b("", num), null);
                WriteCodedElement(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), CodeTranslator.GetAltLabel(entry.abdn));
                // When aebj is true or aebm is false, the entry gets one fixed child element and
                // is closed at once. The end element here pairs with the start above, because
                // continue skips the normal close.
                if (entryOptions.aebj() || !entryOptions.aebm())
                {
                    writer.WriteElementString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
                    writer.WriteEndElement();
                    continue;
                }
                if (!entryOptions.rlh() || entryOptions.rme())
                {
                    WriteBoundsElement(writer, entryOptions, 1);
                }
                // A non-empty aebw array takes precedence. Otherwise a cell element is written
                // only when the record has no options, the fonts differ by IsSameOrEqual, aebr is
                // nonzero, or aebi is true and aedb is a CellRecord7.
                if (entryOptions.aebw() != null && entryOptions.aebw().Length > 0)
                {
                    WriteRunProperties(writer, entryOptions);
                }
                else if (options == null
                    || !IsSameOrEqual(options.aeca(), entryOptions.aeca())
                    || entryOptions.aebr() != 0
                    || (entryOptions.aebi() && entryOptions.aedb() is CellRecord7))
                {
                    FontInfo4 font = entryOptions.rlc();
                    // The fallback font is used only when rlc is null and aebr is nonzero.
                    // Otherwise font can still be null when it is passed on.
                    if (font == null && entryOptions.aebr() != 0)
                    {
                        font = entryOptions.__n2c624232cdd221771294dfbb();
                    }
                    WriteCellElement(writer, font, false, entryOptions.aebr(), entryOptions);
                }
                if (entryOptions.aebi())
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", num), null);
                    string text = ReadTextValue(entryOptions);
                    writer.WriteAttributeString(RecordTableEnumerator.b("", num), text);
                    if (entryOptions.aecg())
                    {
                        writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
                    }
                    writer.WriteEndElement();
                }
                bool shapeWritten = WriteShapeElement(writer, entryOptions.rmd());
                // When no shape was written but aebr is nonzero, an element with null content is
                // written in its place.
                if (!shapeWritten && entryOptions.aebr() != 0)
                {
                    writer.WriteElementString(RecordTableEnumerator.b("", num), null);
                }
                bool positionWritten = false;
                // positionWritten becomes true only when a label was both resolved and written. It
                // is passed to WriteNode as showFlags, so that entry's set flags are also emitted.
                if (!entryOptions.aebg && entryOptions.aedh() != AlignmentKind4.None)
                {
                    string label = CodeTranslator.ResolveLabelText(entryOptions.aedh(), kind);
                    if (label != null)
                    {
                        positionWritten = true;
                        WriteCodedElement(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), label);
                    }
                }
                // forceFlags is true for entries, so a nonzero orientation in WriteNode also turns
                // on the flag attributes.
                WriteNode(writer, entryOptions, true, positionWritten);
                writer.WriteEndElement();
            }
        }
        if (options != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", num), null);
            string text = ReadTextValue(options);
            writer.WriteAttributeString(RecordTableEnumerator.b("", num), text);
            // Exactly one of two fixed attribute pairs is written, chosen by aecx.
            if (options.aecx())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
            }
            writer.WriteEndElement();
            WriteShapeElement(writer, options.rmd());
            // The record's font is compared with the workbook context's font, not with the
            // entries' fonts.
            if (!IsSameOrEqual(workbookContext.rqd().rlc(), options.aeca()) || options.aebr() != 0)
            {
                FontInfo4 font = options.rlc();
                // Unlike the entry path, a nonzero aebr replaces the font even when rlc returned
                // one.
                if (options.aebr() != 0)
                {
                    font = options.__n2c624232cdd221771294dfbb();
                }
                WriteCellElement(writer, font, false, options.aebr(), options);
            }
            // Unlike the entry path, aedh is not checked against None here. A null label simply
            // writes nothing.
            if (!options.aebg)
            {
                string label = CodeTranslator.ResolveLabelText(options.aedh(), kind);
                if (label != null)
                {
                    WriteCodedElement(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), label);
                }
            }
            // With both flags false, WriteNode writes flag attributes only when aebe or rme is
            // true, or when a nonzero orientation sets showFlags.
            WriteNode(writer, options, false, false);
            if (!options.aedf())
            {
                WriteCodedElement(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
            }
        }
        else
        {
            WriteCodedElement(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        // The test is on akwe, while the shape written comes from akve.
        if (record.aujl().akwe() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", num), null);
            WriteShapeElement(writer, record.aujl().akve());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns true at the first entry whose aben is non-null, and false for an empty list or a
    /// list with none.
    /// </summary>
    private bool HasNonNullEntry(ItemList items)
    {
        for (int index = 0; index < items.khh(); index++)
        {
            CellRecord7 entry = items.khf(index);
            if (entry.aben() != null)
            {
                return true;
            }
        }
        return false;
    }

    private void WriteNode(XmlTextWriter writer, BorderOptions options, bool forceFlags, bool showFlags)
    {
        int num = 1;
        string position = null;
        // An orientation string is produced only when aeda is true and aecz is nonzero. In that
        // case forceFlags promotes the caller's showFlags to true.
        if (options.aeda() && options.aecz() != 0)
        {
            position = CodeTranslator.FormatOrientation(options.aecz());
            if (forceFlags)
            {
                showFlags = true;
            }
        }
        // In full mode, each of five attributes is written with one of two values. In showFlags
        // mode, only the four set flags are written, and aecs is never included.
        if (options.aebe || options.rme())
        {
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), options.aecs() ? RecordTableEnumerator.b("", num) : RecordTableEnumerator.b("", num));
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), options.aecf() ? RecordTableEnumerator.b("", num) : RecordTableEnumerator.b("", num));
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), options.aecl() ? RecordTableEnumerator.b("", num) : RecordTableEnumerator.b("", num));
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), options.aecn() ? RecordTableEnumerator.b("", num) : RecordTableEnumerator.b("", num));
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), options.aecr() ? RecordTableEnumerator.b("", num) : RecordTableEnumerator.b("", num));
        }
        else if (showFlags)
        {
            if (options.aecf())
            {
                WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
            }
            if (options.aecl())
            {
                WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
            }
            if (options.aecn())
            {
                WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
            }
            if (options.aecr())
            {
                WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
            }
        }
        // Group, title and label kinds get their own attributes, chosen by aedc and aebe. Any
        // other kind gets a single fixed attribute, written only when aebe or showFlags is true.
        if (ShapeCollection2.IsGroupKind(options.aecb()) || ShapeCollection2.IsTitleKind(options.aecb()) || ShapeCollection2.IsLabelKind(options.aecb()))
        {
            if (options.aedc())
            {
                // aedb is expected to be a CellRecord3 whenever aedc is true. Any other type makes
                // the cast throw InvalidCastException.
                WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), ((CellRecord3)options.aedb()).aumk() ? RecordTableEnumerator.b("", num) : RecordTableEnumerator.b("", num));
            }
            if (options.aebe)
            {
                WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), options.aebp() ? RecordTableEnumerator.b("", num) : RecordTableEnumerator.b("", num));
            }
            else if (showFlags && options.aebp())
            {
                WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
            }
        }
        else if (options.aebe)
        {
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        else if (showFlags)
        {
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        }
        // The orientation element is written last, after all of the attribute writes.
        if (position != null)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", num), position);
        }
    }
}
