/*
 * Supplies shared Color values that the static constructor sets once, plus thin wrappers over
 * Color.FromArgb and Color.FromName. The fields are public and not readonly, so any caller can
 * reassign one and every other user then sees the new value.
 */
using System.Drawing;

internal static partial class DefaultColors
{
	public static Color Black;

	public static Color White;

	public static Color Transparent;

	public static Color Red;

	public static Color Blue;

	public static Color Gray;

	public static Color Yellow;

	public static Color Cyan;

	public static Color Magenta;

	public static Color Silver;

	public static Color WindowText;

	public static Color Window;

	public static Color Foreground;

	public static Color ColorFromArgb(int A_0)
	{
		return Color.FromArgb(A_0);
	}

	public static Color ColorFromName(string A_0)
	{
		return Color.FromName(A_0);
	}

	/// <summary>
	/// Color is a struct, so Foreground receives a copy of Black's value at this point; reassigning
	/// Black later does not change Foreground. WindowText and Window are read from SystemColors at
	/// this moment rather than built from fixed ARGB values.
	/// </summary>
	static DefaultColors()
	{
		Black = Color.FromArgb(255, 0, 0, 0);
		White = Color.FromArgb(255, 255, 255, 255);
		Transparent = Color.FromArgb(0, 0, 0, 0);
		Red = Color.FromArgb(255, 255, 0, 0);
		Blue = Color.FromArgb(255, 0, 0, 255);
		Gray = Color.FromArgb(255, 128, 128, 128);
		Yellow = Color.FromArgb(255, 255, 255, 0);
		Cyan = Color.FromArgb(255, 0, 255, 255);
		Magenta = Color.FromArgb(255, 255, 0, 255);
		Silver = Color.FromArgb(255, 192, 192, 192);
		WindowText = SystemColors.WindowText;
		Window = SystemColors.Window;
		Foreground = Black;
	}
}
