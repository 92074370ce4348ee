/*
 * Container record registered through its attribute for the drawing container record type. All
 * three constructors pass their arguments to BiffRecordContainer.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Summary description for MsofbtDg.
/// </summary>
[MsoRecord(MsoRecords.msofbtDgContainer)]
[CLSCompliant(false)]
internal class DrawingContainerRecord2 : BiffRecordContainer
{
	#region Constructors
	/// <summary>
	/// Only the constructor that builds a new record calls fej(15); the other two load from a byte
	/// buffer at an offset.
	/// </summary>
	public DrawingContainerRecord2(BiffRecordBase2 parent) : base(parent) { fej(15); }
	public DrawingContainerRecord2(BiffRecordBase2 parent, byte[] bytes, int offset) :
		base(parent, bytes, offset) { }
	public DrawingContainerRecord2(BiffRecordBase2 parent, byte[] bytes, int offset, BiffReadContext controls) :
		base(parent, bytes, offset, controls) { }
	#endregion
}
