using System;

/// <summary>
/// The base of a number-format section's formatter (the version that takes a FormatContext2 and names the
/// kinds ValueKind3): it keeps the parse settings it was made with (<see cref="CultureProvider"/>: the
/// workbook's format source and title, the [Colour]/[$-locale] reader), hands the section's text to the
/// subclass's <see cref="Parse"/>, and gives each Format call a cleared result, still Pending, for the
/// subclass to write.
/// </summary>
internal abstract class CharScanner
{
	private readonly FormatContext cultureProvider;

	private readonly FormatResult buffer = new FormatResult();

	internal CharScanner(FormatContext context, string format)
	{
		cultureProvider = context;
		char[] chars = format.ToCharArray();
		Parse(chars, 0, chars.Length);
	}

	internal FormatContext CultureProvider
	{
		get { return cultureProvider; }
	}

	/// <summary>The section's spacing marks (FormatResult.EncodeSpacing codes); none by default.</summary>
	internal virtual int[] PartFlags
	{
		get { return null; }
	}

	public abstract ValueKind3 Kind { get; }

	public abstract void ApplySettings(FormatSettings settings);

	protected abstract void Parse(char[] format, int start, int end);

	public virtual FormatResult Format(FormatContext2 context, TypeCode typeCode, object value)
	{
		buffer.Reset();
		return buffer;
	}

	/// <summary>The date's serial number as the sheet stores it (days since 30 December 1899, time as the
	/// fraction).</summary>
	protected double ToSerialDate(DateTime value)
	{
		return value.ToOADate();
	}
}
