/*
 * Formats numbers from a pattern that may contain an exponent, recording where the decimal point
 * and the E sit while the pattern is copied. The character hook stores that position in axql, and
 * the pattern hook then keeps the copied pattern as axqk and, when axql exceeds 1, builds a second
 * pattern axqn. Output uses axqn for values with a small exponent and axqk otherwise, then adds
 * the marker held in axqm.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ScientificFormatter : FormatterBase
{
	internal ScientificFormatter(FormatContext context, string format)
		: base(context, format)
	{
		ApplyFormatSettings(Escaper.adey());
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
	{
		// Resetting to -1 before idb runs lets the character hook tell the first point and the
		// first E from later ones.
		axql = -1;
		StringBuilder builder = new StringBuilder(end - start + 1);
		idb(chars, start, end, builder);
		axqk = builder.ToString();
		if (axql > 1)
		{
			if (FormatLimits.aauy() <= -1)
			{
				axqn = string.Concat(RecordTableEnumerator.b("", 18), axqk.Substring(axqk.IndexOf('E')));
			}
			else
			{
				axqn = string.Concat(RecordTableEnumerator.b("", 18), axqk.Substring(axqk.IndexOf('.')));
			}
		}
	}

	protected override int __n5feceb66ffc86f38d952786c(char[] chars, int index, int end, StringBuilder builder)
	{
		char current = chars[index];
		if (current == '.')
		{
			if (axql == -1)
			{
				// The first point is stored as minus the length minus 2, so a point after one
				// character gives -3 and never equals -1.
				axql = -builder.Length - 2;
			}
			return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
		}
		if (current != 'E' && current != 'e')
		{
			return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
		}
		if (axql >= 0)
		{
			return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
		}
		// At the first E this becomes the count of characters before the point, or before the E
		// when no point came first; in 00.0E+0 the point gives -4 and the E turns it into 2.
		if (axql != -1)
		{
			axql = -axql - 2;
		}
		else
		{
			axql = builder.Length;
		}
		// The E is written in upper case and consumed here, which the IndexOf('E') calls rely on.
		builder.Append('E');
		return index + 1;
	}

	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		if (value == 0d)
		{
			return 0d;
		}
		return DoubleFormatHelper.ydf(value, FormatLimits.aaux());
	}

	internal override void __n5feceb66ffc86f38d952786c(FormatContext2 context, double value, FormatBuffer buffer)
	{
		string text = null;
		if (axql > 1 && value != 0d)
		{
			// The exponent is truncated toward zero, so 12345 gives 4 and 0.05 gives -1; with axql
			// 2 only 0.05 uses axqn.
			int exponent = (int)Math.Log10(Math.Abs(value));
			if (Math.Abs(exponent) <= axql)
			{
				text = value.ToString(axqn, axqj);
			}
		}
		if (text == null)
		{
			text = value.ToString(axqk, axqj);
		}
		// The marker is added only when missing: appended when axql is -1 or lower, otherwise
		// inserted before the E.
		if (FormatLimits.aauy() > -1 && text.IndexOf(axqm) < 0)
		{
			if (axql <= -1)
			{
				text = string.Concat(text, axqm);
			}
			else
			{
				int exponentIndex = text.IndexOf('E');
				text = string.Concat(text.Substring(0, exponentIndex), axqm, text.Substring(exponentIndex));
			}
		}
		buffer.adeh(TokenKind.Number, text);
	}

	private void ApplyFormatSettings(FormatSettings settings)
	{
		axqj = settings.mkj();
		axqm = settings.mko().ahpq();
	}

	public override void ApplySettings(FormatSettings settings)
	{
		ApplyFormatSettings(settings);
	}
}
