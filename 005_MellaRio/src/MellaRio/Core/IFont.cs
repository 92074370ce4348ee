using MellaRio;
using MellaRio.Core.Spreadsheet;
using System;
using System.Drawing;

namespace MellaRio.Core
{
	/// <summary>Written from the members its implementations declare.</summary>
	public interface IFont
	{
		bool IsBold { get; set; }

		ExcelColors KnownColor { get; set; }

		Color Color { get; set; }

		bool IsItalic { get; set; }

		double Size { get; set; }

		bool IsStrikethrough { get; set; }

		string StrikethroughType { get; set; }

		bool IsSubscript { get; set; }

		bool IsSuperscript { get; set; }

		FontUnderlineType Underline { get; set; }

		string FontName { get; set; }

		FontVertialAlignmentType VerticalAlignment { get; set; }

		bool IsAutoColor { get; }

	}
}
