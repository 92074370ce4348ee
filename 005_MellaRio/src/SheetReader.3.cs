using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader
{
    private static void ReadWorksheetElement(XmlTextReader reader, SheetRangeModel sheetRange)
    {
        // textKey is passed to every RecordTableEnumerator.b call in this method, so all attribute
        // and element names compared here come from that one key; the other readers below use
        // their own keys.
        int textKey = 9;
        int index = 0;
        // The two-argument GetAttribute overload matches the name in the namespace given by the
        // second argument, here the empty one. When the attribute is missing, index stays 0.
        string indexText = reader.GetAttribute(RecordTableEnumerator.b("", textKey), "");
        if (indexText != null)
        {
            index = CodeTranslator.anin(indexText);
        }
        string flagText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
        // flag is true only when the attribute is present and its text matches exactly; a missing
        // attribute gives false.
        bool flag = false;
        if (flagText != null)
        {
            flag = flagText == RecordTableEnumerator.b("", textKey);
        }
        flagText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
        // Unlike flag, flag2 defaults to true, so a missing attribute and a matching one both give
        // true; only a present, non-matching value gives false.
        bool flag2 = true;
        if (flagText != null)
        {
            flag2 = flagText == RecordTableEnumerator.b("", textKey);
        }
        CellEntry4 result = null;
        // The index and both flags must be read while the reader is still on the start tag. An
        // empty element has no children, so no entry is created and FormatStore() is not touched.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Read steps past the start tag onto the first child node or straight onto the end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over comments, whitespace and processing instructions. Text and
            // other non-element content is then skipped, so each pass of the loop advances the
            // reader.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            // The name-to-case table is built on first use and kept in the static
            // LookupTables.bbxv, so later calls reuse it instead of building it again.
            if (LookupTables.bbxv == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(RecordTableEnumerator.b("", textKey), 0);
                dictionary.Add(RecordTableEnumerator.b("", textKey), 1);
                dictionary.Add(RecordTableEnumerator.b("", textKey), 2);
                dictionary.Add(RecordTableEnumerator.b("", textKey), 3);
                dictionary.Add(RecordTableEnumerator.b("", textKey), 4);
                dictionary.Add(RecordTableEnumerator.b("", textKey), 5);
                LookupTables.bbxv = dictionary;
            }
            int kind;
            // A child whose name is not in the table is skipped together with its whole subtree.
            if (!LookupTables.bbxv.TryGetValue(localName, out kind))
            {
                reader.Skip();
                continue;
            }
            // Every case creates a new CellEntry4 from the same index and flags, sets its kind
            // through arjj and attaches one payload through arjh. Because result is reassigned
            // each time, only the entry from the last recognised child reaches the store.
            switch (kind)
            {
                case 0:
                    {
                        result = new CellEntry4(sheetRange.FormatStore(), index, flag, flag2);
                        result.arjj(ChartType.Options);
                        string attribute = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        string attribute2 = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        string attribute3 = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        string attribute4 = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        // flag3 is true whenever the attribute differs from the compared text, and
                        // that includes an absent attribute, because null never equals a string.
                        bool flag3 = attribute != RecordTableEnumerator.b("", textKey);
                        bool arg = attribute2 == RecordTableEnumerator.b("", textKey);
                        // num3 stays 10 when attribute3 is absent; otherwise it is the value
                        // returned by CodeTranslator.anin.
                        int num3 = 10;
                        if (attribute3 != null)
                        {
                            num3 = CodeTranslator.anin(attribute3);
                        }
                        SheetOptions options = new SheetOptions(flag3, arg, num3);
                        result.arjh(options);
                        // If converting attribute4 throws, for example when it is absent, options
                        // simply gets no tag and the rest of the sheet is still read.
                        try
                        {
                            options.Tag(CodeTranslator.anim(attribute4));
                        }
                        catch
                        {
                        }
                        reader.Skip();
                        break;
                    }
                case 1:
                    {
                        result = new CellEntry4(sheetRange.FormatStore(), index, flag, flag2);
                        result.arjj(ChartType.Rules);
                        RuleCollection2 rules = new RuleCollection2();
                        result.arjh(rules);
                        // ReadRowElement reads this child through to its end tag itself, so this
                        // case does not call Skip.
                        ReadRowElement(reader, rules);
                        break;
                    }
                case 2:
                    {
                        result = new CellEntry4(sheetRange.FormatStore(), index, flag, flag2);
                        result.arjj(ChartType.Columns);
                        ColumnBuilder columns = new ColumnBuilder();
                        result.arjh(columns);
                        // As with the rules case, ReadColumnElement consumes the whole child
                        // element, end tag included.
                        ReadColumnElement(reader, columns);
                        break;
                    }
                case 3:
                    {
                        // All three attributes are captured before the Skip at the end of this
                        // case moves the reader off the element.
                        string kindText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        string valueText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        string alternateText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        result = new CellEntry4(sheetRange.FormatStore(), index, flag, flag2);
                        result.arjj(ChartType.Error);
                        ErrorCell errorCell = new ErrorCell();
                        result.arjh(errorCell);
                        // The kind text is always converted, even when null. The two value texts
                        // are applied only when present and accepted by NameValidator.bbkf. The
                        // object cast picks the object overloads of abfm and abfl.
                        errorCell.abfl(CodeTranslator.ParseFunction2(kindText));
                        if (valueText != null && NameValidator.bbkf(valueText))
                        {
                            errorCell.abfm((object)CodeTranslator.anim(valueText));
                        }
                        if (alternateText != null && NameValidator.bbkf(alternateText))
                        {
                            errorCell.abfl((object)CodeTranslator.anim(alternateText));
                        }
                        reader.Skip();
                        break;
                    }
                case 4:
                    {
                        string activeText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        string cursorIndexText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        result = new CellEntry4(sheetRange.FormatStore(), index, flag, flag2);
                        result.arjj(ChartType.Cursor);
                        CellCursor cursor = new CellCursor(result);
                        result.arjh(cursor);
                        // active defaults to true when the attribute is missing, and is false only
                        // for a present, non-matching value.
                        bool active = true;
                        if (activeText != null)
                        {
                            active = activeText == RecordTableEnumerator.b("", textKey);
                        }
                        cursor.SetActive(active);
                        // The index text is converted whether or not the attribute was present.
                        cursor.SetIndex(CodeTranslator.anin(cursorIndexText));
                        reader.Skip();
                        break;
                    }
                case 5:
                    {
                        string positionText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        string bindingText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
                        result = new CellEntry4(sheetRange.FormatStore(), index, flag, flag2);
                        result.arjj(ChartType.Node);
                        // NodeState2, like CellCursor, is given the entry that owns it. Binding
                        // and Position are each set only when their attribute exists.
                        NodeState2 node = new NodeState2(result);
                        result.arjh(node);
                        if (bindingText != null)
                        {
                            node.Binding(CodeTranslator.ParseFunctionKind(bindingText));
                        }
                        if (positionText != null)
                        {
                            node.Position(CodeTranslator.anin(positionText));
                        }
                        reader.Skip();
                        break;
                    }
                default:
                    reader.Skip();
                    break;
            }
        }
        // ReadEndElement consumes the closing tag, so the caller resumes at the next sibling.
        reader.ReadEndElement();
        if (result != null)
        {
            // The entry is stored only when at least one recognised child was found.
            sheetRange.FormatStore().arix(result);
        }
    }

    private static void ReadColumnElement(XmlTextReader reader, ColumnBuilder columns)
    {
        int textKey = 1;
        // aybc(true) is called only on an exact match. Otherwise aybc is not called here, and the
        // builder keeps whatever state it had.
        string flagText = reader.GetAttribute(RecordTableEnumerator.b("", textKey), "");
        if (flagText == RecordTableEnumerator.b("", textKey))
        {
            columns.aybc(true);
        }
        // ayba receives the raw attribute text, which is null when the attribute is absent.
        columns.ayba = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            // Two child names are recognised. The first passes one attribute string to aybc, and
            // the second builds an AttributeItem; any other child is skipped.
            if (localName == RecordTableEnumerator.b("", textKey))
            {
                columns.aybc(reader.GetAttribute(RecordTableEnumerator.b("", textKey)));
                reader.Skip();
            }
            else if (localName == RecordTableEnumerator.b("", textKey))
            {
                AttributeItem item = new AttributeItem();
                // The item is added before it is filled, so it stays in columns even when none of
                // its attributes are recognised.
                columns.aybc(item);
                if (reader.HasAttributes)
                {
                    // While MoveToNextAttribute walks the attributes, reader.LocalName and
                    // reader.Value refer to the current attribute, not to the element.
                    while (reader.MoveToNextAttribute())
                    {
                        string attributeName = reader.LocalName;
                        if (LookupTables.bbxw == null)
                        {
                            // Like bbxv, this seven-entry table is built once and kept in
                            // LookupTables.bbxw.
                            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                            dictionary.Add(RecordTableEnumerator.b("", textKey), 0);
                            dictionary.Add(RecordTableEnumerator.b("", textKey), 1);
                            dictionary.Add(RecordTableEnumerator.b("", textKey), 2);
                            dictionary.Add(RecordTableEnumerator.b("", textKey), 3);
                            dictionary.Add(RecordTableEnumerator.b("", textKey), 4);
                            dictionary.Add(RecordTableEnumerator.b("", textKey), 5);
                            dictionary.Add(RecordTableEnumerator.b("", textKey), 6);
                            LookupTables.bbxw = dictionary;
                        }
                        int attributeKind;
                        if (!LookupTables.bbxw.TryGetValue(attributeName, out attributeKind))
                        {
                            // Unrecognised attribute names are ignored and the walk goes on to the
                            // next attribute.
                            continue;
                        }
                        switch (attributeKind)
                        {
                            case 0:
                                // Cases 0 and 3 both call xxv, but they convert the value
                                // differently: ParseValueKind4 here and anin in case 3.
                                item.xxv(CodeTranslator.ParseValueKind4(reader.Value));
                                break;
                            case 1:
                                item.xxz(CodeTranslator.anin(reader.Value));
                                break;
                            case 2:
                                item.xxw(CodeTranslator.anin(reader.Value));
                                break;
                            case 3:
                                item.xxv(CodeTranslator.anin(reader.Value));
                                break;
                            case 4:
                                item.xxx(CodeTranslator.anin(reader.Value));
                                break;
                            case 5:
                                item.xyc(CodeTranslator.anin(reader.Value));
                                break;
                            case 6:
                                item.xya(CodeTranslator.anin(reader.Value));
                                break;
                        }
                    }
                    // MoveToElement puts the reader back on the element node, so the following
                    // Skip passes over the whole element and not from an attribute position.
                    reader.MoveToElement();
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private static void ReadRowElement(XmlTextReader reader, RuleCollection2 rules)
    {
        int textKey = 13;
        string flagText = reader.GetAttribute(RecordTableEnumerator.b("", textKey), "");
        // rsx is always called with a bool, so a missing attribute sets false instead of leaving
        // the collection unchanged.
        rules.rsx(flagText == RecordTableEnumerator.b("", textKey));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // Only children with the one expected name become values; every other child is
            // skipped.
            if (reader.LocalName != RecordTableEnumerator.b("", textKey))
            {
                reader.Skip();
                continue;
            }
            string scopeText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
            string valueText = reader.GetAttribute(RecordTableEnumerator.b("", textKey));
            CellValue5 value = new CellValue5();
            // Each value is added to rules before its fields are set, so a value is added for
            // every matching child.
            rules.rsx(value);
            value.khn(CodeTranslator.ParsePrintScope(scopeText));
            // When bbkf accepts the text, it is stored after conversion through anim; otherwise
            // the raw string itself is stored.
            if (NameValidator.bbkf(valueText))
            {
                value.khn((object)CodeTranslator.anim(valueText));
            }
            else
            {
                value.khn((object)valueText);
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    private void ReadReferenceName(XmlTextReader reader)
    {
        int textKey = 17;
        // The id is read in relationshipNamespace and kept in State.FifthPart, where later code
        // can still reach it after this method returns.
        State.FifthPart = reader.GetAttribute(RecordTableEnumerator.b("", textKey), relationshipNamespace);
        // The element is skipped before the null check, so when the exception is thrown the reader
        // is already past the element.
        reader.Skip();
        if (State.FifthPart == null)
        {
            throw new FormulaException(ErrorCode3.MissingAttribute, RecordTableEnumerator.b("", textKey));
        }
        string path = State.GetPathByKey(State.FifthPart);
        // Substring(2) drops the first two characters of the resolved path: "abcd" gives "cd". A
        // path shorter than two characters makes Substring throw ArgumentOutOfRangeException.
        workbook.lnd.ayoz = RecordTableEnumerator.b("", textKey) + path.Substring(2);
    }

    private void ReadIdentifierAttribute(XmlTextReader reader)
    {
        int textKey = 15;
        // This follows the same pattern as ReadReferenceName, but the id is only stored in
        // State.FourthPart and is not resolved to a path here.
        State.FourthPart = reader.GetAttribute(RecordTableEnumerator.b("", textKey), relationshipNamespace);
        reader.Skip();
        if (State.FourthPart == null)
        {
            throw new FormulaException(ErrorCode3.MissingAttribute, RecordTableEnumerator.b("", textKey));
        }
    }
}
