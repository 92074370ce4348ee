/*
 * Writes workbook and worksheet parts as XML through a System.Xml.XmlWriter: pivot cache
 * references, the OLE size range, file version data, sheet protection, merged cell ranges, defined
 * names and a whole styles document. Every method reads its source data from the shared field aibg
 * and writes nothing itself when that data is absent or empty. SavePivotCaches also fills the
 * caller's relations collection, so the ids written into the XML match the relationships saved
 * with the part. SerializeStyles writes its sections in a fixed order, passes the index arrays and
 * maps from earlier sections to later ones, and rebuilds the aibm stream list, one entry per
 * worksheet.
 */
using System.Collections.Generic;

internal partial class WorksheetXmlWriter
{
	/// <summary>
	/// Writes one wrapping element, then one relationship entry for each pair from
	/// dataHolder.akjy(), then one for each pivot cache. Every cache must be a key in relIds. For
	/// each cache a new id is generated, written to the XML and also added to rels.
	/// </summary>
	private void SavePivotCaches(System.Xml.XmlWriter writer, Dictionary<MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCache, string> relIds, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection rels)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}
		if (relIds == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}
		if (rels == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}
		MellaRio.Core.Spreadsheet.Collections.XlsPivotCachesCollection xlsPivotCachesCollection = aibg.PivotCaches;
		// A null cache collection counts as zero caches, so only the akjy() pairs can still
		// produce output.
		int num = (xlsPivotCachesCollection != null) ? xlsPivotCachesCollection.Count : 0;
		WorkbookSerializer dataHolder = aibg.DataHolder;
		// The element is skipped entirely when there is neither a cache nor an akjy() pair to
		// write.
		if (num <= 0 && dataHolder.akjy().Count <= 0)
		{
			return;
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		foreach (System.Collections.Generic.KeyValuePair<string, string> item2 in dataHolder.akjy())
		{
			WriteRelationship(writer, item2.Key, item2.Value);
		}
		if (num > 0)
		{
			foreach (MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCache item in xlsPivotCachesCollection)
			{
				// The indexer throws KeyNotFoundException if a cache has no entry in relIds.
				string text = relIds[item];
				string text2 = rels.GenerateRelationId();
				// The written index is one higher than item.Index unless pivot tables were not
				// parsed. For example, a cache with Index 0 is written as "1" normally and as "0"
				// under DoNotParsePivotTable.
				int index;
				if (aibg.Options != MellaRio.ExcelParseOptions.DoNotParsePivotTable)
				{
					index = item.Index + 1;
				}
				else
				{
					index = item.Index;
				}
				WriteRelationship(writer, index.ToString(), text2);
				// The relationship target is the path from relIds with a leading '/' added. Its
				// key is the same id just written, so the XML and rels agree.
				rels[text2] = new PackageRelationship('/' + text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Emits one empty child element with a plain attribute holding cacheId and a namespaced
	/// attribute holding relId. The three-string overload takes local name, namespace and value.
	/// </summary>
	private void WriteRelationship(System.Xml.XmlWriter writer, string cacheId, string relId)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), cacheId);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), relId);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing when OleSize is null; otherwise writes a single element carrying the range
	/// address.
	/// </summary>
	private void WriteOleSize(System.Xml.XmlWriter writer)
	{
		if (aibg.OleSize != null)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), aibg.OleSize.RangeAddressLocal);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The element is always written, even if every field is null. Each attribute is omitted when
	/// its value is null, and version itself is not null-checked.
	/// </summary>
	private void SerializeFileVersion(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XmlSerialization.FileVersion version)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		if (version.ApplicationName != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), version.ApplicationName);
		}
		if (version.LastEdited != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), version.LastEdited);
		}
		if (version.LowestEdited != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), version.LowestEdited);
		}
		if (version.BuildVersion != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), version.BuildVersion);
		}
		if (version.CodeName != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), version.CodeName);
		}
		writer.WriteEndElement();
	}

	private void WriteSheetProtection(System.Xml.XmlWriter writer)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		// Returns without writing when neither window nor cell protection is set, even if a
		// password exists.
		if (!aibg.IsWindowProtection && !aibg.IsCellProtection)
		{
			return;
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		ProtectionPassword password = aibg.Password;
		if (password != null)
		{
			ushort num = password.skc();
			// A zero value from skc() is left out, so only a nonzero value is written, formatted
			// with the given format string.
			if (num != 0)
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), num.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)));
			}
		}
		// The cell flag is written before the window flag, and this order decides the attribute
		// order in the output.
		SerializeBoolAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), aibg.IsCellProtection, false);
		SerializeBoolAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), aibg.IsWindowProtection, false);
		writer.WriteEndElement();
	}

	public void SerializeMergedCells(System.Xml.XmlWriter writer, PartBase part)
	{
		// A null part returns before the writer check, so a null writer with a null part does not
		// throw.
		if (part == null)
		{
			return;
		}
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		List<System.Drawing.Rectangle> list = part.nah();
		if (list == null || list.Count == 0)
		{
			return;
		}
		int num = list.Count;
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		// The count attribute equals the number of rectangles, and one child element follows for
		// each of them.
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), num.ToString());
		for (int i = 0; i < num; i++)
		{
			System.Drawing.Rectangle range = list[i];
			// Each rectangle is converted by part.nah into a cell range, then encoded as text for
			// the child's attribute.
			MergeCellsRecord.CellRange2 ds = part.nah(range);
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), EncodeFormulaText(ds));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	public void WriteDefinedNames(System.Xml.XmlWriter writer)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		DefinedNameCollection spr = aibg.InnerNamesColection;
		int num = (spr != null) ? spr.yfa() : 0;
		if (num <= 0)
		{
			return;
		}
		// spr.yfb() runs after the count is read and before any name is written.
		spr.yfb();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		for (int num2 = 0; num2 < num; num2++)
		{
			MellaRio.Core.Spreadsheet.XlsName xlsName = (MellaRio.Core.Spreadsheet.XlsName)spr.__n6b86b273ff34fce19d6b804e(num2);
			// Names that are null, contain '[', or whose record's akmd() returns true are skipped.
			// The element can therefore end up empty.
			if (xlsName.Name != null && xlsName.Name.IndexOf('[') == -1 && !xlsName.Record.akmd())
			{
				SerializeName(writer, xlsName);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the complete styles document and returns the map produced by WriteCellXfs. The ref
	/// stream may be replaced with a new stream of differential formats.
	/// </summary>
	public Dictionary<int, int> SerializeStyles(System.Xml.XmlWriter writer, ref System.IO.Stream oleObjects)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		writer.WriteStartDocument(true);
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		WriteFormats(writer);
		WriteFonts(writer);
		// The fill and border index arrays feed both xf sections, and the style xf map feeds the
		// cell xfs and the cell styles. These calls must keep this order.
		int[] fillIndexes = WriteFills(writer);
		int[] borderIndexes = WriteBorders(writer);
		Dictionary<int, int> styleXfIndexes = WriteCellStyleXfs(writer, fillIndexes, borderIndexes);
		Dictionary<int, int> result = WriteCellXfs(writer, fillIndexes, borderIndexes, styleXfIndexes);
		WriteCellStyles(writer, styleXfIndexes);
		// When there are more differential formats than akjt() reports, they are first written
		// into a new memory stream that replaces the caller's oleObjects.
		if (aibg.DxfCollection != null && aibg.DxfCollection.Count > aibg.DataHolder.akjt())
		{
			oleObjects = new System.IO.MemoryStream();
			System.IO.StreamWriter textWriter = new System.IO.StreamWriter(oleObjects);
			System.Xml.XmlWriter xmlWriter = MellaRio.Core.Spreadsheet.UtilityMethods.bwe(textWriter);
			SerializeDifferentialFormatCollection(xmlWriter, aibg.DxfCollection);
			// The stream writer is left open so the memory stream can be read back later. Flush
			// pushes the buffered XML into it.
			xmlWriter.Flush();
		}
		// num starts at akjt() unless that is int.MinValue, and rises to the differential format
		// count if that is larger. WriteConditionalFormatDxfs can change it again for each
		// worksheet.
		int num = 0;
		if (oleObjects == null || aibg.DataHolder.akjt() != int.MinValue)
		{
			if (aibg.DataHolder.akjt() != int.MinValue)
			{
				num = aibg.DataHolder.akjt();
			}
			if (aibg.DxfCollection != null && aibg.DxfCollection.Count > aibg.DataHolder.akjt())
			{
				num = aibg.DxfCollection.Count;
			}
			// aibm is replaced with a new list, so entries from an earlier call are dropped.
			aibm = new List<System.IO.Stream>();
			MellaRio.Core.Spreadsheet.Collections.XlsWorksheetsCollection innerWorksheets = aibg.InnerWorksheets;
			int count = innerWorksheets.Count;
			for (int i = 0; i < count; i++)
			{
				MellaRio.Core.Spreadsheet.XlsWorksheet xlsWorksheet = (MellaRio.Core.Spreadsheet.XlsWorksheet)innerWorksheets[i];
				MellaRio.Core.Spreadsheet.Collections.XlsWorksheetConditionalFormats conditionalFormats = xlsWorksheet.ConditionalFormats;
				System.IO.Stream streamData = WriteConditionalFormatDxfs(ref oleObjects, conditionalFormats, ref num);
				aibm.Add(streamData);
			}
		}
		// Example: akjt() is 2 and there are 5 differential formats. The stream is created and num
		// becomes 5, so if num stays 5 the stream contents are written. Otherwise the collection
		// is written directly, if present.
		if (oleObjects != null && aibg.DataHolder.akjt() < num && num > 0)
		{
			SerializeDifferentialFormatCollection(writer, oleObjects);
		}
		else if (aibg.DxfCollection != null)
		{
			SerializeDifferentialFormatCollection(writer, aibg.DxfCollection);
		}
		WriteTableStyles(writer);
		WriteIndexedColors(writer);
		System.IO.Stream extensions = aibg.DataHolder.akjz();
		if (extensions != null)
		{
			// The extension stream is rewound first, so it must be seekable and is copied from its
			// start.
			extensions.Position = 0L;
			MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, extensions, true);
		}
		writer.WriteEndElement();
		return result;
	}
}
