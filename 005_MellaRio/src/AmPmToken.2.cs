/*
 * A format token for the AM/PM marker: scanning steps past the marker and stores its text,
 * rendering turns an OLE Automation date value into the culture's AM or PM designator, and a
 * static helper rewrites "tt" to "AM/PM" when the format holds a time token and the current
 * culture's short time pattern contains "tt".
 */
using System;
using System.Globalization;
using System.Threading;

internal class AmPmToken : FormatterBase
{
	private const string TimeDesignatorPattern = "tt";

	private const string AmPmPattern = "AM/PM";

	private const int HoursInHalfDay = 12;

	private const string AmText = "AM";

	private const string PmText = "PM";

	private static readonly int AmPmLength;

	public AmPmToken()
	{
	}

	/// <summary>
	/// Validates the index, then on a match stores the token text and returns the index just past
	/// it, which is startIndex plus five; otherwise startIndex comes back unchanged.
	/// </summary>
	public override int __n5feceb66ffc86f38d952786c(string format, int startIndex)
	{
		if (format == null)
		{
			throw new ArgumentNullException("");
		}
		int length = format.Length;
		if (length == 0)
		{
			throw new ArgumentException("", "");
		}
		if (startIndex < 0)
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		if (startIndex > length - 1)
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		if (string.Compare(format, startIndex, "", 0, AmPmLength, StringComparison.CurrentCultureIgnoreCase) == 0)
		{
			flb = "";
			startIndex += AmPmLength;
		}
		return startIndex;
	}

	public override string __n5feceb66ffc86f38d952786c(ref double value, bool flag, CultureInfo culture, FormatOptions options)
	{
		DateTime dateTime;
		// Values outside the range DateTime.FromOADate accepts are clamped to MaxValue or MinValue
		// instead of throwing.
		if (value > 2958465.99999999)
		{
			dateTime = DateTime.MaxValue;
		}
		else if (value < -657435.0)
		{
			dateTime = DateTime.MinValue;
		}
		else
		{
			dateTime = DateTime.FromOADate(value);
		}
		int hour = dateTime.Hour;
		// A fraction of 0.75 is 18:00, hour 18, so the PM designator is returned; midnight gives
		// hour 0 and AM.
		if (hour >= HoursInHalfDay)
		{
			return culture.DateTimeFormat.PMDesignator;
		}
		return culture.DateTimeFormat.AMDesignator;
	}

	public override string __n5feceb66ffc86f38d952786c(string format, bool flag)
	{
		throw new NotSupportedException();
	}

	internal static string ReplaceTimeDesignator(string format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(format);
		}
		CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		int afterValue = new DateTimeValueFormatter().__n5feceb66ffc86f38d952786c(format, 0);
		int afterMinute = new MinuteToken().__n5feceb66ffc86f38d952786c(format, afterValue);
		int afterDate = new DateFormatter().__n5feceb66ffc86f38d952786c(format, afterMinute);
		// A nonzero index from any of the three chained scanners counts as a time token.
		bool hasTimeToken = afterValue != 0 || afterMinute != 0 || afterDate != 0;
		if (!hasTimeToken)
		{
			return format;
		}
		if (!format.Contains(TimeDesignatorPattern))
		{
			return format;
		}
		if (!currentCulture.DateTimeFormat.ShortTimePattern.Contains(TimeDesignatorPattern))
		{
			return format;
		}
		return format.Replace(TimeDesignatorPattern, AmPmPattern);
	}

	internal override TokenKind2 __n5feceb66ffc86f38d952786c()
	{
		return TokenKind2.AmPm;
	}

	static AmPmToken()
	{
		AmPmLength = AmPmPattern.Length;
	}
}
