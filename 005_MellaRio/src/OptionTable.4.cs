using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;
using System.Collections;

/// <summary>
/// Contains general drawing settings
/// </summary>
[CLSCompliant(false)]
[RecordType(MsoRecords.msofbtOPT)]
internal class OptionTable : MsoRecord, ICloneable, IOptionCollection
{
	/// <summary>
	/// helper class containing the setting of one option
	/// </summary>
	internal class OptionEntry : ICloneable
	{
		/// <summary>
		/// Gets or sets the Id of the type of this option
		/// </summary>
		public MsoOptions Option 
		{
			get { return (MsoOptions)m_OPTID; }
			set { m_OPTID = (ushort)value; }
		}
		/// <summary>
		/// Gets or sets a flag indicating if the option is BLIP type
		/// </summary>
		public bool IsBid 
		{
			get { return m_isBLIPID; }
			set { m_isBLIPID = value; }
		}
		/// <summary>
		/// Indicates a complex option
		/// </summary>
		public bool IsComplex 
		{
			get { return m_isComplex; }
			set { m_isComplex = value; }
		}
		/// <summary>
		/// Integer value associated with this option if any
		/// </summary>
		public uint Value 
		{
			get { return m_Value; }
			set { m_Value = value; }
		}
		/// <summary>
		/// Gets or sets <seealso cref="Value">Value</seealso> as a signed integer
		/// </summary>
		public int IntValue
		{
			get {return (int)m_Value;}
			set {m_Value = (uint)value;}
		}
		/// <summary>
		/// Gets or sets an associated data buffer
		/// </summary>
		public byte[] Data
		{
			get {return m_Data;}
			set {m_Data = value;}
		}

		/// <summary>
		/// Gets the option header as bytes.
		/// </summary>
		public byte[] ToBytes
		{
			get 
			{
				byte[] arrData = new byte[HeaderSize];
				ushort recID = (ushort)((ushort)m_OPTID & 0x3FFF);
				if (m_isBLIPID)
					recID += 0x4000;
				if (m_isComplex)
					recID += 0x8000;

				BitConverter.GetBytes(recID).CopyTo(arrData, 0);
				BitConverter.GetBytes(m_Value).CopyTo(arrData, 2);

				return arrData;
			}
		}

		/// <summary>
		/// Gets the size of the option header.
		/// </summary>
		public static int HeaderSize
		{
			get { return 6; }
		}

		#region OptionEntry.cctor
		/// <summary>
		/// initializes a new <code>OptionEntry</code> object
		/// </summary>
		public OptionEntry()
		{
		}
		/// <summary>
		/// loads this object from a properties table
		/// </summary>
		/// <param name="src">the table to load from</param>
		/// <param name="offset">the index of the table (2-byte structures) to start with - this will be incremented be the constructor</param>
		public OptionEntry(byte[] src, ref int offset)
		{
			ushort tmpVar = BitConverter.ToUInt16(src, offset);
			m_OPTID = (ushort)( tmpVar & 0x3FFF);
			m_isBLIPID = ( tmpVar & 0x4000 ) != 0;
			m_isComplex = ( tmpVar & 0x8000 ) != 0;

			offset += 2;

			m_Value = BitConverter.ToUInt32( src, offset );
			offset += 4;
		}

		/// <summary>
		/// loads this object from a stream
		/// </summary>
		/// <param name="reader">the stream to read from</param>
		public OptionEntry( Stream reader )
		{
			ushort tmpVar =  MsoRecord.ReadUInt16(reader);
			m_OPTID = (ushort)( tmpVar & 0x3FFF);
			m_isBLIPID = ( tmpVar & 0x4000 ) != 0;
			m_isComplex = ( tmpVar & 0x8000 ) != 0;

			m_Value = MsoRecord.ReadUInt32(reader);
		}
		/// <summary>
		/// loads the complex data of the option from a byte buffer
		/// </summary>
		/// <param name="src">the byte buffer</param>
		/// <param name="offset">the starting index within the byte buffer</param>
		public void ReadFromBytes(byte[] src, ref int offset)
		{
			if(m_isComplex)
			{
				if (offset < 0 || offset > src.Length || m_Value > (uint)(src.Length - offset))
					throw new ArgumentOutOfRangeException("offset");
				m_Data = new byte[m_Value];
				Array.Copy(src, offset, m_Data, 0, (int)m_Value);
				offset += (int)m_Value;
			}
		}

		/// <summary>
		/// loads the complex data of the option from a stream
		/// </summary>
		/// <param name="src">the stream to read from</param>
		public void ReadFromStream(Stream src)
		{
			if(m_isComplex)
			{
				int iDataLength = (int)m_Value;
				m_Data = new byte[iDataLength];
				src.Read(m_Data, 0, iDataLength);
			}
		}
		#endregion

		#region OptionEntry ICloneable Members
		/// <summary>
		/// implements <code>ICloneable</code>
		/// </summary>
		/// <returns>the clone of the current object</returns>
		public object Clone()
		{
			OptionEntry copy = (OptionEntry)this.MemberwiseClone();
			if (this.Data != null)
			{
				copy.Data = ArrayCopier.Copy(this.Data);
			}
			return copy;
		}

		#endregion

		#region Fields
		private ushort m_OPTID;
		private bool m_isBLIPID;
		private bool m_isComplex;
		private uint m_Value;
		private byte[] m_Data;
		#endregion
	}	// OptionEntry

	#region OptionTable Members
	/// <summary>
	/// Gets the <seealso cref="OptionEntry">OptionEntry</seealso> array
	/// </summary>
	public OptionEntry[] Options 
	{
		get { return m_Options.ToArray(); }
	}

	/// <summary>
	/// Gets an <seealso cref="OptionEntry">OptionEntry</seealso> by its index
	/// </summary>
	public OptionEntry this[int index] 
	{
		get 
		{
			if ((index < 0) || (index >= m_Options.Count))
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("端ࢼ猾譨鄪謬が镮譮ࢰ珲市赴䈶莸đ", 15),
					RecordTableEnumerator.b("ݤ櫦熨", 15));
			}

			return m_Options[index];
		}
	}

	#endregion

	/// <summary>
	/// Gets the IList of <seealso cref="OptionEntry">OptionEntry</seealso>
	/// </summary>
	public IList<OptionEntry> Entries
	{
		get { return m_Options; }
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="OptionTable"/> class.
	/// </summary>
	/// <param name="parent">The parent record.</param>
	public OptionTable(MsoRecord parent) : base( parent )
	{
		m_Options = new List<OptionEntry>();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="OptionTable"/> class.
	/// </summary>
	/// <param name="parent">The parent record.</param>
	/// <param name="src">The buffer.</param>
	/// <param name="offset">The offset.</param>
	public OptionTable(MsoRecord parent, byte[] src, int offset ) : base( parent, src, offset )
	{
		m_Options = new List<OptionEntry>();
	}

	/// <summary>
	/// Reads the options from a stream.
	/// </summary>
	/// <param name="stream">Stream to read from.</param>
	public override void ReadFromStream(Stream stream)
	{
		OptionEntry opt;
		int count;
		int i;

		int iBytesRead = 0;
		int iBytesToRead = m_iLength;
		while (iBytesRead < iBytesToRead)
		{
			opt = new OptionEntry(stream);
			AddEntry(opt);

			iBytesRead += OptionEntry.HeaderSize;

			if (opt.IsComplex)
			{
				if (opt.Value > (uint)Math.Max(iBytesToRead - iBytesRead, 0))
					throw new ArgumentOutOfRangeException("stream");
				iBytesToRead -= (int)opt.Value;
			}
		}

		count = m_Options.Count;
		for(i=0; i<count; i++)
		{
			opt = m_Options[i];
			opt.ReadFromStream(stream);
		}
	}

	/// <summary>
	/// Writes the options to a stream.
	/// </summary>
	/// <param name="stream">Stream to write to.</param>
	/// <param name="startPos">Offset of the start of the current container.</param>
	/// <param name="iBlockAddresses">List of block addresses.</param>
	/// <param name="iBlockData">The blocks data.</param>
	public override void WriteRecords(Stream stream, int startPos, List<int> iBlockAddresses, List<List<BiffRecordRaw>> iBlockData)
	{
		if (Instance == 0)
			m_iHeaderValue = 51;

		int iCount = m_Options.Count;
		if (iCount > 0)
		{
			int iFirstOption = (int)m_Options[0].Option;
			int iLastOption = iFirstOption;
			int iInstance = iFirstOption > 0 ? 1 : 0;
			for (int i = 1; i < iCount; ++i)
			{
				int iOption = (int)m_Options[i].Option;
				if (iOption > iLastOption)
				{
					iLastOption = iOption;
					iInstance++;
				}
			}

			if (iFirstOption <= 4)
			{
				int iTailOption = (int)m_Options[iCount - 1].Option;
				if ((iTailOption > 1000 || iInstance != iCount) && iInstance > 10 && iTailOption > 100)
					iInstance--;
			}

			Instance = iInstance;
		}

		m_iLength = 0;

		OptionEntry opt;
		int iCurrentOption;
		for (iCurrentOption = 0; iCurrentOption < iCount; ++iCurrentOption)
		{
			opt = m_Options[iCurrentOption];

			byte[] data = opt.ToBytes;
			int iRecLen = data.Length;
			stream.Write(data,0,iRecLen);
			m_iLength += iRecLen;
		}

		for (iCurrentOption = 0; iCurrentOption < iCount; ++iCurrentOption)
		{
			opt = m_Options[iCurrentOption];
			if (opt.Data == null)
				continue;

			byte[] data = opt.Data;
			int iDataLen = data.Length;
			stream.Write(data, 0, iDataLen);
			m_iLength += iDataLen;
		}
	}

	#region OptionTable overrides
	/// <summary>
	/// Clones this object
	/// </summary>
	/// <returns>the copy of this object</returns>
	public override object Clone2()
	{
		return CloneInternal();
	}

	/// <summary>
	/// Clones this object
	/// </summary>
	/// <returns>the copy of this object</returns>
	protected override object CloneInternal()
	{
		OptionTable go=(OptionTable) base.CloneInternal();
		go.m_Options = ArrayCopier.Copy<OptionEntry>(this.m_Options);
		return go;
	}
	#endregion
	
	#region OptionTable Members
	/// <summary>
	/// Adds an option at the end of the table
	/// </summary>
	/// <param name="opt">the new option</param>
	public void AddEntry(OptionEntry opt)
	{
		m_Options.Add(opt);
	}

	/// <summary>
	/// Adds all options of a collection
	/// </summary>
	/// <param name="options">the options to add</param>
	public void AddEntries(ICollection options)
	{
		foreach (OptionEntry opt in options)
			AddEntry(opt);
	}

	/// <summary>
	/// Sets an option overriding existing or adds a new option
	/// </summary>
	/// <param name="opt">the new option</param>
	public void SetEntry(OptionEntry opt)
	{
		int index = IndexOf(opt);
		if(index == m_Options.Count)
			m_Options.Add(opt);
		else
			m_Options[index] = opt;
	}
	/// <summary>
	/// Inserts an option setting in a sorted order in respect to the options already loaded, overriding an option with the same id
	/// </summary>
	/// <param name="at">the option to insert</param>
	public void InsertSorted(OptionEntry at)
	{
		int index=0;
		int count = m_Options.Count;
		while(( index < count ) && ((int)m_Options[index].Option < (int)at.Option))
			++index;

		if(index >= count)
			m_Options.Add(at);
		else if (m_Options[index].Option != at.Option)
			m_Options.Insert(index, at);
		else
			m_Options[index] = at;
	}

	private int IndexOf( OptionEntry option)
	{
		return IndexOf(option.Option);
	}
	/// <summary>
	/// Removes the setting of given option
	/// </summary>
	/// <param name="option">id of the option type to remove</param>
	public void RemoveOption(int option)
	{
		int count = m_Options.Count;
		int index;
		OptionEntry opt;
		for(index = 0; index < count; ++index)
		{
			opt = m_Options[index];
			if((int)opt.Option == option)
			{
				m_Options.RemoveAt(index);
				return;
			}
		}
	}
	/// <summary>
	/// Finds the index of an option by its Id
	/// </summary>
	/// <param name="option">the id of the option type</param>
	/// <returns>the index of the option in the<code>Options</code> array</returns>
	public int IndexOf(MsoOptions option)
	{
		int index=0;
		int count = m_Options.Count;
		while(( index < count ) && m_Options[index].Option != option)
			++index;
		return index;
	}
	#endregion

	#region Fields
	private List<OptionEntry> m_Options;
	#endregion
}	// OptionTable
