internal class FixedRecordSource : RecordBase
{
	public override byte GetCode()
	{
		return 12;
	}

	/// <summary>
	/// Appends the result of RecordTableEnumerator.Decode to the builder and does not read the
	/// context argument.
	/// </summary>
	public override void AppendFormula(System.Text.StringBuilder builder, FormulaContext context)
	{
		int key = 5;
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", key));
	}

	public override int GetSize()
	{
		return 5;
	}

	/// <summary>
	/// Any non-negative index passes, with no upper limit checked here.
	/// </summary>
	protected override bool IsValidIndex(int index)
	{
		return index >= 0;
	}
}
