/*
 * Holds a picture fill's settings, compares two fills, and builds a GDI+ texture brush that paints
 * the picture into a path's bounding box. Range-limited numbers are clamped in their setters, so
 * the comparison and the brush code only see clamped values. The fill owns its image and releases
 * it through Dispose. The file also has a converter that turns dates and numbers into doubles, and
 * three record types whose constructors fill fixed byte payloads.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PictureFill : IFillSettings
{
    private Image image;
    private int layer;
    private bool locked;
    private double offsetX;
    private double offsetY;
    private double opacity;
    private double quality;
    private BrushMode drawMode;
    private PlacementMode placement;
    private FillStyle fillKind;
    private double rotation;
    private double shiftX;
    private double shiftY;
    private double skew;
    private double scale;
    private bool disposed;

    /// <summary>
    /// Doubles not set here start at zero, so opacity and quality begin at 0 and only scale begins
    /// at 1.
    /// </summary>
    public PictureFill()
    {
      this.layer = 0;
      this.locked = false;
      this.drawMode = BrushMode.Normal;
      this.placement = PlacementMode.MoveAndSize;
      this.fillKind = FillStyle.Stretch;
      this.scale = 1;
    }

    /// <summary>
    /// Passes false, so the finalizer never disposes the image, which may already have been
    /// finalized.
    /// </summary>
    ~PictureFill()
    {
      Dispose4(false);
    }

    public Image Image
    {
      get { return image; }
      set { image = value; }
    }

    public int Layer
    {
      get { return layer; }
      set { layer = value; }
    }

    public bool Locked
    {
      get { return locked; }
      set { locked = value; }
    }

    public double OffsetX
    {
      get { return offsetX; }
      // Out-of-range offsets are clamped, not rejected: 3000 is stored as 2112.
      set { offsetX = Clamp(value, -2112, 2112); }
    }

    public double OffsetY
    {
      get { return offsetY; }
      set { offsetY = Clamp(value, -2112, 2112); }
    }

    public double Opacity
    {
      get { return opacity; }
      set { opacity = Clamp(value, 0, 100); }
    }

    public double Quality
    {
      get { return quality; }
      set { quality = Clamp(value, 0, 100); }
    }

    public BrushMode DrawMode
    {
      get { return drawMode; }
      set { drawMode = value; }
    }

    public PlacementMode Placement
    {
      get { return placement; }
      set { placement = value; }
    }

    public FillStyle FillKind
    {
      get { return fillKind; }
      set { fillKind = value; }
    }

    public double Rotation
    {
      get { return rotation; }
      set { rotation = Clamp(value, -100, 100); }
    }

    public double ShiftX
    {
      get { return shiftX; }
      set { shiftX = Clamp(value, -100, 100); }
    }

    public double ShiftY
    {
      get { return shiftY; }
      set { shiftY = Clamp(value, -100, 100); }
    }

    public double Skew
    {
      get { return skew; }
      set { skew = Clamp(value, -100, 100); }
    }

    public double Scale
    {
      get { return scale; }
      set
      {
        // Scale is bounded only below by zero and above by 1e9, so -5 becomes 0. CreateBrush later
        // treats a zero scale as 1.
        if (value < 0)
          scale = 0;
        else if (value > 1000000000.0)
          scale = 1000000000.0;
        else
          scale = value;
      }
    }

    /// <summary>
    /// A NaN input fails both comparisons and is returned unchanged.
    /// </summary>
    private double Clamp(double value, double min, double max)
    {
      if (value < min)
        return min;
      if (value > max)
        return max;
      return value;
    }

    /// <summary>
    /// Images are compared by size only, and only when both are non-null. A locked fill compares
    /// offsets, opacity, quality, mode and placement, then returns without looking at the fill
    /// style. An unlocked fill must match FillKind. After that, Stretch also compares rotation,
    /// shifts and skew, and StackAndScale compares scale. Any other kind counts as equivalent.
    /// </summary>
    public bool IsEquivalentTo(PictureFill other)
    {
      if (other == null)
        return false;
      if (image != null && other.image != null && image.Size != other.image.Size)
        return false;
      if (layer != other.Layer)
        return false;
      if (locked != other.Locked)
        return false;
      if (locked)
      {
        if (offsetX != other.OffsetX)
          return false;
        if (opacity != other.Opacity)
          return false;
        if (offsetY != other.OffsetY)
          return false;
        if (quality != other.Quality)
          return false;
        if (DrawMode != other.DrawMode)
          return false;
        return Placement == other.Placement;
      }
      if (FillKind != other.FillKind)
        return false;
      if (FillKind == FillStyle.Stretch)
      {
        if (Rotation != other.Rotation)
          return false;
        if (shiftX != other.shiftX)
          return false;
        if (ShiftY != other.ShiftY)
          return false;
        return Skew == other.Skew;
      }
      if (FillKind == FillStyle.StackAndScale)
        return Scale == other.Scale;
      return true;
    }

    internal Brush CreateBrush(GraphicsPath path, float ratio)
    {
      // A locked fill tiles the picture at its own size, with the first tile at the bounds'
      // top-left corner.
      if (locked)
      {
        RectangleF bounds = PathGeometry.GetBounds(path);
        TextureBrush tiledBrush = new TextureBrush(image, WrapMode.Tile);
        Matrix tiledMatrix = new Matrix();
        tiledMatrix.Translate(bounds.X, bounds.Y);
        tiledBrush.Transform = tiledMatrix;
        return tiledBrush;
      }
      // Stretch resamples the picture to the bounds' size, truncated to whole pixels, so a single
      // tile covers the box exactly.
      if (fillKind == FillStyle.Stretch)
      {
        RectangleF bounds = PathGeometry.GetBounds(path);
        Bitmap bitmap = new Bitmap((int)bounds.Width, (int)bounds.Height);
        Graphics graphics = Graphics.FromImage(bitmap);
        RectangleF target = new RectangleF(0f, 0f, bitmap.Width, bitmap.Height);
        RectangleF source = new RectangleF(0f, 0f, image.Width, image.Height);
        graphics.DrawImage(image, target, source, GraphicsUnit.Pixel);
        graphics.Dispose();
        TextureBrush textureBrush = new TextureBrush(bitmap);
        bitmap.Dispose();
        Matrix matrix = new Matrix();
        matrix.Translate(bounds.X, bounds.Y);
        textureBrush.Transform = matrix;
        return textureBrush;
      }
      // Stack keeps the picture's aspect ratio at the bounds' width and repeats it vertically.
      // Example: a 200x100 picture and 400x250 bounds give a 400x200 tile and a remainder of 50.
      // The tiles then start at bounds.Y-150 and end exactly at the bottom edge, so the cut-off
      // tile is at the top.
      if (fillKind == FillStyle.Stack)
      {
        RectangleF bounds = PathGeometry.GetBounds(path);
        Bitmap bitmap = new Bitmap((int)bounds.Width, (int)(image.Height * bounds.Width / image.Width));
        Graphics graphics = Graphics.FromImage(bitmap);
        RectangleF target = new RectangleF(0f, 0f, bitmap.Width, bitmap.Height);
        RectangleF source = new RectangleF(0f, 0f, image.Width, image.Height);
        graphics.DrawImage(image, target, source, GraphicsUnit.Pixel);
        graphics.Dispose();
        int remainder = (int)bounds.Height % bitmap.Height;
        TextureBrush textureBrush = new TextureBrush(bitmap);
        Matrix matrix = new Matrix();
        matrix.Translate(bounds.X, bounds.Y - (bitmap.Height - remainder));
        bitmap.Dispose();
        textureBrush.Transform = matrix;
        return textureBrush;
      }
      // The remaining kinds work like Stack, but the tile height is also divided by scale. With a
      // 200x100 picture, a width of 400 and a scale of 2, the tile is 100 high. A height of 250
      // leaves 50, so the tiles again align to the bottom edge.
      RectangleF rect = PathGeometry.GetBounds(path);
      Bitmap scaledBitmap = new Bitmap((int)rect.Width, (int)(image.Height * rect.Width / image.Width / (scale > 0 ? scale : 1)));
      Graphics scaledGraphics = Graphics.FromImage(scaledBitmap);
      RectangleF scaledTarget = new RectangleF(0f, 0f, scaledBitmap.Width, scaledBitmap.Height);
      RectangleF scaledSource = new RectangleF(0f, 0f, image.Width, image.Height);
      scaledGraphics.DrawImage(image, scaledTarget, scaledSource, GraphicsUnit.Pixel);
      scaledGraphics.Dispose();
      int scaledRemainder = (int)rect.Height % scaledBitmap.Height;
      TextureBrush scaledBrush = new TextureBrush(scaledBitmap);
      Matrix scaledMatrix = new Matrix();
      scaledMatrix.Translate(rect.X, rect.Y - (scaledBitmap.Height - scaledRemainder));
      scaledBitmap.Dispose();
      scaledBrush.Transform = scaledMatrix;
      return scaledBrush;
    }

    public void Dispose()
    {
      // Disposes the image now and suppresses the finalizer, since there is nothing left for it to
      // do.
      Dispose4(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes repeated calls do nothing. The image is released only on the
    /// explicit path.
    /// </summary>
    protected virtual void Dispose4(bool disposing)
    {
      if (disposed)
        return;
      if (disposing && image != null)
        image.Dispose();
      disposed = true;
    }
}

internal partial class ValueConverter4
{
    /// <summary>
    /// DateTime values go through DateConverter with the 1904 date-system flag, and int values are
    /// widened to double. Anything else, including null, yields null.
    /// </summary>
    internal static object Convert(object value, bool use1904)
    {
      if (value is DateTime)
        return DateConverter.ToNumber((DateTime)value, use1904);
      if (value is int)
        return (double)(int)value;
      if (value is double)
        return (double)value;
      return null;
    }
}

internal class ImageHeaderPacket : RecordBase
{
    /// <summary>
    /// The payload is a fixed 8-byte array, and its length matches the SetLength call.
    /// </summary>
    internal ImageHeaderPacket(BiffVersion version)
    {
      SetCode((short)449);
      SetLength(8);
      data = new byte[8];
      data[0] = 193;
      data[1] = 1;
      data[4] = 34;
      data[5] = 190;
      data[6] = 1;
    }
}

internal class BofRecord : RecordBase
{
    /// <summary>
    /// Init must run first because it allocates the data array that the following writes index
    /// into.
    /// </summary>
    internal BofRecord(SheetKind kind, BiffVersion version)
    {
      Init(version);
      SetSheetKind(kind);
      data[13] = 3;
    }

    internal BofRecord(BiffVersion version)
    {
      Init(version);
      // This sheet-less form writes its own value into bytes 2-3 in place of SetSheetKind's.
      data[2] = 5;
      data[3] = 0;
    }

    /// <summary>
    /// Creates the 16-byte payload and sets its shared bytes. Only bytes 4-5 depend on the version,
    /// with one pair for Excel97 and another for every other version.
    /// </summary>
    private void Init(BiffVersion version)
    {
      SetCode((short)2057);
      SetLength(16);
      data = new byte[16];
      data[1] = 6;
      if (version == BiffVersion.Excel97)
      {
        data[4] = 124;
        data[5] = 32;
      }
      else
      {
        data[4] = 23;
        data[5] = 25;
      }
      data[6] = 205;
      data[7] = 7;
      data[8] = 201;
      data[9] = 192;
      data[12] = 6;
      data[13] = 4;
    }

    /// <summary>
    /// Chart and MacroSheet each get their own value in bytes 2-3, and every other kind falls to
    /// the default.
    /// </summary>
    private void SetSheetKind(SheetKind kind)
    {
      switch (kind)
      {
        case SheetKind.Chart:
          data[2] = 32;
          data[3] = 0;
          break;
        case SheetKind.MacroSheet:
          data[2] = 64;
          data[3] = 0;
          break;
        default:
          data[2] = 16;
          data[3] = 0;
          break;
      }
    }

    internal void SetHistoryFlags(int flags)
    {
      // Overwrites bytes 12-15, including the values Init and the kind constructor put at 12 and
      // 13, so call it after construction. Byte order follows BitConverter, which depends on the
      // machine's endianness.
      Array.Copy(BitConverter.GetBytes(flags), 0, data, 12, 4);
    }
}

internal class DataRecordPacket : BaseRecord
{
    /// <summary>
    /// Copies the group's bytes into a separate array, so later changes to the returned array do
    /// not alter this record. Null data gives an empty payload.
    /// </summary>
    internal DataRecordPacket(CellGroup group)
    {
      Code = 585;
      if (group.GetData() != null)
      {
        int length = group.GetData().Length;
        data = new byte[length];
        Array.Copy(group.GetData(), 0, data, 0, length);
      }
      else
        data = new byte[0];
    }
}
