using MellaRio;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MellaRio.Core
{
	/// <summary>Written from the members its implementations declare.</summary>
	internal interface IDataValidation
	{
		string InputTitle { get; set; }

		string InputMessage { get; set; }

		string ErrorTitle { get; set; }

		string ErrorMessage { get; set; }

		string Formula1 { get; set; }

		DateTime DateTime1 { get; set; }

		string Formula2 { get; set; }

		DateTime DateTime2 { get; set; }

		CellDataType AllowType { get; set; }

		ValidationComparisonOperator CompareOperator { get; set; }

		bool IsListInFormula { get; set; }

		bool IgnoreBlank { get; set; }

		bool IsSuppressDropDownArrow { get; set; }

		bool ShowInput { get; set; }

		bool ShowError { get; set; }

		int PromptBoxHPosition { get; set; }

		int PromptBoxVPosition { get; set; }

		bool IsInputVisible { get; set; }

		bool IsInputPositionFixed { get; set; }

		AlertStyleType AlertStyle { get; set; }

		string[] Values { get; set; }

		IXLSRange DataRange { get; set; }

	}
}
