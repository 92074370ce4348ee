/*
 * Reads and writes a BIFF SupBook record, which is either a bare 4-byte self-reference or add-in
 * marker, or a path followed by sheet names. In both directions the second 16-bit field is read
 * specially: 1025 or 14849 in a 4-byte record flags one of the two special forms, and otherwise it
 * is the path's character count. Write first sizes the buffer through EnsureBufferCapacity and
 * then streams the fields through a BiffStreamWriter. FinishAndGetSize reports the length that is
 * left in m_iLength.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.Collections.Generic;

[RecordType(TBIFFRecord.SupBook)]
[CLSCompliant(false)]
internal class SupBookRecord : BiffRecordBase
{
	private bool isSelfReference;

	private bool isAddIn;

	private ushort sheetCount;

	private ushort virtualPathLength;

	private string virtualPath;

	private List<string> sheetNames;

	private string externalName;

	public bool IsSelfReference
	{
		get
		{
			return this.isSelfReference;
		}
		set
		{
			this.isSelfReference = value;
		}
	}

	public override int MinimumRecordSize
	{
		get
		{
			return 4;
		}
	}

	public override int MaximumRecordSize
	{
		get
		{
			if (this.isSelfReference)
			{
				return 4;
			}
			return base.MaximumRecordSize;
		}
	}

	public string VirtualPath
	{
		get
		{
			return this.virtualPath;
		}
		set
		{
			this.virtualPath = value;
			this.virtualPathLength = (this.virtualPath == null) ? (ushort)0 : (ushort)value.Length;
		}
	}

	public string ExternalName
	{
		get
		{
			return this.externalName;
		}
		set
		{
			this.externalName = value;
		}
	}

	public List<string> SheetNames
	{
		get
		{
			return this.sheetNames;
		}
		set
		{
			this.sheetNames = value;
		}
	}

	/// <summary>
	/// Outside the self-reference case the count always follows sheetNames, so a value passed to
	/// the setter is kept only for self-references.
	/// </summary>
	public ushort SheetCount
	{
		get
		{
			if (!this.IsSelfReference)
			{
				this.sheetCount = (this.sheetNames != null) ? (ushort)this.sheetNames.Count : (ushort)0;
			}
			return this.sheetCount;
		}
		set
		{
			this.sheetCount = value;
			if (!this.IsSelfReference)
			{
				this.sheetCount = (this.sheetNames != null) ? (ushort)this.sheetNames.Count : (ushort)0;
			}
		}
	}

	public bool IsAddIn
	{
		get
		{
			return this.isAddIn;
		}
		set
		{
			this.isAddIn = value;
		}
	}

	public SupBookRecord()
	{
	}

	public override void Read()
	{
		this.sheetCount = this.fbr.ReadUInt16(0);
		this.virtualPathLength = this.fbr.ReadUInt16(2);
		// Both markers count only when the record is exactly 4 bytes long; the same values in a
		// longer record are read as a path length.
		this.isSelfReference = this.m_iLength == 4 && this.virtualPathLength == 1025;
		if (this.isSelfReference)
		{
			return;
		}
		bool addIn = this.m_iLength == 4 && this.virtualPathLength == 14849;
		this.isAddIn = addIn;
		if (addIn)
		{
			return;
		}
		// The path is read from offset 2, so its length prefix is the virtualPathLength field
		// already read above.
		int offset = 2;
		int size;
		string path = this.fbr.ReadString16Bit(offset, out size);
		this.virtualPath = path;
		this.externalName = path;
		offset += size;
		this.sheetNames = new List<string>((int)this.sheetCount);
		for (int i = 0; i < this.sheetCount; i++)
		{
			string name = this.fbr.ReadString16BitUpdateOffset(ref offset);
			this.sheetNames.Add(name);
			// Each name is checked against the record length as it is read, and the final check
			// rejects trailing bytes. With a count of 0, the path must therefore fill the record
			// exactly.
			if (offset > this.m_iLength)
			{
				throw new RecordFormatException();
			}
		}
		if (offset != this.m_iLength)
		{
			throw new RecordFormatException();
		}
	}

	public override void Write(ExcelVersion version)
	{
		this.EnsureBufferCapacity();
		this.fbt.Clear();
		if (this.isSelfReference)
		{
			this.virtualPathLength = 1025;
		}
		else if (this.isAddIn)
		{
			this.virtualPathLength = 14849;
		}
		else if (this.externalName != null)
		{
			this.virtualPathLength = (ushort)this.externalName.Length;
		}
		this.m_iLength = 0;
		BiffStreamWriter writer = new BiffStreamWriter(this, 4);
		writer.yrd(this.SheetCount);
		writer.yrd(this.virtualPathLength);
		if (!this.isSelfReference && !this.isAddIn)
		{
			byte[] buffer = null;
			// The size is two bytes of count, one flag byte and two bytes per character. For a
			// path "ab" it is 7, and only the 5 bytes from index 2 are written, because the count
			// already went out as virtualPathLength.
			int size = this.virtualPathLength * 2 + 3;
			SharedStringTable2.ResizeBuffer(ref buffer, size);
			int offset = 0;
			string path = (this.externalName != null) ? this.externalName : this.virtualPath;
			BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, path);
			writer.yrd(buffer, 2, size - 2);
			if (this.sheetNames != null)
			{
				int count = this.sheetNames.Count;
				for (int i = 0; i < count; i++)
				{
					string name = this.sheetNames[i];
					size = name.Length * 2 + 3;
					SharedStringTable2.ResizeBuffer(ref buffer, size);
					offset = 0;
					BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, name);
					// When a name needs more space than writer.yrd() reports, writer.yrh() is
					// called first, so each name is written whole in one call.
					if (writer.yrd() < size)
					{
						writer.yrh();
					}
					writer.yrd(buffer, 0, size);
				}
			}
		}
		this.m_iLength = writer.yre();
		this.fbu = writer.yrm();
		writer.Dispose();
		writer = null;
	}

	private void EnsureBufferCapacity()
	{
		int size = 4;
		if (!this.isSelfReference && !this.isAddIn)
		{
			size += 3 + this.virtualPathLength * 2;
			int recordSize = size;
			if (this.sheetNames != null)
			{
				int count = this.sheetNames.Count;
				for (int i = 0; i < count; i++)
				{
					string name = this.sheetNames[i];
					int stringSize = name.Length * 2 + 3;
					// Each time a name would push the running size past DEF_RECORD_MAX_SIZE, 4
					// more bytes are reserved and the running size restarts from that name.
					if (recordSize + stringSize > this.DEF_RECORD_MAX_SIZE)
					{
						size += 4;
						recordSize = 0;
					}
					size += stringSize;
					recordSize += stringSize;
				}
			}
		}
		this.fbr.EnsureCapacity(size);
	}

	public override int FinishAndGetSize(ExcelVersion version)
	{
		if (this.NeedInfill)
		{
			this.__n5feceb66ffc86f38d952786c(version);
			this.NeedInfill = false;
		}
		return this.m_iLength;
	}
}
