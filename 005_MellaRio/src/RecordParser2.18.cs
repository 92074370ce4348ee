/*
 * Reads a binary record stream one record at a time and loads what it finds into a workbook
 * context. Every record is a 16-bit id, a 16-bit length and a payload. The id, length and payload
 * of the latest record are kept in shared fields, which later helpers read. The scanning helpers
 * read one id too many and step back two bytes, so the caller can read that id again. A cached row
 * block lets cell lookups for the same row skip a fresh search.
 */
using System;
using System.Collections;
using System.Text;

internal partial class RecordParser2
{
    private Workbook2 recordHolder;
    private WorkbookContext4 workbook;
    private Workbook3 container;
    private SheetContext3 archive;
    /// <summary>
    /// Row block of the last lookup, reused while later lookups stay on the same row.
    /// </summary>
    private RowBlock currentNode;
    private RowBlockCollection cursor;
    private Hashtable indexMap;
    private ushort recordId;
    private ushort payloadLength;
    /// <summary>
    /// Two-byte scratch buffer used by every ReadUInt16 call.
    /// </summary>
    private Byte[] headerBuffer;
    /// <summary>
    /// Payload of the latest record, or null when that record's length was zero.
    /// </summary>
    private Byte[] recordData;
    private ArrayList cellRecords;
    private ArrayList continueRecords;
    private ArrayList formatRuns;
    internal Notes Notes;
    private Notes defaultNotes;

    private BiffVersion mode = BiffVersion.Biff8;
    /// <summary>
    /// Maps the 32-bit value at payload offset 0 of each sheet entry to the sheet index returned by
    /// AddSheet.
    /// </summary>
    private Hashtable idMap = new Hashtable();
    private Hashtable cellHandlers = new Hashtable();

    internal RecordParser2(Workbook2 holder)
    {
        recordHolder = holder;
        workbook = recordHolder.GetContext();
        // Rewinds the context's stream position before any reading starts.
        workbook.ResetPosition();
        headerBuffer = new byte[2];
    }

    internal BiffVersion Mode
    {
        get { return mode; }
    }

    private void SeekNode(int row)
    {
        if (currentNode == null)
        {
            currentNode = cursor.FindOrInsertBlock(row, false, false);
            return;
        }
        if (currentNode.RowIndex != row)
        {
            currentNode = cursor.FindOrInsertBlock(row, false, false);
        }
    }

    private EvaluationContext FindNode(int row, int column)
    {
        if (currentNode == null || currentNode.RowIndex != row)
        {
            currentNode = cursor.FindOrInsertBlock(row, false, false);
        }
        // The row block is reused only when its RowIndex equals the requested row; otherwise the
        // cursor looks the row up again.
        return currentNode.GetCell(cursor, column, false, false, false, 0);
    }

    private void ReadHeader(RecordStream2 stream)
    {
        recordId = stream.ReadUInt16(headerBuffer);
        // The stream must start with record id 2057; any other id fails at once.
        if (recordId != 2057)
        {
            throw new Exception("");
        }
        payloadLength = stream.ReadUInt16(headerBuffer);
        recordData = new byte[payloadLength];
        stream.ReadBytes(recordData);
        // Byte 1 of that payload picks the version: 6 selects Biff8, 5 raises an
        // unsupported-version error, and any other value fails.
        if (recordData[1] == 6)
        {
            mode = BiffVersion.Biff8;
            return;
        }
        if (recordData[1] == 5)
        {
            throw new FormulaException(ErrorCode2.UnsupportedVersion, "");
        }
        throw new Exception("");
    }

    private void ReadUntilRecord(ushort targetId, RecordStream2 stream)
    {
        while (true)
        {
            // On a match this returns after the id only, so the caller must still read the length,
            // for example through ReadPayload.
            recordId = stream.ReadUInt16(headerBuffer);
            if (recordId == targetId)
            {
                return;
            }
            payloadLength = stream.ReadUInt16(headerBuffer);
            stream.ResetRecordPositionBy(payloadLength);
        }
    }

    private bool TryFindRecord(ushort targetId, ushort exceptId, RecordStream2 stream)
    {
        while (true)
        {
            recordId = stream.ReadUInt16(headerBuffer);
            if (recordId == targetId)
            {
                return true;
            }
            if (recordId == exceptId)
            {
                // Steps back over the id just read, so the caller sees the stop record again.
                stream.ResetRecordPositionBy(-2);
                return false;
            }
            payloadLength = stream.ReadUInt16(headerBuffer);
            stream.ResetRecordPositionBy(payloadLength);
        }
    }

    private void ReadCellRecords(RecordStream2 stream)
    {
        // The caller has already read the first record's id; each pass reads one payload and then
        // the next id.
        do
        {
            ReadPayload(stream);
            CellFormat3 format = new CellFormat3();
            format.Parse(recordData);
            workbook.GetNumberFormats().Add(format);
            // The first two payload bytes hold the format index, and the context keeps the largest
            // seen so far. For example, indices 5, 164 and 7 leave the maximum at 164 if it
            // started lower.
            ushort formatIndex = BitConverter.ToUInt16(recordData, 0);
            if (formatIndex > workbook.GetMaxFormatIndex())
            {
                workbook.SetMaxFormatIndex(formatIndex);
            }
            recordId = stream.ReadUInt16(headerBuffer);
        }
        while (recordId == 1054);
        // Steps back over the first id that is not 1054, so the next reader sees it.
        stream.ResetRecordPositionBy(-2);
    }

    internal int ReadPayload(RecordStream2 stream)
    {
        payloadLength = stream.ReadUInt16(headerBuffer);
        if (payloadLength == 0)
        {
            recordData = null;
        }
        else
        {
            recordData = new byte[payloadLength];
            stream.ReadBytes(recordData);
        }
        return payloadLength;
    }

    private void ReadStringList(RecordStream2 stream)
    {
        cellRecords = new ArrayList();
        ReadPayload(stream);
        cellRecords.Add(recordData);
        while (true)
        {
            recordId = stream.ReadUInt16(headerBuffer);
            // Collects the current payload plus any directly following id-224 records, then steps
            // back over the first other id.
            if (recordId != 224)
            {
                stream.ResetRecordPositionBy(-2);
                return;
            }
            ReadPayload(stream);
            cellRecords.Add(recordData);
        }
    }

    private void ReadStyleRecords(RecordStream2 stream)
    {
        try
        {
            string name;
            // Uses the payload already loaded. A zero at offset 7 means the name is stored as one
            // byte per character. Each byte becomes a UTF-16 unit with a zero high byte; a 12-byte
            // payload gives 4 characters in an 8-byte buffer.
            if (recordData[7] == 0)
            {
                byte[] chars = new byte[2 * recordData.Length - 16];
                for (int i = 0; i < recordData.Length - 8; i++)
                {
                    chars[2 * i] = recordData[8 + i];
                }
                name = Encoding.Unicode.GetString(chars);
            }
            else
            {
                name = Encoding.Unicode.GetString(recordData, 8, recordData.Length - 8);
            }

            int sheetIndex = workbook.AddSheet(name);
            // A repeated key makes Hashtable.Add throw, and the catch below turns that into
            // CorruptedData, like any short or bad payload.
            idMap.Add(BitConverter.ToInt32(recordData, 0), sheetIndex);
            workbook.GetSheet(sheetIndex).SetVisibility(recordData[4]);
            // Byte 4 sets visibility, and byte 5 maps to a sheet type; values without a case
            // become Other.
            byte kind = recordData[5];
            switch (kind)
            {
                case 0:
                    workbook.GetSheet(sheetIndex).SetSheetType(SheetKind.Worksheet);
                    break;
                case 1:
                    workbook.GetSheet(sheetIndex).SetSheetType(SheetKind.Chart);
                    break;
                case 2:
                    workbook.GetSheet(sheetIndex).SetSheetType(SheetKind.MacroSheet);
                    break;
                case 6:
                    workbook.GetSheet(sheetIndex).SetSheetType(SheetKind.Dialog);
                    break;
                default:
                    workbook.GetSheet(sheetIndex).SetSheetType(SheetKind.Other);
                    break;
            }
        }
        catch
        {
            throw new FormulaException(ErrorCode2.CorruptedData, "");
        }
    }

    private void ReadRowList(RecordStream2 stream)
    {
        ArrayList records = new ArrayList();
        ReadPayload(stream);
        records.Add(recordData);
        while (true)
        {
            recordId = stream.ReadUInt16(headerBuffer);
            if (recordId != 60)
            {
                break;
            }
            ReadPayload(stream);
            records.Add(recordData);
        }
        stream.ResetRecordPositionBy(-2);
        // The current payload and each directly following id-60 payload are handed to the
        // finalizer together, in stream order.
        RecordFinalizer.Apply(records, workbook);
    }

    private void ReadUntilEndRecord(RecordStream2 stream)
    {
        while (true)
        {
            recordId = stream.ReadUInt16(headerBuffer);
            if (recordId == 10)
            {
                // Moves past the two-byte length of the id-10 record without reading any payload.
                stream.ResetRecordPositionBy(2);
                return;
            }
            payloadLength = stream.ReadUInt16(headerBuffer);
            stream.ResetRecordPositionBy(payloadLength);
        }
    }
}
