using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio.Core.Parser.Biff_Records
{
	/// <summary>
	/// The base of every BIFF record: a record number (m_iCode, taken from the class's record-type
	/// attribute), the length of its data (m_iLength), and the parse / infill pair that reads the
	/// fields from a <see cref="DataProvider"/> and writes them back. The record classes name their
	/// size under many names (GetStoreSize, GetRecordSize, GetDataSize, StoredSize...): whichever one a
	/// class overrides is the size the writer uses (see GetStoreSize).
	/// </summary>
	[CLSCompliant(false)]
	internal abstract class BiffRecordRaw : IRecordStorage, ICloneable
	{
		/// <summary>Latin-1, the code page of 8-bit BIFF strings.</summary>
		public static readonly Encoding LatinEncoding = Encoding.GetEncoding("ISO-8859-1");

		private static readonly Dictionary<Type, MemberInfo> SizeAliases = new Dictionary<Type, MemberInfo>();

		private static readonly string[] SizeAliasNames = new string[]
		{
			"GetRecordSize", "GetDataSize", "GetFixedSize", "GetRecordLength", "GetDataLength", "GetLength",
			"GetFixedLength", "ComputeStoreSize", "GetSize", "GetStoreSize2", "GetStoreSize3", "GetStoreSize4",
			"GetStoreSize6", "GetStoreSize7", "StoredSize", "RecordSize", "DataSize", "StoreSize", "DataLength",
			"RecordLength", "FixedDataSize", "FixedLength", "GetSize", "GetFixedDataSize", "GetStoreSize5",
			"GetStoreSize8", "GetStoreSize10", "GetStoreSize11", "GetStoreLength", "GetStoredLength",
			"GetSizeForVersion", "GetRecordSizeForVersion", "GetStorageSize", "GetDefaultSize", "RecordDataSize",
			"StructureSize", "DefaultLength", "atiq", "__n4e07408562bedb8b60ce05c1", "__n5feceb66ffc86f38d952786c",
			"CalculateSize", "GetStoreSize9"
		};

		protected int m_iCode;

		protected int m_iLength;

		protected byte[] m_data = new byte[0];

		private bool needInfill = true;

		private long streamPos = -1;

		protected BiffRecordRaw()
		{
			m_iCode = (int)ReadRecordType(GetType());
		}

		protected BiffRecordRaw(int length)
			: this()
		{
			m_iLength = length;
		}

		/// <summary>Reads one record (number, length, data) from the stream and parses its data.</summary>
		protected BiffRecordRaw(Stream stream, out int itemSize)
			: this()
		{
			BinaryReader reader = new BinaryReader(stream);
			m_iCode = reader.ReadUInt16();
			m_iLength = reader.ReadUInt16();
			m_data = reader.ReadBytes(m_iLength);
			itemSize = 4 + m_data.Length;
			ParseStructure(new DataProvider(m_data), 0, m_iLength, ExcelVersion.Version97to2003);
			needInfill = false;
		}

		/// <summary>Reads one record from the reader's stream, as the stream constructor does.</summary>
		protected BiffRecordRaw(BinaryReader reader, out int itemSize)
			: this(reader.BaseStream, out itemSize)
		{
		}

		public virtual TBIFFRecord TypeCode
		{
			get { return (TBIFFRecord)m_iCode; }
		}

		public virtual int RecordCode
		{
			get { return m_iCode; }
		}

		public virtual int Length
		{
			get { return m_iLength; }
			set { m_iLength = value; }
		}

		public virtual byte[] Data
		{
			get { return m_data; }
			set { m_data = value ?? new byte[0]; }
		}

		public virtual bool NeedInfill
		{
			get { return needInfill; }
			set { needInfill = value; }
		}

		public virtual bool NeedDataArray
		{
			get { return false; }
		}

		public virtual long StreamPos
		{
			get { return streamPos; }
			set { streamPos = value; }
		}

		public virtual int MinimumRecordSize
		{
			get { return 0; }
		}

		public virtual int MaximumRecordSize
		{
			get { return 8224; }
		}

		public virtual int StoredSize
		{
			get { return DefaultSize(); }
		}

		public virtual int RecordSize
		{
			get { return DefaultSize(); }
		}

		public virtual int DataSize
		{
			get { return DefaultSize(); }
		}

		public virtual int StoreSize
		{
			get { return DefaultSize(); }
		}

		public virtual int DataLength
		{
			get { return DefaultSize(); }
		}

		public virtual int RecordLength
		{
			get { return DefaultSize(); }
		}

		public virtual int FixedDataSize
		{
			get { return DefaultSize(); }
		}

		public virtual int FixedLength
		{
			get { return DefaultSize(); }
		}

		public void SetRecordCode(int code)
		{
			m_iCode = code;
		}

		/// <summary>The record number and the data length under the names other record versions set them.</summary>
		public void SetCode(int code)
		{
			m_iCode = code;
		}

		public void SetLength(int length)
		{
			m_iLength = length;
		}

		public void SetRecordType(TBIFFRecord type)
		{
			m_iCode = (int)type;
		}

		public virtual void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
		{
		}

		public virtual void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
		{
		}

		/// <summary>
		/// The size of the record's data: the size alias the record class overrides, else the end of
		/// its last laid-out field, else the length it was read with.
		/// </summary>
		public virtual int GetStoreSize(ExcelVersion version)
		{
			MemberInfo alias = FindSizeAlias(GetType());
			PropertyInfo property = alias as PropertyInfo;
			if (property != null)
			{
				return (int)property.GetValue(this, null);
			}
			MethodInfo method = alias as MethodInfo;
			if (method != null)
			{
				return (int)method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { version });
			}
			return DefaultSize();
		}

		public virtual int GetStoreSize()
		{
			return GetStoreSize(ExcelVersion.Version97to2003);
		}

		public virtual int GetRecordSize()
		{
			return DefaultSize();
		}

		public virtual int GetRecordSize(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetDataSize()
		{
			return DefaultSize();
		}

		public virtual int GetDataSize(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetFixedSize()
		{
			return DefaultSize();
		}

		public virtual int GetRecordLength()
		{
			return DefaultSize();
		}

		public virtual int GetRecordLength(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetDataLength()
		{
			return DefaultSize();
		}

		public virtual int GetDataLength(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetLength(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetFixedLength()
		{
			return DefaultSize();
		}

		public virtual int ComputeStoreSize(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetSize(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetStoreSize2(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetStoreSize3(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetStoreSize4(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetStoreSize6(ExcelVersion version)
		{
			return DefaultSize();
		}

		public virtual int GetStoreSize7(ExcelVersion version)
		{
			return DefaultSize();
		}

		// More of the size names the record classes override (see SizeAliasNames).
		public virtual int GetSize() { return DefaultSize(); }
		public virtual int GetFixedDataSize() { return DefaultSize(); }
		public virtual int GetStoreSize5(ExcelVersion version) { return DefaultSize(); }
		public virtual int GetStoreSize8(ExcelVersion version) { return DefaultSize(); }
		public virtual int GetStoreSize10(ExcelVersion version) { return DefaultSize(); }
		public virtual int GetStoreSize11(ExcelVersion version) { return DefaultSize(); }
		public virtual int GetStoreSize9(ExcelVersion version) { return DefaultSize(); }
		public virtual int CalculateSize(ExcelVersion version) { return DefaultSize(); }
		public virtual int GetStoreLength() { return DefaultSize(); }
		public virtual int GetStoredLength() { return DefaultSize(); }
		public virtual int GetSizeForVersion(ExcelVersion version) { return DefaultSize(); }
		public virtual int GetRecordSizeForVersion(ExcelVersion version) { return DefaultSize(); }
		public virtual int GetStorageSize() { return DefaultSize(); }
		public virtual int GetDefaultSize() { return DefaultSize(); }
		public virtual int atiq(ExcelVersion version) { return DefaultSize(); }
		public virtual int __n4e07408562bedb8b60ce05c1() { return DefaultSize(); }
		public virtual int __n5feceb66ffc86f38d952786c() { return DefaultSize(); }
		public virtual int RecordDataSize { get { return DefaultSize(); } }
		public virtual int StructureSize { get { return DefaultSize(); } }
		public virtual int DefaultLength { get { return DefaultSize(); } }

		// The bounds of the data size, under the other names of MinimumRecordSize and MaximumRecordSize.
		public virtual int MinimumSize { get { return MinimumRecordSize; } }
		public virtual int MinLength { get { return MinimumRecordSize; } }
		public virtual int MinimumDataLength { get { return MinimumRecordSize; } }
		public virtual int GetMinimumLength() { return MinimumRecordSize; }
		public virtual int RecordId { get { return MinimumRecordSize; } }
		public virtual int GetRecordId { get { return MinimumRecordSize; } }
		public virtual int MaximumSize { get { return MaximumRecordSize; } }
		public virtual int MaxLength { get { return MaximumRecordSize; } }
		public virtual int MaxRecordSize { get { return MaximumRecordSize; } }
		public virtual int GetMaximumLength() { return MaximumRecordSize; }

		/// <summary>The size of the record header (number and length).</summary>
		public virtual int GetHeaderSize() { return 4; }

		// The position the record was read from or written at, under another name.
		public virtual long StreamOffset { get { return streamPos; } set { streamPos = value; } }

		// The data buffer, under another name.
		public virtual byte[] Buffer { get { return m_data; } set { m_data = value; } }

		// Flags that record classes set for the readers: false unless a class says otherwise.
		private bool handled;
		public virtual bool IsHandled { get { return handled; } set { handled = value; } }
		public virtual bool IsValueRecord() { return false; }
		public virtual bool IsStreamed() { return false; }

		// Writing the record, under the other names of FillStream.
		public virtual int WriteRecord(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition) { return FillStream(writer, provider, encryptor, streamPosition); }
		public virtual int SaveData(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition) { return FillStream(writer, provider, encryptor, streamPosition); }
		public virtual int Serialize(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition) { return FillStream(writer, provider, encryptor, streamPosition); }
		public virtual int FlushData(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition) { return FillStream(writer, provider, encryptor, streamPosition); }
		public virtual int __n5feceb66ffc86f38d952786c(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition) { return FillStream(writer, provider, encryptor, streamPosition); }

		/// <summary>
		/// Prepares the record's data and length before it is written. The record classes name this step
		/// __n5feceb66ffc86f38d952786c, InitializeLength or WriteBody: FillStream calls each name first,
		/// and a class overrides one of them.
		/// </summary>
		public virtual void __n5feceb66ffc86f38d952786c(ExcelVersion version)
		{
		}

		public virtual void InitializeLength(ExcelVersion version)
		{
		}

		public virtual void WriteBody(ExcelVersion version)
		{
		}

		/// <summary>Drops the state a record class keeps between uses; the base keeps none.</summary>
		public virtual void Reset()
		{
		}

		public virtual void ResetRecord()
		{
			Reset();
		}

		public virtual int GetMinimumRecordSize() { return MinimumRecordSize; }

		/// <summary>
		/// Writes the record (number, length, data) at the writer's position and returns the bytes
		/// written; the data is encrypted from byte 4 on when an encryptor is given.
		/// </summary>
		public virtual int FillStream(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition)
		{
			__n5feceb66ffc86f38d952786c(ExcelVersion.Version97to2003);
			InitializeLength(ExcelVersion.Version97to2003);
			WriteBody(ExcelVersion.Version97to2003);
			int size = GetStoreSize(ExcelVersion.Version97to2003);
			provider.EnsureCapacity(size + 4);
			m_iLength = size;
			InfillInternalData(provider, 4, ExcelVersion.Version97to2003);
			size = m_iLength;
			provider.WriteUInt16(0, (ushort)m_iCode);
			provider.WriteUInt16(2, (ushort)size);
			if (encryptor != null && size > 0)
			{
				encryptor.Encrypt(provider, 4, size, streamPosition + 4);
			}
			writer.Write(provider.GetBuffer(), 0, size + 4);
			streamPos = streamPosition;
			return size + 4;
		}

		/// <summary>
		/// Reads the record at the reader's position (number, length, data) into the provider (data from
		/// byte 4 on), decrypts the data when a decryptor is given, parses it, and returns the bytes read.
		/// </summary>
		public virtual int FillRecord(BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
		{
			long position = reader.BaseStream.Position;
			m_iCode = reader.ReadUInt16();
			m_iLength = reader.ReadUInt16();
			byte[] data = buffer != null && buffer.Length >= m_iLength ? buffer : new byte[m_iLength];
			int read = reader.Read(data, 0, m_iLength);
			provider.EnsureCapacity(4 + m_iLength);
			provider.WriteUInt16(0, (ushort)m_iCode);
			provider.WriteUInt16(2, (ushort)m_iLength);
			provider.WriteBytes(4, data, 0, read);
			if (decryptor != null && m_iLength > 0)
			{
				decryptor.Decrypt(provider, 4, m_iLength, position + 4);
			}
			ParseStructure(provider, 4, m_iLength, ExcelVersion.Version97to2003);
			needInfill = false;
			return 4 + read;
		}

		public virtual int Write(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition)
		{
			return FillStream(writer, provider, encryptor, streamPosition);
		}

		public virtual object Clone()
		{
			BiffRecordRaw copy = (BiffRecordRaw)MemberwiseClone();
			copy.m_data = (byte[])m_data.Clone();
			return copy;
		}

		public virtual void ClearData()
		{
			m_data = new byte[0];
		}

		public virtual void CopyTo(BiffRecordRaw record)
		{
			record.m_iCode = m_iCode;
			record.m_iLength = m_iLength;
			record.m_data = (byte[])m_data.Clone();
		}

		public virtual bool IsEqual(BiffRecordRaw record)
		{
			return record != null && record.m_iCode == m_iCode && CompareArrays(record.m_data, m_data);
		}

		// The same comparison under the name BiffRecordCollection.AddIfAbsent calls it by.
		public bool xqq(BiffRecordRaw record)
		{
			return IsEqual(record);
		}

		public static bool CompareArrays(byte[] first, byte[] second)
		{
			if (first == null || second == null)
			{
				return first == second;
			}
			return first.Length == second.Length && CompareArrays(first, 0, second, 0, first.Length);
		}

		public static bool CompareArrays(byte[] first, int firstStart, byte[] second, int secondStart, int count)
		{
			for (int i = 0; i < count; i++)
			{
				if (first[firstStart + i] != second[secondStart + i])
				{
					return false;
				}
			}
			return true;
		}

		public static short GetInt16(byte[] data, int offset)
		{
			return BitConverter.ToInt16(data, offset);
		}

		public static ushort GetUInt16(byte[] data, int offset)
		{
			return BitConverter.ToUInt16(data, offset);
		}

		public static int GetInt32(byte[] data, int offset)
		{
			return BitConverter.ToInt32(data, offset);
		}

		public static bool GetBit(byte[] data, int offset, int bit)
		{
			return (data[offset] & (1 << bit)) != 0;
		}

		public static void SetBit(byte[] data, int offset, bool value, int bit)
		{
			if (value)
			{
				data[offset] |= (byte)(1 << bit);
			}
			else
			{
				data[offset] &= (byte)~(1 << bit);
			}
		}

		public static bool GetBitFromVar(byte value, int bit)
		{
			return (value & (1 << bit)) != 0;
		}

		public static bool GetBitFromVar(ushort value, int bit)
		{
			return (value & (1 << bit)) != 0;
		}

		public static bool GetBitFromVar(int value, int bit)
		{
			return (value & (1 << bit)) != 0;
		}

		public static bool GetBitFromVar(uint value, int bit)
		{
			return (value & (1u << bit)) != 0;
		}

		/// <summary>Sets or clears one bit of a record's flags field (the counterpart of GetBitFromVar).</summary>
		public static void SetBitInVar(ref ushort variable, bool value, int bit)
		{
			variable = value ? (ushort)(variable | (1 << bit)) : (ushort)(variable & ~(1 << bit));
		}

		public static void SetBitInVar(ref uint variable, bool value, int bit)
		{
			variable = value ? variable | (1u << bit) : variable & ~(1u << bit);
		}

		/// <summary>The bits of a flags field that the mask selects, left in place.</summary>
		public static ushort GetValueFromVar(ushort variable, ushort mask)
		{
			return (ushort)(variable & mask);
		}

		/// <summary>Replaces the bits of a flags field that the mask selects with those of the value.</summary>
		public static void SetValueInVar(ref ushort variable, ushort mask, ushort value)
		{
			variable = (ushort)((variable & ~mask) | (value & mask));
		}

		/// <summary>Writes a 16-bit character count, a flags byte (1: 16-bit characters) and the characters.</summary>
		public static void SetString16BitUpdateOffset(byte[] buffer, ref int offset, string value)
		{
			value = value ?? string.Empty;
			Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, buffer, offset, 2);
			buffer[offset + 2] = 1;
			byte[] chars = Encoding.Unicode.GetBytes(value);
			Array.Copy(chars, 0, buffer, offset + 3, chars.Length);
			offset += 3 + chars.Length;
		}

		public static string GetString16BitUpdateOffset(byte[] buffer, ref int offset)
		{
			int length = BitConverter.ToUInt16(buffer, offset);
			bool wide = (buffer[offset + 2] & 1) != 0;
			offset += 3;
			string text = wide ? Encoding.Unicode.GetString(buffer, offset, length * 2) : LatinEncoding.GetString(buffer, offset, length);
			offset += wide ? length * 2 : length;
			return text;
		}

		// The bits of a value that a mask selects, and setting them: the record classes call these
		// under several names.
		public static ushort GetBitsByMask(ushort value, ushort mask) { return (ushort)(value & mask); }
		public static uint GetBitsByMask(uint value, uint mask) { return value & mask; }
		public static void SetBitsByMask(ref ushort value, ushort mask, ushort bits) { value = (ushort)((value & ~mask) | (bits & mask)); }
		public static void SetBitsByMask(ref uint value, uint mask, uint bits) { value = (value & ~mask) | (bits & mask); }
		public static ushort GetUInt16BitsByMask(ushort value, ushort mask) { return GetBitsByMask(value, mask); }
		public static void SetUInt16BitsByMask(ref ushort value, ushort mask, ushort bits) { SetBitsByMask(ref value, mask, bits); }
		public static uint GetUInt32BitsByMask(uint value, uint mask) { return GetBitsByMask(value, mask); }
		public static void SetUInt32BitsByMask(ref uint value, uint mask, uint bits) { SetBitsByMask(ref value, mask, bits); }
		public static int GetIntBits(int value, int mask) { return value & mask; }
		public static uint GetIntBits(uint value, uint mask) { return value & mask; }
		public static void SetIntBits(ref int value, int mask, int bits) { value = (value & ~mask) | (bits & mask); }
		public static void SetIntBits(ref uint value, uint mask, uint bits) { SetBitsByMask(ref value, mask, bits); }
		public static ushort GetBits(ushort value, ushort mask) { return GetBitsByMask(value, mask); }
		public static uint GetBits(uint value, uint mask) { return GetBitsByMask(value, mask); }
		public static void SetBits(ref ushort value, ushort mask, ushort bits) { SetBitsByMask(ref value, mask, bits); }
		public static void SetBits(ref uint value, uint mask, uint bits) { SetBitsByMask(ref value, mask, bits); }
		public static ushort CheckBit(ushort value, ushort mask) { return GetBitsByMask(value, mask); }
		public static uint CheckBit(uint value, uint mask) { return GetBitsByMask(value, mask); }
		public static ushort ctt(ushort value, ushort mask) { return GetBitsByMask(value, mask); }
		public static uint ctt(uint value, uint mask) { return GetBitsByMask(value, mask); }
		public static void ctt(ref ushort value, ushort mask, ushort bits) { SetBitsByMask(ref value, mask, bits); }
		public static void ctt(ref uint value, uint mask, uint bits) { SetBitsByMask(ref value, mask, bits); }
		public static ushort cui(ushort value, ushort mask) { return GetBitsByMask(value, mask); }
		public static uint cui(uint value, uint mask) { return GetBitsByMask(value, mask); }
		public static void cui(ref ushort value, ushort mask, ushort bits) { SetBitsByMask(ref value, mask, bits); }
		public static void cui(ref uint value, uint mask, uint bits) { SetBitsByMask(ref value, mask, bits); }
		public static ushort cvc(ushort value, ushort mask) { return GetBitsByMask(value, mask); }
		public static uint cvc(uint value, uint mask) { return GetBitsByMask(value, mask); }
		public static void cvc(ref ushort value, ushort mask, ushort bits) { SetBitsByMask(ref value, mask, bits); }
		public static void cvc(ref uint value, uint mask, uint bits) { SetBitsByMask(ref value, mask, bits); }
		public static ushort ezi(ushort value, ushort mask) { return GetBitsByMask(value, mask); }
		public static uint ezi(uint value, uint mask) { return GetBitsByMask(value, mask); }
		public static void ezi(ref ushort value, ushort mask, ushort bits) { SetBitsByMask(ref value, mask, bits); }
		public static void ezi(ref uint value, uint mask, uint bits) { SetBitsByMask(ref value, mask, bits); }
		public static ushort ezn(ushort value, ushort mask) { return GetBitsByMask(value, mask); }
		public static uint ezn(uint value, uint mask) { return GetBitsByMask(value, mask); }
		public static void ezn(ref ushort value, ushort mask, ushort bits) { SetBitsByMask(ref value, mask, bits); }
		public static void ezn(ref uint value, uint mask, uint bits) { SetBitsByMask(ref value, mask, bits); }
		public static ushort ezy(ushort value, ushort mask) { return GetBitsByMask(value, mask); }
		public static uint ezy(uint value, uint mask) { return GetBitsByMask(value, mask); }
		public static void ezy(ref ushort value, ushort mask, ushort bits) { SetBitsByMask(ref value, mask, bits); }
		public static void ezy(ref uint value, uint mask, uint bits) { SetBitsByMask(ref value, mask, bits); }
		public static ushort fbp(ushort value, ushort mask) { return GetBitsByMask(value, mask); }
		public static uint fbp(uint value, uint mask) { return GetBitsByMask(value, mask); }
		public static void fbp(ref ushort value, ushort mask, ushort bits) { SetBitsByMask(ref value, mask, bits); }
		public static void fbp(ref uint value, uint mask, uint bits) { SetBitsByMask(ref value, mask, bits); }

		private int DefaultSize()
		{
			int end = -1;
			for (Type type = GetType(); type != null && type != typeof(BiffRecordRaw); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					foreach (RecordFieldAttribute layout in field.GetCustomAttributes(typeof(RecordFieldAttribute), false))
					{
						end = Math.Max(end, layout.FieldIndex() + (layout.IsBit() ? 1 : Math.Max(layout.FieldSize(), 0)));
					}
				}
			}
			return end >= 0 ? end : m_iLength;
		}

		private static MemberInfo FindSizeAlias(Type type)
		{
			lock (SizeAliases)
			{
				MemberInfo found;
				if (SizeAliases.TryGetValue(type, out found))
				{
					return found;
				}
				foreach (string name in SizeAliasNames)
				{
					foreach (MemberInfo member in type.GetMember(name, BindingFlags.Instance | BindingFlags.Public))
					{
						MethodInfo method = member is PropertyInfo ? ((PropertyInfo)member).GetGetMethod() : member as MethodInfo;
						if (method != null && method.ReturnType == typeof(int) && method.GetBaseDefinition().DeclaringType == typeof(BiffRecordRaw)
							&& method.DeclaringType != typeof(BiffRecordRaw) && method.GetParameters().Length <= 1)
						{
							found = member;
							break;
						}
					}
					if (found != null)
					{
						break;
					}
				}
				SizeAliases[type] = found;
				return found;
			}
		}

		/// <summary>The record number that the class's record-type attribute (under any of its names) gives.</summary>
		private static TBIFFRecord ReadRecordType(Type type)
		{
			foreach (object attribute in type.GetCustomAttributes(true))
			{
				foreach (PropertyInfo property in attribute.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (property.PropertyType == typeof(TBIFFRecord) && property.GetIndexParameters().Length == 0)
					{
						return (TBIFFRecord)property.GetValue(attribute, null);
					}
				}
				foreach (FieldInfo field in attribute.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (field.FieldType == typeof(TBIFFRecord))
					{
						return (TBIFFRecord)field.GetValue(attribute);
					}
				}
			}
			return TBIFFRecord.Unknown;
		}
	}
}
