/*
 * Loads a workbook document from a file path, a stream or an already parsed record collection,
 * then runs it through a fixed chain of passes: preprocessor, writer, first validation, sheet
 * reader, final validation. The passes share the WorkbookContext3 given to the constructor and a
 * WorkbookContext4 built from it. The collection's gpd call sits in a finally block, so it runs
 * even when a pass throws.
 */
using System.IO;
class DocumentLoader
{
    private WorkbookContext3 context;
    private RecordCollection4 records;
    private WorkbookContext4 workbookContext;
    internal DocumentLoader(WorkbookContext3 context)
    {
        this.context = context;
        workbookContext = new WorkbookContext4(context);
        context.afon();
        context.afos().teq();
    }
    internal void LoadFile(string path)
    {
        FileStream fileStream = null;
        try
        {
            // FileShare.ReadWrite lets the file open while another process still has it open for
            // writing; the finally block closes the stream even if loading fails.
            fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            LoadStream(fileStream);
        }
        finally
        {
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
    }
    internal void LoadStream(Stream stream)
    {
        LoadDocument(RecordCollection4.gnk(stream));
    }
    internal void LoadDocument(RecordCollection4 document)
    {
        // Set before any pass runs, because the Run helpers read the records field and
        // workbookContext, not a parameter.
        records = document;
        workbookContext.aytl = document;
        try
        {
            Preprocessor preprocessor = new Preprocessor(document, context);
            preprocessor.hzq();
            RunWriter();
            RunValidator(false);
            RunSheetReader();
            RunValidator(true);
        }
        finally
        {
            records.gpd();
        }
    }
    private void RunValidator(bool finalPass)
    {
        Validator validator = new Validator(context, workbookContext, finalPass);
        validator.yxk(records);
    }
    private void RunSheetReader()
    {
        SheetXmlReader2 reader = new SheetXmlReader2(workbookContext);
        reader.ReadRecord(records);
    }
    private void RunWriter()
    {
        Writer writer = new Writer(workbookContext);
        writer.bboz(records);
    }
    internal static System.Xml.XmlTextReader CreateReader(RecordCollection4 document, string name)
    {
        return XmlSerializationHelper.OpenXmlReader(document, name);
    }
}
