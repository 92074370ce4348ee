/*
 * Produces image streams for shapes drawn in cell layouts. GetShapeStream picks the source by the
 * shape's kind: it renders one kind through its target document and sends two others to
 * GetPictureStream with their last item index. GetPictureStream loads the stored picture,
 * optionally applies a colour key, brightness, contrast and grayscale using the ColorMatrix
 * helpers below, and caches the result per index in fontMap. BuildMetafileGroup wraps a stream in
 * a DrawingGroup whose transform maps it onto the given bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class CellTextLayout : DrawableBase
{
  private MemoryStream GetPictureStream(ShapeNode shape, int index)
  {
    Image img;
    EmbeddedImage picture;
    ImageFormat2 fmt;
    MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color1;
    MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color2;
    PixelFormat format;
    // A cached stream is shared by every caller for that index, so it is rewound rather than
    // copied before being returned.
    if (this.fontMap[(object) index] != null)
    {
      MemoryStream memoryStream = (MemoryStream) this.fontMap[(object) index];
      memoryStream.Seek(0L, SeekOrigin.Begin);
      return memoryStream;
    }
    MemoryStream stream = new MemoryStream();
    bool changed = false;
    // An out-of-range index, including -1 from an empty item list, yields an empty stream that is
    // not cached, so the lookup is retried on the next call.
    if (index < 0 || index >= this.pageStyle.tfo().aqmn().Count)
    {
      stream.Seek(0L, SeekOrigin.Begin);
      return stream;
    }
    ObjectStream metaFileData = this.pageStyle.tfo().aqmn().aong(index);
    picture = NodeRecordList.ToRecord(metaFileData);
    if (picture.aqme() == null)
    {
      stream.Seek(0L, SeekOrigin.Begin);
      return stream;
    }
    stream.Write(picture.aqme(), 0, picture.aqme().Length);
    stream.Seek(0L, SeekOrigin.Begin);
    fmt = BitmapFactory.tns((Stream) stream);
    // For formats 1 or 2, when the document's format setting equals ImageFormat.Emf, the raw bytes
    // are cached and returned without decoding or applying any adjustment.
    if ((fmt == (ImageFormat2) 1 || fmt == (ImageFormat2) 2) && object.Equals((object) this.Document.__n9400f1b21cb527d7fa3d3eab, (object) ImageFormat.Emf))
    {
      stream.Seek(0L, SeekOrigin.Begin);
      this.fontMap[(object) index] = (object) stream;
      return stream;
    }
    img = Image.FromStream((Stream) stream);
    if (shape != null && shape.kus() != null && (shape.kus().ftt() != null && shape.kus().ftt().fqn != null))
    {
      color1 = shape.kus().ftt().fqn.ambl;
      color2 = shape.kus().ftt().fqn.ambn;
      // Only color1 defines the key range; color2 only has to be non-null, and either colour may
      // be the non-empty one that enables the key.
      if (color1 != null && color2 != null && (color1.Color != System.Drawing.Color.Empty || color2.Color != System.Drawing.Color.Empty))
      {
        int tolerance = 24;
        ImageAttributes imageAttr = new ImageAttributes();
        // Each channel of color1 is widened by 24 and clamped to 0..255, e.g. R=10, G=200, B=250
        // gives low (0,176,226) and high (34,224,255); pixels inside that range are drawn
        // transparent onto a new bitmap, which is re-read as PNG.
        Color lowColor = Color.FromArgb(0, color1.Color.R - tolerance >= 0 ? color1.Color.R - tolerance : 0, color1.Color.G - tolerance >= 0 ? color1.Color.G - tolerance : 0, color1.Color.B - tolerance >= 0 ? color1.Color.B - tolerance : 0);
        Color highColor = Color.FromArgb(0, color1.Color.R + tolerance <= (int) byte.MaxValue ? color1.Color.R + tolerance : (int) byte.MaxValue, color1.Color.G + tolerance <= (int) byte.MaxValue ? color1.Color.G + tolerance : (int) byte.MaxValue, color1.Color.B + tolerance <= (int) byte.MaxValue ? color1.Color.B + tolerance : (int) byte.MaxValue);
        imageAttr.SetColorKey(lowColor, highColor);
        Bitmap image1 = new Bitmap(img.Width, img.Height);
        Graphics graphics = Graphics.FromImage((Image) image1);
        graphics.DrawImage(img, new Rectangle(0, 0, image1.Width, image1.Height), 0, 0, image1.Width, image1.Height, GraphicsUnit.Pixel, imageAttr);
        MemoryStream memoryStream = new MemoryStream();
        image1.Save((Stream) memoryStream, ImageFormat.Png);
        img = Image.FromStream((Stream) memoryStream);
        changed = true;
      }
    }
    if (shape != null && shape.kus() != null && (shape.kus().ftt() != null && (double) shape.kus().ftt().fqx() != 0.0))
    {
      img = this.ApplyBrightness(img, shape.kus().ftt().fqx());
      changed = true;
    }
    if (shape != null && shape.kus() != null && (shape.kus().ftt() != null && (double) shape.kus().ftt().fqq() != 0.0))
    {
      img = this.ApplyContrast(img, shape.kus().ftt().fqq());
      changed = true;
    }
    if (shape != null && shape.kus() != null && (shape.kus().ftt() != null && shape.kus().ftt().fqy()))
    {
      shape.kus().ftt().fqv();
    }
    if (shape != null && shape.kus() != null && (shape.kus().ftt() != null && shape.kus().ftt().fqw()))
    {
      img = this.ToGrayscale(img);
      changed = true;
    }
    // With no adjustment, the original bytes are reused unless the format is 4 and the pixel
    // format is 24bpp RGB or 8207; only that case falls through to re-encoding.
    if (!changed)
    {
      if (fmt != (ImageFormat2) 4 || (img.PixelFormat != PixelFormat.Format24bppRgb && img.PixelFormat != (PixelFormat) 8207))
      {
        stream.Seek(0L, SeekOrigin.Begin);
        this.fontMap[(object) index] = (object) stream;
        return stream;
      }
    }
    // A fresh stream replaces the one holding the original bytes, so only the re-encoded image is
    // cached.
    stream = new MemoryStream();
    // Images under 8 pixels in either dimension are written through tnu; larger ones go through
    // tns, which takes an extra argument of 90 for 32bpp RGB.
    if (img.Width < 8 || img.Height < 8)
    {
      BitmapFactory.tnu(img, (Stream) stream);
    }
    else
    {
      format = img.PixelFormat;
      if (format == PixelFormat.Format32bppRgb)
        BitmapFactory.tns(img, (Stream) stream, 90L);
      else
        BitmapFactory.tns(img, (Stream) stream);
    }
    stream.Seek(0L, SeekOrigin.Begin);
    this.fontMap[(object) index] = (object) stream;
    return stream;
  }

  /// <summary>
  /// Modifies the image in place by drawing it onto itself and returns the same instance; an
  /// indexed image is first copied to a new bitmap, and that copy is returned.
  /// </summary>
  private Image ApplyBrightness(Image image, double brightness)
  {
    // Convert.ToInt32 rounds brightness/1000 to the nearest integer, and each unit adds 0.006 to
    // R, G and B through the matrix's translation row, e.g. 50000 gives level 50 and an offset of
    // 0.3, so a channel at 0.5 becomes 0.8.
    float level = (float) Convert.ToInt32(brightness / 1000.0);
    float offset = 0.006f * level;
    float[][] newColorMatrix = new float[5][]
    {
      new float[5]{ 1f, 0.0f, 0.0f, 0.0f, 0.0f },
      new float[5]{ 0.0f, 1f, 0.0f, 0.0f, 0.0f },
      new float[5]{ 0.0f, 0.0f, 1f, 0.0f, 0.0f },
      new float[5]{ 0.0f, 0.0f, 0.0f, 1f, 0.0f },
      new float[5]{ offset, offset, offset, 0.0f, 1f }
    };
    ColorMatrix colorMatrix = new ColorMatrix(newColorMatrix);
    ImageAttributes imageAttr = new ImageAttributes();
    imageAttr.SetColorMatrix(colorMatrix);
    if ((image.PixelFormat & PixelFormat.Indexed) != 0)
      image = (Image) new Bitmap(image);
    Graphics graphics = Graphics.FromImage(image);
    try
    {
      Rectangle destRect = new Rectangle(0, 0, image.Width, image.Height);
      graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttr);
    }
    finally
    {
      graphics.Dispose();
    }
    return image;
  }

  /// <summary>
  /// Modifies the image in place (an indexed image is first copied to a new bitmap, which is
  /// returned); the channel scale is contrast/1000/20, and the offset (1-a)/2
  /// keeps mid-grey at 0.5, so 20000 gives a=1 and no change.
  /// </summary>
  private Image ApplyContrast(Image image, double contrast)
  {
    // For example, contrast 40000 gives a=2 and shift=-0.5, so a channel at 0.75 becomes 1.0 and
    // one at 0.25 becomes 0.0.
    float level = (float) contrast / 1000f;
    float scaled = level / 20f;
    float a = scaled;
    float shift = (float) (1.0 - (double) a) / 2f;
    float[][] newColorMatrix = new float[5][]
    {
      new float[5]{ a, 0.0f, 0.0f, 0.0f, 0.0f },
      new float[5]{ 0.0f, a, 0.0f, 0.0f, 0.0f },
      new float[5]{ 0.0f, 0.0f, a, 0.0f, 0.0f },
      new float[5]{ 0.0f, 0.0f, 0.0f, 1f, 0.0f },
      new float[5]{ shift, shift, shift, 0.0f, 1f }
    };
    ColorMatrix colorMatrix = new ColorMatrix(newColorMatrix);
    ImageAttributes imageAttr = new ImageAttributes();
    imageAttr.SetColorMatrix(colorMatrix);
    if ((image.PixelFormat & PixelFormat.Indexed) != 0)
      image = (Image) new Bitmap(image);
    Graphics graphics = Graphics.FromImage(image);
    try
    {
      Rectangle destRect = new Rectangle(0, 0, image.Width, image.Height);
      graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttr);
    }
    finally
    {
      graphics.Dispose();
    }
    return image;
  }

  private Image ToGrayscale(Image image)
  {
    // The input is copied first, so the caller's image is left unchanged and the copy is drawn
    // onto itself.
    Bitmap result = new Bitmap(image);
    // Each output channel is the same weighted sum 0.299R + 0.587G + 0.114B, while alpha passes
    // through unchanged.
    float[][] newColorMatrix = new float[5][]
    {
      new float[5]{ 0.299f, 0.299f, 0.299f, 0.0f, 0.0f },
      new float[5]{ 0.587f, 0.587f, 0.587f, 0.0f, 0.0f },
      new float[5]{ 0.114f, 0.114f, 0.114f, 0.0f, 0.0f },
      new float[5]{ 0.0f, 0.0f, 0.0f, 1f, 0.0f },
      new float[5]{ 0.0f, 0.0f, 0.0f, 0.0f, 1f }
    };
    ColorMatrix colorMatrix = new ColorMatrix(newColorMatrix);
    ImageAttributes imageAttr = new ImageAttributes();
    imageAttr.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
    Graphics graphics = Graphics.FromImage((Image) result);
    try
    {
      Rectangle destRect = new Rectangle(0, 0, result.Width, result.Height);
      graphics.DrawImage((Image) result, destRect, 0, 0, result.Width, result.Height, GraphicsUnit.Pixel, imageAttr);
    }
    finally
    {
      graphics.Dispose();
    }
    return (Image) result;
  }

  private MemoryStream GetShapeStream(ShapeNode shape)
  {
    NodeKind kind = shape.kus().GetAlignment();
    // For kind 5 the target document is temporarily resized, rendered in the document's format,
    // then restored to the width and height saved beforehand, so the shared document keeps its
    // size after rendering.
    if (kind == (NodeKind) 5)
    {
      WorkbookContext2 document = ((BaseRecord) (object) shape.kus()).Target();
      float scale;
      // The zoom percentage becomes a factor, e.g. 150 gives 1.5. It is used only when it lies
      // strictly between scaleFactors[1] and scaleFactors[0]; otherwise the midpoint of the two is
      // used.
      float zoom = this.Book.lpz().wik() / 100f;
      if (zoom > this.scaleFactors[1] && zoom < this.scaleFactors[0])
        scale = zoom;
      else
        scale = (float) (this.scaleFactors[0] + this.scaleFactors[1]) / 2f;
      int width = document.roy().ComputeWidthPixels();
      int height = document.roy().ComputeHeightPixels();
      document.roy().ApplyWidthPixels((int) (document.roy().ComputeWidthPixels() * (this.scaleFactors[0] / scale)));
      document.roy().ApplyHeightPixels((int) (document.roy().ComputeHeightPixels() * (this.scaleFactors[1] / scale)));
      MemoryStream memoryStream = new MemoryStream();
      document.rpf((Stream) memoryStream, this.Document.__n9400f1b21cb527d7fa3d3eab);
      memoryStream.Seek(0L, SeekOrigin.Begin);
      document.roy().ApplyWidthPixels(width);
      document.roy().ApplyHeightPixels(height);
      return memoryStream;
    }
    if (kind == (NodeKind) 8)
    {
      // Kinds 8 and 24 use their last item index; an item count of 0 gives -1, which
      // GetPictureStream answers with an empty stream. Any other kind returns null.
      int pictureIndex = ((PictureShape) (object) shape.kus()).ItemCount() - 1;
      return this.GetPictureStream(shape, pictureIndex);
    }
    if (kind == (NodeKind) 24)
    {
      int itemIndex = ((CacheItem) (object) shape.kus()).GetItemCount() - 1;
      return this.GetPictureStream(shape, itemIndex);
    }
    return (MemoryStream) null;
  }

  private DrawingGroup BuildMetafileGroup(ShapeNode shape, Stream stream, RectangleF bounds)
  {
    // A first load at the shape's size in inches is used only to read the two values that form the
    // picture's width and height; the stream is then rewound because that load consumed it, and
    // the picture is loaded again at that size.
    ImageDocument document = ImageDocument.__n454f63ac30c8322997ef025e(new PointF(0.0f, 0.0f), new SizeF((float) shape.kus().GetWidthInches(), (float) shape.kus().GetHeightInches()), stream);
    SizeF sizeF = new SizeF((float) document.__n482d9673cfee5de391f97fde().__n9400f1b21cb527d7fa3d3eab(), (float) document.__n482d9673cfee5de391f97fde().__n535fa30d7e25dd8a49f15367());
    stream.Position = 0L;
    document = ImageDocument.__n454f63ac30c8322997ef025e(new PointF(0.0f, 0.0f), sizeF, stream);
    DrawingGroup group = new DrawingGroup();
    ((Container) group).__n454f63ac30c8322997ef025e((DrawingElement) document);
    group.__n454f63ac30c8322997ef025e(new Matrix2());
    // The scale maps the picture onto bounds, e.g. a bounds width of 200 over a picture width of
    // 100 gives scaleX 2. It is applied to the group's fresh Matrix2 after a call with the bounds'
    // origin.
    float scaleX = (float) ((double) bounds.Width / document.__n482d9673cfee5de391f97fde().__n9400f1b21cb527d7fa3d3eab());
    float scaleY = (float) ((double) bounds.Height / document.__n482d9673cfee5de391f97fde().__n535fa30d7e25dd8a49f15367());
    group.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(bounds.X, bounds.Y);
    group.__n1253e9373e781b7500266caa().__n19581e27de7ced00ff1ce50b(scaleX, scaleY);
    return group;
  }
}
