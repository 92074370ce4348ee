internal partial class SheetXmlReader {
    /// <summary>
    /// Builds one CellValue2 from the children of the current element: it starts from the given
    /// key, dispatches each child element by its local name to a reader or setter, and skips
    /// non-element nodes and unrecognised children. After the closing tag it applies the saved
    /// keep-XML flag and the deferred index, then adds the entry to the workbook's cell collection
    /// and to parsedItems before returning it. Read moves off the start tag onto the first child.
    /// </summary>
    private CellValue2 ReadSpreadsheetElement(System.Xml.XmlTextReader reader, CellKey key) {
        CellValue2 entry = new CellValue2(styleContext, workbook.Cells(), 0);
        entry.atat(key);
        // Becomes true only once a cell element has been parsed; the number branch uses it, so the
        // record update there happens only if the cells came before the number in the document.
        bool cellsRead = false;
        // The index text is only stored during the loop and is applied after the end tag.
        string indexText = null;
        reader.Read();
        // Changed by a later child, but checked when the preserved-XML element is reached, so it
        // affects that element only if it comes first in the document; the final value is still
        // passed on after the loop.
        bool keepXml = false;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // MoveToContent skips whitespace, comments and processing instructions so the NodeType
            // test sees the next real node.
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    indexText = ReadStringValue(reader);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    ReadStringValue(reader);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    ParseDefinedName(reader, entry);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    string numberText = ReadStringValue(reader);
                    if (numberText != null) {
                        // The number is parsed with the invariant culture before the record walk
                        // below, so the walk already sees the new value.
                        entry.atbp(CodeMapper.ParseInvariantInt(numberText));
                        // When content is not being skipped and cells already exist, each record
                        // from entry.ataq().jye() is given entry.atdo(); cells read after this
                        // point are not revisited here.
                        if (!skipContent && cellsRead) {
                            System.Collections.IEnumerator enumerator = entry.ataq().jye();
                            try {
                                while (enumerator.MoveNext()) {
                                    CellRecord3 record = (CellRecord3)enumerator.Current;
                                    record.aahe(entry.atdo());
                                }
                            } finally {
                                // Disposing the enumerator when it implements IDisposable mirrors
                                // what a foreach loop would do.
                                System.IDisposable disposable = enumerator as System.IDisposable;
                                if (disposable != null) {
                                    disposable.Dispose();
                                }
                            }
                        }
                    }
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    ReadValueElement(reader, entry.atec());
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    // ReadOuterXml captures the whole element as text in entry.notes.kgz and moves
                    // the main reader past it; a second reader then parses that stored copy, so
                    // its children can be read without rewinding the main stream.
                    if (keepXml || entry.atcw()) {
                        entry.notes.kgz = reader.ReadOuterXml();
                        System.Xml.XmlTextReader innerReader = XmlReaderFactory.aptb(new System.IO.StringReader(entry.notes.kgz));
                        innerReader.Read();
                        innerReader.MoveToContent();
                        if (innerReader.NodeType == System.Xml.XmlNodeType.Element
                            && innerReader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                            // Only an inner root with the expected name is walked; any other root
                            // is left unread.
                            ReadChildElements(innerReader, entry);
                        }
                        innerReader.Close();
                    } else {
                        // Without keepXml or the entry's own condition, the element and all its
                        // contents are discarded.
                        reader.Skip();
                    }
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    string keepText = ReadStringValue(reader);
                    if (keepText != null) {
                        // Any value other than the comparison string turns keeping on; an element
                        // with no value leaves the previous setting unchanged.
                        keepXml = keepText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                    }
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    entry.atbb(ReadScaleAttributes(reader, entry.atcj()));
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    ParseCellElement(reader, entry);
                    // Set only after ParseCellElement returns, so an exception there leaves it
                    // false.
                    cellsRead = true;
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    ReadChartPart(reader, entry.atcc(), entry);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    ReadStyle(reader, entry);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    ReadFormulaEntries(reader, entry);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    // The list elements choose a branch of ApplyListAttributes: (false, true)
                    // takes the second-list path, (false, false) the default path and (true,
                    // false) the first-list path.
                    string[] firstValues = ReadStringArray(reader);
                    ApplyListAttributes(entry, firstValues, false, true);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    string[] secondValues = ReadStringArray(reader);
                    ApplyListAttributes(entry, secondValues, false, false);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    string[] thirdValues = ReadStringArray(reader);
                    ApplyListAttributes(entry, thirdValues, false, true);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    string[] fourthValues = ReadStringArray(reader);
                    ApplyListAttributes(entry, fourthValues, false, false);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement) {
                    string[] fifthValues = ReadStringArray(reader);
                    ApplyListAttributes(entry, fifthValues, true, false);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    string flagText = ReadStringValue(reader);
                    if (flagText != null) {
                        // The flag is true for any text other than the comparison string; a
                        // missing value leaves the entry unchanged.
                        entry.atat(flagText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    }
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    string otherFlagText = ReadStringValue(reader);
                    if (otherFlagText != null) {
                        entry.atbz(otherFlagText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    }
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    string codeText = ReadStringValue(reader);
                    if (codeText != null) {
                        entry.atat(CodeMapper.ames(codeText));
                    }
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    ReadFormatFlags(reader, entry);
                } else {
                    reader.Skip();
                }
            } else {
                reader.Skip();
            }
        }
        // Consumes the closing tag so the caller's reader sits on the next sibling.
        reader.ReadEndElement();
        entry.ataw().ohn(keepXml);
        if (indexText != null) {
            // Applied only after every child is read, so the record walk in the number branch runs
            // before this index is set.
            entry.ataq(CodeMapper.ParseInvariantInt(indexText));
        }
        // The entry is added to the workbook's cells before being recorded in parsedItems.
        workbook.Cells().ajos(entry);
        parsedItems.Add((object)entry);
        return entry;
    }
    /// <summary>
    /// values is read as a pair: values[0] is a single value and values[1] a list whose first and
    /// last characters are dropped before splitting on commas, e.g. "[a,b]" becomes "a,b" and then
    /// the items "a" and "b". Split does not trim, so "[a, b]" yields "a" and " b". Text of two
    /// characters or fewer, such as "[]", gives no items. useFirstList is tested before
    /// useSecondList.
    /// </summary>
    private void ApplyListAttributes(CellValue2 entry, string[] values, bool useFirstList, bool useSecondList) {
        if (useFirstList) {
            try {
                if (values[0] != null) {
                    entry.atbp(values[0]);
                }
                if (values[1] != null && values[1].Length > 2) {
                    string listText = values[1].Substring(1, values[1].Length - 2);
                    System.Collections.ArrayList items = new System.Collections.ArrayList();
                    items.AddRange(listText.Split(','));
                    entry.atbt().__n5feceb66ffc86f38d952786c(items);
                }
            }
            catch {
                try {
                    if (values[1] != null) {
                        entry.atbp(values[1]);
                    }
                }
                catch (System.Exception) {
                }
            }
            return;
        }
        if (useSecondList) {
            try {
                bool hasList = false;
                if (values[0] != null) {
                    entry.atas(values[0]);
                    hasList = entry.atbr().__n5feceb66ffc86f38d952786c();
                }
                // When setting values[0] already produced a list and the workbook has no caption,
                // the list in values[1] is not applied.
                if (hasList && !workbook.HasCaption()) {
                    return;
                }
                if (values[1] != null && values[1].Length > 2) {
                    string listText = values[1].Substring(1, values[1].Length - 2);
                    System.Collections.ArrayList items = new System.Collections.ArrayList();
                    items.AddRange(listText.Split(','));
                    entry.atbr().__n5feceb66ffc86f38d952786c(items);
                }
            }
            catch {
                try {
                    if (values[1] != null) {
                        entry.atas(values[1]);
                    }
                }
                catch (System.Exception) {
                }
            }
            return;
        }
        try {
            bool isSpecial = false;
            bool hasList = false;
            if (values[0] != null) {
                // When the upper-cased values[0] matches the fixed string, values[1] is passed to
                // atbn as a value instead of being split, and the return below then skips list
                // parsing.
                if (values[0].ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) {
                    isSpecial = true;
                    if (values[1] != null) {
                        entry.atbn(values[1]);
                    }
                }
                else {
                    entry.atbn(values[0]);
                    hasList = entry.atbo().__n5feceb66ffc86f38d952786c();
                }
            }
            if (hasList && !workbook.HasCaption()) {
                return;
            }
            if (values[1] == null || isSpecial) {
                return;
            }
            if (values[1].Length > 2) {
                string listText = values[1].Substring(1, values[1].Length - 2);
                System.Collections.ArrayList items = new System.Collections.ArrayList();
                items.AddRange(listText.Split(','));
                entry.atbo().__n5feceb66ffc86f38d952786c(items);
            }
            else if (workbook.Caption() != null) {
                entry.atbo().__n5feceb66ffc86f38d952786c(new System.Collections.ArrayList());
            }
        }
        catch {
            try {
                if (values[1] != null) {
                    entry.atbn(values[1]);
                }
            }
            catch (System.Exception) {
            }
        }
    }
    /// <summary>
    /// Walks the children of the current element and passes those with the expected name to
    /// ReadBooleanFlags, skipping everything else. An empty element is skipped whole, because it
    /// has no end tag for ReadEndElement to consume.
    /// </summary>
    private void ReadChildElements(System.Xml.XmlTextReader reader, CellValue2 entry) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
                    ReadBooleanFlags(reader, entry);
                }
                else {
                    reader.Skip();
                }
            }
            else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
