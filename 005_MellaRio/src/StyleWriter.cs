/*
 * Renders a workbook context as a bitmap, an image file, an image stream, a JPEG or a metafile, or
 * as a page context for previews. Each entry point first checks CanExport. Render then calls
 * InitializeCanvas, which builds a BoundsSource or a CellRegionStyles canvas depending on
 * hasPalette, fills it from the workbook, and hands it to RenderFactory to create a ShapeContext.
 * The fields set by InitializeCanvas are read by later calls, so GetBitmapCanvas and
 * GetMetafileCanvas only work after Render has run. When the license check fails, a warning is
 * drawn onto bitmaps or passed to metafile output.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StyleWriter : IDisposable
{
  /// <summary>
  /// IsLicenseValid counts a license as full only when its resolved type equals this value.
  /// </summary>
  private const LicenseType FullLicenseType = (LicenseType) 2;

  private WorkbookContext workbook;
  /// <summary>
  /// Points at whichever of boundsSource or inputStream the last InitializeCanvas created, and all
  /// canvas setters go through it.
  /// </summary>
  private CellStyleSource outputFactory;
  private BoundsSource boundsSource;
  private CellRegionStyles inputStream;
  private ConverterSetting settings;
  private StyleSheet2 palette;
  private bool hasNames;
  /// <summary>
  /// When true, hasPalette follows the context's image mode instead of the style sheet's palette
  /// flag.
  /// </summary>
  internal bool useImageMode;
  /// <summary>
  /// Set through SetLicense; when null, IsLicenseValid falls back to the component LicenseManager.
  /// </summary>
  private InternalLicense license;
  private bool optionFlag;
  /// <summary>
  /// Each InitializeCanvas overwrites this, so the initial true only matters before the first
  /// render.
  /// </summary>
  private bool hasPalette = true;

  internal StyleWriter(ConverterSetting settings)
  {
    this.settings = settings;
    // A null argument is replaced by default settings, so later writes such as JPEGQuality always
    // have an object to set.
    if (this.settings == null)
      this.settings = new ConverterSetting();
  }

  /// <summary>
  /// Returns false for a sheet with zero columns or zero rows, or for any of the four unsupported
  /// kinds. Callers then return null or write nothing.
  /// </summary>
  private bool CanExport(WorkbookContext context)
  {
    if (context.GetDimensions().GetColumnCount() == 0)
      return false;
    if (context.GetDimensions().GetRowCount() == 0)
      return false;
    switch (context.GetKind())
    {
      case TokenKind.Unsupported1:
      case TokenKind.Unsupported2:
      case TokenKind.Unsupported3:
      case TokenKind.Unsupported4:
        return false;
    }
    return true;
  }

  private ShapeContext Render(WorkbookContext context, Stream stream, ImageFormat format)
  {
    InitializeCanvas(context);
    int mode = RenderFactory.DefaultMode;
    // The shape is sized from the canvas just built; a null stream gives an in-memory render.
    ShapeContext shape = RenderFactory.Create(mode, outputFactory.GetSize().Width, outputFactory.GetSize().Height, format, settings, stream, outputFactory);
    return shape;
  }

  internal void SaveImageByExtension(string fileName, WorkbookContext context)
  {
    if (!CanExport(context))
      return;
    ImageFormat imageFormat = ImageFormat.Bmp;
    // Bmp is passed as the fallback when the extension does not map to a format.
    imageFormat = FormatResolver.FromExtension(Path.GetExtension(fileName), imageFormat);
    SaveImageWithFormat(fileName, imageFormat, context);
  }

  internal void SetLicense(InternalLicense license)
  {
    this.license = license;
  }

  /// <summary>
  /// Returns null for a context that cannot be exported or when no shape is created. Without a
  /// valid license, the warning is painted directly onto the returned bitmap.
  /// </summary>
  internal Bitmap CreateBitmap(WorkbookContext context)
  {
    if (!CanExport(context))
      return null;
    ImageFormat bmp = ImageFormat.Bmp;
    ShapeContext shape = Render(context, null, bmp);
    if (shape == null)
      return null;
    Bitmap bitmap = shape.GetBitmap();
    Graphics graphics = Graphics.FromImage(bitmap);
    if (!IsLicenseValid())
      DrawWarning(graphics);
    return bitmap;
  }

  /// <summary>
  /// An explicitly set, valid license is treated as full; otherwise the LicenseManager result for
  /// MellaRio.Workbook decides the type.
  /// </summary>
  private bool IsLicenseValid()
  {
    LicenseType licenseType = default(LicenseType);
    if (license != null && LicenseHelper.IsValid(license))
    {
      licenseType = FullLicenseType;
    }
    else
    {
      System.ComponentModel.License componentLicense = null;
      System.ComponentModel.LicenseManager.IsValid(typeof (MellaRio.Workbook), this, out componentLicense);
      licenseType = LicenseHelper.GetLicenseType(componentLicense);
    }
    // A license with this product name passes whatever type was resolved above, including when
    // LicenseHelper.IsValid failed.
    if (license != null && license.ProductName == RecordTableEnumerator.GetString("{(Z", 19))
      return true;
    return licenseType == FullLicenseType;
  }

  /// <summary>
  /// Each line is measured, then drawn in a rectangle of its own size starting at (10, 20), in red
  /// at alpha 153 of 255. Y moves down by each line's height, so extra lines would stack.
  /// </summary>
  internal static void DrawWarning(Graphics graphics)
  {
    Font font = new Font(RecordTableEnumerator.GetString("", 10), 10f);
    string[] lines = new string[1]
    {
      RecordTableEnumerator.GetString("", 10) + NameValidator.GetNotice()
    };
    SizeF[] sizes = new SizeF[lines.Length];
    PointF point = new PointF(0.0f, 0.0f);
    for (int index = 0; index < lines.Length; ++index)
      sizes[index] = graphics.MeasureString(lines[index], font);
    point.Y = 20f;
    point.X = 10f;
    for (int index = 0; index < lines.Length; ++index)
    {
      Brush brush = new SolidBrush(Color.FromArgb(153, 255, 0, 0));
      graphics.DrawString(lines[index], font, brush, new RectangleF(point, sizes[index]));
      point.Y = point.Y + sizes[index].Height;
    }
  }

  internal void SaveImageWithFormat(string fileName, ImageFormat format, WorkbookContext context)
  {
    // The check runs before the FileStream is opened, so contexts that cannot be exported leave no
    // file behind.
    if (!CanExport(context))
      return;
    // FileMode.Create replaces an existing file; the finally block closes the stream even if
    // rendering throws.
    FileStream fileStream = new FileStream(fileName, FileMode.Create);
    try
    {
      ShapeContext shape = Render(context, fileStream, format);
      if (shape != null)
        shape.Draw();
    }
    finally
    {
      if (fileStream != null)
        fileStream.Dispose();
    }
  }

  internal void SaveJpeg(string fileName, long quality, WorkbookContext context)
  {
    if (!CanExport(context))
      return;
    ImageFormat jpeg = ImageFormat.Jpeg;
    // The quality is stored on the shared settings, so it stays in effect for later renders by
    // this writer.
    settings.JPEGQuality = (int) quality;
    SaveImageWithFormat(fileName, jpeg, context);
  }

  internal void WriteJpeg(Stream stream, long quality, WorkbookContext context)
  {
    if (!CanExport(context))
      return;
    ImageFormat jpeg = ImageFormat.Jpeg;
    settings.JPEGQuality = (int) quality;
    WriteImage(stream, jpeg, context);
  }

  internal void WriteImage(Stream stream, ImageFormat format, WorkbookContext context)
  {
    WriteImageCore(stream, format, context, false);
  }

  /// <summary>
  /// The metafile path is taken only when asMetafile is set and the shape is a MetadorraRener;
  /// otherwise the shape draws normally. WriteImage always passes false.
  /// </summary>
  internal void WriteImageCore(Stream stream, ImageFormat format, WorkbookContext context, bool asMetafile)
  {
    if (!CanExport(context))
      return;
    ShapeContext shape = Render(context, stream, format);
    if (shape == null)
      return;
    if (asMetafile && shape is MetadorraRener)
    {
      ((MetadorraRener) shape).WriteMetafile(!IsLicenseValid());
      return;
    }
    shape.Draw();
  }

  internal GraphicsState RenderPreview(WorkbookContext context)
  {
    if (!CanExport(context))
      return null;
    CellStyleSource source = InitializeCanvas(context);
    int mode = RenderFactory.PageMode;
    // Uses page mode with no settings and no stream, and expects the factory to return an
    // EmfPageRenderer.
    EmfPageRenderer renderer = (EmfPageRenderer) RenderFactory.Create(mode, outputFactory.GetSize().Width, outputFactory.GetSize().Height, ImageFormat.Bmp, null, null, source);
    return renderer.GetPageContext();
  }

  /// <summary>
  /// Uses a temporary writer with default settings and useImageMode false, so InitializeCanvas
  /// picks the same canvas type as the palette test here. The canvas's graphics are released and
  /// the writer disposed before the canvas is returned.
  /// </summary>
  internal static CellStyleSource Convert(WorkbookContext context)
  {
    CellStyleSource result = null;
    StyleWriter writer = new StyleWriter(null);
    try
    {
      CellStyleSource source = null;
      try
      {
        if (context.GetWorkbook().GetStyleSheet().HasPalette())
          source = writer.GetMetafileCanvas(context);
        else
          source = writer.GetBitmapCanvas(context);
        result = source;
      }
      finally
      {
        if (source != null && source.GetGraphics() != null)
          source.GetGraphics().Release();
      }
    }
    finally
    {
      if (writer != null)
        ((IDisposable) writer).Dispose();
    }
    return result;
  }

  /// <summary>
  /// boundsSource is only assigned when Render runs with hasPalette false; Finish is called before
  /// the canvas is returned.
  /// </summary>
  internal BoundsSource GetBitmapCanvas(WorkbookContext context)
  {
    if (!CanExport(context))
      return null;
    ImageFormat bmp = ImageFormat.Bmp;
    Render(context, null, bmp);
    boundsSource.Finish();
    return boundsSource;
  }

  internal CellRegionStyles GetMetafileCanvas(WorkbookContext context)
  {
    if (!CanExport(context))
      return null;
    ImageFormat bmp = ImageFormat.Bmp;
    Render(context, null, bmp);
    // inputStream is only assigned when Render runs with hasPalette true.
    inputStream.Finish();
    return inputStream;
  }

  private CellStyleSource InitializeCanvas(WorkbookContext context)
  {
    palette = context.GetWorkbook().GetStyleSheet();
    // Example: with useImageMode true and ImageMode.Palette, hasPalette is true whatever the style
    // sheet says.
    if (!useImageMode)
      hasPalette = palette.HasPalette();
    else if (context.GetImageMode() != ImageMode.Palette)
      hasPalette = false;
    else
      hasPalette = true;
    workbook = context;
    // Series are built only when names exist and there are no series yet, so existing series are
    // not built twice.
    hasNames = context.GetNames() != null && context.GetNames().Length > 0;
    if (hasNames && context.GetSeries().Count == 0)
      context.BuildSeries();
    // The background stays Color.Empty when the default pattern is transparent or its color is
    // empty.
    Color background = Color.Empty;
    Font font = CreateFont(context.GetDefaultFormat().GetStyle());
    if (!context.GetDefaultFormat().GetStyle().Pattern.IsTransparent())
    {
      Color color = context.GetDefaultFormat().GetStyle().GetColor();
      if (!color.IsEmpty)
      {
        if (context.GetDefaultFormat().GetStyle().GetColor().A != 0)
        {
          background = context.GetDefaultFormat().GetStyle().GetColor();
        }
        else
        {
          Color baseColor = context.GetDefaultFormat().GetStyle().GetColor();
          // A fully transparent color is made opaque by setting its alpha byte, for example ARGB
          // 0x00336699 becomes 0xFF336699.
          background = Color.FromArgb(baseColor.ToArgb() | -16777216);
        }
      }
    }
    if (!hasPalette)
    {
      boundsSource = new BoundsSource(font, background);
      outputFactory = boundsSource;
    }
    else
    {
      inputStream = new CellRegionStyles(font, background);
      outputFactory = inputStream;
    }
    outputFactory.SetText(NameValidator.GetNotice());
    outputFactory.SetSource(workbook.GetSheet().GetParent().GetWorkbook().GetStyleSheet().GetOptions().GetLocale());
    ApplyCellStyles();
    SyncPages();
    // These steps run in a fixed order, and the per-cell pass receives the concrete canvas that
    // matches hasPalette.
    WriteAllSections();
    if (!hasPalette)
      ApplyCellBounds(context, boundsSource);
    else
      ApplyCellStyles(context, inputStream);
    ExportAll();
    return outputFactory;
  }

  private void ApplyCellStyles()
  {
    outputFactory.SetText(workbook.GetWorkbook().GetStyleSheet().GetOptions().GetFormat());
    outputFactory.SetLayout(workbook.GetLayout());
    // A workbook layout of -1 is replaced by 2.
    if (outputFactory.GetLayout() == -1)
      outputFactory.SetLayout(2);
    WritePalette(workbook.GetWorkbook().GetStyleSheet());
    outputFactory.SetText(ValueConverter.ToText(workbook.GetKind()));
    outputFactory.SetScale(workbook.GetZoom());
    SyncViewport();
    SyncTextStyle();
    RefreshSelection();
    WriteHeaderStyles();
    // With a title source, a non-empty caption text is written and an empty one writes nothing. A
    // null text with an auto caption and exactly one named series uses that series' resolved text.
    // Without a title source, the series text is only set on the title, and WriteCell is not
    // called.
    if (!hasPalette)
    {
      if (workbook.GetTitleSource() != null)
      {
        if (workbook.GetCaption().GetText() != null)
        {
          if (workbook.GetCaption().GetText() != "")
            WriteCell(workbook.GetCaption(), outputFactory.GetTitle(), true);
        }
        else if (workbook.GetCaption().IsAuto() && workbook.GetSeries().Count == 1 && workbook.GetSeries().GetItem(0).GetNameReference() != null)
        {
          string seriesText = ResolveCellText(workbook.GetSeries().GetItem(0));
          if (seriesText != null)
          {
            outputFactory.GetTitle().SetText(seriesText);
            WriteCell(workbook.GetCaption(), outputFactory.GetTitle(), true);
          }
        }
      }
      else if (workbook.GetSeries().Count == 1 && workbook.GetSeries().GetItem(0).GetNameReference() != null)
      {
        string seriesText = ResolveCellText(workbook.GetSeries().GetItem(0));
        if (seriesText != null)
          outputFactory.GetTitle().SetText(seriesText);
      }
    }
    else if (workbook.GetTitleSource() != null)
    {
      // On palette canvases, an unlinked caption is always written; a linked one only when it has
      // non-empty text.
      if (!workbook.GetCaption().IsLinked())
        WriteCell(workbook.GetCaption(), outputFactory.GetTitle(), true);
      else if (workbook.GetCaption().GetText() != null && workbook.GetCaption().GetText() != "")
        WriteCell(workbook.GetCaption(), outputFactory.GetTitle(), true);
    }
    // Kinds that CharClassifier does not support stop here, skipping source, geometry, quality and
    // the edge-area texts.
    if (!CharClassifier.IsSupported(workbook.GetKind()))
      return;
    outputFactory.SetSource(workbook.GetSource());
    outputFactory.SetOrigin(workbook.GetOrigin());
    outputFactory.SetExtent(workbook.GetExtent());
    outputFactory.SetScale(workbook.GetScale());
    outputFactory.SetMargins(workbook.GetMargins());
    outputFactory.SetPadding(workbook.GetPadding());
    outputFactory.SetAlignment(workbook.GetAlignment());
    outputFactory.SetQuality((int) workbook.GetQuality());
    if (workbook.GetTopSource() != null)
      WriteText(workbook.GetTopData(), outputFactory.GetTopArea());
    // The side data fills the right area, and it also fills the left and bottom areas when their
    // own sources are missing. The top area has no such fallback.
    if (workbook.GetSideSource() != null)
      WriteText(workbook.GetSideData(), outputFactory.GetRightArea());
    if (workbook.GetLeftSource() != null)
      WriteText(workbook.GetLeftData(), outputFactory.GetLeftArea());
    else if (workbook.GetSideSource() != null)
      WriteText(workbook.GetSideData(), outputFactory.GetLeftArea());
    if (workbook.GetBottomSource() != null)
      WriteText(workbook.GetBottomData(), outputFactory.GetBottomArea());
    else if (workbook.GetSideSource() != null)
      WriteText(workbook.GetSideData(), outputFactory.GetBottomArea());
  }
}
