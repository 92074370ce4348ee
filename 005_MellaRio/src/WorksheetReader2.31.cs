/*
 * Reads the XML elements that describe links to external workbooks and registers each link in
 * this.asmy.ExternWorkbooks. ReadOleLink and ReadExternalBook both take a relationship id from an
 * attribute, and CreateExternWorkbook turns that id's target into a directory and a file name for
 * a new extern workbook entry. ReadExternalBook passes its child elements to ReadSheetNames,
 * ReadSheetDataSet and ReadDefinedNames. The sheet-name child has to come first, because the
 * extern workbook is created from it and the later helpers receive that object. ParseClampedInt32
 * and ParseClampedInt16 turn digit strings into numbers, capping oversized values at the type's
 * maximum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetReader2
{
    /// <summary>
    /// Registers a linked workbook, sets a fixed pattern of flags on one of its extern names, and
    /// stores the relationship's unescaped target as the URL. When it returns, the reader is past
    /// the element.
    /// </summary>
    private void ReadOleLink(XmlReader reader, RelationsCollection relations)
    {
        int key = 2;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ะพแ", key));
        }

        if (reader.LocalName != RecordTableEnumerator.b("ะพแ", key))
        {
            throw new XmlException(RecordTableEnumerator.b("ะพแ", key));
        }

        string relationId = null;
        // This two-argument overload matches on local name and namespace URI. If the attribute is
        // absent, relationId stays null.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ะพแ", key), RecordTableEnumerator.b("ะพแ", key)))
        {
            relationId = reader.Value;
        }

        XlsExternWorkbook externBook = this.CreateExternWorkbook(relations, relationId, null);
        // The index returned here is used below to fetch the same extern-name entry.
        int nameIndex = externBook.ExternNames.fbe(RecordTableEnumerator.b("ะพแ", key));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ะพแ", key)))
        {
            // ProgramId is set only when the attribute is present.
            externBook.ProgramId = reader.Value;
        }

        ExternNameRecord externName = externBook.ExternNames.fbe(nameIndex).fbq();
        externName.SetFlag16(true);
        externName.SetFlag8(false);
        externName.SetFlag4(true);
        externName.SetFlag2(true);
        externName.SetFlag1(false);
        RelationEntry relation = relations[relationId];
        // Here the target is unescaped before the prefix check, which is the reverse of the order
        // in CreateExternWorkbook, so the comparison sees decoded text.
        string url = Uri.UnescapeDataString(relation.afei());
        if (url.StartsWith(RecordTableEnumerator.b("ะพแ", key)))
        {
            url = url.Substring(RecordTableEnumerator.b("ะพแ", key).Length);
        }

        externBook.URL = url;
        // Skip passes the whole element, including any children, and leaves the reader on the
        // following node.
        reader.Skip();
    }

    /// <summary>
    /// Reads an external-book element and sends its known child elements to the helper readers. Any
    /// unknown child element raises an XmlException instead of being skipped.
    /// </summary>
    private void ReadExternalBook(XmlReader reader, RelationsCollection relations)
    {
        int key = 3;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ะพแ", key));
        }

        if (reader.LocalName != RecordTableEnumerator.b("ะพแ", key))
        {
            throw new XmlException(RecordTableEnumerator.b("ะพแ", key));
        }

        string relationId = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ะพแ", key), RecordTableEnumerator.b("ะพแ", key)))
        {
            relationId = reader.Value;
        }

        List<string> sheetNames = null;
        XlsExternWorkbook externBook = null;
        if (!reader.IsEmptyElement)
        {
            // The loop ends at the first end tag it meets. Each helper advances the reader past
            // the child it handles, and non-element nodes are stepped over one at a time.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    if (name == RecordTableEnumerator.b("ะพแ", key))
                    {
                        sheetNames = ReadSheetNames(reader);
                        // externBook stays null until this branch runs, so a data-set child that
                        // comes before the sheet names reaches ReadSheetDataSet with null and
                        // throws ArgumentNullException.
                        externBook = this.CreateExternWorkbook(relations, relationId, sheetNames);
                    }
                    else if (name == RecordTableEnumerator.b("ะพแ", key))
                    {
                        this.ReadSheetDataSet(reader, externBook);
                    }
                    else if (name == RecordTableEnumerator.b("ะพแ", key))
                    {
                        ReadDefinedNames(reader, externBook);
                    }
                    else
                    {
                        throw new XmlException(RecordTableEnumerator.b("ะพแ", key));
                    }
                }
                else
                {
                    reader.Read();
                }
            }
        }

        // Moves past the closing tag, or past the element itself if it was empty.
        reader.Read();
    }

    /// <summary>
    /// Passes each child with the matching name to ReadDefinedName and skips every other node,
    /// including non-element nodes.
    /// </summary>
    private void ReadDefinedNames(XmlReader reader, XlsExternWorkbook externBook)
    {
        int key = 2;
        if (reader.LocalName != RecordTableEnumerator.b("ะพแ", key))
        {
            throw new XmlException();
        }

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == RecordTableEnumerator.b("ะพแ", key))
                    {
                        this.ReadDefinedName(reader, externBook);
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
        }

        reader.Read();
    }

    /// <summary>
    /// Adds the attribute value to the workbook's extern names through fbe. If the attribute is
    /// missing, null is passed.
    /// </summary>
    private void ReadDefinedName(XmlReader reader, XlsExternWorkbook externBook)
    {
        int key = 7;
        if (reader.LocalName != RecordTableEnumerator.b("ะพแ", key))
        {
            throw new XmlException();
        }

        string name = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("ะพแ", key)))
        {
            name = reader.Value;
        }

        externBook.ExternNames.fbe(name);
    }

    /// <summary>
    /// Both arguments are required. Matching children go to ReadExternSheetData and all other nodes
    /// are skipped.
    /// </summary>
    private void ReadSheetDataSet(XmlReader reader, XlsExternWorkbook externBook)
    {
        int key = 1;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ะพแ", key));
        }

        if (externBook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ะพแ", key));
        }

        if (reader.LocalName != RecordTableEnumerator.b("ะพแ", key))
        {
            throw new XmlException();
        }

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == RecordTableEnumerator.b("ะพแ", key))
                    {
                        this.ReadExternSheetData(reader, externBook);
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
        }

        // Once the reader is on the end tag or an empty element, Skip behaves like Read and moves
        // one node forward.
        reader.Skip();
    }

    /// <summary>
    /// Parses the required id attribute with XmlConvert.ToInt32, which throws on text that is not
    /// an integer or does not fit in an int. Only ids already present in externBook.Worksheets get
    /// an attribute map; other ids are ignored.
    /// </summary>
    private void ReadExternSheetData(XmlReader reader, XlsExternWorkbook externBook)
    {
        int key = 2;
        if (reader == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("ะพแ", key));
        }

        if (externBook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ะพแ", key));
        }

        if (reader.LocalName != RecordTableEnumerator.b("ะพแ", key))
        {
            throw new XmlException();
        }

        if (!reader.MoveToAttribute(RecordTableEnumerator.b("ะพแ", key)))
        {
            throw new XmlException();
        }

        int worksheetId = XmlConvert.ToInt32(reader.Value);
        if (externBook.Worksheets.ContainsKey(worksheetId))
        {
            XlsExternWorksheet worksheet = externBook.Worksheets[worksheetId];
            // MoveToAttribute left the reader on the attribute, so this returns it to the owning
            // element before the attribute map is read.
            reader.MoveToElement();
            worksheet.AdditionalAttributes = this.ReadAttributeMap(reader, worksheet, null, RecordTableEnumerator.b("ะพแ", key));
        }
    }

    /// <summary>
    /// Strips the prefix if present, then unescapes the target and splits it. For example,
    /// "dir/sub/Book1.xlsx" gives the name "Book1.xlsx" and the path "dir/sub/". The method returns
    /// the entry at the index that Add reports.
    /// </summary>
    private XlsExternWorkbook CreateExternWorkbook(RelationsCollection relations, string relationId, List<string> sheetNames)
    {
        int key = 1;
        RelationEntry relation = relations[relationId];
        string externalWorkbook = relation.afei();
        if (externalWorkbook.StartsWith(RecordTableEnumerator.b("ะพแ", key)))
        {
            externalWorkbook = externalWorkbook.Substring(RecordTableEnumerator.b("ะพแ", key).Length);
        }

        externalWorkbook = Uri.UnescapeDataString(externalWorkbook);
        string name = Path.GetFileName(externalWorkbook);
        // The path is whatever comes before the file name, and it keeps its trailing separator.
        string externalPath = externalWorkbook.Substring(0, externalWorkbook.Length - name.Length);
        int externalWorkbookIndex = this.asmy.ExternWorkbooks.Add(externalPath, name, sheetNames, (string[])null);
        return this.asmy.ExternWorkbooks[externalWorkbookIndex];
    }

    /// <summary>
    /// Collects the required attribute of each matching child element in document order. A matching
    /// child without the attribute throws an XmlException. The final Read moves past the closing
    /// tag.
    /// </summary>
    private List<string> ReadSheetNames(XmlReader reader)
    {
        int key = 3;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ะพแ", key));
        }

        if (reader.LocalName != RecordTableEnumerator.b("ะพแ", key))
        {
            throw new XmlException(RecordTableEnumerator.b("ะพแ", key));
        }

        List<string> sheetNames = new List<string>();
        if (!reader.IsEmptyElement)
        {
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("ะพแ", key))
                {
                    if (!reader.MoveToAttribute(RecordTableEnumerator.b("ะพแ", key)))
                    {
                        throw new XmlException();
                    }

                    string text = reader.Value;
                    sheetNames.Add(text);
                }

                reader.Read();
            }
        }

        reader.Read();
        return sheetNames;
    }

    /// <summary>
    /// Ten is the digit count of int.MaxValue (2147483647). Longer strings return MaxValue. Shorter
    /// ones go through TryParse, which gives 0 on failure. Strings of exactly ten characters are
    /// compared digit by digit with "2147483647".
    /// </summary>
    private int ParseClampedInt32(string value)
    {
        int resultIndex = 0;
        if (value.Length > 10)
        {
            resultIndex = int.MaxValue;
        }
        else if (value.Length < 10)
        {
            int.TryParse(value, out resultIndex);
        }
        else
        {
            string maxText = int.MaxValue.ToString();
            for (int i = 0; i < value.Length; i++)
            {
                int high = int.Parse(value[i].ToString());
                int low = int.Parse(maxText[i].ToString());
                // The first differing digit decides the result. "2147483648" matches up to its
                // last digit, where 8 > 7, so it returns MaxValue. "2100000000" differs at the
                // third digit (0 < 4) and is parsed exactly.
                if (high > low)
                {
                    return int.MaxValue;
                }

                if (high < low)
                {
                    return int.Parse(value);
                }
            }

            // Every digit matched, so the value equals MaxValue.
            resultIndex = int.MaxValue;
        }

        return resultIndex;
    }

    /// <summary>
    /// Uses the same scheme as ParseClampedInt32, comparing against "32767". For example, "40000"
    /// returns 32767 because 4 &gt; 3, while "32766" is parsed exactly because its last digit is
    /// smaller.
    /// </summary>
    private short ParseClampedInt16(string value)
    {
        string maxText = short.MaxValue.ToString();
        short resultIndex = 0;
        if (value.Length > maxText.Length)
        {
            resultIndex = short.MaxValue;
        }
        else if (value.Length < maxText.Length)
        {
            short.TryParse(value, out resultIndex);
        }
        else
        {
            for (int i = 0; i < value.Length; i++)
            {
                // A non-digit character in an equal-length string makes int.Parse throw
                // FormatException here.
                int high = int.Parse(value[i].ToString());
                int low = int.Parse(maxText[i].ToString());
                if (high > low)
                {
                    return short.MaxValue;
                }

                if (high < low)
                {
                    return short.Parse(value);
                }
            }

            resultIndex = short.MaxValue;
        }

        return resultIndex;
    }
}
