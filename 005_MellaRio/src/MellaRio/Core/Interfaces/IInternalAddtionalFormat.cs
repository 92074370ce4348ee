using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;

namespace MellaRio.Core.Interfaces
{
	/// <summary>Written from the members its implementations declare.</summary>
	internal interface IInternalAddtionalFormat
	{
		XlsWorkbook Workbook { get; }

		OColor BottomBorderColor { get; }

		OColor TopBorderColor { get; }

		OColor LeftBorderColor { get; }

		OColor RightBorderColor { get; }

		OColor DiagonalBorderColor { get; }

		LineStyleType LeftBorderLineStyle { get; set; }

		LineStyleType RightBorderLineStyle { get; set; }

		LineStyleType TopBorderLineStyle { get; set; }

		LineStyleType BottomBorderLineStyle { get; set; }

		LineStyleType DiagonalUpBorderLineStyle { get; set; }

		LineStyleType DiagonalDownBorderLineStyle { get; set; }

		bool DiagonalUpVisible { get; set; }

		bool DiagonalDownVisible { get; set; }

		void BeginUpdate();

		void EndUpdate();

	}
}
