/*
 * Draws text underlines and lays out text runs for drawing or measuring. LayoutLines splits a
 * string into plain runs and runs wrapped in the Unicode override marks U+202E or U+202D and
 * closed by U+202C. DrawSegments walks those runs through a chain of fallback formats and hands
 * each piece to DrawCappedText. MeasureText repeats LayoutLines' splitting but adds up widths
 * instead of drawing. The formats array is filled lazily, so a clone made while handling one run
 * is reused by later runs.
 */
using System;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal sealed partial class ParagraphBulletLayout
{
	/// <summary>
	/// Builds the underline as a widened GraphicsPath and paints it, so dash, compound and wave
	/// settings all shape the pen before widening.
	/// </summary>
	private void DrawUnderline(RenderContext2 graphics, RenderContext4 context, TextUnderlineType underlineType, int lineCount, float height, FillFormat fill, TextLineFormat lineFormat, CellBody body, float left, float right, float y)
	{
		if (underlineType <= TextUnderlineType.None)
			return;
		// A zero count would make lineHeight infinite, so nothing is drawn.
		if (lineCount <= 0)
			return;
		// Example: height 40 over 2 lines gives lineHeight 20, so Single gets penWidth 1.4 and the
		// heavy kinds get 2.6.
		float lineHeight = height / lineCount;
		GraphicsPath path = new GraphicsPath();
		// Default width for any underline kind the switch does not list.
		float penWidth = lineHeight / 20;
		float[] compound = null;
		float[] dashes = null;
		float wave = float.NaN;
		switch (underlineType)
		{
			case TextUnderlineType.Words:
			case TextUnderlineType.Single:
				penWidth = lineHeight * 0.07f;
				break;
			case TextUnderlineType.Double:
				penWidth = lineHeight * 0.13f;
				compound = DoubleCompound;
				break;
			case TextUnderlineType.Heavy:
				penWidth = lineHeight * 0.13f;
				break;
			case TextUnderlineType.Dotted:
				penWidth = lineHeight * 0.07f;
				dashes = akke;
				break;
			case TextUnderlineType.HeavyDotted:
				penWidth = lineHeight * 0.13f;
				dashes = DescentRatios;
				break;
			case TextUnderlineType.Dashed:
				penWidth = lineHeight * 0.07f;
				dashes = BaselineRatios;
				break;
			case TextUnderlineType.HeavyDashed:
				penWidth = lineHeight * 0.13f;
				dashes = HeavyDashedPattern;
				break;
			case TextUnderlineType.LongDashed:
				penWidth = lineHeight * 0.07f;
				dashes = LongDashedPattern;
				break;
			case TextUnderlineType.HeavyLongDashed:
				penWidth = lineHeight * 0.13f;
				dashes = HeavyLongDashedPattern;
				break;
			case TextUnderlineType.DotDash:
				penWidth = lineHeight * 0.07f;
				dashes = ColumnWeights;
				break;
			case TextUnderlineType.HeavyDotDash:
				penWidth = lineHeight * 0.13f;
				dashes = HeavyDotDashPattern;
				break;
			case TextUnderlineType.DotDotDash:
				penWidth = lineHeight * 0.07f;
				dashes = DotDotDashPattern;
				break;
			case TextUnderlineType.HeavyDotDotDash:
				penWidth = lineHeight * 0.13f;
				dashes = HeavyDotDotDashPattern;
				break;
			case TextUnderlineType.Wavy:
				penWidth = lineHeight * 0.01f;
				// Wavy with lineHeight 20: penWidth 0.2, wave 2.6 - 0.2 = 2.4, so amplitude 1.2
				// and period 4.8 below.
				wave = lineHeight * 0.13f - penWidth;
				break;
			case TextUnderlineType.HeavyWavy:
				penWidth = lineHeight * 0.02f;
				wave = lineHeight * 0.13f - penWidth;
				break;
			case TextUnderlineType.DoubleWavy:
				penWidth = lineHeight * 0.07f;
				compound = DoubleWavyCompound;
				wave = lineHeight * 0.13f - penWidth;
				break;
		}
		Pen pen = new Pen(Color.Black, penWidth);
		if (compound != null)
			pen.CompoundArray = compound;
		if (dashes != null)
			pen.DashPattern = dashes;
		// Moves the line down a tenth of a line height; with lineHeight 20 that is 2 units.
		y += lineHeight / 10f;
		if (float.IsNaN(wave))
			path.AddLine(left, y, right, y);
		else
		{
			float x = left;
			float amplitude = wave / 2f;
			float period = wave * 2f;
			// Each pass adds one rising and one falling segment, one period long. The last zigzag
			// may run up to one period past right.
			while (x < right)
			{
				path.AddLine(x, y - amplitude, x + wave, y + amplitude);
				path.AddLine(x + wave, y + amplitude, x + period, y - amplitude);
				x += period;
			}
		}
		// Widening turns the stroke into an outline, so the pen's width, dashes and compound lines
		// become filled area.
		path.Widen(pen);
		CellBody fillBody = body;
		// With no fill given, the caller's body paints the path.
		if (fill != null)
			fillBody = new CellBody(new BorderContext(Frame, graphics.fzg(), null, activeSlide, context), new FillBinding[]
				{
					new FillEffect(fill, FillColor)
				});
		BrushStyle lineStyle = null;
		// An outline style is built only when the line format has a fill type above None.
		if (lineFormat != null && lineFormat.FillFormat.FillType > FillFormatType.None)
			lineStyle = new BrushStyle(new BorderContext(Frame, graphics.fzg(), null, activeSlide, context), new BorderLine[]
				{
					new LineFormatPair(lineFormat, FillColor)
				});
		graphics.__n5feceb66ffc86f38d952786c(path, lineStyle, fillBody);
	}

	private void LayoutLines(RenderContext2 graphics, string text, RectangleF bounds, BulletFormat format)
	{
		FontFamilyCache fonts = format.riw();
		// When this returns the full length, the base font covers the whole string and it is drawn
		// in one call.
		int end = fonts.__n6b86b273ff34fce19d6b804e(text, 0, text.Length);
		if (end == text.Length)
		{
			DrawCappedText(graphics, text, bounds, format);
			return;
		}
		string[] fontNames = ScriptSplitter.awiv(format.ris(), format.rit());
		// Slot 0 holds the caller's format. Slot n is cloned on first use in DrawSegments with
		// fontNames[n-1].
		BulletFormat[] formats = new BulletFormat[fontNames.Length + 1];
		formats[0] = format;
		int position = 0;
		int start = 0;
		float offset = 0f;
		while (start < text.Length)
		{
			// Scans the plain run up to the next override mark.
			while (position < text.Length && text[position] != '\u202e' && text[position] != '\u202d')
				position++;
			if (start < position)
				offset += DrawSegments(graphics, text, 0, start, position - start, new RectangleF(bounds.X + offset, bounds.Y, bounds.Width - offset, bounds.Height), 0, formats, fontNames, null);
			start = position;
			// Scans to the closing U+202C and steps past it, so the run covers the opening mark,
			// its text and the close.
			while (position < text.Length && text[position] != '\u202c')
				position++;
			if (position < text.Length)
				position++;
			if (start < position)
			{
				ArrayList spans = new ArrayList();
				int direction = text[start] == '\u202e' ? -1 : 1;
				// The length drops the opening mark and the closing mark. For U+202E (direction
				// -1) nothing is drawn here; pieces are collected in spans instead.
				DrawSegments(graphics, text, direction, start + 1, position - start - 2, bounds, 0, formats, fontNames, spans);
				start = position;
				// Pops spans from the end, so pieces collected last are drawn first, reversing
				// their order on the line.
				while (spans.Count > 0)
				{
					TextSpan span = (TextSpan)spans[spans.Count - 1];
					spans.RemoveAt(spans.Count - 1);
					string spanText = string.Format(TextLineFormatCollection.b("", 17), span.Text2.Substring(span.Start, span.End - span.Start));
					SizeF size = akmg(spanText, formats[0]);
					DrawCappedText(graphics, spanText, new RectangleF(bounds.X + offset, bounds.Y, bounds.Width - offset, bounds.Height), span.Format);
					offset += size.Width;
				}
			}
		}
	}

	/// <summary>
	/// Draws text[start, start+length) at fallback level `level` and returns the width drawn.
	/// Pieces this level's format cannot take go one level deeper. A negative direction collects
	/// TextSpans rather than drawing.
	/// </summary>
	private float DrawSegments(RenderContext2 graphics, string text, int direction, int start, int length, RectangleF bounds, int level, BulletFormat[] formats, string[] fontNames, ArrayList spans)
	{
		BulletFormat format = formats[level];
		if (format == null)
		{
			formats[level] = format = (BulletFormat)formats[0].Clone();
			format.rhy(fontNames[level - 1]);
		}
		FontFamilyCache fonts = format.riw();
		int end = start + length;
		float x = bounds.X;
		float total = 0f;
		while (start < end)
		{
			// Marks the end of the run this level's format draws; rdz below marks the end of the
			// following run.
			int next = fonts.__n6b86b273ff34fce19d6b804e(text, start, end - start);
			if (start < next)
			{
				// Pulls a preceding U+200D zero-width joiner into this run, so the joiner stays
				// next to the characters it joins.
				if (start > 0 && text[start - 1] == '\u200d')
					start--;
				if (direction == 0)
				{
					string run = text.Substring(start, next - start);
					SizeF size = akmg(run, format);
					total += size.Width;
					DrawCappedText(graphics, run, new RectangleF(x, bounds.Y, size.Width, bounds.Height), format);
					x += size.Width;
				}
				else if (direction > 0)
				{
					// Left-to-right override pieces are wrapped by the format string before
					// measuring and drawing.
					string run = string.Format(TextLineFormatCollection.b("", 19), text.Substring(start, next - start));
					SizeF size = akmg(run, format);
					total += size.Width;
					DrawCappedText(graphics, run, new RectangleF(x, bounds.Y, size.Width, bounds.Height), format);
					x += size.Width;
				}
				else
					spans.Add(new TextSpan(text, start, next, format));
				start = next;
			}
			if (start < end)
			{
				next = fonts.rdz(text, start, end - start);
				// While fallback levels remain, the next run recurses with the next format and the
				// width left in the bounds.
				if (level + 1 < formats.Length)
				{
					float width = DrawSegments(graphics, text, direction, start, next - start, new RectangleF(x, bounds.Y, bounds.Width - total, bounds.Height), level + 1, formats, fontNames, spans);
					x += width;
					total += width;
				}
				else if (direction == 0)
				{
					string run = text.Substring(start, next - start);
					SizeF size = akmg(run, formats[0]);
					total += size.Width;
					DrawCappedText(graphics, run, new RectangleF(x, bounds.Y, size.Width, bounds.Height), format);
					x += size.Width;
				}
				else if (direction > 0)
				{
					string run = string.Format(TextLineFormatCollection.b("", 19), text.Substring(start, next - start));
					SizeF size = akmg(run, formats[0]);
					total += size.Width;
					DrawCappedText(graphics, run, new RectangleF(x, bounds.Y, size.Width, bounds.Height), format);
					x += size.Width;
				}
				else
					spans.Add(new TextSpan(text, start, next, format));
				start = next;
			}
		}
		return total;
	}

	/// <summary>
	/// For small or all caps, draws each character on its own. Otherwise it splits the text with a
	/// per-font lookup that can scale the size of each piece.
	/// </summary>
	private void DrawCappedText(RenderContext2 graphics, string text, RectangleF bounds, BulletFormat format)
	{
		float x = bounds.X;
		if (format.rik() == TextCapType.Small || format.rik() == TextCapType.All)
		{
			format.riw().rea();
			BulletFormat letterFormat = (BulletFormat)format.Clone();
			// Before each letter is drawn through the recursive call, letterFormat is given
			// TextCapType.UnDefined via rhy.
			letterFormat.rhy(TextCapType.UnDefined);
			for (int index = 0; index < text.Length; index++)
			{
				string letter = text.Substring(index, 1);
				if (char.IsLower(letter, 0))
				{
					letter = letter.ToUpper();
					if (format.rik() == TextCapType.Small)
						letterFormat.rie((short)(format.riq() * 3 / 4));
					else
						letterFormat.rie(format.riq());
				}
				else
					letterFormat.rie(format.riq());
				SizeF size = akls.__n5feceb66ffc86f38d952786c(letter, new PointF(0f, 0f), letterFormat);
				DrawCappedText(graphics, letter, new RectangleF(x, bounds.Y, size.Width, bounds.Height), letterFormat);
				x += size.Width;
			}
			return;
		}
		LayoutKey lookup = (LayoutKey)FontLookup[format.ris()];
		// No lookup entry for this font name means the text is drawn in one call.
		if (lookup == null)
		{
			graphics.__n5feceb66ffc86f38d952786c(text, bounds, format);
			return;
		}
		int position = 0;
		while (position < text.Length)
		{
			// Returns the next piece and moves position past it by ref.
			string piece = lookup.akpc(text, ref position);
			float fontSize = lookup.akpc(piece[0]) * format.riq();
			BulletFormat pieceFormat = format;
			// A NaN factor leaves the format unchanged; otherwise a clone gets the scaled size
			// from rij.
			if (!float.IsNaN(fontSize))
			{
				pieceFormat = (BulletFormat)format.Clone();
				pieceFormat.rij(fontSize);
			}
			SizeF extent = akls.__n5feceb66ffc86f38d952786c(piece, new PointF(0f, 0f), pieceFormat);
			graphics.__n5feceb66ffc86f38d952786c(text, new RectangleF(x, bounds.Y, extent.Width, bounds.Height), pieceFormat);
			x += extent.Width;
		}
	}

	/// <summary>
	/// Returns the width of the text split the same way as LayoutLines. The height is read from the
	/// format's font through the out parameters of akmg.
	/// </summary>
	private SizeF MeasureText(string text, BulletFormat format)
	{
		FontFamilyCache fonts = format.riw();
		int end = fonts.__n6b86b273ff34fce19d6b804e(text, 0, text.Length);
		float fontHeight;
		float other;
		// The base font covers the whole string, so a single measurement gives the width.
		if (end == text.Length)
		{
			akmg(fonts.rea(), out fontHeight, out other);
			SizeF textSize = akmg(text, format);
			return new SizeF(textSize.Width, fontHeight);
		}
		string[] fontNames = ScriptSplitter.awiv(format.ris(), format.rit());
		BulletFormat[] formats = new BulletFormat[fontNames.Length + 1];
		formats[0] = format;
		int position = 0;
		int start = 0;
		float width = 0f;
		float height = 0f;
		while (start < text.Length)
		{
			while (position < text.Length && text[position] != '\u202e' && text[position] != '\u202d')
				position++;
			if (start < position)
			{
				SizeF size = akmg(text, start, position - start, 0, formats, fontNames);
				width += size.Width;
				if (size.Height > height)
					height = size.Height;
			}
			start = position;
			while (position < text.Length && text[position] != '\u202c')
				position++;
			if (position < text.Length)
				position++;
			if (start < position)
			{
				// As in LayoutLines, the length drops the opening mark and the closing U+202C.
				SizeF size = akmg(text, start + 1, position - start - 2, 0, formats, fontNames);
				width += size.Width;
				if (size.Height > height)
					height = size.Height;
				start = position;
			}
		}
		// The returned height is replaced here by the value akmg reports for the format's font.
		akmg(format.riw().rea(), out height, out other);
		return new SizeF(width, height);
	}
}
