/// <summary>
/// Parses one number-format section: zero stays zero while other values go through MathHelper2.ztq,
/// the first aeus() character in the format is recorded in slot 1 of the position and count arrays,
/// and body parsing loops over aeus segments before telling the buffer how it ended.
/// </summary>
internal class FormatParser2 : FormatterBase
{
	internal FormatParser2(FormatContext2 context, string format) : base(context, format)
	{
	}

	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		return MathHelper2.ztq(value, FormatHelper.acml());
	}

	/// <summary>
	/// Only the first match is recorded, because the loop breaks; when none is found, both arrays
	/// keep their previous slot 1 values.
	/// </summary>
	protected override char[] __n5feceb66ffc86f38d952786c(char[] format, int[] positions, int[] counts)
	{
		for (int i = 0; i < format.Length; i++)
		{
			if (format[i] == aeus())
			{
				positions[1] = i;
				counts[1] = 1;
				break;
			}
		}
		return format;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] format, int start, int end, FormatBuffer buffer)
	{
		// Set to -1 before parsing, so a later acmm() value of 0 or more chooses the first azkf
		// branch, passing that value plus one.
		FormatHelper.acmj(-1);
		while (start < end)
		{
			// aeus must return a position greater than start, or this loop never ends.
			start = aeus(format, start, end, buffer);
		}
		if (FormatHelper.acmm() >= 0)
		{
			buffer.azkf(false, FormatHelper.acmm() + 1);
			return;
		}
		buffer.azkf(true, buffer.azkh().Length);
	}
}
