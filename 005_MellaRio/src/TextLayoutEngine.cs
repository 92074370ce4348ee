/*
 * Lays out a list of formatted text runs for a report cell as lines and later turns them into
 * drawing elements. The constructor copies the scale pair, resolves alignment and orientation (a
 * nonzero apdh swaps the two extents and the two scale factors), splits runs at newlines, builds
 * TextLine objects until the input list is empty, then measures and arranges them. DrawLines walks
 * the lines afterwards, building a font and a RenderedRun per piece and adding visible ones to a
 * container. The static Split methods rewrite a run list in place, two of them using regexes built
 * once in the static constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class TextLayoutEngine
{
  /// <summary>
  /// Swapped with SecondaryExtent by ResolveOrientation when apdh is nonzero, so line widths are
  /// taken from it after the swap.
  /// </summary>
  internal float PrimaryExtent;
  internal float SecondaryExtent;
  /// <summary>
  /// Set to the widest line's ayww in the constructor, then reset for Distributed alignment and
  /// increased by the zoom factor in ArrangeLines.
  /// </summary>
  internal float MaxLineWidth;
  internal float TotalHeight;
  internal LineStyle3 Orientation;
  internal LineStyle3 Alignment;
  internal ArrayList Lines;
  /// <summary>
  /// Private copy of the caller's array; index 0 and 1 are read everywhere, so it needs at least
  /// two entries, and the orientation swap leaves the caller's array untouched.
  /// </summary>
  private double[] scale;
  internal bool ShrinkToFit;
  internal bool IsCentered;
  private static Regex runPattern;
  private static Regex breakPattern;

  internal void DrawLines(DrawingGroup A_0)
  {
    for (int index1 = 0; index1 < this.Lines.Count; ++index1)
    {
      TextLine line = (TextLine) this.Lines[index1];
      int num1 = 0;
      float x = line.aywy;
      foreach (PlacedText current in line.aywu)
      {
        if (current == null)
          continue;
        // Alpha 255 forces every run fully opaque whatever alpha xrj carries.
        Color color = Color.FromArgb(255, current.bbpb.Format.xrj());
        int num3 = current.bbpb.Format.xqs() ? 1 : 0;
        // The bits match System.Drawing.FontStyle: 1 Bold, 2 Italic, 4 Underline, 8 Strikeout.
        int style = num3 | (current.bbpb.Format.xqr() ? 2 : 0) | (current.bbpb.Format.xqv() ? 8 : 0) | (current.bbpb.Format.xrc() != 0 ? 4 : 0);
        // This rewrites the run's own text, so the change persists after drawing.
        current.bbpb.Text = current.bbpb.Text.Replace('\r', ' ');
        string text = current.bbpb.Text;
        if (text.Length == 0)
          continue;
        // Size is scaled by scale[1] with a floor of 0.1; for example 10 × 1.5 gives 15, then 9
        // when the xqz or xqy flag applies the 0.6 factor.
        float num6 = Math.Max(0.1f, current.bbpb.Format.xrg() * (float) this.scale[1]);
        if (current.bbpb.Format.xqz() || current.bbpb.Format.xqy())
          num6 *= 0.6f;
        FontDescriptor font = FontDescriptor.olq(current.bbpb.Format.xrd(), num6, (FontStyle) style);
        float textY = line.aywv - line.aywz * (float) this.scale[1];
        RenderedRun rendered;
        if (this.ShrinkToFit)
        {
          // Positions are measured back from the right edge: with MaxLineWidth 100, bbpc 10, bbpd
          // 20, scale 1 and the first piece, x = 100 − 30 − 0 − 2 = 68.
          float num5 = this.MaxLineWidth - (current.bbpc + current.bbpd) * (float) this.scale[1] - (float) num1 * line.ayxb - 2f;
          rendered = new RenderedRun(font.omd(), color, new PointF(num5, textY), text, current.bbpb.Format.xqy(), current.bbpb.Format.xqz());
        }
        else
        {
          float num5 = line.aywy + current.bbpc;
          if (this.Alignment == LineStyle3.Distributed || this.Alignment == LineStyle3.Right)
          {
            // The width difference between the two scales is spread over Length + 1 gaps; bbpd 20,
            // scales 1.2 and 1.0 and "abc" give 20 × 0.2 / 4 = 1.
            float d = current.bbpd * (float) (this.scale[0] - this.scale[1]) / (text.Length + 1);
            // num1 counts earlier pieces on this line, so each one adds one ayxb gap to the start.
            rendered = new RenderedRun(font.omd(), color, new PointF(num5 * (float) this.scale[0] + (float) num1 * line.ayxb, textY), text, current.bbpb.Format.xqy(), current.bbpb.Format.xqz());
            rendered.__n454f63ac30c8322997ef025e(d);
          }
          else if (this.IsCentered)
          {
            rendered = new RenderedRun(font.omd(), color, new PointF(num5 * (float) this.scale[1], textY), text, current.bbpb.Format.xqy(), current.bbpb.Format.xqz());
          }
          else
          {
            // Pieces follow one another from the running x, which starts at the line's aywy.
            rendered = new RenderedRun(font.omd(), color, new PointF(x, textY), text, current.bbpb.Format.xqy(), current.bbpb.Format.xqz());
            x += current.bbpd * (float) this.scale[1];
            // The same per-gap amount is applied only when the line holds a single piece.
            if (current.bbpb != null && current.bbpb.Text.Length > 0 && line.aywu.Count == 1)
              rendered.__n454f63ac30c8322997ef025e((float) (current.bbpd * (this.scale[0] - this.scale[1]) / (current.bbpb.Text.Length + 1)));
          }
        }
        rendered.__n6f4b6612125fb3a0daecd279 = (int) current.bbpb.Format.xrc();
        // Suppressed pieces are not added, yet num1 still advances, so they keep their gap slot.
        if (current.bbpb.Alignment != PrintFlags.Suppressed)
          ((Container) A_0).__n454f63ac30c8322997ef025e((DrawingElement) rendered);
        ++num1;
      }
    }
  }

  /// <summary>
  /// Breaks every run into the matches of runPattern, copying Format but not Alignment. Once any
  /// match fills group 1, flag stays set for all later runs, which lets group-2 matches be marked
  /// WordBreak even when A_1 is false.
  /// </summary>
  internal static void SplitRuns(ArrayList A_0, bool A_1)
  {
    ArrayList arrayList = new ArrayList();
    bool flag = false;
    for (int index = 0; index < A_0.Count; ++index)
    {
      TextRun3 run = (TextRun3) A_0[index];
      FontInfo4 format = run.Format;
      int length = run.Text.Length;
      int startat = 0;
      while (startat < length)
      {
        Match match = runPattern.Match(run.Text.Substring(startat));
        startat += match.Length;
        TextRun3 piece = new TextRun3();
        if (match.Groups[1].Success)
        {
          // On the first group-1 match only, the preceding piece is marked WordBreak when it
          // starts with the text from RecordTableEnumerator.b.
          if (!flag && arrayList.Count > 0)
          {
            TextRun3 previous = (TextRun3) arrayList[arrayList.Count - 1];
            if (previous.Text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
              previous.Alignment |= PrintFlags.WordBreak;
          }
          flag = true;
          piece.Alignment |= PrintFlags.WordBreak;
        }
        if (match.Groups[2].Success && (A_1 || flag))
          piece.Alignment |= PrintFlags.WordBreak;
        piece.Text = match.Value;
        piece.Format = format;
        arrayList.Add((object) piece);
      }
    }
    // The caller's list is replaced in place rather than a new list returned.
    A_0.Clear();
    A_0.AddRange((ICollection) arrayList);
  }

  /// <summary>
  /// Produces one piece per char, keeping each run's Format and Alignment; "ab" becomes "a" and
  /// "b", and empty runs disappear.
  /// </summary>
  internal static void SplitIntoCharacters(ArrayList A_0)
  {
    ArrayList arrayList = new ArrayList();
    for (int index = 0; index < A_0.Count; ++index)
    {
      TextRun3 run = (TextRun3) A_0[index];
      FontInfo4 format = run.Format;
      string text = run.Text;
      for (int startIndex = 0; startIndex < text.Length; ++startIndex)
      {
        char ch = text[startIndex];
        TextRun3 piece = new TextRun3();
        piece.Text = string.Concat((object) ch);
        piece.Format = format;
        piece.Alignment = run.Alignment;
        arrayList.Add((object) piece);
      }
    }
    A_0.Clear();
    A_0.AddRange((ICollection) arrayList);
  }

  /// <summary>
  /// Keeps the successive breakPattern matches of each run and stops at the first failed match, so
  /// text after it is not carried into the result.
  /// </summary>
  internal static void SplitOnBreaks(ArrayList A_0)
  {
    ArrayList arrayList = new ArrayList();
    for (int index = 0; index < A_0.Count; ++index)
    {
      TextRun3 run = (TextRun3) A_0[index];
      FontInfo4 format = run.Format;
      int length = run.Text.Length;
      int startat = 0;
      while (startat < length)
      {
        Match match = breakPattern.Match(run.Text, startat);
        if (!match.Success)
          break;
        TextRun3 piece = new TextRun3();
        piece.Text = match.Value;
        piece.Format = format;
        piece.Alignment = run.Alignment;
        arrayList.Add((object) piece);
        startat += match.Length;
      }
    }
    A_0.Clear();
    A_0.AddRange((ICollection) arrayList);
  }

  internal TextLayoutEngine(
    ArrayList A_0,
    ReportCell A_1,
    float A_2,
    float A_3,
    double[] A_4,
    bool A_5)
  {
    this.Lines = new ArrayList();
    this.PrimaryExtent = A_2;
    this.SecondaryExtent = A_3;
    // Cloned because ResolveOrientation may swap its two entries.
    this.scale = (double[]) A_4.Clone();
    this.ResolveAlignment(A_1);
    this.ResolveOrientation(A_1);
    this.ShrinkToFit = A_5;
    for (int index = 0; index < A_0.Count; ++index)
    {
      TextRun3 run = (TextRun3) A_0[index];
      if (run != null && run.Text != null && run.Text.Length != 0)
      {
        // The newline search runs after this, so "\r\n" leaves a trailing space on the head.
        run.Text = run.Text.Replace('\r', ' ');
        // On a newline, head and an empty LineStart marker are inserted before the rest: "ab\ncd"
        // becomes "ab", "", "cd". The loop then skips the empty marker and re-examines "cd" for
        // further newlines.
        int num = run.Text.IndexOf('\n');
        if (num >= 0)
        {
          TextRun3 head = new TextRun3();
          head.Format = run.Format;
          head.Text = run.Text.Substring(0, num);
          run.Text = run.Text.Substring(num + 1);
          TextRun3 lineBreak = new TextRun3();
          lineBreak.Format = run.Format;
          lineBreak.Text = "";
          lineBreak.Alignment = PrintFlags.LineStart;
          A_0.Insert(index, (object) lineBreak);
          A_0.Insert(index, (object) head);
        }
      }
    }
    // The loop ends only once the TextLine constructors have taken every run out of A_0; only the
    // first line gets true.
    while (A_0.Count > 0)
      this.Lines.Add((object) new TextLine(A_0, this.Lines.Count == 0, this.PrimaryExtent - A_1.GetZoomFactor(), this.Alignment, A_1, this.scale));
    foreach (TextLine line in this.Lines)
    {
      if (this.MaxLineWidth < line.ayww)
        this.MaxLineWidth = line.ayww;
      this.TotalHeight += line.aywx;
    }
    this.ArrangeLines(A_1);
  }

  /// <summary>
  /// With nonzero apdh, apdk Left and Right map to Top and Bottom, reversed for negative apdh, and
  /// both extents and scale factors are swapped. With zero apdh, apdj is used directly and nothing
  /// is swapped.
  /// </summary>
  private void ResolveOrientation(ReportCell A_0)
  {
    if (A_0.GetFormula().apdh() > 0)
    {
      switch (A_0.GetFormula().apdk())
      {
        case LineStyle3.Left:
          this.Orientation = LineStyle3.Top;
          break;
        case LineStyle3.Right:
          this.Orientation = LineStyle3.Bottom;
          break;
        default:
          this.Orientation = A_0.GetFormula().apdk();
          break;
      }
    }
    else if (A_0.GetFormula().apdh() < 0)
    {
      switch (A_0.GetFormula().apdk())
      {
        case LineStyle3.Left:
          this.Orientation = LineStyle3.Bottom;
          break;
        case LineStyle3.Right:
          this.Orientation = LineStyle3.Top;
          break;
        default:
          this.Orientation = A_0.GetFormula().apdk();
          break;
      }
    }
    else
    {
      this.Orientation = A_0.GetFormula().apdj();
      return;
    }
    float extent = this.SecondaryExtent;
    this.SecondaryExtent = this.PrimaryExtent;
    this.PrimaryExtent = extent;
    double factor = this.scale[0];
    this.scale[0] = this.scale[1];
    this.scale[1] = factor;
  }

  /// <summary>
  /// Under rotation the alignment comes from apdj, Top and Bottom becoming Left and Right (reversed
  /// when apdh is negative). Unrotated, Justify folds into Distributed and Fill into Left.
  /// </summary>
  private void ResolveAlignment(ReportCell A_0)
  {
    this.Alignment = A_0.GetState();
    if (A_0.GetFormula().apdh() > 0)
    {
      LineStyle3 vertical = A_0.GetFormula().apdj();
      if (vertical == LineStyle3.Top)
        this.Alignment = LineStyle3.Left;
      else if (vertical != LineStyle3.Bottom)
        this.Alignment = A_0.GetFormula().apdj();
      else
        this.Alignment = LineStyle3.Right;
    }
    else if (A_0.GetFormula().apdh() < 0)
    {
      LineStyle3 vertical = A_0.GetFormula().apdj();
      if (vertical == LineStyle3.Top)
        this.Alignment = LineStyle3.Right;
      else if (vertical != LineStyle3.Bottom)
        this.Alignment = A_0.GetFormula().apdj();
      else
        this.Alignment = LineStyle3.Left;
    }
    else
    {
      switch (this.Alignment)
      {
        case LineStyle3.Justify:
        case LineStyle3.Distributed:
          this.Alignment = LineStyle3.Distributed;
          break;
        case LineStyle3.Fill:
          this.Alignment = LineStyle3.Left;
          break;
      }
    }
  }

  /// <summary>
  /// Walks lines from last to first, lowering each line's aywv by the total aywx of the lines after
  /// it; heights 10, 12, 14 shift the lines by 26, 14 and 0. Then it sets each line's start offset
  /// by alignment.
  /// </summary>
  private void ArrangeLines(ReportCell A_0)
  {
    float num1 = 0.0f;
    float num2 = num1;
    for (int index = this.Lines.Count - 1; index >= 0; --index)
    {
      TextLine line = (TextLine) this.Lines[index];
      line.aywv -= num2;
      num2 += line.aywx;
      switch (this.Alignment)
      {
        case LineStyle3.Center:
        case LineStyle3.CenterAcross:
          line.aywy = (this.MaxLineWidth - line.ayww) / 2f;
          break;
        case LineStyle3.Distributed:
          line.aywy = 1f;
          // Width is PrimaryExtent × 72/96 × scale[0], for example 192 at scale 1 gives 144; gaps
          // stretch each line of two or more pieces across it.
          this.MaxLineWidth = this.PrimaryExtent / 96f * 72f * (float) this.scale[0];
          if (line.aywu.Count >= 2)
            line.ayxb = (this.MaxLineWidth - 2f - line.ayww) / (line.aywu.Count - 1);
          // The last line, processed first, keeps zero gap unless the gap is negative.
          if (line.ayxb >= 0f && index == this.Lines.Count - 1)
            line.ayxb = 0.0f;
          break;
        case LineStyle3.Left:
          line.aywy = 1f + A_0.GetZoomFactor();
          break;
        case LineStyle3.Right:
          line.aywy = this.MaxLineWidth - line.ayww - 1f - A_0.GetZoomFactor();
          break;
      }
    }
    this.MaxLineWidth += A_0.GetZoomFactor();
  }

  static TextLayoutEngine()
  {
    int num = 2;
    // Both patterns come from RecordTableEnumerator.b with the same arguments.
    TextLayoutEngine.runPattern = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
    TextLayoutEngine.breakPattern = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
  }
}
