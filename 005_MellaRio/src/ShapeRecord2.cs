/*
 * Container record tagged with msofbtDggContainer. Only the constructor taking just a parent sets
 * a version, 15; the other constructors leave all setup to BiffRecordContainer.
 */
#pragma warning disable 1591
using System;
using System.Diagnostics.CodeAnalysis;
using MellaRio.Core;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

	[CLSCompliant(false)]
	[MsoRecordAttribute(MsoRecords .msofbtDggContainer )]
	internal class ShapeRecord2:BiffRecordContainer 
	{
public ShapeRecord2(BiffRecordBase2 parent ):base(parent)
		{
SetVersion(15);
		}

public ShapeRecord2(BiffRecordBase2 parent ,Byte []data ,int offset ):base(parent,data,offset)
		{
		}

public ShapeRecord2(BiffRecordBase2 parent ,Byte []data ,int offset ,BiffReadContext context ):base(parent,data,offset,context)
		{
		}
	}
