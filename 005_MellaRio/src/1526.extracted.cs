/// <summary>
/// Supplies the fixed values for one token type: record id 14 and size 5; its text comes from a
/// static helper given a string literal and 7, and any nonzero flag counts as set.
/// </summary>
internal class RecordDescriptor : FormatTokenBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override byte GetRecordId()
	{
		return 14;
	}

	public override void AppendText(System.Text.StringBuilder A_0, EvalContext3 A_1)
	{
		int num = 7;
		A_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ЋѝѸ颷篹鑻㹽᾿脁羃髅胇ɉ象阋铍乏婑崓漕瘗砙遛配䐥卧ź荭", num));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetSize()
	{
		return 5;
	}

	protected override bool IsFlagSet(int A_0)
	{
		return A_0 != 0;
	}
}
