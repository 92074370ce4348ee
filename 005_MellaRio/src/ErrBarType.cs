internal enum ErrBarType
{
	/// <summary>
	/// Error bar sides: Both is 0, Plus 1, Minus 2.
	/// </summary>
	Both,
	Plus,
	Minus
}
