/*
 * Lays out the renderer's paragraphs into lines by walking each paragraph with a text cursor,
 * measuring segments between break points and wrapping when the running width passes the available
 * width. Each paragraph first gets an indent widened by its bullet, either a measured bullet
 * string or a picture scaled to the line height. Tab stops, including decimal tabs that align on
 * the end of a number, are gathered as entries and applied when a line closes. Finished lines go
 * into Lines, and LineCount drops trailing empty lines; HardBreakCount and IsDirty are reset here
 * and report hard breaks and forced mid-segment wraps.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class ParagraphRenderer
{
	internal void LayoutParagraphs()
	{
		if (this.Paragraphs == null)
		{
			return;
		}
		// Lines from every paragraph collect in one list; tab entries are cleared each time a line
		// closes, so they belong to the current line only.
		ArrayList lines = new ArrayList();
		ArrayList tabEntries = new ArrayList();
		this.HardBreakCount = 0;
		this.IsDirty = false;
		for (int index = 0; index < this.Paragraphs.Length; index++)
		{
			// Per-paragraph state: the pending values hold widths and metrics measured since the
			// last break point, and the line values hold what is already committed to the current
			// line.
			bool skipLeadingBlank = false;
			bool lineBreak = false;
			bool firstLine = true;
			float lineAscent = 0f;
			float lineDescent = 0f;
			float pendingWidth = 0f;
			float pendingAscent = 0f;
			float pendingDescent = 0f;
			TextParagraph paragraph = this.Paragraphs[index];
			ParagraphContext context = new ParagraphContext(paragraph);
			TextCursor start = TextCursor.Create(context);
			TextCursor cursor = start;
			TextCursor lineStart = start;
			TextCursor contentStart = start;
			TextCursor breakPoint = start;
			TextCursor end = start.GetEnd();
			float width = this.ColumnWidth;
			// Without columns the fixed width replaces ColumnWidth, so wrapping happens only past
			// that limit.
			if (!this.UseColumns)
			{
				width = 11520f;
			}
			float lineWidth;
			float position;
			lineWidth = position = GetParagraphIndent(paragraph);
			// A bullet is laid out only when the paragraph has text, and the text indent is
			// widened by the bullet's measured width.
			if (paragraph.HasBullet && paragraph.TextInternal.Length > 0)
			{
				TextFont bulletFont = null;
				if (paragraph.ParagraphProperties.IsBulletInheritFont == TriState.True)
				{
					bulletFont = paragraph.ParagraphProperties.BulletFont;
				}
				BulletFormat2 bulletFormat;
				if (bulletFont == null)
				{
					bulletFormat = this.CreateRunFormat((PaintOptions2)null, start.CurrentRange());
				}
				else
				{
					bulletFormat = this.CreateRunFormat((PaintOptions2)null, start.CurrentRange(), bulletFont, this.FontContext.GetDefaultFormat(), false);
				}
				_ = (ParagraphRenderer.ObjectKey)this.GlyphCache[bulletFormat.GetCacheKey()];
				// A negative BulletSize is an absolute size and a positive one is a percentage of
				// the run size, rounded: size 24 at 50 gives 24*50/100+0.5 = 12.5, stored as 12;
				// -18 gives 18.
				if (!float.IsNaN(paragraph.ParagraphProperties.BulletSize))
				{
					if (paragraph.ParagraphProperties.BulletSize < 0f)
					{
						bulletFormat.SetSize((short)(-paragraph.ParagraphProperties.BulletSize));
					}
					else
					{
						bulletFormat.SetSize((short)(bulletFormat.GetSize() * paragraph.ParagraphProperties.BulletSize / 100f + 0.5f));
					}
				}
				// A picture bullet without a bitmap contributes zero width to the indent.
				if (paragraph.ParagraphProperties.TextTextBulletType == TextBulletType.Picture)
				{
					BitmapSource picture = paragraph.ParagraphProperties.BulletPicture.EmbedImage as BitmapSource;
					if (picture == null)
					{
						lineWidth = position = GetTextIndent(paragraph, 0f);
					}
					else
					{
						// The picture height is 70% of the line height and its width keeps the
						// aspect ratio: a 200x100 image with a line height of 20 gives height 14
						// and width 28.
						float bulletHeight = bulletFormat.GetScaledFont(96f).GetLineHeight() * 0.7f;
						float bulletWidth = (float)picture.GetWidth() / (float)picture.GetHeight() * bulletHeight;
						lineWidth = position = GetTextIndent(paragraph, bulletWidth);
					}
				}
				else
				{
					string bulletText = this.BulletStrings[index];
					if (paragraph.ParagraphProperties.RightToLeft == TriState.True)
					{
						TextCharUtil.ReverseText(ref bulletText);
					}
					_ = (ParagraphRenderer.ObjectKey)this.GlyphCache[bulletFormat.GetCacheKey()];
					SizeF bulletSize = this.MeasureParagraph(bulletText, bulletFormat);
					lineWidth = position = GetTextIndent(paragraph, bulletSize.Width);
				}
			}
			float tabStart = position;
			float tabEnd = position;
			TabAlignmentType tabAlignment = TabAlignmentType.Left;
			TextCursor tabCursor = start;
			TextCursor decimalCursor = end;
			float tabPosition = 0f;
			bool awaitingDecimal = false;
			TextCursor limit;
			do
			{
				limit = cursor.GetRunEnd();
				do
				{
					// After a hard break the cursor steps over the break character, and every line
					// marker restarts there.
					if (lineBreak)
					{
						cursor.MoveNext();
						breakPoint = cursor;
						contentStart = cursor;
						lineStart = cursor;
					}
					TextCursor segmentStart = cursor;
					bool atBreak = false;
					bool closeLine = false;
					float segmentWidth = 0f;
					float ascent = 0f;
					float descent = 0f;
					// While a decimal tab waits for its anchor, the segment limit is clamped so
					// measuring stops exactly at the anchor.
					if (awaitingDecimal && TextCursor.IsAfter(limit, decimalCursor))
					{
						limit = decimalCursor;
					}
					// A tab first applies the previous pending tab, then starts a new one; for
					// right, center and decimal stops the tab adds no width itself, because
					// ApplyTab positions the following text later.
					if (TextCursor.IsBefore(cursor, limit) && cursor.CurrentChar() == '\t')
					{
						this.ApplyTab(tabEntries, tabAlignment, tabCursor, tabEnd, tabStart, tabPosition, width, ref position);
						tabStart = position;
						segmentWidth = this.GetTabWidth(cursor, position, out tabAlignment);
						Font font = this.GetFont(cursor.CurrentRange());
						GetFontMetrics(font, out ascent, out descent);
						tabEnd = position + segmentWidth;
						if (tabAlignment != TabAlignmentType.Left)
						{
							segmentWidth = 0f;
						}
						cursor.MoveNext();
						tabCursor = cursor;
						decimalCursor = cursor.GetEnd();
						// For a decimal stop, the scan skips to the first digit, then past digits
						// and whitespace; if it runs to the paragraph end, no anchor exists and
						// the stop acts as a right tab.
						if (tabAlignment == TabAlignmentType.Decimal)
						{
							decimalCursor = cursor;
							while (TextCursor.IsBefore(decimalCursor, cursor.GetEnd()) && (decimalCursor.CurrentChar() < '0' || decimalCursor.CurrentChar() > '9'))
							{
								decimalCursor.MoveNext();
							}
							while (TextCursor.IsBefore(decimalCursor, cursor.GetEnd()) && ((decimalCursor.CurrentChar() >= '0' && decimalCursor.CurrentChar() <= '9') || TextCharUtil.IsWhiteSpace(decimalCursor.CurrentChar())))
							{
								decimalCursor.MoveNext();
							}
							if (TextCursor.IsSame(decimalCursor, cursor.GetEnd()))
							{
								tabAlignment = TabAlignmentType.Right;
							}
							else
							{
								awaitingDecimal = true;
							}
						}
					}
					else
					{
						// A breakable character or run boundary is a one-character segment; in
						// East Asian text with hanging punctuation enabled, a following hanging
						// mark joins it.
						if (TextCharUtil.IsBreakable(cursor.CurrentChar()) || cursor.IsRunBoundary())
						{
							bool eastAsian = LocaleFonts.GetLocale(cursor.CurrentRange().Format.Language) == LocaleId.EastAsian;
							cursor.MoveNext();
							atBreak = true;
							if (cursor.CurrentParagraph().ParagraphProperties.HangingPunctuation == TriState.True && eastAsian && TextCharUtil.IsHangingPunctuation(cursor.CurrentChar()))
							{
								cursor.MoveNext();
							}
						}
						else
						{
							while (TextCursor.IsBefore(cursor, limit) && !TextCharUtil.IsWhiteSpace(cursor.CurrentChar()) && cursor.CurrentChar() != '\n' && cursor.CurrentChar() != '\v' && cursor.CurrentChar() != '\t' && !TextCharUtil.IsBreakable(cursor.CurrentChar()) && !cursor.IsRunBoundary())
							{
								cursor.MoveNext();
							}
						}
						// Unless East Asian line breaking is off, the cursor peeks one character
						// ahead and keeps it only if ClassifyBreak, run from the last break point,
						// reports a kind other than NoBreak.
						if (cursor.CurrentChar() != '\0' && cursor.CurrentParagraph().EastAsianLineBreak != TriState.False)
						{
							cursor.MoveNext();
							bool stepBack = true;
							if (TextCharUtil.IsBreakOpportunity(cursor.CurrentChar()))
							{
								TextCursor probe = breakPoint;
								TextCharUtil.StyleKind kind;
								TextCursor.ClassifyBreak(ref probe, cursor, out kind, false);
								stepBack = kind == TextCharUtil.StyleKind.NoBreak;
							}
							if (stepBack)
							{
								cursor.MovePrevious();
							}
						}
						segmentWidth = this.MeasureSegment(segmentStart, cursor, segmentStart.CurrentRange(), out ascent, out descent);
					}
					TextCursor segmentEnd = cursor;
					pendingAscent = Math.Max(pendingAscent, ascent);
					pendingDescent = Math.Max(pendingDescent, descent);
					pendingWidth += segmentWidth;
					// Both '\n' and '\v' end the line and count as hard breaks, but only '\n' is a
					// paragraph break that makes the next line a first line.
					lineBreak = cursor.CurrentChar() == '\n' || cursor.CurrentChar() == '\v';
					if (lineBreak)
					{
						this.HardBreakCount++;
					}
					bool paragraphBreak = cursor.CurrentChar() == '\n';
					bool lastSegment = TextCursor.IsSame(cursor, end) || lineBreak;
					atBreak = atBreak || lastSegment || TextCharUtil.IsWhiteSpace(cursor.CurrentChar()) || cursor.CurrentChar() == '\t' || TextCharUtil.IsBreakable(cursor.CurrentChar()) || cursor.IsRunBoundary();
					// Trailing whitespace is skipped here and not added to the pending width; it
					// is measured later as the advance when a break commits.
					while (TextCursor.IsBefore(cursor, limit) && TextCharUtil.IsWhiteSpace(cursor.CurrentChar()))
					{
						cursor.MoveNext();
					}
					if (TextCursor.IsSame(cursor, end))
					{
						lastSegment = true;
					}
					// Reaching the decimal anchor records where the number ends so the tab can
					// align on it, and restores the normal run limit.
					if (awaitingDecimal && TextCursor.IsSame(cursor, decimalCursor))
					{
						tabPosition = position + pendingWidth;
						limit = cursor.GetRunEnd();
						awaitingDecimal = false;
					}
					// Overflow is tested against the available width; the extra 7.2 tolerance
					// applies only when the first paragraph's text equals the string returned by
					// GetString.
					if (position + pendingWidth > width && (this.Paragraphs[0].Text != TextLineFormatCollection.GetString("", 11) || position + pendingWidth > width + 7.2f))
					{
						lineBreak = false;
						// When the line has no earlier break point, the segment must be split
						// inside itself: FindWrapPosition gets the width that remains, and the cut
						// always moves at least one character past the line start so the loop
						// makes progress.
						if (TextCursor.IsSame(lineStart, contentStart))
						{
							TextCursor wrapCursor = this.FindWrapPosition(segmentStart, segmentEnd, width - position - (pendingWidth - segmentWidth));
							while (this.GetOwnerShape() is TextShape2 && (this.GetOwnerShape() as TextShape2).KeepWordsTogether() && wrapCursor.CurrentRange().SmartTagClean && (byte)wrapCursor.GetCharKind() == 0 && wrapCursor.CurrentChar() != ' ' && TextCursor.IsDifferent(wrapCursor, wrapCursor.GetEnd()))
							{
								wrapCursor.MoveNext();
							}
							if (TextCursor.IsSame(lineStart, wrapCursor))
							{
								wrapCursor.MoveNext();
							}
							cursor = wrapCursor;
							breakPoint = wrapCursor;
							contentStart = wrapCursor;
							lineWidth += pendingWidth - segmentWidth + this.MeasureSegment(segmentStart, wrapCursor, segmentStart.CurrentRange());
							lineAscent = Math.Max(lineAscent, pendingAscent);
							lineDescent = Math.Max(lineDescent, pendingDescent);
							pendingDescent = pendingAscent = 0f;
							closeLine = true;
							atBreak = false;
							pendingWidth = 0f;
							this.IsDirty = true;
						}
						else
						{
							// With hanging punctuation, a line that overflows only because of a
							// trailing hanging mark may still fit: the mark's width is subtracted
							// before deciding to break.
							bool fits = false;
							if (cursor.CurrentParagraph().ParagraphProperties.HangingPunctuation == TriState.True)
							{
								TextCursor back = TextCursor.Back(cursor, 1);
								while (TextCharUtil.IsWhiteSpace(back.CurrentChar()) && !back.IsAtStart())
								{
									back.MovePrevious();
								}
								if (TextCharUtil.IsHangingPunctuation(back.CurrentChar()) && !back.IsAtStart())
								{
									back.MovePrevious();
									if (back.CurrentChar() > ' ' && !TextCharUtil.IsHangingPunctuation(back.CurrentChar()))
									{
										back.MoveNext();
										fits = position + pendingWidth - this.MeasureSegment(back, cursor, back.CurrentRange()) <= width;
										atBreak = true;
									}
								}
							}
							// Otherwise the overflowing segment is dropped and the cursor returns
							// to the last break point, so the segment is measured again on the
							// next line.
							if (!fits)
							{
								closeLine = true;
								cursor = breakPoint;
								limit = cursor.GetRunEnd();
								pendingWidth = 0f;
								atBreak = false;
							}
						}
					}
					// A break point commits the pending metrics; position advances by the pending
					// width plus the skipped whitespace, while lineWidth ends at the last
					// non-blank content.
					if (atBreak)
					{
						lineAscent = Math.Max(lineAscent, pendingAscent);
						lineDescent = Math.Max(lineDescent, pendingDescent);
						pendingDescent = pendingAscent = 0f;
						float advance = pendingWidth + this.MeasureSegment(segmentEnd, cursor, segmentStart.CurrentRange());
						// In column mode, a blank segment at the start of a wrapped line is
						// dropped and the line restarts at position zero.
						if (skipLeadingBlank && TextCursor.IsSame(lineStart, contentStart) && TextCursor.IsSame(segmentStart, segmentEnd))
						{
							lineStart = cursor;
							position = 0f;
							lineWidth = 0f;
							lineAscent = 0f;
							lineDescent = 0f;
						}
						else
						{
							if (TextCursor.IsBefore(segmentStart, segmentEnd))
							{
								lineWidth = position + pendingWidth;
							}
							position += advance;
						}
						breakPoint = cursor;
						pendingWidth = 0f;
						contentStart = segmentEnd;
						if (lastSegment)
						{
							closeLine = true;
						}
					}
					// Closing a line applies any open tab, uses the full advance as the right edge
					// when columns are off, and excludes a trailing hanging mark from the content
					// width.
					if (closeLine)
					{
						this.ApplyTab(tabEntries, tabAlignment, tabCursor, tabEnd, tabStart, tabPosition, width, ref lineWidth);
						float lineRight = lineWidth;
						if (!this.UseColumns)
						{
							lineRight = Math.Max(lineRight, position);
						}
						float hangingWidth = 0f;
						if (lineStart.CurrentParagraph().ParagraphProperties.HangingPunctuation == TriState.True)
						{
							TextCursor last = TextCursor.Back(cursor, 1);
							if (TextCharUtil.IsHangingPunctuation(last.CurrentChar()))
							{
								hangingWidth = this.MeasureSegment(last, cursor, last.CurrentRange());
							}
						}
						ParagraphRenderer.BulletEntry[] entries = null;
						if (tabEntries.Count > 0)
						{
							entries = new ParagraphRenderer.BulletEntry[tabEntries.Count];
							for (int k = 0; k < tabEntries.Count; k++)
							{
								entries[k] = (ParagraphRenderer.BulletEntry)tabEntries[k];
							}
						}
						tabEntries.Clear();
						ParagraphRenderer.LayoutLine line = new ParagraphRenderer.LayoutLine(context, lineStart, cursor, 0f, 0f, lineRight - hangingWidth, lineRight, lineAscent, lineDescent, entries, firstLine);
						firstLine = paragraphBreak;
						lines.Add(line);
						lineDescent = lineAscent = 0f;
						lineStart = contentStart = cursor;
						pendingWidth = 0f;
						// Continuation lines begin at LeftMargin, not at the bullet or first-line
						// indent.
						lineWidth = position = paragraph.ParagraphProperties.LeftMargin;
						skipLeadingBlank = this.UseColumns && !lineBreak;
						tabAlignment = TabAlignmentType.Left;
						tabCursor = lineStart;
						tabEnd = 0f;
					}
				}
				while (TextCursor.IsBefore(cursor, limit));
			}
			while (TextCursor.IsBefore(cursor, end));
		}
		// Empty trailing lines stay in the Lines array but fall outside LineCount; if every line
		// is empty, LineCount ends at zero.
		this.Lines = (ParagraphRenderer.LayoutLine[])lines.ToArray(typeof(ParagraphRenderer.LayoutLine));
		this.LineCount = this.Lines.Length;
		while (this.LineCount > 0)
		{
			ParagraphRenderer.LayoutLine lastLine = this.Lines[this.LineCount - 1];
			if (TextCursor.IsDifferent(lastLine.Start, lastLine.End))
			{
				return;
			}
			this.LineCount--;
		}
	}
}
