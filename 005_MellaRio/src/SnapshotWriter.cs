internal partial class SnapshotWriter
{
	private ExportContext2 exportContext;

	private EvaluationContext evaluationContext;

	/// <summary>
	/// Created once in the constructor, then closed and set to null after the first WriteDocument.
	/// </summary>
	private System.IO.MemoryStream stream;

	private ArchiveFile archive;

	private WorkbookContext4 workbook;

	internal SnapshotWriter(ArchiveFile archiveFile, ExportContext2 context)
	{
		exportContext = context;
		archive = archiveFile;
		evaluationContext = context.absw;
		stream = new System.IO.MemoryStream();
	}

	/// <summary>
	/// The whole body is built in memory first, then handed with the path and options to
	/// ArchiveFile.kmo before the stream is released.
	/// </summary>
	internal void WriteDocument(WorkbookContext4 workbookContext, string path, WriteOptions options)
	{
		workbook = workbookContext;
		WriteBody();
		ArchiveFile.kmo(path, stream, options);
		stream.Close();
		stream = null;
	}

	/// <summary>
	/// The body is bracketed by markers 129 and 130, and 130 is the type at which
	/// RecordParser.ReadRecord stops. Each optional record is written only when its source is
	/// non-null, in a fixed order.
	/// </summary>
	private void WriteBody()
	{
		WorkbookContext sheet = workbook.ahmh;
		TaggedPayload marker = new TaggedPayload(129);
		marker.WriteTo(stream);
		HeaderWriter2 header = new HeaderWriter2();
		header.pen(sheet);
		header.WriteTo(stream);
		WriteStatusSection();
		WriteLayout(sheet);
		if (sheet.lne() != null)
		{
			FlagsPacket flagsPacket = new FlagsPacket(sheet.lnd());
			flagsPacket.WriteTo(stream);
		}
		if (workbook.ahmu.ahof != null)
		{
			LinkTable linkTable = new LinkTable(workbook.ahmu.ahof);
			linkTable.WriteTo(stream);
		}
		if (workbook.ahmv.kpz != null)
		{
			UnicodeStringRecord unicodeRecord = new UnicodeStringRecord(workbook.ahmv.kpz);
			unicodeRecord.WriteTo(stream);
		}
		if (workbook.ahmt.kpz != null)
		{
			StringMessage message = new StringMessage(workbook.ahmt.kpz);
			message.WriteTo(stream);
		}
		if (workbook.ahmz != null)
		{
			StringReply reply = new StringReply(workbook.ahmz);
			reply.WriteTo(stream);
		}
		marker = new TaggedPayload(130);
		marker.WriteTo(stream);
	}

	/// <summary>
	/// Marker 139, the status payload, then 142 match ReadStatusBlock, which reads until 142.
	/// Marker 140 follows after the close.
	/// </summary>
	private void WriteStatusSection()
	{
		TaggedPayload marker = new TaggedPayload(139);
		marker.WriteTo(stream);
		StatusBlockWriter statusWriter = new StatusBlockWriter();
		statusWriter.WriteStatus(workbook.ahmh);
		statusWriter.WriteTo(stream);
		marker = new TaggedPayload(142);
		marker.WriteTo(stream);
		marker = new TaggedPayload(140);
		marker.WriteTo(stream);
	}

	/// <summary>
	/// Writes the coordinate block and status packet from the sheet's lpe(), then the shape with
	/// its trailing marker.
	/// </summary>
	private void WriteLayout(WorkbookContext sheet)
	{
		CellFormat11 format = sheet.lpe();
		CoordinateBlock coordinateBlock = new CoordinateBlock(sheet.lpe());
		coordinateBlock.WriteTo(stream);
		StatusPacket2 statusPacket = new StatusPacket2(sheet.lpe());
		statusPacket.WriteTo(stream);
		WriteShape(format);
	}

	private void WriteShape(CellFormat11 format)
	{
		ShapeRecord shapeRecord = new ShapeRecord();
		shapeRecord.hsu(format);
		shapeRecord.WriteTo(stream);
		// Marker 480 always follows the shape record.
		TaggedPayload marker = new TaggedPayload(480);
		marker.WriteTo(stream);
	}
}
