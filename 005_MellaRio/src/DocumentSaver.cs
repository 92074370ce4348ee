/*
 * Normalizes the save options to DefaultWriteOptions, then has a DocumentWriter write the workbook
 * to the stream.
 */
using System.IO;

internal partial class DocumentSaver
{
	internal static void Write(Workbook2 workbook, Stream stream, AccessMode2 accessMode, SaveOptions options)
	{
		if (options == null)
		{
			options = new DefaultWriteOptions();
		}
		else if (!(options is DefaultWriteOptions))
		{
			// Wrapping any other options type lets the cast to DefaultWriteOptions below succeed.
			options = new DefaultWriteOptions(options);
		}
		DocumentWriter writer = new DocumentWriter(workbook, stream, accessMode, (DefaultWriteOptions)options);
		writer.Write();
	}
}
