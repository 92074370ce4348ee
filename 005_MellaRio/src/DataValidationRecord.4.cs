/*
 * Models a BIFF record mapped to TBIFFRecord.DV. It holds a 32-bit options word with packed
 * fields, five bit flags, four strings, two formula token arrays and a list of 8-byte addresses.
 * ParseBody reads these in a fixed order and rejects a body whose end does not match m_iLength.
 * WriteBody writes the same layout back into a buffer sized by GetStoreSize, so GetDataSize has to
 * stay in step with WriteBody. _addressCount is written as the address count and sets how many
 * addresses are emitted, so every method that changes _addresses also updates it.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

[BiffRecordAttribute(TBIFFRecord.DV)]
[CLSCompliant(false)]
internal class DataValidationRecord : BiffRecord2, ICloneable
{
	private uint _options;
	private bool _flagSeven;
	/// <summary>
	/// The eighth, tenth and eleventh flags start as true for a record built in code; ParseBody
	/// overwrites all five.
	/// </summary>
	private bool _flagEight = true;
	private bool _flagNine;
	private bool _flagTen = true;
	private bool _flagEleven = true;
	private string _formula1 = string.Empty;
	private bool _formula1Flag;
	private string _formula2 = string.Empty;
	private bool _formula2Flag;
	private string _formula3 = string.Empty;
	private bool _formula3Flag;
	private string _formula4 = string.Empty;
	private bool _formula4Flag;
	private ushort _addressCount;
	private List<TAddr> _addresses = new List<TAddr>();
	private Ptg[] _tokens1;
	private Ptg[] _tokens2;

	public uint RawOptions
	{
		get { return _options; }
	}

	public bool FlagSeven
	{
		get { return _flagSeven; }
		set { _flagSeven = value; }
	}

	public bool FlagEight
	{
		get { return _flagEight; }
		set { _flagEight = value; }
	}

	public bool FlagNine
	{
		get { return _flagNine; }
		set { _flagNine = value; }
	}

	public bool FlagTen
	{
		get { return _flagTen; }
		set { _flagTen = value; }
	}

	public bool FlagEleven
	{
		get { return _flagEleven; }
		set { _flagEleven = value; }
	}

	public CellDataType DataType
	{
		// Mask 15 selects bits 0–3 of the options word, so the data type needs no shift.
		get { return (CellDataType)BiffRecordRaw.ezy(_options, 15u); }
		set { BiffRecordRaw.ezy(ref _options, 15u, (uint)value); }
	}

	public AlertStyleType AlertStyle
	{
		// Mask 112 (0x70) covers bits 4–6, and the shift by 4 moves them down; for example, an
		// alert style of 2 is stored as 0x20.
		get { return (AlertStyleType)(BiffRecordRaw.ezy(_options, 112u) >> 4); }
		set { BiffRecordRaw.ezy(ref _options, 112u, (uint)value << 4); }
	}

	public ValidationComparisonOperator ComparisonOperator
	{
		// Mask 15728640 (0xF00000) covers bits 20–23; for example, an operator value of 3 is
		// stored as 3 << 20 = 0x300000.
		get { return (ValidationComparisonOperator)(BiffRecordRaw.ezy(_options, 15728640u) >> 20); }
		set { BiffRecordRaw.ezy(ref _options, 15728640u, (uint)value << 20); }
	}

	public string Formula1
	{
		get { return _formula1; }
		set { _formula1 = value; }
	}

	public string Formula2
	{
		get { return _formula2; }
		set { _formula2 = value; }
	}

	public string Formula3
	{
		get { return _formula3; }
		set { _formula3 = value; }
	}

	public string Formula4
	{
		get { return _formula4; }
		set { _formula4 = value; }
	}

	public Ptg[] Tokens1
	{
		get { return _tokens1; }
		set { _tokens1 = value; }
	}

	public Ptg[] Tokens2
	{
		get { return _tokens2; }
		set { _tokens2 = value; }
	}

	public ushort AddressCount
	{
		get { return _addressCount; }
	}

	public TAddr[] Addresses
	{
		// Returns a new array each call, so changing the returned elements does not change the
		// record.
		get { return _addresses.ToArray(); }
		set
		{
			_addresses.Clear();
			if (value != null)
			{
				_addresses.AddRange(value);
			}
			// The count is rebuilt from the list, so a null value leaves zero addresses.
			_addressCount = (ushort)_addresses.Count;
		}
	}

	public override int RecordSize
	{
		get { return 12; }
	}

	public DataValidationRecord()
	{
	}

	public DataValidationRecord(int id)
		: base(id)
	{
	}

	public override void ParseBody()
	{
		_options = fci(0);
		// The flags are read with the same byte and bit arguments that WriteBody passes when
		// writing them.
		_flagSeven = __n6b86b273ff34fce19d6b804e(0, 7);
		_flagEight = __n6b86b273ff34fce19d6b804e(1, 0);
		_flagNine = __n6b86b273ff34fce19d6b804e(1, 1);
		_flagTen = __n6b86b273ff34fce19d6b804e(2, 2);
		_flagEleven = __n6b86b273ff34fce19d6b804e(2, 3);
		int offset = 4;
		// Each string read advances offset past the bytes it consumed, so the four reads must stay
		// in this order.
		Formula1 = ReadString(__n5feceb66ffc86f38d952786c(ref offset, out _formula1Flag));
		Formula2 = ReadString(__n5feceb66ffc86f38d952786c(ref offset, out _formula2Flag));
		Formula3 = ReadString(__n5feceb66ffc86f38d952786c(ref offset, out _formula3Flag));
		Formula4 = ReadString(__n5feceb66ffc86f38d952786c(ref offset, out _formula4Flag));
		ushort firstSize = __n6b51d431df5d7f141cbececc(offset);
		// The skip of 4 passes the 2-byte size and 2 more bytes, which WriteBody writes as zero.
		offset += 4;
		byte[] firstBytes = fce(offset, firstSize);
		offset += firstSize;
		ushort secondSize = __n6b51d431df5d7f141cbececc(offset);
		offset += 4;
		byte[] secondBytes = fce(offset, secondSize);
		offset += secondSize;
		ByteArrayDataProvider dataProvider = new ByteArrayDataProvider(firstBytes);
		_tokens1 = FormulaUtil.cnu(dataProvider, firstSize, ExcelVersion.Version97to2003);
		// The same provider is handed the second token block before the second parse.
		dataProvider.__n5feceb66ffc86f38d952786c(secondBytes);
		_tokens2 = FormulaUtil.cnu(dataProvider, secondSize, ExcelVersion.Version97to2003);
		_addressCount = __n6b51d431df5d7f141cbececc(offset);
		offset += 2;
		_addresses.Clear();
		for (int i = 0; i < _addressCount; i++)
		{
			_addresses.Add(fcp(offset));
			// Each address takes 8 bytes; for example, 3 addresses consume 24 bytes.
			offset += 8;
		}
		// Leftover or missing bytes after the addresses make the body invalid.
		if (offset != m_iLength)
		{
			throw new RecordFormatException();
		}
	}

	public override void WriteBody(ExcelVersion excelVersion)
	{
		m_iLength = GetStoreSize(excelVersion);
		fcb = new byte[m_iLength];
		__n5feceb66ffc86f38d952786c(0, _options);
		__n5feceb66ffc86f38d952786c(0, _flagSeven, 7);
		__n5feceb66ffc86f38d952786c(1, _flagEight, 0);
		__n5feceb66ffc86f38d952786c(1, _flagNine, 1);
		__n5feceb66ffc86f38d952786c(2, _flagTen, 2);
		__n5feceb66ffc86f38d952786c(2, _flagEleven, 3);
		int offset = 4;
		// Null or empty strings are swapped through Prepare16BitsString here, and GetDataSize does
		// the same, so the size and the written bytes agree.
		__n6b86b273ff34fce19d6b804e(ref offset, Prepare16BitsString(_formula1), _formula1Flag);
		__n6b86b273ff34fce19d6b804e(ref offset, Prepare16BitsString(_formula2), _formula2Flag);
		__n6b86b273ff34fce19d6b804e(ref offset, Prepare16BitsString(_formula3), _formula3Flag);
		__n6b86b273ff34fce19d6b804e(ref offset, Prepare16BitsString(_formula4), _formula4Flag);
		byte[] firstBytes = FormulaUtil.cnu(_tokens1, excelVersion);
		// A null token encoding is written as a zero size with no bytes following.
		ushort firstSize = (ushort)(firstBytes != null ? firstBytes.Length : 0);
		__n5feceb66ffc86f38d952786c(offset, firstSize);
		offset += 2;
		// This zero fills the two bytes that ParseBody skips after each size.
		__n5feceb66ffc86f38d952786c(offset, (ushort)0);
		offset += 2;
		if (firstSize > 0)
		{
			__n5feceb66ffc86f38d952786c(offset, firstBytes, 0, firstSize);
			offset += firstSize;
		}
		byte[] secondBytes = FormulaUtil.cnu(_tokens2, excelVersion);
		ushort secondSize = (ushort)(secondBytes != null ? secondBytes.Length : 0);
		__n5feceb66ffc86f38d952786c(offset, secondSize);
		offset += 2;
		__n5feceb66ffc86f38d952786c(offset, (ushort)0);
		offset += 2;
		if (secondSize > 0)
		{
			__n5feceb66ffc86f38d952786c(offset, secondBytes, 0, secondSize);
			offset += secondSize;
		}
		__n5feceb66ffc86f38d952786c(offset, _addressCount);
		offset += 2;
		for (int i = 0; i < _addressCount; i++)
		{
			__n5feceb66ffc86f38d952786c(offset, _addresses[i]);
			offset += 8;
		}
	}

	public void AddAddress(TAddr range)
	{
		_addresses.Add(range);
		// Unlike the other adders, this one increments the count rather than recounting the list.
		_addressCount++;
	}

	public void AddAddresses(TAddr[] range)
	{
		// AddRange throws on a null array.
		_addresses.AddRange(range);
		_addressCount = (ushort)_addresses.Count;
	}

	public void AddAddresses(ICollection<TAddr> range)
	{
		_addresses.AddRange(range);
		_addressCount = (ushort)_addresses.Count;
	}

	public static int GetTokensSize(Ptg[] formula, ExcelVersion ver, bool bAddOne)
	{
		// Null and empty token arrays both count as zero bytes.
		if (formula == null)
		{
			return 0;
		}
		int length = formula.Length;
		if (length == 0)
		{
			return 0;
		}
		int size = 0;
		for (int i = 0; i < length; i++)
		{
			Ptg ptg = formula[i];
			size += ptg.GetSize(ver);
			// When bAddOne is true, each ExtraDataToken also adds the value returned by its
			// __n5feceb66ffc86f38d952786c.
			if (bAddOne)
			{
				ExtraDataToken extraData = ptg as ExtraDataToken;
				if (extraData != null)
				{
					size += extraData.__n5feceb66ffc86f38d952786c();
				}
			}
		}
		return size;
	}

	public override int GetDataSize(ExcelVersion version)
	{
		// The 14 fixed bytes are the 4-byte options word, two 4-byte size headers (2-byte size
		// plus 2 zero bytes) and the 2-byte address count. For example, no strings, no tokens and
		// 2 addresses give 14 plus the four string sizes plus 16.
		return 14 + Get16BitStringSize(Prepare16BitsString(_formula1), _formula1Flag) + Get16BitStringSize(Prepare16BitsString(_formula2), _formula2Flag) + Get16BitStringSize(Prepare16BitsString(_formula3), _formula3Flag) + Get16BitStringSize(Prepare16BitsString(_formula4), _formula4Flag) + GetTokensSize(_tokens1, version, true) + GetTokensSize(_tokens2, version, true) + _addressCount * 8;
	}

	private string Prepare16BitsString(string source)
	{
		if (source == null || source.Length == 0)
		{
			// An empty formula string is replaced by the result of RecordTableEnumerator.b before
			// it is sized or written.
			source = RecordTableEnumerator.b("", 9);
		}
		return source;
	}

	private string ReadString(string source)
	{
		// The string returned by RecordTableEnumerator.b("", 6) reads back as an empty formula.
		if (source == RecordTableEnumerator.b("", 6))
		{
			source = string.Empty;
		}
		return source;
	}

	public object Clone()
	{
		DataValidationRecord record = (DataValidationRecord)base.Clone();
		// The token arrays are replaced with the results of ArrayCloner.smi, and a new address
		// list is built. This keeps the clone from sharing this record's list.
		record._tokens1 = ArrayCloner.smi(_tokens1);
		record._tokens2 = ArrayCloner.smi(_tokens2);
		int count = _addresses.Count;
		record._addresses = new List<TAddr>(count);
		for (int i = 0; i < count; i++)
		{
			record._addresses.Add(_addresses[i]);
		}
		return record;
	}

	public override bool Equals(object other)
	{
		DataValidationRecord record = other as DataValidationRecord;
		if (record == null)
		{
			return false;
		}
		if (record.FlagSeven != FlagSeven || record.FlagEight != FlagEight || record.FlagNine != FlagNine || record.FlagTen != FlagTen || record.FlagEleven != FlagEleven)
		{
			return false;
		}
		if (record.DataType != DataType || record.AlertStyle != AlertStyle || record.ComparisonOperator != ComparisonOperator)
		{
			return false;
		}
		if (record.Formula1 != Formula1 || record.Formula2 != Formula2 || record.Formula3 != Formula3 || record.Formula4 != Formula4)
		{
			return false;
		}
		if (!Ptg.CompareArrays(record.Tokens1, Tokens1))
		{
			return false;
		}
		return Ptg.CompareArrays(record.Tokens2, Tokens2);
	}

	public override int GetHashCode2()
	{
		int tokens1Length = _tokens1 != null ? _tokens1.Length : 0;
		int tokens2Length = _tokens2 != null ? _tokens2.Length : 0;
		int addressesHash = 0;
		for (int i = 0; i < Addresses.Length; i++)
		{
			// Address hashes are summed, so their order does not change the result.
			addressesHash += Addresses[i].GetHashCode();
		}
		return FlagSeven.GetHashCode() ^ FlagEight.GetHashCode() ^ FlagNine.GetHashCode() ^ FlagTen.GetHashCode() ^ FlagEleven.GetHashCode() ^ DataType.GetHashCode() ^ AlertStyle.GetHashCode() ^ ComparisonOperator.GetHashCode() ^ Formula1.GetHashCode() ^ Formula2.GetHashCode() ^ Formula3.GetHashCode() ^ Formula4.GetHashCode() ^ tokens1Length.GetHashCode() ^ tokens2Length.GetHashCode() ^ AddressCount.GetHashCode() ^ addressesHash.GetHashCode();
	}
}
