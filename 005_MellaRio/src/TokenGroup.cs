/*
 * A record that holds an ordered list of child BIFF records. Children are added one at a time, in
 * bulk, or read from a stream until m_iLength bytes have been consumed. WriteRecords writes each
 * child in list order and then sets m_iLength to the bytes actually written, so the stored length
 * follows the children. Cloning builds a new child list whose entries come from each child's
 * clone-style call with the new parent, so the copy does not share the original list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using System.Web;


[CLSCompliant(false)]
internal abstract class TokenGroup : BiffRecordBase
{
    /// <summary>
    /// Keeps insertion order; GetChildList hands out this same list, so changes made through it
    /// change the record.
    /// </summary>
    private List<BiffRecordBase> children = new List<BiffRecordBase>();

    public TokenGroup(BiffRecordBase source)
        : base(source)
    {
    }

    public TokenGroup(BiffRecordBase source, byte[] data, int offset) : base(source, data, offset) { }

    public TokenGroup(BiffRecordBase source, byte[] data, int offset, DrawingContext context) : base(source, data, offset, context) { }

    private void ReadChildren(System.IO.Stream stream, int mode)
    {
        // The end point is fixed before the loop; for example position 100 with length 40 reads
        // child records until the position reaches 140, and a child that reads past 140 ends the
        // loop straight away.
        long end = stream.Position + ((long)this.m_iLength);
        while (end > stream.Position)
        {
            BiffRecordBase record;
            // When eva() returns null the two-argument reader overload is used; otherwise its
            // result is passed on to each child read.
            if (this.eva() == null)
            {
                record = TokenReader.nyz((BiffRecordBase)this, stream);
            }
            else
            {
                record = TokenReader.nyz((BiffRecordBase)this, stream, this.eva());
            }
            this.children.Add(record);
        }
    }

    public void AddChild(BiffRecordBase child)
    {
        if (child == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 17));
        }
        this.children.Add(child);
    }

    /// <summary>
    /// Rejects a null collection, but null elements inside it are added without a check.
    /// </summary>
    public void AddChildren(ICollection<BiffRecordBase> items)
    {
        if (items == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 17));
        }
        this.children.AddRange(items);
    }

    /// <summary>
    /// Returns a copy, so changing the array does not affect the held list, unlike GetChildList.
    /// </summary>
    public BiffRecordBase[] GetChildArray()
    {
        return this.children.ToArray();
    }

    internal List<BiffRecordBase> GetChildList()
    {
        return this.children;
    }

    public override void Write(System.IO.Stream stream)
    {
        this.ReadChildren(stream, 0);
    }

    public override void WriteRecords(Stream stream, int offset, List<int> blockSizes, List<List<BiffRecordRaw>> blocks)
    {
        // Each child is written at the stream's current position; for example writing from 200 to
        // 260 sets m_iLength to 60.
        long start = stream.Position;
        int count = this.children.Count;
        for (int i = 0; i < count; i++)
        {
            BiffRecordBase child = this.children[i];
            child.__n6b86b273ff34fce19d6b804e(stream, (int)stream.Position, blockSizes, blocks);
        }
        this.m_iLength = (int)(stream.Position - start);
    }

    protected override object __nef2d127de37b942baad06145()
    {
        // The base clone may still point at this record's list, so it is replaced with a fresh
        // list of per-child copies made with the clone as their parent.
        TokenGroup clone = (TokenGroup)base.__nef2d127de37b942baad06145();
        if (clone.children != null)
        {
            int count = this.children.Count;
            List<BiffRecordBase> list = new List<BiffRecordBase>(count);
            for (int i = 0; i < count; i++)
            {
                BiffRecordBase item = this.children[i].__n6b86b273ff34fce19d6b804e((BiffRecordBase)clone);
                list.Add(item);
            }
            clone.children = list;
        }
        return clone;
    }
}
