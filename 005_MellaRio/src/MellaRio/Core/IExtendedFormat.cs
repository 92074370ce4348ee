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
	/// <summary>Written from the members its implementations declare: the members that name types not yet built; the others are in IExtendedFormat.Members.cs.</summary>
	internal partial interface IExtendedFormat
	{
		HorizontalAlignType HorizontalAlignment { get; set; }

		INumberFormat NumberFormatSettings { get; }

		IBorders Borders { get; }

		ReadingOrderType ReadingOrder { get; set; }

		void SetThemeColor(ThemeColorType type, double tint);

		bool GetThemeColor(out ThemeColorType type, out double tint);

	}
}
