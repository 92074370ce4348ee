internal partial class DocumentProperties
{
	internal string Title;

	internal string Author;

	internal string Subject;

	internal string Keywords;

	/// <summary>
	/// Starts at -1, not 0, while the string fields start null.
	/// </summary>
	internal int Revision = -1;
}
