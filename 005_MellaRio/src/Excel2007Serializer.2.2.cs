/*
 * Serializes one worksheet into an XML writer as a fixed sequence of sections: document start, a
 * root element with namespace declarations, sheet properties, dimension, views, a format element
 * built from the sheet's default sizes and flags, then columns, cells, protection, filters, merges
 * and the remaining parts through the extension list. Several sections are copied as-is from
 * stored streams: the stream is rewound and read through an XmlReader into WriteNode.
 * WriteWorksheet sets the shared currentSheet field before any helper runs. The one-argument
 * WriteSheetProperties and WriteSheetViews each open two elements that WriteEndElements closes, so
 * calls must be paired. Protection output picks one of two delegates, so chart and worksheet flags
 * are written with opposite polarity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class Excel2007Serializer
    {
        /// <summary>
        /// Output element order follows call order, so moving a call changes the position of its
        /// section in the document. The root element opened below stays open until the final
        /// WriteEndElement, and every section is written inside it.
        /// </summary>
        public void WriteWorksheet(XmlWriter writer, XlsWorksheet sheet, Stream vmlStream, Stream legacyVmlStream, Dictionary<int, int> sharedStringIndex)
        {
            Stream stream;
            PageSetupElementNames relations;
            double width;

            if (writer == null)
                throw new ArgumentNullException("writer");

            if (sheet == null)
                throw new ArgumentNullException("sheet");

            if (vmlStream == null)
                throw new ArgumentNullException("writer");

            // Stored before any helper runs, because later steps (such as the zero-height check)
            // read currentSheet rather than the parameter.
            currentSheet = sheet;

            writer.WriteStartDocument(true);

            writer.WriteStartElement("", "");
            
            writer.WriteAttributeString("", "", null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            writer.WriteAttributeString("", "", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            writer.WriteAttributeString("", "", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
            writer.WriteAttributeString("", "", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");

            WriteSheetProperties(writer, sheet);
            WriteDimension(writer, sheet);
            WriteSheetViews(writer, sheet);

            writer.WriteStartElement("");

            // Exact double comparison with the default width, so only a sheet whose width is
            // exactly that value skips the attribute. For 10.0 the value becomes 2560 units, goes
            // through ConvertColumnWidth, and is divided by 256 again; the int cast truncates any
            // fraction of a unit.
            if (sheet.DefaultColumnWidth != 8.43)
            {
                width = (double)sheet.ConvertColumnWidth((int)(sheet.DefaultColumnWidth * 256.0)) / 256.0;
                // Invariant formatting keeps a period as the decimal separator whatever the
                // current culture is.
                writer.WriteAttributeString("", width.ToString(NumberFormatInfo.InvariantInfo));
            }

            if (currentSheet.IsZeroHeight)
                writer.WriteAttributeString("", XmlConvert.ToString(true));

            if (sheet.CustomHeight)
                writer.WriteAttributeString("", "");

            // Unlike the neighbouring attributes, the default row height is written
            // unconditionally; outline levels appear only when above zero and base width only when
            // it differs from 8.
            writer.WriteAttributeString("", XmlConvert.ToString(sheet.DefaultRowHeight));

            if (sheet.OutlineLevelColumn > 0)
                writer.WriteAttributeString("", XmlConvert.ToString(sheet.OutlineLevelColumn));

            if (sheet.OutlineLevelRow > 0)
                writer.WriteAttributeString("", XmlConvert.ToString(sheet.OutlineLevelRow));

            if (sheet.BaseColumnWidth != 8)
                writer.WriteAttributeString("", XmlConvert.ToString(sheet.BaseColumnWidth));

            if (sheet.IsThickTop)
                writer.WriteAttributeString("", XmlConvert.ToString(true));

            if (sheet.IsThickBottom)
                writer.WriteAttributeString("", XmlConvert.ToString(true));

            writer.WriteEndElement();

            WriteColumns(writer, sheet, sharedStringIndex);
            WriteCellRecords(writer, sheet.CellRecords, sharedStringIndex, "", null, true);

            WriteSheetProtection(writer, sheet);
            WriteAutoFilters(writer, sheet.AutoFilters);
            WriteMergeCells(writer, sheet.MergeCells);

            // The legacy stream is used only when it is present and non-empty; otherwise the
            // stream stored for this sheet's index is fetched.
            if (legacyVmlStream != null && legacyVmlStream.Length != 0)
                stream = legacyVmlStream;
            else
                stream = GetStream(sheet.Index);

            WriteRawSheet(writer, stream);
            WriteDataValidations(writer, sheet.DVTable);
            WriteHyperLinks(writer, sheet);

            // The same relations object goes to WriteSheet and to WriteHeaderFooterShapes, so both
            // use one set of element names.
            relations = new WorksheetPageSetupElementNames();
            WriteSheet(writer, sheet.PageSetup, relations);
            WritePageBreaks(writer, sheet);
            WriteCustomProperties(writer, sheet);
            WriteIgnoredErrors(writer, sheet);
            WriteWorksheetData(writer, sheet);
            WriteVmlDrawingReference(writer, sheet);
            WriteHeaderFooterShapes(writer, sheet, relations, null);
            WriteOleObjects(writer, sheet);
            WriteBackgroundImage(writer, sheet);
            WriteDrawingShapes(writer, sheet);
            sheet.DataHolder.WriteListObjects(writer, sheet);

            // Sparklines are written only for the 2010 and 2013 versions and only when at least
            // one group exists.
            if ((sheet.Version == ExcelVersion.Version2010 || sheet.Version == ExcelVersion.Version2013)
                && sheet.SparklineGroups.Count > 0)
            {
                var generator = new SparklineSerializer(workbook);
                generator.Generate(writer, sheet);
            }

            WriteExtensionList(writer, sheet);
            // Closes the root element opened at the start of the method.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing here; a derived class can override it to add output.
        /// </summary>
        protected virtual void WriteExtraSheetData(XmlWriter writer, XlsWorksheet sheet)
        {
        }

        /// <summary>
        /// Copies the stored drawing XML into the sheet. It returns early with no output when the
        /// holder has no content stream, and it wraps the copy in the two-element alternate-content
        /// wrapper when the shapes need one.
        /// </summary>
        private void WriteDrawingShapes(XmlWriter writer, XlsWorksheet sheet)
        {
            Stream stream;
            bool hasAlternateContent;
            WorksheetDataHolder drawings;
            XmlReader reader;

            if (writer == null)
                throw new ArgumentNullException("writer");

            if (sheet == null)
                throw new ArgumentNullException("writer");

            drawings = sheet.DataHolder;
            stream = drawings.ContentStream;

            if (stream == null)
                return;

            hasAlternateContent = HasAlternateContent(sheet.Shapes);
            if (hasAlternateContent)
                WriteSheetProperties(writer);

            // WriteNode reads from the current position, so the stream is rewound first; a stream
            // left at its end by an earlier read would copy nothing.
            stream.Position = 0;
            reader = UtilityMethods.CreateReader(stream);
            // Passing false tells WriteNode not to copy default attributes from the reader.
            writer.WriteNode(reader, false);
            writer.Flush();

            if (hasAlternateContent)
                WriteEndElements(writer);
        }

        /// <summary>
        /// Copies the stored extension-list XML verbatim when present. It is the last section
        /// written before the root closes.
        /// </summary>
        private void WriteExtensionList(XmlWriter writer, XlsWorksheet sheet)
        {
            Stream stream;
            XmlReader reader;

            if (writer == null)
                throw new ArgumentNullException("writer");

            if (sheet == null)
                throw new ArgumentNullException("writer");

            stream = sheet.ExtLstStream;
            if (stream == null)
                return;

            stream.Position = 0;
            reader = UtilityMethods.CreateReader(stream);

            writer.WriteNode(reader, false);
            writer.Flush();
        }

        /// <summary>
        /// Closes the two elements opened by the one-argument WriteSheetViews or
        /// WriteSheetProperties.
        /// </summary>
        public static void WriteEndElements(XmlWriter writer)
        {
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        public static void WriteSheetViews(XmlWriter writer)
        {
            writer.WriteStartElement("", "", "");
            writer.WriteStartElement("", "", "");
            writer.WriteAttributeString("", "", null, "");
            writer.WriteAttributeString("", "");
        }

        public static void WriteSheetProperties(XmlWriter writer)
        {
            writer.WriteStartElement("", "", "");
            writer.WriteAttributeString("", "", null, "");

            writer.WriteStartElement("", "", "");
            writer.WriteAttributeString("", "");
        }

        internal void WriteSheetProtection(
            XmlWriter writer, XlsWorksheetBase sheet)
        {
            SheetProtectionType protections;
            bool isChart;
            string[] names;
            bool[] defaultValues;
            ProtectionWriter action;
            ushort passwordHash;

            int index;
            int count;

            if (writer == null)
                throw new ArgumentNullException("writer");
            if (sheet == null)
                throw new ArgumentNullException("sheet");

            protections = sheet.Protection;
            isChart = sheet is XlsChart;

            // The element is written only when contents are protected with a password, or when a
            // chart has any protection flag. A worksheet with ProtectContents but no password
            // writes nothing.
            if (!(sheet.ProtectContents && sheet.IsPasswordProtected)
                && !(isChart && protections != SheetProtectionType.None))
                return;

            // 写入工作表保护节点
            writer.WriteStartElement("");

            if (sheet.IsPasswordProtected)
            {
                // The stored password is written as its hash, never as plain text.
                passwordHash = sheet.Password.GetPasswordHash();
                writer.WriteAttributeString("", passwordHash.ToString(""));
            }

            // Charts write true for each flag that is set. Worksheets invert this and write true
            // for each action that is not protected.
            if (isChart)
            {
                action = WriteIfProtected;
                names = ProtectionConstants.ChartAttributeNames;
                defaultValues = ProtectionConstants.ChartDefaultValues;
            }
            else
            {
                action = WriteUnlessProtected;
                names = ProtectionConstants.SheetAttributeNames;
                defaultValues = ProtectionConstants.SheetDefaultValues;
            }

            if (sheet.ProtectContents)
                WriteBoolean(writer, "", true, false);

            // The loop starts at 1, so entry 0 of the name table is never written here.
            // ProtectionFlags and the default-value array are read in parallel with names, so each
            // must be at least as long as names.
            index = 1;
            count = names.Length;

            while (index < count)
            {
                action(writer, names[index], ProtectionConstants.ProtectionFlags[index], defaultValues[index], protections);
                index++;
            }

            writer.WriteEndElement();
        }

        private void WriteUnlessProtected(XmlWriter writer, string parameterName, SheetProtectionType valueType, bool defaultValue, SheetProtectionType protection)
        {
            // The value is true when the flag bit is absent from protection. If protection
            // contains valueType, the AND is non-zero and false is written.
            bool value = (protection & valueType) == SheetProtectionType.None;
            WriteBoolean(writer, parameterName, value, defaultValue);
        }

        private void WriteIfProtected(XmlWriter writer, string parameterName, SheetProtectionType valueType, bool defaultValue, SheetProtectionType protection)
        {
            // The mirror of WriteUnlessProtected: the value is true only when the flag bit is
            // present in protection.
            bool value = (protection & valueType) != SheetProtectionType.None;
            WriteBoolean(writer, parameterName, value, defaultValue);
        }
    }
