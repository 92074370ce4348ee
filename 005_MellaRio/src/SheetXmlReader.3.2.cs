internal partial class SheetXmlReader {
    /// <summary>
    /// Reads one text item element into a new CellKey. Each child element updates the key, adds a
    /// text part or attaches a chart, and unknown children are skipped. The text parts are joined
    /// in document order and stored in nameLookup under the key. The key's final kind is chosen
    /// after the loop, and only then is the workbook's color mode applied.
    /// </summary>
    private void ReadTextItem(System.Xml.XmlTextReader reader) {
        // The key is registered with the render state before any child is read, so it is
        // registered even when the element has no children.
        CellKey key = new CellKey(workbook.RenderStateValue());
        workbook.RenderStateValue().Register(key);
        // This kind, and any kind a child element sets, is replaced after the loop by either
        // TextLinked or Text.
        key.SetKind(RecordKind2.Text);
        System.Text.StringBuilder text = new System.Text.StringBuilder(20);
        // Read moves from the start tag into its content. The loop stops at the matching end tag,
        // which ReadEndElement then consumes.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // MoveToContent passes over whitespace, comments and processing instructions. Anything
            // left that is not an element, such as plain text, is skipped so the reader always
            // advances.
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4)) {
                string kind = ReadStringValue(reader);
                // A missing value leaves the current kind unchanged. Otherwise the value is parsed
                // as an integer with invariant culture.
                if (kind != null) {
                    key.SetKind(CodeMapper.ParseInvariantInt(kind));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4)) {
                string enabled = ReadStringValue(reader);
                if (enabled != null) {
                    // Enabled is true for any value except the compared literal.
                    key.SetEnabled(enabled != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4)) {
                ReadSpreadsheetElement(reader, key);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4)) {
                string option = ReadStringValue(reader);
                // This branch has no null check, so a missing value differs from the literal and
                // sets the option flag to true.
                key.SetOptionFlag(option != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4)) {
                string flag = ReadStringValue(reader);
                // The flags are set only on an exact match. Any other value leaves them as they
                // were.
                if (flag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4)) {
                    key.SetFlags(FlagKind2.Set);
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4)) {
                string part = ReadStringValue(reader);
                if (part != null) {
                    // The separator goes only between parts. For parts "a" and "b" the text is
                    // "a", separator, "b". A single part gets no separator, and null parts are
                    // dropped without adding one.
                    if (text.Length > 0) {
                        text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4));
                    }
                    text.Append(part);
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4) && !reader.IsEmptyElement) {
                // Only a non-empty chart element reaches here, because an empty one falls through
                // to Skip. The parsed chart is added to the workbook's cell list under this key.
                ChartNode chart = new ChartNode(workbook, workbook);
                this.ReadChartPart(reader, chart, null);
                workbook.Cells().AddChart(key, chart);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // unshared stays true unless some entry holds this exact key object and is not shared. The
        // object casts force a reference comparison, bypassing any overloaded equality. If no
        // entry carries the key, the result is TextLinked.
        bool unshared = true;
        RecordList entries = workbook.Cells();
        for (int index = 0; index < entries.Count; index++) {
            CellValue2 entry = entries.GetAt(index);
            if ((object)entry.GetKey() == (object)key && !entry.IsShared()) {
                unshared = false;
                break;
            }
        }
        if (unshared) {
            key.SetKind(RecordKind2.TextLinked);
        } else {
            key.SetKind(RecordKind2.Text);
        }
        // The joined text is stored only after the key's kind is final.
        nameLookup.Add(key, text.ToString());
        // The color mode is applied last, using the kind decided above.
        workbook.ApplyColorMode(key.GetKind());
    }
    /// <summary>
    /// Reads a formula item with the same loop as the text reader. This loop also parses flags and
    /// a level as invariant integers. The final kind depends on the workbook's whole cell list, not
    /// on this key. The text parts are joined here but are not added to nameLookup.
    /// </summary>
    private void ReadFormulaItem(System.Xml.XmlTextReader reader) {
        CellKey key = new CellKey(workbook.RenderStateValue());
        workbook.RenderStateValue().Register(key);
        key.SetKind(RecordKind2.Formula);
        System.Text.StringBuilder text = new System.Text.StringBuilder(20);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1)) {
                string enabled = ReadStringValue(reader);
                if (enabled != null) {
                    key.SetEnabled(enabled != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1)) {
                ReadSpreadsheetElement(reader, key);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1)) {
                // A null value leaves the flags unchanged. Otherwise the string is parsed with
                // invariant culture.
                string flags = ReadStringValue(reader);
                if (flags != null) {
                    key.SetFlags(CodeMapper.ParseInvariantInt(flags));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1)) {
                string level = ReadStringValue(reader);
                if (level != null) {
                    key.SetLevel(CodeMapper.ParseInvariantInt(level));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1)) {
                string part = ReadStringValue(reader);
                if (part != null) {
                    if (text.Length > 0) {
                        text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1));
                    }
                    text.Append(part);
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1) && !reader.IsEmptyElement) {
                ChartNode chart = new ChartNode(workbook, workbook);
                this.ReadChartPart(reader, chart, null);
                workbook.Cells().AddChart(key, chart);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // linked becomes true as soon as any entry in the cell list has a positive length,
        // whatever its key. An empty list, or one where every length is zero, gives
        // FormulaDetached.
        bool linked = false;
        RecordList entries = workbook.Cells();
        for (int index = 0; index < entries.Count; index++) {
            CellValue2 entry = entries.GetAt(index);
            if (entry.GetLength() > 0) {
                linked = true;
                break;
            }
        }
        if (linked) {
            key.SetKind(RecordKind2.FormulaLinked);
        } else {
            key.SetKind(RecordKind2.FormulaDetached);
        }
        // Applied after the kind is fixed, so the color mode always sees FormulaLinked or
        // FormulaDetached.
        workbook.ApplyColorMode(key.GetKind());
    }
    /// <summary>
    /// Reads a value item. Its kind comes from an operator symbol, and its joined text is stored in
    /// nameLookup. The symbol starts as a default from the string table and is replaced by each
    /// symbol child. After the loop the kind is parsed again from the last symbol read, so the last
    /// child wins over any earlier ones.
    /// </summary>
    private void ReadValueItem(System.Xml.XmlTextReader reader) {
        CellKey key = new CellKey(workbook.RenderStateValue());
        workbook.RenderStateValue().Register(key);
        key.SetKind(RecordKind2.Value);
        // This is the fallback symbol used for the final kind when no symbol child appears.
        string symbol = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5);
        System.Text.StringBuilder text = new System.Text.StringBuilder(20);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5)) {
                symbol = ReadStringValue(reader);
                if (symbol != null) {
                    // Setting the kind here lets the steps inside the loop see the parsed
                    // operator. It is recomputed at the end from the same variable.
                    key.SetKind(CodeMapper.ParseOperatorSymbol(symbol));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5)) {
                string enabled = ReadStringValue(reader);
                if (enabled != null) {
                    // Enabled is true for any non-null value other than the literal.
                    key.SetEnabled(enabled != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5)) {
                ReadSpreadsheetElement(reader, key);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5)) {
                string part = ReadStringValue(reader);
                if (part != null) {
                    if (text.Length > 0) {
                        text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
                    }
                    text.Append(part);
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5) && !reader.IsEmptyElement) {
                ChartNode chart = new ChartNode(workbook, workbook);
                this.ReadChartPart(reader, chart, null);
                workbook.Cells().AddChart(key, chart);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The final kind is re-derived from symbol. This keeps the result consistent even though
        // other branches can run after the symbol child.
        key.SetKind(CodeMapper.ParseOperatorSymbol(symbol));
        nameLookup.Add(key, text.ToString());
        workbook.ApplyColorMode(key.GetKind());
    }
    /// <summary>
    /// Reads a flagged item. Its kind stays Flagged throughout, and its text is stored in
    /// nameLookup. Child elements can mark the key as nested and fill its definition, or set its
    /// level and read further children into it. Charts are attached the same way as in the other
    /// readers.
    /// </summary>
    private void ReadFlaggedItem(System.Xml.XmlTextReader reader) {
        CellKey key = new CellKey(workbook.RenderStateValue());
        workbook.RenderStateValue().Register(key);
        key.SetKind(RecordKind2.Flagged);
        System.Text.StringBuilder text = new System.Text.StringBuilder(20);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18)) {
                ReadSpreadsheetElement(reader, key);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18)) {
                // The nested mark is set before the definition is parsed into the object returned
                // by GetDefinition, which ParseDefinedName fills.
                key.SetNested(true);
                ParseDefinedName(reader, key.GetDefinition());
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18)) {
                // The level is set to true before ReadChildElements consumes this element's
                // children into the key.
                key.SetLevel(true);
                ReadChildElements(reader, key);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18)) {
                string part = ReadStringValue(reader);
                if (part != null) {
                    if (text.Length > 0) {
                        text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18));
                    }
                    text.Append(part);
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18) && !reader.IsEmptyElement) {
                ChartNode chart = new ChartNode(workbook, workbook);
                this.ReadChartPart(reader, chart, null);
                workbook.Cells().AddChart(key, chart);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The kind was never changed after being set to Flagged, so the color mode is always
        // applied for Flagged.
        nameLookup.Add(key, text.ToString());
        workbook.ApplyColorMode(key.GetKind());
    }
}
