/*
 * Translates spreadsheet data to UOF output, either by serializing the held workbook into a memory
 * buffer and translating that buffer, or by translating a source file's stream directly into a
 * newly created target file.
 */
using System.IO;
using LanvoDex.General.Paper.Uof;

internal class PaperConverter
{
	private Workbook2 workbook;
	internal PaperConverter(Workbook2 workbook)
	{
		this.workbook = workbook;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal Workbook2 GetDocument()
	{
		return workbook;
	}
	internal void ExportUof(Stream output)
	{
		MemoryStream memoryStream = new MemoryStream();
		workbook.WriteTo(memoryStream, new DefaultWriteOptions(OpcodeKind2.Value6, workbook.SaveOptions()));
		((IUOFTranslator)new UofTranslator()).OoxToUof(memoryStream, output);
	}
	public static void ConvertFile(string sourcePath, string targetPath)
	{
		IUOFTranslator iUOFTranslator = new UofTranslator();
		// FileMode.Create truncates any existing target before the source is opened, so a failed
		// source open still leaves the target empty.
		using (FileStream fileStream = new FileStream(targetPath, FileMode.Create))
		{
			using (FileStream fileStream2 = new FileStream(sourcePath, FileMode.Open))
			{
				iUOFTranslator.OoxToUof(fileStream2, fileStream);
			}
		}
	}
}
