/*
 * Turns a scientific-notation pattern into a .NET numeric format string (aytq) and formats doubles
 * with it, using the provider aytp from a FormatContext. While the pattern is parsed, aytr tracks
 * where the decimal point and the 'E' fall. When at least two characters precede the point, values
 * with small exponents use an alternate string, aytt. When NumericLimits.abyt() is non-negative
 * and the result lacks the ayts text, that text is inserted before the 'E' or appended.
 */
using System;
using System.Text;

internal partial class ScientificNumberFormatter : NumberFormatterBase
{
	internal ScientificNumberFormatter(FormatBase format, string pattern)
		: base(format, pattern)
	{
		ApplyContext(FormatSource.aehy());
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
	{
		StringBuilder stringBuilder = new StringBuilder(end - start + 1);
		aytr = -1;
		jfs(chars, start, end, stringBuilder);
		aytq = stringBuilder.ToString();
		if (aytr > 1)
		{
			if (NumericLimits.abyt() > -1)
			{
				aytt = "0." + aytq.Substring(aytq.IndexOf('.'));
				return;
			}
			aytt = "0" + aytq.Substring(aytq.IndexOf('E'));
		}
	}

	protected override int __n5feceb66ffc86f38d952786c(char[] chars, int position, int end, StringBuilder builder)
	{
		char c = chars[position];
		if (c == '.')
		{
			if (aytr == -1)
			{
				// A point seen before any 'E' is stored as -(position) - 2, so a point at position
				// 1 gives -3. This keeps it apart from -1 and from the non-negative position of an
				// 'E'.
				aytr = -builder.Length - 2;
			}
			return base.__n5feceb66ffc86f38d952786c(chars, position, end, builder);
		}
		if (c == 'E' || c == 'e')
		{
			if (aytr >= 0)
			{
				return base.__n5feceb66ffc86f38d952786c(chars, position, end, builder);
			}
			if (aytr != -1)
			{
				// This decodes the stored point position, turning -3 back into 1, so aytr ends up
				// as the count of characters before the point.
				aytr = -aytr - 2;
			}
			else
			{
				aytr = builder.Length;
			}
			// Only the 'E' itself is consumed here, and any later 'E' goes to the base parser.
			builder.Append('E');
			position++;
			return position;
		}
		return base.__n5feceb66ffc86f38d952786c(chars, position, end, builder);
	}

	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		return NumericUtil.zgr(value, NumericLimits.abys());
	}

	internal override void __n5feceb66ffc86f38d952786c(FormatContext2 context, double value, FormatResult7 result)
	{
		string text = null;
		if (aytr > 1 && value != 0.0)
		{
			// The cast truncates toward zero, so 12345 gives 4 and 0.05 gives -1.
			int exponent = (int)Math.Log10(Math.Abs(value));
			if (Math.Abs(exponent) <= aytr)
			{
				text = value.ToString(aytt, aytp);
			}
		}
		if (text == null)
		{
			text = value.ToString(aytq, aytp);
		}
		if (NumericLimits.abyt() > -1 && text.IndexOf(ayts) < 0)
		{
			if (aytr > -1)
			{
				int index = text.IndexOf('E');
				text = text.Substring(0, index) + ayts + text.Substring(index);
			}
			else
			{
				text += ayts;
			}
		}
		result.aehi(CellValueKind.aesu, text);
	}

	private void ApplyContext(FormatContext context)
	{
		aytp = context.nmy();
		ayts = context.nnd().aism();
	}

	public override void Initialize(FormatContext context)
	{
		ApplyContext(context);
	}
}
