/*
 * Reads sections of a worksheet XML stream with an XmlTextReader and stores what it finds in the
 * shared workbook object. Each method starts on a container element, reads past its start tag, and
 * loops over the children until the matching end tag. Each child is routed by its local name, and
 * unrecognised content is skipped. Values are parsed with CodeMapper's invariant parsers.
 * ReadWorksheetBody hands nested sections to other reader methods, then calls ProcessAll once at
 * the end if entries were collected in items.
 */
using System.Xml;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Each property child is read with ReadStringValue; a null result leaves that workbook setting
    /// as it was, except in the branches that call SetOption.
    /// </summary>
    private void ReadSheetProperties(XmlTextReader reader)
    {
        // Stays true until a zoom value is actually applied, so the default-zoom flag is cleared
        // only when the input gave a zoom.
        bool zoomUnset = true;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent skips whitespace, comments and processing instructions; any other
            // non-element node is skipped so the loop always moves forward.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "")
            {
                string firstIndex = ReadStringValue(reader);
                if (firstIndex != null)
                {
                    workbook.SetFirstIndex(CodeMapper.ParseInvariantInt(firstIndex));
                }
            }
            else if (reader.LocalName == "")
            {
                string zoom = ReadStringValue(reader);
                if (zoom != null)
                {
                    workbook.SetZoomLevel(CodeMapper.ParseInvariantShort(zoom));
                    zoomUnset = false;
                }
            }
            else if (reader.LocalName == "")
            {
                string rowHeight = ReadStringValue(reader);
                if (rowHeight != null)
                {
                    workbook.SetRowHeightValue(CodeMapper.ParseInvariantInt(rowHeight));
                    // sheetWritten is a shared field, set only when a row height value was
                    // present.
                    sheetWritten = true;
                }
            }
            else if (reader.LocalName == "")
            {
                string width = ReadStringValue(reader);
                if (width != null)
                {
                    workbook.SetDefaultWidth(CodeMapper.ParseInvariantInt(width));
                }
            }
            else if (reader.LocalName == "")
            {
                string option = ReadStringValue(reader);
                // A null value also compares unequal to the literal, so a missing value still sets
                // the option to true.
                workbook.SetOption(option != "");
            }
            else if (reader.LocalName == "")
            {
                string scale = ReadStringValue(reader);
                if (scale != null)
                {
                    workbook.SetScale(CodeMapper.ParseInvariantShort(scale));
                }
                // The option is cleared even when no scale was read; if both this element and the
                // option element appear, whichever comes last decides the option.
                workbook.SetOption(false);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the container's end tag; XmlReader.ReadEndElement throws if the reader is not
        // on an end element.
        reader.ReadEndElement();
        if (!zoomUnset)
        {
            workbook.SetDefaultZoom(false);
        }
    }

    /// <summary>
    /// Fills the CellFormat5 taken from workbook.Tags() from the children of the current element,
    /// using the same read loop as ReadSheetProperties.
    /// </summary>
    private void ReadFormatting(XmlTextReader reader)
    {
        CellFormat5 format = workbook.Tags();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "" && !reader.IsEmptyElement)
            {
                ShapeLayoutWriter layoutWriter = ReadShapeStyle(reader);
                if (layoutWriter != null)
                {
                    // This overload gets the format as well as the workbook, unlike the call in
                    // ReadWorksheetBody.
                    layoutWriter.WriteLayout(workbook, format);
                }
            }
            else if (reader.LocalName == "")
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    format.SetValue(CodeMapper.ParseInvariantNumber(value));
                }
            }
            else if (reader.LocalName == "" && !reader.IsEmptyElement)
            {
                ReadCellElement(reader, format);
            }
            else if (reader.LocalName == "" && !reader.IsEmptyElement)
            {
                ReadSheetRecords(reader, format.GetRecords());
            }
            else if (reader.LocalName == "" && !reader.IsEmptyElement)
            {
                RunWriter run = ReadFillElement(reader);
                // A run with no current text leaves the format's items unchanged.
                if (run.CurrentText != null)
                {
                    run.Bind(workbook, false);
                    // The run is bound to the workbook first, then to its own text with the shared
                    // styleContext. The items collected from that text become the format's items.
                    run.Bind(run.CurrentText, styleContext);
                    format.SetItems(CodeMapper.CollectItems(run.CurrentText, styleContext));
                }
            }
            else if (reader.LocalName == "")
            {
                string flag = ReadStringValue(reader);
                // Only an exact match with the literal sets the flag; any other value, including
                // null, clears it.
                if (flag == "")
                {
                    format.SetApplied(true);
                }
                else
                {
                    format.SetApplied(false);
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadWorksheetBody(XmlTextReader reader)
    {
        reader.Read();
        // The diagonal border starts disabled for each body. Only the matching child element turns
        // it back on, so its state comes from this body alone.
        workbook.DiagonalBorder().SetEnabled(false);
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Empty and non-element nodes are skipped before dispatch, so every handler below gets
            // an element that has content.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == "")
            {
                ShapeLayoutWriter layoutWriter = ReadShapeStyle(reader);
                if (layoutWriter != null)
                {
                    layoutWriter.WriteLayout(workbook);
                }
            }
            else if (name == "" || name == "")
            {
                // The boolean records whether the name contains a given substring, so one handler
                // serves both element names; the paired branches below work the same way.
                ReadSheetSection(reader, name.IndexOf("") != -1);
            }
            else if (name == "" || name == "")
            {
                ReadSheetOptions(reader, name.IndexOf("") != -1);
            }
            else if (name == "" || name == "")
            {
                ReadRangeList(reader, name.IndexOf("") != -1);
            }
            else if (name == "")
            {
                ReadWorksheet(reader);
            }
            else if (name == "" || name == "")
            {
                ReadSharedString(reader, name.IndexOf("") != -1);
            }
            else if (name == "")
            {
                ReadTextValue(reader);
            }
            else if (name == "")
            {
                ReadFormulaItem(reader);
            }
            else if (name == "")
            {
                ReadValueItem(reader);
            }
            else if (name == "")
            {
                ReadTextItem(reader);
            }
            else if (name == "")
            {
                ReadFlaggedItem(reader);
            }
            else if (name == "" || name == "")
            {
                ParseSheet(reader, name.IndexOf("") != -1);
            }
            else if (name == "")
            {
                ReadSheetElement(reader, "");
            }
            else if (name == "")
            {
                ReadSheetElement(reader, "");
            }
            else if (name == "")
            {
                ReadSheetElement(reader, "");
            }
            else if (name == "")
            {
                workbook.DiagonalBorder().SetEnabled(true);
                ReadSheetElement(reader, "");
            }
            else if (name == "" && !reader.IsEmptyElement)
            {
                ReadSheetRecords(reader, workbook.Layout().GetRecords());
            }
            else if (name == "")
            {
                // The shown flag is set before the child content is read into the workbook's
                // Shapes object.
                workbook.SetShown(true);
                ColorReference shapes = workbook.Shapes();
                ReadElement(reader, shapes);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // Handlers may add entries to items while the body is read; ProcessAll runs once, after
        // the end tag, and only when at least one entry exists.
        if (items.Count > 0)
        {
            ProcessAll();
        }
    }
}
