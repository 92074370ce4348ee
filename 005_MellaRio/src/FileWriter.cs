/*
 * Serializes a workbook into an in-memory packet stream and passes it to Archive2.kem to save at a
 * path. WriteContent emits these packets in order: a begin marker, a string record for the sheet,
 * a relations block, the sheet's field, index and row packets, optional table, style, layout,
 * theme and string packets, and an end marker. Save closes and clears the stream, so a second Save
 * on the same instance has no stream to write to.
 */
using System.IO;

internal class FileWriter
{
	private SpreadsheetPackageWriter packageWriter;

	private WorkbookContext workbookContext;

	private MemoryStream stream;

	private Archive2 archive;

	private WorkbookContext3 workbook;

	internal FileWriter(Archive2 targetArchive, SpreadsheetPackageWriter writer)
	{
		packageWriter = writer;
		archive = targetArchive;
		workbookContext = writer.WorkbookModel;
		stream = new MemoryStream();
	}

	/// <summary>
	/// workbook must be set before WriteContent reads it, and the stream is closed only after kem
	/// has consumed it.
	/// </summary>
	internal void Save(WorkbookContext3 context, string path, ExportOptions2 options)
	{
		workbook = context;
		WriteContent();
		Archive2.kem(path, stream, options);
		stream.Close();
		stream = null;
	}

	private void WriteContent()
	{
		WorksheetRecord sheet = workbook.agli;
		PacketBase begin = new PacketBase(129);
		begin.hqr(stream);
		StringRecord record = new StringRecord();
		record.BuildPayload(sheet);
		record.hqr(stream);
		WriteRelations();
		WriteSheet(sheet);
		// Each optional part is written only when its source is non-null. An absent part leaves no
		// packet and no placeholder.
		if (workbook.agli.PeekStyle() != null)
		{
			TableInfo table = new TableInfo(sheet.GetStyle());
			table.hqr(stream);
		}
		if (workbook.aglv.agng != null)
		{
			Styles2 styles = new Styles2(workbook.aglv.agng);
			styles.hqr(stream);
		}
		if (workbook.aglw.khy != null)
		{
			Layout2 layout = new Layout2(workbook.aglw.khy);
			layout.hqr(stream);
		}
		if (workbook.aglu.khy != null)
		{
			Theme2 theme = new Theme2(workbook.aglu.khy);
			theme.hqr(stream);
		}
		if (workbook.agma != null)
		{
			StringRecord5 strings = new StringRecord5(workbook.agma);
			strings.hqr(stream);
		}
		PacketBase end = new PacketBase(130);
		end.hqr(stream);
	}

	private void WriteRelations()
	{
		PacketBase begin = new PacketBase(139);
		begin.hqr(stream);
		Relations2 relations = new Relations2();
		relations.atzc(workbook.agli);
		relations.hqr(stream);
		// Packet 142 comes after the relations body and before the closing 140.
		PacketBase separator = new PacketBase(142);
		separator.hqr(stream);
		PacketBase end = new PacketBase(140);
		end.hqr(stream);
	}

	private void WriteSheet(WorksheetRecord sheet)
	{
		CapabilitySource source = sheet.GetRenderPlanSource();
		Field field = new Field(sheet.GetRenderPlanSource());
		field.hqr(stream);
		Index2 index = new Index2(sheet.GetRenderPlanSource());
		index.hqr(stream);
		WriteRows(source);
	}

	private void WriteRows(CapabilitySource source)
	{
		RowInfo rows = new RowInfo();
		// hqt loads the rows from the source before hqr writes them, and packet 480 follows them.
		rows.hqt(source);
		rows.hqr(stream);
		PacketBase end = new PacketBase(480);
		end.hqr(stream);
	}
}
