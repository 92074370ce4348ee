using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Drawing Group Container
/// </summary>
[CLSCompliant(false)]
[MsoRecordAttribute(MsoRecords.msofbtDggContainer)]
internal class DggContainer : ContainerRecord
{
	#region Constructor
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="parent">Parent container</param>
	public DggContainer(MsoRecord parent):base(parent)
	{
		InstanceNumber = 15;
	}
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="parent">Parent container</param>
	/// <param name="buffer">Source bytes</param>
	/// <param name="offset">Start offset</param>
	public DggContainer(MsoRecord parent, byte[] buffer, int offset):base(parent, buffer, offset)
	{
	}
	/// <param name="parent">Parent container</param>
	/// <param name="buffer">Source bytes</param>
	/// <param name="offset">Start offset</param>
	/// <param name="context">Record context</param>
	public DggContainer(MsoRecord parent, byte[] buffer, int offset, RecordContext context) : base(parent, buffer, offset, context)
	{
	}
	#endregion Constructor
}	// End of DggContainer
