/*
 * Marks a class with one MsoRecords value, as ShapeGroupRecord does with msofbtSpgr. The private
 * parameterless constructor means the value must always be given, and RecordType only reads it.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

internal class MsoRecordTypeAttribute : Attribute
{
    #region Fields
    private MsoRecords m_recordType;
    #endregion

    #region Constructors
    private MsoRecordTypeAttribute()
    {
    }

    public MsoRecordTypeAttribute(MsoRecords recordType)
    {
        m_recordType = recordType;
    }
    #endregion

    #region Properties
    public MsoRecords RecordType
    {
        get { return m_recordType; }
    }
    #endregion
}
