/*
 * Loads a workbook from a compound storage. ReadWorkbook finds the main record stream and passes
 * it to ParseWorkbookStream, which parses the global records, sets up external-path and per-sheet
 * reference entries, then loads the sheets and applies options. ReadWorkbook then turns
 * linked-cell references into ranges and attaches embedded OLE object data to each sheet's cache
 * items, removing each consumed entry from the root storage, and finally reads an optional XML
 * stream into the tables. The RewriteStorage overloads apply one transform to a stream and to
 * every entry of a child storage.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal partial class RecordParser2
{
	#region Methods

	internal void ReadWorkbook(CompoundStorage storage)
	{
		// The storage is kept in ahes before any parsing starts.
		ahes = storage;

		MemoryStream stream = storage.GetRootStorage().GetStream("");
		if (stream != null)
		{
			storage.GetRootStorage().Remove("");
		}
		else
		{
			stream = storage.GetRootStorage().GetStream("");
			storage.GetRootStorage().Remove("");
		}

		// Only on this third lookup are the first six bytes compared with a fixed signature; any
		// mismatching byte throws FormulaException with InvalidFileFormat.
		if (stream == null)
		{
			stream = storage.GetRootStorage().GetStream("");
			// With no stream found, the method returns before any parsing or object loading.
			if (stream == null)
				return;

			byte[] header = new byte[6];
			stream.Read(header, 0, header.Length);

			if(header[0] != 0x09)
				throw(new FormulaException(ErrorCode3.InvalidFileFormat, "Workbook Globals Stream wrong record!") );
			if(header[1] != 0x08)
				throw(new FormulaException(ErrorCode3.InvalidFileFormat, "Workbook Globals Stream wrong record!") );
			if(header[2] != 0x10)
				throw(new FormulaException(ErrorCode3.InvalidFileFormat, "Workbook Globals Stream wrong record!") );
			if(header[3] != 0x00)
				throw(new FormulaException(ErrorCode3.InvalidFileFormat, "Workbook Globals Stream wrong record!") );
			if(header[4] != 0x00)
				throw(new FormulaException(ErrorCode3.InvalidFileFormat, "Workbook Globals Stream wrong record!") );
			if(header[5] != 0x06)
				throw(new FormulaException(ErrorCode3.InvalidFileFormat, "Workbook Globals Stream wrong record!") );

			storage.GetRootStorage().Remove("");
			// Read moved past the six checked bytes, so seeking back makes the parser start at the
			// signature itself.
			stream.Seek(-6L, SeekOrigin.Current);
		}

		ParseWorkbookStream(stream);

		// The length is read before the reference is dropped. Above 20,000,000 bytes a full
		// collection and a wait for finalizers run before the per-sheet pass.
		bool isLargeStream = stream.Length > 20000000L;
		stream = null;
		if (isLargeStream)
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		for (int sheetIndex = 0; sheetIndex < ahed.Count; sheetIndex++)
		{
			if (ahed.GetSheet(sheetIndex).LinkedCells != null && ahed.GetSheet(sheetIndex).LinkedCells.Count != 0)
			{
				foreach (CellRecord14 cell in ahed.GetSheet(sheetIndex).LinkedCells)
				{
					// A link with no reference text is skipped, as is one whose reference does not
					// resolve or yields no range.
					if (cell.Link == null || cell.Link.Reference == null || cell.Link.Reference.Length == 0)
						continue;

					CellReference4 reference = ahed.GetNameResolver().Resolve(cell.Link.Reference);
					if (reference == null)
						continue;

					CellRange3 range = reference.GetRange();
					if (range == null)
						continue;

					// The single resolved range serves as both first and last range. It is stored
					// only when Ranges is still null, so ranges already present are kept.
					CellRangeLink rangeLink = new CellRangeLink(cell.Link, range.Workbook(), range.ToFullReference());
					rangeLink.FirstRange = range;
					rangeLink.LastRange = range;

					if (cell.Link.Ranges == null)
					{
						cell.Link.Ranges = new CellRangeLink[1];
						cell.Link.Ranges[0] = rangeLink;
					}
				}
			}

			if (ahed.GetSheet(sheetIndex).GetObjectContainer() == null || ahed.GetSheet(sheetIndex).GetOleObjects().Count == 0)
				continue;

			foreach (CacheItem item in ahed.GetSheet(sheetIndex).GetOleObjects())
			{
				// Every object's id, embedded or not, raises the workbook's maximum id when
				// larger; with a starting maximum of 2 and ids 3, 7 and 5, the maximum ends at 7.
				if (item.GetId() > ahed.GetMaxObjectId())
					ahed.SetMaxObjectId(item.GetId());

				if (!item.IsEmbedded())
					continue;

				string storageName = "" + NumberFormatter2.FormatId(item.GetId());
				NameLookup objectStorage = storage.GetRootStorage().GetStorage(storageName);
				MemoryStream data = null;

				// Package storages give their stream directly. OLE storages are classified by the
				// first child found in the order below. Any other storage gives a stream that is
				// removed from it.
				if (NameValidator.IsPackageStorage(objectStorage))
				{
					data = objectStorage.GetStream("");
					item.SetIsPackage(true);
				}
				else if (NameValidator.IsOleStorage(objectStorage))
				{
					bool hasProgId = false;
					string progId = null;

					if (objectStorage.GetStream("") != null)
					{
						item.SetKind(ObjectKind.Native);
					}
					else if (objectStorage.GetStream("") != null)
					{
						item.SetKind(ObjectKind.Package);
					}
					else if (objectStorage.GetStream("") != null)
					{
						item.SetKind(ObjectKind.Contents);
					}
					else if (objectStorage.GetStream("") != null)
					{
						item.SetKind(ObjectKind.Equation);
					}
					else if (objectStorage.GetStorage("") != null)
					{
						item.SetKind(ObjectKind.Storage);
						Guid classId = objectStorage.GetClassId();
						objectStorage = objectStorage.GetStorage("");
						objectStorage.SetClassId(classId);
					}
					else if (objectStorage.GetStream("") != null)
					{
						Guid classId = objectStorage.GetClassId();
						data = objectStorage.GetStream("");
						objectStorage.SetClassId(classId);
						hasProgId = true;
						progId = storageName;

						// A recognised document kind sets a ProgId built from the storage name. An
						// unrecognised kind clears hasProgId, so the storage is serialized below
						// instead.
						BlockKind3 kind = DateConverter.DetectKind(data);
						if (kind == BlockKind3.WordDocument)
						{
							progId += "";
							item.SetKind(ObjectKind.Document);
						}
						else if (kind == BlockKind3.Workbook)
						{
							item.SetKind(ObjectKind.Workbook);
						}
						else if (kind == BlockKind3.Presentation)
						{
							progId += "";
							item.SetKind(ObjectKind.Presentation);
						}
						else if (kind == BlockKind3.Slideshow)
						{
							progId += "";
							item.SetKind(ObjectKind.Slideshow);
						}
						else
						{
							hasProgId = false;
						}

						if (hasProgId)
							item.SetProgId(progId, false, false);
					}

					// Without a ProgId, the whole object storage (the child one for the Storage
					// kind) is saved as a compound file into a new MemoryStream.
					if (!hasProgId)
					{
						CompoundStorage objectPackage = new CompoundStorage(objectStorage);
						data = new MemoryStream();
						objectPackage.SaveToStream(data);
					}
				}
				else
				{
					data = objectStorage.GetStream("");
					objectStorage.Remove("");
				}

				// Objects that produced no data keep their storage in the root.
				if (data == null)
					continue;

				storage.GetRootStorage().Remove(storageName);
				item.SetClassId(objectStorage.GetClassId());
				item.SetDirty(false);

				// Linked items keep the MemoryStream itself; other items get a byte-array copy of
				// its contents.
				if (item.IsLinked)
					item.SetData(data);
				else
					item.SetData(data.ToArray());
			}
		}

		IList keys = storage.GetRootStorage().GetKeyList();
		for (int keyIndex = 0; keyIndex < keys.Count; ++keyIndex)
		{
			string key = (string)keys[keyIndex];
			if (key.StartsWith(""))
				Convert.ToInt32(key.Substring(3), 16);
		}

		// Options are enabled merely by the presence of this root stream.
		if (storage.GetRootStorage().GetStream("") != null)
			ahec.GetOptions().SetEnabled(true);

		MemoryStream xmlStream = storage.GetRootStorage().GetStream("");
		if (xmlStream == null)
			return;

		// The XML stream is removed from the root before reading, and the reader is closed in
		// finally even when ReadElement throws.
		storage.GetRootStorage().Remove("");

		XmlTextReader reader = null;
		try
		{
			reader = XmlHelper.CreateReaderFromStream(xmlStream);
			RecordTable6 table = new RecordTable6(ahed.GetTables());
			WorksheetReader4 worksheetReader = new WorksheetReader4(table);
			worksheetReader.ReadElement(reader);
		}
		finally
		{
			if (reader != null)
				reader.Close();
		}
	}

	/// <summary>
	/// The stream is transformed and then restored to the caller's position. Each entry of the
	/// child storage, if that storage exists, is transformed and rewound to 0. Each entry must be a
	/// MemoryStream or the cast throws.
	/// </summary>
	private void RewriteStorage(Stream stream, CompoundStorage storage, KeyedByteTransform transform)
	{
		PackedFileRewriter rewriter = new PackedFileRewriter();
		long position = stream.Position;
		rewriter.RewriteWithCipher(stream, transform);
		stream.Position = position;

		NameLookup entries = storage.GetRootStorage().GetStorage("");
		if (entries == null)
			return;

		for (int i = 0; i < entries.Count; i++)
		{
			MemoryStream entry = (MemoryStream)entries.GetByIndex(i);
			rewriter.RewriteWithCipher(entry, transform);
			entry.Position = 0L;
		}
	}

	/// <summary>
	/// Same pattern as the other overloads, using RewritePackedEntries with the given crypto info.
	/// </summary>
	private void RewriteStorage(Stream stream, CompoundStorage storage, CryptoInfo cryptoInfo)
	{
		PackedFileRewriter rewriter = new PackedFileRewriter();
		long position = stream.Position;
		rewriter.RewritePackedEntries(stream, cryptoInfo);
		stream.Position = position;

		NameLookup entries = storage.GetRootStorage().GetStorage("");
		if (entries == null)
			return;

		for (int i = 0; i < entries.Count; i++)
		{
			MemoryStream entry = (MemoryStream)entries.GetByIndex(i);
			rewriter.RewritePackedEntries(entry, cryptoInfo);
			entry.Position = 0L;
		}
	}

	/// <summary>
	/// Same pattern again, using RewriteArchive with the page encryptor.
	/// </summary>
	private void RewriteStorage(Stream stream, CompoundStorage storage, PageEncryptor encryptor)
	{
		PackedFileRewriter rewriter = new PackedFileRewriter();
		long position = stream.Position;
		rewriter.RewriteArchive(stream, encryptor);
		stream.Position = position;

		NameLookup entries = storage.GetRootStorage().GetStorage("");
		if (entries == null)
			return;

		for (int i = 0; i < entries.Count; i++)
		{
			MemoryStream entry = (MemoryStream)entries.GetByIndex(i);
			rewriter.RewriteArchive(entry, encryptor);
			entry.Position = 0L;
		}
	}

	/// <summary>
	/// The opened storage is kept in ahet before reading, so the field is set even if ReadWorkbook
	/// throws.
	/// </summary>
	internal CompoundStorage OpenPackageFromPath(string fileName)
	{
		ahet = new CompoundStorage(fileName);
		ReadWorkbook(ahet);
		return ahet;
	}

	internal CompoundStorage OpenPackageFromStream(Stream stream)
	{
		ahet = new CompoundStorage(stream);
		ReadWorkbook(ahet);
		return ahet;
	}

	internal void AttachPackage(CompoundStorage storage)
	{
		ahet = storage;
		ReadWorkbook(storage);
	}

	private void ParseWorkbookStream(MemoryStream stream)
	{
		RecordStream records = new RecordStream(stream);
		// Sheets are reset before record parsing so that the sheet count reflects only this
		// stream.
		ahed.ResetSheets();
		ParseRecord(records);

		// With no external entries, a single relative path is created at index 0. Otherwise the
		// index is that of the first relative entry, staying 0 when none is relative; for entries
		// [absolute, relative, relative] it becomes 1.
		int firstRelativeIndex = 0;
		if (ahed.GetExternalEntries() == null || ahed.GetExternalEntries().Count == 0)
		{
			ahed.SetExternalEntries(new EntryCollection3());
			FilePath path = new FilePath();
			path.IsRelative(true);
			ahed.GetExternalEntries().AppendEntry(path);
			firstRelativeIndex = 0;
		}
		else
		{
			for (int i = 0; i < ahed.GetExternalEntries().Count; i++)
			{
				FilePath path = ahed.GetExternalEntries().GetEntry(i);
				if (path.IsRelative())
				{
					firstRelativeIndex = i;
					break;
				}
			}
		}

		for (int sheetIndex = 0; sheetIndex < ahed.Count; sheetIndex++)
		{
			// Each sheet gets the entry (firstRelativeIndex, i, i); the ushort casts wrap values
			// above 65535.
			ahed.GetReferenceTable().Add((ushort)firstRelativeIndex, (ushort)sheetIndex, (ushort)sheetIndex);
		}

		// The link table is attached only after the entry list is final; sheets are loaded next,
		// and options are applied last.
		ahed.GetLinkTable().Attach(ahed.GetExternalEntries());
		LoadSheets(records);
		FinishLoading();
	}

	private void FinishLoading()
	{
		ahed.Options.Apply();
	}

	private void ReadHeaderRecord(RecordStream records, bool isGlobals)
	{
		// For globals the record type must be 2150; otherwise it must be 60 or 235. Any other type
		// throws IOException, and both accepted paths continue with ReadSubstream.
		ahek = records.ReadRecordType(ahem);

		if (isGlobals)
		{
			if (ahek != 2150)
				throw new IOException("");
			ReadSubstream(records);
			return;
		}

		if (ahek != 60 && ahek != 235)
			throw new IOException("");
		ReadSubstream(records);
	}

	#endregion
}
