/*
 * Stores fifteen TextAlignment2 values in one int as 2-bit codes: one leading value at shift 0,
 * then seven pairs whose first member sits at shift 4*i+2 and second at shift 4*i+4. Each
 * constructor builds the word once through Pack and it never changes afterwards, while the getters
 * read it back through Unpack. Center has code 0 and is written by leaving bits clear, which works
 * only because every constructor starts packing from zero.
 */
using Spire.License;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Xsl;

internal abstract class PackedTernaryArray : EncoderBase
{
	public const int MaxPairs = 7;

	private readonly int bits;

	[SpecialName]
	public abstract int Width();

	[SpecialName]
	public abstract int Depth();

	[SpecialName]
	public abstract bool IsFull();

	[SpecialName]
	public TextAlignment2 GetFirst()
	{
		return this.Unpack(0);
	}

	public TextAlignment2 GetFirstAt(int index)
	{
		int num;
		// Indexes of 7 or more are clamped to the last pair, so GetFirstAt(9) reads shift 26.
		if (index < 7)
		{
			num = index;
		}
		else
		{
			num = 6;
		}
		return this.Unpack(num * 4 + 2);
	}

	public TextAlignment2 GetSecondAt(int index)
	{
		int num;
		if (index < 7)
		{
			num = index;
		}
		else
		{
			num = 6;
		}
		return this.Unpack(num * 4 + 4);
	}

	private static int Pack(TextAlignment2 value, int shift, int packed)
	{
		switch (value)
		{
		// Left is code 1 and Right is code 2; any other value (Center) adds nothing and keeps code
		// 0.
		case TextAlignment2.Left:
			packed |= 1 << shift;
			break;
		case TextAlignment2.Right:
			packed |= 2 << shift;
			break;
		}
		return packed;
	}

	private TextAlignment2 Unpack(int shift)
	{
		// Masks out the two bits at shift; code 3 is never written by Pack but would read back as
		// Left.
		int code = (bits & (3 << shift)) >> shift;
		switch (code)
		{
		case 0:
			return TextAlignment2.Center;
		case 2:
			return TextAlignment2.Right;
		default:
			return TextAlignment2.Left;
		}
	}

	public PackedTernaryArray(TextAlignment2 value)
	{
		int num = 0;
		int num2 = 28;
		// Shifts 28, 26, …, 0 fill all fifteen slots with the same value.
		while (true)
		{
			if (num2 > -1)
			{
				num = Pack(value, num2, num);
				num2 -= 2;
				continue;
			}
			break;
		}
		bits = num;
	}

	public PackedTernaryArray(TextAlignment2 first, TextAlignment2 firstOfPair, TextAlignment2 secondOfPair)
	{
		int num = Pack(first, 0, 0);
		int num2 = 28;
		// num2 steps 28, 24, …, 4, so the second member of every pair lands at 4*i+4 and the first
		// at 4*i+2, matching the getters.
		while (true)
		{
			if (num2 > 1)
			{
				num = Pack(secondOfPair, num2, num);
				num = Pack(firstOfPair, num2 - 2, num);
				num2 -= 4;
				continue;
			}
			break;
		}
		bits = num;
	}

	public PackedTernaryArray(TextAlignment2 first, TextAlignment2[] firstValues, TextAlignment2[] secondValues)
	{
		int num = Pack(first, 0, 0);
		int num2 = 2;
		TextAlignment2 firstValue = TextAlignment2.Center;
		TextAlignment2 secondValue = TextAlignment2.Center;
		int i = 0;
		// Shorter arrays repeat their last element for the remaining pairs, or Center if empty;
		// with two firstValues, pairs 2 to 6 all use firstValues[1].
		while (!(i >= 7))
		{
			if (i < firstValues.Length)
			{
				firstValue = firstValues[i];
			}
			if (i < secondValues.Length)
			{
				secondValue = secondValues[i];
			}
			num = Pack(firstValue, num2, num);
			num2 += 2;
			num = Pack(secondValue, num2, num);
			num2 += 2;
			i++;
		}
		bits = num;
	}
}
