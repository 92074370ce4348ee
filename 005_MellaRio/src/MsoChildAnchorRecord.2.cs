/*
 * Reads and writes a child anchor as four 32-bit integers, in the stream order Left, Top, Right,
 * Bottom. The properties map to the fields out of declaration order: Top uses m_dxCon and Right
 * uses m_dxa.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[DrawingRecord(MsoRecords.msofbtChildAnchor)]
[CLSCompliant(false)]
internal class MsoChildAnchorRecord : BiffRecordBase
{
	#region Fields

	private Int32 m_dxDs;
	private Int32 m_dxCon;
	private Int32 m_dxa;
	private Int32 m_dya;

	#endregion

	#region Constructors

	public MsoChildAnchorRecord(BiffRecordBase parent)
		:base(parent)
	{
	}

	public MsoChildAnchorRecord(BiffRecordBase parent, Byte[] data, Int32 offset)
		:base(parent, data, offset)
	{
	}

	#endregion

	#region Methods

	public override void WriteRecord(Stream stream, Int32 counter, List<int> grPos, List<List<BiffRecordRaw>> opts)
	{
		// Four 4-byte values make the 16-byte length. counter, grPos and opts are not used here.
		m_iLength = 16;
		WriteInt32(stream,m_dxDs);
		WriteInt32(stream,m_dxCon);
		WriteInt32(stream,m_dxa);
		WriteInt32(stream,m_dya);
	}
	public override void ReadRecord(Stream stream)
	{
		m_dxDs = ReadInt32(stream);
		m_dxCon = ReadInt32(stream);
		m_dxa = ReadInt32(stream);
		m_dya = ReadInt32(stream);
	}

	#endregion

	#region Properties

	public Int32 Left
	{
		get { return m_dxDs; }
		set { m_dxDs = value; }
	}
	public Int32 Right
	{
		get { return m_dxa; }
		set { m_dxa = value; }
	}
	public Int32 Top
	{
		get { return m_dxCon; }
		set { m_dxCon = value; }
	}
	public Int32 Bottom
	{
		get { return m_dya; }
		set { m_dya = value; }
	}

	#endregion
}
