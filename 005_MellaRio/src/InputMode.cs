internal enum InputMode
{
	Code0 = 0,
	Code1 = 1,
	Code2 = 2,
	Code3 = 3,
	Code4 = 4,
	Code5 = 5,
	/// <summary>
	/// This is the same value as Code0, so ToString and Enum.GetName for 0 may return either name.
	/// </summary>
	CodeZeroAlias = 0
}
