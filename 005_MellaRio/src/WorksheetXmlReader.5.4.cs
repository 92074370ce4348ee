/*
 * Reads a worksheet's page-break XML into the sheet's vertical and horizontal page-break
 * collections. ReadPageBreaks first walks the subtree of the current element with a stack. That
 * builds a tree of name and child-list pairs, where only elements of one namespace are kept and
 * text nodes become leaves with a null child list. It then walks that tree three levels down. Each
 * group under the outer element is matched to one of the two collections, and each break node
 * yields a position plus optional from and to bounds, which are shifted by one and handed to the
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader : XlsObject
{
    #region Methods

    private void ReadPageBreaks(XmlReader reader, XlsWorksheet sheet)
    {
        int stringKey = 7;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        // If the reader sits on an attribute, this returns it to the owning element, so the
        // empty-element test and ReadSubtree apply to the element itself.
        reader.MoveToElement();
        // An empty element has no children, so no breaks are added and the sheet is left
        // unchanged.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // From here the local reader sees only the current element and its descendants; its first
        // Read returns that element, so it becomes the child of root.
        reader = reader.ReadSubtree();
        // The top of the stack is the element currently open. A matching element is appended to it
        // and then pushed, a text node is appended without being pushed, and a matching end tag
        // pops. Elements of other namespaces are never pushed, so their text lands on the nearest
        // matching ancestor.
        Stack<KeyValuePair<string, List<object>>> stack = new Stack<KeyValuePair<string, List<object>>>();
        KeyValuePair<string, List<object>> root = new KeyValuePair<string, List<object>>(string.Empty, new List<object>());
        stack.Push(root);

        while (reader.Read())
        {
            if ((reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == RecordTableEnumerator.b("", stringKey))
                || reader.NodeType == XmlNodeType.Text)
            {
                KeyValuePair<string, List<object>> node;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    node = new KeyValuePair<string, List<object>>(reader.Name, new List<object>());
                }
                else
                {
                    // Trimming keeps surrounding whitespace and line breaks out of the later
                    // int.Parse calls.
                    node = new KeyValuePair<string, List<object>>(reader.Value.Trim(), null);
                }
                stack.Peek().Value.Add(node);
                if (reader.NodeType == XmlNodeType.Element)
                {
                    stack.Push(node);
                }
            }
            else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == RecordTableEnumerator.b("", stringKey))
            {
                stack.Pop();
            }
        }

        // root holds the outer element; its children are the groups, and each group's children are
        // the individual breaks.
        foreach (KeyValuePair<string, List<object>> section in root.Value)
        {
            foreach (KeyValuePair<string, List<object>> group in section.Value)
            {
                // A group is used only when the sheet's collection has this concrete type;
                // otherwise the group is skipped.
                if (group.Key == RecordTableEnumerator.b("", stringKey) && sheet.VPageBreaks is XlsVPageBreaksCollection)
                {
                    foreach (KeyValuePair<string, List<object>> breakNode in group.Value)
                    {
                        if (breakNode.Key != RecordTableEnumerator.b("", stringKey))
                        {
                            continue;
                        }

                        int? position = null;
                        int? from = null;
                        int? to = null;
                        // Each child whose name matches one of the compared values supplies the
                        // position, from or to value. If several text nodes or repeated children
                        // are present, the last one parsed wins, and int.Parse throws
                        // FormatException on non-numeric text.
                        foreach (KeyValuePair<string, List<object>> item in breakNode.Value)
                        {
                            string name = item.Key;
                            if (name == null)
                            {
                                continue;
                            }
                            if (name == RecordTableEnumerator.b("", stringKey))
                            {
                                foreach (KeyValuePair<string, List<object>> text in item.Value)
                                {
                                    position = int.Parse(text.Key);
                                }
                            }
                            else if (name == RecordTableEnumerator.b("", stringKey))
                            {
                                foreach (KeyValuePair<string, List<object>> text in item.Value)
                                {
                                    from = int.Parse(text.Key);
                                }
                            }
                            else if (name == RecordTableEnumerator.b("", stringKey))
                            {
                                foreach (KeyValuePair<string, List<object>> text in item.Value)
                                {
                                    to = int.Parse(text.Key);
                                }
                            }
                        }

                        // Breaks with no position, or with a position of zero or less, are dropped
                        // without error.
                        if (!position.HasValue || position.Value <= 0)
                        {
                            continue;
                        }

                        // All three values are shifted up by one. For example, position 3 with no
                        // from and a to of 9 gives index 4, start 1 and end 10; a missing to falls
                        // back to 65536.
                        int index = position.Value + 1;
                        int start = from.HasValue ? from.Value + 1 : 1;
                        int end = to.HasValue ? to.Value + 1 : 65536;
                        XlsVPageBreaksCollection breaks = sheet.VPageBreaks as XlsVPageBreaksCollection;
                        XlsVPageBreak pageBreak = new XlsVPageBreak((ApplicationHost)(ObjectHandle)breaks.ReservedHandle, breaks);
                        // The index and bounds go to bbx before the break is passed to ehj on the
                        // same collection it was built with.
                        pageBreak.bbx(index, start, end);
                        breaks.ehj(pageBreak);
                    }
                }
                else if (group.Key == RecordTableEnumerator.b("", stringKey) && sheet.HPageBreaks is XlsHPageBreaksCollection)
                {
                    foreach (KeyValuePair<string, List<object>> breakNode in group.Value)
                    {
                        if (breakNode.Key != RecordTableEnumerator.b("", stringKey))
                        {
                            continue;
                        }

                        int? position = null;
                        int? from = null;
                        int? to = null;
                        foreach (KeyValuePair<string, List<object>> item in breakNode.Value)
                        {
                            string name = item.Key;
                            if (name == null)
                            {
                                continue;
                            }
                            if (name == RecordTableEnumerator.b("", stringKey))
                            {
                                foreach (KeyValuePair<string, List<object>> text in item.Value)
                                {
                                    position = int.Parse(text.Key);
                                }
                            }
                            else if (name == RecordTableEnumerator.b("", stringKey))
                            {
                                foreach (KeyValuePair<string, List<object>> text in item.Value)
                                {
                                    from = int.Parse(text.Key);
                                }
                            }
                            else if (name == RecordTableEnumerator.b("", stringKey))
                            {
                                foreach (KeyValuePair<string, List<object>> text in item.Value)
                                {
                                    to = int.Parse(text.Key);
                                }
                            }
                        }

                        if (!position.HasValue || position.Value <= 0)
                        {
                            continue;
                        }

                        int index = position.Value + 1;
                        int start = from.HasValue ? from.Value + 1 : 1;
                        // Here a missing to defaults to 256; for example, position 2 with a from
                        // of 0 and no to gives index 3, start 1 and end 256.
                        int end = to.HasValue ? to.Value + 1 : 256;
                        XlsHPageBreaksCollection breaks = sheet.HPageBreaks as XlsHPageBreaksCollection;
                        HPageBreak pageBreak = new HPageBreak((ObjectHandle)breaks.ReservedHandle, breaks);
                        pageBreak.aab(index, start, end);
                        breaks.ele(pageBreak);
                    }
                }
            }
        }

        // Closing the subtree reader leaves the caller's reader on the end of the element that was
        // read.
        reader.Close();
    }

    #endregion
}
