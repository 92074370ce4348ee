/*
 * Reads parts of a spreadsheet XML document with an XmlTextReader, handing each recognised child
 * element to a parse helper and applying the result to a target object. ReadCellElement,
 * ReadValueElement and ReadFormulaElement share one loop shape: step into the children, skip
 * non-element nodes and unknown elements, then consume the closing tag so the reader ends up just
 * past the element. ReadCellElement passes one child kind on to ReadFormulaElement. ReadHeader
 * checks the root element's namespaces before any other reading.
 */
using System.Text.RegularExpressions;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    private void ReadCellElement(XmlTextReader reader, BoundsSnapshot target)
    {
        RichText worksheetModel = null;
        RichText parametersModel = null;
        AnchorInfo namedRangeCollection = null;

        // Read moves onto the first child. The loop runs until the matching end tag, which
        // ReadEndElement then consumes.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace and comments. Other non-element nodes, such as
            // text, are skipped so that every pass of the loop moves the reader forward.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "Worksheet")
            {
                worksheetModel = ReadFill(reader);
                if (worksheetModel != null)
                {
                    worksheetModel.WriteText(target, Options);
                }
            }
            else if (reader.LocalName == "Parameters")
            {
                parametersModel = ReadLineFormat(reader);
                // The result of ReadLineFormat is used without a null check, so that call must
                // always return an object. Only a null CurrentFormat prevents the style from being
                // applied.
                if (parametersModel.CurrentFormat != null)
                {
                    parametersModel.ApplyStyle(workbook, false);
                    target.__n4a44dc15364204a80fe80e90(ValueFormatter.amep(parametersModel.CurrentFormat, Options));
                }
            }
            else if (reader.LocalName == "NamedRange" && !reader.IsEmptyElement)
            {
                namedRangeCollection = ReadBorder(reader);
                if (namedRangeCollection != null)
                {
                    namedRangeCollection.agkj(workbook, target);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
            {
                ReadFormulaElement(reader, target.rdg());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadValueElement(XmlTextReader reader, ActorTarget target)
    {
        // Without this check, Read on an empty element would move to its next sibling, and the
        // loop would then consume the parent's children.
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
            if (reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    // Both setters are called only when the parsed string is non-null, so a
                    // missing value leaves the target unchanged.
                    target.tpz(true);
                    target.tpl(ValueFormatter.amgf(value));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                string flag = ReadStringValue(reader);
                if (flag == RecordTableEnumerator.b("", 16))
                {
                    target.tou(true);
                }
                else if (flag == RecordTableEnumerator.b("", 16))
                {
                    target.tou(false);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                string text = ReadStringValue(reader);
                // Unlike the first branch, this one passes the string to the converter even when
                // it is null.
                target.tph(ValueFormatter.amgf(text));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 16))
            {
                string text = ReadStringValue(reader);
                target.tpc(ValueFormatter.amgf(text));
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadFormulaElement(XmlTextReader reader, CellWriter writer)
    {
        // This stays null until an Index child is read. Sheet or Info children that come before
        // Index are parsed but have no effect.
        CellCursor2 localSheet = null;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "Index")
            {
                string index = ReadStringValue(reader);
                if (index != null)
                {
                    int localSheetIndex = ValueFormatter.amgg(index);
                    // The parsed index selects an entry from the collection returned by
                    // writer.aaic(). A null result is treated the same as a missing Index.
                    localSheet = writer.aaic().qyq(localSheetIndex);
                }
            }
            else if (reader.LocalName == "Sheet")
            {
                string sheet = ReadStringValue(reader);
                if (localSheet != null && sheet != RecordTableEnumerator.b("", 10))
                {
                    localSheet.tlb(true);
                }
            }
            else if (reader.LocalName == "Info")
            {
                RichText localInfo = ReadLineFormat(reader);
                if (localInfo.CurrentFormat != null && localSheet != null)
                {
                    localInfo.ApplyStyle(workbook, false);
                    localSheet.tlb(ValueFormatter.amep(localInfo.CurrentFormat, Options));
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The check runs after the end tag is consumed. An element with no usable Index throws
        // through ThrowInvalidValue rather than returning quietly.
        if (localSheet == null)
        {
            this.ThrowInvalidValue("LocalSheetProtection");
        }
    }

    private void ReadHeader(XmlTextReader reader)
    {
        // Significant whitespace is set before MoveToContent, so insignificant whitespace is
        // ignored while the reader looks for the root.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string text = reader.GetAttribute("xmlns");
        string text2 = reader.GetAttribute("xmlns:ss");
        // Both patterns start with ^. The first requires the default namespace to start with this
        // exact URN. The second only needs "excel" somewhere in the prefixed namespace, as long as
        // it is not directly preceded by "office".
        string text3 = "^urn:schemas-microsoft-com:office:excel";
        string text4 = "^.*(?<!office)excel";
        if (text == null || !Regex.IsMatch(text, text3) || text2 == null || !Regex.IsMatch(text2, text4))
        {
            throw new SpreadsheetException2(ErrorCode2.InvalidFileFormat, RecordTableEnumerator.b("", 16));
        }
        // Adding the URIs to the reader's NameTable atomizes them, so the stored strings are the
        // same instances the reader uses for those names.
        XmlNameTable nameTable = reader.NameTable;
        this.NamespaceUri = nameTable.Add(text);
        this.NamespacePrefix = nameTable.Add(text2);
        // The root element's local name is checked only after its namespaces pass. The element,
        // not the namespaces, is then the last test before the method returns.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 16))
        {
            throw new SpreadsheetException2(ErrorCode2.InvalidFileFormat, RecordTableEnumerator.b("", 16));
        }
    }
}
