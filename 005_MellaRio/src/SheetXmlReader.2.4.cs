/*
 * Reads three kinds of XML sections into the reader's workbook, one child element at a time. Each
 * method follows the same pattern. It steps past the section's start tag and loops until it
 * reaches the matching end tag. Each child's local name is compared against a string from
 * RecordTableEnumerator.b, and the child is either handed to a helper or converted and stored. Any
 * node that is not matched is skipped, and the end tag is consumed with ReadEndElement. The reader
 * must be positioned on the section's start tag when a method is called.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Child values are converted with ValueConverter2 and stored on the workbook. Children with a
    /// null attribute value are mostly ignored. The last two recognised branches are the
    /// exceptions, because they call workbook.ᜄ even when the value is null.
    /// </summary>
    private void ReadTableRows(XmlTextReader reader)
    {
        // Stays true unless the second branch receives a non-null value. The workbook.ᜌ(false)
        // call after the loop depends on this flag.
        bool keepsDefault = true;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent skips whitespace, comments and processing instructions, so the test
            // below sees a real element or the closing tag.
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    string value = this.ReadAttributeValue(reader);
                    if (value != null)
                    {
                        this.workbook.ᜉ(ValueConverter2.ᝌ(value));
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    string value = this.ReadAttributeValue(reader);
                    if (value != null)
                    {
                        this.workbook.ᜀ(ValueConverter2.ᝊ(value));
                        keepsDefault = false;
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    string value = this.ReadAttributeValue(reader);
                    if (value != null)
                    {
                        this.workbook.ᜆ(ValueConverter2.ᝌ(value));
                        // This flag is set only from this branch here. Other parts of the reader
                        // can check it afterwards.
                        this.hasData = true;
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    string value = this.ReadAttributeValue(reader);
                    if (value != null)
                    {
                        this.workbook.ᜃ(ValueConverter2.ᝌ(value));
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    string value = this.ReadAttributeValue(reader);
                    // A null value compares as unequal, so a missing attribute passes true.
                    this.workbook.ᜄ(value != RecordTableEnumerator.b("", 7));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    string value = this.ReadAttributeValue(reader);
                    if (value != null)
                    {
                        this.workbook.ᜁ(ValueConverter2.ᝊ(value));
                    }
                    // This runs whether or not a value was read, so this element always ends with
                    // ᜄ(false).
                    this.workbook.ᜄ(false);
                }
                else
                {
                    // Skip moves past the whole unrecognised element, including its children, so
                    // its descendants are never matched by the names above.
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // The flag is only applied after the whole section has been read, so the order of children
        // inside it does not matter.
        reader.ReadEndElement();
        if (!keepsDefault)
        {
            this.workbook.ᜌ(false);
        }
    }

    /// <summary>
    /// Every child of the section writes into one ColumnRecord obtained from workbook.ᜭ() before
    /// the loop starts. Nested content is delegated to helpers that take the reader and usually the
    /// record.
    /// </summary>
    private void ReadCellValue(XmlTextReader reader)
    {
        ColumnRecord record = this.workbook.ᜭ();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Branches with the !IsEmptyElement test only accept elements that have content.
                // An empty element fails that test and falls through to the later branches.
                if (reader.LocalName == RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement)
                {
                    PageLayoutWriter layout = this.ReadElementData(reader);
                    if (layout != null)
                    {
                        // ReadElementData may return null, and in that case no column layout is
                        // written.
                        layout.WriteColumnLayout(this.workbook, record);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 13))
                {
                    string value = this.ReadAttributeValue(reader);
                    if (value != null)
                    {
                        record.ᜀ(ValueConverter2.sbb(value));
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement)
                {
                    this.ReadStyleRecord(reader, record);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement)
                {
                    this.ReadElement(reader, record.jdh());
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement)
                {
                    ParsedValue item = this.ReadItem(reader);
                    // If ReadItem yields no ᜆ, the item is dropped. Otherwise item.ᜀ is run
                    // against the workbook first, then ᜆ is converted with the shared stringTable
                    // and stored on the record.
                    if (item.ᜆ != null)
                    {
                        item.ᜀ(this.workbook, false);
                        record.ᜊ(ValueConverter2.ᜀ(item.ᜆ, this.stringTable));
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 13))
                {
                    string value = this.ReadAttributeValue(reader);
                    // Here the value is compared for equality, so a missing attribute (null) gives
                    // false.
                    record.ᜁ(value == RecordTableEnumerator.b("", 13));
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
    /// Acts as the dispatcher for the sheet section. Most children go to specialised readers, some
    /// go to ReadElement with a target, and queued entries are applied at the end.
    /// </summary>
    private void ReadSheetData(XmlTextReader reader)
    {
        reader.Read();
        // Resets this workbook setting before any child is read. Only one branch below sets it
        // back to true, so it ends up true only if that element appears.
        this.workbook.ᜐ().ᜅ(false);
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Non-elements and empty elements are skipped up front, so no branch below ever
            // receives a self-closing tag.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                PageLayoutWriter layout = this.ReadElementData(reader);
                if (layout != null)
                {
                    layout.WriteSheetLayout(this.workbook);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2) || reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                // The boolean tells the helper whether the matched name contains a given
                // substring. In effect it tells the two accepted names apart. The same scheme is
                // used in the other paired branches.
                this.ReadCellEntries(reader, reader.LocalName.IndexOf(RecordTableEnumerator.b("", 2)) != -1);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2) || reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadRows(reader, reader.LocalName.IndexOf(RecordTableEnumerator.b("", 2)) != -1);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2) || reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadSegments(reader, reader.LocalName.IndexOf(RecordTableEnumerator.b("", 2)) != -1);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadRecord(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2) || reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadTextRecord(reader, reader.LocalName.IndexOf(RecordTableEnumerator.b("", 2)) != -1);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadSimpleRecord(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadGroupBody(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadTextShapeBody(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadShapeBody(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadParagraphShape(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2) || reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadSheet(reader, reader.LocalName.IndexOf(RecordTableEnumerator.b("", 2)) != -1);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadElement(reader, RecordTableEnumerator.b("", 2));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadElement(reader, RecordTableEnumerator.b("", 2));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadElement(reader, RecordTableEnumerator.b("", 2));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                // The setting is raised before ReadElement runs, so it is already true while this
                // element's content is read.
                this.workbook.ᜐ().ᜅ(true);
                this.ReadElement(reader, RecordTableEnumerator.b("", 2));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2) && !reader.IsEmptyElement)
            {
                this.ReadElement(reader, this.workbook.jgb().jdh());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                // workbook.ᜁ(true) is called before ᜟ() supplies the ElementScope that this
                // element is read into.
                this.workbook.ᜁ(true);
                ElementScope scope = this.workbook.ᜟ();
                this.ReadElement(reader, scope);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // Entries left in pendingItems are applied only after the whole section and its end tag
        // have been read. When the list is empty, ApplyEntries is not called.
        if (this.pendingItems.Count > 0)
        {
            this.ApplyEntries();
        }
    }
}
