using MellaRio;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;

namespace MellaRio.Core
{
	/// <summary>Written from the members its implementations declare.</summary>
	internal interface IExtendedFormat
	{
		int NumberFormatIndex { get; set; }

		ExcelPatternType FillPattern { get; set; }

		HorizontalAlignType HorizontalAlignment { get; set; }

		int IndentLevel { get; set; }

		bool FormulaHidden { get; set; }

		bool Locked { get; set; }

		bool JustifyLast { get; set; }

		string NumberFormat { get; set; }

		string NumberFormatLocal { get; set; }

		INumberFormat NumberFormatSettings { get; }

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

		IBorders Borders { get; }

		bool IsFirstSymbolApostrophe { get; set; }

		ExcelColors PatternKnownColor { get; set; }

		System.Drawing.Color PatternColor { get; set; }

		ExcelColors KnownColor { get; set; }

		System.Drawing.Color Color { get; set; }

		bool IsModified { get; }

		ReadingOrderType ReadingOrder { get; set; }

		int Rotation { get; set; }

		void SetThemeColor(ThemeColorType type, double tint);

		bool GetThemeColor(out ThemeColorType type, out double tint);

	}
}
