/*
 * Manages part names and part storage for a workbook package held in packageStore: candidate names
 * are numbered until packageStore.rtb reports no match, worksheet data is bound to an existing or
 * newly created part, and list objects are written as XML into new parts with a content type
 * registered. Content types resolve per part first, then by extension. The Serialize methods
 * accept only the workbook held in akgn, and CloneForWorkbook builds a serializer for another
 * workbook with its own collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookSerializer : IWorkbookSerializator, IDisposable
{
	/// <summary>
	/// Increments index before formatting each candidate, so the first name tried uses index + 1. A
	/// non-negative rtb result counts as taken, and the loop then tries the next number: starting
	/// at 0 with 1 and 2 taken, it returns the name for 3. Because index is passed by ref, the
	/// caller sees the last number used.
	/// </summary>
	private string GenerateUniqueName(ref int index, string format)
	{
		string name = null;
		do
		{
			index++;
			name = string.Format(format, index);
		}
		while (packageStore.rtb(name) >= 0);
		return name;
	}

	internal string GenerateDefaultName()
	{
		// Starting at 0 makes the first candidate use 1.
		int index = 0;
		return GenerateUniqueName(ref index, RecordTableEnumerator.b("", 18));
	}

	internal void LoadWorksheetData(XlsWorksheetBase sheet, string partName)
	{
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (partName == null || partName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6));
		}
		// Part names beginning with '/' are passed through UtilityMethods.bum before the lookup.
		if (partName[0] == '/')
		{
			partName = UtilityMethods.bum(partName);
		}
		int index = packageStore.rtb(partName);
		PackagePart part;
		// A non-negative index means the part already exists and is reused; otherwise a new part
		// is created with the Archive attribute.
		if (index >= 0)
		{
			part = packageStore.rsy(index);
		}
		else
		{
			part = packageStore.rtg(partName, null, false, FileAttributes.Archive);
		}
		sheet.DataHolder = new ContentPart2(this, part);
	}

	internal string SaveListObjectPart(IListObject listObject)
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xw = UtilityMethods.bum(memoryStream, Encoding.UTF8);
		ListObjectWriter writer = new ListObjectWriter();
		writer.aebq(xw, listObject);
		// Flushing the writer before the stream moves all buffered XML into memoryStream before it
		// is stored.
		xw.Flush();
		memoryStream.Flush();
		string text = GenerateListObjectName();
		// The content-type entry is keyed by the name with a leading '/', while packageStore
		// receives the name without it.
		akix()["/" + text] = RecordTableEnumerator.b("", 3);
		packageStore.rsy(text, memoryStream, true, FileAttributes.Archive);
		return text;
	}

	private string GenerateListObjectName()
	{
		int index = 0;
		return GenerateUniqueName(ref index, RecordTableEnumerator.b("", 18));
	}

	public string GetContentType(string partName)
	{
		string value;
		if (contentTypes.TryGetValue(partName, out value))
		{
			return value;
		}
		// Falls back to the extension when no per-part type exists, so "/xl/a.xml" yields ".xml"
		// before bum is applied.
		partName = UtilityMethods.bum(Path.GetExtension(partName));
		value = defaultContentTypes[partName];
		return value;
	}

	public void Dispose()
	{
		// Only clears the references; nothing here closes the streams.
		packageStore = null;
		drawingStream = null;
		vbaStream = null;
		currentStream = null;
		akhe = null;
		cacheStream = null;
		OutputStream = null;
		GC.SuppressFinalize(this);
	}

	public void Serialize(string fileName, XlsWorkbook workbook, ExcelSaveType saveType)
	{
		// Rejects any workbook other than the one held in akgn.
		if (workbook != akgn)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
		}
		SaveToFile(fileName, saveType);
	}

	void IWorkbookSerializator.Serialize(Stream stream, XlsWorkbook workbook, ExcelSaveType saveType)
	{
		if (workbook != akgn)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));
		}
		SaveToStream(stream, saveType);
	}

	internal WorkbookSerializer CloneForWorkbook(XlsWorkbook workbook)
	{
		// MemberwiseClone shares every reference field, so the following lines replace the mutable
		// state, and referenceTable and contentWriter are reset to null.
		WorkbookSerializer clone = (WorkbookSerializer)MemberwiseClone();
		clone.akgn = workbook;
		clone.referenceTable = null;
		clone.contentWriter = null;
		clone.pendingRelations = pendingRelations.bbti();
		clone.akgr = akgr.bbti();
		clone.partNames = StreamCopier.agwj(partNames);
		clone.cacheStream = StreamCopier.agwj(cacheStream);
		clone.akhe = StreamCopier.agwj(akhe);
		clone.currentStream = StreamCopier.agwj(currentStream);
		clone.drawingStream = StreamCopier.agwj(drawingStream);
		// Null collections stay null in the clone; non-null dictionaries and lists get new
		// instances holding the same entries.
		if (writtenParts != null)
		{
			clone.writtenParts = new Dictionary<string, object>(writtenParts);
		}
		if (defaultContentTypes != null)
		{
			clone.defaultContentTypes = new Dictionary<string, string>(defaultContentTypes);
		}
		if (contentTypes != null)
		{
			clone.contentTypes = new Dictionary<string, string>(contentTypes);
		}
		if (pivotRecordIds != null)
		{
			clone.pivotRecordIds = new List<int>(pivotRecordIds);
		}
		clone.tables = CloneTables();
		clone.customProperties = CloneCustomProperties();
		clone.packageStore = packageStore.rsy();
		return clone;
	}

	private List<Dictionary<string, string>> CloneCustomProperties()
	{
		// Returns null rather than an empty list when there are no custom properties.
		if (customProperties == null)
		{
			return null;
		}
		int count = customProperties.Count;
		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>(count);
		for (int i = 0; i < count; i++)
		{
			Dictionary<string, string> dictionary = customProperties[i];
			// Each dictionary is copied, so edits to the clone's properties leave the original
			// unchanged.
			list.Add(new Dictionary<string, string>(dictionary));
		}
		return list;
	}

	private List<TableEntry> CloneTables()
	{
		if (tables == null)
		{
			return null;
		}
		int count = tables.Count;
		List<TableEntry> list = new List<TableEntry>(count);
		for (int i = 0; i < count; i++)
		{
			TableEntry entry = tables[i];
			list.Add(entry.aoss(akgn));
		}
		return list;
	}

	internal void AddEntry(string key, string value)
	{
		entries.Add(key, value);
	}
}
