/*
 * Presents one entry of a conditional-format table through IConditionalFormat without holding its
 * values. The view keeps only the entry's position and a priority, and each getter looks the entry
 * up again as conditionalFormats.anyu(0)[formatIndex] and returns the matching member. Only
 * FirstFormulaR1C1 and SecondFormulaR1C1 forward assignments to that entry. Priority lives on the
 * view, and the other set accessors have empty bodies. ReadBackgroundColorPresent and
 * WriteBackgroundColorPresent mirror the IsBackgroundColorPresent property as plain methods.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.Drawing;

internal partial class ConditionalFormatView : XlsObject, IConditionalFormat
{
	/// <summary>
	/// Position of the represented entry in the list returned by anyu(0); it is assigned only in
	/// the constructor.
	/// </summary>
	private int formatIndex;

	/// <summary>
	/// Table that every property reads through; anyu(0) is called on each access, so the lookup is
	/// repeated per read rather than done once.
	/// </summary>
	private ConditionalFormatTable conditionalFormats;

	/// <summary>
	/// Kept on the view, not in the table entry; Priority reports -1 until a value is assigned.
	/// </summary>
	private int priority = -1;

	/// <summary>
	/// Hands owner and parent to XlsObject, then records which entry this view stands for; index is
	/// stored as given, with no range check here.
	/// </summary>
	internal ConditionalFormatView(CollectionOwner owner, object parent, int index)
		: base(owner, parent)
	{
		// Runs before formatIndex is set, so anything added to Initialize would see formatIndex
		// still at its default of 0.
		Initialize();
		formatIndex = index;
	}

	private void Initialize()
	{
	}

	/// <summary>
	/// The getter returns the entry's FormatType, but the setter body is empty, so an assignment
	/// leaves the entry unchanged. Most properties below follow this same pattern.
	/// </summary>
	ConditionalFormatType IConditionalFormat.FormatType
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].FormatType;
		}
		set
		{
		}
	}

	/// <summary>
	/// Priority never touches the table; get and set use this view's own field, so two views over
	/// the same entry can report different priorities.
	/// </summary>
	int IConditionalFormat.Priority
	{
		get
		{
			return priority;
		}
		set
		{
			priority = value;
		}
	}

	ComparisonOperatorType IConditionalFormat.Operator
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].Operator;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsBold
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsBold;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsItalic
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsItalic;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.FontKnownColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].FontKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.FontColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].FontColor;
		}
		set
		{
		}
	}

	FontUnderlineType IConditionalFormat.Underline
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].Underline;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsStrikeThrough
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsStrikeThrough;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.LeftBorderKnownColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].LeftBorderKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.LeftBorderColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].LeftBorderColor;
		}
		set
		{
		}
	}

	LineStyleType IConditionalFormat.LeftBorderStyle
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].LeftBorderStyle;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.RightBorderKnownColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].RightBorderKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.RightBorderColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].RightBorderColor;
		}
		set
		{
		}
	}

	LineStyleType IConditionalFormat.RightBorderStyle
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].RightBorderStyle;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.TopBorderKnownColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].TopBorderKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.TopBorderColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].TopBorderColor;
		}
		set
		{
		}
	}

	LineStyleType IConditionalFormat.TopBorderStyle
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].TopBorderStyle;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.BottomBorderKnownColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].BottomBorderKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.BottomBorderColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].BottomBorderColor;
		}
		set
		{
		}
	}

	LineStyleType IConditionalFormat.BottomBorderStyle
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].BottomBorderStyle;
		}
		set
		{
		}
	}

	string IConditionalFormat.FirstFormula
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].FirstFormula;
		}
		set
		{
		}
	}

	string IConditionalFormat.FirstFormulaR1C1
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].FirstFormulaR1C1;
		}
		set
		{
			// Assigns on the table entry itself rather than on this view, unlike the empty
			// FirstFormula setter above.
			conditionalFormats.anyu(0)[formatIndex].FirstFormulaR1C1 = value;
		}
	}

	string IConditionalFormat.SecondFormula
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].SecondFormula;
		}
		set
		{
		}
	}

	string IConditionalFormat.SecondFormulaR1C1
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].SecondFormulaR1C1;
		}
		set
		{
			// Same write-through to the entry as FirstFormulaR1C1.
			conditionalFormats.anyu(0)[formatIndex].SecondFormulaR1C1 = value;
		}
	}

	ExcelColors IConditionalFormat.KnownColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].KnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.Color
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].Color;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.BackKnownColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].BackKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.BackColor
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].BackColor;
		}
		set
		{
		}
	}

	ExcelPatternType IConditionalFormat.FillPattern
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].FillPattern;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsSuperScript
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsSuperScript;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsSubScript
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsSubScript;
		}
		set
		{
		}
	}

	/// <summary>
	/// The Is...Present flags come straight from the entry; nothing here derives them from the
	/// colour or style values.
	/// </summary>
	bool IConditionalFormat.IsFontFormatPresent
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsFontFormatPresent;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsBorderFormatPresent
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsBorderFormatPresent;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsPatternFormatPresent
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsPatternFormatPresent;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsFontColorPresent
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsFontColorPresent;
		}
		set
		{
		}
	}

	/// <summary>
	/// Returns the same value as the IsBackgroundColorPresent getter, through the same entry
	/// lookup.
	/// </summary>
	public bool ReadBackgroundColorPresent()
	{
		return conditionalFormats.anyu(0)[formatIndex].IsBackgroundColorPresent;
	}

	/// <summary>
	/// Matches the empty IsBackgroundColorPresent setter; value is not used.
	/// </summary>
	public void WriteBackgroundColorPresent(bool value)
	{
	}

	bool IConditionalFormat.IsBackgroundColorPresent
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsBackgroundColorPresent;
		}
		set
		{
		}
	}

	/// <summary>
	/// Like the border colour and style properties, the four Is...BorderModified flags are only
	/// read from the entry and cannot be changed through this view.
	/// </summary>
	bool IConditionalFormat.IsLeftBorderModified
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsLeftBorderModified;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsRightBorderModified
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsRightBorderModified;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsTopBorderModified
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsTopBorderModified;
		}
		set
		{
		}
	}

	/// <summary>
	/// As with every getter here, formatIndex is used for indexing without a bounds check in this
	/// class.
	/// </summary>
	bool IConditionalFormat.IsBottomBorderModified
	{
		get
		{
			return conditionalFormats.anyu(0)[formatIndex].IsBottomBorderModified;
		}
		set
		{
		}
	}
}
