/*
 * Reads one cell-like XML element into a ChartSeriesNode, then files that node with the workbook.
 * ReadCell builds the node, walks the child elements and hands each recognised child to a helper,
 * and skips anything it does not recognise. Two attribute values are held back and applied only
 * after the closing tag. ApplyListValues turns a string pair into a scalar value plus an optional
 * comma-separated list. ReadListSection, ReadListGroup and ReadListEntries walk three nested
 * wrapper levels down to ReadListEntry. Every reader method consumes its element through the end
 * tag, so the caller's loop resumes at the next sibling.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal partial class SheetXmlReader
    {
        /// <summary>
        /// The reader must sit on the cell's start tag. The method returns the node only after it
        /// has been registered with workbook.jfy() and added to loadedParts.
        /// </summary>
        private ChartSeriesNode ReadCell(System.Xml.XmlTextReader reader, sprỦ source)
        {
            ChartSeriesNode bok = new ChartSeriesNode(this.stringTable, this.workbook.jfy(), 0);
            bok.ᜀ(source);
            // text and text2 are only collected inside the loop. They are applied after
            // ReadEndElement, and text2 decides which of the two registration calls is used.
            string text = null;
            string text2 = null;
            // Moves past the start tag onto the first child node.
            reader.Read();
            // Each branch must consume its whole child (by Skip, ReadAttributeValue or a helper),
            // or this loop would never reach the closing tag.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                // MoveToContent steps over whitespace, comments and processing instructions. Any
                // other non-element content is then skipped below.
                reader.MoveToContent();
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    text = this.ReadAttributeValue(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    text2 = this.ReadAttributeValue(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    this.ReadTextBody(reader, bok);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    string text3 = this.ReadAttributeValue(reader);
                    // A missing attribute leaves the node's default untouched. Only a present
                    // value is converted with ValueConverter2.ᝌ.
                    if (text3 != null)
                    {
                        bok.ᜁ(ValueConverter2.ᝌ(text3));
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    this.ReadElement(reader, bok.ᜰ());
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    // When bok.uuh().ᜍ() is false, the element is skipped. When it is true, its
                    // markup is kept on bok.utj and parsed a second time.
                    if (bok.uuh().ᜍ())
                    {
                        // ReadOuterXml returns the element's full markup and also moves the main
                        // reader past it. The reparse below therefore works on a private copy and
                        // leaves the main loop's position alone.
                        bok.utj.ᜀ = reader.ReadOuterXml();
                        System.Xml.XmlTextReader xmlTextReader = XmlFactory.ᜀ(new System.IO.StringReader(bok.utj.ᜀ));
                        xmlTextReader.Read();
                        xmlTextReader.MoveToContent();
                        // ReadListSection runs only if the copied markup's root element has the
                        // expected name. Otherwise the saved markup is kept without being parsed.
                        if (xmlTextReader.NodeType == System.Xml.XmlNodeType.Element && xmlTextReader.LocalName == RecordTableEnumerator.b("", 9))
                        {
                            this.ReadListSection(xmlTextReader, bok);
                        }
                        // Only the secondary reader is closed here. The main reader was already
                        // moved on by ReadOuterXml.
                        xmlTextReader.Close();
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    string text4 = this.ReadAttributeValue(reader);
                    if (text4 != null)
                    {
                        // The boolean is true for any value other than the one compared string,
                        // including strings with unexpected casing.
                        bok.uuh().ᜀ(text4 != RecordTableEnumerator.b("", 9));
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    bok.ᜆ(this.ReadElement(reader, bok.ᜉ()));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    this.ReadFormatSection(reader, bok);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    this.ReadCellElements(reader, bok.ᝋ(), bok);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    this.ReadRecordInto(reader, bok);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    this.ReadCellOptions(reader, bok);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    // The mode flags passed to ApplyListValues are (useAlternate, useSecondary).
                    // Here (false, true) selects the uup() path, and the branch below with (false,
                    // false) selects the uun() path.
                    string[] array = this.ReadValuePair(reader);
                    this.ApplyListValues(bok, array, false, true);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    string[] array2 = this.ReadValuePair(reader);
                    this.ApplyListValues(bok, array2, false, false);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    string[] array3 = this.ReadValuePair(reader);
                    this.ApplyListValues(bok, array3, false, true);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    string[] array4 = this.ReadValuePair(reader);
                    this.ApplyListValues(bok, array4, false, false);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    string[] array5 = this.ReadValuePair(reader);
                    // (true, false) selects the ᜧ() path. That path takes priority whatever
                    // useSecondary holds.
                    this.ApplyListValues(bok, array5, true, false);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    string text5 = this.ReadAttributeValue(reader);
                    if (text5 != null)
                    {
                        bok.ᜀ(text5 != RecordTableEnumerator.b("", 9));
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    string text6 = this.ReadAttributeValue(reader);
                    if (text6 != null)
                    {
                        bok.ᜊ(text6 != RecordTableEnumerator.b("", 9));
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    string text7 = this.ReadAttributeValue(reader);
                    if (text7 != null)
                    {
                        bok.ᜀ(ValueConverter2.sbm(text7));
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    this.ReadCellExtension(reader, bok);
                }
                else
                {
                    reader.Skip();
                }
            }
            // Consumes the cell's closing tag, so the caller continues after this element.
            reader.ReadEndElement();
            if (text != null)
            {
                bok.ᜆ(ValueConverter2.ᝌ(text));
            }
            if (text2 != null)
            {
                // With an id, the node records it in uub and is registered under that id. Without
                // one, it is handed to jfy().ᜃ instead.
                int id = ValueConverter2.ᝌ(text2);
                bok.uub = id;
                this.workbook.jfy().ᜀ(id, bok);
            }
            else
            {
                this.workbook.jfy().ᜃ(bok);
            }
            // Every node this method returns is also recorded in loadedParts.
            this.loadedParts.Add(bok);
            return bok;
        }

        /// <summary>
        /// values is expected to hold at least two entries. If it has fewer, the index error is
        /// caught, the fallback fails as well and that failure is swallowed, so nothing is applied.
        /// No exception ever leaves this method.
        /// </summary>
        private void ApplyListValues(ChartSeriesNode item, string[] values, bool useAlternate, bool useSecondary)
        {
            if (useAlternate)
            {
                try
                {
                    if (values[0] != null)
                    {
                        item.ᜁ(values[0]);
                    }
                    // A second value longer than two characters loses its first and last
                    // characters and is then split on commas. For example, "(a,,b)" becomes ["a",
                    // "", "b"], with empty entries kept. A value such as "()" yields no list.
                    if (values[1] != null && values[1].Length > 2)
                    {
                        string text = values[1].Substring(1, values[1].Length - 2);
                        ArrayList arrayList = new ArrayList();
                        arrayList.AddRange(text.Split(new char[]
                        {
                            ','
                        }));
                        item.ᜧ().ᜀ(arrayList);
                    }
                }
                catch
                {
                    // If any step above throws, values[1] is passed to the same scalar setter
                    // instead, and a failure there is ignored.
                    try
                    {
                        if (values[1] != null)
                        {
                            item.ᜁ(values[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return;
            }
            if (useSecondary)
            {
                try
                {
                    bool flag = false;
                    if (values[0] != null)
                    {
                        item.ᜃ(values[0]);
                        // After the scalar is set, uup().ᜀ() is read. If it is true and
                        // workbook.ᜤ() is false, list parsing is skipped.
                        flag = item.uup().ᜀ();
                    }
                    if (flag && !this.workbook.ᜤ())
                    {
                        return;
                    }
                    if (values[1] != null && values[1].Length > 2)
                    {
                        string text2 = values[1].Substring(1, values[1].Length - 2);
                        ArrayList arrayList2 = new ArrayList();
                        arrayList2.AddRange(text2.Split(new char[]
                        {
                            ','
                        }));
                        item.uup().ᜀ(arrayList2);
                    }
                }
                catch
                {
                    try
                    {
                        if (values[1] != null)
                        {
                            item.ᜃ(values[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return;
            }
            try
            {
                bool flag2 = false;
                bool flag3 = false;
                if (values[0] != null)
                {
                    // values[0] is upper-cased before comparison, so the match ignores case. On a
                    // match, values[1] becomes the scalar and flag2 stops list parsing at the
                    // check below.
                    if (values[0].ToUpper() == RecordTableEnumerator.b("", 15))
                    {
                        flag2 = true;
                        if (values[1] != null)
                        {
                            item.ᜂ(values[1]);
                        }
                    }
                    else
                    {
                        item.ᜂ(values[0]);
                        flag3 = item.uun().ᜀ();
                    }
                }
                if (flag3 && !this.workbook.ᜤ())
                {
                    return;
                }
                // Reaching past this point requires that values[0] did not match the compared
                // string and that a second value exists.
                if (values[1] == null || flag2)
                {
                    return;
                }
                // A second value of length 0 to 2 produces no parsed list. An empty ArrayList is
                // assigned only when workbook.ᜏ() is non-null.
                if (values[1].Length <= 2)
                {
                    if (this.workbook.ᜏ() != null)
                    {
                        item.uun().ᜀ(new ArrayList());
                    }
                    return;
                }
                string text3 = values[1].Substring(1, values[1].Length - 2);
                ArrayList arrayList3 = new ArrayList();
                arrayList3.AddRange(text3.Split(new char[]
                {
                    ','
                }));
                item.uun().ᜀ(arrayList3);
            }
            catch
            {
                try
                {
                    if (values[1] != null)
                    {
                        item.ᜂ(values[1]);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Works on the reparsed copy of the markup. Each matching child goes to ReadListGroup, and
        /// all other nodes are skipped.
        /// </summary>
        private void ReadListSection(System.Xml.XmlTextReader reader, ChartSeriesNode item)
        {
            // A self-closing element has no EndElement node. Without this early Skip, the loop
            // would run on into the following siblings.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", 16))
                    {
                        this.ReadListGroup(reader, item);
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
        /// Second nesting level. It follows the same empty-element and skip pattern, delegating
        /// matching children to ReadListEntries.
        /// </summary>
        private void ReadListGroup(System.Xml.XmlTextReader reader, ChartSeriesNode item)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", 0))
                    {
                        this.ReadListEntries(reader, item);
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
        /// Innermost level. Each matching child is passed to ReadListEntry with the same item, so
        /// every entry accumulates on one node.
        /// </summary>
        private void ReadListEntries(System.Xml.XmlTextReader reader, ChartSeriesNode item)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", 9))
                    {
                        this.ReadListEntry(reader, item);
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
}
