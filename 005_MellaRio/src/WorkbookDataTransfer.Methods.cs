/*
 * Moves a workbook through a Windows Forms IDataObject in both directions. Reading checks that
 * data is present under a format name, casts it to a Stream and opens it with default parse
 * options. Writing collects BIFF records from the workbook and a worksheet, recomputes their
 * offsets and writes them into a storage stream of a compound file through a save session. The
 * resulting MemoryStream is then placed in a data object. Format names come from
 * BordersCollectionArrayWrapper.b with a per-call key.
 */
using System;
using System.Windows.Forms;
using System.IO;

using MellaRio;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

internal class WorkbookDataTransfer : WorkbookContainer
{
    public WorkbookDataTransfer() : this(null)
    {
    }

    public WorkbookDataTransfer(WorkbookContainer parent) : base((IWorkbook)null, parent)
    {
        int key = 6;
        __nd4735e3a265e16eee03f5971(BordersCollectionArrayWrapper.b("", key));
    }

    public WorkbookDataTransfer(IWorksheet worksheet, WorkbookContainer parent) : base(worksheet, parent)
    {
        int key = 19;
        __nd4735e3a265e16eee03f5971(BordersCollectionArrayWrapper.b("", key));
    }

    /// <summary>
    /// Returns null instead of throwing when the data object is null, when the format is absent
    /// (auto-conversion allowed), or when the stored data is null.
    /// </summary>
    protected override IWorkbook __n5feceb66ffc86f38d952786c(IDataObject dataObject, IWorkbooks workbooks)
    {
        int key = 6;
        if (dataObject == null)
        {
            return null;
        }
        if (!dataObject.GetDataPresent(BordersCollectionArrayWrapper.b("", key), true))
        {
            return null;
        }
        object data = dataObject.GetData(BordersCollectionArrayWrapper.b("", key), true);
        if (data == null)
        {
            return null;
        }
        // A payload that is not a Stream throws InvalidCastException here.
        Stream stream = (Stream)data;
        return workbooks.Open(stream, ExcelParseOptions.Default);
    }

    protected override void __n5feceb66ffc86f38d952786c(IDataObject dataObject)
    {
        int key = 14;
        if (dataObject == null)
        {
            throw new ArgumentNullException(BordersCollectionArrayWrapper.b("", key));
        }
        dataObject.SetData(__n7902699be42c8a8e46fbbb45(), CreateWorkbookStream());
    }

    protected override void __n5feceb66ffc86f38d952786c(IDataObject dataObject, IXLSRange range)
    {
    }

    private MemoryStream CreateWorkbookStream()
    {
        int key = 1;
        XlsWorkbook workbook = (XlsWorkbook)ejh();
        RecordArrayList records = new RecordArrayList();
        workbook.bte(records, (XlsWorksheet)ejj());
        // Offsets are recomputed once the record list is complete and before the writer emits it.
        records.UpdateBiffRecordsOffsets();
        MemoryStream result = new MemoryStream();
        using (SaveSession session = workbook.AppImplementation.__n4b227777d4dd1fc61c6f884f())
        {
            CompoundFileWriter fileWriter = session.__n5feceb66ffc86f38d952786c();
            using (StorageStream storage = fileWriter.__n5feceb66ffc86f38d952786c(BordersCollectionArrayWrapper.b("", key)))
            {
                using (BiffWriter biffWriter = new BiffWriter(storage, false))
                {
                    biffWriter.awes(records, (IEncryptor)null);
                }
                // The storage is flushed before the session writes the compound file into the
                // result, so the copied content is complete.
                storage.Flush();
            }
            session.__n5feceb66ffc86f38d952786c(result);
        }
        return result;
    }

    public override IDataObject __n5feceb66ffc86f38d952786c()
    {
        // Each call builds a new stream from the workbook's current state.
        MemoryStream stream = CreateWorkbookStream();
        return new DataObject(__n7902699be42c8a8e46fbbb45(), stream);
    }

    public override IDataObject __n5feceb66ffc86f38d952786c(IXLSRange range)
    {
        return new DataObject();
    }
}
