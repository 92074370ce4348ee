/*
 * Provides shared Color values as static fields, plus two thin wrappers over Color.FromArgb and
 * Color.FromName. The fields are mutable statics set once when the type initializes, so the two
 * SystemColors entries hold the system colors read at that moment.
 */
using System.Drawing;

internal static partial class DefaultColors
{
	public static Color ColorFromArgb(int argb)
	{
		return Color.FromArgb(argb);
	}

	public static Color ColorFromName(string name)
	{
		return Color.FromName(name);
	}

	public static Color Black = Color.FromArgb(255, 0, 0, 0);

	public static Color White = Color.FromArgb(255, 255, 255, 255);

	public static Color Transparent = Color.FromArgb(0, 0, 0, 0);

	public static Color Red = Color.FromArgb(255, 255, 0, 0);

	public static Color Blue = Color.FromArgb(255, 0, 0, 255);

	public static Color Gray = Color.FromArgb(255, 128, 128, 128);

	public static Color Yellow = Color.FromArgb(255, 255, 255, 0);

	public static Color Cyan = Color.FromArgb(255, 0, 255, 255);

	public static Color Magenta = Color.FromArgb(255, 255, 0, 255);

	public static Color Silver = Color.FromArgb(255, 192, 192, 192);

	public static Color LightGray = Color.FromArgb(255, 240, 240, 240);

	public static Color ThemeBorder = Color.FromArgb(255, 172, 168, 153);

	public static Color WindowTextColor = SystemColors.WindowText;

	public static Color WindowColor = SystemColors.Window;

	/// <summary>
	/// Color is a struct and Black is initialized earlier in text order, so this field holds a copy
	/// of Black's value; reassigning Black later does not change it.
	/// </summary>
	public static Color DefaultFontColor = DefaultColors.Black;
}
