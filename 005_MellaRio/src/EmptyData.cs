/// <summary>
/// An empty class with only a public parameterless constructor and no members.
/// </summary>
internal class EmptyData
{
	public EmptyData()
	{
	}
}
