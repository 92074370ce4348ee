/*
 * A drawing container record, tied to its record type by the attribute, that holds child records.
 * New containers start at version 15 and instance 1. Before writing, the instance field is reset
 * from the current child count, then the base composite serializer writes the record.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System.Collections.Generic;
using System.IO;
using System;

[CLSCompliant(false), RecordTypeAttribute2(MsoRecords.msofbtBstoreContainer)]
internal class BlipStoreContainer : CompositeRecord
{
    /// <summary>
    /// Only a newly built container gets version 15 and instance 1; the parsing constructors keep
    /// whatever the base constructors set.
    /// </summary>
    public BlipStoreContainer(BiffRecord4 mainRaw) : base(mainRaw)
    {
        Version(15);
        Instance(1);
    }

    public BlipStoreContainer(BiffRecord4 mainRaw, byte[] rawData, int pos) : base(mainRaw, rawData, pos)
    {
    }

    public BlipStoreContainer(BiffRecord4 mainRaw, byte[] rawData, int pos, BiffRecordGetter file)
        : base(mainRaw, rawData, pos, file)
    {
    }

    public override void WriteTo(Stream mainStream, int iLength, List<int> arrContLengths, List<List<BiffRecordRaw>> arrOfArrContinues)
    {
        // Instance is refreshed from the live child count so it stays in step after children are
        // added or removed; for example, three children give instance 3.
        Instance(GetChildren().Length);
        base.WriteTo(mainStream, iLength, arrContLengths, arrOfArrContinues);
    }
}
