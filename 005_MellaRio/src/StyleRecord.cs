/*
 * Packs a workbook's calculation settings and its active and first visible sheets into 29 bytes.
 * These are seven four-byte fields followed by one flag byte.
 */
using System;

internal class StyleRecord : SerializableRecord
{
	internal StyleRecord()
	{
		Kind = 158;
	}

	internal void EncodeStyle(WorkbookContext3 context)
	{
		Workbook2 workbook = context.GetWorkbook();
		EvaluationContext evaluation = context.GetEvaluationContext();
		Payload = new byte[29];
		Array.Copy(BitConverter.GetBytes(evaluation.GetCalcId()), 0, Payload, 0, 4);
		Array.Copy(BitConverter.GetBytes(evaluation.GetCalcMode()), 0, Payload, 4, 4);
		Array.Copy(BitConverter.GetBytes(evaluation.GetMaxIterations()), 0, Payload, 8, 4);
		Array.Copy(BitConverter.GetBytes(evaluation.GetRefMode()), 0, Payload, 12, 4);
		Array.Copy(BitConverter.GetBytes(evaluation.GetThreadCount()), 0, Payload, 16, 4);
		Array.Copy(BitConverter.GetBytes(workbook.GetActiveSheet()), 0, Payload, 20, 4);
		Array.Copy(BitConverter.GetBytes(workbook.GetFirstVisibleSheet()), 0, Payload, 24, 4);
		// Bit 64 is always set. The other bits are 1 for full calc on load, 4 for iterative, 8 for
		// full precision, 16 for calc on save and 32 for concurrent. For example, iterative plus
		// calc on save gives 64|4|16 = 84.
		int flags = 64;
		if (evaluation.IsFullCalcOnLoad())
		{
			flags |= 1;
		}
		if (evaluation.IsIterative())
		{
			flags |= 4;
		}
		if (evaluation.IsFullPrecision())
		{
			flags |= 8;
		}
		if (evaluation.IsCalcOnSave())
		{
			flags |= 16;
		}
		if (evaluation.IsConcurrent())
		{
			flags |= 32;
		}
		Payload[28] = (byte)flags;
	}
}
