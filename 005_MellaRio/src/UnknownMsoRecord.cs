/*
 * Keeps a drawing record whose type is not recognized as opaque bytes, so that it can be written
 * back unchanged. ParseStructure reads m_iLength bytes from the stream into m_data, and
 * InfillInternalData writes those same bytes back out; when the length is zero, neither method
 * touches the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Drawing record of an unknown type, kept as raw bytes.
/// </summary>
[MsoRecordAttribute(MsoRecords.msoUnknown)]
[CLSCompliant(false)]
internal class UnknownMsoRecord : MsoRecord
{
	#region Constructors
	public UnknownMsoRecord(MsoRecord parent)
		: base(parent)
	{
	}

	public UnknownMsoRecord(MsoRecord parent, byte[] data, int iOffset)
		: base(parent, data, iOffset)
	{
	}
	#endregion

	#region Properties
	/// <summary>
	/// Always true, since the record's content exists only as the raw byte array.
	/// </summary>
	public override bool NeedDataArray
	{
		get { return true; }
	}
	#endregion

	#region Methods
	public override void ParseStructure(Stream stream)
	{
		if (m_iLength > 0)
		{
			m_data = new byte[m_iLength];
			stream.Read(m_data, 0, m_iLength);
		}
	}

	public override void InfillInternalData(Stream stream, int iOffset, List<int> arrBreaks, List<List<BiffRecordRaw>> arrRecords)
	{
		if (m_iLength > 0)
		{
			stream.Write(m_data, 0, m_iLength);
		}
	}
	#endregion
}
