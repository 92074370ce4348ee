/*
 * Measures text spans for rendering by splitting them into pieces of one font kind (Latin, East
 * Asian, complex script, symbol), measuring each piece with a style for that kind and summing the
 * widths. The same walk also yields line height and descent from the fonts used, or a set of flags
 * for the kinds found. Tab advances come from a paragraph's tab stops or a default interval, and
 * TrimLineEnd finds where a line of a given width must break. Font construction resolves
 * '+'-prefixed theme names through fontScheme, scales sizes by scaleFactor and falls back to a
 * fixed family when creating the font throws.
 */
using System;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class HyperlinkRenderer
{
	#region Others
	private float MeasureSpan(RunCursor start, RunCursor end, TextRange range)
	{
		return this.MeasureSegments(start, end, range, null);
	}

	/// <summary>
	/// Each kind's style is created lazily, on the first piece of that kind, so a kind absent from
	/// the span never gets one. When styles is non-null the created styles go to slot 0 Latin, 1
	/// EastAsian, 2 ComplexScript and 3 Symbol, and unused slots stay null. Because the loop is
	/// do-while, one piece is extracted and measured even when start is not before end.
	/// </summary>
	private float MeasureSegments(RunCursor start, RunCursor end, TextRange range, TextStyle2[] styles)
	{
		TextStyle2 latinStyle = null;
		TextStyle2 eastAsianStyle = null;
		TextStyle2 complexStyle = null;
		TextStyle2 symbolStyle = null;
		float num = 0f;
		do
		{
			CharClassifier.FontKind kind;
			// ExtractText advances start by ref past the returned piece; the loop condition
			// depends on that advance to end.
			string text = RunCursor.ExtractText(ref start, end, out kind, false);
			TextStyle2 style;
			switch (kind)
			{
			case CharClassifier.FontKind.EastAsian:
				if (eastAsianStyle == null)
				{
					eastAsianStyle = this.CreateHeadingRun(null, range);
					if (styles != null)
					{
						styles[1] = eastAsianStyle;
					}
				}
				style = eastAsianStyle;
				break;
			case CharClassifier.FontKind.ComplexScript:
				if (complexStyle == null)
				{
					complexStyle = this.CreateFallbackRun(null, range);
					if (styles != null)
					{
						styles[2] = complexStyle;
					}
				}
				style = complexStyle;
				break;
			case CharClassifier.FontKind.Symbol:
				if (symbolStyle == null)
				{
					symbolStyle = this.CreateRun(null, range);
					if (styles != null)
					{
						styles[3] = symbolStyle;
					}
				}
				style = symbolStyle;
				break;
			default:
				if (latinStyle == null)
				{
					latinStyle = this.CreateTextRun(null, range);
					if (styles != null)
					{
						styles[0] = latinStyle;
					}
				}
				style = latinStyle;
				break;
			}
			// Widths simply add up: "ab" in Latin followed by East Asian text measures as
			// width("ab", Latin style) plus the East Asian piece's width.
			num += this.MeasureWrappedText(text, style).Width;
		}
		while (RunCursor.IsBefore(start, end));
		return num;
	}

	/// <summary>
	/// Returns the same width as MeasureSegments and reports the largest line height and the
	/// largest descent over only the styles the span actually used.
	/// </summary>
	private float MeasureRunHeights(RunCursor start, RunCursor end, TextRange range, out float lineHeight, out float descent)
	{
		TextStyle2[] array = new TextStyle2[4];
		float result = this.MeasureSegments(start, end, range, array);
		lineHeight = (descent = 0f);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != null)
			{
				// The two maxima are taken separately, so the height and the descent can come from
				// different styles.
				GetLineMetrics(array[i].gss(96f).ret(), out float height, out float fontDescent);
				if (lineHeight < height)
				{
					lineHeight = height;
				}
				if (descent < fontDescent)
				{
					descent = fontDescent;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same walk as MeasureSegments but with caller-supplied styles, no style creation, and one
	/// flag OR-ed in per piece; since flags starts at 0 it ends as exactly the set of kinds met.
	/// </summary>
	private float MeasureFlaggedWidth(RunCursor start, RunCursor end, TextStyle2 latinStyle, TextStyle2 eastAsianStyle, TextStyle2 complexStyle, TextStyle2 symbolStyle, out RunFlags flags)
	{
		float num = 0f;
		flags = 0;
		do
		{
			CharClassifier.FontKind kind;
			string text = RunCursor.ExtractText(ref start, end, out kind, false);
			TextStyle2 style;
			switch (kind)
			{
			case CharClassifier.FontKind.EastAsian:
				flags |= RunFlags.EastAsian;
				style = eastAsianStyle;
				break;
			case CharClassifier.FontKind.ComplexScript:
				flags |= RunFlags.ComplexScript;
				style = complexStyle;
				break;
			case CharClassifier.FontKind.Symbol:
				flags |= RunFlags.Symbol;
				style = symbolStyle;
				break;
			default:
				flags |= RunFlags.Latin;
				style = latinStyle;
				break;
			}
			num += this.MeasureWrappedText(text, style).Width;
		}
		while (RunCursor.IsBefore(start, end));
		return num;
	}

	/// <summary>
	/// Line height is 1.2 times the point size, and descent is that height split by the family's
	/// cell descent share. Example: a 10 pt font with ascent 1800 and descent 200 gives lineHeight
	/// 12 and descent 12 × 200 / 2000 = 1.2.
	/// </summary>
	internal static void GetLineMetrics(Font font, out float lineHeight, out float descent)
	{
		FontFamily fontFamily = font.FontFamily;
		lineHeight = font.SizeInPoints * 1.2f;
		float cellAscent = fontFamily.GetCellAscent(font.Style);
		float cellDescent = fontFamily.GetCellDescent(font.Style);
		float num = cellAscent + cellDescent;
		descent = lineHeight * cellDescent / num;
	}

	/// <summary>
	/// Returns the distance from position to the next tab position; alignment stays Left unless an
	/// explicit tab stop is the target.
	/// </summary>
	private float GetTabOffset(RunCursor cursor, float position, out TabAlignmentType alignment)
	{
		TextParagraph textParagraph = cursor.Paragraph();
		alignment = TabAlignmentType.Left;
		TabStopCollection tabStops = cursor.Paragraph().ParagraphProperties.acts;
		float interval;
		// A non-positive actr becomes 1E-05 so the default-interval formula never divides by zero.
		if (cursor.Paragraph().ParagraphProperties.actr <= 0.0)
		{
			interval = 1E-05f;
		}
		else
		{
			interval = (float)cursor.Paragraph().ParagraphProperties.actr;
		}
		if (tabStops == null)
		{
			// With no stops, a position left of the margin jumps to LeftMargin plus Indent.
			if (position < textParagraph.ParagraphProperties.LeftMargin)
			{
				return textParagraph.ParagraphProperties.LeftMargin + textParagraph.ParagraphProperties.Indent - position;
			}
			// Next multiple of interval strictly past position: interval 72, position 100 gives
			// floor(2.39) = 2, so 144 − 100 = 44; position 144 gives 216 − 144 = 72, so a position
			// on a multiple still advances.
			return (float)Math.Floor((double)(1f + position / interval)) * interval - position;
		}
		// Stops at the first stop whose Position exceeds position, which is the next stop only
		// when stops are in ascending Position order.
		int i = 0;
		while (i < tabStops.Count && tabStops[i].Position <= position)
		{
			i++;
		}
		if (i < tabStops.Count)
		{
			// A position still left of the margin, whose next stop lies beyond the margin, tabs to
			// the left margin with Left alignment.
			if (position < textParagraph.ParagraphProperties.LeftMargin && tabStops[i].Position > textParagraph.ParagraphProperties.LeftMargin)
			{
				return textParagraph.LeftMargin - position;
			}
			alignment = tabStops[i].Alignment;
			return (float)(tabStops[i].Position - position);
		}
		// Every stop is at or before position, so the same margin and default-interval rules as
		// the no-stops case apply, without the Indent.
		if (position < textParagraph.ParagraphProperties.LeftMargin)
		{
			return textParagraph.ParagraphProperties.LeftMargin - position;
		}
		return (float)Math.Floor((double)(1f + position / interval)) * interval - position;
	}

	/// <summary>
	/// Subtracts each character's width, measured alone with the Latin style of the start range
	/// whatever its kind, from width. Returns the cursor at the first character that no longer
	/// fits, or end when all fit.
	/// </summary>
	private RunCursor TrimLineEnd(RunCursor start, RunCursor end, float width)
	{
		TextRange range = start.Range();
		bool hangingPunctuation = start.Paragraph().ParagraphProperties.HangingPunctuation == TriState.True;
		TextStyle2 style = this.CreateTextRun(null, range);
		RunCursor cursor = start;
		bool previousHanging = false;
		bool hanging = false;
		// One leading tab is stepped over without using any width.
		if (RunCursor.IsBefore(cursor, end) && cursor.CurrentChar() == '\t')
		{
			cursor.StepForward();
		}
		while (RunCursor.IsBefore(cursor, end))
		{
			width -= this.MeasureWrappedText(new string(cursor.CurrentChar(), 1), style).Width;
			// hanging can be true only when the paragraph's HangingPunctuation is True and
			// CharClassifier.rgd accepts the character.
			hanging = hangingPunctuation && CharClassifier.rgd(cursor.CurrentChar());
			if (width < 0f)
			{
				// When both the overflowing character and the one before it pass that test, the
				// break moves one character earlier, so the two stay together on the next line.
				if (hanging && previousHanging)
				{
					cursor.StepBackward();
				}
				return cursor;
			}
			previousHanging = hanging;
			cursor.StepForward();
		}
		return cursor;
	}
	#endregion

	#region Global methods
	/// <summary>
	/// A null font or empty name gives a fixed default name, and a name not starting with '+' is
	/// returned unchanged. A '+' name is matched against six references to the minor or major
	/// Latin, East Asian or complex script font of fontScheme. An unmatched reference also gives
	/// the default.
	/// </summary>
	internal string ResolveFontName(TextFont font)
	{
		if (font == null)
		{
			return AnimationEffectCollection.b("\u2724\ud3da\u88aa\u7c9d\uab5f\u4043\ueb07\u66da\ub8c4\uc001\uefc7\ue46e\ua60b\uc19c\u39e4\ua50a\uf97c\u0e04", 15);
		}
		string text = font.FontName;
		if (text == null || text.Length == 0)
		{
			return AnimationEffectCollection.b("\u2724\ud3da\u88aa\u7c9d\uab5f\u4043\ueb07\u66da\ub8c4\uc001\uefc7\ue46e\ua60b\uc19c\u39e4\ua50a\uf97c\u0e04", 15);
		}
		if (text[0] != '+')
		{
			return text;
		}
		TextFont textFont = null;
		if (text == AnimationEffectCollection.b("\u7b12\uf7d6\u9b9f\uba04", 15))
		{
			textFont = this.fontScheme.MinorFont.LatinFont;
		}
		else if (text == AnimationEffectCollection.b("\ub348\u3fce\ue9d5", 15))
		{
			textFont = this.fontScheme.MinorFont.EastAsianFont;
		}
		else if (text == AnimationEffectCollection.b("\u7b12\uf7d6\u9b9f\uba04\ua86a\u7178\ud916", 15))
		{
			textFont = this.fontScheme.MinorFont.ComplexScriptFont;
		}
		else if (text == AnimationEffectCollection.b("\u2724\ud3da\u88aa\u7c9d", 15))
		{
			textFont = this.fontScheme.MajorFont.LatinFont;
		}
		else if (text == AnimationEffectCollection.b("\u748c", 15))
		{
			textFont = this.fontScheme.MajorFont.EastAsianFont;
		}
		else if (text == AnimationEffectCollection.b("\u2724\ud3da\u88aa\u7c9d\uca06\u247e\ue536\uf9e6", 15))
		{
			textFont = this.fontScheme.MajorFont.ComplexScriptFont;
		}
		if (textFont != null)
		{
			// The scheme font's name is returned as is, without being resolved again.
			text = textFont.FontName;
		}
		else
		{
			text = AnimationEffectCollection.b("\u2724\ud3da\u88aa\u7c9d\uab5f\u4043\ueb07\u66da\ub8c4\uc001\uefc7\ue46e\ua60b\uc19c\u39e4\ua50a\uf97c\u0e04", 15);
		}
		return text;
	}

	/// <summary>
	/// Only TriState.True sets Bold or Italic; Underline is added only when the underline type,
	/// read as a signed byte, is above zero.
	/// </summary>
	internal FontStyle GetFontStyle(TextRange range)
	{
		FontStyle fontStyle = FontStyle.Regular;
		if (range.IsBold == TriState.True)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (range.IsItalic == TriState.True)
		{
			fontStyle |= FontStyle.Italic;
		}
		if ((sbyte)range.TextUnderlineType > 0)
		{
			fontStyle |= FontStyle.Underline;
		}
		return fontStyle;
	}

	internal float GetFontHeight(TextRange range)
	{
		return this.ScaleSize(range.Format.FontHeight);
	}

	/// <summary>
	/// At a scale factor of exactly 1 the size passes through unrounded; otherwise Math.Round
	/// applies, rounding halves to even: factor 1.5 on 11 gives 16.5, which becomes 16.
	/// </summary>
	internal float ScaleSize(float size)
	{
		float num = size * this.scaleFactor;
		if (this.scaleFactor != 1f)
		{
			return (float)Math.Round(num);
		}
		return num;
	}

	/// <summary>
	/// Takes its run formatting from TextRanges[0], so the paragraph needs at least one range.
	/// BulletSize / 100 turns a percentage into a factor, so 75 gives 0.75.
	/// </summary>
	internal Font GetBulletFont(TextParagraph paragraph)
	{
		TextRange textRange = paragraph.TextRanges[0];
		TextParagraphProperties textParagraphProperties = paragraph.ParagraphProperties;
		if (textParagraphProperties.IsBulletInheritFont == TriState.True && textParagraphProperties.TextTextBulletType == TextBulletType.Symbol)
		{
			return this.CreateScaledFont(textRange, textParagraphProperties.BulletFont, textParagraphProperties.BulletSize / 100f, true);
		}
		// On this path non-symbol bullets lose bold and italic but keep underline, and symbol
		// bullets become fully regular.
		Font font = this.CreateScaledFont(textRange, textRange.Format.LatinFont, textParagraphProperties.BulletSize / 100f, false);
		if (font.Style == FontStyle.Regular)
		{
			return font;
		}
		if (textParagraphProperties.TextTextBulletType != TextBulletType.Symbol)
		{
			return new Font(font.FontFamily, font.SizeInPoints, font.Style & ~(FontStyle.Bold | FontStyle.Italic));
		}
		return new Font(font.FontFamily, font.SizeInPoints, FontStyle.Regular);
	}

	internal Font GetLatinFont(TextRange range)
	{
		return this.CreateScaledFont(range, range.Format.LatinFont, 1f, false);
	}

	internal Font GetSymbolFont(TextRange range)
	{
		return this.CreateScaledFont(range, range.Format.SymbolFont, 1f, false);
	}

	/// <summary>
	/// Takes the format font that matches the script LocaleFonts.acia gives for the language, and
	/// none for other scripts. A font whose name equals the NameTable entry at fontCollectionIndex
	/// × 3 + script is dropped, so CreateScaledFont uses the locale font instead.
	/// </summary>
	private Font GetRunFont(TextRange range)
	{
		FontScript script = LocaleFonts.acia(range.Format.Language);
		TextFont latinFont = null;
		switch (script)
		{
		case FontScript.Latin:
			latinFont = range.Format.LatinFont;
			break;
		case FontScript.EastAsian:
			latinFont = range.Format.EastAsianFont;
			break;
		case FontScript.ComplexScript:
			latinFont = range.Format.ComplexScriptFont;
			break;
		}
		if (latinFont != null && latinFont.FontName == NameTable[(byte)this.fontCollectionIndex * 3 + (int)script])
		{
			latinFont = null;
		}
		return this.CreateScaledFont(range, latinFont, 1f, false);
	}

	/// <summary>
	/// The name is lowercased to find a FontStyleTable entry, which can change the requested style
	/// before the Font is built.
	/// </summary>
	private static Font CreateFont(string fontName, float size, FontStyle style)
	{
		string key = fontName.ToLower();
		FontStyleEntry value = (FontStyleEntry)FontStyleTable[key];
		if (value != null)
		{
			style = value.ApplyStyle(style);
		}
		return new Font(fontName, size, style);
	}

	/// <summary>
	/// Size is font height × scale, × 0.7 when ScriptDistance is non-zero, then passed through
	/// ScaleValue and raised to at least 1. Any failure creating the font is logged and a fixed
	/// fallback family is used at the same size and style.
	/// </summary>
	private Font CreateScaledFont(TextRange range, TextFont textFont, float scale, bool regularStyle)
	{
		FontStyle fontStyle = regularStyle ? FontStyle.Regular : this.GetFontStyle(range);
		float num = this.GetFontHeight(range) * scale;
		num *= (range.Format.ScriptDistance == 0f) ? 1f : 0.7f;
		// A negative scale replaces the size computed above, 0.7 factor included: −0.12 gives
		// (short)12.5 = 12, then ScaleSize(12).
		if (scale < 0f)
		{
			num = this.ScaleSize((short)(-scale * 100f + 0.5));
		}
		num = this.ScaleValue(num);
		// System.Drawing.Font rejects sizes of zero or less, so tiny or negative results are
		// clamped to 1.
		if (num < 1f)
		{
			num = 1f;
		}
		Font font;
		try
		{
			if (textFont != null)
			{
				font = CreateFont(this.ResolveFontName(textFont), num, fontStyle);
			}
			else
			{
				font = CreateFont(this.localeFonts.acib(range.Format.Language), num, fontStyle);
			}
		}
		catch (Exception x)
		{
			GraphicsUtils.LogException(x);
			font = CreateFont(AnimationEffectCollection.b("\u598b\u3f30\ue67b\uc718\uac74\ub242\u7925\uf3c6\ue3c3\ub5a2\uebb1\uc4c6\uea48\ub4ee\u1027\u920b\ued22\u6a25\uba9f\ud217", 3), num, fontStyle);
		}
		return font;
	}

	/// <summary>
	/// The three style builders differ only in the font resolver and the Measurer preset call; each
	/// passes the unscaled FontHeight through ScaleValue, not ScaleSize.
	/// </summary>
	private TextStyle2 CreateTextRun(SlideTransitionState state, TextRange range)
	{
		byte fontFlags;
		string fontName = this.ResolveLatinFont(range, out fontFlags);
		return new TextStyle2(range.Format, fontName, fontFlags, this.Measurer.GetPresetId(), this.colorFormat, this.ScaleValue(range.Format.FontHeight), this.graphicFrame, this.activeSlide, state);
	}

	private TextStyle2 CreateHeadingRun(SlideTransitionState state, TextRange range)
	{
		byte fontFlags;
		string fontName = this.ResolveEastAsianFont(range, out fontFlags);
		return new TextStyle2(range.Format, fontName, fontFlags, this.Measurer.GetPresetName(), this.colorFormat, this.ScaleValue(range.Format.FontHeight), this.graphicFrame, this.activeSlide, state);
	}

	private TextStyle2 CreateFallbackRun(SlideTransitionState state, TextRange range)
	{
		byte fontFlags;
		string fontName = this.ResolveComplexScriptFont(range, out fontFlags);
		return new TextStyle2(range.Format, fontName, fontFlags, this.Measurer.GetPresetName(), this.colorFormat, this.ScaleValue(range.Format.FontHeight), this.graphicFrame, this.activeSlide, state);
	}
	#endregion
}
