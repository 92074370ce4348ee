/*
 * Parses a colour tag from a character array and returns the index just past its closing ']'.
 * ScanColor recognises English colour names, a numbered 'Color' form resolved through the palette,
 * single-character CJK names, and a '$' form that writes literal text to a builder and can set
 * Code from hex. A match stores its colour in the tint field, which Tint exposes, and a failed
 * match skips ahead to the next ']'. AppendLiteral does the builder output for the '$' form.
 */
using System.Drawing;

#pragma warning disable 1591

internal partial class ColorParser {
	private string name;
	private Palette palette;
	/// <summary>
	/// Besides the setter, only the '$' form of ScanColor writes this, keeping the low 16 bits of a
	/// parsed hex value.
	/// </summary>
	private short code;

	internal string Name {
		get {
			return name;
		}
		set {
			name = value;
		}
	}

	internal Palette Palette {
		get {
			return palette;
		}
		set {
			palette = value;
		}
	}

	internal Color Tint {
		get {
			return tint;
		}
		set {
			tint = value;
		}
	}

	internal short Code {
		get {
			return code;
		}
		set {
			code = value;
		}
	}

	/// <summary>
	/// index must be below end, because chars[index] is read before any bounds check. The index
	/// should be the first character inside the tag. builder and encode matter only for the '$'
	/// form.
	/// </summary>
	internal int ScanColor(char[] chars, int index, int end, System.Text.StringBuilder builder, bool encode) {
		bool literal;
		int start, number;
		char first, second, third;

		first = chars[index];

		switch (first) {
			case 'B':
			case 'b':
				// This needs five characters from index, the length of 'Blue]'. The 'Black]'
				// branch checks one more character itself.
				if (index + 4 >= end)
					break;

				index++;

				if (chars[index] != 'l' && chars[index] != 'L')
					break;

				index++;

				// After two increments index is on the third letter, so returns count from there:
				// for 'Black]' the 'a' is at index and index+4 is just past ']'.
				third = chars[index];

				if (third == 'a' || third == 'A') {
					if (index + 3 >= end || chars[index + 3] != ']')
						break;

					if ((chars[index + 1] != 'c' && chars[index + 1] != 'C') || (chars[index + 2] != 'k' && chars[index + 2] != 'K'))
						break;

					tint = Color.Black;

					return index + 4;
				}

				if (third == 'u' || third == 'U') {
					if (chars[index + 2] != ']')
						break;

					if (chars[index + 1] != 'e' && chars[index + 1] != 'E')
						break;

					tint = Color.Blue;

					return index + 3;
				}

				break;
			case 'C':
			case 'c':
				if (index + 4 >= end)
					break;

				second = chars[index + 1];

				if (second == 'y' || second == 'Y') {
					if (chars[index + 4] != ']')
						break;

					if ((chars[index + 2] != 'a' && chars[index + 2] != 'A') || (chars[index + 3] != 'n' && chars[index + 3] != 'N'))
						break;

					tint = Color.Cyan;

					return index + 5;
				}

				if (second == 'o' || second == 'O') {
					if (index + 6 >= end)
						break;

					if ((chars[index + 2] != 'l' && chars[index + 2] != 'L') || (chars[index + 3] != 'o' && chars[index + 3] != 'O') || (chars[index + 4] != 'r' && chars[index + 4] != 'R'))
						break;

					// index now sits on the first digit. For example, 'Color12]' gives number 12
					// and returns just past ']'.
					index += 5;

					if (chars[index] < '0' || chars[index] > '9')
						break;

					number = chars[index] - '0';
					index++;

					// At most two digits are read, so a third digit makes the following ']' check
					// fail.
					if (chars[index] >= '0' && chars[index] <= '9') {
						number = number * 10 + (chars[index] - '0');
						index++;
					}

					// Only 1 through 56 are accepted, so 'Color0]' or 'Color57]' falls through to
					// the skip loop.
					if (index >= end || chars[index] != ']' || number <= 0 || number >= 57)
						break;

					// When palette.ᜆ() yields null, the number goes through sprᾐ.ᜁ; otherwise it
					// goes through ᜀ on the object that call returns. palette must be non-null
					// here.
					if (palette.ᜆ() == null)
						tint = sprᾐ.ᜁ(number);
					else
						tint = palette.ᜆ().ᜀ(number);

					return index + 1;
				}

				break;
			case 'G':
				// From here on only uppercase first letters match. A lowercase 'green' reaches
				// default, fails the CJK patterns and is skipped.
				if (index + 5 >= end || chars[index + 5] != ']')
					break;

				if ((chars[index + 1] != 'r' && chars[index + 1] != 'R') || (chars[index + 2] != 'e' && chars[index + 2] != 'E') || (chars[index + 3] != 'e' && chars[index + 3] != 'E') || (chars[index + 4] != 'n' && chars[index + 4] != 'N'))
					break;

				tint = Color.Green;

				return index + 6;
			case 'M':
				if (index + 7 >= end || chars[index + 7] != ']')
					break;

				if ((chars[index + 1] != 'a' && chars[index + 1] != 'A') || (chars[index + 2] != 'g' && chars[index + 2] != 'G') || (chars[index + 3] != 'e' && chars[index + 3] != 'E') || (chars[index + 4] != 'n' && chars[index + 4] != 'N') || (chars[index + 5] != 't' && chars[index + 5] != 'T') || (chars[index + 6] != 'a' && chars[index + 6] != 'A'))
					break;

				tint = Color.Magenta;

				return index + 8;
			case 'R':
				if (index + 3 >= end || chars[index + 3] != ']')
					break;

				if ((chars[index + 1] != 'e' && chars[index + 1] != 'E') || (chars[index + 2] != 'd' && chars[index + 2] != 'D'))
					break;

				tint = Color.Red;

				return index + 4;
			case 'W':
				if (index + 5 >= end || chars[index + 5] != ']')
					break;

				if ((chars[index + 1] != 'h' && chars[index + 1] != 'H') || (chars[index + 2] != 'i' && chars[index + 2] != 'I') || (chars[index + 3] != 't' && chars[index + 3] != 'T') || (chars[index + 4] != 'e' && chars[index + 4] != 'E'))
					break;

				tint = Color.White;

				return index + 6;
			case 'Y':
				if (index + 6 >= end || chars[index + 6] != ']')
					break;

				if ((chars[index + 1] != 'e' && chars[index + 1] != 'E') || (chars[index + 2] != 'l' && chars[index + 2] != 'L') || (chars[index + 3] != 'l' && chars[index + 3] != 'L') || (chars[index + 4] != 'o' && chars[index + 4] != 'O') || (chars[index + 5] != 'w' && chars[index + 5] != 'W'))
					break;

				tint = Color.Yellow;

				return index + 7;
			// Text after '$' is appended as literal up to each '-'. The text after the last '-' is
			// parsed as hex into code. For '$ab-1F]', 'ab' is appended and code becomes 0x1F.
			case '$':
				index++;
				literal = true;
				start = index;

				while (index < end) {
					second = chars[index];

					// Every '-' appends the run before it and switches to hex mode, so '$a-b-1F]'
					// appends 'a' and 'b' and parses '1F'.
					if (second == '-') {
						AppendLiteral(builder, chars, start, index, encode);

						index++;
						start = index;
						literal = false;
					}
					else if (second == ']') {
						if (literal) {
							AppendLiteral(builder, chars, start, index, encode);
						}
						else if (start < index) {
							// A run that is not valid hex, or that overflows int, is ignored and
							// code keeps its previous value.
							try {
								number = int.Parse(new string(chars, start, index - start), System.Globalization.NumberStyles.HexNumber);
								// Only the low 16 bits are kept, so 'FFFF' becomes -1 as a short.
								code = (short) (number & 0xFFFF);
							}
							catch {
							}
						}

						return index + 1;
					}
					else {
						index++;
					}
				}

				// An unterminated '$' tag leaves index at end, so the skip loop returns end.
				break;
			default:
				// Other first characters are tried as CJK forms: a character, then U+8272, then
				// ']'; the pair U+6D0B U+7EA2, then ']'; or U+84DD U+7EFF U+8272, then ']'.
				if (index + 2 >= end)
					break;

				if (chars[index + 2] == ']') {
					if (chars[index + 1] == '\u8272') {
						if (first == '\u767D')
							tint = Color.White;
						else if (first == '\u7EA2')
							tint = Color.Red;
						else if (first == '\u7EFF')
							tint = Color.Green;
						else if (first == '\u84DD')
							tint = Color.Blue;
						else if (first == '\u9EC4')
							tint = Color.Yellow;
						else if (first == '\u9ED1')
							tint = Color.Black;
						else
							break;

						return index + 3;
					}

					if (first != '\u6D0B' || chars[index + 1] != '\u7EA2')
						break;

					tint = Color.Magenta;

					return index + 3;
				}

				if (index + 3 >= end || chars[index + 3] != ']' || chars[index + 2] != '\u8272' || first != '\u84DD' || chars[index + 1] != '\u7EFF')
					break;

				tint = Color.Cyan;

				return index + 4;
		}

		// Every failed match lands here. The loop returns past the next ']', or returns end if
		// there is none, so the caller still moves forward.
		while (index < end) {
			if (chars[index] == ']')
				return index + 1;

			index++;
		}

		return index;
	}

	/// <summary>
	/// Writes chars[start, end) to builder, wrapped in double quotes when encode is false and
	/// passed to EncodingProvider.ᜀ otherwise. An empty run or a null builder writes nothing.
	/// </summary>
	private void AppendLiteral(System.Text.StringBuilder builder, char[] chars, int start, int end, bool encode) {
		if (start >= end || builder == null)
			return;

		if (!encode) {
			builder.Append('"');

			builder.Append(chars, start, end - start);

			builder.Append('"');
		}
		else {
			EncodingProvider.ᜀ(builder, chars, start, end);
		}
	}

	/// <summary>
	/// Starts as Color.Empty and keeps the last matched colour, because a failed match never resets
	/// it.
	/// </summary>
	private Color tint = Color.Empty;
}

#pragma warning restore 1591
