/// <summary>
/// Holds a string with a separate Length field that need not equal Text.Length.
/// </summary>
internal struct TextRun2
{
	internal string Text;

	internal int Length;
}
