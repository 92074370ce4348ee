/*
 * Builds a cell record's default state and helper objects, searches sheet cells for matches,
 * resolves a stored format binding and merges style attributes. Both CollectCells overloads choose
 * the used or the whole bounds, walk every cell in them and return the positions of the cells that
 * match. Content, Text and ErrorCode all read and write the single bindingTarget field. That field
 * may hold a string, a CultureCode, a ChartFormat or null, and each property interprets those
 * cases in its own way. ApplyBinding looks up a slot on the Content format and passes that slot's
 * style to MergeStyle.
 */
using System.Collections;

internal partial class CellRecord14
{
	/// <summary>
	/// Slot and Revision start at -1 and most boolean switches start true. The helpers that receive
	/// this record are created only after Book has been assigned.
	/// </summary>
	internal CellRecord14(BookContext workbook)
	{
		this.Slot = -1;
		this.IsCached = true;
		this.IsHidden2 = true;
		this.AllowEdit = true;
		this.AllowSort = true;
		this.Label2 = "";
		this.IsDefined = true;
		this.hasContent = true;
		this.isBound = true;
		this.Revision = -1;
		this.flags = 19;
		this.Book = workbook;
		this.Dirty = true;
		this.Bits = new NodeSettings(this);
		this.FieldSet = new PivotViewRecord(this);
		this.Layout = new DocumentProperties(this);
		this.ChangeLog = new ChangeLog();
		this.DataRows = new RecordList2();
		this.IsEnabled = true;
		this.IsLocked2 = true;
		this.FieldInfos = new EntryList2(this);
		this.ColumnLayout = new ColumnLayout(this);
	}

	internal ArrayList CollectCells(PatternNode pattern, bool wholeRange, ParseContext2 context)
	{
		ArrayList arrayList = new ArrayList();
		CellBounds bounds;
		// When wholeRange is false, only the used bounds are scanned; otherwise the whole bounds
		// are scanned.
		bool flag = !wholeRange;
		if (flag)
		{
			bounds = this.GetUsedBounds();
		}
		else
		{
			bounds = this.GetWholeBounds();
		}
		// Both bounds are inclusive and columns form the outer loop. For example, Left 2 to Right
		// 3 with Top 1 to Bottom 2 visits (2,1), (2,2), (3,1), (3,2) in that order.
		for (int column = bounds.Left; column <= bounds.Right; column++)
		{
			for (int row = bounds.Top; row <= bounds.Bottom; row++)
			{
				Cell4 cell = this.Book.Owner.GetCells().GetCell(column, row);
				// Each cell value passes through the visitor before the pattern evaluates it. The
				// cast below assumes Evaluate returns a BoolToken.
				pattern.SetInput(FormulaEvaluator7.ApplyVisitor(cell, context), false);
				BoolToken result = (BoolToken)(object)pattern.Evaluate(context);
				bool flag2 = result.IsTrue();
				if (flag2)
				{
					// Each match is stored as a new two-element array of column then row. The list
					// is empty when no cell matches.
					arrayList.Add(new int[]
					{
						column,
						row
					});
				}
			}
		}
		return arrayList;
	}

	internal ArrayList CollectCells(object value, bool wholeRange)
	{
		ArrayList arrayList = new ArrayList();
		CellBounds bounds;
		bool flag = !wholeRange;
		if (flag)
		{
			bounds = this.GetUsedBounds();
		}
		else
		{
			bounds = this.GetWholeBounds();
		}
		for (int column = bounds.Left; column <= bounds.Right; column++)
		{
			for (int row = bounds.Top; row <= bounds.Bottom; row++)
			{
				Cell4 cell = this.Book.Owner.GetCells().GetCell(column, row);
				object matched = CellValueComparer.CompareValuesWithCulture(cell.ConvertValue(), value, "", false);
				// Only a boxed true counts as a match; null or any other result is skipped.
				bool flag2 = matched is bool && (bool)matched;
				if (flag2)
				{
					arrayList.Add(new int[]
					{
						column,
						row
					});
				}
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Returns the list position of the first entry whose wrapped field has a region with this id.
	/// It returns 0 when nothing matches or when the list is empty.
	/// </summary>
	internal int IndexOfRegion(int regionId)
	{
		for (int i = 0; i < this.ColumnIndexes.Count; i++)
		{
			CacheField field = new CacheField((int[])this.ColumnIndexes[i]);
			bool flag = field.HasRegion() && field.GetRegionId() == regionId;
			if (flag)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Here index is absolute: BaseIndex is subtracted to reach the list and added back to the
	/// result. With BaseIndex 10, index 12 and level 1, entry 2 supplies its slot 5 as the key, and
	/// a match at list position 3 returns 13. If nothing matches, the result is 0.
	/// </summary>
	internal int LocateRegion(int index, int level)
	{
		int[] entry = (int[])this.ColumnIndexes[index - this.BaseIndex];
		int key = entry[level + 4];
		for (int i = 0; i < this.ColumnIndexes.Count; i++)
		{
			CacheField field = new CacheField((int[])this.ColumnIndexes[i]);
			// Only valid fields take part, and each field's Keys[level] is compared with the key
			// read from slot level+4 of the entry.
			bool flag = field.IsValid() && field.Keys[level] == key;
			if (flag)
			{
				return i + this.BaseIndex;
			}
		}
		return 0;
	}

	internal ChartFormat Content
	{
		get
		{
			// A string is looked up by text, a CultureCode by code, and a ChartFormat is returned
			// as it is. Any other non-null object resolves to the Fallback code, and null resolves
			// to General.
			bool flag = this.bindingTarget is string;
			if (flag)
			{
				return this.Book.Owner.GetBook().GetFormats().FindByText((string)this.bindingTarget);
			}
			bool flag2 = this.bindingTarget is CultureCode;
			if (flag2)
			{
				return this.Book.Owner.GetBook().GetFormats().FindByCode((CultureCode)this.bindingTarget);
			}
			bool flag3 = this.bindingTarget is ChartFormat;
			if (flag3)
			{
				return (ChartFormat)this.bindingTarget;
			}
			bool flag4 = this.bindingTarget != null;
			if (flag4)
			{
				return this.Book.Owner.GetBook().GetFormats().FindByCode(CultureCode.Fallback);
			}
			return this.Book.Owner.GetBook().GetFormats().FindByCode(CultureCode.General);
		}
		set
		{
			this.bindingTarget = value;
		}
	}

	public string Text
	{
		get
		{
			bool flag = this.bindingTarget is string;
			string result;
			if (flag)
			{
				result = (string)this.bindingTarget;
			}
			else
			{
				bool flag2 = this.bindingTarget is ChartFormat;
				if (flag2)
				{
					result = ((ChartFormat)this.bindingTarget).GetFormatText();
				}
				else
				{
					// Any non-null target that is neither a string nor a ChartFormat is treated as
					// a CultureCode.
					bool flag3 = this.bindingTarget != null;
					if (flag3)
					{
						result = CellHelper.ConvertFormat((CultureCode)this.bindingTarget);
					}
					else
					{
						result = null;
					}
				}
			}
			return result;
		}
		set
		{
			this.IsDefined = true;
			CultureCode code = CellHelper.ConvertFormat(value);
			// Custom and General keep the raw text so the exact string is preserved; any other
			// recognised code is stored as the enum value.
			bool flag = code == CultureCode.Custom;
			if (flag)
			{
				this.bindingTarget = value;
			}
			else
			{
				bool flag2 = code == CultureCode.General;
				if (flag2)
				{
					this.bindingTarget = value;
				}
				else
				{
					this.bindingTarget = code;
				}
			}
		}
	}

	public CultureCode ErrorCode
	{
		get
		{
			bool flag = this.bindingTarget is string;
			CultureCode result;
			if (flag)
			{
				result = CultureCode.Custom;
			}
			else
			{
				// Assumes that any non-string, non-null target is a CultureCode.
				bool flag2 = this.bindingTarget != null;
				if (flag2)
				{
					result = (CultureCode)this.bindingTarget;
				}
				else
				{
					result = CultureCode.General;
				}
			}
			return result;
		}
		set
		{
			this.IsDefined = true;
			this.bindingTarget = value;
		}
	}

	/// <summary>
	/// Copies into target only the attributes whose flags are set on source. Each group (font,
	/// borders, fill) is checked against its group flag first, so an attribute flag without its
	/// group flag copies nothing. Among font attributes, only FontSize also sets the matching flag
	/// on target.
	/// </summary>
	private void MergeStyle(CellStyle2 target, CellStyle2 source)
	{
		bool flag = source.IsFlagSet(CellFlag.Font);
		if (flag)
		{
			bool flag2 = source.IsFlagSet(CellFlag.FontColor);
			if (flag2)
			{
				target.GetFont().SetColor(source.GetFont().GetRgbColor(), source.GetFont().GetTint());
			}
			bool flag3 = source.IsFlagSet(CellFlag.FontUnderline);
			if (flag3)
			{
				target.GetFont().SetUnderline(source.GetFont().GetUnderline());
			}
			bool flag4 = source.IsFlagSet(CellFlag.FontSize);
			if (flag4)
			{
				target.GetFont().Size = source.GetFont().Size;
				target.SetFlag(CellFlag.FontSize);
			}
			bool flag5 = source.IsFlagSet(CellFlag.FontName);
			if (flag5)
			{
				target.GetFont().SetName(source.GetFont().GetName());
			}
			bool flag6 = source.IsFlagSet(CellFlag.FontItalic);
			if (flag6)
			{
				target.GetFont().Italic(source.GetFont().Italic());
			}
			bool flag7 = source.IsFlagSet(CellFlag.FontThemeColor);
			// Colour copies run in the order RGB, theme, index, so a later colour flag is applied
			// after an earlier one.
			if (flag7)
			{
				target.GetFont().SetColor(source.GetFont().GetThemeColor());
			}
			bool flag8 = source.IsFlagSet(CellFlag.FontColorIndex);
			if (flag8)
			{
				target.GetFont().SetColor(source.GetFont().GetColorIndex());
			}
			bool flag9 = source.IsFlagSet(CellFlag.FontBold);
			if (flag9)
			{
				target.GetFont().SetWeight(source.GetFont().GetWeight());
			}
		}
		bool flag10 = source.IsFlagSet(CellFlag.Borders);
		if (flag10)
		{
			bool flag11 = source.IsFlagSet(CellFlag.LeftBorder);
			if (flag11)
			{
				target.GetBorders().GetBorder(BorderSide.Left).CopyFrom(source.GetBorders().GetBorder(BorderSide.Left));
				target.SetFlag(CellFlag.LeftBorder);
			}
			bool flag12 = source.IsFlagSet(CellFlag.RightBorder);
			if (flag12)
			{
				target.GetBorders().GetBorder(BorderSide.Right).CopyFrom(source.GetBorders().GetBorder(BorderSide.Right));
				target.SetFlag(CellFlag.RightBorder);
			}
			bool flag13 = source.IsFlagSet(CellFlag.TopBorder);
			if (flag13)
			{
				target.GetBorders().GetBorder(BorderSide.Top).CopyFrom(source.GetBorders().GetBorder(BorderSide.Top));
				target.SetFlag(CellFlag.TopBorder);
			}
			bool flag14 = source.IsFlagSet(CellFlag.BottomBorder);
			if (flag14)
			{
				target.GetBorders().GetBorder(BorderSide.Bottom).CopyFrom(source.GetBorders().GetBorder(BorderSide.Bottom));
				target.SetFlag(CellFlag.BottomBorder);
			}
		}
		bool flag15 = source.IsFlagSet(CellFlag.Fill);
		if (flag15)
		{
			bool flag16 = source.IsFlagSet(CellFlag.FillPattern);
			if (flag16)
			{
				target.SetFlag(source.GetKind());
			}
			bool flag17 = source.IsFlagSet(CellFlag.FillBackColor);
			if (flag17)
			{
				target.BackColor = source.BackColor;
				target.SetFlag(CellFlag.FillBackColor);
			}
			bool flag18 = source.IsFlagSet(CellFlag.FillForeColor);
			if (flag18)
			{
				// A foreground colour copied onto a target with no pattern or a solid pattern
				// becomes a solid back colour instead. In every other case it is copied as the
				// foreground colour.
				bool flag19 = target.GetKind() == ValueKind2.None || target.GetKind() == ValueKind2.Solid;
				if (flag19)
				{
					target.SetFlag(ValueKind2.Solid);
					target.BackColor = source.ForeColor;
					target.SetFlag(CellFlag.FillBackColor);
					return;
				}
				target.ForeColor = source.ForeColor;
				target.SetFlag(CellFlag.FillForeColor);
			}
		}
	}

	/// <summary>
	/// Finds the slot for key in the resolved Content format's bindings and merges that slot's
	/// style into style. If the slot is missing or style is null, style is left unchanged.
	/// </summary>
	private void ApplyBinding(CellStyle2 style, BindingKey key)
	{
		BindingSlot slot = this.Content.GetBindings().Find(key);
		bool flag = slot != null && style != null;
		if (flag)
		{
			this.MergeStyle(style, slot.GetStyle());
		}
	}
}
