/*
 * Generates unique part names by checking the archive, binds worksheets to archive entries, writes
 * list objects into new parts, looks up content types and copies the serializer for another
 * workbook. CreateSheetPartName and CreateListObjectPartName each start a counter at zero and pass
 * a format string to GeneratePartName. SerializeListObject writes the XML to memory, chooses a new
 * name, records a content type for it and only then stores the stream. CloneForWorkbook begins
 * with a shallow copy and then swaps in copies of collections and streams so the two serializers
 * stop sharing them.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Drawing.Imaging;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookSerializer : IWorkbookSerializator, IDisposable
{
	/// <summary>
	/// The index is raised before each attempt, so the first name tried uses index + 1. With index
	/// 0 and names for 1 and 2 already in the archive, this returns the name for 3 and leaves index
	/// at 3.
	/// </summary>
	private string GeneratePartName(ref int index, string format)
	{
		string result;
		do
		{
			index++;
			result = string.Format(format, index);
		}
		while (archive.IndexOf(result) >= 0);
		return result;
	}

	internal string CreateSheetPartName()
	{
		int index = 0;
		return GeneratePartName(ref index, RecordTableEnumerator.b("\udf31\u6d7e\u0891\udf17\u0a80\u2f3d\u31c9\u1312\u5b7a\u0916\u363d\u1ba3\ua7d8\u5668\u7238\u59d5\ua9b9\u735f\uaa36\u8c43\u0c18\uc112\u9754\ubd76", 15));
	}

	internal void BindWorksheetPart(XlsWorksheetBase worksheet, string partName)
	{
		ArchiveEntry entry;
		// A null worksheet throws ArgumentNullException, while a null or empty part name throws
		// ArgumentOutOfRangeException.
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\udf31\u6d45\u0891\udf02\u0a80\u2f22\u31d4\u1361", 6));
		}
		if (partName == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\udf31\u6d54\u0891\udf00\u0a80\u2f28\u31c9\u131e\u5b7f\u090d\u3634\u1bb6\ua7d3\u5663\u7249\u59cb\uaa9e\u734a", 6));
		}
		if (partName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\udf31\u6d54\u0891\udf00\u0a80\u2f28\u31c9\u131e\u5b7f\u090d\u3634\u1bb6\ua7d3\u5663\u7249\u59cb\uaa9e\u734a", 6));
		}
		// Only a name that starts with a slash is passed through bwe before the lookup; other
		// names are looked up as given.
		if (partName[0] == '/')
		{
			partName = UtilityMethods.bwe(partName);
		}
		// An existing entry is reused and a missing one is added with null content, so binding the
		// same name twice never adds a second entry.
		int index = archive.IndexOf(partName);
		if (index >= 0)
		{
			entry = archive.rtq(index);
		}
		else
		{
			entry = archive.AddEntry(partName, null, false, FileAttributes.Archive);
		}
		worksheet.DataHolder = new ChartDataHolder(this, entry);
	}

	internal string SerializeListObject(IListObject listObject)
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = UtilityMethods.bwe(memoryStream, Encoding.UTF8);
		ListObjectWriter listObjectWriter = new ListObjectWriter();
		listObjectWriter.aeck(xmlWriter, listObject);
		// Flushing the writer moves any buffered XML into the memory stream before the stream is
		// stored; without it the part could be cut short.
		xmlWriter.Flush();
		memoryStream.Flush();
		string text = CreateListObjectPartName();
		// The content type is keyed by the generated name with a slash in front, while the archive
		// entry below uses the name without it.
		akjs()["/" + text] = RecordTableEnumerator.b("\udf31\u6d7e\u0891\udf17\u0a80\u2f37\u31d7\u1303\u5b7a\u0916\u361f\u1bad\ua69d\u5662\u7240", 11);
		archive.AddOrReplace(text, memoryStream, true, FileAttributes.Archive);
		return text;
	}

	private string CreateListObjectPartName()
	{
		int index = 0;
		return GeneratePartName(ref index, RecordTableEnumerator.b("\udf31\u6d6b\u0891\udf03\u0a80\u2f06\u31c4\u135c\u5b7b\u090b\u3624\u1ba3\ua7d8\u5663\u7258\u59d5\uaa92\u7354\uad75\u0c1d", 16));
	}

	public string GetContentType(string partName)
	{
		string value;
		// An exact match in relationTargets wins. Otherwise the extension, passed through bwe, is
		// used as the key into contentTypes.
		if (relationTargets.TryGetValue(partName, out value))
		{
			return value;
		}
		partName = UtilityMethods.bwe(Path.GetExtension(partName));
		value = contentTypes[partName];
		return value;
	}

	public void Dispose()
	{
		// Only the references are cleared; Dispose is not called on these streams here.
		archive = null;
		akio = null;
		akit = null;
		akia = null;
		stylesStream = null;
		contentStream = null;
		printSettingsStream = null;
		GC.SuppressFinalize(this);
	}

	public void Serialize(string fileName, XlsWorkbook workbook, ExcelSaveType saveType)
	{
		// Only the workbook this serializer was created for is accepted, and any other throws
		// before anything is written.
		if (workbook != this.workbook)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\t*\u5067\ufe7eA,\ue80cL?\r\t\f:", 10));
		}
		SaveToFile(fileName, saveType);
	}

	void IWorkbookSerializator.Serialize(Stream stream, XlsWorkbook workbook, ExcelSaveType saveType)
	{
		if (workbook != this.workbook)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\t*\u5067\ufe7eA,\ue80cL?\r\t\f:", 3));
		}
		SaveToStream(stream, saveType);
	}

	internal WorkbookSerializer CloneForWorkbook(XlsWorkbook workbook)
	{
		// MemberwiseClone copies each field by reference, so the following lines replace the
		// fields that must not be shared. Context and state start again as null for the new
		// workbook.
		WorkbookSerializer clone = (WorkbookSerializer)MemberwiseClone();
		clone.workbook = workbook;
		clone.workbookContext = null;
		clone.serializerState = null;
		clone.workbookRelations = workbookRelations.bbur();
		clone.relations = relations.bbur();
		clone.akik = StreamCopier.agxe(akik);
		clone.contentStream = StreamCopier.agxe(contentStream);
		clone.stylesStream = StreamCopier.agxe(stylesStream);
		clone.akia = StreamCopier.agxe(akia);
		clone.akio = StreamCopier.agxe(akio);
		// When one of these collections is null, the clone keeps the null it got from the shallow
		// copy.
		if (akin != null)
		{
			clone.akin = new Dictionary<string, object>(akin);
		}
		if (pivotCacheIds != null)
		{
			clone.pivotCacheIds = new List<int>(pivotCacheIds);
		}
		if (relationTargets != null)
		{
			clone.relationTargets = new Dictionary<string, string>(relationTargets);
		}
		if (contentTypes != null)
		{
			clone.contentTypes = new Dictionary<string, string>(contentTypes);
		}
		// CloneSheets runs on this instance, so aotn receives this serializer's workbook, not the
		// clone's.
		clone.akil = CloneSheets();
		clone.akim = CloneSheetRelations();
		clone.archive = archive.Clone();
		return clone;
	}

	private List<Dictionary<string, string>> CloneSheetRelations()
	{
		if (akim == null)
		{
			return null;
		}
		int count = akim.Count;
		List<Dictionary<string, string>> result = new List<Dictionary<string, string>>(count);
		for (int num = 0; num < count; num++)
		{
			Dictionary<string, string> dictionary = akim[num];
			// Each dictionary holds only strings, so a one-level copy is enough to keep the
			// clone's edits away from the source.
			result.Add(new Dictionary<string, string>(dictionary));
		}
		return result;
	}

	private List<CellStyleInfo> CloneSheets()
	{
		if (akil == null)
		{
			return null;
		}
		int count = akil.Count;
		List<CellStyleInfo> result = new List<CellStyleInfo>(count);
		for (int num = 0; num < count; num++)
		{
			CellStyleInfo cellStyleInfo = akil[num];
			result.Add(cellStyleInfo.aotn(workbook));
		}
		return result;
	}

	internal void RegisterRelation(string key, string value)
	{
		akir.Add(key, value);
	}
}
