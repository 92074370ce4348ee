/*
 * Binds a slide that has been loaded or created to its layout and master, and carries it through
 * load, render and save. The constructors build empty state, and then either parse a slide part
 * through LoadFrom and PptxAfterLoad or convert a record through InitFromRecord. RenderShapes is
 * the single drawing path: RenderImage, RenderBitmap and ExportToStream each wrap it around a
 * different canvas. PresentationBeforeSave rewrites relationships, slide XML and the comments part
 * from in-memory state. The layout in jfz is shared by rendering, placeholder lookup, theme and
 * color fallback, and must only be replaced through SetLayout or AssignLayout so the StyleChanged
 * subscription stays paired.
 */
using SD = System.Drawing;
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Spire.Presentation;

internal sealed partial class LoadedSlide : ActiveSlide, ISlide
{
    /// <summary>
    /// Creates the extension list, the comment list jgi and the theme override part jgk up front,
    /// so every other member can use them without null checks.
    /// </summary>
    internal LoadedSlide(PresentationContext A_0)
        : base(A_0)
    {
        this.jge = new Spire.Presentation.Drawing.ExtensionList();
        this.jgi = new ArrayList();
        this.jgk = new ThemeOverridePart(this);
    }

    /// <summary>
    /// Chains to the basic constructor first, so the collections exist before InitFromRecord fills
    /// the slide and hands back the ActiveSlide.ge value through A_3.
    /// </summary>
    internal LoadedSlide(PresentationContext A_0, AnimationEffect3 A_1, PresentationContext.ContextSettings A_2, out ActiveSlide.ge A_3)
        : this(A_0)
    {
        this.InitFromRecord(A_1, A_2, out A_3);
    }

    /// <summary>
    /// Initialises the same collections as the basic constructor, because this path calls the base
    /// overload instead, and then parses the part straight away.
    /// </summary>
    internal LoadedSlide(PresentationContext A_0, PresentationPart A_1, SlideRegistry A_2)
        : base(A_0, A_1, A_2)
    {
        this.jge = new Spire.Presentation.Drawing.ExtensionList();
        this.jgi = new ArrayList();
        this.jgk = new ThemeOverridePart(this);
        this.LoadFrom(A_1);
    }

    /// <summary>
    /// Reading order matters here: the excluded-name lookup is set before anything is parsed, and
    /// timing is registered with Timeline right after it is built, before extensions, flags,
    /// comments and the theme override are read.
    /// </summary>
    private void LoadFrom(PresentationPart A_0)
    {
        // jgl is the lookup built once in the static constructor.
        SlideDocument.ho().ExcludedNames = jgl;
        // May leave jgd null, in which case GetColorMapping falls back to the layout's mapping.
        this.jgd = ColorScheme2.Parse(A_0);
        this.dzk(A_0);
        this.dyy = new SlideTiming2(A_0);
        Timeline.sl(this.dyy);
        this.jge.abtv(A_0);
        // The three flags all default to true when the attribute is absent. jgf backs
        // ISlide.Hidden in inverted form, and jgg decides whether layout and master content is
        // drawn in RenderShapes.
        this.jgf = A_0.__nd4735e3a265e16eee03f5971("", "", true);
        this.jgg = A_0.__nd4735e3a265e16eee03f5971("", "", true);
        this.jgh = A_0.__nd4735e3a265e16eee03f5971("", "", true);
        // Only the first related entry is followed, and the slide has no comments at all when the
        // lookup returns nothing.
        AnimationItem[] commentItems = SlideDocument.ho().FindAll("");
        if (commentItems.Length > 0)
        {
            Spire.Presentation.Collections.CommentAuthorCollection authors = Presentation.abxm.nhf;
            this.jgj = SlideDocument.hb.ll(commentItems[0].hwv());
            if (this.jgj != null)
            {
                ElementNode list = this.jgj.Info.hs();
                foreach (ElementNode node in list)
                {
                    ElementNode position = node.bbg("", node.NamespaceURI);
                    ElementNode text = node.bbg("", node.NamespaceURI);
                    // The author id defaults to 0 when missing, and an id with no matching author
                    // aborts the whole load with DocumentReadException instead of skipping the
                    // comment.
                    uint authorId = (uint)node.bbg("", "", 0L);
                    ICommentAuthor author = authors.ajx(authorId);
                    if (author == null)
                    {
                        throw new Spire.Presentation.DocumentReadException("" + authorId + "");
                    }
                    Spire.Presentation.Comment comment;
                    // Position comes from two float attributes that default to 0. The timestamp is
                    // parsed in Unspecified mode, so no time-zone conversion is applied.
                    comment = new Spire.Presentation.Comment(author, text.InnerText, this, new SD.PointF(position.bbg("", "", 0f), position.bbg("", "", 0f)), XmlConvert.ToDateTime(node.GetAttribute("", ""), XmlDateTimeSerializationMode.Unspecified));
                    // acbn is restored as read, defaulting to 0; AddComment later numbers new
                    // comments as one past the largest acbn on the slide.
                    comment.acbn = node.bbi("", "", 0);
                    // Each comment is registered both on the slide and on its author's list, the
                    // same pairing that AddComment and DeleteComment keep.
                    this.jgi.Add(comment);
                    author.CommentsList.ahn(comment);
                }
            }
        }
        // As with comments, only the first related theme-override entry is loaded into jgk.
        AnimationItem[] themeItems = SlideDocument.ho().FindAll("");
        if (themeItems.Length > 0)
        {
            CachedResource themePart = SlideDocument.hb.ll(themeItems[0].hwv());
            this.jgk.LoadPart(SlideDocument.hb, themePart);
        }
    }

    /// <summary>
    /// A record without timing is rejected before any state changes. The layout is resolved by id
    /// among layouts first. If that fails, the same id is tried as a master, and the master's list
    /// is searched by the record's layout type, falling back to master.GetLayoutSlide for that
    /// type.
    /// </summary>
    private void InitFromRecord(AnimationEffect3 A_0, PresentationContext.ContextSettings A_1, out ActiveSlide.ge A_2)
    {
        EffectTiming2 timing = A_0.Timing();
        if (timing == null)
        {
            throw new ValidationException("");
        }
        SerializedArrayList payload = timing.Payload().dbz();
        ArrayList first = ActiveSlide.ge.abyd(payload);
        ArrayList second = ActiveSlide.ge.abye(payload);
        A_2 = new ActiveSlide.ge(this, A_1, A_0.FirstNode(), timing, (uint)A_0.bfa(), A_0.Trigger());
        uint layoutId = A_0.FirstNode().nau();
        this.jfz = Parent.njp().wlm(layoutId);
        if (this.jfz == null)
        {
            MasterSlide master = Parent.njq().ako(layoutId);
            if (master != null)
            {
                SlideLayoutType layoutType = ShapeGeometryMaps.ToSlideLayoutType(A_0.FirstNode().nat());
                this.jfz = master.GetSlideList().wln(layoutType);
                if (this.jfz == null)
                {
                    this.jfz = master.GetLayoutSlide(layoutType);
                }
            }
        }
        // dze runs before SubscribeToLayout, so the subscription below attaches to whichever
        // layout was resolved above, possibly none.
        this.dze(first, second, A_2);
        this.SubscribeToLayout();
        // Converted slides start with fresh default timing and are always visible, since jgf is
        // set to true.
        this.dyy = new SlideTiming2();
        this.jgg = A_0.FirstNode().naw();
        this.jgf = true;
    }

    /// <summary>
    /// Writes children in a fixed order: common slide data, color mapping, transition, timing,
    /// extensions, then the three flag attributes.
    /// </summary>
    internal void SaveToXml(ElementNode A_0)
    {
        A_0.bbh();
        A_0.AppendChild(this.CommonSlideData);
        ColorScheme2.WriteTo(A_0, this.jgd);
        SlideShowTransition.nh(A_0);
        this.dyy.SaveTo(A_0);
        this.jge.abtu(A_0);
        A_0.bbg("", "", this.jgf, true);
        A_0.bbg("", "", this.jgg, true);
        A_0.bbg("", "", this.jgh, true);
        // When the theme override has nothing of its own, its relationship is dropped; otherwise
        // an entry pointing at the override part's URI is ensured.
        if (this.jgk.NeedsDefaultSchemes())
        {
            SlideDocument.hd.RemoveAllNamed("");
        }
        else
        {
            SlideDocument.hd.GetEntry("", this.jgk.GetPartUri());
        }
    }

    /// <summary>
    /// Returns the inherited theme unchanged when the override holds nothing. Otherwise it returns
    /// a new ThemeOverride built over the inherited theme with the override's values applied,
    /// created fresh on each call.
    /// </summary>
    public override Spire.Presentation.Theme __nef2d127de37b942baad06145()
    {
        if (this.jgk.NeedsDefaultSchemes())
        {
            return this.GetInheritedTheme();
        }
        else
        {
            ThemeOverride a = new ThemeOverride(this.Parent, this.GetInheritedTheme());
            a.ApplyValues(this.jgk);
            return a;
        }
    }

    internal ThemeOverridePart GetMasterLink()
    {
        return this.jgk;
    }

    /// <summary>
    /// Uses the layout's theme and, for a slide with no layout, the theme from
    /// Presentation.abxm.nhe.
    /// </summary>
    private Spire.Presentation.Theme GetInheritedTheme()
    {
        if ((this.jfz == null))
        {
            return Presentation.abxm.nhe;
        }
        else
        {
            return this.jfz.Theme;
        }
    }

    /// <summary>
    /// Slide numbers are 1-based positions in the presentation's slide list. A slide missing from
    /// the list reports 0 because IndexOf returns -1, and setting 3 moves the slide to index 2.
    /// </summary>
    int ISlide.SlideNumber
    {
        get
        {
            return Presentation.abxm.njm().IndexOf(this) + 1;
        }
        set
        {
            Presentation.abxm.njm().aim(value-1, this);
        }
    }

    /// <summary>
    /// The slide's own mapping wins, and the layout's mapping is used only when jgd is null.
    /// </summary>
    internal override ColorScheme2 GetColorMapping()
    {
        if ((this.jgd != null))
        {
            return this.jgd;
        }
        else
        {
            return this.jfz.ColorMapping;
        }
    }

    /// <summary>
    /// Stored inverted: jgf true means shown, so setting Hidden to true stores false.
    /// </summary>
    bool ISlide.Hidden
    {
        get
        {
            return !this.jgf;
        }
        set
        {
            this.jgf = !value;
        }
    }

    /// <summary>
    /// Draws in a fixed stacking order: background, then master shapes, layout shapes and slide
    /// shapes, then OLE objects in the same master, layout, slide order, then the optional text
    /// overlay.
    /// </summary>
    internal void RenderShapes(ShapeRenderer3 A_0, FillStyleBase A_1, Hashtable A_2, RenderState2 A_3)
    {
        SD.SizeF rc = Parent.njn().Size;
        Spire.Presentation.Drawing.GraphicFrame physicalFrame = new Spire.Presentation.Drawing.GraphicFrame(0, 0, rc.Width, rc.Height, false, false, 0);
        // The background falls back from slide to layout to master, each step taken only while the
        // type is None, so the first level that defines one wins.
        Spire.Presentation.SlideBackground back = SlideBackground;
        if (back.Type == Spire.Presentation.Drawing.BackgroundType.None && this.jfz != null)
        {
            back = this.jfz.SlideBackground;
            if (back.Type == Spire.Presentation.Drawing.BackgroundType.None && this.jfz.MasterSlide() != null)
            {
                back = this.jfz.MasterSlide().SlideBackground;
            }
        }
        // The transition state receives the fill even when it is null, so shapes drawn later see
        // the same background that was or was not painted.
        SlideTransitionState a = new SlideTransitionState(this, A_2, A_3);
        ShapeFill fill = null;
        // Only Themed and Custom produce a fill. Any other type leaves fill null and no background
        // rectangle is painted.
        switch (back.Type)
        {
            case Spire.Presentation.Drawing.BackgroundType.Themed:
                Spire.Presentation.Drawing.FillFormat themedFill = back.abyu(this);
                // A themed background with a fill format is rendered through the theme color
                // adapter. Without one it becomes a plain solid fill of the resolved theme color.
                if (themedFill != null)
                {
                    ShapeContext brush = new ShapeContext(physicalFrame, A_0.ggw(), null, this, a);
                    CellFillFormat[] contents = new CellFillFormat[1];
                    contents[0] = new FillFormatAdapter(themedFill, back.ThemeColor.abog(this, Spire.Presentation.Drawing.ColorFormat.ColorTransform.abov));
                    fill = new ShapeFill(brush, contents);
                }
                else
                {
                    fill = new ShapeFill(back.ThemeColor.aboi(this, Spire.Presentation.Drawing.ColorFormat.ColorTransform.abov));
                }
                break;

            case Spire.Presentation.Drawing.BackgroundType.Custom:
                {
                    ShapeContext brush = new ShapeContext(physicalFrame, A_0.ggw(), null, this, a);
                    CellFillFormat[] contents;
                    contents = new CellFillFormat[2];
                    // White is placed under the custom fill as the first layer, so partly
                    // transparent fills composite over white instead of over whatever the canvas
                    // held.
                    contents[0] = new Spire.Presentation.Drawing.ColorFormat.ColorTransform(SD.Color.White);
                    contents[1] = back.abyu(this);
                    fill = new ShapeFill(brush, contents);
                }
                break;
        }
        a.SetHandler(fill);
        if (fill != null)
        {
            A_0.__n5feceb66ffc86f38d952786c(physicalFrame.Rectangle, (LineFormat2)null, fill);
        }
        // Layout content is drawn only when jgg is set and a layout exists, and master content
        // additionally requires the layout to follow its master.
        if (this.jgg && this.jfz != null)
        {
            if (this.jfz.IsFollowingMaster() && this.jfz.MasterSlide() != null)
            {
                this.jfz.MasterSlide().dyx.Draw(A_0, a);
            }
            this.jfz.dyx.Draw(A_0, a);
        }
        this.dyx.Draw(A_0, a);
        if (this.jgg && this.jfz != null)
        {
            if (this.jfz.IsFollowingMaster() && this.jfz.MasterSlide() != null)
            {
                foreach (Spire.Presentation.OleObject ole in this.jfz.MasterSlide().OleObjects)
                {
                    ole.acpj(A_0, a);
                }
            }
            foreach (Spire.Presentation.OleObject ole in this.jfz.OleObjects)
            {
                ole.acpj(A_0, a);
            }
        }
        foreach (Spire.Presentation.OleObject ole in OleObjects)
        {
            ole.acpj(A_0, a);
        }
        // The transform is reset to identity so the overlay below is placed in slide coordinates,
        // unaffected by any transform left by shape drawing.
        A_0.ggx(new TransformMatrix());
        // When LicenseHelper.IsEvaluation is true, an overlay text is drawn at 72 points in a
        // translucent color, on top of everything else.
        if (LicenseHelper.IsEvaluation)
        {
            TextStyle2 style = new TextStyle2(Parent.nis(), 72f);
            style.gsr(true);
            style.gsr(SD.Color.FromArgb(192, 255, 216, 207));
            style.gtb(true);
            style.gsr("");
            style.gsu((short)10);
            string[] lines = new string[] { "" };
            SD.SizeF[] sizes = new SD.SizeF[lines.Length];
            SD.PointF gr = new SD.PointF(0f, 0f);
            // The first pass only measures each line. The second pass draws them stacked from (10,
            // 20), each line starting at the previous line's Y plus its measured height.
            for (int k = 0; k < lines.Length; k++)
            {
                sizes[k] = A_0.__n5feceb66ffc86f38d952786c(lines[k], gr, style);
            }
            gr.Y = 20;
            gr.X = 10;
            for (int k = 0; k < lines.Length; k++)
            {
                A_0.__n5feceb66ffc86f38d952786c(lines[k], new SD.RectangleF(gr, sizes[k]), style);
                gr.Y += sizes[k].Height;
            }
        }
    }

    /// <summary>
    /// Always passes true as the canvas flag to RenderImageCore.
    /// </summary>
    internal ElementList RenderImage(FillStyleBase A_0, Hashtable A_1, RenderState2 A_2)
    {
            return RenderImageCore(true, A_0, A_1, A_2);
    }

    /// <summary>
    /// The canvas uses the slide size truncated to whole units at 72 by 72 resolution, so a 720.6
    /// by 540.4 slide gives a 720 by 540 canvas.
    /// </summary>
    internal ElementList RenderImageCore(bool A_0, FillStyleBase A_1, Hashtable A_2, RenderState2 A_3)
    {
        {
            SlideShape a;
            SD.SizeF a1 = Presentation.abxm.njn().Size;
            a = new SlideShape(((int)(a1.Width)), ((int)(Presentation.abxm.njn().Size.Height)), 72, 72, A_0);
            this.RenderShapes(a, A_1, A_2, A_3);
            return a.GetElements();
        }
    }

    /// <summary>
    /// Scales the slide size by the two factors and rounds to whole pixels. For example, a 720 by
    /// 540 slide at 1.5 and 1.5 yields a 1080 by 810 bitmap.
    /// </summary>
    internal SD.Bitmap RenderBitmapScaled(float A_0, float A_1)
    {
            SD.SizeF a = Presentation.abxm.njn().Size;
            SD.Size a1 = new SD.Size(((int)(Math.Round(((double)((a.Width * A_0)))))), ((int)(Math.Round(((double)((((int)(a.Height)) 
                                * A_1)))))));
            return this.RenderBitmap(a1);
    }

    /// <summary>
    /// The caller owns the returned bitmap. If rendering throws, the bitmap is disposed and the
    /// exception rethrown, and the finally block disposes every disposable collected in the
    /// hashtable during rendering, on success or failure.
    /// </summary>
    internal SD.Bitmap RenderBitmap(SD.Size A_0)
    {           
        {
            Presentation.abxu();
            Hashtable hash = new Hashtable();
            SD.Bitmap sdBitmap;
            sdBitmap = new SD.Bitmap(A_0.Width, A_0.Height, SD.Imaging.PixelFormat.Format32bppRgb);
            sdBitmap.SetResolution(96F, 96F);
            try
            {

                SD.SizeF sd = Presentation.abxm.njn().Size;
                ScaledImageCanvas graphics;
                using (graphics = new ScaledImageCanvas(sdBitmap, sd.Width, sd.Height))
                {
                    // The white base rectangle extends one unit past each edge, so scaled
                    // rendering leaves no uncovered border pixels.
                    graphics.__n5feceb66ffc86f38d952786c(new SD.RectangleF((-1), (-1), (sd.Width + 2), (sd.Height + 2)), (LineFormat2)null, new ShapeFill(SD.Color.White));
                    this.RenderShapes(graphics, new SurfaceChartCopy(), hash, new RenderState2());
                }

              
            }
            catch
            {
                sdBitmap.Dispose();
                throw;
            }
            finally
            {
                foreach (IDisposable by in hash.Values)
                {
                    by.Dispose();
                }
            }
            return sdBitmap;
        }
    }

    /// <summary>
    /// The writer is disposed in finally together with the collected resources, so a failure in
    /// rendering or writing still releases them; the stream itself is left to the caller.
    /// </summary>
    internal void ExportToStream(System.IO.Stream A_0)
    {
        {
            AnimationSequence _graphics;
            _graphics = new AnimationSequence();
            SD.SizeF sdsf = Parent.njn().Size;
            ShapeXmlWriter decode;
            decode = new ShapeXmlWriter(((int)(sdsf.Width)), ((int)(Parent.njn().Size.Height)), 72, 72, 72, _graphics, (UniqueNameGenerator)null);
            Hashtable hashtable = new Hashtable();
            try
            {
                this.RenderShapes(decode, _graphics, hashtable, new RenderState2());
                decode.WriteDocumentTo(A_0);
            }
            finally
            {
                foreach (IDisposable by in hashtable.Values)
                {
                    by.Dispose();
                }
                decode.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns the same field as GetCurrentLayout.
    /// </summary>
    internal ManagedSlide GetLayout()
    {
        return this.jfz;
    }

    /// <summary>
    /// Validates before touching anything, so a foreign layout leaves the slide unchanged. The old
    /// layout is unsubscribed and detached before jfz is replaced, because both helpers read jfz,
    /// and the new one is then attached and subscribed.
    /// </summary>
    internal void SetLayout(ManagedSlide A_0)
    {
        this.ValidateLayout(A_0);
        this.UnsubscribeFromLayout();
        this.DetachFromLayout();
        this.jfz = A_0;
        this.AttachToLayout();
        this.SubscribeToLayout();
    }

    internal ManagedSlide GetCurrentLayout()
    {
        return this.jfz;
    }

    /// <summary>
    /// Like SetLayout, but only moves the StyleChanged subscription and skips the detach and attach
    /// registration; PptxAfterLoad binds layouts this way.
    /// </summary>
    internal void AssignLayout(ManagedSlide A_0)
    {
        this.ValidateLayout(A_0);
        this.UnsubscribeFromLayout();
        this.jfz = A_0;
        this.SubscribeToLayout();
    }

    /// <summary>
    /// Null when there is no layout, or when the layout itself returns no master.
    /// </summary>
    internal MasterSlide GetLayoutMaster()
    {
        if (this.jfz != null)
        {
            return this.jfz.MasterSlide();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the inheritance chain nearest first: nothing without a layout, [layout] when it has
    /// no master, and [layout, master] otherwise.
    /// </summary>
    internal override ActiveSlide[] GetSlideChain()
    {
        if (this.jfz == null)
        {
            return ActiveSlide.dza;
        }
        else
        {
            if ((this.jfz.MasterSlide() == null))
            {
                ActiveSlide[] a;
                a = new ActiveSlide[1];
                a[0] = this.jfz;
                return a;
            }
            else
            {
                ActiveSlide[] ltest;
                ltest = new ActiveSlide[2];
                ltest[0] = this.jfz;
                ltest[1] = this.jfz.MasterSlide();
                return ltest;
            }
        }
    }

    /// <summary>
    /// Stays null until a notes slide is attached on load or created by AddNotesSlide.
    /// </summary>
    Spire.Presentation.NotesSlide ISlide.NotesSlide
    {
        get
        {
            return this.jga;
        }
    }

    /// <summary>
    /// Creates at most one notes slide; later calls return the existing one.
    /// </summary>
    public Spire.Presentation.NotesSlide AddNotesSlide()
    {
        if ((this.jga == null))
        {
            this.AttachNotesSlide(new Spire.Presentation.NotesSlide(this));
        }
        return this.jga;
    }

    /// <summary>
    /// The comment is added before the scan, so its own acbn counts toward the maximum. With
    /// existing values 1 and 4 and a new comment at 0, it gets 5; a new comment already at 7 gets
    /// 8.
    /// </summary>
    public void AddComment(Spire.Presentation.Comment A_0)
    {
        {
            this.jgi.Add(A_0);
            A_0.Author.CommentsList.ahn(A_0);
            int a_1 = 0;
            foreach (Spire.Presentation.Comment @do in this.jgi)
            {
                if ((@do.acbn > a_1))
                {
                    a_1 = @do.acbn;
                }
            }
            A_0.acbn = (a_1 + 1);
        }
    }

    /// <summary>
    /// Rejects a null author or null or empty text before building the comment.
    /// </summary>
    public void AddComment(Spire.Presentation.ICommentAuthor A_0, string A_1, SD.PointF A_2, DateTime A_3)
    {
        if ((A_0 == null))
        {
            throw new ArgumentNullException("");
        }
        else
        {
            if ((string.IsNullOrEmpty(A_1) == true))
            {
                throw new ArgumentException("");
            }
        }
        Spire.Presentation.Comment a;
        a = new Spire.Presentation.Comment(A_0, A_1, this, A_2, A_3);
        this.AddComment(a);
    }

    /// <summary>
    /// Matches are taken as a snapshot array first, so removing them from jgi does not disturb the
    /// enumeration. Passing null for both author and text matches, and deletes, every comment.
    /// </summary>
    public void DeleteComment(Spire.Presentation.ICommentAuthor A_0, string A_1)
    {
        {
            Spire.Presentation.Comment[] comnts;
            comnts = this.GetComments(A_0, A_1);
            if ((comnts != null))
            {
                if ((comnts.Length > 0))
                {
                    int i;
                    for (i = 0; (i < comnts.Length); i = (i + 1))
                    {
                        Spire.Presentation.Comment c;
                        c = comnts[i];
                        ((Spire.Presentation.ISlide)(this)).DeleteComment(c);
                    }
                }
            }
        }
    }

    public void DeleteComment(Spire.Presentation.ICommentAuthor A_0)
    {
        this.DeleteComment(A_0, null);
    }

    void ISlide.DeleteComment(string A_0)
    {
        this.DeleteComment(null, A_0);
    }

    /// <summary>
    /// Removes the comment from both its author's list and the slide, undoing the pairing made in
    /// AddComment.
    /// </summary>
    void ISlide.DeleteComment(Spire.Presentation.Comment A_0)
    {
        A_0.Author.CommentsList.Remove(A_0);
        this.jgi.Remove(A_0);
    }

    public Spire.Presentation.Comment[] GetComments(Spire.Presentation.ICommentAuthor A_0)
    {
        return this.GetComments(A_0, null);
    }

    Spire.Presentation.Comment[] ISlide.GetComments(string A_0)
    {
        return this.GetComments(null, A_0);
    }

    /// <summary>
    /// With neither filter set, all comments are returned. Otherwise a comment matches on author
    /// alone when text is empty, on exact text alone when author is null, or on both. The text
    /// check uses string.Equals, so it is case-sensitive, and the result is always a new array,
    /// empty when nothing matches.
    /// </summary>
    public Spire.Presentation.Comment[] GetComments(Spire.Presentation.ICommentAuthor A_0, string A_1)
    {
        if (A_0 == null && string.IsNullOrEmpty(A_1))
        {
            return (Spire.Presentation.Comment[])jgi.ToArray(typeof(Spire.Presentation.Comment));
        }
        ArrayList r;
        r = new ArrayList();
        foreach (Spire.Presentation.Comment cm in jgi)
        {
            if (cm.Author == A_0 && string.IsNullOrEmpty(A_1))
            {
                r.Add(cm);
            }
            else if (A_0 == null && A_1.Equals(cm.Text))
            {
                r.Add(cm);
            }
            else if (cm.Author == A_0 && A_1.Equals(cm.Text))
            {
                r.Add(cm);
            }
        }
        return (Spire.Presentation.Comment[])r.ToArray(typeof(Spire.Presentation.Comment));
    }

    /// <summary>
    /// Returns a copy, so changing the array does not change the slide's comments.
    /// </summary>
    Spire.Presentation.Comment[] ISlide.Comments
    {
        get
        {
            return (Spire.Presentation.Comment[])this.jgi.ToArray(typeof(Spire.Presentation.Comment));
        }
    }

    internal int GetCommentCount()
    {
        return this.jgi.Count;
    }

    /// <summary>
    /// Also sets the notes slide's back-reference to this slide. Passing null clears the notes
    /// slide without touching the one previously attached.
    /// </summary>
    internal void AttachNotesSlide(Spire.Presentation.NotesSlide A_0)
    {
        this.jga = A_0;
        if ((A_0 != null))
        {
            A_0.aclz = this;
        }
    }

    /// <summary>
    /// With a real index, the layout's placeholder is found first and the master's is then searched
    /// by that shape's bjx, giving [layout] or [layout, master]. An index of uint.MaxValue skips
    /// the layout and searches only the master by type, and every miss returns ActiveSlide.dzb.
    /// </summary>
    internal override Shape[] GetPlaceholders(Spire.Presentation.Placeholder A_0)
    {
        if (this.jfz == null)
            return ActiveSlide.dzb;
        Spire.Presentation.Shape helper = null;
        Spire.Presentation.Shape r = null;
        if (A_0.Index != uint.MaxValue)
        {
            helper = jfz.dyw.GetShapeByPlaceholder(A_0);
            if (helper != null && jfz.MasterSlide() != null)
            {
                r = jfz.MasterSlide().dyw.FindShapeByPlaceholderType(helper.bjx, A_0);
            }
            if (helper == null)
            {
                return ActiveSlide.dzb;
            }
            if (r == null)
                return new Spire.Presentation.Shape[] { helper };
            Spire.Presentation.Shape[] smth = new Spire.Presentation.Shape[2];
            smth[0] = helper;
            smth[1] = r;
            return smth;
        }
        if (jfz.MasterSlide() != null)
        {
            r = jfz.MasterSlide().dyw.FindShapeByPlaceholderType(A_0, null);
        }
        if (r == null)
            return ActiveSlide.dzb;
        return new Spire.Presentation.Shape[] { r };
    }

    /// <summary>
    /// Runs after the base load has resolved the part graph. The 'as' casts yield null when a
    /// target's Tag is of another type, which AssignLayout and AttachNotesSlide both accept.
    /// </summary>
    internal override void PptxAfterLoad(SlideRegistry A_0)
    {
        base.PptxAfterLoad(A_0);
        AnimationItem[] smth = SlideDocument.ho().FindAll("");
        if (smth != null && smth.Length > 0)
        {
            this.jgb = smth[0];
            CachedResource sa = SlideDocument.hb.ll(this.jgb.hwv());
            if (sa != null)
            {
                AssignLayout(sa.Tag as ManagedSlide);
            }
        }
        AnimationItem[] testp = SlideDocument.ho().FindAll("");
        if (testp != null && testp.Length > 0)
        {
            jgc = testp[0];
            CachedResource testp2 = SlideDocument.hb.ll(jgc.hwv());
            if (testp2 != null)
            {
                this.AttachNotesSlide(testp2.Tag as Spire.Presentation.NotesSlide);
            }
        }
    }

    /// <summary>
    /// When LicenseHelper.IsEvaluation is true, a locked rectangle with red 16-point text is
    /// appended to the slide's shapes, so it is saved with them. Relationships to layout and notes
    /// are then removed and re-added from current state, and the notes slide is saved before its
    /// entry is written.
    /// </summary>
    internal override void PresentationBeforeSave(PropertyBag A_0)
    {
        if (LicenseHelper.IsEvaluation)
        {
            IAutoShape a = Shapes.AppendShape(ShapeType.Rectangle, new SD.RectangleF(10, 20, 550, 20));
            a.Locking.ResizeProtection = true;
            a.Locking.PositionProtection = true;
            a.Locking.SelectionProtection = true;
            a.Locking.TextEditingProtection = true;
            a.ShapeStyle.LineColor.Color = SD.Color.White;
            a.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.None;
            a.AppendTextFrame(SlideWriter.BaseNames[0]);
            TextRange b;
            b = a.TextFrame.TextRange;
            b.FontHeight = 16;
            b.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
            b.Fill.SolidColor.Color = System.Drawing.Color.Red;
        }
        this.dze("", true);
        SlideDocument.ho().RemoveAllNamed("");
        if (this.GetCurrentLayout() != null)
        {
            SlideDocument.ho().GetEntry("", this.GetCurrentLayout().SlideDocument.hc.Source);
        }
        SlideDocument.ho().RemoveAllNamed("");
        if (((ISlide)this).NotesSlide != null)
        {
            ((ISlide)this).NotesSlide.PresentationBeforeSave(A_0);
            SlideDocument.ho().GetEntry("", ((ISlide)this).NotesSlide.SlideDocument.hc.Source);
        }
        // Timing is handed to Timeline and shapes are indexed before SaveToXml, so the timing XML
        // can refer to up-to-date shape indices.
        Timeline.sk(this.dyy);
        base.PresentationBeforeSave(A_0);
        ElementNode b_1;
        b_1 = SlideDocument.hp(PresentationPart.rja, "");
        this.dyy.IndexShapes(this.dzn());
        this.SaveToXml(b_1);
        // With no comments the relationship is dropped and the method returns early, leaving any
        // existing comments part unreferenced.
        if (jgi.Count == 0)
        {
            SlideDocument.ho().RemoveAllNamed("");
            return;
        }
        // The comments part is created lazily on the first save that has comments, and reused
        // afterwards.
        if (jgj == null)
        {
            jgj = SlideDocument.hb.lo("", "", "");
            jgj.Info = new EffectListRecord2(SlideDocument.hb);
            jgj.Info.hc = jgj;
            jgj.Info.LoadXml("");
        }
        AnimationItem[] ooi = SlideDocument.ho().FindAll("");
        // An existing relationship entry is repointed at the part instead of adding a second one.
        if (ooi.Length != 0)
        {
            ooi[0].hww(this.jgj.Source);
        }
        else
        {
            SlideDocument.ho().GetEntry("", this.jgj.Source);
        }
        ElementNode x;
        x = this.jgj.Info.hs();
        string lh;
        lh = x.NamespaceURI;
        // The comments root is emptied and rebuilt from jgi, keeping the root's namespace for
        // every child. Each comment writes position, text, its extension list, author id,
        // timestamp and acbn.
        x.RemoveAll();
        foreach (Spire.Presentation.Comment @as in this.jgi)
        {
            ElementNode by;
            ElementNode lf;
            by = x.__n7902699be42c8a8e46fbbb45("", lh);
            lf = by.__n7902699be42c8a8e46fbbb45("", lh);
            lf.__nd4735e3a265e16eee03f5971("", "", @as.Position.X);
            lf.__nd4735e3a265e16eee03f5971("", "", @as.Position.Y);
            lf = by.__n7902699be42c8a8e46fbbb45("", lh);
            lf.InnerText = @as.Text;
            @as.acbp.abtu(by);
            by.bbi("", "", ((long)(@as.Author.Id)));
            by.bbi("", "", XmlConvert.ToString(@as.DateTime, ""));
            by.bbg("", "", @as.acbn);
        }
    }

    /// <summary>
    /// Picks the first master whose theme name equals the given name, and within it the first Blank
    /// layout. The outer break stops at that master even when it has no Blank layout, in which case
    /// jfz keeps its previous value.
    /// </summary>
    internal void BindLayoutByName(ElementAttributes A_0, PartContext A_1)
    {
        foreach (MasterSlide ref_on in Parent.njq())
        {
            if ((ref_on.Theme.Name == A_0.Name))
            {
                foreach (ManagedSlide r in ref_on.GetSlideList())
                {
                    if ((r.LayoutType() == SlideLayoutType.Blank))
                    {
                        this.jfz = r;
                        break;
                    }
                }
                break;
            }
        }
        this.jgg = A_0.Container2.cwo().ouk();
        this.dze(A_0, A_1);
        // A new placeholder index replaces dyw after dze, so it is built from the state dze
        // produced.
        this.dyw = new SlidePlaceholderIndex(this);
    }

    internal override RegistryPart GetSlideDocument()
    {
        return this.dze("", true);
    }

    /// <summary>
    /// An unnamed slide is first named after its SlideID. The output name joins the master's and
    /// layout's names, so a layout and master must both be present.
    /// </summary>
    internal void ApplyBackground(PartContext A_0)
    {
        if (string.IsNullOrEmpty(this.Name))
        {
            this.Name = ("" + this.SlideID);
        }
        ElementAttributes uid = A_0.zxk.__n5feceb66ffc86f38d952786c(this.Name);
        uid.Name = (this.GetLayoutMaster().Name + ("" + this.GetCurrentLayout().Name));
        EffectKindAlpha alpha = A_0.zxk.hgz() as EffectKindAlpha;
        AnimationNode cs2;
        // A_0.zxf is incremented on each call, giving each slide's node a distinct name.
        cs2 = alpha.lyx(string.Format("", "", A_0.zxf++));
        cs2.cwp();
        uid.Container2 = cs2;
        cs2.cwi((TextDirection)10);
        cs2.cwo().otz(false);
        cs2.cwo().ouf(false);
        cs2.cwo().oun(false);
        cs2.cwo().oub(false);
        cs2.cwo().__ne7f6c011776e8db7cd330b54(this.jgg);
        // Background resolution matches RenderShapes: slide, then layout, then master, stepping
        // down only while the type is None.
        Spire.Presentation.SlideBackground apr = this.SlideBackground;
        if (apr.Type == Spire.Presentation.Drawing.BackgroundType.None && this.jfz != null)
        {
            apr = this.jfz.SlideBackground;
            if (apr.Type == Spire.Presentation.Drawing.BackgroundType.None && this.jfz.MasterSlide() != null)
            {
                apr = this.jfz.MasterSlide().SlideBackground;
            }
        }
        FillApplier a = null;
        switch (apr.Type)
        {
            case Spire.Presentation.Drawing.BackgroundType.Custom:
                a = new FillApplier(apr.abyu(this));
                break;
            case Spire.Presentation.Drawing.BackgroundType.Themed:
                Spire.Presentation.Drawing.FillFormat themedFill = apr.abyu(this);
                if (themedFill != null)
                {
                    a = new FillApplier(new FillFormatAdapter(themedFill, apr.ThemeColor.abog(this, Spire.Presentation.Drawing.ColorFormat.ColorTransform.abov)));
                }
                else
                {
                    a = new FillApplier();
                }
                break;
        }
        a.otk(cs2.cwo().otz(), this, A_0, Spire.Presentation.Drawing.ColorFormat.ColorTransform.abou);
        // Shapes are written after the background has been applied to the node's properties.
        Shapes.ajh(uid, A_0, ((EffectKindAlpha)(A_0.zxk.hgz())));
    }

    /// <summary>
    /// The color scheme always goes into the theme override. A mapping object is created only when
    /// the slide has none and the incoming scheme carries one, and is then overwritten from it.
    /// </summary>
    public override void ApplyColorScheme(SlideColorScheme A_0)
    {
        this.jgk.EnsureColorScheme().abiu(A_0.ColorScheme);
        if ((this.jgd == null) && (A_0.ColorMapping != null))
        {
            this.jgd = new ColorScheme2();
        }
        if ((this.jgd != null))
        {
            this.jgd.CopyFrom(A_0.ColorMapping);
        }
    }

    /// <summary>
    /// Does nothing without a layout; otherwise removes this slide's registration through
    /// spr4107.ldh.
    /// </summary>
    private void DetachFromLayout()
    {
        if ((this.jfz == null))
        {
            return;
        }
        spr4107.ldh(this);
    }

    /// <summary>
    /// Registers this slide with its current layout; does nothing when there is no layout.
    /// </summary>
    private void AttachToLayout()
    {
        if ((this.jfz == null))
        {
            return;
        }
        Parent.njd().lde(this, this.GetCurrentLayout());
    }

    /// <summary>
    /// Notifies the registry that the slide's layout has been updated; a no-op without a layout.
    /// </summary>
    internal void NotifyLayoutUpdated()
    {
        if ((this.jfz == null))
        {
            return;
        }
        Parent.njd().ldg(this, this.GetCurrentLayout());
    }

    /// <summary>
    /// Relays the layout's StyleChanged to this slide's own dyw.RaiseLayoutChanged.
    /// </summary>
    private void SubscribeToLayout()
    {
        if ((this.jfz != null))
        {
            this.jfz.dyw.StyleChanged += new Spire.Presentation.TextParagraphProperties.gm(this.dyw.RaiseLayoutChanged);
        }
    }

    private void UnsubscribeFromLayout()
    {
        if ((this.jfz != null))
        {
            // A delegate built from the same target and method compares equal, so this removes the
            // handler added in SubscribeToLayout.
            this.jfz.dyw.StyleChanged -= new Spire.Presentation.TextParagraphProperties.gm(this.dyw.RaiseLayoutChanged);
        }
    }

    /// <summary>
    /// A null layout is allowed. A layout whose Parent is a different object, compared by
    /// reference, is rejected with DocumentEditException.
    /// </summary>
    private void ValidateLayout(ManagedSlide A_0)
    {
        if ((A_0 != null) && ((object)(A_0.Parent) != (object)Parent))
        {
            throw new Spire.Presentation.DocumentEditException("");
        }
    }

    /// <summary>
    /// Builds jgl once per process from the fixed 14-entry name list; LoadFrom installs it as the
    /// excluded names before reading each slide part.
    /// </summary>
    static LoadedSlide()
    {
        string[] smth = new string[14];
        smth[0] = "";
        smth[1] = "";
        smth[2] = "";
        smth[3] = "";
        smth[4] = "";
        smth[5] = "";
        smth[6] = "";
        smth[7] = "";
        smth[8] = "";
        smth[9] = "";
        smth[10] = "";
        smth[11] = "";
        smth[12] = "";
        smth[13] = "";
        jgl = XmlEntryCollection.BuildLookup(smth);
    }
}
