/*
 * Holds a 6-byte record of three 16-bit words at offsets 0, 2 and 4. The second word defaults to
 * 55. Parsing reads all three words in order, and both size methods report 6.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.UnkMarker)]
[System.CLSCompliant(false)]
internal class TripleWordRecord : BiffRecordRaw
{
	/// <summary>
	/// Used both as the field's initial value and as the value InfillInternalData writes.
	/// </summary>
	private const ushort DefaultSecondWord = 55;

	[FieldLayout(0, 2)]
	private ushort _firstWord;

	[FieldLayout(2, 2)]
	private ushort _secondWord = DefaultSecondWord;

	[FieldLayout(4, 2)]
	private ushort _thirdWord;

	[System.Runtime.CompilerServices.SpecialName]
	public ushort FirstWord()
	{
		return this._firstWord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void FirstWord(ushort A_0)
	{
		this._firstWord = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort SecondWord()
	{
		return this._secondWord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SecondWord(ushort A_0)
	{
		this._secondWord = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort ThirdWord()
	{
		return this._thirdWord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ThirdWord(ushort A_0)
	{
		this._thirdWord = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int __n4e07408562bedb8b60ce05c1()
	{
		return 6;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetDataLength()
	{
		return 6;
	}

	public TripleWordRecord()
	{
	}

	public TripleWordRecord(System.IO.Stream A_0, out int A_1) : base(A_0, out A_1)
	{
	}

	public TripleWordRecord(int A_0) : base(A_0)
	{
	}

	public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
	{
		// The offset advances 2 bytes per word. The length and version parameters are not used.
		this._firstWord = A_0.ReadUInt16(A_1);
		A_1 += 2;
		this._secondWord = A_0.ReadUInt16(A_1);
		A_1 += 2;
		this._thirdWord = A_0.ReadUInt16(A_1);
	}

	public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
	{
		// The fields are reset before writing, so the output is always 0, 55, 0. Values from
		// setters or parsing do not reach it, and after a write the getters also return these
		// values.
		this._firstWord = 0;
		this._secondWord = DefaultSecondWord;
		this._thirdWord = 0;
		A_0.WriteUInt16(A_1, this._firstWord);
		A_1 += 2;
		A_0.WriteUInt16(A_1, this._secondWord);
		A_1 += 2;
		A_0.WriteUInt16(A_1, this._thirdWord);
	}
}
