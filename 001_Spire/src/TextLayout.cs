/*
 * Breaks a list of paragraphs into positioned lines of text and then draws those lines. The
 * constructor collects its inputs and the tag ranges, then runs LayoutLines. LayoutLines measures
 * each paragraph piece by piece and wraps it into TextSegment lines. It then stacks the lines
 * vertically and sets each line's Left from the paragraph alignment. PaintLines draws the finished
 * lines onto a GDI+ Graphics with brushes, and DrawTextRuns sends the same lines to a
 * ShapeRenderer3 as TextStyle2 runs; both walk bullets, tab placements, justification spacing and
 * tag ranges in the same way. Measuring and drawing share one per-instance font cache keyed by run
 * reference, which is cleared at the end of each pass, and they fall back through
 * FontFallbackTable when the primary font cannot cover a string.
 */
using Spire.Presentation;
#region Using Directives

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Spire.Presentation.Collections;

#endregion

/// <summary>
/// Layout happens once, inside the constructor, so Lines is filled as soon as construction returns.
/// After that, PaintLines or DrawTextRuns can be called to draw the stored lines.
/// </summary>
internal sealed class TextLayout
{
	/// <summary>
	/// Wrap limit used in place of LineWidth when WordWrap is off. A line then ends only at a
	/// paragraph end, at a '\n' or '\v', or when it passes this width.
	/// </summary>
	internal const float MaxLayoutWidth = 11520f;
	/// <summary>
	/// Part of the justification slack that is shared out by each space's run Rotation() value. The
	/// other 0.75 is split evenly over the spaces (see PaintLines).
	/// </summary>
	private const float WordSpaceShare = 0.25f;

	/// <summary>
	/// Cache keys are compared by reference. A different ShapeStyle4 object with identical settings
	/// still rebuilds its font.
	/// </summary>
	private ShapeStyle4 normalFontKey;
	private ShapeStyle4 bulletFontKey;
	private ShapeStyle4 symbolFontKey;
	private FontHolder cachedNormalFont;
	private FontHolder cachedBulletFont;
	private FontHolder cachedSymbolFont;
	internal PartCollection Paragraphs;
	internal ValueRecordContainer Resources;
	internal float LineWidth;
	/// <summary>
	/// Holds the largest segment.Bottom after layout. Alignment and right-to-left mirroring
	/// subtract this same per-line extent from AvailableWidth.
	/// </summary>
	internal float CurrentLineHeight;
	/// <summary>
	/// Equals CurrentLineHeight when layout was asked to fit the text, otherwise LineWidth.
	/// Alignment and justification slack are measured against it.
	/// </summary>
	internal float AvailableWidth;
	internal ArrayList Lines;
	internal Graphics Canvas;
	internal bool WordWrap;
	internal ValueCollection TabStops;
	internal Color TextColor;
	/// <summary>
	/// A value of (0,0) means the vector has not been computed yet. PaintLines resets it to that
	/// value so the vector is rebuilt from the current Canvas transform.
	/// </summary>
	internal PointF CachedUnitVector;
	/// <summary>
	/// Bullet strings from A_2.fsc(). Layout indexes them by paragraph number, and the painting
	/// passes index them by a counter that advances per HasLineBreak line.
	/// </summary>
	private string[] bulletTexts;
	/// <summary>
	/// Sorted by ReadIndex, so GetByIndex(0..n-1) visits tags in ascending start order. The
	/// painting passes rely on this order to open and close tag ranges while scanning forward.
	/// </summary>
	private SortedList tags;
	/// <summary>
	/// Shared by every measure and draw call. MeasureTrailingSpaces makes a word's trailing space
	/// count toward its width, which justification and line commits depend on.
	/// </summary>
	private static StringFormat typographicFormat;
	/// <summary>
	/// Keyed by lower-cased font name. CreateFontFromName looks a name up here and lets the
	/// matching FontStyleAlias adjust the requested style.
	/// </summary>
	private static SortedList fontStyleAliases;
	private ShapeProperties host;
	private AnimationEffect2 animationEffect;

	/// <summary>
	/// Builds the shared typographic StringFormat and the font-style alias table once for all
	/// instances.
	/// </summary>
	static TextLayout()
	{
		fontStyleAliases = new SortedList();
		typographicFormat = new StringFormat(StringFormat.GenericTypographic);
		typographicFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		fontStyleAliases.Add(AnimationEffectCollection.b("", 10), new FontStyleAlias(FontStyle.Bold, FontStyle.Regular));
		fontStyleAliases.Add(AnimationEffectCollection.b("", 10), new FontStyleAlias(FontStyle.Bold, FontStyle.Regular));
		fontStyleAliases.Add(AnimationEffectCollection.b("", 10), new FontStyleAlias(FontStyle.Bold, FontStyle.Regular));
	}

	/// <summary>
	/// When A_0 is null, the document's own Canvas is used instead. Anti-aliased text rendering is
	/// set on whichever Graphics is chosen, and that Graphics is used for all later measuring.
	/// </summary>
	internal TextLayout(Graphics A_0, PresentationDocument A_1, PartCollection A_2, ValueRecordContainer A_3, float A_4, bool A_5, ErrorCode A_6, ValueCollection A_7, ViewContext A_8, Color A_9, TextBoxShape A_10)
	{
		this.animationEffect = A_1.GetHandle();
		this.Paragraphs = A_2;
		// fsh() runs only when the first run of the first paragraph has Rotation() <= 0. It runs
		// before fsc() reads the bullet strings.
		if (this.Paragraphs.Count > 0 && this.Paragraphs.fry(0).Runs().Count > 0 && this.Paragraphs.fry(0).Runs().gyb(0).Rotation() <= 0)
		{
			this.Paragraphs.fsh();
		}
		this.bulletTexts = A_2.fsc();
		this.Resources = A_3;
		this.LineWidth = A_4;
		this.WordWrap = A_5;
		if (A_0 != null)
		{
			this.Canvas = A_0;
		}
		else
		{
			this.Canvas = A_1.Canvas;
		}
		this.Canvas.TextRenderingHint = TextRenderingHint.AntiAlias;
		this.TabStops = A_7;
		this.TextColor = A_9;
		// For these five codes, layout sizes AvailableWidth to the widest line instead of to
		// LineWidth.
		bool fitToText = A_6 == ErrorCode.swipeFromTop || A_6 == ErrorCode.shapeCircle || A_6 == ErrorCode.shapePlus || A_6 == ErrorCode.spinOut || A_6 == ErrorCode.random;
		// The tag table is built only for a non-empty A_8. Otherwise tags stays null and both
		// painting passes treat the tag count as zero. Two tags with the same ReadIndex overwrite
		// each other, so the later one is kept.
		if (A_8 != null && A_8.Count > 0)
		{
			this.tags = new SortedList();
			foreach (TagCoordinator tag in A_8)
			{
				this.tags[tag.ReadIndex()] = tag;
			}
		}
		this.LayoutLines(fitToText);
	}

	public ArrayList LineCollection
	{
		get { return this.Lines; }
	}

	/// <summary>
	/// Returns 0 when there are no lines. LayoutLines sets Top = baseline - Right, so Top + Right
	/// gives back the accumulated baseline of the last line.
	/// </summary>
	public float LastLineEnd
	{
		get
		{
			if (this.Lines.Count == 0)
			{
				return 0f;
			}
			TextSegment last = this.Lines[this.Lines.Count - 1] as TextSegment;
			return last.Top + last.Right;
		}
	}

	public float LineHeight
	{
		get { return this.CurrentLineHeight; }
	}

	/// <summary>
	/// Maps the device diagonal (1,1) through the inverse Canvas transform and normalises it. With
	/// the identity transform this gives about (0.707, 0.707). A uniform scale gives the same
	/// direction, so only rotation or skew changes where shadows and outlines are offset.
	/// </summary>
	internal PointF UnitVector
	{
		get
		{
			if (Math.Abs(this.CachedUnitVector.X) + Math.Abs(this.CachedUnitVector.Y) < 1e-05)
			{
				Matrix matrix = this.Canvas.Transform.Clone();
				matrix.Invert();
				PointF[] vectors = new PointF[] { new PointF(1f, 1f) };
				matrix.TransformVectors(vectors);
				double length = Math.Sqrt((double)(vectors[0].X * vectors[0].X + vectors[0].Y * vectors[0].Y));
				this.CachedUnitVector = new PointF((float)(vectors[0].X / length), (float)(vectors[0].Y / length));
			}
			return this.CachedUnitVector;
		}
	}

	/// <summary>
	/// Returns null while the host is unset or its Visible() is false. DrawRunWithShadow skips its
	/// shadow copy in that case.
	/// </summary>
	internal ShapeProperties Host
	{
		get
		{
			if (this.host != null && this.host.Visible())
			{
				return this.host;
			}
			return null;
		}
		set
		{
			this.host = value;
		}
	}

	/// <summary>
	/// For each paragraph, a cursor takes one segment at a time: a tab, a single CJK or dash
	/// character, or a word up to the next space or break. Each segment's width is added to a
	/// pending total. At a break opportunity the pending text is committed into the line. When
	/// position plus pending would pass maxWidth, the line either breaks inside the word (if
	/// nothing is committed yet) or closes and rewinds. A second loop stacks the lines vertically
	/// and a third aligns them horizontally. A_0 selects fit-to-text width.
	/// </summary>
	internal void LayoutLines(bool A_0)
	{
		// With no paragraphs, Lines keeps its previous value, which is null if layout has never
		// run.
		if (this.Paragraphs == null)
		{
			return;
		}
		ArrayList lines = new ArrayList();
		// Placements for the current line's non-left tabs. They are copied into a WeightedPosition
		// array when the line closes and then cleared.
		ArrayList tabPositions = new ArrayList();
		float unusedAscent;
		for (int paragraphIndex = 0; paragraphIndex < this.Paragraphs.Count; paragraphIndex++)
		{
			// skipLeadingSpace drops a whitespace-only segment at the start of a wrapped line.
			// forcedBreak means the last segment stopped on '\n' or '\v', so that character is
			// stepped over next. firstLine is passed to TextSegment: it is true for a paragraph's
			// first line and for a line after '\n', but not after '\v'.
			bool skipLeadingSpace = false;
			bool forcedBreak = false;
			bool firstLine = true;
			bool nextLineFirst = false;
			float lineAscent = 0f;
			float lineDescent = 0f;
			// Width, ascent and height of segments read since the last break opportunity. They
			// join the line's metrics only when committed.
			float pendingWidth = 0f;
			float pendingAscent = 0f;
			float pendingHeight = 0f;
			Paragraph paragraph = this.Paragraphs.fry(paragraphIndex);
			TextSource source = new TextSource(paragraph);
			TextCursor start = TextCursor.AtStart(source);
			// lineStart is where the current line begins, committedEnd is the end of the text
			// accepted into it, and restart is where reading resumes if the pending word overflows
			// and moves to the next line.
			TextCursor cursor = start;
			TextCursor lineStart = start;
			TextCursor committedEnd = start;
			TextCursor restart = start;
			TextCursor paragraphEnd = start.GetParagraphEnd();
			float maxWidth = this.LineWidth;
			if (!this.WordWrap)
			{
				maxWidth = MaxLayoutWidth;
			}
			// Starting x for the first line. With a text bullet it becomes GetLineSpan. For
			// example, StyleOffset 20, StyleBaseline 10 and a bullet 15 wide give max(10 + 15,
			// max(20, 10)) = 25.
			float position = GetLineHeight(paragraph);
			float lineWidth = position;
			if (paragraph.Bold() && paragraph.BuildText().Length > 0)
			{
				FontHolder bulletFont = this.CreateFont(paragraph);
				if (paragraph.SizeKind() != SizeMode.Picture)
				{
					SizeF bulletSize = this.MeasureText(this.bulletTexts[paragraphIndex], bulletFont);
					position = GetLineSpan(paragraph, bulletSize.Width);
					lineWidth = position;
				}
				else
				{
					// A picture bullet is 0.9 times the bullet font's res() high, and its width
					// follows the picture's aspect ratio. A 40 by 20 picture with res() 30 is 27
					// high and 54 wide.
					PictureBase picture = (this.Resources.bez as PresentationDocument).Mapper().ntf((int)paragraph.Size());
					float pictureHeight = bulletFont.res() * 0.9f;
					float pictureWidth = picture.Width() / picture.Height() * pictureHeight;
					position = GetLineSpan(paragraph, pictureWidth);
					lineWidth = position;
				}
			}
			// Tab state: tabOrigin is the x where text after the last tab starts, tabStop is that
			// tab's target x, tabCursor is the position just after the tab, tabLimit is the end of
			// the number for decimal tabs, and tabEnd is the x where that number ended.
			float tabOrigin = position;
			float tabStop = position;
			EntryKind tabKind = EntryKind.Left;
			TextCursor tabCursor = start;
			TextCursor tabLimit = paragraphEnd;
			float tabEnd = 0f;
			bool decimalPending = false;
			SizeF segmentSize = SizeF.Empty;
			float segmentAscent = 0f;
			TextCursor segmentEnd = start;
			do
			{
				bool lineDone = false;
				TextCursor runEnd = cursor.GetRunEnd();
				do
				{
					// Steps over the '\n' or '\v' that ended the previous line, so the new line
					// starts after it.
					if (forcedBreak)
					{
						cursor.MoveNext();
						lineStart = cursor;
						restart = cursor;
					}
					TextCursor segmentStart = cursor;
					bool breakable = false;
					// While a decimal tab is pending, segments are cut at the end of the number so
					// that its x can be recorded exactly.
					if (decimalPending && TextCursor.GreaterThan(runEnd, tabLimit))
					{
						runEnd = tabLimit;
					}
					if (TextCursor.LessThan(cursor, runEnd) && cursor.GetCurrentChar() == '\t')
					{
						// Places the text that followed the previous tab before the new tab is
						// measured. AddTabPosition can move position right for center, right and
						// decimal tabs.
						AddTabPosition(tabPositions, tabKind, tabCursor, tabStop, tabOrigin, tabEnd, maxWidth, ref position);
						tabOrigin = position;
						segmentSize = this.MeasureTab(cursor, position, out tabKind);
						FontHolder tabFont = this.GetNormalFont(cursor.GetCurrentRun());
						segmentAscent = GetFontHeight(tabFont, this.Canvas);
						tabStop = position + segmentSize.Width;
						// Center, right and decimal tabs take no width here, because
						// AddTabPosition places the text that follows them when the next tab or
						// the line end is reached.
						if (tabKind != EntryKind.Left)
						{
							segmentSize.Width = 0f;
						}
						cursor.MoveNext();
						tabCursor = cursor;
						tabLimit = cursor.GetParagraphEnd();
						// For a decimal tab, the limit skips non-digits, then digits and
						// characters rgl accepts. For "\t12.50" it stops at '.', since '.' is
						// neither a digit nor a space, so the stop lines up with the x where '.'
						// begins. If no digits are found before the paragraph end, the tab is
						// treated as a right tab.
						if (tabKind == EntryKind.Decimal)
						{
							tabLimit = cursor;
							while (TextCursor.LessThan(tabLimit, cursor.GetParagraphEnd()) && (tabLimit.GetCurrentChar() < '0' || tabLimit.GetCurrentChar() > '9'))
							{
								tabLimit.MoveNext();
							}
							while (TextCursor.LessThan(tabLimit, cursor.GetParagraphEnd()) && ((tabLimit.GetCurrentChar() >= '0' && tabLimit.GetCurrentChar() <= '9') || CharClassifier.rgl(tabLimit.GetCurrentChar())))
							{
								tabLimit.MoveNext();
							}
							if (TextCursor.Equal(tabLimit, cursor.GetParagraphEnd()))
							{
								tabKind = EntryKind.Right;
							}
							else
							{
								decimalPending = true;
							}
						}
					}
					else
					{
						// A CJK or dash character forms a segment of its own with a break
						// opportunity after it. With numbering enabled and rga true for the run
						// level, a following character accepted by rgd is kept in the same
						// segment.
						if (cursor.IsCjk() || cursor.IsDash())
						{
							bool hanging = CharClassifier.rga(cursor.GetCurrentRun().Level());
							cursor.MoveNext();
							breakable = true;
							if (cursor.GetBody().NumberingEnabled() && hanging && CharClassifier.rgd(cursor.GetCurrentChar()))
							{
								cursor.MoveNext();
							}
						}
						else
						{
							// Reads a word up to the next space, line break, tab, CJK character,
							// dash or run end.
							do
							{
								cursor.MoveNext();
							}
							while (TextCursor.LessThan(cursor, runEnd) && !CharClassifier.rgl(cursor.GetCurrentChar()) && cursor.GetCurrentChar() != '\n' && cursor.GetCurrentChar() != '\v' && cursor.GetCurrentChar() != '\t' && !cursor.IsCjk() && !cursor.IsDash());
						}
						segmentSize = this.MeasureRun(segmentStart, cursor, segmentStart.GetCurrentRun(), out segmentAscent);
					}
					segmentEnd = cursor;
					pendingAscent = Math.Max(pendingAscent, segmentAscent);
					pendingHeight = Math.Max(pendingHeight, segmentSize.Height);
					pendingWidth += segmentSize.Width;
					// '\n' and '\v' both end the line, but only '\n' makes the next line count as
					// a first line.
					forcedBreak = cursor.GetCurrentChar() == '\n' || cursor.GetCurrentChar() == '\v';
					nextLineFirst = cursor.GetCurrentChar() == '\n';
					bool breakAfter = TextCursor.Equal(cursor, paragraphEnd) || forcedBreak;
					// A break is allowed after this segment at the paragraph end, at a forced
					// break, or before a space, tab, CJK character or dash.
					breakable = breakable || breakAfter || CharClassifier.rgl(cursor.GetCurrentChar()) || cursor.GetCurrentChar() == '\t' || cursor.IsCjk() || cursor.IsDash();
					// Trailing spaces are passed over without moving segmentEnd. They are measured
					// on their own at commit time, so they never count toward overflow.
					while (TextCursor.LessThan(cursor, runEnd) && CharClassifier.rgl(cursor.GetCurrentChar()))
					{
						cursor.MoveNext();
					}
					if (TextCursor.Equal(cursor, paragraphEnd))
					{
						breakAfter = true;
					}
					// The number after a decimal tab has ended. Its right edge becomes tabEnd, and
					// runEnd is widened back to the real run end.
					if (decimalPending && TextCursor.Equal(cursor, tabLimit))
					{
						tabEnd = position + pendingWidth;
						runEnd = cursor.GetRunEnd();
						decimalPending = false;
					}
					if (position + pendingWidth > maxWidth)
					{
						forcedBreak = false;
						nextLineFirst = false;
						// Nothing has been committed on this line yet, so one word is wider than
						// the space left. The word is broken inside. With maxWidth 100, position
						// 10 and a single 120-wide pending segment, FindBreak gets 90 units of
						// budget. At least one character is always taken so that the loop moves
						// forward.
						if (TextCursor.Equal(lineStart, committedEnd))
						{
							TextCursor breakCursor = this.FindBreak(segmentStart, segmentEnd, maxWidth - position - (pendingWidth - segmentSize.Width));
							if (TextCursor.Equal(lineStart, breakCursor))
							{
								breakCursor.MoveNext();
							}
							cursor = breakCursor;
							restart = breakCursor;
							committedEnd = breakCursor;
							SizeF brokenSize = this.MeasureRun(segmentStart, breakCursor, segmentStart.GetCurrentRun(), out unusedAscent);
							lineWidth += pendingWidth - segmentSize.Width + brokenSize.Width;
							lineAscent = Math.Max(lineAscent, pendingAscent);
							lineDescent = Math.Max(lineDescent, pendingHeight);
							lineDone = true;
							breakable = false;
							pendingWidth = 0f;
							pendingAscent = 0f;
							pendingHeight = 0f;
						}
						else
						{
							// Text is already committed. With numbering enabled, a word ending in
							// one rgd character after a visible non-rgd character is still
							// accepted if it fits without that character. For example, 104 wide
							// with a 5-wide final character in a 100 line gives 99, which fits, so
							// the line may hang over by that one character.
							bool fits = false;
							if (cursor.GetBody().NumberingEnabled())
							{
								TextCursor probe = TextCursor.Retreat(cursor, 1);
								if (CharClassifier.rgd(probe.GetCurrentChar()) && !probe.IsStart())
								{
									probe.MovePrevious();
									if (probe.GetCurrentChar() > ' ' && !CharClassifier.rgd(probe.GetCurrentChar()))
									{
										probe.MoveNext();
										float width = position + pendingWidth;
										SizeF trailingSize = this.MeasureRun(probe, cursor, probe.GetCurrentRun(), out unusedAscent);
										fits = width - trailingSize.Width <= maxWidth;
										breakable = true;
									}
								}
							}
							if (!fits)
							{
								// The line closes at the last commit, and the cursor goes back to
								// restart so the word that overflowed starts the next line.
								lineDone = true;
								cursor = restart;
								runEnd = cursor.GetRunEnd();
								pendingWidth = 0f;
								breakable = false;
							}
						}
					}
					// Commits the pending text. lineWidth stops at the end of the text, while
					// position also moves past the following spaces. With position 40, a word 30
					// wide and a space 5 wide, lineWidth becomes 70 and position becomes 75.
					if (breakable)
					{
						lineAscent = Math.Max(lineAscent, pendingAscent);
						lineDescent = Math.Max(lineDescent, pendingHeight);
						pendingAscent = 0f;
						pendingHeight = 0f;
						SizeF spaceSize = this.MeasureRun(segmentEnd, cursor, segmentStart.GetCurrentRun(), out unusedAscent);
						float committedWidth = pendingWidth + spaceSize.Width;
						// The first segment after a wrap holds only spaces, so the line start
						// moves past it and the line's x and metrics reset to zero.
						if (skipLeadingSpace && TextCursor.Equal(lineStart, committedEnd) && TextCursor.Equal(segmentStart, segmentEnd))
						{
							lineStart = cursor;
							position = 0f;
							lineWidth = 0f;
							lineDescent = 0f;
							lineAscent = 0f;
						}
						else
						{
							if (TextCursor.LessThan(segmentStart, segmentEnd))
							{
								lineWidth = position + pendingWidth;
							}
							position += committedWidth;
						}
						restart = cursor;
						pendingWidth = 0f;
						committedEnd = cursor;
						if (breakAfter)
						{
							lineDone = true;
						}
					}
					if (lineDone)
					{
						// Places the text after a pending non-left tab before the line is closed.
						AddTabPosition(tabPositions, tabKind, tabCursor, tabStop, tabOrigin, tabEnd, maxWidth, ref lineWidth);
						float lineRight = lineWidth;
						// Without wrapping, trailing spaces are included in the line extent. When
						// wrapping, an empty line that starts with a space takes that one space,
						// so the next line begins after it.
						if (!this.WordWrap)
						{
							lineRight = Math.Max(lineRight, position);
						}
						else if (TextCursor.Equal(lineStart, committedEnd) && TextCursor.LessThan(lineStart, paragraphEnd) && CharClassifier.rgl(lineStart.GetCurrentChar()))
						{
							committedEnd = TextCursor.Advance(lineStart, 1);
						}
						WeightedPosition[] positions = null;
						if (tabPositions.Count > 0)
						{
							positions = new WeightedPosition[tabPositions.Count];
							for (int k = 0; k < tabPositions.Count; k++)
							{
								positions[k] = (WeightedPosition)tabPositions[k];
							}
						}
						tabPositions.Clear();
						// Top and Left are passed as 0 here. The vertical and alignment loops
						// below fill them in.
						TextSegment segment = new TextSegment(source, lineStart, committedEnd, 0f, 0f, lineAscent, lineRight, lineDescent, positions, firstLine);
						firstLine = nextLineFirst;
						lines.Add(segment);
						lineAscent = 0f;
						lineDescent = 0f;
						lineStart = cursor;
						committedEnd = cursor;
						pendingWidth = 0f;
						// Continuation lines start at StyleOffset rather than the first-line x
						// used for bullets.
						position = paragraph.StyleOffset();
						lineWidth = position;
						// Only a wrap, not a forced break, drops the leading spaces of the next
						// line.
						skipLeadingSpace = this.WordWrap && !forcedBreak;
						lineDone = false;
						tabKind = EntryKind.Left;
						tabCursor = lineStart;
						tabStop = 0f;
					}
				}
				while (TextCursor.LessThan(cursor, runEnd));
			}
			while (TextCursor.LessThan(cursor, paragraphEnd));
		}
		this.Lines = lines;
		float baseline = 0f;
		this.CurrentLineHeight = 0f;
		Paragraph previousBody = null;
		// previousBody starts as the first line's body, so a paragraph change can only happen at
		// lineIndex > 0, which keeps lines[lineIndex - 1] in range.
		if (lines.Count > 0)
		{
			previousBody = (lines[0] as TextSegment).Body;
		}
		for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
		{
			TextSegment segment = lines[lineIndex] as TextSegment;
			Paragraph body = segment.Body;
			// The baseline moves by each line's spacing, scaled by LineSpacingPercent through
			// ComputeSpacing with a default of 100 percent.
			baseline += ComputeSpacing((int)body.LineSpacingPercent(), segment.Spacing, 100);
			if (body != previousBody)
			{
				// At a paragraph change, the new body's StyleFirstLineIndent and the previous
				// body's LeftMargin add extra space between the two paragraphs, each scaled by
				// ComputeSpacing against the relevant line's Spacing.
				baseline += ComputeSpacing((int)body.StyleFirstLineIndent(), segment.Spacing, 0);
				baseline += ComputeSpacing((int)previousBody.LeftMargin(), (lines[lineIndex - 1] as TextSegment).Spacing, 0);
			}
			// Right is raised by a tenth of Spacing, and Top is then the baseline minus Right,
			// which LastLineEnd later undoes.
			segment.Right += 0.1f * segment.Spacing;
			segment.Top = baseline - segment.Right;
			previousBody = body;
			if (this.CurrentLineHeight < segment.Bottom)
			{
				this.CurrentLineHeight = segment.Bottom;
			}
		}
		this.AvailableWidth = A_0 ? this.CurrentLineHeight : this.LineWidth;
		for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
		{
			TextSegment segment = lines[lineIndex] as TextSegment;
			Paragraph body = segment.Body;
			float left;
			// Center uses half the leftover width and Right uses all of it. With AvailableWidth
			// 200 and Bottom 150, Left is 25 for Center and 50 for Right.
			switch (body.TextDirection())
			{
			case Alignment5.Center:
				left = (this.AvailableWidth - segment.Bottom) / 2f;
				break;
			case Alignment5.Right:
				left = this.AvailableWidth - segment.Bottom;
				break;
			default:
				left = 0f;
				break;
			}
			// Only wrapped text is clamped to x >= 0. Unwrapped lines wider than the box may start
			// left of the origin.
			if (this.WordWrap && left < 0f)
			{
				left = 0f;
			}
			segment.Left = left;
		}
		// The cache is keyed by run references, so it is dropped once the pass finishes.
		this.ResetFontCache();
	}

	/// <summary>
	/// Draws the laid-out lines with GDI+. A non-null A_1 overrides every colour and turns off the
	/// shadow and outline effects. With A_1 null, each run uses its own FillColor, and tagged text
	/// uses ColorAt(6) of the style's TextFrame, or RGB(0,153,153) when that is null.
	/// </summary>
	public void PaintLines(Graphics A_0, SolidBrush A_1)
	{
		this.CachedUnitVector = new PointF(0f, 0f);
		Paragraph previousBody = null;
		int paragraphIndex = 0;
		int bulletIndex = 0;
		// tagCursor indexes the next tag, nextTagStart is its ReadIndex, tagEnd is the ReadLevel
		// of the open tag, and charOffset counts the characters of all earlier paragraphs, one
		// extra per paragraph.
		int tagCursor = 0;
		int tagEnd = int.MaxValue;
		int nextTagStart = int.MaxValue;
		int charOffset = 0;
		TagCoordinator currentTag = null;
		int tagCount = this.tags != null ? this.tags.Count : 0;
		if (tagCount > 0)
		{
			nextTagStart = ((TagCoordinator)this.tags.GetByIndex(0)).ReadIndex();
		}
		bool noBrush = A_1 == null;
		SolidBrush linkBrush = null;
		if (A_1 != null)
		{
			linkBrush = A_1;
		}
		else if (this.LineCollection.Count > 0)
		{
			ItemContainer3 colors = ((TextSegment)this.LineCollection[0]).Body.GetStyle().TextFrame();
			if (colors == null)
			{
				linkBrush = new SolidBrush(Color.FromArgb(0, 153, 153));
			}
			else
			{
				linkBrush = new SolidBrush(colors.ColorAt(6));
			}
		}
		GlyphRunBuffer buffer = new GlyphRunBuffer();
		for (int lineIndex = 0; lineIndex < this.LineCollection.Count; lineIndex++)
		{
			TextSegment line = this.LineCollection[lineIndex] as TextSegment;
			// The last line of a paragraph is never justified.
			bool lastLine = lineIndex == this.LineCollection.Count - 1 || line.Body != ((TextSegment)this.LineCollection[lineIndex + 1]).Body;
			Paragraph body = line.Body;
			// A Kerning value above zero marks the paragraph as right-to-left, and x positions are
			// then mirrored within the line.
			bool rightToLeft = body.Kerning > 0;
			TextCursor cursor = line.StartCursor;
			TextCursor lineEnd = line.EndCursor;
			TextCursor paragraphStart = new TextCursor(line.Paragraph, 0, 0);
			float offsetX = body.StyleOffset();
			if (previousBody != body)
			{
				// Sums run name lengths for every paragraph before this line's body, so tag
				// indices can be compared with document-wide offsets. Lines must appear in
				// paragraph order.
				while (this.Paragraphs.fry(paragraphIndex) != body)
				{
					foreach (ShapeStyle4 run in this.Paragraphs.fry(paragraphIndex).Runs())
					{
						charOffset += run.Name().Length;
					}
					charOffset++;
					paragraphIndex++;
				}
			}
			if (line.HasLineBreak)
			{
				offsetX = GetLineHeight(body);
				if (body.Bold() && TextCursor.NotEqual(line.StartCursor, line.EndCursor))
				{
					ShapeStyle4 firstRun = cursor.GetCurrentRun();
					FontHolder bulletFont = this.CreateFont(body);
					SolidBrush bulletBrush;
					if (A_1 != null)
					{
						bulletBrush = A_1;
					}
					else
					{
						bulletBrush = new SolidBrush(body.FontColor());
					}
					if (body.SizeKind() != SizeMode.Picture)
					{
						string bulletText = this.bulletTexts[bulletIndex];
						if (rightToLeft)
						{
							CharClassifier.rga(ref bulletText);
						}
						SizeF bulletSize = this.MeasureSimple(bulletText, bulletFont);
						float bulletWidth = bulletSize.Width;
						offsetX = GetLineSpan(body, bulletWidth);
						// Top is the baseline, so subtracting the ascent gives the top-left point
						// that DrawString needs. In right-to-left lines the bullet is placed at
						// the right edge instead.
						float bulletX = line.Left + GetMinimumWidth(body);
						float bulletY = line.Top - GetAscent(bulletFont, this.Canvas);
						if (rightToLeft)
						{
							bulletX = line.Left + line.Bottom - GetMinimumWidth(body) - bulletWidth;
						}
						// The override brush comes first, then the IsBordered shadow, then the
						// IsGrouped outline, then plain drawing.
						if (A_1 != null)
						{
							this.DrawText(A_0, bulletText, new RectangleF(bulletX, bulletY, 0f, 0f), bulletFont, A_1);
						}
						else if (firstRun.IsBordered())
						{
							this.DrawShadowedText(A_0, bulletText, bulletFont, bulletBrush, bulletX, bulletY);
						}
						else if (firstRun.IsGrouped())
						{
							this.DrawOutlinedText(A_0, bulletText, bulletFont, this.TextColor, bulletX, bulletY);
						}
						else
						{
							this.DrawText(A_0, bulletText, new RectangleF(bulletX, bulletY, 0f, 0f), bulletFont, bulletBrush);
						}
					}
					else
					{
						// The picture is drawn only when no override brush is given, but the x
						// offset for the text always moves past it. Null, index and argument-range
						// errors are logged so the rest of the line still paints; any other error
						// is rethrown.
						try
						{
							PictureBase picture = (this.Resources.bez as PresentationDocument).Mapper().ntf((int)body.Size());
							float pictureHeight = bulletFont.res() * 0.9f;
							float pictureWidth = picture.Width() / picture.Height() * pictureHeight;
							if (noBrush)
							{
								float pictureX;
								if (rightToLeft)
								{
									pictureX = line.Left + line.Bottom - GetMinimumWidth(body) - pictureWidth;
								}
								else
								{
									pictureX = line.Left + GetMinimumWidth(body);
								}
								A_0.DrawImage(picture.Thumbnail(), new RectangleF(pictureX, line.Top - pictureHeight, pictureWidth, pictureHeight));
							}
							offsetX = GetLineSpan(body, pictureWidth);
						}
						catch (Exception ex)
						{
							if (!(ex is NullReferenceException || ex is IndexOutOfRangeException || ex is ArgumentOutOfRangeException))
							{
								throw;
							}
							GraphicsUtils.LogException(ex);
						}
					}
				}
				// Advances once for each HasLineBreak line, whether or not a bullet was drawn.
				bulletIndex++;
			}
			TextCursor lastTabEnd = line.EndCursor;
			float wordSpacing = 0f;
			float spaceSpacing = 0f;
			// Only text after the last tab on the line is stretched. With 40 units of slack and 4
			// spaces in runs of Rotation() 10, each space gets 30 / 4 = 7.5 plus 10 / 40 × 10 =
			// 2.5, which is 10 per space and 40 in total.
			if (body.TextDirection() == Alignment5.Justify && !lastLine)
			{
				lastTabEnd = cursor;
				TextCursor probe = cursor;
				while (TextCursor.LessThan(probe, line.EndCursor))
				{
					char ch = probe.GetCurrentChar();
					probe.MoveNext();
					if (ch == '\t')
					{
						lastTabEnd = probe;
					}
				}
				probe = lastTabEnd;
				int spaceCount = 0;
				int spaceSize = 0;
				while (TextCursor.LessThan(probe, line.EndCursor))
				{
					if (CharClassifier.rgl(probe.GetCurrentChar()))
					{
						spaceCount++;
						spaceSize += probe.GetCurrentRun().Rotation();
					}
					probe.MoveNext();
				}
				if (spaceCount > 0)
				{
					float slack = this.AvailableWidth - (line.Bottom + line.Left);
					wordSpacing = slack * 0.75f / spaceCount;
					spaceSpacing = slack * WordSpaceShare / spaceSize;
				}
			}
			float lineLeft = line.Left;
			while (TextCursor.LessThan(cursor, lineEnd))
			{
				TextCursor runEnd = cursor.GetRunEnd();
				if (TextCursor.GreaterThan(runEnd, lineEnd))
				{
					runEnd = lineEnd;
				}
				// charIndex is the document offset of the piece end. If it passes the open tag's
				// end or the next tag's start, the piece is pulled back to that boundary. With
				// charOffset 30, the run end 12 characters into the paragraph and a tag starting
				// at 38, the end moves back 4.
				int charIndex = TextCursor.CountCharsBetween(runEnd, paragraphStart) + charOffset;
				if (currentTag != null && tagEnd < charIndex)
				{
					runEnd.MoveBackward(charIndex - tagEnd);
					charIndex = tagEnd;
				}
				if (tagCursor < tagCount && nextTagStart < charIndex)
				{
					runEnd.MoveBackward(charIndex - nextTagStart);
					charIndex = nextTagStart;
				}
				ShapeStyle4 run = cursor.GetCurrentRun();
				// Tabs at the start of a piece are consumed first. A non-left tab uses the stored
				// placement whose cursor matches; the linear scan relies on placements being in
				// text order. A left tab, or one with no match, adds its measured width.
				while (TextCursor.LessThan(cursor, runEnd) && cursor.GetCurrentChar() == '\t')
				{
					cursor.MoveNext();
					EntryKind tabKind;
					SizeF tabSize = this.MeasureTab(cursor, offsetX, out tabKind);
					bool placed = false;
					if (tabKind != EntryKind.Left && line.Positions != null)
					{
						int k = 0;
						while (k < line.Positions.Length && TextCursor.LessThan(line.Positions[k].Position, cursor))
						{
							k++;
						}
						if (k < line.Positions.Length && TextCursor.Equal(line.Positions[k].Position, cursor))
						{
							offsetX = line.Positions[k].Weight;
							placed = true;
						}
					}
					if (!placed)
					{
						offsetX += tabSize.Width;
					}
				}
				// In justified text after the last tab, each piece is one word plus one space so
				// that spacing can be added between words. Otherwise a piece runs up to the next
				// tab.
				bool wordByWord = TextCursor.GreaterOrEqual(cursor, lastTabEnd);
				TextCursor pieceEnd = cursor;
				if (wordByWord)
				{
					pieceEnd = runEnd;
				}
				else
				{
					while (TextCursor.LessThan(pieceEnd, runEnd) && pieceEnd.GetCurrentChar() != '\t')
					{
						pieceEnd.MoveNext();
					}
				}
				runEnd = pieceEnd;
				TextCursor wordEnd = runEnd;
				if (wordByWord)
				{
					wordEnd = cursor;
				}
				do
				{
					if (TextCursor.LessOrEqual(wordEnd, cursor))
					{
						while (TextCursor.LessThan(wordEnd, runEnd) && !CharClassifier.rgl(wordEnd.GetCurrentChar()))
						{
							wordEnd.MoveNext();
						}
						if (TextCursor.LessThan(wordEnd, runEnd))
						{
							wordEnd.MoveNext();
						}
					}
					// Text running in the paragraph's own direction is drawn at once, after
					// flushing any buffered opposite-direction glyphs. Text in the other direction
					// is buffered so that it renders as one group.
					bool runRightToLeft = cursor.HasBitOne() || cursor.HasBitTwo();
					FontKind2 fontKind;
					string text = TextCursor.ReadText(ref cursor, wordEnd, out fontKind, false);
					FontHolder font = this.SelectFont(run, fontKind);
					SolidBrush brush;
					if (currentTag != null)
					{
						brush = linkBrush;
						// Tagged text is always underlined, and a new FontHolder is built only
						// when the font lacks underline.
						if (!font.ret().Underline)
						{
							font = new FontHolder(font.rer(), font.reu(), font.rev() | FontStyle.Underline, font.ret().Unit);
						}
					}
					else if (A_1 != null)
					{
						brush = A_1;
					}
					else
					{
						brush = new SolidBrush(run.FillColor());
					}
					SizeF textSize = this.MeasureText(text, font);
					float textX = lineLeft + offsetX;
					// Text is raised by Inset() / 100 × Rotation() × 8 from the baseline position.
					// Inset 30 with Rotation 20 moves it 48 units up, and a negative Inset moves
					// it down.
					float textY = line.Top - GetAscent(font, this.Canvas) - run.Inset() / 100f * run.Rotation() * 8f;
					if (rightToLeft)
					{
						// Mirrors within the line. With Left 10, Bottom 200, x 30 and width 40,
						// the new x is 10 + 200 - 20 - 40 = 150.
						textX = line.Left + line.Bottom - (textX - line.Left) - textSize.Width;
					}
					if (rightToLeft == runRightToLeft)
					{
						if (buffer.IsPending())
						{
							buffer.Render(A_0, this, rightToLeft);
						}
						if (A_1 != null)
						{
							this.DrawText(A_0, text, new RectangleF(textX, textY, 0f, 0f), font, A_1);
						}
						else if (run.IsBordered())
						{
							this.DrawShadowedText(A_0, text, font, brush, textX, textY);
						}
						else if (run.IsGrouped())
						{
							this.DrawOutlinedText(A_0, text, font, this.TextColor, textX, textY);
						}
						else
						{
							this.DrawText(A_0, text, new RectangleF(textX, textY, 0f, 0f), font, brush);
						}
					}
					else
					{
						GlyphRun glyphRun = null;
						// An empty-looking final piece at the line end whose text equals the fixed
						// string from b is not buffered.
						if (!TextCursor.Equal(cursor, lineEnd) || text != AnimationEffectCollection.b("", 0))
						{
							if (A_1 != null)
							{
								glyphRun = new GlyphRun(text, font, A_1, textX, textY, textSize.Width, typographicFormat, GlyphKind.Normal);
							}
							else if (run.IsBordered())
							{
								glyphRun = new GlyphRun(text, font, brush, textX, textY, textSize.Width, typographicFormat, GlyphKind.Shadow);
							}
							else if (run.IsGrouped())
							{
								glyphRun = new GlyphRun(text, font, this.TextColor, textX, textY, textSize.Width, typographicFormat);
							}
							else
							{
								glyphRun = new GlyphRun(text, font, brush, textX, textY, textSize.Width, typographicFormat, GlyphKind.Normal);
							}
						}
						if (glyphRun != null)
						{
							buffer.Add(glyphRun);
						}
					}
					// Only the per-piece FillColor brushes are disposed. The caller's brush and
					// linkBrush outlive the loop.
					if (A_1 == null && brush != linkBrush)
					{
						brush.Dispose();
					}
					offsetX += textSize.Width;
					if (TextCursor.Equal(cursor, wordEnd) && TextCursor.LessThan(cursor, runEnd))
					{
						offsetX += wordSpacing + spaceSpacing * run.Rotation();
					}
				}
				while (TextCursor.LessThan(cursor, runEnd));
				// A tag may close and the next one open at the same index, so both checks run
				// after every piece.
				if (currentTag != null && tagEnd == charIndex)
				{
					currentTag = null;
				}
				if (tagCursor < tagCount && nextTagStart == charIndex)
				{
					currentTag = (TagCoordinator)this.tags.GetByIndex(tagCursor);
					tagEnd = currentTag.ReadLevel();
					tagCursor++;
					if (tagCursor >= tagCount)
					{
						nextTagStart = int.MaxValue;
					}
					else
					{
						nextTagStart = ((TagCoordinator)this.tags.GetByIndex(tagCursor)).ReadIndex();
					}
				}
			}
			// Opposite-direction text must not carry over into the next line, so the buffer is
			// flushed here.
			if (buffer.IsPending())
			{
				buffer.Render(A_0, this, rightToLeft);
			}
			previousBody = body;
		}
		this.ResetFontCache();
	}

	/// <summary>
	/// Walks the lines in the same way as PaintLines but sends TextStyle2 runs to a ShapeRenderer3.
	/// A non-null A_1 replaces every run's fill. Tag ranges are reported to the renderer as they
	/// open and close.
	/// </summary>
	public void DrawTextRuns(ShapeRenderer3 A_0, ShapeFill A_1)
	{
		Paragraph previousBody = null;
		ShapeStyle4 previousRun = null;
		TextStyle2 normalStyle = null;
		TextStyle2 bulletStyle = null;
		TextStyle2 symbolStyle = null;
		int paragraphIndex = 0;
		int bulletIndex = 0;
		int tagCursor = 0;
		int tagEnd = int.MaxValue;
		int nextTagStart = int.MaxValue;
		int charOffset = 0;
		TagCoordinator currentTag = null;
		int tagCount = this.tags != null ? this.tags.Count : 0;
		if (tagCount > 0)
		{
			nextTagStart = ((TagCoordinator)this.tags.GetByIndex(0)).ReadIndex();
		}
		bool noFill = A_1 == null;
		Color linkColor = Color.FromArgb(0, 153, 153);
		if (this.LineCollection.Count > 0)
		{
			ItemContainer3 colors = ((TextSegment)this.LineCollection[0]).Body.GetStyle().TextFrame();
			if (colors != null)
			{
				linkColor = colors.ColorAt(6);
			}
		}
		TextRunBuffer buffer = new TextRunBuffer();
		for (int lineIndex = 0; lineIndex < this.LineCollection.Count; lineIndex++)
		{
			TextSegment line = this.LineCollection[lineIndex] as TextSegment;
			bool lastLine = lineIndex == this.LineCollection.Count - 1 || line.Body != ((TextSegment)this.LineCollection[lineIndex + 1]).Body;
			Paragraph body = line.Body;
			bool rightToLeft = body.Kerning > 0;
			TextCursor cursor = line.StartCursor;
			TextCursor lineEnd = line.EndCursor;
			TextCursor paragraphStart = new TextCursor(line.Paragraph, 0, 0);
			try
			{
				// Within a paragraph, a line that follows a '\v' triggers this renderer call. An
				// IndexOutOfRangeException from the look-back is logged, and the line is still
				// drawn.
				if (body == previousBody)
				{
					TextCursor previous = TextCursor.Retreat(cursor, 1);
					if (previous.GetCurrentChar() == '\v')
					{
						A_0.__n4ec9599fc203d176a301536c();
					}
				}
			}
			catch (IndexOutOfRangeException ex)
			{
				GraphicsUtils.LogException(ex);
			}
			float offsetX = body.StyleOffset();
			if (previousBody != body)
			{
				// Called on every paragraph change except the first.
				if (previousBody != null)
				{
					A_0.__ne629fa6598d732768f7c726b();
				}
				while (this.Paragraphs.fry(paragraphIndex) != body)
				{
					foreach (ShapeStyle4 run in this.Paragraphs.fry(paragraphIndex).Runs())
					{
						charOffset += run.Name().Length;
					}
					charOffset++;
					paragraphIndex++;
				}
			}
			if (line.HasLineBreak)
			{
				offsetX = GetLineHeight(body);
				if (body.Bold() && TextCursor.NotEqual(line.StartCursor, line.EndCursor))
				{
					ShapeStyle4 firstRun = cursor.GetCurrentRun();
					if (body.SizeKind() != SizeMode.Picture)
					{
						TextStyle2 style;
						// Any bullet type other than Text builds its style from a font index:
						// IndentValue when Italic() is set, otherwise the first run's Height().
						// ResolveText turns that index into a name.
						if (body.SizeKind() != SizeMode.Text)
						{
							style = new TextStyle2(this.animationEffect);
							int fontIndex;
							if (body.Italic())
							{
								fontIndex = body.IndentValue();
							}
							else
							{
								fontIndex = firstRun.Height();
							}
							style.gsr(this.ResolveText(fontIndex));
							style.gsu(firstRun.Rotation());
							if (noFill)
							{
								style.gtb(firstRun.IsBordered());
								style.gsz(firstRun.IsGrouped());
							}
						}
						else
						{
							style = new TextStyle2(this.animationEffect, firstRun, this.Resources);
							style.gsu(false);
						}
						// A StyleAlignment of zero or less sets the size directly to its negated
						// value. A positive value is a percentage of gte(), rounded: 17 at 150
						// gives 25.5 + 0.5, which is 26.
						if (body.StyleAlignment() <= 0)
						{
							style.gsu((short)(-body.StyleAlignment()));
						}
						else
						{
							style.gsu((short)((float)style.gte() * (float)body.StyleAlignment() / 100f + 0.5f));
						}
						if (A_1 == null)
						{
							style.gsr(body.FontColor());
						}
						else
						{
							style.gsr(A_1);
						}
						string bulletText = this.bulletTexts[bulletIndex];
						if (rightToLeft)
						{
							CharClassifier.rga(ref bulletText);
						}
						SizeF bulletSize = this.MeasureText(bulletText, style.gtl());
						offsetX = GetLineSpan(body, bulletSize.Width);
						float bulletX = line.Left + GetMinimumWidth(body);
						if (rightToLeft)
						{
							bulletX = line.Left + line.Bottom - (bulletX - line.Left) - bulletSize.Width;
						}
						this.DrawRunWithShadow(A_0, bulletText, new RectangleF(bulletX, line.Top, bulletSize.Width, bulletSize.Height), style);
					}
					else
					{
						try
						{
							PictureBase picture = (this.Resources.bez as PresentationDocument).Mapper().ntf((int)body.Size());
							float pictureHeight;
							// A negative StyleAlignment is an absolute height passed through
							// ToPoints. Otherwise the height is a percentage of the first run's
							// size: Rotation 20 at 80 gives 120 × 0.8 = 96.
							if (body.StyleAlignment() < 0)
							{
								pictureHeight = ToPoints(-body.StyleAlignment());
							}
							else
							{
								pictureHeight = ToPoints(firstRun.Rotation()) * body.StyleAlignment() / 100f;
							}
							float pictureWidth = picture.Width() / picture.Height() * pictureHeight;
							if (noFill)
							{
								float pictureX;
								if (rightToLeft)
								{
									pictureX = line.Left + line.Bottom - GetMinimumWidth(body) - pictureWidth;
								}
								else
								{
									pictureX = line.Left + GetMinimumWidth(body);
								}
								A_0.__n5feceb66ffc86f38d952786c(picture, new RectangleF(pictureX, line.Top - pictureHeight, pictureWidth, pictureHeight), (ImageAttributes)null);
							}
							offsetX = GetLineSpan(body, pictureWidth);
						}
						catch (Exception ex)
						{
							// Only null and index errors are logged here; all others are rethrown.
							if (!(ex is NullReferenceException || ex is IndexOutOfRangeException))
							{
								throw;
							}
							GraphicsUtils.LogException(ex);
						}
					}
				}
				bulletIndex++;
			}
			TextCursor lastTabEnd = line.EndCursor;
			float wordSpacing = 0f;
			float spaceSpacing = 0f;
			if (body.TextDirection() == Alignment5.Justify && !lastLine)
			{
				lastTabEnd = cursor;
				TextCursor probe = cursor;
				while (TextCursor.LessThan(probe, line.EndCursor))
				{
					char ch = probe.GetCurrentChar();
					probe.MoveNext();
					if (ch == '\t')
					{
						lastTabEnd = probe;
					}
				}
				probe = lastTabEnd;
				int spaceCount = 0;
				int spaceSize = 0;
				while (TextCursor.LessThan(probe, line.EndCursor))
				{
					if (CharClassifier.rgl(probe.GetCurrentChar()))
					{
						spaceCount++;
						spaceSize += probe.GetCurrentRun().Rotation();
					}
					probe.MoveNext();
				}
				if (spaceCount > 0)
				{
					float slack = this.AvailableWidth - (line.Bottom + line.Left);
					wordSpacing = slack * 0.75f / spaceCount;
					spaceSpacing = slack * WordSpaceShare / spaceSize;
				}
			}
			float lineLeft = line.Left;
			while (TextCursor.LessThan(cursor, lineEnd))
			{
				TextCursor runEnd = cursor.GetRunEnd();
				if (TextCursor.GreaterThan(runEnd, lineEnd))
				{
					runEnd = lineEnd;
				}
				int charIndex = TextCursor.CountCharsBetween(runEnd, paragraphStart) + charOffset;
				if (currentTag != null && tagEnd < charIndex)
				{
					runEnd.MoveBackward(charIndex - tagEnd);
					charIndex = tagEnd;
				}
				if (tagCursor < tagCount && nextTagStart < charIndex)
				{
					runEnd.MoveBackward(charIndex - nextTagStart);
					charIndex = nextTagStart;
				}
				ShapeStyle4 run = cursor.GetCurrentRun();
				while (TextCursor.LessThan(cursor, runEnd) && cursor.GetCurrentChar() == '\t')
				{
					cursor.MoveNext();
					EntryKind tabKind;
					SizeF tabSize = this.MeasureTab(cursor, offsetX, out tabKind);
					bool placed = false;
					if (tabKind != EntryKind.Left && line.Positions != null)
					{
						int k = 0;
						while (k < line.Positions.Length && TextCursor.LessThan(line.Positions[k].Position, cursor))
						{
							k++;
						}
						if (k < line.Positions.Length && TextCursor.Equal(line.Positions[k].Position, cursor))
						{
							offsetX = line.Positions[k].Weight;
							placed = true;
						}
					}
					if (!placed)
					{
						offsetX += tabSize.Width;
					}
				}
				bool wordByWord = TextCursor.GreaterOrEqual(cursor, lastTabEnd);
				TextCursor pieceEnd = cursor;
				if (wordByWord)
				{
					pieceEnd = runEnd;
				}
				else
				{
					while (TextCursor.LessThan(pieceEnd, runEnd) && pieceEnd.GetCurrentChar() != '\t')
					{
						pieceEnd.MoveNext();
					}
				}
				runEnd = pieceEnd;
				TextCursor wordEnd = runEnd;
				if (wordByWord)
				{
					wordEnd = cursor;
				}
				do
				{
					if (TextCursor.LessOrEqual(wordEnd, cursor))
					{
						while (TextCursor.LessThan(wordEnd, runEnd) && !CharClassifier.rgl(wordEnd.GetCurrentChar()))
						{
							wordEnd.MoveNext();
						}
						if (TextCursor.LessThan(wordEnd, runEnd))
						{
							wordEnd.MoveNext();
						}
					}
					bool runRightToLeft = cursor.HasBitOne() || cursor.HasBitTwo();
					FontKind2 fontKind;
					string text = TextCursor.ReadText(ref cursor, wordEnd, out fontKind, true);
					// The three styles are rebuilt only when the run reference changes, and they
					// are reused for every piece of the same run.
					if (!object.ReferenceEquals(run, previousRun))
					{
						normalStyle = new TextStyle2(this.animationEffect, run, this.Resources);
						normalStyle.gsu(this.TextColor);
						bulletStyle = new TextStyle2(this.animationEffect, run, this.Resources, FontKind2.Bullet);
						bulletStyle.gsu(this.TextColor);
						symbolStyle = new TextStyle2(this.animationEffect, run, this.Resources, FontKind2.Symbol);
						symbolStyle.gsu(this.TextColor);
						previousRun = run;
					}
					TextStyle2 style;
					switch (fontKind)
					{
					case FontKind2.Bullet:
						style = bulletStyle;
						break;
					case FontKind2.Symbol:
						style = symbolStyle;
						break;
					default:
						style = normalStyle;
						break;
					}
					PointF origin = new PointF(lineLeft + offsetX, line.Top);
					if (currentTag != null)
					{
						// Cloned so that link colouring does not stay on the shared style of later
						// untagged pieces.
						style = (TextStyle2)style.Clone();
						style.gsr(linkColor);
						style.gsu(true);
					}
					// The fill override also clears the gtb and gsz settings on the style.
					if (A_1 != null)
					{
						style.gsr(A_1);
						style.gtb(false);
						style.gsz(false);
					}
					SizeF textSize = this.MeasureText(text, style.gtl());
					if (rightToLeft)
					{
						float mirroredX = line.Left + line.Bottom - (origin.X - line.Left) - textSize.Width;
						origin = new PointF(mirroredX, origin.Y);
					}
					if (rightToLeft == runRightToLeft)
					{
						if (buffer.IsPending())
						{
							buffer.Render(A_0, this, rightToLeft);
						}
						this.DrawRunWithShadow(A_0, text, new RectangleF(origin, textSize), style);
					}
					else if (!TextCursor.Equal(cursor, lineEnd) || text != AnimationEffectCollection.b("", 19))
					{
						buffer.Add(new global::TextRun(text, new RectangleF(origin, textSize), style));
					}
					offsetX += textSize.Width;
					if (TextCursor.Equal(cursor, wordEnd) && TextCursor.LessThan(cursor, runEnd))
					{
						offsetX += wordSpacing + spaceSpacing * run.Rotation();
					}
				}
				while (TextCursor.LessThan(cursor, runEnd));
				// Closing a tag clears the renderer's current hyperlink, and opening one passes
				// the tag to the renderer.
				if (currentTag != null && tagEnd == charIndex)
				{
					currentTag = null;
					A_0.ClearCurrentHyperlink();
				}
				if (tagCursor < tagCount && nextTagStart == charIndex)
				{
					currentTag = (TagCoordinator)this.tags.GetByIndex(tagCursor);
					tagEnd = currentTag.ReadLevel();
					A_0.__n5feceb66ffc86f38d952786c(currentTag);
					tagCursor++;
					if (tagCursor >= tagCount)
					{
						nextTagStart = int.MaxValue;
					}
					else
					{
						nextTagStart = ((TagCoordinator)this.tags.GetByIndex(tagCursor)).ReadIndex();
					}
				}
			}
			if (buffer.IsPending())
			{
				buffer.Render(A_0, this, rightToLeft);
			}
			previousBody = body;
		}
		this.ResetFontCache();
	}

	/// <summary>
	/// When a visible Host is set, a copy in Host.ForeColor is emitted first, offset by the host's
	/// EMU sizes divided by 1587.5 (12700 EMU gives 8). The real text is emitted afterwards, so it
	/// lands on top.
	/// </summary>
	internal void DrawRunWithShadow(ShapeRenderer3 A_0, string A_1, RectangleF A_2, TextStyle2 A_3)
	{
		if (this.Host != null)
		{
			float offsetX = this.Host.WidthEmu() / 1587.5f;
			float offsetY = this.Host.HeightEmu() / 1587.5f;
			RectangleF shadowRect = new RectangleF(A_2.X + offsetX, A_2.Y + offsetY, A_2.Width, A_2.Height);
			TextStyle2 shadowStyle = (TextStyle2)A_3.Clone();
			shadowStyle.gsr(this.Host.ForeColor());
			this.EmitText(A_0, A_1, shadowRect, shadowStyle);
		}
		this.EmitText(A_0, A_1, A_2, A_3);
	}

	/// <summary>
	/// Reads the range piece by piece, choosing the bullet, symbol or normal font for each, and
	/// sums the widths. The loop body runs at least once, even for an empty range. The out value is
	/// half the normal font's descent, and the height is always 1.6 times its res().
	/// </summary>
	internal SizeF MeasureRun(TextCursor A_0, TextCursor A_1, ShapeStyle4 A_2, out float A_3)
	{
		FontHolder normalFont = this.GetNormalFont(A_2);
		float width = 0f;
		SizeF size;
		do
		{
			FontKind2 fontKind;
			string text = TextCursor.ReadText(ref A_0, A_1, out fontKind, false);
			FontHolder font;
			switch (fontKind)
			{
			case FontKind2.Bullet:
				font = this.GetBulletFont(A_2);
				break;
			case FontKind2.Symbol:
				font = this.GetSymbolFont(A_2);
				break;
			default:
				font = normalFont;
				break;
			}
			size = this.MeasureText(text, font);
			width += size.Width;
		}
		while (TextCursor.LessThan(A_0, A_1));
		A_3 = GetFontHeight(normalFont, this.Canvas);
		size.Height = normalFont.res() * 1.6f;
		size.Width = width;
		return size;
	}

	private SizeF MeasureText(string A_0, FontHolder A_1)
	{
		if (A_0 == null)
		{
			return new SizeF(0f, 0f);
		}
		int supported = A_1.rer(A_0, 0, A_0.Length);
		if (supported == A_0.Length)
		{
			return this.MeasureSimple(A_0, A_1);
		}
		string[] fallbacks = FontFallbackTable.GetFallbackFonts(A_1.rer(), 255);
		// Slot 0 is the requested font. Fallback slots are filled lazily by MeasureSegment the
		// first time each one is needed.
		FontHolder[] fonts = new FontHolder[fallbacks.Length + 1];
		fonts[0] = A_1;
		int index = 0;
		int segmentStart = 0;
		float width = 0f;
		float height = 0f;
		while (segmentStart < A_0.Length)
		{
			while (index < A_0.Length && A_0[index] != '\u202E' && A_0[index] != '\u202D')
			{
				index++;
			}
			if (segmentStart < index)
			{
				SizeF size = this.MeasureSegment(A_0, segmentStart, index - segmentStart, 0, fonts, fallbacks);
				width += size.Width;
				if (size.Height > height)
				{
					height = size.Height;
				}
			}
			segmentStart = index;
			while (index < A_0.Length && A_0[index] != '\u202C')
			{
				index++;
			}
			if (index < A_0.Length)
			{
				index++;
			}
			if (segmentStart < index)
			{
				SizeF size = this.MeasureSegment(A_0, segmentStart + 1, index - segmentStart - 2, 0, fonts, fallbacks);
				width += size.Width;
				if (size.Height > height)
				{
					height = size.Height;
				}
			}
			segmentStart = index;
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// The index rer returns ends the stretch this level's font can draw, and res ends the stretch
	/// it cannot. A stretch the font cannot draw goes to the next fallback level. Past the last
	/// level, it is measured with the primary font. A fallback font copies the primary font's size
	/// and style.
	/// </summary>
	private SizeF MeasureSegment(string A_0, int A_1, int A_2, int A_3, FontHolder[] A_4, string[] A_5)
	{
		FontHolder font = A_4[A_3];
		if (font == null)
		{
			A_4[A_3] = font = new FontHolder(A_5[A_3 - 1], A_4[0].res(), A_4[0].rev());
		}
		int end = A_1 + A_2;
		float width = 0f;
		float height = 0f;
		while (A_1 < end)
		{
			int next = font.rer(A_0, A_1, end - A_1);
			if (A_1 < next)
			{
				string text = A_0.Substring(A_1, next - A_1);
				SizeF size = this.MeasureSimple(text, font);
				width += size.Width;
				A_1 = next;
			}
			if (A_1 >= end)
			{
				continue;
			}
			next = font.res(A_0, A_1, end - A_1);
			if (A_3 + 1 < A_4.Length)
			{
				SizeF size = this.MeasureSegment(A_0, A_1, next - A_1, A_3 + 1, A_4, A_5);
				width += size.Width;
				if (height < size.Height)
				{
					height = size.Height;
				}
			}
			else
			{
				string text = A_0.Substring(A_1, next - A_1);
				SizeF size = this.MeasureSimple(text, A_4[0]);
				width += size.Width;
				if (height < size.Height)
				{
					height = size.Height;
				}
			}
			A_1 = next;
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// A string wrapped in U+202D ... U+202C is measured without its markers. The shared lock from
	/// LockProvider.rek() serialises every MeasureString call made here.
	/// </summary>
	private SizeF MeasureSimple(string A_0, FontHolder A_1)
	{
		if (A_0.Length > 2 && A_0[0] == '\u202D' && A_0[A_0.Length - 1] == '\u202C')
		{
			A_0 = A_0.Substring(1, A_0.Length - 2);
		}
		lock (LockProvider.rek())
		{
			return this.Canvas.MeasureString(A_0, A_1.ret(), new PointF(0f, 0f), typographicFormat);
		}
	}

	/// <summary>
	/// Returns half the font's descent in Graphics units. A height of 20 with cell descent 400 and
	/// line spacing 2000 gives 4, so the result is 2.
	/// </summary>
	internal static float GetFontHeight(FontHolder A_0, Graphics A_1)
	{
		FontFamily family = A_0.ret().FontFamily;
		float descent = A_0.ret().GetHeight(A_1) * family.GetCellDescent(A_0.rev()) / family.GetLineSpacing(A_0.rev());
		return descent / 2f;
	}

	/// <summary>
	/// Ascent in Graphics units. Subtracting it from a baseline gives the top y that DrawString
	/// expects.
	/// </summary>
	internal static float GetAscent(FontHolder A_0, Graphics A_1)
	{
		FontFamily family = A_0.ret().FontFamily;
		return A_0.ret().GetHeight(A_1) * family.GetCellAscent(A_0.rev()) / family.GetLineSpacing(A_0.rev());
	}

	/// <summary>
	/// Uses the first tab stop strictly right of A_1. If A_1 is still left of StyleOffset and that
	/// stop lies beyond it, the tab reaches StyleOffset first as a left tab. Without a stop,
	/// default stops fall on multiples of StyleWidth: at x 70 with a width of 50, the tab is
	/// floor(2.4) × 50 - 70 = 30 wide, and a tab at exactly x 100 goes on to 150.
	/// </summary>
	private SizeF MeasureTab(TextCursor A_0, float A_1, out EntryKind A_2)
	{
		Paragraph body = A_0.GetBody();
		A_2 = EntryKind.Left;
		float defaultTab = A_0.GetBody().StyleWidth();
		float height = this.GetNormalFont(A_0.GetCurrentRun()).res() * 1.6f;
		if (this.TabStops != null)
		{
			int index = 0;
			while (index < this.TabStops.Count && this.TabStops.hwm(index).ljr() <= A_1)
			{
				index++;
			}
			if (index < this.TabStops.Count)
			{
				if (!(A_1 < body.StyleOffset()) || this.TabStops.hwm(index).ljr() <= body.StyleOffset())
				{
					A_2 = this.TabStops.hwm(index).ljs();
					return new SizeF(this.TabStops.hwm(index).ljr() - A_1, height);
				}
				return new SizeF(body.StyleOffset() - A_1, height);
			}
		}
		if (A_1 < body.StyleOffset())
		{
			return new SizeF(body.StyleOffset() - A_1, height);
		}
		return new SizeF((float)Math.Floor((double)(1f + A_1 / defaultTab)) * defaultTab - A_1, height);
	}

	/// <summary>
	/// Subtracts the width of each character from the budget and returns the first character that
	/// does not fit, or A_1 if all of them fit. A leading tab is stepped over. With a budget of 20
	/// and characters 8 wide, the third character goes to -4 and is returned.
	/// </summary>
	private TextCursor FindBreak(TextCursor A_0, TextCursor A_1, float A_2)
	{
		ShapeStyle4 run = A_0.GetCurrentRun();
		bool numbering = A_0.GetBody().NumberingEnabled();
		bool previousPunctuation = false;
		FontHolder font = this.GetNormalFont(run);
		TextCursor position = A_0;
		if (TextCursor.LessThan(position, A_1) && position.GetCurrentChar() == '\t')
		{
			position.MoveNext();
		}
		while (TextCursor.LessThan(position, A_1))
		{
			string character = new string(position.GetCurrentChar(), 1);
			A_2 -= this.MeasureText(character, font).Width;
			bool punctuation = numbering && CharClassifier.rgd(position.GetCurrentChar());
			// With numbering enabled, an rgd character that overflows stays on the line. If the
			// character before it was also rgd, the break moves back one, so the pair goes to the
			// next line together.
			if (A_2 < 0f)
			{
				if (!punctuation)
				{
					return position;
				}
				if (previousPunctuation)
				{
					position.MovePrevious();
					return position;
				}
			}
			previousPunctuation = punctuation;
			position.MoveNext();
		}
		return position;
	}

	/// <summary>
	/// Dark text, with brightness below 0.5, gets a white shadow, and light text gets black at
	/// alpha 70. The shadow is shifted along UnitVector by 0.08 × res(): with res 25 that is 2, or
	/// about 1.41 on each axis.
	/// </summary>
	internal void DrawShadowedText(Graphics A_0, string A_1, FontHolder A_2, SolidBrush A_3, float A_4, float A_5)
	{
		Color color = A_3.Color;
		SolidBrush shadowBrush;
		if (color.GetBrightness() < 0.5)
		{
			shadowBrush = new SolidBrush(Color.White);
		}
		else
		{
			shadowBrush = new SolidBrush(Color.FromArgb(70, 0, 0, 0));
		}
		float shadowX = A_4 + this.UnitVector.X * A_2.res() * 1.6f / 20f;
		float shadowY = A_5 + this.UnitVector.Y * A_2.res() * 1.6f / 20f;
		this.DrawText(A_0, A_1, new RectangleF(shadowX, shadowY, 0f, 0f), A_2, shadowBrush);
		this.DrawText(A_0, A_1, new RectangleF(A_4, A_5, 0f, 0f), A_2, A_3);
	}

	/// <summary>
	/// The dark brush scales each channel by 0.6, and the light brush moves each channel 40 percent
	/// toward 255. A red value of 100 becomes 60 and 162. The light copy is shifted against
	/// UnitVector and the dark copy along it, each by res() × 1.6 / 60.
	/// </summary>
	internal void DrawOutlinedText(Graphics A_0, string A_1, FontHolder A_2, Color A_3, float A_4, float A_5)
	{
		SolidBrush brush = new SolidBrush(A_3);
		SolidBrush darkBrush = new SolidBrush(Color.FromArgb((int)A_3.A, (int)(A_3.R * 0.6 + 0.5), (int)(A_3.G * 0.6 + 0.5), (int)(A_3.B * 0.6 + 0.5)));
		SolidBrush lightBrush = new SolidBrush(Color.FromArgb((int)A_3.A, 255 - (int)((255 - A_3.R) * 0.6 + 0.5), 255 - (int)((255 - A_3.G) * 0.6 + 0.5), 255 - (int)((255 - A_3.B) * 0.6 + 0.5)));
		this.DrawText(A_0, A_1, new RectangleF(A_4 - this.UnitVector.X * A_2.res() * 1.6f / 60f, A_5 - this.UnitVector.Y * A_2.res() * 1.6f / 60f, 0f, 0f), A_2, lightBrush);
		this.DrawText(A_0, A_1, new RectangleF(A_4 + this.UnitVector.X * A_2.res() * 1.6f / 60f, A_5 + this.UnitVector.Y * A_2.res() * 1.6f / 60f, 0f, 0f), A_2, darkBrush);
		this.DrawText(A_0, A_1, new RectangleF(A_4 + this.UnitVector.X * A_2.res() * 1.6f / 60f, A_5 + this.UnitVector.Y * A_2.res() * 1.6f / 60f, 0f, 0f), A_2, brush);
		brush.Dispose();
		darkBrush.Dispose();
	}

	/// <summary>
	/// Uses the same stretch split as MeasureText. Plain stretches are drawn left to right, and
	/// each one starts where the previous one ended. Override stretches are drawn with direction -1
	/// for U+202E and 1 for U+202D.
	/// </summary>
	internal void DrawText(Graphics A_0, string A_1, RectangleF A_2, FontHolder A_3, Brush A_4)
	{
		int supported = A_3.rer(A_1, 0, A_1.Length);
		if (supported == A_1.Length)
		{
			this.DrawSimple(A_0, A_1, A_2, A_3, A_4);
			return;
		}
		string[] fallbacks = FontFallbackTable.GetFallbackFonts(A_3.rer(), 255);
		FontHolder[] fonts = new FontHolder[fallbacks.Length + 1];
		fonts[0] = A_3;
		int index = 0;
		int segmentStart = 0;
		float width = 0f;
		while (segmentStart < A_1.Length)
		{
			while (index < A_1.Length && A_1[index] != '\u202E' && A_1[index] != '\u202D')
			{
				index++;
			}
			if (segmentStart < index)
			{
				width += this.DrawSegment(A_0, A_1, 0, segmentStart, index - segmentStart, new RectangleF(A_2.X + width, A_2.Y, A_2.Width - width, A_2.Height), 0, fonts, fallbacks, A_4);
			}
			segmentStart = index;
			while (index < A_1.Length && A_1[index] != '\u202C')
			{
				index++;
			}
			if (index < A_1.Length)
			{
				index++;
			}
			if (segmentStart < index)
			{
				int direction = A_1[segmentStart] == '\u202E' ? -1 : 1;
				this.DrawSegment(A_0, A_1, direction, segmentStart + 1, index - segmentStart - 2, A_2, 0, fonts, fallbacks, A_4);
			}
			segmentStart = index;
		}
	}

	/// <summary>
	/// Works like MeasureSegment, but draws each stretch as it is measured and returns the total
	/// width. A direction of 0 draws the text as it is, and a positive direction wraps it in the
	/// fixed format string first.
	/// </summary>
	private float DrawSegment(Graphics A_0, string A_1, int A_2, int A_3, int A_4, RectangleF A_5, int A_6, FontHolder[] A_7, string[] A_8, Brush A_9)
	{
		FontHolder font = A_7[A_6];
		if (font == null)
		{
			A_7[A_6] = font = new FontHolder(A_8[A_6 - 1], A_7[0].res(), A_7[0].rev());
		}
		int end = A_3 + A_4;
		float left = A_5.X;
		float width = 0f;
		while (A_3 < end)
		{
			int next = font.rer(A_1, A_3, end - A_3);
			if (A_3 < next)
			{
				// When a stretch starts just after U+200D, it begins one character earlier so that
				// the joiner is drawn with the characters it joins.
				if (A_3 > 0 && A_1[A_3 - 1] == '\u200D')
				{
					A_3--;
				}
				if (A_2 == 0)
				{
					string text = A_1.Substring(A_3, next - A_3);
					SizeF size = this.MeasureSimple(text, font);
					width += size.Width;
					this.DrawSimple(A_0, text, new RectangleF(left, A_5.Y, size.Width, A_5.Height), font, A_9);
					left += size.Width;
				}
				else if (A_2 > 0)
				{
					string text = string.Format(AnimationEffectCollection.b("", 0), A_1.Substring(A_3, next - A_3));
					SizeF size = this.MeasureSimple(text, font);
					width += size.Width;
					this.DrawSimple(A_0, text, new RectangleF(left, A_5.Y, size.Width, A_5.Height), font, A_9);
					left += size.Width;
				}
				A_3 = next;
			}
			if (A_3 >= end)
			{
				continue;
			}
			next = font.res(A_1, A_3, end - A_3);
			if (A_6 + 1 < A_7.Length)
			{
				float nestedWidth = this.DrawSegment(A_0, A_1, A_2, A_3, next - A_3, new RectangleF(left, A_5.Y, A_5.Width - width, A_5.Height), A_6 + 1, A_7, A_8, A_9);
				left += nestedWidth;
				width += nestedWidth;
			}
			else if (A_2 == 0)
			{
				string text = A_1.Substring(A_3, next - A_3);
				SizeF size = this.MeasureSimple(text, A_7[0]);
				width += size.Width;
				this.DrawSimple(A_0, text, new RectangleF(left, A_5.Y, size.Width, A_5.Height), font, A_9);
				left += size.Width;
			}
			else if (A_2 > 0)
			{
				string text = string.Format(AnimationEffectCollection.b("", 0), A_1.Substring(A_3, next - A_3));
				SizeF size = this.MeasureSimple(text, A_7[0]);
				width += size.Width;
				this.DrawSimple(A_0, text, new RectangleF(left, A_5.Y, size.Width, A_5.Height), font, A_9);
				left += size.Width;
			}
			A_3 = next;
		}
		return width;
	}

	/// <summary>
	/// A string wrapped in U+202D ... U+202C is drawn one character at a time from left to right,
	/// with each character advanced by its own measured width. This keeps the characters in stored
	/// order.
	/// </summary>
	private void DrawSimple(Graphics A_0, string A_1, RectangleF A_2, FontHolder A_3, Brush A_4)
	{
		if (A_1.Length > 2 && A_1[0] == '\u202D' && A_1[A_1.Length - 1] == '\u202C')
		{
			float x = A_2.X;
			float y = A_2.Y;
			Font font = A_3.ret();
			PointF origin = new PointF(x, y);
			for (int index = 1; index < A_1.Length - 1; index++)
			{
				string character = A_1.Substring(index, 1);
				A_0.DrawString(character, font, A_4, x, y, typographicFormat);
				x += A_0.MeasureString(character, font, origin, typographicFormat).Width;
			}
			return;
		}
		A_0.DrawString(A_1, A_3.ret(), A_4, A_2, typographicFormat);
	}

	/// <summary>
	/// The ShapeRenderer3 counterpart of DrawText. Each fallback level gets a clone of the base
	/// style with the fallback font name set through gsr.
	/// </summary>
	private void EmitText(ShapeRenderer3 A_0, string A_1, RectangleF A_2, TextStyle2 A_3)
	{
		FontHolder font = A_3.gtl();
		int supported = font.rer(A_1, 0, A_1.Length);
		if (supported == A_1.Length)
		{
			this.EmitRun(A_0, A_1, A_2, A_3);
			return;
		}
		string[] fallbacks = FontFallbackTable.GetFallbackFonts(A_3.gth(), A_3.gti());
		TextStyle2[] styles = new TextStyle2[fallbacks.Length + 1];
		styles[0] = A_3;
		int index = 0;
		int segmentStart = 0;
		float width = 0f;
		while (segmentStart < A_1.Length)
		{
			while (index < A_1.Length && A_1[index] != '\u202E' && A_1[index] != '\u202D')
			{
				index++;
			}
			if (segmentStart < index)
			{
				width += this.EmitSegment(A_0, A_1, 0, segmentStart, index - segmentStart, new RectangleF(A_2.X + width, A_2.Y, A_2.Width - width, A_2.Height), 0, styles, fallbacks, null);
			}
			segmentStart = index;
			while (index < A_1.Length && A_1[index] != '\u202C')
			{
				index++;
			}
			if (index < A_1.Length)
			{
				index++;
			}
			if (segmentStart < index)
			{
				// In a U+202E stretch, pieces are collected instead of emitted. They are then
				// emitted last-first, each formatted through a fixed string and placed one after
				// another from the current width.
				ArrayList pending = new ArrayList();
				int direction = A_1[segmentStart] == '\u202E' ? -1 : 1;
				this.EmitSegment(A_0, A_1, direction, segmentStart + 1, index - segmentStart - 2, A_2, 0, styles, fallbacks, pending);
				segmentStart = index;
				while (pending.Count > 0)
				{
					TextRun run = (TextRun)pending[pending.Count - 1];
					pending.RemoveAt(pending.Count - 1);
					string text = string.Format(AnimationEffectCollection.b("", 16), run.Text.Substring(run.Start, run.End - run.Start));
					SizeF size = this.MeasureSimple(text, styles[0].gtl());
					this.EmitRun(A_0, text, new RectangleF(A_2.X + width, A_2.Y, A_2.Width - width, A_2.Height), run.Style);
					width += size.Width;
				}
			}
		}
	}

	/// <summary>
	/// Works like DrawSegment, but emits to the renderer. A negative direction appends TextRun
	/// pieces to A_9 for EmitText to emit in reverse.
	/// </summary>
	private float EmitSegment(ShapeRenderer3 A_0, string A_1, int A_2, int A_3, int A_4, RectangleF A_5, int A_6, TextStyle2[] A_7, string[] A_8, ArrayList A_9)
	{
		TextStyle2 style = A_7[A_6];
		if (style == null)
		{
			A_7[A_6] = style = (TextStyle2)A_7[0].Clone();
			style.gsr(A_8[A_6 - 1]);
		}
		FontHolder font = style.gtl();
		int end = A_3 + A_4;
		float left = A_5.X;
		float width = 0f;
		while (A_3 < end)
		{
			int next = font.rer(A_1, A_3, end - A_3);
			if (A_3 < next)
			{
				if (A_3 > 0 && A_1[A_3 - 1] == '\u200D')
				{
					A_3--;
				}
				if (A_2 == 0)
				{
					string text = A_1.Substring(A_3, next - A_3);
					SizeF size = this.MeasureSimple(text, style.gtl());
					width += size.Width;
					this.EmitRun(A_0, text, new RectangleF(left, A_5.Y, size.Width, A_5.Height), style);
					left += size.Width;
				}
				else if (A_2 > 0)
				{
					string text = string.Format(AnimationEffectCollection.b("", 12), A_1.Substring(A_3, next - A_3));
					SizeF size = this.MeasureSimple(text, style.gtl());
					width += size.Width;
					this.EmitRun(A_0, text, new RectangleF(left, A_5.Y, size.Width, A_5.Height), style);
					left += size.Width;
				}
				else
				{
					A_9.Add(new TextRun(A_1, A_3, next, style));
				}
				A_3 = next;
			}
			if (A_3 >= end)
			{
				continue;
			}
			next = font.res(A_1, A_3, end - A_3);
			if (A_6 + 1 < A_7.Length)
			{
				float nestedWidth = this.EmitSegment(A_0, A_1, A_2, A_3, next - A_3, new RectangleF(left, A_5.Y, A_5.Width - width, A_5.Height), A_6 + 1, A_7, A_8, A_9);
				left += nestedWidth;
				width += nestedWidth;
			}
			else if (A_2 == 0)
			{
				string text = A_1.Substring(A_3, next - A_3);
				SizeF size = this.MeasureSimple(text, A_7[0].gtl());
				width += size.Width;
				this.EmitRun(A_0, text, new RectangleF(left, A_5.Y, size.Width, A_5.Height), style);
				left += size.Width;
			}
			else if (A_2 > 0)
			{
				string text = string.Format(AnimationEffectCollection.b("", 12), A_1.Substring(A_3, next - A_3));
				SizeF size = this.MeasureSimple(text, A_7[0].gtl());
				width += size.Width;
				this.EmitRun(A_0, text, new RectangleF(left, A_5.Y, size.Width, A_5.Height), style);
				left += size.Width;
			}
			else
			{
				A_9.Add(new TextRun(A_1, A_3, next, style));
			}
			A_3 = next;
		}
		return width;
	}

	private void EmitRun(ShapeRenderer3 A_0, string A_1, RectangleF A_2, TextStyle2 A_3)
	{
		A_0.__n5feceb66ffc86f38d952786c(A_1, A_2, A_3);
	}

	/// <summary>
	/// Falls back to a fixed string when there are no Resources or no record for A_0. Text from '('
	/// onward is dropped and the rest is trimmed, so "Arial (Body)" becomes "Arial".
	/// </summary>
	internal string ResolveText(int A_0)
	{
		string text = AnimationEffectCollection.b("", 4);
		if (this.Resources != null)
		{
			Record record = this.Resources.__n5feceb66ffc86f38d952786c(A_0);
			if (record != null)
			{
				text = record.uau();
				int index = text.IndexOf('(');
				if (index >= 0)
				{
					text = text.Substring(0, index).Trim();
				}
			}
		}
		return text;
	}

	/// <summary>
	/// IsVisible adds Bold, IsLocked adds Italic and IsSelectable adds Underline.
	/// </summary>
	internal static FontStyle ToFontStyle(ShapeStyle4 A_0)
	{
		FontStyle fontStyle = FontStyle.Regular;
		if (A_0.IsVisible())
		{
			fontStyle |= FontStyle.Bold;
		}
		if (A_0.IsLocked())
		{
			fontStyle |= FontStyle.Italic;
		}
		if (A_0.IsSelectable())
		{
			fontStyle |= FontStyle.Underline;
		}
		return fontStyle;
	}

	/// <summary>
	/// Six units per Rotation() step, so 12 gives 72. A value of zero or less falls back to 10 × 6
	/// = 60.
	/// </summary>
	internal static float GetFontSize(ShapeStyle4 A_0)
	{
		float scale = 6f;
		if (A_0.Rotation() > 0)
		{
			return A_0.Rotation() * scale;
		}
		return 10f * scale;
	}

	internal static float ToPoints(int A_0)
	{
		float scale = 6f;
		return A_0 * scale;
	}

	/// <summary>
	/// Builds the bullet font from the paragraph's first run, with Name blanked during BuildFont
	/// and restored afterwards. Italic() with a Symbol size kind uses IndentValue and a regular
	/// style. A negative StyleAlignment of -20 becomes an absolute size of ToPoints(20) = 120.
	/// Underline is always removed.
	/// </summary>
	internal FontHolder CreateFont(Paragraph A_0)
	{
		ShapeStyle4 run = A_0.Runs().gyb(0);
		string name = run.Name();
		run.Name("");
		FontHolder font;
		if (A_0.Italic() && A_0.SizeKind() == SizeMode.Symbol)
		{
			font = this.BuildFont(run, A_0.IndentValue(), A_0.StyleAlignment() / 100f, true, this.animationEffect.GetPresetId());
		}
		else
		{
			font = this.BuildFont(run, run.Height(), A_0.StyleAlignment() / 100f, false, this.animationEffect.GetPresetId());
		}
		run.Name(name);
		if (font.ret().Underline)
		{
			FontStyle style = font.rev() & ~FontStyle.Underline;
			return new FontHolder(font.rer(), font.res(), style);
		}
		return font;
	}

	internal FontHolder GetFont(ShapeStyle4 A_0)
	{
		return this.BuildFont(A_0, A_0.Height(), 1f, false, this.animationEffect.GetPresetId());
	}

	internal FontHolder SelectFont(ShapeStyle4 A_0, FontKind2 A_1)
	{
		switch (A_1)
		{
		case FontKind2.Bullet:
			return this.GetBulletFont(A_0);
		case FontKind2.Symbol:
			return this.GetSymbolFont(A_0);
		default:
			return this.GetNormalFont(A_0);
		}
	}

	internal void ResetFontCache()
	{
		this.normalFontKey = null;
		this.bulletFontKey = null;
		this.symbolFontKey = null;
		this.cachedNormalFont = null;
		this.cachedBulletFont = null;
		this.cachedSymbolFont = null;
	}

	/// <summary>
	/// Each of the three caches holds one run and its font. A run that alternates between kinds
	/// rebuilds only the cache for that kind.
	/// </summary>
	internal FontHolder GetBulletFont(ShapeStyle4 A_0)
	{
		if (A_0 != this.bulletFontKey)
		{
			this.bulletFontKey = A_0;
			this.cachedBulletFont = this.BuildFont(A_0, A_0.Width(), 1f, false, this.animationEffect.GetPresetClass());
		}
		return this.cachedBulletFont;
	}

	internal FontHolder GetSymbolFont(ShapeStyle4 A_0)
	{
		// Uses Left() as the font index unless it is negative, in which case Height() is used.
		if (A_0 != this.symbolFontKey)
		{
			this.symbolFontKey = A_0;
			int fontIndex = A_0.Left();
			if (fontIndex < 0)
			{
				fontIndex = A_0.Height();
			}
			this.cachedSymbolFont = this.BuildFont(A_0, fontIndex, 1f, false, this.animationEffect.GetPresetName());
		}
		return this.cachedSymbolFont;
	}

	internal FontHolder GetNormalFont(ShapeStyle4 A_0)
	{
		if (A_0 != this.normalFontKey)
		{
			this.normalFontKey = A_0;
			this.cachedNormalFont = this.GetFont(A_0);
		}
		return this.cachedNormalFont;
	}

	internal static FontHolder CreateFontFromName(string A_0, float A_1, FontStyle A_2)
	{
		string key = A_0.ToLower();
		FontStyleAlias alias = (FontStyleAlias)fontStyleAliases[key];
		if (alias != null)
		{
			A_2 = alias.avx(A_2);
		}
		return new FontHolder(A_0, A_1, A_2);
	}

	/// <summary>
	/// The size is GetFontSize × A_2, times 0.7 when Inset() is not zero: Rotation 20 with Inset 30
	/// gives 120 × 0.7 = 84. A negative A_2 sets an absolute size instead, and the result is never
	/// below 1. If the created font reports the fixed name from b(…, 13) when a different name was
	/// asked for, A_4 is used instead. Any failure is logged and falls back to that fixed name.
	/// </summary>
	internal FontHolder BuildFont(ShapeStyle4 A_0, int A_1, float A_2, bool A_3, string A_4)
	{
		FontStyle fontStyle;
		if (!A_3)
		{
			fontStyle = ToFontStyle(A_0);
		}
		else
		{
			fontStyle = FontStyle.Regular;
		}
		float baseSize = GetFontSize(A_0) * A_2;
		float scale = A_0.Inset() == 0 ? 1f : 0.7f;
		float size = baseSize * scale;
		if (A_2 < 0f)
		{
			size = ToPoints((short)(-A_2 * 100f + 0.5));
		}
		if (size < 1f)
		{
			size = 1f;
		}
		FontHolder font;
		try
		{
			string name = this.ResolveText(A_1);
			font = CreateFontFromName(name, size, fontStyle);
			if (font.rer().ToLower().Equals(AnimationEffectCollection.b("", 13)) && !this.ResolveText(A_1).ToLower().Equals(AnimationEffectCollection.b("", 13)))
			{
				font = CreateFontFromName(A_4, size, fontStyle);
			}
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
			font = CreateFontFromName(AnimationEffectCollection.b("", 13), size, fontStyle);
		}
		return font;
	}

	/// <summary>
	/// The bullet width starts at the smaller of the two paragraph offsets, but the text never
	/// starts before GetLineHeight.
	/// </summary>
	internal static float GetLineSpan(Paragraph A_0, float A_1)
	{
		return Math.Max(GetMinimumWidth(A_0) + A_1, GetLineHeight(A_0));
	}

	internal static float GetLineHeight(Paragraph A_0)
	{
		if (A_0.Bold() && A_0.BuildText().Length > 0)
		{
			return Math.Max(A_0.StyleOffset(), A_0.StyleBaseline());
		}
		return A_0.StyleBaseline();
	}

	internal static float GetMinimumWidth(Paragraph A_0)
	{
		return Math.Min(A_0.StyleOffset(), A_0.StyleBaseline());
	}

	/// <summary>
	/// Shifts the text after a non-left tab so it lines up with stop A_3, moving the line end A_7
	/// by the same amount. For a right tab at stop 200, with origin 120 and A_7 160, the text
	/// starts at 160 and A_7 becomes 200. Center and decimal tabs are pulled back so they do not
	/// pass A_6. No tab moves text left of its origin.
	/// </summary>
	private static void AddTabPosition(ArrayList A_0, EntryKind A_1, TextCursor A_2, float A_3, float A_4, float A_5, float A_6, ref float A_7)
	{
		if (A_1 == EntryKind.Left)
		{
			return;
		}
		float position = A_4;
		switch (A_1)
		{
		case EntryKind.Center:
			position = A_3 - (A_7 - A_4) / 2f;
			if (position + (A_7 - A_4) > A_6)
			{
				position = A_6 - (A_7 - A_4);
			}
			break;
		case EntryKind.Right:
			position = A_3 - (A_7 - A_4);
			break;
		case EntryKind.Decimal:
			position = A_3 - (A_5 - A_4);
			if (position + (A_7 - A_4) > A_6)
			{
				position = A_6 - (A_7 - A_4);
			}
			break;
		}
		if (position < A_4)
		{
			position = A_4;
		}
		A_0.Add(new WeightedPosition(A_2, position));
		A_7 = A_7 + (position - A_4);
	}

	/// <summary>
	/// A percentage of the base value is used when A_0 &gt;= 0, for example 120 of 20 gives 24. A
	/// value of -1 uses the default percentage A_2. Anything lower is an absolute amount, so -300
	/// gives 300.
	/// </summary>
	private static float ComputeSpacing(int A_0, float A_1, int A_2)
	{
		if (A_0 >= 0)
		{
			return A_1 * A_0 / 100f;
		}
		if (A_0 >= -1)
		{
			return A_1 * A_2 / 100f;
		}
		return -A_0;
	}

	/// <summary>
	/// A stretch of an override run waiting to be emitted in reverse: Start and End index into the
	/// whole Text, and Style is the fallback style that covered it.
	/// </summary>
	private class TextRun
	{
		internal string Text;
		internal int Start;
		internal int End;
		internal TextStyle2 Style;

		internal TextRun(string A_0, int A_1, int A_2, TextStyle2 A_3)
		{
			this.Text = A_0;
			this.Start = A_1;
			this.End = A_2;
			this.Style = A_3;
		}
	}
}
