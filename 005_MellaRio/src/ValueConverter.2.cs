/// <summary>
/// Picks one of several format items for a value by testing parallel predicates in order, falls
/// back to a default item when none matches, and formats the value with the chosen item. Format
/// dispatches on the type code. Int32 and Double go through FormatNumber. DateTime is matched by
/// its serial number. Plain-text strings skip selection altogether. predicates[i] guards items[i],
/// so predicates needs at least as many entries as items. The plain-text and empty paths clear and
/// refill the shared Output buffer, so the next such call overwrites a returned result.
/// </summary>
internal class ValueConverter : CharSequenceComparer {
	private FormatItem[] items;
	private ValuePredicate[] predicates;
	private FormatItem fallback;

	internal ValueConverter(FormatContext context, FormatItem[] candidates, ValuePredicate[] conditions, FormatItem defaultItem) : base(context, "")
	{
		this.items = candidates;
		this.predicates = conditions;
		this.fallback = defaultItem;
	}
	protected override void Tokenize(char[] chars, int start, int length)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ValuePredicate[] Predicates()
	{
		return this.predicates;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal FormatItem[] Candidates()
	{
		return this.items;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal FormatItem Fallback()
	{
		return this.fallback;
	}
	/// <summary>
	/// Returns the value as scaled by the item chosen by its sign. Zero comes back unchanged, and
	/// with fewer than two items no scaling happens. A positive value uses items[0] and a negative
	/// value uses items[1]; the predicates play no part here.
	/// </summary>
	internal double AdjustForSection(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		if (this.items.Length < 2)
		{
			return value;
		}
		FormatItem item = value > 0.0 ? this.items[0] : this.items[1];
		switch (item.Kind())
		{
		case TokenKind.Number:
		case TokenKind.Percent:
		case TokenKind.Exponent:
			// Only number, percent and exponent items scale the value; every other kind passes it
			// through as it is.
			return ((FormatSection)item).Scale(value);
		default:
			return value;
		}
	}
	public override FormatOutput Format(ConvertContext context, System.TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
		case System.TypeCode.Int32:
			return this.FormatNumber(context, (double)((int)value));
		case System.TypeCode.Double:
			return this.FormatNumber(context, (double)value);
		case System.TypeCode.DateTime:
			return this.FormatDate(context, (System.DateTime)value);
		case System.TypeCode.String:
			// A plain-text string becomes a single Text token without consulting any predicate.
			// Other strings fall through to SelectForValue.
			if (TextHelper.IsPlainText((string)value))
			{
				Output.Clear();
				Output.Append(TokenKind.Text, value.ToString());
				return Output;
			}
			break;
		}
		FormatItem item = this.SelectForValue(context, typeCode, value);
		if (item == null)
		{
			return this.EmptyOutput();
		}
		// A Text item gets FormatTypedValue with true only when there are exactly three items and
		// a fallback is set. Every other combination uses the item's own Format.
		if (this.items.Length != 3 || this.fallback == null || item.Kind() != TokenKind.Text)
		{
			return item.Format(context, typeCode, value);
		}
		return ((SegmentFormatter)item).FormatTypedValue(context, typeCode, value, true);
	}
	internal FormatItem SelectForDouble(ConvertContext context, double value)
	{
		// The first matching predicate wins, so the order of the items sets their priority.
		for (int i = 0; i < this.items.Length; i++)
		{
			if (this.predicates[i].Matches(value))
			{
				return this.items[i];
			}
		}
		return this.fallback;
	}
	internal FormatItem SelectForDateTime(ConvertContext context, System.DateTime value)
	{
		// The serial number from the base is the same number FormatDate hands on to items that are
		// not Date items.
		double number = base.ToSerialNumber(value);
		for (int i = 0; i < this.items.Length; i++)
		{
			if (this.predicates[i].Matches(number))
			{
				return this.items[i];
			}
		}
		return this.fallback;
	}
	internal FormatItem SelectForValue(ConvertContext context, System.TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
		case System.TypeCode.Boolean:
		case System.TypeCode.String:
			// For Boolean and String, a fallback that is set is returned before any predicate is
			// tried. The predicate loop runs only when the fallback is null, so with no match it
			// returns null.
			if (this.fallback != null)
			{
				return this.fallback;
			}
			for (int i = 0; i < this.items.Length; i++)
			{
				if (this.predicates[i].Matches(typeCode, value, CharBuffers.Current().Options()))
				{
					return this.items[i];
				}
			}
			return this.fallback;
		case System.TypeCode.Int32:
			return this.SelectForDouble(context, (double)((int)value));
		case System.TypeCode.Double:
			return this.SelectForDouble(context, (double)value);
		case System.TypeCode.DateTime:
			return this.SelectForDateTime(context, (System.DateTime)value);
		}
		// Other type codes use the typed predicate overload with the current options from
		// CharBuffers.
		for (int i = 0; i < this.items.Length; i++)
		{
			if (this.predicates[i].Matches(typeCode, value, CharBuffers.Current().Options()))
			{
				return this.items[i];
			}
		}
		return this.fallback;
	}
	private FormatOutput FormatWith(FormatItem item, ConvertContext context, System.TypeCode typeCode, object value)
	{
		if (item.Kind() != TokenKind.Text)
		{
			return item.Format(context, typeCode, value);
		}
		return ((SegmentFormatter)item).FormatTypedValue(context, typeCode, value, true);
	}
	/// <summary>
	/// A Date item receives both the DateTime and its serial number. Every other kind sees only the
	/// number, typed as Double.
	/// </summary>
	private FormatOutput FormatDate(ConvertContext context, System.DateTime value)
	{
		double number = base.ToSerialNumber(value);
		FormatItem item = this.SelectForDouble(context, number);
		if (item == null)
		{
			return this.EmptyOutput();
		}
		if (item.Kind() != TokenKind.Date)
		{
			return this.FormatWith(item, context, System.TypeCode.Double, number);
		}
		return ((CultureFormatBase)item).FormatDateTime(context, value, number, true);
	}
	private FormatOutput FormatNumber(ConvertContext context, double value)
	{
		for (int i = 0; i < this.items.Length; i++)
		{
			if (this.predicates[i].Matches(value))
			{
				FormatItem item = this.items[i];
				// A matched item formats the absolute value, so -2.5 is passed as 2.5. The
				// fallback below receives the signed value.
				double magnitude = value;
				if (value < 0.0)
				{
					magnitude = -value;
				}
				return this.FormatWith(item, context, System.TypeCode.Double, magnitude);
			}
		}
		// When nothing matches and there is no fallback, the result is a single empty Text token
		// rather than null.
		if (this.fallback == null)
		{
			return this.EmptyOutput();
		}
		return this.FormatWith(this.fallback, context, System.TypeCode.Double, value);
	}
	private FormatOutput EmptyOutput()
	{
		Output.Clear();
		Output.Append(TokenKind.Text, "");
		return Output;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override TokenKind ItemKind()
	{
		return TokenKind.Conditional;
	}
	public override void OnAccept(ExpressionVisitor visitor)
	{
		// Visits every candidate in order, then the fallback if one is set.
		FormatItem[] array = this.items;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].Accept(visitor);
		}
		if (this.fallback != null)
		{
			this.fallback.Accept(visitor);
		}
	}
}
