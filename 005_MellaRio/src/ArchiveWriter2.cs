/*
 * Serializes the workbook's items into an in-memory stream as a series of numbered records, then
 * passes that stream to ArchiveWriter.WriteMemoryStream. SaveToFile calls WriteSections, which
 * writes record 628, a header block, a per-item block and then record 629. The header holds the
 * first item's tjn text, and each item gets a PositionRecord, an optional cell table and a closing
 * record 636.
 */
using System.Web;
using System.Collections;
using System.IO;
using System.Security.Cryptography;

internal partial class ArchiveWriter2
{
    private PackageWriter2 package;

    private MemoryStream stream;

    private ArchiveWriter archiveWriter;

    private Hashtable nameIndexes;

    internal ArchiveWriter2(ArchiveWriter A_0, PackageWriter2 A_1)
    {
        archiveWriter = A_0;
        package = A_1;
        stream = new MemoryStream();
        // Maps each distinct tjn value to the first index where it appears, so tjn values "A",
        // "B", "A" give A→0 and B→1.
        nameIndexes = new Hashtable();
        for (int i = 0; i < A_1.Workbook.loh().Count; i++)
        {
            CellValue4 item = A_1.Workbook.loh().oeq(i);
            // The Hashtable indexer returns null for a missing key, so this check stops Add from
            // throwing on a repeated key.
            if (nameIndexes[item.tjn()] == null)
            {
                nameIndexes.Add(item.tjn(), i);
            }
        }
    }

    internal void SaveToFile(string A_0, PackageWriter A_1)
    {
        WriteSections();
        ArchiveWriter.WriteMemoryStream(A_0, stream, A_1);
        // The stream is released here, so this instance can't write again after SaveToFile.
        stream.Close();
        stream = null;
    }

    internal void WriteSections()
    {
        SerializableRecord result = new SerializableRecord(628);
        result.WriteTo(stream);
        WriteHeader();
        WriteComments();
        SerializableRecord result2 = new SerializableRecord(629);
        result2.WriteTo(stream);
    }

    private void WriteHeader()
    {
        SerializableRecord mb = new SerializableRecord(630);
        mb.WriteTo(stream);
        // Reads index 0, so at least one item is expected.
        CellValue4 el = package.Workbook.loh().oeq(0);
        string text = el.tjn();
        ShortTextMessage eb = new ShortTextMessage(text);
        eb.WriteTo(stream);
        SerializableRecord mb2 = new SerializableRecord(631);
        mb2.WriteTo(stream);
    }

    private void WriteComments()
    {
        SerializableRecord result = new SerializableRecord(633);
        result.WriteTo(stream);
        for (int i = 0; i < package.Workbook.loh().Count; i++)
        {
            CellValue4 l = package.Workbook.loh().oeq(i);
            WriteComments(l);
        }
        SerializableRecord result2 = new SerializableRecord(634);
        result2.WriteTo(stream);
    }

    private void WriteComments(CellValue4 A_0)
    {
        PositionRecord ex = new PositionRecord(0, A_0);
        ex.WriteTo(stream);
        // The cell table is written only when vyg() is not null, and the closing record follows
        // either way.
        if (A_0.tjr().vyg() != null)
        {
            CellTableWriter es = new CellTableWriter();
            es.WriteCellTable(A_0.tjr(), package.ahnd);
            es.WriteTo(stream);
        }
        SerializableRecord result = new SerializableRecord(636);
        result.WriteTo(stream);
    }
}
