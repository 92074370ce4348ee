/*
 * Reads spreadsheet XML with an XmlTextReader and turns it into cell data objects attached to a
 * RangeEditor's cell list. ReadSheetElement reads three attributes from the outer element and
 * walks its children, mapping each child's local name through a lazily built table to one of six
 * kinds; each kind builds a Cell4 and fills it with its own data object, passing nested content to
 * ReadSectionElement or ReadRowElement. These element readers share one pattern: skip an empty
 * element and return, otherwise read into the content, skip unwanted nodes, and end with
 * ReadEndElement so the caller's reader sits after the element. ReadReferenceAttribute and
 * ReadNameAttribute store relationship-namespace attributes on the shared parseState and throw
 * RecordException when they are absent.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
    private static void ReadSheetElement(XmlTextReader reader, RangeEditor editor)
    {
        // The same key is passed with every string lookup in this method.
        int key = 15;
        int index = 0;
        // Defaults used when the matching attributes are absent: firstFlag false, secondFlag true;
        // both go into every Cell4 built below.
        bool firstFlag = false;
        bool secondFlag = true;
        // Holds only the most recently built cell: if several recognized children appear, each
        // replaces the last and only the final one is added; if none is recognized, nothing is
        // added.
        Cell4 cell = null;

        string indexText = reader.GetAttribute(RecordTableEnumerator.b("", key), "");
        if (indexText != null)
        {
            index = ValueFormatter.ParseInt(indexText);
        }

        string flagText = reader.GetAttribute(RecordTableEnumerator.b("", key));
        if (flagText != null)
        {
            firstFlag = flagText == RecordTableEnumerator.b("", key);
        }

        flagText = reader.GetAttribute(RecordTableEnumerator.b("", key));
        if (flagText != null)
        {
            secondFlag = flagText == RecordTableEnumerator.b("", key);
        }

        // An empty element has no children, so no cell is built; Skip moves past it.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Read steps from the start tag to the first child node; the loop then runs until this
        // element's own end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions; any
            // remaining non-element node, such as text, is skipped.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string elementName = reader.LocalName;
            int kind;
            if (elementName == null)
            {
                reader.Skip();
                continue;
            }

            // The name-to-kind table is built once, on first use, and stored on LookupTables2 so
            // later calls reuse it; Dictionary.Add throws if two names are equal.
            if (LookupTables2.SheetElementKinds == null)
            {
                Dictionary<string, int> kinds = new Dictionary<string, int>(6);
                kinds.Add(RecordTableEnumerator.b("", key), 0);
                kinds.Add(RecordTableEnumerator.b("", key), 1);
                kinds.Add(RecordTableEnumerator.b("", key), 2);
                kinds.Add(RecordTableEnumerator.b("", key), 3);
                kinds.Add(RecordTableEnumerator.b("", key), 4);
                kinds.Add(RecordTableEnumerator.b("", key), 5);
                LookupTables2.SheetElementKinds = kinds;
            }

            // Unrecognized names are skipped together with their whole subtree.
            if (!LookupTables2.SheetElementKinds.TryGetValue(elementName, out kind))
            {
                reader.Skip();
                continue;
            }

            switch (kind)
            {
                case 0:
                {
                    cell = new Cell4(editor.CellList(), index, firstFlag, secondFlag);
                    cell.SetKind(ElementKind5.Style);
                    string firstText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    string secondText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    string sizeText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    string valueText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    // first is true unless the attribute equals the comparison string, so a
                    // missing attribute counts as true; second is true only on an exact match, so
                    // a missing attribute counts as false.
                    bool first = firstText != RecordTableEnumerator.b("", key);
                    bool second = secondText == RecordTableEnumerator.b("", key);
                    // Size falls back to 10 when the attribute is missing.
                    int size = 10;
                    if (sizeText != null)
                    {
                        size = ValueFormatter.ParseInt(sizeText);
                    }

                    CellStyleInfo style = new CellStyleInfo(first, second, size);
                    cell.SetData(style);
                    // Any exception from parsing or setting the value is discarded, so a missing
                    // or malformed value leaves the style attached to the cell without one.
                    try
                    {
                        style.SetValue(ValueFormatter.ParseNumber(valueText));
                    }
                    catch
                    {
                    }

                    // Skip moves past this child and anything nested in it.
                    reader.Skip();
                    break;
                }
                case 1:
                {
                    cell = new Cell4(editor.CellList(), index, firstFlag, secondFlag);
                    cell.SetKind(ElementKind5.Criteria);
                    CriteriaCollection criteria = new CriteriaCollection();
                    cell.SetData(criteria);
                    // ReadSectionElement consumes the child through its end tag, so no Skip
                    // follows here.
                    ReadSectionElement(reader, criteria);
                    break;
                }
                case 2:
                {
                    cell = new Cell4(editor.CellList(), index, firstFlag, secondFlag);
                    cell.SetKind(ElementKind5.Attributes);
                    AttributeBag2 bag = new AttributeBag2();
                    cell.SetData(bag);
                    // ReadRowElement likewise consumes the child through its end tag.
                    ReadRowElement(reader, bag);
                    break;
                }
                case 3:
                {
                    string rangeText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    string startText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    string endText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    cell = new Cell4(editor.CellList(), index, firstFlag, secondFlag);
                    cell.SetKind(ElementKind5.DateRange);
                    DateRangeFilter filter = new DateRangeFilter();
                    cell.SetData(filter);
                    // The range is always parsed; start and end dates are set only when their
                    // attributes are present and numeric.
                    filter.SetRange(ValueFormatter.ParseDateRange(rangeText));
                    if (startText != null && NameValidator2.IsNumeric(startText))
                    {
                        filter.SetStartDate(ValueFormatter.ParseNumber(startText));
                    }

                    if (endText != null && NameValidator2.IsNumeric(endText))
                    {
                        filter.SetEndDate(ValueFormatter.ParseNumber(endText));
                    }

                    reader.Skip();
                    break;
                }
                case 4:
                {
                    string flag = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    string idText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    cell = new Cell4(editor.CellList(), index, firstFlag, secondFlag);
                    cell.SetKind(ElementKind5.Formula);
                    ArrayFormula formula = new ArrayFormula(cell);
                    cell.SetData(formula);
                    // A missing flag attribute counts as true; otherwise the flag is true only on
                    // an exact match.
                    formula.Apply(flag == null ? true : flag == RecordTableEnumerator.b("", key));
                    formula.Apply(ValueFormatter.ParseInt(idText));
                    reader.Skip();
                    break;
                }
                case 5:
                {
                    string numberText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    string codeText = reader.GetAttribute(RecordTableEnumerator.b("", key));
                    cell = new Cell4(editor.CellList(), index, firstFlag, secondFlag);
                    cell.SetKind(ElementKind5.Error);
                    ErrorCell error = new ErrorCell(cell);
                    cell.SetData(error);
                    // The code is applied first and the number second, each only when its
                    // attribute is present.
                    if (codeText != null)
                    {
                        error.SetValue(ValueFormatter.ParseErrorCode(codeText));
                    }

                    if (numberText != null)
                    {
                        error.SetValue(ValueFormatter.ParseInt(numberText));
                    }

                    reader.Skip();
                    break;
                }
                default:
                    reader.Skip();
                    break;
            }
        }

        // Consumes the outer element's end tag, leaving the reader after it before the cell is
        // added.
        reader.ReadEndElement();
        if (cell != null)
        {
            editor.CellList().AddCell(cell);
        }
    }

    /// <summary>
    /// Fills an AttributeBag2 from one element's attributes and its recognized children, consuming
    /// the element through its end tag.
    /// </summary>
    private static void ReadRowElement(XmlTextReader reader, AttributeBag2 bag)
    {
        int key = 12;
        // bag.Add(true) happens only when this attribute matches exactly; otherwise nothing is
        // added for it.
        if (reader.GetAttribute(RecordTableEnumerator.b("", key), "") == RecordTableEnumerator.b("", key))
        {
            bag.Add(true);
        }

        // Name stays null when the attribute is absent.
        bag.Name = reader.GetAttribute(RecordTableEnumerator.b("", key));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string elementName = reader.LocalName;
            // Each child of this name adds its attribute value to the bag, which may be null if
            // the attribute is missing.
            if (elementName == RecordTableEnumerator.b("", key))
            {
                bag.Add(reader.GetAttribute(RecordTableEnumerator.b("", key)));
                reader.Skip();
            }
            else if (elementName == RecordTableEnumerator.b("", key))
            {
                // The style is added to the bag before its attributes are read, so it is filled in
                // place.
                CellStyle2 style = new CellStyle2();
                bag.Add(style);
                if (reader.HasAttributes)
                {
                    // MoveToNextAttribute walks the attributes one by one; while on an attribute,
                    // LocalName and Value refer to that attribute.
                    while (reader.MoveToNextAttribute())
                    {
                        string attributeName = reader.LocalName;
                        int attribute;
                        if (attributeName == null)
                        {
                            continue;
                        }

                        // Built once, like the sheet table, and shared through LookupTables2;
                        // capacity 7 matches its seven entries.
                        if (LookupTables2.StyleAttributeKinds == null)
                        {
                            Dictionary<string, int> kinds = new Dictionary<string, int>(7);
                            kinds.Add(RecordTableEnumerator.b("", key), 0);
                            kinds.Add(RecordTableEnumerator.b("", key), 1);
                            kinds.Add(RecordTableEnumerator.b("", key), 2);
                            kinds.Add(RecordTableEnumerator.b("", key), 3);
                            kinds.Add(RecordTableEnumerator.b("", key), 4);
                            kinds.Add(RecordTableEnumerator.b("", key), 5);
                            kinds.Add(RecordTableEnumerator.b("", key), 6);
                            LookupTables2.StyleAttributeKinds = kinds;
                        }

                        if (!LookupTables2.StyleAttributeKinds.TryGetValue(attributeName, out attribute))
                        {
                            continue;
                        }

                        switch (attribute)
                        {
                            // Cases 0 and 3 both call SetKind, one with the result of
                            // ParseStyleKind and the other with an int from ParseInt.
                            case 0:
                                style.SetKind(ValueFormatter.ParseStyleKind(reader.Value));
                                break;
                            case 1:
                                style.SetOffset(ValueFormatter.ParseInt(reader.Value));
                                break;
                            case 2:
                                style.SetStart(ValueFormatter.ParseInt(reader.Value));
                                break;
                            case 3:
                                style.SetKind(ValueFormatter.ParseInt(reader.Value));
                                break;
                            case 4:
                                style.SetCount(ValueFormatter.ParseInt(reader.Value));
                                break;
                            case 5:
                                style.SetStep(ValueFormatter.ParseInt(reader.Value));
                                break;
                            case 6:
                                style.SetLimit(ValueFormatter.ParseInt(reader.Value));
                                break;
                        }
                    }

                    // MoveToElement returns the reader from the last attribute to the element, so
                    // the Skip below moves past the element rather than acting on an attribute
                    // node.
                    reader.MoveToElement();
                }

                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes this element's end tag for the caller.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Fills a CriteriaCollection from one element: a match-all flag from its attribute and one
    /// Slot per child with the handled name.
    /// </summary>
    private static void ReadSectionElement(XmlTextReader reader, CriteriaCollection criteria)
    {
        int key = 14;
        // MatchAll gets true only on an exact match; a missing attribute gives false.
        criteria.MatchAll(reader.GetAttribute(RecordTableEnumerator.b("", key), "") == RecordTableEnumerator.b("", key));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            // Only one child name is handled; every other element is skipped with its subtree.
            if (reader.LocalName != RecordTableEnumerator.b("", key))
            {
                reader.Skip();
                continue;
            }

            string operatorText = reader.GetAttribute(RecordTableEnumerator.b("", key));
            string valueText = reader.GetAttribute(RecordTableEnumerator.b("", key));
            // The slot is added before it is filled, so the collection keeps its document order.
            Slot slot = new Slot();
            criteria.AddCriterion(slot);
            slot.Primary(ValueFormatter.ParseOperator(operatorText));
            // Numeric values are stored as numbers; anything else, including a missing value, is
            // stored as the raw string.
            if (NameValidator2.IsNumeric(valueText))
            {
                slot.Extra(ValueFormatter.ParseNumber(valueText));
            }
            else
            {
                slot.Extra(valueText);
            }

            reader.Skip();
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads a relationship-namespace attribute into parseState.ProtocolPrefix and derives
    /// context.Settings.Location from it.
    /// </summary>
    private void ReadReferenceAttribute(XmlTextReader reader)
    {
        int key = 16;
        parseState.ProtocolPrefix = reader.GetAttribute(RecordTableEnumerator.b("", key), relationshipNamespace);
        // The reader is moved past the element before the check, so it has already advanced even
        // when the method throws.
        reader.Skip();
        if (parseState.ProtocolPrefix == null)
        {
            throw new RecordException(ErrorCode.MissingAttribute, RecordTableEnumerator.b("", key));
        }

        // The stored value is resolved to a path; its first two characters are dropped and the
        // rest is appended to a fixed string, so a path "abcd" contributes "cd".
        string path = parseState.GetPathValue(parseState.ProtocolPrefix);
        context.Settings.Location = RecordTableEnumerator.b("", key) + path.Substring(2);
    }

    /// <summary>
    /// Stores a relationship-namespace attribute in parseState.ShareRoot, skipping the element
    /// first, and throws RecordException if it is missing.
    /// </summary>
    private void ReadNameAttribute(XmlTextReader reader)
    {
        int key = 9;
        parseState.ShareRoot = reader.GetAttribute(RecordTableEnumerator.b("", key), relationshipNamespace);
        reader.Skip();
        if (parseState.ShareRoot == null)
        {
            throw new RecordException(ErrorCode.MissingAttribute, RecordTableEnumerator.b("", key));
        }
    }
}
