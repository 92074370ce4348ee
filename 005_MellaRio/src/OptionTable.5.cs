using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Client Options
/// </summary>
[RecordType(MsoRecords.msofbtOPT)]
[CLSCompliant(false)]
internal class OptionTable : MsoRecordBase, ICloneable, IRecordList
{
	#region Indexers

	#region OptionEntry*
	/// <summary>
	/// All options as an array
	/// </summary>
	public OptionEntry[] OptionArray
	{
		get { return options.ToArray(); }
	}

	/// <summary>
	/// Indexer By integer
	/// </summary>
	public OptionEntry this[Int32 index]
	{
		get
		{
			if (index < 0 || index >= options.Count)
				throw new ArgumentOutOfRangeException("index");
			return options[index];
		}
	}

	/// <summary>
	/// Options
	/// </summary>
	public IList<OptionEntry> OptionList
	{
		get { return options; }
	}
	#endregion

	#region OptionEntry
	/// <summary>
	/// Add MSO option
	/// </summary>
	/// <param name="option">Option</param>
	public void AddOption(OptionEntry option)
	{
		options.Add(option);
	}

	/// <summary>
	/// Add MSO options
	/// </summary>
	/// <param name="collection">Options</param>
	public void AddRange(ICollection collection)
	{
		foreach (OptionEntry option in collection)
		{
			AddOption(option);
		}
	}

	/// <summary>
	/// Add MSO option or replace the one with the same id
	/// </summary>
	/// <param name="option">Option</param>
	public void AddOrReplace(OptionEntry option)
	{
		Int32 iIndex = this.IndexOf(option);
		if (iIndex == options.Count)
			options.Add(option);
		else
			options[iIndex] = option;
	}

	/// <summary>
	/// Inserts the option keeping the ids ordered, replacing the one with the same id
	/// </summary>
	/// <param name="option"></param>
	public void InsertSorted(OptionEntry option)
	{
		Int32 iCount = options.Count;
		MsoOptions id = option.OptionId;

		for (int i = 0; i < iCount; i++)
		{
			OptionEntry item = options[i];
			if ((Int32)item.OptionId >= (Int32)id)
			{
				if (item.OptionId == id)
					options[i] = option;
				else
					options.Insert(i, option);
				return;
			}
		}

		options.Add(option);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="option"></param>
	/// <returns></returns>
	private Int32 IndexOf(OptionEntry option)
	{
		return IndexOf(option.OptionId);
	}

	/// <summary>
	/// Remove existing option
	/// </summary>
	/// <param name="id"></param>
	public void Remove(Int32 id)
	{
		for (int i = 0; i < options.Count; i++)
		{
			if ((Int32)options[i].OptionId == id)
			{
				options.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public Int32 IndexOf(MsoOptions id)
	{
		Int32 iCount = options.Count;
		for (int i = 0; i < iCount; i++)
			if (options[i].OptionId == id)
				return i;
		return iCount;
	}
	#endregion

	#endregion

	#region Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="OptionTable"/> class.
	/// </summary>
	/// <param name="parent">The parent.</param>
	public OptionTable(MsoRecordBase parent)
		: base(parent)
	{
		options = new List<OptionEntry>();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="OptionTable"/> class.
	/// </summary>
	/// <param name="parent">The parent.</param>
	/// <param name="data">The data.</param>
	/// <param name="iOffset">The i offset.</param>
	public OptionTable(MsoRecordBase parent, byte[] data, int iOffset)
		: base(parent, data, iOffset)
	{

		options = new List<OptionEntry>();
	}

	#endregion

	#region Serialization
	/// <summary>
	/// Reads the options from the specified stream.
	/// </summary>
	/// <param name="stream">The stream.</param>
	public override void ParseStructure(Stream stream)
	{
		Int32 iPos = 0;
		Int32 iLength = m_iLength;

		while (iPos < iLength)
		{
			OptionEntry option = new OptionEntry(stream);
			AddOption(option);
			if (option.IsComplex)
				iLength -= (Int32)option.Value;
			iPos += OptionEntry.HeaderSize;
		}

		Int32 iCount = options.Count;
		for (int index = 0; index < iCount; index++)
		{
			OptionEntry option = options[index];
			option.ReadComplexFromStream(stream);
		}
	}

	/// <summary>
	/// Serializes the specified stream.
	/// </summary>
	/// <param name="stream">The stream.</param>
	/// <param name="iOffset">The i offset.</param>
	/// <param name="arrContinueIndices">The arr continue indices.</param>
	/// <param name="arrRawRecords">The arr raw records.</param>
	public override void Serialize(Stream stream, int iOffset, List<int> arrContinueIndices, List<List<BiffRecordRaw>> arrRawRecords)
	{
		if (dud() == 0)
			dtw = 51;

		Int32 iCount = options.Count;

		if (iCount > 0)
		{
			Int32 maxId = (Int32)options[0].OptionId;
			Int32 instance = maxId > 0 ? 1 : 0;
			Int32 firstId = maxId;

			for (int index = 1; index < iCount; index++)
			{
				OptionEntry opt = options[index];
				if ((Int32)opt.OptionId > maxId)
				{
					maxId = (Int32)opt.OptionId;
					instance++;
				}
			}

			if (firstId <= 4)
			{
				Int32 lastId = (Int32)options[options.Count - 1].OptionId;
				if ((lastId > 1000 || instance != options.Count) && instance > 10 && lastId > 100)
					instance--;
			}

			due(instance);
		}

		m_iLength = 0;

		for (int index = 0; index < iCount; index++)
		{
			OptionEntry option = options[index];
			byte[] arrData = option.ToBytes;
			int iSize = arrData.Length;
			stream.Write(arrData, 0, iSize);
			m_iLength += iSize;
		}

		for (int index = 0; index < iCount; index++)
		{
			OptionEntry opt = options[index];
			if (opt.ComplexData != null)
			{
				byte[] arrData = opt.ComplexData;
				int iSize = arrData.Length;
				stream.Write(arrData, 0, iSize);
				m_iLength += iSize;
			}
		}


	}
	#endregion

	#region Helpers
	/// <summary>
	/// Clones the record together with its options.
	/// </summary>
	/// <returns>cloned values.</returns>
	public override object Clone2()
	{
		return DeepClone();
	}

	/// <summary>
	/// Deeps the clone.
	/// </summary>
	/// <returns>cloned values.</returns>
	protected override object DeepClone()
	{
		OptionTable retVal = (OptionTable)base.DeepClone();
		retVal.options = ArrayCloner.qyo<OptionEntry>(options);
		return retVal;
	}
	#endregion

	#region Fields
	/// <summary>
	/// Client options
	/// </summary>
	private List<OptionEntry> options;
	#endregion

	internal class OptionEntry : ICloneable
	{
		public MsoOptions OptionId
		{
			get { return (MsoOptions)rawId; }

			set { rawId = (ushort)value; }
		}

		public bool IsBid
		{
			get { return bidFlag; }
			set { bidFlag = value; }
		}

		public bool IsComplex
		{
			get { return complexFlag; }
			set { complexFlag = value; }
		}

		public uint Value
		{
			get { return dataValue; }
			set { dataValue = value; }
		}

		public int ValueAsInt
		{
			get { return (int)dataValue; }
			set { dataValue = (uint)value; }
		}

		///<summary>
		///Gets/sets optional data (complex property or array property)
		///</summary>
		public byte[] ComplexData
		{
			get { return complexBytes; }
			set { complexBytes = value; }
		}

		public byte[] ToBytes
		{
			get
			{
				byte[] arrRes = new byte[HeaderSize];

				ushort data = (ushort)(rawId & 0x3FFF);
				if (bidFlag)
					data += 0x4000;
				if (complexFlag)
					data += 0x8000;
				System.BitConverter.GetBytes(data).CopyTo(arrRes, 0);

				System.BitConverter.GetBytes(dataValue).CopyTo(arrRes, 2);

				return arrRes;
			}
		}

		/// <summary>
		/// Length of this structure 
		/// </summary>
		public static int HeaderSize
		{
			get { return 6; }
		}

		public OptionEntry()
		{

		}

		/// <summary>
		/// Initialize from memory
		/// </summary>
		/// <param name="data">Memory array</param>
		/// <param name="iOffset">Current offset, will be shifted</param>
		public OptionEntry(byte[] data, ref int iOffset)
		{
			ushort dwT = BitConverter.ToUInt16(data, iOffset);
			rawId = (ushort)(dwT & 0x3FFF);
			bidFlag = (dwT & 0x4000) != 0;
			complexFlag = (dwT & 0x8000) != 0;

			iOffset += 2;

			dataValue = BitConverter.ToUInt32(data, iOffset);
			iOffset += 4;
		}

		/// <summary>
		/// Initialize from memory
		/// </summary>
		/// <param name="data">Memory stream</param>
		public OptionEntry(Stream data)
		{
			ushort dwT = MsoRecordBase.__n6b86b273ff34fce19d6b804e(data);
			rawId = (ushort)(dwT & 0x3FFF);
			bidFlag = ((dwT & 0x4000) != 0);
			complexFlag = ((dwT & 0x8000) != 0);
			dataValue = MsoRecordBase.duk(data);
		}

		/// <summary>
		/// Reads the complex data from memory
		/// </summary>
		/// <param name="data">Memory array</param>
		/// <param name="iOffset">Current offset, will be shifted</param>
		public void ReadComplexData(byte[] data, ref int iOffset)
		{
			if (IsComplex)
			{
				if (Value > (uint)Int32.MaxValue || iOffset < 0 || iOffset > data.Length || (int)Value > data.Length - iOffset)
					throw new InvalidDataException("Option data length exceeds the available data.");
				complexBytes = new byte[(long)Value];
				Array.Copy(data, iOffset, complexBytes, 0, (int)Value);

				iOffset += (int)Value;
			}
		}

		/// <summary>
		/// Reads the complex data from a stream
		/// </summary>
		/// <param name="data">Memory stream</param>
		public void ReadComplexFromStream(Stream data)
		{
			if (IsComplex)
			{
				if (Value > (uint)Int32.MaxValue || (data.CanSeek && (long)Value > data.Length - data.Position))
					throw new InvalidDataException("Option data length exceeds the available data.");
				int length = (int)Value;
				complexBytes = new byte[length];
				data.Read(complexBytes, 0, length);
			}
		}

		public object Clone()
		{
			OptionEntry retVal = (OptionEntry)MemberwiseClone();

			if (complexBytes != null)
				retVal.complexBytes = ArrayCloner.qyo(complexBytes);

			return retVal;
		}

		private ushort rawId;
		private bool bidFlag;
		private bool complexFlag;
		private uint dataValue;
		private byte[] complexBytes;
	}
}
