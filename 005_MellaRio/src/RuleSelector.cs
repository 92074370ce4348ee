/// <summary>
/// Chooses one of several format branches for a value by testing the criteria in order, uses a
/// fallback branch when none match, and renders the value through the chosen branch. Items and
/// rules are read by the same index, so rules must be at least as long as items. Dates are matched
/// by their serial number. Numbers that match a criterion are passed on without their sign. When no
/// branch is found, the result is an empty text segment in the reused result builder.
/// </summary>
internal class RuleSelector : BufferHelper
{
	private Branch[] items;

	private CriterionFilter[] rules;

	private Branch fallback;

	internal RuleSelector(FormatContext2 context, Branch[] branches, CriterionFilter[] criteria, Branch defaultBranch)
		: base(context, "")
	{
		items = branches;
		rules = criteria;
		fallback = defaultBranch;
	}

	/// <summary>
	/// Nothing is parsed here, because the branches and criteria arrive already built through the
	/// constructor.
	/// </summary>
	protected override void Parse(char[] buffer, int start, int length)
	{
    }

	[System.Runtime.CompilerServices.SpecialName]
	internal CriterionFilter[] Rules()
	{
		return rules;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Branch[] Items()
	{
		return items;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Branch Fallback()
	{
		return fallback;
	}

	/// <summary>
	/// Zero stays zero. With two or more branches, positive values use the first branch and
	/// negative values use the second. Only number, fraction and scientific branches adjust the
	/// value.
	/// </summary>
	internal double NormalizeValue(double value)
	{
		if (value == 0.0)
		{
			return 0d;
		}

		if (items.Length < 2)
		{
			return value;
		}

		Branch branch = (value > 0d) ? items[0] : items[1];
		SlotKind2 kind = branch.Kind();
		switch (kind)
		{
		case SlotKind2.Number:
		case SlotKind2.Fraction:
		case SlotKind2.Scientific:
			return ((FormatSection)branch).AdjustValue(value);
		default:
			return value;
		}
	}

	public override CellWriter ConvertValue(CellContext context, System.TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
		case System.TypeCode.Int32:
			return RenderNumber(context, (double)(int)value);
		case System.TypeCode.Double:
			return RenderNumber(context, (double)value);
		case System.TypeCode.DateTime:
			return RenderDate(context, (System.DateTime)value);
		case System.TypeCode.String:
			// Strings for which DateConverter.IsKnownName returns true are written back as plain
			// text without any branch matching.
			if (DateConverter.IsKnownName((string)value))
			{
				ResultBuilder.Reset();
				ResultBuilder.AddSegment(SlotKind2.Text, value.ToString());
				return ResultBuilder;
			}
			break;
		}

		Branch branch = MatchByValue(context, typeCode, value);
		if (branch == null)
		{
			return RenderEmpty();
		}

		// With three items and a fallback, a text branch is written through WriteTypedValue with
		// the true flag, as RenderWith does.
		if (items.Length == 3 && fallback != null && branch.Kind() == SlotKind2.Text)
		{
			return ((RichTextWriter)branch).WriteTypedValue(context, typeCode, value, true);
		}
		return branch.ConvertValue(context, typeCode, value);
	}

	internal Branch MatchByDouble(CellContext context, double value)
	{
		for (int index = 0; index < items.Length; index++)
		{
			if (rules[index].Matches(value))
			{
				return items[index];
			}
		}
		return fallback;
	}

	internal Branch MatchByDate(CellContext context, System.DateTime value)
	{
		double serial = ToSerialDate(value);
		for (int index = 0; index < items.Length; index++)
		{
			if (rules[index].Matches(serial))
			{
				return items[index];
			}
		}
		return fallback;
	}

	/// <summary>
	/// Booleans and strings go to the fallback when there is one. If not, they and other type codes
	/// test each rule using the engine's compare option.
	/// </summary>
	internal Branch MatchByValue(CellContext context, System.TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
		case System.TypeCode.DateTime:
			return MatchByDate(context, (System.DateTime)value);
		case System.TypeCode.Int32:
			return MatchByDouble(context, (double)(int)value);
		case System.TypeCode.Double:
			return MatchByDouble(context, (double)value);
		case System.TypeCode.Boolean:
		case System.TypeCode.String:
			if (fallback != null)
			{
				return fallback;
			}
			break;
		}

		for (int index = 0; index < items.Length; index++)
		{
			if (rules[index].Matches(typeCode, value, EngineHost.Current().CompareOption()))
			{
				return items[index];
			}
		}
		return fallback;
	}

	private CellWriter RenderWith(Branch branch, CellContext context, System.TypeCode typeCode, object value)
	{
		CellWriter result = ((branch.Kind() != SlotKind2.Text) ? branch.ConvertValue(context, typeCode, value) : ((RichTextWriter)branch).WriteTypedValue(context, typeCode, value, true));
		return result;
	}

	private CellWriter RenderDate(CellContext context, System.DateTime value)
	{
		double serial = base.ToSerialDate(value);
		Branch branch = MatchByDouble(context, serial);
		if (branch == null)
		{
			return RenderEmpty();
		}
		// Date branches receive both the original DateTime and its serial. Other branches receive
		// the serial as a Double.
		CellWriter result = ((branch.Kind() != SlotKind2.Date) ? RenderWith(branch, context, System.TypeCode.Double, (object)serial) : ((DateNode)branch).WriteDate(context, value, serial, true));
		return result;
	}

	private CellWriter RenderNumber(CellContext context, double value)
	{
		for (int index = 0; index < items.Length; index++)
		{
			if (rules[index].Matches(value))
			{
				// A matching branch receives the absolute value, so -3 is passed as 3. The
				// fallback below receives the signed value.
				return RenderWith(items[index], context, System.TypeCode.Double, (object)((value >= 0.0) ? value : (-value)));
			}
		}
		if (fallback == null)
		{
			return RenderEmpty();
		}
		return RenderWith(fallback, context, System.TypeCode.Double, (object)value);
	}

	private CellWriter RenderEmpty()
	{
		ResultBuilder.Reset();
		ResultBuilder.AddSegment(SlotKind2.Text, "");
		return ResultBuilder;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override SlotKind2 NodeKind()
	{
		return SlotKind2.Conditional;
	}

	/// <summary>
	/// Visits the items in order and then the fallback, if there is one.
	/// </summary>
	public override void Accept(IVisitor visitor)
	{
		Branch[] array = items;
		for (int index = 0; index < array.Length; index++)
		{
			Branch branch = array[index];
			branch.Visit(visitor);
		}
		if (fallback != null)
		{
			fallback.Visit(visitor);
		}
	}
}
