using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents a property table of shape's user option.
/// </summary>
[CLSCompliant(false)]
[MsoRecordType(MsoRecords.msofbtOPT)]
internal class OptionRecordCollection : RecordBase, ICloneable, IRecordContainer
{
	#region Nested Types

	internal class OptionRecord : ICloneable
	{

		/// <summary>
		/// Gets or sets the propery's identifier.
		/// </summary>
		public MsoOptions Options
		{
			get
			{
				return (MsoOptions)m_id;
			}
			set
			{
				m_id = (ushort)value;
			}
		}
		/// <summary>
		/// Gets or sets bit - specifies value stored within the record header.
		/// </summary>
		public bool IsComplex
		{
			get
			{
				return m_isComplex;
			}
			set
			{
				m_isComplex = value;
			}
		}
		/// <summary>
		/// Gets or sets whether an OPID is complex which means that it is followed by a variable-sized buffer of size dataValue.
		/// </summary>
		public bool IsBid
		{
			get
			{
				return m_isBid;
			}
			set
			{
				m_isBid = value;
			}
		}

		/// <summary>
		/// Gets or sets a buffer of data, the size of the data pointed by the value field.
		/// </summary>
		public uint DataSize
		{
			get
			{
				return m_dataSize;
			}
			set
			{
				m_dataSize = value;
			}
		}
		/// <summary>
		/// Gets or sets value that defines the OPID.
		/// </summary>
		/// <remarks>
		/// Val isn't a signed property. But there are some record of Val is negative.
		/// Ignore val sign, but only support read. If record change, it must be convert some record to unsigned.
		/// </remarks>
		public int DataSizeInt
		{
			get
			{
				return (int)m_dataSize;
			}
			set
			{
				m_dataSize = (uint)value;
			}
		}

		/// <summary>
		/// Gets or sets the actual data payload for complex OPIDs.
		/// </summary>
		public byte[] Data
		{
			get
			{
				return m_data;
			}
			set
			{
				m_data = value;
			}
		}

		/// <summary>
		/// Gets array of byte that represents current instance.
		/// </summary>
		public byte[] ToBytes
		{
			get
			{
				byte[] data = new byte[GetHeaderLength];
				ushort value = (ushort)(m_id & 0x3fff);
				if (m_isComplex)
				{
					value += 0x4000;
				}
				if (m_isBid)
				{
					value += 0x8000;
				}
				BitConverter.GetBytes(value).CopyTo(data, 0);
				BitConverter.GetBytes(m_dataSize).CopyTo(data, 2);
				return data;
			}
		}

		/// <summary>
		/// Gets length of OptionRecord(a record of table)
		/// </summary>
		public static int GetHeaderLength
		{
			get
			{
				return 6;
			}
		}

		public OptionRecord()
		{
		}
		public OptionRecord(byte[] data, ref int intStart)
		{
			ushort intValue = BitConverter.ToUInt16(data, intStart);
			m_id = (ushort)(intValue & 0x3fff);
			m_isComplex = (intValue & 0x4000) != 0;
			m_isBid = (intValue & 0x8000) != 0;
			intStart += 2;
			m_dataSize = BitConverter.ToUInt32(data, intStart);
			intStart += 4;
		}
		public OptionRecord(Stream stream)
		{
			ushort num = __n6b86b273ff34fce19d6b804e(stream);
			m_id = (ushort)(num & 16383);
			m_isComplex = (num & 16384) != 0;
			m_isBid = (num & 32768) != 0;
			m_dataSize = dtr(stream);
		}

		public void ReadData(byte[] data, ref int offset)
		{
			if (IsBid)
			{
				if (offset < 0 || offset > data.Length || DataSize > (uint)(data.Length - offset))
				{
					throw new ArgumentOutOfRangeException("data");
				}
				m_data = new byte[DataSize];
				Array.Copy(data, offset, m_data, 0, (int)DataSize);
				offset += (int)DataSize;
			}
		}
		public void ReadDataFrom(Stream stream)
		{
			if (IsBid)
			{
				if (DataSize > int.MaxValue || (stream.CanSeek && DataSize > stream.Length - stream.Position))
				{
					throw new ArgumentOutOfRangeException("stream");
				}
				int num2 = (int)DataSize;
				m_data = new byte[num2];
				stream.Read(m_data, 0, num2);
			}
		}

		public object Clone()
		{
			OptionRecord result = (OptionRecord)MemberwiseClone();
			if (m_data != null)
			{
				result.m_data = ByteArrayUtil.qxc(m_data);
			}
			return result;
		}

		private ushort m_id;
		private bool m_isComplex;
		private bool m_isBid;
		private uint m_dataSize;
		private byte[] m_data;

	}
	#endregion
	#region Constructors

	/// <summary>
	/// Create MsoOPT
	/// </summary>
	/// <param name="owner">The owner.</param>
	public OptionRecordCollection(RecordBase owner) : base(owner)
	{
		m_entries = new List<OptionRecord>();
	}

	/// <summary>
	/// Create MsoOPT and fill the data from array
	/// </summary>
	/// <param name="data">The array.</param>
	/// <param name="offset">The offset.</param>
	public OptionRecordCollection(RecordBase owner, byte[] data, int offset) : base(owner, data, offset)
	{
		m_entries = new List<OptionRecord>();
	}

	#endregion

	#region  Methods

	/// <summary>
	/// Initialize from file
	/// </summary>
	/// <param name="stream">The file describes the mso array.</param>
	public override void __n5feceb66ffc86f38d952786c(Stream stream)
	{
		OptionRecord opid;
		int num = 0;
		int num2 = m_iLength;
		while (num < num2)
		{
			opid = new OptionRecord(stream);
			AddEntry(opid);
			if (opid.IsBid)
			{
				num2 -= (int)opid.DataSize;
			}
			num += OptionRecord.GetHeaderLength;
		}
		for (int i = 0; i < m_entries.Count; i++)
		{
			OptionRecord bd2 = m_entries[i];
			bd2.ReadDataFrom(stream);
		}
	}

	public override void __n5feceb66ffc86f38d952786c(Stream stream, int iOffset, List<int> shapeOffsetsList, List<List<BiffRecordRaw>> continues)
	{
		if (dtk() == 0)
		{
			dtd = 51;
		}
		int num = m_entries.Count;
		if (num > 0)
		{
			int maxId = (int)m_entries[0].Options;
			int instance = maxId > 0 ? 1 : 0;
			int firstId = maxId;
			for (int i = 1; i < num; i++)
			{
				OptionRecord entry = m_entries[i];
				if ((int)entry.Options > maxId)
				{
					maxId = (int)entry.Options;
					instance++;
				}
			}
			if (firstId <= 4)
			{
				int lastId = (int)m_entries[m_entries.Count - 1].Options;
				if ((lastId > 1000 || instance != m_entries.Count) && instance > 10 && lastId > 100)
				{
					instance--;
				}
			}
			dtl(instance);
		}
		m_iLength = 0;
		for (int i = 0; i < num; i++)
		{
			byte[] array = m_entries[i].ToBytes;
			int length = array.Length;
			stream.Write(array, 0, length);
			m_iLength += length;
		}
		for (int i = 0; i < num; i++)
		{
			OptionRecord entry = m_entries[i];
			if (entry.Data == null)
			{
				continue;
			}
			byte[] array = entry.Data;
			int length = array.Length;
			stream.Write(array, 0, length);
			m_iLength += length;
		}
	}

	public override object Clone2()
	{
		return __nef2d127de37b942baad06145();
	}

	protected override object __nef2d127de37b942baad06145()
	{
		OptionRecordCollection result = (OptionRecordCollection)base.__nef2d127de37b942baad06145();
		result.m_entries = ByteArrayUtil.qxc<OptionRecord>(m_entries);
		return result;
	}

	/// <summary>
	/// Gets a buffer containing information about all the properties.
	/// </summary>
	public OptionRecord[] Properties
	{
		get
		{
			return m_entries.ToArray();
		}
	}

	/// <summary>
	/// Gets the <see cref="OptionRecord"/> element at the specified index.
	/// </summary>
	public OptionRecord this[int index]
	{
		get
		{
			if (index >= 0 && index < m_entries.Count)
			{
				return m_entries[index];
			}
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
		}
	}

	/// <summary>
	/// Gets the list of elements.
	/// </summary>
	public IList<OptionRecord> EntryList
	{
		get
		{
			return m_entries;
		}
	}

	/// <summary>
	/// Add the property.
	/// </summary>
	public void AddEntry(OptionRecord opid)
	{
		m_entries.Add(opid);
	}

	/// <summary>
	/// Add the shape's option table.
	/// </summary>
	/// <param name="collection">The shape's option table.</param>
	public void AddRange(ICollection collection)
	{
		foreach (OptionRecord value in collection)
		{
			AddEntry(value);
		}
	}

	public void SetEntry(OptionRecord value)
	{
		int num = IndexOf(value);
		if (num == m_entries.Count)
		{
			m_entries.Add(value);
			return;
		}
		m_entries[num] = value;
	}

	public void InsertSorted(OptionRecord newValue)
	{
		MsoOptions options = newValue.Options;
		int num2 = m_entries.Count;
		for (int num3 = 0; num3 < num2; num3++)
		{
			OptionRecord bd2 = m_entries[num3];
			if ((int)bd2.Options >= (int)options)
			{
				if (bd2.Options != options)
				{
					m_entries.Insert(num3, newValue);
				}
				else
				{
					m_entries[num3] = newValue;
				}
				return;
			}
		}
		m_entries.Add(newValue);
	}
	private int IndexOf(OptionRecord bdNewValue)
	{
		return IndexOf(bdNewValue.Options);
	}
	public void Remove(int iOpid)
	{
		int num = m_entries.Count;
		for (int i = 0; i < num; i++)
		{
			OptionRecord bd2 = m_entries[i];
			if ((int)bd2.Options == iOpid)
			{
				m_entries.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Gets the index of element which identifier is ids.
	/// </summary>
	/// <param name="ids">The identifier.</param>
	/// <returns>Return the index of element which identifier is ids.</returns>
	public int IndexOf(MsoOptions ids)
	{
		int length = 0;
		int count = m_entries.Count;
		while (length < count)
		{
			if (m_entries[length].Options == ids)
			{
				return length;
			}
			length++;
		}
		return length;
	}

	/// <summary>
	/// A buffer containing information about all the properties that are in the property table..
	/// </summary>
	private List<OptionRecord> m_entries;

	#endregion
}
