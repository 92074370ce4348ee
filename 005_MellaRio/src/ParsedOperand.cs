/// <summary>
/// Holds one operand for its owning LineLayout, with a RunKind that says which stored payload is in
/// use: text, a CellStyle2 formula, or a palette table with an entry index. The Text, Formula and
/// Formula2 setters and the two index methods each set the kind as they store their value, so the
/// last one called decides how IsSameAs compares two operands. CopyFrom builds a new CellStyle2
/// from the owner's root and passes the source formula to it.
/// </summary>
internal class ParsedOperand
{
	private int position = -1;

	private LineLayout context;

	private FormatFlag scope;

	private RunKind kind;

	private CellStyle2 formula;

	private int extent = -1;

	private PaletteIndex table;

	private int index;

	private string text;

	internal ParsedOperand(LineLayout owner)
	{
		context = owner;
	}

	internal void CopyFrom(ParsedOperand other)
	{
		position = other.position;
		scope = other.scope;
		kind = other.kind;
		if (other.formula != null)
		{
			formula = new CellStyle2(context.root.afos());
			formula.apch(other.formula);
		}
		table = other.table;
		index = other.index;
		text = other.text;
	}

	internal bool IsSameAs(ParsedOperand other)
	{
		if (scope != other.scope)
		{
			return false;
		}
		if (kind != other.kind)
		{
			return false;
		}
		switch (kind)
		{
			case RunKind.Text:
				// Null and empty text count as equal, so an operand whose text was never set
				// matches one holding "".
				if (text == other.text)
				{
					return true;
				}
				if (text == null)
				{
					return other.text == "";
				}
				if (text == "")
				{
					return other.text == null;
				}
				return false;
			case RunKind.Formula:
			case RunKind.Formula2:
				// Both formula kinds compare the same way, and two missing formulas are equal.
				if (formula == null)
				{
					return other.formula == null;
				}
				return formula.apcn(other.formula);
			case RunKind.Indexed:
				if (table != other.table)
				{
					return false;
				}
				return index == other.index;
			// Other kinds carry no payload that is checked here, so a matching scope and kind are
			// enough.
			default:
				return true;
		}
	}

	internal LineLayout Context
	{
		get
		{
			return context;
		}
	}

	public FormatFlag Scope
	{
		get
		{
			return scope;
		}
		set
		{
			scope = value;
		}
	}

	public int Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	public RunKind Kind
	{
		get
		{
			return kind;
		}
		internal set
		{
			kind = value;
		}
	}

	internal void SetFormula(CellStyle2 value)
	{
		formula = value;
	}

	internal int Extent
	{
		get
		{
			return extent;
		}
		set
		{
			extent = value;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
			kind = RunKind.Text;
		}
	}

	/// <summary>
	/// Unlike SetIndex, this stores the entry without a bounds check.
	/// </summary>
	internal void AssignRange(PaletteIndex palette, int entry)
	{
		kind = RunKind.Indexed;
		table = palette;
		index = entry;
	}

	public void SetIndex(PaletteIndex palette, int entry)
	{
		kind = RunKind.Indexed;
		table = palette;
		// The entry must be below the count returned for this palette, or a FormulaException is
		// thrown.
		int num = CodeTranslator.ClassifyFunctionKind(palette);
		if (entry >= num)
		{
			throw new FormulaException(ErrorCode3.IndexOutOfRange, "" + palette + "" + num);
		}
		index = entry;
	}

	public PaletteIndex Table
	{
		get
		{
			return table;
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
	}

	public CellStyle2 Formula2
	{
		get
		{
			return formula;
		}
		set
		{
			formula = value;
			kind = RunKind.Formula2;
		}
	}

	public CellStyle2 Formula
	{
		get
		{
			return formula;
		}
		set
		{
			formula = value;
			kind = RunKind.Formula;
		}
	}
}
