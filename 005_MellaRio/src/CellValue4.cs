/*
 * Holds one filter condition: a kind field selects which runtime type sits in the untyped data
 * field, from a value list, dynamic rule list, icon flag set, colour binding, top-N criteria or
 * custom expression list. Most setters replace kind and payload together, while the value-list
 * helpers create the collection on first use and then add to it or remove from it. Matches tests a
 * bare value and MatchesCell tests a cell; both dispatch on kind and cast data, so the two fields
 * must stay in step. Culture and style lookups reach the workbook through the shared context's
 * engine and worksheet.
 */
using System;

internal class CellValue4
{
	private readonly ConverterContext context;

	private object data;

	private bool hidden;

	private int index;

	/// <summary>
	/// Starts as None, and both match methods return true for None, so a fresh condition lets
	/// everything through until a setter runs.
	/// </summary>
	private CellDataType2 kind = CellDataType2.None;

	/// <summary>
	/// Starts true, so a new condition with hidden false reports itself visible.
	/// </summary>
	private bool isDefault = true;

	/// <summary>
	/// Visible needs both not hidden and default; setting it writes both fields, so assigning false
	/// gives hidden true and isDefault false.
	/// </summary>
	public bool IsVisible
	{
		get
		{
			return !hidden && isDefault;
		}
		set
		{
			hidden = !value;
			isDefault = value;
		}
	}

	internal bool IsHidden
	{
		get
		{
			return hidden;
		}
		set
		{
			hidden = value;
		}
	}

	internal bool IsDefault
	{
		get
		{
			return isDefault;
		}
		set
		{
			isDefault = value;
		}
	}

	public object Value
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public CellDataType2 Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	internal ConverterContext Context
	{
		get
		{
			return context;
		}
	}

	/// <summary>
	/// Leaves kind at None with visible defaults; data stays null until a setter fills it.
	/// </summary>
	internal CellValue4(ConverterContext context, int index)
	{
		Index = index;
		this.context = context;
	}

	internal CellValue4(ConverterContext context, int index, bool hidden, bool isDefault)
	{
		Index = index;
		this.context = context;
		this.hidden = hidden;
		this.isDefault = isDefault;
	}

	/// <summary>
	/// Copies kind and visibility, then builds a fresh payload of the type kind names and copies
	/// into it, so the two conditions never share a payload object. Index and context are kept. For
	/// kind None, data is left as it was. Colour and top-N payloads are constructed with this,
	/// tying the copy to its new owner.
	/// </summary>
	internal void CopyFrom(CellValue4 other)
	{
		kind = other.kind;
		hidden = other.hidden;
		isDefault = other.isDefault;
		switch (kind)
		{
		case CellDataType2.ValueFilter:
		{
			ElementCollection source = (ElementCollection)other.data;
			ElementCollection copy = new ElementCollection();
			data = copy;
			copy.CopyFrom(source);
			break;
		}
		case CellDataType2.DynamicFilter:
		{
			ItemList source = (ItemList)other.data;
			ItemList copy = new ItemList();
			data = copy;
			copy.CopyFrom(source);
			break;
		}
		case CellDataType2.IconFilter:
		{
			FlagSet2 source = (FlagSet2)other.data;
			FlagSet2 copy = new FlagSet2();
			data = copy;
			copy.CopyFrom(source);
			break;
		}
		case CellDataType2.ColorFilter:
		{
			BindingHolder source = (BindingHolder)other.data;
			BindingHolder copy = new BindingHolder(this);
			data = copy;
			copy.CopyFrom(source, true);
			break;
		}
		case CellDataType2.Top10Filter:
		{
			Criteria2 source = (Criteria2)other.data;
			Criteria2 copy = new Criteria2(this);
			data = copy;
			copy.CopyFrom(source);
			break;
		}
		case CellDataType2.CustomFilter:
		{
			ExpressionList source = (ExpressionList)other.data;
			ExpressionList copy = new ExpressionList();
			data = copy;
			copy.CopyFrom(source);
			break;
		}
		}
	}

	/// <summary>
	/// Returns false when text holds a '?' or '*', so "abc" is plain and "a*c" is not; text must be
	/// non-null because IndexOf is called on it.
	/// </summary>
	private static bool IsPlainText(string text)
	{
		if (text.IndexOf('?') != -1)
		{
			return false;
		}
		if (text.IndexOf('*') != -1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Acts only on an existing value list: a string removes that entry, while null marks the
	/// collection modified instead.
	/// </summary>
	internal void ApplyText(string text)
	{
		if (kind != CellDataType2.ValueFilter)
		{
			return;
		}
		ElementCollection elements = (ElementCollection)data;
		if (text != null)
		{
			elements.RemoveNamed(text);
		}
		else
		{
			elements.IsModified = true;
		}
	}

	/// <summary>
	/// Only removes elements when the condition is already a value list; any other kind is left
	/// untouched.
	/// </summary>
	internal void SetRange(int position, SlotKind slot, int value1, int value2, int value3, int value4, int value5, int value6)
	{
		if (kind != CellDataType2.ValueFilter)
		{
			return;
		}
		ElementCollection elements = (ElementCollection)data;
		elements.RemoveMatching(slot, value1, value2, value3, value4, value5, value6);
	}

	/// <summary>
	/// Switches to a value list with a new empty collection if needed, dropping any other payload,
	/// then appends one element built from the slot and six values.
	/// </summary>
	internal void InitRange(int position, SlotKind slot, int value1, int value2, int value3, int value4, int value5, int value6)
	{
		if (kind != CellDataType2.ValueFilter)
		{
			kind = CellDataType2.ValueFilter;
			data = new ElementCollection();
		}
		ElementCollection elements = (ElementCollection)data;
		Element2 element = new Element2(slot, value1, value2, value3, value4, value5, value6);
		elements.AddElement(element);
	}

	/// <summary>
	/// Replaces the payload with a top-N criteria set to the given style and count.
	/// </summary>
	internal void SetCondition(BorderStyle3 style, int count)
	{
		Criteria2 criteria = new Criteria2(this);
		criteria.SetStyle(style);
		criteria.SetCount(count);
		data = criteria;
		kind = CellDataType2.Top10Filter;
	}

	/// <summary>
	/// Registers a solid format with the worksheet's style table and keeps the returned index in
	/// the binding holder; the foreground flag is set only when the colour is not empty.
	/// </summary>
	internal void SetCellColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color)
	{
		CalcEngine engine = context.GetEngine();
		WorksheetRecord worksheet = engine.GetWorksheet();
		BindingHolder holder = new BindingHolder(this);
		data = holder;
		kind = CellDataType2.ColorFilter;
		holder.SetFlag(false);
		CellFormat7 format = new CellFormat7(worksheet.GetRows());
		format.SetFlag(CellFlag2.Solid);
		format.ForeColor = color.Color;
		if (!color.Color.IsEmpty())
		{
			format.SetColorFlag(ColorFlag.ForegroundColor);
		}
		holder.SetFormatIndex(worksheet.GetRows().GetStyles().AddFormat(format));
	}

	internal void SetCellColors(CellFlag2 flag, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor foreColor, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor backColor)
	{
		BindingHolder holder = new BindingHolder(this);
		holder.SetFlag(true);
		data = holder;
		kind = CellDataType2.ColorFilter;
		CalcEngine engine = context.GetEngine();
		WorksheetRecord worksheet = engine.GetWorksheet();
		CellFormat7 format = new CellFormat7(worksheet.GetRows());
		// None uses two fixed indexed colours, Solid takes only the foreground and zeroes the RGB
		// background, and other patterns use both supplied colours with both colour flags set.
		if (flag == CellFlag2.None)
		{
			format.SetFlag(flag);
			format.ForeColor.SetColor(ColorKind2.Indexed, 100);
			format.BackColor.SetColor(ColorKind2.Indexed, 101);
		}
		else if (flag == CellFlag2.Solid)
		{
			format.SetFlag(flag);
			format.ForeColor = foreColor.Color;
			format.SetColorFlag(ColorFlag.ForegroundColor);
			format.BackColor.SetColor(ColorKind2.Rgb, 0);
		}
		else
		{
			format.SetFlag(flag);
			format.ForeColor = foreColor.Color;
			format.SetColorFlag(ColorFlag.ForegroundColor);
			format.BackColor = backColor.Color;
			format.SetColorFlag(ColorFlag.BackgroundColor);
		}
		holder.SetFormatIndex(worksheet.GetRows().GetStyles().AddFormat(format));
	}

	/// <summary>
	/// Creates a value list on first use, then adds the text; null marks the list modified instead
	/// of adding an entry.
	/// </summary>
	internal void SetStringValue(string text)
	{
		if (kind != CellDataType2.ValueFilter)
		{
			kind = CellDataType2.ValueFilter;
			data = new ElementCollection();
		}
		ElementCollection elements = (ElementCollection)data;
		if (text != null)
		{
			elements.AddText(text);
		}
		else
		{
			elements.IsModified = true;
		}
	}

	/// <summary>
	/// Text without wildcards becomes a fresh one-entry value list; otherwise it becomes a single
	/// Equal expression, e.g. "a*c" turns into Equal "a*c".
	/// </summary>
	internal void SetPatternText(string text)
	{
		if (IsPlainText(text))
		{
			kind = CellDataType2.ValueFilter;
			data = new ElementCollection();
			((ElementCollection)data).AddText(text);
			return;
		}
		SetExpression(FilterOperatorKind.Equal, text, false, FilterOperatorKind.None, null);
	}

	/// <summary>
	/// Ensures a value list exists and marks it modified without adding an entry.
	/// </summary>
	internal void SetEmpty()
	{
		if (kind != CellDataType2.ValueFilter)
		{
			kind = CellDataType2.ValueFilter;
			data = new ElementCollection();
		}
		ElementCollection elements = (ElementCollection)data;
		elements.IsModified = true;
	}

	/// <summary>
	/// Builds the single NotEqual-null pair joined by OR, the exact shape IsEmptyExpression
	/// recognises.
	/// </summary>
	internal void InitExpressionList()
	{
		kind = CellDataType2.CustomFilter;
		ExpressionList list = new ExpressionList();
		list.SetUseAnd(false);
		data = list;
		NodePair pair = new NodePair();
		pair.SetOperator(FilterOperatorKind.NotEqual);
		pair.SetValue((object)null);
		list.Add(pair);
	}

	/// <summary>
	/// True only for a custom expression list with exactly one NotEqual pair whose value is blank;
	/// any other kind returns false.
	/// </summary>
	internal bool IsEmptyExpression()
	{
		if (kind != CellDataType2.CustomFilter)
		{
			return false;
		}
		ExpressionList list = (ExpressionList)data;
		if (list.Count != 1)
		{
			return false;
		}
		NodePair pair = list.GetItem(0);
		if (pair.GetOperator() != FilterOperatorKind.NotEqual)
		{
			return false;
		}
		return pair.IsBlank();
	}

	/// <summary>
	/// The second pair is added only when its operator is not None; e.g. GreaterThan 5, AND,
	/// LessThan 10 yields two pairs joined by AND.
	/// </summary>
	internal void SetExpression(FilterOperatorKind firstOperator, object firstValue, bool useAnd, FilterOperatorKind secondOperator, object secondValue)
	{
		kind = CellDataType2.CustomFilter;
		ExpressionList list = new ExpressionList();
		list.SetUseAnd(useAnd);
		data = list;
		NodePair first = new NodePair();
		first.SetOperator(firstOperator);
		first.SetValue(firstValue);
		list.Add(first);
		if (secondOperator != FilterOperatorKind.None)
		{
			NodePair second = new NodePair();
			second.SetOperator(secondOperator);
			second.SetValue(secondValue);
			list.Add(second);
		}
	}

	/// <summary>
	/// Replaces the payload with a dynamic rule list for the given function.
	/// </summary>
	internal void SetItemList(FunctionId function)
	{
		ItemList list = new ItemList();
		list.SetFunction(function);
		kind = CellDataType2.DynamicFilter;
		data = list;
	}

	/// <summary>
	/// Replaces the payload with an icon flag set built from the three arguments.
	/// </summary>
	internal void SetFlags(bool first, bool second, int value)
	{
		FlagSet2 flags = new FlagSet2(first, second, value);
		data = flags;
		kind = CellDataType2.IconFilter;
	}

	/// <summary>
	/// Value-level test. Colour, top-N and icon conditions always pass here, as does a condition
	/// with no kind.
	/// </summary>
	internal bool Matches(object value)
	{
		switch (Kind)
		{
		case CellDataType2.DynamicFilter:
			// Dynamic and custom rules compare using the culture from the workbook settings,
			// fetched through the context on each call.
			return ((ItemList)data).Matches(value, context.GetEngine().GetWorksheet().GetRows().GetWorkbook().GetSettings().GetCulture());
		case CellDataType2.CustomFilter:
			return ((ExpressionList)data).Matches(value, context.GetEngine().GetWorksheet().GetRows().GetWorkbook().GetSettings().GetCulture());
		case CellDataType2.ValueFilter:
			return ((ElementCollection)data).ContainsValue(value);
		case CellDataType2.ColorFilter:
			return true;
		case CellDataType2.Top10Filter:
			return true;
		case CellDataType2.IconFilter:
			return true;
		default:
			return true;
		}
	}

	/// <summary>
	/// Unlike Matches, colour and top-N conditions are evaluated against the cell here; icon
	/// conditions and kind None still pass every cell.
	/// </summary>
	internal bool MatchesCell(Cell3 cell, int row, int column)
	{
		switch (Kind)
		{
		case CellDataType2.ColorFilter:
			return ((BindingHolder)data).MatchesCell(cell, row, column);
		case CellDataType2.CustomFilter:
			return ((ExpressionList)data).MatchesCell(cell, context.GetEngine().GetWorksheet().GetRows().GetWorkbook().GetSettings().GetCulture());
		case CellDataType2.DynamicFilter:
			return ((ItemList)data).MatchesCell(cell, context.GetEngine().GetWorksheet().GetRows().GetWorkbook().GetSettings().GetCulture());
		case CellDataType2.ValueFilter:
			return ((ElementCollection)data).MatchesCriteria(cell);
		case CellDataType2.Top10Filter:
			return ((Criteria2)data).MatchesCell(cell);
		case CellDataType2.IconFilter:
			return true;
		default:
			return true;
		}
	}
}
