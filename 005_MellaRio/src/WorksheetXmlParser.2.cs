/*
 * Reads parts of a spreadsheet's XML with a forward-only XmlReader and applies them to the
 * workbook or to a worksheet. Workbook-level readers check the current element's name, copy its
 * attributes into workbook settings, then move the reader on. ParseWorksheet checks for the
 * worksheet root and stores the sheet in a field. It then hands child elements to
 * ReadSheetContent, which dispatches the known ones and copies the rest into a buffer stream. It
 * then applies attribute and index maps and serializes the result. Each reader expects to start on
 * its own element and leaves the reader on the node after it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetXmlParser
{
    private void ReadWorkbookProperties(XmlReader reader)
    {
        if (null == reader)
            throw new ArgumentException("reader");

        if (reader.LocalName != "workbookPr")
            throw new XmlException();

        // XmlConvert.ToBoolean accepts "true", "false", "1" or "0" and throws FormatException on
        // anything else.
        if (reader.MoveToAttribute("date1904"))
            workbook.Date1904 = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("codeName"))
            workbook.CodeName = reader.Value;

        // Skip moves past the whole element, so the caller's loop continues at the next sibling.
        reader.Skip();
    }
    private void ReadWorkbookOptions(XmlReader reader)
    {
        if (null == reader)
            throw new ArgumentException("reader");

        if (reader.LocalName != "workbookOption")
            throw new XmlException();

        // The parsed flag is stored inverted, so "true" in the XML sets IsDisplayPrecision to
        // false.
        if (reader.MoveToAttribute("isDisplayPrecision"))
            workbook.IsDisplayPrecision = !XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("displayPrecison"))
            workbook.DataHolder.mzn(reader.Value);
        if (reader.MoveToAttribute("calcMode"))
            workbook.CalculationOptions.CalculationMode = (ExcelCalculationMode)Enum.Parse(typeof(ExcelCalculationMode), reader.Value, true);

        reader.Skip();
    }
    private void ReadWorkbookProtection(XmlReader reader)
    {
        if (null == reader)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "workbookProtection")
            throw new XmlException();

        bool isProtectStruct = false;
        bool isProtectWindow = false;
        ushort passWord = 0;

        // The password is hexadecimal text, so "1A" parses to 26; without the attribute it stays
        // 0.
        if (reader.MoveToAttribute("password"))
            passWord = UInt16.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.CurrentCulture);
        if (reader.MoveToAttribute("isProtectStruct"))
            isProtectStruct = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("isProtectWindow"))
            isProtectWindow = XmlConvert.ToBoolean(reader.Value);

        // Read, not Skip, is used here, so the reader moves to the next node after the current
        // position.
        reader.Read();

        // Protect data
        if (isProtectStruct || isProtectWindow)
            workbook.Protect(isProtectWindow, isProtectStruct);
        workbook.Password.hiq(passWord);
    }
    private List<Dictionary<string, string>> ReadAttributeList(XmlReader reader, out int rowCount, out int localeId)
    {
        if (null == reader)
            throw new ArgumentNullException("reader");

        // Read steps from the container element onto its first child; the loop then runs until the
        // container's end tag.
        reader.Read();

        rowCount = 0; // Default value
        localeId = 0;
        List<Dictionary<string, string>> array = new List<Dictionary<string, string>>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "companyData")
            {
                Dictionary<string, string> item = ReadAttributeDictionary(reader);
                array.Add(item);
            }

            // Skip runs on every iteration, both after a companyData entry is read and for any
            // other node, so the loop always advances.
            reader.Skip();
        }

        // Row count and locale come only from the first companyData entry, for example nRows="12"
        // gives rowCount 12. With no entries, indexing the empty list throws
        // ArgumentOutOfRangeException.
        Dictionary<string, string> first = array[0];
        string value;
        if (first.TryGetValue("nRows", out value))
            rowCount = XmlConvert.ToInt32(value);
        if (first.TryGetValue("lcid", out value))
            localeId = XmlConvert.ToInt32(value);

        // This Skip moves past the container's end tag.
        reader.Skip();
        return array;
    }
    /// <summary>
    /// Reads the attributes of the current element into a dictionary
    /// </summary>
    /// <param name="reader">
    /// The reader positioned on the element
    /// </param>
    /// <returns>
    /// Attribute names mapped to their values
    /// </returns>
    private Dictionary<string, string> ReadAttributeDictionary(XmlReader reader)
    {
        if (null == reader)
            throw new ArgumentNullException("reader");

        Dictionary<string, string> array = new Dictionary<string, string>();
        int i = 0;
        // The count is taken before the loop because MoveToAttribute(i) moves the reader onto each
        // attribute in turn. The reader is left on the last attribute, if there is one.
        int count = reader.AttributeCount;
        while (i < count)
        {
            reader.MoveToAttribute(i);
            array.Add(reader.Name, reader.Value);

            ++i;
        }

        return array;
    }

    public void ParseWorksheet(XmlReader reader, XlsWorksheet sheet, string partName,
        ref MemoryStream contentStream, ref MemoryStream worksheetStream, List<int> indexes, Dictionary<string, object> properties, Dictionary<int, int> indexMap)
    {
        if (null == reader)
            throw new ArgumentNullException("reader");
        if (null == sheet)
            throw new ArgumentNullException("sheet");
        if (null == contentStream)
            throw new ArgumentNullException("contentStream");

        // Leading nodes such as the XML declaration or whitespace are read past until the first
        // element, which must be the worksheet root.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != "worksheet")
            throw new XmlException("error read worksheet!");

        reader.Read();
        // The sheet is stored in a field before content is read, so the other readers can reach
        // it.
        aduq = sheet;
        ReadSheetContent(reader, sheet, contentStream, indexes);

        // If content reading stopped on a node named worksheet, its attributes are mapped onto the
        // sheet.
        if (reader.LocalName == "worksheet")
            ReadAttributeMap(reader, (IInternalWorksheet)sheet, indexes, "worksheet");

        if (indexMap != null)
        {
            sheet.nf(indexMap, new spr3151(sheet.ParentWorkbook.InnerSST.AddIncrease));
        }
        // worksheetStream is passed by ref, so SerializeWorksheet can replace the caller's stream.
        SerializeWorksheet(reader, sheet, ref worksheetStream, partName, properties);
    }



    private void ReadSheetContent(XmlReader reader, XlsWorksheet sheet, Stream stream, List<int> indexes)
    {
        string element = null;

        XmlWriter writer = UtilityMethods.cjq(stream, System.Text.Encoding.UTF8);
        // Elements that are not dispatched are copied inside this wrapper element, so the buffer
        // always has a single root.
        writer.WriteStartElement("worksheet", "worksheet");

        // The loop stops at end of input, at any end tag, or at a node named worksheet. Each case
        // must therefore advance the reader, or the loop would repeat.
        while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement && reader.LocalName != "worksheet")
        {
            element = reader.LocalName;
            switch (element)
            {
                case "sheetData":
                    ReadRow(reader, sheet, indexes);
                    // An extra Read moves beyond the node where ReadRow leaves the reader.
                    reader.Read();
                    break;

                case "cols":
                    ReadSheetProperties(reader, sheet);
                    break;

                case "viewsElement":
                    ReadSheetViews(reader, sheet);
                    break;

                case "skippedElement":
                    reader.Skip();
                    break;

                case "formatElement":
                    ReadSheetFormatProperties(reader, sheet);
                    ReadZeroHeight(reader, sheet);
                    // MoveToElement brings the reader back from any attribute, so WriteNode copies
                    // the whole element and moves past it.
                    reader.MoveToElement();
                    writer.WriteNode(reader, false);
                    break;

                default:
                    writer.WriteNode(reader, false);
                    break;
            }
        }

        writer.WriteEndElement();
        writer.Flush();
        // The stream is rewound so the caller can read the buffered XML from the start.
        stream.Position = 0;
    }

    private void ReadSheetViews(XmlReader reader, XlsWorksheetBase sheet)
    {
        if (null == reader)
            throw new ArgumentNullException("reader");

        if (null == sheet)
            throw new ArgumentNullException("sheet");

        if (reader.LocalName != "viewsElement")
            throw new XmlException("error read views!");

        // An empty element has no children, so only the final Read is needed to step past it.
        if (!reader.IsEmptyElement)
        {
            reader.Read();

            // ReadSheetViewEntry must advance the reader, or this loop would not end. The final
            // Read then consumes the end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == "viewElement")
                    ReadSheetViewEntry(reader, sheet);
                else
                    reader.Skip();
            }
        }

        reader.Read();
    }

    /// <summary>
    /// ActiveCell
    /// </summary>
    private void ReadActiveCell(XmlReader reader, XlsWorksheet sheet)
    {
        if (null == reader)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "sheetView")
            throw new XmlException();

        if (null == sheet)
            throw new ArgumentNullException("sheet");

        if (reader.MoveToAttribute("activePane"))
            sheet.Pane.aorv((UInt16)ParseActivePane(reader.Value));
        if (reader.MoveToAttribute("cursorAdr"))
        {
            string cell = reader.Value;
            // The address text, such as "B3", is resolved through the sheet's Range indexer.
            sheet.SetActiveCell(sheet.Range[cell], false);
        }


        // MoveToAttribute left the reader on an attribute, so it is returned to the element first,
        // and Skip then passes the whole sheetView element.
        reader.MoveToElement();
        reader.Skip();
    }
    private spr3809.ActivePane ParseActivePane(string value)
    {
        return spr3809.ajqn[value];
    }

    private void ApplyPaneState(spr7887 pane, string state)
    {
        if (null == pane)
            throw new ArgumentNullException("pane");
        if (null == state)
            throw new ArgumentNullException("state");

        // Each recognized state sets both flags, and any other state text throws XmlException.
        switch (state)
        {
            case "freezePanes":
                pane.aonx(true);
                pane.aooc(false);
                break;

            case "frozenSplit":
                pane.aonx(true);
                pane.aooc(true);
                break;

            case "normal":
                pane.aonx(false);
                pane.aooc(false);
                break;

            default:
                throw new XmlException();
        }
    }

}
