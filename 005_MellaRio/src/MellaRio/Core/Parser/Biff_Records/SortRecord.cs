/*
 * Holds a sort settings record: a 16-bit options word followed by three one-byte key lengths and
 * up to three key strings. Bits 0 to 4 of the options word are also kept as separate flags, and
 * bits 5 to 9 hold the sort index. ParseStructure reads the five fixed bytes first, then reads
 * each key using the length it just read. InfillInternalData writes the same layout back and
 * stores the written byte count in m_iLength, while GetStoreSize works out the size from the
 * current keys. The key setters keep each length byte in step with its string.
 */
using System;
using System.Text;

namespace MellaRio.Core.Parser.Biff_Records
{
	/// <summary>
	/// SORT - Sort Record.
	/// </summary>
	[RecordType(TBIFFRecord.Sort)]
	[CLSCompliant(false)]
	internal class SortRecord : BiffRecordRaw, IRecordStorage
	{
		/// <summary>
		/// 992 is binary 1111100000, which covers bits 5 through 9 of the options word, so the sort
		/// index has five bits and ranges from 0 to 31.
		/// </summary>
		private const ushort SortIndexMask = 992;

		private const int SortIndexStartBit = 5;

		private const int FixedSize = 5;

		/// <summary>
		/// Holds the whole options word; the five flag fields below mirror its bits 0 to 4 and are
		/// written over it when saving.
		/// </summary>
		[FieldLayout(0, 2)]
		private ushort m_usOptions;

		[FieldLayout(0, 0, TFieldType.Bit)]
		private bool m_bCaseSensitive;

		[FieldLayout(0, 1, TFieldType.Bit)]
		private bool m_bSortByRows;

		[FieldLayout(0, 2, TFieldType.Bit)]
		private bool m_bHasHeaderRow;

		[FieldLayout(0, 3, TFieldType.Bit)]
		private bool m_bHasCustomOrder;

		[FieldLayout(0, 4, TFieldType.Bit)]
		private bool m_bIsReversed;

		/// <summary>
		/// Holds the length of the first key in characters, stored ahead of the key text; set_Key1
		/// updates it, and the next two fields do the same for keys 2 and 3.
		/// </summary>
		[FieldLayout(2, 1)]
		private byte m_key1Length;

		[FieldLayout(3, 1)]
		private byte m_key2Length;

		[FieldLayout(4, 1)]
		private byte m_key3Length;

        [System.Runtime.CompilerServices.SpecialName]
		public bool get_CaseSensitive()
        {
            return m_bCaseSensitive;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public void set_CaseSensitive(bool value)
        {
            m_bCaseSensitive = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public bool get_SortByRows()
        {
            return m_bSortByRows;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public void set_SortByRows(bool value)
        {
            m_bSortByRows = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public bool get_HasHeaderRow()
        {
            return m_bHasHeaderRow;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public void set_HasHeaderRow(bool value)
        {
            m_bHasHeaderRow = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public bool get_HasCustomOrder()
        {
            return m_bHasCustomOrder;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public void set_HasCustomOrder(bool value)
        {
            m_bHasCustomOrder = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool get_IsReversed()
        {
            return m_bIsReversed;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void set_IsReversed(bool value)
        {
            m_bIsReversed = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public ushort get_SortIndex()
        {
            // Passes mask 992 to ctt and shifts the result down 5 places, so the index comes from
            // bits 5 to 9.
            return (ushort)(BiffRecordRaw.ctt(m_usOptions, 992) >> 5);
        }

        [System.Runtime.CompilerServices.SpecialName]
		public void set_SortIndex(ushort value)
        {
            // Shifts the index up 5 places before handing it to ctt with the same mask; for
            // example, an index of 3 is passed as 96.
            BiffRecordRaw.ctt(ref m_usOptions, 992, (ushort)(value << 5));
        }

        [System.Runtime.CompilerServices.SpecialName]
		public byte get_Key1Length()
        {
            return m_key1Length;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public byte get_Key2Length()
        {
            return m_key2Length;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public byte get_Key3Length()
        {
            return m_key3Length;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public string get_Key1()
        {
            return m_strKey1;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public void set_Key1(string value)
        {
            m_strKey1 = value;
            // A null key gets length 0, and the length is a one-byte count of characters, not of
            // encoded bytes.
            m_key1Length = ((value != null) ? ((byte)value.Length) : ((byte)0));
        }

        [System.Runtime.CompilerServices.SpecialName]
		public string get_Key2()
        {
            return m_strKey2;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public void set_Key2(string value)
        {
            m_strKey2 = value;
            m_key2Length = ((value != null) ? ((byte)value.Length) : ((byte)0));
        }

        [System.Runtime.CompilerServices.SpecialName]
		public string get_Key3()
        {
            return m_strKey3;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public void set_Key3(string value)
        {
            m_strKey3 = value;
            m_key3Length = ((value != null) ? ((byte)value.Length) : ((byte)0));
        }

		/// <summary>
		/// Size of fixed data in bytes
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override int GetFixedLength()
        {
            // Two bytes of options plus one length byte for each of the three keys.
            return 5;
        }

		/// <summary>
		/// Keys start empty rather than null, so GetStoreSize gives 6 bytes for a new record.
		/// </summary>
		private string m_strKey1 = string.Empty;

		private string m_strKey2 = string.Empty;

		private string m_strKey3 = string.Empty;

		public SortRecord()
		{
		}

		public SortRecord(System.IO.Stream stream, out int itemSize)
			: base(stream, out itemSize)
		{
		}

		public SortRecord(int iReserve)
			: base(iReserve)
		{
		}

        public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
		{
			m_usOptions = provider.ReadUInt16(iOffset);
			// The flags are read from the same two bytes as m_usOptions, so they duplicate its
			// bits 0 to 4.
			m_bCaseSensitive = provider.ReadBit(iOffset, 0);
			m_bSortByRows = provider.ReadBit(iOffset, 1);
			m_bHasHeaderRow = provider.ReadBit(iOffset, 2);
			m_bHasCustomOrder = provider.ReadBit(iOffset, 3);
			m_bIsReversed = provider.ReadBit(iOffset, 4);
			m_key1Length = provider.ReadByte(iOffset + 2);
			m_key2Length = provider.ReadByte(iOffset + 3);
			m_key3Length = provider.ReadByte(iOffset + 4);
			// Key text starts after the five fixed bytes, and each read advances iOffset, so the
			// keys must be read in the order 1, 2, 3.
			iOffset += 5;
			m_strKey1 = provider.ReadStringUpdateOffset(ref iOffset, m_key1Length);
			m_strKey2 = provider.ReadStringUpdateOffset(ref iOffset, m_key2Length);
			m_strKey3 = provider.ReadStringUpdateOffset(ref iOffset, m_key3Length);
		}

        public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
		{
			int start = iOffset;
			provider.WriteUInt16(iOffset, m_usOptions);
			// The flag fields are written after the options word so that they override its low
			// five bits; this way a flag changed through its setter still takes effect.
			provider.WriteBit(iOffset, m_bCaseSensitive, 0);
			provider.WriteBit(iOffset, m_bSortByRows, 1);
			provider.WriteBit(iOffset, m_bHasHeaderRow, 2);
			provider.WriteBit(iOffset, m_bHasCustomOrder, 3);
			provider.WriteBit(iOffset, m_bIsReversed, 4);
			provider.WriteByte(iOffset + 2, m_key1Length);
			provider.WriteByte(iOffset + 3, m_key2Length);
			provider.WriteByte(iOffset + 4, m_key3Length);
			iOffset += 5;
			provider.WriteStringNoLenUpdateOffset(ref iOffset, m_strKey1);
			provider.WriteStringNoLenUpdateOffset(ref iOffset, m_strKey2);
			provider.WriteStringNoLenUpdateOffset(ref iOffset, m_strKey3);
			// A single zero byte closes the record after the third key, and m_iLength then holds
			// the full byte count from start.
			provider.WriteByte(iOffset, 0);
			iOffset++;
			m_iLength = iOffset - start;
		}

		private int GetStringSize(string value)
		{
            // A null or empty key takes no space; otherwise the size is its UTF-16 byte count plus
            // one, so "ab" gives 4 + 1 = 5.
            return (value != null && value.Length > 0) ? (Encoding.Unicode.GetByteCount(value) + 1) : 0;
        }

        public override int GetStoreSize(ExcelVersion version)
		{
			// Adds the five fixed bytes, the three key sizes and the closing zero byte; with only
			// Key1 = "ab" this gives 5 + 5 + 0 + 0 + 1 = 11.
			return 5 + GetStringSize(m_strKey1) + GetStringSize(m_strKey2) + GetStringSize(m_strKey3) + 1;
		}
	}
}
