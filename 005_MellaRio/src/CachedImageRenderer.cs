/*
 * Builds the shape group for a cell's icon: FindIconIndex finds which item's threshold the cell
 * value passes, and BuildShapes maps that position to an icon, scales it and places it inside the
 * bounds. Images come from an archive loaded by the first instance and are made once per key into
 * a cache shared by all instances.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class CachedImageRenderer : ElementRenderer
{
  /// <summary>
  /// Shared by all instances and set together by the first constructor call.
  /// </summary>
  private static spr3207 iconArchive;
  private static Hashtable iconCache;
  private RowSource rowSource;
  private Theme theme;
  private ICellValue cellValue;
  private RenderContext renderContext;

  public CachedImageRenderer(RowSource rowSource, Theme theme, ICellValue cellValue, RenderContext renderContext)
  {
    if (CachedImageRenderer.iconArchive == null)
    {
      CachedImageRenderer.iconArchive = ResourceHelper.fas(StringHelper.axyh(RecordTableEnumerator.b("{rxzp|}Hxprglgw", 17)));
      CachedImageRenderer.iconCache = new Hashtable();
    }
    this.rowSource = rowSource;
    this.theme = theme;
    this.cellValue = cellValue;
    this.renderContext = renderContext;
  }

  private CachedImage GetIcon(CellKind kind, int index)
  {
    // One key per kind and index pair, each part followed by the same separator.
    string key = KeyFormatter.gck(kind) + RecordTableEnumerator.b("|", 6) + (object) index + RecordTableEnumerator.b("|", 6);
    CachedImage icon = (CachedImage) CachedImageRenderer.iconCache[(object) key];
    lock (CachedImageRenderer.iconCache)
    {
      if (icon == null)
      {
        // On a miss the whole entry is read into memory and turned into a 12 by 12 CachedImage at
        // the origin, which the placement math in BuildShapes assumes.
        StreamEntry entry = CachedImageRenderer.iconArchive.fcs(key);
        BinaryReader binaryReader = new BinaryReader(CachedImageRenderer.iconArchive.fbz(entry));
        byte[] buffer = new byte[(int) entry.fgj()];
        binaryReader.Read(buffer, 0, buffer.Length);
        MemoryStream memoryStream = new MemoryStream(buffer);
        icon = CachedImage.__nad57366865126e55649ecb23(new PointF(0.0f, 0.0f), new SizeF(12f, 12f), (Stream) memoryStream);
        CachedImageRenderer.iconCache[(object) key] = (object) icon;
      }
    }
    return icon;
  }

  private int FindIconIndex()
  {
    try
    {
      // Slots stay aligned with item indices, null where no threshold applies.
      ArrayList thresholds = new ArrayList();
      foreach (ChartItem item in this.rowSource.mts())
      {
        if (item.iku() != null)
        {
          object threshold = ElementRenderer.__n5feceb66ffc86f38d952786c(this.cellValue, item, this.renderContext, this.theme);
          thresholds.Add(threshold);
        }
        else
        {
          thresholds.Add((object) null);
        }
      }
      // Scans from the last item down and returns the first whose threshold the value passes:
      // thresholds null, 33, 67 and value 50 with strict comparison give index 1.
      for (int index = this.rowSource.mts().Count - 1; index >= 0; --index)
      {
        ChartItem item = this.rowSource.mts().arhk(index);
        if (thresholds[index] == null)
          continue;
        double num = (double) thresholds[index];
        if (this.cellValue.sbs() == ScaleMode.Error || this.cellValue.sbs() == ScaleMode.Blank)
          return -1;
        if (item.ikw())
        {
          if (this.cellValue.scd() >= num)
            return index;
        }
        else if (this.cellValue.scd() > num)
          return index;
      }
    }
    catch
    {
      // Any exception, such as a threshold that is not a boxed double, yields no icon.
      return -1;
    }
    // No threshold passed selects the first position.
    return 0;
  }

  public override ShapeGroup BuildShapes(
    RectangleF bounds,
    double[] scales,
    LayoutMode layout)
  {
    int length = this.rowSource.mts().Count;
    int index = this.FindIconIndex();
    if (index == -1)
      return null;
    // Reverses the order, so with five items index 1 becomes 3.
    if (this.rowSource.mtw())
      index = length - 1 - index;
    CachedImage icon = null;
    // Custom sets give each position its own kind and image index, or no icon.
    if (this.rowSource.mtt() != CellKind.CustomSet)
      icon = this.GetIcon(this.rowSource.mtt(), index);
    else if (this.rowSource.mtr().aydd(index).ikg() != CellKind.NoIcons)
      icon = this.GetIcon(this.rowSource.mtr().aydd(index).ikg(), this.rowSource.mtr().aydd(index).ikf());
    ShapeGroup group = new ShapeGroup();
    ShapeGroup iconGroup = new ShapeGroup();
    if (icon == null)
      return group;
    ((ShapeCollection2) iconGroup).__n16dc368a89b428b248548431((ShapeElement) icon);
    float num = (float) Math.Min(scales[0], scales[1]);
    float y = 0.0f;
    float x = bounds.Left;
    // 6 and 12 times the scale are half and all of the icon height: centered in bounds 0 to 20 at
    // scale 1, its top is 4.
    if (layout == LayoutMode.Center)
      y = (bounds.Top + bounds.Bottom) / 2f - 6f * num;
    else if (layout == LayoutMode.Top)
      y = bounds.Top;
    else
      y = bounds.Bottom - 12f * num - 1f;
    // Unless mtv() is set the icon is centered horizontally, else left-aligned.
    if (!this.rowSource.mtv())
      x = bounds.Left + bounds.Width / 2f - 6f * num;
    iconGroup.__nad57366865126e55649ecb23(new TransformMatrix(num, 0.0f, 0.0f, num, x, y));
    group.__nad57366865126e55649ecb23(BoundsCalculator.__n37834f2f25762f23e1f74a53(bounds));
    ((ShapeCollection2) group).__n16dc368a89b428b248548431((ShapeElement) iconGroup);
    return group;
  }

  /// <summary>
  /// Reports the same flag that left-aligns the icon.
  /// </summary>
  public override bool HasEntries() => this.rowSource.mtv();

  static CachedImageRenderer()
  {
  }
}
