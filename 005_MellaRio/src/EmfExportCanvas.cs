/// <summary>
/// Exports drawing output to the stream ifs, either as an EMF metafile or as a bitmap saved in
/// format ifq. Text calls turn string alignment into a top-left position and append a
/// TextLayoutBuilder element to the canvas ifh. ExportImage then places ifg on a MetafileCanvas
/// sized from ifo and ifp, and ElementRenderer draws that canvas onto a metafile or bitmap
/// Graphics. Several drawing overrides here do nothing, return null or throw NotSupportedException.
/// </summary>
internal class EmfExportCanvas:ImageExportBase
{
public EmfExportCanvas(int A_0,int A_1,System.Drawing.Imaging.ImageFormat A_2,MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_3,System.IO.Stream A_4,ExportDataSource A_5):base(A_0,A_1,A_2,A_3,A_4,A_5)
{
}
public override System.Drawing.Bitmap __n5feceb66ffc86f38d952786c()
{
return null;
}
public override void __n5feceb66ffc86f38d952786c(System.Drawing.Image image,System.Drawing.Rectangle destRect,int srcX,int srcY,int srcWidth,int srcHeight,System.Drawing.GraphicsUnit srcUnit)
{
return ;
}
public override void __n5feceb66ffc86f38d952786c(System.Drawing.Brush brush,System.Drawing.Region region)
{
throw new System.NotSupportedException();
}
protected override void __n5feceb66ffc86f38d952786c(System.Drawing.Region region,System.Drawing.Drawing2D.CombineMode mode)
{
return ;
}
/// <summary>
/// The string is measured only when LineAlignment is not Near, and Alignment is read only inside
/// that branch, so with Near line alignment both x and y pass through unchanged.
/// </summary>
protected override void __n5feceb66ffc86f38d952786c(string s,System.Drawing.Font font,System.Drawing.Brush brush,float x,float y,float width,float height,System.Drawing.StringFormat strFormat)
{
if (brush == null)
{
throw new System.ArgumentNullException("");
}
if (font == null)
{
throw new System.ArgumentNullException("");
}
if (strFormat != null && strFormat.LineAlignment != System.Drawing.StringAlignment.Near)
{
// The measured size is compared with the box to get the offset: for a 100-high box and 20-high
// text, Center gives (100-20)/2 = 40 and Far gives 80.
System.Drawing.SizeF stringSize = this.iga(s, font, new System.Drawing.SizeF(width, height));
float boxWidth = width;
float boxHeight = height;
// An infinite width means there is no box, so both box sides become 0 and the offsets below come
// out zero or negative.
if (float.IsPositiveInfinity(width))
{
boxWidth = boxHeight = 0f;
}
if ((strFormat.FormatFlags & System.Drawing.StringFormatFlags.DirectionVertical) != (System.Drawing.StringFormatFlags)0)
{
throw new System.ArgumentNullException("");
}
float single = 0f;
float single2 = 0f;
if (strFormat.LineAlignment == System.Drawing.StringAlignment.Center)
{
single2 = (boxHeight - stringSize.Height) / 2f;
}
else if (strFormat.LineAlignment == System.Drawing.StringAlignment.Far)
{
single2 = boxHeight - stringSize.Height;
}
if (strFormat.Alignment == System.Drawing.StringAlignment.Center)
{
single = (boxWidth - stringSize.Width) / 2f;
}
else if (strFormat.Alignment == System.Drawing.StringAlignment.Far)
{
single = boxWidth - stringSize.Width;
}
// Negative offsets, from text larger than its box, are ignored, so the text is never moved up or
// left of x, y.
if (single > 0f)
{
x = x + single;
}
if (single2 > 0f)
{
y = y + single2;
}
}
DrawString(s, font, brush, x, y);
}

/// <summary>
/// Point sizes pass through and Pixel or Display sizes go through UnitMath.auvn; any other unit
/// throws NotSupportedException, and the result is multiplied by ifc.
/// </summary>
private float GetFontSize(System.Drawing.Font A_0)
{
float num;
if (A_0.Unit == System.Drawing.GraphicsUnit.Point)
{
num = A_0.Size;
}
else if (A_0.Unit == System.Drawing.GraphicsUnit.Pixel || A_0.Unit == System.Drawing.GraphicsUnit.Display)
{
num = (float)UnitMath.auvn(A_0.Size, __n19581e27de7ced00ff1ce50b());
}
else
{
throw new System.NotSupportedException();
}
return num * ifc;
}

protected override void __n5feceb66ffc86f38d952786c(float x0,float x1,float x2,float x3,System.Drawing.Image x4)
{
return;
}

/// <summary>
/// Builds one text element and appends it to ifh, and any brush other than a SolidBrush is drawn
/// black.
/// </summary>
private void DrawString(string s,System.Drawing.Font font,System.Drawing.Brush brush,float x,float y)
{
var recordEx = new TextLayoutBuilder();
recordEx.__nad57366865126e55649ecb23(ImageExportBase.iga(ifd.kfb().Clone()));
recordEx.__nad57366865126e55649ecb23(s);
recordEx.__nad57366865126e55649ecb23(((FontFactory)ServiceLocator.__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c(font.Name, GetFontSize(font), font.Style));
var solidBrush = brush as System.Drawing.SolidBrush;
if (solidBrush != null)
{
recordEx.__nad57366865126e55649ecb23(ColorBrushFactory.__ne7f6c011776e8db7cd330b54(solidBrush.Color));
}
else
{
recordEx.__nad57366865126e55649ecb23(ColorBrushFactory.__ne7f6c011776e8db7cd330b54(System.Drawing.Color.Black));
}
// This reads a value back from the builder, so it depends on the steps above having run first.
recordEx.__nad57366865126e55649ecb23(new System.Drawing.PointF(this.iga(x), this.iga(y + recordEx.__n85daaf6f7055cd5736287fae().__n6f4b6612125fb3a0daecd279())));
((DrawingCanvas)ifh).__n16dc368a89b428b248548431((DrawingElement)recordEx);
}

internal override float __n5feceb66ffc86f38d952786c(float value,float w)
{
return value;
}

internal override float __n5feceb66ffc86f38d952786c(float value)
{
return this.iga(value, __n19581e27de7ced00ff1ce50b());
}

/// <summary>
/// ift, when present, is invoked first; a null matrix on ifg is replaced by a 0.75 scale matrix,
/// otherwise 0.75, 0.75 is passed to the existing matrix.
/// </summary>
public override GraphicsTransform GetGraphics()
{
if (ift != null)
{
ift.__n6b86b273ff34fce19d6b804e();
}
if (AffineMatrix.__n19581e27de7ced00ff1ce50b(ifg.__nad57366865126e55649ecb23(), (AffineMatrix)null))
{
ifg.__nad57366865126e55649ecb23(new AffineMatrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
}
else
{
ifg.__nad57366865126e55649ecb23().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
}
return ifg;
}

public override void ExportImage()
{
// Width and height go through different conversion calls, so the canvas size is not a plain copy
// of ifo and ifp.
var num = (float)UnitMath.auvn(ifo, __n19581e27de7ced00ff1ce50b());
var num2 = (float)UnitMath.auvn(ifp, __n4a44dc15364204a80fe80e90());
var value = new MetafileCanvas(new System.Drawing.SizeF(num, num2), 0);
((DrawingCanvas)value).__n16dc368a89b428b248548431((DrawingElement)ifg);
System.Drawing.GraphicsUnit srcUnit = System.Drawing.GraphicsUnit.Pixel;
// Only ImageFormat.Emf yields a metafile, and every other format is rasterized.
if (ifq.Equals(System.Drawing.Imaging.ImageFormat.Emf))
{
createEmfMetafile(value, srcUnit);
}
else
{
createOtherMimeBitmap(value, srcUnit);
}
}

/// <summary>
/// Renders onto an ifo by ifp bitmap and saves it to ifs in format ifq; both GDI+ objects are
/// disposed even when rendering throws.
/// </summary>
private void createOtherMimeBitmap(MetafileCanvas A_0,System.Drawing.GraphicsUnit A_1)
{
System.Drawing.Bitmap image = null;
System.Drawing.Graphics graphic = null;
try
{
image = new System.Drawing.Bitmap(ifo, ifp);
graphic = System.Drawing.Graphics.FromImage(image);
graphic.PageUnit = A_1;
var renderer = new ElementRenderer();
renderer.__n9400f1b21cb527d7fa3d3eab((DrawingElement)A_0, graphic);
image.Save(ifs, ifq);
}
finally
{
if (graphic != null)
{
graphic.Dispose();
}
if (image != null)
{
image.Dispose();
}
}
}

private void createEmfMetafile(MetafileCanvas A_0, System.Drawing.GraphicsUnit A_1)
{
System.Drawing.Bitmap bitmap = null;
System.Drawing.Graphics image = null;
System.IntPtr hWnd = System.IntPtr.Zero;
System.Drawing.Imaging.Metafile emfMetafile = null;
System.Drawing.Graphics graphic = null;
try
{
// The 1x1 bitmap at resolution ifu only supplies the reference device context for the metafile,
// which is written straight into ifs.
bitmap = new System.Drawing.Bitmap(1, 1);
bitmap.SetResolution(ifu, ifu);
image = System.Drawing.Graphics.FromImage(bitmap);
hWnd = image.GetHdc();
emfMetafile = new System.Drawing.Imaging.Metafile(ifs, hWnd, new System.Drawing.RectangleF(0f, 0f, ifo, ifp), System.Drawing.Imaging.MetafileFrameUnit.Pixel, MetafileExporter.emfType);
graphic = System.Drawing.Graphics.FromImage(emfMetafile);
graphic.PageUnit = A_1;
var renderer = new ElementRenderer();
renderer.__n9400f1b21cb527d7fa3d3eab((DrawingElement)A_0, graphic);
}
finally
{
if (emfMetafile != null)
{
emfMetafile.Dispose();
}
if (graphic != null)
{
graphic.Dispose();
}
// ReleaseHdc must come before disposing the Graphics that handed out the handle, and it runs only
// if GetHdc succeeded.
if (hWnd != System.IntPtr.Zero)
{
image.ReleaseHdc(hWnd);
}
if (image != null)
{
image.Dispose();
}
if (bitmap != null)
{
bitmap.Dispose();
}
}
}
}
