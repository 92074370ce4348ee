/*
 * Moves worksheet data through the clipboard in the "Biff8" format. Reading opens the clipboard
 * stream as a workbook with default parse options. Writing serializes the handler's worksheet from
 * its source workbook as BIFF records into the "Workbook" stream of an in-memory compound file.
 * Unhandled requests pass along the chain held by the base through the next handler.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal class Biff8ClipboardHandler : ClipboardHandlerBase
{
	public Biff8ClipboardHandler()
		: this((ClipboardHandlerBase)null)
	{
	}

	public Biff8ClipboardHandler(ClipboardHandlerBase next)
		: base((IWorkbook)null, next)
	{
		SetFormatName("Biff8");
	}

	public Biff8ClipboardHandler(IWorksheet worksheet, ClipboardHandlerBase next)
		: base(worksheet, next)
	{
		SetFormatName("Biff8");
	}

	protected override IWorkbook GetWorkbook(IDataObject dataObject, IWorkbooks workbooks)
	{
		// autoConvert lets the data object convert another stored format to "Biff8"; a missing
		// format or null data gives null, so the base class can fall through to the next handler.
		if (dataObject != null && dataObject.GetDataPresent("Biff8", autoConvert: true))
		{
			object data = dataObject.GetData("Biff8", autoConvert: true);
			if (data != null)
			{
				// The payload must be a Stream; any other type throws InvalidCastException here.
				Stream inputStream = (Stream)data;
				return workbooks.Open(inputStream, ExcelParseOptions.Default);
			}
		}
		return null;
	}

	protected override void SetData(IDataObject dataObject)
	{
		if (dataObject == null)
		{
			throw new ArgumentNullException("dataObject");
		}
		dataObject.SetData(FormatName(), SaveToStream());
	}

	protected override void SetData(IDataObject dataObject, IXLSRange range)
	{
	}

	private MemoryStream SaveToStream()
	{
		// SourceWorkbook and GetWorksheet must return the Xls implementations, since the casts
		// throw otherwise.
		XlsWorkbook workbook = (XlsWorkbook)SourceWorkbook();
		RecordArrayList recordArrayList = new RecordArrayList();
		workbook.SerializeSheet(recordArrayList, (XlsWorksheet)GetWorksheet());
		// Offsets are recomputed only after the whole sheet's record list exists, because each
		// record's position depends on every record before it.
		recordArrayList.UpdateBiffRecordsOffsets();
		MemoryStream memoryStream = new MemoryStream();
		using (CompoundFile compoundFile = workbook.AppImplementation.CreateCompoundFile())
		{
			using (CompoundStream stream = compoundFile.RootStorage().CreateStream("Workbook"))
			{
				using (BiffWriter writer = new BiffWriter(stream, false))
				{
					// The writer is disposed before the stream is flushed and the compound file is
					// saved, so all record bytes are in place before Save copies them into
					// memoryStream.
					writer.WriteRecords(recordArrayList, null);
				}
				stream.Flush();
			}
			compoundFile.Save(memoryStream);
		}
		// The stream is not disposed here; the DataObject or caller that receives it owns it.
		return memoryStream;
	}

	public override IDataObject CreateDataObject()
	{
		MemoryStream data = SaveToStream();
		return new DataObject(FormatName(), data);
	}

	public override IDataObject CreateDataObject(IXLSRange range)
	{
		return new DataObject();
	}
}
