/*
 * Chooses one of several format sections for a value and formats the value with it. Sections are
 * tested in order, and the first whose matcher accepts the value wins; if none does, the fallback
 * is used, and if there is no fallback the result is empty General text. Int32 and Double values
 * go through FormatNumber. DateTime values are turned into a serial number by the base class,
 * matched on that number, and formatted as a date only when the chosen section is a Date node.
 * Other types go through SelectByValue.
 */
using System;

internal class ConditionalFormatter : ValueFormatter
{
	/// <summary>
	/// Sections tested in order: matchers[i] decides whether candidates[i] applies, so matchers
	/// needs at least as many entries as candidates.
	/// </summary>
	private BaseParser[] candidates;
	private spr2193[] matchers;
	/// <summary>
	/// Section used when no matcher accepts the value. It may be null, and then formatting yields
	/// an empty General result.
	/// </summary>
	private BaseParser fallback;

	internal ConditionalFormatter(FormatContext2 context, BaseParser[] candidates, spr2193[] matchers, BaseParser fallback) : base(context, "")
	{
		this.candidates = candidates;
		this.matchers = matchers;
		this.fallback = fallback;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int start, int end)
	{
	}

	internal spr2193[] Matchers()
	{
		return this.matchers;
	}

	internal BaseParser[] Candidates()
	{
		return this.candidates;
	}

	internal BaseParser Fallback()
	{
		return this.fallback;
	}

	/// <summary>
	/// Zero, and any format with fewer than two sections, return the value unchanged. Otherwise a
	/// positive value is rounded by the first section and a negative value by the second, but only
	/// when that section is Number, Percent or Scientific. For -2.5 with two sections,
	/// candidates[1] does the rounding.
	/// </summary>
	internal double RoundValue(double value)
	{
		if (value == 0d)
		{
			return 0d;
		}

		if (this.candidates.Length < 2)
		{
			return value;
		}

		BaseParser section;
		if (value > 0d)
		{
			section = this.candidates[0];
		}
		else
		{
			section = this.candidates[1];
		}

		switch (section.Kind())
		{
			case NodeKind2.Number:
			case NodeKind2.Percent:
			case NodeKind2.Scientific:
				return ((NumberFormatNode)section).igj(value);
		}

		return value;
	}

	public override FormatResult3 __n5feceb66ffc86f38d952786c(FormatOptions options, TypeCode typeCode, object value)
	{
		if (typeCode == TypeCode.Int32)
		{
			return this.FormatNumber(options, (double)(int)value);
		}

		switch (typeCode)
		{
			case TypeCode.Double:
				return this.FormatNumber(options, (double)value);
			case TypeCode.DateTime:
				return this.FormatDate(options, (DateTime)value);
			case TypeCode.String:
				// Strings accepted by DateConverter.aepy are written back verbatim as General
				// text, without testing any section.
				if (DateConverter.aepy((string)value))
				{
					buffer.adiy();
					buffer.adiz(NodeKind2.General, value.ToString());
					return buffer;
				}
				break;
		}

		// Only Boolean values, strings rejected by aepy and the remaining type codes get here,
		// because Int32, Double and DateTime returned above.
		BaseParser section = this.SelectByValue(options, typeCode, value);
		if (section == null)
		{
			return this.FormatEmpty();
		}

		// With exactly three sections and a fallback, a General section formats through
		// FormatValueCore with its flag set, which is what FormatWith does.
		if (this.candidates.Length == 3 && this.fallback != null && section.Kind() == NodeKind2.General)
		{
			return ((ExpressionTemplate)section).FormatValueCore(options, typeCode, value, true);
		}

		return section.__n5feceb66ffc86f38d952786c(options, typeCode, value);
	}

	internal BaseParser SelectByDouble(FormatOptions options, double value)
	{
		for (int index = 0; index < this.candidates.Length; index++)
		{
			if (this.matchers[index].evq(value))
			{
				return this.candidates[index];
			}
		}

		return this.fallback;
	}

	internal BaseParser SelectByDate(FormatOptions options, DateTime value)
	{
		double serial = base.__n5feceb66ffc86f38d952786c(value);
		for (int index = 0; index < this.candidates.Length; index++)
		{
			if (this.matchers[index].evq(serial))
			{
				return this.candidates[index];
			}
		}

		return this.fallback;
	}

	internal BaseParser SelectByValue(FormatOptions options, TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
			case TypeCode.Int32:
				return this.SelectByDouble(options, (double)(int)value);
			case TypeCode.Double:
				return this.SelectByDouble(options, (double)value);
			case TypeCode.DateTime:
				return this.SelectByDate(options, (DateTime)value);
			case TypeCode.Boolean:
			case TypeCode.String:
				// Boolean and String values skip the matchers whenever a fallback exists. Without
				// one, they fall through to the typed matcher test below.
				if (this.fallback != null)
				{
					return this.fallback;
				}
				break;
		}

		for (int index = 0; index < this.candidates.Length; index++)
		{
			if (this.matchers[index].evq(typeCode, value, context.adjq().mnw()))
			{
				return this.candidates[index];
			}
		}

		return this.fallback;
	}

	private FormatResult3 FormatWith(BaseParser section, FormatOptions options, TypeCode typeCode, object value)
	{
		if (section.Kind() == NodeKind2.General)
		{
			return ((ExpressionTemplate)section).FormatValueCore(options, typeCode, value, true);
		}

		return section.__n5feceb66ffc86f38d952786c(options, typeCode, value);
	}

	private FormatResult3 FormatDate(FormatOptions options, DateTime value)
	{
		double serial = base.__n5feceb66ffc86f38d952786c(value);
		BaseParser section = this.SelectByDouble(options, serial);
		if (section == null)
		{
			return this.FormatEmpty();
		}

		// A non-date section receives the serial number as a Double, so a numeric section can
		// render a date value.
		if (section.Kind() != NodeKind2.Date)
		{
			return this.FormatWith(section, options, TypeCode.Double, serial);
		}

		return ((TextNode)section).__n5feceb66ffc86f38d952786c(options, value, serial, true);
	}

	private FormatResult3 FormatNumber(FormatOptions options, double value)
	{
		for (int index = 0; index < this.candidates.Length; index++)
		{
			if (this.matchers[index].evq(value))
			{
				// The matched section gets the absolute value, so -5 formats as 5, while the
				// fallback below still receives the signed value.
				double magnitude;
				if (value < 0d)
				{
					magnitude = -value;
				}
				else
				{
					magnitude = value;
				}

				return this.FormatWith(this.candidates[index], options, TypeCode.Double, magnitude);
			}
		}

		if (this.fallback == null)
		{
			return this.FormatEmpty();
		}

		return this.FormatWith(this.fallback, options, TypeCode.Double, value);
	}

	private FormatResult3 FormatEmpty()
	{
		buffer.adiy();
		buffer.adiz(NodeKind2.General, "");
		return buffer;
	}

	public override NodeKind2 __nef2d127de37b942baad06145()
	{
		return NodeKind2.Conditional;
	}

	public override void __n5feceb66ffc86f38d952786c(INodeVisitor visitor)
	{
		// Visits each candidate in array order, then the fallback if one exists.
		foreach (BaseParser candidate in this.candidates)
		{
			candidate.Accept(visitor);
		}

		if (this.fallback != null)
		{
			this.fallback.Accept(visitor);
		}
	}
}
