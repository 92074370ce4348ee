/*
 * Reads the children of several XML sheet parts into spreadsheet objects. ReadSheetNode fills a
 * BorderRecord2 that it reaches by an index through cell.Notes(). ReadRecordBody builds a new
 * BoundsSource and adds it to those notes, calling ReadNestedElements for an AttributeRecord and
 * using that method's bool result. ReadTextElements sets a RangeCell's formula text or hands off
 * to ReadCaption. Each method walks the XmlTextReader the same way: step into the parent, handle
 * each child element by its local name, Skip anything unmatched, then consume the parent's end
 * tag.
 */
using System;
using System.Xml;

internal partial class SheetXmlParser
{
    /// <summary>
    /// Fills the BorderRecord2 picked out by the index child; the caller leaves the reader on this
    /// parent's start tag, and on return the reader is past its end tag. Each flag branch turns its
    /// text into a bool by comparing it with one lookup string: a match gives false and any other
    /// text gives true. Branches that test record for null ignore values read before the index
    /// child. The branches that use record without a test need the index child to come earlier in
    /// the same parent.
    /// </summary>
    private void ReadSheetNode(XmlTextReader reader, RangeCell cell)
    {
        string indexText = null;
        string valueText = null;
        string attributeValue = null;
        string firstOption = null;
        string secondOption = null;
        string thirdOption = null;
        string fourthOption = null;
        string fifthOption = null;
        string sixthOption = null;
        string text = null;
        // Holds the result of ReadShapeFormatOrDefault; it is assigned and used only inside its
        // branch.
        RichTextBuilder textRuns;

        RichTextBuilder lineRuns;

        string styleText = null;

        // Holds the result of ReadOptionalFont; it is applied to record only when it is non-null.
        AnchorInfo anchor;

        // Moves from the parent's start tag onto its first child node, so the loop below sees
        // children only.
        reader.Read();

        // Set by the index branch; stays null if no index child appears.
        BoundsSource source = null;

        // Stays null until the index child is read, and the null check after the loop reports that
        // case as a parse error.
        BorderRecord2 record = null;

        // Records whether the attribute-bearing child appeared; it decides the final aeau call
        // after the loop.
        bool attributeSeen = false;

        // Records whether the runs child appeared; used together with attributeSeen after the
        // loop.
        bool runsSeen = false;

        // The EndElement that stops this loop is the parent's own end tag, because every branch
        // moves past the whole child it handled.
        while ((reader.NodeType != XmlNodeType.EndElement))
        {

            // Skips whitespace, comments and processing instructions so that the element test sees
            // the next real node.
            reader.MoveToContent();

            if ((reader.NodeType == XmlNodeType.Element))
            {

                if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                {

                    // A null result means no usable value, and then source and record keep their
                    // earlier values.
                    indexText = this.ReadStringValue(reader);

                    if ((indexText != null))
                    {

                        // The text is parsed to an int by ValueFormatter.anhs and then used as the
                        // key for kgm on the cell's notes.
                        int index = ValueFormatter.anhs(indexText);

                        source = cell.Notes().kgm(index);

                        // Every later branch writes into this record, so the index child decides
                        // which entry the rest of the parent changes.
                        record = source.abdx();
                    }

                }
                else
                {

                    if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                    {

                        valueText = this.ReadStringValue(reader);

                        // Null text is not treated as missing here: it calls aeap(true), so an
                        // element with no value acts as a true flag.
                        if ((valueText != null))
                        {
                            record.aeap(ValueFormatter.anjv(valueText));
                        }
                        else
                        {
                            record.aeap(true);
                        }

                    }
                    else
                    {
                        if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                        {

                            // Marks the attribute child as seen so that the fallback after the
                            // loop does not apply a second time.
                            attributeSeen = true;

                            record.aeau(true);

                            // Reads two attributes from the current element; each is applied only
                            // when present, so a missing one leaves the record's value unchanged.
                            attributeValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));

                            if ((attributeValue != null))
                            {
                                record.aeay(attributeValue);
                            }

                            attributeValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));

                            if ((attributeValue != null))
                            {
                                // Worked case: an attribute value equal to the lookup string gives
                                // aebm(false), and any other value, including one that differs
                                // only in case, gives aebm(true).
                                record.aebm((attributeValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) ? false : true));
                            }

                            // This element is handled through its attributes alone, so Skip steps
                            // over it and any content it has.
                            reader.Skip();
                        }
                        else
                        {
                            if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                            {

                                firstOption = this.ReadStringValue(reader);

                                if (((firstOption != null)
                                            && (record != null)))
                                {
                                    // Note that aeay takes a bool here, while the attribute branch
                                    // above passes it the raw attribute string.
                                    record.aeay((firstOption == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) ? false : true));
                                }

                            }
                            else
                            {
                                if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                                {

                                    secondOption = this.ReadStringValue(reader);

                                    if (((secondOption != null)
                                                && (record != null)))
                                    {
                                        record.aebl((secondOption == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) ? false : true));
                                    }

                                }
                                else
                                {
                                    if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                                    {

                                        thirdOption = this.ReadStringValue(reader);

                                        if (((thirdOption != null)
                                                    && (record != null)))
                                        {
                                            record.aebr((thirdOption == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) ? false : true));
                                        }

                                    }
                                    else
                                    {
                                        if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                                        {

                                            fourthOption = this.ReadStringValue(reader);

                                            if (((fourthOption != null)
                                                        && (record != null)))
                                            {
                                                record.aebf((fourthOption == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) ? false : true));
                                            }

                                        }
                                        else
                                        {
                                            if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                                            {

                                                fifthOption = this.ReadStringValue(reader);

                                                if (((fifthOption != null)
                                                            && (record != null)))
                                                {
                                                    record.aebe((fifthOption == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) ? false : true));
                                                }

                                            }
                                            else
                                            {
                                                if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                                                {

                                                    sixthOption = this.ReadStringValue(reader);

                                                    if (((sixthOption != null)
                                                                && (record != null)))
                                                    {
                                                        record.aebn((sixthOption == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) ? false : true));
                                                    }

                                                }
                                                else
                                                {
                                                    if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                                                    {

                                                        // Switches to WhitespaceHandling.All so that text
                                                        // made only of spaces or line breaks is kept and not
                                                        // dropped as insignificant.
                                                        reader.WhitespaceHandling = WhitespaceHandling.All;

                                                        text = this.ReadStringValue(reader);

                                                        if (((text != null)
                                                                    && (record != null)))
                                                        {
                                                            // The text goes through ValueFormatter.anif before
                                                            // it is stored with aeas, and only once a record
                                                            // exists.
                                                            record.aeas(ValueFormatter.anif(text));
                                                        }

                                                        // The mode is set back to Significant and not to
                                                        // whatever it was before, so the rest of the parse
                                                        // runs with Significant handling.
                                                        reader.WhitespaceHandling = WhitespaceHandling.Significant;
                                                    }
                                                    else
                                                    {
                                                        if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                                                        {

                                                            // Set even when record is still null, so the
                                                            // fallback after the loop can still apply if a
                                                            // record turns up later in the same parent.
                                                            runsSeen = true;

                                                            textRuns = this.ReadShapeFormatOrDefault(reader);

                                                            if ((record != null))
                                                            {
                                                                // The runs are written into record using the asdo
                                                                // member of this parser.
                                                                textRuns.WriteTextRuns(record, asdo);
                                                            }

                                                        }
                                                        else
                                                        {
                                                            if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                                                            {

                                                                lineRuns = this.ReadLineFormat(reader);

                                                                // ReadLineFormat can return null, and in that case
                                                                // nothing is written.
                                                                if ((lineRuns != null))
                                                                {

                                                                    if ((record != null))
                                                                    {
                                                                        lineRuns.WriteTextRuns(record, asdo);
                                                                    }

                                                                }

                                                            }
                                                            else
                                                            {
                                                                if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                                                                {

                                                                    styleText = this.ReadStringValue(reader);

                                                                    if ((styleText != null))
                                                                    {
                                                                        // The style text is converted by ValueFormatter.ania
                                                                        // and passed straight to record, with no null check
                                                                        // on record.
                                                                        record.aear(ValueFormatter.ania(styleText));
                                                                    }

                                                                }
                                                                else
                                                                {
                                                                    // An empty element of this name is not passed on; it
                                                                    // falls through to the later branches and finally to
                                                                    // Skip.
                                                                    if (((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                                                                                && !reader.IsEmptyElement))
                                                                    {
                                                                        // ReadElements takes over the reader for this
                                                                        // child's content and fills the object returned by
                                                                        // record.rli().
                                                                        this.ReadElements(reader, record.rli());
                                                                    }
                                                                    else
                                                                    {
                                                                        // Checking cell for null keeps ReadOptionalFont from
                                                                        // running when no cell was supplied; the element is
                                                                        // then skipped.
                                                                        if (((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                                                                                    && (cell != null)))
                                                                        {

                                                                            anchor = this.ReadOptionalFont(reader);

                                                                            if ((anchor != null))
                                                                            {
                                                                                // The anchor result is applied to record through
                                                                                // ahjc, together with the context2 member of this
                                                                                // parser.
                                                                                anchor.ahjc(context2, record);
                                                                            }

                                                                        }
                                                                        else
                                                                        {
                                                                            // Unknown children are skipped whole, so new or
                                                                            // unexpected elements do not stop the parse.
                                                                            reader.Skip();
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Text and other non-element nodes left after MoveToContent are skipped.
                reader.Skip();
            }
        }

        // Consumes the parent's end tag, so the caller continues at the following sibling.
        reader.ReadEndElement();

        if ((record == null))
        {
            this.ThrowParseError(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            // The return keeps the fallback below from running with a null record.
            return;
        }

        // If a runs child appeared but no attribute child did, aeau(true) is still set, so it ends
        // up true when either child was present.
        if (((attributeSeen == false)
                    && (runsSeen == true)))
        {
            record.aeau(true);
        }
    }

    /// <summary>
    /// Builds a BoundsSource for the cell from the record's children and adds it to cell.Notes()
    /// with kgl. The index child is only stored while reading and is parsed after the end tag, so
    /// it may appear anywhere among the children. It must be present, though, or ThrowParseError is
    /// called.
    /// </summary>
    private void ReadRecordBody(XmlTextReader reader, RangeCell cell)
    {
        // Starts with the value 0 as the second constructor argument; the children below change
        // this object in place.
        BoundsSource source = new BoundsSource(cell, 0);

        string indexText = null;

        // The offset is applied as soon as it is read, whereas the index text waits until the loop
        // has finished.
        string offsetText = null;

        // Receives the parsed index after the loop; it stays at 0 until then.
        int index = default(int);

        string flagText = null;

        reader.Read();

        while ((reader.NodeType != XmlNodeType.EndElement))
        {

            reader.MoveToContent();

            if ((reader.NodeType == XmlNodeType.Element))
            {

                if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
                {

                    indexText = this.ReadStringValue(reader);

                }
                else
                {
                    if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
                    {

                        offsetText = this.ReadStringValue(reader);

                        if ((offsetText != null))
                        {
                            // Here abde takes the int parsed from the offset text; later it is
                            // called with other arguments.
                            source.abde(ValueFormatter.anhs(offsetText));
                        }

                        // hasUnresolvedRef is a field of the parser, not a local, and this is the
                        // only place in this method that sets it.
                        hasUnresolvedRef = true;

                    }
                    else
                    {
                        if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
                        {

                            flagText = this.ReadStringValue(reader);

                            // Fetches the CellFormat7 from source so that the flag can be written
                            // into it.
                            CellFormat7 format = source.abdl();

                            // Worked case: flag text equal to the lookup string gives 0, so
                            // oqu(false) is called; any other text, including null, gives 1, so
                            // oqu(true) is called.
                            int flag = ((flagText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) ? 0 : 1);

                            format.oqu((flag != 0));

                        }
                        else
                        {
                            if (((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                                        && !reader.IsEmptyElement))
                            {
                                this.ReadElements(reader, source.abea());
                            }
                            else
                            {
                                if (((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                                            && !reader.IsEmptyElement))
                                {

                                    // ReadNestedElements fills the AttributeRecord from
                                    // source.abdn() and returns a bool, which is passed to abde.
                                    source.abde(this.ReadNestedElements(reader, source.abdn()));

                                    // A style left at BorderLineStyle.Reserved after the nested
                                    // read takes the style from the cell's own format in its
                                    // place.
                                    if ((source.abdn().agif() == BorderLineStyle.Reserved))
                                    {
                                        source.abdn().agig(cell.GetCellFormat().agif());
                                    }

                                }
                                else
                                {
                                    reader.Skip();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                reader.Skip();
            }

        }

        // Consumes this record's end tag before the index is checked, so the reader is past the
        // element even when the index is missing.
        reader.ReadEndElement();

        if ((indexText == null))
        {
            this.ThrowParseError(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }

        // Parsed only here, once all children have been read; ValueFormatter.anhs converts the
        // stored text to an int.
        index = ValueFormatter.anhs(indexText);

        // When hasUnresolvedRef is false, abde takes the value from cell.aulm().
        if ((hasUnresolvedRef == false))
        {
            source.abde(cell.aulm());
        }

        // The index is written straight into the abcs field and not through a method.
        source.abcs = index;

        // The finished source is added to the cell's notes, which is the same collection that
        // ReadSheetNode reads with kgm.
        cell.Notes().kgl(source);
    }

    /// <summary>
    /// Fills an AttributeRecord from a style child, a number child and an optional nested block. It
    /// then returns what flz reports for the nested block. Any of these children may be missing,
    /// and a missing one leaves that part of the record unchanged.
    /// </summary>
    private bool ReadNestedElements(XmlTextReader reader, AttributeRecord record)
    {
        string styleText = null;

        string numberText;

        reader.Read();

        while ((reader.NodeType != XmlNodeType.EndElement))
        {

            reader.MoveToContent();

            if ((reader.NodeType == XmlNodeType.Element))
            {

                if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
                {

                    styleText = this.ReadStringValue(reader);

                    if ((styleText != null))
                    {
                        // The style text is converted with ValueFormatter.anig and then stored
                        // with agig.
                        record.agig(ValueFormatter.anig(styleText));
                    }

                }
                else
                {
                    if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
                    {

                        numberText = this.ReadStringValue(reader);

                        if ((numberText != null))
                        {
                            // The number text is parsed to an int with ValueFormatter.anhs and
                            // then stored with agih.
                            record.agih(ValueFormatter.anhs(numberText));
                        }

                    }
                    else
                    {
                        // An empty nested element is skipped, so record.agiq() keeps its previous
                        // contents.
                        if (((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
                                    && !reader.IsEmptyElement))
                        {
                            this.ReadElements(reader, record.agiq());
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                }

            }
            else
            {
                reader.Skip();
            }

        }

        reader.ReadEndElement();

        // The result comes from agiq().flz() after the loop, so it reflects the nested block's
        // state whether or not a nested child was read in this call.
        return record.agiq().flz();
    }

    /// <summary>
    /// Reads a parent whose children either carry formula text directly or wrap a list of text and
    /// caption entries. All of these end up in the cell's formula text or in ReadCaption. Empty
    /// child elements are skipped at both levels.
    /// </summary>
    private void ReadTextElements(XmlTextReader reader, RangeCell cell)
    {
        string text;

        reader.Read();

        while ((reader.NodeType != XmlNodeType.EndElement))
        {

            reader.MoveToContent();

            // Excluding empty elements means ReadElementString and the inner Read loop below are
            // never run on a self-closing tag.
            if (((reader.NodeType == XmlNodeType.Element)
                        && !reader.IsEmptyElement))
            {

                if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
                {

                    // ReadElementString reads the text of a text-only element and moves past its
                    // end tag; the text goes through ValueFormatter.angg before it is stored.
                    cell.SetFormulaText(ValueFormatter.angg(reader.ReadElementString()));

                }
                else
                {

                    if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
                    {

                        // Steps into the wrapper element, and the inner loop then handles its
                        // children.
                        reader.Read();

                        while ((reader.NodeType != XmlNodeType.EndElement))
                        {

                            reader.MoveToContent();

                            if (((reader.NodeType == XmlNodeType.Element)
                                        && (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
                                        && !reader.IsEmptyElement))
                            {

                                // Each matching entry overwrites the formula text, so when there
                                // are several entries the last one that succeeds is the one kept.
                                text = reader.ReadElementString();

                                try
                                {
                                    // The upper-cased text is searched for the lookup string. If
                                    // it is not found, that string is put in front of the original
                                    // text; if it is found, the formula text becomes a lookup
                                    // string and the entry's own text is not used.
                                    if (text.ToUpper().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) == -1)
                                    {
                                        cell.SetFormulaText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + text);
                                    }

                                    else
                                    {
                                        cell.SetFormulaText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
                                    }

                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {
                                // Non-empty caption children are passed to ReadCaption, which is
                                // handed the same reader and cell.
                                if (((reader.NodeType == XmlNodeType.Element)
                                            && (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
                                            && !reader.IsEmptyElement))
                                {
                                    this.ReadCaption(reader, cell);
                                }
                                else
                                {
                                    reader.Skip();
                                }
                            }
                        }

                        // Consumes the wrapper's end tag so that the outer loop continues with the
                        // wrapper's next sibling.
                        reader.ReadEndElement();

                    }
                    else
                    {

                        reader.Skip();
                    }
                }

            }
            else
            {
                reader.Skip();
            }

        }

        // Consumes the parent's end tag, so the caller continues at the following sibling.
        reader.ReadEndElement();
    }

}
