/*
 * Reads and writes the option table of a drawing record as a run of 6-byte property headers
 * followed by the complex payloads, in header order. Parse reads headers until the record length,
 * less each complex payload, is used up, then reads every payload. WriteData derives an instance
 * value from the option ids, writes all headers and then all payloads, and recomputes m_iLength
 * from the bytes written. The remaining methods look up, append, insert in order, replace or
 * remove entries by option id in one shared list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Holds the option (property) table of a drawing record.
/// </summary>
//
// msofbtOPT
//
[CLSCompliant(false)]
[MsoRecordType(MsoRecords.msofbtOPT)]
internal class OptionTable : RecordBase, ICloneable, IRecordCollection
{
	internal class PropertyEntry : ICloneable
	{
		#region Fields

		private ushort m_usOpt;
		private bool m_fBid;
		private bool m_fComplex;
		private uint m_Value;
		private byte[] m_ComplexData;

		#endregion


		#region Properties

		public MsoOptions Options
		{
		    get { return (MsoOptions) m_usOpt; }
		    set { m_usOpt = (ushort) value; }
		}

		public bool IsBid
		{
			get{ return m_fBid; }
			set{ m_fBid  = value; }
		}

		public bool IsComplex
		{
			get{ return m_fComplex; }
			set{ m_fComplex = value;}
		}

		/// <summary>
		/// For a complex entry this field is the payload byte count; otherwise it is the property
		/// value itself. DataLengthValue reads and writes the same field as an int.
		/// </summary>
		public uint DataLength
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public int DataLengthValue
		{
			get { return (int) m_Value; }
			set { m_Value = (uint)value; }
		}


		public byte[] Data
		{
			get { return m_ComplexData; }
			set { m_ComplexData = value; }
		}

		public static int HeaderSize
		{
			// 2 bytes of option word plus 4 bytes of value.
			get { return 2+ 4; }
		}
		#endregion

		#region Constructors

		public PropertyEntry()
		{}

		public PropertyEntry(byte[]data, ref int iPos)
		{
			ushort opt = BitConverter.ToUInt16(data, iPos);
			// The low 14 bits are the option id, and bits 14 and 15 are flags; for example 0x8145
			// gives id 0x145, complex true, bid false.
			m_usOpt = (ushort)(opt & 0x3fff);
			m_fBid = ((opt & 0x4000) != 0);
			m_fComplex = ((opt & 0x8000) != 0);
			iPos += 2;
			m_Value = BitConverter.ToUInt32(data, iPos);
			iPos += 4;
		}

		public PropertyEntry( Stream stream)
		{			
			ushort opt = RecordBase.ReadUInt16( stream);
			m_usOpt = (ushort)(opt & 0x3fff);
			m_fBid = ((opt & 0x4000) != 0);
			m_fComplex = ((opt & 0x8000) != 0);
			m_Value = RecordBase.ReadUInt32( stream);							
		}

		#endregion

		#region Methods

		public byte[] Serialize()
		{
			byte [] res = new byte[HeaderSize];
			ushort opt = (ushort)(this.m_usOpt & 0x3fff);
			if(this.m_fBid == true)								
				opt += 0x4000;		
			if( this.m_fComplex )
				opt += 0x8000;
				
			BitConverter.GetBytes(opt).CopyTo(res, 0);												
			BitConverter.GetBytes(m_Value).CopyTo(res, 2);
								
			return res;										
		}

		public void ReadFromBuffer( byte[] data, ref int iPos)
		{
			if( IsComplex)
			{
				// Math.Max keeps the available count at 0 when iPos is past the end, so the uint
				// cast cannot wrap to a huge value.
				if( DataLength > (uint)Math.Max( 0, data.Length - iPos))
				{
					throw new InvalidDataException( "Complex property data exceeds the available buffer.");
				}
				m_ComplexData = new byte[DataLength];
				Array.Copy( data, iPos, m_ComplexData, 0, (int)DataLength);
				iPos += (int)DataLength;
			}
		}

		public void ReadFromStream( Stream stream)
		{
			if( IsComplex)
			{
				int iLen = (int)DataLength;
				m_ComplexData = new byte[iLen];
				stream.Read(m_ComplexData, 0, iLen);
			}
		}

		#endregion

		#region ICloneable Members
	
		public object Clone()
		{
			// MemberwiseClone leaves the clone pointing at the same payload array, so it is
			// replaced with CollectionCopy.Clone's result.
			PropertyEntry res = (PropertyEntry)MemberwiseClone();
			if (m_ComplexData != null)
			{
				res.m_ComplexData = CollectionCopy.Clone(m_ComplexData);
			}

			return res;
		}
	
        #endregion
	}
	#region Fields

	private List<PropertyEntry> records;

	#endregion
	#region Properties

	/// <summary>
	/// Access item by index
	/// </summary>
	public PropertyEntry this[int i]
	{
		get
		{
			if (i < 0 || i >= records.Count)
			{
				throw new ArgumentOutOfRangeException("i", "Value is negative!");
			}
			return records[i];
		}
	}

	/// <summary>
	/// Returns the live list, so changes made through it change this table.
	/// </summary>
	public IList<PropertyEntry> Records
	{
		get { return records; }
	}
	#endregion

	#region Constructors

	public OptionTable( RecordBase container) : base(container) 
	{
		records = new List<PropertyEntry>();
	}

	public OptionTable( RecordBase container, byte[] data, int iPos) : base(container, data, iPos)
	{
		records = new List<PropertyEntry>();
	}

	#endregion

	#region Methods

	public override void Parse( Stream stream)
	{
		int iLength = m_iLength;
		// iLength shrinks by each complex payload, so the loop stops once the headers fill what is
		// left; with m_iLength 24 and a first entry carrying 12 bytes, two headers are read.
		for( int iPos = 0; iPos < iLength; iPos += PropertyEntry.HeaderSize)
		{
			PropertyEntry opt = new PropertyEntry( stream);
			AddRecord( opt);
			if( opt.IsComplex)
			{
				// Checked against the bytes left after this header.
				if( opt.DataLength > (uint)Math.Max( 0, iLength - iPos - PropertyEntry.HeaderSize))
				{
					throw new InvalidDataException( "Complex property data exceeds the record length.");
				}
				iLength -= (int)opt.DataLength;
			}
		}

		// Payloads follow all headers, so they are read only after every header and in the same
		// order.
		int count = records.Count;
		for( int i = 0; i < count; i++)
		{
			records[i].ReadFromStream( stream);
		}
	}

	public override void WriteData( Stream stream, int datapos, List<int> recordpos, List<List<BiffRecordRaw>> continues )
	{
		if( Version == 0)
		{
			// A zero version is replaced by 51 before writing.
			m_version = 51;
		}

		int count = records.Count;
		if( count > 0)
		{
			// instance counts the entries that raise the running maximum id, starting at 1 when
			// the first id is above 0; ids 4, 127, 191, 100 give 3.
			int maxOption = (int)records[0].Options;
			int instance = maxOption > 0 ? 1 : 0;
			int firstOption = maxOption;
			for( int i = 1; i < count; i++)
			{
				PropertyEntry entry = records[i];
				if( (int)entry.Options > maxOption)
				{
					maxOption = (int)entry.Options;
					instance++;
				}
			}

			// The count is lowered by one only when the first id is at most 4, the last is above
			// 100, the count exceeds 10, and either the last id exceeds 1000 or some entry did not
			// raise the maximum.
			if( firstOption <= 4)
			{
				int lastOption = (int)records[records.Count - 1].Options;
				if( lastOption > 1000 || instance != records.Count)
				{
					if( instance > 10 && lastOption > 100)
					{
						instance--;
					}
				}
			}
			SetInstance( instance);
		}

		// The length becomes 6 bytes per header plus the length of each non-null Data array
		// actually written.
		m_iLength = 0;
		for( int i = 0; i < count; i++)
		{
			byte[] header = records[i].Serialize();
			stream.Write( header, 0, header.Length);
			m_iLength += header.Length;
		}

		for( int i = 0; i < count; i++)
		{
			byte[] data = records[i].Data;
			if( data != null)
			{
				stream.Write( data, 0, data.Length);
				m_iLength += data.Length;
			}
		}
	}

	public override object Clone2()
	{
		return CloneRecord();
	}

	protected override object CloneRecord()
	{
		OptionTable mso = (OptionTable)base.CloneRecord();
		// The list is replaced so the clone does not add to or remove from this table's list.
		mso.records = CollectionCopy.Clone<PropertyEntry>(records);
		return mso;
	}

	public PropertyEntry[] GetItems()
	{
		return records.ToArray();
	}

	public void AddRecord(PropertyEntry opt)
	{
		records.Add(opt);
	}

	public void AppendOPTs(ICollection values)
	{
		foreach (PropertyEntry opt in values)
		{
			AddRecord(opt);
		}
	}

	/// <summary>
	/// Replaces the first entry with the same id, or appends at the end without keeping order.
	/// </summary>
	public void AddOrReplace(PropertyEntry opt)
	{
		int iIndex = Search(opt);
		if (iIndex == records.Count)
		{
			records.Add(opt);
		}
		else
		{
			records[iIndex] = opt;
		}
	}

	public void InsertSorted(PropertyEntry opt)
	{
		int iIndex = 0;
		int count = records.Count;
		MsoOptions type = opt.Options;
		// Stops at the first entry whose id is not below the new one; an equal id is replaced and
		// a larger one gets the new entry inserted before it, which keeps an ascending list
		// ascending.
		while (iIndex < count && (int)records[iIndex].Options < (int)type)
		{
			iIndex++;
		}

		if (iIndex >= count)
		{
			records.Add(opt);
		}
		else if (records[iIndex].Options != type)
		{
			records.Insert(iIndex, opt);
		}
		else
		{
			records[iIndex] = opt;
		}
	}

	private int Search(PropertyEntry opt)
	{
		return Search(opt.Options);
	}

	/// <summary>
	/// Remove opt by id
	/// </summary>
	/// <param name="id">id of opt</param>
	public void RemoveAt(int id)
	{
		// id is an option id, not a position; only the first match is removed, and nothing happens
		// if none matches.
		int count = records.Count;
		for (int i = 0; i < count; i++)
		{
			if ((int)records[i].Options == id)
			{
				records.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Search a specific option from opt table by its type
	/// </summary>
	/// <param name="type">Option type</param>
	/// <returns>Index of found opt or Records.Count if not found</returns>
	public int Search(MsoOptions type)
	{
		int i = 0;
		for (; i < records.Count; i++)
		{
			if (records[i].Options == type)
			{											
				return i; 													
			}
		}
		// Not found returns records.Count, which AddOrReplace compares against.
		return i;
	}
	#endregion
}
