/*
 * Writes a workbook's parts into a package store, each serialized as XML into a memory stream and
 * then stored under a part name. PrepareSaveState runs the steps in a fixed order: it ensures root
 * relations exist and picks the content type, then writes workbook and sheet ids, pivot caches,
 * shared strings, pictures and macro parts, and finally the workbook itself, which receives the
 * pivot results. Shared state such as contentTypes, pendingRelations, the pivot part counters and
 * partNames is filled along the way. partNames holds picture part names only while WriteWorkbook
 * runs.
 */
using MellaRio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookSerializer : IWorkbookSerializator, IDisposable
{
	/// <summary>
	/// Serializes the relations in akgr into memory and flushes the writer so the buffered XML
	/// reaches the stream before it is handed to the package.
	/// </summary>
	private void SaveWorkbookPart()
	{
		MemoryStream memoryStream = new MemoryStream();
		StreamWriter textWriter = new StreamWriter(memoryStream);
		XmlWriter xmlWriter = UtilityMethods.bum(textWriter);
		this.akie().aiay(xmlWriter, this.akgr);
		xmlWriter.Flush();
		PackagePart part = this.packageStore.rsz(RecordTableEnumerator.b("", 2));
		// An existing part of that name has its content replaced; otherwise a new part is created,
		// so the name is never added twice.
		if (part != null)
		{
			part.amka(memoryStream, true);
		}
		else
		{
			this.packageStore.rtg(RecordTableEnumerator.b("", 2), memoryStream, true, FileAttributes.Archive);
		}
	}

	private static string FormatIndexedName(int index)
	{
		return string.Format(RecordTableEnumerator.b("", 2), index);
	}

	/// <summary>
	/// Ids and pivot cache names are collected before WriteWorkbook because it takes both
	/// dictionaries as input; partNames is cleared afterwards so picture names do not outlive this
	/// save.
	/// </summary>
	private void PrepareSaveState(ExcelSaveType saveType)
	{
		// Root relations are built only when none exist, with a single relationship keyed by
		// FormatIndexedName(1).
		if (this.akgr == null)
		{
			this.akgr = new RelationsCollection();
			this.akgr[FormatIndexedName(1)] = new PackageRelationship(this.akgs, RecordTableEnumerator.b("", 12));
		}
		this.defaultContentType = this.GetWorkbookContentType(saveType);
		Dictionary<int, int> pivotCacheNestIdToId = this.WriteWorkbookAndSheetIds();
		Dictionary<XlsPivotCache, string> pivotCache = this.CollectPivotCaches();
		this.SaveSharedStringTable();
		this.partNames = this.SavePictureParts();
		this.SaveMacroParts();
		this.WriteWorkbook(pivotCacheNestIdToId, pivotCache);
		this.partNames = null;
	}

	/// <summary>
	/// Chooses a content type from two flags, whether the workbook has macros and whether it is
	/// saved as a template, giving four branches.
	/// </summary>
	private string GetWorkbookContentType(ExcelSaveType saveType)
	{
		string result;
		if (this.akgn.HasMacros)
		{
			if (saveType == ExcelSaveType.SaveAsTemplate)
			{
				result = RecordTableEnumerator.b("", 12);
			}
			else
			{
				result = RecordTableEnumerator.b("", 12);
			}
		}
		else if (saveType == ExcelSaveType.SaveAsTemplate)
		{
			result = RecordTableEnumerator.b("", 12);
		}
		else
		{
			result = RecordTableEnumerator.b("", 12);
		}
		return result;
	}

	/// <summary>
	/// A null caches collection counts as empty and yields an empty dictionary. Otherwise each
	/// cache is mapped to its part name, with an index starting at 1 and rising once per cache.
	/// </summary>
	private Dictionary<XlsPivotCache, string> CollectPivotCaches()
	{
		Dictionary<XlsPivotCache, string> result = new Dictionary<XlsPivotCache, string>();
		XlsPivotCachesCollection pivotCaches = this.akgn.PivotCaches;
		int count;
		if (pivotCaches == null)
		{
			count = 0;
		}
		else
		{
			count = pivotCaches.Count;
		}
		if (count > 0)
		{
			int index = 1;
			using (IEnumerator<XlsPivotCache> enumerator = pivotCaches.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					XlsPivotCache xlsPivotCache = enumerator.Current;
					string value = this.GetPivotCachePartName(xlsPivotCache, index);
					result[xlsPivotCache] = value;
					index++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A definition part is written only when the cache has no records, so recordsPath stays null
	/// in the other case; SavePivotCachePart runs either way.
	/// </summary>
	private string GetPivotCachePartName(XlsPivotCache cache, int index)
	{
		string recordsPath = null;
		if (!cache.HasCacheRecords)
		{
			recordsPath = this.WritePivotCacheDefinition(cache);
		}
		return this.SavePivotCachePart(cache, recordsPath);
	}

	/// <summary>
	/// The part name comes from the records counter. A non-empty preserved relations collection is
	/// used itself rather than a fresh one, so relations added here land in the cache's own
	/// collection.
	/// </summary>
	private string SavePivotCachePart(XlsPivotCache cache, string recordsPath)
	{
		string partName = this.NextPivotRecordsPartName(cache);
		RelationsCollection relations = new RelationsCollection();
		if (cache.preservedCacheRelations != null && cache.preservedCacheRelations.Count > 0)
		{
			relations = cache.preservedCacheRelations;
		}
		string relationId = null;
		// The link to the definition part gets a newly generated id and a leading '/' on its path.
		if (recordsPath != null)
		{
			relationId = relations.GenerateRelationId();
			relations[relationId] = new PackageRelationship(string.Concat('/', recordsPath), RecordTableEnumerator.b("", 19));
		}
		// A preserved external relation is stored under cache.RelationId and replaces any entry
		// already using that id.
		if (cache.PreservedExtenalRelation != null)
		{
			relations[cache.RelationId] = cache.PreservedExtenalRelation;
		}
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter textWriter = UtilityMethods.bum(memoryStream, Encoding.UTF8);
		XmlWriterHelper.akfe(textWriter, cache, this.akgn, relationId, relations);
		textWriter.Flush();
		// The content type is registered, the part is stored, and then its relations are written
		// next to it.
		this.akit(partName, RecordTableEnumerator.b("", 19));
		this.packageStore.rsy(partName, memoryStream, true, FileAttributes.Archive);
		this.WriteRelations(partName, relations);
		return partName;
	}

	/// <summary>
	/// Returns the stored part name, which the caller passes on as recordsPath.
	/// </summary>
	private string WritePivotCacheDefinition(XlsPivotCache cache)
	{
		string text = this.NextPivotCachePartName(cache);
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter recordWriter = UtilityMethods.bum(memoryStream, Encoding.UTF8);
		XmlWriterHelper.akfe(recordWriter, cache, memoryStream);
		recordWriter.Flush();
		this.packageStore.rsy(text, memoryStream, true, FileAttributes.Archive);
		this.akit(text, RecordTableEnumerator.b("", 12));
		return text;
	}

	/// <summary>
	/// Reads the counter, adds one and stores the new value, so each call gives a new number; a
	/// counter of 2 yields number 3.
	/// </summary>
	private string NextPivotCachePartName(XlsPivotCache cache)
	{
		int number = this.akiu() + 1;
		this.akiv(number);
		return string.Format(RecordTableEnumerator.b("", 16), number);
	}

	/// <summary>
	/// Same scheme as NextPivotCachePartName, but with its own counter.
	/// </summary>
	private string NextPivotRecordsPartName(XlsPivotCache cache)
	{
		int number = this.akis() + 1;
		this.akit(number);
		return string.Format(RecordTableEnumerator.b("", 1), number);
	}

	/// <summary>
	/// Results line up with the pictures list by index, and a null list yields an empty array.
	/// Pictures whose nkb() is already set are resolved in the first pass; the rest are resolved
	/// afterwards and have their new path passed to njo.
	/// </summary>
	private string[] SavePictureParts()
	{
		string[] array = null;
		MellaRio.Core.Spreadsheet.XlsWorkbookShapeData shapesData = this.akgn.ShapesData;
		List<BlipFormat> pictures = shapesData.Pictures;
		int count;
		if (pictures != null)
		{
			count = pictures.Count;
		}
		else
		{
			count = 0;
		}
		array = new string[count];
		List<int> pending = new List<int>();
		int i = 0;
		while (i < count)
		{
			BlipFormat picture = pictures[i];
			if (picture.nkb() == null)
			{
				pending.Add(i);
			}
			else
			{
				array[i] = this.ResolveShapeImagePath(picture);
			}
			i++;
		}
		int j = 0;
		int pendingCount = pending.Count;
		while (j < pendingCount)
		{
			int index = pending[j];
			BlipFormat pendingPicture = pictures[index];
			array[index] = this.ResolveShapeImagePath(pendingPicture);
			pendingPicture.njo(array[index]);
			j++;
		}
		return array;
	}

	/// <summary>
	/// A null picture throws, and a picture whose njy() is 0 yields null, leaving a null entry in
	/// the caller's array.
	/// </summary>
	private string ResolveShapeImagePath(BlipFormat picture)
	{
		if (picture == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (picture.njy() == 0)
		{
			return null;
		}
		return this.RegisterImage(picture.njz().__n5feceb66ffc86f38d952786c(), picture.nkb());
	}

	/// <summary>
	/// The content type is registered whether or not anything is stored; the part is written only
	/// when the returned dictionary is non-empty. currentStream is passed by reference and may be
	/// updated by the serializer.
	/// </summary>
	private Dictionary<int, int> WriteWorkbookAndSheetIds()
	{
		PartKeyBuilder keyBuilder = new PartKeyBuilder();
		this.contentTypes[keyBuilder.__n5feceb66ffc86f38d952786c(this.cachePath)] = RecordTableEnumerator.b("", 2);
		MemoryStream memoryStream = new MemoryStream();
		StreamWriter textWriter = new StreamWriter(memoryStream);
		XmlWriter xmlWriter = UtilityMethods.bum(textWriter);
		Dictionary<int, int> result = this.akie().__n5feceb66ffc86f38d952786c(xmlWriter, ref this.currentStream);
		xmlWriter.Flush();
		string text = this.cachePath;
		// A path that starts with '/' is passed through bum before it is used as the part name.
		if (this.cachePath[0] == '/')
		{
			text = UtilityMethods.bum(this.cachePath);
		}
		if (result.Count > 0)
		{
			this.packageStore.rsy(text, memoryStream, true, FileAttributes.Archive);
		}
		return result;
	}

	private void SaveSharedStringTable()
	{
		SSTDictionary sst = this.akgn.InnerSST;
		// Nothing is written, and no content type is registered, when the table has no active
		// entries.
		if (sst.ActiveCount > 0)
		{
			PartKeyBuilder keyBuilder = new PartKeyBuilder();
			this.contentTypes[keyBuilder.__n5feceb66ffc86f38d952786c(this.externalLinksPath)] = RecordTableEnumerator.b("", 9);
			MemoryPart memoryPart = new MemoryPart(new PackageStore.UpfCallback(this.akgn.AppImplementation.upf));
			StreamWriter textWriter = new StreamWriter(memoryPart);
			XmlWriter xmlWriter = UtilityMethods.bum(textWriter);
			this.akie().aibf(xmlWriter);
			xmlWriter.Flush();
			string text = this.externalLinksPath;
			if (this.externalLinksPath[0] == '/')
			{
				text = UtilityMethods.bum(this.externalLinksPath);
			}
			PackagePart part = this.packageStore.rsz(text);
			if (part != null)
			{
				part.amkc(memoryPart);
			}
			else
			{
				// A new part is created empty, with a null stream, and then filled by amkc in the
				// same way as an existing part.
				part = this.packageStore.rtg(text, null, false, FileAttributes.Archive);
				part.amkc(memoryPart);
			}
		}
	}

	private void SaveMacroParts()
	{
		// Runs only for macro workbooks whose version is Version97to2003; every other case writes
		// nothing.
		if (this.akgn.HasMacros)
		{
			if (this.akgn.Version == ExcelVersion.Version97to2003)
			{
				VbaProjectSource vbaSource = new VbaProjectSource(this.akgn.FullFileName);
				Stream stream = vbaSource.aeme().sqp();
				string text = RecordTableEnumerator.b("", 16);
				this.contentTypes[text] = RecordTableEnumerator.b("", 16);
				// pendingRelations is created only on first use, so relations already added
				// elsewhere are kept.
				if (this.pendingRelations == null)
				{
					this.pendingRelations = new RelationsCollection();
				}
				this.AddRelationship(this.pendingRelations, text, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null);
				// The content type and the relationship use the name before the '/' check changes
				// it; only the stored part uses the changed name.
				if (text[0] == '/')
				{
					text = UtilityMethods.bum(text);
				}
				this.packageStore.rsy(text, stream, true, FileAttributes.Archive);
			}
		}
	}
}
