/*
 * Keeps an ordered list of raw records in which index 0 is a header record and the records after
 * it carry text or data chunks. The Text property reads a character count from the header and
 * walks the following continue records until their characters reach that count, then joins their
 * strings. RawBytes instead takes records from the end of the list whose lengths add up to the
 * header's data length and concatenates their bytes. The list is filled by a parser delegate,
 * either in the parsing constructor or again in Restore.
 */
using System;
using System.Text;
using System.Collections.Generic;


using System.Linq;

using MellaRio.Core.Parser.Biff_Records;

using RecordTypes = MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;


using System.IO;

[CLSCompliant(false)]
[ClientTextbox(RecordTypes.msofbtClientTextbox)]
internal class RecordList : MsoRecord
{
    /// <summary>
    /// Index 0 holds the header; the getter returns null for an empty list, or when the first item
    /// is not a BiffRecord.
    /// </summary>
    public BiffRecord EscherTxOrecord
    {
        get
        {
            if (records.Count <= 0)
                return null;

            return records[0] as BiffRecord;
        }
        set
        {
            // Inserting at 0 shifts every existing record one place later, so the new header
            // always comes first.
            records.Insert(0, value);
        }
    }

    public string Text
    {
        get
        {
            BiffRecord rec = EscherTxOrecord;
            int cch = rec == null ? 0 : rec.TextLength;
            int count = records.Count;

            if (cch == 0)
                return null;
            if (count <= 1)
                return null;

            ContinueRecord txt = null;
            string strResult = null;

            int size = 0;
            int i = 1;
            // Each record's first data byte is a flag: zero means one byte per character,
            // otherwise two. The count excludes that byte. For example, with cch 5, a record of
            // Length 4 and flag 0 adds 3, then a record of Length 5 and flag 1 adds 2. The loop
            // then stops with i at 3, so records 1 and 2 are joined.
            while (size < cch)
            {
                txt = records[i] as ContinueRecord;

                byte[] arrText = txt.Data;
                bool fComp = arrText[0] == 0;

                int len = txt.Length - 1;

                if (fComp)
                    size += len;
                else
                    size += len / 2;

                i++;
            }

            // i is an exclusive end index, so GetString reads records 1 through i-1.
            strResult = GetString(1, i);

            return strResult;
        }
    }

    /// <summary>
    /// Собрать строку из записей с текстом, начиная с позиции firstRecordIndex и заканчивая перед позицией count.
    /// </summary>
    private string GetString(int firstRecordIndex, int count)
    {
        ContinueRecord txt = null;
        string result = string.Empty;

        for (int i = firstRecordIndex; i < count; i++)
        {
            txt = (ContinueRecord)records[i];
            byte[] arrText = txt.Data;
            int len = txt.Length;
            bool fComp = arrText[0] == 0;

            // ind is the number of characters after the flag byte. For example, Length 7 gives 6
            // when compressed, or (7-1)/2 = 3 when not.
            int ind = fComp ? len - 1 : (len - 1) / 2;
            result += txt.GetString(0, ind);
        }

        return result;
    }

    /// <summary>
    /// Get raw bytes.
    /// </summary>
    public byte[] RawBytes
    {
        get
        {
            BiffRecord firstRec = EscherTxOrecord;
            byte[] arrResult = null;
            if (firstRec == null)
                return arrResult;

            int cch = firstRec.DataLength;
            int size = 0;
            int start = 0;
            int end = records.Count;
            int i = end - 1;

            // The loop scans backwards from the last record, summing lengths until the header's
            // DataLength is covered. For example, with cch 10 and trailing records of length 4 and
            // 6, i ends at end-3 and start is end-2.
            while (size < cch)
            {
                BiffRecordRaw rec = records[i];
                size += rec.Length;
                i--;
            }

            // A zero DataLength skips the loop and yields null rather than an empty array.
            arrResult = cch > 0 ? new byte[cch] : null;
            start = i + 1;

            int destOffset = 0;
            for (i = start; i < end; i++)
            {
                BiffRecordRaw rec = records[i];
                int len = rec.Length;
                Buffer.BlockCopy(rec.Data, 0, arrResult, destOffset, len);
                destOffset += len;
            }

            return arrResult;
        }
    }

    /// <summary>
    /// Вернуть массив записей.
    /// </summary>
    public BiffRecordRaw[] RecordArray
    {
        get
        {
            if (records == null)
                return null;
            return records.ToArray();
        }
    }

    /// <summary>
    /// Ctor.
    /// </summary>
    public RecordList(MsoRecord owner)
        : base(owner)
    {
        records = new List<BiffRecordRaw>(3);
    }

    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="buffer"></param>
    /// <param name="iOffset"></param>
    public RecordList(MsoRecord owner, byte[] buffer, int iOffset)
        : base(owner, buffer, iOffset)
    {
        records = new List<BiffRecordRaw>(3);
    }

    /// <summary>
    /// Разобрать блок, начиная с указанного смещения.
    /// </summary>
    /// <param name="owner">Ссылка на блок-владелец записи, в которой находится этот контейнер записей Escher.</param>
    /// <param name="buffer">Байтовый буфер, содержащий запись.</param>
    /// <param name="iOffset">Смещение в буфере.</param>
    /// <param name="parser">Парсер, если хочется разбить блок Escher на более мелкие блоки.</param>
    public RecordList(MsoRecord owner, byte[] buffer, int iOffset, ParseContext2 parser)
        : base(owner, buffer, iOffset, parser)
    {
        records = new List<BiffRecordRaw>(3);
        // The parser's result replaces the list's contents; a null result is rejected with an
        // exception.
        BiffRecordRaw[] arrRecords = parser.Invoke();

        if (arrRecords == null)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("REC", 7));

        records.Clear();
        records.AddRange(arrRecords);
    }

    /// <summary>
    /// Вернуть записи.
    /// </summary>
    public override void AppendRecordPositions(Stream stream, int startOffset, List<int> offsetPositions, List<List<BiffRecordRaw>> recordsPositions)
    {
        // The length is reset to 0, so the recorded offset equals startOffset. The live list is
        // added as is, not a copy.
        m_iLength = 0;

        if ((offsetPositions != null) && (recordsPositions != null))
        {
            offsetPositions.Add(m_iLength + startOffset);
            recordsPositions.Add(records);
        }
    }

    public override void Save(Stream A_0)
    {
    }

    /// <summary>
    /// Размножить данный объект.
    /// </summary>
    protected override object Clone()
    {
        RecordList result = (RecordList)base.Clone();
        // The clone's list field is replaced with ArrayCopier.Clone of this list instead of
        // keeping the value base.Clone produced.
        result.records = ArrayCopier.Clone(records);
        return result;
    }

    /// <summary>
    /// Восстановить все данные из массива записей.
    /// </summary>
    public override void Restore()
    {
        // This re-runs the parser from GetParser and rebuilds the list with the same null check as
        // the parsing constructor.
        BiffRecordRaw[] arrRecords = GetParser().Invoke();
        if (arrRecords == null)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("REC", 3));

        records.Clear();
        records.AddRange(arrRecords);
    }

    /// <summary>
    /// Добавить запись.
    /// </summary>
    /// <param name="rec"></param>
    public void Add(BiffRecordRaw rec)
    {
        // Records are appended after any header, so the first record added becomes the header if
        // none was set.
        records.Add(rec);
    }
}
