/*
 * Container record for the msofbtBstoreContainer type. A new one starts with version 15 and
 * instance 1, and serializing it writes its children through the base class.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false), MsoRecordAttribute(MsoRecords.msofbtBstoreContainer)]
internal class BlipStoreContainerRecord : BiffRecordContainer
{
	public BlipStoreContainerRecord(BiffRecordBase2 prev) : base(prev)
	{
		SetVersion(15);
		SetInstance(1);
	}

	public BlipStoreContainerRecord(BiffRecordBase2 GenericHeader, byte[] buf, int position) : base(GenericHeader, buf, position)
	{
	}

	public BlipStoreContainerRecord(BiffRecordBase2 GenericHeader, byte[] buf, int position, BiffReadContext lastRecord) : base(GenericHeader, buf, position, lastRecord)
	{
	}

	public override void SerializeChildren(Stream stream, int continueBytes, List<int> ignoreList, List<List<BiffRecordRaw>> ignoreCells)
	{
		// The instance is reset to the current child count just before the children are written,
		// so three children give instance 3 whatever the constructor set.
		SetInstance(GetChildArray().Length);
		base.SerializeChildren(stream, continueBytes, ignoreList, ignoreCells);
	}
}
