/*
 * Reads three worksheet XML sections (sheet-wide settings, row formatting and the sheet's child
 * sections) and pushes each recognised child element's value into the shared workbook object or
 * its cell writer. Each parser uses the same forward-only pattern: step inside the element, loop
 * over its children until the closing tag, dispatch on the child's local name, skip anything else,
 * then consume the end tag. Some state carries across children: a local flag in the settings
 * parser, the isDirty field, the sheet-options modified flag and the entries collection used for
 * percent scaling after the sheet is read.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Reads the sheet-wide format settings
    /// </summary>
    private void ParseRecordElement(XmlTextReader textReader)
    {
        // Stays true unless a custom-flag value is actually read; when it is still true after the
        // loop, the auto flag is cleared. For example, a section with only a base value ends with
        // SetAutoFlag(false), while one with a non-null custom value leaves the auto flag
        // untouched.
        bool applyAutoFlag = true;
        // Moves off the opening tag so the loop sees the first child; the loop then ends at this
        // element's closing tag.
        textReader.Read();
        while (textReader.NodeType != XmlNodeType.EndElement)
        {
            // Skips whitespace and comments; any other non-element node is skipped below so the
            // loop keeps advancing.
            textReader.MoveToContent();
            if (textReader.NodeType != XmlNodeType.Element)
            {
                textReader.Skip();
                continue;
            }

            // Each branch must leave the reader past the current child element, otherwise the loop
            // would revisit the same node.
            if (textReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string baseValue = ReadStringValue(textReader);
                // A null value leaves the workbook unchanged for this setting.
                if (baseValue != null)
                {
                    workbook.SetBaseValue(ValueFormatter.ParseNumber(baseValue));
                }
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string customValue = ReadStringValue(textReader);
                if (customValue != null)
                {
                    workbook.SetCustomFlag(ValueFormatter.ParseBoolean(customValue));
                    // Only a successfully read custom value suppresses the final auto-flag reset.
                    applyAutoFlag = false;
                }
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string defaultValue = ReadStringValue(textReader);
                if (defaultValue != null)
                {
                    workbook.SetDefaultValue(ValueFormatter.ParseNumber(defaultValue));
                    // Records that a default value came from the file.
                    isDirty = true;
                }
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string extraValue = ReadStringValue(textReader);
                if (extraValue != null)
                {
                    workbook.SetExtraValue(ValueFormatter.ParseNumber(extraValue));
                }
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string state = ReadStringValue(textReader);
                // Runs even when the value read is null, because the result of the comparison is
                // passed straight to SetEnabled.
                workbook.SetEnabled(state != RecordTableEnumerator.b("", 17));
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string hiddenValue = ReadStringValue(textReader);
                if (hiddenValue != null)
                {
                    workbook.SetHidden(ValueFormatter.ParseBoolean(hiddenValue));
                }
                // Disabling happens whether or not a hidden value was present.
                workbook.SetEnabled(false);
            }
            else
            {
                // Unrecognised children are skipped whole, including their subtree.
                textReader.Skip();
            }
        }

        // Consumes this element's closing tag so the caller resumes at the next sibling.
        textReader.ReadEndElement();
        if (applyAutoFlag)
        {
            // Applied only after all children are read, so a custom flag anywhere in the section
            // takes effect regardless of order.
            workbook.SetAutoFlag(false);
        }
    }

    /// <summary>
    /// Reads the row formatting
    /// </summary>
    private void ParseRowElement(XmlTextReader textReader)
    {
        // One writer is fetched up front and shared by every branch, so all row settings go to the
        // same target.
        CellWriter writer = workbook.GetCellWriter();
        textReader.Read();
        while (textReader.NodeType != XmlNodeType.EndElement)
        {
            textReader.MoveToContent();
            if (textReader.NodeType != XmlNodeType.Element)
            {
                textReader.Skip();
                continue;
            }

            // Branches with an IsEmptyElement check only handle elements with content; an empty
            // element of that name falls through to later tests or is skipped.
            if (textReader.LocalName == RecordTableEnumerator.b("", 8) && !textReader.IsEmptyElement)
            {
                AnchorInfo anchor = ReadBorder(textReader);
                if (anchor != null)
                {
                    anchor.Apply(workbook, writer);
                }
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 8))
            {
                string level = ReadStringValue(textReader);
                if (level != null)
                {
                    // The level text is parsed to an integer before being stored; a null value
                    // sets nothing.
                    writer.SetLevel(ValueFormatter.ParseInteger(level));
                }
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 8) && !textReader.IsEmptyElement)
            {
                ReadFormulaElement(textReader, writer);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 8) && !textReader.IsEmptyElement)
            {
                ReadTextProperties(textReader, writer.GetFormat());
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 8) && !textReader.IsEmptyElement)
            {
                // The returned text object is used only when it carries a current format.
                RichText text = ReadLineFormat(textReader);
                if (text.CurrentFormat != null)
                {
                    // The style is applied to the workbook, then the format is written, and
                    // finally the formatted style string is stored on the writer, all using the
                    // same Options.
                    text.ApplyStyle(workbook, false);
                    text.WriteFormat(text.CurrentFormat, Options);
                    writer.SetFormat(ValueFormatter.FormatStyle(text.CurrentFormat, Options));
                }
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 8))
            {
                string state = ReadStringValue(textReader);
                // The state becomes true only when the value read equals the compared string; any
                // other value gives false.
                writer.SetState(state == RecordTableEnumerator.b("", 8));
            }
            else
            {
                textReader.Skip();
            }
        }

        // Leaves the reader after the row element's closing tag.
        textReader.ReadEndElement();
    }

    /// <summary>
    /// Reads the child sections of a worksheet
    /// </summary>
    private void ParseSheetElement(XmlTextReader textReader)
    {
        textReader.Read();
        // Resets the modified flag for each sheet; only one child branch below sets it back to
        // true.
        workbook.GetSheetOptions().SetModified(false);
        while (textReader.NodeType != XmlNodeType.EndElement)
        {
            textReader.MoveToContent();
            // Unlike the other parsers, empty child elements are skipped here before dispatch, so
            // no branch needs its own emptiness check.
            if (textReader.NodeType != XmlNodeType.Element || textReader.IsEmptyElement)
            {
                textReader.Skip();
                continue;
            }

            if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                AnchorInfo anchor = ReadBorder(textReader);
                if (anchor != null)
                {
                    anchor.Apply(workbook);
                }
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10) || textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                // Two names share this branch; the boolean tells the reader which of the two was
                // matched by testing whether the name contains a given substring.
                ReadCellContent(textReader, textReader.LocalName.IndexOf(RecordTableEnumerator.b("", 10)) != -1);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10) || textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadNestedFlags(textReader, textReader.LocalName.IndexOf(RecordTableEnumerator.b("", 10)) != -1);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10) || textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadListRecord(textReader, textReader.LocalName.IndexOf(RecordTableEnumerator.b("", 10)) != -1);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadRecord(textReader);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10) || textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadTextRecord(textReader, textReader.LocalName.IndexOf(RecordTableEnumerator.b("", 10)) != -1);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadStringRecord(textReader);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadEntryWithAttributes(textReader);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadEntryText(textReader);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadEntryWithRuns(textReader);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadEntryWithChildren(textReader);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10) || textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadWorksheetEntry(textReader, textReader.LocalName.IndexOf(RecordTableEnumerator.b("", 10)) != -1);
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadElement(textReader, RecordTableEnumerator.b("", 10));
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadElement(textReader, RecordTableEnumerator.b("", 10));
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadElement(textReader, RecordTableEnumerator.b("", 10));
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                // Marks the sheet options as modified before the element is read.
                workbook.GetSheetOptions().SetModified(true);
                ReadElement(textReader, RecordTableEnumerator.b("", 10));
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadTextProperties(textReader, workbook.GetFormatSource().GetFormat());
            }
            else if (textReader.LocalName == RecordTableEnumerator.b("", 10))
            {
                // The workbook is marked hidden before the element tree is read into its style
                // info.
                workbook.SetHidden(true);
                StyleInfo style = workbook.GetStyleInfo();
                ReadElementTree(textReader, style);
            }
            else
            {
                textReader.Skip();
            }
        }

        textReader.ReadEndElement();
        // Percent scaling runs once after all children are read, and not at all when the entries
        // collection is empty.
        if (entries.Count > 0)
        {
            ApplyPercentScaling();
        }
    }
}
