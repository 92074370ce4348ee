/*
 * Serializes worksheet protection, edit-permission ranges and the extension list into sheet XML
 * through an XmlWriter. WriteWorksheetExtLst renders the sheet's sparkline groups into a separate
 * in-memory document. It then merges that document into the sheet's stored extension-list stream,
 * or writes it alone when no stream exists. WriteSheetProtection picks one of two attribute-writer
 * delegates and name/default tables, depending on whether the sheet is a chart. WriteBeginElements
 * and WriteSheetExtension each leave two elements open, and WriteCloseElements ends two.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Builds sparkline XML in a separate buffer, then writes either that alone or the stored
    /// extension list with its sparkline entry added, replaced or removed.
    /// </summary>
    private void WriteWorksheetExtLst(XmlWriter writer, XlsWorksheet sheet)
    {
        int key = 1;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));

        MemoryStream sparklineStream = null;
        XmlDocument sparklineDocument = null;

        // Sparkline output is produced only for these three versions and only when at least one
        // sparkline group exists.
        if ((sheet.Version == ExcelVersion.Version2010
                || sheet.Version == ExcelVersion.Version2013
                || sheet.Version == ExcelVersion.Version2016)
            && sheet.SparklineGroups.Count > 0)
        {
            sparklineStream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;
            using (XmlWriter sparklineWriter = XmlWriter.Create(sparklineStream, settings))
            {
                SparklineWorksheetWriter sparklineSheetWriter = new SparklineWorksheetWriter(aido);
                sparklineSheetWriter.aieb(sparklineWriter, sheet);
                sparklineWriter.Flush();
                // Loading an empty stream into XmlDocument would throw, so the document stays null
                // when the sparkline writer emitted nothing.
                if (sparklineStream.Length > 0)
                {
                    sparklineDocument = new XmlDocument();
                    // The stream was just written to, so it must be rewound before loading.
                    sparklineStream.Position = 0;
                    sparklineDocument.Load(sparklineStream);
                }
            }
        }

        Stream extLstStream = sheet.ExtLstStream;
        // With no stored extension list, the sparkline document is wrapped in one new element, and
        // nothing at all is written when there are no sparklines either.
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

        // The stored stream is rewound because its position may sit at the end from earlier use.
        extLstStream.Position = 0;
        XmlReader reader = UtilityMethods.bxb(extLstStream);
        XmlDocument extLstDocument = new XmlDocument();
        extLstDocument.Load(reader);
        XmlElement root = extLstDocument.DocumentElement;
        XmlNode sparklineNode = null;

        // Only the inner loop breaks, so a later matching child overwrites a match found under an
        // earlier child.
        foreach (XmlNode child in root.ChildNodes)
        {
            if (child.LocalName == RecordTableEnumerator.b("", key))
            {
                foreach (XmlNode grandChild in child.ChildNodes)
                {
                    if (grandChild.LocalName == RecordTableEnumerator.b("", key))
                    {
                        sparklineNode = grandChild;
                        break;
                    }
                }
            }
        }

        // Stored node absent and new sparklines present appends them; stored node present and no
        // new sparklines removes it; both present swaps in the new content.
        if (sparklineNode == null)
        {
            if (sparklineDocument != null)
                root.AppendChild(extLstDocument.ImportNode(sparklineDocument.DocumentElement, true));
        }
        else if (sparklineDocument == null)
        {
            sparklineNode.ParentNode.RemoveChild(sparklineNode);
        }
        else
        {
            // The whole parent entry holding the stored node is swapped for the imported sparkline
            // root, not just the node itself.
            root.ReplaceChild(extLstDocument.ImportNode(sparklineDocument.DocumentElement, true), sparklineNode.ParentNode);
        }

        // Only the in-memory merged copy is written, and the stored stream's content is not
        // modified here.
        writer.WriteNode(extLstDocument.DocumentElement.CreateNavigator(), false);
        writer.Flush();
    }

    /// <summary>
    /// Ends two open elements, pairing with the two started by WriteBeginElements or
    /// WriteSheetExtension.
    /// </summary>
    public static void WriteCloseElements(XmlWriter writer)
    {
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens two nested namespaced elements and adds two attributes to the inner one; a caller must
    /// later close both, for example with WriteCloseElements.
    /// </summary>
    public static void WriteBeginElements(XmlWriter writer)
    {
        int key = 10;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Opens an element, gives it a namespaced attribute, then opens a nested element with one
    /// attribute; both stay open for the caller.
    /// </summary>
    public static void WriteSheetExtension(XmlWriter writer)
    {
        int key = 19;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Writes the protection element only when password, contents protection or non-default flags
    /// make it needed.
    /// </summary>
    internal void WriteSheetProtection(XmlWriter writer, XlsWorksheetBase sheet)
    {
        int key = 1;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));

        SheetProtectionType protection = sheet.Protection;
        bool isChart = sheet is XlsChart;

        SheetXmlWriter.AttributeWriter attributeWriter;
        string[] names;
        bool[] defaults;
        // Chart sheets use their own name and default tables and write each flag with the opposite
        // polarity to worksheets.
        if (isChart)
        {
            attributeWriter = new SheetXmlWriter.AttributeWriter(this.WriteInverseProtectionFlag);
            names = ProtectionConstants.kvg;
            defaults = ProtectionConstants.kvh;
        }
        else
        {
            attributeWriter = new SheetXmlWriter.AttributeWriter(this.WriteProtectionFlag);
            names = ProtectionConstants.kvi;
            defaults = ProtectionConstants.kvk;
        }

        bool hasChanges = false;
        // Index 0 is skipped here and in the writing loop, and names, defaults and kvj are indexed
        // in parallel.
        for (int i = 1; i < names.Length; i++)
        {
            // A flag differs from its default when its bit-clear state does not equal the default;
            // one difference is enough to stop scanning.
            bool isUnset = (protection & ProtectionConstants.kvj[i]) == 0;
            if (isUnset != defaults[i])
            {
                hasChanges = true;
                break;
            }
        }

        // The element is needed for password-protected contents, for any chart protection bits, or
        // for non-default flags when a password or any protection bit is present.
        bool needsElement = (sheet.ProtectContents && sheet.IsPasswordProtected)
            || (isChart && protection != 0)
            || (hasChanges && (sheet.IsPasswordProtected || protection != 0));
        if (!needsElement)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        if (sheet.IsPasswordProtected)
        {
            // The password object's 16-bit hash is formatted with the given format string to
            // produce the attribute value.
            ushort passwordHash = sheet.Password.smh();
            string hashText = passwordHash.ToString(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), hashText);
        }

        // Passes true against a default of false, so the contents flag is only ever written as
        // set.
        if (sheet.ProtectContents)
            WriteBooleanAttribute(writer, RecordTableEnumerator.b("", key), true, false);

        for (int j = 1; j < names.Length; j++)
            attributeWriter.Invoke(writer, names[j], ProtectionConstants.kvj[j], defaults[j], protection);

        // Extra password options add four attributes: one string, two byte arrays encoded as
        // Base64 and one integer rendered as text.
        if (sheet.Password != null && sheet.Password.smi() != null)
        {
            OptionSet options = sheet.Password.smi();
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), options.apwz);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), Convert.ToBase64String(options.apxa));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), Convert.ToBase64String(options.apxb));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), SpreadsheetEnumHelper.IntToString(options.apxc));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one container element with a child per allow-edit range, and nothing when the
    /// collection is empty.
    /// </summary>
    internal void WriteAllowEditRanges(XmlWriter writer, XlsWorksheet sheet)
    {
        int key = 15;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));

        if (sheet.AllowEditRanges.Count <= 0)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        foreach (KeyValuePair<string, AllowEditRange> entry in sheet.AllowEditRanges)
        {
            AllowEditRange editRange = entry.Value;
            writer.WriteStartElement(RecordTableEnumerator.b("", key));

            // Empty or null strings are left out rather than written as empty attributes.
            if (editRange.eun() != null && editRange.eun().Length > 0)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), editRange.eun());

            if (editRange.euo() != null)
            {
                CellRange range = editRange.euo();
                string address = range.RangeAddressLocal;
                // Each combined range's local address is appended after a separator, so one
                // attribute lists every area of the range.
                if (range.CombinedRanges != null && range.CombinedRanges.Count > 0)
                {
                    foreach (CellRange combined in range.CombinedRanges)
                        address = address + RecordTableEnumerator.b("", key) + combined.RangeAddressLocal;
                }
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), address);
            }

            if (editRange.eum() != null && editRange.eum().Length > 0)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), editRange.eum());

            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteProtectionFlag(XmlWriter writer, string name, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
    {
        // Yields true when the flag bit is clear.
        bool value = (protection & flag) == 0;
        WriteBooleanAttribute(writer, name, value, defaultValue);
    }

    private void WriteInverseProtectionFlag(XmlWriter writer, string name, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
    {
        // Yields true when the flag bit is set, the opposite of WriteProtectionFlag.
        bool value = !((protection & flag) == 0);
        WriteBooleanAttribute(writer, name, value, defaultValue);
    }
}
