/*
 * Reads worksheet XML through an XmlTextReader into capability settings, cell formatting and cell
 * records. Each reader method starts on a start element and returns with the reader past that
 * element, either through Skip or by reading its children and then calling ReadEndElement. ReadRow
 * requires a tableID attribute and hands child elements on to ReadSheetElement. ReadContent
 * applies its own attributes through ReadContentAttributes and passes each "c" child to ReadCell.
 * ReadCell builds a CellData4 and adds it, plus one copy per extra index in its range, to the
 * CellFormatting it shares with ReadContent.
 */
using System;
using System.Xml;

internal partial class WorksheetReader2
{
    private void ReadCapabilities(XmlTextReader reader)
    {
        // An element without attributes carries no settings, so it is skipped whole and
        // ApplyDefaultSettings is not called.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        // ApplyDefaultSettings runs before the attribute loop, and only for an element that has
        // attributes.
        ApplyDefaultSettings();
        CapabilitySource source = hwh.lnd();
        while (reader.MoveToNextAttribute())
        {
            // Only attributes with no namespace are read. Prefixed attributes, such as namespace
            // declarations, fall through.
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            if (reader.LocalName == "n")
            {
                // The value is read as invariant-culture hexadecimal, so "1A" becomes 26. A value
                // that is not hex, or is above FFFF, makes ushort.Parse throw.
                source.qjq(ushort.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (reader.LocalName == "matrixFormula")
            {
                // Each flag attribute passes the negated result of ValueFormatter.anjv for its
                // text to its own setter on the source.
                source.qkr(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "cols")
            {
                source.qjt(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "f")
            {
                source.qkv(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "row")
            {
                source.qkc(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "c")
            {
                source.qkg(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "t")
            {
                source.qkf(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "mergeCell")
            {
                source.qkb(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "col")
            {
                source.qko(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "f")
            {
                source.qkm(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "definedName")
            {
                source.qjs(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "c")
            {
                source.qju(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "si")
            {
                source.qkk(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "sheetPr")
            {
                source.qkd(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "sheetFormatPr")
            {
                source.qjy(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "context")
            {
                source.qkp(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "workbook")
            {
                source.qkw(!ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "sheets")
            {
                // The sheets value is stored as raw text, with no parsing.
                source.qjp().arbw = reader.Value;
            }
            else if (reader.LocalName == "conditionalFormatting")
            {
                // This value is base64-decoded into a byte array, and invalid base64 makes
                // Convert.FromBase64String throw a FormatException.
                source.qjp().arbx = Convert.FromBase64String(reader.Value);
            }
            else if (reader.LocalName == "v")
            {
                source.qjp().arby = Convert.FromBase64String(reader.Value);
            }
            else if (reader.LocalName == "f")
            {
                source.qjp().arbz = ValueFormatter.anhs(reader.Value);
            }
        }
        // The loop leaves the reader on the last attribute. MoveToElement returns it to the
        // element so that Skip moves past the whole element and its children.
        reader.MoveToElement();
        reader.Skip();
    }

    internal static void ReadContent(XmlTextReader reader, CellFormatting formatting)
    {
        // Attributes are read first, while the reader is still on the start tag.
        // ReadContentAttributes moves it back to the element afterwards, so IsEmptyElement checks
        // the element itself.
        ReadContentAttributes(reader, formatting);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Read steps onto the first child node. The loop then runs until the matching end tag is
        // reached.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Every branch below moves the reader forward, either through ReadCell or Skip.
            // Without that the loop would not end.
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "c")
                {
                    ReadCell(reader, formatting);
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
        // ReadEndElement consumes the closing tag, so the caller continues after this element.
        reader.ReadEndElement();
    }

    private static void ReadCell(XmlTextReader reader, CellFormatting formatting)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        // All attributes are gathered into one cell, and only after that is the cell stored and
        // spread across its range.
        CellData4 cell = new CellData4(formatting);
        string reference = null;
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == "si")
            {
                cell.rev(reader.Value);
            }
            else if (reader.LocalName == "r")
            {
                // The boolean text maps to DataFlag.On or DataFlag.Off.
                cell.rev(ValueFormatter.anjv(reader.Value) ? DataFlag.On : DataFlag.Off);
            }
            else if (reader.LocalName == "ref")
            {
                // The parsed number is used as an index into a collection reached through
                // formatting.adve.afnx(). The resulting CellStyle5 is assigned to the cell.
                int styleIndex = ValueFormatter.anhs(reader.Value);
                CellStyle5 style = new CellStyle5(formatting.adve.afnx());
                style.apbm(formatting.adve.afnx().tdz().ager(styleIndex));
                cell.rex(style);
            }
            else if (reader.LocalName == "f")
            {
                // These two overloads each replace one part of a pair and pass the cell's current
                // value for the other part.
                cell.rev(cell.rfb(), ValueFormatter.anhs(reader.Value));
            }
            else if (reader.LocalName == "is")
            {
                cell.rev(ValueFormatter.anio(reader.Value), cell.rfc());
            }
            else if (reader.LocalName == "t")
            {
                reference = reader.Value;
            }
            else if (reader.LocalName == "v")
            {
                // Only four kind strings are recognised. Any other value leaves the cell's kind
                // unchanged.
                string kind = reader.Value;
                if (kind == "dataTable")
                {
                    cell.rev(CellValueKind.DataTable);
                }
                else if (kind == "array")
                {
                    cell.rev(CellValueKind.Array);
                }
                else if (kind == "shared")
                {
                    cell.rev(CellValueKind.Shared);
                }
                else if (kind == "dtr")
                {
                    cell.rev(CellValueKind.DataTableRow);
                }
            }
        }
        // A cell with no "t" attribute has no range, so it is dropped and its element skipped.
        if (reference == null)
        {
            reader.MoveToElement();
            reader.Skip();
            return;
        }
        formatting.advp(cell);
        CellRange4 range = ValueFormatter.angi(reference);
        int index;
        int last;
        // The result of cell.rew().adwa() selects which pair of bounds in the parsed range gives
        // the first and last index.
        if (cell.rew().adwa())
        {
            index = range.aedv;
            last = range.aedw;
        }
        else
        {
            index = range.aedx;
            last = range.aedy;
        }
        // The original cell takes the first index, and each loop pass adds one copy for the next
        // index. For example, bounds 3 and 5 give the original at 3 and copies at 4 and 5. If last
        // is not above index, no copies are made.
        cell.rev(index);
        while (index < last)
        {
            index++;
            CellData4 copy = new CellData4(formatting);
            // Each copy takes the settings of the original cell through reu and then gets its own
            // index.
            copy.reu(cell);
            copy.rev(index);
            formatting.advp(copy);
        }
        // The reader is still on an attribute after the loop, so it returns to the element before
        // Skip.
        reader.MoveToElement();
        reader.Skip();
    }

    private static void ReadContentAttributes(XmlTextReader reader, CellFormatting formatting)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == "ref")
            {
                // The "ref" and "t" attributes both go to advp, one as a parsed flag and the other
                // as a parsed range.
                formatting.advp(ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "container")
            {
                formatting.advz(ValueFormatter.anjv(reader.Value));
            }
            else if (reader.LocalName == "t")
            {
                formatting.advp(ValueFormatter.angi(reader.Value));
            }
            else if (reader.LocalName == "autoFilter")
            {
                // The autoFilter text is stored unparsed in advj.
                formatting.advj = reader.Value;
            }
        }
        reader.MoveToElement();
    }

    internal static void ReadRow(XmlTextReader reader, RangeEditor editor)
    {
        // tableID must be present with no namespace. Without it, a RecordException with
        // ErrorCode.InvalidFormat is thrown before any child is read.
        string tableId = reader.GetAttribute("tableID", "");
        if (tableId == null)
        {
            throw new RecordException(ErrorCode.InvalidFormat, "Error loading XLTableParser\r\nName of the element: table");
        }
        // The address is set before any children are read.
        editor.SetAddress(tableId);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        // As in ReadContent, each branch moves the reader forward, and ReadEndElement consumes the
        // closing tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "table")
                {
                    ReadSheetElement(reader, editor);
                }
                else if (reader.LocalName == "table")
                {
                    ReadContent(reader, editor.GetFormatting());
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
