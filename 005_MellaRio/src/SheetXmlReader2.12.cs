/*
 * Reads parts of a sheet's XML with a forward-only XmlTextReader and stores what it finds in
 * shared state: a name map in ReferenceState.htx, a required reference in htu, item records in
 * hty, and conditional-formatting entries and rules in Context.Theme.axfk and axfl. Each reader
 * method expects the reader on a start element. An empty element is skipped; otherwise the method
 * walks the children and consumes the end tag, so the caller resumes at the next sibling.
 * ReadElements passes items down through ReadNamedItems and SkipToElement to ReadItemAttributes,
 * and ReadRecords calls itself for nested formatting lists. ApplyDefaultOptions sets a fixed
 * pattern of flags on the context style.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;

internal partial class SheetXmlReader2
{
    /// <summary>
    /// Builds the name map from Smpl children. An empty element leaves any earlier htx untouched,
    /// because the new Hashtable is only created past this check.
    /// </summary>
    private void ReadAttributeMap(XmlTextReader xmlReader)
    {
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        ReferenceState.htx = new Hashtable();
        xmlReader.Read();

        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Skip();
            }
            else if (xmlReader.LocalName == "Smpl")
            {
                // The key is the unqualified Nm attribute and the value is the Nm attribute in
                // AttributeNamespace. A repeated name overwrites the earlier value, and a missing
                // value is stored as null.
                string name = xmlReader.GetAttribute("Nm");
                string value = xmlReader.GetAttribute("Nm", AttributeNamespace);

                ReferenceState.htx[name] = value;
                xmlReader.Skip();
            }
            else
            {
                xmlReader.Skip();
            }
        }
        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// The loop body runs exactly once. The reader is skipped past the element before the null
    /// check, so the reader has already moved on when the exception is thrown.
    /// </summary>
    private void ReadRequiredAttribute(XmlTextReader xmlReader)
    {
        while (true)
        {
            ReferenceState.htu = xmlReader.GetAttribute("Ref", AttributeNamespace);
            xmlReader.Skip();

            if (ReferenceState.htu == null)
            {
                throw new FormulaException(ErrorCode3.MissingAttribute, "Ref");
            }

            return;
        }
    }

    /// <summary>
    /// Items come from two places: direct smItem children, and smRef elements nested as smCluster,
    /// then smGroup, then smRef. Both paths end in ReadItemAttributes, so all of them land in the
    /// same hty list.
    /// </summary>
    private void ReadElements(XmlTextReader xmlReader)
    {
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        xmlReader.Read();

        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Skip();
            }
            else if (xmlReader.LocalName == "smItem")
            {
                ReadItemAttributes(xmlReader);
            }
            else if (xmlReader.LocalName == "smCluster")
            {
                this.ReadNamedItems(xmlReader, "smRef");
            }
            else
            {
                xmlReader.Skip();
            }
        }

        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// Only smGroup children are searched further, for elements named filterName. Every other child
    /// is skipped whole.
    /// </summary>
    private void ReadNamedItems(XmlTextReader xmlReader, string filterName)
    {
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        xmlReader.Read();

        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Skip();
            }
            else if (xmlReader.LocalName == "smGroup")
            {
                SkipToElement(xmlReader, filterName);
            }
            else
            {
                xmlReader.Skip();
            }
        }

        xmlReader.ReadEndElement();
    }

    private void SkipToElement(XmlTextReader xmlReader, string elementName)
    {
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        xmlReader.Read();

        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Skip();
            }
            else if (xmlReader.LocalName == elementName)
            {
                // Only the name smRef leads to a record. With any other elementName, matching
                // elements are skipped just like non-matching ones.
                if (elementName == "smRef")
                {
                    ReadItemAttributes(xmlReader);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }

        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// An element with no attributes adds nothing to hty. An element with attributes always adds
    /// one record, even when none of its attribute names match.
    /// </summary>
    private void ReadItemAttributes(XmlTextReader xmlReader)
    {
        if (xmlReader.HasAttributes)
        {
            ConfigRecord item = new ConfigRecord();

            while (xmlReader.MoveToNextAttribute())
            {
                if (xmlReader.LocalName == "activeCell")
                {
                    item.Title = xmlReader.Value;
                }
                else if (xmlReader.LocalName == "id" && xmlReader.NamespaceURI == AttributeNamespace)
                {
                    string cellRangeSymbol = xmlReader.Value;
                    // The namespaced id is looked up through ReferenceState.huc. If the lookup
                    // returns null, Description and Author stay unset but the record is still
                    // added.
                    CacheFileInfo cell = ReferenceState.huc(cellRangeSymbol);

                    if (cell != null)
                    {
                        item.Description = cell.aavu;
                        item.Author = cell.aavt;
                    }
                }
                else if (xmlReader.LocalName == "activeCellId")
                {
                    item.Subtitle = xmlReader.Value;
                }
                else if (xmlReader.LocalName == "sqref")
                {
                    item.Category = xmlReader.Value;
                }
                else if (xmlReader.LocalName == "pane")
                {
                    item.Tag = xmlReader.Value;
                }
                else if (xmlReader.LocalName == "topLeftCell")
                {
                    item.Note = xmlReader.Value;
                }
            }

            // Returns the reader from the last attribute to the element. Skip then moves past the
            // whole element instead of acting on an attribute node.
            xmlReader.MoveToElement();
            ReferenceState.hty.Add(item);
        }

        xmlReader.Skip();
    }

    private void ReadRecords(XmlTextReader xmlReader)
    {
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        xmlReader.Read();

        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            // An element is kept only if its namespace is the same string instance as
            // mainNamespace, or equals the literal URI by value. Any other element is skipped with
            // its subtree.
            if (xmlReader.NodeType != XmlNodeType.Element
                || (!object.ReferenceEquals(xmlReader.NamespaceURI, this.mainNamespace)
                    && xmlReader.NamespaceURI != "http://schemas.microsoft.com/office/excel/2006/main"))
            {
                xmlReader.Skip();
            }
            else if (xmlReader.LocalName == "conditionalFormatting")
            {
                if (xmlReader.HasAttributes)
                {
                    RecordEntry4 groupCondition = new RecordEntry4();

                    while (xmlReader.MoveToNextAttribute())
                    {
                        if (xmlReader.LocalName == "id")
                        {
                            groupCondition.axfy = xmlReader.Value;
                        }
                        else if (xmlReader.LocalName == "sqref" && xmlReader.NamespaceURI == this.AttributeNamespace)
                        {
                            groupCondition.axgc = xmlReader.Value;
                            // axga is derived from the namespaced sqref text through
                            // ReferenceState.hub.
                            groupCondition.axga = ReferenceState.hub(groupCondition.axgc);
                        }
                        else if (xmlReader.LocalName == "pivot")
                        {
                            groupCondition.axfz = xmlReader.Value;
                        }
                    }

                    xmlReader.MoveToElement();
                    // A conditionalFormatting element with no attributes is skipped without adding
                    // an entry.
                    Context.Theme.axfk.Add(groupCondition);
                }

                xmlReader.Skip();
            }
            else if (xmlReader.LocalName == "cfRule")
            {
                if (xmlReader.IsEmptyElement)
                {
                    xmlReader.Skip();
                }
                else
                {
                    xmlReader.Read();

                    string data = null;
                    int startPos;
                    int endPos;

                    // startPos is the entry count before this rule's nested lists are read. endPos
                    // is updated after each nested ReadRecords call, so the difference counts
                    // entries added by all of them together.
                    startPos = Context.Theme.axfk.Count;
                    endPos = startPos;

                    while (XmlReaderFactory2.mra(xmlReader))
                    {
                        string name = xmlReader.LocalName;

                        if (name == "cfRuleXml")
                        {
                            data = XmlReaderFactory2.mra(xmlReader.ReadInnerXml());
                        }
                        else if (name == "conditionalFormattings")
                        {
                            ReadRecords(xmlReader);
                            endPos = Context.Theme.axfk.Count;
                        }
                        else
                        {
                            xmlReader.Skip();
                        }
                    }

                    // data is attached only when exactly one entry was added. For example, with 3
                    // entries before and 4 after, the entry at index 3 gets data. With 2 or more
                    // added, none gets it. Because this runs after the loop, the order of
                    // cfRuleXml and conditionalFormattings does not matter.
                    if (endPos - startPos == 1)
                    {
                        RecordEntry4 entry = (RecordEntry4)Context.Theme.axfk[startPos];
                        entry.axgd = data;
                    }

                    if (data != null)
                    {
                        RecordPart rule = new RecordPart();
                        rule.rpr = data;

                        // Copying starts 9 characters past the start of the first "sqref" and
                        // stops at the next double quote or at the end of the string. For example,
                        // "sqref" found at 20 means copying starts at 29. A rule is added to axfl
                        // only when "sqref" occurs.
                        int index = data.IndexOf("sqref");
                        if (index != -1)
                        {
                            StringBuilder formula = new StringBuilder(4);
                            index += 9;
                            while (index < data.Length && data[index] != '"')
                            {
                                formula.Append(data[index]);
                                index++;
                            }
                            rule.rpq = formula.ToString();
                            Context.Theme.axfl.Add(rule);
                            // rps is true only when this cfRule added no conditionalFormatting
                            // entries.
                            rule.rps = endPos == startPos;
                        }
                    }
                }
            }
            else
            {
                xmlReader.Skip();
            }
        }

        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// Reads no input, so every call applies the same true and false values to the style returned
    /// by Context.GetStyle.
    /// </summary>
    private void ApplyDefaultOptions()
    {
        CellStyle2 flags = Context.GetStyle();

        flags.pzp(false);
        flags.pzm(false);

        flags.qaf(true);
        flags.qap(true);
        flags.pzq(true);
        flags.pzw(false);
        flags.pzz(false);
        flags.qac(false);
        flags.pzt(false);
        flags.qai(false);
        flags.qah(false);
        flags.pzn(false);
        flags.qae(true);
        flags.qaa(true);
        flags.qar(false);
        flags.qal(false);
    }
}
