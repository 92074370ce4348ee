/*
 * Reads workbook-level settings and one worksheet from an XmlReader into the model held in asmd
 * and asmm. Each reader method checks the current element's local name, throws XmlException on a
 * mismatch, copies the attributes it knows into the model, then moves the reader past the element.
 * ReadWorksheet is the worksheet entry point: it finds the root element, and WriteWorksheetData
 * then walks its children, handing some to dedicated readers and copying the rest into a stream.
 * The same reader instance is advanced by every call, so each helper must leave it on the next
 * unread node.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Reads an unprefixed and a namespaced attribute; either stays null when absent, and both go
    /// to asmd.DataHolder.almr together.
    /// </summary>
    private void ReadDataHolderEntry2(XmlReader reader)
    {
        if (reader.LocalName != RecordTableEnumerator.b("", 4))
            throw new XmlException();

        string value = null;
        string namespacedValue = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
            value = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)))
            namespacedValue = reader.Value;

        asmd.DataHolder.almr(value, namespacedValue);
        // MoveToAttribute left the reader on an attribute node, so it returns to the element first
        // and Skip then passes the whole element with its children.
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// All five properties are assigned on every call, so an attribute missing here resets any
    /// earlier value in version to null.
    /// </summary>
    private void ReadFileVersion(XmlReader reader, FileVersion version)
    {
        if (reader.LocalName != "fileVersion")
            throw new XmlException();

        version.ApplicationName = (reader.MoveToAttribute("appName") ? (reader.Value) : null);
        version.BuildVersion = (reader.MoveToAttribute("buildVersion") ? (reader.Value) : null);
        version.LowestEdited = (reader.MoveToAttribute("lowestEdited") ? (reader.Value) : null);
        version.LastEdited = (reader.MoveToAttribute("lastEdited") ? (reader.Value) : null);
        version.CodeName = (reader.MoveToAttribute("codeName") ? (reader.Value) : null);
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadWorkbookProperties(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 2));
        if (reader.LocalName != "workbookPr")
            throw new XmlException();

        // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws FormatException for
        // anything else.
        if (reader.MoveToAttribute("date1904"))
            asmd.Date1904 = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("codeName"))
            asmd.CodeName = reader.Value;
        reader.Skip();
    }

    private void ReadCalculationProperties(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 5));
        if (reader.LocalName != "calcPr")
            throw new XmlException();

        // The flag is stored inverted, so fullCalcOnLoad="1" sets IsDisplayPrecision to false.
        if (reader.MoveToAttribute("fullCalcOnLoad"))
            asmd.IsDisplayPrecision = !XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("calcId"))
            asmd.DataHolder.alne(reader.Value);
        if (reader.MoveToAttribute("calcMode"))
            asmd.CalculationOptions.CalculationMode = (ExcelCalculationMode)Enum.Parse(typeof(ExcelCalculationMode), reader.Value, true);
        reader.Skip();
    }

    /// <summary>
    /// The password attribute is hexadecimal, so "CC3D" becomes 52285; a value above FFFF throws
    /// OverflowException. Protect runs only when at least one lock flag is true, but sur always
    /// receives the password, 0 when the attribute is absent.
    /// </summary>
    private void ReadWorkbookProtection(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        if (reader.LocalName != "workbookProtection")
            throw new XmlException();

        bool lockWindows = false;
        bool lockStructure = false;
        ushort password = 0;
        if (reader.MoveToAttribute("workbookPassword"))
            password = ushort.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.CurrentCulture);
        if (reader.MoveToAttribute("lockWindows"))
            lockWindows = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("lockStructure"))
            lockStructure = XmlConvert.ToBoolean(reader.Value);
        reader.Read();

        if (lockWindows || lockStructure)
            asmd.Protect(lockStructure, lockWindows);
        asmd.Password.sur(password);
    }

    /// <summary>
    /// Steps into the container element and collects one attribute map per matching child, skipping
    /// every other node until the container's end tag. The out values come from the first map only:
    /// the text before the first '=' is parsed, so "12=x" gives 12, and a missing key leaves 0.
    /// </summary>
    private List<Dictionary<string, string>> ReadRecordRows(XmlReader reader, out int firstValue, out int secondValue)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        reader.Read();
        firstValue = 0;
        secondValue = 0;
        List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                Dictionary<string, string> row = ReadAttributeMap(reader);
                rows.Add(row);
            }
            reader.Skip();
        }

        // This needs at least one matching child, since rows[0] throws ArgumentOutOfRangeException
        // on an empty list.
        Dictionary<string, string> first = rows[0];
        string text;
        if (first.TryGetValue(RecordTableEnumerator.b("", 18), out text))
            firstValue = XmlConvert.ToInt32(text.Split('=')[0]);
        if (first.TryGetValue(RecordTableEnumerator.b("", 18), out text))
            secondValue = XmlConvert.ToInt32(text.Split('=')[0]);
        // This Skip moves past the container's end tag, where the loop stopped.
        reader.Skip();
        return rows;
    }

    /// <summary>
    /// Attributes are visited by index, and matching names lose their prefix: "p:id" is keyed as
    /// "id" and the namespace URI is appended to its value. Two attributes that end up with the
    /// same key make Dictionary.Add throw ArgumentException, and the reader is left on the last
    /// attribute.
    /// </summary>
    private Dictionary<string, string> ReadAttributeMap(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

        Dictionary<string, string> attributes = new Dictionary<string, string>();
        int count = reader.AttributeCount;
        for (int i = 0; i < count; i++)
        {
            reader.MoveToAttribute(i);
            if (reader.Name.Contains(RecordTableEnumerator.b("", 15)))
                attributes.Add(reader.Name.Split(':')[1], reader.Value + RecordTableEnumerator.b("", 15) + reader.NamespaceURI);
            else
                attributes.Add(reader.Name, reader.Value);
        }
        return attributes;
    }

    public void ReadWorksheet(XmlReader reader, XlsWorksheet sheet, string name, ref MemoryStream dataStream, ref MemoryStream extraStream, List<int> indexes, Dictionary<string, object> properties, Dictionary<int, int> sstIndexMap)
    {
        if (reader == null)
            throw new ArgumentNullException("xmlReader");
        if (sheet == null)
            throw new ArgumentNullException("xmlReader");
        if (dataStream == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

        // This passes over leading nodes such as the XML declaration and whitespace to reach the
        // root element.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != "worksheet")
            throw new XmlException("m");

        reader.Read();
        asmm = sheet;
        this.WriteWorksheetData(reader, sheet, dataStream, indexes);
        if (reader.LocalName == RecordTableEnumerator.b("", 6))
            this.ReadAttributeMap(reader, sheet, indexes, "m");

        // With an index map supplied, sheet.rf receives a callback bound to the parent workbook's
        // InnerSST.AddIncrease; without one this step is skipped.
        if (sstIndexMap != null)
            sheet.rf(sstIndexMap, new RecordCallback(sheet.ParentWorkbook.InnerSST.AddIncrease));

        this.ReadWorksheet(reader, sheet, ref extraStream, name, properties);
    }

    /// <summary>
    /// Opens a writer on the stream and wraps the output in a single element. It then consumes
    /// sibling nodes until end of input, an end tag, or the stop name. WriteNode with false copies
    /// the current node without default attributes and advances the reader, which keeps the loop
    /// moving. At the end the stream is flushed and rewound to position 0, so the caller reads it
    /// from the start.
    /// </summary>
    private void WriteWorksheetData(XmlReader reader, XlsWorksheet sheet, Stream stream, List<int> indexes)
    {
        XmlWriter writer = UtilityMethods.buc(stream, Encoding.UTF8);
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));

        while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement && reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            string localName = reader.LocalName;
            if (localName == "sheetData")
            {
                this.ReadSheetData(reader, sheet, indexes);
                reader.Read();
            }
            else if (localName == "sheetPr")
            {
                this.ReadSheetProperties(reader, sheet);
            }
            else if (localName == RecordTableEnumerator.b("", 9))
            {
                ReadElementEnd(reader, sheet);
            }
            else if (localName == RecordTableEnumerator.b("", 9))
            {
                reader.Skip();
            }
            else
            {
                if (localName == RecordTableEnumerator.b("", 9))
                {
                    ReadSheetFormat(reader, sheet);
                    ReadZeroHeight(reader, sheet);
                    // The preceding readers may leave the reader on an attribute, so it returns to
                    // the element and WriteNode copies the complete element.
                    reader.MoveToElement();
                }
                writer.WriteNode(reader, false);
            }
        }

        writer.WriteEndElement();
        writer.Flush();
        stream.Position = 0L;
    }

    /// <summary>
    /// For a non-empty element, matching children go to ReadChildElement and others are skipped
    /// until the end tag. The loop ends only if ReadChildElement advances the reader. The final
    /// Read moves past either the end tag or the empty element itself.
    /// </summary>
    private void ReadElementEnd(XmlReader reader, XlsWorksheetBase sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (reader.LocalName != RecordTableEnumerator.b("", 18))
            throw new XmlException(RecordTableEnumerator.b("", 18));

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 18))
                    ReadChildElement(reader, sheet);
                else
                    reader.Skip();
            }
        }
        reader.Read();
    }
}
