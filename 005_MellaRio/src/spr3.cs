#pragma warning disable 1591

internal class FormatterPatch : FormatterBase
{
	internal FormatterPatch(FormatContext context, string format) : base(context, format)
	{

	}

	/// <summary>
	/// Rounds the magnitude by significant digits. It scales the value to a mantissa in [1, 10),
	/// adds 5E-15, applies zsp with ankk, scales back and restores the sign. For example, 12345 has
	/// exponent 4, so it is rounded as 1.2345.
	/// </summary>
	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		bool negative = false;
		int exponent;
		double scale;
		if (value < 0.0)
		{
			negative = true;
			value = 0.0 - value;
		}
		// Log10(0) is negative infinity, so zero must return before the exponent is taken.
		if (value == 0.0)
			return 0.0;
		exponent = (int)System.Math.Floor(System.Math.Log10(value));
		scale = System.Math.Pow(10.0, exponent);
		value /= scale;
		value += 5E-15;
		value = NumberRounder.zsp(value, ankk);
		value *= scale;
		if (negative)
			return 0.0 - value;
		return value;
	}
	/// <summary>
	/// Records in positions/kinds where the decimal separator, the exponent marker and the end of
	/// the exponent lie. When ankl is set and no sign follows the E, it returns a copy of the
	/// pattern with '+' inserted after the E.
	/// </summary>
	protected override char[] __n5feceb66ffc86f38d952786c(char[] pattern, int[] positions, int[] kinds)
	{
		positions[1] = -1;
		for (int index = 0; index < pattern.Length; index++)
		{
			if (pattern[index] == aetm())
			{
				positions[1] = index;
				kinds[1] = 1;
				continue;
			}
			if (pattern[index] != 'e' && pattern[index] != 'E')
				continue;
			if (positions[1] < 0)
			{
				positions[1] = index;
				kinds[1] = 0;
			}
			positions[2] = index;
			// A trailing E returns with kinds[2] left unchanged.
			if (index + 1 >= pattern.Length)
				return pattern;
			if (pattern[index + 1] == '+' || pattern[index + 1] == '-')
			{
				kinds[2] = 2;
				return pattern;
			}
			// ankl is false only after the parse met a '-' right after E.
			if (!ankl)
			{
				kinds[2] = 1;
				return pattern;
			}
			//中间位置需要插入+号
			char[] tempSource = new char[pattern.Length + 1];
			System.Array.Copy(pattern, 0, tempSource, 0, index + 1);
			tempSource[index + 1] = '+';
			System.Array.Copy(pattern, index + 1, tempSource, index + 2, pattern.Length - index - 1);
			pattern = tempSource;

			kinds[2] = 2;
			positions[3] = pattern.Length;
			return pattern;
		}
		// Without an E, both the separator slot and the exponent slot fall back to the pattern
		// length.
		if (positions[1] < 0)
		{
			positions[1] = pattern.Length;
			kinds[1] = 0;
		}
		positions[2] = pattern.Length;
		kinds[2] = 0;
		return pattern;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int index, int end, FormatBuffer buffer)
	{
		bool zeroPadded = false;
		bool signPending = false;
		ankl = true;
		ankk = ParseState.aclf();
		ParseState.acld(-1);
		ParseState.acli(-1);
		while (index < end)
		{
			char c = pattern[index];
			if (c != 'E' && c != 'e')
			{
				index = aetm(pattern, index, end, buffer);
				continue;
			}
			// Once aclj() is non-negative, any later E is copied literally into azie().
			if (ParseState.aclj() >= 0)
			{
				buffer.azie().Append(pattern[index]);
				index++;
				continue;
			}
			if (ParseState.aclg() >= 0)
			{
				ankj = ParseState.aclg();
				buffer.azid(false, ParseState.aclg() + 1);
			}
			else
			{
				ankj = buffer.azif().Length;
				buffer.azid(true, ankj);
				buffer.azid(true, ankj);
			}
			ParseState.acli(buffer.azif().Length);
			buffer.azif().Append('E');
			zeroPadded = false;
			signPending = true;
			index++;
			// This loop runs to end, so everything after the first E belongs to the exponent.
			while (index < end)
			{
				char c2 = pattern[index];
				switch (c2)
				{
				case '#':
					buffer.azic();
					buffer.azif().Append(zeroPadded ? '0' : '#');
					index++;
					break;
				case '+':
					// Only the first sign right after E is taken as the exponent sign; later signs
					// go through aetm.
					if (signPending)
					{
						signPending = false;
						index++;
					}
					else
					{
						index = aetm(pattern, index, end, buffer);
					}
					break;
				case '-':
					if (signPending)
					{
						signPending = false;
						ankl = false;
						index++;
					}
					else
					{
						index = aetm(pattern, index, end, buffer);
					}
					break;
				case '.':
					buffer.azie().Append(aetm());
					index++;
					while (index < end)
					{
						if (pattern[index] == '#')
							index++;
						else
							index = gdn(pattern, index, end, buffer.azie());
					}
					break;
				case '0':
					buffer.azic();
					zeroPadded = true;
					buffer.azif().Append('0');
					index++;
					break;
				case '?':
					buffer.azid(false);
					buffer.azic();
					buffer.azif().Append(zeroPadded ? '0' : '#');
					index++;
					break;
				default:
					index = aetm(pattern, index, end, buffer);
					break;
				}
			}
		}
		buffer.azid(true, buffer.azif().Length);
		// Drops optional '#' digits after aclj(). If nothing remains after that position, a '0' is
		// added so the part is never empty.
		for (int position = buffer.azif().Length - 1; position > ParseState.aclj(); position--)
		{
			if (buffer.azif()[position] == '#')
				buffer.azif().Remove(position, 1);
		}
		if (ParseState.aclj() + 1 == buffer.azif().Length)
			buffer.azif().Append('0');
	}

}
internal class RangeView : RangeBase
{
	public RangeView(EvalContext context, AreaReference area)
	{
		anpi = context;
		anpf = area.acrc();
		anpg = area.acrf();
		anph = area.acri() - anpf + 1;
		gtx = area.acrk() - anpg + 1;
		anpj = area.acrb();
		// For rows 3..5 with juo 2 and jup 4, gtw is 3 × 3 = 9 stacked rows.
		if (anpj.juo < anpj.jup)
		{
			gtw = anph * (anpj.jup - anpj.juo + 1);
		}
		else
		{
			gtw = anph;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind __n5feceb66ffc86f38d952786c()
	{
		return ValueKind.TABLE_CELL;
	}
	public override FormulaExpression __n5feceb66ffc86f38d952786c(int row, int column)
	{
		int sheet;
		// A single-row or single-column area broadcasts that one row or column to every index.
		if (gtw == 1)
		{
			row = 0;
		}
		if (gtx == 1)
		{
			column = 0;
		}
		// With anph 3, row 7 maps to sheet juo + 2, row 1.
		if (row >= anph)
		{
			sheet = anpj.juo + row / anph;
			row %= anph;
		}
		else
		{
			sheet = anpj.juo;
		}
		return ArrayHelper.astg(RangeHelper.juc(anpi.gwb(), anpj.jun, sheet, anpf + row, anpg + column), anpi);
	}
	/// <summary>
	/// Returns the one-row view at a stacked index. Past the first sheet's rows, the address
	/// narrows to the single sheet that holds that row.
	/// </summary>
	public override Binding __n5feceb66ffc86f38d952786c(int index)
	{
		if (gtw == 1)
		{
			return this;
		}
		CellAddress address;
		if (gtw <= anph)
		{
			address = anpj;
		}
		else
		{
			int sheet = anpj.juo + index / anph;
			address = new CellAddress(anpj.jun, (ushort)sheet, (ushort)sheet);
			index %= anph;
		}
		int row = anpf + index;
		return new RangeView(anpi, new AreaReference(address, row, anpg, row, anpg + gtx - 1));
	}
	/// <summary>
	/// Returns a view of one column, anpg + index, spanning all anph rows and keeping anpj's full
	/// sheet span.
	/// </summary>
	public override Binding GetRow(int index)
	{
		if (gtx == 1)
		{
			return this;
		}
		int column = anpg + index;
		return new RangeView(anpi, new AreaReference(anpj, anpf, column, anpf + anph - 1, column));
	}
}
