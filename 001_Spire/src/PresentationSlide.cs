/*
 * Represents one slide that sits on a layout slide (coreSlide), whose Owner() is used as the next
 * level up. A loaded slide reads its XML, comments and theme override in LoadSlideContent, and
 * PptxAfterLoad then resolves the layout and notes relationships; a new slide is built from a
 * LayoutInfo instead. Rendering always goes through DrawSlide, which callers point at a bitmap, a
 * metafile, a page drawing group or an SVG canvas. Before saving, PresentationBeforeSave rebuilds
 * the relationships, writes the root XML through SaveToXml and rewrites the comments part from
 * commentList. Layout changes must go through ReplaceCoreSlide or AssignCoreSlide, so the change
 * handler moves from the old layout's shape tree to the new one.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.TextParagraphProperties;

internal sealed class PresentationSlide : ActiveSlide, ISlide
{
  /// <summary>
  /// Key table built once in the static constructor and shared by every instance; LoadSlideContent
  /// hands it to the relationships collection as excluded keys before any relationship is read.
  /// </summary>
  private static readonly Hashtable partNames;

  /// <summary>
  /// Layout slide this slide is based on; it supplies the theme, color mapping, background
  /// fallback, placeholders and the shapes drawn under this slide. When it is null, those lookups
  /// fall back to host defaults or are skipped.
  /// </summary>
  private PresentationSlide2 coreSlide;
  /// <summary>
  /// Null until AddNotesSlide or PptxAfterLoad sets it through SetNotesSlide, which also sets the
  /// notes slide's back-link.
  /// </summary>
  private NotesSlide notesSlide;
  /// <summary>
  /// First relationship of its kind found in PptxAfterLoad; only the first match is ever kept.
  /// </summary>
  private PartRelationship layoutRelation;
  private PartRelationship notesRelation;
  /// <summary>
  /// Null means this slide has no override of its own, and GetColorMapping then inherits from the
  /// layout.
  /// </summary>
  private ColorMappingOverride colorMapping;
  private ExtensionList extensionList;
  /// <summary>
  /// The three flags below are read with a default of true when the attribute is absent, and
  /// SaveToXml writes them with the same default.
  /// </summary>
  private bool isVisible;
  private bool showMasterShapes;
  private bool showFooter;
  /// <summary>
  /// Comments in load or add order; this order is kept when the comments part is rewritten on save,
  /// and each entry is also held in its author's CommentsList.
  /// </summary>
  private ArrayList commentList;
  /// <summary>
  /// Part the comments were read from; PresentationBeforeSave reuses it, or creates it on the first
  /// save that has comments.
  /// </summary>
  private BinaryPart commentsPart;
  private SlideThemeOverride themeManager;

  /// <summary>
  /// Runs once before first use, so all slides share one partNames table.
  /// </summary>
  static PresentationSlide()
  {
    string[] names = new string[14]
    {
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1),
      TextLineFormatCollection.Decode("", 1)
    };
    partNames = SettingCollection.CreateKeyTable(names);
  }

  /// <summary>
  /// Only creates empty collections and the theme override holder; nothing is read or built here.
  /// </summary>
  internal PresentationSlide(IPresentationHost host): base(host)
  {
    this.extensionList = new ExtensionList();
    this.commentList = new ArrayList();
    this.themeManager = new SlideThemeOverride((IActivePresentation) this);
  }

  /// <summary>
  /// Chaining to this(host) first ensures commentList and themeManager exist before
  /// InitializeFromLayout uses the instance.
  /// </summary>
  internal PresentationSlide(IPresentationHost host, LayoutInfo layout, IPresentationHost.SlideOptions options, out ActiveSlide.SlideBuildState state): this(host)
  {
    this.InitializeFromLayout(layout, options, out state);
  }

  internal PresentationSlide(IPresentationHost host, ColorFormat2 source, LoadContext context)
    : base(host, (ISlideCore) source, context)
  {
    this.extensionList = new ExtensionList();
    this.commentList = new ArrayList();
    this.themeManager = new SlideThemeOverride((IActivePresentation) this);
    // Must run after the collections above are created, because loading appends to commentList and
    // calls themeManager.Load.
    this.LoadSlideContent(source);
  }

  private void LoadSlideContent(ColorFormat2 source)
  {
    // Set before the relationship lookups below so that the excluded keys already apply to them.
    this.SlideDocument.Relationships().SetExcludedKeys(partNames);
    this.colorMapping = ColorMappingOverride.Read((XmlElementNode) source);
    this.LoadCommonSlideData(source);
    // Timing is parsed first and the timeline is then filled from it; PresentationBeforeSave
    // reverses this step with Timeline.SaveTo.
    this.slideTiming = new SlideTiming((XmlElementNode) source);
    this.Timeline.LoadFrom(this.slideTiming);
    this.extensionList.Read((XmlElementNode) source);
    this.isVisible = source.ReadBoolAttribute(TextLineFormatCollection.Decode("", 4), "", true);
    this.showMasterShapes = source.ReadBoolAttribute(TextLineFormatCollection.Decode("", 4), "", true);
    this.showFooter = source.ReadBoolAttribute(TextLineFormatCollection.Decode("", 4), "", true);
    // Only the first comments relationship is used; if GetPart returns null for its target,
    // comments are skipped without an error.
    PartRelationship[] commentRelations = this.SlideDocument.Relationships().GetByPath(TextLineFormatCollection.Decode("", 4));
    if (commentRelations.Length > 0)
    {
      CommentAuthorCollection authors = ((_Presentation) this.Presentation).Host.CommentAuthors;
      this.commentsPart = this.SlideDocument.Package.GetPart(commentRelations[0].GetTarget());
      if (this.commentsPart != null)
      {
        XmlElementNode root = this.commentsPart.Document.GetRootElement();
        // Each child of the root is one comment; its position and text are the first child
        // elements with the given names in the comment's own namespace.
        foreach (XmlElementNode element in root)
        {
          XmlElementNode position = element.FindFirstChildElement(TextLineFormatCollection.Decode("", 4), element.NamespaceURI);
          XmlElementNode text = element.FindFirstChildElement(TextLineFormatCollection.Decode("", 4), element.NamespaceURI);
          // A missing author attribute yields 0, which is then looked up like any other id.
          uint authorId = (uint) element.GetLongAttribute(TextLineFormatCollection.Decode("", 4), "", 0L);
          ICommentAuthor author = authors.FindById(authorId);
          // A comment whose author id is not in the host's author collection aborts the whole
          // load, and the exception message includes the id.
          if (author == null)
            throw new DocumentReadException(TextLineFormatCollection.Decode("", 4) + (object) authorId + TextLineFormatCollection.Decode("", 4));
          // Position comes from two float attributes that default to 0; the date is parsed by
          // XmlConvert with Unspecified kind, so no time-zone conversion happens and a malformed
          // date throws.
          Comment comment = new Comment(author, text.InnerText, (ISlide) this, new PointF(position.GetFloatAttribute(TextLineFormatCollection.Decode("", 4), "", 0.0f), position.GetFloatAttribute(TextLineFormatCollection.Decode("", 4), "", 0.0f)), XmlConvert.ToDateTime(element.GetAttribute(TextLineFormatCollection.Decode("", 4), ""), XmlDateTimeSerializationMode.Unspecified));
          // The stored index is kept as read; AddComment's renumbering does not apply to loaded
          // comments.
          comment.CommentIndex = element.GetIntAttribute(TextLineFormatCollection.Decode("", 4), "", 0);
          this.commentList.Add((object) comment);
          // Registering the comment with its author as well keeps the author's list in step with
          // commentList, and RemoveComment later removes it from both.
          author.CommentsList.Append(comment);
        }
      }
    }
    // Without a theme relationship, themeManager is left as the constructor created it.
    PartRelationship[] themeRelations = this.SlideDocument.Relationships().GetByPath(TextLineFormatCollection.Decode("", 4));
    if (themeRelations.Length <= 0)
      return;
    BinaryPart themePart = this.SlideDocument.Package.GetPart(themeRelations[0].GetTarget());
    this.themeManager.Load(this.SlideDocument.Package, themePart);
  }

  private void InitializeFromLayout(LayoutInfo layout, IPresentationHost.SlideOptions options, out ActiveSlide.SlideBuildState state)
  {
    // A layout without a lookup cannot supply shapes, so it is treated as a corrupt file.
    SlideLookup lookup = layout.Lookup();
    if (lookup == null)
      throw new CorruptFileException(TextLineFormatCollection.Decode("", 18));
    ShapeInfo shapeInfo = lookup.Root().ShapeInfo();
    // Placeholders and plain shapes are collected now but built only after coreSlide is resolved
    // below.
    ArrayList placeholders = ActiveSlide.SlideBuildState.GetPlaceholderShapes(shapeInfo);
    ArrayList shapes = ActiveSlide.SlideBuildState.GetShapes(shapeInfo);
    state = new ActiveSlide.SlideBuildState(this, options, layout.SlideInfo(), lookup, (uint) layout.SlideId(), layout.Flags());
    uint layoutId = layout.SlideInfo().LayoutId();
    // The id is first looked up as a layout; if nothing is found it is tried as a master id, and
    // that master's layout of the matching type is used, or created when the master has none. If
    // neither lookup succeeds, coreSlide stays null.
    this.coreSlide = this.Parent.LayoutRegistry().FindById(layoutId);
    if (this.coreSlide == null)
    {
      SlideGroup master = this.Parent.Masters().FindById(layoutId);
      if (master != null)
      {
        SlideLayoutType layoutType = EnumConverter.ToLayoutType(layout.SlideInfo().LayoutTypeCode());
        this.coreSlide = master.Layouts().FindByType(layoutType);
        if (this.coreSlide == null)
          this.coreSlide = master.AddLayout(layoutType);
      }
    }
    // BuildShapes runs after coreSlide is set, and SubscribeToLayout needs coreSlide to attach to
    // the layout's shape tree.
    this.BuildShapes(placeholders, shapes, state);
    this.SubscribeToLayout();
    // A new slide starts with empty timing and is visible; the master-shape flag is copied from
    // the layout information.
    this.slideTiming = new SlideTiming();
    this.showMasterShapes = layout.SlideInfo().ShowMasterShapes();
    this.isVisible = true;
  }

  internal void SaveToXml(XmlElementNode element)
  {
    // Clearing first keeps repeated saves from duplicating children; the children are then
    // appended in a fixed order: common data, color mapping, transition, timing, extension list.
    element.ClearContent();
    element.AppendChild((XmlNode) this.CommonSlideData);
    ColorMappingOverride.Write(element, this.colorMapping);
    this.SlideShowTransition.WriteTo(element);
    this.slideTiming.WriteTo(element);
    this.extensionList.Write(element);
    element.WriteBoolAttribute(TextLineFormatCollection.Decode("", 10), "", this.isVisible, true);
    element.WriteBoolAttribute(TextLineFormatCollection.Decode("", 10), "", this.showMasterShapes, true);
    element.WriteBoolAttribute(TextLineFormatCollection.Decode("", 10), "", this.showFooter, true);
    // The theme override entry exists only while the manager holds schemes; otherwise any earlier
    // override is removed so the base theme applies again.
    if (this.themeManager.AreSchemesMissing())
      this.SlideDocument.Overrides.RemoveByPath(TextLineFormatCollection.Decode("", 10));
    else
      this.SlideDocument.Overrides.GetOrCreate(TextLineFormatCollection.Decode("", 10), this.themeManager.Serialize());
  }

  /// <summary>
  /// With no overrides the base theme object itself is returned; otherwise each call builds a new
  /// CustomTheme over the base theme with the overrides applied.
  /// </summary>
  public override Theme GetTheme()
  {
    if (this.themeManager.AreSchemesMissing())
      return this.GetBaseTheme();
    CustomTheme theme = new CustomTheme(this.Parent, this.GetBaseTheme());
    theme.ApplyChanges(this.themeManager);
    return theme;
  }

  internal SlideThemeOverride GetThemeManager()
  {
    return this.themeManager;
  }

  private Theme GetBaseTheme()
  {
    // Falls back to the host's default theme when the slide has no layout.
    return this.coreSlide != null ? this.coreSlide.Theme : ((_Presentation) this.Presentation).Host.DefaultTheme;
  }

  /// <summary>
  /// One-based position in the host's slide list; the setter converts to a zero-based index, so
  /// setting 3 calls Reorder with 2.
  /// </summary>
  int ISlide.SlideNumber
  {
    get
    {
      return ((_Presentation) this.Presentation).Host.Slides().IndexOf((ISlide) this) + 1;
    }
    set
    {
      ((_Presentation) this.Presentation).Host.Slides().Reorder(value - 1, this);
    }
  }

  public int GetGlobalSlideNumber()
  {
    // Shifts the one-based number by the presentation's first slide number; slide 2 with
    // FirstSlideNumber 5 gives 2 + 5 − 1 = 6.
    return ((ISlide) this).SlideNumber + this.Parent.FirstSlideNumber - 1;
  }

  internal override ColorMappingOverride GetColorMapping()
  {
    // Three-level fallback: this slide's own override, then the layout's mapping, then the base
    // class value.
    return this.colorMapping != null ? this.colorMapping : (this.coreSlide != null ? this.coreSlide.ColorMapping : base.ColorMapping);
  }

  /// <summary>
  /// Stored inverted: Hidden is true exactly when isVisible is false.
  /// </summary>
  bool ISlide.Hidden
  {
    get
    {
      return !this.isVisible;
    }
    set
    {
      this.isVisible = !value;
    }
  }

  internal void DrawSlide(Canvas canvas, ChartObjectBase target, Hashtable resources, RenderState state)
  {
    // The frame covers the whole slide from the origin, in slide units.
    GraphicFrame frame = new GraphicFrame(0.0f, 0.0f, this.Parent.SlideSize().Size.Width, this.Parent.SlideSize().Size.Height, false, false, 0.0f);
    SlideBackground slideBackground = this.SlideBackground;
    // Background resolution stops at the first level that is not None: slide, then layout, then
    // the layout's owner. If all three are None, brush stays null and no background is filled.
    if (slideBackground.Type == BackgroundType.None && this.coreSlide != null)
    {
      slideBackground = this.coreSlide.SlideBackground;
      if (slideBackground.Type == BackgroundType.None && this.coreSlide.Owner() != null)
        slideBackground = this.coreSlide.Owner().SlideBackground;
    }
    if (target is PdfRenderContext)
      canvas.OutputFormat = FileFormat.PDF;
    BackgroundRenderer renderer = new BackgroundRenderer(this, resources, state);
    FillBrush brush = (FillBrush) null;
    switch (slideBackground.Type)
    {
      // A themed background uses its fill resolved with the theme color when there is one, and
      // otherwise a plain brush of the resolved theme color.
      case BackgroundType.Themed:
        FillFormat fill = slideBackground.GetFill((ActiveSlide) this);
        if (fill != null)
          brush = new FillBrush(new SlideShapeState(frame, canvas.CurrentPath(), (ClipState) null, (ActiveSlide) this, renderer), new BindingBase[1]
          {
            (BindingBase) new ThemedFill(fill, slideBackground.ThemeColor.Resolve((ActiveSlide) this, ColorFormat.ColorContext.Empty))
          });
        else
          brush = new FillBrush(slideBackground.ThemeColor.ResolveColor((ActiveSlide) this, ColorFormat.ColorContext.Empty));
        break;
      case BackgroundType.Custom:
        // A custom fill is bound with a white color context ahead of the fill itself.
        brush = new FillBrush(new SlideShapeState(frame, canvas.CurrentPath(), (ClipState) null, (ActiveSlide) this, renderer), new BindingBase[2]
        {
          (BindingBase) new ColorFormat.ColorContext(Color.White),
          (BindingBase) slideBackground.GetFill((ActiveSlide) this)
        });
        break;
    }
    // The renderer receives the brush even when it is null, so shapes can see which background was
    // used.
    renderer.SetBackground(brush);
    if (brush != null)
    {
      // Gradient backgrounds on any non-bitmap canvas are drawn into a 96 dpi bitmap, encoded as
      // BMP and placed as an image; every other brush fills the frame directly.
      if (brush.GetFillType() == Spire.Presentation.Converter.Entity.FillType.Gradient && !(canvas is BitmapCanvas))
      {
        Bitmap bitmap = new Bitmap((int) frame.Rectangle.Width, (int) frame.Rectangle.Height, PixelFormat.Format32bppRgb);
        bitmap.SetResolution(96f, 96f);
        using (BitmapCanvas bitmapCanvas = new BitmapCanvas(bitmap, frame.Rectangle.Width, frame.Rectangle.Height))
          bitmapCanvas.FillRectangle(frame.Rectangle, (LineFormat2) null, brush);
        GraphicFrame imageFrame = new GraphicFrame(frame.Rectangle.Top, frame.Rectangle.Left, frame.Rectangle.Width, frame.Rectangle.Height, false, false, 0.0f);
        float left = imageFrame.Left;
        float top = imageFrame.Top;
        float width = imageFrame.Width;
        float height = imageFrame.Height;
        // If any coordinate is NaN the method returns here, so no shapes or OLE objects are drawn
        // for this slide.
        if (float.IsNaN(left) || float.IsNaN(top) || float.IsNaN(width) || float.IsNaN(height))
          return;
        MemoryStream memoryStream = new MemoryStream();
        bitmap.Save((Stream) memoryStream, ImageFormat.Bmp);
        PictureImageData imageData = new PictureImageData(new BinaryPart(TextLineFormatCollection.Decode("", 13), memoryStream.GetBuffer()), (ContextBase) null);
        canvas.SetClip(new ClipState());
        canvas.DrawText(imageData, new RectangleF(left, top, width, height), (ImageDrawOptions) null);
        memoryStream.Close();
      }
      else
        canvas.FillRectangle(frame.Rectangle, (LineFormat2) null, brush);
    }
    // Drawing order is back to front: master shapes (only when the layout also shows them), layout
    // shapes, then this slide's shapes.
    if (this.showMasterShapes && this.coreSlide != null)
    {
      if (this.coreSlide.ShowMasterShapes() && this.coreSlide.Owner() != null)
        this.coreSlide.Owner().shapeCollection.Draw(canvas, renderer);
      this.coreSlide.shapeCollection.Draw(canvas, renderer);
    }
    this.shapeCollection.Draw(canvas, renderer);
    // OLE objects are drawn after all shapes in the same master, layout, slide order, so each one
    // lies above every shape.
    if (this.showMasterShapes && this.coreSlide != null)
    {
      if (this.coreSlide.ShowMasterShapes() && this.coreSlide.Owner() != null)
      {
        foreach (OleObject oleObject in (IEnumerable) this.coreSlide.Owner().OleObjects)
          oleObject.Draw(canvas, renderer);
      }
      foreach (OleObject oleObject in (IEnumerable) this.coreSlide.OleObjects)
        oleObject.Draw(canvas, renderer);
    }
    foreach (OleObject oleObject in (IEnumerable) this.OleObjects)
      oleObject.Draw(canvas, renderer);
    // The clip is reset so the optional text below is not cut by the last shape's clip.
    canvas.SetClip(new ClipState());
    // The rest runs only when FeatureFlags.IsEvaluation is set, and then draws a text line near
    // the top left corner.
    if (!FeatureFlags.IsEvaluation)
      return;
    TextRenderer textRenderer = new TextRenderer(this.Parent.Fonts(), 72f);
    textRenderer.SetBold(true);
    textRenderer.SetColor(Color.FromArgb(192, 255, 216, 207));
    textRenderer.SetWordWrap(true);
    textRenderer.SetFontName(TextLineFormatCollection.Decode("", 13));
    textRenderer.SetFontSize((short) 10);
    string[] lines = new string[1]
    {
      TextLineFormatCollection.Decode("", 13)
    };
    // Each line is measured at the origin first, then the lines are drawn downward from (10, 20),
    // each one placed below the previous by its measured height.
    SizeF[] sizes = new SizeF[lines.Length];
    PointF location = new PointF(0.0f, 0.0f);
    for (int index = 0; index < lines.Length; index++)
      sizes[index] = canvas.MeasureString(lines[index], location, textRenderer);
    location.Y = 20f;
    location.X = 10f;
    for (int index = 0; index < lines.Length; index++)
    {
      canvas.DrawString(lines[index], new RectangleF(location, sizes[index]), textRenderer);
      location.Y += sizes[index].Height;
    }
  }

  internal DrawingGroup RenderToImage(ChartObjectBase target, Hashtable resources, RenderState state)
  {
    // Uses true for the page renderer flag.
    return this.RenderToImage(true, target, resources, state);
  }

  internal DrawingGroup RenderToImage(bool flag, ChartObjectBase target, Hashtable resources, RenderState state)
  {
    SizeF size = ((_Presentation) this.Presentation).Host.SlideSize().Size;
    // The page uses the slide size truncated to whole units, at 72 dpi on both axes.
    PsPageRenderer pageRenderer = new PsPageRenderer((int) size.Width, (int) ((_Presentation) this.Presentation).Host.SlideSize().Size.Height, 72f, 72f, flag);
    this.DrawSlide((Canvas) pageRenderer, target, resources, state);
    return pageRenderer.GetDrawingGroup();
  }

  public Image SaveAsImage(int width, int height)
  {
    return this.RenderToBitmap(new Size(width, height));
  }

  /// <summary>
  /// Uses the slide's pixel size, truncated to integers.
  /// </summary>
  public Image SaveAsImage()
  {
    SizeF sizeOfPx = ((_Presentation) this.Presentation).Host.SlideSize().SizeOfPx;
    return this.RenderToBitmap(new Size((int) sizeOfPx.Width, (int) sizeOfPx.Height));
  }

  public void SaveAsEMF(string filePath)
  {
    SizeF size = ((_Presentation) this.Presentation).Host.SlideSize().Size;
    // The metafile is written to filePath, and the using block disposes the returned image at
    // once, so only the file remains.
    using (Image image = this.RenderToMetafile(new Size((int) size.Width, (int) size.Height), filePath))
    {
    }
  }

  public Image SaveAsEMF()
  {
    SizeF size = ((_Presentation) this.Presentation).Host.SlideSize().Size;
    // With a null path the metafile is backed by a memory stream, and the caller owns the returned
    // image.
    Image image = this.RenderToMetafile(new Size((int) size.Width, (int) size.Height), (string) null);
    return image;
  }

  internal Bitmap RenderToBitmap(float scaleX, float scaleY)
  {
    SizeF sizeOfPx = ((_Presentation) this.Presentation).Host.SlideSize().SizeOfPx;
    // Scales the pixel size and rounds; for example a width of 960 px at scaleX 0.5 gives 480.
    Size size = new Size((int) Math.Round((double) (sizeOfPx.Width * scaleX)), (int) Math.Round((double) ((int) sizeOfPx.Height * scaleY)));
    return this.RenderToBitmap(size);
  }

  internal Bitmap RenderToBitmap(Size imageSize)
  {
    // Rendering preparation must run before any drawing.
    this.Presentation.PrepareRendering();
    Hashtable resources = new Hashtable();
    Bitmap bitmap = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format32bppRgb);
    bitmap.SetResolution(96f, 96f);
    try
    {
      SizeF size = ((_Presentation) this.Presentation).Host.SlideSize().Size;
      using (BitmapCanvas bitmapCanvas = new BitmapCanvas(bitmap, size.Width, size.Height))
      {
        // The white fill covers one unit beyond every edge of the slide before the slide is drawn
        // over it.
        bitmapCanvas.FillRectangle(new RectangleF(-1f, -1f, size.Width + 2f, size.Height + 2f), (LineFormat2) null, new FillBrush(Color.White));
        this.DrawSlide((Canvas) bitmapCanvas, (ChartObjectBase) new CloneableNode(), resources, new RenderState());
      }
      // On success the caller owns the bitmap; on failure it is disposed and the exception
      // rethrown.
      return bitmap;
    }
    catch
    {
      bitmap.Dispose();
      throw;
    }
    finally
    {
      // Runs on both paths and disposes every cached resource, so each value placed in resources
      // must implement IDisposable.
      foreach (IDisposable resource in resources.Values)
        resource.Dispose();
    }
  }

  internal Image RenderToMetafile(Size imageSize, string filePath)
  {
    this.Presentation.PrepareRendering();
    Hashtable resources = new Hashtable();
    Bitmap bitmap = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format32bppRgb);
    bitmap.SetResolution(96f, 96f);
    Image metafile = (Image) null;
    try
    {
      try
      {
        SizeF size = ((_Presentation) this.Presentation).Host.SlideSize().Size;
        using (Graphics graphics = Graphics.FromImage((Image) bitmap))
        {
          // The bitmap's device context serves only as the reference device for the metafile and
          // is released before any drawing.
          IntPtr hdc = graphics.GetHdc();
          Rectangle rectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
          if (string.IsNullOrEmpty(filePath))
          {
            MemoryStream memoryStream = new MemoryStream();
            metafile = (Image) new Metafile((Stream) memoryStream, hdc, rectangle, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
          }
          else
            metafile = (Image) new Metafile(filePath, hdc, rectangle, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
          graphics.ReleaseHdc();
        }
        // The slide is drawn into the metafile itself, scaled from slide units to the pixel
        // rectangle set above.
        using (BitmapCanvas bitmapCanvas = new BitmapCanvas(metafile, size.Width, size.Height))
        {
          bitmapCanvas.FillRectangle(new RectangleF(-1f, -1f, size.Width + 2f, size.Height + 2f), (LineFormat2) null, new FillBrush(Color.White));
          this.DrawSlide((Canvas) bitmapCanvas, (ChartObjectBase) new CloneableNode(), resources, new RenderState());
        }
      }
      catch
      {
        // The reference bitmap is disposed only when an exception occurs; the metafile is returned
        // to the caller.
        bitmap.Dispose();
        throw;
      }
    }
    finally
    {
      foreach (IDisposable resource in resources.Values)
        resource.Dispose();
    }
    return metafile;
  }

  internal void RenderToStream(Stream stream)
  {
    // The SVG is rendered at slide size and 72 dpi, and the document doubles as the render target
    // passed to DrawSlide.
    SvgDocument document = new SvgDocument();
    int width = (int) this.Parent.SlideSize().Size.Width;
    int height = (int) this.Parent.SlideSize().Size.Height;
    SvgCanvas svgCanvas = new SvgCanvas(width, height, 72f, 72f, 72f, document, (SvgWriter) null);
    Hashtable resources = new Hashtable();
    try
    {
      this.DrawSlide((Canvas) svgCanvas, (ChartObjectBase) document, resources, new RenderState());
      svgCanvas.WriteTo(stream);
    }
    finally
    {
      foreach (IDisposable resource in resources.Values)
        resource.Dispose();
      // The canvas is disposed after the resources, whether or not writing succeeded.
      svgCanvas.Dispose();
    }
  }

  internal PresentationSlide2 GetSlideObject()
  {
    return this.coreSlide;
  }

  /// <summary>
  /// Order matters: the handler is removed from the old layout and its registration dropped before
  /// coreSlide changes, then both are set up for the new one. Both helpers read coreSlide, so
  /// swapping the order would act on the wrong layout.
  /// </summary>
  internal void ReplaceCoreSlide(PresentationSlide2 slide)
  {
    this.CheckSameParent(slide);
    this.UnsubscribeFromLayout();
    this.UnregisterSlide();
    this.coreSlide = slide;
    this.RegisterSlide();
    this.SubscribeToLayout();
  }

  internal PresentationSlide2 GetCoreSlide()
  {
    return this.coreSlide;
  }

  /// <summary>
  /// Same as ReplaceCoreSlide but without touching the slide registration; PptxAfterLoad uses it.
  /// </summary>
  internal void AssignCoreSlide(PresentationSlide2 slide)
  {
    this.CheckSameParent(slide);
    this.UnsubscribeFromLayout();
    this.coreSlide = slide;
    this.SubscribeToLayout();
  }

  internal SlideGroup GetLayout()
  {
    // Returns null when there is no layout.
    return this.coreSlide != null ? this.coreSlide.Owner() : (SlideGroup) null;
  }

  /// <summary>
  /// Lists the related slides from nearest to farthest: the layout, then its owner when present;
  /// with no layout it returns the shared empty array.
  /// </summary>
  internal override ActiveSlide[] GetRelatedSlides()
  {
    return this.coreSlide == null ? ActiveSlide.NoSlides : (this.coreSlide.Owner() != null ? new ActiveSlide[2]
    {
      (ActiveSlide) this.coreSlide,
      (ActiveSlide) this.coreSlide.Owner()
    } : new ActiveSlide[1] { (ActiveSlide) this.coreSlide });
  }

  NotesSlide ISlide.NotesSlide
  {
    get
    {
      return this.notesSlide;
    }
  }

  /// <summary>
  /// Creates the notes slide only once; later calls return the same instance.
  /// </summary>
  public NotesSlide AddNotesSlide()
  {
    if (this.notesSlide == null)
      this.SetNotesSlide(new NotesSlide((ActiveSlide) this));
    return this.notesSlide;
  }

  public void AddComment(Comment comment)
  {
    this.commentList.Add((object) comment);
    comment.Author.CommentsList.Append(comment);
    // The new index is one past the highest index in commentList, and the new comment is already
    // in the list. For example, existing indexes 1 and 3 with a new comment at 0 give 4; if the
    // new comment carried 7, it gets 8.
    int maxIndex = 0;
    foreach (Comment current in this.commentList)
    {
      if (current.CommentIndex > maxIndex)
        maxIndex = current.CommentIndex;
    }
    comment.CommentIndex = maxIndex + 1;
  }

  public void AddComment(ICommentAuthor author, string text, PointF position, DateTime dateTime)
  {
    // A null author throws ArgumentNullException; null or empty text throws ArgumentException
    // before a Comment is built.
    if (author == null)
      throw new ArgumentNullException(TextLineFormatCollection.Decode("", 9));
    if (string.IsNullOrEmpty(text))
      throw new ArgumentException(TextLineFormatCollection.Decode("", 9));
    this.AddComment(new Comment(author, text, (ISlide) this, position, dateTime));
  }

  public void DeleteComment(ICommentAuthor author, string text)
  {
    // GetComments returns a new array, so removing from commentList inside the loop does not
    // change what is being iterated.
    Comment[] comments = this.GetComments(author, text);
    if (comments == null)
      return;
    if (comments.Length <= 0)
      return;
    foreach (Comment comment in comments)
      this.RemoveComment(comment);
  }

  public void DeleteComment(ICommentAuthor author)
  {
    // With null text this removes every comment by the author; with a null author as well, it
    // would remove every comment.
    this.DeleteComment(author, (string) null);
  }

  public void DeleteCommentsByText(string text)
  {
    // A null or empty text makes GetComments return every comment, so all comments on the slide
    // are deleted.
    this.DeleteComment((ICommentAuthor) null, text);
  }

  void ISlide.DeleteComment(string text)
  {
    this.DeleteCommentsByText(text);
  }

  /// <summary>
  /// Removes from the author's list and from this slide; the remaining comments keep their indexes.
  /// </summary>
  public void RemoveComment(Comment comment)
  {
    comment.Author.CommentsList.Remove(comment);
    this.commentList.Remove((object) comment);
  }

  void ISlide.DeleteComment(Comment comment)
  {
    this.RemoveComment(comment);
  }

  public Comment[] GetComments(ICommentAuthor author)
  {
    return this.GetComments(author, (string) null);
  }

  public Comment[] GetCommentsByText(string text)
  {
    return this.GetComments((ICommentAuthor) null, text);
  }

  Comment[] ISlide.GetComments(string text)
  {
    return this.GetCommentsByText(text);
  }

  public Comment[] GetComments(ICommentAuthor author, string text)
  {
    // With no author and no text every comment is returned. A null author matches text exactly
    // with string.Equals, which is case-sensitive; empty text matches the author by reference;
    // when both are given, both must match. Example: author A with text "x" returns only A's
    // comments whose text is "x".
    if (author == null && string.IsNullOrEmpty(text))
      return (Comment[]) this.commentList.ToArray(typeof (Comment));
    ArrayList arrayList = new ArrayList();
    foreach (Comment current in this.commentList)
    {
      if (author == null)
      {
        if (text.Equals(current.Text))
          arrayList.Add((object) current);
      }
      else if (string.IsNullOrEmpty(text))
      {
        if (current.Author == author)
          arrayList.Add((object) current);
      }
      else if (text.Equals(current.Text) && current.Author == author)
        arrayList.Add((object) current);
    }
    return (Comment[]) arrayList.ToArray(typeof (Comment));
  }

  Comment[] ISlide.Comments
  {
    get
    {
      // Each read returns a new array copy of the list.
      return (Comment[]) this.commentList.ToArray(typeof (Comment));
    }
  }

  internal int GetCommentCount()
  {
    return this.commentList.Count;
  }

  internal void SetNotesSlide(NotesSlide notes)
  {
    // Null detaches the notes slide; otherwise the notes slide's back-link is pointed at this
    // slide.
    this.notesSlide = notes;
    if (notes == null)
      return;
    notes.ownerSlide = (ActiveSlide) this;
  }

  internal override Shape[] GetPlaceholders(Placeholder placeholder)
  {
    if (this.coreSlide == null)
      return ActiveSlide.NoShapes;
    Shape masterShape = (Shape) null;
    // With an index other than uint.MaxValue, the placeholder is searched on the layout first, and
    // the master search uses the layout shape's data. The result lists the layout shape first; if
    // the layout has no match, the result is empty even when the master has one.
    if (placeholder.Index != uint.MaxValue)
    {
      Shape layoutShape = this.coreSlide.shapeTree.FindPlaceholder(placeholder);
      if (layoutShape != null && this.coreSlide.Owner() != null)
        masterShape = this.coreSlide.Owner().shapeTree.FindPlaceholder(layoutShape.PlaceholderData, placeholder);
      if (layoutShape == null)
        return ActiveSlide.NoShapes;
      if (masterShape == null)
        return new Shape[1] { layoutShape };
      return new Shape[2] { layoutShape, masterShape };
    }
    // For uint.MaxValue only the master is searched.
    if (this.coreSlide.Owner() != null)
      masterShape = this.coreSlide.Owner().shapeTree.FindPlaceholder(placeholder, (Placeholder) null);
    if (masterShape == null)
      return ActiveSlide.NoShapes;
    return new Shape[1] { masterShape };
  }

  internal override void PptxAfterLoad(LoadContext context)
  {
    // The base load runs first, before layout and notes are resolved from the first matching
    // relationship of each kind.
    base.PptxAfterLoad(context);
    PartRelationship[] layoutRelations = this.SlideDocument.Relationships().GetByPath(TextLineFormatCollection.Decode("", 14));
    if (layoutRelations != null && layoutRelations.Length > 0)
    {
      this.layoutRelation = layoutRelations[0];
      BinaryPart layoutPart = this.SlideDocument.Package.GetPart(this.layoutRelation.GetTarget());
      // If the part's content is not a layout slide, the cast yields null and AssignCoreSlide
      // leaves the slide without a layout.
      if (layoutPart != null)
        this.AssignCoreSlide(layoutPart.Content as PresentationSlide2);
    }
    PartRelationship[] notesRelations = this.SlideDocument.Relationships().GetByPath(TextLineFormatCollection.Decode("", 14));
    if (notesRelations == null || notesRelations.Length <= 0)
      return;
    this.notesRelation = notesRelations[0];
    BinaryPart notesPart = this.SlideDocument.Package.GetPart(this.notesRelation.GetTarget());
    if (notesPart == null)
      return;
    this.SetNotesSlide(notesPart.Content as NotesSlide);
  }

  internal override void PresentationBeforeSave(ISaveContext context)
  {
    // When FeatureFlags.IsEvaluation is set, adds a locked, unfilled rectangle at (10, 20, 550,
    // 20) with white outline and red 16 pt text before the slide is saved.
    if (FeatureFlags.IsEvaluation)
    {
      IAutoShape shape = this.Shapes.AppendShape(ShapeType.Rectangle, new RectangleF(10f, 20f, 550f, 20f));
      shape.Locking.ResizeProtection = true;
      shape.Locking.PositionProtection = true;
      shape.Locking.SelectionProtection = true;
      shape.Locking.TextEditingProtection = true;
      shape.ShapeStyle.LineColor.Color = Color.White;
      shape.Fill.FillType = FillFormatType.None;
      shape.AppendTextFrame(NamespaceNode.Strings[0]);
      TextRange textRange = shape.TextFrame.TextRange;
      textRange.FontHeight = 16f;
      textRange.Fill.FillType = FillFormatType.Solid;
      textRange.Fill.SolidColor.Color = Color.Red;
    }
    this.EnsureSlideDocument(TextLineFormatCollection.Decode("", 8), true);
    // The layout relationship is removed and rebuilt from the current coreSlide, so a layout
    // reassigned since loading is reflected in the saved part.
    this.SlideDocument.Relationships().RemoveByPath(TextLineFormatCollection.Decode("", 8));
    if (this.GetCoreSlide() != null)
      this.SlideDocument.Relationships().GetOrCreate(TextLineFormatCollection.Decode("", 8), this.GetCoreSlide().SlideDocument.Part.PartName);
    // The notes relationship is rebuilt the same way, after the notes slide has run its own
    // pre-save step.
    this.SlideDocument.Relationships().RemoveByPath(TextLineFormatCollection.Decode("", 8));
    if (((ISlide) this).NotesSlide != null)
    {
      ((ISlide) this).NotesSlide.PresentationBeforeSave(context);
      this.SlideDocument.Relationships().GetOrCreate(TextLineFormatCollection.Decode("", 8), ((ISlide) this).NotesSlide.SlideDocument.Part.PartName);
    }
    // The timeline is copied into slideTiming before the base save and before the timing is
    // updated with the shape id map.
    this.Timeline.SaveTo(this.slideTiming);
    base.PresentationBeforeSave(context);
    XmlElementNode root = this.SlideDocument.CreateRootElement(ColorFormat2.RootName, TextLineFormatCollection.Decode("", 8));
    this.slideTiming.Update(this.GetShapeIdMap());
    this.SaveToXml(root);
    // With no comments the relationship is removed and nothing is written; commentsPart itself is
    // left as it is.
    if (this.commentList.Count == 0)
    {
      this.SlideDocument.Relationships().RemoveByPath(TextLineFormatCollection.Decode("", 8));
      return;
    }
    if (this.commentsPart == null)
    {
      // On the first save with comments, a new part is created with a writer document and initial
      // XML.
      this.commentsPart = this.SlideDocument.Package.CreatePart(TextLineFormatCollection.Decode("", 8), TextLineFormatCollection.Decode("", 8), TextLineFormatCollection.Decode("", 8));
      this.commentsPart.Document = new CommentsPartWriter(this.SlideDocument.Package);
      this.commentsPart.Document.Part = this.commentsPart;
      this.commentsPart.Document.LoadXml(TextLineFormatCollection.Decode("", 8));
    }
    PartRelationship[] relations = this.SlideDocument.Relationships().GetByPath(TextLineFormatCollection.Decode("", 8));
    // An existing comments relationship is retargeted to the part; otherwise a new one is created.
    if (relations.Length != 0)
      relations[0].SetTarget(this.commentsPart.PartName);
    else
      this.SlideDocument.Relationships().GetOrCreate(TextLineFormatCollection.Decode("", 8), this.commentsPart.PartName);
    XmlElementNode docElement = this.commentsPart.Document.GetRootElement();
    // The namespace is captured before the root is emptied and used for every rebuilt element;
    // rebuilding from commentList drops deleted comments from the part.
    string namespaceUri = docElement.NamespaceURI;
    docElement.RemoveAll();
    foreach (Comment comment in this.commentList)
    {
      XmlElementNode commentElement = docElement.AddElement(TextLineFormatCollection.Decode("", 8), namespaceUri);
      XmlElementNode childElement = commentElement.AddElement(TextLineFormatCollection.Decode("", 8), namespaceUri);
      // Each comment gets a position child with X and Y, a text child, its extensions, the author
      // id, a date formatted by XmlConvert and its index, matching what LoadSlideContent reads.
      childElement.SetFloatAttribute(TextLineFormatCollection.Decode("", 8), "", comment.Position.X);
      childElement.SetFloatAttribute(TextLineFormatCollection.Decode("", 8), "", comment.Position.Y);
      childElement = commentElement.AddElement(TextLineFormatCollection.Decode("", 8), namespaceUri);
      childElement.InnerText = comment.Text;
      comment.Extensions.Write(commentElement);
      commentElement.SetLongAttribute(TextLineFormatCollection.Decode("", 8), "", (long) comment.Author.Id);
      commentElement.SetStringAttribute(TextLineFormatCollection.Decode("", 8), "", XmlConvert.ToString(comment.DateTime, TextLineFormatCollection.Decode("", 8)));
      commentElement.SetIntAttribute(TextLineFormatCollection.Decode("", 8), "", comment.CommentIndex);
    }
  }

  internal void ApplyLayout(PresentationLayoutSource source, ExportContext context)
  {
    // Takes the first master whose theme name matches the source, and within it the first Blank
    // layout. If none matches, coreSlide keeps its previous value.
    foreach (SlideGroup group in (IEnumerable) this.Parent.Masters())
    {
      if (group.Theme.Name == source.ThemeName())
      {
        foreach (PresentationSlide2 layout in (IEnumerable) group.Layouts())
        {
          if (layout.LayoutType() == SlideLayoutType.Blank)
          {
            this.coreSlide = layout;
            break;
          }
        }
        break;
      }
    }
    this.showMasterShapes = source.Root().Properties().ShowMasterShapes();
    // After the base load, the shape tree is replaced with a new empty one.
    base.LoadFromSource((XmlNodeBase) source, context);
    this.shapeTree = new ShapeTree((ActiveSlide) this);
  }

  internal override SlideDocumentBase GetSlideDocument()
  {
    // Creates the slide document if it does not exist yet.
    return this.EnsureSlideDocument(TextLineFormatCollection.Decode("", 5), true);
  }

  internal void WriteBackground(ExportContext context)
  {
    // An unnamed slide gets a name built from a prefix and its SlideID.
    if (string.IsNullOrEmpty(this.Name))
      this.Name = TextLineFormatCollection.Decode("", 13) + (object) this.SlideID;
    PresentationLayoutSource page = context.Document.AddPage(this.Name);
    // Both GetLayout() and GetCoreSlide() are used without a null check, so this method requires a
    // layout that has an owner.
    page.SetLayoutName(this.GetLayout().Name + TextLineFormatCollection.Decode("", 13) + this.GetCoreSlide().Name);
    StyleCollection styles = (object) context.Document.Styles() as StyleCollection;
    string format = TextLineFormatCollection.Decode("", 13);
    string prefix = TextLineFormatCollection.Decode("", 13);
    int pageNumber;
    // Post-increment: the style name uses the counter before it is advanced, so counter 3 names
    // the style with 3 and leaves the counter at 4.
    context.PageCounter = (pageNumber = context.PageCounter) + 1;
    PresentationElement style = styles.AddStyle(string.Format(format, (object) prefix, (object) pageNumber));
    style.RemoveParentAttribute();
    page.SetStyle(style);
    style.SetLevel(Level.Option10);
    // Header, footer, page number and date are hidden on the page style; background objects follow
    // showMasterShapes.
    style.Spacing().SetDisplayHeader(false);
    style.Spacing().SetDisplayFooter(false);
    style.Spacing().SetDisplayPageNumber(false);
    style.Spacing().SetDisplayDateTime(false);
    style.Spacing().SetBackgroundObjectsVisible(this.showMasterShapes);
    // Same three-level background fallback as DrawSlide; None at every level writes no fill, and a
    // themed background without a fill writes an empty fill source.
    SlideBackground slideBackground = this.SlideBackground;
    if (slideBackground.Type == BackgroundType.None && this.coreSlide != null)
    {
      slideBackground = this.coreSlide.SlideBackground;
      if (slideBackground.Type == BackgroundType.None && this.coreSlide.Owner() != null)
        slideBackground = this.coreSlide.Owner().SlideBackground;
    }
    BackgroundFillSource fillSource = (BackgroundFillSource) null;
    switch (slideBackground.Type)
    {
      case BackgroundType.Themed:
        FillFormat fill = slideBackground.GetFill((ActiveSlide) this);
        if (fill != null)
          fillSource = new BackgroundFillSource((BindingBase) new ThemedFill(fill, slideBackground.ThemeColor.Resolve((ActiveSlide) this, ColorFormat.ColorContext.Empty)));
        else
          fillSource = new BackgroundFillSource();
        break;
      case BackgroundType.Custom:
        fillSource = new BackgroundFillSource((BindingBase) slideBackground.GetFill((ActiveSlide) this));
        break;
    }
    if (fillSource != null)
      fillSource.Write(style.Spacing().GetFillTarget(), (ActiveSlide) this, context, ColorFormat.ColorContext.Default);
    this.Shapes.Export((XmlNodeBase) page, context, (StyleCollection) (object) context.Document.Styles());
  }

  public override void ApplyTheme(SlideColorScheme scheme)
  {
    // Copies the scheme's colors into this slide's override, creating it when needed; a color
    // mapping override is created only when the scheme supplies a mapping.
    this.themeManager.GetOrCreateColorScheme().CopyFrom(scheme.ColorScheme);
    if (this.colorMapping == null && scheme.ColorMapping != null)
      this.colorMapping = new ColorMappingOverride();
    if (this.colorMapping != null)
      this.colorMapping.CopyFrom(scheme.ColorMapping);
  }

  void ISlide.ApplyTheme(SlideColorScheme scheme)
  {
    this.ApplyTheme(scheme);
  }

  private void UnregisterSlide()
  {
    // Nothing was registered for a slide without a layout, so there is nothing to undo.
    if (this.coreSlide == null)
      return;
    SlideRegistry.Unregister((ActiveSlide) this);
  }

  private void RegisterSlide()
  {
    if (this.coreSlide == null)
      return;
    // Links this slide to its layout in the parent's slide links.
    this.Parent.SlideLinks().Add((ActiveSlide) this, (ActiveSlide) this.GetCoreSlide());
  }

  internal void MoveSlideRegistration()
  {
    if (this.coreSlide == null)
      return;
    // Removes this slide's link to its layout from the parent's slide links.
    this.Parent.SlideLinks().Remove((ActiveSlide) this, (ActiveSlide) this.GetCoreSlide());
  }

  private void SubscribeToLayout()
  {
    if (this.coreSlide == null)
      return;
    // Changes in the layout's shape tree are forwarded to this slide's shape tree;
    // UnsubscribeFromLayout removes a handler built from the same target and method.
    this.coreSlide.shapeTree.AddChangedHandler(new ShapeChangedHandler(this.shapeTree.OnLayoutChanged));
  }

  private void UnsubscribeFromLayout()
  {
    if (this.coreSlide == null)
      return;
    this.coreSlide.shapeTree.RemoveChangedHandler(new ShapeChangedHandler(this.shapeTree.OnLayoutChanged));
  }

  /// <summary>
  /// A null slide is allowed; a slide from another parent is rejected with DocumentEditException,
  /// with the parents compared by reference.
  /// </summary>
  private void CheckSameParent(PresentationSlide2 slide)
  {
    if (slide == null)
      return;
    if ((object) slide.Parent != (object) this.Parent)
      throw new DocumentEditException(TextLineFormatCollection.Decode("", 14));
  }
}
