/// <summary>
/// Pairs a label with one content value that Text and Description both set and read back through
/// ToString().
/// </summary>
internal class NamedValue
{
	private string label;

	private object content;

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public string Text
	{
		get
		{
			return content.ToString();
		}
		set
		{
			content = value;
		}
	}

	public string Description
	{
		get
		{
			return content.ToString();
		}
		set
		{
			content = value;
		}
	}
}
