/*
 * Builds record 168's eight-byte payload from a formula's header value and an option flag.
 */
using System;

internal class HeaderEncoder : BiffRecordBase
{
	internal HeaderEncoder()
	{
		this.RecordCode = 168;
	}

	internal void WriteHeader(ArrayFormula formula)
	{
		this.RecordData = new byte[8];
		Array.Copy(BitConverter.GetBytes(formula.GetHeaderValue()), 0, this.RecordData, 0, 4);
		if (formula.HasOption())
		{
			// Byte 4 becomes 1 only when the option is set, and bytes 5 to 7 stay zero.
			this.RecordData[4] = 1;
		}
	}
}
