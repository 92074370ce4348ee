/*
 * Attribute allowed once per class, listing the BIFF record types that class supports.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
internal sealed class SupportedRecordsAttribute : Attribute
{
    private TBIFFRecord[] records;

    public TBIFFRecord[] Records()
    {
        return records;
    }

    private SupportedRecordsAttribute()
    {
    }

    /// <summary>
    /// Called with no arguments, params gives an empty array.
    /// </summary>
    public SupportedRecordsAttribute(params TBIFFRecord[] records)
    {
        this.records = records;
    }
}
