/// <summary>
/// Holds record details; title starts as an empty string rather than null, while the other fields
/// keep their defaults.
/// </summary>
internal class RecordInfo2
{
	private CellValueCategory category;

	internal ObjectStream stream;

	private object data;

	internal CellAlignment flags;

	internal string title = "";
}
