/*
 * Keeps the option entries of a drawing property record, reading them from a stream in two passes
 * and writing them back in the same layout: all 6-byte headers first, then the variable-length
 * payloads of complex entries in entry order. Each OptionEntry packs a 14-bit id, a blip flag and
 * a complex flag into a 16-bit code, followed by a 32-bit value; for complex entries that value is
 * the payload's byte count. On write, the instance is derived from how often the id rises along
 * the list, and the length field is recomputed from the bytes actually written. Entries can be
 * appended, replaced by id, inserted in id order, removed and cloned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// OPT (Properties) record
/// </summary>
/// <remarks>
/// <para>This record specifies formatting properties and option
/// settings for an object, including shapes.</para>
/// </remarks>
[MsoRecordAttribute(MsoRecords.msofbtOPT)]
[CLSCompliant(false)]
internal class OptRecord : MsoRecord, ICloneable, IRecordData
{
	/// <summary>
	/// Multiply describe option
	/// </summary>
	internal class OptionEntry : ICloneable
	{
		#region Members
		/// <summary>
		/// Only the low 14 bits of optionId reach the output, because ToBytes masks it with 0x3FFF,
		/// although SetOption accepts any value.
		/// </summary>
		private ushort optionId;
		private bool isBlipId;
		private bool isComplex;
		/// <summary>
		/// For a complex entry this is the byte length of complexData, which ReadComplexData uses
		/// as the size; otherwise it is the property value itself.
		/// </summary>
		private uint optionValue;
		private byte[] complexData;
		#endregion Members

		#region Properties
		public MsoOptions Option
		{
			get
			{
				return (MsoOptions)optionId;
			}
		}
		public void SetOption(MsoOptions value)
		{
			optionId = (ushort)value;
		}
		public bool IsBlipId
		{
			get
			{
				return isBlipId;
			}
		}
		public void SetBlipId(bool value)
		{
			isBlipId = value;
		}
		/// <summary>
		/// 复杂的记录
		/// </summary>
		public bool IsComplex
		{
			get
			{
				return isComplex;
			}
		}
		public void SetComplex(bool value)
		{
			isComplex = value;
		}
		public uint Value
		{
			get
			{
				return optionValue;
			}
		}
		public void SetValue(uint value)
		{
			optionValue = value;
		}
		/// <summary>
		/// Reinterprets the unsigned value, so values above int.MaxValue come out negative, which
		/// both ReadComplexData overloads reject.
		/// </summary>
		public int IntValue
		{
			get
			{
				return (int)optionValue;
			}
		}
		public void SetIntValue(int value)
		{
			optionValue = (uint)value;
		}
		public byte[] ComplexData
		{
			get
			{
				return complexData;
			}
		}
		public void SetComplexData(byte[] value)
		{
			complexData = value;
		}
		/// <summary>
		/// Emits only the fixed header; WriteToStream writes complexData separately, after every
		/// header. The code and value are laid out in BitConverter's platform byte order.
		/// </summary>
		public byte[] ToBytes()
		{
			byte[] b = new byte[HeaderSize];
			ushort optcode = (ushort)(optionId & 0x3FFF);
			// Adding the flags works like OR here because the mask above has already cleared bits
			// 14 and 15; for example, id 0x0181 with the complex flag set becomes 0x8181.
			if(isBlipId)
				optcode += 0x4000;
			if(isComplex)
				optcode += 0x8000;
			BitConverter.GetBytes(optcode).CopyTo(b, 0);
			BitConverter.GetBytes(optionValue).CopyTo(b, 2);
			return b;
		}
		public static int HeaderSize
		{
			get
			{
				return 6;
			}
		}
		#endregion Properties

		#region Constructor
		public OptionEntry()
		{
			;
		}
		/// <summary>
		/// Parse method
		/// </summary>
		/// <param name="bytes">Source bytes</param>
		/// <param name="offset">Start offset</param>
		public OptionEntry(byte[] bytes, ref int offset)
		{
			// read option member
			ushort value = BitConverter.ToUInt16(bytes, offset);
			// Splits the 16-bit code into the id (bits 0 to 13), the blip flag (bit 14) and the
			// complex flag (bit 15); the opposite of ToBytes.
			optionId = (ushort)(value & 0x3FFF);
			isBlipId = (value & 0x4000) != 0;
			isComplex = (value & 0x8000) != 0;
			offset += 2;
			optionValue = BitConverter.ToUInt32(bytes, offset);
			offset += 4;
		}
		/// <summary>
		/// Parse method
		/// </summary>
		/// <param name="stream">The Stream</param>
		public OptionEntry(Stream stream)
		{
			// read option member
			ushort value = MsoRecord.ReadUInt16(stream);
			optionId = (ushort)(value & 0x3FFF);
			isBlipId = (value & 0x4000) != 0;
			isComplex = (value & 0x8000) != 0;
			optionValue = MsoRecord.ReadUInt32(stream);
		}
		/// <param name="bytes">Source array</param>
		/// <param name="offset">Start offset</param>
		public void ReadComplexData(byte[] bytes, ref int offset)
		{
			// optionvalue
			if(isComplex)
			{
				// The payload must fit in what remains of the array; for example, with 10 bytes
				// left after offset, a size of 11 or a negative size throws.
				if(IntValue < 0 || IntValue > bytes.Length - offset)
					throw new InvalidDataException();
				complexData = new byte[IntValue];
				Array.Copy(bytes, offset, complexData, 0, IntValue);
				offset += IntValue;
			}
		}
		/// <param name="stream">The Stream</param>
		public void ReadComplexData(Stream stream)
		{
			if(isComplex)
			{
				// The stream overload checks only for a negative size; the caller, ReadFromStream,
				// has already bounded the size against the record length.
				int size = IntValue;
				if(size < 0)
					throw new InvalidDataException();
				complexData = new byte[size];
				stream.Read(complexData, 0, size);
			}
		}
		public object Clone()
		{
			// MemberwiseClone alone would leave both entries with the same array reference, so the
			// payload is passed through ListCopier.Copy.
			OptionEntry option = (OptionEntry)MemberwiseClone();
			if(complexData != null)
				option.complexData = ListCopier.Copy(complexData);
			return option;
		}

		#endregion Constructor
	}	// End of OptionEntry
	#region Members
	/// <summary>
	/// Array of OptionEntry
	/// </summary>
	private List<OptionEntry> entries;

	#endregion Members

	#region Constructor
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="parent">Parent container</param>
	public OptRecord(MsoRecord parent):base(parent)
	{
		entries = new List<OptionEntry>();
	}
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="parent">Parent container</param>
	/// <param name="buffer">Source bytes</param>
	/// <param name="offset">Start offset</param>
	public OptRecord(MsoRecord parent, byte[] buffer, int offset):base(parent, buffer, offset)
	{
		entries = new List<OptionEntry>();
	}

	#endregion Constructor

	#region Interface implementations - MSO record interface
	/// <param name="stream">The Stream</param>
	public override void ReadFromStream(Stream stream)
	{
		// First pass: reads headers until the header area ends, shrinking countlen by each complex
		// payload size. Example: m_iLength 24 with a first entry of size 12 passes the check 12 <=
		// 18, countlen becomes 12, and the loop stops after two headers.
		int pos = 0;
		int countlen = m_iLength;
		while(pos < countlen)
		{
			OptionEntry opt = new OptionEntry(stream);
			AddEntry(opt);
			if(opt.IsComplex)
			{
				if(opt.IntValue < 0 || opt.IntValue > countlen - pos - OptionEntry.HeaderSize)
					throw new InvalidDataException();
				countlen -= (int)opt.Value;
			}

			pos += OptionEntry.HeaderSize;
		}
		// Second pass: the payloads sit after all headers, in the same order as their entries, so
		// each complex entry reads its bytes in turn.
		foreach(OptionEntry opt in entries)
		{
			opt.ReadComplexData(stream);
		}
	}
	/// <param name="stream">The Stream</param>
	/// <param name="offset"></param>
	/// <param name="arrRecordPos"></param>
	/// <param name="_arrRecords"></param>
	public override void WriteToStream(Stream stream, int offset, List<int> arrRecordPos, List<List<BiffRecordRaw>> _arrRecords)
	{
		if(GetVersion() == 0)
			m_version = 51;
		int count = entries.Count;
		if(count > 0)
		{
			// The instance counts the entries whose id is greater than every earlier id, plus the
			// first entry if its id is positive; for ids 3, 5, 5, 7 this gives 3.
			int opid = (int)entries[0].Option;
			int instance = opid > 0 ? 1 : 0;
			int firstId = opid;
			for(int index = 1; index < count; index++)
			{
				OptionEntry entry = entries[index];
				if((int)entry.Option > opid)
				{
					opid = (int)entry.Option;
					instance++;
				}
			}
			int len = entries.Count;
			// Takes one off the count only when the first id is at most 4, the last id is above
			// 1000 or the ids did not strictly rise, the count is over 10 and the last id is above
			// 100.
			if(firstId <= 4)
			{
				int lastId = (int)entries[len - 1].Option;
				if(lastId > 1000 || instance != entries.Count)
				{
					if(instance > 10 && lastId > 100)
						instance--;
				}
			}
			SetInstance(instance);
		}

		// The length is rebuilt as 6 bytes per entry plus every payload that is written, so a
		// prior value is not reused.
		m_iLength = 0;
		for(int i = 0; i < count; i++)
		{
			byte[] bytes = entries[i].ToBytes();
			int length = bytes.Length;
			stream.Write(bytes, 0, length);
			m_iLength += length;
		}
		// Entries with no complexData add no payload bytes, even if their complex flag is set.
		for(int i = 0; i < count; i++)
		{
			OptionEntry optEntry = entries[i];
			if(optEntry.ComplexData == null)
				continue;
			byte[] arrValue = optEntry.ComplexData;
			int length = arrValue.Length;
			stream.Write(arrValue, 0, length);
			m_iLength += length;
		}
	}

	#endregion Interface implementations

	#region Methods - Protected
	public override object Clone2()
	{
		return CreateClone();
	}
	protected override object CreateClone()
	{
		OptRecord record = (OptRecord)base.CreateClone();
		// The entry list is rebuilt through ListCopier.Copy, so adding or removing entries on the
		// clone leaves this record's list unchanged.
		record.entries = ListCopier.Copy<OptionEntry>(entries);

		return record;
	}

	#endregion Methods - Protected

	#region Methods
	/// <summary>
	/// Member value
	/// </summary>
	public OptionEntry[] OPT
	{
		get
		{
			// Returns a fresh array, whereas EntryList exposes the live list that AddEntry and
			// Remove change.
			return entries.ToArray();
		}
	}

	/// <summary>
	/// Member value
	/// </summary>
	/// <param name="index">Index</param>
	public OptionEntry GetEntry(int index)
	{
		if(index < 0 || index >= entries.Count)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("獥⭨歅牮獯汏㭕⥹", 0), RecordTableEnumerator.b("獙獶乥欅獥佲⥹", 0));
		return entries[index];
	}
	/// <summary>
	/// Member all.
	/// </summary>
	public IList<OptionEntry> EntryList
	{
		get
		{
			return entries;
		}
	}
	/// <summary>
	/// Add a option
	/// </summary>
	/// <param name="op">Option member</param>
	public void AddEntry(OptionEntry op)
	{
		entries.Add(op);
	}
	/// <summary>
	/// Add a option array
	/// </summary>
	/// <param name="zalnenor">Option member array</param>
	public void AddEntrys(ICollection zalnenor)
	{
		foreach (OptionEntry op in zalnenor)
			AddEntry(op);
	}
	/// <summary>
	/// Update
	/// </summary>
	/// <param name="zalnenor">Option member</param>
	public void SetEntry(OptionEntry zalnenor)
	{
		// Replaces the first entry with the same option, or appends when FindIndex reports Count
		// as the not-found value.
		int i = FindIndex(zalnenor);
		if(i == entries.Count)
			entries.Add(zalnenor);
		else
			entries[i] = zalnenor;
	}
	/// <summary>
	/// Insert a option
	/// </summary>
	/// <param name="op">Option member</param>
	public void InsertSorted(OptionEntry op)
	{
		int count = entries.Count;
		MsoOptions option = op.Option;
		
		int i;
		for (i = 0; i < count; ++i)
		{
			// Assumes the list is sorted by id; for ids 2, 5, 9 and a new 7 the loop stops at 9
			// and inserts before it, while an equal id replaces that entry.
			if((int)entries[i].Option >= (int)option)
				break;
		}
		if(i == count)
			entries.Add(op);
		else if(entries[i].Option == option)
			entries[i] = op;
		else
			entries.Insert(i, op);
	}
	/// <summary>
	/// Remove a option
	/// IDs
	/// </summary>
	/// <param name="opId">IDs Number</param>
	public void Remove(int opId)
	{
		int count = entries.Count;
		// Only the first entry with a matching id is removed.
		for(int n = 0; n < count; n++)
		{
			if((int)entries[n].Option == opId)
			{
				entries.RemoveAt(n);
				return;
			}
		}
	}
	private int FindIndex(OptionEntry op)
	{
		return FindIndex(op.Option);
	}
	public int FindIndex(MsoOptions opt)
	{
		int i;
		int count = entries.Count;
		for(i = 0; i < count; ++i)
		{
			if(entries[i].Option == opt)
			{
				return i;
			}
		}
		// A miss returns the entry count rather than -1, which SetEntry relies on to append.
		return i;
	}
	#endregion Methods
}	// end of OptRecord
