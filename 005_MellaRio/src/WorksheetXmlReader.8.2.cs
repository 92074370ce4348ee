/*
 * Reads several worksheet sub-elements from an XmlReader positioned on them and stores the results
 * on a worksheet or chart. Most readers check their arguments and the current element's local
 * name, throwing XmlException on a mismatch. They then advance the reader past the element so the
 * caller's loop resumes at the next sibling. Extension content is copied verbatim into a UTF-8
 * MemoryStream through an XmlWriter rather than parsed. Protection reading folds a table of
 * boolean attributes into a SheetProtectionType flag set, and one of two delegates, chosen by
 * whether the sheet is a chart, decides the polarity.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Splits reference at the first '!'. The text before it must be wrapped in square brackets and
    /// holds a one-based index into the workbook's external workbook list. For example,
    /// "[2]!'Data'" yields bookPart "2" and sheetPart "Data", and the method returns the URL of
    /// ExternWorkbooks[1]. int.Parse throws on a non-numeric index.
    /// </summary>
    private string ResolveExternalUrl(string reference, OleObject oleObject)
    {
        string bookPart;
        string sheetPart;
        int separatorIndex;
        separatorIndex = reference.IndexOf('!');
        if (separatorIndex < 0)
        {
            throw new XmlException();
        }
        bookPart = reference.Substring(0, separatorIndex);
        sheetPart = reference.Substring(separatorIndex + 1, reference.Length - separatorIndex - 1);
        if (bookPart[0] != '[')
        {
            throw new XmlException();
        }
        if (bookPart[bookPart.Length - 1] != ']')
        {
            throw new XmlException();
        }
        bookPart = bookPart.Substring(1, bookPart.Length - 2);
        // Apostrophes are stripped only when they appear at both ends of the sheet name.
        if (sheetPart[0] == '\'' && sheetPart[sheetPart.Length - 1] == '\'')
        {
            sheetPart = sheetPart.Substring(1, sheetPart.Length - 2);
        }
        int bookIndex = int.Parse(bookPart);
        sheetPart = sheetPart.Replace(belsarel00.g, belsarel00.g);
        XlsExternWorkbook externWorkbook = this.workbook.ExternWorkbooks[bookIndex - 1];
        return externWorkbook.URL;
    }
    /// <summary>
    /// Walks the children of the current element, passing each child with the matching local name
    /// to ReadSheetAttribute and skipping every other node. The final Read consumes the end tag, or
    /// the element itself when it is empty.
    /// </summary>
    private void ReadOptionalSection(XmlReader reader, XlsWorksheet sheet, string sectionName)
    {
        if (reader == null || sheet == null)
        {
            throw new ArgumentNullException(belsarel00.@as);
        }
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // Both branches advance the reader (ReadSheetAttribute ends with Skip), so the loop
            // always makes progress.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == belsarel00.ixg)
                {
                    this.ReadSheetAttribute(reader, sheet, sectionName);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        reader.Read();
    }
    /// <summary>
    /// Requires the reader on the matching element and requires the attribute to be present. It
    /// passes the attribute value and sectionName to the data holder, then leaves the reader on the
    /// next sibling. The returned value is not used by ReadOptionalSection.
    /// </summary>
    private string ReadSheetAttribute(XmlReader reader, XlsWorksheet sheet, string sectionName)
    {
        string attributeNamespace;
        string attributeName;
        attributeNamespace = belsarel00.j;
        attributeName = belsarel00.j;
        if (reader == null || sheet == null)
        {
            throw new ArgumentException(belsarel00.@as);
        }
        if (reader.LocalName != belsarel00.ixg)
        {
            throw new XmlException();
        }
        if (!(reader.MoveToAttribute(attributeName, attributeNamespace)))
        {
            throw new XmlException();
        }
        string value = reader.Value;
        sheet.DataHolder.uml(sheet, value, sectionName);
        // Returns from the attribute node to its element so that Skip moves past the whole element
        // and its content.
        reader.MoveToElement();
        reader.Skip();
        return value;
    }
    /// <summary>
    /// WriteNode copies the current node and its whole subtree into the stream and advances the
    /// reader past it. The stream is stored on the sheet as raw XML.
    /// </summary>
    private void ReadExtensionList(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null || sheet == null)
        {
            throw new ArgumentNullException(belsarel00.@as);
        }
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.bva(stream, Encoding.UTF8);
        // Passing false means default attributes from a DTD or schema are not written into the
        // copy.
        writer.WriteNode(reader, false);
        writer.Flush();
        sheet.ExtLstStream = stream;
    }
    /// <summary>
    /// Uses the same verbatim copy as ReadExtensionList, but first requires the matching element
    /// name and hands the stream to the data holder instead of the sheet.
    /// </summary>
    private void ReadDataHolderStream(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null || sheet == null)
        {
            throw new ArgumentNullException(belsarel00.@as);
        }
        if (reader.LocalName != belsarel00.irk)
        {
            throw new XmlException();
        }
        WorksheetDataHolder dataHolder = sheet.DataHolder;
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.bva(stream, Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        dataHolder.uml(stream);
    }
    /// <summary>
    /// The password attribute is parsed as a hexadecimal ushort, so "CC1A" becomes 52250.
    /// contentAttribute names the attribute whose boolean sets ProtectContents, which lets the
    /// caller choose it.
    /// </summary>
    private void ReadSheetProtection(XmlReader reader, XlsWorksheetBase sheet, string contentAttribute)
    {
        SheetProtectionType protection;
        ushort password;
        bool isProtected;
        string[] attributes;
        ProtectionReader applyFlag;
        int i;
        int count;
        SheetProtectionData protectionData;
        if (reader == null)
        {
            throw new ArgumentNullException(belsarel00.@as);
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(belsarel00.@as);
        }
        if (reader.LocalName != belsarel00.kzo)
        {
            throw new XmlException();
        }
        protection = SheetProtectionType.None;
        password = 0;
        if (reader.MoveToAttribute(belsarel00.agn))
        {
            string passwordHex = reader.Value;
            password = ushort.Parse(passwordHex, NumberStyles.AllowHexSpecifier);
        }
        isProtected = false;
        if (reader.MoveToAttribute(contentAttribute))
        {
            isProtected = XmlConvert.ToBoolean(reader.Value);
        }
        // Worksheets and charts use different attribute tables and opposite polarity. ktg and kth
        // are indexed in parallel with whichever attribute table is chosen, so they need at least
        // as many entries.
        attributes = ProtectionTables.ktf;
        applyFlag = this.ApplyProtectionFlag;
        if (sheet is XlsChart)
        {
            attributes = ProtectionTables.ktd;
            applyFlag = this.ApplyInvertedProtectionFlag;
        }
        for (i = 0, count = attributes.Length; i < count; ++i)
        {
            protection = applyFlag(reader, attributes[i], ProtectionTables.ktg[i], ProtectionTables.kth[i], protection);
        }
        protectionData = null;
        // The extra protection data is built only when this first attribute exists, and the
        // remaining three attributes are optional. Convert.FromBase64String throws FormatException
        // on malformed input.
        if (reader.MoveToAttribute(belsarel00.ase))
        {
            protectionData = new SheetProtectionData();
            protectionData.apuw = reader.Value;
            if (reader.MoveToAttribute(belsarel00.kzangb))
            {
                protectionData.apux = Convert.FromBase64String(reader.Value);
            }
            if (reader.MoveToAttribute(belsarel00.kzangc))
            {
                protectionData.apuy = Convert.FromBase64String(reader.Value);
            }
            if (reader.MoveToAttribute(belsarel00.kzp))
            {
                protectionData.apuz = XmlConvert.ToInt32(reader.Value);
            }
        }
        // Chooses the overload according to whether any protection data was read.
        if (protectionData == null)
        {
            sheet.bpm(password, protection);
        }
        else
        {
            sheet.bpm(password, protection, protectionData);
        }
        sheet.ProtectContents = isProtected;
        // Moves off the element and, when the next node is an end tag, consumes that too, which
        // covers a start and end pair with no content.
        reader.Read();
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            reader.Read();
        }
    }
    /// <summary>
    /// Reads consecutive children with the matching local name, each carrying optional password,
    /// reference and title attributes. The reference is a space-separated list, so "A1:B2 D4" gives
    /// A1:B2 combined with D4. Each range is added to AllowEditRanges under the key from esl(). The
    /// loop stops at the first node with another name, and the last Read consumes it.
    /// </summary>
    private void ReadAllowEditRanges(XmlReader reader, XlsWorksheet sheet)
    {
        string password;
        string reference;
        string title;
        if (reader == null)
        {
            throw new ArgumentNullException(belsarel00.@as);
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(belsarel00.@as);
        }
        if (reader.LocalName != belsarel00.agi)
        {
            throw new XmlException();
        }
        reader.Read();
        while (reader.LocalName == belsarel00.error)
        {
            // These are reset for every child so that values from a previous range never carry
            // over.
            password = null;
            reference = null;
            title = null;
            if (reader.MoveToAttribute(belsarel00.akn))
            {
                password = reader.Value;
            }
            if (reader.MoveToAttribute(belsarel00.akm))
            {
                reference = reader.Value;
            }
            if (reader.MoveToAttribute(belsarel00.ako))
            {
                title = reader.Value;
            }
            string[] parts = reference.Split(' ');
            int partCount = parts.Length;
            if (partCount > 0)
            {
                CellRange range = (CellRange)(object)sheet.Range[parts[0]];
                for (int index = 1; index < partCount; index++)
                {
                    range.AddCombinedRange((CellRange)(object)sheet.Range[parts[index]]);
                }
                var editRange = new AllowEditRange(title, range, password);
                sheet.AllowEditRanges.Add(editRange.esl(), editRange);
            }
            reader.Read();
        }
        reader.Read();
    }
    /// <summary>
    /// When the attribute is true, or defaultValue when it is missing, the flag is cleared; when it
    /// is false, the flag is set. For example, attribute value "0" sets the flag in the result.
    /// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws FormatException
    /// otherwise.
    /// </summary>
    private SheetProtectionType ApplyProtectionFlag(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(belsarel00.@as);
        }
        if (attributeName == null || attributeName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(belsarel00.@as);
        }
        bool value = defaultValue;
        if (reader.MoveToAttribute(attributeName))
        {
            value = XmlConvert.ToBoolean(reader.Value);
        }
        if (value)
        {
            protection &= ~flag;
        }
        else
        {
            protection |= flag;
        }
        return protection;
    }
    /// <summary>
    /// Mirror of ApplyProtectionFlag used for charts: a true value sets the flag and a false value
    /// clears it.
    /// </summary>
    private SheetProtectionType ApplyInvertedProtectionFlag(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(belsarel00.@as);
        }
        if (attributeName == null || attributeName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(belsarel00.@as);
        }
        bool value = defaultValue;
        if (reader.MoveToAttribute(attributeName))
        {
            value = XmlConvert.ToBoolean(reader.Value);
        }
        if (value)
        {
            protection |= flag;
        }
        else
        {
            protection &= ~flag;
        }
        return protection;
    }
    /// <summary>
    /// Requires the matching element and calls ReadIgnoredErrors for each child element with the
    /// matching name, relying on it to advance the reader past that child. Other nodes are advanced
    /// with Read rather than Skip, so the loop steps into their content. The final Read moves past
    /// the closing tag or the empty element.
    /// </summary>
    private void ReadWorksheetExtensions(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null || sheet == null)
        {
            throw new ArgumentNullException(belsarel00.@as);
        }
        if (reader.LocalName != belsarel00.ixh)
        {
            throw new XmlException();
        }
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == belsarel00.ixi)
                {
                    ReadIgnoredErrors(reader, sheet);
                }
                else
                {
                    reader.Read();
                }
            }
        }
        reader.Read();
    }
}
