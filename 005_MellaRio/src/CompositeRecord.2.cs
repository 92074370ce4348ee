/*
 * Holds an ordered list of child records under one parent record. Children are added by AddChild
 * and AddChildren, or read from a stream in ParseChildren, where each one comes from
 * RecordFactory.xco. WriteRecords passes the stream to each child in turn and then stores the
 * number of bytes they took in m_iLength. Cloning gives the copy its own child list, built by
 * calling each child with the new parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

[System.CLSCompliant(false)]
abstract class CompositeRecord : BiffRecordBase
{

    #region Variables
    /// <summary>
    /// Kept in insertion order, since every path that adds children appends. ChildList hands out
    /// this same list, so a caller that changes it changes the record.
    /// </summary>
    private List<BiffRecordBase> children = new List<BiffRecordBase>();
    #endregion

    #region Constructors
    public CompositeRecord(BiffRecordBase parent) : base(parent) 
    {
    }
    public CompositeRecord(BiffRecordBase parent, byte[] data, int offset) :
        base(parent, data, offset)
    {
    }
    public CompositeRecord(BiffRecordBase parent, byte[] data, int offset, ParseContext2 container) :
        base(parent, data, offset, container)
    {
    }
    #endregion

    #region Methods
    private void ParseChildren(Stream stream, int recordFlag)
    {
        BiffRecordBase obj;

        // The loop is bounded by m_iLength bytes from the current position, so m_iLength must
        // already hold the body length. For example, position 100 with length 20 keeps reading
        // children until the position reaches 120.
        long endPosition = stream.Position + m_iLength;

        while (stream.Position < endPosition)
        {
            // When dvp returns a record, it is passed to the factory as a third argument;
            // otherwise the factory gets only this record and the stream.
            if ((obj = dvp()) == null)
                obj = RecordFactory.xco(this, stream);
            else
                obj = RecordFactory.xco(this, stream, obj);
            children.Add(obj);
        }
    }
    public void AddChild(BiffRecordBase obj)
    {
        if (obj == null)
            throw new ArgumentNullException("obj");

        children.Add(obj);
    }
    public void AddChildren(ICollection<BiffRecordBase> collection)
    {
        if (collection == null)
            throw new ArgumentNullException("collection");

        children.AddRange(collection);
    }
    #endregion
    #region ISerialisable Members
    public override void Write(Stream stream)
    {
        ParseChildren(stream, 0);
    }
    public override void WriteRecords(Stream stream, int currentRecordSize, List<int> lengthList, List<List<BiffRecordRaw>> recordList)
    {
        long start = stream.Position;

        int i = 0, c = children.Count;


        for (; i < c; i++)
        {
            BiffRecordBase rec = children[i];
            rec.__n6b86b273ff34fce19d6b804e(stream, (int)stream.Position, lengthList, recordList);
        }

        // The length comes from the stream position before and after the children are written. For
        // example, start 200 and end 260 gives 60.
        m_iLength = (int)(stream.Position - start);
    }
    #endregion

    #region ICloneable Members
    protected override object __nef2d127de37b942baad06145()
    {
        List<BiffRecordBase> column;
        int length;
        int index;
        BiffRecordBase o;

        CompositeRecord obj = (CompositeRecord)base.__nef2d127de37b942baad06145();

        if (obj.children != null)
        {
            length = children.Count;

            // A new list replaces the one copied from the original, so the clone and the source do
            // not share children.
            column = new List<BiffRecordBase>(length);
            for (index = 0; index < length; index = index + 1)
            {
                o = children[index].__n6b86b273ff34fce19d6b804e(obj);
                column.Add(o);
            }
            obj.children = column;
        }
        return obj;
    }

    #endregion
    [System.Runtime.CompilerServices.SpecialName]
    public BiffRecordBase[] ChildArray()
    {
        // ToArray returns a new array, so changing it leaves the child list untouched, unlike
        // ChildList.
        return children.ToArray();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal List<BiffRecordBase> ChildList()
    {
        return children;
    }
}
