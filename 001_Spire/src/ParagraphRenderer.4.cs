/*
 * Draws or measures one laid-out line of a paragraph. On a first line it places the bullet, either
 * a picture or text. It then walks the text from the line's start cursor to its end cursor run by
 * run, picks a cached format for each style, draws each piece and advances a running horizontal
 * offset. Hyperlinks are opened and closed on the graphics object whenever a run's click action
 * changes. Underlines gather over runs that share an underline type and are drawn when the type
 * changes and once at the end. Text running against the paragraph's direction is held in a buffer
 * and flushed once the direction matches again.
 */
using System;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class ParagraphRenderer {
	/// <summary>
	/// When draw is false nothing is painted, but hyperlink begin/end calls still reach the
	/// graphics object and bulletIndex still advances; hyperlink is passed by ref so an open link
	/// carries over to the next line.
	/// </summary>
	private void DrawParagraph(Graphics2 graphics, PaintOptions2 options, bool draw, ParagraphRenderer.LayoutLine line, float originX, float originY, ref ClickHyperlink hyperlink, bool isLastLine, ref int bulletIndex, Border linkBrush) {
		TextRange lastRange = null;
		// Format cache indexed by the StyleKind value cast to int, one slot each for Regular,
		// Bold, Italic and BoldItalic.
		BulletFormat2[] formats = new BulletFormat2[4];
		TextParagraph paragraph = line.Paragraph;
		bool rightToLeft = paragraph.ParagraphProperties.RightToLeft == TriState.True;
		// Holds pieces whose direction differs from the paragraph's until they can be flushed
		// together.
		ParagraphRenderer.LineBuffer pending = new ParagraphRenderer.LineBuffer();
		ParagraphRenderer.TextCursor start = line.Start;
		ParagraphRenderer.TextCursor end = line.End;
		TextUnderlineType underlineType = TextUnderlineType.UnDefined;
		float underlineStart = line.Left;
		FillFormat underlineFill = start.GetTextRange().EffectiveFormat.UnderlineFill;
		TextLineFormat underlineLine = start.GetTextRange().EffectiveFormat.UnderlineLine;
		float underlineWidth = 0f;
		int underlineLength = 0;
		ParagraphRenderer.TextCursor cursor = start;
		// Horizontal position relative to line.Left plus textLeft; starts at the left margin and
		// is replaced by the indent on a first line.
		float offset = paragraph.ParagraphProperties.LeftMargin;
		float verticalOffset = 0f;

		if (line.IsFirstLine) {
			offset = GetFirstLineIndent(paragraph);
			TextBulletType bulletType = paragraph.ParagraphProperties.TextTextBulletType;
			// A bullet is placed only when the paragraph has a real bullet type and non-empty
			// text.
			if (bulletType != TextBulletType.None && bulletType != TextBulletType.UnDefined && paragraph.TextInternal.Length > 0) {
				TextRange firstRange = cursor.GetTextRange();
				if (bulletType == TextBulletType.Picture) {
					try {
						BitmapSource picture = (object)paragraph.ParagraphProperties.BulletPicture.EmbedImage as BitmapSource;
						float bulletFontSize;
						// A negative BulletSize is an absolute size; a positive one is a
						// percentage of the first run's font height, e.g. 80 with a scaled height
						// of 20 gives 16 and a picture height of 0.7 × 16 = 11.2.
						if (paragraph.ParagraphProperties.BulletSize < 0f) {
							bulletFontSize = ScaleFontSize(-paragraph.ParagraphProperties.BulletSize);
						} else {
							bulletFontSize = ScaleFontSize(firstRange.FontHeight) * paragraph.ParagraphProperties.BulletSize / 100f;
						}
						float pictureHeight = bulletFontSize * 0.7f;
						float pictureWidth = 0f;
						if (picture != null) {
							// Keeps the picture's aspect ratio, e.g. a 200×100 image at height
							// 11.2 is 22.4 wide.
							pictureWidth = (float)picture.GetWidth() / (float)picture.GetHeight() * pictureHeight;
							if (draw) {
								// The picture's bottom edge sits on the baseline because its top
								// is the baseline minus its height.
								graphics.DrawImage(picture, new RectangleF(originX + VerticalOffset + line.Left + GetBulletIndent(paragraph), originY + LineOffset + line.Baseline - pictureHeight, pictureWidth, pictureHeight), (ColorMargins)null);
							}
						}
						// With no picture the width is 0, so the text indent is computed as if the
						// bullet had no width.
						offset = GetTextIndent(paragraph, pictureWidth);
					} catch (NullReferenceException ex) {
						ErrorLogger.Log(ex);
					} catch (IndexOutOfRangeException ex) {
						ErrorLogger.Log(ex);
					}
				} else {
					TextFont bulletFont = null;
					// The bullet's own font is used only when font inheritance is True and the
					// bullet is not Numbered; otherwise the first run's regular format is used.
					if (paragraph.ParagraphProperties.IsBulletInheritFont == TriState.True && paragraph.ParagraphProperties.TextTextBulletType != TextBulletType.Numbered) {
						bulletFont = paragraph.ParagraphProperties.BulletFont;
					}
					BulletFormat2 bulletFormat;
					if (bulletFont == null) {
						bulletFormat = CreateRegularFormat(options, firstRange);
					} else {
						bulletFormat = CreateBulletFormat(options, firstRange, bulletFont, FontContext.GetTheme(), false);
					}
					// A NaN size leaves the run's font size; the +0.5 rounds, e.g. 18 × 75 / 100 =
					// 13.5 becomes 14.
					if (!float.IsNaN(paragraph.ParagraphProperties.BulletSize)) {
						if (paragraph.ParagraphProperties.BulletSize < 0f) {
							bulletFormat.SetFontSize((short)(-paragraph.ParagraphProperties.BulletSize));
						} else {
							bulletFormat.SetFontSize((short)(bulletFormat.GetFontSize() * paragraph.ParagraphProperties.BulletSize / 100f + 0.5f));
						}
					}
					bulletFormat.SetUnderline(false);
					// Either the bullet color is resolved against the slide, or the first run's
					// fill becomes the bullet brush.
					if (paragraph.ParagraphProperties.IsBulletInheritColor == TriState.True) {
						bulletFormat.SetColor(paragraph.ParagraphProperties.TextBulletColorFormat.ResolveColor(CurrentSlide, DefaultColor));
					} else {
						PaintContext context = new PaintContext(Frame, graphics.GetContext(), null, CurrentSlide, options);
						FillBase[] layers = new FillBase[1];
						layers[0] = new FillFormatLayer(firstRange.Fill, DefaultColor);
						bulletFormat.SetBrush(new Border(context, layers));
					}
					// Requires BulletTexts to hold an entry at bulletIndex.
					string bulletText = BulletTexts[bulletIndex];
					if (rightToLeft) {
						TextCharUtil.ReverseText(ref bulletText);
					}
					SizeF bulletSize = MeasureParagraph(bulletText, bulletFormat);
					offset = GetTextIndent(paragraph, bulletSize.Width);
					float bulletX = originX + VerticalOffset + line.Left + GetBulletIndent(paragraph);
					if (rightToLeft) {
						// Mirrors the bullet inside the line, e.g. left 10, width 200, x 30 and
						// bullet width 8 give 10 + 200 − 20 − 8 = 182.
						bulletX = line.Left + line.Width - (bulletX - line.Left) - bulletSize.Width;
					}
					if (draw) {
						DrawParagraph(graphics, bulletText, new RectangleF(bulletX, originY + LineOffset + line.Baseline, bulletSize.Width, bulletSize.Height), bulletFormat);
					}
				}
			}
			// Advances on every first line, even when no bullet was placed.
			bulletIndex = bulletIndex + 1;
		}

		underlineStart = offset;
		ParagraphRenderer.TextCursor lastTab = end;
		float spaceExtra = 0f;
		float heightExtra = 0f;
		// Justification spreads spare width only on lines that are not last, and only over spaces
		// after the last tab; lastTab ends just past the last tab, or at the line start if there
		// is none.
		if (paragraph.ParagraphProperties.Alignment == TextAlignmentType.Justify && !isLastLine) {
			lastTab = cursor;
			ParagraphRenderer.TextCursor scan = cursor;
			while (TextCursor.IsBefore(scan, end)) {
				char ch = scan.GetChar();
				scan.MoveNext();
				if (ch == '\t') {
					lastTab = scan;
				}
			}
			scan = lastTab;
			int spaceCount = 0;
			float spaceHeight = 0f;
			while (TextCursor.IsBefore(scan, end)) {
				if (TextCharUtil.IsSpace(scan.GetChar())) {
					spaceCount++;
					spaceHeight += scan.GetTextRange().FontHeight;
				}
				scan.MoveNext();
			}
			if (spaceCount > 0) {
				// 75% of the spare width is shared equally among the spaces and 25% by font
				// height, e.g. 40 spare over 4 spaces gives 7.5 each, and with heights totalling
				// 48 a 12-point space gets 10 / 48 × 12 = 2.5 more.
				spaceExtra = (ColumnOffset - (line.Width + line.Left)) * 0.75f / spaceCount;
				heightExtra = (ColumnOffset - (line.Width + line.Left)) * 0.25f / spaceHeight;
			}
		}

		bool spacingPending = true;
		float textLeft = line.Left;
		float charSpacing = 0f;

		while (TextCursor.IsBefore(cursor, end)) {
			ParagraphRenderer.TextCursor runEnd = cursor.GetRunEnd();
			// Clamps the run to the line so a run that goes on to the next line is cut here.
			if (TextCursor.IsAfter(runEnd, end)) {
				runEnd = end;
			}
			TextRange range = cursor.GetTextRange();
			if (range.EffectiveFormat.Click == null) {
				graphics.EndHyperlink();
			}
			// A change of click action, compared by reference, closes the previous link and opens
			// the new one.
			if (range.EffectiveFormat.Click != hyperlink) {
				if (hyperlink != null) {
					graphics.EndHyperlink();
				}
				hyperlink = range.EffectiveFormat.Click;
				if (hyperlink != null) {
					graphics.BeginHyperlink(hyperlink);
				}
			}
			// A change of underline type draws the underline gathered so far and starts a new one
			// at the current offset.
			if (draw && GetUnderlineType(range.Format) != underlineType) {
				DrawUnderline(graphics, options, underlineType, underlineLength, underlineWidth, underlineFill, underlineLine, linkBrush, VerticalOffset + originX + textLeft + underlineStart, VerticalOffset + originX + textLeft + offset, LineOffset + originY + line.Baseline);
				underlineType = GetUnderlineType(range.Format);
				underlineStart = offset;
				underlineLength = 0;
				underlineWidth = 0f;
				// Ranges with a click or mouse-over action clear fill and line, leaving linkBrush
				// as the style passed to DrawUnderline.
				if (range.Format.Click == null && range.Format.MouseOver == null) {
					// Falls back to the text's own fill and outline when no underline-specific
					// value is defined.
					if (range.EffectiveFormat.UnderlineFill.FillType != FillFormatType.UnDefined) {
						underlineFill = range.EffectiveFormat.UnderlineFill;
					} else {
						underlineFill = range.EffectiveFormat.TextFill;
					}
					if (range.EffectiveFormat.UnderlineLine.FillFormat.FillType != FillFormatType.UnDefined) {
						underlineLine = range.EffectiveFormat.UnderlineLine;
					} else {
						underlineLine = range.EffectiveFormat.TextLine;
					}
				} else {
					underlineFill = null;
					underlineLine = null;
				}
			}

			// Consumes leading tabs; for a non-left tab stop whose position the layout already
			// recorded, the offset jumps straight to the stored value instead of adding the tab
			// width.
			while (TextCursor.IsNotAt(cursor, runEnd) && cursor.GetChar() == '\t') {
				cursor.MoveNext();
				TabAlignmentType tabAlignment;
				float tabWidth = GetNextTabStop(cursor, offset, out tabAlignment);
				if (tabAlignment != TabAlignmentType.Left && line.TabStops != null) {
					int tabIndex = 0;
					while (tabIndex < line.TabStops.Length && TextCursor.IsBefore(line.TabStops[tabIndex].Position, cursor)) {
						tabIndex++;
					}
					if (tabIndex < line.TabStops.Length && TextCursor.IsAt(line.TabStops[tabIndex].Position, cursor)) {
						offset = line.TabStops[tabIndex].Offset;
						continue;
					}
				}
				offset += tabWidth;
			}

			// A TextRenderTarget gets one character per piece, text after the last tab takes the
			// whole run, and any other text is cut at the next tab.
			ParagraphRenderer.TextCursor wordEnd = cursor;
			bool afterLastTab = TextCursor.IsAtOrAfter(cursor, lastTab);
			if (graphics is TextRenderTarget) {
				if (TextCursor.IsBefore(wordEnd, runEnd) && wordEnd.GetChar() != '\t') {
					wordEnd.MoveNext();
				}
			} else if (afterLastTab) {
				wordEnd = runEnd;
			} else {
				while (TextCursor.IsBefore(wordEnd, runEnd) && wordEnd.GetChar() != '\t') {
					wordEnd.MoveNext();
				}
			}
			runEnd = wordEnd;
			ParagraphRenderer.TextCursor segmentEnd = runEnd;
			// Resetting segmentEnd to the cursor after the last tab makes the inner loop split the
			// run word by word, so justify spacing can go between words.
			if (afterLastTab) {
				segmentEnd = cursor;
			}

			do {
				bool runRightToLeft = cursor.IsRightToLeftChar() || cursor.IsRightToLeftRun();
				BulletFormat2 format = null;
				string text;
				TextCharUtil.StyleKind style;
				// Justified text rebuilds the per-style format from the current range and then
				// decides whether to emit a single character or a word.
				if (line.Paragraph.Alignment == TextAlignmentType.Justify) {
					segmentEnd = cursor;
					style = cursor.GetStyleKind();
					range = cursor.GetTextRange();
					bool noFormat = true;
					for (int i = 0; i < formats.Length; i++) {
						if (formats[i] == null) {
							continue;
						}
						noFormat = false;
						TriState bold = TriState.Null;
						TriState italic = TriState.Null;
						if (formats[i].IsBold()) {
							bold = TriState.True;
						}
						if (formats[i].IsItalic()) {
							italic = TriState.True;
						}
						if (formats[(int)style] == null || bold != range.Format.IsBold || italic != range.Format.IsItalic) {
							bool created = true;
							switch (style) {
							case TextCharUtil.StyleKind.Regular:
								formats[(int)style] = CreateRegularFormat(options, range);
								break;
							case TextCharUtil.StyleKind.Bold:
								formats[(int)style] = CreateBoldFormat(options, range);
								break;
							case TextCharUtil.StyleKind.Italic:
								formats[(int)style] = CreateItalicFormat(options, range);
								break;
							case TextCharUtil.StyleKind.BoldItalic:
								formats[(int)style] = CreateBoldItalicFormat(options, range);
								break;
							default:
								created = false;
								break;
							}
							if (created && (range.Format.Click != null || range.Format.MouseOver != null)) {
								formats[(int)style].SetBrush(linkBrush);
							}
						}
					}
					if (noFormat) {
						bool created = true;
						switch (style) {
						case TextCharUtil.StyleKind.Regular:
							formats[(int)style] = CreateRegularFormat(options, range);
							break;
						case TextCharUtil.StyleKind.Bold:
							formats[(int)style] = CreateBoldFormat(options, range);
							break;
						case TextCharUtil.StyleKind.Italic:
							formats[(int)style] = CreateItalicFormat(options, range);
							break;
						case TextCharUtil.StyleKind.BoldItalic:
							formats[(int)style] = CreateBoldItalicFormat(options, range);
							break;
						default:
							created = false;
							break;
						}
						if (created && (range.Format.Click != null || range.Format.MouseOver != null)) {
							formats[(int)style].SetBrush(linkBrush);
						}
					}
					format = formats[(int)style];
					int blankCount = 0;
					// Spaces in the range widen the room left for the measured separator string in
					// the test below.
					char[] chars = range.Text.ToCharArray();
					for (int j = 0; j < chars.Length; j++) {
						if (chars[j] == ' ') {
							blankCount++;
						}
					}
					float lastCharWidth = MeasureParagraph(end.GetChar().ToString(), format).Width;
					float separatorWidth = MeasureParagraph(TextLineFormatCollection.b("", 3), format).Width;
					// Falls back to one character per piece when the room left is under 1.5 times
					// the width of the line's end character, or when the run ends at or before the
					// line end and the end character is not '\0'.
					if (ColumnOffset - line.Width + blankCount * separatorWidth < lastCharWidth * 1.5 || (runEnd.GetPosition() <= end.GetPosition() && end.GetChar() != '\0')) {
						text = segmentEnd.GetChar().ToString();
						segmentEnd.MoveNext();
						cursor = segmentEnd;
					} else {
						if (TextCursor.IsAtOrBefore(segmentEnd, cursor)) {
							while (TextCursor.IsBefore(segmentEnd, runEnd) && !TextCharUtil.IsSpace(segmentEnd.GetChar())) {
								segmentEnd.MoveNext();
							}
							if (TextCursor.IsBefore(segmentEnd, runEnd)) {
								segmentEnd.MoveNext();
							}
							text = TextCursor.ReadText(ref cursor, segmentEnd, out style, graphics is ImageRenderTarget);
						} else {
							text = TextCursor.ReadText(ref cursor, runEnd, out style, graphics is ImageRenderTarget);
						}
						// Word-sized pieces turn off character spacing for the rest of the line.
						spacingPending = false;
						charSpacing = 0f;
					}
				} else {
					// Non-justified pieces take one word plus its single trailing space.
					if (TextCursor.IsAtOrBefore(segmentEnd, cursor)) {
						while (TextCursor.IsBefore(segmentEnd, runEnd) && !TextCharUtil.IsSpace(segmentEnd.GetChar())) {
							segmentEnd.MoveNext();
						}
						if (TextCursor.IsBefore(segmentEnd, runEnd)) {
							segmentEnd.MoveNext();
						}
					}
					text = TextCursor.ReadText(ref cursor, segmentEnd, out style, graphics is ImageRenderTarget);
					if (range.EffectiveFormat.TextCapType == TextCapType.All) {
						text = text.ToUpper();
					}
					// The cache is cleared whenever the range changes, because every cached format
					// is built from one range.
					if (!object.ReferenceEquals(range, lastRange)) {
						for (int k = 0; k < formats.Length; k++) {
							formats[k] = null;
						}
						lastRange = range;
					}
					if (formats[(int)style] == null) {
						bool created = true;
						switch (style) {
						case TextCharUtil.StyleKind.Regular:
							formats[(int)style] = CreateRegularFormat(options, range);
							break;
						case TextCharUtil.StyleKind.Bold:
							formats[(int)style] = CreateBoldFormat(options, range);
							break;
						case TextCharUtil.StyleKind.Italic:
							formats[(int)style] = CreateItalicFormat(options, range);
							break;
						case TextCharUtil.StyleKind.BoldItalic:
							formats[(int)style] = CreateBoldItalicFormat(options, range);
							break;
						default:
							created = false;
							break;
						}
						if (created && (range.Format.Click != null || range.Format.MouseOver != null)) {
							formats[(int)style].SetBrush(linkBrush);
						}
					}
					format = formats[(int)style];
				}

				PointF location;
				// Vertical text in a single column, for output other than PDF, is stacked down the
				// baseline using verticalOffset instead of moving right.
				if (range.IsVertical && graphics.OutputFormat != FileFormat.PDF && Columns.Length == 1) {
					location = new PointF(VerticalOffset + originX, LineOffset + originY + line.Baseline + verticalOffset + textLeft);
					format.IsVertical = range.IsVertical;
				} else {
					if (range.IsVertical) {
						format.GetFont().Vertical = true;
					}
					location = new PointF(VerticalOffset + originX + textLeft + offset, LineOffset + originY + line.Baseline);
					// On the first single-character piece, the spare width is split over the
					// characters left, e.g. 30 spare with end position 20 and cursor position 11
					// gives 30 / (20 − 10) = 3 per character.
					if (line.Paragraph.Alignment == TextAlignmentType.Justify && text.Length == 1 && spacingPending) {
						charSpacing = (ColumnOffset - line.Width) / (line.End.GetPosition() - (cursor.GetPosition() - 1));
						spacingPending = false;
					}
				}

				SizeF size = MeasureParagraph(text, format);
				if (rightToLeft) {
					// Mirrors the piece the same way as the bullet for right-to-left paragraphs.
					float mirroredX = line.Left + line.Width - (location.X - line.Left) - size.Width;
					location = new PointF(mirroredX, location.Y);
				}
				// The underline keeps a character count and a sum of character count times font
				// height, which are passed on to DrawUnderline.
				underlineLength += text.Length;
				underlineWidth += text.Length * range.FontHeight;
				// A piece in the paragraph's direction first flushes buffered opposite-direction
				// text, then draws; an opposite-direction piece is buffered, except the separator
				// string at the line end.
				if (rightToLeft == runRightToLeft) {
					if (pending.HasItems()) {
						pending.Flush(graphics, this, rightToLeft);
					}
					if (range.Format.HighlightColor != null && range.Format.HighlightColor.ColorType != ColorType.None && draw) {
						PointF highlightLocation = default(PointF);
						highlightLocation.X = location.X;
						// The highlight box starts the font height plus 2.5 above the baseline, so
						// it covers the glyphs, not the area below them.
						highlightLocation.Y = location.Y - range.FontHeight - 2.5f;
						SizeF highlightSize = graphics.MeasureString(text, highlightLocation, format);
						graphics.FillRectangle(new RectangleF(highlightLocation, highlightSize), (BrushOptions)null, new Border(range.Format.HighlightColor.Color));
					}
					if (draw) {
						DrawParagraph(graphics, text, new RectangleF(location, size), format);
					}
				} else if (draw && !(TextCursor.IsAt(cursor, end) && text == TextLineFormatCollection.b("", 3))) {
					pending.Add(new ParagraphRenderer.PendingText(text, new RectangleF(location, size), format));
				}

				// In stacked vertical mode both offsets grow; otherwise verticalOffset grows by
				// the width, and only for pieces with non-zero width.
				if (range.IsVertical && graphics.OutputFormat != FileFormat.PDF && Columns.Length == 1) {
					verticalOffset += size.Height;
					offset += size.Width;
				} else {
					offset += size.Width;
					if (size.Width > 0f) {
						verticalOffset += size.Width;
					}
				}

				// Outside justify mode, spare width is added at each word break inside a run;
				// justify mode adds the per-character spacing instead.
				if (TextCursor.IsAt(cursor, segmentEnd) && TextCursor.IsBefore(cursor, runEnd) && line.Paragraph.Alignment != TextAlignmentType.Justify) {
					offset += spaceExtra + heightExtra * range.FontHeight;
				} else if (line.Paragraph.Alignment == TextAlignmentType.Justify) {
					offset += charSpacing;
				}
			} while (TextCursor.IsBefore(cursor, runEnd));
		}

		// Draws any opposite-direction text still waiting at the end of the line.
		if (pending.HasItems()) {
			pending.Flush(graphics, this, rightToLeft);
		}
		if (draw) {
			BulletFormat2 baseFormat = CreateRegularFormat(options, line.Start.GetTextRange());
			// Moves the final underline by the escapement percentage of the start run's font size,
			// e.g. size 20 at escapement 30 shifts it by 6.
			float baselineShift = baseFormat.GetFontSize() * baseFormat.GetEscapement() / 100f;
			DrawUnderline(graphics, options, underlineType, underlineLength, underlineWidth, underlineFill, underlineLine, linkBrush, VerticalOffset + originX + textLeft + underlineStart, VerticalOffset + originX + textLeft + offset, LineOffset + originY + line.Baseline - baselineShift);
		}
	}
}
