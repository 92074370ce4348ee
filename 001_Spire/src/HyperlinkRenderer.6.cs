/*
 * Holds text-layout helpers for a renderer. It includes a font-style rule that clears some style
 * bits and sets others, and a per-paragraph map that joins the text of every run, records where
 * each run starts and builds one byte per character. A small holder keeps text together with its
 * bounds and style. Roman and Chinese numeral formatters fill an 18-slot formatter table. The
 * static constructor also fills fixed dash, wave and gradient arrays and the font and style lookup
 * tables.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class HyperlinkRenderer
{
	internal sealed class FontStyleEntry
	{
		/// <summary>
		/// Holds the complement of the removed bits, so AND-ing with it clears exactly those bits.
		/// </summary>
		private FontStyle inverseMask;

		private FontStyle addMask;

		public FontStyleEntry(FontStyle removeStyle, FontStyle addStyle)
		{
			inverseMask = (FontStyle)~(int)removeStyle;
			addMask = addStyle;
		}

		public FontStyle ApplyStyle(FontStyle style)
		{
			// & binds tighter than |, so removed bits are cleared before added bits are set; e.g.
			// removing Bold and adding Regular (0) turns Bold|Italic into Italic.
			return style & inverseMask | addMask;
		}
	}

	internal sealed class ParagraphTextMap
	{
		private TextParagraph paragraph;

		/// <summary>
		/// One byte per character of the joined run text; stays null when the paragraph has no runs
		/// or all runs are empty.
		/// </summary>
		internal byte[] EncodedBytes;

		/// <summary>
		/// Start index of each run within the joined text; stays all zero if BuildText returns
		/// early.
		/// </summary>
		internal int[] RangeOffsets;

		public TextParagraph Paragraph()
		{
			return paragraph;
		}

		public ParagraphTextMap(TextParagraph textParagraph)
		{
			paragraph = textParagraph;
			// Sized from the run count before BuildText runs, since BuildText writes one offset
			// per run.
			RangeOffsets = new int[textParagraph.TextRanges.Count];
			BuildText();
		}

		internal void BuildText()
		{
			if (paragraph.TextRanges.Count < 1)
			{
				return;
			}
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < paragraph.TextRanges.Count; i++)
			{
				stringBuilder.Append(paragraph.TextRanges[i].TextInternal);
			}
			int length = stringBuilder.Length;
			// Empty joined text returns here, leaving EncodedBytes null.
			if (length < 1)
			{
				return;
			}
			EncodedBytes = new byte[length];
			CharClassifier.EncodedChar[] chars = new CharClassifier.EncodedChar[length];
			int position = 0;
			for (int rangeIndex = 0; rangeIndex < paragraph.TextRanges.Count; rangeIndex++)
			{
				// Runs "ab", "" and "cde" give offsets 0, 2, 2: an empty run shares its offset
				// with the next run.
				RangeOffsets[rangeIndex] = position;
				int remaining = paragraph.TextRanges[rangeIndex].TextInternal.Length;
				bool isComplexScript = LocaleFonts.acia(paragraph.TextRanges[rangeIndex].Format.Language) == FontScript.ComplexScript;
				// Every character of a complex-script run is seeded with 3, other runs with 0,
				// before the two passes below adjust the bytes in place.
				byte level = isComplexScript ? (byte)3 : (byte)0;
				while (remaining > 0)
				{
					chars[position] = CharClassifier.rgg(stringBuilder[position]);
					EncodedBytes[position] = level;
					remaining--;
					position++;
				}
			}
			// Both calls take EncodedBytes by ref: first with the classified characters, then with
			// the whole joined string.
			CharClassifier.rga(chars, ref EncodedBytes);
			CharClassifier.rga(stringBuilder.ToString(), ref EncodedBytes);
		}
	}

	internal sealed class DeferredText
	{
		private string text;

		private RectangleF bounds;

		private TextStyle2 format;

		public DeferredText(string value, RectangleF area, TextStyle2 style)
		{
			text = value;
			bounds = area;
			format = style;
		}

		public string Text()
		{
			return text;
		}

		public RectangleF Bounds()
		{
			return bounds;
		}

		public TextStyle2 Format()
		{
			return format;
		}
	}

	internal sealed partial class LineRenderer
	{
		/// <summary>
		/// Set when an item goes into an empty list; nothing here clears it.
		/// </summary>
		private bool dirty;

		public void Add(DeferredText item)
		{
			// Null items are ignored and do not set the flag.
			if (item == null)
			{
				return;
			}
			if (glyphItems.Count < 1)
			{
				dirty = true;
			}
			glyphItems.Add(item);
		}
	}

	/// <summary>
	/// Greedy subtraction from largest to smallest value: 0 yields an empty string and negatives
	/// throw. The thousands count is repeated freely, so 1994 gives one 'm', and the remainder 994
	/// passes the 900, 90 and 4 steps. Those steps append strings from AnimationEffectCollection.b.
	/// </summary>
	private static string ToRomanLower(int number)
	{
		int num = 6;
		if (number < 0)
		{
			throw new ArgumentException(AnimationEffectCollection.b("", num));
		}
		StringBuilder stringBuilder = new StringBuilder();
		if (number >= 1000)
		{
			// Append(char, count) repeats the letter, so 2000 gives "mm".
			stringBuilder.Append('m', number / 1000);
			number %= 1000;
		}
		if (number >= 900)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 900;
		}
		if (number >= 500)
		{
			stringBuilder.Append('d');
			number -= 500;
		}
		if (number >= 400)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 400;
		}
		if (number >= 100)
		{
			stringBuilder.Append('c', number / 100);
			number %= 100;
		}
		if (number >= 90)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 90;
		}
		if (number >= 50)
		{
			stringBuilder.Append('l');
			number -= 50;
		}
		if (number >= 40)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 40;
		}
		if (number >= 10)
		{
			stringBuilder.Append('x', number / 10);
			number %= 10;
		}
		if (number >= 9)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 9;
		}
		if (number >= 5)
		{
			stringBuilder.Append('v');
			number -= 5;
		}
		if (number >= 4)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 4;
		}
		if (number >= 1)
		{
			stringBuilder.Append('i', number);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Same greedy steps as ToRomanLower but with uppercase letters, using num 1 instead of 6 for
	/// its lookups.
	/// </summary>
	private static string ToRomanUpper(int number)
	{
		int num = 1;
		if (number < 0)
		{
			throw new ArgumentException(AnimationEffectCollection.b("", num));
		}
		StringBuilder stringBuilder = new StringBuilder();
		if (number >= 1000)
		{
			stringBuilder.Append('M', number / 1000);
			number %= 1000;
		}
		if (number >= 900)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 900;
		}
		if (number >= 500)
		{
			stringBuilder.Append('D');
			number -= 500;
		}
		if (number >= 400)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 400;
		}
		if (number >= 100)
		{
			stringBuilder.Append('C', number / 100);
			number %= 100;
		}
		if (number >= 90)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 90;
		}
		if (number >= 50)
		{
			stringBuilder.Append('L');
			number -= 50;
		}
		if (number >= 40)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 40;
		}
		if (number >= 10)
		{
			stringBuilder.Append('X', number / 10);
			number %= 10;
		}
		if (number >= 9)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 9;
		}
		if (number >= 5)
		{
			stringBuilder.Append('V');
			number -= 5;
		}
		if (number >= 4)
		{
			stringBuilder.Append(AnimationEffectCollection.b("", num));
			number -= 4;
		}
		if (number >= 1)
		{
			stringBuilder.Append('I', number);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Below 100, the tens digit is combined with the ten sign: 23 gives 二十三, 10 gives 十, 15 gives
	/// 十五, 7 gives 七, and 0 gives "".
	/// </summary>
	private static string ToChineseNumeral(int number)
	{
		string text;
		if (number >= 100)
		{
			text = ToNumberString(number);
			// From 100 up, each character c of ToNumberString's result becomes ChineseDigits[c -
			// '0'], so that text must be ASCII digits; "105" becomes 一○五.
			char[] array = text.ToCharArray();
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = ChineseDigits[array[i] - 48];
			}
			return new string(array);
		}
		int tens = number / 10;
		if (tens > 1)
		{
			text = ChineseDigits[tens].ToString() + ChineseDigits[10];
		}
		else if (tens == 1)
		{
			text = ChineseDigits[10].ToString();
		}
		else
		{
			text = "";
		}
		number %= 10;
		if (number > 0)
		{
			text += ChineseDigits[number];
		}
		return text;
	}

	private static float ComputeScaledValue(float value, float offset, float scale, int count)
	{
		// A non-negative value is read as a percentage. value/100 - offset is bounded below at 0
		// by ClampFloat, then scaled: 150 with offset 1 and scale 12 gives 6. A negative value
		// returns its magnitude, so -8 gives 8.
		if (value >= 0f)
		{
			return scale * GraphicsUtils.ClampFloat(value / 100f - offset, 0f, float.PositiveInfinity);
		}
		return 0f - value;
	}

	private static TextUnderlineType GetUnderlineType(DefaultTextRangeProperties properties)
	{
		// A click or mouse-over action forces a single underline whatever the run's own underline
		// setting is.
		if (properties.Click != null || properties.MouseOver != null)
		{
			return TextUnderlineType.Single;
		}
		return properties.TextUnderlineType;
	}

	static HyperlinkRenderer()
	{
		int num = 11;
		DashUnit = new float[2] { 1f, 1f };
		DashHalf = new float[2] { 0.5f, 0.5f };
		DashLongShort = new float[2] { 3f, 2f };
		DashDotWide = new float[2] { 1.5f, 1f };
		DashLong = new float[2] { 8f, 4f };
		DashMedium = new float[2] { 4f, 2f };
		WaveOffsets = new float[4] { 1f, 2f, 3f, 2f };
		WaveOffsetsHalf = new float[4] { 0.5f, 1f, 1.5f, 1f };
		WaveOffsetsDouble = new float[6] { 1f, 2f, 1f, 2f, 3f, 2f };
		WaveOffsetsDoubleHalf = new float[6] { 0.5f, 1f, 0.5f, 1f, 1.5f, 1f };
		GradientStops = new float[4] { 0f, 0.333333f, 0.666667f, 1f };
		GradientStopsSoft = new float[4] { 0f, 0.1f, 0.9f, 1f };
		NewlineSeparators = new char[1] { '\n' };
		string[] labels = new string[38];
		for (int i = 0; i < labels.Length; i++)
		{
			labels[i] = AnimationEffectCollection.b("", num);
		}
		LabelTable = labels;
		// Formatters sit in a fixed slot order and several slots reuse the same method, so any
		// code that picks a slot by position depends on this order.
		Handlers = new IndexFormatter[18]
		{
			new IndexFormatter(ToLowerLetters),
			new IndexFormatter(ToUpperLetters),
			new IndexFormatter(ToNumberString),
			new IndexFormatter(ToNumberString),
			new IndexFormatter(ToRomanLower),
			new IndexFormatter(ToRomanLower),
			new IndexFormatter(ToRomanLower),
			new IndexFormatter(ToRomanUpper),
			new IndexFormatter(ToLowerLetters),
			new IndexFormatter(ToLowerLetters),
			new IndexFormatter(ToUpperLetters),
			new IndexFormatter(ToUpperLetters),
			new IndexFormatter(ToNumberString),
			new IndexFormatter(ToNumberString),
			new IndexFormatter(ToRomanUpper),
			new IndexFormatter(ToRomanUpper),
			new IndexFormatter(ToChineseNumeral),
			new IndexFormatter(ToChineseNumeral)
		};
		DefaultHandler = new IndexFormatter(ToNumberString);
		// Indexes 0 to 9 are digits and index 10 is ten; ToChineseNumeral relies on this layout.
		ChineseDigits = new char[11]
		{
			'○',
			'一',
			'二',
			'三',
			'四',
			'五',
			'六',
			'七',
			'八',
			'九',
			'十'
		};
		FontStyleTable = new SortedList();
		string[] names = new string[9];
		for (int i = 0; i < names.Length; i++)
		{
			names[i] = AnimationEffectCollection.b("", num);
		}
		NameTable = names;
		FallbackFonts = new TextFont[2]
		{
			new TextFont(AnimationEffectCollection.b("", num)),
			new TextFont(AnimationEffectCollection.b("", num))
		};
		// Keys compare case-insensitively under the invariant culture.
		RangeMaskTable = new Hashtable(CaseInsensitiveHashCodeProvider.DefaultInvariant, CaseInsensitiveComparer.DefaultInvariant);
		FontStyleTable.Add(AnimationEffectCollection.b("", num), new FontStyleEntry(FontStyle.Bold, FontStyle.Regular));
		FontStyleTable.Add(AnimationEffectCollection.b("", num), new FontStyleEntry(FontStyle.Bold, FontStyle.Regular));
		RangeMaskTable.Add(AnimationEffectCollection.b("", num), new CharWidthTable(new int[3] { 0, 128, 256 }, new float[3] { float.NaN, 0.5f, float.NaN }));
		RangeMaskTable.Add(AnimationEffectCollection.b("", num), new CharWidthTable(new int[3] { 0, 128, 256 }, new float[3] { float.NaN, 0.5f, float.NaN }));
		RangeMaskTable.Add(AnimationEffectCollection.b("", num), new CharWidthTable(new int[3] { 0, 128, 256 }, new float[3] { float.NaN, 0.5f, float.NaN }));
	}

	/// <summary>
	/// These accessors read fields under other names: RightInset reads currentOffset, TopInset
	/// reads contentOffset, LeftInset reads frameWidth and IsEnabled reads HasBulletLayout.
	/// </summary>
	internal float RightInset()
	{
		return currentOffset;
	}

	internal float BottomInset()
	{
		return bottomInset;
	}

	internal float TopInset()
	{
		return contentOffset;
	}

	internal bool IsEnabled()
	{
		return HasBulletLayout;
	}

	internal float LeftInset()
	{
		return frameWidth;
	}
}
