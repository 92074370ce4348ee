/// <summary>
/// Chooses one of several format converters for a value and hands formatting to it. Converters and
/// matchers are parallel arrays, and the lowest index whose matcher accepts the value wins; if none
/// accepts, the fallback is used. Numbers and dates are matched by their numeric value, while other
/// type codes go through a type-aware matcher overload. If nothing matches and there is no
/// fallback, formatting returns empty Text in Result.
/// </summary>
internal class ValueMapper : TokenParserBase
{
	/// <summary>
	/// Each lookup indexes matchers with a converter's index, so matchers needs at least as many
	/// entries as converters.
	/// </summary>
	private CellFormat14[] converters;

	private Matcher[] matchers;

	/// <summary>
	/// May be null, in which case selection returns null and formatting returns empty Text.
	/// </summary>
	private CellFormat14 fallback;

	[System.Runtime.CompilerServices.SpecialName]
	internal Matcher[] MatcherList()
	{
		return matchers;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellFormat14[] ConverterList()
	{
		return converters;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellFormat14 FallbackConverter()
	{
		return fallback;
	}

	internal ValueMapper(FormatContext context, CellFormat14[] converterList, Matcher[] matcherList, CellFormat14 fallbackConverter)
		: base(context, "")
	{
		converters = converterList;
		matchers = matcherList;
		fallback = fallbackConverter;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int start, int length)
	{
	}

	/// <summary>
	/// Zero returns 0 before any converter is checked. With two or more converters, a positive
	/// value uses the first and a negative one the second, and only Number, Percent or Scientific
	/// kinds pass the value through jxu. In every other case the value comes back unchanged.
	/// </summary>
	internal double __n5feceb66ffc86f38d952786c(double value)
	{
		if (0.0 == value)
		{
			return 0.0;
		}
		if (converters.Length >= 2)
		{
			CellFormat14 result = ((value > 0.0) ? converters[0] : converters[1]);
			ValueKind2 kind = result.GetValueType();
			if (kind == ValueKind2.Number || kind == ValueKind2.Percent || kind == ValueKind2.Scientific)
			{
				return ((FormatSection)(object)result).jxu(value);
			}
		}
		return value;
	}

	public override FormatResult2 __n5feceb66ffc86f38d952786c(ValueContext context, System.TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
		case System.TypeCode.Int32:
			return FormatNumber(context, (double)(int)value);
		case System.TypeCode.Double:
			return FormatNumber(context, (double)value);
		case System.TypeCode.DateTime:
			return FormatDate(context, (System.DateTime)value);
		case System.TypeCode.String:
			// A string that DateConversion.IsBuiltInFormat accepts is returned as Text as it
			// stands; other strings go on to selection below.
			if (DateConversion.IsBuiltInFormat((string)value))
			{
				Result.afvh();
				Result.afvi(ValueKind2.Text, value.ToString());
				return Result;
			}
			break;
		}
		// Only Boolean, other strings and the remaining type codes reach this point, because
		// Int32, Double and DateTime have already returned.
		CellFormat14 converter = SelectByValue(context, typeCode, value);
		if (converter == null)
		{
			return NoMatchResult();
		}
		// Only with exactly three converters and a fallback is a Text converter sent through the
		// CompositeExpression overload with the flag set; otherwise its own overload is used.
		if (converters.Length == 3 && fallback != null && converter.GetValueType() == ValueKind2.Text)
		{
			return ((CompositeExpression)(object)converter).__n5feceb66ffc86f38d952786c(context, typeCode, value, true);
		}
		return converter.__n5feceb66ffc86f38d952786c(context, typeCode, value);
	}

	internal CellFormat14 SelectByNumber(ValueContext context, double value)
	{
		for (int i = 0; i < converters.Length; i++)
		{
			if (matchers[i].geo(value))
			{
				return converters[i];
			}
		}
		return fallback;
	}

	internal CellFormat14 SelectByDate(ValueContext context, System.DateTime value)
	{
		// Dates are matched by the number the base-class overload derives from them, so the
		// matchers compare that number and not the DateTime.
		double number = base.__n5feceb66ffc86f38d952786c(value);
		for (int i = 0; i < converters.Length; i++)
		{
			if (matchers[i].geo(number))
			{
				return converters[i];
			}
		}
		return fallback;
	}

	internal CellFormat14 SelectByValue(ValueContext context, System.TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
		case System.TypeCode.Int32:
			return SelectByNumber(context, (double)(int)value);
		case System.TypeCode.Double:
			return SelectByNumber(context, (double)value);
		case System.TypeCode.DateTime:
			return SelectByDate(context, (System.DateTime)value);
		case System.TypeCode.Boolean:
		case System.TypeCode.String:
			// Boolean and String go straight to the fallback when there is one; without one they
			// are tested against the matchers below.
			if (fallback != null)
			{
				return fallback;
			}
			break;
		}
		for (int i = 0; i < converters.Length; i++)
		{
			if (matchers[i].geo(typeCode, value, Workbook.afvy().ohd()))
			{
				return converters[i];
			}
		}
		return fallback;
	}

	private FormatResult2 FormatWith(CellFormat14 converter, ValueContext context, System.TypeCode typeCode, object value)
	{
		// A Text converter must also be a CompositeExpression for this cast to succeed.
		if (converter.GetValueType() == ValueKind2.Text)
		{
			return ((CompositeExpression)(object)converter).__n5feceb66ffc86f38d952786c(context, typeCode, value, true);
		}
		return converter.__n5feceb66ffc86f38d952786c(context, typeCode, value);
	}

	private FormatResult2 FormatDate(ValueContext context, System.DateTime value)
	{
		double num = base.__n5feceb66ffc86f38d952786c(value);
		CellFormat14 converter = SelectByNumber(context, num);
		if (converter != null)
		{
			// A Date converter gets the original DateTime together with its number; any other kind
			// formats only the number, as a Double.
			if (converter.GetValueType() == ValueKind2.Date)
			{
				return ((DateExpression)(object)converter).__n5feceb66ffc86f38d952786c(context, value, num, true);
			}
			return FormatWith(converter, context, System.TypeCode.Double, num);
		}
		return NoMatchResult();
	}

	private FormatResult2 FormatNumber(ValueContext context, double value)
	{
		for (int i = 0; i < converters.Length; i++)
		{
			if (matchers[i].geo(value))
			{
				// A matched converter gets the magnitude, so -3 is passed as 3, but the fallback
				// below gets the signed value.
				double magnitude = ((value >= 0.0) ? value : (-value));
				return FormatWith(converters[i], context, System.TypeCode.Double, magnitude);
			}
		}
		if (fallback != null)
		{
			return FormatWith(fallback, context, System.TypeCode.Double, value);
		}
		return NoMatchResult();
	}

	private FormatResult2 NoMatchResult()
	{
		// afvh is called before afvi, as in the string branch, and here Result is filled with
		// empty Text.
		Result.afvh();
		Result.afvi(ValueKind2.Text, "");
		return Result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind2 __nef2d127de37b942baad06145()
	{
		return ValueKind2.Conditional;
	}

	public override void __n5feceb66ffc86f38d952786c(FormatVisitor visitor)
	{
		// Visits the converters in array order and then the fallback, if there is one.
		CellFormat14[] array = converters;
		for (int i = 0; i < array.Length; i++)
		{
			CellFormat14 converter = array[i];
			converter.Visit(visitor);
		}
		if (fallback != null)
		{
			fallback.Visit(visitor);
		}
	}
}
