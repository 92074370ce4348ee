/*
 * Reads worksheet XML sections with a forward-only XmlReader: extension lists, sheet protection,
 * allow-edit ranges and ignored-error ranges. The results are stored on the worksheet or on its
 * DataHolder. Each reader method checks its arguments and the current element's local name,
 * consumes that element, and leaves the reader after it so the caller's loop can go on. Protection
 * attributes are folded into a SheetProtectionType bit set by a delegate chosen by sheet kind.
 * Some extension content is copied into a MemoryStream through UtilityMethods.bqz so it can be
 * kept and parsed again.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
    private void ReadExtensionElement(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, string nsMain)
    {
        string elementName;

        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            // Each branch must move the reader forward or this loop never ends;
            // ReadExtensionAttribute ends with Skip, and Skip on a non-element node advances one
            // node.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    elementName = reader.LocalName;
                    if (elementName == RecordTableEnumerator.b("", 5))
                        this.ReadExtensionAttribute(reader, sheet, nsMain);
                    else
                        reader.Skip();
                }
                else
                    reader.Skip();
            }
        }

        // For an empty element this single Read moves past it; otherwise it moves past the closing
        // tag.
        reader.Read();
    }

    /// <summary>
    /// Requires the current element to have the expected name and a namespaced attribute, throwing
    /// XmlException otherwise; the attribute value is handed with the sheet and nsMain to
    /// DataHolder.uac and returned.
    /// </summary>
    private string ReadExtensionAttribute(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, string nsMain)
    {
        string sid;
        if (reader == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 1));
        if (sheet == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 1));

        if (reader.LocalName != RecordTableEnumerator.b("", 1))
            throw new System.Xml.XmlException();

        if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1)))
            throw new System.Xml.XmlException();

        sid = reader.Value;

        sheet.DataHolder.uac(sheet, sid, nsMain);

        // Returning from the attribute to its element lets Skip pass the whole element, children
        // included.
        reader.MoveToElement();
        reader.Skip();

        return sid;
    }

    /// <summary>
    /// Copies the current node and its subtree as UTF-8 into memory, keeps that stream on
    /// sheet.ExtLstStream and parses the copy with ReadSheetSection; WriteNode also moves the
    /// source reader past the copied node.
    /// </summary>
    private void CaptureExtLstStream(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

        MemoryStream memoryStream = new MemoryStream();
        System.Xml.XmlWriter writer
            = UtilityMethods.bqz(memoryStream, System.Text.Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        sheet.ExtLstStream = memoryStream;
        // Writing left the position at the end, so the stream is rewound before the second reader
        // uses it.
        memoryStream.Position = 0;
        XmlReader readerTemp = UtilityMethods.bqz(memoryStream);
        this.ReadSheetSection(readerTemp, sheet);
        // Rewound again so whoever later reads ExtLstStream starts at the first byte.
        memoryStream.Position = 0;
    }

    /// <summary>
    /// Like CaptureExtLstStream, but the copied subtree is only handed to the DataHolder.uac stream
    /// overload and is not parsed here.
    /// </summary>
    private void StoreExtLstNode(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (reader.LocalName != RecordTableEnumerator.b("", 5))
            throw new System.Xml.XmlException();

        WorksheetDataHolder storage = sheet.DataHolder;
        MemoryStream memoryStream = new MemoryStream();
        System.Xml.XmlWriter writer
            = UtilityMethods.bqz(memoryStream, System.Text.Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        storage.uac(memoryStream);
    }



    /// <summary>
    /// The hex attribute parsed in this method takes no "0x" prefix: "CC1A" gives 0xCC1A, while a
    /// value above FFFF makes ushort.Parse throw OverflowException; the boolean attribute is looked
    /// up under the name passed as nsMain.
    /// </summary>
    private void ReadSheetProtection(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string nsMain)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        if (reader.LocalName != RecordTableEnumerator.b("", 10))
            throw new System.Xml.XmlException();

        SheetProtectionType protection = SheetProtectionType.None;
        ushort chartProtectionFlags = 0;
        bool chartProtectContents = false;
        string tempUint16;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            tempUint16 = reader.Value;
            chartProtectionFlags = ushort.Parse(tempUint16, NumberStyles.AllowHexSpecifier);
        }

        if (reader.MoveToAttribute(nsMain))
            chartProtectContents = XmlConvert.ToBoolean(reader.Value);

        // The chosen name array is indexed in parallel with kic (flag per attribute) and kid
        // (default per attribute), so both must be at least as long as it.
        string[] attributeNames = SheetProtectionSchema.kib;
        ProtectionFlagHandler processor = this.ReadProtectionFlag;

        // Charts use a different attribute list and the toggle handler, whose true/false meaning
        // is the reverse of the worksheet handler.
        if (sheet is XlsChart)
        {
            attributeNames = SheetProtectionSchema.khz;
            processor = this.ReadProtectionToggle;
        }

        for (int i = 0, count = attributeNames.Length; i < count; i++)
            protection = processor(reader, attributeNames[i], SheetProtectionSchema.kic[i], SheetProtectionSchema.kid[i], protection);

        sheet.blt(chartProtectionFlags, protection);
        sheet.ProtectContents = chartProtectContents;
        // Read from the attribute position leaves the element; only an end tag directly after it
        // is consumed as well.
        reader.Read();

        if (reader.NodeType == XmlNodeType.EndElement)
            reader.Read();
    }

    /// <summary>
    /// Reads each child that has the expected name, combines its space-separated ranges into one
    /// CellRange and adds an AllowEditRange keyed by emb(). For example, "A1:B2 D4" yields A1:B2
    /// with D4 added as a combined range.
    /// </summary>
    private void ReadAllowEditRanges(XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        string userName = null;
        string sqref = null;
        string guid = null;

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (worksheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (reader.LocalName != RecordTableEnumerator.b("", 19))
            throw new System.Xml.XmlException();

        reader.Read();

        while (reader.LocalName == RecordTableEnumerator.b("", 19))
        {
            // Reset for each child so attributes missing from this one do not inherit the previous
            // child's values.
            sqref = null;
            userName = null;
            guid = null;

            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
                guid = reader.Value;

            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
                sqref = reader.Value;

            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
                userName = reader.Value;

            string[] ranges = sqref.Split(' ');
            int rangeCount = ranges.Length;
            if (rangeCount > 0)
            {
                CellRange range = (CellRange)worksheet.Range[ranges[0]];
                for (int i = 1; i < rangeCount; i++)
                    range.AddCombinedRange((CellRange)worksheet.Range[ranges[i]]);

                AllowEditRange edr = new AllowEditRange(userName, range, guid);
                worksheet.AllowEditRanges.Add(edr.emb(), edr);
            }

            // Read from the last attribute position moves past the child element, which assumes
            // the child has no content.
            reader.Read();
        }

        // Moves past the container's closing tag.
        reader.Read();
    }

    /// <summary>
    /// A present attribute overrides defaultValue; true clears the flag and false sets it. For
    /// example, with result None and the attribute "false", the returned value gains the flag.
    /// XmlConvert.ToBoolean accepts "true", "false", "1" and "0".
    /// </summary>
    private SheetProtectionType ReadProtectionFlag(System.Xml.XmlReader objectWrapper, string name, SheetProtectionType value, bool defaultValue, SheetProtectionType result)
    {
        if (objectWrapper == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        if (name == null || name.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6));

        if (objectWrapper.MoveToAttribute(name))
            defaultValue = XmlConvert.ToBoolean(objectWrapper.Value);
        if (defaultValue)
            result &= ~value;
        else
            result |= value;
        return result;
    }

    /// <summary>
    /// Inverse of ReadProtectionFlag: true sets the flag and false clears it, so attribute "1" adds
    /// the flag.
    /// </summary>
    private SheetProtectionType ReadProtectionToggle(System.Xml.XmlReader objectWrapper, string name, SheetProtectionType value, bool defaultValue, SheetProtectionType result)
    {
        if (objectWrapper == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        if (name == null || name.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));

        if (objectWrapper.MoveToAttribute(name))
            defaultValue = XmlConvert.ToBoolean(objectWrapper.Value);
        if (defaultValue)
            result |= value;
        else
            result &= ~value;
        return result;
    }

    /// <summary>
    /// Unlike ReadExtensionElement, unmatched nodes are advanced one node at a time with Read, so
    /// their descendants are also visited; the loop stops at the first EndElement it meets.
    /// </summary>
    private void ReadWorksheetExtensions(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (worksheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
            throw new System.Xml.XmlException();

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element
                    && reader.LocalName == RecordTableEnumerator.b("", 8))
                    this.ReadIgnoredErrors(reader, worksheet);
                else
                    reader.Read();
            }
        }

        reader.Read();
    }

    /// <summary>
    /// Walks attributes by index: the range attribute is kept, and every other attribute whose
    /// value is true is looked up in ahnn, with the parallel ahnk flag ORed into type. Unknown
    /// names are ignored, a missing range attribute throws XmlException, and a non-boolean value
    /// makes ToBoolean throw FormatException.
    /// </summary>
    private void ReadIgnoredErrors(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        IgnoreErrorType type = IgnoreErrorType.None;
        string sqref = null;

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        if (worksheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        if (reader.LocalName != RecordTableEnumerator.b("", 12))
            throw new System.Xml.XmlException();

        for (int i = 0, value = reader.AttributeCount; i < value; i++)
        {
            reader.MoveToAttribute(i);
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
                sqref = reader.Value;
            else if (XmlConvert.ToBoolean(reader.Value))
            {
                int index = Array.IndexOf(CellType3.ahnn, reader.LocalName);
                if (index >= 0)
                    type |= CellType3.ahnk[index];
            }
        }

        if (sqref == null)
            throw new System.Xml.XmlException();

        this.ApplyIgnoredErrors(sqref, type, worksheet);

        // Returning to the element and reading once moves past it, which assumes the element is
        // empty.
        reader.MoveToElement();
        reader.Read();
    }

    /// <summary>
    /// All space-separated ranges share one IgnoredErrorRange, which is registered once through
    /// ErrorIndicators.mva after every rectangle is added.
    /// </summary>
    private void ApplyIgnoredErrors(string data, IgnoreErrorType ignoreErrorOption, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        IgnoredErrorRange indicator = new IgnoredErrorRange(ignoreErrorOption);
        string[] ranges = data.Split(' ');
        IWorkbook book = worksheet.Workbook;

        int first, last, rw, col;
        for (int i = 0, count = ranges.Length; i < count; i++)
        {
            // The out values go in the order rw, col, last, first; below, first is used as the
            // right edge and last as the bottom edge.
            CellRangeParser.ix(ranges[i], book, out rw, out col, out last, out first);
            // Each bound is lowered by 1: rw=2, col=3, last=5, first=4 gives left 2, top 1, right
            // 3, bottom 4. A single cell gives width and height 0, so the rectangle holds
            // inclusive edges rather than a cell count.
            Rectangle rectangle = Rectangle.FromLTRB(col - 1, rw - 1, first - 1, last - 1);
            indicator.mpj(rectangle);

        }
        worksheet.ErrorIndicators.mva(indicator);
    }
}
