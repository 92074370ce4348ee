internal class StreamWrapper : CellFormat4
{
	#region Constructor
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="handle"></param>
	/// <param name="record"></param>
	internal StreamWrapper(ObjectHandle handle, object record)
		: base((ApplicationHost)handle, record)
	{
	}
	#endregion
}
