/*
 * Builds RangeCell objects from an XML subtree. ReadSheetElement walks the child elements of the
 * current element with an XmlTextReader, sends each one by local name to a reader helper or a
 * setter on the cell, and skips anything unmatched. Several array-valued children go through
 * ApplyNameAttributes, which sets an error message, a comment or a formula, and optionally a
 * comma-separated list taken from a second value. A captured outer-XML fragment is re-read with a
 * second reader through ParseNestedElement, which calls back into ReadSheetElement for matching
 * children.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlParser
{
    /// <summary>
    /// Expects the reader on the element's start tag and returns with the reader past its end tag.
    /// The local flags keepOuterXml and recordRead are set only when their own elements are read,
    /// so they affect only the sibling elements that come after them. This makes the order of the
    /// children in the XML significant.
    /// </summary>
    private RangeCell ReadSheetElement(XmlTextReader reader, DrawingObject style)
    {
        RangeCell cell = new RangeCell(asdo, context2.rpe(), 0);
        cell.SetFormatting(style);
        bool recordRead = false;
        string indexText = null;
        // Moves from the start tag to the first child node; the loop then runs until it reaches
        // the matching end tag.
        reader.Read();
        bool keepOuterXml = false;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Text, whitespace and other non-element nodes between children are skipped, so only
            // elements are dispatched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                // Kept as text and applied only after the loop, through ValueFormatter.anhs and
                // cell.auin.
                indexText = ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                // The value is read only to move the reader past the element, and is then
                // discarded.
                ReadStringValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                ReadTextElements(reader, cell);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                string errorText = ReadStringValue(reader);
                if (errorText != null)
                {
                    cell.SetErrorMessage(ValueFormatter.anhs(errorText));
                    // Runs only when a record body element came earlier among the children and
                    // hasUnresolvedRef is false. Each BoundsSource from cell.Notes().kgh() then
                    // has abde called with cell.aulm().
                    if (!hasUnresolvedRef && recordRead)
                    {
                        // Enumerated by hand; the finally block disposes the enumerator when it
                        // implements IDisposable, as a foreach would.
                        IEnumerator enumerator = cell.Notes().kgh();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                BoundsSource source = (BoundsSource)enumerator.Current;
                                source.abde(cell.aulm());
                            }
                        }
                        finally
                        {
                            IDisposable disposable = enumerator as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                // The IsEmptyElement guard on this branch and on later ones sends empty elements
                // to the final else, where they are skipped.
                ReadElements(reader, cell.DrawingList());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                // The fragment is stored in cell.attributes.kpa only when an earlier sibling set
                // keepOuterXml or cell.auls() is true; otherwise the element is skipped unread.
                if (keepOuterXml || cell.auls())
                {
                    cell.attributes.kpa = reader.ReadOuterXml();
                    // ReadOuterXml has already moved the main reader past the element, so the
                    // stored copy is parsed with a separate reader. Its root goes to
                    // ParseNestedElement only when its local name matches.
                    XmlTextReader innerReader = XmlReaderFactory.arag(new StringReader(cell.attributes.kpa));
                    innerReader.Read();
                    innerReader.MoveToContent();
                    if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 3))
                    {
                        ParseNestedElement(innerReader, cell);
                    }
                    innerReader.Close();
                }
                else
                {
                    reader.Skip();
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                string keepText = ReadStringValue(reader);
                if (keepText != null)
                {
                    // Any value other than the compared string sets the flag; a null value keeps
                    // the previous setting.
                    keepOuterXml = keepText != RecordTableEnumerator.b("", 3);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                cell.SetLocked(ReadTextElement(reader, cell.GetCellFormat()));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                ReadRecordBody(reader, cell);
                // Records that the record body was read, which the error-text branch checks.
                recordRead = true;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                ReadCellFormat(reader, cell.ValidationRule(), cell);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                ReadCellFormat(reader, cell);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                ReadRangeElement(reader, cell);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                string[] values = ReadStringArray(reader);
                // The array-valued branches differ only in the flags they pass: this one and the
                // third take the comment path, the second and fourth take the formula path, and
                // the last takes the error-message path.
                ApplyNameAttributes(cell, values, false, true);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                string[] values = ReadStringArray(reader);
                ApplyNameAttributes(cell, values, false, false);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                string[] values = ReadStringArray(reader);
                ApplyNameAttributes(cell, values, false, true);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                string[] values = ReadStringArray(reader);
                ApplyNameAttributes(cell, values, false, false);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
            {
                string[] values = ReadStringArray(reader);
                ApplyNameAttributes(cell, values, true, false);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                string visibleText = ReadStringValue(reader);
                if (visibleText != null)
                {
                    // True for any value other than the compared string; a null value leaves the
                    // cell unchanged.
                    cell.aujv(visibleText != RecordTableEnumerator.b("", 3));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                string flagText = ReadStringValue(reader);
                if (flagText != null)
                {
                    cell.aujl(flagText != RecordTableEnumerator.b("", 3));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                string formulaText = ReadStringValue(reader);
                if (formulaText != null)
                {
                    cell.SetFormula(ValueFormatter.anim(formulaText));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                ReadFlagsElement(reader, cell);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the end tag, leaving the reader on whatever follows the element.
        reader.ReadEndElement();
        // Applied after all children are read, so the final keepOuterXml value is stored wherever
        // its element appeared.
        cell.GetFormatting().oqu(keepOuterXml);
        if (indexText != null)
        {
            cell.auin(ValueFormatter.anhs(indexText));
        }
        // The cell is registered and added to parsedElements only after parsing finishes; an
        // exception thrown earlier leaves it in neither.
        context2.rpe().aksb(cell);
        parsedElements.Add(cell);
        return cell;
    }

    /// <summary>
    /// Expects values to hold at least two entries: the first is the main text, and the second,
    /// when longer than two characters, is read as a bracketed list. For example, "{a,b}" becomes
    /// "a,b" and then the items "a" and "b". If any step throws, including on a too-short array,
    /// the catch sets values[1] alone as the text and ignores a second failure. isErrorMessage
    /// takes precedence over isComment.
    /// </summary>
    private void ApplyNameAttributes(RangeCell cell, string[] values, bool isErrorMessage, bool isComment)
    {
        if (isErrorMessage)
        {
            try
            {
                if (values[0] != null)
                {
                    cell.SetErrorMessage(values[0]);
                }
                if (values[1] != null && values[1].Length > 2)
                {
                    // Drops the first and last characters; items are not trimmed, so "{a, b}"
                    // yields "a" and " b".
                    string listText = values[1].Substring(1, values[1].Length - 2);
                    ArrayList items = new ArrayList();
                    items.AddRange(listText.Split(new char[] { ',' }));
                    cell.GetErrorMessageValue().__n5feceb66ffc86f38d952786c(items);
                }
            }
            catch
            {
                try
                {
                    if (values[1] != null)
                    {
                        cell.SetErrorMessage(values[1]);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        else if (isComment)
        {
            try
            {
                bool hasList = false;
                if (values[0] != null)
                {
                    cell.SetComment(values[0]);
                    hasList = cell.GetCommentValue().__n5feceb66ffc86f38d952786c();
                }
                // When the comment's parameterless call returns true and context2.roh() is false,
                // the list in values[1] is not applied.
                if (hasList && !context2.roh())
                {
                    return;
                }
                if (values[1] != null && values[1].Length > 2)
                {
                    string listText = values[1].Substring(1, values[1].Length - 2);
                    ArrayList items = new ArrayList();
                    items.AddRange(listText.Split(new char[] { ',' }));
                    cell.GetCommentValue().__n5feceb66ffc86f38d952786c(items);
                }
            }
            catch
            {
                try
                {
                    if (values[1] != null)
                    {
                        cell.SetComment(values[1]);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        else
        {
            try
            {
                bool matchesKeyword = false;
                bool hasList = false;
                if (values[0] != null)
                {
                    // If the uppercased first value equals the compared string, values[1] becomes
                    // the formula and the return below skips any list.
                    if (values[0].ToUpper() == RecordTableEnumerator.b("", 1))
                    {
                        matchesKeyword = true;
                        if (values[1] != null)
                        {
                            cell.SetFormula(values[1]);
                        }
                    }
                    else
                    {
                        cell.SetFormula(values[0]);
                        hasList = cell.GetFormula().__n5feceb66ffc86f38d952786c();
                    }
                }
                // Same rule as the comment path: a true result with context2.roh() false stops
                // before the list.
                if (hasList && !context2.roh())
                {
                    return;
                }
                if (values[1] == null || matchesKeyword)
                {
                    return;
                }
                if (values[1].Length > 2)
                {
                    string listText = values[1].Substring(1, values[1].Length - 2);
                    ArrayList items = new ArrayList();
                    items.AddRange(listText.Split(new char[] { ',' }));
                    cell.GetFormula().__n5feceb66ffc86f38d952786c(items);
                }
                else if (context2.rog() != null)
                {
                    // A second value of two characters or fewer, such as "{}", gives an empty
                    // list, but only when context2.rog() is not null.
                    cell.GetFormula().__n5feceb66ffc86f38d952786c(new ArrayList());
                }
            }
            catch
            {
                try
                {
                    // Fallback when anything above throws: values[1] alone becomes the formula.
                    if (values[1] != null)
                    {
                        cell.SetFormula(values[1]);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Reads the children of the element at the reader. Each child whose local name matches is
    /// parsed by ReadSheetElement with this cell as its style argument, so nested cells are also
    /// registered and added to parsedElements. Other nodes are skipped.
    /// </summary>
    private void ParseNestedElement(XmlTextReader reader, RangeCell cell)
    {
        // An empty element has no end tag, so it is skipped rather than entering the loop, which
        // would otherwise stop on the parent's EndElement.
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
                if (reader.LocalName == RecordTableEnumerator.b("", 15))
                {
                    ReadSheetElement(reader, cell);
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
