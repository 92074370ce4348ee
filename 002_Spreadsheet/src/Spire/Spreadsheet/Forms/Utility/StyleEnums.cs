/*
 * Declares enumerations used for cell styling; they hold only constant values and no logic.
 */
namespace Spire.Spreadsheet.Forms.Utility
{
	/// <summary>
	/// Numbered consecutively from 0 to 23, one value per member.
	/// </summary>
	internal enum StyleProperty
	{
		AlignmentFlag = 0,
		BorderFlag = 1,
		CellLocked = 2,
		Color = 3,
		Custom = 4,
		FontFlag = 5,
		FormulaHidden = 6,
		HAlignInt = 7,
		HAlignment = 8,
		Indent = 9,
		Name = 10,
		NumberFlag = 11,
		NumberFormat = 12,
		PatternColor = 13,
		PatternsFlag = 14,
		PatternStyle = 15,
		ProtectionFlag = 16,
		Rotation = 17,
		Shrink = 18,
		StyleIndex = 19,
		TextDirection = 20,
		TextWrapped = 21,
		VAlignInt = 22,
		VAlignment = 23
	}

	/// <summary>
	/// Every member except All is a distinct power of two, so members combine bitwise, e.g. Color |
	/// HAlignment is 5. All is 0, so testing it with &amp; always gives 0.
	/// </summary>
	public enum StyleSet
	{
		All = 0,
		Color = 1,
		TextWrapped = 2,
		HAlignment = 4,
		VAlignment = 8,
		NumberFormat = 16,
		Custom = 32,
		PatternColor = 64,
		Shrink = 128,
		Border = 256,
		CellLocked = 512,
		TextDirection = 1024
	}

	/// <summary>
	/// Context is 0, so a default-initialised value of this type is Context.
	/// </summary>
	public enum TextDirectionType
	{
		Context = 0,
		LeftToRight = 1,
		RightToLeft = 2
	}

	public enum ThemeColorType
	{
		Background1 = 0,
		Text1 = 1,
		Background2 = 2,
		Text2 = 3,
		Accent1 = 4,
		Accent2 = 5,
		Accent3 = 6,
		Accent4 = 7,
		Accent5 = 8,
		Accent6 = 9,
		Hyperlink = 10,
		FollowedHyperlink = 11
	}

	public enum VerticalAlignmentType
	{
		Top = 0,
		Centred = 1,
		Bottom = 2,
		Justified = 3,
		Distributed = 4
	}
}
