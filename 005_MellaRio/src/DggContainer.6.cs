using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// MsoDggContainer Atom (variable): This record consists of a MsoDgg and any information about file identifier clusters. 
/// </summary>
[MsoRecordType(MsoRecords.msofbtDggContainer)]
[CLSCompliant(false)]
internal class DggContainer : ContainerRecord
{	
	/// <summary>
	/// Create MsoDggContainer
	/// </summary>
	/// <param name="owner">The owner.</param>
	public DggContainer(RecordBase owner)
		: base(owner)
	{
		dtj(0x0F);
	}

	/// <summary>
	/// Create MsoDggContainer and fill the data from array
	/// </summary>
	/// <param name="data">The array.</param>
	/// <param name="offset">The offset.</param>
	public DggContainer(RecordBase owner, byte[] data, int offset)
		: base(owner, data, offset)
	{
	}

	/// <summary>
	/// Create MsoDggContainer and fill the data from array
	/// </summary>
	/// <param name="data">The array.</param>
	/// <param name="offset">The offset.</param>
	/// <param name="parser">The Mso parser.</param>
	public DggContainer(RecordBase owner, byte[] data, int offset, BiffContext parser)
		: base(owner, data, offset, parser)
	{
	}
}
