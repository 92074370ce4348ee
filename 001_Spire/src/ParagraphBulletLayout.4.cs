/*
 * Renders one laid-out line of a paragraph, or only walks it for measurement when draw is false.
 * On the first line it places the bullet (a picture or a text glyph) and sets where the text
 * starts. It then walks the runs from the line start to the line end, expanding tabs and cutting
 * each run into word or character pieces. Each piece gets a per-script format from a four-slot
 * cache and is measured, mirrored for right-to-left lines, and drawn or buffered. Underline
 * segments, hyperlink begin/end state and the offset advance along the line as the walk goes.
 */
using System;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class ParagraphBulletLayout
{
	/// <summary>
	/// The hyperlink parameter carries the open link from one call to the next, so a link that
	/// spans lines stays open. The bulletIndex parameter is shared across lines and selects the
	/// bullet text from FontNameList.
	/// </summary>
	private void RenderParagraph(RenderContext2 context, RenderContext4 renderContext, bool draw, HyperlinkRun line, float left, float top, ref ClickHyperlink hyperlink, bool isLastLine, ref int bulletIndex, CellBody hyperlinkBrush)
	{
		int stringKey = 9;
		TextRange lastRange = null;
		// The format slots are indexed by (int)CharTests.CharFlag and filled lazily by the Latin,
		// EastAsian, ComplexScript and Symbol factories.
		BulletFormat[] formats = new BulletFormat[4];
		TextParagraph paragraph = line.Paragraph;
		bool rightToLeft = paragraph.ParagraphProperties.RightToLeft == TriState.True;
		LineBuffer buffer = new LineBuffer();
		TextCursor lineStart = line.Start;
		TextCursor lineEnd = line.End;
		TextUnderlineType underline = TextUnderlineType.UnDefined;
		float underlineStart = line.Left;
		FillFormat underlineFill = lineStart.GetTextRange().EffectiveFormat.UnderlineFill;
		TextLineFormat underlineLine = lineStart.GetTextRange().EffectiveFormat.UnderlineLine;
		float underlineWidth = 0f;
		int underlineLength = 0;
		TextCursor cursor = lineStart;
		// The offset is the x-position measured from line.Left. It starts at the left margin and
		// is replaced by the text indent on a first line.
		float offset = paragraph.ParagraphProperties.LeftMargin;
		float verticalOffset = 0f;

		if (line.IsFirstLine)
		{
			offset = GetTextIndent(paragraph);
			if (paragraph.ParagraphProperties.TextTextBulletType > TextBulletType.None && paragraph.TextInternal.Length > 0)
			{
				TextRange bulletRange = cursor.GetTextRange();
				if (paragraph.ParagraphProperties.TextTextBulletType == TextBulletType.Picture)
				{
					try
					{
						EmbeddedImage image = paragraph.ParagraphProperties.BulletPicture.EmbedImage as EmbeddedImage;
						float pictureSize;
						// A negative BulletSize is an absolute size, and a positive one is a
						// percentage of the first run's font height. For example, a scaled height
						// of 20 with BulletSize 150 gives 30, and the picture is drawn at 0.7 of
						// that, 21.
						if (paragraph.ParagraphProperties.BulletSize < 0f)
							pictureSize = ScaleSize(-paragraph.ParagraphProperties.BulletSize);
						else
							pictureSize = ScaleSize(bulletRange.FontHeight) * paragraph.ParagraphProperties.BulletSize / 100f;
						float pictureHeight = pictureSize * 0.7f;
						float pictureWidth = 0f;
						if (image != null)
						{
							// The width keeps the image's aspect ratio. For example, a 200x100
							// image at height 21 becomes 42 wide.
							pictureWidth = (float)image.GetWidth() / (float)image.GetHeight() * pictureHeight;
							if (draw)
							{
								// The picture rectangle ends at the line's top coordinate, so the
								// image sits above that y.
								context.DrawImage(image, new RectangleF(left + HorizontalOffset + line.Left + GetBulletIndent(paragraph), top + AlignmentOffset + line.Top - pictureHeight, pictureWidth, pictureHeight), (ImageOptions)null);
							}
						}
						offset = GetTextStart(paragraph, pictureWidth);
					}
					catch (Exception ex)
					{
						// Only null-reference and index errors are swallowed and logged. In that
						// case the bullet is skipped and the offset keeps the indent set above.
						if (!(ex is NullReferenceException) && !(ex is IndexOutOfRangeException))
						{
							throw;
						}
						ErrorLogger.Log(ex);
					}
				}
				else
				{
					TextFont bulletFont = null;
					// A dedicated bullet font is used only when inheritance is set to True and the
					// bullet is not numbered. Otherwise the bullet takes the first run's Latin
					// format.
					if (paragraph.ParagraphProperties.IsBulletInheritFont == TriState.True && paragraph.ParagraphProperties.TextTextBulletType != TextBulletType.Numbered)
					{
						bulletFont = paragraph.ParagraphProperties.BulletFont;
					}

					BulletFormat bulletFormat;
					if (bulletFont == null)
						bulletFormat = CreateLatinFormat(renderContext, bulletRange);
					else
						bulletFormat = CreateBulletFormat(renderContext, bulletRange, bulletFont, ParentContext.GetTheme(), false);

					if (!float.IsNaN(paragraph.ParagraphProperties.BulletSize))
					{
						// The +0.5 rounds to the nearest whole size before the short cast. For
						// example, size 18 at BulletSize 80 gives 14.4 + 0.5 = 14.9, which becomes
						// 14.
						if (paragraph.ParagraphProperties.BulletSize < 0f)
							bulletFormat.SetSize((short)(-paragraph.ParagraphProperties.BulletSize));
						else
							bulletFormat.SetSize((short)(bulletFormat.GetSize() * paragraph.ParagraphProperties.BulletSize / 100f + 0.5f));
					}
					// The bullet glyph is never underlined, even when the first run is.
					bulletFormat.SetUnderline(false);

					// With the flag True the color comes from the bullet color format. Otherwise
					// the bullet gets a brush built from the first run's fill.
					if (paragraph.ParagraphProperties.IsBulletInheritColor == TriState.True)
					{
						bulletFormat.SetColor(paragraph.ParagraphProperties.TextBulletColorFormat.GetColor(activeSlide, FillColor));
					}
					else
					{
						BorderContext border = new BorderContext(Frame, context.GetTransform(), null, activeSlide, renderContext);
						FillBinding[] fills = new FillBinding[1];
						fills[0] = new FillEffect(bulletRange.Fill, FillColor);
						bulletFormat.SetBrush(new CellBody(border, fills));
					}

					string bulletText = FontNameList[bulletIndex];
					if (rightToLeft)
					{
						CharTests.MirrorText(ref bulletText);
					}
					SizeF bulletSize = MeasureText(bulletText, bulletFormat);
					offset = GetTextStart(paragraph, bulletSize.Width);
					float bulletX = left + HorizontalOffset + line.Left + GetBulletIndent(paragraph);
					if (rightToLeft)
					{
						// This mirrors across the line for right-to-left text. For example, Left
						// 10, Width 200, x 30 and glyph width 12 give 10 + 200 - 20 - 12 = 178.
						bulletX = line.Left + line.Width - (bulletX - line.Left) - bulletSize.Width;
					}
					if (draw)
					{
						LayoutLines(context, bulletText, new RectangleF(bulletX, top + AlignmentOffset + line.Top, bulletSize.Width, bulletSize.Height), bulletFormat);
					}
				}
			}
			// The index advances on every first line, including paragraphs without a bullet, so
			// the numbering stays aligned with the paragraph order.
			bulletIndex = bulletIndex + 1;
		}

		underlineStart = offset;
		TextCursor lastTab = lineEnd;
		float spaceExtra = 0f;
		float heightExtra = 0f;
		// Only a justified line that is not the last one is stretched. Spaces before the last tab
		// are excluded, because tabs fix their own positions.
		if (paragraph.ParagraphProperties.Alignment == TextAlignmentType.Justify && !isLastLine)
		{
			lastTab = cursor;
			TextCursor scan = cursor;
			while (TextCursor.IsBefore(scan, lineEnd))
			{
				char current = scan.CurrentChar();
				scan.MoveNext();
				if (current == '\t')
				{
					lastTab = scan;
				}
			}

			scan = lastTab;
			int spaceCount = 0;
			float spaceHeights = 0f;
			while (TextCursor.IsBefore(scan, lineEnd))
			{
				if (CharTests.IsSpace(scan.CurrentChar()))
				{
					spaceCount++;
					spaceHeights += scan.GetTextRange().FontHeight;
				}
				scan.MoveNext();
			}

			if (spaceCount > 0)
			{
				// Three quarters of the slack is shared equally between the spaces, and one
				// quarter is shared in proportion to their font heights. For example, slack 40
				// with 4 spaces of total height 48 gives spaceExtra 7.5 and heightExtra about
				// 0.208, so a 12-point space widens by 10.
				spaceExtra = (AvailableWidth - (line.Width + line.Left)) * 0.75f / spaceCount;
				heightExtra = (AvailableWidth - (line.Width + line.Left)) * 0.25f / spaceHeights;
			}
		}

		bool firstChar = true;
		float lineLeft = line.Left;
		float charSpacing = 0f;

		// Each outer pass handles one formatting run, clamped so it never reaches past the line
		// end.
		while (TextCursor.IsBefore(cursor, lineEnd))
		{
			TextCursor runEnd = cursor.GetRunEnd();
			if (TextCursor.IsAfter(runEnd, lineEnd))
			{
				runEnd = lineEnd;
			}
			TextRange range = cursor.GetTextRange();

			if (range.EffectiveFormat.Click == null)
			{
				context.EndHyperlink();
			}
			// When the run's link differs from the open one, the open link is closed before the
			// new one begins, so link regions never nest.
			if (range.EffectiveFormat.Click != hyperlink)
			{
				if (hyperlink != null)
				{
					context.EndHyperlink();
				}
				hyperlink = range.EffectiveFormat.Click;
				if (hyperlink != null)
				{
					context.BeginHyperlink(hyperlink);
				}
			}

			// An underline change closes the pending segment, which is drawn from underlineStart
			// to the current offset. Length and width then restart for the next segment.
			if (draw && GetUnderlineType(range.Format) != underline)
			{
				DrawUnderline(context, renderContext, underline, underlineLength, underlineWidth, underlineFill, underlineLine, hyperlinkBrush, HorizontalOffset + left + lineLeft + underlineStart, HorizontalOffset + left + lineLeft + offset, AlignmentOffset + top + line.Top);
				underline = GetUnderlineType(range.Format);
				underlineStart = offset;
				underlineLength = 0;
				underlineWidth = 0f;
				// Runs with a click or mouse-over action get no underline fill or line here. Other
				// runs fall back to the text fill and line when no underline-specific fill is
				// defined.
				if (range.Format.Click == null && range.Format.MouseOver == null)
				{
					if (range.EffectiveFormat.UnderlineFill.FillType != FillFormatType.UnDefined)
						underlineFill = range.EffectiveFormat.UnderlineFill;
					else
						underlineFill = range.EffectiveFormat.TextFill;

					if (range.EffectiveFormat.UnderlineLine.FillFormat.FillType != FillFormatType.UnDefined)
						underlineLine = range.EffectiveFormat.UnderlineLine;
					else
						underlineLine = range.EffectiveFormat.TextLine;
				}
				else
				{
					underlineFill = null;
					underlineLine = null;
				}
			}

			// Leading tabs are consumed first. A non-left tab whose precomputed stop matches the
			// cursor jumps straight to that stop's offset, and any other tab adds the width from
			// MeasureTab.
			while (TextCursor.AreDifferent(cursor, runEnd) && cursor.CurrentChar() == '\t')
			{
				cursor.MoveNext();
				TabAlignmentType tabAlignment;
				float tabWidth = MeasureTab(cursor, offset, out tabAlignment);
				if (tabAlignment != TabAlignmentType.Left && line.TabStops != null)
				{
					int stop = 0;
					while (stop < line.TabStops.Length && TextCursor.IsBefore(line.TabStops[stop].Cursor, cursor))
					{
						stop++;
					}
					if (stop < line.TabStops.Length && TextCursor.AreEqual(line.TabStops[stop].Cursor, cursor))
					{
						offset = line.TabStops[stop].Offset;
						continue;
					}
				}
				offset += tabWidth;
			}

			TextCursor segmentEnd = cursor;
			bool toRunEnd = TextCursor.IsAtOrAfter(cursor, lastTab);
			// PDF output is emitted one character per segment. At or after the last tab the whole
			// run is one segment, and before it a segment stops at the next tab.
			if (context is PdfRenderContext)
			{
				if (TextCursor.IsBefore(segmentEnd, runEnd) && segmentEnd.CurrentChar() != '\t')
				{
					segmentEnd.MoveNext();
				}
			}
			else if (toRunEnd)
			{
				segmentEnd = runEnd;
			}
			else
			{
				while (TextCursor.IsBefore(segmentEnd, runEnd) && segmentEnd.CurrentChar() != '\t')
				{
					segmentEnd.MoveNext();
				}
			}

			runEnd = segmentEnd;
			TextCursor textEnd = runEnd;
			// Setting textEnd to the cursor makes the inner loop split the segment into words,
			// each ending just after a space.
			if (toRunEnd)
			{
				textEnd = cursor;
			}

			do
			{
				bool segmentRtl = cursor.IsRightToLeftRun() ? true : cursor.IsRightToLeftText();
				BulletFormat format = null;
				CharTests.CharFlag flag;
				string text;

				// In justify mode, cached formats are rebuilt when their bold or italic state
				// differs from the current run. The first format is built when the cache is still
				// empty.
				if (line.Paragraph.Alignment == TextAlignmentType.Justify)
				{
					textEnd = cursor;
					flag = cursor.GetCharFlag();
					range = cursor.GetTextRange();
					bool allEmpty = true;
					for (int index = 0; index < formats.Length; index++)
					{
						if (formats[index] == null)
						{
							continue;
						}
						allEmpty = false;
						TriState bold = TriState.Null;
						TriState italic = TriState.Null;
						if (formats[index].IsBold())
						{
							bold = TriState.True;
						}
						if (formats[index].IsItalic())
						{
							italic = TriState.True;
						}

						if (formats[(int)flag] == null || bold != range.Format.IsBold || italic != range.Format.IsItalic)
						{
							bool created = true;
							switch (flag)
							{
								case CharTests.CharFlag.Latin:
									formats[(int)flag] = CreateLatinFormat(renderContext, range);
									break;
								case CharTests.CharFlag.EastAsian:
									formats[(int)flag] = CreateEastAsianFormat(renderContext, range);
									break;
								case CharTests.CharFlag.ComplexScript:
									formats[(int)flag] = CreateComplexScriptFormat(renderContext, range);
									break;
								case CharTests.CharFlag.Symbol:
									formats[(int)flag] = CreateSymbolFormat(renderContext, range);
									break;
								default:
									created = false;
									break;
							}
							if (created && (range.Format.Click != null || range.Format.MouseOver != null))
							{
								formats[(int)flag].SetBrush(hyperlinkBrush);
							}
						}
					}

					if (allEmpty)
					{
						bool created = true;
						switch (flag)
						{
							case CharTests.CharFlag.Latin:
								formats[(int)flag] = CreateLatinFormat(renderContext, range);
								break;
							case CharTests.CharFlag.EastAsian:
								formats[(int)flag] = CreateEastAsianFormat(renderContext, range);
								break;
							case CharTests.CharFlag.ComplexScript:
								formats[(int)flag] = CreateComplexScriptFormat(renderContext, range);
								break;
							case CharTests.CharFlag.Symbol:
								formats[(int)flag] = CreateSymbolFormat(renderContext, range);
								break;
							default:
								created = false;
								break;
						}
						if (created && (range.Format.Click != null || range.Format.MouseOver != null))
						{
							formats[(int)flag].SetBrush(hyperlinkBrush);
						}
					}

					format = formats[(int)flag];
					int spaces = 0;
					char[] chars = range.Text.ToCharArray();
					for (int index = 0; index < chars.Length; index++)
					{
						if (chars[index] == ' ')
						{
							spaces++;
						}
					}

					char endChar = lineEnd.CurrentChar();
					SizeF measured = MeasureText(endChar.ToString(), format);
					float endCharWidth = measured.Width;
					// The width of the string returned by TextLineFormatCollection.b is weighed,
					// per space in the run, against the width of the line-end character.
					measured = MeasureText(TextLineFormatCollection.b("┄", stringKey), format);
					float dashWidth = measured.Width;

					// When either condition holds, a single character is emitted and the cursor
					// steps past it. Otherwise a word, or the rest of the segment, is read in one
					// piece.
					if (AvailableWidth - line.Width + spaces * dashWidth < endCharWidth * 1.5 || (runEnd.Index() <= lineEnd.Index() && lineEnd.CurrentChar() != '\0'))
					{
						char single = textEnd.CurrentChar();
						text = single.ToString();
						textEnd.MoveNext();
						cursor = textEnd;
					}
					else
					{
						if (!TextCursor.Matches(textEnd, cursor))
						{
							text = TextCursor.ReadText(ref cursor, runEnd, out flag, context is CanvasRenderer);
						}
						else
						{
							while (TextCursor.IsBefore(textEnd, runEnd) && !CharTests.IsSpace(textEnd.CurrentChar()))
							{
								textEnd.MoveNext();
							}
							if (TextCursor.IsBefore(textEnd, runEnd))
							{
								textEnd.MoveNext();
							}
							text = TextCursor.ReadText(ref cursor, textEnd, out flag, context is CanvasRenderer);
						}
						firstChar = false;
						charSpacing = 0f;
					}
				}
				else
				{
					// Outside justify mode, one piece is a word together with its trailing space,
					// or the whole segment when textEnd is already past the cursor.
					if (TextCursor.Matches(textEnd, cursor))
					{
						while (TextCursor.IsBefore(textEnd, runEnd) && !CharTests.IsSpace(textEnd.CurrentChar()))
						{
							textEnd.MoveNext();
						}
						if (TextCursor.IsBefore(textEnd, runEnd))
						{
							textEnd.MoveNext();
						}
					}
					text = TextCursor.ReadText(ref cursor, textEnd, out flag, context is CanvasRenderer);

					if (range.EffectiveFormat.TextCapType == TextCapType.All)
					{
						text = text.ToUpper();
					}

					// The cache is cleared whenever the run object changes, compared by reference,
					// so each format is built from its own run's properties.
					if (!object.ReferenceEquals(range, lastRange))
					{
						for (int index = 0; index < formats.Length; index++)
						{
							formats[index] = null;
						}
						lastRange = range;
					}

					if (formats[(int)flag] == null)
					{
						bool created = true;
						switch (flag)
						{
							case CharTests.CharFlag.Latin:
								formats[(int)flag] = CreateLatinFormat(renderContext, range);
								break;
							case CharTests.CharFlag.EastAsian:
								formats[(int)flag] = CreateEastAsianFormat(renderContext, range);
								break;
							case CharTests.CharFlag.ComplexScript:
								formats[(int)flag] = CreateComplexScriptFormat(renderContext, range);
								break;
							case CharTests.CharFlag.Symbol:
								formats[(int)flag] = CreateSymbolFormat(renderContext, range);
								break;
							default:
								created = false;
								break;
						}
						if (created && (range.Format.Click != null || range.Format.MouseOver != null))
						{
							formats[(int)flag].SetBrush(hyperlinkBrush);
						}
					}
					format = formats[(int)flag];
				}

				PointF position;
				// Vertical text on a single-line frame, when not writing PDF, is stacked downward
				// using verticalOffset instead of advancing horizontally.
				if (range.IsVertical && context.OutputFormat != FileFormat.PDF && Lines.Length == 1)
				{
					position = new PointF(HorizontalOffset + left, AlignmentOffset + top + line.Top + verticalOffset + lineLeft);
					format.IsVertical = range.IsVertical;
				}
				else
				{
					if (range.IsVertical)
					{
						format.GetStyle().Vertical = true;
					}
					position = new PointF(HorizontalOffset + left + lineLeft + offset, AlignmentOffset + top + line.Top);
					if (line.Paragraph.Alignment == TextAlignmentType.Justify && text.Length == 1 && firstChar)
					{
						// The remaining slack is spread evenly over the characters left on the
						// line. For example, a slack of 20 with end index 50 and cursor index 31
						// gives 20 / 20 = 1 per character.
						charSpacing = (AvailableWidth - line.Width) / (line.End.Index() - (cursor.Index() - 1));
						firstChar = false;
					}
				}

				SizeF size = MeasureText(text, format);
				if (rightToLeft)
				{
					float mirroredX = line.Left + line.Width - (position.X - line.Left) - size.Width;
					position = new PointF(mirroredX, position.Y);
				}
				underlineLength += text.Length;
				underlineWidth += text.Length * range.FontHeight;

				// A piece in the paragraph's own direction first flushes any buffered
				// opposite-direction pieces, then draws at once. Pieces in the other direction
				// wait in the buffer.
				if (rightToLeft == segmentRtl)
				{
					if (buffer.HasItems())
					{
						buffer.Flush(context, this, rightToLeft);
					}

					// The highlight is filled before the text so the glyphs paint over it. Its top
					// is raised by the font height plus 2.5.
					if (range.Format.HighlightColor != null && range.Format.HighlightColor.ColorType != ColorType.None && draw)
					{
						PointF highlightPoint = default(PointF);
						highlightPoint.X = position.X;
						highlightPoint.Y = position.Y - range.FontHeight - 2.5f;
						SizeF highlightSize = context.MeasureString(text, highlightPoint, format);
						context.FillRectangle(new RectangleF(highlightPoint, highlightSize), (BrushStyle)null, new CellBody(range.Format.HighlightColor.Color));
					}

					if (draw)
					{
						LayoutLines(context, text, new RectangleF(position, size), format);
					}
				}
				else if (draw && !(TextCursor.AreEqual(cursor, lineEnd) && text == TextLineFormatCollection.b("┄", stringKey)))
				{
					buffer.Add(new DrawItem(text, new RectangleF(position, size), format));
				}

				if (range.IsVertical && context.OutputFormat != FileFormat.PDF && Lines.Length == 1)
				{
					verticalOffset += size.Height;
					// Vertical mode grows both offsets, so underline end points and later pieces
					// still move forward.
					offset += size.Width;
				}
				else
				{
					offset += size.Width;
					if (size.Width > 0f)
					{
						verticalOffset += size.Width;
					}
				}

				if (TextCursor.AreEqual(cursor, textEnd) && TextCursor.IsBefore(cursor, runEnd) && line.Paragraph.Alignment != TextAlignmentType.Justify)
				{
					offset += spaceExtra + heightExtra * range.FontHeight;
				}
				else if (line.Paragraph.Alignment == TextAlignmentType.Justify)
				{
					offset += charSpacing;
				}
			}
			while (TextCursor.IsBefore(cursor, runEnd));
		}

		// Opposite-direction pieces left at the end of the line are drawn here.
		if (buffer.HasItems())
		{
			buffer.Flush(context, this, rightToLeft);
		}

		if (draw)
		{
			BulletFormat endFormat = CreateLatinFormat(renderContext, line.Start.GetTextRange());
			// The last underline segment is lifted by size × baseline / 100 of the line's first
			// run. For example, size 20 with baseline 30 moves it up by 6.
			float baselineShift = endFormat.GetSize() * endFormat.GetBaseline() / 100f;
			DrawUnderline(context, renderContext, underline, underlineLength, underlineWidth, underlineFill, underlineLine, hyperlinkBrush, HorizontalOffset + left + lineLeft + underlineStart, HorizontalOffset + left + lineLeft + offset, AlignmentOffset + top + line.Top - baselineShift);
		}
	}
}
