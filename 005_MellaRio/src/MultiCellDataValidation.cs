/*
 * Presents one data-validation view over every cell of a range by passing each property through to
 * each cell's own DataValidation. Each getter reads the first cell's value and returns it only
 * when all cells agree, and otherwise returns a fixed value chosen per type. Each setter writes
 * the same value to every cell in order. Nothing is cached: CellList is read anew on each access,
 * so the wrapper always reflects the range's current cells.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;

internal class MultiCellDataValidation : CommonWrapper, IExcelApplication, MellaRio.Core.Interfaces.IOptimizedUpdate, IDataValidation
{
	/// <summary>
	/// The only state the properties use; Parent also returns it.
	/// </summary>
	private IXLSRange range;

	private List<IDataValidation> validations = new List<IDataValidation>();

	string IDataValidation.InputTitle
	{
		// This getter and the others all need at least one cell, since CellList[0] is read before
		// the loop starts.
		get
		{
			string inputTitle = range.CellList[0].DataValidation.InputTitle;
			int i = 0;
			// The loop starts at 0, so the first cell is compared with itself, and the result
			// depends only on the remaining cells.
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.InputTitle != inputTitle)
				{
					// Any difference yields null: titles "Sales", "Sales", "Cost" give null. Null
					// also comes back when every title is null, so null alone cannot tell mixed
					// from unset.
					return null;
				}
			}
			return inputTitle;
		}
		set
		{
			// Setters write cell by cell. If one cell's setter throws, the earlier cells keep the
			// new value and the later ones keep the old.
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				// Once every cell holds the same title, the getter returns it instead of null.
				range.CellList[i].DataValidation.InputTitle = value;
			}
		}
	}

	string IDataValidation.InputMessage
	{
		get
		{
			string inputMessage = range.CellList[0].DataValidation.InputMessage;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.InputMessage != inputMessage)
				{
					return null;
				}
			}
			return inputMessage;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.InputMessage = value;
			}
		}
	}

	string IDataValidation.ErrorTitle
	{
		get
		{
			string errorTitle = range.CellList[0].DataValidation.ErrorTitle;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.ErrorTitle != errorTitle)
				{
					return null;
				}
			}
			return errorTitle;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.ErrorTitle = value;
			}
		}
	}

	string IDataValidation.ErrorMessage
	{
		get
		{
			string errorMessage = range.CellList[0].DataValidation.ErrorMessage;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.ErrorMessage != errorMessage)
				{
					return null;
				}
			}
			return errorMessage;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.ErrorMessage = value;
			}
		}
	}

	string IDataValidation.Formula1
	{
		get
		{
			string formula = range.CellList[0].DataValidation.Formula1;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				// String properties compare with the string equality operator, so equal text held
				// in separate instances counts as a match.
				if (range.CellList[i].DataValidation.Formula1 != formula)
				{
					return null;
				}
			}
			return formula;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.Formula1 = value;
			}
		}
	}

	System.DateTime IDataValidation.DateTime1
	{
		get
		{
			System.DateTime dateTime = range.CellList[0].DataValidation.DateTime1;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				// Mismatched dates fall back to DateTime.MinValue, which is also what comes back
				// when every cell really holds MinValue.
				if (range.CellList[i].DataValidation.DateTime1 != dateTime)
				{
					return System.DateTime.MinValue;
				}
			}
			return dateTime;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				// Writing a date aligns every cell, so a later read returns this value rather than
				// MinValue.
				range.CellList[i].DataValidation.DateTime1 = value;
			}
		}
	}

	string IDataValidation.Formula2
	{
		get
		{
			string formula = range.CellList[0].DataValidation.Formula2;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.Formula2 != formula)
				{
					return null;
				}
			}
			return formula;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.Formula2 = value;
			}
		}
	}

	System.DateTime IDataValidation.DateTime2
	{
		get
		{
			System.DateTime dateTime = range.CellList[0].DataValidation.DateTime2;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.DateTime2 != dateTime)
				{
					return System.DateTime.MinValue;
				}
			}
			return dateTime;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.DateTime2 = value;
			}
		}
	}

	CellDataType IDataValidation.AllowType
	{
		get
		{
			CellDataType allowType = range.CellList[0].DataValidation.AllowType;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				// Mixed allow types report CellDataType.Any, the same result as when every cell
				// allows any value.
				if (range.CellList[i].DataValidation.AllowType != allowType)
				{
					return CellDataType.Any;
				}
			}
			return allowType;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.AllowType = value;
			}
		}
	}

	ValidationComparisonOperator IDataValidation.CompareOperator
	{
		get
		{
			ValidationComparisonOperator compareOperator = range.CellList[0].DataValidation.CompareOperator;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				// Mixed operators report Between, which cannot be told apart from a range where
				// every cell uses Between.
				if (range.CellList[i].DataValidation.CompareOperator != compareOperator)
				{
					return ValidationComparisonOperator.Between;
				}
			}
			return compareOperator;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.CompareOperator = value;
			}
		}
	}

	bool IDataValidation.IsListInFormula
	{
		get
		{
			bool isListInFormula = range.CellList[0].DataValidation.IsListInFormula;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				// This boolean getter and those below return false on any disagreement, so true
				// means every cell is true, while false means either all false or mixed.
				if (range.CellList[i].DataValidation.IsListInFormula != isListInFormula)
				{
					return false;
				}
			}
			return isListInFormula;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.IsListInFormula = value;
			}
		}
	}

	bool IDataValidation.IgnoreBlank
	{
		get
		{
			bool ignoreBlank = range.CellList[0].DataValidation.IgnoreBlank;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.IgnoreBlank != ignoreBlank)
				{
					return false;
				}
			}
			return ignoreBlank;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.IgnoreBlank = value;
			}
		}
	}

	bool IDataValidation.IsSuppressDropDownArrow
	{
		get
		{
			bool isSuppressDropDownArrow = range.CellList[0].DataValidation.IsSuppressDropDownArrow;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.IsSuppressDropDownArrow != isSuppressDropDownArrow)
				{
					return false;
				}
			}
			return isSuppressDropDownArrow;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.IsSuppressDropDownArrow = value;
			}
		}
	}

	bool IDataValidation.ShowInput
	{
		get
		{
			bool showInput = range.CellList[0].DataValidation.ShowInput;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.ShowInput != showInput)
				{
					return false;
				}
			}
			return showInput;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.ShowInput = value;
			}
		}
	}

	bool IDataValidation.ShowError
	{
		get
		{
			bool showError = range.CellList[0].DataValidation.ShowError;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.ShowError != showError)
				{
					return false;
				}
			}
			return showError;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.ShowError = value;
			}
		}
	}

	int IDataValidation.PromptBoxHPosition
	{
		get
		{
			int promptBoxHPosition = range.CellList[0].DataValidation.PromptBoxHPosition;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				// Mixed positions return int.MinValue: positions 10, 10, 20 give int.MinValue,
				// while 10, 10, 10 give 10.
				if (range.CellList[i].DataValidation.PromptBoxHPosition != promptBoxHPosition)
				{
					return int.MinValue;
				}
			}
			return promptBoxHPosition;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.PromptBoxHPosition = value;
			}
		}
	}

	int IDataValidation.PromptBoxVPosition
	{
		get
		{
			int promptBoxVPosition = range.CellList[0].DataValidation.PromptBoxVPosition;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.PromptBoxVPosition != promptBoxVPosition)
				{
					// This uses the same sentinel as the horizontal position, so checking for
					// int.MinValue detects disagreement unless a cell actually stores that value.
					return int.MinValue;
				}
			}
			return promptBoxVPosition;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.PromptBoxVPosition = value;
			}
		}
	}

	bool IDataValidation.IsInputVisible
	{
		get
		{
			bool isInputVisible = range.CellList[0].DataValidation.IsInputVisible;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.IsInputVisible != isInputVisible)
				{
					return false;
				}
			}
			return isInputVisible;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.IsInputVisible = value;
			}
		}
	}

	bool IDataValidation.IsInputPositionFixed
	{
		get
		{
			// As with the other flags, true comes back only when every cell's IsInputPositionFixed
			// is true.
			bool isInputPositionFixed = range.CellList[0].DataValidation.IsInputPositionFixed;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				if (range.CellList[i].DataValidation.IsInputPositionFixed != isInputPositionFixed)
				{
					return false;
				}
			}
			return isInputPositionFixed;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.IsInputPositionFixed = value;
			}
		}
	}

	AlertStyleType IDataValidation.AlertStyle
	{
		get
		{
			AlertStyleType alertStyle = range.CellList[0].DataValidation.AlertStyle;
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				// Mixed alert styles report Stop, the same as a range where every cell uses Stop.
				if (range.CellList[i].DataValidation.AlertStyle != alertStyle)
				{
					return AlertStyleType.Stop;
				}
			}
			return alertStyle;
		}
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.AlertStyle = value;
			}
		}
	}

	/// <summary>
	/// Values and DataRange are write-only here; the same value is handed to each cell in turn.
	/// </summary>
	string[] IDataValidation.Values
	{
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				range.CellList[i].DataValidation.Values = value;
			}
		}
	}

	IXLSRange IDataValidation.DataRange
	{
		set
		{
			int i = 0;
			for (int count = range.CellList.Count; i < count; i++)
			{
				// A DataRange that is not a MellaRio.CellRange becomes null for every cell.
				range.CellList[i].DataValidation.DataRange = value as MellaRio.CellRange;
			}
		}
	}

	/// <summary>
	/// Parent is the wrapped range itself.
	/// </summary>
	object IExcelApplication.Parent => range;

	public MultiCellDataValidation(IXLSRange targetRange)
	{
		// Only the reference is kept; no cell is read until a property is used.
		range = targetRange;
	}
}
