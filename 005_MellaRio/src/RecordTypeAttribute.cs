using System;
using MellaRio.Core.Parser.Biff_Records;

// Moved out of MellaRio.8.cs, whose other classes need the range classes: the BIFF record classes
// name their record type with this attribute.
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal sealed class RecordTypeAttribute : Attribute
{
    private TBIFFRecord m_recordType;

    public TBIFFRecord RecordType
    {
        get { return m_recordType; }
    }

    private RecordTypeAttribute()
    {
    }

    public RecordTypeAttribute(TBIFFRecord recordType)
    {
        m_recordType = recordType;
    }
}
