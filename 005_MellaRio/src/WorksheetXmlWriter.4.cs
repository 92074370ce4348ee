/*
 * Serializes the worksheet-level XML parts that surround and follow the cell data: the extension
 * list (merging freshly written sparkline groups into any stored extension XML), the
 * sheet-protection element, and the allow-edit-ranges element. It also has static helpers that
 * open two nested elements and one that closes two. The protection writer picks an attribute-name
 * table, a default table and a per-flag writer delegate according to whether the sheet is a chart,
 * and then loops over a shared flag table in index order. XML output goes straight to the caller's
 * XmlWriter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;
using MellaRio;
using System.IO;


internal partial class WorksheetXmlWriter
{
    private void WriteExtLst(XmlWriter writer, XlsWorksheet worksheet)
    {
        int key = 5;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        // Sparkline groups are written only for the 2010, 2013 and 2016 versions, and only when at
        // least one group exists; otherwise sparklineDocument stays null and any stored sparkline
        // node is dropped further down.
        MemoryStream sparklineStream = null;
        XmlDocument sparklineDocument = null;
        bool supportsSparklines = worksheet.Version == ExcelVersion.Version2010
            || worksheet.Version == ExcelVersion.Version2013
            || worksheet.Version == ExcelVersion.Version2016;
        if (supportsSparklines && worksheet.SparklineGroups.Count > 0)
        {
            sparklineStream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            // The UTF8Encoding(false) setting writes no byte-order mark, so the buffer holds plain
            // UTF-8 XML that XmlDocument.Load can parse back.
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;
            using (XmlWriter sparklineWriter = XmlWriter.Create(sparklineStream, settings))
            {
                SparklineGroupsWriter sparklineGroupsWriter = new SparklineGroupsWriter(aibg);
                sparklineGroupsWriter.aibt(sparklineWriter, worksheet);
                // Flushing before checking Length makes sure the buffered output has reached the
                // stream; a group writer that emits nothing leaves Length at 0, and no document is
                // loaded.
                sparklineWriter.Flush();
                if (sparklineStream.Length > 0)
                {
                    sparklineDocument = new XmlDocument();
                    // The stream was left at its end after writing, so it must be rewound before
                    // Load reads it.
                    sparklineStream.Position = 0;
                    sparklineDocument.Load(sparklineStream);
                }
            }
        }

        Stream extLstStream = worksheet.ExtLstStream;
        // With no stored extension XML, a wrapper element is created only when there is sparkline
        // content. With neither, nothing at all is written.
        if (extLstStream == null)
        {
            if (sparklineDocument != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                writer.WriteNode(sparklineDocument.DocumentElement.CreateNavigator(), false);
                writer.WriteEndElement();
            }
            return;
        }

        // The stored stream may have been read before, so it is rewound before it is parsed into a
        // document that can be edited.
        extLstStream.Position = 0;
        XmlReader reader = UtilityMethods.bwe(extLstStream);
        XmlDocument extLstDocument = new XmlDocument();
        extLstDocument.Load(reader);
        XmlElement root = extLstDocument.DocumentElement;
        XmlNode existingNode = null;
        // Each top-level ext element is searched for a matching child. The inner break stops only
        // that element's search, so if several ext elements match, the match found last is kept.
        foreach (XmlNode extNode in root.ChildNodes)
        {
            if (extNode.LocalName == RecordTableEnumerator.b("", key))
            {
                foreach (XmlNode child in extNode.ChildNodes)
                {
                    if (child.LocalName == RecordTableEnumerator.b("", key))
                    {
                        existingNode = child;
                        break;
                    }
                }
            }
        }

        // Three cases: no stored node means the new sparkline root is appended; a stored node but
        // no new content means the stale node is removed; both means the whole ext element that
        // holds the stored node is replaced by the imported sparkline root.
        if (existingNode == null)
        {
            if (sparklineDocument != null)
            {
                root.AppendChild(extLstDocument.ImportNode(sparklineDocument.DocumentElement, true));
            }
        }
        else if (sparklineDocument == null)
        {
            existingNode.ParentNode.RemoveChild(existingNode);
        }
        else
        {
            root.ReplaceChild(extLstDocument.ImportNode(sparklineDocument.DocumentElement, true), existingNode.ParentNode);
        }

        // The merged document is copied through a navigator with default attributes excluded
        // (false), so only attributes that are actually present are emitted.
        writer.WriteNode(extLstDocument.DocumentElement.CreateNavigator(), false);
        writer.Flush();
    }

    /// <summary>
    /// Closes two elements, matching the two start elements opened by WriteOpeningTags or
    /// WriteSheetPrefix.
    /// </summary>
    public static void WriteClosingTags(XmlWriter writer)
    {
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens two nested elements and writes two attributes on the inner one; WriteClosingTags must
    /// be called afterwards to balance them.
    /// </summary>
    public static void WriteOpeningTags(XmlWriter writer)
    {
        int key = 6;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Opens an outer element with one attribute, then an inner element with one more attribute.
    /// Both stay open for the caller to close.
    /// </summary>
    public static void WriteSheetPrefix(XmlWriter writer)
    {
        int key = 14;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
    }

    internal void WriteSheetProtection(XmlWriter writer, XlsWorksheetBase sheet)
    {
        int key = 18;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        SheetProtectionType protection = sheet.Protection;
        bool isChart = sheet is XlsChart;
        string[] attributeNames;
        bool[] defaultValues;
        ProtectionWriteHandler writeFlag;
        if (isChart)
        {
            // Chart sheets write a flag as true when its bit is set. Other sheets write true when
            // the bit is cleared. Each path has its own name and default tables, and both index
            // the shared ProtectionFlags.kte table.
            writeFlag = WriteInvertedProtectionFlag;
            attributeNames = ProtectionFlags.ktb;
            defaultValues = ProtectionFlags.ktc;
        }
        else
        {
            writeFlag = WriteProtectionFlag;
            attributeNames = ProtectionFlags.ktd;
            defaultValues = ProtectionFlags.ktf;
        }

        bool hasChangedFlags = false;
        // Index 0 is skipped here and in the writing loop below. The loop stops at the first flag
        // whose cleared state differs from its default.
        for (int i = 1; i < attributeNames.Length; i++)
        {
            bool isCleared = (protection & ProtectionFlags.kte[i]) == 0;
            if (isCleared != defaultValues[i])
            {
                hasChangedFlags = true;
                break;
            }
        }

        // Example: a worksheet with ProtectContents true, no password and protection 0 has a false
        // first clause, fails the chart clause, and fails the last clause because neither a
        // password nor a nonzero mask is present, so no element is written.
        bool needsElement = (sheet.ProtectContents && sheet.IsPasswordProtected)
            || (isChart && protection != 0)
            || (hasChangedFlags && (sheet.IsPasswordProtected || protection != 0));
        if (!needsElement)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        if (sheet.IsPasswordProtected)
        {
            // The short legacy hash is written as text using a format string. It is emitted only
            // for password-protected sheets.
            ushort legacyHash = sheet.Password.skc();
            string hashText = legacyHash.ToString(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), hashText);
        }
        if (sheet.ProtectContents)
        {
            WriteBooleanAttribute(writer, RecordTableEnumerator.b("", key), true, false);
        }
        for (int i = 1; i < attributeNames.Length; i++)
        {
            // The delegate chosen above decides polarity. Each call receives that flag's mask bit
            // and default so the value is computed from the same protection mask.
            writeFlag(writer, attributeNames[i], ProtectionFlags.kte[i], defaultValues[i], protection);
        }
        // When the password carries a modern hash, four more attributes are written: its string
        // field, two byte arrays as Base64, and an integer through IntToString.
        if (sheet.Password != null && sheet.Password.skd() != null)
        {
            PasswordHash hash = sheet.Password.skd();
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), hash.apur);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), Convert.ToBase64String(hash.apus));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), Convert.ToBase64String(hash.aput));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), SpreadsheetValueConverter.IntToString(hash.apuu));
        }
        writer.WriteEndElement();
    }

    internal void WriteAllowEditRanges(XmlWriter writer, XlsWorksheet worksheet)
    {
        int key = 13;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // An empty collection writes nothing, not even the wrapper element.
        if (worksheet.AllowEditRanges.Count <= 0)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        foreach (KeyValuePair<string, CellRangeBinding> entry in worksheet.AllowEditRanges)
        {
            CellRangeBinding editRange = entry.Value;
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            if (editRange.Formula != null && editRange.Formula.Length > 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), editRange.Formula);
            }
            if (editRange.Range != null)
            {
                CellRange range = editRange.Range;
                string address = range.RangeAddressLocal;
                // Extra areas of a multi-area range are appended to the first local address with a
                // fixed separator, so the result is a single attribute value that lists every
                // area.
                if (range.CombinedRanges != null && range.CombinedRanges.Count > 0)
                {
                    foreach (CellRange combinedRange in range.CombinedRanges)
                    {
                        address = address + RecordTableEnumerator.b("", key) + combinedRange.RangeAddressLocal;
                    }
                }
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), address);
            }
            // The formula and name attributes are skipped when they are null or empty, so an entry
            // can end up with only its range attribute or with no attributes.
            if (editRange.Name != null && editRange.Name.Length > 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), editRange.Name);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteProtectionFlag(XmlWriter writer, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
    {
        // Example: protection has the flag bit set → value is false; bit clear → value is true.
        // The helper also gets the default to compare against.
        bool value = (protection & flag) == 0;
        WriteBooleanAttribute(writer, attributeName, value, defaultValue);
    }

    private void WriteInvertedProtectionFlag(XmlWriter writer, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
    {
        // Opposite polarity to WriteProtectionFlag: a set bit produces true. This version is used
        // only for chart sheets.
        bool value = (protection & flag) != 0;
        WriteBooleanAttribute(writer, attributeName, value, defaultValue);
    }
}
