using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

/// <summary>
/// Holds the data of an embedded or linked object and its preview picture.
/// </summary>
internal class BinaryImageHolder : ChartShape
{
	#region Private fields
	/// <summary>
	/// Flag of changed link data
	/// </summary>
	private bool isDirty;

	/// <summary>
	/// Object data goes here
	/// </summary>
	private byte[] pageData;

	/// <summary>
	/// Flag of embedded file
	/// </summary>
	private bool isEmbedded;

	/// <summary>
	/// Object title
	/// </summary>
	private string title;

	/// <summary>
	/// Flag of active object
	/// </summary>
	private bool isActive;

	/// <summary>
	/// Source file path
	/// </summary>
	private string fileName;

	/// <summary>
	/// Object id
	/// </summary>
	private int objectId;

	/// <summary>
	/// Class id of the object
	/// </summary>
	private Guid classId;

	/// <summary>
	/// Flags
	/// </summary>
	private byte flags = 1;

	/// <summary>
	/// Kind of the object
	/// </summary>
	private OleState state = OleState.Unknown;

	/// <summary>
	/// Index of the linked name entry
	/// </summary>
	internal int cachedIndex = -1;
	#endregion

	#region Constructors
	/// <summary>
	/// Create a new object holder
	/// </summary>
	/// <param name="collection">Owning shape collection</param>
	internal BinaryImageHolder(ShapeCollection collection) :
			base(collection, ElementKind4.OleObject, collection)
	{
		isDirty = false;
		classId = Guid.Empty;
	}
	#endregion

	#region Methods
	/// <summary>
	/// Flag of changed link data
	/// </summary>
	internal bool GetIsDirty()
	{
		return isDirty;
	}

	/// <summary>
	/// Set flag of changed link data
	/// </summary>
	internal void SetIsDirty(bool value)
	{
		isDirty = value;
	}

	/// <summary>
	/// Reads the flags
	/// </summary>
	internal byte GetFlags()
	{
		return flags;
	}

	/// <summary>
	/// Sets the flags
	/// </summary>
	internal void SetFlags(byte value)
	{
		flags = value;
	}

	/// <summary>
	/// Flag bit 0x01
	/// </summary>
	public bool GetIsLocked()
	{
		return (flags & 0x01) != 0;
	}

	/// <summary>
	/// Set flag bit 0x01
	/// </summary>
	public void SetIsLocked(bool value)
	{
		if (value)
		{
			flags |= 0x01;
			return;
		}
		flags &= 0xFE;
	}

	/// <summary>
	/// Flag bit 0x02
	/// </summary>
	public bool GetIsHidden()
	{
		return (flags & 0x02) == 0x02;
	}

	/// <summary>
	/// Set flag bit 0x02
	/// </summary>
	internal void SetIsFixedSize(bool value)
	{
		flags = (byte)((flags & 0xFD) | ((value ? 1 : 0) << 1));
	}

	/// <summary>
	/// Flag bit 0x08
	/// </summary>
	public bool GetIsPrinted()
	{
		return (flags & 0x08) != 0;
	}

	/// <summary>
	/// Set flag bit 0x08
	/// </summary>
	public void SetIsPrinted(bool value)
	{
		if (value)
		{
			flags |= 0x08;
			return;
		}
		flags &= 0xF7;
	}

	/// <summary>
	/// Flag bit 0x10
	/// </summary>
	internal bool GetIsExported()
	{
		return (flags & 0x10) != 0;
	}

	/// <summary>
	/// Picture record linked to this object
	/// </summary>
	internal ShapeItem2 GetLinkedRecord()
	{
		if (GetRecordIndex() > 0)
			return GetSourcePalette().GetDrawingGroup().GetImages().GetImage(GetRecordIndex() - 1);
		return null;
	}

	/// <summary>
	/// Image info of the linked picture
	/// </summary>
	internal ImageInfo2 GetImageInfo()
	{
		if (GetLinkedRecord() != null)
			return GetLinkedRecord().GetImageInfo();
		return null;
	}

	/// <summary>
	/// Index of the linked picture record
	/// </summary>
	internal int GetRecordIndex()
	{
		return GetProperties().GetOptions().GetInt((ushort)0x4104, 0);
	}

	/// <summary>
	/// Set index of the linked picture record
	/// </summary>
	internal void SetRecordIndex(int value)
	{
		GetProperties().GetOptions().SetValue((ushort)0x4104, AccessFlags2.None, value);
		GetProperties().GetOptions().SetValue((ushort)0x010B, AccessFlags2.None, value);
	}

	/// <summary>
	/// Bytes of the linked picture
	/// </summary>
	public byte[] GetImageBytes()
	{
		ShapeItem2 record = GetLinkedRecord();
		if (record == null)
			return null;
		return record.GetImageBytes();
	}

	/// <summary>
	/// Object data goes here
	/// </summary>
	public byte[] GetPageData()
	{
		return pageData;
	}

	/// <summary>
	/// Set object data
	/// </summary>
	public void SetPageData(byte[] value)
	{
		pageData = value;
	}

	/// <summary>
	/// Text shown instead of the picture
	/// </summary>
	public string GetDisplayText()
	{
		if ((GetOptionCode() & 10) == 0)
			return null;
		return GetProperties().GetOptions().GetString((ushort)0xC105);
	}

	/// <summary>
	/// Set text shown instead of the picture and drop the linked picture
	/// </summary>
	public void EmbedFile(string value)
	{
		GetProperties().GetOptions().SetValue((ushort)0xC105, AccessFlags2.Complex, value);
		SetOptionCode(14);
		if (GetProperties().GetOptions().GetValue((ushort)0x4104) != null)
		{
			GetLinkedRecord().Release();
			GetProperties().GetOptions().Remove((ushort)0x4104);
		}
	}

	/// <summary>
	/// Option code
	/// </summary>
	internal int GetOptionCode()
	{
		return GetProperties().GetOptions().GetInt((ushort)0x0106, 0);
	}

	/// <summary>
	/// Set option code
	/// </summary>
	internal void SetOptionCode(int value)
	{
		GetProperties().GetOptions().SetValue((ushort)0x0106, AccessFlags2.None, value);
	}

	/// <summary>
	/// Check if the file extension is in the supported list
	/// </summary>
	internal bool IsSupportedExtension()
	{
		if (fileName != null && fileName != "")
		{
			string extension = Path.GetExtension(fileName);
			if (extension != null)
			{
				if (LookupTables2.SupportedExtensions == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(13);
					table.Add("", 0);
					table.Add("", 1);
					table.Add("", 2);
					table.Add("", 3);
					table.Add("", 4);
					table.Add("", 5);
					table.Add("", 6);
					table.Add("", 7);
					table.Add("", 8);
					table.Add("", 9);
					table.Add("", 10);
					table.Add("", 11);
					table.Add("", 12);
					LookupTables2.SupportedExtensions = table;
				}
				int index;
				if (LookupTables2.SupportedExtensions.TryGetValue(extension, out index) && index >= 0 && index <= 12)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Build storage bytes of the object
	/// </summary>
	internal byte[] BuildStorageBytes()
	{
		if (IsSupportedExtension())
			return pageData;
		if (isEmbedded)
		{
			RecordContainer container = new RecordContainer(classId);
			MemoryStream package = new MemoryStream(BuildPackageBytes());
			container.GetRoot().AddStream("", package);
			MemoryStream output = new MemoryStream();
			container.Save((Stream)output);
			return output.ToArray();
		}
		if (NameValidator2.IsCompoundFile(pageData))
			return pageData;
		RecordContainer storage = new RecordContainer(classId);
		MemoryStream content = new MemoryStream(pageData);
		storage.GetRoot().AddStream("", content);
		MemoryStream result = new MemoryStream();
		storage.Save((Stream)result);
		return result.ToArray();
	}

	/// <summary>
	/// Load object from storage bytes
	/// </summary>
	internal void LoadFromBytes(byte[] value)
	{
		if (!NameValidator2.IsCompoundFile(value))
		{
			pageData = value;
			return;
		}
		MemoryStream stream = new MemoryStream(value);
		RecordContainer container = new RecordContainer((Stream)stream);
		RecordTable root = container.GetRoot();
		classId = root.GetClassId();
		isDirty = false;
		if (NameValidator2.HasNativeStream(root))
		{
			stream = root.GetStream("");
			isEmbedded = true;
			ReadFromStream(stream);
			return;
		}
		if (!NameValidator2.IsOfficeDocument(root))
		{
			stream = root.GetStream("");
			pageData = stream.ToArray();
			return;
		}
		if (root.GetStream("") != null)
		{
			SetState(OleState.Worksheet);
		}
		else if (root.GetStream("") != null)
		{
			SetState(OleState.Presentation);
		}
		else if (root.GetStream("") != null)
		{
			SetState(OleState.Document);
			root.Remove((object)"");
		}
		else if (root.GetStream("") != null)
		{
			SetState(OleState.Pdf);
		}
		pageData = value;
	}

	/// <summary>
	/// Check if the object keeps its default name
	/// </summary>
	internal bool IsDefaultName()
	{
		switch (flags)
		{
			case 0:
			case 1:
			case 5:
			case 8:
			case 9:
				return true;
			case 3:
				if (title == null)
					return false;
				return title == "";
			default:
				return false;
		}
	}

	/// <summary>
	/// Build package bytes of the object
	/// </summary>
	internal byte[] BuildPackageBytes()
	{
		if (fileName != null && fileName != "")
		{
			string path = fileName;
			int slash = path.LastIndexOf('\\');
			string shortName = path.Substring(slash + 1);
			byte[] nameBytes = Encoding.Default.GetBytes(shortName);
			byte[] pathBytes = Encoding.Default.GetBytes(fileName);
			int length = pathBytes.Length * 2 + nameBytes.Length + 19 + pageData.Length;
			byte[] package = new byte[length + 4];
			Array.Copy(BitConverter.GetBytes(length), 0, package, 0, 4);
			int offset = 4;
			package[offset] = 2;
			offset += 2;
			Array.Copy(nameBytes, 0, package, offset, nameBytes.Length);
			offset += nameBytes.Length + 1;
			Array.Copy(pathBytes, 0, package, offset, pathBytes.Length);
			offset += pathBytes.Length + 1;
			package[offset + 2] = 3;
			offset += 4;
			Array.Copy(BitConverter.GetBytes(pathBytes.Length + 1), 0, package, offset, 4);
			offset += 4;
			Array.Copy(pathBytes, 0, package, offset, pathBytes.Length);
			offset += pathBytes.Length + 1;
			Array.Copy(BitConverter.GetBytes(pageData.Length), 0, package, offset, 4);
			offset += 4;
			Array.Copy(pageData, 0, package, offset, pageData.Length);
			return package;
		}
		if (pageData == null || pageData.Length == 0)
			return new byte[0];
		int size = pageData.Length;
		byte[] result = new byte[size + 4];
		Array.Copy(BitConverter.GetBytes(size), 0, result, 0, 4);
		Array.Copy(pageData, 0, result, 4, pageData.Length);
		return result;
	}

	/// <summary>
	/// Read object data from a package stream
	/// </summary>
	internal void ReadFromStream(MemoryStream stream)
	{
		byte[] data = stream.ToArray();
		if (data.Length == 0)
			return;
		int size = BitConverter.ToInt32(data, 0);
		int type = BitConverter.ToInt16(data, 4);
		if (type == 2)
		{
			int offset = 6;
			ReadAnsiString(data, ref offset);
			fileName = ReadAnsiString(data, ref offset);
			offset += 8;
			SkipNullTerminated(data, ref offset);
			if (offset < 0 || offset > data.Length - 4)
				throw new InvalidDataException();
			int contentLength = BitConverter.ToInt32(data, offset);
			offset += 4;
			if (contentLength < 0 || contentLength > data.Length - offset)
				throw new InvalidDataException();
			byte[] content = new byte[contentLength];
			Array.Copy(data, offset, content, 0, contentLength);
			pageData = content;
			return;
		}
		if (size < 0 || size > data.Length - 4)
			throw new InvalidDataException();
		byte[] raw = new byte[size];
		Array.Copy(data, 4, raw, 0, size);
		pageData = raw;
	}

	/// <summary>
	/// Read a null terminated string
	/// </summary>
	internal static string ReadAnsiString(byte[] data, ref int offset)
	{
		int start = offset;
		bool hasExtended = false;
		while (true)
		{
			if (offset < 0 || offset >= data.Length)
				throw new InvalidDataException();
			if (data[offset] > 127)
				hasExtended = true;
			if (data[offset++] == 0)
				break;
		}
		if (hasExtended)
			return Encoding.Default.GetString(data, start, offset - start - 1);
		return Encoding.ASCII.GetString(data, start, offset - start - 1);
	}

	/// <summary>
	/// Skip a null terminated string
	/// </summary>
	internal static void SkipNullTerminated(byte[] data, ref int offset)
	{
		while (true)
		{
			if (offset < 0 || offset >= data.Length)
				throw new InvalidDataException();
			if (data[offset++] == 0)
				break;
		}
	}

	/// <summary>
	/// Flag of embedded file
	/// </summary>
	internal bool GetIsEmbedded()
	{
		return isEmbedded;
	}

	/// <summary>
	/// Mark the object as embedded file
	/// </summary>
	internal void MarkAsEmbedded(bool value)
	{
		isEmbedded = true;
	}

	/// <summary>
	/// Set embedded file path
	/// </summary>
	public void SetFileInfo(string value)
	{
		fileName = value;
		isEmbedded = true;
		classId = new Guid("");
		title = "";
	}

	/// <summary>
	/// Object title
	/// </summary>
	public string GetTitle2()
	{
		if (title == null)
			return "";
		return title;
	}

	/// <summary>
	/// Set object title
	/// </summary>
	public void SetTitle(string value)
	{
		title = value;
	}

	/// <summary>
	/// Kind of the object
	/// </summary>
	public OleState GetState()
	{
		if (state == OleState.Unknown)
		{
			Guid id = GetClassId();
			if (id.Equals(GuidFromState(OleState.Package)))
			{
				state = OleState.Package;
				return state;
			}
		}
		if (state == OleState.Unknown && title != null && title != "" && title == "")
			state = OleState.Package;
		return state;
	}

	/// <summary>
	/// Change kind of the object with its class id and title
	/// </summary>
	public void ChangeState(OleState value)
	{
		if (value == state)
			return;
		classId = GuidFromState(value);
		switch (value)
		{
			case OleState.Worksheet:
				title = "";
				break;
			case OleState.Document:
				title = "";
				break;
			case OleState.Presentation:
				title = "";
				break;
			case OleState.Package:
				title = "";
				break;
		}
		state = value;
	}

	/// <summary>
	/// Set kind of the object
	/// </summary>
	internal void SetState(OleState value)
	{
		state = value;
	}

	/// <summary>
	/// Class id for a kind of object
	/// </summary>
	internal static Guid GuidFromState(OleState value)
	{
		if (value == OleState.Package)
			return new Guid("");
		if (value == OleState.Unknown)
			return new Guid("");
		return default(Guid);
	}

	/// <summary>
	/// Source file path
	/// </summary>
	public string GetFileName()
	{
		return fileName;
	}

	/// <summary>
	/// Set source file path
	/// </summary>
	public void SetFileName(string value)
	{
		if (state != OleState.Unknown)
			return;
		string extension = Path.GetExtension(value).ToLower();
		if (extension != null && extension == "")
		{
			isEmbedded = true;
			title = "";
			flags = 9;
			classId = new Guid("");
			return;
		}
		fileName = value;
		isEmbedded = true;
		title = "";
	}

	/// <summary>
	/// Set source file path and the class id for its extension
	/// </summary>
	internal void InitializeEmbedding(string path, bool create, bool unused)
	{
		fileName = path;
		if (!create)
			return;
		if (fileName == null || fileName == "")
			return;
		string extension = Path.GetExtension(fileName);
		if (extension == null)
			return;
		if (LookupTables2.EmbeddingExtensions == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(13);
			table.Add("", 0);
			table.Add("", 1);
			table.Add("", 2);
			table.Add("", 3);
			table.Add("", 4);
			table.Add("", 5);
			table.Add("", 6);
			table.Add("", 7);
			table.Add("", 8);
			table.Add("", 9);
			table.Add("", 10);
			table.Add("", 11);
			table.Add("", 12);
			LookupTables2.EmbeddingExtensions = table;
		}
		int index;
		if (!LookupTables2.EmbeddingExtensions.TryGetValue(extension, out index))
			return;
		switch (index)
		{
			case 0:
			case 1:
			case 2:
			case 3:
				SetClassId(new Guid(""));
				state = OleState.Worksheet12;
				return;
			case 4:
			case 5:
			case 6:
			case 7:
				SetClassId(new Guid(""));
				state = OleState.Document12;
				return;
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
				SetClassId(new Guid(""));
				state = OleState.Presentation12;
				break;
		}
	}

	/// <summary>
	/// Find index of the name entry that links this object
	/// </summary>
	internal int ResolveIndex()
	{
		if (!GetIsHidden())
			return cachedIndex;
		if (cachedIndex != -1)
			return cachedIndex;
		SheetContext3 workbook = GetContext().GetWorkbook();
		DefinedNameCollection names = workbook.GetDefinedNames();
		for (int i = 0; i < names.Count; i++)
		{
			PathValue entry = names.Item(i);
			if (entry.Kind() != ReferenceKind3.Ole)
				continue;
			ArrayList entries = entry.Entries();
			if (entries == null || entries.Count < 1)
				continue;
			for (int j = 0; j < entries.Count; j++)
			{
				if (((DefinedName)entries[j]).GetObjectId() == objectId)
				{
					cachedIndex = i;
					return cachedIndex;
				}
			}
		}
		return cachedIndex;
	}

	/// <summary>
	/// Set index of the linked name entry
	/// </summary>
	internal void SetCachedIndex(int value)
	{
		cachedIndex = value;
	}

	/// <summary>
	/// Key of the linked name entry
	/// </summary>
	internal string BuildDisplayKey()
	{
		if (!GetIsHidden())
			return null;
		int index = ResolveIndex();
		if (index == -1)
			return null;
		SheetContext3 workbook = GetContext().GetWorkbook();
		workbook.GetDefinedNames();
		cachedIndex = cachedIndex + (workbook.GetReferenceCount() > index ? 1 : 0);
		return string.Concat((object)"", (object)cachedIndex, (object)"");
	}

	/// <summary>
	/// Set source from a link path
	/// </summary>
	internal void InitializeFromPath(string path)
	{
		isDirty = true;
		int end = path.IndexOf("");
		if (end == -1)
		{
			fileName = path;
			return;
		}
		string number = path.Substring(1, end - 1);
		if (!NameValidator2.IsNumeric(number))
		{
			fileName = path;
			return;
		}
		flags = 3;
		int index = int.Parse(number);
		SheetContext3 workbook = Context.GetWorkbook();
		PathValue entry = workbook.GetDefinedNames().Item(index);
		fileName = entry.Primary();
		cachedIndex = index;
		if (entry.Kind() != ReferenceKind3.Ole)
			return;
		if (workbook.GetOleStorage() == null)
			workbook.SetOleStorage(new RecordContainer(SheetContext3.OleStorageClassId));
		MemoryStream stream = new MemoryStream();
		string streamName = "" + NumberFormatter2.ToHexString(objectId);
		workbook.GetOleStorage().GetRoot().AddStream(streamName, stream);
		if (entry.Entries().Count == 0)
		{
			DefinedName name = new DefinedName(entry);
			entry.Entries().Add((object)name);
			name.SetObjectId(objectId);
			name.SetOptions((ushort)86);
			byte[] formula = new byte[3];
			formula[0] = 1;
			formula[2] = 39;
			name.SetFormulaData(formula);
			return;
		}
		DefinedName first = (DefinedName)entry.Entries()[0];
		first.SetObjectId(objectId);
		first.SetOptions((ushort)(first.GetOptions() | 16));
	}

	/// <summary>
	/// Build link record bytes
	/// </summary>
	internal byte[] BuildRecordBytes()
	{
		byte[] data = new byte[15];
		data[0] = 7;
		data[4] = 89;
		SheetContext3 workbook = GetContext().GetWorkbook();
		DefinedNameCollection names = workbook.GetDefinedNames();
		PathValue entry = names.Item(ResolveIndex());
		ArrayList entries = entry.Entries();
		int position = -1;
		if (entries != null && entries.Count >= 1)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				if (((DefinedName)entries[i]).GetObjectId() == objectId)
					position = i;
			}
		}
		int reference = workbook.GetExternalReferences().AddReference(ResolveIndex(), 65534, 65534);
		Array.Copy(BitConverter.GetBytes(reference), 0, data, 5, 2);
		Array.Copy(BitConverter.GetBytes(position + 1), 0, data, 7, 2);
		return data;
	}

	/// <summary>
	/// Load link record bytes
	/// </summary>
	internal void LoadRecordBytes(byte[] value)
	{
		SheetContext3 workbook = GetSourcePalette();
		byte[] data = value;
		int offset = 5;
		int reference = BitConverter.ToUInt16(data, offset);
		int nameIndex = GetSourcePalette().GetExternalReferences().GetNameIndex(reference);
		PathValue entry = GetSourcePalette().GetDefinedNames().Item(nameIndex);
		offset += 2;
		int position = BitConverter.ToUInt16(data, offset);
		DefinedName name = (DefinedName)entry.Entries()[position - 1];
		if (entry.Kind() != ReferenceKind3.Ole)
			return;
		if (workbook.GetOleStorage() == null)
			workbook.SetOleStorage(new RecordContainer(SheetContext3.OleStorageClassId));
		MemoryStream stream = new MemoryStream();
		string streamName = "" + NumberFormatter2.ToHexString(objectId);
		workbook.GetOleStorage().GetRoot().AddStream(streamName, stream);
		name.SetObjectId(objectId);
		name.SetOptions((ushort)(name.GetOptions() | 16));
	}

	/// <summary>
	/// Flag of active object
	/// </summary>
	internal bool GetIsActive()
	{
		return isActive;
	}

	/// <summary>
	/// Set flag of active object
	/// </summary>
	internal void SetIsActive(bool value)
	{
		isActive = value;
	}

	/// <summary>
	/// Object id
	/// </summary>
	internal int GetObjectId()
	{
		return objectId;
	}

	/// <summary>
	/// Set object id
	/// </summary>
	internal void SetObjectId(int value)
	{
		objectId = value;
	}

	/// <summary>
	/// Class id of the object
	/// </summary>
	internal Guid GetClassId()
	{
		return classId;
	}

	/// <summary>
	/// Set class id of the object
	/// </summary>
	internal void SetClassId(Guid value)
	{
		classId = value;
	}

	/// <summary>
	/// Copy settings and data from another object
	/// </summary>
	internal void CopyFrom(BinaryImageHolder source, CopyOptions options)
	{
		CopyFrom((ChartShape)source, options);
		bool sameWorkbook = (object)source.GetSourcePalette() == (object)GetSourcePalette();
		flags = source.flags;
		classId = source.classId;
		isDirty = source.isDirty;
		title = source.title;
		SheetContext3 workbook = GetSourcePalette();
		workbook.SetObjectCount(workbook.GetObjectCount() + 1);
		objectId = GetSourcePalette().GetObjectCount();
		isActive = source.isActive;
		fileName = source.fileName;
		isEmbedded = source.isEmbedded;
		state = source.state;
		SetRecordIndex(GetSourcePalette().GetDrawingGroup().GetImages().ImportImage(source.GetLinkedRecord(), source.GetRecordIndex(), sameWorkbook));
		if (source.pageData != null)
		{
			pageData = new byte[source.pageData.Length];
			Array.Copy(source.pageData, 0, pageData, 0, pageData.Length);
		}
	}

	/// <summary>
	/// Format of the linked picture
	/// </summary>
	public ImageFormat GetImageFormat()
	{
		ShapeItem2 record = GetLinkedRecord();
		if (record == null || record.GetImageInfo() == null || record.GetImageInfo().GetImage() == null)
			return ImageFormat.Bmp;
		return record.GetImageFormat();
	}
	#endregion
}
