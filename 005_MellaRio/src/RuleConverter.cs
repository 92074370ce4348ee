/*
 * Formats a value through a list of conditional sections. Each converter is paired with the
 * condition at the same index, the first condition that matches wins, and _fallback covers the
 * rest. Numbers are tested directly, while dates are turned into a serial number through the base
 * class and tested on that. Empty and text results reuse the inherited gdp result object, which is
 * cleared with aeva and refilled each time.
 */
using System;

internal class RuleConverter : ValueFormatter
{
	/// <summary>
	/// Must be no longer than _conditions, because every lookup indexes both arrays with the same
	/// i.
	/// </summary>
	private SegmentNode[] _converters;

	private ConditionMatcher[] _conditions;

	private SegmentNode _fallback;

	internal RuleConverter(FormatContext2 context, SegmentNode[] converters, ConditionMatcher[] conditions, SegmentNode fallback) : base(context, "")
	{
		_converters = converters;
		_conditions = conditions;
		_fallback = fallback;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] format, int start, int end)
	{
	}

	internal ConditionMatcher[] Conditions()
	{
		return _conditions;
	}

	internal SegmentNode[] Converters()
	{
		return _converters;
	}

	internal SegmentNode Fallback()
	{
		return _fallback;
	}

	/// <summary>
	/// Picks the converter by sign, index 0 for positive and index 1 for negative, and applies jqi
	/// only to Number, Percent or Scientific sections; zero, and any list with fewer than two
	/// converters, leave the value unchanged.
	/// </summary>
	internal double __n5feceb66ffc86f38d952786c(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		if (_converters.Length < 2)
		{
			return value;
		}
		SegmentNode converter = value > 0.0 ? _converters[0] : _converters[1];
		switch (converter.__nf5ca38f748a1d6eaf726b8a4())
		{
			case ValueKind5.Number:
			case ValueKind5.Percent:
			case ValueKind5.Scientific:
				return ((DoubleConverter)converter).jqi(value);
			default:
				return value;
		}
	}

	public override ConversionResult __n5feceb66ffc86f38d952786c(ConvertContext context, TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
			// Numbers and dates are handled here. Strings that agca accepts become a General text
			// result. Other strings and all other type codes fall through to SelectByValue.
			case TypeCode.Int32:
				return FormatNumber(context, (double)(int)value);
			case TypeCode.Double:
				return FormatNumber(context, (double)value);
			case TypeCode.DateTime:
				return FormatDate(context, (DateTime)value);
			case TypeCode.String:
				if (StringHelper2.agca((string)value))
				{
					gdp.aeva();
					gdp.aevb(ValueKind5.General, value.ToString());
					return gdp;
				}
				break;
		}
		SegmentNode converter = SelectByValue(context, typeCode, value);
		if (converter == null)
		{
			return FormatEmpty();
		}
		// With exactly three sections plus a fallback, a General section is formatted through
		// NumberFormatSection.FormatValue with the final flag set, not through its own method.
		if (_converters.Length == 3 && _fallback != null && converter.__nf5ca38f748a1d6eaf726b8a4() == ValueKind5.General)
		{
			return ((NumberFormatSection)converter).FormatValue(context, typeCode, value, true);
		}
		return converter.__n5feceb66ffc86f38d952786c(context, typeCode, value);
	}

	internal SegmentNode SelectByDouble(ConvertContext context, double value)
	{
		for (int i = 0; i < _converters.Length; i++)
		{
			if (_conditions[i].gdk(value))
			{
				return _converters[i];
			}
		}
		return _fallback;
	}

	internal SegmentNode SelectByDate(ConvertContext context, DateTime value)
	{
		double serial = base.__n5feceb66ffc86f38d952786c(value);
		for (int i = 0; i < _converters.Length; i++)
		{
			if (_conditions[i].gdk(serial))
			{
				return _converters[i];
			}
		}
		return _fallback;
	}

	internal SegmentNode SelectByValue(ConvertContext context, TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
			case TypeCode.Boolean:
			case TypeCode.String:
				if (_fallback != null)
				{
					return _fallback;
				}
				break;
			case TypeCode.Int32:
				return SelectByDouble(context, (double)(int)value);
			case TypeCode.Double:
				return SelectByDouble(context, (double)value);
			case TypeCode.DateTime:
				return SelectByDate(context, (DateTime)value);
		}
		// Reached for Boolean or String values without a fallback and for all other type codes;
		// each condition is then tested against the raw value.
		for (int i = 0; i < _converters.Length; i++)
		{
			if (_conditions[i].gdk(typeCode, value, ApplicationHost.aevs().nym()))
			{
				return _converters[i];
			}
		}
		return _fallback;
	}

	private ConversionResult FormatWith(SegmentNode converter, ConvertContext context, TypeCode typeCode, object value)
	{
		if (converter.__nf5ca38f748a1d6eaf726b8a4() == ValueKind5.General)
		{
			return ((NumberFormatSection)converter).FormatValue(context, typeCode, value, true);
		}
		return converter.__n5feceb66ffc86f38d952786c(context, typeCode, value);
	}

	private ConversionResult FormatDate(ConvertContext context, DateTime value)
	{
		double serial = base.__n5feceb66ffc86f38d952786c(value);
		SegmentNode converter = SelectByDouble(context, serial);
		if (converter == null)
		{
			return FormatEmpty();
		}
		// A matching section that is not a date section formats the serial number as a Double.
		if (converter.__nf5ca38f748a1d6eaf726b8a4() != ValueKind5.DateTime)
		{
			return FormatWith(converter, context, TypeCode.Double, serial);
		}
		return ((CultureFormatterBase)converter).__n5feceb66ffc86f38d952786c(context, value, serial, true);
	}

	private ConversionResult FormatNumber(ConvertContext context, double value)
	{
		for (int i = 0; i < _converters.Length; i++)
		{
			if (_conditions[i].gdk(value))
			{
				// A matched condition receives the absolute value, so -3 is written as 3 and any
				// sign must come from the section; the fallback receives the value unchanged.
				return FormatWith(_converters[i], context, TypeCode.Double, value < 0.0 ? -value : value);
			}
		}
		if (_fallback == null)
		{
			return FormatEmpty();
		}
		return FormatWith(_fallback, context, TypeCode.Double, value);
	}

	private ConversionResult FormatEmpty()
	{
		// Clears the shared result and sets it to an empty General string, used whenever no
		// section applies.
		gdp.aeva();
		gdp.aevb(ValueKind5.General, "");
		return gdp;
	}

	public override ValueKind5 __nef2d127de37b942baad06145()
	{
		return ValueKind5.Conditional;
	}

	/// <summary>
	/// Sends the settings to every section and to the fallback when one exists.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(FormatSettings settings)
	{
		foreach (SegmentNode converter in _converters)
		{
			converter.__n6f4b6612125fb3a0daecd279(settings);
		}
		if (_fallback != null)
		{
			_fallback.__n6f4b6612125fb3a0daecd279(settings);
		}
	}
}
