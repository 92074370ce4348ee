/*
 * Reads several worksheet sub-elements from an XmlReader that sits on their start tag and stores
 * the results on the sheet. These cover protection settings, ignored-error ranges, custom
 * properties loaded through relationships, header/footer shapes, relation-linked sheet data, and a
 * raw copy of one node placed in the sheet's data holder. Each reader method first checks its
 * arguments and the reader's current local name, then reads attributes. Most end by moving the
 * reader beyond the element they handled, so a caller's loop can continue with the next node.
 * Protection parsing uses a delegate to pick one of two flag readers, depending on whether the
 * sheet is a chart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlParser
{
    /// <summary>
    /// Copies the current element and all its children into an in-memory UTF-8 XML stream, then
    /// passes that stream to the sheet's data holder through aqsx. WriteNode with defattr false
    /// copies only the attributes actually present, and it advances the reader past the element's
    /// end.
    /// </summary>
    private void WriteNodeToDataHolder(XmlReader xmlReader, XlsWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 0));
        }
        if (xmlReader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 0));
        }
        // The reader must be on the expected start element; any other node raises XmlException
        // before anything is written.
        if (xmlReader.LocalName != FilePassRecord.b("", 0))
        {
            throw new XmlException();
        }
        ChartDataHolder dataHolder = sheet.DataHolder;
        MemoryStream stream = new MemoryStream();
        XmlWriter xmlWriter = UtilityMethods.cjq(stream, Encoding.UTF8);
        xmlWriter.WriteNode(xmlReader, false);
        // Flush pushes buffered writer output into the MemoryStream; without it the stream handed
        // on could be incomplete.
        xmlWriter.Flush();
        dataHolder.aqsx(stream);
    }

    /// <summary>
    /// Reads the protection element: an optional hex password hash, a contents flag whose attribute
    /// name the caller supplies, and a set of per-feature flags combined into a SheetProtectionType
    /// mask.
    /// </summary>
    private void ReadSheetProtection(XmlReader xmlReader, XlsWorksheetBase sheet, string contentsAttributeName)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 5));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 5));
        }
        if (xmlReader.LocalName != FilePassRecord.b("", 5))
        {
            throw new XmlException();
        }
        SheetProtectionType protections = SheetProtectionType.None;
        ushort password = 0;
        if (xmlReader.MoveToAttribute(FilePassRecord.b("", 5)))
        {
            string text = xmlReader.Value;
            // The value is hex text parsed as an unsigned 16-bit number, so "CC1A" gives 52250. A
            // value above FFFF throws OverflowException, and non-hex text throws FormatException.
            // If the attribute is absent, the password stays 0.
            password = ushort.Parse(text, NumberStyles.AllowHexSpecifier);
        }
        bool protectContents = false;
        if (xmlReader.MoveToAttribute(contentsAttributeName))
        {
            protectContents = XmlConvert.ToBoolean(xmlReader.Value);
        }
        // Worksheets and charts use different attribute name tables and opposite flag meanings:
        // for a worksheet a true attribute clears the protection bit, while for a chart it sets
        // it.
        string[] attributeNames = ProtectionAttributeNames.npa;
        ProtectionFlagReader readFlag = new ProtectionFlagReader(this.ReadProtectionFlagInverted);
        if (sheet is XlsChart)
        {
            attributeNames = ProtectionAttributeNames.noy;
            readFlag = new ProtectionFlagReader(this.ReadProtectionFlag);
        }
        int i = 0;
        int length = attributeNames.Length;
        while (i < length)
        {
            // The name table is indexed in parallel with npb (the bit to change) and npc (the
            // default when the attribute is missing), so both must be at least as long as the
            // chosen name table. Each call folds one attribute into the running mask.
            protections = readFlag(xmlReader, attributeNames[i], ProtectionAttributeNames.npb[i], ProtectionAttributeNames.npc[i], protections);
            i++;
        }
        sheet.bld(password, protections);
        sheet.ProtectContents = protectContents;
        // The reader may be on an attribute or still on the element; Read moves on to the
        // following node either way.
        xmlReader.Read();
    }

    /// <summary>
    /// The attribute value decides, or attrFlag when the attribute is missing. True removes the
    /// origValue bits from the mask and false adds them, so an attribute reading "1" clears its bit
    /// even if it was set before. XmlConvert.ToBoolean accepts true, false, 1 and 0, and throws
    /// FormatException for anything else.
    /// </summary>
    private SheetProtectionType ReadProtectionFlagInverted(XmlReader xmlReader, string attrName, SheetProtectionType origValue, bool attrFlag, SheetProtectionType protections)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 0));
        }
        if (attrName == null || attrName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(FilePassRecord.b("", 0));
        }
        bool flag = attrFlag;
        if (xmlReader.MoveToAttribute(attrName))
        {
            flag = XmlConvert.ToBoolean(xmlReader.Value);
        }
        if (flag)
        {
            protections &= ~origValue;
        }
        else
        {
            protections |= origValue;
        }
        return protections;
    }

    /// <summary>
    /// Same steps as the inverted reader but with the direct meaning: true sets the origValue bits
    /// and false clears them.
    /// </summary>
    private SheetProtectionType ReadProtectionFlag(XmlReader xmlReader, string attrName, SheetProtectionType origValue, bool attrFlag, SheetProtectionType protections)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 1));
        }
        if (attrName == null || attrName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(FilePassRecord.b("", 1));
        }
        bool flag = attrFlag;
        if (xmlReader.MoveToAttribute(attrName))
        {
            flag = XmlConvert.ToBoolean(xmlReader.Value);
        }
        if (flag)
        {
            protections |= origValue;
        }
        else
        {
            protections &= ~origValue;
        }
        return protections;
    }

    /// <summary>
    /// Walks the container's children, passes each matching child element to
    /// ReadIgnoredErrorAttributes, and steps over other nodes one Read at a time. The loop stops at
    /// the container's end tag. The final Read moves past that end tag, or past the element itself
    /// when it is empty.
    /// </summary>
    private void ReadIgnoredErrorsElement(XmlReader xmlReader, XlsWorksheet worksheet)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 2));
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 2));
        }
        if (xmlReader.LocalName != FilePassRecord.b("", 2))
        {
            throw new XmlException();
        }
        if (!xmlReader.IsEmptyElement)
        {
            xmlReader.Read();
            while (xmlReader.NodeType != XmlNodeType.EndElement)
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == FilePassRecord.b("", 2))
                {
                    this.ReadIgnoredErrorAttributes(xmlReader, worksheet);
                }
                else
                {
                    xmlReader.Read();
                }
            }
        }
        xmlReader.Read();
    }

    /// <summary>
    /// Builds one ignored-error entry. One named attribute holds the cell references, and every
    /// other attribute whose value is true is mapped by its local name to a flag that is OR-ed into
    /// the mask.
    /// </summary>
    private void ReadIgnoredErrorAttributes(XmlReader xmlReader, XlsWorksheet worksheet)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 3));
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 3));
        }
        if (xmlReader.LocalName != FilePassRecord.b("", 3))
        {
            throw new XmlException();
        }
        IgnoreErrorType ignoreErrors = IgnoreErrorType.None;
        string text = null;
        int i = 0;
        int attributeCount = xmlReader.AttributeCount;
        while (i < attributeCount)
        {
            xmlReader.MoveToAttribute(i);
            if (xmlReader.LocalName == FilePassRecord.b("", 3))
            {
                text = xmlReader.Value;
            }
            else if (XmlConvert.ToBoolean(xmlReader.Value))
            {
                // nmx and nmu are parallel tables: the position of the attribute name in nmx
                // selects the flag in nmu. Unknown names give -1 and are ignored.
                int index = Array.IndexOf<string>(CellTypes.nmx, xmlReader.LocalName);
                if (index >= 0)
                {
                    ignoreErrors |= CellTypes.nmu[index];
                }
            }
            i++;
        }
        // The reference attribute is required; without it no range can be built, so the entry is
        // rejected.
        if (text == null)
        {
            throw new XmlException();
        }
        this.ApplyIgnoredErrorRanges(text, ignoreErrors, worksheet);
        // MoveToElement returns from the last attribute to the element, so Read advances to the
        // next node.
        xmlReader.MoveToElement();
        xmlReader.Read();
    }

    /// <summary>
    /// Creates one IgnoredErrorRange carrying the shared flag mask, adds one rectangle per
    /// reference, then passes the range to the worksheet's error indicators.
    /// </summary>
    private void ApplyIgnoredErrorRanges(string ignoredErrorsFlags, IgnoreErrorType ignoreErrors, XlsWorksheet worksheet)
    {
        IgnoredErrorRange errorRange = new IgnoredErrorRange(ignoreErrors);
        // Splitting on single spaces yields empty entries for doubled, leading or trailing spaces,
        // and each entry goes to kkw unchanged.
        string[] refsStrs = ignoredErrorsFlags.Split(new char[]
        {
            ' '
        });
        IWorkbook workbook = worksheet.Workbook;
        int i = 0;
        int num = refsStrs.Length;
        while (i < num)
        {
            int firstRow;
            int firstColumn;
            int lastRow;
            int lastColumn;
            CellIndexHelper.kkw(refsStrs[i], workbook, out firstRow, out firstColumn, out lastRow, out lastColumn);
            // kkw yields 1-based rows and columns, and the rectangle uses 0-based values, with X
            // as the column and Y as the row. For example, row 2, column 3 to row 5, column 4
            // gives FromLTRB(2, 1, 3, 4).
            Rectangle range = Rectangle.FromLTRB(firstColumn - 1, firstRow - 1, lastColumn - 1, lastRow - 1);
            errorRange.ygm(range);
            i++;
        }
        worksheet.ErrorIndicators.nry(errorRange);
    }

    /// <summary>
    /// Reads each matching custom property child and skips any other node together with its
    /// subtree. The final Read moves past the end tag, or past the element itself when it is empty.
    /// </summary>
    private void ReadCustomPropertiesSection(XmlReader xmlReader, XlsWorksheet worksheet)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 1));
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 1));
        }
        if (xmlReader.LocalName != FilePassRecord.b("", 1))
        {
            throw new XmlException();
        }
        if (!xmlReader.IsEmptyElement)
        {
            xmlReader.Read();
            while (xmlReader.NodeType != XmlNodeType.EndElement)
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == FilePassRecord.b("", 1))
                {
                    this.ReadCustomProperty(xmlReader, worksheet);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
        }
        xmlReader.Read();
    }

    /// <summary>
    /// Both the name attribute and the namespaced relationship attribute are required. A property
    /// with that name is added, and its value is the text of the related part.
    /// </summary>
    private void ReadCustomProperty(XmlReader xmlReader, XlsWorksheet worksheet)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 5));
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 5));
        }
        if (xmlReader.LocalName != FilePassRecord.b("", 5))
        {
            throw new XmlException();
        }
        if (!xmlReader.MoveToAttribute(FilePassRecord.b("", 5)))
        {
            throw new XmlException();
        }
        string name = xmlReader.Value;
        if (!xmlReader.MoveToAttribute(FilePassRecord.b("", 5), FilePassRecord.b("", 5)))
        {
            throw new XmlException();
        }
        string relationId = xmlReader.Value;
        IWorksheetCustomProperties customProperties = worksheet.CustomProperties;
        ICustomProperty property = customProperties.Add(name);
        property.Value = this.ReadRelationContent(relationId, worksheet.DataHolder);
        xmlReader.MoveToElement();
        // Returning to the element before Skip makes the reader jump past the whole element,
        // including any children.
        xmlReader.Skip();
    }

    /// <summary>
    /// Text with the prefix tested here goes through ToInt32; anything else goes through ToUInt32
    /// and is cast. Values above int.MaxValue therefore wrap to negatives, so "4294967295" becomes
    /// -1.
    /// </summary>
    private static int ParseIntegerValue(string value)
    {
        if (value.StartsWith(FilePassRecord.b("", 12)))
        {
            return XmlConvert.ToInt32(value);
        }
        return (int)XmlConvert.ToUInt32(value);
    }

    /// <summary>
    /// Looks up the relationship first, then removes the id from the holder's collection. The
    /// current part's path is cut to its directory and given forward slashes before mym resolves
    /// the relation against it, and the returned bytes are decoded as UTF-16.
    /// </summary>
    private string ReadRelationContent(string relationId, ChartDataHolder dataHolder)
    {
        RelationsCollection relations = dataHolder.aqsp();
        RelationEntry relation = relations[relationId];
        relations.Remove(relationId);
        string path = dataHolder.aqsj().adrr();
        path = Path.GetDirectoryName(path);
        path = path.Replace('\\', '/');
        byte[] data = dataHolder.aqsi().mym(relation, path, true);
        return Encoding.Unicode.GetString(data, 0, data.Length);
    }

    /// <summary>
    /// Static, so the relations collection comes from the caller rather than from the sheet. The
    /// required relationship attribute supplies the id under which the data holder loads shapes
    /// into the sheet's header/footer collection.
    /// </summary>
    internal static void ReadHeaderFooterShapes(XmlReader xmlReader, XlsWorksheetBase sheet, RelationsCollection relations)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 15));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 15));
        }
        if (xmlReader.LocalName != FilePassRecord.b("", 15))
        {
            throw new XmlException(FilePassRecord.b("", 15));
        }
        if (!xmlReader.MoveToAttribute(FilePassRecord.b("", 15), FilePassRecord.b("", 15)))
        {
            throw new XmlException(FilePassRecord.b("", 15));
        }
        string relationId = xmlReader.Value;
        ChartDataHolder dataHolder = sheet.DataHolder;
        // The id is passed to aqsv before aqsk loads the shapes.
        dataHolder.aqsv(relationId);
        dataHolder.aqsk((ShapeCollectionBase)sheet.HeaderFooterShapes, relationId, relations);
        xmlReader.MoveToElement();
        xmlReader.Skip();
    }

    /// <summary>
    /// Follows the same pattern for relation-linked sheet data. aqsk reads the related content into
    /// the worksheet and the supplied items dictionary, and only afterwards is the id passed to
    /// aqsy.
    /// </summary>
    private void ReadSheetDataEntries(XmlReader xmlReader, XlsWorksheet worksheet, Dictionary<string, object> items)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 5));
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 5));
        }
        if (xmlReader.LocalName != FilePassRecord.b("", 5))
        {
            throw new XmlException(FilePassRecord.b("", 5));
        }
        if (!xmlReader.MoveToAttribute(FilePassRecord.b("", 5), FilePassRecord.b("", 5)))
        {
            throw new XmlException(FilePassRecord.b("", 5));
        }
        string relationId = xmlReader.Value;
        ChartDataHolder dataHolder = worksheet.DataHolder;
        dataHolder.aqsk(worksheet, relationId, items);
        dataHolder.aqsy(relationId);
        xmlReader.MoveToElement();
        xmlReader.Skip();
    }
}
