internal partial interface IValueHolder
{
	/// <summary>
	/// An untyped value that callers must cast or type-test themselves.
	/// </summary>
	object Value
	{
		get;
		set;
	}
}
