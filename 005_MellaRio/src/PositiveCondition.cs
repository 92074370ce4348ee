/*
 * Format condition token with code 13 that holds for positive values. It appends what b returns
 * for index 0, and its parameterless override reports 5.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class PositiveCondition : FormatTokenBase
{
	public override byte GetTokenCode()
	{
		return 13;
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, EvalContext3 context)
	{
		int stringIndex = 0;
		builder.Append(RecordTableEnumerator.b(string.Empty, stringIndex));
	}

	public override int __n5feceb66ffc86f38d952786c()
	{
		return 5;
	}

	protected override bool __n5feceb66ffc86f38d952786c(int value)
	{
		return value > 0;
	}
}
