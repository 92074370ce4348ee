/*
 * Loads a workbook from a compound storage: it picks the main record stream, parses its records,
 * then gives sheet snapshots formula encoders, moves embedded object data out of their
 * sub-storages, and reads a pivot cache XML stream if one exists. LoadFromFile, LoadFromStream and
 * SetWorkbook each store the storage and call LoadWorkbook, which calls ReadRecords. ReadRecords
 * sets up default entries and the sheet mapping before it reads the document body. Streams
 * consumed here are removed from the root storage. The three private cipher helpers run a
 * StreamCipher over one stream and then over every stream in the sheets index storage.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal partial class RecordStreamReader
{
	internal void LoadWorkbook(ObjectFormatter A_0)
	{
		this.agfe = A_0;
		MemoryStream memoryStream;
		// The stream named Workbook is tried first, then a second name. The chosen name is removed
		// from the root so that later scans of the root do not see it again.
		memoryStream = A_0.GetRoot().GetStream("Workbook");
		if (memoryStream != null)
		{
			A_0.GetRoot().Remove("Workbook");
		}
		else
		{
			memoryStream = A_0.GetRoot().GetStream("UNREADABLE_1");
			A_0.GetRoot().Remove("UNREADABLE_1");
		}
		// Third fallback: the stream must start with six fixed bytes, or InvalidFormat is thrown.
		// After the check the position moves back 6, so ReadRecords reads from the start, header
		// included.
		if (memoryStream == null)
		{
			memoryStream = A_0.GetRoot().GetStream("UNREADABLE_2");
			if (memoryStream == null)
			{
				return;
			}
			byte[] header;
			header = new byte[6];
			memoryStream.Read(header, 0, header.Length);
			if (header[0] != 9 || header[1] != 8 || header[2] != 16 || header[3] != 0 || header[4] != 0 || header[5] != 6)
			{
				throw new SpreadsheetException2(ErrorCode2.InvalidFormat, "UNREADABLE_3");
			}
			A_0.GetRoot().Remove("UNREADABLE_2");
			memoryStream.Seek(-6L, SeekOrigin.Current);
		}
		this.ReadRecords(memoryStream);
		bool isLarge;
		// The length is taken before the reference is dropped. Above 20,000,000 bytes, a full
		// collection runs before the per-sheet work.
		isLarge = memoryStream.Length > 20000000L;
		memoryStream = null;
		if (isLarge)
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
		int num;
		num = 0;
		while (num < this.agep.Count)
		{
			// A snapshot gets an encoder only if its source name is found in the cells and that
			// cell has an observer. The encoder spans the observer's first to last index. It is
			// stored only when Encoders is null, so an existing array is left unchanged.
			if (this.agep.GetSheet(num).Snapshots != null && this.agep.GetSheet(num).Snapshots.Count != 0)
			{
				foreach (GridSnapshot snapshot in this.agep.GetSheet(num).Snapshots)
				{
					if (snapshot.Node == null || snapshot.Node.SourceName == null || snapshot.Node.SourceName.Length == 0)
					{
						continue;
					}
					CellRecord2 cell;
					cell = this.agep.GetCells().Find(snapshot.Node.SourceName);
					if (cell == null)
					{
						continue;
					}
					Observer observer;
					observer = cell.GetObserver();
					if (observer == null)
					{
						continue;
					}
					FormulaEncoder encoder;
					encoder = new FormulaEncoder(snapshot.Node, observer.GetFirstIndex(), observer.GetLastIndex());
					encoder.range = observer;
					encoder.SecondRange = observer;
					if (snapshot.Node.Encoders == null)
					{
						snapshot.Node.Encoders = new FormulaEncoder[1];
						snapshot.Node.Encoders[0] = encoder;
					}
				}
			}
			if (this.agep.GetSheet(num).GetObjectContainer() != null && this.agep.GetSheet(num).GetOleObjects().Count != 0)
			{
				foreach (OleObjectRecord oleObject in this.agep.GetSheet(num).GetOleObjects())
				{
					// The highest object id is tracked over every OLE object, linked ones
					// included, before the embedded check skips anything.
					if (oleObject.GetObjectId() > this.agep.GetMaxObjectId())
					{
						this.agep.SetMaxObjectId(oleObject.GetObjectId());
					}
					if (!oleObject.IsEmbedded())
					{
						continue;
					}
					string storageName;
					// The sub-storage name is a fixed prefix plus the id formatted by
					// FormatIntegerSenary.
					storageName = "UNREADABLE_4" + ValueConverter3.FormatIntegerSenary(oleObject.GetObjectId());
					Records storage;
					storage = A_0.GetRoot().GetStorage(storageName);
					MemoryStream dataStream;
					dataStream = null;
					// There are three cases: a linked storage, a non-compound storage, and a
					// compound storage whose contents set the object type.
					if (RangeHelper.IsLinkedObject(storage))
					{
						dataStream = storage.GetStream("UNREADABLE_5");
						oleObject.SetLinked(true);
					}
					else if (!RangeHelper.IsCompoundObject(storage))
					{
						dataStream = storage.GetStream("UNREADABLE_6");
						storage.Remove("UNREADABLE_6");
					}
					else
					{
						// isWorkbook is true only when an embedded stream of a recognised format
						// is used directly. Otherwise the storage is re-serialized below.
						bool isWorkbook;
						isWorkbook = false;
						if (storage.GetStream("UNREADABLE_7") != null)
						{
							oleObject.SetObjectType(OleObjectType.Package);
						}
						else if (storage.GetStream("UNREADABLE_8") != null)
						{
							oleObject.SetObjectType(OleObjectType.NativeData);
						}
						else if (storage.GetStream("UNREADABLE_9") != null)
						{
							oleObject.SetObjectType(OleObjectType.Contents);
						}
						else if (storage.GetStream("UNREADABLE_10") != null)
						{
							oleObject.SetObjectType(OleObjectType.Document);
						}
						else if (storage.GetStorage("UNREADABLE_11") != null)
						{
							oleObject.SetObjectType(OleObjectType.Storage);
							Guid classId;
							classId = storage.GetClassId();
							storage = storage.GetStorage("UNREADABLE_11");
							storage.SetClassId(classId);
						}
						else if (storage.GetStream("UNREADABLE_12") != null)
						{
							Guid classId;
							classId = storage.GetClassId();
							dataStream = storage.GetStream("UNREADABLE_12");
							storage.SetClassId(classId);
							isWorkbook = true;
							string progId;
							progId = storageName;
							BiffStream format;
							// The detected format picks the object type and any suffix on the prog
							// id. An unrecognised format clears isWorkbook, so the storage is
							// re-serialized instead.
							format = DateConverter.DetectFormat(dataStream);
							if (format == BiffStream.Biff8)
							{
								progId += "UNREADABLE_13";
								oleObject.SetObjectType(OleObjectType.Biff8Workbook);
							}
							else if (format == BiffStream.OpenXml)
							{
								oleObject.SetObjectType(OleObjectType.OpenXmlWorkbook);
							}
							else if (format == BiffStream.OpenXmlMacro)
							{
								progId += "UNREADABLE_14";
								oleObject.SetObjectType(OleObjectType.OpenXmlMacro);
							}
							else if (format == BiffStream.OpenXmlTemplate)
							{
								progId += "UNREADABLE_15";
								oleObject.SetObjectType(OleObjectType.OpenXmlTemplate);
							}
							else
							{
								isWorkbook = false;
							}
							if (isWorkbook)
							{
								oleObject.SetProgId(progId, false, false);
							}
						}
						if (!isWorkbook)
						{
							// The whole storage, or the inner one in the Storage case, is written
							// into a fresh memory stream.
							ObjectFormatter formatter;
							formatter = new ObjectFormatter(storage);
							dataStream = new MemoryStream();
							formatter.Save(dataStream);
						}
					}
					// Only the linked and non-compound branches can leave dataStream null. In that
					// case the storage stays in the root.
					if (dataStream == null)
					{
						continue;
					}
					A_0.GetRoot().Remove(storageName);
					oleObject.SetClassId(storage.GetClassId());
					oleObject.SetChanged(false);
					// KeepsStream decides whether the object holds the stream itself or a
					// byte-array copy of its contents.
					if (!oleObject.KeepsStream())
					{
						oleObject.SetData(dataStream.ToArray());
					}
					else
					{
						oleObject.SetDataStream(dataStream);
					}
				}
			}
			num++;
		}
		IList keys;
		keys = A_0.GetRoot().GetKeyList();
		num = 0;
		while (num < keys.Count)
		{
			string text;
			text = (string)keys[num];
			if (text.StartsWith("_SX_DB_CUR_"))
			{
				Convert.ToInt32(text.Substring(3), 16);
			}
			num++;
		}
		// The presence of this stream alone sets the pivot-cache flag.
		memoryStream = A_0.GetRoot().GetStream("_SX_DB_CUR");
		if (memoryStream != null)
		{
			this.ageo.GetOptions().SetPivotCachePresent(true);
		}
		memoryStream = A_0.GetRoot().GetStream("_SX_DB_CUR");
		if (memoryStream == null)
		{
			return;
		}
		// The stream is removed, then parsed as XML into the workbook's pivot caches. The reader
		// is closed in the finally block even if reading throws.
		A_0.GetRoot().Remove("_SX_DB_CUR");
		XmlTextReader reader;
		reader = null;
		try
		{
			reader = XmlReaderFactory.Create(memoryStream);
			WorkbookContext3 context;
			context = new WorkbookContext3(this.agep.GetPivotCaches());
			PivotCacheReader cacheReader;
			cacheReader = new PivotCacheReader(context);
			cacheReader.Read(reader);
		}
		finally
		{
			if (reader != null)
			{
				reader.Close();
			}
		}
	}
	/// <summary>
	/// Process runs on A_0 from its current position, and the position is restored afterwards. If
	/// the sheets index storage is missing, only A_0 is processed. Otherwise each entry, cast to
	/// MemoryStream, is processed and rewound to 0.
	/// </summary>
	private void WriteSharedStrings(Stream A_0, ObjectFormatter A_1, PasswordVerifier A_2)
	{
		int num;
		num = 0;
		StreamCipher cipher;
		cipher = new StreamCipher();
		long position;
		position = A_0.Position;
		cipher.Process(A_0, A_2);
		A_0.Position = position;
		Records sheets;
		sheets = A_1.GetRoot().GetStorage("__SHEETS_INDEX_");
		if (sheets == null)
		{
			return;
		}
		while (num < sheets.Count)
		{
			MemoryStream fromStream;
			fromStream = (MemoryStream)sheets.GetByIndex(num);
			cipher.Process(fromStream, A_2);
			fromStream.Position = 0L;
			num++;
		}
	}
	/// <summary>
	/// Follows the same steps as WriteSharedStrings, but uses Transform with a ProtectionInfo.
	/// </summary>
	private void WriteStyles(Stream A_0, ObjectFormatter A_1, ProtectionInfo A_2)
	{
		int num;
		num = 0;
		StreamCipher cipher;
		cipher = new StreamCipher();
		long position;
		position = A_0.Position;
		cipher.Transform(A_0, A_2);
		A_0.Position = position;
		Records sheets;
		sheets = A_1.GetRoot().GetStorage("__SHEETS_INDEX_");
		if (sheets == null)
		{
			return;
		}
		while (num < sheets.Count)
		{
			MemoryStream fromStream;
			fromStream = (MemoryStream)sheets.GetByIndex(num);
			cipher.Transform(fromStream, A_2);
			fromStream.Position = 0L;
			num++;
		}
	}
	/// <summary>
	/// Follows the same steps again, using the Transform overload that takes an EncryptionInfo.
	/// </summary>
	private void WriteNames(Stream A_0, ObjectFormatter A_1, EncryptionInfo A_2)
	{
		int num;
		num = 0;
		StreamCipher cipher;
		cipher = new StreamCipher();
		long position;
		position = A_0.Position;
		cipher.Transform(A_0, A_2);
		A_0.Position = position;
		Records sheets;
		sheets = A_1.GetRoot().GetStorage("__SHEETS_INDEX_");
		if (sheets == null)
		{
			return;
		}
		while (num < sheets.Count)
		{
			MemoryStream fromStream;
			fromStream = (MemoryStream)sheets.GetByIndex(num);
			cipher.Transform(fromStream, A_2);
			fromStream.Position = 0L;
			num++;
		}
	}
	/// <summary>
	/// The new storage is kept in agff and returned so the caller can reuse it after loading.
	/// </summary>
	internal ObjectFormatter LoadFromFile(string A_0)
	{
		this.agff = new ObjectFormatter(A_0);
		this.LoadWorkbook(this.agff);
		return this.agff;
	}
	internal ObjectFormatter LoadFromStream(Stream A_0)
	{
		this.agff = new ObjectFormatter(A_0);
		this.LoadWorkbook(this.agff);
		return this.agff;
	}
	internal void SetWorkbook(ObjectFormatter A_0)
	{
		this.agff = A_0;
		this.LoadWorkbook(A_0);
	}
	private void ReadRecords(MemoryStream A_0)
	{
		RecordReader4 reader;
		reader = new RecordReader4(A_0);
		this.agep.ResetReading();
		this.ParseRecord(reader);
		ushort num;
		num = 0;
		// With no entries, a list holding one default context is created and num stays 0.
		// Otherwise num is the index of the first default entry, or stays 0 if there is none.
		if (this.agep.GetEntries() == null || this.agep.GetEntries().Count == 0)
		{
			this.agep.SetEntries(new EntryList3());
			FormulaContext context;
			context = new FormulaContext();
			context.SetDefault(true);
			this.agep.GetEntries().AppendEntry(context);
			num = 0;
		}
		else
		{
			int num3;
			num3 = 0;
			while (num3 < this.agep.GetEntries().Count)
			{
				bool flag;
				flag = this.agep.GetEntries().GetAt(num3).IsDefault();
				if (flag)
				{
					num = (ushort)num3;
					break;
				}
				num3++;
			}
		}
		int num2;
		num2 = 0;
		// Each sheet i is mapped under entry num to (i, i). For example, three sheets with the
		// default entry at 1 give Map(1,0,0), Map(1,1,1) and Map(1,2,2).
		while (num2 < this.agep.Count)
		{
			this.agep.GetSheetMap().Map(num, (ushort)num2, (ushort)num2);
			num2++;
		}
		// The reference table is filled from the entries after the mapping and before the document
		// body is read.
		this.agep.GetReferenceTable().Import(this.agep.GetEntries());
		this.ReadDocument(reader);
		this.ReleaseResources();
	}
	private void ReleaseResources()
	{
		this.agep.Cache.Clear();
	}
	/// <summary>
	/// Reads the next record type into agew, using agey. When A_1 is true only 2150 is accepted;
	/// otherwise only 60 or 235. Any other type throws an IOException, and an accepted type's data
	/// is read by ReadData.
	/// </summary>
	private void WriteHeader(RecordReader4 A_0, bool A_1)
	{
		this.agew = A_0.ReadRecordType(this.agey);
		if (A_1)
		{
			if (this.agew != 2150)
			{
				throw new IOException("UNREADABLE_16");
			}
			this.ReadData(A_0);
			return;
		}
		ushort num;
		num = this.agew;
		if (num == 60 || num == 235)
		{
			this.ReadData(A_0);
			return;
		}
		throw new IOException("UNREADABLE_16");
	}
}
