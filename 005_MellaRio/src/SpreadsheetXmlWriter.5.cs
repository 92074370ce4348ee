/*
 * Serializes a CellFormulaData and the CellData4 cells it refers to into an XmlTextWriter as
 * nested elements. WriteElementTree is the entry point: it opens one outer element, writes one
 * child element for each usable item in the formula's item list, then a section for the base cell
 * (or a single fallback value when there is none), and finally an optional block of children. For
 * each cell it calls WriteTiming, WriteShape or WriteCell, WriteChildren and WriteCellContent in a
 * fixed order, so the output order follows the call order. WriteTiming changes the cell it is
 * given before reading from it. Every element and attribute name comes from
 * RecordTableEnumerator.b, with the local num as its second argument.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetXmlWriter {
    /// <summary>
    /// Writes two nested elements holding two scaled values of the cell. When rbr() is true it
    /// first changes the cell itself, so the adjustment stays after the call and is seen by any
    /// later reader of those values.
    /// </summary>
    private void WriteTiming(System.Xml.XmlTextWriter writer, CellData4 cell, int index) {
        int num = 3;
        writer.WriteStartElement(RecordTableEnumerator.b("HõÑ¦ph<Õì$ú<ÂJ¨Ø<¾vä¼Õ«â", num), null);
        writer.WriteStartElement(RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ï$ä",
                                           num), null);
        if (cell.rbr())
        {
            // rai().rel(false, false) is called only when rbs() is false, and always before the
            // two subtractions below.
            if (!cell.rbs())
            { cell.rai().rel(false, false); }

            // Each value is replaced by itself minus an offset: the first getter's value less
            // rbt(), and, through rca, the second getter's value less rbu(). For example, 1000
            // with rbt() of 200 is stored back as 800.
            cell.__n19581e27de7ced00ff1ce50b(cell.__n19581e27de7ced00ff1ce50b() - cell.rbt());
            cell.rca(cell.__n2c624232cdd221771294dfbb() - cell.rbu());
        }

        // Both values are divided by 4000.0 as doubles before formatting, so a raw 6000 is written
        // as the formatted form of 1.5. Both calls pass the same name string.
        WriteNamedValue(writer, RecordTableEnumerator.b("@¾Ì\u0081µh<£ëÃÂ\u0010ª±õ", num), ValueFormatter.amcy(cell.rby() / 4000.0));
        WriteNamedValue(writer, RecordTableEnumerator.b("@¾Ì\u0081µh<£ëÃÂ\u0010ª±õ",
                              num), ValueFormatter.amcy(cell.rbz() / 4000.0));
        // The inner element is closed first, then the outer one that was opened at the start.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes nothing when HasDataRows reports false. Otherwise one outer element is opened here
    /// and closed at the very end, and every branch in between only adds content inside it.
    /// </summary>
    private void WriteElementTree(System.Xml.XmlTextWriter writer, CellFormulaData formula) {
        int num = 3;
        if (!HasDataRows(formula))
        { return; }

        // kind is read once and passed to every value formatting below, for the entries and the
        // base cell alike.
        TokenKind kind = formula.atcv().ajrk();
        CellData4 baseCell = formula.atcs();
        writer.WriteStartElement(RecordTableEnumerator.b("HõÑ¦ph<Õì$ú<ÂJ¨Ø<¾vä¼Ö",
                                           num), null);
        // The item loop runs only when atbj() is non-null, even though the items themselves come
        // from atbf().
        if (formula.atbj() != null)
        {
            ItemList items = formula.atbf();
            for (int index = 0; index < items.jyx(); index++)
            {
                ExtensionItem item = items.jyt(index);
                CellData4 entry = item.aail();
                // Null entries are skipped, and so is any entry for which baseCell.adam returns
                // true, so that cell is written only in the base section below. When baseCell is
                // null, no non-null entry is skipped.
                if (entry == null || (baseCell != null && baseCell.adam(entry)))
                { continue; }

                // Each kept entry gets its own element. It is opened here and closed at the end of
                // the loop body, whichever branch runs.
                writer.WriteStartElement(RecordTableEnumerator.b("HõÑ¦ph<Õì$ú<ÂJ¨Ø<¾vä¼Ö", num), null);
                WriteTaggedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ï$ä",
                                     num), RecordTableEnumerator.b("@µ¯²¬â", num), ValueFormatter.amen(item.aahg));
                // When adah() is true or adce() is false, the entry gets only its item value and
                // one fixed element, with none of the cell content below.
                if (entry.adah() || !entry.adce())
                {
                    writer.WriteElementString(RecordTableEnumerator.b("HõÇ¨Ñ|y", num), RecordTableEnumerator.b("@«¶¦×y", num));
                }
                else
                {
                    if (!entry.rat() || entry.rbr())
                    { WriteTiming(writer, entry, 1); }

                    // A non-empty adat() array is written through WriteCell instead of WriteShape.
                    // The shape is written only when there is no base cell, the base cell's adax()
                    // is not equivalent to the entry's, adap() is nonzero, or adbx() holds with
                    // adbo() being an ExtensionItem.
                    if (entry.adat() != null && entry.adat().Length > 0)
                    { WriteCell(writer, entry); }
                    else if (baseCell == null || !AreEquivalent(baseCell.adax(), entry.adax()) || entry.adap() != 0 ||
                             (entry.adbx() && entry.adbo() is ExtensionItem))
                    {
                        FontInfo font = entry.rap();
                        // Falls back to the second font getter only when rap() returned null and
                        // adap() is nonzero; a non-null font from rap() is kept.
                        if (font == null && entry.adap() != 0)
                        { font = entry.__n4a44dc15364204a80fe80e90(); }
                        WriteShape(writer, font, false, entry.adap(), entry);
                    }

                    if (entry.adbx())
                    {
                        writer.WriteStartElement(RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ì", num), null);
                        string entryValue = FormatItemValue(entry);
                        writer.WriteAttributeString(RecordTableEnumerator.b("@°¦", num), entryValue);
                        // The extra attribute is added only when adbw() is true; otherwise the
                        // element carries just the formatted item value.
                        if (entry.adbw())
                        {
                            writer.WriteAttributeString(RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097¾\u0002ÂS¨Ì<ç", num),
                                                        RecordTableEnumerator.b("}Ã½¼Ûyg¯â", num));
                        }
                        writer.WriteEndElement();
                    }

                    bool childrenWritten = WriteChildren(writer, entry.rbq());
                    // When WriteChildren reports that nothing was written and adap() is nonzero,
                    // an empty placeholder element is written instead.
                    if (!childrenWritten && entry.adap() != 0)
                    { writer.WriteElementString(RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó", num), null); }

                    bool hasValue = false;
                    // Values of ValueKind4 9 are not formatted for entries. A null result from
                    // amcy writes nothing and leaves hasValue false, which changes what
                    // WriteCellContent emits.
                    if (!entry.adae && entry.adbq() != (ValueKind4)9)
                    {
                        string text = ValueFormatter.amcy(entry.adbq(), kind);
                        if (text != null)
                        {
                            hasValue = true;
                            WriteTaggedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ï$ä",
                                                 num), RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097¾\u0000ÂI¿°", num), text);
                        }
                    }

                    // isEntry is true here, so a rotation value in WriteCellContent can also turn
                    // on the flag output for this entry.
                    WriteCellContent(writer, entry, true, hasValue);
                }

                writer.WriteEndElement();
            }
        }

        // The base cell section is written after all entries. Without a base cell, a single tagged
        // value is written in its place.
        if (baseCell != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ì", num), null);
            string baseValue = FormatItemValue(baseCell);
            writer.WriteAttributeString(RecordTableEnumerator.b("@°¦", num), baseValue);
            // The second attribute is always written, with one of two values chosen by adbt().
            if (baseCell.adbt())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097¾\u0003ÂS¥æªpw×", num),
                                            RecordTableEnumerator.b("}Ã½¼Ûyg¯â", num));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097¾\u0003ÂS¥æªpw×", num),
                                            RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097 0*ªÇ½", num));
            }
            writer.WriteEndElement();
            WriteChildren(writer, baseCell.rbq());

            // Unlike the entry branch, the comparison here is against context.rft().rap(). When
            // adap() is nonzero, the second font getter replaces rap() even if rap() was non-null.
            if (!AreEquivalent(context.rft().rap(), baseCell.adax()) || baseCell.adap() != 0)
            {
                FontInfo font = baseCell.rap();
                if (baseCell.adap() != 0)
                { font = baseCell.__n4a44dc15364204a80fe80e90(); }
                WriteShape(writer, font, false, baseCell.adap(), baseCell);
            }

            // No ValueKind4 9 check is made for the base cell, unlike for entries; only adae and a
            // null format result suppress the value.
            if (!baseCell.adae)
            {
                string text = ValueFormatter.amcy(baseCell.adbq(), kind);
                if (text != null)
                {
                    WriteTaggedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ï$ä",
                                         num), RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097¾\u0000ÂI¿°", num), text);
                }
            }

            // It is passed isEntry false and hasValue false, so for the base cell only the parts
            // driven by adac, rbr() and aday(), plus the rotation element, can appear.
            WriteCellContent(writer, baseCell, false, false);
            // Written after the cell content, so it follows that content in the output.
            if (!baseCell.adcd())
            {
                WriteTaggedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ï$ä",
                                     num), RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097", num),
                       RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097 0*ªÇ½", num));
            }
        }
        else
        {
            WriteTaggedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ï$ä",
                                 num), RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097", num),
                   RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó", num));
        }

        // The trailing block is written only when ajss() is non-null, and it wraps the children of
        // ajrp(), which is a different getter from the one tested.
        if (formula.atcv().ajss() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("HõÇ¨Ñ|y", num), null);
            WriteChildren(writer, formula.atcv().ajrp());
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Scans the items from index 0 and returns true at the first item whose aail() is non-null, so
    /// it reports whether any item has a cell. An empty list returns false.
    /// </summary>
    private bool HasEmptyEntry(ItemList items) {
        int i = 0;
        ExtensionItem item;
        while (i < items.jyx())
        {
            item = items.jyt(i);
            if (item.aail() != null)
            { return true; }

            i++;
        }
        return false;
    }
    /// <summary>
    /// Writes a cell's flag values, then values decided by the aday() checks, then an optional
    /// rotation element, in that order. hasValue is a local copy, so changing it below does not
    /// reach the caller. Example: an entry with adac and rbr() false, no value text, adbz() true
    /// and adag() 45 gets angle set and hasValue true. Each true flag among adbc, adbj, adak and
    /// adbb is then written, followed by the angle element. The same cell with isEntry false writes
    /// only the angle element, apart from the adca part.
    /// </summary>
    private void WriteCellContent(System.Xml.XmlTextWriter writer, CellData4 cell, bool isEntry, bool hasValue) {
        // num is 17 here, while the methods above pass 3, even for identical first arguments.
        int num = 17;

        string angle = null;
        if (cell.adbz() && cell.adag() != 0)
        {
            angle = ValueFormatter.amcy(cell.adag());
            if (isEntry)
            { hasValue = true; }
        }

        // When adac or rbr() is true, all five values are written, each with one of two strings
        // picked by its flag. Otherwise, when hasValue is set, only the true flags are written,
        // and adbp() is not written at all.
        if (cell.adac || cell.rbr())
        {
            WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Î", num),
                   cell.adbp() ? RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó", num)
                               : RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097à", num));
            WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¶", num),
                   cell.adbc() ? RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097ÐÇ", num)
                               : RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¼", num));
            WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¬", num),
                   cell.adbj() ? RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097ÑÌ", num)
                               : RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¦", num));
            WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¢", num),
                   cell.adak() ? RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097ÑÊ", num)
                               : RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¥", num));
            WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¹\u0003", num),
                   cell.adbb() ? RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¾\u0002", num)
                               : RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¾\u0000", num));
        }
        else if (hasValue)
        {
            if (cell.adbc())
            { WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¶", num), RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097ÐÇ", num)); }

            if (cell.adbj())
            { WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¬", num), RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097ÑÌ", num)); }

            if (cell.adak())
            { WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¢", num), RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097ÑÊ", num)); }

            if (cell.adbb())
            { WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¹\u0003", num), RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¾\u0002", num)); }
        }

        if (CharClassifier.alkd(cell.aday()) || CharClassifier.alkn(cell.aday()) || CharClassifier.alko(cell.aday()))
        {
            // adca() requires adbo() to be a CellFormulaData; the cast throws InvalidCastException
            // for any other object type.
            if (cell.adca())
            {
                WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ê", num),
                       ((CellFormulaData)cell.adbo()).ateg() ? RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ó¸", num)
                                                             : RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097 ", num));
            }

            // With adac true, the value is written whichever way adbg() goes. Otherwise it is
            // written only when hasValue is set and adbg() is true, and never in its false form.
            if (cell.adac)
            {
                WriteNamedValue(writer, RecordTableEnumerator.b("Hñ\u0080¶s»)", num),
                       cell.adbg() ? RecordTableEnumerator.b("@¿\u0095íÅì", num)
                                   : RecordTableEnumerator.b("@ÌØÎëÊ", num));
            }
            else if (hasValue && cell.adbg())
            {
                WriteNamedValue(writer, RecordTableEnumerator.b("Hñ\u0080¶s»)", num),
                       RecordTableEnumerator.b("@¿\u0095íÅì", num));
            }
        }
        else if (cell.adac)
        {
            // The adac branch and the hasValue branch emit the same name and value, so either
            // condition gives identical output.
            WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ï$ä", num),
                   RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097", num));
        }
        else if (hasValue)
        {
            WriteNamedValue(writer, RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097Ï$ä", num),
                   RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097", num));
        }

        // The rotation element is written last, after all named values, and only when adbz() held
        // and adag() was nonzero.
        if (angle != null)
        { writer.WriteElementString(RecordTableEnumerator.b("Hõ\u0090\u0095\u0087ð\u007f<T-?£-âê¶|ë<\u0097ï\u0095ô²", num), angle); }
    }
}
