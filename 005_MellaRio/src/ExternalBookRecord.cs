/*
 * Reads and writes a SupBook record, which names a referenced workbook. ReadFields decodes a sheet
 * count and a name length. A 4-byte record whose length field is 1025 marks a self-reference, and
 * one with 14849 marks an add-in. Any other record carries a path string and then one string per
 * sheet, and together they must fill the record exactly. WriteFields reverses this:
 * PrepareSerialize sizes the buffer first, then a RecordWriter9 emits the fields and ComputeLength
 * returns the resulting m_iLength, running Infill first when NeedInfill is set.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.SupBook)]
[CLSCompliant(false)]
internal class ExternalBookRecord : EncryptedRecordBase
{
	public bool IsSelfRef
	{
		get
		{
			return this.m_bIsSelfRef;
		}
		set
		{
			this.m_bIsSelfRef = value;
		}
	}

	public override int GetHeaderLength()
	{
		return 4;
	}

	public override int MaximumRecordSize
	{
		get
		{
			// A self-reference holds only the two ushort fields, so its size is capped at 4 bytes.
			if (this.m_bIsSelfRef)
			{
				return 4;
			}
			return base.MaximumRecordSize;
		}
	}

	public string SheetName
	{
		get
		{
			return this.m_strSheetName;
		}
		set
		{
			this.m_strSheetName = value;
			// Keeps m_usNameLength in step with the name, so WriteFields can fall back to it when
			// m_strSourcePath is null.
			this.m_usNameLength = ((this.m_strSheetName == null) ? (ushort)0 : ((ushort)value.Length));
		}
	}

	public string SourcePath
	{
		get
		{
			return this.m_strSourcePath;
		}
		set
		{
			this.m_strSourcePath = value;
		}
	}

	public List<string> SheetNames
	{
		get
		{
			return this.m_rgstrSheetNames;
		}
		set
		{
			this.m_rgstrSheetNames = value;
		}
	}

	public ushort SheetCount
	{
		get
		{
			if (!this.IsSelfRef)
			{
				// For external books the count always comes from the list, so a value given to the
				// setter only sticks for self-references.
				this.m_usSheetCount = ((this.m_rgstrSheetNames == null) ? (ushort)0 : ((ushort)this.m_rgstrSheetNames.Count));
			}
			return this.m_usSheetCount;
		}
		set
		{
			this.m_usSheetCount = value;
			if (this.IsSelfRef)
			{
				return;
			}
			this.m_usSheetCount = ((this.m_rgstrSheetNames == null) ? (ushort)0 : ((ushort)this.m_rgstrSheetNames.Count));
		}
	}

	public bool IsAddIn
	{
		get
		{
			return this.m_bIsAddIn;
		}
		set
		{
			this.m_bIsAddIn = value;
		}
	}

	public override void ReadFields()
	{
		this.m_usSheetCount = this.fam.ReadUInt16(0);
		this.m_usNameLength = this.fam.ReadUInt16(2);
		// The markers are recognised only on a 4-byte record; a longer record with the same length
		// value is parsed as a path.
		this.m_bIsSelfRef = (this.m_iLength == 4 && this.m_usNameLength == 1025);
		if (this.m_bIsSelfRef)
		{
			return;
		}
		this.m_bIsAddIn = (this.m_iLength == 4 && this.m_usNameLength == 14849);
		if (this.m_bIsAddIn)
		{
			return;
		}
		int num = 2;
		int length;
		// Reading starts at offset 2, so the name-length field doubles as the string's length
		// prefix; length receives the bytes consumed.
		string path = this.fam.ReadString16Bit(num, out length);
		this.m_strSheetName = path;
		this.m_strSourcePath = path;
		num += length;
		this.m_rgstrSheetNames = new List<string>((int)this.m_usSheetCount);
		int num2 = 0;
		while (num2 < (int)this.m_usSheetCount)
		{
			string value = this.fam.ReadString16BitUpdateOffset(ref num);
			this.m_rgstrSheetNames.Add(value);
			// Each name is checked as it is read, so a count larger than the data fails early.
			if (num > this.m_iLength)
			{
				throw new RecordException();
			}
			num2++;
		}
		// Leftover or missing bytes after the last sheet name also reject the record.
		if (num != this.m_iLength)
		{
			throw new RecordException();
		}
	}

	public override void WriteFields(ExcelVersion version)
	{
		this.PrepareSerialize();
		this.Offsets.Clear();
		if (this.m_bIsSelfRef)
		{
			this.m_usNameLength = 1025;
		}
		else if (this.m_bIsAddIn)
		{
			this.m_usNameLength = 14849;
		}
		else if (this.m_strSourcePath != null)
		{
			this.m_usNameLength = (ushort)this.m_strSourcePath.Length;
		}
		this.m_iLength = 0;
		RecordWriter9 officeStream = new RecordWriter9(this, 4);
		officeStream.zkk(this.SheetCount);
		officeStream.zkk(this.m_usNameLength);
		if (!this.m_bIsSelfRef && !this.m_bIsAddIn)
		{
			byte[] array = null;
			// Each char takes 2 bytes plus 3 bytes of header; the first 2 (the length) are skipped
			// below because they were already written as m_usNameLength. For a 10-char path, 23
			// bytes are built and 21 written.
			int num2 = (int)this.m_usNameLength * 2 + 3;
			ByteBufferHelper.npz(ref array, num2);
			int num3 = 0;
			string strFileName = (this.m_strSourcePath != null) ? this.m_strSourcePath : this.m_strSheetName;
			BiffRecordRaw.SetString16BitUpdateOffset(array, ref num3, strFileName);
			officeStream.zkk(array, 2, num2 - 2);
			if (this.m_rgstrSheetNames != null)
			{
				int i = 0;
				int count = this.m_rgstrSheetNames.Count;
				while (i < count)
				{
					string text = this.m_rgstrSheetNames[i];
					int num = text.Length;
					num2 = num * 2 + 3;
					ByteBufferHelper.npz(ref array, num2);
					num3 = 0;
					BiffRecordRaw.SetString16BitUpdateOffset(array, ref num3, text);
					// zkr is called before the write whenever zki reports less room than the
					// encoded name needs.
					if (officeStream.zki() < num2)
					{
						officeStream.zkr();
					}
					officeStream.zkk(array, 0, num2);
					i++;
				}
			}
		}
		this.m_iLength = officeStream.zkj();
		this.ContinuationIndex = officeStream.zkq();
		officeStream.Dispose();
		officeStream = null;
	}

	private void PrepareSerialize()
	{
		int val = 4;
		if (!this.m_bIsSelfRef && !this.m_bIsAddIn)
		{
			val += 3 + (int)this.m_usNameLength * 2;
			int i = val;
			if (this.m_rgstrSheetNames != null)
			{
				int num = 0;
				int count = this.m_rgstrSheetNames.Count;
				while (num < count)
				{
					string text = this.m_rgstrSheetNames[num];
					int num5 = text.Length * 2 + 3;
					// Adds 4 bytes for each new chunk, where a name would push the running chunk
					// size past DEF_RECORD_MAX_SIZE; the counter restarts at 0 for that chunk.
					if (i + num5 > DEF_RECORD_MAX_SIZE)
					{
						val += 4;
						i = 0;
					}
					val += num5;
					i += num5;
					num++;
				}
			}
		}
		this.fam.EnsureCapacity(val);
	}

	public override int ComputeLength(ExcelVersion version)
	{
		if (this.NeedInfill)
		{
			this.Infill(version);
			this.NeedInfill = false;
		}
		return this.m_iLength;
	}

	private bool m_bIsSelfRef;

	private bool m_bIsAddIn;

	private ushort m_usSheetCount;

	private ushort m_usNameLength;

	private string m_strSheetName;

	private List<string> m_rgstrSheetNames;

	private string m_strSourcePath;
}
