internal enum BorderWeight
{
	/// <summary>
	/// Two border weights: Thin is 0 and Thick is 1.
	/// </summary>
	Thin,
	Thick
}
