/*
 * Lays out a run of text as positioned glyph runs. The constructor captures the case-transform
 * settings from the format and, inside an equation, writes a resolved opaque color back into that
 * format. LayoutWords first applies the case transform, then cuts the text into plain runs and
 * single-character symbol runs. Those runs go through AddGlyphRuns, which measures each word and
 * advances the shared pen position float_4 and the height float_5. Those two totals then become
 * the element's bounds.
 */
using System;
using System.Drawing;
using System.Text;

internal partial class TextElement : LayoutBox
{
	internal TextElement(Document2 document, string text, CharacterFormat format) : base(document, format)
	{
		string_2 = text;
		enum314_0 = format.method_141();
		enum312_0 = format.method_139();
		bool_3 = format.method_131();
		bool_4 = format.method_137();
		EquationNode equation = document.method_9() as EquationNode;
		if (equation != null && equation.Format() != null && format.method_74() != null && format.method_74().method_22() != null)
		{
			Color color = format.method_74().method_22().method_13(equation.Format().method_4());
			// A fully transparent color is made opaque with the same RGB values, so a color with
			// alpha 0 and red 10 becomes alpha 255 with red 10.
			if (color.A == 0)
			{
				color = Color.FromArgb(255, color);
			}
			// This writes into the caller's format object.
			format.method_101(color);
		}
	}

	internal override void MergeNotSupported(LayoutBox box)
	{
		throw new NotSupportedException("Text element error.");
	}

	protected override void LayoutWords()
	{
		ApplyCaseTransform(method_18());
		float_6 = method_18().ᜁ(32);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < string_2.Length; i++)
		{
			char c = string_2[i];
			// Each character for which CharUtil.smethod_1 holds becomes its own symbol run, and
			// the text gathered so far is flushed first.
			if (CharUtil.smethod_1(c))
			{
				if (stringBuilder.Length > 0)
				{
					AppendTextRun(method_18(), method_19(), stringBuilder.ToString());
					stringBuilder = new StringBuilder();
				}
				AppendSymbolRun(method_18(), method_19(), c.ToString());
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		// The final text run is appended even when empty, and AddGlyphRuns returns early when
		// spr㾒.ᜎ rejects it.
		AppendTextRun(method_18(), method_19(), stringBuilder.ToString());
		method_27(new RectangleF(method_26().X, method_26().Y, float_4, float_5));
		method_10(method_18().ᜎ() / 2f);
		method_1();
	}

	private void AppendSymbolRun(spr䎠 font, spr䎛 fill, string text)
	{
		// float_6 is added only where the output switches between text and symbols, tracked by
		// bool_5. If '=' were a symbol, "x=y" would get two gaps: one before '=' and one before
		// 'y'.
		if (!bool_5)
		{
			float_4 += float_6;
		}
		AddGlyphRuns(font, fill, text);
		bool_5 = true;
	}

	private void AppendTextRun(spr䎠 font, spr䎛 fill, string text)
	{
		if (bool_5)
		{
			float_4 += float_6;
		}
		AddGlyphRuns(font, fill, text);
		bool_5 = false;
	}

	private void AddGlyphRuns(spr䎠 font, spr䎛 fill, string text)
	{
		if (!spr㾒.ᜎ(text))
		{
			return;
		}
		WordEnumerator words = new WordEnumerator(text, font);
		while (words.method_4())
		{
			spr䎠 runFont = font;
			if (words.method_3())
			{
				spr䣭 fallback = WordBreaker.smethod_0(spr䢹.ᜄ(), font.ᜀ(), words.method_2()[0]);
				// When fallback is needed, the font is chosen from the word's first character. If
				// no fallback is found, the original font is kept.
				runFont = ((fallback != null) ? new spr䎠(method_16().method_80(), method_7(), fallback) : font);
			}
			runFont = ImageStreamRenderer.ResolveFontForText(text, runFont);
			SizeF sizeF = runFont.ᜂ(words.method_2());
			PointF pointF = new PointF(float_4, runFont.ᜎ());
			float_4 += sizeF.Width;
			float_5 = Math.Max(sizeF.Height, float_5);
			// Negative spacing from method_105 is clamped to 0.
			float spacing = (method_16().method_105() < 0f) ? 0f : method_16().method_105();
			string word = words.method_2();
			char c = '\0';
			// A word that is a single '\0' character is drawn as a space.
			if (word == c.ToString())
			{
				word = " ";
			}
			spr䟔 run = new spr䟔(runFont, fill, spr䎛.ផ, pointF, word, sizeF, spacing);
			((spr䟑)method_14()).ᜀ(run);
		}
	}

	private void ApplyCaseTransform(spr䎠 font)
	{
		// The transform runs only when font.ᜊ() equals string_0 and neither bool_3 nor bool_4 is
		// set. It rewrites string_2 in place, so GetText returns the transformed text afterwards.
		if (font.ᜊ() != string_0)
		{
			return;
		}
		if (!bool_3 && !bool_4)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int i = 0;
			int length = string_2.Length;
			while (i < length)
			{
				char c = string_2[i];
				stringBuilder.Append(CharUtil.smethod_0(c, enum314_0, enum312_0));
				i++;
			}
			string_2 = stringBuilder.ToString();
		}
	}

	internal string GetText()
	{
		return string_2;
	}
}
