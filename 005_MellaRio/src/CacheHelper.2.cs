/*
 * Turns a drawing record into an image in a stream or file, a Bitmap, or a bounds rectangle. Each
 * public entry point first checks for a chart record and hands charts whole to their
 * SheetRenderer2. Every other record kind gets a fresh ShapeStyle2, which BuildStyle fills in
 * order: text insets, then position and size, then kind-specific formatting through the ApplyX
 * helpers, and last fill, line and flip. Group members are built recursively in ascending fqf()
 * order. Render then opens an export context sized from the style's atls() rectangle, and the
 * caller completes it or reads a Bitmap from it. Most remaining methods are switch tables that
 * translate one enum into another, and each switch has a fallback for values it does not list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class CacheHelper
{
    /// <summary>
    /// Returns the drawing area of a record without rendering it. For a chart, the rectangle is
    /// built from the four ViewState() values of its renderer. For any other kind, a style is built
    /// and atlt() is called before atls() is read, so atls() reflects whatever atlt() computes from
    /// the freshly built style.
    /// </summary>
    internal static RectangleF GetBounds(RecordBase shape)
    {
        SheetRenderer2 renderer;
        if (shape.fsn() == RecordKind3.Chart)
        {
            renderer = ((OwnerNode)shape).InnerOwner();
            // The four ViewState() values fill x, y, width and height in that order, each narrowed
            // from its source type to float.
            return new RectangleF((float)renderer.ViewState().ftt(), (float)renderer.ViewState().ftx(), (float)renderer.ViewState().fti(), (float)renderer.ViewState().ftn());
        }
        // Convert(RecordKind3) chooses the style's BorderKind. Kinds it does not list become
        // BorderKind.None.
        ShapeStyle2 style = new ShapeStyle2(Convert(shape.fsn()));
        BuildStyle(shape, style);
        style.atlt();
        return style.atls();
    }

    /// <summary>
    /// Renders a record into a stream and returns the pair atks(), atku() read from the style after
    /// rendering. A chart, a style whose atlv() is false, and a null context all yield (0,0),
    /// because PointF.Empty is also (0,0), so the caller cannot tell these cases apart from a real
    /// zero offset.
    /// </summary>
    internal static PointF SaveToImageWithOffset(Stream stream, ConverterSetting setting, RecordBase shape)
    {
        if (shape.fsn() == RecordKind3.Chart)
        {
            SheetRenderer2 renderer = ((OwnerNode)shape).InnerOwner();
            renderer.rdv(stream, setting);
            return new PointF(0, 0);
        }
        ShapeStyle2 style = new ShapeStyle2(Convert(shape.fsn()));
        BuildStyle(shape, style);
        // Group members are built with atjw set to true, so this branch only runs for a style
        // built directly from the record. It overwrites the position that BuildStyle stored
        // through atkt and atkm with 0, so the shape draws at the image origin.
        if (!style.atjw)
        {
            style.atkt(0);
            style.atkm(0);
        }
        // When atlv() is false, nothing is rendered and the stream is left untouched.
        if (!style.atlv())
        {
            return PointF.Empty;
        }
        ImageFormat format = setting.ImageFormat;
        RenderContext context = Render(shape, style, stream, format, setting);
        if (context == null)
        {
            return PointF.Empty;
        }
        // The render is completed through the returned context. Every stream and file overload
        // makes this call only when Render produced a non-null context.
        context.__n7902699be42c8a8e46fbbb45();
        return new PointF(style.atks(), style.atku());
    }

    /// <summary>
    /// Does the same as the ConverterSetting overload, but wraps the bare ImageFormat in a new
    /// default ConverterSetting, because Render needs both a format and a setting.
    /// </summary>
    internal static void SaveToImage(Stream stream, ImageFormat format, RecordBase shape)
    {
        if (shape.fsn() == RecordKind3.Chart)
        {
            SheetRenderer2 renderer = ((OwnerNode)shape).InnerOwner();
            renderer.rdv(stream, format);
            return;
        }
        ShapeStyle2 style = new ShapeStyle2(Convert(shape.fsn()));
        BuildStyle(shape, style);
        if (!style.atjw)
        {
            style.atkt(0);
            style.atkm(0);
        }
        if (!style.atlv())
        {
            return;
        }
        ConverterSetting setting = new ConverterSetting();
        setting.ImageFormat = format;
        RenderContext context = Render(shape, style, stream, format, setting);
        if (context != null)
        {
            context.__n7902699be42c8a8e46fbbb45();
        }
    }

    /// <summary>
    /// Renders a record to a named file. A chart receives the file name directly. For other kinds,
    /// the image format is resolved from the file extension.
    /// </summary>
    internal static void SaveToImage(string fileName, ConverterSetting setting, RecordBase shape)
    {
        if (shape.fsn() == RecordKind3.Chart)
        {
            SheetRenderer2 renderer = ((OwnerNode)shape).InnerOwner();
            renderer.rdv(fileName, setting);
            return;
        }
        ShapeStyle2 style = new ShapeStyle2(Convert(shape.fsn()));
        BuildStyle(shape, style);
        if (!style.atjw)
        {
            style.atkt(0);
            style.atkm(0);
        }
        if (!style.atlv())
        {
            return;
        }
        // Bmp is the value passed to rkt alongside the extension.
        ImageFormat format = ImageFormat.Bmp;
        format = ImageFormatResolver.rkt(Path.GetExtension(fileName), format);
        // The file is opened with FileMode.Create only after the atlv() check, so a shape that
        // will not be drawn neither creates nor truncates the file. The using block disposes the
        // stream even if rendering throws.
        using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
        {
            RenderContext context = Render(shape, style, fileStream, format, setting);
            if (context != null)
            {
                context.__n7902699be42c8a8e46fbbb45();
            }
        }
    }

    /// <summary>
    /// Follows the same path as SaveToImageWithOffset, but discards the offset.
    /// </summary>
    internal static void SaveToImage(Stream stream, ConverterSetting setting, RecordBase shape)
    {
        if (shape.fsn() == RecordKind3.Chart)
        {
            SheetRenderer2 renderer = ((OwnerNode)shape).InnerOwner();
            renderer.rdv(stream, setting);
            return;
        }
        ShapeStyle2 style = new ShapeStyle2(Convert(shape.fsn()));
        BuildStyle(shape, style);
        if (!style.atjw)
        {
            style.atkt(0);
            style.atkm(0);
        }
        if (!style.atlv())
        {
            return;
        }
        ImageFormat format = setting.ImageFormat;
        RenderContext context = Render(shape, style, stream, format, setting);
        if (context != null)
        {
            context.__n7902699be42c8a8e46fbbb45();
        }
    }

    /// <summary>
    /// Returns a Bitmap instead of writing a stream. Render receives a null stream and Bmp as the
    /// format, and the image is then taken from the context. Returns null when atlv() is false or
    /// no context is produced.
    /// </summary>
    internal static Bitmap ToBitmap(ConverterSetting setting, RecordBase shape)
    {
        if (shape.fsn() == RecordKind3.Chart)
        {
            SheetRenderer2 renderer = ((OwnerNode)shape).InnerOwner();
            return renderer.rdv(setting);
        }
        ShapeStyle2 style = new ShapeStyle2(Convert(shape.fsn()));
        BuildStyle(shape, style);
        if (!style.atjw)
        {
            style.atkt(0);
            style.atkm(0);
        }
        if (!style.atlv())
        {
            return null;
        }
        ImageFormat format = ImageFormat.Bmp;
        RenderContext context = Render(shape, style, null, format, setting);
        if (context != null)
        {
            Bitmap bitmap = context.__n2c624232cdd221771294dfbb();
            return bitmap;
        }
        return null;
    }

    /// <summary>
    /// Opens an export context whose pixel size is the style's atls() width and height rounded up.
    /// For example, a width of 10.2 becomes 11, so fractional edges are not clipped. The style
    /// itself is passed as the IExportContext, and the mode comes from ExportRunner.apsr.
    /// </summary>
    private static RenderContext Render(RecordBase shape, ShapeStyle2 style, Stream stream, ImageFormat format, ConverterSetting setting)
    {
        int mode = ExportRunner.apsr;
        RenderContext context = ExportRunner.apst(mode, (int)Math.Ceiling((double)style.atls().Width), (int)Math.Ceiling((double)style.atls().Height), format, setting, stream, (IExportContext)style);
        return context;
    }

    /// <summary>
    /// Sums a shape's offset through every enclosing group. Each step adds the parent's fti() and
    /// ftn() scaled by the child's fpd() and fpb() over 4000. For example, a parent fti() of 200
    /// with fpd() of 1000 adds 50 to x. The child's frv() is read before the shape is replaced by
    /// its parent. A shape whose fsb() is false returns {0, 0}.
    /// </summary>
    internal static float[] GetGroupOffset(RecordBase shape)
    {
        float x = 0f, y = 0f;
        while (shape.fsb())
        {
            RecordBase parent = (RecordBase)shape.fro();
            x += parent.fti() * shape.frv().avok().fpd() / 4000f;
            y += parent.ftn() * shape.frv().avok().fpb() / 4000f;
            shape = parent;
        }
        float[] offset = { x, y };
        return offset;
    }

    /// <summary>
    /// Fills a style from a record, recursing into group members. The order matters: insets are
    /// always set, three early exits can then stop the build, position and size are set next,
    /// kind-specific formatting follows, and fill, line and flip are applied last for every kind
    /// that reaches the switch, including Group and kinds the switch does not list.
    /// </summary>
    internal static void BuildStyle(RecordBase shape, ShapeStyle2 style)
    {
        ShapeFormat format = shape.fqz();
        TextInsets insets = new TextInsets();
        // When avmz() is true, all four insets are zero. Otherwise each inset is a format value
        // scaled by the frt() resolution over 72. The first inset uses stq() and the other three
        // use sru().
        if (format.avmz())
        {
            insets.adlz(0d);
            insets.adly(0d);
            insets.admb(0d);
            insets.adma(0d);
        }
        else
        {
            insets.adlz(format.avnc() * (shape.frt().stq() / 72));
            insets.adly(format.avnb() * (shape.frt().sru() / 72));
            insets.admb(format.avne() * (shape.frt().sru() / 72));
            insets.adma(format.avng() * (shape.frt().sru() / 72));
        }
        // The insets are stored before the early returns, so even a style that stops here keeps
        // them.
        style.atkj(insets);
        // When atko() reports BorderKind.None, nothing past the insets is filled in.
        if (style.atko() == BorderKind.None)
        {
            return;
        }
        // A record without a drawable size stops here, leaving position, size and formatting
        // unset.
        if (!HasDrawableSize(shape))
        {
            return;
        }
        // A record whose fre() is true also stops here.
        if (shape.fre())
        {
            return;
        }
        // Only elements 2 and 3 of this array are used, as the width and height of shapes that are
        // not line-like.
        int[] bounds = shape.fqe((double)shape.frh());
        // A shape inside a group is placed by its accumulated group offset. A standalone shape
        // uses its own ftt() and ftx().
        if (shape.fsb())
        {
            float[] offset = GetGroupOffset(shape);
            style.atkt(offset[0]);
            style.atkm(offset[1]);
        }
        else
        {
            style.atkt((float)shape.ftt());
            style.atkm((float)shape.ftx());
        }
        // For Line, StraightConnector1 and NotPrimitive, the size comes straight from fti() and
        // ftn(). These codes are also the ones HasDrawableSize lets through with one zero
        // dimension. This test reads fup(), while HasDrawableSize reads fso().
        if (shape.fup() == BorderCode.Line || shape.fup() == BorderCode.StraightConnector1 || shape.fup() == BorderCode.NotPrimitive)
        {
            style.atkq((float)shape.fti());
            style.atkn((float)shape.ftn());
        }
        else
        {
            style.atkq((float)bounds[2]);
            style.atkn((float)bounds[3]);
        }
        style.atjy = shape.fry();
        style.atkj(shape.fso());
        switch (shape.fsn())
        {
            // Members are insertion-sorted by fqf() ascending. A child goes before the first
            // member whose key is strictly greater, so equal keys keep their enumeration order.
            // For example, keys 3a,1,3b,2 become 1,2,3a,3b.
            case RecordKind3.Group:
            {
                CellContainer container = (CellContainer)shape;
                ArrayList sorted = new ArrayList();
                foreach (RecordBase child in container.akwr())
                {
                    if (sorted.Count == 0)
                    {
                        sorted.Add(child);
                        continue;
                    }
                    bool inserted = false;
                    for (int n = 0; n < sorted.Count; n++)
                    {
                        RecordBase other = (RecordBase)sorted[n];
                        if (other.fqf() > child.fqf())
                        {
                            sorted.Insert(n, child);
                            inserted = true;
                            break;
                        }
                    }
                    if (!inserted)
                    {
                        sorted.Add(child);
                    }
                }
                // Each member gets its own style, linked to this one through atjv and marked atjw
                // so the save methods do not reset its position. Chart members also carry their
                // renderer in atjz. Nested groups recurse through BuildStyle, and each finished
                // member style is appended to atju in sorted order.
                for (int r = 0; r < sorted.Count; r++)
                {
                    RecordBase member = (RecordBase)sorted[r];
                    ShapeStyle2 memberStyle = new ShapeStyle2(Convert(member.fsn()));
                    memberStyle.atjv = style;
                    memberStyle.atjw = true;
                    if (member.fsn() == RecordKind3.Chart)
                    {
                        memberStyle.atjx = true;
                        memberStyle.atjz = ((OwnerNode)sorted[r]).InnerOwner();
                    }
                    BuildStyle(member, memberStyle);
                    style.atju.Add(memberStyle);
                }
                break;
            }
            case RecordKind3.Line:
            {
                // Each of these casts throws InvalidCastException if a record of this kind is not
                // of the expected class.
                ButtonRecord button = (ButtonRecord)shape;
                ApplyFormat(button, style);
                ApplyFlipMode(shape, style);
                break;
            }
            case RecordKind3.Rectangle:
            {
                CellValue3 rectangle = (CellValue3)shape;
                ApplyFormat(rectangle.fva(), style);
                ApplyZOrder(shape, style);
                break;
            }
            case RecordKind3.Oval:
            {
                ControlRecord oval = (ControlRecord)shape;
                ApplyFormat(oval.fva(), style);
                break;
            }
            // Arc and Drawing both map to BorderKind.Drawing in Convert(RecordKind3), and they
            // share most of this formatting chain. The Drawing chain adds the ColumnGroupRecord
            // line format and the paragraph format.
            case RecordKind3.Arc:
                style.atka = shape;
                ApplyFlipMode(shape, style);
                ApplyFormat(shape.fva(), style);
                ApplyAdjustValues(shape, style);
                ApplyZOrder(shape, style);
                break;
            case RecordKind3.Text:
            {
                DerivedRecord text = (DerivedRecord)shape;
                ApplyFormat(text.fva(), style);
                break;
            }
            case RecordKind3.Button:
            {
                BooleanRecord button = (BooleanRecord)shape;
                ApplyFormat(button.fva(), style);
                break;
            }
            // Picture and OLE records only pass themselves through atka. Fill, line and flip are
            // still applied after the switch.
            case RecordKind3.Picture:
            case RecordKind3.OleObject:
                style.atka = shape;
                break;
            case RecordKind3.Polygon:
                style.atka = shape;
                ApplyFlipMode(shape, style);
                // The cast picks the SecondaryRecord overload, and the later
                // ApplyFormat(shape.fva(), style) applies the text format.
                ApplyFormat((SecondaryRecord)shape, style);
                ApplyAdjustValues(shape, style);
                ApplyFormat(shape.fva(), style);
                ApplyZOrder(shape, style);
                ApplyShadow(shape, style);
                ApplyTabStops(shape, style);
                break;
            case RecordKind3.CheckBox:
            {
                FlagRecord2 checkBox = (FlagRecord2)shape;
                ApplyFormat(checkBox.fva(), style);
                // The check-box state goes through a Convert mapper, so a mixed state can survive.
                // The option button below only ever sets Checked or Unchecked.
                style.atkj(Convert(checkBox.pyq()));
                break;
            }
            case RecordKind3.OptionButton:
            {
                CommentSource option = (CommentSource)shape;
                ApplyFormat(option.fva(), style);
                if (option.andn())
                {
                    style.atkj(LevelKind.Checked);
                }
                else
                {
                    style.atkj(LevelKind.Unchecked);
                }
                break;
            }
            case RecordKind3.Label:
            {
                LinkedElement label = (LinkedElement)shape;
                ApplyFormat(label.fva(), style);
                break;
            }
            case RecordKind3.ListBox:
            {
                CellFormula list = (CellFormula)shape;
                // Items are read only when a formula text is present. Each row from adcy to adcz
                // inclusive adds one string, read from column adda. For example, rows 2 to 4 add
                // three items. ResolveRange() is called again for every loop test and cell read.
                if (list.FormulaText() != null && list.FormulaText() != "")
                {
                    for (int row = list.ResolveRange().adcy; row <= list.ResolveRange().adcz; row++)
                    {
                        string item = list.fru().lfm().afoi(row, list.ResolveRange().adda, false).tqb();
                        style.atlm().Add(item);
                    }
                    // Selected indexes are passed on only when they are non-null.
                    if (list.Indexes() != null)
                    {
                        style.atkj((IList)list.Indexes());
                    }
                }
                break;
            }
            case RecordKind3.GroupBox:
            {
                ExtensionListRecord groupBox = (ExtensionListRecord)shape;
                ApplyFormat(groupBox.fva(), style);
                break;
            }
            case RecordKind3.ComboBox:
            {
                ColumnRecord combo = (ColumnRecord)shape;
                // Follows the same row walk as the list box, using acjb() for the range and acje()
                // for the selection.
                if (combo.aciy() != null && combo.aciy() != "")
                {
                    for (int row = combo.acjb().adcy; row <= combo.acjb().adcz; row++)
                    {
                        string item = combo.fru().lfm().afoi(row, combo.acjb().adda, false).tqb();
                        style.atlm().Add(item);
                    }
                    if (combo.acje() != null)
                    {
                        style.atlc(combo.acje());
                    }
                }
                break;
            }
            case RecordKind3.Comment:
            {
                CellFormat comment = (CellFormat)shape;
                ApplyFormat(comment.akwu().syc(), style);
                break;
            }
            case RecordKind3.Drawing:
                style.atka = shape;
                ApplyFlipMode(shape, style);
                ApplyFormat((ColumnGroupRecord)shape, style);
                ApplyAdjustValues(shape, style);
                ApplyFormat(shape.fva(), style);
                ApplyZOrder(shape, style);
                ApplyShadow(shape, style);
                ApplyTabStops(shape, style);
                // The RecordBase overload applies the paragraph settings from fsh().
                ApplyFormat(shape, style);
                break;
        }
        // These three steps run for every kind that got past the early exits, whatever case
        // matched.
        ApplyFill(shape, style);
        ApplyLine(shape, style);
        ApplyFlip(shape, style);
    }

    /// <summary>
    /// Passes the same two fsb-independent values that ApplyFlipMode reads, angi() and angc(), to
    /// atlc and atlf unchanged.
    /// </summary>
    private static void ApplyFlip(RecordBase shape, ShapeStyle2 style)
    {
        style.atlc(shape.frv().avol().angi());
        style.atlf(shape.frv().avol().angc());
    }

    /// <summary>
    /// Line-like codes (NotPrimitive, Line, StraightConnector1 and BentConnector3) may have one
    /// zero dimension, but not two. For example, a Line of 100 by 0 passes, while a Rectangle of
    /// 100 by 0 fails. Every other code needs both dimensions strictly positive. A negative
    /// dimension fails in both branches.
    /// </summary>
    private static bool HasDrawableSize(RecordBase shape)
    {
        BorderCode code = shape.fso();
        if (code == BorderCode.NotPrimitive || code == BorderCode.Line || code == BorderCode.StraightConnector1 || code == BorderCode.BentConnector3)
        {
            if (shape.fti() == 0 && shape.ftn() == 0)
            {
                return false;
            }
            return shape.fti() >= 0 && shape.ftn() >= 0;
        }
        return shape.fti() > 0 && shape.ftn() > 0;
    }

    /// <summary>
    /// Turns a transparency fraction into an alpha value truncated toward zero. For example, 0
    /// gives 255 and 0.5 gives 127. Color.FromArgb throws ArgumentException when the result leaves
    /// 0–255, so the transparency must lie between 0 and 1.
    /// </summary>
    private static Color Adjust(double transparency, Color color)
    {
        return Color.FromArgb((int)((1 - transparency) * 0xFF), color);
    }

    /// <summary>
    /// Applies the record's fill to the style's atkx() target. Nothing happens unless fqu().nry()
    /// is true. The brush read through xdj() is written back before the switch, so the gradient,
    /// picture and pattern cases fill that same brush. Color modes the switch does not list leave
    /// only that write.
    /// </summary>
    private static void ApplyFill(RecordBase shape, ShapeStyle2 style)
    {
        if (!shape.fqu().nry())
        {
            return;
        }
        FillInfo fill = shape.fqy();
        FillBrush brush = style.atkx().xdj();
        style.atkx().xdi(brush);
        switch (fill.azud())
        {
            // Automatic fill is opaque white, and the brush is cleared.
            case ColorMode2.Automatic:
                style.atkx().xdi(false);
                style.atkx().xdi(Adjust(0d, Color.White));
                style.atkx().xdi((FillBrush)null);
                return;
            case ColorMode2.None:
                style.atkx().xdi(true);
                return;
            // Solid fill uses the fill color with alpha taken from its transparency through
            // Adjust.
            case ColorMode2.Solid:
                style.atkx().xdi(false);
                style.atkx().xdi(Adjust(fill.azue().aszi(), fill.azue().aszh()));
                style.atkx().xdi((FillBrush)null);
                return;
            case ColorMode2.Gradient:
                style.atkx().xdi(false);
                // This call picks the gradient overload that takes a RecordBase and a
                // ShapeTextRenderer.
                ApplyFormat(shape, brush.mhk());
                return;
            case ColorMode2.Picture:
                style.atkx().xdi(false);
                ApplyFormat(fill, brush.mhl());
                // Image.FromStream needs its stream to stay open for the life of the Image, so the
                // MemoryStream is not disposed here.
                if (fill.azuk().afgl() != null)
                {
                    byte[] data = fill.azuk().afgl();
                    MemoryStream stream = new MemoryStream(data);
                    Image image = Image.FromStream(stream);
                    brush.mhk(image, style.atkw());
                }
                return;
            case ColorMode2.Pattern:
                style.atkx().xdi(false);
                // The pattern brush takes two colors from fqu() and a hatch style from
                // Convert(PatternKind).
                brush.mhk(Convert(shape.fqu().nrq()), Convert(shape.fqu().nru()), Convert(fill.azuv()));
                return;
        }
    }

    /// <summary>
    /// Copies picture fill settings into a target. A null image reference leaves the target
    /// unchanged. The afgm() flag is stored first, then chooses whether the remaining values come
    /// from afgo() or from afgi(). The repeated mgl calls are different overloads chosen by
    /// argument type.
    /// </summary>
    private static void ApplyFormat(FillInfo fill, ShapeFillTarget target)
    {
        FillImageRef image = fill.azuk();
        if (image == null)
        {
            return;
        }
        target.mgl(image.afgm());
        if (image.afgm())
        {
            target.mgp(image.afgo().aobf());
            target.mgn(image.afgo().aobh());
            target.mgs(image.afgo().aobi());
            target.mgu(image.afgo().aobg());
            target.mgl(Convert(image.afgo().aobk()));
            target.mgl(Convert(image.afgo().aobj()));
        }
        else
        {
            target.mgl(Convert(image.afgi().han()));
            target.mgl(image.afgi().hap());
            target.mgt(image.afgi().hau());
            target.mgq(image.afgi().haq());
            target.mgy(image.afgi().has());
            target.mgv(image.afgi().hao());
        }
    }

    /// <summary>
    /// Center and Far map across, and every other value becomes Near.
    /// </summary>
    private static OptionKind Convert(AlignmentKind3 alignment)
    {
        switch (alignment)
        {
            case AlignmentKind3.Center:
                return OptionKind.Center;
            case AlignmentKind3.Far:
                return OptionKind.Far;
            default:
                return OptionKind.Near;
        }
    }

    /// <summary>
    /// Middle, Bottom and Justify map across, and every other value becomes Top.
    /// </summary>
    private static VerticalAlignment2 Convert(PrintRange alignment)
    {
        switch (alignment)
        {
            case PrintRange.Middle:
                return VerticalAlignment2.Middle;
            case PrintRange.Bottom:
                return VerticalAlignment2.Bottom;
            case PrintRange.Justify:
                return VerticalAlignment2.Justify;
            default:
                return VerticalAlignment2.Top;
        }
    }

    /// <summary>
    /// General, Left and Top all collapse to General, and values not listed become Distributed.
    /// </summary>
    private static AutoShapeType Convert(AutoShapeKind kind)
    {
        switch (kind)
        {
            case AutoShapeKind.General:
            case AutoShapeKind.Left:
            case AutoShapeKind.Top:
                return AutoShapeType.General;
            case AutoShapeKind.Center:
                return AutoShapeType.Center;
            case AutoShapeKind.Right:
                return AutoShapeType.Right;
            case AutoShapeKind.Bottom:
                return AutoShapeType.Bottom;
            case AutoShapeKind.Justify:
                return AutoShapeType.Justify;
            case AutoShapeKind.Fill:
                return AutoShapeType.Fill;
        }
        return AutoShapeType.Distributed;
    }

    /// <summary>
    /// Loads gradient stops into a renderer, or does nothing when the fill has no stop list. Each
    /// stop keeps its own RGB, but its alpha is recomputed as percent × 255 / 100 in integer
    /// arithmetic. For example, 50 gives 127. A percent above 100 makes Color.FromArgb throw.
    /// </summary>
    private static void ApplyFormat(RecordBase shape, ShapeTextRenderer gradient)
    {
        ColorStopList stops = shape.fqy().azuj();
        if (stops == null)
        {
            return;
        }
        gradient.het((float)stops.tkd());
        gradient.hes(Convert(stops.tkb()));
        gradient.hes(Convert(stops.tkc()));
        for (int i = 0; i < stops.tjv().Count; i++)
        {
            FillStyle2 stop = stops.tjv().aoca(i);
            int red = stop.GetColor().Color.R;
            int green = stop.GetColor().Color.G;
            int blue = stop.GetColor().Color.B;
            Color color = Color.FromArgb((stop.GetPercent() * 255) / 100, red, green, blue);
            gradient.heu().alrs(color, (float)stop.GetScale());
        }
    }

    /// <summary>
    /// None, Low and High map across, and any other value becomes Medium.
    /// </summary>
    internal static PhaseKind Convert(TierKind tier)
    {
        switch (tier)
        {
            case TierKind.None:
                return PhaseKind.None;
            case TierKind.Low:
                return PhaseKind.Low;
            case TierKind.High:
                return PhaseKind.High;
        }
        return PhaseKind.Medium;
    }

    /// <summary>
    /// The five named dashes map across, and any other value becomes Custom.
    /// </summary>
    internal static DashStyle2 Convert(DashKind dash)
    {
        switch (dash)
        {
            case DashKind.Solid:
                return DashStyle2.Solid;
            case DashKind.Dash:
                return DashStyle2.Dash;
            case DashKind.Dot:
                return DashStyle2.Dot;
            case DashKind.DashDot:
                return DashStyle2.DashDot;
            case DashKind.DashDotDot:
                return DashStyle2.DashDotDot;
        }
        return DashStyle2.Custom;
    }

    /// <summary>
    /// The first setter stores whether the line is off, so a shape without a line gets only that
    /// flag. When a line exists, the width is the source width scaled by sru() over 72, rounded
    /// half up and truncated. For example, 1.5 × 96 / 72 = 2.0 becomes 2. Any width that awvm()
    /// reports below 1 is raised to 1.
    /// </summary>
    private static void ApplyLine(RecordBase shape, ShapeStyle2 style)
    {
        style.atkq().awvg(!shape.fqt().acgc());
        if (!shape.fqt().acgc())
        {
            return;
        }
        ShapeGeometry2 line = shape.fqt();
        style.atkq().awvg(Convert(line.acgh()));
        style.atkq().awvg(Convert(line.acgd()));
        style.atkq().awvg((float)(int)(line.acfz() * shape.frt().sru() / 72d + 0.5));
        if (style.atkq().awvm() < 1f)
        {
            style.atkq().awvg(1f);
        }
        // The line color gets its alpha from the transparency through Adjust.
        style.atkq().awvj(Adjust(line.acgi(), line.acgf()));
    }

    /// <summary>
    /// Copies six values from the button record into atkq(), each through the Convert overload that
    /// matches its type.
    /// </summary>
    private static void ApplyFormat(ButtonRecord button, ShapeStyle2 style)
    {
        style.atkq().awvg(Convert(button.pyh()));
        style.atkq().awvg(Convert(button.pyi()));
        style.atkq().awvj(Convert(button.pyj()));
        style.atkq().awvj(Convert(button.pyk()));
        style.atkq().awvj(Convert(button.pyl()));
        style.atkq().awvg(Convert(button.pyg()));
    }

    /// <summary>
    /// Applies text, font, alignment and rich-text runs. Null or empty text stops before anything
    /// is set. The font and its opaque color are applied only when vbx() is non-null, and they come
    /// from vbw().
    /// </summary>
    private static void ApplyFormat(BindingHandler text, ShapeStyle2 style)
    {
        if (text.vbt() == null || text.vbt() == "")
        {
            return;
        }
        style.atkj(text.vbt());
        if (text.vbx() != null)
        {
            style.atkj(Convert(text.vbw()));
            style.atkj(Color.FromArgb(255, text.vbw().wux()));
        }
        style.atkj(Convert(text.vbr()));
        style.atlc(Convert(text.vbs()));
        style.atkj(Convert(text.vbq()));
        // Run handling happens only when vcb() is true.
        if (!text.vcb())
        {
            return;
        }
        ArrayList runs = text.vcc();
        // A single run sets only the font, from that run.
        if (runs.Count == 1)
        {
            RichTextRun run = (RichTextRun)runs[0];
            style.atkj(Convert(run.alhf()));
            return;
        }
        // With several runs, each run becomes a ColorStopItem for the text from alhe() with length
        // alhd(). For example, "Hello World" with runs (0,5) and (6,5) gives "Hello" and "World".
        // Substring throws if a run reaches past the text. Because each run also calls
        // atkj(color), the last run's color is the one left on the style.
        for (int i = 0; i < runs.Count; i++)
        {
            RichTextRun run = (RichTextRun)runs[i];
            string part = text.vbt().Substring(run.alhe(), run.alhd());
            Font font = Convert(run.alhf());
            style.atkj(Color.FromArgb(255, run.alhf().wux()));
            ColorStopItem item = new ColorStopItem(part, font, Color.FromArgb(255, run.alhf().wux()), spr3849.Run);
            style.atlk().Add(item);
        }
    }

    /// <summary>
    /// Stores a flip code in atjt: 1 for neither flip, 2 for angc() only, 4 for angi() only, and 3
    /// for both.
    /// </summary>
    private static void ApplyFlipMode(RecordBase shape, ShapeStyle2 style)
    {
        bool horizontal = shape.frv().avol().angc();
        bool vertical = shape.frv().avol().angi();
        if (horizontal && vertical)
        {
            style.atjt = 3;
        }
        else if (horizontal)
        {
            style.atjt = 2;
        }
        else if (vertical)
        {
            style.atjt = 4;
        }
        else
        {
            style.atjt = 1;
        }
    }

    /// <summary>
    /// Builds a GDI+ Font from the family wuf() and size wut(). Bold, italic and strikeout follow
    /// their flags, and any nonzero wuq() value adds underline.
    /// </summary>
    internal static Font Convert(FontInfo2 font)
    {
        FontStyle fontStyle = FontStyle.Regular;
        if (font.wug())
        {
            fontStyle |= FontStyle.Bold;
        }
        if (font.wue())
        {
            fontStyle |= FontStyle.Italic;
        }
        if (font.wuk())
        {
            fontStyle |= FontStyle.Strikeout;
        }
        if (font.wuq() != 0)
        {
            fontStyle |= FontStyle.Underline;
        }
        double size = font.wut();
        return new Font(font.wuf(), (float)size, fontStyle);
    }

    /// <summary>
    /// A fully transparent color is made opaque with the same RGB, and any other alpha is kept.
    /// </summary>
    private static Color Convert(Color color)
    {
        if (color.A != 0)
        {
            return color;
        }
        return Color.FromArgb(255, color);
    }

    /// <summary>
    /// A tint below 0.5 darkens toward black by tint × 2, and a tint above 0.5 lightens toward
    /// white by (tint − 0.5) × 2. Exactly 0.5 returns the color unchanged. For example, R 200 at
    /// tint 0.25 becomes 100, and R 100 at tint 0.75 becomes 177. The three-argument FromArgb makes
    /// the result opaque, and a tint outside 0–1 makes it throw.
    /// </summary>
    private static Color Adjust(Color color, double tint)
    {
        if (tint < 0.5)
        {
            double factor = tint * 2;
            color = Color.FromArgb((int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
        }
        else if (tint > 0.5)
        {
            double factor = (tint - 0.5) * 2.0;
            color = Color.FromArgb((int)(color.R + (0xFF - color.R) * factor), (int)(color.G + (0xFF - color.G) * factor), (int)(color.B + (0xFF - color.B) * factor));
        }
        return color;
    }

    /// <summary>
    /// Rearranges a ColorBlend by mode. Mode 1 returns the same instance. Mode 2 reverses the
    /// colors and maps each position p to 1 − p. Modes 3 and 4 build 2n − 1 stops that mirror
    /// around 0.5. Any other mode returns a new blend whose two arrays are null.
    /// </summary>
    private static ColorBlend Adjust(ColorBlend blend, int mode)
    {
        ColorBlend result = new ColorBlend();
        Color[] colors = null;
        float[] positions = null;
        int count = blend.Colors.Length;
        switch (mode)
        {
            case 1:
                return blend;
            case 2:
                colors = new Color[count];
                positions = new float[count];
                for (int i = 0; i < blend.Colors.Length; i++)
                {
                    colors[i] = blend.Colors[count - i - 1];
                    positions[i] = 1 - blend.Positions[count - i - 1];
                }
                break;
            // The stops are squeezed into 0–0.5 and then mirrored. For example, A,B,C at 0, 0.5
            // and 1 become A,B,C,B,A at 0, 0.25, 0.5, 0.75 and 1. The mirror loop stops one short,
            // so the center stop is not overwritten.
            case 3:
                count = count * 2 - 1;
                colors = new Color[count];
                positions = new float[count];
                for (int i = 0; i < blend.Colors.Length; i++)
                {
                    colors[i] = blend.Colors[i];
                    positions[i] = blend.Positions[i] / 2;
                }
                for (int i = 0; i < blend.Colors.Length - 1; i++)
                {
                    colors[count - i - 1] = colors[i];
                    positions[count - i - 1] = 1 - positions[i];
                }
                break;
            // The stops are reversed first, then squeezed and mirrored as in mode 3. For example,
            // A,B,C at 0, 0.5 and 1 become C,B,A,B,C at 0, 0.25, 0.5, 0.75 and 1.
            case 4:
                count = count * 2 - 1;
                colors = new Color[count];
                positions = new float[count];
                for (int i = 0; i < blend.Colors.Length; i++)
                {
                    colors[i] = blend.Colors[blend.Colors.Length - i - 1];
                    positions[i] = (1 - blend.Positions[blend.Colors.Length - i - 1]) / 2;
                }
                for (int i = 0; i < blend.Colors.Length - 1; i++)
                {
                    colors[count - i - 1] = colors[i];
                    positions[count - i - 1] = 1 - positions[i];
                }
                break;
        }
        result.Colors = colors;
        result.Positions = positions;
        return result;
    }

    /// <summary>
    /// Both Arc and Drawing map to BorderKind.Drawing, and any kind not listed becomes
    /// BorderKind.None.
    /// </summary>
    internal static BorderKind Convert(RecordKind3 kind)
    {
        switch (kind)
        {
            case RecordKind3.Group:
                return BorderKind.Group;
            case RecordKind3.Line:
                return BorderKind.Line;
            case RecordKind3.Rectangle:
                return BorderKind.Rectangle;
            case RecordKind3.Oval:
                return BorderKind.Oval;
            case RecordKind3.Arc:
                return BorderKind.Drawing;
            case RecordKind3.Chart:
                return BorderKind.Chart;
            case RecordKind3.Text:
                return BorderKind.Text;
            case RecordKind3.Button:
                return BorderKind.Button;
            case RecordKind3.Picture:
                return BorderKind.Picture;
            case RecordKind3.Polygon:
                return BorderKind.Polygon;
            case RecordKind3.CheckBox:
                return BorderKind.CheckBox;
            case RecordKind3.OptionButton:
                return BorderKind.OptionButton;
            case RecordKind3.Label:
                return BorderKind.Label;
            case RecordKind3.ListBox:
                return BorderKind.ListBox;
            case RecordKind3.GroupBox:
                return BorderKind.GroupBox;
            case RecordKind3.ComboBox:
                return BorderKind.ComboBox;
            case RecordKind3.OleObject:
                return BorderKind.OleObject;
            case RecordKind3.Comment:
                return BorderKind.Comment;
            case RecordKind3.Camera:
                return BorderKind.Camera;
            case RecordKind3.Drawing:
                return BorderKind.Drawing;
        }
        return BorderKind.None;
    }

    /// <summary>
    /// An unlisted kind falls back to Shape, the same result as GradientKind.Shape.
    /// </summary>
    private static GradientType2 Convert(GradientKind kind)
    {
        switch (kind)
        {
            case GradientKind.Linear:
                return GradientType2.Linear;
            case GradientKind.Radial:
                return GradientType2.Radial;
            case GradientKind.Rectangle:
                return GradientType2.Rectangle;
            case GradientKind.Square:
                return GradientType2.Square;
            case GradientKind.Path:
                return GradientType2.Path;
            case GradientKind.Diagonal:
                return GradientType2.Diagonal;
            case GradientKind.Shape:
                return GradientType2.Shape;
            case GradientKind.Center:
                return GradientType2.Center;
        }
        return GradientType2.Shape;
    }

    /// <summary>
    /// The four arrow heads map across, and anything else becomes None.
    /// </summary>
    private static ArrowType Convert(ArrowKind kind)
    {
        switch (kind)
        {
            case ArrowKind.Triangle:
                return ArrowType.Triangle;
            case ArrowKind.Stealth:
                return ArrowType.Stealth;
            case ArrowKind.Diamond:
                return ArrowType.Diamond;
            case ArrowKind.Oval:
                return ArrowType.Oval;
        }
        return ArrowType.None;
    }

    /// <summary>
    /// An unlisted alignment becomes General.
    /// </summary>
    private static CornerStyle Convert(HorizontalAlignment2 alignment)
    {
        switch (alignment)
        {
            case HorizontalAlignment2.Left:
                return CornerStyle.Left;
            case HorizontalAlignment2.Center:
                return CornerStyle.Center;
            case HorizontalAlignment2.Right:
                return CornerStyle.Right;
            case HorizontalAlignment2.Justify:
                return CornerStyle.Justify;
            case HorizontalAlignment2.Distributed:
                return CornerStyle.Distributed;
        }
        return CornerStyle.General;
    }

    /// <summary>
    /// Single and Double map across, and any other pattern becomes None.
    /// </summary>
    private static ArcStyle Convert(FillPattern2 pattern)
    {
        switch (pattern)
        {
            case FillPattern2.Single:
                return ArcStyle.Single;
            case FillPattern2.Double:
                return ArcStyle.Double;
        }
        return ArcStyle.None;
    }

    /// <summary>
    /// Soft and Hard map across, and any other value becomes None.
    /// </summary>
    private static EdgeMode Convert(SoftEdgeKind edge)
    {
        switch (edge)
        {
            case SoftEdgeKind.Soft:
                return EdgeMode.Soft;
            case SoftEdgeKind.Hard:
                return EdgeMode.Hard;
        }
        return EdgeMode.None;
    }

    /// <summary>
    /// Checked and Mixed map across, and any other state becomes Unchecked.
    /// </summary>
    private static LevelKind Convert(FlagState state)
    {
        switch (state)
        {
            case FlagState.Checked:
                return LevelKind.Checked;
            case FlagState.Mixed:
                return LevelKind.Mixed;
        }
        return LevelKind.Unchecked;
    }

    /// <summary>
    /// Maps fill patterns to GDI+ hatch styles name for name. The exception is LargeGrid, which
    /// becomes HatchStyle.Cross, a name that has the same value as HatchStyle.LargeGrid in
    /// System.Drawing. Unlisted patterns also fall back to Cross.
    /// </summary>
    private static HatchStyle Convert(PatternKind pattern)
    {
        switch (pattern)
        {
            case PatternKind.Percent05:
                return HatchStyle.Percent05;
            case PatternKind.Percent10:
                return HatchStyle.Percent10;
            case PatternKind.Percent20:
                return HatchStyle.Percent20;
            case PatternKind.Percent30:
                return HatchStyle.Percent30;
            case PatternKind.Percent40:
                return HatchStyle.Percent40;
            case PatternKind.Percent50:
                return HatchStyle.Percent50;
            case PatternKind.Percent60:
                return HatchStyle.Percent60;
            case PatternKind.Percent70:
                return HatchStyle.Percent70;
            case PatternKind.Percent75:
                return HatchStyle.Percent75;
            case PatternKind.Percent80:
                return HatchStyle.Percent80;
            case PatternKind.Percent90:
                return HatchStyle.Percent90;
            case PatternKind.Percent25:
                return HatchStyle.Percent25;
            case PatternKind.LightDownwardDiagonal:
                return HatchStyle.LightDownwardDiagonal;
            case PatternKind.LightUpwardDiagonal:
                return HatchStyle.LightUpwardDiagonal;
            case PatternKind.DarkDownwardDiagonal:
                return HatchStyle.DarkDownwardDiagonal;
            case PatternKind.DarkUpwardDiagonal:
                return HatchStyle.DarkUpwardDiagonal;
            case PatternKind.WideDownwardDiagonal:
                return HatchStyle.WideDownwardDiagonal;
            case PatternKind.WideUpwardDiagonal:
                return HatchStyle.WideUpwardDiagonal;
            case PatternKind.LightVertical:
                return HatchStyle.LightVertical;
            case PatternKind.LightHorizontal:
                return HatchStyle.LightHorizontal;
            case PatternKind.NarrowVertical:
                return HatchStyle.NarrowVertical;
            case PatternKind.NarrowHorizontal:
                return HatchStyle.NarrowHorizontal;
            case PatternKind.DarkVertical:
                return HatchStyle.DarkVertical;
            case PatternKind.DarkHorizontal:
                return HatchStyle.DarkHorizontal;
            case PatternKind.DashedDownwardDiagonal:
                return HatchStyle.DashedDownwardDiagonal;
            case PatternKind.DashedUpwardDiagonal:
                return HatchStyle.DashedUpwardDiagonal;
            case PatternKind.DashedVertical:
                return HatchStyle.DashedVertical;
            case PatternKind.DashedHorizontal:
                return HatchStyle.DashedHorizontal;
            case PatternKind.SmallConfetti:
                return HatchStyle.SmallConfetti;
            case PatternKind.LargeConfetti:
                return HatchStyle.LargeConfetti;
            case PatternKind.ZigZag:
                return HatchStyle.ZigZag;
            case PatternKind.Wave:
                return HatchStyle.Wave;
            case PatternKind.DiagonalBrick:
                return HatchStyle.DiagonalBrick;
            case PatternKind.HorizontalBrick:
                return HatchStyle.HorizontalBrick;
            case PatternKind.Weave:
                return HatchStyle.Weave;
            case PatternKind.Plaid:
                return HatchStyle.Plaid;
            case PatternKind.Divot:
                return HatchStyle.Divot;
            case PatternKind.DottedGrid:
                return HatchStyle.DottedGrid;
            case PatternKind.DottedDiamond:
                return HatchStyle.DottedDiamond;
            case PatternKind.Shingle:
                return HatchStyle.Shingle;
            case PatternKind.Trellis:
                return HatchStyle.Trellis;
            case PatternKind.Sphere:
                return HatchStyle.Sphere;
            case PatternKind.SmallGrid:
                return HatchStyle.SmallGrid;
            case PatternKind.LargeGrid:
                return HatchStyle.Cross;
            case PatternKind.SmallCheckerBoard:
                return HatchStyle.SmallCheckerBoard;
            case PatternKind.LargeCheckerBoard:
                return HatchStyle.LargeCheckerBoard;
            case PatternKind.OutlinedDiamond:
                return HatchStyle.OutlinedDiamond;
            case PatternKind.SolidDiamond:
                return HatchStyle.SolidDiamond;
        }
        return HatchStyle.Cross;
    }

    /// <summary>
    /// An unlisted direction becomes Stacked, the same result as TextDirectionKind.Stacked.
    /// </summary>
    internal static TextDirection Convert(TextDirectionKind direction)
    {
        switch (direction)
        {
            case TextDirectionKind.Horizontal:
                return TextDirection.Horizontal;
            case TextDirectionKind.Vertical:
                return TextDirection.Vertical;
            case TextDirectionKind.Rotate90:
                return TextDirection.Rotate90;
            case TextDirectionKind.Rotate270:
                return TextDirection.Rotate270;
            case TextDirectionKind.Stacked:
                return TextDirection.Stacked;
            case TextDirectionKind.EastAsian:
                return TextDirection.EastAsian;
        }
        return TextDirection.Stacked;
    }

    /// <summary>
    /// Codes 1 to 4 select Point, Inch, Centimeter and Pixel. Any other number, including 0 or a
    /// negative value, also becomes Point.
    /// </summary>
    internal static UnitKind Convert(int unit)
    {
        switch (unit)
        {
            case 1:
                return UnitKind.Point;
            case 2:
                return UnitKind.Inch;
            case 3:
                return UnitKind.Centimeter;
            case 4:
                return UnitKind.Pixel;
        }
        return UnitKind.Point;
    }

    /// <summary>
    /// An unlisted marker kind becomes Square.
    /// </summary>
    internal static ShapeKind3 Convert(ValueKind3 kind)
    {
        switch (kind)
        {
            case ValueKind3.None:
                return ShapeKind3.None;
            case ValueKind3.Square:
                return ShapeKind3.Square;
            case ValueKind3.Diamond:
                return ShapeKind3.Diamond;
            case ValueKind3.Triangle:
                return ShapeKind3.Triangle;
            case ValueKind3.X:
                return ShapeKind3.X;
            case ValueKind3.Star:
                return ShapeKind3.Star;
            case ValueKind3.Dot:
                return ShapeKind3.Dot;
            case ValueKind3.Dash:
                return ShapeKind3.Dash;
            case ValueKind3.Circle:
                return ShapeKind3.Circle;
            case ValueKind3.Plus:
                return ShapeKind3.Plus;
        }
        return ShapeKind3.Square;
    }

    /// <summary>
    /// An unlisted orientation becomes Upward.
    /// </summary>
    internal static LabelOrientation Convert(FillKind kind)
    {
        switch (kind)
        {
            case FillKind.Horizontal:
                return LabelOrientation.Horizontal;
            case FillKind.Vertical:
                return LabelOrientation.Vertical;
            case FillKind.Upward:
                return LabelOrientation.Upward;
            case FillKind.Downward:
                return LabelOrientation.Downward;
        }
        return LabelOrientation.Upward;
    }

    /// <summary>
    /// Reads the same six fqt() values, acgm to acgq, as the SecondaryRecord overload below,
    /// converts each and stores it in atkq().
    /// </summary>
    private static void ApplyFormat(ColumnGroupRecord textBox, ShapeStyle2 style)
    {
        style.atkq().awvg(Convert(textBox.fqt().acgm()));
        style.atkq().awvg(Convert(textBox.fqt().acgo()));
        style.atkq().awvj(Convert(textBox.fqt().acgn()));
        style.atkq().awvj(Convert(textBox.fqt().acgp()));
        style.atkq().awvj(Convert(textBox.fqt().acgk()));
        style.atkq().awvg(Convert(textBox.fqt().acgq()));
    }

    private static void ApplyFormat(SecondaryRecord polygon, ShapeStyle2 style)
    {
        style.atkq().awvg(Convert(polygon.fqt().acgm()));
        style.atkq().awvg(Convert(polygon.fqt().acgo()));
        style.atkq().awvj(Convert(polygon.fqt().acgn()));
        style.atkq().awvj(Convert(polygon.fqt().acgp()));
        style.atkq().awvj(Convert(polygon.fqt().acgk()));
        style.atkq().awvg(Convert(polygon.fqt().acgq()));
    }

    /// <summary>
    /// Replaces any earlier atkf collection with a new one holding the shape's adjust values.
    /// Enum.GetValues returns members sorted by value, so entries are added in ascending order.
    /// Only values that sxs() reports and whose number lies from 327 to 336 inclusive are kept,
    /// which allows at most ten entries.
    /// </summary>
    private static void ApplyAdjustValues(RecordBase shape, ShapeStyle2 style)
    {
        style.atkf = new ImageCollection();
        ColorSpaceSource source = shape.frb();
        foreach (ColorSpaceKind kind in Enum.GetValues(typeof(ColorSpaceKind)))
        {
            if (!source.sxs(kind))
            {
                continue;
            }
            if ((int)kind < 327 || (int)kind > 336)
            {
                continue;
            }
            int value = source.sxn(kind);
            AdjustValue2 adjust = new AdjustValue2();
            adjust.xdn((int)kind);
            adjust.xdo(value);
            style.atkf.afrr.Add(adjust);
        }
    }

    /// <summary>
    /// The z-order value from frj() is stored as its integer value.
    /// </summary>
    private static void ApplyZOrder(RecordBase shape, ShapeStyle2 style)
    {
        style.atkj((int)shape.frj());
    }

    /// <summary>
    /// Copies eight shadow values from fsg() into a new ShapeShadowData, where the last two pass
    /// through Convert, and then assigns it to the style.
    /// </summary>
    private static void ApplyShadow(RecordBase shape, ShapeStyle2 style)
    {
        ShapeShadowSource source = shape.fsg();
        ShapeShadowData shadow = new ShapeShadowData();
        shadow.heg(source.avmh());
        shadow.heh(source.avmf());
        shadow.heg(source.avmi());
        shadow.hef(source.avmk());
        shadow.heg(source.avmj());
        shadow.heh(source.avmo());
        shadow.heg(Convert(source.avmq()));
        shadow.heg(Convert(source.avmr()));
        style.atkj(shadow);
    }

    /// <summary>
    /// An unlisted line end becomes ThinThick, the same result as LineEndKind.ThinThick.
    /// </summary>
    private static LineEnd Convert(LineEndKind kind)
    {
        switch (kind)
        {
            case LineEndKind.Single:
                return LineEnd.Single;
            case LineEndKind.ThinThick:
                return LineEnd.ThinThick;
            case LineEndKind.ThickThin:
                return LineEnd.ThickThin;
            case LineEndKind.Triple:
                return LineEnd.Triple;
            case LineEndKind.ThinThin:
                return LineEnd.ThinThin;
            case LineEndKind.ThinThickThin:
                return LineEnd.ThinThickThin;
            case LineEndKind.ThickThinThick:
                return LineEnd.ThickThinThick;
        }
        return LineEnd.ThinThick;
    }

    /// <summary>
    /// Codes from 136 to 175 inclusive and code 255 are cast straight across, even when SymbolCode
    /// has no named member for that number. For example, 140 stays 140, while 200 becomes Default.
    /// </summary>
    private static SymbolCode Convert(SymbolKind kind)
    {
        int code = (int)kind;
        if ((code >= 136 && code <= 175) || code == 255)
        {
            return (SymbolCode)code;
        }
        return SymbolCode.Default;
    }

    /// <summary>
    /// Builds tab stops, one paragraph per tracker whose UseCompactSize is true. With no trackers,
    /// the method returns before touching the style. If trackers exist but none qualify, an empty
    /// paragraph list is still assigned. Each PathSegment becomes a TabStopItem from pyb() and
    /// pyc(), and each paragraph also records the tracker's maxOffset and minOffset.
    /// </summary>
    private static void ApplyTabStops(RecordBase shape, ShapeStyle2 style)
    {
        ArrayList trackers = shape.fvp().sxb();
        TabStopList tabStops = new TabStopList();
        ArrayList entries = null;
        ArrayList paragraphs = new ArrayList();
        if (trackers.Count == 0)
        {
            return;
        }
        foreach (RecordSizeTracker tracker in trackers)
        {
            if (!tracker.UseCompactSize)
            {
                continue;
            }
            ArrayList items = new ArrayList();
            ParagraphItem paragraph = new ParagraphItem();
            entries = tracker.Entries();
            foreach (PathSegment segment in entries)
            {
                TabStopItem item = new TabStopItem();
                item.ajvi(Convert(segment.pyb()));
                item.ajvi(segment.pyc());
                items.Add(item);
            }
            paragraph.ajvm(items);
            paragraph.ajvn(tracker.maxOffset);
            paragraph.ajvm(tracker.minOffset);
            paragraphs.Add(paragraph);
        }
        tabStops.xdc(paragraphs);
        style.atkj(tabStops);
    }

    /// <summary>
    /// Copies the paragraph settings from fsh() into a new ShapeParagraphFormat, where only the
    /// first value passes through Convert, and then assigns it to the style.
    /// </summary>
    private static void ApplyFormat(RecordBase shape, ShapeStyle2 style)
    {
        ParagraphSettings settings = shape.fsh();
        ShapeParagraphFormat format = new ShapeParagraphFormat();
        format.awtz(Convert(settings.anez()));
        format.awuc(settings.anfc());
        format.awtz(settings.anfb());
        format.awuc(settings.anfq());
        format.awtz(settings.anfr());
        format.awtz(settings.anfe());
        format.awuh(settings.anff());
        format.awuj(settings.anfo());
        format.awun(settings.anfp());
        format.awue(settings.anfd());
        format.awud(settings.anfl());
        format.awuo(settings.anfm());
        format.awua(settings.anfi());
        format.awuc(settings.anfk());
        format.awty(settings.anfj());
        format.awui(settings.anfa());
        format.awuf(settings.anfg());
        format.awuk(settings.anfh());
        format.awug(settings.anfn());
        style.atkj(format);
    }

    /// <summary>
    /// The five named anchors map across, and any other value becomes Default.
    /// </summary>
    private static AnchorMode Convert(AnchorKind anchor)
    {
        switch (anchor)
        {
            case AnchorKind.Top:
                return AnchorMode.Top;
            case AnchorKind.Middle:
                return AnchorMode.Middle;
            case AnchorKind.Bottom:
                return AnchorMode.Bottom;
            case AnchorKind.Justify:
                return AnchorMode.Justify;
            case AnchorKind.Distributed:
                return AnchorMode.Distributed;
        }
        return AnchorMode.Default;
    }

    /// <summary>
    /// An unlisted order becomes Back, so it cannot be told apart from ZOrderKind.Back.
    /// </summary>
    private static ZOrder Convert(ZOrderKind order)
    {
        switch (order)
        {
            case ZOrderKind.Front:
                return ZOrder.Front;
            case ZOrderKind.Back:
                return ZOrder.Back;
            case ZOrderKind.Forward:
                return ZOrder.Forward;
            case ZOrderKind.Backward:
                return ZOrder.Backward;
            case ZOrderKind.AboveText:
                return ZOrder.AboveText;
            case ZOrderKind.BehindText:
                return ZOrder.BehindText;
        }
        return ZOrder.Back;
    }
}
