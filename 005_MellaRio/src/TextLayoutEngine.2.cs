/*
 * Lays out a list of formatted text ranges inside a box and turns them into drawable text runs.
 * The constructor copies the scale factors, resolves horizontal and then vertical alignment,
 * splits ranges at newline characters, and then builds TextLine2 objects from the range list until
 * it is empty. It then either aligns the lines through AlignLines or, in the stacked case, spreads
 * their vertical positions group by group. DrawLines must run after construction: it reads Lines,
 * scales, CurrentY and the alignments, builds one TextRun2 per non-empty segment and adds each
 * visible one to the drawing group. The static Split methods rewrite a range list in place before
 * layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal partial class TextLayoutEngine
{
	/// <summary>
	/// BoxWidth and BoxHeight trade values in InitVerticalAlignment when anwk is nonzero.
	/// </summary>
	internal float BoxWidth;

	internal float BoxHeight;

	/// <summary>
	/// After construction this holds the widest line's agun. AlignLines then grows it by aufh and
	/// may reset it, and the shrink-to-fit path of DrawLines places runs backwards from it.
	/// </summary>
	internal float CurrentY;

	/// <summary>
	/// Sum of all line heights, or in the stacked case the height of the tallest group of lines.
	/// </summary>
	internal float ContentHeight;

	internal ValueKind3 VerticalAlign;

	internal ValueKind3 HorizontalAlign;

	internal ArrayList Lines;

	/// <summary>
	/// Private copy of the caller's factors, so the swap of indexes 0 and 1 in
	/// InitVerticalAlignment leaves the caller's array untouched.
	/// </summary>
	private double[] scales;

	internal bool ShrinkToFit;

	internal TextMeasurer3 Measurer;

	/// <summary>
	/// Both patterns are built once in the static constructor and shared by the static split
	/// methods.
	/// </summary>
	private static Regex tokenPattern;

	private static Regex splitPattern;

	internal void DrawLines(DrawingGroup group)
	{
		for (int lineIndex = 0; lineIndex < Lines.Count; lineIndex++)
		{
			TextLine2 line = (TextLine2)Lines[lineIndex];
			// Counts the segments handled so far in this line, hidden ones included, and
			// multiplies agus into each run's spacing offset.
			int drawnCount = 0;
			float x = line.agup;
			foreach (TextSegment segment in line.agul)
			{
				if (segment == null)
				{
					continue;
				}
				FormulaRange range = segment.baed;
				// Alpha is forced to 255, so range colours are always drawn opaque.
				Color color = Color.FromArgb(255, range.rqa.wux());
				FontStyle style = (range.rqa.wug() ? FontStyle.Bold : FontStyle.Regular)
					| (range.rqa.wue() ? FontStyle.Italic : FontStyle.Regular)
					| (range.rqa.wuk() ? FontStyle.Strikeout : FontStyle.Regular)
					| ((int)range.rqa.wuq() != 0 ? FontStyle.Underline : FontStyle.Regular);
				// This writes back into the shared range, so the carriage-return replacement
				// persists after drawing.
				range.rpz = range.rpz.Replace('\r', ' ');
				string text = range.rpz;
				// Only a style that is exactly Strikeout is reset, so a whitespace run never draws
				// a bare strike line.
				if (style == FontStyle.Strikeout && text.Trim() == "")
				{
					style = FontStyle.Regular;
				}
				if (text.Length == 0)
				{
					continue;
				}
				TextRun2 run;
				float fontSize;
				// There are three placement paths. Shrink-to-fit measures back from CurrentY with
				// scales[1]. Right and Distributed use the segment offset scaled by scales[0] plus
				// the spacing. All others use a running x.
				if (ShrinkToFit)
				{
					// The size is floored at 0.1 and cut to 60% when wuo or wuh is set; the same
					// two flags are passed to TextRun2.
					fontSize = Math.Max(0.1f, range.rqa.wuu() * (float)scales[1]);
					if (range.rqa.wuo() || range.rqa.wuh())
					{
						fontSize *= 0.6f;
					}
					TextFont textFont = TextFont.obu(range.rqa.wuf(), fontSize, style);
					// Example: CurrentY 100, baee 10, baef 20, scale 0.5, drawnCount 2, agus 3
					// gives 100 - 15 - 6 - 2 = 77.
					float position = CurrentY - (segment.baee + segment.baef) * (float)scales[1] - drawnCount * line.agus - 2f;
					run = new TextRun2(textFont.oca(), color, new PointF(position, line.agum - line.aguq * (float)scales[1]), text, range.rqa.wuh(), range.rqa.wuo());
				}
				else
				{
					float position = line.agup + segment.baee;
					if (HorizontalAlign == ValueKind3.Distributed || HorizontalAlign == ValueKind3.Right)
					{
						fontSize = Math.Max(0.1f, range.rqa.wuu() * (float)scales[1]);
						if (range.rqa.wuo() || range.rqa.wuh())
						{
							fontSize *= 0.6f;
						}
						TextFont textFont = TextFont.obu(range.rqa.wuf(), fontSize, style);
						run = new TextRun2(textFont.oca(), color, new PointF(position * (float)scales[0] + drawnCount * line.agus, line.agum - line.aguq * (float)scales[1]), text, range.rqa.wuh(), range.rqa.wuo());
						// The measurer's flag chooses between the ratio baef/baeg and a width
						// spread over text.Length + 1 gaps.
						if (Measurer.__n5f9c4ab08cac7457e9111a30())
						{
							run.__n5ef6fdf32513aa7cd11f72be(segment.baef / segment.baeg);
						}
						else
						{
							run.__n5ef6fdf32513aa7cd11f72be(segment.baef * (float)(scales[0] - scales[1]) / (text.Length + 1));
						}
						// This runs only on the first line. Subtracting a negative value times the
						// text length widens CurrentY for the lines drawn later.
						if (Measurer is ScalingTextMeasurer && run.__n9f1f9dce319c4700ef28ec8c() < 0f && lineIndex == 0)
						{
							CurrentY -= run.__n9f1f9dce319c4700ef28ec8c() * run.__n6affdae3b3c1aa6aa7689e9b().Length;
						}
					}
					else
					{
						fontSize = Math.Max(0.1f, range.rqa.wuu() * (float)scales[0]);
						if (range.rqa.wuo() || range.rqa.wuh())
						{
							fontSize *= 0.6f;
						}
						TextFont textFont = TextFont.obu(range.rqa.wuf(), fontSize, style);
						run = new TextRun2(textFont.oca(), color, new PointF(x, line.agum - line.aguq * (float)scales[1]), text, range.rqa.wuh(), range.rqa.wuo());
						// The segment is widened to the measured run width so the x advance below
						// covers the real text.
						if (Measurer is ScalingTextMeasurer && run.__n3346f2bbf6c34bd2dbe28bd1().Width > segment.baef)
						{
							segment.baef = run.__n3346f2bbf6c34bd2dbe28bd1().Width;
						}
						// x advances by the smaller of baef and baeg. Example: baef 30, baeg 25,
						// scale 2 gives x += 50.
						if (segment.baef < segment.baeg)
						{
							x += segment.baef * (float)scales[0];
						}
						else
						{
							x += segment.baeg * (float)scales[0];
						}
						if (segment.baed != null && segment.baed.rpz.Length > 0)
						{
							if (Measurer.__n5f9c4ab08cac7457e9111a30())
							{
								run.__n5ef6fdf32513aa7cd11f72be(segment.baef / segment.baeg);
							}
							else
							{
								// Example: baef 30, baeg 25, scale 1 and a text of length 4 give 5
								// / 5 = 1 per gap.
								run.__n5ef6fdf32513aa7cd11f72be((float)((segment.baef - segment.baeg) * scales[0] / (segment.baed.rpz.Length + 1)));
							}
						}
					}
				}
				run.__nd029fa3a95e174a19934857f = (int)range.rqa.wuq();
				// Hidden ranges still build a run and count toward drawnCount, but they are never
				// added to the group.
				if (range.rqc != CellFlags.Hidden)
				{
					// A non-negative value is cleared except under Right and Distributed, which
					// keep the spacing set above.
					if (run.__n9f1f9dce319c4700ef28ec8c() >= 0f && HorizontalAlign != ValueKind3.Right && HorizontalAlign != ValueKind3.Distributed)
					{
						run.__n5ef6fdf32513aa7cd11f72be(0f);
					}
					((GraphicsContainer)group).__n5ef6fdf32513aa7cd11f72be((DrawingElement)run);
				}
				drawnCount++;
			}
		}
	}

	/// <summary>
	/// Each regex match at the start of the remaining text becomes a new range with the source
	/// font, and source flags are not copied. The marked state carries across ranges: the first
	/// group-1 match may also mark the preceding result, and from then on group-2 tokens are marked
	/// as well. markAll marks group-2 tokens from the start.
	/// </summary>
	internal static void SplitMarkedText(ArrayList ranges, bool markAll)
	{
		ArrayList result = new ArrayList();
		bool marked = false;
		for (int index = 0; index < ranges.Count; index++)
		{
			FormulaRange source = (FormulaRange)ranges[index];
			FontInfo2 font = source.rqa;
			int length = source.rpz.Length;
			int position = 0;
			while (position < length)
			{
				Match match = tokenPattern.Match(source.rpz.Substring(position));
				position += match.Length;
				FormulaRange part = new FormulaRange();
				if (match.Groups[1].Success)
				{
					if (!marked && result.Count > 0)
					{
						FormulaRange previous = (FormulaRange)result[result.Count - 1];
						if (previous.rpz.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)))
						{
							previous.rqc |= CellFlags.Marked;
						}
					}
					marked = true;
					part.rqc |= CellFlags.Marked;
				}
				if (match.Groups[2].Success && (markAll || marked))
				{
					part.rqc |= CellFlags.Marked;
				}
				part.rpz = match.Value;
				part.rqa = font;
				result.Add(part);
			}
		}
		// The list is refilled in place, so the caller's reference sees the result.
		ranges.Clear();
		ranges.AddRange(result);
	}

	/// <summary>
	/// Emits one range per UTF-16 character, copying font and flags; "ab" becomes "a" and "b", and
	/// empty text adds nothing.
	/// </summary>
	internal static void SplitIntoCharacters(ArrayList ranges)
	{
		ArrayList result = new ArrayList();
		for (int index = 0; index < ranges.Count; index++)
		{
			FormulaRange source = (FormulaRange)ranges[index];
			string text = source.rpz;
			for (int position = 0; position < text.Length; position++)
			{
				FormulaRange part = new FormulaRange();
				part.rpz = text[position].ToString();
				part.rqa = source.rqa;
				part.rqc = source.rqc;
				result.Add(part);
			}
		}
		ranges.Clear();
		ranges.AddRange(result);
	}

	internal static void SplitByPattern(ArrayList ranges)
	{
		ArrayList result = new ArrayList();
		for (int index = 0; index < ranges.Count; index++)
		{
			FormulaRange source = (FormulaRange)ranges[index];
			FontInfo2 font = source.rqa;
			int length = source.rpz.Length;
			int position = 0;
			while (position < length)
			{
				// Matching stops at the first failure, and the rest of that range's text is not
				// copied.
				Match match = splitPattern.Match(source.rpz, position);
				if (!match.Success)
				{
					break;
				}
				FormulaRange part = new FormulaRange
				{
					rpz = match.Value,
					rqa = font,
					rqc = source.rqc
				};
				result.Add(part);
				position += match.Length;
			}
		}
		ranges.Clear();
		ranges.AddRange(result);
	}

	internal TextLayoutEngine(ArrayList ranges, ICellStyleProvider style, float width, float height, double[] scaleFactors, bool shrinkToFit)
	{
		Lines = new ArrayList();
		BoxWidth = width;
		BoxHeight = height;
		// Cloned because InitVerticalAlignment may swap entries 0 and 1.
		scales = (double[])scaleFactors.Clone();
		InitHorizontalAlignment(style);
		InitVerticalAlignment(style);
		ShrinkToFit = shrinkToFit;
		bool stacked = false;
		// Each pass splits at the first newline and inserts the head and a LineBreak marker before
		// the range, which keeps the remainder. The next passes skip the empty marker and revisit
		// the remainder. Example: "a\nb\nc" becomes "a", break, "b", break, "c".
		for (int index = 0; index < ranges.Count; index++)
		{
			FormulaRange range = (FormulaRange)ranges[index];
			if (range == null || range.rpz == null || range.rpz.Length == 0)
			{
				continue;
			}
			range.rpz = range.rpz.Replace('\r', ' ');
			int breakIndex = range.rpz.IndexOf('\n');
			if (breakIndex < 0)
			{
				continue;
			}
			FormulaRange head = new FormulaRange();
			head.rqa = range.rqa;
			head.rpz = range.rpz.Substring(0, breakIndex);
			range.rpz = range.rpz.Substring(breakIndex + 1);
			FormulaRange lineBreak = new FormulaRange();
			lineBreak.rqa = range.rqa;
			lineBreak.rpz = "";
			lineBreak.rqc = CellFlags.LineBreak;
			ranges.Insert(index, lineBreak);
			ranges.Insert(index, head);
		}
		float top = height;
		// Only TextLine2's constructor can shrink the list here, so each pass must take ranges
		// from it for this loop to end.
		while (ranges.Count > 0)
		{
			// With anwk zero, InitHorizontalAlignment has already turned Justify into Distributed,
			// so this branch needs a nonzero anwk.
			if (style.aufp().anwl() == 255 && VerticalAlign == ValueKind3.Justify && HorizontalAlign == ValueKind3.Justify && ((FormulaRange)ranges[0]).rqc == CellFlags.LineBreak)
			{
				OffsetStackedLines(style, width, height);
				stacked = true;
			}
			TextLine2 line = new TextLine2(ranges, Lines.Count == 0, BoxWidth - style.aufh(), HorizontalAlign, style, scales, top);
			// Points are converted to pixels by 96/72; a line of height 18 moves top down by 24.
			top -= line.aguo * 96f / 72f;
			float lineWidth = line.agun * 96f / 72f;
			// When the line overflows, spaces are dropped while the deficit is not positive, and
			// each dropped space adds its glyph width back.
			if (width - lineWidth < 0f && style.aufp() != null && style.aufp().anwr().Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) && style.aufy().tpw() == ValueKind5.Vertical)
			{
				float overflow = width - lineWidth;
				for (int segmentIndex = 0; segmentIndex < line.agul.Count; segmentIndex++)
				{
					TextSegment segment = (TextSegment)line.agul[segmentIndex];
					FormulaRange range = segment.baed;
					FontFamilyInfo family = FontFactory.aprr(range.rqa.wuf(), range.rqa.wvd(), false);
					int fontSize = range.rqa.wuu();
					if (range.rpz.Length == 0)
					{
						continue;
					}
					StringBuilder builder = new StringBuilder();
					foreach (char ch in range.rpz.ToCharArray())
					{
						if (ch == ' ' && overflow <= 0f)
						{
							overflow += family.zpp(ch, (float)fontSize);
						}
						else
						{
							builder.Append(ch);
						}
					}
					range.rpz = builder.ToString();
				}
			}
			Lines.Add(line);
		}
		// In the non-stacked case CurrentY becomes the widest line and ContentHeight the total
		// height.
		if (!stacked)
		{
			foreach (TextLine2 line in Lines)
			{
				if (CurrentY < line.agun)
				{
					CurrentY = line.agun;
				}
				ContentHeight += line.aguo;
			}
			AlignLines(style);
			return;
		}
		// Lines with no segments separate the groups, and ContentHeight becomes the tallest group.
		float groupHeight = 0f;
		for (int index = Lines.Count - 1; index >= 0; index--)
		{
			TextLine2 line = (TextLine2)Lines[index];
			if (line.agul.Count != 0)
			{
				groupHeight += line.aguo;
			}
			else
			{
				ContentHeight = ContentHeight > groupHeight ? ContentHeight : groupHeight;
				groupHeight = 0f;
			}
		}
		ContentHeight = ContentHeight > groupHeight ? ContentHeight : groupHeight;
		groupHeight = 0f;
		int groupEnd = Lines.Count - 1;
		// Walking upward, each line is lowered by the height below it in its group. At each
		// separator, the slack ContentHeight - groupHeight is divided over the lines between it
		// and the previous separator.
		for (int index = Lines.Count - 1; index >= 0; index--)
		{
			TextLine2 line = (TextLine2)Lines[index];
			line.agum -= groupHeight;
			if (line.agul.Count != 0)
			{
				groupHeight += line.aguo;
				continue;
			}
			float shift = (ContentHeight - groupHeight) / (groupEnd - index);
			groupHeight = 0f;
			for (int shifted = groupEnd; shifted >= index; shifted--)
			{
				((TextLine2)Lines[shifted]).agum -= shift;
			}
			groupEnd = index;
		}
		// Lines above the topmost separator get the same kind of shift, divided by groupEnd - 1.
		for (int index = groupEnd; index >= 0; index--)
		{
			float shift = (ContentHeight - groupHeight) / (groupEnd - 1);
			((TextLine2)Lines[index]).agum -= shift;
		}
	}

	/// <summary>
	/// Moves every line built so far right by 1.5 times the widest agun, and grows CurrentY by 2.5
	/// times it, capped at width.
	/// </summary>
	private void OffsetStackedLines(ICellStyleProvider style, float width, float height)
	{
		float maxWidth = 0f;
		for (int index = 0; index < Lines.Count; index++)
		{
			float lineWidth = ((TextLine2)Lines[index]).agun;
			maxWidth = maxWidth > lineWidth ? maxWidth : lineWidth;
		}
		for (int index = 0; index < Lines.Count; index++)
		{
			((TextLine2)Lines[index]).agup += maxWidth * 1.5f;
		}
		CurrentY += maxWidth * 2.5f;
		if (CurrentY > width)
		{
			CurrentY = width;
		}
	}

	private void InitVerticalAlignment(ICellStyleProvider style)
	{
		VerticalAlign = style.aufp().anwm();
		// Any nonzero anwk swaps box width and height along with the two scale factors.
		if (style.aufp().anwk() > 0 || style.aufp().anwk() < 0)
		{
			float size = BoxHeight;
			BoxHeight = BoxWidth;
			BoxWidth = size;
			double scale = scales[0];
			scales[0] = scales[1];
			scales[1] = scale;
		}
		if (style.aufp().anwk() == 0)
		{
			VerticalAlign = style.aufp().anwm();
		}
	}

	/// <summary>
	/// A positive anwk maps Top to Left and Bottom to Right, and a negative one mirrors that;
	/// otherwise anwm is used. With anwk zero, Justify becomes Distributed and Fill becomes Left.
	/// </summary>
	private void InitHorizontalAlignment(ICellStyleProvider style)
	{
		HorizontalAlign = style.aufw();
		if (style.aufp().anwk() > 0)
		{
			ValueKind3 vertical = style.aufp().anwm();
			if (vertical == ValueKind3.Top)
			{
				HorizontalAlign = ValueKind3.Left;
			}
			else if (vertical == ValueKind3.Bottom)
			{
				HorizontalAlign = ValueKind3.Right;
			}
			else
			{
				HorizontalAlign = style.aufp().anwm();
			}
		}
		else if (style.aufp().anwk() >= 0)
		{
			switch (HorizontalAlign)
			{
			case ValueKind3.Justify:
			case ValueKind3.Distributed:
				HorizontalAlign = ValueKind3.Distributed;
				break;
			case ValueKind3.Fill:
				HorizontalAlign = ValueKind3.Left;
				break;
			}
		}
		else
		{
			ValueKind3 vertical = style.aufp().anwm();
			if (vertical == ValueKind3.Top)
			{
				HorizontalAlign = ValueKind3.Right;
			}
			else if (vertical == ValueKind3.Bottom)
			{
				HorizontalAlign = ValueKind3.Left;
			}
			else
			{
				HorizontalAlign = style.aufp().anwm();
			}
		}
	}

	private void AlignLines(ICellStyleProvider style)
	{
		float offset = 0f;
		CurrentY += style.aufh();
		if (style.aufy() != null && style.aufy().tpw() == ValueKind5.Vertical && style.aufp().anwr() != null && style.aufp().anwr().Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
		{
			return;
		}
		// Lines are visited bottom-up, so each agum is lowered by the total height of the lines
		// after it.
		for (int index = Lines.Count - 1; index >= 0; index--)
		{
			TextLine2 line = (TextLine2)Lines[index];
			line.agum -= offset;
			offset += line.aguo;
			switch (HorizontalAlign)
			{
			case ValueKind3.Center:
			case ValueKind3.CenterAcrossSelection:
				// Example: CurrentY 100 and agun 60 give agup 20.
				line.agup = (CurrentY - line.agun) / 2f;
				break;
			case ValueKind3.Distributed:
				line.agup = 1f;
				// Distributed resets CurrentY to the box width in points times scales[0] and
				// spreads the slack over the gaps between segments. The last line keeps zero
				// spacing unless the slack is negative.
				CurrentY = BoxWidth / 96f * 72f * (float)scales[0];
				if (line.agul.Count >= 2)
				{
					line.agus = (CurrentY - 2f - line.agun) / (line.agul.Count - 1);
				}
				if (line.agus >= 0f && index == Lines.Count - 1)
				{
					line.agus = 0f;
				}
				break;
			case ValueKind3.Left:
				line.agup = 1f + style.aufh();
				break;
			case ValueKind3.Right:
				line.agup = CurrentY - line.agun - 1f - style.aufh();
				break;
			}
		}
	}

	static TextLayoutEngine()
	{
		tokenPattern = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		splitPattern = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
	}
}
