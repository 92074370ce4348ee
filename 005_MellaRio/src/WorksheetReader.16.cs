/*
 * Reads workbook-level XML into context2 with a forward-only XmlTextReader, dispatching on each
 * child's LocalName and skipping anything it does not recognise. ReadWorksheet is the top-level
 * loop. It hands nested elements to ReadSheetSettings, ReadExternalReference and the other
 * readers, applies activeTab numbers through ApplyDefaultStyle, and keeps selectedWbTabs and
 * firstSheet as raw outer XML. After its children are consumed it calls ApplyRecords, which copies
 * names from loadedItems onto block owners and numbers items across all sheets. ReadRecord is a
 * separate entry point that parses only autoFilter.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Drawing;
 internal partial class WorksheetReader
    {
        /// <summary>
        /// workbookContext is fetched once here from book.wjd, so book must already be populated;
        /// it is later passed to ValueConverter2 when an autoFilter value is converted.
        /// </summary>
        internal WorksheetReader(WorkbookContext wbEx, RecordCollection wbv, WorkbookContext2 overView, Hashtable fontCollection)
        {
            context2 = overView;
            book = wbEx;
            context = wbv;
            workbookContext = book.wjd.ola();
            mappings = fontCollection;
        }
        private RecordCollection context;
        private WorkbookContext book;
        private WorkbookContext4 workbookContext;
        private WorkbookContext2 context2;
        private Hashtable mappings;
        /// <summary>
        /// ReadSheetSettings compares this to reader.NamespaceURI by reference, so it must be the
        /// same string instance the reader's name table returns; an equal string built elsewhere
        /// would not match.
        /// </summary>
        private string ElementName;
        private string AttributeName;
        /// <summary>
        /// While false, ReadSheetSettings calls ᜆ(0) whenever ᝅ() is TokenKind3.ᜭ or TokenKind3.ᜰ.
        /// </summary>
        private bool isDirty;
        private Hashtable TextByNode = new Hashtable();
        private ArrayList entries = new ArrayList();
        /// <summary>
        /// ApplyRecords indexes this list by owner index and casts each entry to CellRecord4, so
        /// every index an owner uses must hold a CellRecord4.
        /// </summary>
        private ArrayList loadedItems = new ArrayList();
        /// <summary>
        /// First gives each block owner whose index lies in [0, sheetCount) the utz() value of the
        /// matching loadedItems entry. Then it numbers the inner items of every sheet whose utf()
        /// is not null, continuing the count from one sheet to the next, and stores the total in
        /// jed.
        /// </summary>
        private void ApplyRecords()
        {
            int nextIndex = 0;
            int sheetCount = context2.jeq().Count;
            RowCollection2 owners = context2.ᜭ().ᜆ();
            if (owners != null)
            {
                foreach (BlockOwner currentSheet in owners)
                {
                    // Owners with an index outside the sheet range are left unchanged and never
                    // reach the loadedItems lookup.
                    if (currentSheet.ᜁ() < 0 || currentSheet.ᜁ() >= sheetCount)
                        continue;
                    CellRecord4 sheetNameSource = (CellRecord4)loadedItems[currentSheet.ᜁ()];
                    currentSheet.ᜀ(sheetNameSource.utz());
                }
            }
            for (int sheetIndex = 0; sheetIndex < sheetCount; sheetIndex++)
            {
                CellRecord4 sheet = context2.jeq().ᜀ(sheetIndex);
                // A sheet with a null utf() takes no numbers, so the next qualifying sheet
                // continues from the same value.
                if (sheet.utf() == null)
                    continue;
                for (int innerIndex = 0; innerIndex < sheet.ᝃ().Count; ++innerIndex)
                {
                    // With two qualifying sheets holding 2 and 3 items, the first gets 0 and 1,
                    // the second gets 2, 3 and 4, and jed becomes 5.
                    sheet.ᝃ().ᜀ(innerIndex).ᜂ(nextIndex++);
                }
            }
            context2.jed = nextIndex;
        }

        /// <summary>
        /// Only autoFilter children are parsed. When the result has a non-null ᜆ, its value is
        /// converted with workbookContext and passed to ᜊ, and the raw value is kept in jcg.ᜇ. This
        /// loop stops on the element's end tag and leaves it unread.
        /// </summary>
        internal void ReadRecord(XmlTextReader reader)
        {
            CellRecord3 tmp;
            ReadRecordHeader(reader);
            // An empty element has no children or end tag, so reading on would consume the
            // parent's following nodes.
            if (reader.IsEmptyElement)
                return;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == @"autoFilter")
                {
                    tmp = ReadFillStyle(reader);
                    if (tmp.ᜆ != null)
                    {
                        context2.ᜯ().ᜊ(ValueConverter2.ᜀ(tmp.ᜆ, workbookContext));
                        context2.jcg.ᜇ = tmp.ᜆ;
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        internal void ReadWorksheet(XmlTextReader reader)
        {
            XmlTextReader tempReader;
            string tempValue;
            string value;
            int number;

            context2.ᜀ(ColorKind4.ᜁ);
            ReadRecordHeader(reader);
            if (reader.IsEmptyElement)
                return;

            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    // An empty element is rejected because ReadSheetSettings reads forward until
                    // an end tag and would run into the parent's content.
                    if (reader.IsEmptyElement)
                        throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                    ReadSheetSettings(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    tempValue = ReadValueAttribute(reader);
                    if (tempValue != null && tempValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                    {
                        context2.ᜇ(false);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) && !reader.IsEmptyElement)
                {
                    ReadElement(reader, context2.ᜯ().jbz());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    // Only the attribute value is kept; Skip then moves past the element and
                    // anything inside it.
                    context2.jcg.iep = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                    reader.Skip();
                }
                else if (reader.LocalName == "activeTab")
                {
                    value = ReadValueAttribute(reader);
                    if (value != null)
                    {
                        number = ValueConverter2.ᝌ(value);
                        // The number is applied only if it is 1 through 48. For example, 45 is
                        // applied and also sets the colours in ApplyDefaultStyle, while 0 or 49 is
                        // ignored.
                        if (number >= 1 && number <= 48)
                            ApplyDefaultStyle(number);
                    }
                }
                else if (reader.LocalName == "sheet" && !reader.IsEmptyElement)
                {
                    ReadExternalReference(reader);
                }
                else if (reader.LocalName == "selectedWbTabs")
                {
                    // The whole element is saved in jcg.ᜃ and parsed again from that string, so
                    // the main reader has already moved past it whatever the nested walk finds.
                    context2.jcg.ᜃ = reader.ReadOuterXml();
                    tempReader = XmlReaderFactory.ᜀ(new StringReader(context2.jcg.ᜃ));
                    tempReader.Read();
                    tempReader.MoveToContent();
                    // The value is read only if the nodes appear in this exact order: selectedTab,
                    // xSelection, ySelection, showVertical, showHorizontal. Any mismatch leaves
                    // the saved XML as it is.
                    if (tempReader.NodeType == XmlNodeType.Element && tempReader.LocalName == "selectedTab")
                    {
                        tempReader.Read();
                        tempReader.MoveToContent();
                        if (tempReader.NodeType == XmlNodeType.Element && tempReader.LocalName == "xSelection")
                        {
                            tempReader.Read();
                            tempReader.MoveToContent();
                            if (tempReader.NodeType == XmlNodeType.Element && tempReader.LocalName == "ySelection")
                            {
                                tempReader.Skip();
                                tempReader.Read();
                                tempReader.MoveToContent();
                                if (tempReader.NodeType == XmlNodeType.Element && tempReader.LocalName == "showVertical")
                                {
                                    tempReader.Read();
                                    tempReader.MoveToContent();
                                    if (tempReader.NodeType == XmlNodeType.Element && tempReader.LocalName == "showHorizontal")
                                    {
                                        value = ReadValueAttribute(tempReader);
                                        if (value != null)
                                        {
                                            number = ValueConverter2.ᝌ(value);
                                            if (number >= 1 && number <= 48)
                                            {
                                                ApplyDefaultStyle(number);
                                                // A value that was found and lies in range replaces
                                                // the saved XML; in every other case the raw text
                                                // stays in jcg.ᜃ.
                                                context2.jcg.ᜃ = null;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    tempReader.Close();
                }
                else if (reader.LocalName == "firstSheet")
                {
                    // firstSheet is not interpreted; its outer XML is stored unchanged, and
                    // reading it moves the reader past the element.
                    context2.jcg.ᜄ = reader.ReadOuterXml();
                }
                else
                {
                    reader.Skip();
                }
            }
            // ApplyRecords is reached only for a non-empty element, because an empty one returns
            // before the loop.
            ApplyRecords();
        }

        /// <summary>
        /// Always passes the number to ᜄ. Only 41 through 48 also set White on ᜯ().ᜉ(), then sprⱫ.ᜁ
        /// and Black on ᜯ().ᝂ(); 1 through 40 make no further change.
        /// </summary>
        private void ApplyDefaultStyle(int owner)
        {
            context2.ᜄ(owner);
            switch (owner)
            {
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                case 47:
                case 48:
                    context2.ᜯ().ᜉ().ᜀ(Color.White);
                    context2.ᜯ().ᝂ().ᜀ(sprⱫ.ᜁ);
                    context2.ᜯ().ᝂ().ᜀ(Color.Black);
                    break;
            }
        }

        /// <summary>
        /// Passes the trimmed text of each matching child to context2.ᜀ after dropping a leading
        /// bracketed prefix. For example, "[1]Data" becomes "Data", while "[1]" alone becomes null
        /// and is dropped. Text that starts with '[' but has no ']' is kept whole.
        /// </summary>
        private void ReadExternalReference(XmlTextReader reader)
        {
            string text;
            int closingIndex;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    reader.Skip();
                    continue;
                }
                text = reader.ReadElementString();
                // ReadElementString has already moved past the element, so continuing here still
                // lets the loop advance.
                if (text == null || text.Length <= 0)
                    continue;
                text = text.Trim();
                if (text.Length > 0 && text[0] == '[')
                {
                    closingIndex = text.IndexOf(']');
                    if (closingIndex != -1)
                    {
                        if (text.Length > closingIndex + 1)
                            text = text.Substring(closingIndex + 1);
                        else
                            text = null;
                    }
                }
                if (text != null && text.Length > 0)
                {
                    context2.ᜀ(text);
                }
            }
            // Unlike ReadRecord, this consumes its own end tag, so the caller's loop resumes at
            // the next sibling.
            reader.ReadEndElement();
        }

        internal void ReadSheetSettings(XmlTextReader reader)
        {
            bool hasViews = true;
            bool foundSheet = false;
            string tmp;
            // The value is reset first, so it is false unless the matching child below sets it.
            context2.ᜋ(false);
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Non-element nodes and elements from other namespaces are skipped whole.
                if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, ElementName))
                {
                    reader.Skip();
                    continue;
                }
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                {
                    // This is set even for an empty element, which stops the SetIsOverridden(true)
                    // default at the end from being applied.
                    foundSheet = true;
                    if (reader.IsEmptyElement)
                        reader.Skip();
                    else
                        ReadChartPart(reader, context2.jer(), true);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                {
                    tmp = ReadValueAttribute(reader);
                    // A missing value attribute gives null, which differs from the compared
                    // string, so the result is also true.
                    context2.jer().SetIsOverridden(tmp != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
                {
                    ReadSheetContent(reader);
                }
                else if (reader.LocalName == "sheets" && !reader.IsEmptyElement)
                {
                    ReadSheetHeader(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
                {
                    ReadSheetContent(reader, context2.ᝄ().ᜆ());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
                {
                    ReadSheetContent(reader, context2.jff().ᜆ());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
                {
                    ReadSheetContent(reader, context2.ᜮ().ᜆ());
                }
                else if (reader.LocalName == "Views" && !reader.IsEmptyElement)
                {
                    // A non-empty Views element clears the flag, so the ᜆ(false) call after the
                    // loop is not made.
                    hasViews = false;
                    ReadCellRecord(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                {
                    tmp = ReadValueAttribute(reader);
                    // A bare element with no value attribute counts as true.
                    if (tmp == null)
                        context2.ᜋ(true);
                    else
                        context2.ᜋ(ValueConverter2.saq(tmp));
                }
                else if (reader.LocalName == "activeWorksheet")
                {
                    tmp = ReadValueAttribute(reader);
                    if (tmp != null)
                    {
                        context2.ᜀ(ValueConverter2.sas(tmp));
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            if (hasViews)
            {
                context2.ᜆ(false);
            }
            // This runs after the loop, so it overrides any ᜆ value set while the children were
            // read.
            if (!isDirty && (context2.ᝅ() == TokenKind3.ᜭ || context2.ᝅ() == TokenKind3.ᜰ))
            {
                context2.ᜆ(0);
            }
            if (!foundSheet)
            {
                // Without the foundSheet element the result is always marked overridden, even if
                // the value-attribute branch set it to false earlier.
                context2.jer().SetIsOverridden(true);
            }
        }
    }
