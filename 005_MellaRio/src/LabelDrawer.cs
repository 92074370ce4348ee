/*
 * Lays out a list of styled text runs inside a rectangle and draws them. The constructor takes the
 * runs, the default font, the wrap flag and the scale factors from a style object. RenderRuns then
 * runs a fixed pipeline over the same ArrayList: split and measure the runs, flow them into rows,
 * shift them for horizontal and vertical alignment, line up baselines, and draw each Text run at
 * its computed Bounds. Every pass changes the runs in place, and each later pass reads the Size
 * and Bounds written by the earlier ones, so the order of calls matters. The context field is set
 * at the start of RenderRuns, and Measure and GetFontPixelSize depend on it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal class LabelDrawer
{
  /// <summary>
  /// Assigned at the start of RenderRuns. Measure and GetFontPixelSize dereference it, so no layout
  /// helper may run before RenderRuns has set it.
  /// </summary>
  private RenderContext context;
  private RectangleF textRect;
  private TextLayoutSettings settings;
  private Font defaultFont = (Font) null;
  /// <summary>
  /// Set in RenderRuns from the default font's measured height times verticalScale. A row that has
  /// taken no measured height yet (rowHeight still float.MinValue) advances by this amount.
  /// </summary>
  private float defaultLineHeight;
  /// <summary>
  /// Both scale factors multiply the measured sizes in SplitRuns and the baseline shifts in
  /// AlignBaselines. The three-argument constructor passes 1 for each.
  /// </summary>
  private float horizontalScale;
  private float verticalScale;
  /// <summary>
  /// Holds TextRun3 objects. SplitRuns and LayoutRuns insert and remove entries in this list during
  /// rendering.
  /// </summary>
  private ArrayList runs;
  /// <summary>
  /// When false, LayoutRuns places each run directly after the previous one, and only LineBreak
  /// runs start a new row.
  /// </summary>
  internal bool WrapText = true;
  internal FlowDirection HorizontalFlow;
  internal FlowDirection VerticalFlow;

  /// <summary>
  /// Same as the full constructor with both scale factors set to 1.
  /// </summary>
  public LabelDrawer(RectangleF rcText, TextLayoutSettings tro, ShapeStyle3 formatEx)
    : this(rcText, tro, formatEx, 1f, 1f)
  {
  }

  public LabelDrawer(
    RectangleF rcText,
    TextLayoutSettings tro,
    ShapeStyle3 formatEx,
    float horizontalScale,
    float verticalScale)
  {
    this.textRect = rcText;
    this.settings = tro;
    this.runs = formatEx.GetRuns();
    this.defaultFont = formatEx.GetFont();
    this.WrapText = formatEx.IsWrapText;
    this.VerticalFlow = formatEx.VerticalFlow;
    this.HorizontalFlow = formatEx.HorizontalFlow;
    this.horizontalScale = horizontalScale;
    this.verticalScale = verticalScale;
  }

  /// <summary>
  /// Draws with the clip region applied.
  /// </summary>
  public void Render(RenderContext g) => this.RenderRuns(g, true);

  /// <summary>
  /// The vertical pass depends on LineAlignment: Near skips it, Far calls AlignVertically(false) to
  /// push text to the bottom, and any other value centers it. The horizontal pass depends on
  /// Alignment in the same way: Near skips it, Center centers, and anything else right-aligns.
  /// Every combination does layout first and the baseline pass last.
  /// </summary>
  public void RenderRuns(RenderContext g, bool clip)
  {
    this.context = g;
    // The height of the string that RecordTableEnumerator.b returns for key 12, in the default
    // font, gives the fallback row height.
    SizeF sizeF = this.context.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", (short) 12), this.defaultFont);
    this.defaultLineHeight = sizeF.Height * this.verticalScale;
    // An empty rectangle or a null or empty run list returns before any clip is set or anything is
    // drawn.
    if (!this.HasArea())
      return;
    if (this.runs == null)
      return;
    if (this.runs.Count <= 0)
      return;
    // Must come before LayoutRuns, because the layout reads the run.Size values that SplitRuns
    // assigns.
    this.SplitRuns(this.runs);
    if (this.settings.LineAlignment == StringAlignment.Near)
    {
      if (this.settings.Alignment == StringAlignment.Near)
      {
        this.LayoutRuns(this.runs);
        this.AlignBaselines(this.runs);
      }
      else if (this.settings.Alignment == StringAlignment.Center)
      {
        this.LayoutRuns(this.runs);
        this.AlignHorizontally(this.runs, true);
        this.AlignBaselines(this.runs);
      }
      else
      {
        this.LayoutRuns(this.runs);
        this.AlignHorizontally(this.runs, false);
        this.AlignBaselines(this.runs);
      }
    }
    else if (this.settings.LineAlignment == StringAlignment.Far)
    {
      if (this.settings.Alignment == StringAlignment.Near)
      {
        this.LayoutRuns(this.runs);
        this.AlignVertically(this.runs, false);
        this.AlignBaselines(this.runs);
      }
      else if (this.settings.Alignment == StringAlignment.Center)
      {
        this.LayoutRuns(this.runs);
        this.AlignHorizontally(this.runs, true);
        this.AlignVertically(this.runs, false);
        this.AlignBaselines(this.runs);
      }
      else
      {
        this.LayoutRuns(this.runs);
        this.AlignHorizontally(this.runs, false);
        this.AlignVertically(this.runs, false);
        this.AlignBaselines(this.runs);
      }
    }
    else if (this.settings.Alignment == StringAlignment.Near)
    {
      this.LayoutRuns(this.runs);
      this.AlignVertically(this.runs, true);
      this.AlignBaselines(this.runs);
    }
    else if (this.settings.Alignment == StringAlignment.Center)
    {
      this.LayoutRuns(this.runs);
      this.AlignHorizontally(this.runs, true);
      this.AlignVertically(this.runs, true);
      this.AlignBaselines(this.runs);
    }
    else
    {
      this.LayoutRuns(this.runs);
      this.AlignHorizontally(this.runs, false);
      this.AlignVertically(this.runs, true);
      this.AlignBaselines(this.runs);
    }
    // The clip rectangle is the text rectangle moved 4 units left, with the same size.
    RectangleF rectangleF = new RectangleF(this.textRect.X - 4f, this.textRect.Y, this.textRect.Width, this.textRect.Height);
    if (clip)
      this.context.SetClip(rectangleF);
    // Only Text runs are drawn. Whitespace and LineBreak runs just take up space in the layout.
    foreach (TextRun3 run in this.runs)
    {
      if (run.Kind != RunKind2.Text)
        continue;
      Font runFont = run.GetFont();
      int size = this.GetFontPixelSize(runFont);
      // Each font metric is converted from design units to pixels as size * metric / emHeight. For
      // example, size 16 with ascent 1800 and em height 2048 gives about 14.06.
      float ascent = size * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
      float descent = size * runFont.FontFamily.GetCellDescent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
      float lineSpacing = size * runFont.FontFamily.GetLineSpacing(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
      // Moves the run's X left by the font's leading in pixels, which is the line spacing minus
      // the ascent and the descent.
      run.Bounds.X -= lineSpacing - ascent - descent;
      // Based on GenericTypographic, so the string is drawn without the padding that the default
      // format adds.
      StringFormat format = new StringFormat(StringFormat.GenericTypographic);
      this.context.DrawString(run.GetText(), run.GetFont(), (Brush) new SolidBrush(run.GetColor()), run.Bounds.Location, format);
    }
    this.context.ResetClip();
  }

  private bool HasArea()
  {
    // True only when both width and height are positive.
    return !((double) this.textRect.Height <= 0.0) && !((double) this.textRect.Width <= 0.0);
  }

  /// <summary>
  /// Runs three passes over the list. The first splits run text at matches of the key-13 pattern
  /// and puts LineBreak runs between the pieces. The second splits text at matches again, turning
  /// each match into Whitespace runs and the text around them into Text runs. The third sets Size
  /// on every run.
  /// </summary>
  private void SplitRuns(ArrayList rts)
  {
    // For example, a text with two separators yields three parts. Empty parts are skipped, but a
    // LineBreak still follows every part except the last, so neighbouring separators give
    // consecutive breaks.
    Regex regex1 = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", (short) 13));
    for (int index = 0; index < rts.Count; index++)
    {
      TextRun3 run = (TextRun3) rts[index];
      string[] parts = regex1.Split(run.GetText());
      if (parts.Length <= 1)
        continue;
      for (int part = 0; part < parts.Length; part++)
      {
        if (parts[part] != "")
        {
          TextRun3 textRun = new TextRun3(parts[part], run.GetFont(), run.GetColor(), RunKind2.Text);
          textRun.LineHeight = run.LineHeight;
          // New runs go in before the original, and index moves past each one, so the original
          // always sits at rts[index].
          rts.Insert(index, (object) textRun);
          index++;
        }
        if (part != parts.Length - 1)
        {
          TextRun3 breakRun = new TextRun3("", run.GetFont(), run.GetColor(), RunKind2.LineBreak);
          breakRun.LineHeight = run.LineHeight;
          rts.Insert(index, (object) breakRun);
          index++;
        }
      }
      // Removes the original run. The decrement together with the loop's increment resumes at the
      // next run that has not been processed, and the inserted pieces are not examined again.
      rts.RemoveAt(index);
      index--;
    }

    // Each match becomes a Whitespace run. The text before a match and the text after the last
    // match become Text runs that copy the font, color and LineHeight.
    Regex regex2 = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", (short) 13));
    for (int index = 0; index < rts.Count; index++)
    {
      TextRun3 run = (TextRun3) rts[index];
      MatchCollection matches = regex2.Matches(run.GetText());
      if (matches.Count <= 0)
        continue;
      int start = 0;
      for (int matchIndex = 0; matchIndex < matches.Count; matchIndex++)
      {
        Match match = matches[matchIndex];
        if (match.Index > start)
        {
          TextRun3 textRun = new TextRun3(run.GetText().Substring(start, match.Index - start), run.GetFont(), run.GetColor(), RunKind2.Text);
          textRun.LineHeight = run.LineHeight;
          rts.Insert(index, (object) textRun);
          index++;
        }
        TextRun3 spaceRun = new TextRun3(match.Value, run.GetFont(), run.GetColor(), RunKind2.Whitespace);
        spaceRun.LineHeight = run.LineHeight;
        // A match whose text contains the key-13 string is split into one-character Whitespace
        // runs instead of being inserted whole.
        if (spaceRun.GetText().Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", (short) 13)))
        {
          for (int ch = 0; ch < spaceRun.GetText().Length; ch++)
          {
            rts.Insert(index, (object) new TextRun3(Convert.ToString(spaceRun.GetText()[ch]), run.GetFont(), run.GetColor(), RunKind2.Whitespace));
            index++;
          }
        }
        else
        {
          rts.Insert(index, (object) spaceRun);
          index++;
        }
        start = match.Index + match.Value.Length;
        // The tail is added only after the last match, and only when characters remain after it.
        if (matchIndex == matches.Count - 1 && start <= run.GetText().Length - 1)
        {
          TextRun3 tailRun = new TextRun3(run.GetText().Substring(start, run.GetText().Length - start), run.GetFont(), run.GetColor(), RunKind2.Text);
          tailRun.LineHeight = run.LineHeight;
          rts.Insert(index, (object) tailRun);
          index++;
        }
      }
      rts.RemoveAt(index);
      index--;
    }

    // LineBreak runs, and Whitespace runs whose text differs from the key-13 string, take their
    // height from that string's scaled measurement. Whitespace runs take their width from their
    // own text.
    for (int index = 0; index < rts.Count; index++)
    {
      TextRun3 rt = (TextRun3) rts[index];
      if (rt.Kind == RunKind2.LineBreak || (rt.Kind == RunKind2.Whitespace && rt.GetText() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", (short) 13)))
      {
        SizeF size = this.Measure(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", (short) 13), rt.GetFont());
        size.Width *= this.horizontalScale;
        size.Height *= this.verticalScale;
        if (rt.Kind == RunKind2.Whitespace)
          size.Width = this.Measure(rt.GetText(), rt.GetFont()).Width * this.horizontalScale;
        rt.Size = size;
      }
      else if (rt.Kind == RunKind2.Whitespace)
      {
        string lineText = "";
        // Walks back and joins the earlier runs' text until it reaches a LineBreak or an earlier
        // run equal to the key-13 string.
        for (int previous = index - 1; previous >= 0; previous--)
        {
          TextRun3 before = (TextRun3) rts[previous];
          if (before.GetText() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", (short) 13) || before.Kind == RunKind2.LineBreak)
            break;
          lineText += before.GetText();
        }
        SizeF size = this.Measure(lineText, rt.GetFont());
        size.Width *= this.horizontalScale;
        size.Width = 96f - size.Width % 96f;
        size.Height *= this.verticalScale;
        rt.Size = size;
      }
      else
      {
        SizeF size = this.Measure(rt.GetText(), rt.GetFont());
        size.Width *= this.horizontalScale;
        size.Height *= this.verticalScale;
        rt.Size = size;
      }
    }
  }

  /// <summary>
  /// Returns a two-element array of head and tail, where head is the longest prefix whose measured
  /// width does not exceed width. The prefix grows one character at a time and is measured on each
  /// step.
  /// </summary>
  private string[] SplitAtWidth(string s, float width, System.Drawing.Font font)
  {
    // Null or empty input gives two empty strings. A single character is always returned as the
    // head, even if it is wider than width.
    if (s == null || s.Length < 1)
      return new string[2] { "", "" };
    string[] strArray = new string[2];
    if (s.Length == 1)
      return new string[2] { s, "" };
    for (int index = 1; index <= s.Length; index++)
    {
      // If the very first character is already too wide, the head is empty and the tail is the
      // whole string.
      if ((double) this.Measure(s.Substring(0, index), font).Width > (double) width)
      {
        strArray[0] = s.Substring(0, index - 1);
        // The tail length is s.Length minus the head length, so head plus tail always equals s.
        strArray[1] = s.Substring(index - 1, s.Length - strArray[0].Length);
        return strArray;
      }
    }
    // The whole string fits, so the tail is empty.
    return new string[2] { s, "" };
  }

  private SizeF Measure(string str, Font font)
  {
    // The maximum int size acts as an unbounded box, so the result is the natural single-block
    // size of the text. It needs context to be set.
    return ShapeGeometry2.WrapText(this.context, str, font, new SizeF(2147483647f, 2147483647f));
  }

  /// <summary>
  /// A pen point moves from the rectangle's top-left corner and gives each run its Bounds.
  /// rowHeight tracks the tallest run on the current row, and float.MinValue means none yet. Each
  /// move to a new row resets X to the left edge and advances Y by rowHeight, or by
  /// defaultLineHeight when the row is empty.
  /// </summary>
  private void LayoutRuns(ArrayList rts)
  {
    PointF point = this.textRect.Location;
    float rowHeight = float.MinValue;
    for (int index = 0; index < rts.Count; index++)
    {
      TextRun3 run = (TextRun3) rts[index];
      float available = this.textRect.Right - point.X;
      if (run.Kind == RunKind2.LineBreak)
      {
        // A break spans the full width and starts a new row. Execution then falls through, and
        // with wrapping on, the Kind check further down skips it.
        run.Bounds = new RectangleF(this.textRect.X, point.Y, this.textRect.Width, run.Size.Height);
        point.X = this.textRect.X;
        point.Y += rowHeight == float.MinValue ? run.Size.Height : rowHeight;
        rowHeight = float.MinValue;
      }
      if (!this.WrapText)
      {
        run.Bounds.Location = point;
        run.Bounds.Size = run.Size;
        point.X += run.Size.Width;
        continue;
      }
      // Whitespace that fits advances the pen. Otherwise it is cut to the remaining width and
      // forces a new row.
      if (run.Kind == RunKind2.Whitespace)
      {
        if (run.Size.Width < available)
        {
          run.Bounds.Location = point;
          run.Bounds.Size = run.Size;
          point.X += run.Size.Width;
          if (rowHeight < run.Size.Height)
            rowHeight = run.Size.Height;
        }
        else
        {
          run.Size.Width = available;
          run.Bounds.Location = point;
          run.Bounds.Size = run.Size;
          point.X = this.textRect.X;
          point.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
          rowHeight = float.MinValue;
        }
        continue;
      }
      if (run.Kind != RunKind2.Text)
        continue;
      TextRun3 previous = null;
      TextRun3 next = null;
      if (index > 0)
        previous = (TextRun3) rts[index - 1];
      if (index + 1 < rts.Count)
        next = (TextRun3) rts[index + 1];
      // A Text run after Whitespace starts a word. Following Text runs are added to the word's
      // width until a non-Text run, a run starting with a CJK ideograph, or an overflow. This way
      // a word made of several style runs moves to a new row as a unit.
      if (previous != null && previous.Kind == RunKind2.Whitespace)
      {
        if (run.Size.Width <= available)
        {
          float wordWidth = run.Size.Width;
          int end = index + 1;
          while (end < rts.Count && next.Kind == RunKind2.Text)
          {
            next = (TextRun3) rts[end];
            if (next.Kind != RunKind2.Text || this.StartsWithCjk(next.GetText()))
              break;
            wordWidth += next.Size.Width;
            if (wordWidth > available)
              break;
            end++;
          }
          // The whole word fits, so runs index through end-1 are placed. The final decrement
          // offsets the for loop's increment.
          if (wordWidth < available)
          {
            while (index < end)
            {
              next = (TextRun3) rts[index];
              next.Bounds.Location = point;
              next.Bounds.Size = next.Size;
              if (rowHeight < next.Size.Height)
                rowHeight = next.Size.Height;
              point.X += next.Size.Width;
              index++;
            }
            index--;
          }
          else if (wordWidth == available)
          {
            while (index < end)
            {
              next = (TextRun3) rts[index];
              next.Bounds.Location = point;
              next.Bounds.Size = next.Size;
              if (rowHeight < next.Size.Height)
                rowHeight = next.Size.Height;
              point.X += next.Size.Width;
              index++;
            }
            index--;
            point.Y += next.Size.Height;
            rowHeight = float.MinValue;
          }
          else if (point.X != this.textRect.X)
          {
            point.X = this.textRect.X;
            point.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
            rowHeight = float.MinValue;
            index--;
          }
          else
          {
            while (index < end)
            {
              next = (TextRun3) rts[index];
              available -= next.Size.Width;
              if (available < 0f)
              {
                if (point.X != this.textRect.X)
                {
                  point.X = this.textRect.X;
                  point.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
                  rowHeight = float.MinValue;
                  break;
                }
                string[] strArray = this.SplitAtWidth(next.GetText(), this.textRect.Width, next.GetFont());
                TextRun3 headRun = new TextRun3(strArray[0], next.GetFont(), next.GetColor(), RunKind2.Text);
                headRun.Bounds = new RectangleF(point, new SizeF(available, next.Size.Height));
                headRun.Size = headRun.Bounds.Size;
                rts.Insert(index, (object) headRun);
                next.SetText(strArray[1]);
                next.Size = this.Measure(next.GetText(), next.GetFont());
                if (rowHeight < next.Size.Height)
                  rowHeight = next.Size.Height;
                point.X = this.textRect.X;
                point.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
                rowHeight = float.MinValue;
              }
              next.Bounds.Location = point;
              next.Bounds.Size = next.Size;
              if (rowHeight < next.Size.Height)
                rowHeight = next.Size.Height;
              point.X += next.Size.Width;
              index++;
            }
          }
        }
        else
        {
          // The run is wider than the remaining space, so it moves to a new row, and that row's
          // height starts at the run's height.
          point.X = this.textRect.X;
          point.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
          rowHeight = run.Size.Height;
          available = this.textRect.Right - point.X;
          if (run.Size.Width < available)
          {
            run.Bounds.Location = point;
            run.Bounds.Size = run.Size;
            point.X += run.Size.Width;
          }
          else
          {
            run.Bounds.Location = point;
            run.Bounds.Size = run.Size;
            point.X = this.textRect.X;
            point.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
            rowHeight = float.MinValue;
          }
        }
      }
      else if (run.Size.Width < available)
      {
        run.Bounds.Location = point;
        // A LineHeight above -1 fixes the row height at 1.5 times its value and caps the run
        // height to it. For example, LineHeight 10 gives a row of 15, and a run 18 high is cut to
        // 15.
        if (run.LineHeight > -1f)
        {
          rowHeight = run.LineHeight * 1.5f;
          if (rowHeight < run.Size.Height)
            run.Size.Height = rowHeight;
        }
        else if (rowHeight < run.Size.Height)
          rowHeight = run.Size.Height;
        run.Bounds.Size = run.Size;
        if (next == null)
        {
          point.X += run.Size.Width;
        }
        else if (next.GetText().Length > 0)
        {
          SizeF size = this.Measure(next.GetText().Substring(0, 1), run.GetFont());
          if (point.X + size.Width + run.Size.Width < this.textRect.Right)
          {
            point.X += run.Size.Width;
          }
          else
          {
            point.X = this.textRect.X;
            point.Y += run.Size.Height;
          }
        }
      }
      else if (run.Size.Width == available)
      {
        run.Bounds.Location = point;
        run.Bounds.Size = run.Size;
        if (rowHeight < run.Size.Height)
          rowHeight = run.Size.Height;
        point.X += run.Size.Width;
        point.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
        rowHeight = float.MinValue;
      }
      else
      {
        // The run is wider than the rest of the row. The head that fits is inserted at index, with
        // a width equal to the remaining space. The original keeps the tail and is measured again,
        // and the loop's increment lands on it, so it is laid out next.
        string[] strArray = this.SplitAtWidth(run.GetText(), available, run.GetFont());
        TextRun3 headRun = new TextRun3(strArray[0], run.GetFont(), run.GetColor(), RunKind2.Text);
        headRun.Bounds = new RectangleF(point, new SizeF(available, run.Size.Height));
        headRun.Size = headRun.Bounds.Size;
        headRun.LineHeight = run.LineHeight;
        rts.Insert(index, (object) headRun);
        run.SetText(strArray[1]);
        run.Size = this.Measure(run.GetText(), run.GetFont());
        if (run.LineHeight > -1f)
        {
          rowHeight = run.LineHeight * 1.5f;
          if (rowHeight < run.Size.Height)
            run.Size.Height = rowHeight;
        }
        else if (rowHeight < run.Size.Height)
          rowHeight = run.Size.Height;
        point.X = this.textRect.X;
        point.Y += rowHeight == float.MinValue ? this.defaultLineHeight : rowHeight;
        rowHeight = float.MinValue;
      }
    }
  }

  /// <summary>
  /// Groups runs into rows wherever Bounds.Y increases, then shifts each row's Text runs by the
  /// free width. Trailing Whitespace is left out of the row's width. For example, rectangle width
  /// 200 and row width 120 give a shift of 40 when centering and 80 when right-aligning.
  /// </summary>
  private void AlignHorizontally(ArrayList rts, bool center)
  {
    int start = 0;
    float lineY = float.MaxValue;
    float lineWidth = 0.0f;
    for (int index = 0; index < rts.Count; index++)
    {
      TextRun3 rt1 = (TextRun3) rts[index];
      if (rt1.Kind == RunKind2.LineBreak)
        continue;
      // lineY starts at float.MaxValue, so the first run never closes a row.
      if (rt1.Bounds.Y > lineY)
      {
        // Removes trailing Whitespace widths, stopping at the last Text run. The run at start
        // itself is never examined.
        for (int last = index - 1; last > start; last--)
        {
          TextRun3 trailing = (TextRun3) rts[last];
          if (trailing.Kind == RunKind2.Text)
            break;
          if (trailing.Kind == RunKind2.Whitespace)
            lineWidth -= trailing.Size.Width;
        }
        float offset = center ? (this.textRect.Width - lineWidth) / 2f : this.textRect.Width - lineWidth;
        for (int shifted = start; shifted < index; shifted++)
        {
          TextRun3 rt2 = (TextRun3) rts[shifted];
          if (rt2.Kind == RunKind2.Text)
            rt2.Bounds.X += offset;
        }
        lineWidth = 0.0f;
        start = index;
      }
      lineWidth += rt1.Size.Width;
      lineY = rt1.Bounds.Y;
    }
    // The last row has no following run to close it, so it is aligned here after the loop.
    for (int last = rts.Count - 1; last > start; last--)
    {
      TextRun3 trailing = (TextRun3) rts[last];
      if (trailing.Kind == RunKind2.Text)
        break;
      if (trailing.Kind == RunKind2.Whitespace)
        lineWidth -= trailing.Size.Width;
    }
    float x = center ? (this.textRect.Width - lineWidth) / 2f : this.textRect.Width - lineWidth;
    for (int shifted = start; shifted < rts.Count; shifted++)
    {
      TextRun3 rt3 = (TextRun3) rts[shifted];
      if (rt3.Kind == RunKind2.Text)
        rt3.Bounds.X += x;
    }
  }

  /// <summary>
  /// Within each row of Text runs, if the heights differ, every other run moves down by (tallest
  /// ascent - own ascent - tallest leading) * verticalScale, all in pixels. For example, a tallest
  /// ascent of 20, a leading of 2 and an own ascent of 12 move the run 6 units at scale 1. Rows
  /// where all heights are equal are left as they are.
  /// </summary>
  private void AlignBaselines(ArrayList rts)
  {
    int lineStart = 0;
    float minHeight = float.MaxValue;
    float maxHeight = float.MinValue;
    float lineY = float.MaxValue;
    TextRun3 tallest = null;
    for (int index = 0; index < rts.Count; index++)
    {
      TextRun3 rt1 = (TextRun3) rts[index];
      if (rt1.Kind != RunKind2.Text)
        continue;
      if (rt1.Bounds.Y > lineY)
      {
        if (minHeight != maxHeight)
        {
          Font font1 = tallest.GetFont();
          float size1 = this.GetFontPixelSize(font1);
          float ascent1 = size1 * font1.FontFamily.GetCellAscent(font1.Style) / font1.FontFamily.GetEmHeight(font1.Style);
          float descent1 = size1 * font1.FontFamily.GetCellDescent(font1.Style) / font1.FontFamily.GetEmHeight(font1.Style);
          float spacing1 = size1 * font1.FontFamily.GetLineSpacing(font1.Style) / font1.FontFamily.GetEmHeight(font1.Style);
          float leading1 = spacing1 - ascent1 - descent1;
          for (int other = lineStart; other < index; other++)
          {
            TextRun3 rt2 = (TextRun3) rts[other];
            if (rt2.Kind != RunKind2.Text || object.ReferenceEquals(rt2, tallest))
              continue;
            Font font2 = rt2.GetFont();
            float size2 = this.GetFontPixelSize(font2);
            float ascent2 = size2 * font2.FontFamily.GetCellAscent(font2.Style) / font2.FontFamily.GetEmHeight(font2.Style);
            rt2.Bounds.Y += (ascent1 - ascent2 - leading1) * this.verticalScale;
          }
        }
        lineStart = index;
        minHeight = float.MaxValue;
        maxHeight = float.MinValue;
      }
      lineY = rt1.Bounds.Y;
      if (rt1.Size.Height < minHeight)
        minHeight = rt1.Size.Height;
      // The strict comparison keeps the first of several equally tall runs as the reference.
      if (rt1.Size.Height > maxHeight)
      {
        maxHeight = rt1.Size.Height;
        tallest = rt1;
      }
    }
    // Handles the last row. It returns when there were no Text runs or when that row's heights are
    // all equal.
    if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || tallest == null)
      return;
    Font font3 = tallest.GetFont();
    float size3 = this.GetFontPixelSize(font3);
    float ascent3 = size3 * font3.FontFamily.GetCellAscent(font3.Style) / font3.FontFamily.GetEmHeight(font3.Style);
    float descent3 = size3 * font3.FontFamily.GetCellDescent(font3.Style) / font3.FontFamily.GetEmHeight(font3.Style);
    float spacing3 = size3 * font3.FontFamily.GetLineSpacing(font3.Style) / font3.FontFamily.GetEmHeight(font3.Style);
    float leading3 = spacing3 - ascent3 - descent3;
    for (int other = lineStart; other < rts.Count; other++)
    {
      TextRun3 rt3 = (TextRun3) rts[other];
      if (rt3.Kind != RunKind2.Text || object.ReferenceEquals(rt3, tallest))
        continue;
      Font font4 = rt3.GetFont();
      float size4 = this.GetFontPixelSize(font4);
      float ascent4 = size4 * font4.FontFamily.GetCellAscent(font4.Style) / font4.FontFamily.GetEmHeight(font4.Style);
      rt3.Bounds.Y += (ascent3 - ascent4 - leading3) * this.verticalScale;
    }
  }

  /// <summary>
  /// Walks backwards and adds up the row heights: each row of Text contributes its tallest run. A
  /// LineBreak followed by a run that is not Text adds defaultLineHeight for an empty row. Text
  /// runs then shift by the free height, for example by 20 when centering and 40 at the bottom for
  /// a height of 100 and text of 60. A negative shift moves the text up.
  /// </summary>
  private void AlignVertically(ArrayList rts, bool center)
  {
    float lineHeight = float.MinValue;
    float lineY = float.MinValue;
    float totalHeight = 0.0f;
    for (int index = rts.Count - 1; index >= 0; index--)
    {
      TextRun3 rt = (TextRun3) rts[index];
      if (rt.Kind == RunKind2.LineBreak)
      {
        if (index < rts.Count - 1)
        {
          if (((TextRun3) rts[index + 1]).Kind != RunKind2.Text)
            totalHeight += this.defaultLineHeight;
          else
            totalHeight += lineHeight;
        }
        lineHeight = float.MinValue;
        lineY = float.MinValue;
      }
      else if (rt.Kind == RunKind2.Text)
      {
        // Walking backwards, a smaller Y means an earlier row, so the finished row's height is
        // added.
        if (rt.Bounds.Y < lineY)
        {
          totalHeight += lineHeight;
          lineHeight = float.MinValue;
        }
        lineY = rt.Bounds.Y;
        if (rt.Size.Height > lineHeight)
          lineHeight = rt.Size.Height;
      }
    }
    // Adds the first row, which has no LineBreak before it to close it.
    if (lineHeight != float.MinValue)
      totalHeight += lineHeight;
    float a = center ? (this.textRect.Height - totalHeight) / 2f : this.textRect.Height - totalHeight;
    for (int index = rts.Count - 1; index >= 0; index--)
    {
      TextRun3 rt = (TextRun3) rts[index];
      if (rt.Kind == RunKind2.Text)
        rt.Bounds.Y += a;
    }
  }

  private int GetFontPixelSize(Font font)
  {
    // Rounds the measurer's font size up to a whole pixel count, which serves as the em size in
    // the metric conversions.
    return ShapeGeometry2.CeilToInt((double) this.context.GetMeasurer().GetFontSize(font));
  }

  private bool StartsWithCjk(string s)
  {
    // True when the first character lies strictly between U+4E00 and U+9FA5, both endpoints
    // excluded. Word gathering in LayoutRuns stops at such runs.
    return s[0] > '\u4E00' && s[0] < '\u9FA5';
  }
}
