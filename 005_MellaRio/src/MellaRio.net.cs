/*
 * Reads spreadsheet XML with a forward-only XmlTextReader and stores what it finds in parseState
 * and in the document's Nodes and Links lists. Each element reader follows one pattern: it skips
 * an empty element, steps onto the first child, dispatches on each child's local name while
 * skipping unknown nodes, and then consumes the end tag, so the caller's reader ends up just past
 * the element. ReadSheetData descends through ReadElementList and ReadNamedElement to
 * ReadCellFormat, which turns attributes into CellFormatRecord entries and resolves ids through
 * parseState.FindEntry. ReadSharedStrings calls itself for nested blocks. ApplyDefaultSettings
 * sets a fixed capability profile.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2 {
        private void ReadAttributeMap(XmlTextReader xtr) {
            int key = 14;
            // An empty element has no children and no end tag, so Skip is the only valid way past
            // it; Read followed by ReadEndElement would misread the stream.
            if (xtr.IsEmptyElement) {
                xtr.Skip();
                return;
            }
            // The table is replaced only when the element has content, so an empty element leaves
            // any earlier Aliases in place.
            this.parseState.Aliases = new Hashtable();
            xtr.Read();
            // Each branch inside must advance the reader, through Skip or a nested reader;
            // otherwise this loop never reaches the parent's end tag.
            while (xtr.NodeType != XmlNodeType.EndElement)
            {
                // MoveToContent passes over whitespace, comments and processing instructions
                // before the node type is tested.
                xtr.MoveToContent();
                if (xtr.NodeType != XmlNodeType.Element) {
                    xtr.Skip();
                    continue;
                }
                if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    string attribute = xtr.GetAttribute(RecordTableEnumerator.b("", key));
                    string str = xtr.GetAttribute(RecordTableEnumerator.b("", key), this.relationshipNamespace);
                    // A repeated key overwrites the earlier value, so the last element wins. A
                    // missing first attribute gives a null key, and the Hashtable indexer throws
                    // ArgumentNullException on it.
                    this.parseState.Aliases[attribute] = str;
                    xtr.Skip();
                }
                else {
                    xtr.Skip();
                }
            }
            // This consumes the parent's end tag and leaves the reader after the element, where
            // the caller expects it.
            xtr.ReadEndElement();
        }

        private void ReadRequiredAttribute(XmlTextReader xtr) {
            int key = 13;
            // The attribute is read before Skip because Skip moves the reader off the element and
            // its attributes.
            this.parseState.DisplayName = xtr.GetAttribute(RecordTableEnumerator.b("", key), this.relationshipNamespace);
            xtr.Skip();
            if (this.parseState.DisplayName == null) {
                // The element has already been skipped, but a missing attribute still stops
                // parsing with InvalidFormat.
                throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", key));
            }
        }

        private void ReadSheetData(XmlTextReader xtr) {
            int key = 13;
            if (xtr.IsEmptyElement) {
                xtr.Skip();
                return;
            }
            xtr.Read();
            while (xtr.NodeType != XmlNodeType.EndElement)
            {
                xtr.MoveToContent();
                if (xtr.NodeType != XmlNodeType.Element) {
                    xtr.Skip();
                    continue;
                }
                if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    // ReadCellFormat always skips the element it reads, and that keeps this loop
                    // moving.
                    this.ReadCellFormat(xtr);
                }
                else if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    this.ReadElementList(xtr, RecordTableEnumerator.b("", key));
                }
                else {
                    xtr.Skip();
                }
            }
            xtr.ReadEndElement();
        }

        /// <summary>
        /// var is the local name that grandchild elements must have to be read. It is passed on
        /// unchanged to ReadNamedElement.
        /// </summary>
        private void ReadElementList(XmlTextReader xtr, string var) {
            int key = 16;
            if (xtr.IsEmptyElement) {
                xtr.Skip();
                return;
            }
            xtr.Read();
            while (xtr.NodeType != XmlNodeType.EndElement)
            {
                xtr.MoveToContent();
                if (xtr.NodeType != XmlNodeType.Element) {
                    xtr.Skip();
                    continue;
                }
                if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    this.ReadNamedElement(xtr, var);
                }
                else {
                    xtr.Skip();
                }
            }
            xtr.ReadEndElement();
        }

        private void ReadNamedElement(XmlTextReader xtr, string var) {
            int key = 11;
            if (xtr.IsEmptyElement) {
                xtr.Skip();
                return;
            }
            xtr.Read();
            while (xtr.NodeType != XmlNodeType.EndElement)
            {
                xtr.MoveToContent();
                if (xtr.NodeType != XmlNodeType.Element) {
                    xtr.Skip();
                    continue;
                }
                // A child is read as a cell format only when its name equals var and var is also
                // the one name tested here; every other child is skipped.
                if (xtr.LocalName == var) {
                    if (var == RecordTableEnumerator.b("", key)) {
                        this.ReadCellFormat(xtr);
                    }
                    else {
                        xtr.Skip();
                    }
                }
                else {
                    xtr.Skip();
                }
            }
            xtr.ReadEndElement();
        }

        private void ReadCellFormat(XmlTextReader xtr) {
            int key = 16;
            // An element with no attributes adds no record.
            if (!xtr.HasAttributes) {
                xtr.Skip();
                return;
            }
            CellFormatRecord record = new CellFormatRecord();
            // Each attribute sets a different field, so attribute order does not change the
            // result.
            while (xtr.MoveToNextAttribute())
            {
                if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    record.Name = xtr.Value;
                }
                else if (xtr.LocalName == RecordTableEnumerator.b("", key) && xtr.NamespaceURI == this.relationshipNamespace) {
                    string id = xtr.Value;
                    CellInfo3 info = this.parseState.FindEntry(id);
                    if (info != null) {
                        record.Location = info.Location;
                        record.Kind = info.Kind;
                    }
                }
                else if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    record.Identifier = xtr.Value;
                }
                else if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    record.State = xtr.Value;
                }
                else if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    record.Category = xtr.Value;
                }
                else if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    record.Description = xtr.Value;
                }
            }
            // This returns from the last attribute to the element, so the Skip below passes the
            // whole element and not just an attribute.
            xtr.MoveToElement();
            // A record is added even when only some of its fields were found.
            this.parseState.ReservedKeys.Add(record);
            xtr.Skip();
        }

        private void ReadSharedStrings(XmlTextReader xtr) {
            int key = 15;
            if (xtr.IsEmptyElement) {
                xtr.Skip();
                return;
            }
            xtr.Read();
            while (xtr.NodeType != XmlNodeType.EndElement)
            {
                xtr.MoveToContent();
                if (xtr.NodeType != XmlNodeType.Element) {
                    xtr.Skip();
                    continue;
                }
                // ReferenceEquals matches only the identical string instance held in namespaceUri;
                // the second test compares by value. Elements in neither namespace are skipped.
                if (!object.ReferenceEquals(xtr.NamespaceURI, this.namespaceUri) && xtr.NamespaceURI != RecordTableEnumerator.b("", key)) {
                    xtr.Skip();
                    continue;
                }
                if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    // An element without attributes adds nothing, but it is still skipped further
                    // down.
                    if (xtr.HasAttributes) {
                        NodeEntry2 entry = new NodeEntry2();
                        while (xtr.MoveToNextAttribute())
                        {
                            if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                                entry.Id = xtr.Value;
                            }
                            else if (xtr.LocalName == RecordTableEnumerator.b("", key) && xtr.NamespaceURI == this.relationshipNamespace) {
                                entry.Path = xtr.Value;
                                // Both the raw path and the value that parseState.GetPathValue
                                // gives for it are kept on the entry.
                                entry.ResolvedPath = this.parseState.GetPathValue(entry.Path);
                            }
                            else if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                                entry.Type = xtr.Value;
                            }
                        }
                        xtr.MoveToElement();
                        this.context.Document.Nodes.Add(entry);
                    }
                    xtr.Skip();
                }
                else if (xtr.LocalName == RecordTableEnumerator.b("", key)) {
                    if (xtr.IsEmptyElement) {
                        xtr.Skip();
                        continue;
                    }
                    xtr.Read();
                    string text = null;
                    // start holds the node count before any nested block is read, and end is
                    // updated after each recursive read. For example, with 3 nodes before and one
                    // added by a nested block, start is 3 and end is 4.
                    int start = this.context.Document.Nodes.Count;
                    int end = start;
                    while (ReaderHelper.ReadNextChild(xtr))
                    {
                        string localName = xtr.LocalName;
                        if (localName == null) {
                            xtr.Skip();
                        }
                        else if (localName == RecordTableEnumerator.b("", key)) {
                            // ReadInnerXml returns the child's markup and moves past it. If
                            // several children match, the last one's text is kept.
                            text = ReaderHelper.Normalize(xtr.ReadInnerXml());
                        }
                        else if (localName == RecordTableEnumerator.b("", key)) {
                            this.ReadSharedStrings(xtr);
                            end = this.context.Document.Nodes.Count;
                        }
                        else {
                            xtr.Skip();
                        }
                    }
                    // Text goes onto a node only when exactly one was added. In the example, the
                    // node at index 3 receives it; with zero or several nodes, no content is set.
                    if (end - start == 1) {
                        NodeEntry2 nested = (NodeEntry2)this.context.Document.Nodes[start];
                        nested.Content = text;
                    }
                    // Without text there is nothing to search, so no link is created.
                    if (text == null) {
                        continue;
                    }
                    CellRecord5 link = new CellRecord5();
                    link.Source = text;
                    int index = text.IndexOf(RecordTableEnumerator.b("", key));
                    if (index == -1) {
                        continue;
                    }
                    StringBuilder builder = new StringBuilder(4);
                    // Copying starts nine characters after the match. For a match at 5, it begins
                    // at 14 and runs to the next double quote or to the end of the text, so a
                    // match with no closing quote takes the rest of the string, and a start past
                    // the end gives an empty Target.
                    index += 9;
                    while (index < text.Length && text[index] != '"')
                    {
                        builder.Append(text[index]);
                        index++;
                    }
                    link.Target = builder.ToString();
                    this.context.Document.Links.Add(link);
                    // IsDirect is true when no nested block added any nodes, because end then
                    // still equals start. It is set after the link is added, on the same object.
                    link.IsDirect = end == start;
                }
                else {
                    xtr.Skip();
                }
            }
            xtr.ReadEndElement();
        }

        /// <summary>
        /// Styles, formulas, names, merged cells and shared strings are turned on, and every other
        /// capability listed is turned off, whatever was set before.
        /// </summary>
        private void ApplyDefaultSettings() {
            CapabilitySource capabilities = this.context.GetCapabilities();
            capabilities.SetCharts(false);
            capabilities.SetPivots(false);
            capabilities.SetStyles(true);
            capabilities.SetFormulas(true);
            capabilities.SetNames(true);
            capabilities.SetComments(false);
            capabilities.SetImages(false);
            capabilities.SetShapes(false);
            capabilities.SetTables(false);
            capabilities.SetHyperlinks(false);
            capabilities.SetFilters(false);
            capabilities.SetValidation(false);
            capabilities.SetMergedCells(true);
            capabilities.SetSharedStrings(true);
            capabilities.SetMacros(false);
            capabilities.SetConditionalFormats(false);
        }
    }
