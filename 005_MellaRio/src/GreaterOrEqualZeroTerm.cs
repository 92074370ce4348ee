/*
 * Table term with code 12 whose special string is the table item for value 3. It needs at least
 * five bytes and accepts any version of zero or more.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

internal class GreaterOrEqualZeroTerm : TableRecordBase
{
	public override byte GetCode()
	{
		return 12;
	}

	public override void GetRecordStringSpecial(StringBuilder builder, CellContext2 enumerator)
	{
		int val = 3;
		builder.Append(RecordTableEnumerator.AddItem("", val));
	}

	public override int MinimumRecordSize
	{
		get
		{
			return 5;
		}
	}

	protected override bool isValidVersion(int version)
	{
		return version >= 0;
	}
}
