/*
 * Lays out a list of styled text runs inside a rectangle and draws them through a ShapeContext.
 * ComputeLayout sets the shared context and then runs a fixed pipeline: SplitRuns breaks runs into
 * text, whitespace and line-break pieces and measures them, WrapRuns assigns each piece a position
 * and wraps rows at the right edge, the two Align methods shift rows for the format's alignments,
 * and AlignBaselines lines up mixed font sizes within a row. Every pass edits the same runs list
 * in place. DrawRuns draws the Text runs at their computed positions and lays out first when
 * needed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class TextLayout
{
    /// <summary>
    /// Stored by ComputeLayout and used by every measurement, so MeasureText and GetFontHeight can
    /// only run after ComputeLayout has set it.
    /// </summary>
    private ShapeContext context;
    private RectangleF bounds;
    private ITextFormat format;
    private Font font;
    /// <summary>
    /// Height of one measured line times scaleY; used to advance rows that have no Text run to set
    /// their own height.
    /// </summary>
    private float defaultLineHeight;
    private float scaleX;
    private float scaleY;
    /// <summary>
    /// Holds TextRun objects; the layout passes insert, split and remove entries in place, so after
    /// ComputeLayout it no longer matches the labels passed in.
    /// </summary>
    private ArrayList runs;
    /// <summary>
    /// Set only when ComputeLayout reaches the end, so an empty or zero-area layout is retried by
    /// DrawRuns.
    /// </summary>
    private bool laidOut;

    public TextLayout(Rectangle bounds, ITextFormat format, ILabelList labels, Font font)
      : this(new RectangleF((float) bounds.X, (float) bounds.Y, (float) bounds.Width, (float) bounds.Height), format, labels, font)
    {
    }

    public TextLayout(RectangleF bounds, ITextFormat format, ILabelList labels, Font font)
      : this(bounds, format, labels, font, 1f, 1f)
    {
    }

    public TextLayout(RectangleF bounds, ITextFormat format, ILabelList labels, Font font, float scaleX, float scaleY)
    {
      this.bounds = bounds;
      this.format = format;
      this.runs = new ArrayList();
      // Labels are copied into a private list because the layout passes mutate it; every item is
      // later cast to TextRun, so GetItem must return TextRun instances.
      for (int index = 0; index < labels.Count; ++index)
        this.runs.Add((object) labels.GetItem(index));
      this.font = font;
      this.scaleX = scaleX;
      this.scaleY = scaleY;
    }

    /// <summary>
    /// Returns the smallest rectangle holding all Text runs after layout, or RectangleF.Empty when
    /// the bounds have no area or there are no runs.
    /// </summary>
    public RectangleF ComputeLayout(ShapeContext context)
    {
      if (!this.HasArea())
        return RectangleF.Empty;
      this.context = context;
      this.defaultLineHeight = this.context.MeasureString(RecordTableEnumerator.Decode("", 7), this.font).Height * this.scaleY;
      if (this.runs == null || this.runs.Count <= 0)
        return RectangleF.Empty;
      // Order matters: wrapping needs the measured sizes from SplitRuns, and alignment needs the
      // row positions from WrapRuns.
      this.SplitRuns(this.runs);
      this.WrapRuns(this.runs);
      if (this.format.GetAlignment() != StringAlignment.Near)
        this.AlignHorizontally(this.runs, this.format.GetAlignment() == StringAlignment.Center);
      if (this.format.GetLineAlignment() != StringAlignment.Near)
        this.AlignVertically(this.runs, this.format.GetLineAlignment() == StringAlignment.Center);
      // Baselines are fixed last, so their vertical shifts are not counted by the vertical
      // alignment.
      this.AlignBaselines(this.runs);
      float left = 0.0f;
      float top = 0.0f;
      float right = 0.0f;
      float bottom = 0.0f;
      // The first Text run seeds the box; if there are no Text runs the result is a zero rectangle
      // at the origin.
      bool first = true;
      for (int index = 0; index < this.runs.Count; ++index)
      {
        TextRun run = (TextRun) this.runs[index];
        if (run.GetKind() != LabelStyle.Text)
          continue;
        if (first)
        {
          left = run.Bounds.Left;
          top = run.Bounds.Top;
          right = run.Bounds.Right;
          bottom = run.Bounds.Bottom;
          first = false;
        }
        else
        {
          if ((double) run.Bounds.Left < (double) left)
            left = run.Bounds.Left;
          if ((double) run.Bounds.Top < (double) top)
            top = run.Bounds.Top;
          if ((double) run.Bounds.Right > (double) right)
            right = run.Bounds.Right;
          if ((double) run.Bounds.Bottom > (double) bottom)
            bottom = run.Bounds.Bottom;
        }
      }
      this.laidOut = true;
      return new RectangleF(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Drawing goes through the context stored by ComputeLayout; the argument is only used when
    /// layout has not yet happened.
    /// </summary>
    public void DrawRuns(ShapeContext context)
    {
      if (!this.laidOut)
        this.ComputeLayout(context);
      foreach (TextRun run in this.runs)
      {
        if (run.GetKind() == LabelStyle.Text)
        {
          Font font = run.GetFont();
          // Font metrics are in design units, so each is scaled by font height over em height; for
          // example height 20, em height 2000 and cell ascent 1800 give an ascent of 18.
          float ascent = this.GetFontHeight(font) * (float) font.FontFamily.GetCellAscent(font.Style) / (float) font.FontFamily.GetEmHeight(font.Style);
          float descent = this.GetFontHeight(font) * (float) font.FontFamily.GetCellDescent(font.Style) / (float) font.FontFamily.GetEmHeight(font.Style);
          float lineSpacing = this.GetFontHeight(font) * (float) font.FontFamily.GetLineSpacing(font.Style) / (float) font.FontFamily.GetEmHeight(font.Style);
          // Moves the run left by the font's extra leading, line spacing minus ascent minus
          // descent.
          run.Bounds.X -= lineSpacing - ascent - descent;
          StringFormat format = new StringFormat(StringFormat.GenericTypographic);
          this.context.DrawString(run.GetText(), run.GetFont(), (Brush) new SolidBrush(run.GetColor()), run.Bounds.Location, format);
        }
      }
    }

    private bool HasArea()
    {
      return (double) this.bounds.Width > 0.0 && (double) this.bounds.Height > 0.0;
    }

    /// <summary>
    /// Rebuilds the run list in three passes: split on the first pattern into Text pieces with
    /// LineBreak runs between them, split on the second pattern into Text and Whitespace runs, then
    /// measure every run and apply the scale factors.
    /// </summary>
    private void SplitRuns(ArrayList runs)
    {
      Regex lineBreaks = new Regex(RecordTableEnumerator.Decode("", 16));
      int index = 0;
      while (index < runs.Count)
      {
        TextRun run = (TextRun) runs[index];
        string[] lines = lineBreaks.Split(run.GetText());
        // A run that splits into one piece is left as it is. Otherwise the pieces are inserted
        // before it and the original is removed, and empty pieces produce only their LineBreak.
        if (lines.Length > 1)
        {
          for (int line = 0; line < lines.Length; ++line)
          {
            if (lines[line] != "")
            {
              runs.Insert(index, (object) new TextRun(lines[line], run.GetFont(), run.GetColor(), LabelStyle.Text));
              ++index;
            }
            if (line != lines.Length - 1)
            {
              runs.Insert(index, (object) new TextRun("", run.GetFont(), run.GetColor(), LabelStyle.LineBreak));
              ++index;
            }
          }
          // After the insertions the original run sits at index; removing it leaves index on the
          // next unprocessed run.
          runs.RemoveAt(index);
        }
        else
          ++index;
      }
      Regex spaces = new Regex(RecordTableEnumerator.Decode("", 16));
      for (index = 0; index < runs.Count; ++index)
      {
        TextRun run = (TextRun) runs[index];
        string text = run.GetText();
        // For each match, the text before it becomes a Text run and the match becomes a Whitespace
        // run; text after the last match becomes a final Text run.
        MatchCollection matches = spaces.Matches(text);
        if (matches.Count <= 0)
          continue;
        int start = 0;
        for (int match = 0; match < matches.Count; ++match)
        {
          if (matches[match].Index > start)
          {
            runs.Insert(index, (object) new TextRun(text.Substring(start, matches[match].Index - start), run.GetFont(), run.GetColor(), LabelStyle.Text));
            ++index;
          }
          runs.Insert(index, (object) new TextRun(matches[match].Value, run.GetFont(), run.GetColor(), LabelStyle.Whitespace));
          ++index;
          start = matches[match].Index + matches[match].Value.Length;
          if (match == matches.Count - 1 && start <= text.Length - 1)
          {
            runs.Insert(index, (object) new TextRun(text.Substring(start, text.Length - start), run.GetFont(), run.GetColor(), LabelStyle.Text));
            ++index;
          }
        }
        // The original is removed and index is stepped back so the loop's increment lands on the
        // run that followed it; the inserted pieces before it are not scanned again.
        runs.RemoveAt(index);
        --index;
      }
      for (int item = 0; item < runs.Count; ++item)
      {
        TextRun run = (TextRun) runs[item];
        // LineBreak runs have empty text, so they are measured on a fixed string to get a usable
        // line height.
        SizeF size = run.GetKind() == LabelStyle.LineBreak
          ? this.MeasureText(RecordTableEnumerator.Decode("", 16), run.GetFont())
          : this.MeasureText(run.GetText(), run.GetFont());
        size.Width *= this.scaleX;
        size.Height *= this.scaleY;
        run.Size = size;
      }
    }

    /// <summary>
    /// Grows a prefix one character at a time until its measured width exceeds the given width and
    /// returns the prefix that still fits together with the remaining text; empty input gives two
    /// empty strings and a single character is returned whole.
    /// </summary>
    private string[] SplitText(string text, float width, Font font)
    {
      if (text == null || text.Length < 1)
        return new string[2]{ "", "" };
      string[] parts = new string[2];
      if (text.Length == 1)
        return new string[2]{ text, "" };
      int length = 1;
      while (length <= text.Length)
      {
        string head = text.Substring(0, length);
        if ((double) this.MeasureText(head, font).Width > (double) width)
        {
          parts[0] = text.Substring(0, length - 1);
          parts[1] = text.Substring(length - 2 > 0 ? length - 2 : length - 1);
          break;
        }
        ++length;
      }
      return parts;
    }

    private SizeF MeasureText(string text, Font font)
    {
      // The huge layout size keeps measurement from wrapping, so the result is the width of the
      // text on one line.
      return this.MeasureText(this.context, text, font, new SizeF(2.1474836E+09f, 2.1474836E+09f));
    }

    /// <summary>
    /// Measures text and then trims trailing blank pixels by drawing its right end into a small
    /// bitmap. Empty text gets zero width and the ceiling of the renderer's font height.
    /// </summary>
    private SizeF MeasureText(ShapeContext context, string text, Font font, SizeF layoutSize)
    {
      int fontHeight = (int) Math.Ceiling((double) context.GetRenderer().GetFontHeight(font));
      if (text == null || text.Length == 0)
        return new SizeF(0.0f, (float) fontHeight);
      Regex regex = new Regex(RecordTableEnumerator.Decode("", 10));
      // Text that matches the pattern, or ends with a character that does, is measured by
      // surrounding it with padding and subtracting the padding's own width twice. A result taller
      // than 1.5 lines is returned as measured.
      if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
      {
        SizeF size = context.MeasureString(text, font, new PointF(0.0f, 0.0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
        if ((double) size.Height > (double) ((float) fontHeight * 1.5f))
          return size;
        string padding = RecordTableEnumerator.Decode("", 10);
        SizeF maxSize = new SizeF(2.1474836E+09f, 2.1474836E+09f);
        SizeF paddingSize = this.MeasureText(context, padding, font, maxSize);
        SizeF paddedSize = this.MeasureText(context, padding + text + padding, font, maxSize);
        // If the subtraction is not positive, a fifth of the font height is used so the run still
        // takes some width.
        float width = (double) (paddedSize.Width - 2f * paddingSize.Width) > 0.0
          ? paddedSize.Width - 2f * paddingSize.Width
          : (float) fontHeight / 5f;
        return new SizeF(width, size.Height);
      }
      StringFormat format = new StringFormat(StringFormat.GenericTypographic);
      format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
      SizeF measured = context.MeasureString(text, font, layoutSize, format);
      bool padded = false;
      // Single-line text gets padding appended and the layout width is widened by one font height
      // so the padded text still fits.
      if ((double) measured.Height < (double) ((float) fontHeight * 1.5f))
      {
        text += RecordTableEnumerator.Decode("", 10);
        layoutSize.Width += (float) fontHeight;
        measured = context.MeasureString(text, font, layoutSize, format);
        padded = true;
      }
      int height = (int) Math.Ceiling((double) measured.Height);
      // Sizes under one pixel are returned directly, since they cannot make a bitmap to scan.
      if (height < 1 || (double) measured.Width < 1.0)
        return measured;
      // The probe bitmap covers about a tenth of the width, but at least 10 pixels, enough to hold
      // the right end of the drawn text.
      int probeWidth = (int) ((double) measured.Width * 0.1);
      if (probeWidth < 10)
        probeWidth = 10;
      Bitmap image = new Bitmap(probeWidth, height);
      Graphics graphics = Graphics.FromImage((Image) image);
      float textWidth = (float) (int) Math.Ceiling((double) measured.Width);
      if (padded)
      {
        float paddedWidth = textWidth;
        graphics.Clear(Color.White);
        // The padded text is drawn shifted left so its right edge falls at the bitmap's right
        // edge; each blank column scanned from the right on the middle row takes one pixel off the
        // width.
        graphics.DrawString(text, font, Brushes.Black, (float) probeWidth - paddedWidth, 0.0f, format);
        for (int x = probeWidth - 1; x >= 0; --x)
        {
          --paddedWidth;
          if ((int) image.GetPixel(x, fontHeight / 2).R != (int) byte.MaxValue)
            break;
        }
        // A second padding is appended and scanned the same way. The gap between the two results
        // is used in the estimate: for example 50 and 56 give 50 - (56 - 50) / 2 = 47.
        text += RecordTableEnumerator.Decode("", 10);
        SizeF doubledSize = context.MeasureString(text, font, layoutSize, format);
        float doubledWidth = (float) (int) Math.Ceiling((double) doubledSize.Width);
        graphics.Clear(Color.White);
        graphics.DrawString(text, font, Brushes.Black, (float) probeWidth - doubledWidth, 0.0f, format);
        for (int x = probeWidth - 1; x >= 0; --x)
        {
          --doubledWidth;
          if ((int) image.GetPixel(x, fontHeight / 2).R != (int) byte.MaxValue)
            break;
        }
        textWidth = paddedWidth - (doubledWidth - paddedWidth) / 2f;
      }
      else
      {
        graphics.Clear(Color.White);
        // Without padding, the whole layout box is placed so its right edge meets the bitmap's
        // right edge, and every row of each column is checked.
        RectangleF layoutRectangle = new RectangleF((float) probeWidth - textWidth, 0.0f, textWidth, (float) height);
        graphics.DrawString(text, font, Brushes.Black, layoutRectangle, format);
        for (int x = probeWidth - 1; x >= 0; --x)
        {
          // Each column is counted off, and one is added back when an inked column is found. For
          // example a measured width of 84 with three blank columns at the right gives 81.
          --textWidth;
          int y = 0;
          while (y < height && (int) image.GetPixel(x, y).R == (int) byte.MaxValue)
            ++y;
          if (y < height)
          {
            ++textWidth;
            break;
          }
        }
      }
      image.Dispose();
      graphics.Dispose();
      return new SizeF(textWidth, (float) height);
    }

    /// <summary>
    /// Places runs left to right from the top-left of the bounds, wrapping at the right edge.
    /// rowHeight holds the tallest Text run on the current row and float.MinValue means none yet,
    /// in which case defaultLineHeight or the break's own height advances the row.
    /// </summary>
    private void WrapRuns(ArrayList runs)
    {
      PointF position = this.bounds.Location;
      float rowHeight = float.MinValue;
      for (int index = 0; index < runs.Count; ++index)
      {
        TextRun run = (TextRun) runs[index];
        float remaining = this.bounds.Right - position.X;
        if (run.GetKind() == LabelStyle.LineBreak)
        {
          // A LineBreak takes the full row width and moves the pen to the start of the next row.
          run.Bounds = new RectangleF(this.bounds.X, position.Y, this.bounds.Width, run.Size.Height);
          position.X = this.bounds.X;
          position.Y += rowHeight == float.MinValue ? run.Size.Height : rowHeight;
          rowHeight = float.MinValue;
        }
        else if (run.GetKind() == LabelStyle.Whitespace)
        {
          if ((double) run.Size.Width < (double) remaining)
          {
            run.Bounds.Location = position;
            run.Bounds.Size = run.Size;
            position.X += run.Size.Width;
          }
          else
          {
            // Whitespace that does not fit is cut to the remaining width and ends the row, so it
            // never starts a new row.
            run.Size.Width = remaining;
            run.Bounds.Location = position;
            run.Bounds.Size = run.Size;
            position.X = this.bounds.X;
            position.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
            rowHeight = float.MinValue;
          }
        }
        else if (run.GetKind() == LabelStyle.Text)
        {
          TextRun previous = index > 0 ? (TextRun) runs[index - 1] : null;
          // Text at the start of the list or right after another Text run cannot move to a new row
          // as a whole. It is placed if it fits and otherwise split at the edge.
          if (previous == null || previous.GetKind() != LabelStyle.Whitespace)
          {
            if ((double) run.Size.Width < (double) remaining)
            {
              run.Bounds.Location = position;
              run.Bounds.Size = run.Size;
              if ((double) rowHeight < (double) run.Size.Height)
                rowHeight = run.Size.Height;
              position.X += run.Size.Width;
            }
            else if (run.Size.Width == remaining)
            {
              run.Bounds.Location = position;
              run.Bounds.Size = run.Size;
              if ((double) rowHeight < (double) run.Size.Height)
                rowHeight = run.Size.Height;
              position.X += run.Size.Width;
              position.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
              rowHeight = float.MinValue;
            }
            else
            {
              // The part that fits is inserted as a new run before this one, and this run keeps
              // the rest, measured again. The loop's increment then reaches the rest, which is
              // placed on the next row.
              string[] pieces = this.SplitText(run.GetText(), remaining, run.GetFont());
              TextRun head = new TextRun(pieces[0], run.GetFont(), run.GetColor(), LabelStyle.Text);
              head.Bounds = new RectangleF(position, new SizeF(remaining, run.Size.Height));
              head.Size = head.Bounds.Size;
              runs.Insert(index, (object) head);
              run.SetText(pieces[1]);
              run.Size = this.MeasureText(run.GetText(), run.GetFont());
              if ((double) rowHeight < (double) run.Size.Height)
                rowHeight = run.Size.Height;
              position.X = this.bounds.X;
              position.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
              rowHeight = float.MinValue;
            }
          }
          else if ((double) run.Size.Width > (double) remaining)
          {
            position.X = this.bounds.X;
            position.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
            // The new row starts with this run's height instead of the float.MinValue marker.
            rowHeight = run.Size.Height;
            remaining = this.bounds.Right - position.X;
            if ((double) run.Size.Width < (double) remaining)
            {
              run.Bounds.Location = position;
              run.Bounds.Size = run.Size;
              position.X += run.Size.Width;
            }
            else if (run.Size.Width == remaining)
            {
              run.Bounds.Location = position;
              run.Bounds.Size = run.Size;
              position.X = this.bounds.X;
              position.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
              rowHeight = float.MinValue;
            }
            else
            {
              string[] pieces = this.SplitText(run.GetText(), remaining, run.GetFont());
              TextRun head = new TextRun(pieces[0], run.GetFont(), run.GetColor(), LabelStyle.Text);
              head.Bounds = new RectangleF(position, new SizeF(remaining, run.Size.Height));
              head.Size = head.Bounds.Size;
              runs.Insert(index, (object) head);
              run.SetText(pieces[1]);
              run.Size = this.MeasureText(run.GetText(), run.GetFont());
              if ((double) rowHeight < (double) run.Size.Height)
                rowHeight = run.Size.Height;
              position.X = this.bounds.X;
              position.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
              rowHeight = float.MinValue;
            }
          }
          else
          {
            // Adjacent Text runs with no whitespace between them are measured together so they can
            // move to a new row as one word. The scan stops at the first non-Text run or once the
            // sum passes the remaining width, and end excludes the run that passed it.
            float groupWidth = run.Size.Width;
            int end = index + 1;
            while (end < runs.Count)
            {
              TextRun next = (TextRun) runs[end];
              if (next.GetKind() != LabelStyle.Text)
                break;
              groupWidth += next.Size.Width;
              if ((double) groupWidth > (double) remaining)
                break;
              ++end;
            }
            if ((double) groupWidth < (double) remaining)
            {
              for (; index < end; ++index)
              {
                TextRun part = (TextRun) runs[index];
                part.Bounds.Location = position;
                part.Bounds.Size = part.Size;
                if ((double) rowHeight < (double) part.Size.Height)
                  rowHeight = part.Size.Height;
                position.X += part.Size.Width;
              }
              // The for loop has already moved index past the group, so it is stepped back once
              // for the outer loop's increment.
              --index;
            }
            else if (groupWidth == remaining)
            {
              TextRun last = run;
              for (; index < end; ++index)
              {
                last = (TextRun) runs[index];
                last.Bounds.Location = position;
                last.Bounds.Size = last.Size;
                if ((double) rowHeight < (double) last.Size.Height)
                  rowHeight = last.Size.Height;
                position.X += last.Size.Width;
              }
              --index;
              position.Y += last.Size.Height;
              rowHeight = float.MinValue;
            }
            else
            {
              // Runs in the group are placed one by one until one overflows. Starting mid-row, the
              // pen wraps and that run is handled again on the next iteration. At the start of a
              // row, the run is split across the full bounds width.
              while (index < end)
              {
                TextRun part = (TextRun) runs[index];
                remaining -= part.Size.Width;
                if ((double) remaining < 0.0)
                {
                  if (position.X != this.bounds.X)
                  {
                    position.X = this.bounds.X;
                    position.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
                    rowHeight = float.MinValue;
                    break;
                  }
                  string[] pieces = this.SplitText(part.GetText(), this.bounds.Width, part.GetFont());
                  TextRun head = new TextRun(pieces[0], part.GetFont(), part.GetColor(), LabelStyle.Text);
                  head.Bounds = new RectangleF(position, new SizeF(remaining, part.Size.Height));
                  head.Size = head.Bounds.Size;
                  runs.Insert(index, (object) head);
                  part.SetText(pieces[1]);
                  part.Size = this.MeasureText(part.GetText(), part.GetFont());
                  if ((double) rowHeight < (double) part.Size.Height)
                    rowHeight = part.Size.Height;
                  position.X = this.bounds.X;
                  position.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
                  rowHeight = float.MinValue;
                }
                part.Bounds.Location = position;
                part.Bounds.Size = part.Size;
                if ((double) rowHeight < (double) part.Size.Height)
                  rowHeight = part.Size.Height;
                position.X += part.Size.Width;
                ++index;
              }
              --index;
            }
          }
        }
      }
    }

    /// <summary>
    /// Shifts the Text runs of each row right by the free width (right alignment) or half of it
    /// (centre). A row ends when a run's top lies below the previous run's top, and LineBreak runs
    /// are ignored.
    /// </summary>
    private void AlignHorizontally(ArrayList runs, bool center)
    {
      int lineStart = 0;
      float lineTop = float.MaxValue;
      float lineWidth = 0.0f;
      for (int index = 0; index < runs.Count; ++index)
      {
        TextRun run = (TextRun) runs[index];
        if (run.GetKind() == LabelStyle.LineBreak)
          continue;
        if ((double) run.Bounds.Y > (double) lineTop)
        {
          // Trailing non-Text runs are walked back from the row end and Whitespace widths are
          // taken off, so trailing spaces do not count toward the row width.
          for (int last = index - 1; last > lineStart; --last)
          {
            TextRun trailing = (TextRun) runs[last];
            if (trailing.GetKind() == LabelStyle.Text)
              break;
            if (trailing.GetKind() == LabelStyle.Whitespace)
              lineWidth -= trailing.Size.Width;
          }
          // For example, bounds 200 wide and a row 150 wide give an offset of 25 when centred or
          // 50 otherwise.
          float offset = center ? (this.bounds.Width - lineWidth) / 2f : this.bounds.Width - lineWidth;
          for (int item = lineStart; item < index; ++item)
          {
            TextRun part = (TextRun) runs[item];
            if (part.GetKind() == LabelStyle.Text)
              part.Bounds.X += offset;
          }
          lineWidth = 0.0f;
          lineStart = index;
        }
        lineWidth += run.Size.Width;
        lineTop = run.Bounds.Y;
      }
      // The last row has no following run to end it, so it is handled after the loop.
      for (int last = runs.Count - 1; last > lineStart; --last)
      {
        TextRun trailing = (TextRun) runs[last];
        if (trailing.GetKind() == LabelStyle.Text)
          break;
        if (trailing.GetKind() == LabelStyle.Whitespace)
          lineWidth -= trailing.Size.Width;
      }
      float lastOffset = center ? (this.bounds.Width - lineWidth) / 2f : this.bounds.Width - lineWidth;
      for (int item = lineStart; item < runs.Count; ++item)
      {
        TextRun part = (TextRun) runs[item];
        if (part.GetKind() == LabelStyle.Text)
          part.Bounds.X += lastOffset;
      }
    }

    /// <summary>
    /// Within each row of Text runs with mixed heights, moves every run except the tallest down by
    /// the tallest font's ascent minus its own ascent minus the tallest font's extra leading, times
    /// scaleY. Rows whose runs all share one height are left unchanged.
    /// </summary>
    private void AlignBaselines(ArrayList runs)
    {
      int lineStart = 0;
      float minHeight = float.MaxValue;
      float maxHeight = float.MinValue;
      float lineTop = float.MaxValue;
      TextRun tallest = null;
      for (int index = 0; index < runs.Count; ++index)
      {
        TextRun run = (TextRun) runs[index];
        if (run.GetKind() != LabelStyle.Text)
          continue;
        if ((double) run.Bounds.Y > (double) lineTop)
        {
          // Equal minimum and maximum heights mean a uniform row, so it needs no shift.
          if (minHeight != maxHeight)
          {
            Font font = tallest.GetFont();
            float ascent = this.GetFontHeight(font) * (float) font.FontFamily.GetCellAscent(font.Style) / (float) font.FontFamily.GetEmHeight(font.Style);
            float descent = this.GetFontHeight(font) * (float) font.FontFamily.GetCellDescent(font.Style) / (float) font.FontFamily.GetEmHeight(font.Style);
            float lineSpacing = this.GetFontHeight(font) * (float) font.FontFamily.GetLineSpacing(font.Style) / (float) font.FontFamily.GetEmHeight(font.Style);
            float gap = lineSpacing - ascent - descent;
            for (int item = lineStart; item < index; ++item)
            {
              TextRun part = (TextRun) runs[item];
              if (part.GetKind() != LabelStyle.Text || (object) part == (object) tallest)
                continue;
              Font partFont = part.GetFont();
              float partAscent = this.GetFontHeight(partFont) * (float) partFont.FontFamily.GetCellAscent(partFont.Style) / (float) partFont.FontFamily.GetEmHeight(partFont.Style);
              part.Bounds.Y += (ascent - partAscent - gap) * this.scaleY;
            }
          }
          lineStart = index;
          minHeight = float.MaxValue;
          maxHeight = float.MinValue;
        }
        lineTop = run.Bounds.Y;
        if ((double) run.Size.Height < (double) minHeight)
          minHeight = run.Size.Height;
        // maxHeight is reset for each row, so the first run of a row always replaces tallest from
        // the previous row.
        if ((double) run.Size.Height > (double) maxHeight)
        {
          maxHeight = run.Size.Height;
          tallest = run;
        }
      }
      // No Text runs, or a uniform last row, leaves the final row as it is.
      if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || tallest == null)
        return;
      Font lastFont = tallest.GetFont();
      float lastAscent = this.GetFontHeight(lastFont) * (float) lastFont.FontFamily.GetCellAscent(lastFont.Style) / (float) lastFont.FontFamily.GetEmHeight(lastFont.Style);
      float lastDescent = this.GetFontHeight(lastFont) * (float) lastFont.FontFamily.GetCellDescent(lastFont.Style) / (float) lastFont.FontFamily.GetEmHeight(lastFont.Style);
      float lastLineSpacing = this.GetFontHeight(lastFont) * (float) lastFont.FontFamily.GetLineSpacing(lastFont.Style) / (float) lastFont.FontFamily.GetEmHeight(lastFont.Style);
      float lastGap = lastLineSpacing - lastAscent - lastDescent;
      for (int item = lineStart; item < runs.Count; ++item)
      {
        TextRun part = (TextRun) runs[item];
        if (part.GetKind() != LabelStyle.Text || (object) part == (object) tallest)
          continue;
        Font partFont = part.GetFont();
        float partAscent = this.GetFontHeight(partFont) * (float) partFont.FontFamily.GetCellAscent(partFont.Style) / (float) partFont.FontFamily.GetEmHeight(partFont.Style);
        part.Bounds.Y += (lastAscent - partAscent - lastGap) * this.scaleY;
      }
    }

    /// <summary>
    /// Adds up the row heights from the last run to the first, then moves all Text runs down by the
    /// free height (bottom alignment) or half of it (centre).
    /// </summary>
    private void AlignVertically(ArrayList runs, bool center)
    {
      float rowHeight = float.MinValue;
      float rowTop = float.MinValue;
      float totalHeight = 0.0f;
      for (int index = runs.Count - 1; index >= 0; --index)
      {
        TextRun run = (TextRun) runs[index];
        if (run.GetKind() == LabelStyle.LineBreak)
        {
          // A LineBreak adds the height of the row after it, or defaultLineHeight when no Text run
          // follows it (an empty line). A break that is the last run adds nothing.
          if (index < runs.Count - 1)
          {
            if (((TextRun) runs[index + 1]).GetKind() != LabelStyle.Text)
              totalHeight += this.defaultLineHeight;
            else
              totalHeight += rowHeight;
          }
          rowHeight = float.MinValue;
          rowTop = float.MinValue;
        }
        else if (run.GetKind() == LabelStyle.Text)
        {
          // Walking backwards, a Text run above the current row's top starts an earlier wrapped
          // row, so the finished row's height is added.
          if ((double) run.Bounds.Y < (double) rowTop)
          {
            totalHeight += rowHeight;
            rowHeight = float.MinValue;
          }
          rowTop = run.Bounds.Y;
          if ((double) run.Size.Height > (double) rowHeight)
            rowHeight = run.Size.Height;
        }
      }
      // The first row has no break before it, so its height is added here.
      if (rowHeight != float.MinValue)
        totalHeight += rowHeight;
      float offset = center ? (this.bounds.Height - totalHeight) / 2f : this.bounds.Height - totalHeight;
      for (int index = runs.Count - 1; index >= 0; --index)
      {
        TextRun run = (TextRun) runs[index];
        if (run.GetKind() == LabelStyle.Text)
          run.Bounds.Y += offset;
      }
    }

    /// <summary>
    /// Rounds the renderer's font height up to whole pixels, matching the height used by
    /// MeasureText.
    /// </summary>
    private float GetFontHeight(Font font)
    {
      return (float) (int) Math.Ceiling((double) this.context.GetRenderer().GetFontHeight(font));
    }
}
