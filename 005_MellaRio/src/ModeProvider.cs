using System.Text;

/// <summary>
/// Writes a number format's literal text back in escaped form, each character after a backslash (the form
/// a format code keeps a literal in), for FormatContext's currency and locale sections.
/// </summary>
internal static partial class ModeProvider
{
	internal static void tpa(StringBuilder output, char[] chars, int start, int end)
	{
		for (int i = start; i < end; i++)
		{
			output.Append('\\');
			output.Append(chars[i]);
		}
	}
}
