/*
 * Pairs a row object with a StepKind and renders the kind as text for display. Each of the seven
 * known kinds gets its text from RecordTableEnumerator.GetText with the same table number, 13.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class EnumLabel
{
	public object m_row;

	public StepKind Kind;

	public override string ToString()
	{
		string str = "";
		int num = 13;
		// A kind that matches none of the cases returns str with its initial value unchanged.
		switch (Kind)
		{
			case StepKind.First:
				str = RecordTableEnumerator.GetText("", num);
				break;
			case StepKind.Second:
				str = RecordTableEnumerator.GetText("", num);
				break;
			case StepKind.Third:
				str = RecordTableEnumerator.GetText("", num);
				break;
			case StepKind.Fourth:
				str = RecordTableEnumerator.GetText("", num);
				break;
			case StepKind.Fifth:
				str = RecordTableEnumerator.GetText("", num);
				break;
			case StepKind.Sixth:
				str = RecordTableEnumerator.GetText("", num);
				break;
			case StepKind.Seventh:
				str = RecordTableEnumerator.GetText("", num);
				break;
		}
		return str;
	}

	public EnumLabel()
	{
	}
}
