using MellaRio;

namespace MellaRio.Core
{
	/// <summary>Written from the members its implementations declare: the members whose types stand in the build; those that name types not yet built stay in IExtendedFormat.cs.</summary>
	internal partial interface IExtendedFormat
	{
		int NumberFormatIndex { get; set; }

		ExcelPatternType FillPattern { get; set; }

		int IndentLevel { get; set; }

		bool FormulaHidden { get; set; }

		bool Locked { get; set; }

		bool JustifyLast { get; set; }

		string NumberFormat { get; set; }

		string NumberFormatLocal { get; set; }

		bool ShrinkToFit { get; set; }

		bool WrapText { get; set; }

		VerticalAlignType VerticalAlignment { get; set; }

		bool IncludeAlignment { get; set; }

		bool IncludeBorder { get; set; }

		bool IncludeFont { get; set; }

		bool IncludeNumberFormat { get; set; }

		bool IncludePatterns { get; set; }

		bool IncludeProtection { get; set; }

		IFont Font { get; }

		bool IsFirstSymbolApostrophe { get; set; }

		ExcelColors PatternKnownColor { get; set; }

		System.Drawing.Color PatternColor { get; set; }

		ExcelColors KnownColor { get; set; }

		System.Drawing.Color Color { get; set; }

		bool IsModified { get; }

		int Rotation { get; set; }

	}
}
