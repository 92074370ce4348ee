/*
 * Holds an ordered list of child records inside one record, reading, writing and cloning them as a
 * unit. ReadFrom2 parses children from the stream until the record's stored length is used up,
 * passing Owner as context to the factory when it is set. WriteTo writes each child with its
 * header in list order and then resets the stored length to the bytes actually written. OnClone
 * gives the copy its own list of cloned children parented to the copy.
 */
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
internal abstract class CompositeRecord : BiffRecord4
{
    private List<BiffRecord4> _records = new List<BiffRecord4>();

    public CompositeRecord(BiffRecord4 prevRecord) : base(prevRecord)
    {
    }

    
    public CompositeRecord(BiffRecord4 prevRecord, byte[] data, int pos) : base(prevRecord, data, pos)
    {
    }
    
    public CompositeRecord(BiffRecord4 prevRecord, byte[] data, int pos, BiffRecordGetter getter) : base(prevRecord, data, pos, getter)
    {
    }

    #region Parse Data

    private void ParseData(Stream stream, int startPos)
    {
        long initPos = stream.Position;
        // The stream must already be at the start of this record's data; m_iLength marks where the
        // children end.
        long lastPos = initPos + m_iLength;

        // A child that reads past lastPos ends the loop without any error, and the overrun is not
        // detected.
        while (lastPos > stream.Position)
        {
            BiffRecord4 nextRecord;

            if (Owner != null)
            {
                nextRecord = EscherRecordFactory.ReadRecordFromStreamWithContext(this, stream, Owner);
            }
            else
            {
                nextRecord = EscherRecordFactory.ReadRecordFromStream(this, stream);
            }

            _records.Add(nextRecord);
        }
    }

    #endregion

    public void AddChild(BiffRecord4 record)
    {

        if (record == null)
            throw new ArgumentNullException("record");

        _records.Add(record);
    }

    public void AddChildren(ICollection<BiffRecord4> value)
    {

        if (value == null)
            throw new ArgumentNullException("records");

        _records.AddRange(value);
    }

    /// <summary>
    /// Returns a copy, so changing the array does not change the record's children.
    /// </summary>
    public BiffRecord4[] GetChildren()
    {
        return _records.ToArray();
    }

    internal List<BiffRecord4> ChildList
    {
        // Unlike GetChildren, this exposes the live list; edits here change what WriteTo writes.
        get
        {
            return _records;
        }
    }

    /// <summary>
    /// Read child records from a stream
    /// </summary>
    /// <param name="stream">the stream to read from</param>
    public override void ReadFrom2(Stream stream)
    {
        ParseData(stream, 0);
    }

    /// <summary>
    /// Write a record and all its child records to a stream
    /// </summary>
    /// <param name="pstream">the stream to write the data to</param>
    /// <param name="offset">the offset to write at</param>
    /// <param name="interestRecordRows">list of row numbers</param>
    /// <param name="reservoir">array of Biff record coresponding the interest rows</param>
    public override void WriteTo(Stream pstream, int offset,
        List<int> interestRecordRows,
        List<List<BiffRecordRaw>> reservoir)
    {
        long initPos = pstream.Position;
        BiffRecord4 curRecord;

        for (int i = 0, count = _records.Count; i < count; i++)
        {
            curRecord = _records[i];
            // Each child is given the current stream position as its offset.
            curRecord.WriteWithHeader(pstream, (int)pstream.Position, interestRecordRows, reservoir);
        }

        // The length includes every child header, so two children writing 8 and 20 bytes give 28.
        m_iLength = (int)(pstream.Position - initPos);
    }


    protected override object OnClone()
    {
        CompositeRecord result = (CompositeRecord)base.OnClone();

        // Replacing the list means the clone and the original do not share it, and each cloned
        // child points to the clone as its parent.
        if (result._records != null)
        {
            int count = _records.Count;
            List<BiffRecord4> newArray = new List<BiffRecord4>(count);
            for (int i = 0; i < count; i++)
            {
                BiffRecord4 curRecord = _records[i];
                BiffRecord4 newRecord = curRecord.CloneWithParent(result);
                newArray.Add(newRecord);
            }
            result._records = newArray;
        }

        return result;
    }

}
