/// <summary>
/// Mutable holder for one piece of formatted text; Text reads and writes TextValue.
/// </summary>
internal class FormatRun
{
	internal int Position;

	internal string TextValue;

	internal bool IsActive;

	internal string Label;

	internal Size2 Context;

	public string Text
	{
		get
		{
			return TextValue;
		}
		set
		{
			TextValue = value;
		}
	}
}
