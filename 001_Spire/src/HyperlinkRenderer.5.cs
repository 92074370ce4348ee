/*
 * Builds styled text runs and bullet labels for slide text by resolving each range's font, scaling
 * its height, and filling unset paragraph values. Font lookup chains from the East Asian font to
 * the complex-script font to the Latin font and then to a shared fallback table. A name starting
 * with '+' is first looked up in the theme font scheme for the range's language. The indent
 * helpers and LayoutTabStop work in the same units as the paragraph margins, and
 * BuildBulletStrings numbers lines with one counter per nesting depth.
 */
using System;
using System.Collections;
using System.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class HyperlinkRenderer
{
	private TextStyle2 CreateRun(SlideTransitionState state, TextRange range)
	{
		// A symbol font supplies both the name and the character set of the run.
		if (range.Format.SymbolFont != null)
		{
			return new TextStyle2(range.Format, range.Format.SymbolFont.FontName, range.Format.SymbolFont.CharSet, this.Measurer.GetPresetClass(), this.colorFormat, this.ScaleValue(range.Format.FontHeight), this.graphicFrame, this.activeSlide, state);
		}
		// Without a symbol font the run gets a fixed name and character set 255.
		return new TextStyle2(range.Format, AnimationEffectCollection.b("", 15), byte.MaxValue, this.Measurer.GetPresetClass(), this.colorFormat, this.ScaleValue(range.Format.FontHeight), this.graphicFrame, this.activeSlide, state);
	}

	private float ScaleValue(float value)
	{
		// A factor of 1 returns the value as is, so fractional heights survive; otherwise the
		// result is rounded, e.g. 10.5 at 1.5 gives 15.75, which becomes 16.
		if (this.scaleFactor == 1f)
		{
			return value;
		}
		return (float)Math.Round(value * this.scaleFactor);
	}

	private string ResolveLatinFont(TextRange range, out byte charSet)
	{
		TextFont textFont = range.Format.LatinFont;
		if (textFont == null)
		{
			// FallbackFonts is indexed one-based by fontCollectionIndex.
			textFont = FallbackFonts[(byte)this.fontCollectionIndex - 1];
		}
		if (textFont == null)
		{
			charSet = 255;
			return null;
		}
		string text = textFont.FontName;
		charSet = textFont.CharSet;
		if (text == null || text.Length == 0)
		{
			charSet = 255;
			return null;
		}
		// A leading '+' marks a theme reference. If the theme gives nothing, the literal TextFont
		// name is used.
		if (text[0] == '+')
		{
			string themeFont = this.ResolveThemeFont(text, range);
			if (themeFont != null && themeFont.Length != 0)
			{
				return themeFont;
			}
		}
		return this.ResolveFontName(textFont);
	}

	private string ResolveEastAsianFont(TextRange range, out byte charSet)
	{
		TextFont textFont = range.Format.EastAsianFont;
		if (textFont == null)
		{
			// A missing or empty East Asian font defers to the complex-script chain, which in turn
			// ends at the Latin font. Each step overwrites charSet with its own font's value.
			return this.ResolveComplexScriptFont(range, out charSet);
		}
		string text = textFont.FontName;
		charSet = textFont.CharSet;
		if (text == null || text.Length == 0)
		{
			return this.ResolveComplexScriptFont(range, out charSet);
		}
		if (text[0] == '+')
		{
			string themeFont = this.ResolveThemeFont(text, range);
			if (themeFont != null && themeFont.Length != 0)
			{
				return themeFont;
			}
		}
		string fontName = this.ResolveFontName(textFont);
		if (fontName == null || fontName.Length == 0)
		{
			return this.ResolveComplexScriptFont(range, out charSet);
		}
		return fontName;
	}

	private string ResolveComplexScriptFont(TextRange range, out byte charSet)
	{
		TextFont textFont = range.Format.ComplexScriptFont;
		if (textFont == null)
		{
			// The complex-script font falls back to the Latin font whenever it is missing, empty
			// or resolves to nothing.
			return this.ResolveLatinFont(range, out charSet);
		}
		string text = textFont.FontName;
		charSet = textFont.CharSet;
		if (text == null || text.Length == 0)
		{
			return this.ResolveLatinFont(range, out charSet);
		}
		if (text[0] == '+')
		{
			string themeFont = this.ResolveThemeFont(text, range);
			if (themeFont != null && themeFont.Length != 0)
			{
				return themeFont;
			}
		}
		string fontName = this.ResolveFontName(textFont);
		if (fontName == null || fontName.Length == 0)
		{
			return this.ResolveLatinFont(range, out charSet);
		}
		return fontName;
	}

	private string ResolveThemeFont(string fontName, TextRange range)
	{
		// Names not matching either prefix return null, so callers keep the literal font name.
		if (fontName[0] != '+')
		{
			return null;
		}
		if (fontName.StartsWith(AnimationEffectCollection.b("", 18)))
		{
			return this.fontScheme.MinorFont.achz(range.Format.Language);
		}
		if (fontName.StartsWith(AnimationEffectCollection.b("", 18)))
		{
			return this.fontScheme.MajorFont.achz(range.Format.Language);
		}
		return null;
	}

	private TextStyle2 CreateFontRun(SlideTransitionState state, TextRange range, TextFont font, string presetClass, bool resetFlags)
	{
		TextStyle2 style;
		if (font != null)
		{
			DefaultTextRangeProperties format = range.Format;
			string fontName = this.ResolveFontName(font);
			style = new TextStyle2(format, fontName, font.CharSet, presetClass, this.colorFormat, this.ScaleValue(range.Format.FontHeight), this.graphicFrame, this.activeSlide, state);
		}
		else
		{
			// A null font yields an empty name with character set 255.
			style = new TextStyle2(range.Format, "", byte.MaxValue, presetClass, this.colorFormat, this.ScaleValue(range.Format.FontHeight), this.graphicFrame, this.activeSlide, state);
		}
		if (resetFlags)
		{
			style.gss(false);
			style.gsr(false);
		}
		return style;
	}

	internal static float GetParagraphHeight(TextParagraph paragraph, float extra)
	{
		// The result is the larger of the hanging indent plus extra and the first-line indent, and
		// never less than zero. For LeftMargin 36, Indent -18 and extra 10 on a bulleted line with
		// text, the values are 28 and 36, giving 36.
		float num = Math.Max(GetHangingIndent(paragraph) + extra, GetFirstLineIndent(paragraph));
		if (!(num > 0f))
		{
			return 0f;
		}
		return num;
	}

	internal static float GetFirstLineIndent(TextParagraph paragraph)
	{
		TextParagraphProperties properties = paragraph.ParagraphProperties;
		float indent;
		// Without a bullet or text, the first line starts at LeftMargin + Indent.
		if (properties.TextTextBulletType <= TextBulletType.None || paragraph.TextInternal.Length <= 0)
		{
			indent = properties.LeftMargin + properties.Indent;
		}
		else
		{
			float start = properties.LeftMargin + properties.Indent;
			if (properties.Indent >= 0f)
			{
				indent = start;
			}
			else if (start >= 0f)
			{
				// A bulleted line with a negative indent places its text at LeftMargin while the
				// bullet hangs left. If margin plus indent goes below zero, -Indent is used
				// instead, e.g. LeftMargin 10 and Indent -20 give 20.
				indent = properties.LeftMargin;
			}
			else
			{
				indent = -properties.Indent;
			}
		}
		if (indent > 0f)
		{
			return indent;
		}
		return 0f;
	}

	internal static float GetHangingIndent(TextParagraph paragraph)
	{
		TextParagraphProperties properties = paragraph.ParagraphProperties;
		if (properties.Indent >= 0f)
		{
			return properties.LeftMargin;
		}
		// With a negative indent, the hanging position is the margin reduced by the indent and
		// clamped at zero, e.g. 10 and -20 give 0.
		float indent = properties.LeftMargin + properties.Indent;
		if (indent >= 0f)
		{
			return indent;
		}
		return 0f;
	}

	private void LayoutTabStop(ArrayList offsets, TabAlignmentType alignment, RunCursor cursor, float tabPosition, float start, float decimalPosition, float limit, ref float end)
	{
		// Left alignment (0) adds no offset and leaves end unchanged.
		if (alignment == 0)
		{
			return;
		}
		float position = start;
		switch (alignment)
		{
		case TabAlignmentType.Center:
			// Centring is clamped so the segment does not pass limit. For start 50, end 80, tab
			// 120 and limit 130, the position is 105, which is pulled back to 100.
			position = tabPosition - (end - start) / 2f;
			if (position + (end - start) > limit)
			{
				position = limit - (end - start);
			}
			break;
		case TabAlignmentType.Right:
			position = tabPosition - (end - start);
			break;
		case TabAlignmentType.Decimal:
			// Places decimalPosition on the tab stop.
			position = tabPosition - (decimalPosition - start);
			if (position + (end - start) > limit)
			{
				position = limit - (end - start);
			}
			break;
		}
		if (position < start)
		{
			position = start;
		}
		offsets.Add(new PositionOffset(cursor, position));
		// end moves by the same shift as the segment. With right alignment and the numbers above,
		// the position becomes 90 and end becomes 110.
		end += position - start;
	}

	/// <summary>
	/// Replaces NaN (unset) values with fixed defaults, such as a font height of 18 and hanging
	/// punctuation on.
	/// </summary>
	private void ResetParagraphDefaults(TextParagraphProperties properties)
	{
		if (float.IsNaN(properties.actc))
		{
			properties.actc = 100f;
		}
		if (double.IsNaN(properties.acto))
		{
			properties.acto = 0.0;
		}
		if (double.IsNaN(properties.actp))
		{
			properties.actp = 0.0;
		}
		if (double.IsNaN(properties.actq))
		{
			properties.actq = 0.0;
		}
		DefaultTextRangeProperties defaults = properties.DefaultTextRangeProperties;
		if (float.IsNaN(defaults.ScriptDistance))
		{
			defaults.ScriptDistance = 0f;
		}
		if (float.IsNaN(defaults.FontHeight))
		{
			defaults.FontHeight = 18f;
		}
		if (properties.HangingPunctuation == TriState.Null)
		{
			properties.HangingPunctuation = TriState.True;
		}
	}

	internal string[] GetBulletTexts()
	{
		return BuildBulletStrings(this.paragraphs);
	}

	/// <summary>
	/// Returns one entry per line after splitting on NewlineSeparators, so the array can be longer
	/// than paragraphs. Both per-depth arrays hold 10 slots, so Depth must lie in 0 to 9.
	/// </summary>
	internal static string[] BuildBulletStrings(TextParagraph[] paragraphs)
	{
		ArrayList result = new ArrayList(paragraphs.Length);
		int[] counters = new int[10];
		TextParagraph[] lastByDepth = new TextParagraph[10];
		TextParagraph previous = null;
		for (int i = 0; i < paragraphs.Length; i++)
		{
			TextParagraph paragraph = paragraphs[i];
			TextParagraphProperties properties = paragraph.ParagraphProperties;
			string[] lines = paragraph.TextInternal.Split(NewlineSeparators);
			for (int j = 0; j < lines.Length; j++)
			{
				string line = lines[j];
				if (line.Length == 0)
				{
					// Empty lines get null and do not update lastByDepth or previous.
					result.Add(null);
					continue;
				}
				switch (properties.TextTextBulletType)
				{
				case TextBulletType.Symbol:
					result.Add(new string((char)properties.acta, 1));
					break;
				case TextBulletType.Numbered:
				{
					TextParagraph last = lastByDepth[paragraph.Depth];
					// Numbering continues only when the last paragraph at this depth was numbered
					// with the same style (actf) and start value (acte), and this paragraph is not
					// deeper than the previous one. Otherwise the counter restarts at acte.
					if (last != null && paragraph.Depth <= previous.Depth && last.HasBullet && last.ParagraphProperties.acsx == TextBulletType.Numbered && properties.actf == last.ParagraphProperties.actf && properties.acte == last.ParagraphProperties.acte)
					{
						counters[paragraph.Depth]++;
					}
					else
					{
						counters[paragraph.Depth] = properties.acte;
					}
					StringBuilder builder = new StringBuilder();
					IndexFormatter formatter = DefaultHandler;
					// The sbyte cast turns high byte values negative. Out-of-range styles then use
					// DefaultHandler with no label format.
					int style = (sbyte)properties.actf;
					if (style >= 0 && style < Handlers.Length)
					{
						formatter = Handlers[style];
					}
					if (style >= 0 && style < LabelTable.Length)
					{
						builder.AppendFormat(LabelTable[style], formatter.Invoke(counters[paragraph.Depth]));
					}
					else
					{
						builder.Append(formatter.Invoke(counters[paragraph.Depth]));
					}
					result.Add(builder.ToString());
					break;
				}
				default:
					result.Add(null);
					break;
				}
				lastByDepth[paragraph.Depth] = previous = paragraph;
			}
		}
		return (string[])result.ToArray(typeof(string));
	}

	private static string ToLowerLetters(int number)
	{
		// Letters repeat after z: 1 gives "a", 26 gives "z", and 28 gives 27 % 26 = 1, so 'b'
		// written 27 / 26 + 1 = 2 times, "bb".
		number--;
		char letter = (char)(97 + number % 26);
		number = number / 26 + 1;
		return new string(letter, number);
	}

	private static string ToUpperLetters(int number)
	{
		number--;
		char letter = (char)(65 + number % 26);
		number = number / 26 + 1;
		return new string(letter, number);
	}

	private static string ToNumberString(int number)
	{
		return number.ToString();
	}
}
