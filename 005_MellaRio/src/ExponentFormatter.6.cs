/*
 * Copies font, color, line and fill settings from source cell, rich-text and chart-element objects
 * onto their target counterparts, and counts the digits of a number written without an exponent.
 * CopyCellStyle, CopyFontColor and ApplyRichTextRuns share one pattern: copy fill and line through
 * CopyChartElement and CopyShapeFormat, then build a Font with CreateFontFromStyle and force
 * colors with zero alpha to full opacity. The isLoaded and sheet fields decide how much line and
 * text detail is copied.
 */
using System;
using System.Drawing;
using System.Globalization;

internal partial class ExponentFormatter : IDisposable
{
	/// <summary>
	/// Expands the value's scientific notation into plain digits, then returns 1 plus the number of
	/// characters after the decimal separator, or 1 if none remain. For example, 1.5E-05 gives
	/// mantissa "15" and exponent 5, so five zeros are prepended to get "0.000015" and the result
	/// is 7.
	/// </summary>
	private int NormalizeScientific(double value)
	{
		// Convert.ToChar needs the culture's decimal separator to be exactly one character.
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		int count = 1;
		string digits = "";
		string text = value.ToString();
		int upperIndex = text.IndexOf("E");
		int lowerIndex = text.IndexOf("e");
		// An exponent letter can never be at index 0, so a positive index is enough to detect
		// scientific notation.
		if (upperIndex > 0 || lowerIndex > 0)
		{
			string[] parts;
			if (upperIndex > 0)
			{
				parts = text.Split('E');
			}
			else
			{
				parts = text.Split('e');
			}
			// The sign is dropped because only the digits are counted.
			if (parts[0][0] == '-')
			{
				parts[0] = parts[0].Substring(1);
			}
			int separatorIndex = parts[0].IndexOf(separator);
			int exponent = Math.Abs(Convert.ToInt32(parts[1]));
			if (separatorIndex > 0)
			{
				digits = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
				if (parts[1][0] == '-')
				{
					// For a negative exponent this is the number of leading zeros still needed
					// once the separator's current position is taken into account.
					int zeros = exponent - (separatorIndex - 1);
					if (zeros > 0)
					{
						while (zeros > 0)
						{
							digits = "0" + digits;
							zeros--;
						}
						digits = digits[0].ToString() + separator + digits.Substring(1);
					}
					else if (zeros < 0)
					{
						// A negative count means the separator stays inside the digit string,
						// moved left by that many places.
						digits = digits.Substring(0, separatorIndex + zeros) + separator + digits.Substring(separatorIndex + zeros);
					}
				}
				else
				{
					while (exponent > 0)
					{
						digits += "0";
						exponent--;
					}
				}
			}
			else
			{
				digits = parts[0];
				if (parts[1][0] == '-')
				{
					// With no separator in the mantissa, every digit after the first counts toward
					// the shift.
					int shift = exponent - (digits.Length - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							digits = "0" + digits;
							shift--;
						}
						digits = digits[0].ToString() + separator + digits.Substring(1);
					}
					else if (shift < 0)
					{
						digits = digits.Substring(0, digits.Length + shift) + separator + digits.Substring(digits.Length + shift);
					}
				}
				else
				{
					while (exponent > 0)
					{
						digits += "0";
						exponent--;
					}
				}
			}
			text = digits;
		}
		// Numbers without a separator skip the loop and keep count at 1.
		int index = text.IndexOf(separator, 0);
		if (index > 0)
		{
			for (int position = index + 1; position < text.Length; position++)
			{
				count++;
			}
		}
		return count;
	}
	/// <summary>
	/// The string value is applied only when it is neither null nor empty, so an empty source never
	/// overwrites the target.
	/// </summary>
	private void CopyCellStyle(sprἊ source, CellTarget target)
	{
		CopyFontColor((BlockElement)source, target.ᜀ());
		target.ᜀ(ValueConverter3.ᜀ(source.ᜄ()));
		target.ᜁ(ValueConverter3.ᜀ(source.ᜅ()));
		target.ᜀ(source.ᜋ());
		if (source.ᜂ() != null)
		{
			if (source.ᜂ() != "")
			{
				target.ᜀ(source.ᜂ());
			}
		}
	}
	private void WriteCellValue(CellRecord2 record, CellWriter3 writer, CellValueSink sink)
	{
		// Font and color are written only when one of these two settings is present; an empty
		// color is skipped.
		if (writer.ᜈ() != null || writer.ᜉ() != -1)
		{
			sink.ᜀ(CreateFontFromStyle(writer.ᜋ()));
			System.Drawing.Color clr = writer.ᜋ().lhx();
			if (!clr.IsEmpty)
			{
				sink.ᜀ(ToOpaqueColor(writer.ᜋ().lhx()));
			}
		}
		sink.ᜀ(writer.ᜆ());
		// An explicit font name takes precedence; the indexed lookup is used only when the name is
		// missing and the index is non-zero.
		if (!writer.ᜆ())
		{
			int fontIndex = writer.ᜀ();
			string fontName = writer.ᜃ();
			if (fontName != null && fontName != "")
			{
				sink.ᜀ(fontName);
			}
			else if (fontIndex != 0)
			{
				sink.ᜀ(document.ᜧ().ᜫ().ᜀ(fontIndex));
			}
		}
		sink.ᜀ(writer.ᜄ());
		if (!writer.ᜎ())
		{
			sink.ᜁ(writer.ᜁ());
		}
	}
	private void CopyFontColor(BlockElement element, sprῲ target)
	{
		CopyChartElement(element.ᝈ(), target.ᜁ());
		CopyShapeFormat(element.ᝂ(), target.ᜀ());
		// OR-ing with -16777216 (0xFF000000) sets the alpha byte to 255, so a color with zero
		// alpha such as 0x00FF0000 becomes opaque red 0xFFFF0000.
		if (element.jbb() != null || element.jbc() != -1)
		{
			target.ᜀ(CreateFontFromStyle(element.ᜉ()));
			if (!element.ᜉ().lhd.ᜁ())
			{
				Color clr = element.ᜉ().lhx();
				if (!clr.IsEmpty)
				{
					if (clr.A != 0)
					{
						target.ᜀ(element.ᜉ().lhx());
					}
					else
					{
						target.ᜀ(Color.FromArgb(element.ᜉ().lhx().ToArgb() | -16777216));
					}
				}
			}
		}
		if (!element.jbd() || !element.ᝑ())
		{
			target.ᜃ(false);
			target.ᜂ(element.jbk());
			target.ᜃ(element.ᝎ());
			target.ᜀ(element.ᜌ());
			target.ᜁ(element.ᜍ());
		}
	}
	private void ApplyRichTextRuns(sprᾃ source, sprᰶ target, bool applyDefaultFont)
	{
		CopyChartElement(source.ᝈ(), target.ᜀ().ᜁ());
		CopyShapeFormat(source.ᝂ(), target.ᜀ().ᜀ());
		if (source.jbb() != null || source.jbc() != -1)
		{
			target.ᜀ().ᜀ(CreateFontFromStyle(source.ᜉ()));
			if (!source.ᜉ().lhd.ᜁ())
			{
				Color clr = source.ᜉ().lhx();
				if (!clr.IsEmpty)
				{
					if (clr.A != 0)
					{
						target.ᜀ().ᜀ(source.ᜉ().lhx());
					}
					else
					{
						target.ᜀ().ᜀ(Color.FromArgb(source.ᜉ().lhx().ToArgb() | -16777216));
					}
				}
			}
		}
		// When loaded, the last flag is copied whether or not jbd holds; otherwise all three
		// values are copied only when jbd is false.
		if (isLoaded)
		{
			if (!source.jbd())
			{
				target.ᜀ().ᜂ(source.jbk());
				target.ᜀ().ᜃ(source.ᝎ());
			}
			target.ᜀ().ᜄ(source.jau() || source.ᝆ());
		}
		else if (!source.jbd())
		{
			target.ᜀ().ᜂ(source.jbk());
			target.ᜀ().ᜃ(source.ᝎ());
			target.ᜀ().ᜄ(source.jau() || source.ᝆ());
		}
		target.ᜀ().ᜂ(true);
		target.ᜀ(source.ᜏ());
		// In the ntq case a fixed font name is applied unless a single-entry sheet collection
		// supplies cell text, which goes to the output instead.
		if (source.ntq())
		{
			if (applyDefaultFont)
			{
				if (isLoaded)
				{
					if (sheet.jei().Count == 1 || BoundsHelper.ᜏ(sheet.ᝅ()))
					{
						if (sheet.jei().ᜀ(0).ᜨ() != null)
						{
							string cellText = GetCellText(sheet.jei().ᜀ(0));
							if (cellText != null)
							{
								output.ᜋ().ᜀ(cellText);
							}
							else
							{
								target.ᜀ("方正宋体-GB2312");
							}
						}
						else
						{
							target.ᜀ("方正宋体-GB2312");
						}
					}
					else
					{
						target.ᜀ("方正宋体-GB2312");
					}
				}
			}
			else if (source.nte != null)
			{
				target.ᜀ("宋体");
			}
		}
		else if (target.ᜂ() != null)
		{
			target.ᜀ(source.ntp());
			if (source.nto() != null)
			{
				bool spansAdded = false;
				// With several runs the spans must be added first, and only then does the first
				// run's font and color go to the whole target; a single run is used directly.
				if (source.nto().Count > 1)
				{
					spansAdded = TryAddSpans(source.nto(), source.ntp(), target.ᜅ());
				}
				if (spansAdded || source.nto().Count == 1)
				{
					RichTextRun run = (RichTextRun)source.nto()[0];
					target.ᜀ().ᜀ(CreateFontFromStyle(run.ᜂ()));
					Color runColor = run.ᜂ().lhx();
					if (!runColor.IsEmpty)
					{
						if (runColor.A != 0)
						{
							target.ᜀ().ᜀ(run.ᜂ().lhx());
						}
						else
						{
							target.ᜀ().ᜀ(Color.FromArgb(run.ᜂ().lhx().ToArgb() | -16777216));
						}
					}
				}
			}
		}
		else
		{
			target.ᜀ("");
		}
		target.ᜀ(ValueConverter3.ᜀ(source.ntm()));
		target.ᜁ(ValueConverter3.ᜀ(source.ntn()));
	}
	/// <summary>
	/// Any non-zero underline kind becomes a plain underline, since FontStyle has only one
	/// underline flag.
	/// </summary>
	private Font CreateFontFromStyle(CellStyle2 style)
	{
		System.Drawing.FontStyle fontStyle = FontStyle.Regular;
		if (style.ᜁ())
		{
			fontStyle |= FontStyle.Bold;
		}
		if (style.ᜈ())
		{
			fontStyle |= FontStyle.Italic;
		}
		if (style.ᜏ())
		{
			fontStyle |= FontStyle.Strikeout;
		}
		if ((int)style.ᜋ() != 0)
		{
			fontStyle |= FontStyle.Underline;
		}
		double size = style.lht();
		string name = style.ᜃ();
		Font result;
		try
		{
			result = new Font(name, (float)size, fontStyle);
		}
		catch
		{
			FontDescriptor fallbackFont = FontFallback.ᜀ(name, fontStyle, false);
			result = new Font(style.ᜃ(), (float)size, fallbackFont.ᜡ());
		}
		return result;
	}
	/// <summary>
	/// Only these six properties are compared; differences in unit or character set do not count.
	/// </summary>
	private bool AreFontsEqual(Font first, Font second)
	{
		if (first.Bold != second.Bold)
		{
			return false;
		}
		if (first.Italic != second.Italic)
		{
			return false;
		}
		if (first.Name != second.Name)
		{
			return false;
		}
		if (first.Size != second.Size)
		{
			return false;
		}
		if (first.Strikeout != second.Strikeout)
		{
			return false;
		}
		if (first.Underline != second.Underline)
		{
			return false;
		}
		return true;
	}
	private void CopyShapeFormat(ContainerNode line, ShapeTarget target)
	{
		if (line == null)
		{
			return;
		}
		// These two checks return early, so none of the detailed line settings below are applied
		// in those cases.
		if (!line.tjx())
		{
			target.ᜀ(Alignment2.ᜀ);
			return;
		}
		if (line.ᜩ())
		{
			target.ᜀ(Alignment2.ᜁ);
			return;
		}
		target.ᜀ(ValueConverter3.ᜀ(line.ᜮ()));
		Color clr = line.ᜦ();
		if (!clr.IsEmpty)
		{
			target.ᜀ(false);
			target.ᜀ(ShadeColor(line.ᜦ(), line.ᜣ()));
		}
		else
		{
			target.ᜀ(true);
		}
		// Without a loaded state only two values are copied and the detailed settings are skipped.
		if (!isLoaded)
		{
			target.ᜁ().ᜀ(ValueConverter3.ᜀ(line.ᜡ()));
			target.ᜁ().ᜀ((double)ValueConverter3.ᜀ(line.ᜫ()));
			return;
		}
		if (line.ᜟ())
		{
			// The width is scaled by the sheet value divided by 72; for example, width 2 with a
			// value of 96 gives about 2.67.
			target.ᜁ().ᜀ(line.tjw() * sheet.ᜫ().ᜏ() / 72d);
		}
		target.ᜁ().ᜀ(ValueConverter3.ᜀ(line.tjn()));
		target.ᜁ().ᜀ(ValueConverter3.ᜀ(line.tjo()));
		target.ᜁ().ᜀ(ValueConverter3.ᜀ(line.ᜰ()));
		target.ᜁ().ᜀ(ValueConverter3.ᜀ(line.tjp()));
		target.ᜁ().ᜀ(ValueConverter3.ᜀ(line.ᜭ()));
		target.ᜁ().ᜀ(ValueConverter3.ᜀ(line.tjq()));
		target.ᜁ().ᜀ(ValueConverter3.ᜀ(line.tjs()));
		target.ᜁ().ᜁ(ValueConverter3.ᜀ(line.ᜤ()));
		target.ᜁ().ᜁ(ValueConverter3.ᜀ(line.tjr()));
		target.ᜁ().ᜁ(ValueConverter3.ᜀ(line.tjt()));
		if (line.ᜠ() != null)
		{
			CopyChartElement(line.ᜠ(), target.ᜃ());
		}
	}
	private void CopyChartElement(ChartElement element, ChartTarget target)
	{
		if (element == null)
		{
			return;
		}
		target.ᜀ(ValueConverter3.ᜀ(element.ᜊ()));
		// Both colors are copied only for fill type ᜁ, each shaded by the same ᜉ value; an empty
		// color leaves the target unchanged.
		if (element.ᜊ() == sprⱭ.ᜁ)
		{
			Color clr = element.ᜎ();
			if (!clr.IsEmpty)
			{
				target.ᜀ(ShadeColor(element.ᜎ(), element.ᜉ()));
			}
			Color clr2 = element.ᜑ();
			if (!clr2.IsEmpty)
			{
				target.ᜁ(ShadeColor(element.ᜑ(), element.ᜉ()));
			}
		}
		if (element.ᜋ())
		{
			WriteFill(element.ᜐ(), target);
		}
		target.ᜀ(element.ᜍ());
	}
}
