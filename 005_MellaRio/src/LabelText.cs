/// <summary>
/// Holds a title and description; CopyFrom takes both from another instance.
/// </summary>
internal class LabelText
{
	public string Title;
	
	public string Description;
	
	public void CopyFrom(LabelText source)
	{
		this.Title = source.Title;
		this.Description = source.Description;
	}
}
