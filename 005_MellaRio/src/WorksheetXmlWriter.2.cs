/*
 * Writes worksheet-level XML for a spreadsheet package. One method emits a relationships document
 * from keyed package relationships. The other serializes a whole worksheet: it opens a root
 * element, calls a fixed sequence of section writers, then closes the root. Element and attribute
 * names come from RecordTableEnumerator.b with a per-method key. SerializeWorksheet stores the
 * sheet in the aibn field before any section is written, and shares one page-setup context between
 * the page-setup and legacy-drawing writers.
 */
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter
{
    /// <summary>
    /// When relations is null or empty, this returns before writing anything, not even the XML
    /// declaration. Otherwise it writes a standalone document whose root holds one relationship per
    /// entry, in the collection's enumeration order.
    /// </summary>
    public void WriteRelations(System.Xml.XmlWriter writer, RelationsCollection relations)
	{
        int stringKey = 16;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b(@"", stringKey));
        }
        if (relations == null || relations.Count == 0)
        {
            return;
        }
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b(@"", stringKey), RecordTableEnumerator.b(@"", stringKey));
        foreach (System.Collections.Generic.KeyValuePair<string, PackageRelationship> relation in relations)
        {
            this.WriteRelationship(writer, relation.Key, relation.Value);
        }
        writer.WriteEndElement();
	}
	
	/// <summary>
	/// Only writer, sheet and sheetStream are checked for null; formatStream and styleIndexes are
	/// not. Sections are written in a fixed order that becomes the element order of the output, so
	/// moving a call moves its element.
	/// </summary>
	public void SerializeWorksheet(System.Xml.XmlWriter writer, XlsWorksheet sheet, System.IO.Stream sheetStream, System.IO.Stream formatStream, System.Collections.Generic.Dictionary<int, int> styleIndexes)
	{
		int stringKey = 19;
		System.IO.Stream stream;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b(@"", stringKey));
        }
        if (sheet == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b(@"", stringKey));
        }
        if (sheetStream == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b(@"", stringKey));
        }
        // This must be set before the sections below run, because the zero-height check reads the
        // sheet back through this field.
        aibn = sheet;
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b(@"", stringKey), RecordTableEnumerator.b(@"", stringKey));
		writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), RecordTableEnumerator.b(@"", stringKey), null, RecordTableEnumerator.b(@"", stringKey));
		writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), RecordTableEnumerator.b(@"", stringKey), null, RecordTableEnumerator.b(@"", stringKey));
		writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), RecordTableEnumerator.b(@"", stringKey), null, RecordTableEnumerator.b(@"", stringKey));
		writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), RecordTableEnumerator.b(@"", stringKey), null, RecordTableEnumerator.b(@"", stringKey));
		WriteSheetProperties(writer, sheet);
		WriteSheetDimension(writer, sheet);			
		WriteSheetViews(writer, sheet);		
				
		// In the sheet-format element, each optional attribute appears only when the sheet differs
		// from the compared value, but the default row height is always written.
		writer.WriteStartElement(RecordTableEnumerator.b(@"", stringKey));
		if (sheet.DefaultColumnWidth != 8.43)
		{
			// The width is scaled by 256 and truncated before zf, then divided back. For example,
			// 10.5 becomes 2688, and zf's result divided by 256 is written in invariant culture.
			double columnWidth = sheet.zf((int)((double)sheet.DefaultColumnWidth * 256.0)) / 256.0;
			writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), columnWidth.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
		}
		if (aibn.IsZeroHeight)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), System.Xml.XmlConvert.ToString(true));
		}
		if (sheet.CustomHeight)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), RecordTableEnumerator.b(@"", stringKey));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), System.Xml.XmlConvert.ToString(sheet.DefaultRowHeight));
		if (sheet.OutlineLevelColumn > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), System.Xml.XmlConvert.ToString(sheet.OutlineLevelColumn));
		}
		if (sheet.OutlineLevelRow > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), System.Xml.XmlConvert.ToString(sheet.OutlineLevelRow));
		}
		if (sheet.BaseColumnWidth != 8)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), System.Xml.XmlConvert.ToString(sheet.BaseColumnWidth));
		}
		if (sheet.IsThickTop)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), System.Xml.XmlConvert.ToString(true));
		}
		if (sheet.IsThickBottom)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(@"", stringKey), System.Xml.XmlConvert.ToString(true));
		}			
		writer.WriteEndElement();
		WriteColumns(writer, sheet, styleIndexes);
		WriteSheetData(writer, sheet.CellRecords, styleIndexes, RecordTableEnumerator.b(@"", stringKey), null, true);
		WriteSheetProtection(writer, (XlsWorksheetBase)sheet);
		WriteAllowEditRanges(writer, sheet);
		WriteAutoFilters(writer, sheet.AutoFilters);
		WriteMergeCells(writer, sheet.MergeCells);
		// A supplied non-empty formatStream is used. A null or zero-length one falls back to the
		// stream looked up by the sheet's index.
		if (formatStream != null && formatStream.Length != 0L)
		{
			stream = formatStream;
		}
		else
		{
			stream = GetConditionalFormatStream(sheet.Index);
		}
        WriteConditionalFormats(writer, stream);
		WriteDataValidations(writer, sheet.DVTable);
		WriteHyperLinks(writer, sheet);		
		// The same context instance goes to both the page-setup and the legacy-drawing writers, so
		// it must exist before both and stay the same between them.
		SheetPartContext context = new PageSetupState();
		WritePageSetupSection(writer, (IPageSetupBase)sheet.PageSetup, context);
		WriteHeaderFooter(writer, (IWorksheet)sheet);
		WriteCustomProperties(writer, sheet);
		WriteIgnoredErrors(writer, sheet);
        WriteWorksheetDrawingRelations(writer, sheet);
        WriteSheetDrawings(writer, (XlsWorksheetBase)sheet);
		WriteLegacyDrawing(writer, (XlsWorksheetBase)sheet, context, null);
		WriteControls(writer, sheet);
		WriteOleObjects(writer, sheet);
		WriteTableParts(writer, sheet);
		// The sheet's data holder writes its own content at this point, after the table parts and
		// before the extension list.
		sheet.DataHolder.umi(writer, sheet);
		WriteExtLst(writer, sheet);
		writer.WriteEndElement();
	}
	
	/// <summary>
	/// The body is empty here. A derived class can override it, but SerializeWorksheet does not
	/// call it.
	/// </summary>
	protected virtual void WriteWorksheetExtras(System.Xml.XmlWriter writer, XlsWorksheet sheet)
	{
	}
}
