/*
 * Creates the HuffmanCodeLengthBuilder for a workbook and, when its save options give a
 * GetPassword string, derives a unique folder path from that string.
 */
using System;

internal class TempFileContext
{
	internal HuffmanCodeLengthBuilder converterContext;

	internal string tempFolder;

	public TempFileContext(Workbook2 workbook)
	{
		converterContext = new HuffmanCodeLengthBuilder(workbook);
		if (workbook.SaveOptions() == null)
		{
			return;
		}
		SaveOptions options = workbook.SaveOptions();
		if (options.GetPassword() != null)
		{
			tempFolder = options.GetPassword();
			// Adds "/" unless the path already ends in a slash, then appends the prefix and a new
			// GUID.
			switch (tempFolder[tempFolder.Length - 1])
			{
			case '/':
			case '\\':
				break;
			default:
				tempFolder += "/";
				break;
			}
			string prefix = "MellaRio.Core.Converter";
			Guid guid = Guid.NewGuid();
			tempFolder = tempFolder + prefix + guid.ToString();
		}
	}
}
