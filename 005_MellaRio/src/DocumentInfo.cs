internal partial class DocumentInfo
{
	/// <summary>
	/// Plain fields with no logic; callers set and read them directly.
	/// </summary>
	internal string Caption;

	internal string Subtitle;

	internal Workbook2 Owner;

	internal string Tag;

	internal string Note;
}
