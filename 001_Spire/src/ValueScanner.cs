/*
 * Reads typed values (colors, identifiers, strings, numbers, lengths and integers) from a window
 * of a larger string. Every reader shares one cursor, position, and moves it past what it
 * consumes, so a caller reads a value by calling readers in order. ParseColor fills a Spire
 * ColorFormat from a hex literal, or from an identifier followed by an optional argument list, an
 * optional bracketed index list and one optional modifier with its own arguments. Each loop checks
 * position against endIndex, so no reader goes past the window; most readers first skip characters
 * at or below space.
 */
using System;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using System.Xml;
using System.Globalization;
using System.Collections;

internal class ValueScanner
{
	private readonly string text;
	private readonly int startIndex;
	/// <summary>
	/// Exclusive end of the window (start + length); every scan loop stops here rather than at
	/// text.Length.
	/// </summary>
	private readonly int endIndex;
	private int position;

	/// <summary>
	/// Cursor relative to the window start: with start 5 and position 8 this reads 3, and setting 0
	/// rewinds to the window start.
	/// </summary>
	public int Position
	{
		get 
		{
			return position - startIndex;
		}
		set
		{
			position = startIndex + value;
		}
	}

	/// <summary>
	/// No check is made against s.Length, so start and length must lie inside s, or indexing throws
	/// IndexOutOfRangeException.
	/// </summary>
	public ValueScanner(string s, int start, int length)
	{
		text = s;
		startIndex = start;
		endIndex = start + length;
		position = start;
	}


	/// <summary>
	/// With no reference colors, any identifier that copies c1 to c4 falls back to Black.
	/// </summary>
	internal void ParseColor(ColorFormat color)
	{
		ParseColor(color, null, null, null, null);
	}

	/// <summary>
	/// The reference colors c1 to c4 are only read, by identifier cases that copy one of them into
	/// color; a null reference or one with ColorType.None yields Black instead.
	/// </summary>
	internal void ParseColor(ColorFormat color, ColorFormat c1, ColorFormat c2,
		ColorFormat c3, ColorFormat c4)
	{
		while (position < endIndex && text[position] <= ' ') position++;
		if (position < endIndex)
		{
			switch (text[position])
			{
			case '#':
				color.ColorTypePptx = ColorType.Rgb;
				++position;
				int start;
				start = position;
				while (position < endIndex &&
					(
					(text[position] >= '0' && text[position] <= '9') ||
					(text[position] >= 'a' && text[position] <= 'f') ||
					(text[position] >= 'A' && text[position] <= 'F')
					)
					) ++position;
				// Three or fewer digits: each nibble is doubled into a byte, so "#1A3" gives i =
				// 0x1A3 and R 0x11, G 0xAA, B 0x33; "#F" gives R 0, G 0, B 0xFF.
				if (position - start <= 3)
				{
					int i = Convert.ToInt32(text.Substring(start, position - start), 16);
					int c = (i & 0xF00) >> 8;
					color.R = (Byte)(c * 16 + c);
					c = (i & 0xF0) >> 4;
					color.G = (Byte)(c * 16 + c);
					c = i & 0xF;
					color.B = (Byte)(c * 16 + c);
				}
				else if (position - start <= 6)
				{
					// Four to six digits are read as 0xRRGGBB with alpha forced to 0xFF, so
					// "#FF8000" gives (255, 128, 0) and "#1234" gives (0, 0x12, 0x34).
					color.Color = Color.FromArgb(
						(int)Convert.ToUInt32(text.Substring(start, position - start), 16) | unchecked((int)0xFF000000)
						);
				}
				else
				{
					// More than six hex digits sets all channels to zero; the digits are still
					// consumed.
					color.R = color.G = color.B = 0;
				}
				break;
			default:
				// The identifier is lowercased with the invariant culture, so matching against the
				// GetString values ignores case.
				string cmd_name = ReadIdentifier().ToLower(CultureInfo.InvariantCulture);
				string[] args = ReadArguments();
				switch (cmd_name)
				{
				// Builds RGB from up to three arguments; a missing one becomes 0, and
				// XmlConvert.ToByte throws on text that is not a byte such as "256".
				case string s when s == AnimationEffectCollection.GetString("", 8): color.ColorTypePptx = ColorType.Rgb; color.R = args.Length >= 1 ? XmlConvert.ToByte(args[0]) : (byte)0; color.G = args.Length >= 2 ? XmlConvert.ToByte(args[1]) : (byte)0; color.B = args.Length >= 3 ? XmlConvert.ToByte(args[2]) : (byte)0;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					if (c1 == null || c1.ColorTypePptx == ColorType.None)
						color.KnownColor = KnownColors.Black;
					else
						color.CopyFrom(c1);
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					if (c2 == null || c2.ColorTypePptx == ColorType.None)
						color.KnownColor = KnownColors.Black;
					else
						color.CopyFrom(c2);
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					if (c3 == null || c3.ColorTypePptx == ColorType.None)
						color.KnownColor = KnownColors.Black;
					else
						color.CopyFrom(c3);
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					if (c4 == null || c4.ColorTypePptx == ColorType.None)
						color.KnownColor = KnownColors.Black;
					else
						color.CopyFrom(c4);
					break;
				// Prefers c3 and falls back to c1, then to Black.
				case string s when s == AnimationEffectCollection.GetString("", 8):
					if (c3 != null && c3.ColorTypePptx != ColorType.None)
						color.CopyFrom(c3);
					else if (c1 != null && c1.ColorTypePptx != ColorType.None)
						color.CopyFrom(c1);
					else
						color.KnownColor = KnownColors.Black;
					break;
				// The reverse order: c1 first, then c3, then Black.
				case string s when s == AnimationEffectCollection.GetString("", 8):
					if (c1 != null && c1.ColorTypePptx != ColorType.None)
						color.CopyFrom(c1);
					else if (c3 != null && c3.ColorTypePptx != ColorType.None)
						color.CopyFrom(c3);
					else
						color.KnownColor = KnownColors.Black;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Black;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Silver;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Gray;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.White;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Maroon;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Red;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Purple;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Fuchsia;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Green;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Lime;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Olive;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Yellow;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Navy;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Blue;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Teal;
					break;
				case string s when s == AnimationEffectCollection.GetString("", 8):
					color.KnownColor = KnownColors.Aqua;
					break;
				// An unrecognised identifier gives Black rather than an exception.
				default:
					{
						color.KnownColor = KnownColors.Black;
						break;
					}
				}
				// The index list is parsed only to move the cursor past "[...]"; its values are
				// discarded, and int.Parse throws on an entry that is not an integer.
				ReadIndices();

				if (position < endIndex)
				{
					string attr_name = ReadIdentifier().ToLower(CultureInfo.InvariantCulture);
					string[] attr_args = ReadArguments();
					// No identifier at the cursor ends parsing with no modifier applied.
					if (attr_name.Length <= 0) break;
					switch (attr_name)
					{
					case string s when s == AnimationEffectCollection.GetString("", 8):
						// The default 0.6 is kept unless there are at least two arguments; only
						// the first is used, divided by 255 and clamped to 0..1, so "(128, x)"
						// gives about 0.502.
						float alpha = 0.6f;
						if (attr_args.Length > 1) alpha = GraphicsUtils.ClampFloat(XmlConvert.ToInt32(attr_args[0]) / 255f, 0, 1);
						color.ColorTransforms.Add(ItemKind.Alpha, alpha);
						break;
					case string s when s == AnimationEffectCollection.GetString("", 8):
						float alphaMod = 0.6f;
						if (attr_args.Length > 1) alphaMod = GraphicsUtils.ClampFloat(XmlConvert.ToInt32(attr_args[0]) / 255f, 0, 1);
						color.ColorTransforms.Add(ItemKind.AlphaModulate, alphaMod);
						break;
					case string s when s == AnimationEffectCollection.GetString("", 8):
						float gamma = 0.6f;
						if (attr_args.Length > 1) gamma = GraphicsUtils.ClampFloat(XmlConvert.ToInt32(attr_args[0]) / 255f, 0, 1);
						// The same factor is queued as Red, Green and Blue transforms.
						color.ColorTransforms.Add(ItemKind.Red, gamma);
						color.ColorTransforms.Add(ItemKind.Green, gamma);
						color.ColorTransforms.Add(ItemKind.Blue, gamma);
						break;
					case string s when s == AnimationEffectCollection.GetString("", 8):
						float invgamma = 0.6f;
						if (attr_args.Length > 1) invgamma = GraphicsUtils.ClampFloat(XmlConvert.ToInt32(attr_args[0]) / 255f, 0, 1);
						color.ColorTransforms.Add(ItemKind.Red, invgamma);
						color.ColorTransforms.Add(ItemKind.Green, invgamma);
						color.ColorTransforms.Add(ItemKind.Blue, invgamma);
						break;
					case string s when s == AnimationEffectCollection.GetString("", 8):
						// Applied at once to the resolved Color rather than queued: with the
						// default 255, (10, 20, 30) becomes (245, 235, 225). The three-argument
						// FromArgb sets alpha to 255.
						int maxValue = 0xff;
						if (attr_args.Length > 1) maxValue = GraphicsUtils.ClampInt(XmlConvert.ToInt32(attr_args[0]), 0x00, 0xff);
						Color def = color.Color;
						color.Color = Color.FromArgb(maxValue - def.R, maxValue - def.G, maxValue - def.B);
						break;
					case string s when s == AnimationEffectCollection.GetString("", 8):
						// Thresholds each channel: below the offset gives 0, otherwise 255, so
						// with the default 128 the color (100, 200, 128) becomes (0, 255, 255).
						int offset = 128;
						if (attr_args.Length > 1) offset = GraphicsUtils.ClampInt(XmlConvert.ToInt32(attr_args[0]), 0x00, 0xff);
						Color current = color.Color;
						color.Color = Color.FromArgb(
								current.R < offset ? 0 : 0xff,
								current.G < offset ? 0 : 0xff,
								current.B < offset ? 0 : 0xff
								);
						break;
					case string s when s == AnimationEffectCollection.GetString("", 8):
						// These two modifiers only append a transform entry; the channel values
						// are left as they are.
						color.ColorTransforms.Add(ItemKind.Inverse);
						break;
					case string s when s == AnimationEffectCollection.GetString("", 8):
						color.ColorTransforms.Add(ItemKind.Grayscale);
						break;
					case string s when s == AnimationEffectCollection.GetString("", 8):
						// Moves each channel by 128 within 0..255, so 100 becomes 228 and 200
						// becomes 72.
						Color rgb = color.Color;
						color.Color = Color.FromArgb(
							rgb.R < 128 ? (rgb.R + 128) : (rgb.R - 128),
							rgb.G < 128 ? (rgb.G + 128) : (rgb.G - 128),
							rgb.B < 128 ? (rgb.B + 128) : (rgb.B - 128)
							);
						break;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Accepts ASCII letters, digits and underscore only; it returns an empty string when the
	/// cursor is on any other character, having skipped only leading whitespace.
	/// </summary>
	internal string ReadIdentifier()
	{
		while (position < endIndex && text[position] <= ' ') position++;
		int start = position;
		while (
			position < endIndex &&
			(
			(text[position] >= 'A' && text[position] <= 'Z') ||
			(text[position] >= 'a' && text[position] <= 'z') ||
			(text[position] >= '0' && text[position] <= '9') ||
			(text[position] == '_')
			)
			)
		{
			position++;
		}
		return text.Substring(start, position - start);
	}

	/// <summary>
	/// Returns "" at the end of the window. Unquoted text uses the identifier character set; quoted
	/// text is returned raw, with backslashes kept.
	/// </summary>
	internal string ReadString()
	{
		while (position < endIndex && text[position] <= ' ') position++;
		if (position >= endIndex) return "";
		char q;
		bool escape;
		int start;
		if (text[position] != '\'' && text[position] != '"')
		{
			start = position;

			while (position < endIndex &&
				(
				(text[position] >= 'a' && text[position] <= 'z') ||
				(text[position] >= 'A' && text[position] <= 'Z') ||
				(text[position] >= '0' && text[position] <= '9') ||
				(text[position] == '_')
				)
				) position++;
			return text.Substring(start, position - start);

		}
		else
		{
			q = text[position];
			++position;
			start = position;
			escape = false;

			while (position < endIndex)
			{
				if (!escape)
				{
					escape = (text[position] == '\\');
					// The break leaves the closing quote under the cursor, unconsumed; an
					// unterminated string runs to the end of the window.
					if (!escape && text[position] == q) break;
					position++;
				}
				else
				{
					escape = false;
					position++;
				}
			}
			return text.Substring(start, position - start);

		}
	}

	/// <summary>
	/// Parses unsigned digits with an optional fraction or suffix and returns NaN when no digit or
	/// '.' was read; no sign is accepted.
	/// </summary>
	internal float ReadNumber()
	{
		while (position < endIndex && text[position] <= ' ') position++;
		int start = position;
		int left = 0;
		double decimals = 0;
		while (position < endIndex && text[position] >= '0' && text[position] <= '9')
		{
			left = left * 10 + text[position++] - '0';
		}
		if (position < endIndex)
		{
			// An 'f' directly after integer digits marks a 16.16 fixed value: "65536f" gives 1.0
			// and "32768f" gives 0.5; a fraction cannot precede it.
			if (start < position && (text[position] == 'f' || text[position] == 'F'))
			{
				position++;
				return left / 65536f;
			}
			if (text[position] == '.')
			{
				position++;
				double post = 0.1f;
				while (position < endIndex && text[position] >= '0' && text[position] <= '9')
				{
					decimals = decimals + (text[position++] - '0') * post;
					post /= 10;
				}
			}
		}
		// A trailing '%' divides by 100: "50%" gives 0.5 and "12.5%" gives 0.125.
		if (start < position && position < endIndex && text[position] == '%')
		{
			position++;
			return (float)((left + decimals) / 100d);
		}
		if (position != start) return (float)(left + decimals);
		return float.NaN;
	}

	/// <summary>
	/// Returns null when the next non-blank character is not '('. Each pass steps over the '(' or
	/// ',' and takes the trimmed text up to the next ',' or ')': "( 1, 2 )" gives ["1", "2"] and
	/// "()" gives one empty string. The closing ')' stays under the cursor.
	/// </summary>
	private string[] ReadArguments()
	{
		int start=0;
		int end = 0;

		while (position < endIndex && text[position] <= ' ') position++;
		if (position >= endIndex || text[position]!='(') return null;

		ArrayList L = new ArrayList();
		while (position < endIndex && text[position] != ')')
		{
			position++;
			while (position < endIndex && text[position] <= ' ') position++;
			start = position;
			while (position < endIndex && text[position] != ',' && text[position] != ')') position++;
			end = position;
			while (end > start && text[end - 1] <= ' ') end--;
			L.Add(text.Substring(start, end - start));
		}

		return (string[])L.ToArray(typeof(string));
	}

	/// <summary>
	/// Same scheme as ReadArguments with '[' and ']', parsing each entry as an int.
	/// </summary>
	private int[] ReadIndices()
	{
		int start=0, end = 0;
		while (position < endIndex && text[position] <= ' ') position++;
		if (position >= endIndex || text[position]!='[') return null;

		ArrayList L = new ArrayList();
		while (position < endIndex && text[position] != ']')
		{
			position++;
			while (position < endIndex && text[position] <= ' ') position++;
			start = position;
			while (position < endIndex && text[position] != ',' && text[position] != ']') position++;
			end = position;
			while (end > start && text[end - 1] <= ' ') end--;
			L.Add(int.Parse(text.Substring(start, end - start)));
		}

		return (int[])L.ToArray(typeof(int));
	}

	public char Current
	{
		get 
		{
			return position < endIndex ? text[position] : '\uFFFF';
		}
	}

	public int Remaining
	{
		get
		{
			return endIndex - position;
		}
	}

	public char ReadChar()
	{
		return position < endIndex ? text[position++] : '\uFFFF';
	}

	public void SkipWhitespace()
	{
		while (position < endIndex && text[position] <= ' ') position++;
	}

	public char Peek()
	{
		return position < endIndex ? text[position] : '\uFFFF';
	}

	/// <summary>
	/// Throws InvalidOperationException when no number can be read.
	/// </summary>
	public float ReadLength()
	{
		float x = ReadLength(float.NaN);
		if (float.IsNaN(x)) throw new InvalidOperationException(AnimationEffectCollection.GetString("", 18));
		return x;
	}

	/// <summary>
	/// Reads an optional sign, digits and an optional fraction, with no exponent: "-.5" gives -0.5.
	/// An empty window returns NaN, not defaultValue; a sign with nothing after it, or a non-digit
	/// other than '.', returns defaultValue with the sign consumed.
	/// </summary>
	public float ReadFloat(float defaultValue)
	{
		float num = 0;
		int sign = 1;

		while (position < endIndex && text[position] <= ' ') position++;
		if (position >= endIndex) return float.NaN;
		if (text[position]=='-')
		{
			position ++;
			sign = -1;
			while (position < endIndex && text[position] <= ' ') position++;
		}
		else if (text[position] == '+')
		{
			position++;
			while (position < endIndex && text[position] <= ' ') position++;
		}
		if (position >= endIndex) return defaultValue;
		if ((text[position] < '0' || text[position] > '9') && text[position] != '.') return defaultValue;

		while (position < endIndex && text[position] >= '0' && text[position] <= '9')
		{
			num = num * 10 + text[position++] - '0';
		}
		if (position < endIndex && text[position] == '.')
		{
			position++;
			float c = 0.1f;
			while (position < endIndex && text[position] >= '0' && text[position] <= '9')
			{
				num = num + c * (text[position++] - '0');
				c /= 10;
			}
		}
		return num * sign;
	}

	/// <summary>
	/// defaultValue is unused: ReadFloat is called with NaN, and NaN is returned when no number is
	/// found. The unit identifier right after the number selects a scale factor, for example 96
	/// with the factor 72/96 gives 72. An empty or unknown unit returns the number unchanged.
	/// </summary>
	public float ReadLength(float defaultValue)
	{
		float num = ReadFloat(float.NaN);
		if (float.IsNaN(num)) return num;

		string unit = ReadIdentifier();
		switch (unit)
		{
		case string s when s == AnimationEffectCollection.GetString("", 4):
			return num * 72f / 96f;
		case string s when s == AnimationEffectCollection.GetString("", 4):
			return num * 72f;
		case string s when s == AnimationEffectCollection.GetString("", 4):
			return num * 72f / 2.54f;
		case string s when s == AnimationEffectCollection.GetString("", 4):
			return num * 72f / 25.4f;
		case string s when s == AnimationEffectCollection.GetString("", 4):
			return num * 72f / 90f;
		case string s when s == AnimationEffectCollection.GetString("", 4):
			return num * 12f;
		default:
			return num;
		}
	}

	/// <summary>
	/// Throws InvalidOperationException when the value is missing or followed by unexpected text.
	/// </summary>
	public float ReadFloatToEnd()
	{
		float x = ReadFloatToEnd(float.NaN);
		if (float.IsNaN(x)) throw new InvalidOperationException(AnimationEffectCollection.GetString("", 3));
		return x;
	}

	/// <summary>
	/// Like ReadFloat, except that no digit is required after the sign, so "-" followed by other
	/// text reads 0 before the trailing check. The rest of the window, trimmed of trailing
	/// whitespace, must equal one fixed GetString value, or defaultValue is returned. The cursor is
	/// not moved past that rest.
	/// </summary>
	public float ReadFloatToEnd(float defaultValue)
	{
		float num = 0;
		int sign = 1;

		while (position < endIndex && text[position] <= ' ') position++;
		if (position >= endIndex) return float.NaN;
		if (text[position] == '-')
		{
			position++;
			sign = -1;
			while (position < endIndex && text[position] <= ' ') position++;
		}
		else if (text[position] == '+')
		{
			position++;
			while (position < endIndex && text[position] <= ' ') position++;
		}
		if (position >= endIndex) return defaultValue;

		while (position < endIndex && text[position] >= '0' && text[position] <= '9')
		{
			num = num * 10 + text[position++] - '0';
		}
		if (position < endIndex && text[position] == '.')
		{
			position++;
			float c = 0.1f;
			while (position < endIndex && text[position] >= '0' && text[position] <= '9')
			{
				num = num + c * (text[position++] - '0');
				c /= 10;
			}
		}
		num *= sign;

		int last = endIndex;
		while (last > position && text[last - 1] <= ' ') last--;
		string rest = position < endIndex ? text.Substring(position, last - position) : "";
		if (rest != AnimationEffectCollection.GetString("", 6)) return defaultValue;
		return num;
	}

	/// <summary>
	/// An empty window or a lone sign returns defaultValue, but a non-digit after the sign returns
	/// 0, since no digit is required; parsing stops at the first non-digit.
	/// </summary>
	internal int ReadInt(int defaultValue)
	{
		int num = 0;
		int sign = 1;

		while (position < endIndex && text[position] <= ' ') position++;
		if (position >= endIndex) return defaultValue;
		if (text[position] == '-')
		{
			position++;
			sign = -1;
			while (position < endIndex && text[position] <= ' ') position++;
		}
		else if (text[position] == '+')
		{
			position++;
			while (position < endIndex && text[position] <= ' ') position++;
		}
		if (position >= endIndex) return defaultValue;
		while (position < endIndex && text[position] >= '0' && text[position] <= '9')
		{
			num = num * 10 + text[position++] - '0';
		}
		return num * sign;
	}
}
