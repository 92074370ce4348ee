/*
 * Draws a data table for a chart: a header row of category labels, optional stacked levels of
 * parent category labels, and one row per series holding an optional legend key, the series name
 * and each point's formatted value. MeasureContent and MeasureTableHeight run the same text
 * measurements ahead of drawing. MeasureContent writes each series' mmm size, and DrawGrid later
 * reads mmm as that series' row height and name-cell width. All layout numbers come from the
 * RenderContext2 and the ChartModel it returns, and the columns are laid out right to left when
 * the value axis flag is set.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Has no fields; every member is static and takes its contexts as arguments.
/// </summary>
internal struct GridRenderer2
{
  /// <summary>
  /// Draws borders and separators first, then header labels, category levels and series rows, all
  /// inside one try block so the text brush is disposed even if drawing throws.
  /// </summary>
  internal static void DrawGrid(RenderContext A_0, RenderContext2 A_1, bool A_2)
  {
    // Nothing is drawn unless the chart's flag is set, and a set agbc().afyu() flag also
    // suppresses the table.
    if (!A_1.axcd().__ne29c9c180c6279b0b02abd6a())
      return;
    if (A_1.axcd().agbc().afyu())
      return;
    ChartModel chart = A_1.axcd();
    // The current text rendering hint is saved so that it can be put back after the temporary
    // switch to anti-aliased text.
    TextRenderingHint textRenderingHint = chart.__n5feceb66ffc86f38d952786c().__n9400f1b21cb527d7fa3d3eab();
    if (chart.agay().afyj().__nd4735e3a265e16eee03f5971())
      chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
    chart.__n6b51d431df5d7f141cbececc();
    // When this axis flag is set, the header labels and point values are drawn in reverse order so
    // the table matches a reversed axis.
    bool flag = chart.agaw().__n2c624232cdd221771294dfbb();
    int x = A_1.axbx.X;
    int y = A_1.axbx.Y;
    int width = A_1.axbx.Width;
    Size size = A_1.axcl();
    // The header area spans the series row block plus the extra height from axcm().
    int height = size.Height + A_1.axcm();
    BackgroundPainter.mko(A_0, A_1.axcd().agba());
    ArrayList n = A_1.axck().ond(true, A_2);
    Rectangle rectangle1 = new Rectangle(x, y, width, height);
    // The row block starts axcm() below the header top and extends size.Width to the left of the
    // grid, which leaves room for the series-name column.
    Rectangle r = new Rectangle(x - size.Width, y + A_1.axcm(), width + size.Width, size.Height);
    if (A_1.__ne7f6c011776e8db7cd330b54())
    {
      StrokeDrawer.DrawRectangle(A_0, rectangle1, A_1.axce());
      StrokeDrawer.DrawRectangle(A_0, r, A_1.axce());
    }
    if (A_1.__nef2d127de37b942baad06145())
    {
      float lineY = (float) r.Top;
      // A separator is drawn after every row but the last, so the outer border closes the bottom;
      // each step adds that series' measured mmm height.
      for (int index = 0; index < n.Count - 1; ++index)
      {
        DataSeries series = ((Job) n[index]).__n5feceb66ffc86f38d952786c();
        lineY += (float) series.mmm.Height;
        StrokeDrawer.DrawLineSegment(A_0, (float) r.Left, lineY, (float) r.Right, lineY, A_1.axce());
      }
    }
    // Each column is one category, and the grid width is shared equally among them.
    int cr = chart.agbb().aqqo();
    Font font = A_1.__n5feceb66ffc86f38d952786c();
    Brush brush = (Brush) new SolidBrush(A_1.__n6b86b273ff34fce19d6b804e());
    try
    {
      // For example, a width of 600 with 4 categories gives cells 150 wide, so column 2 starts at
      // x + 300.
      float cellWidth = (float) width / (float) cr;
      for (int index = 0; index < cr; ++index)
      {
        if (A_1.__n4b227777d4dd1fc61c6f884f())
        {
          float lineX = (float) x + cellWidth * (float) index;
          float lineTop = (float) rectangle1.Top;
          // Each column's left edge gets a vertical line from the header top down through the
          // axcn() height.
          StrokeDrawer.DrawLineSegment(A_0, lineX, lineTop, lineX, lineTop + (float) A_1.axcn(), A_1.axce());
        }
        int labelIndex = index;
        // With the flag set and 4 columns, column 0 shows label 3 and column 3 shows label 0.
        if (flag)
          labelIndex = cr - index - 1;
        string str;
        // Columns beyond the available labels get an empty string instead of an index error.
        if (labelIndex > chart.agbb().aqqi().Count - 1)
          str = "";
        else
          str = ((LabelItem2) chart.agbb().aqqi()[labelIndex]).__n5feceb66ffc86f38d952786c().ToString();
        // Labels sit axcf() below the top, centred horizontally and aligned to the top of a cell
        // that is axcf() shorter than axcn().
        RectangleF layoutRectangle = new RectangleF((float) x + (float) index * cellWidth, (float) (y + A_1.axcf()), cellWidth, (float) (A_1.axcn() - A_1.axcf()));
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.LineAlignment = StringAlignment.Near;
        format.Alignment = StringAlignment.Center;
        A_0.__n5feceb66ffc86f38d952786c(str, font, brush, layoutRectangle, format);
      }
      ArrayList[] arrayListArray = chart.agbb().aqqm();
      // Parent levels are drawn only when level lists exist and there is at least one category
      // label.
      if (arrayListArray != null && arrayListArray.Length > 0 && chart.agbb().aqqi().Count > 0)
      {
        ValueAxis axis = chart.agaw();
        float levelGap = (float) A_1.axcf();
        LabelItem2 firstItem = (LabelItem2) arrayListArray[0][0];
        string firstText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
        TextMeasurer.mkb(axis.opx().__n5feceb66ffc86f38d952786c(), firstText, 0, font, new Size(width, A_1.axcm()), TextAlignment.Center, TextAlignment.Center);
        float baseline = (float) y;
        float top = (float) r.Top;
        // The level cursor starts at the right edge of the grid when the columns are reversed and
        // steps leftward from there.
        float left = flag ? (float) rectangle1.Right : (float) rectangle1.Left;
        // Passing false makes each level sit above the previous one, starting from the top of the
        // row block.
        DrawCategoryLevels(A_0, arrayListArray, left, top, levelGap, false, axis, (double) cellWidth, A_1, TextAlignment.Center, baseline, rectangle1, false);
      }
      float rowTop = (float) r.Top;
      for (int index1 = 0; index1 < n.Count; ++index1)
      {
        DataSeries series = ((Job) n[index1]).__n5feceb66ffc86f38d952786c();
        // Names are inset by axcg() horizontally and axcf() vertically from the row's top-left
        // corner.
        PointF gap = new PointF((float) (r.Left + A_1.axcg()), rowTop + (float) A_1.axcf());
        float nameWidth = (float) series.mmm.Width;
        float nameHeight = (float) series.mmm.Height;
        if (A_1.__ne629fa6598d732768f7c726b())
        {
          // When keys are shown, the key cell is placed axch() from the left edge and is axci()
          // wide, and the name is shifted and narrowed by the same amount so it keeps within the
          // row's measured width.
          RectangleF keyRectangle = new RectangleF((float) (r.Left + A_1.axch()), rowTop + (float) A_1.axcf(), (float) A_1.axci(), A_1.__n4e07408562bedb8b60ce05c1());
          DrawCell(A_0, A_1, keyRectangle, series);
          gap.X += (float) (A_1.axch() + A_1.axci());
          nameWidth -= (float) (A_1.axch() + A_1.axci());
        }
        string name = series.__n19581e27de7ced00ff1ce50b();
        RectangleF nameRectangle = new RectangleF(gap.X, gap.Y, nameWidth, nameHeight);
        StringFormat nameFormat = new StringFormat(StringFormat.GenericTypographic);
        A_0.__n5feceb66ffc86f38d952786c(name, font, brush, nameRectangle, nameFormat);
        for (int count = 0; count < series.mnb().Count; ++count)
        {
          // Value cells get dividers only between cells, so no line is drawn after the last point.
          if (A_1.__n4b227777d4dd1fc61c6f884f() && count < series.mnb().Count - 1)
          {
            float lineX = (float) x + (float) (count + 1) * cellWidth;
            StrokeDrawer.DrawLineSegment(A_0, lineX, rowTop, lineX, rowTop + (float) series.mmm.Height, A_1.axce());
          }
          int pointIndex = count;
          if (flag)
            pointIndex = series.mnb().Count - count - 1;
          DataPoint3 point = series.mnb().ong(pointIndex);
          // Points whose first flag is set are skipped, leaving their cell empty.
          if (!point.__n5feceb66ffc86f38d952786c())
          {
            string numberFormat = point.__n4523540f1504cd17100c4835();
            bool flag2 = point.__n4ec9599fc203d176a301536c();
            string text = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), (object) point.__n8527a891e224136950ff32ca(), numberFormat, flag2);
            // The value cell is shortened by axcf() at both top and bottom of the row.
            RectangleF layoutRectangle = new RectangleF((float) x + (float) count * cellWidth, rowTop + (float) A_1.axcf(), cellWidth, (float) (series.mmm.Height - 2 * A_1.axcf()));
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Near;
            A_0.__n5feceb66ffc86f38d952786c(text, font, brush, layoutRectangle, format);
          }
        }
        // Rows stack downward, so the next row starts at this row's measured height.
        rowTop += (float) series.mmm.Height;
      }
    }
    finally
    {
      if (brush != null)
        brush.Dispose();
    }
    // The saved hint is restored under the same condition that replaced it.
    if (chart.agay().afyj().__nd4735e3a265e16eee03f5971())
      chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(textRenderingHint);
  }

  /// <summary>
  /// Draws a series' legend key inside the given cell: a square for column and bar series, a filled
  /// band when mnr() is false, and otherwise a line with an optional marker.
  /// </summary>
  internal static void DrawCell(RenderContext A_0, RenderContext2 A_1, RectangleF A_2, DataSeries A_3)
  {
    if (A_3.__n8527a891e224136950ff32ca() == ElementKind2.Column || A_3.__n8527a891e224136950ff32ca() == ElementKind2.Bar)
    {
      float keySize = A_1.axcj();
      // The square is axcj() on each side and is vertically centred in the cell.
      RectangleF box = new RectangleF(A_2.X, A_2.Y + (A_2.Height - keySize) / 2f, keySize, keySize);
      using (Brush brush = BrushFactory.CreateBrush(A_3.mmy(), box))
        A_0.__n5feceb66ffc86f38d952786c(brush, box);
      using (Pen pen = StrokeDrawer.CreatePen(A_3.mmx()))
        A_0.__n5feceb66ffc86f38d952786c(pen, box);
      return;
    }
    if (!A_3.mnr())
    {
      float num9 = A_2.Width;
      float num10 = A_1.axcj();
      // The band spans the full cell width with axcj() height, centred on the cell's middle.
      RectangleF rect = new RectangleF(A_2.X, A_2.Y + A_2.Height / 2f - num10 / 2f, num9, num10);
      BrushFactory.PaintWithBrush(A_0, rect, A_3.mmy());
      StrokeDrawer.DrawRectangle(A_0, rect, A_3.mmx());
      return;
    }
    // The line runs across the cell's vertical middle, and it is drawn only when the outline's
    // axbb() check passes.
    if (A_3.mmx().axbb())
      StrokeDrawer.DrawLineSegment(A_0, A_2.X, A_2.Y + A_2.Height / 2f, A_2.X + A_2.Width, A_2.Y + A_2.Height / 2f, A_3.mmx());
    if (A_3.mmz().__n4e07408562bedb8b60ce05c1() == CellStyle8.None)
      return;
    float num1 = A_2.X + A_2.Width / 2f;
    float num2 = A_2.Y + A_2.Height / 2f;
    float num3;
    // A marker size of 0 means the marker is sized from the cell height times mkk.
    if (A_3.mmz().__nd4735e3a265e16eee03f5971() == 0)
    {
      num3 = A_2.Height * BackgroundPainter.mkk;
    }
    else
    {
      // The configured size is scaled by 72 and divided by the context's value before it is
      // compared with the cell-based size.
      int num4 = (int) (A_3.__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971() * 72 / A_0.__n19581e27de7ced00ff1ce50b());
      if (num4 <= A_2.Height * BackgroundPainter.mkk)
      {
        num3 = A_3.mmz().__nd4735e3a265e16eee03f5971();
      }
      else
      {
        // The growth factor is clamped to 1, so the marker never grows beyond twice the cell-based
        // size; for example, a converted size twice the divisor still gives a factor of 1.
        float num5 = num4 / A_3.mmt().agay().__n535fa30d7e25dd8a49f15367();
        if (num5 > 1f)
          num5 = 1f;
        num3 = A_2.Height * BackgroundPainter.mkk * (1f + num5);
        // The result is scaled back by the context value over 72 and rounded half-up by adding 0.5
        // before truncation.
        num3 = (float) (int) (num3 * A_0.__n19581e27de7ced00ff1ce50b() / 72f + 0.5);
      }
    }
    BackgroundPainter.mkn(A_0, num1, num2, A_3.mmz(), num3, true);
  }

  /// <summary>
  /// Walks each level of parent category labels, centres each label over the leaf columns it
  /// covers, and moves a cursor by that span in the axis direction.
  /// </summary>
  private static void DrawCategoryLevels(RenderContext A_0, ArrayList[] A_1, float A_2, float A_3, float A_4, bool A_5, ValueAxis A_6, double A_7, RenderContext2 A_8, TextAlignment A_9, float A_10, Rectangle A_11, bool A_12)
  {
    ChartModel chart = A_8.axcd();
    int angle = 0;
    float levelTop = A_3;
    // Each label may be at most one cell wide and half the grid's height.
    SizeF maxSize = new SizeF((float) A_7, (float) A_11.Height / 2f);
    for (int level = 0; level < A_1.Length; ++level)
    {
      IList g = (IList) A_1[level];
      // Every label in a level is laid out in the same box, sized to the widest and tallest label
      // in that level.
      Size size = MeasureBlock(A_0, g, angle, A_8, maxSize);
      float num1 = A_2;
      int index = 0;
      while (index < g.Count)
      {
        LabelItem2 item = (LabelItem2) g[index];
        string str = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
        int leafCount = DashPainter.CountLeafNodes(item);
        // An item's span is its leaf count times the cell width; for example, 2 leaves with
        // 150-wide cells give 300.
        float num2 = (float) (leafCount * A_7);
        float left;
        if (A_6.__n2c624232cdd221771294dfbb())
          left = num1 - num2 / 2f - (float) (size.Width / 2);
        else
          left = num1 + num2 / 2f - (float) (size.Width / 2);
        // A true A_5 places the level below levelTop, and false places it above.
        float top = A_5 ? levelTop : levelTop - (float) size.Height;
        RectangleF layout = new RectangleF(left, top, (float) size.Width, (float) size.Height);
        DashPainter.DrawRotatedText(A_0, Rectangle.Round(layout), str, angle, A_8.__n5feceb66ffc86f38d952786c(), A_8.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, A_9);
        if (A_6.opx().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f())
          StrokeDrawer.DrawLineSegment(A_0, num1, A_10, num1, levelTop, A_8.axce());
        if (A_6.opx().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f() && item.__nef2d127de37b942baad06145() != null)
        {
          float bottom = A_5 ? levelTop + (A_4 + (float) size.Height) : levelTop - (A_4 + (float) size.Height);
          // Child boundaries get dividers that reach down to the far edge of this level's label.
          DrawDividers(A_0, item.__nef2d127de37b942baad06145(), num1, A_10, bottom, A_5, A_6, A_7);
        }
        if (A_6.__n2c624232cdd221771294dfbb())
          num1 -= num2;
        else
          num1 += num2;
        ++index;
      }
      if (A_6.opx().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f())
        StrokeDrawer.DrawLineSegment(A_0, num1, A_10, num1, levelTop, A_8.axce());
      if (A_5)
        levelTop += A_4 + (float) size.Height;
      else
        levelTop -= A_4 + (float) size.Height;
    }
  }

  /// <summary>
  /// Measures every label and returns the largest width and the largest height, which may come from
  /// different labels; an empty list gives 0 by 0.
  /// </summary>
  internal static Size MeasureBlock(RenderContext A_0, IList A_1, int A_2, RenderContext2 A_3, SizeF A_4)
  {
    int val2 = 0;
    int num1 = 0;
    int index = 0;
    while (index < A_1.Count)
    {
      LabelItem2 item = (LabelItem2) A_1[index];
      string str = TextFormatter.azyd(A_3.axcd().__n02d20bbd7e394ad5999a4ceb(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
      Size size = TextMeasurer.mkb(A_0, str, A_2, A_3.__n5feceb66ffc86f38d952786c(), A_4, TextAlignment.Center, TextAlignment.Center);
      if (size.Width > val2)
        val2 = size.Width;
      if (size.Height > num1)
        num1 = size.Height;
      ++index;
    }
    return new Size(val2, num1);
  }

  /// <summary>
  /// Draws one vertical line at the end of each child's leaf span, stepping from A_2 leftward when
  /// the axis is reversed and rightward otherwise.
  /// </summary>
  private static void DrawDividers(RenderContext A_0, NodeList2 A_1, float A_2, float A_3, float A_4, bool A_5, ValueAxis A_6, double A_7)
  {
    float num1 = A_2;
    for (int index = 0; index < A_1.Count; ++index)
    {
      LabelItem2 item = (LabelItem2) A_1.__n5feceb66ffc86f38d952786c(index);
      int num2 = DashPainter.CountLeafNodes(item);
      float num3 = (float) ((double) num2 * A_7);
      if (A_6.__n2c624232cdd221771294dfbb())
        num1 -= num3;
      else
        num1 += num3;
      StrokeDrawer.DrawLineSegment(A_0, num1, A_3, num1, A_4, A_6.opx().__ne7f6c011776e8db7cd330b54().axce());
    }
  }

  /// <summary>
  /// Measures each series name to set that series' mmm size, then returns the widest row and the
  /// sum of all row heights.
  /// </summary>
  internal static Size MeasureContent(RenderContext A_0, RenderContext2 A_1, Rectangle A_2)
  {
    if (!A_1.axcd().__ne29c9c180c6279b0b02abd6a())
      return new Size(0, 0);
    // Name text is limited to a third of the area in each direction; the integer division happens
    // before the float conversion.
    SizeF size1 = new SizeF((float) (A_2.Width / 3), (float) (A_2.Height / 3));
    int keyWidth = A_1.axci();
    if (A_1.__ne629fa6598d732768f7c726b())
      size1.Width -= (float) (A_1.axch() + keyWidth);
    SizeF mkb = new SizeF(0.0f, 0.0f);
    PlacementList placements = A_1.axck();
    int index1 = 0;
    while (index1 < placements.Count)
    {
      Job job = placements.ond(index1);
      DataSeries series = job.__n5feceb66ffc86f38d952786c();
      string str2 = series.__n19581e27de7ced00ff1ce50b();
      SizeF mkl2 = TextMeasurer.mkc(A_0, str2, A_1.__n5feceb66ffc86f38d952786c(), size1);
      // Padding is added on both sides, axcg() horizontally and axcf() vertically, which matches
      // the offsets DrawGrid uses for name text.
      mkl2.Width += (float) (2 * A_1.axcg());
      mkl2.Height += (float) (2 * A_1.axcf());
      if (A_1.__ne629fa6598d732768f7c726b())
        mkl2.Width += (float) (A_1.axch() + keyWidth);
      // DrawGrid reads this stored size as the row height and name-cell width.
      series.mmm = new Size(MathUtil.awzs(mkl2.Width), MathUtil.awzs(mkl2.Height));
      if (mkb.Width < mkl2.Width)
        mkb.Width = mkl2.Width;
      mkb.Height += mkl2.Height;
      ++index1;
    }
    return new Size(MathUtil.awzs(mkb.Width), MathUtil.awzs(mkb.Height));
  }

  /// <summary>
  /// Returns the header height plus the height of all parent category levels, and stores the header
  /// row height through axce(int) along the way.
  /// </summary>
  internal static int MeasureTableHeight(RenderContext A_0, RenderContext2 A_1, Rectangle A_2)
  {
    Size size1 = TextMeasurer.mkd(A_0, "", A_1.__n5feceb66ffc86f38d952786c());
    int num1 = 0;
    Font font = A_1.__n5feceb66ffc86f38d952786c();
    ChartModel chart = A_1.axcd();
    ArrayList n = chart.agbb().aqqi();
    ArrayList[] arrayListArray = chart.agbb().aqqm();
    // With no labels, this float division gives infinity rather than throwing, and the else branch
    // below measures without any label.
    float num2 = (float) A_2.Width / (float) n.Count;
    SizeF size2 = new SizeF(num2, (float) A_2.Height / 2f);
    Size mkl = new Size(0, 0);
    if (n.Count > 0)
    {
      int num3 = 0;
      while (num3 < n.Count)
      {
        LabelItem2 item = (LabelItem2) n[num3];
        string str = TextFormatter.azyd(A_1.axcd().__n02d20bbd7e394ad5999a4ceb(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
        Size mkl1 = TextMeasurer.mkb(A_0, str, 0, font, size2, TextAlignment.Center, TextAlignment.Center);
        if (mkl1.Width > mkl.Width)
          mkl.Width = mkl1.Width;
        if (mkl1.Height > mkl.Height)
          mkl.Height = mkl1.Height;
        ++num3;
      }
    }
    else
    {
      mkl = TextMeasurer.mkb(A_0, "", 0, font, size2, TextAlignment.Center, TextAlignment.Center);
    }
    // Header labels are capped at twice the height of the reference measurement size1.
    if (mkl.Height > size1.Height * 2)
      mkl.Height = size1.Height * 2;
    A_1.axce(mkl.Height + A_1.axcf() * 2);
    num1 += A_1.axcn();
    int levelsHeight = 0;
    if (arrayListArray != null && arrayListArray.Length > 0 && n.Count > 0)
    {
      // Each level adds an axcf() gap as well as the height of its tallest label.
      num1 += A_1.axcf() * arrayListArray.Length;
      int index = 0;
      while (index < arrayListArray.Length)
      {
        IList list = (IList) arrayListArray[index];
        Size size3 = MeasureBlock(A_0, list, 0, A_1, size2);
        levelsHeight += size3.Height;
        ++index;
      }
    }
    num1 += levelsHeight;
    return num1;
  }
}
