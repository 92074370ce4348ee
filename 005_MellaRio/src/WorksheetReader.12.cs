internal partial class WorksheetReader
{
    /// <summary>
    /// Reads the children of the current element into cell, appending entries in document order and
    /// remembering the first one. After the loop, a top-level call (nested false) always leaves
    /// cell.Entries non-empty: it either appends a synthetic reference owned by any style read
    /// before an entry, or prefixes the first entry's name.
    /// </summary>
    internal static void ReadWorksheet(System.Xml.XmlTextReader reader, CellData cell, bool nested)
    {
        // Holds a style seen before any entry; it is used only as the Owner of the synthetic
        // reference built after the loop.
        BorderFormat format = null;
        SheetReference first = null;
        // An empty element has no children, so Skip moves past it and the early return also
        // bypasses the post-loop step: no synthetic entry or name prefix is added, even when
        // nested is false.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Moves onto the first child; every branch below must advance the reader past its child,
        // or the loop would revisit the same node.
        reader.Read();
        while (ElementChecker.IsAtContent(reader))
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18))
            {
                ReadRowAttributes(reader, cell);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18))
            {
                SheetReference entry = ReadCell(reader);
                // Entries is created lazily, so it stays null until a child actually produces an
                // entry.
                if (cell.Entries == null)
                {
                    cell.Entries = new System.Collections.ArrayList();
                }

                cell.Entries.Add(entry);
                // Only the first entry is recorded; it is the one whose name gets prefixed after
                // the loop.
                if (first == null)
                {
                    first = entry;
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18))
            {
                cell.Format = ReadStyle(reader);
                // ReadStyle returns null when the style carried nothing recognised, and
                // HasNoFormat records that case separately from a style element never being seen.
                if (cell.Format == null)
                {
                    cell.HasNoFormat = true;
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18))
            {
                SheetReference entry = ReadCell(reader);
                if (cell.Entries == null)
                {
                    cell.Entries = new System.Collections.ArrayList();
                }

                cell.Entries.Add(entry);
                if (first == null)
                {
                    first = entry;
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18))
            {
                // After an entry has been read, the element is kept verbatim (ReadOuterXml also
                // moves past it). Before any entry, it is parsed as the style for the synthetic
                // reference.
                if (first != null)
                {
                    cell.RawXml = reader.ReadOuterXml();
                }
                else
                {
                    format = ReadStyle(reader);
                }
            }
            else
            {
                // Skip consumes the whole subtree of an unrecognised child.
                reader.Skip();
            }
        }

        // Nested calls leave the entry list exactly as read, with no synthetic entry or prefix.
        if (nested)
        {
            return;
        }

        if (first == null)
        {
            // No entry was read, so a placeholder entry is made whose owner is the early style,
            // which may be null.
            SheetReference reference = new SheetReference();
            reference.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18);
            reference.Owner = format;
            if (cell.Entries == null)
            {
                cell.Entries = new System.Collections.ArrayList();
            }

            cell.Entries.Add(reference);
        }
        else
        {
            // If first.Name is null, string concatenation treats it as empty and the name becomes
            // the prefix alone.
            first.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18) + first.Name;
        }
    }

    /// <summary>
    /// Both attributes are read while the reader is still on the element's start tag, before any
    /// Read moves it to the children.
    /// </summary>
    private static void ReadRowAttributes(System.Xml.XmlTextReader reader, CellData cell)
    {
        string alignment = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 7));
        string tag = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 7));
        // Alignment becomes Center only on an exact match; any other value leaves the cell's
        // current alignment unchanged.
        if (alignment != null && alignment == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 7))
        {
            cell.Alignment = AlignmentMode2.Center;
        }

        if (tag != null)
        {
            cell.SetTag(ValueConverter.NormalizeTag(tag));
        }

        // An empty element has no style child, so the attributes above are all it contributes.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (ElementChecker.IsAtContent(reader))
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 7))
            {
                cell.Format = ReadStyle(reader);
                if (cell.Format == null)
                {
                    cell.HasNoFormat = true;
                }
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds one reference from the children: a style becomes Owner and a text element becomes
    /// Name. If a child repeats, the later one overwrites the earlier value.
    /// </summary>
    private static SheetReference ReadCell(System.Xml.XmlTextReader reader)
    {
        SheetReference reference = new SheetReference();
        reader.Read();
        while (ElementChecker.IsAtContent(reader))
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12))
            {
                BorderFormat format = ReadStyle(reader);
                reference.Owner = format;
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12))
            {
                // With all whitespace reported, ReadElementString keeps leading and trailing
                // spaces of the text. The mode is put back to Significant so later reads keep
                // skipping insignificant whitespace.
                reader.WhitespaceHandling = System.Xml.WhitespaceHandling.All;
                reference.Name = ValueConverter.UnescapeText(reader.ReadElementString());
                reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
            }
            else
            {
                reader.Skip();
            }
        }

        return reference;
    }

    /// <summary>
    /// Reads attributes first, then child elements, into one BorderFormat. It returns null whenever
    /// IsEmpty reports nothing was set, so callers see null rather than a blank format.
    /// </summary>
    private static BorderFormat ReadStyle(System.Xml.XmlTextReader reader)
    {
        BorderFormat format = new BorderFormat();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                {
                    format.SetData(reader.Value);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                {
                    format.SetLabel(reader.Value);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                {
                    // Integer division truncates toward zero: 23 gives 4, and -7 gives -1.
                    format.SetSize(ValueConverter.ParseInteger(reader.Value) / 5);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                {
                    format.SetSource(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                {
                    format.SetVisible(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                {
                    format.SetLabel(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                {
                    format.SetData(ValueConverter.ParseEnum(reader.Value));
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                {
                    // Only the two listed values set the flag; any other value leaves the format
                    // unchanged.
                    if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2)
                        || reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                    {
                        format.SetSize(true);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                {
                    double offset = ValueConverter.ParseDouble(reader.Value);
                    // Zero and anything from -10000 to 10000 inclusive set nothing. For example,
                    // 10000 is ignored, 10000.5 calls SetData(true) and -10001 calls
                    // SetUnderflow(true).
                    if (offset != 0d)
                    {
                        if (offset > 10000d)
                        {
                            format.SetData(true);
                        }
                        else if (offset < -10000d)
                        {
                            format.SetUnderflow(true);
                        }
                    }
                }
            }

            // Returns from the last attribute to the element node, so IsEmptyElement and Read
            // below act on the element itself.
            reader.MoveToElement();
        }

        // An empty element has no children to read, so the result depends only on the attributes.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            if (format.IsEmpty())
            {
                return null;
            }

            return format;
        }

        reader.Read();
        while (ElementChecker.IsAtContent(reader))
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
            {
                format.SetData(ElementReader.ReadFormula(reader, null));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
            {
                // Only the first child carrying this attribute sets the source, because GetSource
                // is checked for null first; later ones are skipped.
                string source = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                if (source != null && format.GetSource() == null)
                {
                    format.SetSource(source);
                }

                reader.Skip();
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
            {
                string source = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                if (source != null && format.GetSource() == null)
                {
                    format.SetSource(source);
                }

                reader.Skip();
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
            {
                string source = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                if (source != null && format.GetSource() == null)
                {
                    format.SetSource(source);
                }

                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        if (format.IsEmpty())
        {
            return null;
        }

        return format;
    }

    /// <summary>
    /// Returns a multiplier from the first matching child's integer text. With no match, an empty
    /// element, or text that fails to parse, the result stays 0.
    /// </summary>
    private double ReadDiscount(System.Xml.XmlTextReader reader)
    {
        double discount = 0d;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return discount;
        }

        reader.Read();
        // MoveToContent skips whitespace and comments so only elements are tested. The loop stops
        // at the closing tag, which ReadEndElement then consumes.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3))
            {
                string text = ReadAttributeText(reader);
                if (text != null)
                {
                    try
                    {
                        int percentage = ValueConverter.ParseInteger(text);
                        // Dividing by 100000d forces floating-point division. For example, 25000
                        // gives 0.75, 0 gives 1.0 and 100000 gives 0.
                        discount = (100000 - percentage) / 100000d;
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        return discount;
    }

    /// <summary>
    /// Always throws; the message is a table string followed by the offending name.
    /// </summary>
    private void ThrowInvalid(string name)
    {
        throw new FormulaParseException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19) + name);
    }

    /// <summary>
    /// Copies each textual field of source into target.Frame only when it is present, so missing
    /// fields leave the target's existing values in place. The flag text is compared against a
    /// table string and applied last, as a bool.
    /// </summary>
    private void CopyDefinedName(CellEntry source, CellEntry target)
    {
        if (source.CountText != null)
        {
            target.Frame.SetCount(ValueConverter.ParseCount(source.CountText));
        }

        if (source.ValueText != null)
        {
            target.Frame.SetValue(ValueConverter.ParseDouble(source.ValueText));
        }

        if (source.FlagText != null)
        {
            FrameDescriptor frame = target.Frame;
            frame.SetValue(source.FlagText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1));
        }
    }

    /// <summary>
    /// Linear scan of DefinedNames that returns the first entry whose name matches exactly
    /// (ordinal, case-sensitive), or null. Each item is cast to CellEntry.
    /// </summary>
    private CellEntry FindByName(string name)
    {
        for (int i = 0; i < DefinedNames.Count; i++)
        {
            CellEntry entry = (CellEntry)DefinedNames[i];
            if (entry.Name == name)
            {
                return entry;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches on the reference's ReferenceName and, on success, links the two frames both ways
    /// before returning. When nothing matches, neither entry is modified.
    /// </summary>
    private CellEntry FindByReference(CellEntry reference)
    {
        for (int i = 0; i < DefinedNames.Count; i++)
        {
            CellEntry entry = (CellEntry)DefinedNames[i];
            if (entry.Name == reference.ReferenceName)
            {
                entry.LinkedFrame = reference.Frame;
                reference.LinkedFrame = entry.Frame;
                return entry;
            }
        }

        return null;
    }
}
