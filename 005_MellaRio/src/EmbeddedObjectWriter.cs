/*
 * Serializes a workbook's record sink into a memory buffer and then saves that buffer to a file: a
 * header pair with the sink id, one entry per record, then a closing tag-160 record.
 */
using System.IO;

internal class EmbeddedObjectWriter
{
	private EvaluationContext m_context;
	private MemoryStream m_workStream;
	private ArchiveFile m_archive;

	internal EmbeddedObjectWriter(ArchiveFile archive, EvaluationContext context)
	{
		this.m_archive = archive;
		this.m_context = context;
		this.m_workStream = new MemoryStream();
	}

	internal void WriteEntry(string fileName, WriteOptions options)
	{
		this.WriteEntries();
		ArchiveFile.Save(fileName, this.m_workStream, options);
		this.m_workStream.Close();
		// The buffer is released here, so each instance saves only once.
		this.m_workStream = null;
	}

	internal void WriteEntries()
	{
		BinaryRecordSink sink = this.m_context.GetWorkbook().RecordSink;
		PairPacket header = new PairPacket();
		header.WritePair(sink.GetId(), 0);
		header.WriteTo(this.m_workStream);
		TableSerializer serializer = new TableSerializer();
		int count = sink.GetCount();
		for (int i = 0; i < count; i++)
		{
			BinaryRecord3 record = sink.Records[i];
			// Charts are written as full tables, and other records only as a name header.
			if (record.IsChart())
			{
				serializer.WriteTable((ChartObject)(object)record, this.m_context);
			}
			else
			{
				serializer.WriteStringHeader(record.Name);
			}
			serializer.WriteTo(this.m_workStream);
		}
		TaggedPayload endRecord = new TaggedPayload(160);
		endRecord.WriteTo(this.m_workStream);
	}
}
