/// <summary>
/// Runs an export job with a ChainedWriter: the given buffer if it already is one, else a wrapper
/// around it, or a new one for null.
/// </summary>
internal class ReportExporter
{
  internal static void Export(WorkbookContext context, System.IO.Stream stream, Session session, BufferBase buffer)
  {
    ChainedWriter writer = buffer == null ? new ChainedWriter() : buffer as ChainedWriter ?? new ChainedWriter(buffer);
    ExportJob job = new ExportJob(context, stream, session, writer);
    job.Run();
  }
}
