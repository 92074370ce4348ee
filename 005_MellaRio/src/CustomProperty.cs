/// <summary>
/// Holds an enabled flag, false by default, and three strings; GetCaption returns Caption.
/// </summary>
internal class CustomProperty
{
	internal bool Enabled = false;

	internal string Title;

	internal string Summary;

	internal string Caption;

	public string GetCaption()
	{
		return Caption;
	}
}
