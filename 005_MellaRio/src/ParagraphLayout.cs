/*
 * Lays out a paragraph of styled text fragments into lines that fit a given width and height, then
 * emits one positioned text item per fragment onto a drawing target. The constructor does the
 * layout. It splits fragments at newlines and builds TextLayoutLine objects from the remaining
 * list until the list is empty, opening new columns when the height runs out. It then reorders
 * right-to-left runs, recomputes line heights, and aligns lines by writing each line's
 * LeadingOffset, ExtraSpacing and TrailingSpace. RenderLines reads those per-line values, together
 * with the scales array, to place each fragment, and then evens out underline widths across items.
 * The static Split helpers each rewrite a fragment list in place, replacing every entry with
 * smaller pieces that keep the source font.
 */
using System;
using System.Collections;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;

internal class ParagraphLayout
{
	/// <summary>
	/// Starts as the width passed to the constructor. ApplyRotation may swap it with LineEnd, so
	/// after rotation it can hold the height instead.
	/// </summary>
	internal float LineStart;
	/// <summary>
	/// Starts as the height passed to the constructor and is swapped with LineStart whenever
	/// ApplyRotation swaps the scale factors.
	/// </summary>
	internal float LineEnd;
	/// <summary>
	/// Widest line's TotalWidth once layout finishes. AlignLines, ShiftColumns and RenderLines all
	/// widen it further, and vertical text in RenderLines measures positions back from it.
	/// </summary>
	internal float MaxLineWidth;
	/// <summary>
	/// Sum of all line heights in the single-column case. In column mode it holds the tallest
	/// column's height instead.
	/// </summary>
	internal float TotalBlockHeight;
	/// <summary>
	/// Set to true only by ApplyLineHeights, and only after it has replaced every line's
	/// LineHeight.
	/// </summary>
	internal bool NeedsRelayout;
	internal CellAlignment VerticalAlign;
	internal CellAlignment HorizontalAlign;
	internal ArrayList Lines;
	/// <summary>
	/// Copy of the caller's factors that ApplyRotation may swap. Index 0 scales widths along a line
	/// and index 1 scales heights across lines.
	/// </summary>
	private double[] scales;
	/// <summary>
	/// Caller's array kept unswapped. RenderLines uses it for the horizontal font size, so rotation
	/// does not change the text size.
	/// </summary>
	private double[] originalScales;
	internal bool IsVertical;
	internal spr䟒 Device;
	internal LayoutContext Context;
	/// <summary>
	/// Group 1 matches a run of characters from the Arabic (U+0600 to U+06FF) or Hebrew (U+0590 to
	/// U+05FF) blocks, and group 2 matches a run of any other characters. Together they cover every
	/// character, so each match is non-empty.
	/// </summary>
	private static System.Text.RegularExpressions.Regex scriptRunRegex = new System.Text.RegularExpressions.Regex("([\x0600-\u06ff\u0590-\u05FF]+)|([^\x0600-\u06ff\u0590-\u05FF]+)|([\\w]+)");
	/// <summary>
	/// Alternates runs of non-whitespace and whitespace, so joining all the matches rebuilds the
	/// input exactly.
	/// </summary>
	private static System.Text.RegularExpressions.Regex whitespaceRegex = new System.Text.RegularExpressions.Regex("(\\S+|\\s+)");
	/// <summary>
	/// Emits one text item per non-empty fragment of every line into graphics, which must be a
	/// spr䟑. Each item's font comes from the fragment's style flags, and its position depends on
	/// IsVertical, verticalText and HorizontalAlign. A second pass runs over every item graphics
	/// holds and gives them a shared averaged underline width when underlined items disagree.
	/// </summary>
	internal void RenderLines(spr䟎 graphics, bool verticalText)
	{
		spr䟔 textItem = null;
		FontFactory2 font = null;
		System.Drawing.Color color;
		float fontSize;
		float underlineWidth = 0f;
		bool mixedUnderline = false;
		for (int i = 0; i < this.Lines.Count; i++)
		{
			TextLayoutLine line = (TextLayoutLine)this.Lines[i];
			// Counts the rendered fragments on the current line. Justified and vertical placement
			// multiply it by TrailingSpace to spread the fragments apart.
			int index = 0;
			// Running x position for the sequential placement branch. Each placed fragment
			// advances it by its clamped width.
			float left = line.LeadingOffset;
			// First font created on the current line. Later fragments are shifted vertically so
			// their baseline lines up with it. It resets for every line.
			FontFactory2 firstFont = null;
			foreach (AnchorOffset fragment in line.Fragments)
			{
				if (fragment != null)
				{
					color = System.Drawing.Color.FromArgb(0xff, fragment.Anchor.class2356_0.method_49());
					// method_10 maps to italic, method_8 to bold, method_17 to strikeout, and any
					// method_30 value other than const_0 to underline.
					System.Drawing.FontStyle style = ((fragment.Anchor.class2356_0.method_10() ? FontStyle.Italic : FontStyle.Regular) | (fragment.Anchor.class2356_0.method_8() ? FontStyle.Bold : FontStyle.Regular) | (fragment.Anchor.class2356_0.method_17() ? FontStyle.Strikeout : FontStyle.Regular) | (fragment.Anchor.class2356_0.method_30() != Enum543.const_0 ? FontStyle.Underline : FontStyle.Regular));
					// Carriage returns become spaces. The result is written back to the fragment,
					// so the change persists after rendering.
					fragment.Anchor.string_0 = fragment.Anchor.string_0.Replace('\r', ' ');
					float posX = 0f;
					string text = string.Empty;
					text = fragment.Anchor.string_0;
					// Only a pure strikeout style on whitespace-only text is reset to Regular.
					// Because the comparison is exact, any combination with other flags is kept.
					if (((style == System.Drawing.FontStyle.Strikeout) && (text.Trim() == "")))
					{
						style = System.Drawing.FontStyle.Regular;
					}
					if (text.Length != 0)
					{
						if (this.IsVertical)
						{
							// The 0.1 floor keeps zero or negative scaled sizes out of font
							// creation. The 0.6 reduction applies when method_26 or method_24 is
							// true, and the same two flags are passed into the text item.
							fontSize = System.Math.Max(0.1f, fragment.Anchor.class2356_0.method_42() * (float)this.scales[1]);
							if ((fragment.Anchor.class2356_0.method_26() || fragment.Anchor.class2356_0.method_24()))
							{
								fontSize *= 0.6f;
							}
							font = FontFactory2.smethod_2(fragment.Anchor.class2356_0.method_34(), fontSize, style);
							// Vertical text is positioned from the right edge. Example:
							// MaxLineWidth 100, OffsetX 10, Scale 5, scales[1] 2, index 1 and
							// TrailingSpace 3 give 100 - (30 + 3) - 2 = 65.
							posX = (this.MaxLineWidth - (((fragment.OffsetX + fragment.Scale) * (float)this.scales[1]) + (index * line.TrailingSpace)) - 2f);
							textItem = new spr䟔(font.method_13(), color, new PointF(0f, 0f), text, fragment.Anchor.class2356_0.method_24(), fragment.Anchor.class2356_0.method_26());
							textItem.ᜀ(new spr䎮());
							textItem.__nb90eea43b1018d208bd0d121().ᜁ(posX, (line.ExtraSpacing - (line.BaselineOffset * (float)this.scales[1])));
						}
						else
						{
							posX = line.LeadingOffset + fragment.OffsetX;
							fontSize = System.Math.Max(0.1f, fragment.Anchor.class2356_0.method_42() * (float)this.originalScales[0]);
							// This path handles alignments const_6 and const_8, and const_3 unless
							// VerticalAlign is also const_3, but only when verticalText is false.
							// Items are placed at a computed x plus index times TrailingSpace. All
							// other cases fall to the sequential branch, which advances left.
							if ((!verticalText && ((this.HorizontalAlign == CellAlignment.const_6) || (this.HorizontalAlign == CellAlignment.const_8) || ((this.HorizontalAlign == CellAlignment.const_3) && (this.VerticalAlign != CellAlignment.const_3)))))
							{
								if ((fragment.Anchor.class2356_0.method_26() || fragment.Anchor.class2356_0.method_24()))
								{
									fontSize *= 0.6f;
								}
								font = FontFactory2.smethod_2(fragment.Anchor.class2356_0.method_34(), fontSize, style);
								textItem = new spr䟔(font.method_13(), color, new PointF(0f, 0f), text, fragment.Anchor.class2356_0.method_24(), fragment.Anchor.class2356_0.method_26());
								textItem.ᜀ(new spr䎮());
								if ((this.HorizontalAlign == CellAlignment.const_8))
								{
									// For const_8 only OffsetX is scaled, while the other
									// alignments scale LeadingOffset too. Example: LeadingOffset
									// 4, OffsetX 10 and scale 2 give 24 here but 28 in the other
									// branch.
									posX = (line.LeadingOffset + (fragment.OffsetX * (float)this.scales[0]));
									textItem.__nb90eea43b1018d208bd0d121().ᜁ((posX + (index * line.TrailingSpace)), (line.ExtraSpacing - (line.BaselineOffset * (float)this.scales[1])));
								}
								else
								{
									textItem.__nb90eea43b1018d208bd0d121().ᜁ(((posX * (float)this.scales[0]) + (index * line.TrailingSpace)), (line.ExtraSpacing - (line.BaselineOffset * (float)this.scales[1])));
								}
								// The float passed to ᜀ is OffsetY / Scale when Device.ᜋ() is
								// true. Otherwise it is (OffsetY - Scale) * scales[0] spread over
								// the text length plus one. Example: OffsetY 30, Scale 20, scale 1
								// and four characters give 10 / 5 = 2.
								if (this.Device.ᜋ())
								{
									textItem.ᜀ((float)(fragment.OffsetY / fragment.Scale));
								}
								else
								{
									textItem.ᜀ((float)(((fragment.OffsetY - fragment.Scale) * this.scales[0]) / (fragment.Anchor.string_0.Length + 1)));
								}
								if ((this.Device is spr䑮))
								{
									// Only on the first line and only for spr䑮 devices: a negative
									// value read back from the item widens MaxLineWidth by that
									// value times the item's text length.
									if ((textItem.__n01485efd6a05ab365aec7ee8() < 0f) && (i == 0))
									{
										this.MaxLineWidth = (this.MaxLineWidth - (textItem.__n01485efd6a05ab365aec7ee8() * textItem.ᜈ().Length));
									}
								}
							}
							else
							{
								if ((fragment.Anchor.class2356_0.method_26() || fragment.Anchor.class2356_0.method_24()))
								{
									fontSize *= 0.6f;
								}
								font = FontFactory2.smethod_2(fragment.Anchor.class2356_0.method_34(), fontSize, style);
								float baselineShift = 0f;
								// For spr䢋 devices, every fragment after the first shifts its y by
								// the difference between the two fonts' ᜎ() minus ascent. Other
								// devices just record the first font and use no shift.
								if ((((this.Device is spr䢋) && (font != null)) && (firstFont != null)))
								{
									float currentAscent = FontFactory.smethod_27(font.method_0(), font.method_1(), font.method_2());
									float firstAscent = FontFactory.smethod_27(firstFont.method_0(), firstFont.method_1(), firstFont.method_2());
									baselineShift = ((font.method_13().ᜎ() - currentAscent) - (firstFont.method_13().ᜎ() - firstAscent));
								}
								else if ((firstFont == null))
								{
									firstFont = font;
								}
								textItem = new spr䟔(font.method_13(), color, new PointF(0f, baselineShift), text, fragment.Anchor.class2356_0.method_24(), fragment.Anchor.class2356_0.method_26());
								textItem.ᜀ(new spr䎮());
								textItem.__nb90eea43b1018d208bd0d121().ᜁ(left, (line.ExtraSpacing - (line.BaselineOffset * (float)this.scales[1])));
								// The test is a substring search, so a text counts when it appears
								// anywhere in this string as a contiguous piece. Matching items
								// get 90 and the centre of their bounds passed to ᜀ.
								string brackets = "（）(){}[]<>《》";
								if ((verticalText && (brackets.IndexOf(text) >= 0)))
								{
									double boundsLeft = textItem.__n9ba8e90e2376b82eff7294a5().Left;
									RectangleF bounds = textItem.__n9ba8e90e2376b82eff7294a5();
									float centerX = (float)(boundsLeft + (((float)bounds.Width) / ((float)2)));
									double boundsTop = textItem.__n9ba8e90e2376b82eff7294a5().Top;
									bounds = textItem.__n9ba8e90e2376b82eff7294a5();
									float centerY = (float)(boundsTop + (((float)bounds.Height) / ((float)2)));
									textItem.__nb90eea43b1018d208bd0d121().ᜀ(90f, new PointF(centerX, centerY));
								}
								// For spr䑮 devices, OffsetY is raised to at least the measured
								// bounds width before it is used for the advance below.
								if ((this.Device is spr䑮))
								{
									if ((textItem.__n9ba8e90e2376b82eff7294a5().Width > fragment.OffsetY))
									{
										fragment.OffsetY = (float)textItem.__n9ba8e90e2376b82eff7294a5().Width;
									}
								}
								// left advances by the smaller of OffsetY and Scale, times
								// scales[0]. Example: OffsetY 12, Scale 10 and scale 1.5 advance
								// left by 15.
								if ((fragment.OffsetY < fragment.Scale))
								{
									left += ((float)fragment.OffsetY * (float)this.scales[0]);
								}
								else
								{
									left += ((float)fragment.Scale * (float)this.scales[0]);
								}
								if ((((fragment.Anchor != null) && (fragment.Anchor.string_0.Length > 0)) && (fragment.Anchor.string_0.Length > 0)))
								{
									if ((this.Device.ᜋ()))
									{
										textItem.ᜀ((float)(fragment.OffsetY / fragment.Scale));
									}
									else
									{
										textItem.ᜀ((float)(((fragment.OffsetY - fragment.Scale) * this.scales[0]) / (fragment.Anchor.string_0.Length + 1)));
									}
								}
							}
						}
						// Stores the method_30 value as an int. A non-zero ᜌ is what the underline
						// passes below treat as underlined.
						textItem.ᜌ = (int)fragment.Anchor.class2356_0.method_30();
						// A fragment whose flags equal Bit2 exactly still counts in index, but it
						// is never added to graphics.
						if ((fragment.Anchor.enum745_0 != AccessFlags4.Bit2))
						{
							// Non-negative values are reset to 0 unless the alignment is const_8
							// or const_6, so only those two alignments keep the value set above.
							if (((textItem.__n01485efd6a05ab365aec7ee8() >= 0f) && (this.HorizontalAlign != CellAlignment.const_8)) && (this.HorizontalAlign != CellAlignment.const_6))
							{
								textItem.ᜀ(0f);
							}
							this.ApplyDpiScale(textItem);
							((spr䟑)graphics).ᜀ(textItem);
						}
						index++;
					}
				}
			}
			// Across all lines with more than one fragment, accumulates the size times the text
			// length of every underlined fragment. The total is used only if mixedUnderline is set
			// below.
			if (line.Fragments.Count > 1)
			{
				for (int j = 0; j < line.Fragments.Count; j++)
				{
					AnchorOffset other = (AnchorOffset)line.Fragments[j];
					other.Anchor.class2356_0.method_30();
					if ((other.Anchor.class2356_0.method_30() != Enum543.const_0))
					{
						underlineWidth += other.Anchor.class2356_0.method_42() * other.Anchor.string_0.Length;
					}
				}
			}
		}
		// Gathers every item that graphics returns from ᜑ() with a non-zero ᜌ, including items
		// that were not added during this call.
		ArrayList underlined = new ArrayList();
		foreach (spr䟔 item in ((spr䟑)graphics).ᜑ())
		{
			if ((item.ᜌ != 0))
			{
				underlined.Add(item);
			}
		}
		// Compares each underlined item with the first one. A different
		// __nf49f21b85715087a7275ff65 value with the same kind sets mixedUnderline, but any
		// differing kind clears it and stops the scan. Example: kinds 1, 1, 2 end with the flag
		// false.
		if (((underlined != null) && (underlined.Count > 1)))
		{
			spr䟔 first = (spr䟔)underlined[0];
			for (int k = 1; k < underlined.Count; k++)
			{
				spr䟔 current = (spr䟔)underlined[k];
				if (((first.ᜀ().__nf49f21b85715087a7275ff65() != current.ᜀ().__nf49f21b85715087a7275ff65()) && (first.ᜌ == current.ᜌ)))
				{
					mixedUnderline = true;
				}
				if ((first.ᜌ != current.ᜌ))
				{
					mixedUnderline = false;
					break;
				}
			}
		}
		// The average is underlineWidth divided by the total characters in underlined items, and
		// it is applied to every item, not only underlined ones. The second field is average / 20
		// * 0.5 + 1, so an average of 10 gives 1.25.
		if (mixedUnderline)
		{
			int charCount = 0;
			float averageWidth = 0f;
			foreach (spr䟔 item in ((spr䟑)graphics).ᜑ())
			{
				if ((item.ᜌ != 0))
				{
					charCount += item.ᜈ().Length;
				}
			}
			averageWidth = (underlineWidth / ((float)charCount));
			foreach (spr䟔 item in ((spr䟑)graphics).ᜑ())
			{
				item.__n844e20388dd97f9e974f1348 = averageWidth;
				item.__n956e6de7a9f35b6174829277 = ((float)((((float)averageWidth) / 20f) * 0.5f) + 1f);
			}
		}
	}

	/// <summary>
	/// Only for spr䢋 devices with a non-null method_4() result: passes a factor and 1 to ᜀ, chosen
	/// by XDpi band. Below 0x30 gives 0.99, 0x30 up to 0x5e gives 0.97, above 0x60 and below 0xc0
	/// gives 0.98, and 0xc0 or more gives 0.97. XDpi values outside these bands leave the item
	/// unchanged.
	/// </summary>
	private void ApplyDpiScale(spr䟔 textItem)
	{
		if ((this.Device is spr䢋))
		{
			if (((this.Context.method_33().method_17().method_8().method_4() != null) && (this.Context.method_33().method_17().method_8().method_4().XDpi < 0x30)))
			{
				textItem.__nb90eea43b1018d208bd0d121().ᜀ(0.99f, 1f);
			}
			else if ((((this.Context.method_33().method_17().method_8().method_4() != null) && (this.Context.method_33().method_17().method_8().method_4().XDpi >= 0x30)) && (this.Context.method_33().method_17().method_8().method_4().XDpi < 0x5e)))
			{
				textItem.__nb90eea43b1018d208bd0d121().ᜀ(0.97f, 1f);
			}
			else if ((((this.Context.method_33().method_17().method_8().method_4() != null) && (this.Context.method_33().method_17().method_8().method_4().XDpi > 0x60)) && (this.Context.method_33().method_17().method_8().method_4().XDpi < 0xc0)))
			{
				textItem.__nb90eea43b1018d208bd0d121().ᜀ(0.98f, 1f);
			}
			else if (((this.Context.method_33().method_17().method_8().method_4() != null) && (this.Context.method_33().method_17().method_8().method_4().XDpi >= 0xc0)))
			{
				textItem.__nb90eea43b1018d208bd0d121().ᜀ(0.97f, 1f);
			}
		}
	}

	/// <summary>
	/// Replaces each fragment with its script runs. Each run keeps the font but starts with fresh
	/// flags. Right-to-left runs get Bit5, and so does every other run once rightToLeft is set or
	/// any right-to-left run has been seen, since inRightToLeft never resets, even across
	/// fragments.
	/// </summary>
	internal static void SplitScriptRuns(ArrayList fragments, bool rightToLeft)
	{
		ArrayList list = new ArrayList();
		bool inRightToLeft = false;
		for (int j = 0; j < fragments.Count; j++)
		{
			CellFragment fragment = (CellFragment)fragments[j];
			FontRecord font = fragment.class2356_0;
			int length = fragment.string_0.Length;
			// The increment matches the same substring again to find the run length. Every match
			// is non-empty, so the index always advances.
			for (int i = 0; i < length; i += ParagraphLayout.scriptRunRegex.Match(fragment.string_0.Substring(i)).Length)
			{
				System.Text.RegularExpressions.Match match = ParagraphLayout.scriptRunRegex.Match(fragment.string_0.Substring(i));
				CellFragment item = new CellFragment()
				{
					class2356_0 = font
				};
				if (match.Groups[1].Success)
				{
					// When the first right-to-left run appears, the run just before it also gets
					// Bit5 if it starts with an opening parenthesis. For "(x) " followed by Hebrew
					// text, the "(x) " run is flagged too.
					if (!inRightToLeft && list.Count > 0)
					{
						CellFragment previous = (CellFragment)list[(list.Count - 1)];
						if (previous.string_0.StartsWith("("))
						{
							previous.enum745_0 |= AccessFlags4.Bit5;
						}
					}
					inRightToLeft = true;
					item.enum745_0 |= AccessFlags4.Bit5;
				}
				if ((match.Groups[2].Success && (rightToLeft | inRightToLeft)))
				{
					item.enum745_0 |= AccessFlags4.Bit5;
				}
				item.string_0 = match.Value;
				list.Add(item);
			}
		}
		fragments.Clear();
		fragments.AddRange(list);
	}

	/// <summary>
	/// Replaces each fragment with one fragment per UTF-16 char, copying font and flags, so a
	/// surrogate pair becomes two fragments. Empty fragments disappear.
	/// </summary>
	internal static void SplitIntoCharacters(ArrayList fragments)
	{
		ArrayList list = new ArrayList();
		int j = 0;
		while (j < fragments.Count)
		{
			int next;
			CellFragment item = (CellFragment)fragments[j];
			string text = item.string_0;
			int i = 0;
			while (i < text.Length)
			{
				char ch = text[i];
				CellFragment character = new CellFragment
				{
					string_0 = ch.ToString() ?? "",
					class2356_0 = item.class2356_0,
					enum745_0 = item.enum745_0
				};
				list.Add(character);
				next = i + 1;
				i = next;
			}
			next = j + 1;
			j = next;
		}
		fragments.Clear();
		fragments.AddRange(list);
	}

	/// <summary>
	/// Replaces each fragment with its alternating word and whitespace runs, copying font and
	/// flags. Example: "ab  cd" becomes "ab", "  " and "cd". Empty fragments disappear.
	/// </summary>
	internal static void SplitByWhitespace(ArrayList fragments)
	{
		ArrayList list = new ArrayList();
		for (int j = 0; j < fragments.Count; j++)
		{
			CellFragment fragment = (CellFragment)fragments[j];
			FontRecord font = fragment.class2356_0;
			int length = fragment.string_0.Length;
			int position = 0;
			while (position < length)
			{
				System.Text.RegularExpressions.Match match = ParagraphLayout.whitespaceRegex.Match(fragment.string_0, position);
				if (!match.Success)
				{
					break;
				}
				CellFragment item = new CellFragment
				{
					string_0 = match.Value,
					class2356_0 = font,
					enum745_0 = fragment.enum745_0
				};
				list.Add(item);
				position += match.Length;
			}
		}
		fragments.Clear();
		fragments.AddRange(list);
	}

	/// <summary>
	/// Reorders a line's fragments for right-to-left display and reassigns OffsetX cumulatively
	/// from the first fragment's OffsetX, using each OffsetY as a width. The first pass handles any
	/// vertical line with more than one fragment. The second pass also needs rightToLeft, and it
	/// regroups words, digits and separators before reversing the groups.
	/// </summary>
	private void ReorderLine(TextLayoutLine line, ArrayList rtlTexts, bool rightToLeft, bool isLast)
	{
		ArrayList list = new ArrayList();
		ArrayList pending = new ArrayList();
		// Walks backwards, keeping consecutive fragments listed in rtlTexts in their original
		// order and emitting them before the fragment that precedes them. Example: A B x y C, with
		// x and y in rtlTexts, becomes C x y B A.
		if ((this.IsVertical && (line.Fragments.Count > 1)))
		{
			float offset = ((AnchorOffset)line.Fragments[0]).OffsetX;
			for (int j = line.Fragments.Count - 1; j >= 0; j--)
			{
				AnchorOffset item = (AnchorOffset)line.Fragments[j];
				if (rtlTexts.Contains(item.Anchor.string_0))
				{
					pending.Insert(0, item);
				}
				else
				{
					foreach (AnchorOffset pendingItem in pending)
					{
						pendingItem.OffsetX = offset;
						offset += pendingItem.OffsetY;
						list.Add(pendingItem);
					}
					pending = new ArrayList();
					item.OffsetX = offset;
					offset += item.OffsetY;
					list.Add(item);
				}
				if ((j == 0))
				{
					foreach (AnchorOffset pendingItem in pending)
					{
						pendingItem.OffsetX = offset;
						offset += pendingItem.OffsetY;
						list.Add(pendingItem);
					}
				}
			}
			line.Fragments = list;
		}
		if (((this.IsVertical && rightToLeft) && (line.Fragments.Count > 0)))
		{
			// On the paragraph's last line, a trailing whitespace fragment is dropped first. If
			// nothing remains, the line is left empty.
			if ((isLast && ((AnchorOffset)line.Fragments[(line.Fragments.Count - 1)]).Anchor.string_0.Trim().Equals("")))
			{
				line.Fragments.RemoveAt(line.Fragments.Count - 1);
				if ((line.Fragments.Count == 0))
				{
					return;
				}
			}
			list = new ArrayList();
			ArrayList groups = new ArrayList();
			ArrayList group = new ArrayList();
			float offset = ((AnchorOffset)line.Fragments[0]).OffsetX;
			for (int i = 0; i < line.Fragments.Count; i++)
			{
				AnchorOffset item = (AnchorOffset)line.Fragments[i];
				// Any fragment listed in rtlTexts, or containing an ASCII digit, joins the current
				// group, so right-to-left text and numbers travel together.
				bool hasDigit = false;
				string text = item.Anchor.string_0;
				for (int k = 0; k < text.Length; k++)
				{
					char ch = text[k];
					if (((ch >= '0') && (ch <= '9')))
					{
						hasDigit = true;
					}
				}
				if ((rtlTexts.Contains(item.Anchor.string_0) || hasDigit))
				{
					group.Add(item);
				}
				else
				{
					if (((Array.IndexOf(BreakCharacters.string_0, item.Anchor.string_0) == -1) && (!item.Anchor.string_0.Trim().Equals(""))))
					{
						if ((group.Count != 0))
						{
							groups.Add(group);
							group = new ArrayList();
						}
						// A word that is not right-to-left starts a run that absorbs the fragments
						// after it. The run stops at a right-to-left fragment, at a separator
						// directly before right-to-left text, or at a separator followed by
						// all-digit text, a blank, and then right-to-left text. Setting i to j
						// makes the outer loop skip the absorbed fragments.
						int j = i;
						while (j < line.Fragments.Count)
						{
							AnchorOffset next = (AnchorOffset)line.Fragments[j];
							if ((j + 1) < line.Fragments.Count)
							{
								if ((Array.IndexOf(BreakCharacters.string_0, next.Anchor.string_0) != -1) || next.Anchor.string_0.Trim().Equals(""))
								{
									AnchorOffset following = (AnchorOffset)line.Fragments[j + 1];
									if (rtlTexts.Contains(following.Anchor.string_0))
									{
										break;
									}
									if ((j + 3) < line.Fragments.Count)
									{
										bool allDigits = true;
										text = following.Anchor.string_0;
										for (int k = 0; k < text.Length; k++)
										{
											char digit = text[k];
											if (!((digit >= '0') && (digit <= '9')))
											{
												allDigits = false;
											}
										}
										if (allDigits && (((AnchorOffset)line.Fragments[j + 2]).Anchor.string_0.Trim().Equals("")) && rtlTexts.Contains(((AnchorOffset)line.Fragments[j + 3]).Anchor.string_0))
										{
											break;
										}
									}
								}
							}
							if (rtlTexts.Contains(next.Anchor.string_0))
							{
								break;
							}
							group.Add(next);
							i = j;
							j++;
						}
						groups.Add(group);
						group = new ArrayList();
					}
					else
					{
						// A break character or blank fragment is stored as a single entry,
						// followed by any run of further separators, so these keep their relative
						// order.
						if ((group.Count != 0))
						{
							groups.Add(group);
							group = new ArrayList();
						}
						groups.Add(item);
						if ((i + 1) < line.Fragments.Count)
						{
							for (int j = i + 1; j < line.Fragments.Count; j++)
							{
								AnchorOffset next = (AnchorOffset)line.Fragments[j];
								if (((Array.IndexOf(BreakCharacters.string_0, next.Anchor.string_0) == -1) && (!next.Anchor.string_0.Trim().Equals(""))))
								{
									break;
								}
								groups.Add(next);
								i = j;
							}
						}
					}
				}
			}
			if ((group.Count != 0))
			{
				groups.Add(group);
			}
			// Groups are emitted last to first while each group keeps its internal order. This
			// flips the order of runs but not the text inside a run.
			for (int i = groups.Count - 1; i >= 0; i--)
			{
				if ((groups[i] is ArrayList))
				{
					foreach (AnchorOffset grouped in groups[i] as ArrayList)
					{
						grouped.OffsetX = offset;
						offset += grouped.OffsetY;
						list.Add(grouped);
					}
				}
				else if ((groups[i] is AnchorOffset))
				{
					AnchorOffset single = (AnchorOffset)groups[i];
					single.OffsetX = offset;
					offset += (float)single.OffsetY;
					list.Add(single);
				}
			}
			line.Fragments = list;
		}
	}

	/// <summary>
	/// Builds the whole layout in one pass. It normalises text and splits at newlines, builds lines
	/// until the fragment list is empty, then sets heights and alignment. fragments is modified and
	/// consumed in place.
	/// </summary>
	internal ParagraphLayout(ArrayList fragments, LayoutContext context, float width, float height, double[] scaleFactors, bool vertical, ArrayList rtlTexts, FontCache fontCache)
	{
		bool columnBreak = false;
		float remaining = 0f;
		this.originalScales = scaleFactors;
		this.Lines = new ArrayList();
		this.LineStart = width;
		this.LineEnd = height;
		// The clone keeps ApplyRotation's swap from changing the caller's array, which stays in
		// originalScales.
		this.scales = (double[])scaleFactors.Clone();
		this.ResolveHorizontalAlignment(context);
		this.ApplyRotation(context);
		this.Context = context;
		this.IsVertical = vertical;
		// Each fragment holding a newline becomes the text before it, an empty Bit4 marker, and
		// the remainder, in that order. The loop then reaches the remainder again, so "a\nb\nc"
		// yields a, marker, b, marker, c. Tabs become four spaces.
		for (int j = 0; j < fragments.Count; j++)
		{
			CellFragment fragment = (CellFragment)fragments[j];
			if (((fragment == null) || (fragment.string_0 == null) || (fragment.string_0.Length == 0)))
			{
				continue;
			}
			fragment.string_0 = fragment.string_0.Replace('\r', ' ');
			fragment.string_0 = fragment.string_0.Replace("\t", "    ");
			int index = fragment.string_0.IndexOf('\n');
			if ((index < 0))
			{
				continue;
			}
			CellFragment head = new CellFragment
			{
				class2356_0 = fragment.class2356_0,
				string_0 = fragment.string_0.Substring(0, index)
			};
			fragment.string_0 = fragment.string_0.Substring(index + 1);
			// When HorizontalAlign is const_3 and nothing follows the newline, the now-empty
			// remainder is removed, leaving only the head and the marker.
			if (fragment.string_0 == "" && HorizontalAlign == CellAlignment.const_3)
			{
				fragments.Remove(fragment);
			}
			CellFragment lineBreak = new CellFragment
			{
				class2356_0 = fragment.class2356_0,
				string_0 = "",
				enum745_0 = AccessFlags4.Bit4
			};
			fragments.Insert(j, lineBreak);
			fragments.Insert(j, head);
		}
		// Pixel height left in the current column. It is reset to the full height each time a new
		// column starts.
		remaining = height;
		while (fragments.Count > 0)
		{
			// When method_68() is 255, a line-break marker at the front of the list starts a new
			// column before the next line is built.
			if ((((context.method_12().method_68() == 255) && (((CellFragment)fragments[0]).enum745_0 == AccessFlags4.Bit4))))
			{
				this.ShiftColumns(context, width, height);
				columnBreak = true;
				remaining = height;
			}
			bool previousBreak = false;
			if (this.Lines.Count > 0)
			{
				previousBreak = ((TextLayoutLine)this.Lines[this.Lines.Count - 1]).ForceBreak;
			}
			// Each new line takes its fragments from the front of the list. Its available width is
			// LineStart minus method_4() * 1.3334 / scaleFactors[0]. The loop ends only once the
			// lines have consumed every fragment.
			TextLayoutLine line = new TextLayoutLine(fragments, (this.Lines.Count == 0), this.LineStart - ((context.method_4() * 1.3334f) / (float)scaleFactors[0]), this.HorizontalAlign, context, this.scales, remaining, rtlTexts, fontCache, previousBreak);
			// When the line's height, scaled by 96/72, no longer fits, a new column starts and an
			// empty line is added as its separator. Later passes treat fragment-less lines as
			// column boundaries. A line holding only the full-width closing parenthesis pulls the
			// previous line into the new column with it.
			if ((((((context.method_12().method_68() == 255) && context.method_12().method_74()) && ((remaining - (((line.LineHeight * 96f) / 72f))) <= 0f)))))
			{
				TextLayoutLine carried = null;
				if ((((line.Fragments.Count == 1) && "）".Equals(((AnchorOffset)line.Fragments[0]).Anchor.string_0))))
				{
					carried = (TextLayoutLine)this.Lines[this.Lines.Count - 1];
					this.Lines.Remove(carried);
				}
				this.ShiftColumns(context, width, height);
				columnBreak = true;
				remaining = height;
				TextLayoutLine emptyLine = new TextLayoutLine(new ArrayList(), (this.Lines.Count == 0), this.LineStart - ((context.method_4() * 1.3334f) / (float)scaleFactors[0]), this.HorizontalAlign, context, this.scales, remaining, rtlTexts, fontCache, false);
				this.Lines.Add(emptyLine);
				if ((((line.Fragments.Count == 1) && "）".Equals(((AnchorOffset)line.Fragments[0]).Anchor.string_0))))
				{
					this.Lines.Add(carried);
					remaining -= ((carried.LineHeight * 96f) / 72f);
				}
			}
			// An empty line produced after a column break uses no height.
			if ((((line.Fragments.Count != 0) || !columnBreak)))
			{
				remaining -= ((line.LineHeight * 96f) / 72f);
			}
			float lineWidth = 0f;
			lineWidth = ((line.TotalWidth * 96f) / 72f);
			// For "*" formats with value type const_4, an overflowing line loses spaces. Each
			// space met while the overflow is still zero or below is dropped and its advance added
			// back. Example: overflow -5 with a space advance of 3 drops two spaces, giving -2 and
			// then 1, and keeps the rest.
			if ((((width - lineWidth) < 0f) && (context.method_12() != null) && (context.method_12().method_86().Contains("*") && (context.method_33().method_50() == CellValueType.const_4))))
			{
				float overflow = width - lineWidth;
				for (int j = 0; j < line.Fragments.Count; j++)
				{
					CellFragment item = ((AnchorOffset)line.Fragments[j]).Anchor;
					FontFace face = FontFactory.smethod_6(item.class2356_0.method_34(), item.class2356_0.method_77(), false);
					int size = item.class2356_0.method_42();
					if (item.string_0.Length != 0)
					{
						StringBuilder builder = new StringBuilder();
						foreach (char c in item.string_0.ToCharArray())
						{
							if (((c == ' ') && (overflow <= 0f)))
							{
								float advance = face.GetCharAdvancePixels(c, (float)size);
								overflow += advance;
							}
							else
							{
								builder.Append(c);
							}
						}
						item.string_0 = builder.ToString();
					}
				}
			}
			// isLast is true only for the line that took the final fragments.
			this.ReorderLine(line, rtlTexts, context.method_12().method_74(), (fragments.Count == 0));
			this.Lines.Add(line);
		}
		this.ApplyLineHeights(this.Lines, context, scaleFactors);
		// Uses the context's own alignment, because ResolveHorizontalAlignment maps const_4 to
		// const_7 in the unrotated case.
		if ((context.method_29() == CellAlignment.const_4))
		{
			this.FillRepeat(context, width, scaleFactors);
		}
		// Single-column case: measure, align each line, then either justify horizontally or
		// distribute lines vertically, depending on VerticalAlign.
		if (!columnBreak)
		{
			foreach (TextLayoutLine current in this.Lines)
			{
				if ((this.MaxLineWidth < current.TotalWidth))
				{
					this.MaxLineWidth = current.TotalWidth;
				}
				this.TotalBlockHeight += current.LineHeight;
			}
			this.AlignLines(context);
			if ((this.VerticalAlign != CellAlignment.const_3) && ((this.VerticalAlign != CellAlignment.const_6) || (this.Lines.Count <= 1)))
			{
				if ((this.HorizontalAlign == CellAlignment.const_3))
				{
					// Cell width converted by 72/96 and scaled. Example: width 200 and scale 1
					// give 150.
					float available = (width * 72f) * ((float)scales[0]) / 96f;
					for (int l = 0; l < this.Lines.Count; l++)
					{
						TextLayoutLine justifiedLine = (TextLayoutLine)this.Lines[l];
						if (((l == this.Lines.Count - 1) && (((AnchorOffset)justifiedLine.Fragments[justifiedLine.Fragments.Count - 1]).Anchor.string_0.Replace(" ", "") == "")))
						{
							justifiedLine.Fragments.RemoveAt(justifiedLine.Fragments.Count - 1);
						}
						float textWidth = 0f;
						float unscaledWidth = 0f;
						for (int m = 0; m < justifiedLine.Fragments.Count; m++)
						{
							AnchorOffset part = (AnchorOffset)justifiedLine.Fragments[m];
							textWidth += part.OffsetY;
						}
						unscaledWidth = textWidth;
						// Text that already fills the width is scaled first. OffsetX values are
						// divided by scales[0] only when textWidth was not scaled here.
						if ((textWidth >= available - 2f))
						{
							textWidth *= (float)scales[0];
						}
						if (!((textWidth >= available - 2f)))
						{
							// The leftover is split between fragments, and a single fragment is
							// centred by dividing by 2. Example: available 150 with three
							// fragments of 30, 30 and 40 gives a gap of 24 and offsets 0, 54 and
							// 108 before scaling.
							float gap = (available - 2f - textWidth) / ((float)((justifiedLine.Fragments.Count - 1 == 0) ? 2 : (justifiedLine.Fragments.Count - 1)));
							float position = 0f;
							for (int k = 0; k < justifiedLine.Fragments.Count; k++)
							{
								AnchorOffset part = (AnchorOffset)justifiedLine.Fragments[k];
								if ((justifiedLine.Fragments.Count == 1))
								{
									part.OffsetX = gap;
									if ((unscaledWidth == textWidth))
									{
										part.OffsetX = (part.OffsetX / ((float)scales[0]));
									}
								}
								else
								{
									part.OffsetX = position;
									if ((unscaledWidth == textWidth))
									{
										part.OffsetX = (part.OffsetX / ((float)scales[0]));
									}
									position += (gap + part.OffsetY);
								}
							}
						}
					}
				}
			}
			else
			{
				// Vertical distribution. With several lines, each line from the bottom up is
				// raised by a growing multiple of step, which grows only after non-empty lines.
				// Example: blockHeight 100, total 40 and 4 lines give a step of 58 / 3. A single
				// line is centred. Both cases return.
				float blockHeight = ((height * 72f) * ((float)scaleFactors[1])) / 96f;
				int gaps = this.Lines.Count - 1;
				if ((this.Lines.Count > 1))
				{
					float step = (blockHeight - 2f - this.TotalBlockHeight) / ((float)gaps);
					float shift = 0f;
					for (int k = gaps; k >= 0; k += -1)
					{
						((TextLayoutLine)this.Lines[k]).ExtraSpacing -= shift;
						if ((((TextLayoutLine)this.Lines[k]).Fragments.Count != 0))
						{
							shift += step;
						}
					}
					return;
				}
				else if ((this.Lines.Count == 1))
				{
					((TextLayoutLine)this.Lines[0]).ExtraSpacing -= (blockHeight - this.TotalBlockHeight) / 2f;
					return;
				}
			}
		}
		else
		{
			// Column mode. Each column is a run of lines between empty separator lines, and
			// TotalBlockHeight becomes the tallest column's summed height.
			this.AlignColumns(context);
			float columnHeight = 0f;
			for (int k = this.Lines.Count - 1; k >= 0; k += -1)
			{
				TextLayoutLine current = (TextLayoutLine)this.Lines[k];
				if ((current.Fragments.Count != 0))
				{
					columnHeight += current.LineHeight;
				}
				if ((current.Fragments.Count == 0))
				{
					this.TotalBlockHeight = ((this.TotalBlockHeight > columnHeight) ? this.TotalBlockHeight : columnHeight);
					columnHeight = 0f;
				}
			}
			this.TotalBlockHeight = ((this.TotalBlockHeight > columnHeight) ? this.TotalBlockHeight : columnHeight);
			columnHeight = 0f;
			// Stacks each column's lines from its bottom. At each separator, the column just
			// finished is aligned by VerticalAlign: const_1 centres it, const_6 and const_9 push
			// by the full difference, and const_3 spreads its lines. lastIndex then moves above
			// the separator.
			int lastIndex = this.Lines.Count - 1;
			float blockHeight = ((height * 72f) * ((float)scaleFactors[1])) / 96f;
			for (int k = this.Lines.Count - 1; k >= 0; k += -1)
			{
				TextLayoutLine current = (TextLayoutLine)this.Lines[k];
				current.ExtraSpacing -= columnHeight;
				if ((current.Fragments.Count != 0))
				{
					columnHeight += current.LineHeight;
				}
				if ((current.Fragments.Count != 0))
				{
					continue;
				}
				float shift = 0f;
				CellAlignment alignment = this.VerticalAlign;
				if ((alignment != CellAlignment.const_3))
				{
					if ((alignment == CellAlignment.const_1))
					{
						shift = (this.TotalBlockHeight - columnHeight) / 2f;
						for (int i = lastIndex; i > k; i += -1)
						{
							((TextLayoutLine)this.Lines[i]).ExtraSpacing -= shift;
						}
						lastIndex = k - 1;
					}
					else if (((alignment == CellAlignment.const_6) || (alignment == CellAlignment.const_9)))
					{
						shift = this.TotalBlockHeight - columnHeight;
						for (int i = lastIndex; i > k; i += -1)
						{
							((TextLayoutLine)this.Lines[i]).ExtraSpacing -= shift;
						}
						lastIndex = k - 1;
					}
					else
					{
						lastIndex = k - 1;
					}
				}
				else
				{
					// A one-line column is centred. Otherwise lines are spread by (blockHeight - 2
					// - columnHeight) divided by the number of lines in the column minus one.
					if (((lastIndex - k) == 1))
					{
						shift = (this.TotalBlockHeight - columnHeight) / 2f;
						for (int i = lastIndex; i > k; i += -1)
						{
							((TextLayoutLine)this.Lines[i]).ExtraSpacing -= shift;
						}
					}
					else
					{
						float step = (blockHeight - 2f - columnHeight) / ((float)(lastIndex - k - 1));
						columnHeight = 0f;
						for (int l = lastIndex; l > k; l += -1)
						{
							((TextLayoutLine)this.Lines[l]).ExtraSpacing -= columnHeight;
							columnHeight += step;
						}
					}
					lastIndex = k - 1;
				}
				columnHeight = 0f;
			}
			CellAlignment finalAlignment = this.VerticalAlign;
			if ((finalAlignment != CellAlignment.const_3))
			{
				if ((finalAlignment == CellAlignment.const_1))
				{
					float offset = (this.TotalBlockHeight - columnHeight) / 2f;
					columnHeight = 0f;
					for (int i = lastIndex; i >= 0; i += -1)
					{
						((TextLayoutLine)this.Lines[i]).ExtraSpacing -= offset;
					}
				}
				else if (((finalAlignment == CellAlignment.const_6) || (finalAlignment == CellAlignment.const_9)))
				{
					// The first column gets the same full shift as the other columns.
					float offset = this.TotalBlockHeight - columnHeight;
					columnHeight = 0f;
					for (int i = lastIndex; i >= 0; i += -1)
					{
						((TextLayoutLine)this.Lines[i]).ExtraSpacing -= offset;
					}
				}
				return;
			}
			else
			{
				float spacing = (blockHeight - 2f - columnHeight) / ((float)lastIndex);
				columnHeight = 0f;
				for (int i = lastIndex; i >= 0; i += -1)
				{
					((TextLayoutLine)this.Lines[i]).ExtraSpacing -= columnHeight;
					columnHeight += spacing;
				}
			}
		}
	}

	/// <summary>
	/// Collapses all lines into one line whose single fragment repeats the concatenated text as
	/// often as it fits. The first fragment's font is merged so that any property differing across
	/// fragments reverts to the default or to false.
	/// </summary>
	private void FillRepeat(LayoutContext context, float width, double[] scaleFactors)
	{
		if ((this.Lines.Count <= 0))
		{
			return;
		}
		// Default font values from the context, used whenever fragments disagree on colour, size,
		// name, method_32 or method_30.
		FontRecord defaultFont = new FontRecord(context.method_33().method_17().method_7(), (object)null, false);
		TextLayoutLine firstLine = (TextLayoutLine)this.Lines[0];
		AnchorOffset firstFragment = (AnchorOffset)firstLine.Fragments[0];
		FontRecord font = ((AnchorOffset)((TextLayoutLine)this.Lines[0]).Fragments[0]).Anchor.class2356_0;
		string text = "";
		for (int i = 0; i < this.Lines.Count; i++)
		{
			TextLayoutLine line = (TextLayoutLine)this.Lines[i];
			for (int j = 0; j < line.Fragments.Count; j++)
			{
				AnchorOffset fragment = (AnchorOffset)line.Fragments[j];
				text += fragment.Anchor.string_0;
				if ((font.method_49().ToArgb() != fragment.Anchor.class2356_0.method_49().ToArgb()))
				{
					font.method_50(defaultFont.method_49());
				}
				if ((font.method_42() != fragment.Anchor.class2356_0.method_42()))
				{
					font.method_43(defaultFont.method_42());
				}
				if ((font.method_34() != fragment.Anchor.class2356_0.method_34()))
				{
					font.method_35(defaultFont.method_34());
				}
				if ((font.method_32() != fragment.Anchor.class2356_0.method_32()))
				{
					font.method_33(defaultFont.method_32());
				}
				if ((font.method_10() != fragment.Anchor.class2356_0.method_10()))
				{
					font.method_11(false);
				}
				if ((font.method_8() != fragment.Anchor.class2356_0.method_8()))
				{
					font.method_9(false);
				}
				if ((font.method_17() != fragment.Anchor.class2356_0.method_17()))
				{
					font.method_18(false);
				}
				if ((font.method_26() != fragment.Anchor.class2356_0.method_26()))
				{
					font.method_27(false);
				}
				if ((font.method_24() != fragment.Anchor.class2356_0.method_24()))
				{
					font.method_25(false);
				}
				if ((font.method_30() != fragment.Anchor.class2356_0.method_30()))
				{
					font.method_31(defaultFont.method_30());
				}
			}
			line.Fragments.Clear();
		}
		this.Lines.Clear();
		firstFragment.Anchor.string_0 = text;
		float available = ((width * 72f) * ((float)scaleFactors[0])) / 96f;
		SizeF size = CellFormatter.smethod_37(firstFragment.Anchor.string_0, font, null);
		// Appends whole copies only while the longer string still fits. Example: "-" 2 wide and 7
		// available give "--" and then "---"; "----" would measure 8, so it stops.
		while ((size.Width < available))
		{
			if ((CellFormatter.smethod_37(firstFragment.Anchor.string_0 + text, font, null).Width >= available))
			{
				break;
			}
			firstFragment.Anchor.string_0 += text;
			size = CellFormatter.smethod_37(firstFragment.Anchor.string_0, font, null);
		}
		firstFragment.Anchor.class2356_0 = font;
		firstLine.Fragments.Add(firstFragment);
		this.Lines.Add(firstLine);
	}

	/// <summary>
	/// Recomputes line heights from row heights, but only when the default font's smethod_8 value
	/// is 0 and method_66 is about 0. An underlined fragment, or a line left with AscentOffset 0,
	/// returns early before any LineHeight changes. Values already written into earlier lines stay.
	/// </summary>
	private void ApplyLineHeights(ArrayList lines, LayoutContext context, double[] scaleFactors)
	{
		if (FontFactory.smethod_8(context.method_12().method_64()) == 0f && Math.Abs(context.method_12().method_66()) < float.Epsilon)
		{
			// True only when every cell fragment matches the default font's name, size and
			// method_77. Only then do empty forced-break lines get a placeholder fragment so they
			// are measured.
			bool sameFont = false;
			if (context.method_33() != null)
			{
				sameFont = true;
				FontRecord defaultFont = context.method_12().method_64();
				foreach (CellFragment current in context.method_33().method_158())
				{
					if (current.class2356_0 == null || defaultFont.method_34() != current.class2356_0.method_34() || defaultFont.method_42() != current.class2356_0.method_42() || defaultFont.method_77() != current.class2356_0.method_77())
					{
						sameFont = false;
					}
				}
			}
			foreach (TextLayoutLine line in lines)
			{
				float height = 0f;
				float maxHeight = 0f;
				if (line.ForceBreak && line.Fragments.Count == 0 && sameFont)
				{
					AnchorOffset item = new AnchorOffset(new CellFragment
					{
						string_0 = "",
						class2356_0 = context.method_12().method_64()
					});
					line.Fragments.Add(item);
				}
				foreach (AnchorOffset current in line.Fragments)
				{
					if (current.Anchor.class2356_0.method_30() != Enum543.const_0)
					{
						return;
					}
					FontFace fontFace = FontFactory.smethod_6(current.Anchor.class2356_0.method_34(), current.Anchor.class2356_0.method_77(), false);
					// DescentOffset keeps the largest leading on the line, and maxHeight the
					// tallest measured "|" height.
					float leading = fontFace.ScaleLeading(current.Anchor.class2356_0.method_42());
					if (line.DescentOffset < leading)
					{
						line.DescentOffset = leading;
					}
					SizeF size = FontFace.MeasureTextWithCache(current.Anchor.class2356_0.method_34(), current.Anchor.class2356_0.method_42(), "|", current.Anchor.class2356_0.method_77(), fontFace);
					height = size.Height;
					if (maxHeight < height)
					{
						maxHeight = height;
					}
					int rowHeight = FontWidthNative.smethod_6(current.Anchor.class2356_0);
					// AscentOffset is raised to the row height unless method_2() is set or the
					// fragment is a line-break marker. The fragment must also have text or be
					// alone on the line. It is zeroed whenever it falls below the measured text
					// height.
					if (rowHeight != 0 && line.AscentOffset < (float)rowHeight && !context.method_2() && current.Anchor.enum745_0 != AccessFlags4.Bit4 && (!string.IsNullOrEmpty(current.Anchor.string_0) || line.Fragments.Count == 1))
					{
						line.AscentOffset = (float)rowHeight;
					}
					if (line.AscentOffset < maxHeight)
					{
						line.AscentOffset = 0f;
					}
				}
				if (line.AscentOffset == 0f)
				{
					return;
				}
			}
			// Example: AscentOffset 20, DescentOffset 5 and scale 1 give LineHeight 15 and raise
			// BaselineOffset by (15 - 5) / 2 = 5.
			foreach (TextLayoutLine current in lines)
			{
				current.LineHeight = current.AscentOffset * 72f / 96f * (float)scaleFactors[1];
				current.BaselineOffset += (current.AscentOffset / 1.33333f - current.DescentOffset) / 2f;
			}
			this.NeedsRelayout = true;
		}
	}

	private void ShiftColumns(LayoutContext context, float width, float height)
	{
		float maxWidth = 0f;
		for (int i = 0; i < this.Lines.Count; i++)
		{
			float lineWidth = ((TextLayoutLine)Lines[i]).TotalWidth;
			maxWidth = ((maxWidth > lineWidth) ? maxWidth : lineWidth);
		}
		for (int j = 0; j < this.Lines.Count; j++)
		{
			((TextLayoutLine)Lines[j]).LeadingOffset = ((TextLayoutLine)Lines[j]).LeadingOffset + maxWidth * 1.5f;
		}
		this.MaxLineWidth += maxWidth * 2.5f;
		if (this.MaxLineWidth > width)
		{
			this.MaxLineWidth = width;
		}
	}

	/// <summary>
	/// A positive method_66 swaps width and height, and the two scale factors, only when LineEnd
	/// exceeds LineStart. A negative value always swaps them. Zero leaves them alone.
	/// </summary>
	private void ApplyRotation(LayoutContext context)
	{
		this.VerticalAlign = context.method_12().method_70();
		if ((context.method_12().method_66() > 0))
		{
			if ((this.LineEnd > this.LineStart))
			{
				float swap = this.LineEnd;
				this.LineEnd = this.LineStart;
				this.LineStart = swap;
				double scaleSwap = this.scales[0];
				this.scales[0] = this.scales[1];
				this.scales[1] = scaleSwap;
			}
		}
		else if ((context.method_12().method_66() < 0))
		{
			float swap = this.LineEnd;
			this.LineEnd = this.LineStart;
			this.LineStart = swap;
			double scaleSwap = this.scales[0];
			this.scales[0] = this.scales[1];
			this.scales[1] = scaleSwap;
		}
		if ((context.method_12().method_66() == 0))
		{
			this.VerticalAlign = context.method_12().method_70();
		}
	}

	/// <summary>
	/// Maps alignment for rotated text from method_70. For a positive value other than 255, const_0
	/// becomes const_7 and const_9 becomes const_8. For a negative value these are mirrored:
	/// const_0 becomes const_8 and const_9 becomes const_7. Otherwise, including 255, only const_4
	/// is changed, to const_7.
	/// </summary>
	private void ResolveHorizontalAlignment(LayoutContext context)
	{
		this.HorizontalAlign = context.method_29();
		if ((context.method_12().method_66() > 0 && context.method_12().method_66() != 255))
		{
			CellAlignment alignment = context.method_12().method_70();
			if ((alignment != CellAlignment.const_0))
			{
				if ((alignment == CellAlignment.const_9))
				{
					this.HorizontalAlign = CellAlignment.const_8;
				}
				else
				{
					this.HorizontalAlign = context.method_12().method_70();
				}
			}
			else
			{
				this.HorizontalAlign = CellAlignment.const_7;
			}
		}
		else if ((context.method_12().method_66() < 0))
		{
			CellAlignment alignment = context.method_12().method_70();
			if ((alignment != CellAlignment.const_0))
			{
				if ((alignment == CellAlignment.const_9))
				{
					this.HorizontalAlign = CellAlignment.const_7;
				}
				else
				{
					this.HorizontalAlign = context.method_12().method_70();
				}
			}
			else
			{
				this.HorizontalAlign = CellAlignment.const_8;
			}
		}
		else if ((this.HorizontalAlign == CellAlignment.const_4))
		{
			this.HorizontalAlign = CellAlignment.const_7;
		}
	}

	/// <summary>
	/// Records each column's widest line, keyed by the LeadingOffset shared by that column's lines.
	/// Columns need distinct offsets, since Hashtable.Add throws on a repeated key. Centre or right
	/// alignment is then applied within each column and for the whole block.
	/// </summary>
	private void AlignColumns(LayoutContext context)
	{
		float maxWidth = 0f;
		float columnOffset = 0f;
		Hashtable widths = new Hashtable();
		for (int i = this.Lines.Count - 1; i >= 0; i += -1)
		{
			TextLayoutLine line = (TextLayoutLine)this.Lines[i];
			if (i == this.Lines.Count - 1)
			{
				columnOffset = line.LeadingOffset;
				maxWidth = line.TotalWidth;
			}
			else if ((columnOffset == line.LeadingOffset) && (maxWidth < line.TotalWidth))
			{
				maxWidth = line.TotalWidth;
			}
			else if (columnOffset != line.LeadingOffset)
			{
				widths.Add(columnOffset, maxWidth);
				columnOffset = line.LeadingOffset;
				maxWidth = line.TotalWidth;
			}
			if ((i == 0))
			{
				widths.Add(columnOffset, maxWidth);
			}
		}
		maxWidth += columnOffset;
		for (int j = 0; j < this.Lines.Count; j++)
		{
			TextLayoutLine line = (TextLayoutLine)this.Lines[j];
			CellAlignment alignment = this.HorizontalAlign;
			if ((alignment == CellAlignment.const_1 || alignment == CellAlignment.const_2))
			{
				line.LeadingOffset += ((float)widths[(object)line.LeadingOffset] - line.TotalWidth) / 2f;
				line.LeadingOffset += (this.MaxLineWidth - maxWidth) / 2f;
			}
			else if ((alignment == CellAlignment.const_8))
			{
				line.LeadingOffset += (float)widths[(object)line.LeadingOffset] - line.TotalWidth;
				line.LeadingOffset += (this.MaxLineWidth - maxWidth);
			}
		}
	}

	/// <summary>
	/// Stacks lines from the last one up through ExtraSpacing and sets each LeadingOffset by
	/// alignment. For "*" formats with value type const_4, it returns after only widening
	/// MaxLineWidth.
	/// </summary>
	private void AlignLines(LayoutContext context)
	{
		float offset = 0f;
		this.MaxLineWidth += context.method_4();
		if ((context.method_33() != null) && (context.method_33().method_50() == CellValueType.const_4) && ((context.method_12().method_86() != null) && (context.method_12().method_86().Contains("*"))))
		{
			return;
		}
		// The edge inset is 1, or scales[0] itself when the scale is below 0.4.
		float indent = 1f;
		if ((this.scales[0] < 0.4))
		{
			indent = (float)this.scales[0];
		}
		for (int i = this.Lines.Count - 1; i >= 0; i += -1)
		{
			TextLayoutLine line = (TextLayoutLine)this.Lines[i];
			line.ExtraSpacing -= offset;
			offset += line.LineHeight;
			switch (this.HorizontalAlign)
			{
				case CellAlignment.const_1:
				{
					// Centred alignment: MaxLineWidth 100 and TotalWidth 60 give an offset of 20.
					line.LeadingOffset = (this.MaxLineWidth - line.TotalWidth) / 2f;
					break;
				}
				case CellAlignment.const_2:
				{
					line.LeadingOffset = (this.MaxLineWidth - line.TotalWidth) / 2f;
					break;
				}
				case CellAlignment.const_6:
				{
					line.LeadingOffset = indent;
					// Justify resets MaxLineWidth to LineStart in scaled points. Example:
					// LineStart 200, scale 1, TotalWidth 100 and three fragments give
					// TrailingSpace (150 - 2 - 100) / 2 = 24. The last line and forced-break lines
					// get no spread.
					this.MaxLineWidth = ((((this.LineStart / 96f) * 72f) * ((float)this.scales[0])));
					if ((line.Fragments.Count >= 2))
					{
						line.TrailingSpace = ((this.MaxLineWidth - 2f - line.TotalWidth) / ((float)(line.Fragments.Count - 1)));
					}
					if (line.TrailingSpace >= 0f && (i == this.Lines.Count - 1 || line.ForceBreak))
					{
						line.TrailingSpace = 0f;
					}
					break;
				}
				case CellAlignment.const_7:
				{
					line.LeadingOffset = indent + context.method_4();
					break;
				}
				case CellAlignment.const_8:
				{
					line.LeadingOffset = ((this.MaxLineWidth - line.TotalWidth) - indent - context.method_4());
					break;
				}
			}
		}
	}
}
