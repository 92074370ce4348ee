/*
 * Base for records that own an ordered list of child TableRecords. On reading, RecordFactory
 * creates children from the stream until the container's stored length is consumed. ParseChildren
 * hands the stream to each child in list order, then stores how many bytes they advanced as the
 * new length. Cloning rebuilds the child list with the clone as each child's parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal abstract class ContainerRecord : TableRecord
{
    #region Private members

    private List<TableRecord> m_list = new List<TableRecord>();

    #endregion

    #region Constructors

    public ContainerRecord(TableRecord parent)
        : base(parent)
    {
    }

    public ContainerRecord(TableRecord parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
    }

    public ContainerRecord(TableRecord parent, byte[] data, int offset, RecordOptions options)
        : base(parent, data, offset, options)
    {
    }

    #endregion

    #region Properties

    public TableRecord[] ChildArray
    {
        // ToArray returns a separate array, so callers changing it do not change the children;
        // ChildList exposes the live list.
        get { return m_list.ToArray(); }
    }

    internal List<TableRecord> ChildList
    {
        get { return m_list; }
    }

    #endregion

    #region Methods

    private void ReadChildren(Stream stream, int offset)
    {
        // m_iLength must already hold the byte count of the children, and each created record must
        // advance the stream, or the loop does not end.
        long end = stream.Position + m_iLength;
        while (end > stream.Position)
        {
            TableRecord record;
            // Options are passed to the factory only when set, so children are created with the
            // container's options if it has any.
            if (Options == null)
                record = RecordFactory.CreateRecord(this, stream);
            else
                record = RecordFactory.CreateRecord(this, stream, Options);
            m_list.Add(record);
        }
    }

    public void AddChild(TableRecord reference)
    {
        if (reference == null)
            throw new System.ArgumentNullException();
        m_list.Add(reference);
    }

    public void AddChildren(ICollection<TableRecord> refferences)
    {
        if (refferences == null)
            throw new System.ArgumentNullException("refferences");
        m_list.AddRange(refferences);
    }

    #endregion

    #region Overrided

    public override void ReadFrom(Stream stream)
    {
        ReadChildren(stream, 0);
    }

    public override void ParseChildren(Stream stream, int offset, List<int> offsets, List<List<BiffRecordRaw>> records)
    {
        long start = stream.Position;
        int count = m_list.Count;
        for (int i = 0; i < count; i++)
        {
            TableRecord child = m_list[i];
            child.ParseChildren(stream, (int)stream.Position, offsets, records);
        }
        // The length becomes the bytes consumed by all children; for example, a start at 100 and
        // an end at 160 gives 60.
        m_iLength = (int)(stream.Position - start);
    }

    protected override object CloneImpl()
    {
        ContainerRecord refers = (ContainerRecord)base.CloneImpl();
        if (null != refers.m_list)
        {
            int count = m_list.Count;
            List<TableRecord> newRefers = new List<TableRecord>(count);
            for (int i = 0; i < count; i++)
            {
                // Each child's Clone receives the new container as its parent, and the new list
                // then replaces the list the clone started with.
                TableRecord refer = (TableRecord)m_list[i].Clone(refers);
                newRefers.Add(refer);
            }
            refers.m_list = newRefers;
        }
        return refers;
    }
    #endregion

}
