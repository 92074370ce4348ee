internal partial class TextPair
{
	/// <summary>
	/// Both strings start null until assigned.
	/// </summary>
	internal string First;

	internal string Second;
}
