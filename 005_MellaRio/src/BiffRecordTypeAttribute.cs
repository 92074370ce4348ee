/*
 * Attribute that tags a class with a BIFF record type; a class may carry several, and each returns
 * its own type from RecordType().
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal sealed class BiffRecordTypeAttribute : Attribute
{
    private TBIFFRecord recordType;

    public TBIFFRecord RecordType()
    {
        return recordType;
    }

    private BiffRecordTypeAttribute()
    {
    }

    public BiffRecordTypeAttribute(TBIFFRecord recordType)
    {
        this.recordType = recordType;
    }
}
