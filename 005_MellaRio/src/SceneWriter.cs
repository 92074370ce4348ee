/// <summary>
/// Serialises a chart sheet into a memory stream as a sequence of records and passes the stream to
/// the archive under a path. WriteRecord stores the package and writes begin record 129, the
/// sheet's string payload, the view block and the format section. It then adds optional records for
/// each package part that is present and for an image path, and ends with 130. The stream is handed
/// to ArchiveWriter.knj, then closed and cleared, leaving no stream for a second call.
/// </summary>
internal class SceneWriter
{
    private WorkbookWriter2 workbookWriter;
    private WorkbookContext3 workbookContext;
    private System.IO.MemoryStream stream;
    private ArchiveWriter archiveWriter;
    private PackageWriter2 package;
    internal SceneWriter(ArchiveWriter archive, WorkbookWriter2 writer)
    {
        workbookWriter = writer;
        archiveWriter = archive;
        workbookContext = writer.abtr;
        stream = new System.IO.MemoryStream();
    }
    internal void WriteRecord(PackageWriter2 packageWriter, string path, PackageWriter target)
    {
        package = packageWriter;
        WriteSheet();
        ArchiveWriter.knj(path, stream, target);
        // Closing happens only after knj has been given the stream.
        stream.Close();
        stream = null;
    }
    private void WriteSheet()
    {
        Worksheet2 sheet;
        SerializableRecord beginRecord;
        StringPayload payload;
        PageWriter pageWriter;
        StyleWriter styleWriter;
        LayerWriter layerWriter;
        StringRecord3 stringRecord;
        LongTextMessage imageMessage;
        SerializableRecord endRecord;
        sheet = package.Workbook;
        beginRecord = new SerializableRecord(129);
        beginRecord.WriteTo((System.IO.Stream)stream);
        payload = new StringPayload();
        payload.Encode(sheet);
        payload.WriteTo((System.IO.Stream)stream);
        // The view block comes before the format records, and 130 must stay last, because the
        // reader stops at 130.
        WriteViews();
        WriteFormatSection(sheet);
        // Each optional record is written only when its part is present, so absent parts leave no
        // record at all.
        if (sheet.lny() != null)
        {
            pageWriter = new PageWriter(sheet.lny());
            pageWriter.WriteTo((System.IO.Stream)stream);
        }
        if (package.CustomXml.ahpa != null)
        {
            styleWriter = new StyleWriter(package.CustomXml.ahpa);
            styleWriter.WriteTo((System.IO.Stream)stream);
        }
        if (package.ExternalRelationships.kqu != null)
        {
            layerWriter = new LayerWriter(package.ExternalRelationships.kqu);
            layerWriter.WriteTo((System.IO.Stream)stream);
        }
        if (package.LocalRelationships.kqu != null)
        {
            stringRecord = new StringRecord3(package.LocalRelationships.kqu);
            stringRecord.WriteTo((System.IO.Stream)stream);
        }
        if (package.ImagePath != null)
        {
            imageMessage = new LongTextMessage(package.ImagePath);
            imageMessage.WriteTo((System.IO.Stream)stream);
        }
        endRecord = new SerializableRecord(130);
        endRecord.WriteTo((System.IO.Stream)stream);
    }
    /// <summary>
    /// Writes the view block: begin 139, a flag record built from the workbook, then 142 and 140.
    /// The reader leaves its nested loop at 142.
    /// </summary>
    private void WriteViews()
    {
        SerializableRecord beginViews = new SerializableRecord(139);
        beginViews.WriteTo((System.IO.Stream)stream);
        BooleanRecord flags = new BooleanRecord();
        flags.EncodeFlags(package.Workbook);
        flags.WriteTo((System.IO.Stream)stream);
        SerializableRecord endView = new SerializableRecord(142);
        endView.WriteTo((System.IO.Stream)stream);
        SerializableRecord endViews = new SerializableRecord(140);
        endViews.WriteTo((System.IO.Stream)stream);
    }
    /// <summary>
    /// Writes two records built from the sheet's format, then the extended section, which ends with
    /// 480.
    /// </summary>
    private void WriteFormatSection(Worksheet2 sheet)
    {
        CellFormat11 format = sheet.lpz();
        CounterSnapshotMessage snapshot = new CounterSnapshotMessage(sheet.lpz());
        snapshot.WriteTo((System.IO.Stream)stream);
        BoundsWriter boundsWriter = new BoundsWriter(sheet.lpz());
        boundsWriter.WriteTo((System.IO.Stream)stream);
        WriteExtendedFormat(format);
    }
    private void WriteExtendedFormat(CellFormat11 format)
    {
        ThreePartStringWriter writer = new ThreePartStringWriter();
        writer.WriteExtended(format);
        writer.WriteTo((System.IO.Stream)stream);
        SerializableRecord endRecord = new SerializableRecord(480);
        endRecord.WriteTo((System.IO.Stream)stream);
    }
}
