internal partial class SheetXmlReader3 {

        /// <summary>
        /// Builds one CellRecord9 from the current element and fills it from the element's
        /// attributes and children. The record is created over context2.Values(), given context2
        /// and the result of Values().aplo(), and has four boolean setters set to true as defaults.
        /// Each attribute is then applied to it in document order, and child elements go to
        /// ReadSheetSettings, ReadSheetData or ReadItemList. The reader must start on the element's
        /// start tag and ends past its end tag.
        /// </summary>
        private void ReadSheet(System.Xml.XmlTextReader reader) {
            // Every lookup string in this method comes from RecordTableEnumerator.b with this same
            // second argument.
            int num2 = 7;
            CellRecord9 record = new CellRecord9(context2.Values());
            record.qcu(context2.Values().aplo());
            record.qcd = context2;
            record.qcy(true);
            record.qdb(true);
            record.qdg(true);
            record.qdm(true);
            // The record is handed to context2.Values().apls before any attribute is applied, so
            // the setters below act on the same object that was passed there.
            context2.Values().apls(record);
            // Becomes true only when the attribute mapped to index 10 is present; otherwise the
            // block after the loop applies fallback values.
            bool hasExplicitFlag = false;
            if (reader.HasAttributes) {
                while (reader.MoveToNextAttribute()) {
                    // Attributes with any namespace, including namespace declarations, are
                    // ignored, so only unprefixed attributes reach the lookup.
                    if (reader.NamespaceURI != "") {
                        continue;
                    }
                    string name = reader.LocalName;
                    if (name == null) {
                        continue;
                    }
                    // The name-to-index table is built on the first attribute seen and then reused
                    // from LookupTables.bari. Its 25 keys map to 0 through 24, matching the switch
                    // cases one to one. Dictionary.Add throws on a repeated key, so the 25 strings
                    // must be distinct.
                    if (LookupTables.bari == null) {
                        System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(25);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 0);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 1);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 2);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 3);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 4);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 5);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 6);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 7);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 8);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 9);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 10);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 11);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 12);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 13);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 14);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 15);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 16);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 17);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 18);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 19);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 20);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 21);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 22);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 23);
                        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), 24);
                        LookupTables.bari = table;
                    }
                    int index;
                    // An attribute whose name is not in the table is ignored.
                    if (!LookupTables.bari.TryGetValue(name, out index)) {
                        continue;
                    }
                    switch (index) {
                    // Three values map to FlagSet 1, 2 and 4. Any other value leaves qce as it
                    // was.
                    case 0:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2)) {
                            record.qce = (FlagSet)1;
                        } else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2)) {
                            record.qce = (FlagSet)2;
                        } else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2)) {
                            record.qce = (FlagSet)4;
                        }
                        break;
                    case 1:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2)) {
                            record.qcm = true;
                        }
                        break;
                    case 2:
                        // Cases 2, 3, 4, 6, 7 and 8 store whether the value equals one expected
                        // string. Any other value, including an empty one, stores false, which
                        // replaces the true default for cases 2, 3, 4 and 6.
                        record.qcy(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                        break;
                    case 3:
                        record.qdb(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                        break;
                    case 4:
                        record.qdg(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                        break;
                    case 5:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2)) {
                            // The call runs only when the value matches and it is not the case
                            // that qdb() is true while qce equals 8. Attributes are applied in
                            // document order, so the result depends on whether the attributes for
                            // cases 0 and 3 came earlier on the element.
                            if (!record.qdb() || record.qce != (FlagSet)8) {
                                record.qcq((FlagBits)0, true);
                            }
                        }
                        break;
                    case 6:
                        record.qdm(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                        break;
                    case 7:
                        record.qcp(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                        break;
                    case 8:
                        record.qeg(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                        break;
                    case 9:
                        // The parsed number is cut to a byte before being widened again, so 300
                        // becomes 44 and 256 becomes 0. This call takes the int overload of qcy,
                        // not the bool one used for case 2.
                        record.qcy((int)(byte)CodeMapper.ParseInvariantInt(reader.Value));
                        break;
                    case 10:
                        // The flag is recorded so the fallback after the loop does not replace
                        // this value; qdh then gets true only for the expected string.
                        hasExplicitFlag = true;
                        record.qef(true);
                        record.qdh(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                        break;
                    case 11:
                        record.qdj(CodeMapper.ParseInvariantInt(reader.Value));
                        break;
                    case 12:
                        // Cases 12, 14, 15 and 17 to 24 convert the text with CodeMapper.amgb.
                        // Case 16 instead passes the raw string to qcq, while case 22 passes the
                        // converted value to an overload of the same name.
                        record.qcf = CodeMapper.amgb(reader.Value);
                        break;
                    case 13:
                        // The short value is stored first because the next line uses it, as an
                        // int, to look up the matching entry through context.axgg.aemy().sqx.
                        record.qbv.vhe = CodeMapper.ParseInvariantShort(reader.Value);
                        record.qbv.vhf = context.axgg.aemy().sqx((int)record.qbv.vhe);
                        break;
                    case 14:
                        record.qdy(CodeMapper.amgb(reader.Value));
                        break;
                    case 15:
                        record.qec(CodeMapper.amgb(reader.Value));
                        break;
                    case 16:
                        record.qcq(reader.Value);
                        break;
                    case 17:
                        record.qdk(CodeMapper.amgb(reader.Value));
                        break;
                    case 18:
                        record.qdq(CodeMapper.amgb(reader.Value));
                        break;
                    case 19:
                        record.qdv(CodeMapper.amgb(reader.Value));
                        break;
                    case 20:
                        record.qdx(CodeMapper.amgb(reader.Value));
                        break;
                    case 21:
                        record.qds(CodeMapper.amgb(reader.Value));
                        break;
                    case 22:
                        record.qcq(CodeMapper.amgb(reader.Value));
                        break;
                    case 23:
                        record.qcg = CodeMapper.amgb(reader.Value);
                        break;
                    case 24:
                        record.qch = CodeMapper.amgb(reader.Value);
                        break;
                    }
                }
                // Moves the reader back from the last attribute to the element, so IsEmptyElement
                // and Read below act on the element itself.
                reader.MoveToElement();
            }
            // Without the attribute mapped to index 10, both qef and qdh are set to true.
            if (!hasExplicitFlag) {
                record.qef(true);
                record.qdh(true);
            }
            // A self-closing element has no children or end tag. Skip moves past it, and the child
            // loop is not entered.
            if (reader.IsEmptyElement) {
                reader.Skip();
                return;
            }
            reader.Read();
            // Each branch must move the reader past the current child, or the loop never ends.
            // Children are matched by local name and node type only, with no namespace check. Any
            // other node is skipped along with its whole subtree.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) && reader.NodeType == System.Xml.XmlNodeType.Element) {
                    ReadSheetSettings(reader, record);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) && reader.NodeType == System.Xml.XmlNodeType.Element) {
                    ReadSheetData(reader, record);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) && reader.NodeType == System.Xml.XmlNodeType.Element) {
                    ReadItemList(reader, record);
                } else {
                    reader.Skip();
                }
            }
            // Consumes the element's end tag, leaving the reader on the next sibling node.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Walks the element's children and passes each element in mainNamespace with the expected
        /// local name to ReadSheetProperties; all other nodes are skipped. The namespace test uses
        /// reference equality, so it only matches when mainNamespace is the same string instance
        /// the reader's name table returns. An equal but separate string would match nothing.
        /// </summary>
        private void ReadSheetBody(System.Xml.XmlTextReader reader) {
            int num2 = 19;
            if (reader.IsEmptyElement) {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                reader.MoveToContent();
                if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, mainNamespace) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2)) {
                    ReadSheetProperties(reader);
                } else {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads one element's attributes and children into context2. An unprefixed attribute with
        /// the expected name sets DefaultName, and a matching child element sets IsMerged,
        /// IsHidden2, Prefix and Suffix from its own attributes.
        /// </summary>
        private void ReadSheetProperties(System.Xml.XmlTextReader reader) {
            int num2 = 2;
            if (reader.HasAttributes) {
                while (reader.MoveToNextAttribute()) {
                    if (reader.NamespaceURI == "" && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2)) {
                        context2.DefaultName = reader.Value;
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement) {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                reader.MoveToContent();
                if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                    reader.Skip();
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2)) {
                    // GetAttribute gives null for a missing attribute. IsMerged is set only on an
                    // exact, case-sensitive match and is never reset to false here.
                    string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                    if (value != null && value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2))) {
                        context2.IsMerged = true;
                    }
                    // Like the check above, this can only turn the hidden state on, through
                    // IsHidden2(true).
                    value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                    if (value != null && value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2))) {
                        context2.IsHidden2(true);
                    }
                    // Prefix and Suffix are assigned whether or not the attributes exist, so a
                    // missing attribute stores null. A later matching child overwrites values from
                    // an earlier one.
                    context2.Prefix = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                    context2.Suffix = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
                    // The child's attributes are read without entering it, so Skip moves past its
                    // whole subtree.
                    reader.Skip();
                } else {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Passes the record to ReadWorksheetProperties for each child element in mainNamespace
        /// with the expected local name; other children are skipped. The namespace test uses
        /// reference equality here too, and an empty element returns at once.
        /// </summary>
        private void ReadItemList(System.Xml.XmlTextReader reader, CellRecord9 record) {
            int num2 = 13;
            if (reader.IsEmptyElement) {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                reader.MoveToContent();
                if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, mainNamespace) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2)) {
                    ReadWorksheetProperties(reader, record);
                } else {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

    }
