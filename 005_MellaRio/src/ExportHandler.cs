/*
 * Holds what one export step needs (session, source entry, two indices and a render context) and,
 * when triggered, runs the task for the session's current phase synchronously.
 * Handle(RenderContext2) stores the context and Release reads it back. The explicit interface
 * members cross over: IExportHandler.Handle returns the stored context, while
 * IExportHandler.Release runs the phase task. The context must be assigned before the task runs,
 * or the task receives null.
 */
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal class ExportHandler : IExportHandler
{
    private ConverterSetting setting;
    private ExportSession session;
    private BorderEntry entry;
    private int firstIndex;
    private int secondIndex;
    private Stream stream;
    private RenderContext2 context;
    private string fileName = "";

    internal ExportHandler(string fileName, ConverterSetting setting, ExportSession session, BorderEntry entry, int firstIndex, int secondIndex)
    {
        this.fileName = fileName;
        this.setting = setting;
        this.session = session;
        this.entry = entry;
        this.firstIndex = firstIndex;
        this.secondIndex = secondIndex;
    }

    /// <summary>
    /// The constructors differ only in which of file name, setting and stream they take; any not
    /// given stays null, or empty for the file name.
    /// </summary>
    internal ExportHandler(ConverterSetting setting, ExportSession session, BorderEntry entry, int firstIndex, int secondIndex)
    {
        this.setting = setting;
        this.session = session;
        this.entry = entry;
        this.firstIndex = firstIndex;
        this.secondIndex = secondIndex;
    }

    internal ExportHandler(string fileName, ExportSession session, BorderEntry entry, int firstIndex, int secondIndex)
    {
        this.fileName = fileName;
        this.session = session;
        this.entry = entry;
        this.firstIndex = firstIndex;
        this.secondIndex = secondIndex;
    }

    internal ExportHandler(Stream stream, ConverterSetting setting, ExportSession session, BorderEntry entry, int firstIndex, int secondIndex)
    {
        this.stream = stream;
        this.setting = setting;
        this.session = session;
        this.entry = entry;
        this.firstIndex = firstIndex;
        this.secondIndex = secondIndex;
    }

    public RenderContext2 Release()
    {
        return context;
    }

    RenderContext2 IExportHandler.Handle()
    {
        return this.Release();
    }

    public void Handle(RenderContext2 value)
    {
        context = value;
    }

    public void Handle()
    {
        // A phase whose numeric value is zero runs an ExportTask; each branch returns after its
        // task, so at most one task runs, and a phase matching none of the three checks does
        // nothing.
        if ((int)session.GetPhase() == 0)
        {
            ExportTask exportTask = new ExportTask(session, entry.GetSource(), firstIndex, secondIndex, null, Release());
            exportTask.Run();
            return;
        }
        if (session.GetPhase() == ExportPhase.Render)
        {
            RenderTask renderTask = new RenderTask(session, entry.GetSource(), firstIndex, secondIndex, null, Release());
            renderTask.Run();
            return;
        }
        if (session.GetPhase() == ExportPhase.Convert)
        {
            ConvertTask convertTask = new ConvertTask(session, entry.GetSource(), firstIndex, secondIndex, null, Release());
            convertTask.Run();
        }
    }

    void IExportHandler.Release()
    {
        this.Handle();
    }
}
