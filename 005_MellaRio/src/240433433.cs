/*
 * Formats numbers and dates for format strings built from sections, returning text through shared
 * result objects. NumberFormatter scales values through helpers, records where one marker
 * character sits, and feeds characters to a sink until the range is consumed. CompositeConverter
 * keeps parallel arrays of section segments and matchers plus an optional default. It routes each
 * value by type code to the first section whose matcher accepts it, then hands formatting to that
 * segment. OffsetFormatter turns a serial day value into a whole count of days, hours, minutes or
 * seconds, padded with zeros.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Cryptography;
      
class NumberFormatter : FormatterBase2
{
    internal NumberFormatter(FormatContext2 context, string format) 
        : base(context, format)
	{
	}
	
	/// <summary>
	/// Zero returns at once without calling the scaling helper; any other value goes through
	/// MathHelper2.zso with the current Interop factor.
	/// </summary>
	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		if (value == 0)
		{
			return 0;
		}
		return MathHelper2.zso(value, Interop.aclj());
	}
	
	/// <summary>
	/// Records only the first character equal to aetq() into slot 1 of starts and lengths, with
	/// length 1, so both arrays need at least two entries; the character array itself comes back
	/// unchanged.
	/// </summary>
	protected override char[] __n5feceb66ffc86f38d952786c(char[] chars, int[] starts, int[] lengths)
	{
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] == aetq())
			{
				starts[1] = i;
				lengths[1] = 1;
				break;
			}
		}
		return chars;
	}
	
	protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end, CharSink sink)
	{
		// Clears the Interop position to -1 so a position left by an earlier call cannot leak into
		// this one; each aetq call must return a later start or the loop never ends.
		Interop.aclh(-1);
		while (start < end)
		{
			start = aetq(chars, start, end, sink);
		}
		// A position of zero or more set during the loop finishes the sink at that position plus
		// one; otherwise the sink's whole current length is used.
		if (Interop.aclk() >= 0)
		{
			sink.azis(false, Interop.aclk() + 1);
		}
		else
		{
			sink.azis(true, sink.aziu().Length);
		}
	}
}
      
partial class CompositeConverter : CharComparer
{
	/// <summary>
	/// Matchers are read at the same index as converters for every i below converters.Length, so
	/// the matcher array must be at least that long.
	/// </summary>
	internal CompositeConverter(FormatContext2 context, ElementSegment[] converters, ConverterMatcher[] matchers, ElementSegment defaultConverter) 
        : base(context, "")
	{
		ajgb = converters;
		ajgc = matchers;
		ajgd = defaultConverter;
	}
	
	protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
	{
	}
    [System.Runtime.CompilerServices.SpecialName]
    internal ConverterMatcher[] GetMatchers()
    {
        return ajgc;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ElementSegment[] GetConverters()
    {
        return ajgb;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ElementSegment FindConverter()
    {
        return ajgd;
    }
    /// <summary>
    /// Zero and formats with fewer than two sections pass through unchanged; positive values use
    /// section 0 and negative values use section 1, and only Number, Percent and Scientific
    /// sections rescale.
    /// </summary>
    internal double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0d)
        {
            return 0d;
        }
        if (ajgb.Length < 2)
        {
            return value;
        }
        ElementSegment segment = value > 0d ? ajgb[0] : ajgb[1];
        switch (segment.__nf5ca38f748a1d6eaf726b8a4())
        {
            case ConverterKind.Number:
            case ConverterKind.Percent:
            case ConverterKind.Scientific:
                return ((DoubleConverter)segment).jpl(value);
        }
        return value;
    }
    public override ConversionResult __n5feceb66ffc86f38d952786c(ConversionContext context, System.TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
			// Int32 and Double share the numeric path, so an int 5 is handled as 5.0.
			case System.TypeCode.Int32:
				return FormatNumber(context, (double)(int)value);
			case System.TypeCode.Double:
				return FormatNumber(context, (double)value);
			case System.TypeCode.DateTime:
				return FormatDate(context, (DateTime)value);
			case System.TypeCode.String:
				if (StringHelper.agay((string)value))
				{
					// The same gco object is reset and refilled on each such call rather than a
					// new result being made.
					gco.aety();
					gco.aetz(ConverterKind.Text, value.ToString());
					return gco;
				}
				break;
		}
		ElementSegment segment = FindConverter(context, typeCode, value);
		if (segment == null)
		{
			return EmptyResult();
		}
		// With exactly three sections and a default, a Text section is called through FormatTyped
		// with the flag set, as FormatWith does.
		if (ajgb.Length == 3 && ajgd != null && segment.__nf5ca38f748a1d6eaf726b8a4() == ConverterKind.Text)
		{
			return ((FormatTemplate)segment).FormatTyped(context, typeCode, value, true);
		}
		return segment.__n5feceb66ffc86f38d952786c(context, typeCode, value);
	}
	
	internal ElementSegment FindConverter(ConversionContext context, double value)
	{
		// Sections are tested in order and the first match wins, so section order decides which
		// one handles overlapping values.
		for (int i = 0; i < ajgb.Length; i++)
		{
			if (ajgc[i].gcj(value))
			{
				return ajgb[i];
			}
		}
		return ajgd;
	}
	
	internal ElementSegment FindConverter(ConversionContext context, DateTime value)
	{
		// The date is first converted to its serial number, so matchers compare dates as numbers.
		double d = base.__n5feceb66ffc86f38d952786c(value);
		for (int i = 0; i < ajgb.Length; i++)
		{
			if (ajgc[i].gcj(d))
			{
				return ajgb[i];
			}
		}
		return ajgd;
	}
	
	internal ElementSegment FindConverter(ConversionContext context, System.TypeCode typeCode, object value)
	{
		switch (typeCode)
		{
			case System.TypeCode.Int32:
				return FindConverter(context, (double)(int)value);
			case System.TypeCode.Double:
				return FindConverter(context, (double)value);
			case System.TypeCode.DateTime:
				return FindConverter(context, (DateTime)value);
			case System.TypeCode.Boolean:
			case System.TypeCode.String:
				// Booleans and strings go straight to the default when there is one; without it
				// they fall through to the typed matcher loop.
				if (ajgd != null)
				{
					return ajgd;
				}
				break;
		}
		for (int i = 0; i < ajgb.Length; i++)
		{
			if (ajgc[i].gcj(typeCode, value, ApplicationHost.aeuq().nxn()))
			{
				return ajgb[i];
			}
		}
		return ajgd;
	}
	
	private ConversionResult FormatWith(ElementSegment segment, ConversionContext context, System.TypeCode typeCode, object value)
	{
		if (segment.__nf5ca38f748a1d6eaf726b8a4() == ConverterKind.Text)
		{
			return ((FormatTemplate)segment).FormatTyped(context, typeCode, value, true);
		}
		return segment.__n5feceb66ffc86f38d952786c(context, typeCode, value);
	}
	
	private ConversionResult FormatDate(ConversionContext context, DateTime value)
	{
		double d = base.__n5feceb66ffc86f38d952786c(value);
		ElementSegment segment = FindConverter(context, d);
		if (segment == null)
		{
			return EmptyResult();
		}
		if (segment.__nf5ca38f748a1d6eaf726b8a4() != ConverterKind.Date)
		{
			// A non-date section reached by a date formats the serial number as a Double.
			return FormatWith(segment, context, System.TypeCode.Double, (object)d);
		}
		return ((DateFormatPart)segment).__n5feceb66ffc86f38d952786c(context, value, d, true);
	}
	
	private ConversionResult FormatNumber(ConversionContext context, double value)
	{
		for (int i = 0; i < ajgb.Length; i++)
		{
			if (ajgc[i].gcj(value))
			{
				// A matched section gets the absolute value, so -3 matching section 1 is formatted
				// as 3; the default below keeps the sign.
				return FormatWith(ajgb[i], context, System.TypeCode.Double, (object)(value < 0d ? -value : value));
			}
		}
		if (ajgd == null)
		{
			return EmptyResult();
		}
		return FormatWith(ajgd, context, System.TypeCode.Double, (object)value);
	}
	
	private ConversionResult EmptyResult()
	{
		gco.aety();
		gco.aetz(ConverterKind.Text, "");
		return gco;
	}
	[System.Runtime.CompilerServices.SpecialName]	public override ConverterKind __nef2d127de37b942baad06145()
	{
		return ConverterKind.Composite;
	}
	
	public override void __n5feceb66ffc86f38d952786c(ConverterVisitor visitor)
	{
		// Visits every section in order, then the default last if present.
		foreach (ElementSegment segment in ajgb)
		{
			segment.__n6f4b6612125fb3a0daecd279(visitor);
		}
		if (ajgd != null)
		{
			ajgd.__n6f4b6612125fb3a0daecd279(visitor);
		}
	}
}
      
partial class OffsetFormatter : FormatterBase
{
	internal OffsetFormatter(FormatContext2 context, string format, string text, int unit, int minDigits) 
        : base(context, format, text)
	{
		ajgj = minDigits;
		// Units per day: 0 gives hours (24), 1 minutes (1440), 2 seconds (86400), anything else
		// whole days.
		switch (unit)
		{
			case 1:
				ajgi = 1440;
				break;
			case 0:
				ajgi = 24;
				break;
			case 2:
				ajgi = 86400;
				break;
			default:
				ajgi = 1;
				break;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]	public override bool IsFixedOffset()
	{
		return true;
	}
	[System.Runtime.CompilerServices.SpecialName]	public override bool __n5feceb66ffc86f38d952786c()
	{
		return false;
	}
	
	protected override void __n5feceb66ffc86f38d952786c(ConversionContext context, DateTime date, double serial, StringBuilder builder)
	{
		int count;
		// Only the seconds unit exceeds 72000; it rounds half away from zero, so -0.5 seconds
		// becomes -1.
		if (ajgi > 72000d)
		{
			if (serial < 0d)
			{
				count = (int)(serial * ajgi - 0.5d);
			}
			else
			{
				count = (int)(serial * ajgi + 0.5d);
			}
		}
		else
		{
			// Other units round the serial to the millisecond first, then truncate: 1.5 days in
			// hours is 1.5 * 24 = 36.
			count = (int)(Math.Round(serial * 86400000d, 0) / 86400000d * ajgi);
		}
		string digits = Math.Abs(count).ToString();
		// The sign goes before the padding, so -5 with three minimum digits prints -005.
		if (count < 0)
		{
			builder.Append('-');
		}
		for (int length = digits.Length; length < ajgj; length++)
		{
			builder.Append('0');
		}
		builder.Append(digits);
	}
}
