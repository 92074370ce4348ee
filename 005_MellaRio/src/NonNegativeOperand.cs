/// <summary>
/// An operand check token with code 12 and at most five arguments; PostCalculateFail reports
/// failure when the value passed in is zero or greater. DebugInfo appends RecordTableEnumerator.b's
/// output for an empty string and size 10.
/// </summary>
internal class NonNegativeOperand : OperandCheckToken
{
	#region Code

	public override byte Code
	{
		get
		{
			return 12;
		}
	}

	#endregion

	#region DebugInfo

	public override void DebugInfo(System.Text.StringBuilder builder, ParseContext2 context)
	{
		int codeSize = 10;
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", codeSize));
	}

	#endregion


	public override int MaxArgumentsCount
	{
		get
		{
			return 5;
		}
	}
	protected override bool PostCalculateFail(int paramCount)
	{
		return paramCount >= 0;
	}
}
