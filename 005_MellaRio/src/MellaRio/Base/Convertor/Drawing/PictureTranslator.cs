/*
 * Turns drawing items of a worksheet page into positioned picture objects and hands them to ᜈ,
 * converting 96-per-inch pixel geometry into 72-per-inch points scaled by ᜑ. DrawPage copies the
 * page and ᜱ into fields of ᜈ before calling it, and clears ᜈ.ᜑ afterwards. DrawItem locks xlu and
 * sends each item either to this.ᜀ or to DrawPicture, which renders the item into a memory stream
 * and wraps it in a picture whose bounds may be padded. GetImageIntoStream and GetImages produce
 * image bytes for charts and pictures, and GetImages caches most of its decoded, colour-adjusted
 * and re-encoded results in xmg by zero-based index. SetImageBrightness, SetImageContrast and
 * BlackAndWhite apply GDI+ colour matrices.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Base.Convertor.Drawing
{
    internal partial class PictureTranslator : __n4e0ab5482245502371a99386
    {
        /// <summary>
        /// Copies ᜱ and the page into fields of ᜈ and then calls its argument-free methods, so each
        /// assignment has to stay ahead of the call that follows it. ᜈ.ᜑ is set to null on the way
        /// out, but an exception from any call would leave it as it was.
        /// </summary>
        private void DrawPage(sprᱢ page)
        {
            ᜈ.wks = ᜱ;
            this.ᜀ(page);
            ᜈ.ᜩ = page;
            ᜈ.ᜆ();
            ᜈ.ᜋ();
            // The second pass runs only when page.ᜠ() holds and page.ᜀ() is non-null. ᜩ is set
            // again right before ᜃ, so it holds this page even if the calls above changed it.
            if (page.ᜠ() && page.ᜀ() != null)
            {
                ᜈ.ᜪ = page.ᜀ();
                ᜈ.ᜩ = page;
                ᜈ.ᜃ();
            }
            ᜈ.ᜑ = null;
        }

        /// <summary>
        /// Holding xlu keeps two threads from running this body at once on the same lock object.
        /// Item kinds ᜅ, ᜈ and 24 go to this.ᜀ, and all others go to DrawPicture. In both paths any
        /// exception is replaced by an xh carrying bsd.ᜀ or bsd.ᜍ respectively, so callers can tell
        /// which path failed but not the underlying error.
        /// </summary>
        private void DrawItem(ke item, bool skipBounds)
        {
            lock (xlu)
            {
                rk itemType = item.ᜁ();
                if (itemType == rk.ᜅ || itemType == rk.ᜈ || itemType == (rk)24)
                {
                    try
                    {
                        this.ᜀ(item, skipBounds);
                    }
                    catch (Exception)
                    {
                        throw new xh(bsd.ᜀ, RecordTableEnumerator.b("", 1));
                    }
                }
                else
                {
                    try
                    {
                        DrawPicture(item, skipBounds);
                    }
                    catch (Exception)
                    {
                        throw new xh(bsd.ᜍ, RecordTableEnumerator.b("", 1));
                    }
                }
            }
        }

        /// <summary>
        /// Position and size come from the item's rectangle ᝐ, scaled per axis by ᜑ[0] and ᜑ[1] and
        /// multiplied by 72/96 to turn 96-per-inch pixels into points. For example, a 200-wide
        /// rectangle with ᜑ[0] of 1.5 gives 300 and then 225 points.
        /// </summary>
        private void DrawPicture(ke item, bool skipBounds)
        {
            ᜈ.wky = (float)(item.ᜂ().ᝐ().Left * ᜑ[0]) * 72f / 96f;
            ᜈ.wkz = (float)(item.ᜂ().ᝐ().Top * ᜑ[1]) * 72f / 96f;
            // Width and height are floored at 1 before the 72/96 step, so even an empty shape
            // yields at least 0.75.
            ᜈ.wkf = Math.Max((float)(item.ᜂ().ᝐ().Width * ᜑ[0]), 1f) * 72f / 96f;
            ᜈ.wke = Math.Max((float)(item.ᜂ().ᝐ().Height * ᜑ[1]), 1f) * 72f / 96f;
            ConverterSetting emfSetting = new ConverterSetting();
            emfSetting.ImageFormat = ᜱ.ᜆ;
            // Saved so they can be written back at the end of the method.
            int oldWidth = item.ᜂ().ញ();
            int oldHeight = item.ᜂ().eog();

            if (ᜈ.wke * ᜈ.wkf != 0f)
            {
                MemoryStream memoryStream = new MemoryStream();
                // Item kind 24 is always rendered as EMF regardless of ᜱ.ᜆ, and every other kind
                // uses the format in ᜱ.ᜆ.
                if (item.ᜁ() != (rk)24)
                {
                    item.ᜂ().ᜀ(memoryStream, emfSetting);
                }
                else
                {
                    emfSetting.ImageFormat = ImageFormat.Emf;
                    item.ᜂ().ᜀ(memoryStream, emfSetting);
                }
                // Rewound so whatever reads the rendered bytes next starts at the first byte.
                memoryStream.Seek(0L, SeekOrigin.Begin);

                RectangleF shapeRect = item.ᜂ().ᝐ();
                // Nothing is handed to ᜈ when the shape rectangle has zero or negative area,
                // though the stream has already been rendered.
                if (shapeRect.Height * item.ᜂ().ᝐ().Width > 0f)
                {
                    // The offsets wkg and wkh are added to the item's point position to place it
                    // on the page. Unlike wkf and wke, the width and height here are not floored
                    // at 1.
                    float left = ᜈ.wkg + ᜈ.wky;
                    float top = ᜈ.wkh + ᜈ.wkz;
                    float width = (float)(item.ᜂ().ᝐ().Width * ᜑ[0] * 72d / 96d);
                    RectangleF rect = new RectangleF(left, top, width,
                                                     (float)(item.ᜂ().ᝐ().Height * ᜑ[1] * 72d / 96d));
                    __nddbe09fb9902709d1e237b9a pic;

                    // Unless ᝑ() is 20 and both enh() values are 0, ᜁ builds the picture from the
                    // rendered stream. In that one case the stream is not used; instead, a copy of
                    // the object from sprℼ.ᜁ gets a transform translated by (wkg, wkh) and scaled
                    // by ᜑ.
                    if (item.ᜂ().ᝑ() != (hd)20 ||
                        item.ᜂ().enh().ᜉ() != 0 ||
                        item.ᜂ().enh().ᜀ() != 0)
                    {
                        pic = ᜁ(item, memoryStream, rect);
                    }
                    else
                    {
                        pic = new __nddbe09fb9902709d1e237b9a();
                        __nddbe09fb9902709d1e237b9a lastPic = sprℼ.ᜁ(item.ᜂ());
                        ((__n4e0ab5482245502371a99386)pic).ᜁ((__n0cc781a308bada69a0ebce32)lastPic);
                        pic.ᜀ(new sprⲘ());
                        pic.ᜀ().ᜀ(ᜈ.wkg, ᜈ.wkh);
                        pic.ᜀ().ᜁ((float)ᜑ[0], (float)ᜑ[1]);
                    }

                    // The bounds grow by half a unit on every side, so rect (10, 20, 30, 40)
                    // becomes (9.5, 19.5, 31, 41). With skipBounds set, the bounds are left unset.
                    if (!skipBounds)
                    {
                        pic.ᜀ(new __n351da7eba308db75b2b8819a(
                            rect.X - 0.5f,
                            rect.Y - 0.5f,
                            rect.Width + 1f,
                            rect.Height + 1f));
                    }
                    ᜈ.ᜀ((__n0cc781a308bada69a0ebce32)pic);
                }
                memoryStream.Seek(0L, SeekOrigin.Begin);
            }

            // The two values read before rendering are written back, so when rendering completes
            // the item's ᜎ/eoh state matches what it was on entry.
            item.ᜂ().ᜎ(oldWidth);
            item.ᜂ().eoh(oldHeight);
        }

        /// <summary>
        /// Returns the image bytes for a zero-based picture index, rewound to position 0. A cached
        /// stream in xmg wins, and an index outside the picture list yields an empty stream.
        /// Otherwise the raw bytes are decoded, adjusted and re-encoded, then stored in xmg for
        /// reuse. Every caller gets the same stream object, so each use relies on the rewind done
        /// here.
        /// </summary>
        private MemoryStream GetImages(ke item, int index)
        {
            MemoryStream memoryStream = new MemoryStream();
            if (xmg[index] != null)
            {
                memoryStream = (MemoryStream)xmg[index];
                memoryStream.Seek(0L, SeekOrigin.Begin);
                return memoryStream;
            }

            if (index < 0 || index >= xme.jvf().ᜂ().Count)
            {
                memoryStream.Seek(0L, SeekOrigin.Begin);
                return memoryStream;
            }

            sprᣞ picture = xme.jvf().ᜂ().ᜀ(index);
            sprᰈ pictureData = br.ᜀ(picture);
            if (pictureData.ᜀ() == null)
            {
                memoryStream = (MemoryStream)xmg[index];
                memoryStream.Seek(0L, SeekOrigin.Begin);
                return memoryStream;
            }

            memoryStream.Write(pictureData.ᜀ(), 0, pictureData.ᜀ().Length);
            memoryStream.Seek(0L, SeekOrigin.Begin);
            bnj imageFormat = aau.ᜀ(memoryStream);
            // When the detected format is bnj.ᜁ or bnj.ᜂ and the target format is EMF, the raw
            // bytes are returned untouched. This skips every adjustment below and the xmg cache,
            // so this case is rebuilt on each call.
            if ((imageFormat == bnj.ᜁ || imageFormat == bnj.ᜂ) &&
                ᜱ.ᜆ == ImageFormat.Emf)
            {
                return memoryStream;
            }

            // GDI+ needs the source stream to stay open for as long as the Image lives, so a fresh
            // stream takes over the variable instead of the old one being reused or disposed.
            Image image = Image.FromStream(memoryStream);
            memoryStream = new MemoryStream();

            if (item != null &&
                item.ᜂ() != null &&
                item.ᜂ().ᜡ() != null &&
                item.ᜂ().ᜡ().els != null)
            {
                // Only the first colour (ᜀ) sets the transparent key. The second just has to be
                // non-null, and it counts toward the non-empty test.
                CellsColor color = item.ᜂ().ᜡ().els.ᜀ;
                CellsColor color2 = item.ᜂ().ᜡ().els.ᜂ;
                if (color != null && color2 != null &&
                    (color.Color != Color.Empty || color2.Color != Color.Empty))
                {
                    // Colours within 24 of the key on each channel, clamped to 0..255, become
                    // transparent. A key of (100, 200, 250) gives the range (76, 176, 226) to
                    // (124, 224, 255).
                    int num = 24;
                    ImageAttributes attributes = new ImageAttributes();
                    Color lowColor = Color.FromArgb(0,
                                                    Math.Max(color.Color.R - num, 0),
                                                    Math.Max(color.Color.G - num, 0),
                                                    Math.Max(color.Color.B - num, 0));
                    Color highColor = Color.FromArgb(0,
                                                     Math.Min(color.Color.R + num, 255),
                                                     Math.Min(color.Color.G + num, 255),
                                                     Math.Min(color.Color.B + num, 255));
                    attributes.SetColorKey(lowColor, highColor);
                    // Redrawing onto a new bitmap applies the colour key. The result is saved as
                    // PNG so the transparency survives, and that PNG stream has to stay open
                    // behind the new Image.
                    Image image3 = new Bitmap(image.Width, image.Height);
                    Graphics graphics = Graphics.FromImage(image3);
                    graphics.DrawImage(image, new Rectangle(0, 0, image3.Width, image3.Height),
                                       0, 0, image3.Width, image3.Height,
                                       GraphicsUnit.Pixel, attributes);
                    MemoryStream memoryStream2 = new MemoryStream();
                    image3.Save(memoryStream2, ImageFormat.Png);
                    image = Image.FromStream(memoryStream2);
                }
            }

            if (item != null &&
                item.ᜂ() != null &&
                item.ᜂ().ᜡ() != null)
            {
                // Adjustments run in a fixed order: colour key, brightness, contrast, then
                // grayscale, each working on the output of the one before. A value of 0 skips
                // brightness or contrast.
                if (item.ᜂ().ᜡ().ᜈ() != 0d)
                    image = SetImageBrightness(image, item.ᜂ().ᜡ().ᜈ());
                if (item.ᜂ().ᜡ().ᜉ() != 0d)
                    image = SetImageContrast(image, item.ᜂ().ᜡ().ᜉ());
                if (item.ᜂ().ᜡ().ᜀ())
                    item.ᜂ().ᜡ().ᜅ();
                if (item.ᜂ().ᜡ().ᜆ())
                    image = BlackAndWhite(image);
            }

            // Images under 8 pixels in either dimension go through aau.ᜁ, 32bppRgb images go
            // through aau.ᜀ with 90, and all others go through aau.ᜀ with no extra argument.
            if (image.Width < 8 || image.Height < 8)
                aau.ᜁ(image, memoryStream);
            else if (image.PixelFormat == PixelFormat.Format32bppRgb)
                aau.ᜀ(image, memoryStream, 90L);
            else
                aau.ᜀ(image, memoryStream);

            memoryStream.Seek(0L, SeekOrigin.Begin);
            xmg[index] = memoryStream;
            return memoryStream;
        }

        /// <summary>
        /// The input divided by 1000 is rounded to the nearest whole step (ties to even), and each
        /// step adds 0.006 of full scale to red, green and blue through the translation row. For
        /// example, 50000 gives 50 steps, adding 0.3, about 76 of 255. Graphics cannot draw into an
        /// indexed-format image, so those are copied to a new Bitmap first; otherwise the input
        /// image itself is redrawn and returned.
        /// </summary>
        private Image SetImageBrightness(Image img, double brightness)
        {
            int level = Convert.ToInt32(brightness / 1000d);
            float b = 0.006f * level;

            var matrix = new ColorMatrix(new[] {new[] { 1.0f, 0.0f, 0.0f, 0.0f, 0.0f },
                        new[] { 0.0f, 1.0f, 0.0f, 0.0f, 0.0f },
                        new[] { 0.0f, 0.0f, 1.0f, 0.0f, 0.0f },
                        new[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.0f },
                        new[] { b, b, b, 0.0f, 1.0f }});

            var attributes = new ImageAttributes();
            attributes.SetColorMatrix(matrix);
            if ((img.PixelFormat & PixelFormat.Indexed) != 0)
                img = new Bitmap(img);

            var graphics = Graphics.FromImage(img);
            try
            {
                Rectangle rect = new Rectangle(0, 0, img.Width, img.Height);
                graphics.DrawImage(img, rect, 0, 0, img.Width, img.Height,
                                   GraphicsUnit.Pixel, attributes);
            }
            finally
            {
                graphics.Dispose();
            }

            return img;
        }

        /// <summary>
        /// Each channel v becomes a·v + (1 − a)/2 with a = input / 1000, which stretches or
        /// squeezes values around the mid-point 0.5. An input of 1000 leaves the image unchanged,
        /// while 500 maps 0 to 0.25 and 1 to 0.75. Indexed images are copied first, as in
        /// SetImageBrightness, and the image is redrawn onto itself.
        /// </summary>
        private System.Drawing.Image SetImageContrast(System.Drawing.Image img,
                                         double saturation)
        {
            // 带颜色矩阵的过滤器
            float sat = (float)saturation / 1000f;


            float a = sat;
            float s = (float)((1f - sat) / 2f);

            var matrix = new System.Drawing.Imaging.ColorMatrix(new[] {new[] { a, 0.0f, 0.0f, 0.0f, 0.0f },
                        new[] { 0.0f, a, 0.0f, 0.0f, 0.0f },
                        new[] { 0.0f, 0.0f, a, 0.0f, 0.0f },
                        new[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.0f },
                        new[] { s, s, s, 0.0f, 1.0f }});

            var attributes = new System.Drawing.Imaging.ImageAttributes();
            attributes.SetColorMatrix(matrix);
            if ((img.PixelFormat & PixelFormat.Indexed) != 0)
                img = new Bitmap(img);

            var graphics = System.Drawing.Graphics.FromImage(img);
            try
            {
                Rectangle rect = new Rectangle(0, 0, img.Width, img.Height);
                graphics.DrawImage(img, rect, 0, 0, img.Width, img.Height,
                                             System.Drawing.GraphicsUnit.Pixel,
                                             attributes);
            }
            finally
            {
                graphics.Dispose();
            }

            return img;
        }

        /// <summary>
        /// Produces grayscale, not a two-level image: every output channel gets 0.299 R + 0.587 G +
        /// 0.114 B, the BT.601 luma weights, and alpha is kept. The input is always copied to a new
        /// Bitmap, which is drawn onto itself and returned, so the original image is left
        /// unchanged.
        /// </summary>
        private System.Drawing.Image BlackAndWhite(
          System.Drawing.Image img)
        {
            Bitmap bitmap = new Bitmap(img);
            float[][] matrix = {
            new float[] { 0.299f, 0.299f, 0.299f, 0.0f, 0.0f },
            new float[] { 0.587f, 0.587f, 0.587f, 0.0f, 0.0f },
            new float[] { 0.114f, 0.114f, 0.114f, 0.0f, 0.0f },
            new float[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.0f },
            new float[] { 0.0f, 0.0f, 0.0f, 0.0f, 1.0f }
        };
            var cMatrix = new System.Drawing.Imaging.ColorMatrix(matrix);

            var attributes = new System.Drawing.Imaging.ImageAttributes();
            attributes.SetColorMatrix(cMatrix,
                                           System.Drawing.Imaging.ColorMatrixFlag
                                            .Default,
                                           System.Drawing.Imaging.ColorAdjustType
                                             .Bitmap);

            var graphics = System.Drawing.Graphics.FromImage(bitmap);
            try
            {
                Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                graphics.DrawImage(bitmap, rect, 0, 0, bitmap.Width,
                                             bitmap.Height,
                                             System.Drawing.GraphicsUnit.Pixel,
                                             attributes);
            }
            finally
            {
                graphics.Dispose();
            }

            return bitmap;
        }

        /// <summary>
        /// Charts (ᜅ) are rendered directly. Kinds ᜈ and 24 are looked up through GetImages, with
        /// their one-based picture number turned into a zero-based index, and any other kind gives
        /// null.
        /// </summary>
        private MemoryStream GetImageIntoStream(ke item)
        {
            MemoryStream memoryStream;
            rk shapeType = item.ᜂ().ᜨ();
            if (shapeType == rk.ᜅ)
            {
                xf chart = ((bbk)item.ᜂ()).ᜁ();
                float ratio = 0f;
                // The zoom, as a fraction, is used as the ratio only when it lies strictly between
                // ᜑ[1] and ᜑ[0]; otherwise the average of the two is used. With ᜑ = {1.5, 1.0},
                // zoom 120 gives 1.2, scaling by 1.25 and about 0.83, while zoom 200 gives 1.25,
                // scaling by 1.2 and 0.8.
                float zoom = xlv.ᝇ().ᜤ() / 100f;
                if (zoom > ᜑ[1] && zoom < ᜑ[0])
                    ratio = zoom;
                else
                    ratio = (float)(ᜑ[0] + ᜑ[1]) / 2f;

                // The two chart values are temporarily scaled, truncated to int, for rendering and
                // then restored, so the chart keeps its settings.
                int width = chart.jdy().ញ();
                int height = chart.jdy().eog();
                chart.jdy().ᜎ((int)(chart.jdy().ញ() * (ᜑ[0] / ratio)));
                chart.jdy().eoh((int)(chart.jdy().eog() * (ᜑ[1] / ratio)));
                memoryStream = new MemoryStream();
                chart.ᜀ(memoryStream, ᜱ.ᜆ);
                memoryStream.Seek(0L, SeekOrigin.Begin);
                chart.jdy().ᜎ(width);
                chart.jdy().eoh(height);
                return memoryStream;
            }

            if (shapeType == rk.ᜈ)
                return GetImages(item, ((rf)item.ᜂ()).ᜇ() - 1);

            if (shapeType == (rk)24)
                return GetImages(item, ((awx)item.ᜂ()).ᜊ() - 1);

            return null;
        }

        /// <summary>
        /// Loads the stream twice. The first load, sized by the item's ᜬ and ᝁ, only serves to read
        /// the image's own size from ᜌ; the stream is then rewound so the second load can use that
        /// size, which means the stream must be seekable. The resulting transform places the
        /// picture at the corner of the bounds and scales it by bounds over that size, so 150-wide
        /// bounds over a 300-wide image give sx = 0.5.
        /// </summary>
        private __nddbe09fb9902709d1e237b9a LoadFromStream(
          ke item, System.IO.Stream stream,
          RectangleF bounds)
        {
            __n3f3c72983a43705a0e9944a5 emfImage =
              __n3f3c72983a43705a0e9944a5.ᜀ(new System.Drawing.PointF(0, 0),
                                             new System.Drawing.SizeF(
                                               (float)item.ᜂ().ᜬ(),
                                               (float)item.ᜂ().ᝁ()),
                                             stream);

            System.Drawing.SizeF picSize =
              new
                System.Drawing.SizeF((float)emfImage.ᜌ().ᜅ(),
                                     (float)emfImage.ᜌ().ᜃ());

            stream.Position = 0;
            emfImage =
              __n3f3c72983a43705a0e9944a5.ᜀ(new System.Drawing.PointF(0, 0),
                                             picSize, stream);

            var pic = new __nddbe09fb9902709d1e237b9a();
            ((__n4e0ab5482245502371a99386)pic).ᜁ((__n0cc781a308bada69a0ebce32)emfImage);
            pic.ᜀ(new sprⲘ());
            float sx = 1f, sy = 1f;
            sx = (float)(bounds.Width / emfImage.ᜌ().ᜅ());
            sy = (float)(bounds.Height / emfImage.ᜌ().ᜃ());
            pic.ᜀ().ᜀ(bounds.X, bounds.Y);
            pic.ᜀ().ᜁ(sx, sy);
            return pic;
        }
    }
}
