/*
 * Reads nested XML elements into writer objects. Each method steps over its element's start tag,
 * loops over the children, and sends each child element by local name to a handler, skipping text
 * and unknown elements. It then consumes the end tag. ReadSheetElement applies color ranges, brush
 * colors and borders, and passes cell values to ReadCellValue. ReadFormulaCell finds a cell
 * pointer by index and colors or hides it. ReadNamespaceAttributes checks the namespace URI and
 * prefix and adds them to the reader's name table.
 */
using System.Text.RegularExpressions;
using System.Xml;

internal partial class SheetXmlReader
{
    private void ReadSheetElement(XmlTextReader reader, ElementWriter writer)
    {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent skips whitespace and comments, and any other non-element node is
            // skipped, so only elements are dispatched.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "")
            {
                Brush2 colorRange = ReadColorRange(reader);
                if (colorRange != null)
                {
                    colorRange.ApplyTo(writer, formatter);
                }
            }
            else if (reader.LocalName == "")
            {
                Brush2 brush = ReadBrush(reader);
                // A brush without a color leaves the writer's color unchanged.
                if (brush.Color != null)
                {
                    brush.Resolve(workbook2, false);
                    writer.SetColor(ValueConverter.ToColor(brush.Color, formatter));
                }
            }
            else if (reader.LocalName == "" && !reader.IsEmptyElement)
            {
                // Only non-empty border elements reach here; an empty one falls through to Skip.
                Border border = ReadBorder(reader);
                if (border != null)
                {
                    border.ApplyTo(workbook2, writer);
                }
            }
            else if (reader.LocalName == "" && !reader.IsEmptyElement)
            {
                ReadCellValue(reader, writer.GetCellFormat());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadCellValue(XmlTextReader reader, CellFormat3 format)
    {
        // An empty element has no children and no end tag, so Skip consumes it whole;
        // ReadEndElement would fail here.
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

            if (reader.LocalName == "")
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    format.SetHasValue(true);
                    format.SetValue(ValueConverter.ParseDouble(value));
                }
            }
            else if (reader.LocalName == "")
            {
                string state = ReadStringValue(reader);
                // A state other than the two compared values leaves the enabled flag as it was.
                if (state == "")
                {
                    format.SetEnabled(true);
                }
                else if (state == "")
                {
                    format.SetEnabled(false);
                }
            }
            else if (reader.LocalName == "")
            {
                string lowerValue = ReadStringValue(reader);
                format.SetLowerValue(ValueConverter.ParseDouble(lowerValue));
            }
            else if (reader.LocalName == "")
            {
                string upperValue = ReadStringValue(reader);
                format.SetUpperValue(ValueConverter.ParseDouble(upperValue));
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadFormulaCell(XmlTextReader reader, FormulaWriter writer)
    {
        // The pointer stays null until the index child is read, so color or hidden children that
        // come before it are ignored.
        CellPointer pointer = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "")
            {
                string indexText = ReadStringValue(reader);
                if (indexText != null)
                {
                    int index = ValueConverter.ParseInt(indexText);
                    pointer = writer.GetCells().GetPointer(index);
                }
            }
            else if (reader.LocalName == "")
            {
                Brush2 brush = ReadBrush(reader);
                if (brush.Color != null && pointer != null)
                {
                    brush.Resolve(workbook2, false);
                    pointer.SetColor(ValueConverter.ToColor(brush.Color, formatter));
                }
            }
            else if (reader.LocalName == "")
            {
                string hiddenText = ReadStringValue(reader);
                // Any value unequal to the compared literal, including a missing one (null), marks
                // the cell hidden; nothing here clears that flag.
                if (pointer != null && hiddenText != "")
                {
                    pointer.SetHidden(true);
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();

        // Without an index child there is no cell to update, so the element is rejected after it
        // has been fully consumed.
        if (pointer == null)
        {
            ThrowInvalidArgument("");
        }
    }

    private void ReadNamespaceAttributes(XmlTextReader reader)
    {
        // This whitespace mode holds for every later read on this reader.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string uriValue = reader.GetAttribute("");
        string prefixValue = reader.GetAttribute("");
        string uriPattern = "";
        string prefixPattern = "";

        // Regex.IsMatch throws ArgumentNullException when an attribute is missing, so both
        // attributes are required in practice.
        if (!Regex.IsMatch(uriValue, uriPattern) || !Regex.IsMatch(prefixValue, prefixPattern))
        {
            throw new SpreadsheetException(ErrorCode.InvalidDocument, "");
        }

        XmlNameTable nameTable = reader.NameTable;
        // Adding a string to the reader's name table returns its stored instance, so later name
        // comparisons can match by reference.
        namespaceUri = nameTable.Add(uriValue);
        prefix = nameTable.Add(prefixValue);

        // The attributes were read from the node where MoveToContent stopped; this checks that
        // node is the expected root element.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "")
        {
            throw new SpreadsheetException(ErrorCode.InvalidDocument, "");
        }
    }
}
