/*
 * Picks one of several sub-formatters by testing a value against the parallel conditions and
 * branches arrays, and falls back to defaultBranch when no condition matches. Doubles, ints and
 * dates are formatted directly, in array order, with the first match winning; dates are first
 * turned into a serial number by method_3. Other types are routed through SelectBranch.
 * Literal-kind branches are formatted through ConditionalPartBase.method_7 instead of their own
 * FormatRecordAs. The conditions array must be at least as long as branches, because every loop
 * indexes both arrays with the same counter.
 */
using System;

internal class ConditionalFormat3 : TextFormatBase, IRecordFormatter
{
	private IRecordFormatter[] branches;

	private Condition[] conditions;

	private IRecordFormatter defaultBranch;

	internal ConditionalFormat3(Container container, IRecordFormatter[] branchFormats, Condition[] branchConditions, IRecordFormatter fallback)
		: base(container, "")
	{
		branches = branchFormats;
		conditions = branchConditions;
		defaultBranch = fallback;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Condition[] Conditions()
	{
		return conditions;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal IRecordFormatter[] Branches()
	{
		return branches;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal IRecordFormatter DefaultBranch()
	{
		return defaultBranch;
	}

	/// <summary>
	/// Zero comes back unchanged. With two or more branches, positive values use branches[0] and
	/// negative ones use branches[1], and the value is rescaled by method_5 only if that branch is
	/// scaled, percent or scientific. Example: -5 with a percent second branch returns
	/// method_5(-5), while -5 with a single branch returns -5.
	/// </summary>
	internal double ScaleNumber(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		if (branches.Length >= 2)
		{
			IRecordFormatter format = ((!(value <= 0.0)) ? branches[0] : branches[1]);
			switch (format.GetMode())
			{
			case FormatPartKind.Scaled:
			case FormatPartKind.Percent:
			case FormatPartKind.Scientific:
				return ((NumberFormatBase)format).method_5(value);
			}
		}
		return value;
	}

	protected override void AppendChars(char[] chars, int start, int end)
	{
	}

	public override FormatResult FormatRecordAs(FormatArgs args, TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
		case TypeCode.Double:
			return FormatNumber(args, (double)value);
		case TypeCode.DateTime:
			return FormatDate(args, (DateTime)value);
		case TypeCode.String:
			// A string that DateMath.smethod_2 accepts is echoed as literal text; any other string
			// falls through to SelectBranch below.
			if (DateMath.smethod_2((string)value))
			{
				class949_0.method_0();
				class949_0.method_1(FormatPartKind.Literal, value.ToString());
				return class949_0;
			}
			break;
		case TypeCode.Int32:
			return FormatNumber(args, (int)value);
		}
		IRecordFormatter format = SelectBranch(args, typeCode, value);
		if (format != null)
		{
			// Only the three-branch-plus-default shape sends a literal branch through method_7
			// with true; in every other shape the branch formats itself.
			if (branches.Length == 3 && defaultBranch != null && format.GetMode() == FormatPartKind.Literal)
			{
				return ((ConditionalPartBase)format).method_7(args, typeCode, value, true);
			}
			return format.FormatRecordAs(args, typeCode, value);
		}
		return EmptyResult();
	}

	internal IRecordFormatter SelectNumberBranch(FormatArgs args, double value)
	{
		for (int i = 0; i < branches.Length; i++)
		{
			if (conditions[i].method_2(value))
			{
				return branches[i];
			}
		}
		return defaultBranch;
	}

	internal IRecordFormatter SelectDateBranch(FormatArgs args, DateTime date)
	{
		// Conditions are tested against the serial number from method_3, not against the DateTime
		// itself.
		double serial = (double)method_3(date);
		for (int i = 0; i < branches.Length; i++)
		{
			if (conditions[i].method_2(serial))
			{
				return branches[i];
			}
		}
		return defaultBranch;
	}

	internal IRecordFormatter SelectBranch(FormatArgs args, TypeCode typeCode, object value)
	{
		// Booleans and strings return defaultBranch when one exists, and test conditions with
		// method_3 only when it is null. Other non-numeric types always test conditions first and
		// then fall back to defaultBranch.
		switch (typeCode)
		{
		case TypeCode.Double:
			return SelectNumberBranch(args, (double)value);
		case TypeCode.DateTime:
			return SelectDateBranch(args, (DateTime)value);
		default:
		{
			for (int index = 0; index < branches.Length; index++)
			{
				if (conditions[index].method_3(typeCode, value, class938_0.method_2().method_6()))
				{
					return branches[index];
				}
			}
			break;
		}
		case TypeCode.Int32:
			return SelectNumberBranch(args, (int)value);
		case TypeCode.Boolean:
		case TypeCode.String:
			if (defaultBranch != null)
			{
				return defaultBranch;
			}
			for (int i = 0; i < branches.Length; i++)
			{
				if (conditions[i].method_3(typeCode, value, class938_0.method_2().method_6()))
				{
					return branches[i];
				}
			}
			break;
		}
		return defaultBranch;
	}

	private FormatResult FormatWith(IRecordFormatter format, FormatArgs args, TypeCode typeCode, object value)
	{
		if (format.GetMode() == FormatPartKind.Literal)
		{
			return ((ConditionalPartBase)format).method_7(args, typeCode, value, true);
		}
		return format.FormatRecordAs(args, typeCode, value);
	}

	private FormatResult FormatDate(FormatArgs args, DateTime date)
	{
		double serial = method_3(date);
		IRecordFormatter format = SelectNumberBranch(args, serial);
		if (format != null)
		{
			// Text2 branches are cast to DateFormatBase and get the original DateTime along with
			// its serial; all other kinds are formatted as a plain double.
			if (format.GetMode() == FormatPartKind.Text2)
			{
				return ((DateFormatBase)format).Format(args, date, serial, true);
			}
			return FormatWith(format, args, TypeCode.Double, serial);
		}
		return EmptyResult();
	}

	private FormatResult FormatNumber(FormatArgs args, double value)
	{
		for (int i = 0; i < branches.Length; i++)
		{
			if (conditions[i].method_2(value))
			{
				// A matched branch receives the absolute value, so -3 matching a branch is
				// formatted as 3; only defaultBranch gets the value with its sign.
				return FormatWith(branches[i], args, TypeCode.Double, (value >= 0.0) ? value : (0.0 - value));
			}
		}
		if (defaultBranch != null)
		{
			return FormatWith(defaultBranch, args, TypeCode.Double, value);
		}
		return EmptyResult();
	}

	/// <summary>
	/// Fills and returns the shared class949_0 object with an empty literal instead of creating a
	/// new result.
	/// </summary>
	private FormatResult EmptyResult()
	{
		class949_0.method_0();
		class949_0.method_1(FormatPartKind.Literal, "");
		return class949_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override FormatPartKind Kind()
	{
		return FormatPartKind.Conditional;
	}

	/// <summary>
	/// Passes the settings to every branch and to defaultBranch, if there is one.
	/// </summary>
	public override void ApplyToBranches(FormatSettings2 settings)
	{
		foreach (IRecordFormatter branch in branches)
		{
			branch.Configure(settings);
		}
		if (defaultBranch != null)
		{
			defaultBranch.Configure(settings);
		}
	}
}
