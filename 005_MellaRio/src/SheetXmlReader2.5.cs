/*
 * Reads part of a spreadsheet XML stream with a forward-only XmlTextReader and copies the values
 * it finds into a PivotField2 object or into context2. ReadSheet2 creates a PivotField2 for
 * context2's primary records, gives it default flags, applies the element's attributes through a
 * name-to-index table, and then sends three kinds of child element to helper readers.
 * ReadSheetData and ReadPrintOptions walk their children, pass one element name from
 * MainNamespaceUri to a helper, and skip every other node. ReadSheetProperties writes attribute
 * values straight into context2. Each method expects the reader to sit on its start element and
 * leaves it past that element's end, so every helper must consume its whole element or the calling
 * loop cannot advance.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

    internal partial class SheetXmlReader2
    {
        private void ReadSheet2(XmlTextReader reader)
        {
            // The new object is built over PrimaryRecords(), takes the aqsv() result through qmz
            // and keeps context2 in qmg.
            PivotField2 cell = new PivotField2(this.context2.PrimaryRecords());
            cell.qmz(this.context2.PrimaryRecords().aqsv());
            cell.qmg = this.context2;
            // These four true values are defaults: attribute cases 2, 3, 4 and 6 below overwrite
            // them with true or false, so a flag keeps true only when its attribute is absent.
            cell.qmt(true);
            cell.qnh(true);
            cell.qoc(true);
            cell.qnk(true);
            // aqst receives the object before any attribute is applied, so at that moment it holds
            // only the defaults set above.
            this.context2.PrimaryRecords().aqst(cell);
            // Becomes true only when the attribute mapped to index 10 is present. If it stays
            // false, the fallback after the loop sets qof and qmx to true.
            bool stateRead = false;
            bool hasAttributes = reader.HasAttributes;
            if (hasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    // Attributes in any namespace are ignored, including xmlns declarations, which
                    // carry the reserved XMLNS namespace URI.
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    string localName = reader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    // The table is built on first use and kept in a static field, so later calls
                    // reuse it. Its capacity of 25 matches its 25 entries, and all keys must
                    // differ or Add throws.
                    if (LookupTables2.bcbt == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(25);
                        dictionary.Add(RecordTableEnumerator.b("", 397), 0);
                        dictionary.Add(RecordTableEnumerator.b("", 542), 1);
                        dictionary.Add(RecordTableEnumerator.b("", 629), 2);
                        dictionary.Add(RecordTableEnumerator.b("", 306), 3);
                        dictionary.Add(RecordTableEnumerator.b("", 462), 4);
                        dictionary.Add(RecordTableEnumerator.b("", 194), 5);
                        dictionary.Add(RecordTableEnumerator.b("", 80), 6);
                        dictionary.Add(RecordTableEnumerator.b("", 678), 7);
                        dictionary.Add(RecordTableEnumerator.b("", 236), 8);
                        dictionary.Add(RecordTableEnumerator.b("", 612), 9);
                        dictionary.Add(RecordTableEnumerator.b("", 664), 10);
                        dictionary.Add(RecordTableEnumerator.b("", 477), 11);
                        dictionary.Add(RecordTableEnumerator.b("", 587), 12);
                        dictionary.Add(RecordTableEnumerator.b("", 186), 13);
                        dictionary.Add(RecordTableEnumerator.b("", 613), 14);
                        dictionary.Add(RecordTableEnumerator.b("", 351), 15);
                        dictionary.Add(RecordTableEnumerator.b("", 424), 16);
                        dictionary.Add(RecordTableEnumerator.b("", 460), 17);
                        dictionary.Add(RecordTableEnumerator.b("", 340), 18);
                        dictionary.Add(RecordTableEnumerator.b("", 379), 19);
                        dictionary.Add(RecordTableEnumerator.b("", 132), 20);
                        dictionary.Add(RecordTableEnumerator.b("", 212), 21);
                        dictionary.Add(RecordTableEnumerator.b("", 359), 22);
                        dictionary.Add(RecordTableEnumerator.b("", 98), 23);
                        dictionary.Add(RecordTableEnumerator.b("", 396), 24);
                        LookupTables2.bcbt = dictionary;
                    }
                    int index;
                    // Attribute names missing from the table are skipped without any error.
                    if (!LookupTables2.bcbt.TryGetValue(localName, out index))
                    {
                        continue;
                    }
                    switch (index)
                    {
                        // Only three values are recognised. Any other value leaves qmh with
                        // whatever the constructor set.
                        case 0:
                            if (reader.Value == RecordTableEnumerator.b("", 176))
                            {
                                cell.qmh = LayoutMode.Normal;
                            }
                            else if (reader.Value == RecordTableEnumerator.b("", 169))
                            {
                                cell.qmh = LayoutMode.PageBreakPreview;
                            }
                            else if (reader.Value == RecordTableEnumerator.b("", 385))
                            {
                                cell.qmh = LayoutMode.PageLayout;
                            }
                            break;
                        // Unlike the cases that follow, a value other than b("",10) leaves qmp
                        // unchanged instead of setting it false.
                        case 1:
                            if (reader.Value == RecordTableEnumerator.b("", 10))
                            {
                                cell.qmp = true;
                            }
                            break;
                        // Any value other than b("",10), including an empty one, sets the flag
                        // false.
                        case 2:
                            if (reader.Value == RecordTableEnumerator.b("", 10))
                            {
                                cell.qmt(true);
                            }
                            else
                            {
                                cell.qmt(false);
                            }
                            break;
                        case 3:
                            if (reader.Value == RecordTableEnumerator.b("", 10))
                            {
                                cell.qnh(true);
                            }
                            else
                            {
                                cell.qnh(false);
                            }
                            break;
                        case 4:
                            if (reader.Value == RecordTableEnumerator.b("", 10))
                            {
                                cell.qoc(true);
                            }
                            else
                            {
                                cell.qoc(false);
                            }
                            break;
                        // The Selected flag is set only if qnf() is false or qmh is not Custom.
                        // qmh comes from the case 0 attribute, so attribute order matters: if this
                        // attribute comes first, the check sees qmh as it was before that
                        // attribute was read.
                        case 5:
                            if (reader.Value == RecordTableEnumerator.b("", 10))
                            {
                                if (!cell.qnf() || cell.qmh != LayoutMode.Custom)
                                {
                                    cell.qmt(CellFlags3.Selected, true);
                                }
                            }
                            break;
                        case 6:
                            if (reader.Value == RecordTableEnumerator.b("", 10))
                            {
                                cell.qnk(true);
                            }
                            else
                            {
                                cell.qnk(false);
                            }
                            break;
                        case 7:
                            if (reader.Value == RecordTableEnumerator.b("", 10))
                            {
                                cell.qna(true);
                            }
                            else
                            {
                                cell.qna(false);
                            }
                            break;
                        case 8:
                            if (reader.Value == RecordTableEnumerator.b("", 10))
                            {
                                cell.qmr(true);
                            }
                            else
                            {
                                cell.qmr(false);
                            }
                            break;
                        // The byte cast keeps only the low eight bits of anhs's result (unchecked
                        // by default). If anhs yields 300, for example, qoc receives 44.
                        case 9:
                            cell.qoc((int)(byte)ValueFormatter.anhs(reader.Value));
                            break;
                        // qof(true) runs whatever the value is. Only the boolean passed to qmx
                        // depends on the comparison.
                        case 10:
                            stateRead = true;
                            cell.qof(true);
                            if (reader.Value == RecordTableEnumerator.b("", 10))
                            {
                                cell.qmx(true);
                            }
                            else
                            {
                                cell.qmx(false);
                            }
                            break;
                        case 11:
                            cell.qmx(ValueFormatter.anhs(reader.Value));
                            break;
                        case 12:
                            cell.qmi = ValueFormatter.anjv(reader.Value);
                            break;
                        // wcv must be assigned first, because wcw is looked up from it through
                        // this.context (not context2) by calling tci with wcv cast to int.
                        case 13:
                            cell.qly.wcv = ValueFormatter.anhu(reader.Value);
                            cell.qly.wcw = this.context.aypi.afnx().tci((int)cell.qly.wcv);
                            break;
                        case 14:
                            cell.qnd(ValueFormatter.anjv(reader.Value));
                            break;
                        case 15:
                            cell.qnu(ValueFormatter.anjv(reader.Value));
                            break;
                        case 16:
                            cell.qmx(reader.Value);
                            break;
                        case 17:
                            cell.qns(ValueFormatter.anjv(reader.Value));
                            break;
                        case 18:
                            cell.qnf(ValueFormatter.anjv(reader.Value));
                            break;
                        case 19:
                            cell.qnv(ValueFormatter.anjv(reader.Value));
                            break;
                        case 20:
                            cell.qnx(ValueFormatter.anjv(reader.Value));
                            break;
                        case 21:
                            cell.qnl(ValueFormatter.anjv(reader.Value));
                            break;
                        case 22:
                            cell.qnq(ValueFormatter.anjv(reader.Value));
                            break;
                        case 23:
                            cell.qmj = ValueFormatter.anjv(reader.Value);
                            break;
                        case 24:
                            cell.qmk = ValueFormatter.anjv(reader.Value);
                            break;
                    }
                }
                // Moves the reader from the last attribute back to the element, so the
                // IsEmptyElement check and Read below act on the element itself.
                reader.MoveToElement();
            }
            // Runs when the index 10 attribute never appeared and supplies the same qof state that
            // case sets, with qmx true.
            if (!stateRead)
            {
                cell.qof(true);
                cell.qmx(true);
            }
            // A self-closing element has no children or end tag. Skip moves past it and the cell
            // keeps only its attribute settings.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            // Read steps onto the first child. The loop then runs until this element's end tag,
            // which ReadEndElement consumes.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Children here are matched by local name only, in any namespace. Non-element
                // nodes and unmatched elements are skipped along with their subtrees.
                if (reader.LocalName == RecordTableEnumerator.b("", 591) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadStylesheetEntries(reader, cell);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 21) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadWorksheetRoot(reader, cell);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 305) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadPrintOptions(reader, cell);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads the children of the current element, passes each b("",597) element in
        /// MainNamespaceUri to ReadSheetProperties, and skips everything else.
        /// </summary>
        private void ReadSheetData(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // The namespace test compares references, so it matches only when MainNamespaceUri
                // is the same string instance the reader returns, as it is when both come from the
                // reader's name table.
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.MainNamespaceUri))
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", 597))
                    {
                        this.ReadSheetProperties(reader);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Copies attribute values into context2: one attribute of the element itself, and one
        /// attribute of each matching child.
        /// </summary>
        private void ReadSheetProperties(XmlTextReader reader)
        {
            bool hasAttributes = reader.HasAttributes;
            if (hasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    // Only an unqualified attribute named b("",331) is read, and its text is
                    // stored as DisplayName unchanged.
                    if (reader.NamespaceURI == "" && reader.LocalName != null && reader.LocalName == RecordTableEnumerator.b("", 331))
                    {
                        this.context2.DisplayName = reader.Value;
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Children carrying the same b("",597) name as the element being read are
                // examined, in any namespace. All other nodes are skipped.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 597))
                {
                    // GetAttribute reads by name without moving the reader and returns null when
                    // the attribute is absent, so the null checks keep Equals from being called on
                    // null.
                    string text = reader.GetAttribute(RecordTableEnumerator.b("", 231));
                    if (text != null && text.Equals(RecordTableEnumerator.b("", 4)))
                    {
                        // IsEnabled is only ever set to true here, never back to false, so one
                        // matching child is enough to leave it true.
                        this.context2.IsEnabled = true;
                    }
                    text = reader.GetAttribute(RecordTableEnumerator.b("", 231));
                    if (text != null && text.Equals(RecordTableEnumerator.b("", 4)))
                    {
                        this.context2.gbk(true);
                    }
                    // FontName and FormatCode are overwritten by each matching child, so the last
                    // child wins. They become null when that child lacks the attribute.
                    this.context2.FontName = reader.GetAttribute(RecordTableEnumerator.b("", 231));
                    this.context2.FormatCode = reader.GetAttribute(RecordTableEnumerator.b("", 231));
                    // Skip moves past the whole child, including any descendants, so the loop
                    // resumes at its next sibling.
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Uses the same walk as ReadSheetData, but passes cell to ReadSheetView for each b("",387)
        /// child in MainNamespaceUri.
        /// </summary>
        private void ReadPrintOptions(XmlTextReader reader, PivotField2 cell)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.MainNamespaceUri))
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", 387))
                    {
                        this.ReadSheetView(reader, cell);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
    }
