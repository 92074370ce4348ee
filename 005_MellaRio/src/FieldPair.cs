/*
 * Holds two longs, given directly or each resolved from a reference string by
 * WorkbookModel.ParseReference using the same names and sheets.
 */
using System.Collections;

	internal class FieldPair
	{
		public long FirstValue;
		public long SecondValue;

		public FieldPair(string first, string second, IDictionary names, ArrayList sheets)
		{
			FirstValue = WorkbookModel.ParseReference(first, names, sheets);
			SecondValue = WorkbookModel.ParseReference(second, names, sheets);
		}

		public FieldPair(long first, long second)
		{
			FirstValue = first;
			SecondValue = second;
		}
	}
