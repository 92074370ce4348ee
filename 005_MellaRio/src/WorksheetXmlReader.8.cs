/*
 * Reads sheet-level XML parts (custom key/value entries, extension lists, the data holder block,
 * protection settings, allow-edit ranges and protected ranges) from a forward-only XmlReader into
 * a worksheet or chart object. Each reader checks its arguments, usually checks the current
 * element's local name, and consumes its element so the caller's loop resumes at the next sibling.
 * The extLst and data-holder parts are not parsed; their subtrees are copied as UTF-8 XML into a
 * MemoryStream. Protection reading builds a SheetProtectionType bit set from parallel attribute,
 * flag and default tables, and charts read the flags with the opposite polarity from worksheets.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Walks the children of the current element, passing each matching child element and the given
    /// key to ReadSheetKeyValue and skipping every other child with its subtree.
    /// </summary>
    private void ReadCustomSheetEntry(XmlReader reader, XlsWorksheet sheet, string key)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("네쐳그", 13));
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("네쐳그", 13));

        // A self-closing element has no end tag, so one Read is enough to move past it.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("네쐳그", 13))
                ReadSheetKeyValue(reader, sheet, key);
            else
                reader.Skip();
        }
        // Consumes the parent's end tag that ended the loop, leaving the reader on the following
        // node.
        reader.Read();
    }

    /// <summary>
    /// Reads one namespaced attribute from the current element, hands it with the sheet and key to
    /// the sheet's DataHolder, and returns the same string.
    /// </summary>
    private string ReadSheetKeyValue(XmlReader reader, XlsWorksheet sheet, string key)
    {
        if (reader == null)
            throw new ArgumentException(RecordTableEnumerator.b("냣넕네넓낶냣넅넞네", 17));
        if (sheet == null)
            throw new ArgumentException(RecordTableEnumerator.b("냣넕네넓낶냣넅넞네", 17));
        if (reader.LocalName != RecordTableEnumerator.b("냣넕네넓낶냣넅넞네", 17))
            throw new XmlException();
        if (!reader.MoveToAttribute(RecordTableEnumerator.b("냣넕네넓낶냣넅넞네", 17), RecordTableEnumerator.b("냣넕네넓낶냣넅넞네", 17)))
            throw new XmlException();

        string value = reader.Value;
        sheet.DataHolder.uxb(sheet, value, key);
        // Skip acts on the node the reader is positioned on, so the reader must be moved back from
        // the attribute to the owning element before the whole element is skipped.
        reader.MoveToElement();
        reader.Skip();
        return value;
    }

    /// <summary>
    /// Copies the current node and its entire subtree as UTF-8 XML into a new stream stored on the
    /// sheet.
    /// </summary>
    private void ReadExtLstStream(XmlReader reader, XlsWorksheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("냣넅넞네넅낸넂낱낤낶", 7));
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("냣넅넞네넅낸넂낱낤낶", 7));

        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.buc(stream, System.Text.Encoding.UTF8);
        // WriteNode advances the reader past the copied subtree, so no separate Skip is needed;
        // passing false leaves out default attributes.
        writer.WriteNode(reader, false);
        writer.Flush();
        sheet.ExtLstStream = stream;
    }

    /// <summary>
    /// Copies the whole current element as UTF-8 XML and passes the resulting stream to the sheet's
    /// DataHolder.
    /// </summary>
    private void ReadDataHolderStream(XmlReader reader, XlsWorksheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("넞넋넔넋넚냡넞넇넔넜넙뉯", 11));
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("넞넋넔넋넚냡넞넇넔넜넙뉯", 11));
        if (reader.LocalName != RecordTableEnumerator.b("넞넋넔넋넚냡넞넇넔넜넙뉯", 11))
            throw new XmlException();

        WorksheetDataHolder dataHolder = sheet.DataHolder;
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.buc(stream, System.Text.Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        dataHolder.uxb(stream);
    }

    /// <summary>
    /// Reads a protection element into a password hash, a protection flag set, an optional block of
    /// extended hash data and a content-protection flag, then applies them to the sheet or chart.
    /// </summary>
    private void ReadSheetProtection(XmlReader reader, XlsWorksheetBase sheet, string contentAttribute)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("놜놇놂녹놓녨", 11));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("놜놇놂녹놓녨", 11));
        if (reader.LocalName != RecordTableEnumerator.b("놜놇놂녹놓녨", 11))
            throw new XmlException();

        SheetProtectionType protection = SheetProtectionType.None;
        ushort password = 0;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("놜놇놂녹놓녨", 11)))
        {
            string passwordText = reader.Value;
            // The password attribute is parsed as hexadecimal, so "CC1A" gives 0xCC1A = 52250;
            // text above FFFF makes Parse throw OverflowException.
            password = ushort.Parse(passwordText, NumberStyles.AllowHexSpecifier);
        }

        bool protectContents = false;
        if (reader.MoveToAttribute(contentAttribute))
            protectContents = XmlConvert.ToBoolean(reader.Value);

        // Entry i of the name table is paired with flag lbd[i] and default lbe[i], so those tables
        // must be at least as long as whichever name table is chosen.
        string[] attributeNames = AttributeNameTables.lbc;
        ElementReaderDelegate readFlag = new ElementReaderDelegate(ReadProtectionFlag);
        // Charts use a different name table and the reader that sets a flag when its attribute is
        // true, while worksheets clear it.
        if (sheet is XlsChart)
        {
            attributeNames = AttributeNameTables.lba;
            readFlag = new ElementReaderDelegate(ReadProtectionFlagAttribute);
        }

        for (int i = 0; i < attributeNames.Length; i++)
            protection = readFlag(reader, attributeNames[i], AttributeNameTables.lbd[i], AttributeNameTables.lbe[i], protection);

        ExtendedStyle extendedInfo = null;
        // The extended info object is created only when this first attribute exists; each later
        // attribute fills its field only if present.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("놜놇놂녹놓녨", 11)))
        {
            extendedInfo = new ExtendedStyle();
            extendedInfo.arbw = reader.Value;
            if (reader.MoveToAttribute(RecordTableEnumerator.b("놜놇놂녹놓녨", 11)))
                extendedInfo.arbx = Convert.FromBase64String(reader.Value);
            if (reader.MoveToAttribute(RecordTableEnumerator.b("놜놇놂녹놓녨", 11)))
                extendedInfo.arby = Convert.FromBase64String(reader.Value);
            if (reader.MoveToAttribute(RecordTableEnumerator.b("놜놇놂녹놓녨", 11)))
                extendedInfo.arbz = XmlConvert.ToInt32(reader.Value);
        }

        // The overload of bog is chosen by whether extended data was found.
        if (extendedInfo == null)
            sheet.bog(password, protection);
        else
            sheet.bog(password, protection, extendedInfo);

        sheet.ProtectContents = protectContents;
        // Moves off the element; for a non-empty element the reader then sits on its end tag, and
        // the second Read consumes it.
        reader.Read();
        if (reader.NodeType == XmlNodeType.EndElement)
            reader.Read();
    }

    /// <summary>
    /// Reads each allow-edit child into an AllowEditRange that is built from its optional password,
    /// space-separated cell references and name.
    /// </summary>
    private void ReadAllowEditRanges(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("낢넆넊넊넌눣낢넋너넠", 3));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("낢넆넊넊넌눣낢넋너넠", 3));
        if (reader.LocalName != RecordTableEnumerator.b("낢넆넊넊넌눣낢넋너넠", 3))
            throw new XmlException();

        reader.Read();
        while (reader.LocalName == RecordTableEnumerator.b("낢넆넊넊넌눣낢넋너넠", 3))
        {
            string password = null;
            string references = null;
            string name = null;
            if (reader.MoveToAttribute(RecordTableEnumerator.b("낢넆넊넊넌눣낢넋너넠", 3)))
                password = reader.Value;
            if (reader.MoveToAttribute(RecordTableEnumerator.b("낢넆넊넊넌눣낢넋너넠", 3)))
                references = reader.Value;
            if (reader.MoveToAttribute(RecordTableEnumerator.b("낢넆넊넊넌눣낢넋너넠", 3)))
                name = reader.Value;

            // For example, the references "A1:B2 D4" yield a range for A1:B2 with D4 added to it
            // as a combined range.
            string[] addresses = references.Split(' ');
            int count = addresses.Length;
            if (count > 0)
            {
                CellRange range = (CellRange)sheet.Range[addresses[0]];
                for (int i = 1; i < count; i++)
                    range.AddCombinedRange((CellRange)sheet.Range[addresses[i]]);

                AllowEditRange editRange = new AllowEditRange(name, range, password);
                // The range is stored under the key returned by euk on the new object.
                sheet.AllowEditRanges.Add(editRange.euk(), editRange);
            }
            reader.Read();
        }
        // Consumes the node that ended the loop.
        reader.Read();
    }

    /// <summary>
    /// Clears the flag when the attribute is true and sets it when false; when the attribute is
    /// absent, the table's default takes its place. For example, with protection None and the
    /// attribute "1", the result stays None, while "0" adds the flag.
    /// </summary>
    private SheetProtectionType ReadProtectionFlag(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("냣넅넊넕넝냣넘넕넠", 16));
        if (attributeName == null || attributeName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("냣넅넊넕넝냣넘넕넠", 16));

        bool value = defaultValue;
        if (reader.MoveToAttribute(attributeName))
            value = XmlConvert.ToBoolean(reader.Value);

        if (value)
            protection = (SheetProtectionType)((int)protection & ~(int)flag);
        else
            protection |= flag;
        return protection;
    }

    /// <summary>
    /// Works like ReadProtectionFlag with the opposite polarity: a true attribute or default sets
    /// the flag and false clears it.
    /// </summary>
    private SheetProtectionType ReadProtectionFlagAttribute(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("냣넊넑녈", 8));
        if (attributeName == null || attributeName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("냣넊넑녈", 8));

        bool value = defaultValue;
        if (reader.MoveToAttribute(attributeName))
            value = XmlConvert.ToBoolean(reader.Value);

        if (value)
            protection |= flag;
        else
            protection = (SheetProtectionType)((int)protection & ~(int)flag);
        return protection;
    }

    /// <summary>
    /// Loops over the children of the current element, passing each matching child element with the
    /// sheet to ReadIgnoredErrors, until an end tag is reached.
    /// </summary>
    private void ReadProtectedRanges(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("넟넉넢넑넗넟넙넢넞", 0));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("넟넉넢넑넗넟넙넢넞", 0));
        if (reader.LocalName != RecordTableEnumerator.b("넟넉넢넑넗넟넙넢넞", 0))
            throw new XmlException();

        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("넟넉넢넑넗넟넙넢넞", 0))
                ReadIgnoredErrors(reader, sheet);
            else
                reader.Read();
        }
        // Consumes the end tag that stopped the loop.
        reader.Read();
    }
}
