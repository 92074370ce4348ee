/*
 * Stores four 32-bit color values for a drawing record: fill, line, shadow and 3D. ReadRecord and
 * WriteRecord handle them in that same stream order, so the two methods must change together to
 * keep the format round-tripping. The other write parameters are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[DrawingRecord(MsoRecords.msofbtSplitMenuColors)]
internal class MsoSplitMenuColorsRecord : BiffRecordBase
{
	#region Fields

	private int m_fillColor;
	private int m_lineColor;
	private int m_shadowColor;
	private int m_threeDColor;

	#endregion

	#region Properties

	public int FillColor
	{
		get { return m_fillColor; }
		set { m_fillColor = value; }
	}
	public int LineColor
	{
		get { return m_lineColor; }
		set { m_lineColor = value; }
	}
	public int ShadowColor
	{
		get { return m_shadowColor; }
		set { m_shadowColor = value; }
	}

	public int ThreeDColor
	{
		get { return m_threeDColor; }
		set { m_threeDColor = value; }
	}
	#endregion
	#region Constructors
	public MsoSplitMenuColorsRecord(BiffRecordBase parent)
		:base(parent)
	{
	}
	public MsoSplitMenuColorsRecord(BiffRecordBase parent ,byte[] data, int offset)
		:base(parent, data, offset)
	{
	}
	#endregion

	#region Methods

	public override void WriteRecord(System.IO.Stream stream, int counter, List<int> grPos, List<List<BiffRecordRaw>> opts)
	{
		WriteInt32(stream,m_fillColor);
		WriteInt32(stream,m_lineColor);
		WriteInt32(stream,m_shadowColor);
		WriteInt32(stream, m_threeDColor);
		// The length is set after writing, and it is four values of 4 bytes each, which is 16
		// bytes.
		m_iLength = 16;
	}
	public override void ReadRecord(Stream stream)
	{
		m_fillColor = ReadInt32(stream);
		m_lineColor = ReadInt32(stream);
		m_shadowColor = ReadInt32(stream);
		m_threeDColor = ReadInt32(stream);
	}
	#endregion
}
