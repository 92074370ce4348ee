/*
 * Checks that a compound file's root storage holds a stream named "Workbook" or "WORKBOOK", and
 * throws a FormulaException when neither is present.
 */
using System.IO;

internal class BiffValidator
{
	public BiffValidator()
	{
	}

	internal void ValidateWorkbookStream(CompoundFile file)
	{
		Class1128 storage = file.method_13();
		MemoryStream stream = storage.method_2("Workbook");
		if (stream == null)
		{
			stream = storage.method_2("WORKBOOK");
		}
		if (stream == null)
		{
			throw new FormulaException(ErrorCode2.const_4, "Invalid BIFF8 file.");
		}
	}
}
