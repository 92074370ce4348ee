/*
 * Holds a list of child BIFF records, filled from a record provider delegate or added one by one,
 * with trailing padding records removed after each load. The container writes no body of its own;
 * when offsets are collected it hands its child list to the caller with the shape id so the
 * children can be written with the shape. Cloning copies the child list as well.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System.Runtime.CompilerServices;

[DrawingRecordAttribute(MsoRecords.msofbtClientData)]
[CLSCompliant(false)]
internal partial class RecordContainer : BiffRecordBase
{
    #region Properties

    /// <summary>
    /// Returns the first child only when it is a DrawingRecord; an empty list or a different first
    /// record gives null.
    /// </summary>
    public DrawingRecord LeadRecord
    {
        get
        {
            if (m_backData.Count > 0 && m_backData[0] is DrawingRecord)
                return (DrawingRecord)m_backData[0];
            return null;
        }
    }

    /// <summary>
    /// Returns a new array each call, so changing it does not change the container.
    /// </summary>
    public BiffRecordRaw[] Records
    {
        get
        {
            if (m_backData == null)
                return null;
            return m_backData.ToArray();
        }
    }

    #endregion


    #region Constructor
    public RecordContainer(BiffRecordBase parent)
        : base(parent)
    {
        m_backData = new List<BiffRecordRaw>();
    }

    public RecordContainer(BiffRecordBase parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
        m_backData = new List<BiffRecordRaw>();
    }

    public RecordContainer(BiffRecordBase parent, byte[] data, int offset, RecordProvider getter)
        : base(parent, data, offset, getter)
    {
        m_backData = new List<BiffRecordRaw>();

        // The provider is called once during construction; a null result throws instead of leaving
        // an empty container.
        BiffRecordRaw[] returnedValue = getter();
        if (returnedValue == null)
            throw new ArgumentException("Additional data can't be null");
        m_backData.Clear();
        m_backData.AddRange(returnedValue);


        // Removes only the PaddingRecords at the end: [A, Pad, B, Pad, Pad] becomes [A, Pad, B],
        // and the inner Pad stays.
        for (int i = m_backData.Count - 1; i >= 0; i--)
        {
            if (!(m_backData[i] is PaddingRecord))
                break;
            m_backData.RemoveAt(i);
        }

    }

    #endregion



    /// <summary>
    /// Sets the record length to zero, then records shapeId (plus that zero length) and the live
    /// child list itself, not a copy, when both output lists are given.
    /// </summary>
    public override void CollectOffsets(Stream stream, int shapeId, List<int> list,
        List<List<BiffRecordRaw>> shapeObjects)
    {
        //Don't save.
        m_iLength = 0;

        if (list != null && shapeObjects != null)
        {
            list.Add(m_iLength + shapeId);
            shapeObjects.Add(m_backData);

        }

    }
    public override void WriteBody(Stream stream)
    {
    }


    /// <summary>
    /// The clone receives its own copied list, so adding records to it does not change the source
    /// container.
    /// </summary>
    protected override object CloneRecord()
    {
        RecordContainer cloned = (RecordContainer)base.CloneRecord();
        cloned.m_backData = ByteArrayUtil.CloneList(m_backData);

        return cloned;
    }

    public override void ReloadRecords()
    {
        // Reloads through the provider delegate from FuncGetObject, replacing all current children
        // and trimming trailing padding as the constructor does.
        BiffRecordRaw[] returnedValue = FuncGetObject()();
        if (returnedValue == null)
            throw new ArgumentException("Additional data can't be null");
        m_backData.Clear();
        m_backData.AddRange(returnedValue);


        for (int i = m_backData.Count - 1; i >= 0; i--)
        {
            if (!(m_backData[i] is PaddingRecord))
                break;
            m_backData.RemoveAt(i);
        }


    }


    public void AddRecord(BiffRecordRaw item)
    {
        m_backData.Add(item);
    }


    public void AddRecords(ICollection<BiffRecordRaw> list)
    {
        m_backData.AddRange(list);
    }

    /// <summary>
    /// Items that are not BiffRecordRaw are added as null entries rather than skipped.
    /// </summary>
    public void AddRecords(System.Collections.IList list)
    {
        for (int i = 0, tmp = list.Count; i < tmp; i++)
        {
            m_backData.Add(list[i] as BiffRecordRaw);
        }
    }
}
