/*
 * Reads one worksheet element from an XML stream into a new CellEntry and registers it with the
 * workbook and the list of created sheets. ReadWorksheet walks the children in document order and
 * hands each one, chosen by its local name, to a reader method. Some results depend on that order:
 * a cell block sets a flag that a later id element checks, and a boolean child decides how a later
 * element is handled. ReadCellValues applies a four-string array to one of three targets of the
 * entry and falls back on failure. ReadRowData runs the same child loop over a reparsed copy of
 * saved XML.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader {
    /// <summary>
    /// The reader must be positioned on the worksheet's start element; the method consumes
    /// everything through its end tag and returns the filled entry.
    /// </summary>
    private CellEntry ReadWorksheet(XmlTextReader reader, ReadContext context)
    {
        // The entry is built from the workbook's rhf() object, and that same object receives the
        // finished entry at the end.
        CellEntry worksheet = new CellEntry(this.Options, this.workbook.rhf(), 0);
        worksheet.atdb(context);
        // Becomes true only after ReadCellBlock has run, so the id branch re-applies atfw() to the
        // records only when the cell block came earlier in the document.
        bool flag = false;
        // Holds the text of the first matched element; it is converted and applied only after the
        // loop, so it is set after every other child.
        string s = null;
        // Read moves inside the start element; the loop ends at the first EndElement at this
        // depth, which is the worksheet's closing tag, because each branch consumes its whole
        // child element.
        reader.Read();
        // Set from a boolean-valued child and used twice: to decide whether a later element is
        // kept as raw XML, and passed to atde().ojs after the loop, where it stays false if no
        // such child appeared.
        bool flag2 = false;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Text, whitespace and comments are skipped so that only elements are dispatched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == ValueFormatter.amgf(-828299555))
            {
                s = this.ReadStringValue(reader);
            } else
            {
                if (reader.LocalName == ValueFormatter.amgf(-828299551))
                {
                    // The value is read only to consume the element and is then discarded.
                    this.ReadStringValue(reader);
                } else
                {
                    if (reader.LocalName == ValueFormatter.amgf(-828299557))
                    {
                        this.ReadTextElement(reader, worksheet);
                    } else
                    {
                        if (reader.LocalName == ValueFormatter.amgf(-828299553))
                        {
                            string fileId = this.ReadStringValue(reader);
                            if (fileId != null)
                            {
                                worksheet.atdx(ValueFormatter.amgg(fileId));
                                // The re-application is skipped once isCompleted is set.
                                if (!this.isCompleted && flag)
                                {
                                    // Enumerating and then disposing in finally gives the same
                                    // cleanup a foreach loop would.
                                    IEnumerator rows = worksheet.atcy().kai();
                                    try
                                    {
                                        while (rows.MoveNext())
                                        {
                                            CellRecord3 record = (CellRecord3)rows.Current;
                                            record.aajk(worksheet.atfw());
                                        }
                                    }
                                    finally
                                    {
                                        IDisposable disposable = rows as IDisposable;
                                        if (disposable != null)
                                        {
                                            disposable.Dispose();
                                        }
                                    }
                                }
                            }
                        } else if (reader.LocalName == RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
                        {
                            this.ReadRecordProperties(reader, worksheet.atgk());
                        } else if (reader.LocalName == ValueFormatter.amgf(-937634269))
                        {
                            // When flag2 or atfe() is true, the element is kept as a string in
                            // atby.kjd; otherwise it is skipped and nothing is stored.
                            if (flag2 || worksheet.atfe())
                            {
                                // ReadOuterXml also moves the reader past the element, so no Skip
                                // is needed in this branch.
                                worksheet.atby.kjd = reader.ReadOuterXml();
                                // A second reader parses the stored copy, which keeps the main
                                // reader's position unaffected.
                                XmlTextReader xmlTextReader = XmlReaderFactory.apvj(new StringReader(worksheet.atby.kjd));
                                xmlTextReader.Read();
                                xmlTextReader.MoveToContent();
                                // Only a root named customSheetView is read for row data; any
                                // other root is left as stored text.
                                if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.LocalName == "customSheetView")
                                {
                                    this.ReadRowData(xmlTextReader, worksheet);
                                }
                                xmlTextReader.Close();
                            } else
                            {
                                reader.Skip();
                            }
                        } else if (reader.LocalName == ValueFormatter.amgf(-938623045))
                        {
                            string value = this.ReadStringValue(reader);
                            if (value != null)
                            {
                                int num;
                                // Exactly one constant string maps to false; any other text,
                                // including a different casing or spelling, maps to true.
                                if (value == ValueFormatter.amgf(-938623049))
                                {
                                    num = 0;
                                } else
                                {
                                    num = 1;
                                }
                                flag2 = (num != 0);
                            }
                        } else if (reader.LocalName == RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
                        {
                            worksheet.atdj(this.ReadFormulaElement(reader, worksheet.ater()));
                        } else if (reader.LocalName == RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
                        {
                            this.ReadCellBlock(reader, worksheet);
                            flag = true;
                        } else if (reader.LocalName == RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
                        {
                            this.ReadNodesWithOptions(reader, worksheet.atek(), worksheet);
                        } else if (reader.LocalName == "cols" && !reader.IsEmptyElement)
                        {
                            this.ReadStyleRecord(reader, worksheet);
                        } else if (reader.LocalName == ValueFormatter.amgf(-828302681) && !reader.IsEmptyElement)
                        {
                            this.ReadCollectionElement(reader, worksheet);
                        } else if (reader.LocalName == ValueFormatter.amgf(-829516579) && !reader.IsEmptyElement)
                        {
                            // The two flags choose the path in ReadCellValues: (false, true) runs
                            // the tertiary path, (false, false) the default path and (true, false)
                            // the secondary path.
                            string[] values = this.ReadStringQuad(reader);
                            this.ReadCellValues(worksheet, values, false, true);
                        } else if (reader.LocalName == ValueFormatter.amgf(-829516575) && !reader.IsEmptyElement)
                        {
                            string[] values2 = this.ReadStringQuad(reader);
                            this.ReadCellValues(worksheet, values2, false, false);
                        } else if (reader.LocalName == ValueFormatter.amgf(-829516577) && !reader.IsEmptyElement)
                        {
                            string[] values3 = this.ReadStringQuad(reader);
                            this.ReadCellValues(worksheet, values3, false, true);
                        } else if (reader.LocalName == RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
                        {
                            string[] values4 = this.ReadStringQuad(reader);
                            this.ReadCellValues(worksheet, values4, false, false);
                        } else if (reader.LocalName == ValueFormatter.amgf(-829516573) && !reader.IsEmptyElement)
                        {
                            string[] values5 = this.ReadStringQuad(reader);
                            this.ReadCellValues(worksheet, values5, true, false);
                        } else if (reader.LocalName == ValueFormatter.amgf(-828300821))
                        {
                            string value2 = this.ReadStringValue(reader);
                            if (value2 != null)
                            {
                                int num3;
                                // Same mapping as above: only the constant gives false.
                                if (value2 == ValueFormatter.amgf(-938623049))
                                {
                                    num3 = 0;
                                } else
                                {
                                    num3 = 1;
                                }
                                worksheet.atdb(num3 != 0);
                            }
                        } else if (reader.LocalName == ValueFormatter.amgf(-828302191))
                        {
                            string value3 = this.ReadStringValue(reader);
                            if (value3 != null)
                            {
                                int num4;
                                if (value3 == ValueFormatter.amgf(-938623049))
                                {
                                    num4 = 0;
                                } else
                                {
                                    num4 = 1;
                                }
                                worksheet.ateh(num4 != 0);
                            }
                        } else if (reader.LocalName == ValueFormatter.amgf(-828302549))
                        {
                            string value4 = this.ReadStringValue(reader);
                            if (value4 != null)
                            {
                                worksheet.atdb(ValueFormatter.amha(value4));
                            }
                        } else if (reader.LocalName == ValueFormatter.amgf(-828301755))
                        {
                            this.ReadCellFormatFlags(reader, worksheet);
                        } else
                        {
                            reader.Skip();
                        }
                    }
                }
            }
        }
        // Consumes the worksheet's end tag, leaving the reader on the node after it.
        reader.ReadEndElement();
        worksheet.atde().ojs(flag2);
        if (s != null)
        {
            worksheet.atcy(ValueFormatter.amgg(s));
        }
        // Registration happens only after all children have been read, so the workbook never holds
        // a half-filled entry from this method.
        this.workbook.rhf().ajra(worksheet);
        this.createdSheets.Add(worksheet);
        return worksheet;
    }
    /// <summary>
    /// Reads values[0] and values[1], so the array needs at least two elements. values[1] is either
    /// a list whose first and last characters are dropped before splitting on commas, or a fallback
    /// scalar. If anything in a path throws, values[1] is applied as a scalar instead, and any
    /// failure there is swallowed.
    /// </summary>
    private void ReadCellValues(CellEntry entry, string[] values, bool secondary, bool tertiary)
    {
        if (secondary)
        {
            try
            {
                if (values[0] != null)
                {
                    entry.atdx(values[0]);
                }
                if (values[1] != null)
                {
                    // Example: "[1,2,3]" becomes "1,2,3" and then the list "1","2","3". Split
                    // keeps empty pieces and spaces, so "[a,,b]" gives three items and "[a, b]"
                    // gives "a" and " b". Strings of two characters or fewer give no list here.
                    if (values[1].Length > 2)
                    {
                        string value2 = values[1].Substring(1, values[1].Length - 2);
                        ArrayList arrayList2 = new ArrayList();
                        arrayList2.AddRange(value2.Split(new char[]
                        {
                            ','
                        }));
                        entry.ateb().__n5feceb66ffc86f38d952786c(arrayList2);
                    }
                }
                // Returning here keeps the secondary path from falling into the tertiary and
                // default paths.
                return;
            } catch
            {
                try
                {
                    if (values[1] != null)
                    {
                        entry.atdx(values[1]);
                    }
                }
                catch (Exception)
                {
                }
                return;
            }
        }
        if (tertiary)
        {
            try
            {
                bool flag3 = false;
                if (values[0] != null)
                {
                    entry.atda(values[0]);
                    // If the target reports true after values[0] is set and workbook.rgk() is
                    // false, the method returns before the list from values[1] is applied.
                    flag3 = entry.atdz().__n5feceb66ffc86f38d952786c();
                }
                if (flag3)
                {
                    if (!this.workbook.rgk())
                    {
                        return;
                    }
                }
                if (values[1] != null)
                {
                    if (values[1].Length > 2)
                    {
                        string value3 = values[1].Substring(1, values[1].Length - 2);
                        ArrayList arrayList3 = new ArrayList();
                        arrayList3.AddRange(value3.Split(new char[]
                        {
                            ','
                        }));
                        entry.atdz().__n5feceb66ffc86f38d952786c(arrayList3);
                    }
                }
                return;
            }
            catch
            {
                try
                {
                    if (values[1] != null)
                    {
                        entry.atda(values[1]);
                    }
                }
                catch (Exception)
                {
                }
                return;
            }
        }
        try
        {
            bool flag = false;
            bool flag2 = false;
            if (values[0] != null)
            {
                // values[0] is upper-cased before the comparison; on a match, values[1] becomes
                // the value itself and flag2 blocks it from also being parsed as a list.
                if (values[0].ToUpper() == ValueFormatter.amgf(60938411))
                {
                    flag2 = true;
                    if (values[1] != null)
                    {
                        entry.atdv(values[1]);
                    }
                } else
                {
                    entry.atdv(values[0]);
                    flag = entry.atdw().__n5feceb66ffc86f38d952786c();
                }
            }
            if (flag)
            {
                if (!this.workbook.rgk())
                {
                    return;
                }
            }
            if (values[1] != null && !flag2)
            {
                if (values[1].Length > 2)
                {
                    string value = values[1].Substring(1, values[1].Length - 2);
                    ArrayList arrayList = new ArrayList();
                    arrayList.AddRange(value.Split(new char[]
                    {
                        ','
                    }));
                    entry.atdw().__n5feceb66ffc86f38d952786c(arrayList);
                } else
                {
                    if (this.workbook.rgj() != null)
                    {
                        entry.atdw().__n5feceb66ffc86f38d952786c(new ArrayList());
                    }
                }
            }
        } catch
        {
            try
            {
                if (values[1] != null)
                {
                    entry.atdv(values[1]);
                }
            }
            catch (Exception)
            {
            }
        }
    }
    /// <summary>
    /// Called by ReadWorksheet on the reader over the stored XML copy; matching children go to
    /// ReadSheetElement and every other node is skipped.
    /// </summary>
    private void ReadRowData(XmlTextReader reader, CellEntry sheet)
    {
        // An empty element has no end tag, so Skip alone consumes it; the loop below and
        // ReadEndElement would fail on it.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == ValueFormatter.amgf(-829032857))
                {
                    this.ReadSheetElement(reader, sheet);
                } else
                {
                    reader.Skip();
                }
            } else
            {
                reader.Skip();
            }
        }
        // Consumes the closing tag so the caller's reader sits after this element.
        reader.ReadEndElement();
    }
}
