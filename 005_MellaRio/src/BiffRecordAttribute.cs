/*
 * Attaches TBIFFRecord values to classes, several per class allowed; GetRecord returns the stored
 * value.
 */
using MellaRio.Core.Parser.Biff_Records;
using System;
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal sealed class BiffRecordAttribute : Attribute
{
    private TBIFFRecord record;
    public TBIFFRecord GetRecord()
    {
        return this.record;
    }
    /// <summary>
    /// Private, so every use must supply a record.
    /// </summary>
    private BiffRecordAttribute()
    {
    }
    public BiffRecordAttribute(TBIFFRecord record)
    {
        this.record = record;
    }
}
