/*
 * Parses, holds and writes an option table record laid out as a run of 6-byte entry headers
 * followed by the complex data blobs of those entries, in the same order. Parsing reads every
 * header first and then reads the blobs in entry order. Serialize derives Instance from the
 * entries, writes all headers and then all blobs, and rebuilds m_iLength from the bytes written.
 * Entries can be looked up, appended, inserted in option order, replaced or removed by option id,
 * and cloning gives the copy its own entry list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Represent a msofbtOPT record.
/// </summary>
[CLSCompliant(false)]
[DefaultMember("Item")]
[RecordTypeAttribute2(MsoRecords.msofbtOPT)]
internal class MsoOptionTable : BiffRecord4, ICloneable, ShapeDataRecord
{
	/// <summary>
	/// List order is the order Serialize writes both the headers and the blobs, so each blob stays
	/// paired with its own entry.
	/// </summary>
	private List<MsoOptionTable.OptionEntry> entries;

	public IList<MsoOptionTable.OptionEntry> Entries
	{
		get
		{
			return this.entries;
		}
	}

	public MsoOptionTable(BiffRecord4 parent) : base(parent)
	{
		this.entries = new List<MsoOptionTable.OptionEntry>();
	}

	public MsoOptionTable(BiffRecord4 parent, byte[] data, int pos) : base(parent, data, pos)
	{
		this.entries = new List<MsoOptionTable.OptionEntry>();
	}

	/// <summary>
	/// m_iLength covers the headers plus all blobs. Each complex entry moves the end of the header
	/// region back by its blob length. Example: length 18 and a first entry with 6 bytes of complex
	/// data gives num2 = 12, so two headers are read, followed by a 6-byte blob.
	/// </summary>
	public override void ParsingProgressing(Stream stream)
	{
		int num = 0;
		int num2 = this.m_iLength;
		while (num < num2)
		{
			MsoOptionTable.OptionEntry optionEntry = new MsoOptionTable.OptionEntry(stream);
			this.AddEntry(optionEntry);
			if (optionEntry.HasComplexData)
			{
				// The current header is excluded from the bytes still available. A blob longer
				// than the rest of the record throws before num2 can drop below num.
				int remaining = Math.Max(0, num2 - num - MsoOptionTable.OptionEntry.HeaderSize);
				if (optionEntry.DataValue > (uint)remaining)
				{
					throw new InvalidDataException("Complex data length exceeds the record length.");
				}
				num2 -= (int)optionEntry.DataValue;
			}
			num += MsoOptionTable.OptionEntry.HeaderSize;
		}
		// The first loop has consumed every header, so the stream now sits at the first blob.
		int i = 0;
		int count = this.entries.Count;
		while (i < count)
		{
			MsoOptionTable.OptionEntry optionEntry2 = this.entries[i];
			optionEntry2.ReadComplexData(stream);
			i++;
		}
	}

	public override void Serialize(Stream stream, int version, List<int> ids, List<List<BiffRecordRaw>> rawArrays)
	{
		// This tests the Instance value left by parsing or by the previous call, because Instance
		// is recomputed below.
		if (this.Instance == 0)
		{
			this.options = 51;
		}
		int count = this.entries.Count;
		if (count > 0)
		{
			// Instance counts the first entry when its option is above 0, plus each later entry
			// that raises the running maximum. Example: options 4, 4, 7, 9 give 1, then 2, then 3.
			int maxOption = (int)this.entries[0].Option;
			int instance = (maxOption > 0) ? 1 : 0;
			int firstOption = maxOption;
			for (int i = 1; i < count; i++)
			{
				MsoOptionTable.OptionEntry optionEntry = this.entries[i];
				if ((int)optionEntry.Option > maxOption)
				{
					maxOption = (int)optionEntry.Option;
					instance++;
				}
			}
			// One is subtracted only when the first option is 4 or less, more than 10 rises were
			// counted, and the last option is above 100 and also above 1000 or the count differs
			// from the number of entries.
			if (firstOption <= 4)
			{
				int lastOption = (int)this.entries[this.entries.Count - 1].Option;
				if ((lastOption > 1000 || instance != this.entries.Count) && instance > 10 && lastOption > 100)
				{
					instance--;
				}
			}
			this.Instance = instance;
		}
		// Headers are written first and blobs after, matching the layout ParsingProgressing
		// expects.
		this.m_iLength = 0;
		for (int j = 0; j < count; j++)
		{
			byte[] optionData = this.entries[j].Serialize;
			int length = optionData.Length;
			stream.Write(optionData, 0, length);
			this.m_iLength += length;
		}
		// Only blobs that are not null are written, but each header keeps its own flag and
		// DataValue. The two must agree for the record to parse back.
		for (int k = 0; k < count; k++)
		{
			MsoOptionTable.OptionEntry optionEntry3 = this.entries[k];
			if (optionEntry3.ComplexData != null)
			{
				byte[] complexData = optionEntry3.ComplexData;
				int num3 = complexData.Length;
				stream.Write(complexData, 0, num3);
				this.m_iLength += num3;
			}
		}
	}

	public override object Clone2()
	{
		return this.CloneInternal();
	}

	/// <summary>
	/// The entries field is replaced with the result of CloneHelper.CloneBiffRecords rather than
	/// keeping the reference copied by the base clone.
	/// </summary>
	protected override object CloneInternal()
	{
		MsoOptionTable msoOptionTable = (MsoOptionTable)base.CloneInternal();
		msoOptionTable.entries = CloneHelper.CloneBiffRecords<MsoOptionTable.OptionEntry>(this.entries);
		return msoOptionTable;
	}

	public MsoOptionTable.OptionEntry[] ToArray()
	{
		return this.entries.ToArray();
	}

	public MsoOptionTable.OptionEntry GetEntry(int index)
	{
		if (index < 0 || index >= this.entries.Count)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		return this.entries[index];
	}

	public void AddEntry(MsoOptionTable.OptionEntry opt)
	{
		this.entries.Add(opt);
	}

	/// <summary>
	/// An item that is not an OptionEntry throws InvalidCastException, and the items before it stay
	/// added.
	/// </summary>
	public void AddRange(ICollection collection)
	{
		foreach (object item in collection)
		{
			MsoOptionTable.OptionEntry opt = (MsoOptionTable.OptionEntry)item;
			this.AddEntry(opt);
		}
	}

	/// <summary>
	/// FindOption returns Count when the option is absent, which makes this an append. Otherwise
	/// only the first match is replaced.
	/// </summary>
	public void AddOrReplace(MsoOptionTable.OptionEntry op)
	{
		int num = this.FindOption(op);
		if (num == this.entries.Count)
		{
			this.entries.Add(op);
			return;
		}
		this.entries[num] = op;
	}

	/// <summary>
	/// This assumes entries are in ascending option order. It stops at the first entry whose option
	/// is not smaller and replaces it when the option is equal, inserts before it otherwise, or
	/// appends at the end. Example: inserting 5 into 3, 7 places it at index 1.
	/// </summary>
	public void InsertSorted(MsoOptionTable.OptionEntry op)
	{
		int num = 0;
		int count = this.entries.Count;
		MsoOptions option = op.Option;
		while (num < count && (int)this.entries[num].Option < (int)option)
		{
			num++;
		}
		if (num >= count)
		{
			this.entries.Add(op);
		}
		else if (this.entries[num].Option != option)
		{
			this.entries.Insert(num, op);
		}
		else
		{
			this.entries[num] = op;
		}
	}

	private int FindOption(MsoOptionTable.OptionEntry op)
	{
		return this.FindByProperty(op.Option);
	}

	/// <summary>
	/// Only the first entry with that id is removed. Nothing happens when there is none.
	/// </summary>
	public void RemoveOption(int optionId)
	{
		int num = 0;
		int count = this.entries.Count;
		while (num < count)
		{
			MsoOptionTable.OptionEntry optionEntry = this.entries[num];
			if ((int)optionEntry.Option == optionId)
			{
				this.entries.RemoveAt(num);
				return;
			}
			num++;
		}
	}

	/// <summary>
	/// A missing property returns Count, not -1, so callers compare against Count.
	/// </summary>
	public int FindByProperty(MsoOptions property)
	{
		int num = 0;
		int count = this.entries.Count;
		while (num < count)
		{
			if (this.entries[num].Option == property)
			{
				return num;
			}
			num++;
		}
		return num;
	}

	/// <summary>
	/// Holds one property: a 16-bit word with a 14-bit id, the bid flag in bit 14 and the complex
	/// flag in bit 15, followed by a 32-bit value that is the blob length for complex entries.
	/// </summary>
	internal class OptionEntry : ICloneable
	{
		private ushort optionId;

		private bool isBidFlag;

		private bool hasComplexData;

		private uint dataValue;

		private byte[] complexData;

		public MsoOptions Option
		{
			get
			{
				return (MsoOptions)this.optionId;
			}
			set
			{
				this.optionId = (ushort)value;
			}
		}

		public bool IsBidFlag
		{
			get
			{
				return this.isBidFlag;
			}
			set
			{
				this.isBidFlag = value;
			}
		}

		public bool HasComplexData
		{
			get
			{
				return this.hasComplexData;
			}
			set
			{
				this.hasComplexData = value;
			}
		}

		public uint DataValue
		{
			get
			{
				return this.dataValue;
			}
			set
			{
				this.dataValue = value;
			}
		}

		/// <summary>
		/// This reinterprets the same 32 bits as signed, so values above int.MaxValue read as
		/// negative.
		/// </summary>
		public int IntValue
		{
			get
			{
				return (int)this.dataValue;
			}
			set
			{
				this.dataValue = (uint)value;
			}
		}

		public byte[] ComplexData
		{
			get
			{
				return this.complexData;
			}
			set
			{
				this.complexData = value;
			}
		}

		public byte[] Serialize
		{
			get
			{
				byte[] array = new byte[MsoOptionTable.OptionEntry.HeaderSize];
				// Masking to 14 bits keeps a large id from overwriting the two flag bits.
				// BitConverter writes in the machine's byte order.
				ushort num = (ushort)(this.optionId & 16383);
				if (this.isBidFlag)
				{
					num += 16384;
				}
				if (this.hasComplexData)
				{
					num += 32768;
				}
				BitConverter.GetBytes(num).CopyTo(array, 0);
				BitConverter.GetBytes(this.dataValue).CopyTo(array, 2);
				return array;
			}
		}

		/// <summary>
		/// The header is two bytes of id and flags plus four bytes of value.
		/// </summary>
		public static int HeaderSize
		{
			get
			{
				return 6;
			}
		}

		public OptionEntry()
		{
		}

		/// <summary>
		/// The offset advances by exactly 6. Any complex data must be read afterwards with
		/// ReadComplexData.
		/// </summary>
		public OptionEntry(byte[] record, ref int offset)
		{
			ushort num = BitConverter.ToUInt16(record, offset);
			this.optionId = (ushort)(num & 16383);
			this.isBidFlag = ((num & 16384) != 0);
			this.hasComplexData = ((num & 32768) != 0);
			offset += 2;
			this.dataValue = BitConverter.ToUInt32(record, offset);
			offset += 4;
		}

		public OptionEntry(Stream stream)
		{
			ushort num = BiffRecord4.ReadUInt16(stream);
			this.optionId = (ushort)(num & 16383);
			this.isBidFlag = ((num & 16384) != 0);
			this.hasComplexData = ((num & 32768) != 0);
			this.dataValue = BiffRecord4.ReadUInt32(stream);
		}

		public void ReadComplexData(byte[] record, ref int offset)
		{
			if (this.HasComplexData)
			{
				// The bounds are checked before allocating. An offset equal to Length passes only
				// when DataValue is 0.
				if (offset < 0 || offset > record.Length || this.DataValue > (uint)(record.Length - offset))
				{
					throw new InvalidDataException("Complex data length exceeds the record length.");
				}
				this.complexData = new byte[(long)this.DataValue];
				Array.Copy(record, offset, this.complexData, 0, (int)this.DataValue);
				offset += (int)this.DataValue;
			}
		}

		public void ReadComplexData(Stream stream)
		{
			if (this.HasComplexData)
			{
				// Lengths above int.MaxValue always fail. The remaining-bytes check runs only on
				// seekable streams.
				if (this.DataValue > (uint)int.MaxValue || (stream.CanSeek && (long)this.DataValue > stream.Length - stream.Position))
				{
					throw new InvalidDataException("Complex data length exceeds the available data.");
				}
				int num = (int)this.DataValue;
				this.complexData = new byte[num];
				stream.Read(this.complexData, 0, num);
			}
		}

		/// <summary>
		/// MemberwiseClone copies every field. The complexData field is then reassigned from
		/// CloneHelper.CloneByteArray, while null data stays null.
		/// </summary>
		public object Clone()
		{
			MsoOptionTable.OptionEntry optionEntry = (MsoOptionTable.OptionEntry)base.MemberwiseClone();
			if (this.complexData != null)
			{
				optionEntry.complexData = CloneHelper.CloneByteArray(this.complexData);
			}
			return optionEntry;
		}
	}
}
