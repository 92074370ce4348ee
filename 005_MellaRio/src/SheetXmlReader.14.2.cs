internal partial class SheetXmlReader
{
    /// <summary>
    /// Builds one CellFormat3 for styleName from the element the reader is on and returns it. It
    /// records a RecordEntry in apje and walks the direct children, matching each by local name.
    /// Each child is then read as text with ReadStringValue, handed to a helper (ReadCellValue,
    /// ReadSheetData, ReadTextRecord, ReadSheetProperties, ReadBrush, ReadChildren) or skipped.
    /// Every branch must consume its whole child element, or the loop sees the same node again and
    /// never ends. The reader finishes just past the parent's end tag.
    /// </summary>
    private CellFormat3 ReadElement(System.Xml.XmlTextReader reader, string styleName)
    {
        // The same key goes to every RecordTableEnumerator.b lookup in this method.
        int key = 2;
        CellFormat3 format = this.CreateFormat(styleName);
        format.rzg = styleName;
        // The entry is linked to the new format and added to apje before any child is read; the
        // name-matched branches below fill its lh* fields as they come.
        RecordEntry entry = new RecordEntry();
        entry.lgy = format;
        apje.Add((object)entry);
        // Moves from the parent's start tag onto its first child node.
        reader.Read();
        // Stops at the parent's end tag, because each child's end tag is consumed by the branch
        // that read that child.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Whitespace, comments and other non-element nodes between children are skipped, so
            // only elements reach the name checks.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName ==
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Stored as returned, even when ReadStringValue gives null; several later branches
                // check for null, and this one does not.
                entry.lha = ReadStringValue(reader);
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                this.ReadCellValue(reader, format);
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string kind = ReadStringValue(reader);
                // The value is always consumed, but it only matters for the workbook kinds that
                // StatusChecker.ajxb or ajwp accept, and then only when it matches one of the two
                // names; any other value changes nothing.
                if (StatusChecker.ajxb(workbook2.pub()) || StatusChecker.ajwp(workbook2.pub()))
                {
                    if (kind ==
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ||
                        kind ==
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        format.sba(ContentKind.General);
                    }
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) &&
                     !reader.IsEmptyElement)
            {
                // Sets the flag on format.scp() before the nested content is read; for Ods
                // workbooks, styleName then picks abjp(90) or abjp(0), and a styleName matching
                // neither leaves abjp unset.
                format.scp().abju(true);
                if (workbook2.pub() == ObjectFlag.Ods)
                {
                    if (styleName ==
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        format.scp().abjp(90);
                    }
                    else if (styleName ==
                             MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        format.scp().abjp(0);
                    }
                }

                // An empty element with this name does not reach this branch; it falls through the
                // remaining checks and, unless another name matches, ends in the final Skip.
                this.ReadSheetData(reader, format.scp(), false);
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // The settings object is taken before ReadTextRecord runs; if that call reports no
                // record, its change mode is reset to ChangeMode.None.
                FormatSettings settings = format.scw();
                bool found = ReadTextRecord(reader, format.sba());
                if (!found)
                {
                    settings.aokm(ChangeMode.None);
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                FormatSettings settings = format.scy();
                bool found = ReadTextRecord(reader, format.sbl());
                if (!found)
                {
                    settings.aokm(ChangeMode.None);
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Both values come from attributes on the element itself; an absent attribute
                // returns null and leaves the matching setting untouched.
                string value = reader.GetAttribute(
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (value != null)
                {
                    format.sbi().aicb(value);
                }

                value = reader.GetAttribute(
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (value != null)
                {
                    StyleInfo style = format.sbi();
                    // Becomes true for any attribute value other than the compared name, and false
                    // only for an exact match.
                    style.aice(value !=
                               MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }

                // Skip consumes the element together with any children, because only its
                // attributes are used.
                reader.Skip();
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                // The flag is true only on an exact match; a null or different string sets it to
                // false.
                format.sbr(text ==
                           MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    format.sba(ValueConverter.akqv(text));
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    format.sbi(ValueConverter.akqv(text));
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    // The parsed value is set first; the follow-up runs only when all four
                    // conditions hold, and the Count check keeps krh(0) from being called on an
                    // empty prl.
                    format.sba(ValueConverter.akqw(text));
                    if (text ==
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) &&
                        ValueConverter.akqn(workbook2.pub()) &&
                        format.saz() == 0 &&
                        workbook2.prl.Count > 0)
                    {
                        workbook2.prl.krh(0).aifu(false);
                    }
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) &&
                     !reader.IsEmptyElement)
            {
                // Like the branch above, only a non-empty element is handed to
                // ReadSheetProperties.
                this.ReadSheetProperties(reader, format.sdb());
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                Brush2 brush = ReadBrush(reader);
                // The brush is read in full and then applied to format.sbi() together with the
                // workbook and formatter.
                brush.amxe(format.sbi(), workbook2, formatter);
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                entry.lhb = ReadStringValue(reader);
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                entry.lhc = ReadStringValue(reader);
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                entry.lhd = ReadStringValue(reader);
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    // A null text leaves the kind unchanged. Otherwise an exact match gives
                    // CellValueKind.None, else a matching styleName gives BuiltIn, else Custom.
                    // For example, non-null text that matches neither name, with a non-matching
                    // styleName, sets Custom.
                    if (text ==
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        format.sba(CellValueKind.None);
                    }
                    else if (styleName ==
                             MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        format.sba(CellValueKind.BuiltIn);
                    }
                    else
                    {
                        format.sba(CellValueKind.Custom);
                    }

                    // Set in all three cases above, but never when the text is null.
                    format.sal = true;
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    format.sbi().aicb(ValueConverter.akqy(text));
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    format.sbj(ValueConverter.akro(text));
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    // A result of exactly 0 is ignored, so sbq keeps whatever value it already
                    // had; the branch for the other name below passes its parsed value on without
                    // this check.
                    double number = ValueConverter.akre(text);
                    if (number != 0d)
                    {
                        format.sbq(number);
                    }
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    format.sbr(ValueConverter.akro(text));
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    format.sbs(ValueConverter.akre(text));
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    format.sbq(ValueConverter.akro(text));
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    format.sbi().aicb(ValueConverter.akrf(text));
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    format.sbj(ValueConverter.akrf(text));
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                if (text != null)
                {
                    format.sbi(ValueConverter.akrf(text));
                }
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Like the other entry fields, assigned without a null check.
                entry.lhe = ReadStringValue(reader);
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Cleared first, because ReadChildren sets it back to true only if it finds a
                // non-empty child of the matching name; without such a child it stays false.
                format.sbp(false);
                ReadChildren(reader, format);
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // True only when the text equals the compared name exactly.
                format.scz(ReadStringValue(reader) ==
                           MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            else
            {
                // Any unrecognised child is skipped whole, keeping the loop aligned on siblings.
                reader.Skip();
            }
        }

        // Consumes the parent's end tag that ended the loop, leaving the reader on whatever
        // follows the parent.
        reader.ReadEndElement();
        return format;
    }

    /// <summary>
    /// Reads the children of one element into format: one child sets the value from aksz, and a
    /// non-empty child of another name fills format.scf() and then sets sbp(true); all other
    /// children are skipped.
    /// </summary>
    private void ReadChildren(System.Xml.XmlTextReader reader, CellFormat3 format)
    {
        int key = 10;
        // An empty element has no end tag, so Read followed by ReadEndElement would run into the
        // following siblings or the parent's end tag; Skip steps over it instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName ==
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                string text = ReadStringValue(reader);
                // A null text is passed to aksz as well, since this branch has no null check.
                format.sba(ValueConverter.aksz(text));
            }
            else if (reader.LocalName ==
                     MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) &&
                     !reader.IsEmptyElement)
            {
                this.ReadProperties(reader, format.scf());
                // Set only after ReadProperties returns, so the flag is true only when this child
                // has been read.
                format.sbp(true);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes this element's end tag, so the caller's loop resumes on the next sibling.
        reader.ReadEndElement();
    }
}
