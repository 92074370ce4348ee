	/// <summary>
	/// Adds no behaviour; passes container and source straight to RecordBase.
	/// </summary>
	internal class RecordWrapper : RecordBase
	{
		internal RecordWrapper(ParentContainer container, object source) : base(container, source)
		{
		}
	}
