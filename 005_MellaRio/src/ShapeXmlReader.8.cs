/*
 * Reads worksheet-level XML elements into the sheet model with a forward-only XmlReader:
 * embedded-object row anchors, custom content parts, extension and data-holder subtrees, sheet
 * protection and allow-edit ranges, plus a helper that maps an external-book address to that
 * book's URL. Most readers expect the reader on their element and move it past that element, so
 * the caller can go on with the next sibling. Element and attribute names come from
 * RecordTableEnumerator.b lookups, not literals. Protection is built as a SheetProtectionType bit
 * set through a delegate chosen by sheet kind, and raw subtrees are copied into UTF-8
 * MemoryStreams handed to the sheet or its DataHolder.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

partial class ShapeXmlReader
{
	/// <summary>
	/// Builds an OleStorageInfo from an optional integer attribute, an optional namespaced id
	/// attribute and, if the first child has the expected name, a RowData whose start and end come
	/// from child attributes or nested bounds elements.
	/// </summary>
	public OleStorageInfo ReadSheetRows(XmlReader reader, XlsWorksheet sheet, OleObject oleObject)
	{
		RowData rowData;
		OleStorageInfo info;
        string id;
        SpreadsheetPartWriter dataHolder;
        info = new OleStorageInfo();
        // For a self-closing element, Skip moves past it and the returned info holds nothing.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return info;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15)))
        {
            info.Add(int.Parse(reader.Value));
        }
        // The two-argument overload matches by local name and namespace URI.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("",15), RecordTableEnumerator.b("",15)))
        {
            id = reader.Value;
            dataHolder = sheet.DataHolder;
            // The embedded object is registered with the sheet's DataHolder under this id before
            // the id is recorded in info.
            dataHolder.WriteEmbeddedObject(sheet, id, oleObject);
            info.Add(id);
        }
        // MoveToElement returns from the attribute to the element, so the following Read steps
        // into the first child instead of staying among attributes.
        reader.MoveToElement();
        reader.Read();
        // When the first child is not the expected element, info is returned without row data and
        // the reader is left on that child.
        if (reader.LocalName != RecordTableEnumerator.b("",15))
        {
            return info;
        }
        rowData = new RowData();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // A non-element node here, such as whitespace or a comment, is skipped and ends the
            // loop.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                break;
            }
            if (reader.MoveToAttribute(RecordTableEnumerator.b("",15)))
            {
                // int.Parse uses the current culture and throws FormatException on a non-numeric
                // value.
                rowData.SetStart(int.Parse(reader.Value));
            }
            if (reader.MoveToAttribute(RecordTableEnumerator.b("",15)))
            {
                rowData.SetEnd(int.Parse(reader.Value));
            }
            reader.MoveToElement();
            reader.Read();
            // Nested bounds elements are read after the attributes, so their values replace those
            // set from the attributes; the end-named element is checked before the start-named
            // one.
            if (reader.LocalName == RecordTableEnumerator.b("",15))
            {
                rowData.SetEnd(ReadBounds(reader));
            }
            if (reader.LocalName == RecordTableEnumerator.b("",15))
            {
                rowData.SetStart(ReadBounds(reader));
            }
        }
        info.Add(rowData);
        return info;
    }
    /// <summary>
    /// Expects an address with a bracketed 1-based book index before the first '!' and an
    /// optionally quoted sheet name after it, and returns the URL of that extern workbook.
    /// </summary>
    private string ResolveExternalUrl(string address, OleObject oleObject)
    {
        string bookPart;
        string sheetPart;
        int separator;
        separator = address.IndexOf('!');
        // An address with no '!' throws XmlException.
        if (separator < 0)
        {
            throw new XmlException();
        }
        bookPart = address.Substring(0, separator);
        sheetPart = address.Substring(separator + 1, address.Length - separator - 1);
        // For "[2]!'O''Neil'", bookPart "[2]" becomes "2" and sheetPart becomes "O''Neil", then
        // "O'Neil" after the doubled quotes are collapsed.
        if (bookPart[0] == '[' && bookPart[bookPart.Length-1]==']')
        {
            bookPart = bookPart.Substring(1, bookPart.Length - 2);
        }
        else
        {
            throw new XmlException();
        }
        if (sheetPart[0] == '\'' && sheetPart[sheetPart.Length-1]=='\'')
        {
            sheetPart = sheetPart.Substring(1, sheetPart.Length - 2);
        }
        int bookIndex = int.Parse(bookPart);
        sheetPart = sheetPart.Replace("''", "'");
        // The index is 1-based, so "[2]" selects ExternWorkbooks[1].
        XlsExternWorkbook externBook = this.workbook.ExternWorkbooks[bookIndex - 1];
        return externBook.URL;
    }
    /// <summary>
    /// Walks the children of a container element, passing each child with the expected name to
    /// ReadStoredValue with the given partName and skipping all other nodes.
    /// </summary>
    private void ReadCustomContent(XmlReader reader, XlsWorksheet sheet, string partName)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",6));
        }
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",6));
        }
        if (reader.IsEmptyElement)
        {
            // A self-closing container has no children, so one Read moves past it.
            reader.Read();
        }
        else
        {
            reader.Read();
            string localName;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if ((localName = reader.LocalName) != null && localName == RecordTableEnumerator.b("",6))
                    {
                        this.ReadStoredValue(reader, sheet, partName);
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
            // Consumes the container's end tag once the loop stops on it.
            reader.Read();
        }
    }
    /// <summary>
    /// Requires the reader on the expected element with a namespaced id attribute, otherwise
    /// XmlException; the DataHolder loads the worksheet part named by that id and partName, and the
    /// id is returned.
    /// </summary>
    private string ReadStoredValue(XmlReader reader, XlsWorksheet sheet, string partName)
	{
        if (reader == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("",6));
        }
        if (sheet == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("",6));
        }
        if (reader.LocalName != RecordTableEnumerator.b("",6))
        {
            throw new XmlException();
        }
        if (!reader.MoveToAttribute(RecordTableEnumerator.b("",6), RecordTableEnumerator.b("",6)))
        {
            throw new XmlException();
        }
        string id = reader.Value;
        sheet.DataHolder.ReadWorksheetPart(sheet, id, partName);
        // Skip is called from the element rather than the attribute, so the whole element,
        // including any content, is passed over.
        reader.MoveToElement();
        reader.Skip();
        return id;
    }
    /// <summary>
    /// WriteNode copies the current element and its subtree into a UTF-8 stream and advances the
    /// reader past it; after Flush the stream's Position is at the end of the written data.
    /// </summary>
    private void CaptureExtLstStream(XmlReader reader, XlsWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",12));
        }
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",12));
        }
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateXmlWriter(stream, Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        sheet.ExtLstStream = stream;
    }
    /// <summary>
    /// Checks the element name, copies the element's subtree as in CaptureExtLstStream and gives
    /// the stream to the DataHolder instead of the sheet.
    /// </summary>
    private void CaptureDataHolderStream(XmlReader reader, XlsWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",4));
        }
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",4));
        }
        if (reader.LocalName != RecordTableEnumerator.b("",4))
        {
            throw new XmlException();
        }
        SpreadsheetPartWriter dataHolder = sheet.DataHolder;
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateXmlWriter(stream, Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        dataHolder.DataStream(stream);
    }
    /// <summary>
    /// The caller names the content attribute, so one routine serves sheet kinds whose
    /// content-protection attribute differs.
    /// </summary>
    private void ReadSheetProtection(XmlReader reader, XlsWorksheetBase sheet, string contentAttribute)
    {
        SheetProtectionType protection;
        ushort passwordHash;
        bool protectContents;
        string[] attributeNames;
        ProtectionReader flagReader;
        SheetProtectionInfo info = null;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",14));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",14));
        }
        if (reader.LocalName != RecordTableEnumerator.b("",14))
        {
            throw new XmlException();
        }
        protection = SheetProtectionType.None;
        passwordHash = 0;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("",14)))
        {
            // The legacy hash is hexadecimal, so "CC1A" parses to 0xCC1A, which is 52250.
            passwordHash = ushort.Parse(reader.Value, NumberStyles.AllowHexSpecifier);
        }
        protectContents = false;
        if (reader.MoveToAttribute(contentAttribute))
        {
            protectContents = XmlConvert.ToBoolean(reader.Value);
        }
        // Charts use their own attribute list and flag reader; ProtectionTypes and DefaultValues
        // are indexed in step with the chosen list, so they need at least as many entries.
        attributeNames = ProtectionAttributeNames.SheetAttributes;
        flagReader = this.ReadProtectionFlag;
        if (sheet is XlsChart)
        {
            attributeNames = ProtectionAttributeNames.ChartAttributes;
            flagReader = this.ReadChartProtectionFlag;
        }
        int i = 0, count = attributeNames.Length;
        while (i < count)
        {
            // Each call returns the updated bit set, which is fed into the next call, so the flags
            // build up across the loop.
            protection = flagReader(reader, attributeNames[i], ProtectionAttributeNames.ProtectionTypes[i], ProtectionAttributeNames.DefaultValues[i], protection);
            i++;
        }
        info = null;
        // The hash algorithm, base64 hash, base64 salt and spin count are read only when the
        // algorithm attribute is present; the SetProtection overload that takes info is used only
        // in that case.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("",14)))
        {
            info = new SheetProtectionInfo();
            info.AlgorithmName = reader.Value;
            if (reader.MoveToAttribute(RecordTableEnumerator.b("",14)))
            {
                info.HashValue = Convert.FromBase64String(reader.Value);
            }
            if (reader.MoveToAttribute(RecordTableEnumerator.b("",14)))
            {
                info.SaltValue = Convert.FromBase64String(reader.Value);
            }
            if (reader.MoveToAttribute(RecordTableEnumerator.b("",14)))
            {
                info.SpinCount = XmlConvert.ToInt32(reader.Value);
            }
        }
        if (info == null)
        {
            sheet.SetProtection(passwordHash, protection);
        }
        else
        {
            sheet.SetProtection(passwordHash, protection, info);
        }
        sheet.ProtectContents = protectContents;
        // Read moves past a self-closing element; if the element had an explicit end tag, that tag
        // is reached and the second Read passes it.
        reader.Read();
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            reader.Read();
        }
    }
    /// <summary>
    /// Reads consecutive child elements with the expected name, each giving a title, a
    /// space-separated list of range addresses and a security descriptor, and adds one
    /// AllowEditRange per child keyed by its title.
    /// </summary>
    private void ReadAllowEditRanges(XmlReader reader, XlsWorksheet sheet)
    {
        string title = null;
        string rangeText = null;
        string securityDescriptor = null;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",1));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",1));
        }
        if (reader.LocalName != RecordTableEnumerator.b("",1))
        {
            throw new XmlException();
        }
        reader.Read();
        string[] addresses;
        int addressCount;
        CellRange range = null;
        int i;
        while (reader.LocalName == RecordTableEnumerator.b("",1))
        {
            title = null;
            rangeText = null;
            securityDescriptor = null;
            if (reader.MoveToAttribute(RecordTableEnumerator.b("",1)))
            {
                title = reader.Value;
            }
            if (reader.MoveToAttribute(RecordTableEnumerator.b("",1)))
            {
                rangeText = reader.Value;
            }
            if (reader.MoveToAttribute(RecordTableEnumerator.b("",1)))
            {
                securityDescriptor = reader.Value;
            }
            // "A1:B2 D4" yields two addresses: A1:B2 becomes the range and D4 is combined into it.
            addresses = rangeText.Split(new char[]
				{
					' '
				});
			addressCount = addresses.Length;
			if (addressCount > 0)
			{
				range = (CellRange)sheet.Range[addresses[0]];
				i = 1;
				while (i < addressCount)
				{
					range.AddCombinedRange((CellRange)sheet.Range[addresses[i]]);
					i++;
				}
				AllowEditRange editRange = new AllowEditRange(securityDescriptor, range, title);
				sheet.AllowEditRanges.Add(editRange.GetTitle(), editRange);
			}
            // Read from an attribute position moves to the node after the current element, which
            // is the next sibling when the child is self-closing.
            reader.Read();
        }
        // Passes the container's end tag after the last child.
        reader.Read();
    }
    /// <summary>
    /// Reads one boolean attribute, falling back to defaultValue when it is absent, and maps it
    /// onto one bit: true clears flag and false sets it.
    /// </summary>
    private SheetProtectionType ReadProtectionFlag(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
    {
        bool value;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("",5));
        }
        if (attributeName == null || attributeName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("",5));
        }
        value = defaultValue;
        if (reader.MoveToAttribute(attributeName))
        {
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws FormatException
            // on anything else.
            value = XmlConvert.ToBoolean(reader.Value);
        }
        if (value)
        {
            // With protection = A|B and flag = B, a true value yields A, while a false value
            // yields A|B.
            protection = (SheetProtectionType)((int)protection & ~(int)flag);
        }
        else
        {
            protection |= flag;
        }
        return protection;
    }
}
