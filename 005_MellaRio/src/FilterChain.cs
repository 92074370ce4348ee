/*
 * Formats a value through a conditional chain: handlers are tried in order against a parallel
 * array of matchers, and a default handler is used when none match. The public Format sends ints,
 * doubles and dates through numeric matching. Strings that are error text are echoed back as plain
 * text. Other types pick their handler through SelectHandler by type code. Empty and error results
 * reset and return the same shared resultPart, so each such call overwrites the last one.
 */
using System;

internal class FilterChain : HandlerBase
{
	/// <summary>
	/// Handlers and filters are indexed together, since every loop reads filters[i] for each
	/// handler index; filters must therefore be at least as long as handlers. defaultHandler may be
	/// null.
	/// </summary>
	internal FilterChain(FormatContext context, Handler[] handlers, Matcher[] filters, Handler defaultHandler) : base(context, string.Empty)
	{
		this.handlers = handlers;
		this.filters = filters;
		this.defaultHandler = defaultHandler;
	}

	/// <summary>
	/// Does nothing, because the chain works from handlers that were already parsed and passed to
	/// the constructor.
	/// </summary>
	protected override void Parse(char[] chars, int start, int length)
	{
	}

	internal Matcher[] Filters
	{
		get
		{
			return this.filters;
		}
	}

	internal Handler[] Handlers
	{
		get
		{
			return this.handlers;
		}
	}

	internal Handler DefaultHandler
	{
		get
		{
			return this.defaultHandler;
		}
	}

	/// <summary>
	/// Zero is returned unchanged, and fewer than two handlers also leaves the value as it is.
	/// Otherwise positives use handlers[0] and negatives use handlers[1]. Only number, fraction or
	/// scientific handlers change the value.
	/// </summary>
	internal double AdjustValue(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		if (this.handlers.Length < 2)
		{
			return value;
		}
		Handler handler = value > 0.0 ? this.handlers[0] : this.handlers[1];
		PartKind kind = handler.GetKind();
		if (kind == PartKind.Number || kind == PartKind.Fraction || kind == PartKind.Scientific)
		{
			return ((Accumulator)handler).Adjust(value);
		}
		return value;
	}

	public override FormatPart Format(ExportOptions options, TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
		case TypeCode.Int32:
			return this.Format(options, (double)(int)value);
		case TypeCode.Double:
			return this.Format(options, (double)value);
		case TypeCode.DateTime:
			return this.Format(options, (DateTime)value);
		case TypeCode.String:
			if (ExcelValueHelper.IsErrorText((string)value))
			{
				this.resultPart.Reset();
				this.resultPart.Set(PartKind.Text, value.ToString());
				return this.resultPart;
			}
			break;
		}
		Handler handler = this.SelectHandler(options, typeCode, value);
		if (handler == null)
		{
			return this.FormatEmpty();
		}
		// With three sections and a default, a text handler gets the extra true flag, the same
		// call FormatWith makes.
		if (this.handlers.Length == 3 && this.defaultHandler != null && handler.GetKind() == PartKind.Text)
		{
			return ((ExtendedHandler)handler).Format(options, typeCode, value, true);
		}
		return handler.Format(options, typeCode, value);
	}

	/// <summary>
	/// The first matching filter wins. With no match, defaultHandler is returned, which may be
	/// null.
	/// </summary>
	internal Handler SelectHandler(ExportOptions options, double value)
	{
		for (int i = 0; i < this.handlers.Length; i++)
		{
			if (this.filters[i].IsMatch(value))
			{
				return this.handlers[i];
			}
		}
		return this.defaultHandler;
	}

	internal Handler SelectHandler(ExportOptions options, DateTime date)
	{
		// Dates are matched by their serial number, not by the DateTime itself.
		double serial = base.ToSerial(date);
		for (int i = 0; i < this.handlers.Length; i++)
		{
			if (this.filters[i].IsMatch(serial))
			{
				return this.handlers[i];
			}
		}
		return this.defaultHandler;
	}

	internal Handler SelectHandler(ExportOptions options, TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
		// Booleans and strings go straight to the default handler when one exists. Without one,
		// they fall to the loop below, which matches by type under the current culture.
		case TypeCode.Boolean:
		case TypeCode.String:
			if (this.defaultHandler != null)
			{
				return this.defaultHandler;
			}
			break;
		case TypeCode.Int32:
			return this.SelectHandler(options, (double)(int)value);
		case TypeCode.Double:
			return this.SelectHandler(options, (double)value);
		case TypeCode.DateTime:
			return this.SelectHandler(options, (DateTime)value);
		}
		for (int i = 0; i < this.handlers.Length; i++)
		{
			if (this.filters[i].IsMatch(typeCode, value, CultureLocator.GetCurrent().GetCulture()))
			{
				return this.handlers[i];
			}
		}
		return this.defaultHandler;
	}

	private FormatPart FormatWith(Handler handler, ExportOptions options, TypeCode typeCode, object value)
	{
		if (handler.GetKind() == PartKind.Text)
		{
			return ((ExtendedHandler)handler).Format(options, typeCode, value, true);
		}
		return handler.Format(options, typeCode, value);
	}

	private FormatPart Format(ExportOptions options, DateTime date)
	{
		double serial = base.ToSerial(date);
		Handler handler = this.SelectHandler(options, serial);
		if (handler == null)
		{
			return this.FormatEmpty();
		}
		// A section that is not a date formats the serial as a plain double.
		if (handler.GetKind() != PartKind.Date)
		{
			return this.FormatWith(handler, options, TypeCode.Double, serial);
		}
		return ((DateHandler)handler).Format(options, date, serial, true);
	}

	private FormatPart Format(ExportOptions options, double value)
	{
		for (int i = 0; i < this.handlers.Length; i++)
		{
			if (this.filters[i].IsMatch(value))
			{
				object absoluteValue;
				// The sign is dropped for matched sections, so -5 is formatted as 5. The default
				// handler below still receives the signed value.
				if (value < 0.0)
				{
					absoluteValue = -value;
				}
				else
				{
					absoluteValue = value;
				}
				return this.FormatWith(this.handlers[i], options, TypeCode.Double, absoluteValue);
			}
		}
		if (this.defaultHandler != null)
		{
			return this.FormatWith(this.defaultHandler, options, TypeCode.Double, value);
		}
		return this.FormatEmpty();
	}

	/// <summary>
	/// Returns empty text when no handler applies.
	/// </summary>
	private FormatPart FormatEmpty()
	{
		this.resultPart.Reset();
		this.resultPart.Set(PartKind.Text, string.Empty);
		return this.resultPart;
	}

	public override PartKind Kind
	{
		get
		{
			return PartKind.Conditional;
		}
	}

	/// <summary>
	/// Culture settings reach every section handler and the default handler, if there is one.
	/// </summary>
	public override void UpdateCulture(CultureSettings settings)
	{
		Handler[] array = this.handlers;
		int i = 0;
		while (i < array.Length)
		{
			Handler handler = array[i];
			handler.ApplyCulture(settings);
			i++;
		}
		if (this.defaultHandler != null)
		{
			this.defaultHandler.ApplyCulture(settings);
		}
	}

	private readonly Handler[] handlers;

	private readonly Matcher[] filters;

	private readonly Handler defaultHandler;
}
