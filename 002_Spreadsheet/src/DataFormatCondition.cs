/*
 * Holds one conditional-format rule: a condition type, a comparison operator, two formula strings,
 * a priority, a font and a cell style. The interface members and the internal aliases read and
 * write the same fields. The font and style are created on first access, and GetFormat turns the
 * font's name, size and color into a cached TextStyle.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;
internal class DataFormatCondition : IDataFormatCondition
{
	private Font conditionFont;

	private CellStyle style;

	internal Spreadsheet spreadsheet;

	public bool isEnabled;

	internal int position;

	private TextStyle textStyle;

	private ConditionType conditionType;

	private ComparisonOperationType comparisonOperation;

	private string formula1;

	private string formula2;

	private int priority;

	/// <summary>
	/// The getter never returns null, because assigning null makes the next read create a fresh
	/// font.
	/// </summary>
	Font IDataFormatCondition.Font
	{
		get
		{
			if (conditionFont == null)
			{
				conditionFont = new Font();
			}
			return conditionFont;
		}
		set
		{
			conditionFont = value;
		}
	}

	/// <summary>
	/// Built on first read with the owning spreadsheet, unless SetStyle has already put a style in
	/// place.
	/// </summary>
	CellStyle IDataFormatCondition.Style
	{
		get
		{
			if (style == null)
			{
				style = new CellStyle(spreadsheet);
			}
			return style;
		}
	}

	internal void SetStyle(CellStyle value)
	{
		style = value;
	}

	ConditionType IDataFormatCondition.ConditionType
	{
		get
		{
			return conditionType;
		}
		set
		{
			conditionType = value;
		}
	}

	ComparisonOperationType IDataFormatCondition.ComparisonOperation
	{
		get
		{
			return comparisonOperation;
		}
		set
		{
			comparisonOperation = value;
		}
	}

	string IDataFormatCondition.Formula1
	{
		get
		{
			return formula1;
		}
		set
		{
			formula1 = value;
		}
	}

	string IDataFormatCondition.Formula2
	{
		get
		{
			return formula2;
		}
		set
		{
			formula2 = value;
		}
	}

	int IDataFormatCondition.Priority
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

	public DataFormatCondition(Spreadsheet owner)
	{
		spreadsheet = owner;
	}

	/// <summary>
	/// Unlike GetFormat, which builds a TextStyle only when none is cached, this always rebuilds it
	/// from the current font, so call it after the font changes.
	/// </summary>
	internal void InitializeFormat()
	{
		System.Drawing.Font font = new System.Drawing.Font(((IDataFormatCondition)this).Font.Name, ((IDataFormatCondition)this).Font.Size);
		textStyle = new TextStyle(font, ((IDataFormatCondition)this).Font.Color);
	}

	internal TextStyle GetFormat()
	{
		if (textStyle == null)
		{
			System.Drawing.Font font = new System.Drawing.Font(((IDataFormatCondition)this).Font.Name, ((IDataFormatCondition)this).Font.Size);
			textStyle = new TextStyle(font, ((IDataFormatCondition)this).Font.Color);
		}
		return textStyle;
	}

	/// <summary>
	/// These aliases share the interface's backing fields, so a write through either path is seen
	/// by both.
	/// </summary>
	internal string Attribute1 { get { return formula1; } set { formula1 = value; } }
	internal string Attribute2 { get { return formula2; } set { formula2 = value; } }
	internal ConditionType Condition { get { return conditionType; } set { conditionType = value; } }
	internal ComparisonOperationType Operation { get { return comparisonOperation; } set { comparisonOperation = value; } }
	internal string GetFirstFormula() { return formula1; }
	internal string GetSecondFormula() { return formula2; }
	internal CellStyle GetStyle() { return ((IDataFormatCondition)this).Style; }
	internal Font GetFont() { return ((IDataFormatCondition)this).Font; }
	internal int GetPriority() { return priority; }
	internal ConditionType GetConditionType() { return conditionType; }
	internal ComparisonOperationType GetOperator() { return comparisonOperation; }
}
