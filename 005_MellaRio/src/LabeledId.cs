/// <summary>
/// Pairs an integer identifier with a string label; in a default instance Label is null.
/// </summary>
internal struct LabeledId
{
	public int Id;

	public string Label;
}
