/*
 * Describes how a shape is filled (solid, gradient, pattern, stretched picture or tiled texture)
 * and turns that description into a paint object: a System.Drawing Brush through CreateBrush and
 * its helpers, or a BrushSource through RenderDefault and RenderAtDpi. State comes from one of two
 * places. Initialize reads a FillSource and may replace the bounds with the box around the rotated
 * shape. ApplyFill is run over CellFillFormat items in order, so later items override earlier
 * ones, and all of them share one colour transform and one cached rotated box. Numeric fields hold
 * -1 (or -101 for the offset) while unset, and the public properties turn those into defaults. The
 * With methods copy the object with MemberwiseClone before changing it, so the copy shares the
 * path, stop list and image objects with the original until a step assigns new ones.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

/// <summary>
/// Clone is shallow, so reference fields (path, gradientStops, image, imagePart, fillItems and the
/// relative rectangles) are shared between an instance and the copies made by WithFillItems,
/// WithFillItem and WithFrame. The branches of ApplyFill assign new objects to these fields instead
/// of editing the shared ones.
/// </summary>
internal sealed class ShapeFill : System.ICloneable {
    /// <summary>
    /// 每英寸的磅数
    /// </summary>
    public const float PointsPerInch = 72f;

    /// <summary>
    /// 渐变模式中的第一种颜色
    /// </summary>
    private Color fillColor;

    /// <summary>
    /// 渐变模式中的第二种颜色
    /// </summary>
    private Color secondaryColor;

    /// <summary>
    /// 渐变中的中心
    /// </summary>
    private PointF center;

    /// <summary>
    /// 第一种颜色是否已设置
    /// </summary>
    private bool hasFillColor;

    /// <summary>
    /// 第二种颜色是否已设置
    /// </summary>
    private bool hasSecondaryColor;

    /// <summary>
    /// Angle in degrees that every rendering branch applies about center. Initialize stores the
    /// negated shape angle, while ApplyFill stores the shape rotation with a sign chosen by the
    /// flips. Every rendering branch treats magnitudes of 0.1 or less as no rotation.
    /// </summary>
    private float rotation;
    /// <summary>
    /// Rectangle the fill is laid out on. It can be the axis-aligned box around the rotated shape
    /// rather than the shape rectangle, and the render methods replace a zero width or height with
    /// 1 before using it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Source rectangle in image units that the Picture branches map onto bounds. ResolveImage and
    /// the PictureFillFormat branch of ApplyFill set it, and CreateBrushForDpi replaces it with the
    /// pixel size of a rasterised metafile.
    /// </summary>
    private RectangleF pictureBounds;
    /// <summary>
    /// Set only by the GradientFillFormat branch of ApplyFill or the GradientShape setter. The
    /// non-linear gradient code uses it to build a rectangle or ellipse outline, or to drop the
    /// rotation for Path.
    /// </summary>
    private FillMode3 gradientShape;
    /// <summary>
    /// -1 means unset, and the FillKind getter then reports TwoColors. OneColor makes the gradient
    /// code derive the second colour from FillColor and the shade level in transparency.
    /// </summary>
    private short fillKind;
    /// <summary>
    /// Read by the OneColor gradient code as a shade level: 10 and above lightens FillColor toward
    /// white, and below 10 darkens it toward black.
    /// </summary>
    private short transparency;
    /// <summary>
    /// Degrees, -1 while unset. ApplyFill stores the source angle plus 90, adding 360 once when the
    /// result is negative, and ComputeAngle adds another 90 before use.
    /// </summary>
    private short gradientAngle;
    /// <summary>
    /// Percentage that the getter passes through from -100 up, so -101 serves as the unset marker
    /// and reads as 0. A negative value swaps the two gradient colours, and the value as a fraction
    /// rearranges the stops in BuildColorStops.
    /// </summary>
    private short positionOffset;
    /// <summary>
    /// When true, ComputeAngle stretches the gradient direction by the bounds' aspect ratio.
    /// Initialize sets it true, while fills built from items keep false unless a gradient item's
    /// acjv is positive.
    /// </summary>
    private bool scaleGradientAngle;
    /// <summary>
    /// Pairs of float position and Color, kept in ascending key order. Null means no explicit
    /// stops, in which case BuildColorStops can build two stops from FillColor and SecondaryColor.
    /// </summary>
    private System.Collections.SortedList gradientStops;
    /// <summary>
    /// -1 while unset, and the getter then gives None. Linear selects a linear brush, FromCenter
    /// may use the shape outline, and the FromCorner kinds put the brush centre on a corner of
    /// bounds.
    /// </summary>
    private short gradientKind;
    /// <summary>
    /// Pattern used when no pattern image is loaded; CreatePatternBitmap then gets a bitmap for it
    /// from PatternFillFormat.abpt.
    /// </summary>
    private Spire.Presentation.Drawing.PatternFillType patternFill;
    /// <summary>
    /// Name of the loaded image. ResourceHash and ResourceName use it only while resourceIndex is
    /// negative.
    /// </summary>
    private string resourceName;
    /// <summary>
    /// -1 while unset, and the FillType getter then reports NoFill, which makes both render paths
    /// produce a transparent paint.
    /// </summary>
    private short fillType;
    /// <summary>
    /// Outline for Path gradients. The brush code uses it as the gradient boundary only when
    /// GradientKind is FromCenter and the path has points.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath path;
    /// <summary>
    /// Set directly by the picture constructor, SetImageResource and the PictureFillFormat branch,
    /// or built lazily by ResolveImage from imagePart while still null.
    /// </summary>
    private BitmapImage image;
    /// <summary>
    /// Loaded by LoadImagePart for Texture, Picture and Pattern sources; GetImageSize prefers its
    /// size to the image's.
    /// </summary>
    private ImagePart2 imagePart;
    /// <summary>
    /// Where a texture tile is anchored inside bounds. TopLeft, and any value the alignment
    /// switches do not list, leave the tile at the bounds origin.
    /// </summary>
    private RectAlignment alignment;
    /// <summary>
    /// Tiling mode looked up from the flip setting through flipModeMap. Only texture fills apply
    /// it.
    /// </summary>
    private System.Drawing.Drawing2D.WrapMode wrapMode;
    /// <summary>
    /// Extra shift added to the aligned tile position of texture fills, in the same units as
    /// bounds.
    /// </summary>
    private float offsetX;
    private float offsetY;

    /// <summary>
    /// 此填充中使用的填充项（只读）
    /// </summary>
    private CellFillFormat[] fillItems;

    /// <summary>
    /// Pairs each TileFlipMode with a GDI+ WrapMode; UnDefined and None both go to Tile.
    /// </summary>
    private static readonly BidirectionalMap flipModeMap;
    /// <summary>
    /// Pairs each RectangleAlignment with the RectAlignment of the same name; None goes to TopLeft.
    /// </summary>
    private static readonly BidirectionalMap alignmentMap;
    /// <summary>
    /// Pairs each GradientShapeType with a FillMode3; None goes to Linear, the same as Linear
    /// itself.
    /// </summary>
    private static readonly BidirectionalMap gradientShapeMap;

    /// <summary>
    /// Relative area that Transform maps onto bounds to get the gradient area; the
    /// PictureFillFormat branch also applies it to the requested image size. Only Rectangle, Radial
    /// and Path gradient items replace it.
    /// </summary>
    private RelativeRectangle relativeBounds = new RelativeRectangle();
    /// <summary>
    /// Focus rectangle in fractions of bounds. The default is a zero-size rectangle at (0.5, 0.5),
    /// so the focus sits at the middle of bounds and the focus scales are (0, 0).
    /// </summary>
    private RelativeRectangle relativeOffset = new RelativeRectangle(0.5f, 0.5f, 0f, 0f);
    /// <summary>
    /// -1 means no numeric resource. LoadImagePart stores the source index here, and the
    /// PictureFillFormat branch resets it.
    /// </summary>
    private int resourceIndex = -1;
    /// <summary>
    /// Tile scale factors for textures; 1 means the image's own size at its resolution.
    /// </summary>
    private float scaleX = 1f;
    private float scaleY = 1f;

    static ShapeFill() {
        // Each array lists its entries as consecutive pairs, one of each enum type.
        flipModeMap = new BidirectionalMap(new Enum[] {
            TileFlipMode.None, System.Drawing.Drawing2D.WrapMode.Tile,
            TileFlipMode.Horizontal, System.Drawing.Drawing2D.WrapMode.TileFlipX,
            TileFlipMode.Vertical, System.Drawing.Drawing2D.WrapMode.TileFlipY,
            TileFlipMode.HorizontalAndVertical, System.Drawing.Drawing2D.WrapMode.TileFlipXY,
            TileFlipMode.UnDefined, System.Drawing.Drawing2D.WrapMode.Tile });

        alignmentMap = new BidirectionalMap(new Enum[] {
            RectangleAlignment.TopLeft, RectAlignment.TopLeft,
            RectangleAlignment.Top, RectAlignment.Top,
            RectangleAlignment.TopRight, RectAlignment.TopRight,
            RectangleAlignment.Left, RectAlignment.Left,
            RectangleAlignment.Center, RectAlignment.Center,
            RectangleAlignment.Right, RectAlignment.Right,
            RectangleAlignment.BottomLeft, RectAlignment.BottomLeft,
            RectangleAlignment.Bottom, RectAlignment.Bottom,
            RectangleAlignment.BottomRight, RectAlignment.BottomRight,
            RectangleAlignment.None, RectAlignment.TopLeft });

        gradientShapeMap = new BidirectionalMap(new Enum[] { GradientShapeType.Linear, FillMode3.Linear,
            GradientShapeType.Rectangle, FillMode3.Rectangle,
            GradientShapeType.Radial, FillMode3.Radial,
            GradientShapeType.Path, FillMode3.Path,
            GradientShapeType.None, FillMode3.Linear });
    }

    /// <summary>
    /// angle is the shape rotation in degrees. When shapePath has more than two points, it defines
    /// the box around the rotated shape.
    /// </summary>
    public ShapeFill(FillSource source, RectangleF rect, float angle, GraphicsPath shapePath) {
        this.Initialize(source, rect, angle, shapePath);
    }

    /// <summary>
    /// Uses the renderer's own geometry as the fill source.
    /// </summary>
    public ShapeFill(ShapeRenderer renderer, float angle, GraphicsPath shapePath)
        : this(renderer.GetGeometry(), renderer, angle, shapePath) {
    }

    /// <summary>
    /// The renderer's ComputeCenterX and ComputeCenterY become the rectangle's X and Y, and its
    /// rotated width and height become the size; Initialize derives center from that rectangle.
    /// </summary>
    public ShapeFill(FillSource source, ShapeRenderer renderer, float angle, GraphicsPath shapePath) {
        this.Initialize(source, new RectangleF((float)renderer.ComputeCenterX(), (float)renderer.ComputeCenterY(), (float)renderer.ComputeRotatedWidth(), (float)renderer.ComputeRotatedHeight()), angle, shapePath);
    }

    public ShapeFill(Color color) {
        // With a null source and a zero angle, Initialize never calls into the source (the angle
        // test short-circuits) and returns after resetting the markers. The fields set next are
        // therefore the only fill data.
        this.Initialize(null, new RectangleF(0f, 0f, 0f, 0f), 0f, null);
        hasFillColor = true;
        fillColor = color;
        fillType = (short)Spire.Presentation.Converter.Entity.FillType.Solid;
    }

    public ShapeFill(BitmapImage picture, RectangleF rect) {
        // The picture is assigned after Initialize, so ResolveImage returns it directly instead of
        // building one from an image part.
        this.Initialize(null, rect, 0f, null);
        image = picture;
        fillType = (short)Spire.Presentation.Converter.Entity.FillType.Picture;
    }

    /// <summary>
    /// Builds the fill purely from items; later items override what earlier ones set.
    /// </summary>
    public ShapeFill(ShapeContext context, params CellFillFormat[] items) {
        this.InitializeFromItems(context, items);
    }

    private void InitializeFromItems(ShapeContext context, params CellFillFormat[] items) {
        // Path, bounds and center come from the context. Unlike Initialize, rotation stays 0 and
        // scaleGradientAngle stays false unless an item changes them.
        path = context.mks();
        hasFillColor = false;
        hasSecondaryColor = false;
        fillKind = -1;
        transparency = -1;
        gradientAngle = -1;
        positionOffset = -101;
        gradientKind = -1;
        patternFill = Spire.Presentation.Drawing.PatternFillType.UnDefined;
        resourceIndex = -1;
        fillType = -1;
        bounds = context.mkp().Rectangle;
        center = new PointF(context.mkp().CenterX, context.mkp().CenterY);
        fillItems = items;
        // A null colour transform and an uncomputed rotated box are passed by ref through every
        // ApplyFill call. An adapter item can therefore set the colour for the items after it, and
        // the rotated box is computed at most once.
        ColorFormat.ColorTransform color = null;
        object rotatedBounds = null;
        foreach (CellFillFormat item in items) {
            this.ApplyFill(context, ref color, ref rotatedBounds, item);
        }
    }

    private void Initialize(FillSource source, RectangleF rect, float angle, GraphicsPath shapePath) {
        this.bounds = rect;
        // Center is the middle of the unrotated rectangle, and rotation pivots around it.
        float a = rect.X + rect.Width / 2f;
        float b = rect.Y + rect.Height / 2f;
        this.center = new PointF(a, b);
        // Angles within 0.1 degree of zero count as unrotated. Otherwise, unless source.tjg() is
        // true, the fill is laid out on the box around the rotated shape and turned back by the
        // opposite angle. For a 100 by 50 rectangle at the origin, rotated 90 degrees with no
        // path, bounds become (25, -25, 50, 100) and rotation becomes -90.
        if (Math.Abs(angle) > 0.1 && !source.tjg()) {
            this.bounds = GetRotatedBounds(shapePath, rect, angle, a, b);
            this.rotation = -angle;
        } else
            this.rotation = 0.0f;

        // The caller's path object is kept by reference; only the Gradient case below stores a
        // copy.
        this.path = shapePath;
        // Reset every marker to its unset value, so the getters report defaults for anything the
        // source does not supply.
        this.hasFillColor = false;
        this.hasSecondaryColor = false;
        this.fillKind = -1;
        this.transparency = -1;
        this.gradientAngle = -1;
        this.positionOffset = -101;
        this.scaleGradientAngle = true;
        this.gradientKind = -1;
        this.patternFill = Spire.Presentation.Drawing.PatternFillType.UnDefined;
        this.resourceIndex = -1;
        this.fillType = -1;

        // Without a source nothing else is filled in. fillType stays -1, so FillType reads as
        // NoFill until a constructor sets it.
        if (source == null) {
            this.gradientStops = null;
            return;
        }

        // fillType must be recorded before the switch because LoadImagePart checks FillType and
        // throws for any kind other than Texture, Picture and Pattern.
        this.fillType = (short)source.tjh();
        switch (source.tjh()) {
            case Spire.Presentation.Converter.Entity.FillType.Gradient:
                this.FillColor = source.tji();
                this.SecondaryColor = source.tjj();
                this.FillKind = source.tjk();
                this.Transparency = (int)source.tjl();
                this.GradientAngle = (int)source.tjo();
                this.PositionOffset = source.tjn();
                // Gradient fills get their own clone of the path, so later changes to the caller's
                // path do not alter the gradient outline.
                this.path = shapePath != null ? (GraphicsPath)shapePath.Clone() : null;
                this.GradientKind = source.tjm();
                // The source's stop list is stored as returned, without the key and value type
                // filtering that the GradientStops setter applies.
                this.gradientStops = source.tjp();
                return;
            case Spire.Presentation.Converter.Entity.FillType.Texture:
                this.LoadImagePart(source);
                return;
            // Patterns need both colours (CreatePatternBitmap paints with FillColor and
            // SecondaryColor) plus the pattern image part.
            case Spire.Presentation.Converter.Entity.FillType.Pattern:
                this.FillColor = source.tji();
                this.SecondaryColor = source.tjj();
                this.LoadImagePart(source);
                return;
            case Spire.Presentation.Converter.Entity.FillType.Picture:
                this.LoadImagePart(source);
                return;
            // Solid and any other kind take only the two colours.
            default:
                this.FillColor = source.tji();
                this.SecondaryColor = source.tjj();
                return;
        }
    }

    /// <summary>
    /// 计算路径（或矩形）绕指定中心旋转后的外接矩形
    /// </summary>
    private static RectangleF GetRotatedBounds(GraphicsPath shapePath, RectangleF rect, float angle, float centerX, float centerY) {
        // RotateAt turns points by angle degrees around (centerX, centerY).
        Matrix mtx = new Matrix();
        mtx.RotateAt(angle, new PointF(centerX, centerY));
        PointF[] points;
        // A path with more than two points supplies the outline; otherwise the four rectangle
        // corners are used. PathPoints include curve control points, so for curved outlines the
        // box can be larger than the drawn curve.
        if (shapePath != null && shapePath.PointCount > 2) {
            int count = shapePath.PointCount;
            points = new PointF[count];
            PointF[] pathPoints = shapePath.PathPoints;
            for (int i = 0; i < count; i++)
                points[i] = pathPoints[i];
        } else {
            points = new PointF[] {
                new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
                new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom)
            };
        }

        // Transform the points of gradient path
        mtx.TransformPoints(points);

        // Seed the extremes with the first point; the array has at least three points on either
        // branch.
        float left = points[0].X, right = left, top = points[0].Y, btom = top;

        // Now take the mins and maxes to create a new rectangle.
        for (int i = 1; i < points.Length; i++) {
            if (left > points[i].X)
                left = points[i].X;
            if (right < points[i].X)
                right = points[i].X;
            if (top > points[i].Y)
                top = points[i].Y;
            if (btom < points[i].Y)
                btom = points[i].Y;
        }

        // The result is axis-aligned. For example, rotated corners (75, -25), (75, 75), (25, 75)
        // and (25, -25) give (25, -25, 50, 100).
        return new RectangleF(left, top, right - left, btom - top);
    }

    /// <summary>
    /// 获得应用了指定填充项的副本
    /// </summary>
    public ShapeFill WithFillItems(ShapeContext context, params CellFillFormat[] items) {
        // Work on a shallow copy so this instance is left unchanged; a null or empty item list
        // returns the plain copy.
        ShapeFill a = (ShapeFill)this.Clone();
        object c = null;
        if (items == null || items.Length == 0)
            return a;
        // Starts from a ColorTransform built with three zeros, rather than the null used by
        // InitializeFromItems. The rotated-box cache is local to this call.
        ColorFormat.ColorTransform b = new ColorFormat.ColorTransform(0f, 0f, 0f);
        for (int i = 0; i < items.Length; i++) {
            a.ApplyFill(context, ref b, ref c, items[i]);
        }
        return a;
    }

    /// <summary>
    /// Single-item form of WithFillItems: a null item returns the unchanged copy, and a fresh
    /// colour transform and rotated-box cache are used.
    /// </summary>
    public ShapeFill WithFillItem(ShapeContext context, CellFillFormat item) {
        ShapeFill a = (ShapeFill)this.Clone();
        if (item == null)
            return a;
        ColorFormat.ColorTransform b = new ColorFormat.ColorTransform(0f, 0f, 0f);
        object c = null;
        a.ApplyFill(context, ref b, ref c, item);
        return a;
    }

    /// <summary>
    /// Obtain an instance of this class with specified bounds of the object
    /// </summary>
    public ShapeFill WithFrame(GraphicFrame frame) {
        // Only the bounds change. Center and rotation still come from the original, so a rotated
        // fill keeps pivoting around the old centre.
        ShapeFill a = (ShapeFill)this.Clone();
        a.bounds = frame.Rectangle;
        return a;
    }

    /// <summary>
    /// 将填充项转换到本填充。
    /// </summary>
    public void ApplyFill(ShapeContext context, ref ColorFormat.ColorTransform color, ref object rotatedBounds, CellFillFormat item) {
        // Null items are ignored, leaving the fill as it was.
        if (item == null)
            return;
        // Dispatch on the runtime type of the item. Each branch overwrites only the fields its
        // kind of fill needs, so values from earlier items survive unless replaced.
        if (item is FillFormat) {
            FillFormat a = (FillFormat)item;
            switch (a.abrp) {
                // UnDefined returns before the rotation handling below, so such an item changes
                // nothing at all.
                case FillFormatType.UnDefined:
                    return;
                case FillFormatType.None:
                    this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.NoFill;
                    break;
                case FillFormatType.Solid:
                    this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.Solid;
                    // Colours are resolved through abog with the context's mkq() and the running
                    // colour transform, then converted with abox.
                    this.FillColor = a.abrq.abog(context.mkq(), color).abox();
                    break;
                // Gradient and Picture re-enter ApplyFill with the nested format, which then sets
                // fillType and its related fields.
                case FillFormatType.Gradient:
                    this.ApplyFill(context, ref color, ref rotatedBounds, (CellFillFormat)a.Gradient);
                    break;
                case FillFormatType.Pattern:
                    this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.Pattern;
                    this.FillColor = a.abru.ForegroundColor.abog(context.mkq(), color).abox();
                    this.SecondaryColor = a.abru.BackgroundColor.abog(context.mkq(), color).abox();
                    this.patternFill = a.abru.PatternType;
                    break;
                case FillFormatType.Picture:
                    this.ApplyFill(context, ref color, ref rotatedBounds, (CellFillFormat)a.PictureFill);
                    break;
            }
            // After the fill kind is set, abrv decides the rotation; Null leaves rotation and
            // bounds alone.
            if (a.abrv == TriState.Null)
                return;
            // A shape rotated by 0.1 degree or less also leaves rotation and bounds alone.
            if (!(Math.Abs(context.mkp().Rotation) >= 0.1))
                return;
            // True keeps the fill upright: rotation becomes 0 and bounds go back to the shape
            // rectangle.
            if (a.abrv == TriState.True) {
                this.rotation = 0f;
                this.bounds = context.mkp().Rectangle;
                return;
            }
            // With exactly one of IsFlipX and IsFlipY set, the shape rotation is used as is; with
            // neither or both, it is negated. A 30 degree shape without flips gives rotation -30.
            if (context.mkp().IsFlipY ^ context.mkp().IsFlipX)
                this.rotation = context.mkp().Rotation;
            else
                this.rotation = -context.mkp().Rotation;
            // The box is computed once from the context path and cached in rotatedBounds for later
            // items. Rotating by -rotation undoes the sign chosen above, so rotation -30 turns the
            // outline by 30 degrees about center.
            if (rotatedBounds == null)
                rotatedBounds = GetRotatedBounds(context.mks(), context.mkp().Rectangle, -this.rotation, this.center.X, this.center.Y);
            this.bounds = (RectangleF)rotatedBounds;
        } else if (item is LineFillFormat) {
            LineFillFormat a = (LineFillFormat)item;
            switch (a.abpx) {
                case FillFormatType.None:
                    this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.NoFill;
                    return;
                case FillFormatType.Solid:
                    this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.Solid;
                    this.FillColor = a.abpy.abog(context.mkq(), color).abox();
                    return;
                case FillFormatType.Gradient:
                    // Fewer than two stops cannot form a gradient, so the fill falls back to Solid
                    // using the current colour transform's colour.
                    if (a.Gradient.abur.Count < 2) {
                        this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.Solid;
                        this.FillColor = color.abox();
                        return;
                    }
                    this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.Gradient;
                    // gradientShape is not changed in this branch; only gradientKind changes, plus
                    // the outline for Path.
                    switch (a.Gradient.GradientShape) {
                        case GradientShapeType.None:
                        case GradientShapeType.Linear:
                            this.gradientKind = (short)BrushKind.Linear;
                            break;
                        case GradientShapeType.Rectangle:
                        case GradientShapeType.Radial:
                            // Rectangle and Radial take their kind from the gradient style; a
                            // style not listed leaves gradientKind as it was.
                            switch (a.Gradient.GradientStyle) {
                                case GradientStyle.FromCorner1:
                                    this.gradientKind = (short)BrushKind.FromCorner1;
                                    break;
                                case GradientStyle.FromCorner2:
                                    this.gradientKind = (short)BrushKind.FromCorner2;
                                    break;
                                case GradientStyle.FromCorner3:
                                    this.gradientKind = (short)BrushKind.FromCorner3;
                                    break;
                                case GradientStyle.FromCorner4:
                                    this.gradientKind = (short)BrushKind.FromCorner4;
                                    break;
                                case GradientStyle.FromCenter:
                                    this.gradientKind = (short)BrushKind.FromCenter;
                                    break;
                            }
                            break;
                        case GradientShapeType.Path:
                            this.path = context.mks();
                            break;
                    }
                    // With offset 0, BuildColorStops mirrors the stops for Linear and FromCenter
                    // kinds and keeps them for the corner kinds.
                    this.positionOffset = 0;
                    // The stored angle is acju + 90, truncated to whole degrees and moved into
                    // range once: acju -135 gives -45, which is stored as 315.
                    this.gradientAngle = (short)(a.Gradient.LinearGradientFill.acju + 90f);
                    if (this.gradientAngle < 0)
                        this.gradientAngle += 360;
                    // Angle scaling is on only when acjv converts to a positive integer.
                    this.scaleGradientAngle = (int)a.Gradient.LinearGradientFill.acjv > 0;
                    this.gradientStops = new SortedList();
                    // Stops are keyed by position, and SortedList.Add throws ArgumentException on
                    // a repeated key, so two stops at the same position make this call fail.
                    foreach (GradientStop stop in a.Gradient.abur) {
                        this.gradientStops.Add(stop.Position, stop.Color.abog(context.mkq(), color).abox());
                    }
                    // Both item-based gradient branches mark the fill as Preset, so the OneColor
                    // shade rule never applies to them.
                    this.fillKind = (short)FillKind2.Preset;
                    return;
                case FillFormatType.Pattern:
                    this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.Pattern;
                    this.FillColor = a.abqb.ForegroundColor.abog(context.mkq(), color).abox();
                    this.SecondaryColor = a.abqb.BackgroundColor.abog(context.mkq(), color).abox();
                    this.patternFill = a.abqb.PatternType;
                    return;
                default:
                    return;
            }
        } else if (item is ColorFormat) {
            ColorFormat a = (ColorFormat)item;
            if (a.ColorTypePptx != ColorType.NotDefined) {
                this.FillColor = a.abog(context.mkq(), color).abox();
            }
        } else if (item is GradientFillFormat) {
            GradientFillFormat a = (GradientFillFormat)item;
            this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.Gradient;
            // The shape is translated through gradientShapeMap, so None renders as Linear.
            this.gradientShape = (FillMode3)gradientShapeMap.GetPartner(a.GradientShape);
            switch (a.GradientShape) {
                case GradientShapeType.None:
                case GradientShapeType.Linear:
                    this.gradientKind = (short)BrushKind.Linear;
                    break;
                // Rectangle and Radial use the centre-out kind and take the item's relative area
                // and focus.
                case GradientShapeType.Rectangle:
                case GradientShapeType.Radial:
                    this.gradientKind = (short)BrushKind.FromCenter;
                    this.relativeBounds = a.abup;
                    this.relativeOffset = a.abuq;
                    break;
                // Path uses the context outline with the same centre-out kind.
                case GradientShapeType.Path:
                    this.path = context.mks();
                    this.gradientKind = (short)BrushKind.FromCenter;
                    this.relativeBounds = a.abup;
                    this.relativeOffset = a.abuq;
                    break;
            }
            // Negative focus sizes are clamped to 0, since width and height later serve as the
            // path brush's focus scales. For example, (0.2, 0.3, -0.1, 0.4) becomes (0.2, 0.3, 0,
            // 0.4).
            if (this.relativeOffset != null && (this.relativeOffset.Width < 0f || this.relativeOffset.Height < 0f)) {
                this.relativeOffset = new RelativeRectangle(this.relativeOffset.X, this.relativeOffset.Y, Math.Max(this.relativeOffset.Width, 0f), Math.Max(this.relativeOffset.Height, 0f));
            }
            this.positionOffset = 0;
            this.gradientAngle = (short)(a.LinearGradientFill.acju + 90f);
            if (this.gradientAngle < 0)
                this.gradientAngle += 360;
            this.scaleGradientAngle = (int)a.LinearGradientFill.acjv > 0;
            // An item with no stops keeps whatever stop list the fill already had; otherwise abvd
            // builds the list with the running colour transform.
            if (a.abur.Count != 0)
                this.gradientStops = a.abvd(context.mkq(), color);
            this.fillKind = (short)FillKind2.Preset;
        } else if (item is PictureFillFormat) {
            PictureFillFormat a = (PictureFillFormat)item;
            // Without embedded data, a new empty 16 by 16 bitmap is used, and pictureBounds
            // matches its size.
            if (a.Picture.EmbedImage == null) {
                this.image = new BitmapImage(new Bitmap(16, 16), AnimationEffectCollection.b("", 17));
                this.pictureBounds = new RectangleF(0f, 0f, 16f, 16f);
            } else {
                // Crop percentages on both sides are summed, and the visible fraction is 1 minus
                // that share; a total of exactly 100 becomes 0.99, so the division below stays
                // finite. Left 10 and right 15 give 0.75, so bounds 300 wide ask for an image 400
                // wide.
                float cropX = a.CropRight + a.CropLeft;
                float cropY = a.CropBottom + a.CropTop;
                if (cropX == 100f)
                    cropX = 0.99f;
                else
                    cropX = 1f - cropX / 100f;
                if (cropY == 100f)
                    cropY = 0.99f;
                else
                    cropY = 1f - cropY / 100f;
                // The requested size is the whole uncropped picture whose visible part spans
                // bounds. It is mapped through relativeBounds before achq loads the image.
                RectangleF cropRect = new RectangleF(0f, 0f, this.bounds.Width / cropX, this.bounds.Height / cropY);
                this.image = a.Picture.achq(context.mkr(), this.relativeBounds.Transform(cropRect).Size, context.mkt(), context.mkq(), color);
                this.pictureBounds = a.abnn(this.image.tlq(), this.image.tlr());
                this.resourceName = this.image.tlu();
            }
            // Clear the numeric resource, so ResourceHash and ResourceName fall back to the image
            // name.
            this.resourceIndex = -1;
            // Stretch draws the picture once over bounds; every other picture fill type becomes a
            // tiled texture with alignment, flip, offsets and scale.
            if (a.FillType == PictureFillType.Stretch) {
                this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.Picture;
                return;
            }
            this.fillType = (short)Spire.Presentation.Converter.Entity.FillType.Texture;
            this.alignment = (RectAlignment)alignmentMap.GetPartner(a.Alignment);
            this.wrapMode = (System.Drawing.Drawing2D.WrapMode)flipModeMap.GetPartner(a.Flip);
            this.offsetX = (float)a.HorizontalOffset;
            this.offsetY = (float)a.VerticalOffset;
            this.scaleX = a.ScaleX;
            this.scaleY = a.ScaleY;
        } else if (item is ColorFormat.ColorTransform) {
            ColorFormat.ColorTransform a = (ColorFormat.ColorTransform)item;
            this.FillColor = a.abox();
        } else if (item is FillFormatAdapter) {
            // A non-null hld replaces the caller's colour transform through the ref parameter, so
            // it stays in force for the items processed after this one. The wrapped hlc is then
            // applied with it.
            FillFormatAdapter a = (FillFormatAdapter)item;
            if (a.hld != null)
                color = a.hld;
            this.ApplyFill(context, ref color, ref rotatedBounds, (CellFillFormat)a.hlc);
        }
    }

    /// <summary>
    /// 背景的主色
    /// </summary>
    public Color FillColor {
        // An unset colour reads as white.
        get {
            if (hasFillColor)
                return fillColor;
            else
                return Color.White;
        }
        set {
            // Any assignment, even of the current value, marks the colour as set.
            hasFillColor = true;
            fillColor = value;
        }
    }

    /// <summary>
    /// 背景填充的次色（如果有的话）
    /// </summary>
    public Color SecondaryColor {
        // An unset colour reads as white here too. The one-colour shading takes its alpha from
        // this colour, so the unset case gives full opacity.
        get {
            if (hasSecondaryColor) {
                return secondaryColor;
            } else {
                return Color.White;
            }
        }
        set {
            hasSecondaryColor = true;
            secondaryColor = value;
        }
    }

    /// <summary>
    /// A negative stored value (unset) reads as TwoColors, and the setter truncates to short.
    /// </summary>
    public FillKind2 FillKind {
        get { return (fillKind >= 0) ? (FillKind2)fillKind : FillKind2.TwoColors; }
        set { fillKind = (short)value; }
    }

    /// <summary>
    /// Unset reads as 0. In the one-colour shading, 0 makes the second colour black, since every
    /// channel becomes channel * 0 / 9.
    /// </summary>
    public int Transparency {
        get { return transparency >= 0 ? transparency : 0; }
        set { transparency = (short)value; }
    }

    /// <summary>
    /// Unset reads as 0 degrees; the setter truncates to short.
    /// </summary>
    public int GradientAngle {
        get {
            if (gradientAngle >= 0) {
                return gradientAngle;
            } else
                return 0;
        }
        set { gradientAngle = (short)value; }
    }

    /// <summary>
    /// Values of -100 and above pass through, so the -101 marker, and anything lower, reads as 0.
    /// </summary>
    public int PositionOffset {
        get { return positionOffset >= -100 ? positionOffset : 0; }
        set { positionOffset = (short)value; }
    }

    public BrushKind GradientKind {
        get { return (gradientKind >= 0) ? (BrushKind)gradientKind : BrushKind.None; }
        set { gradientKind = (short)value; }
    }

    /// <summary>
    /// Returns a shallow copy, so callers can edit the list without touching this fill; returns
    /// null when no stops are set.
    /// </summary>
    public System.Collections.SortedList GradientStops {
        get {
            if (gradientStops != null)
                return (System.Collections.SortedList)gradientStops.Clone();
            return null;
        }
        // Copies only entries whose key is a float and whose value is a Color. Anything else is
        // dropped silently, so boxed int or double positions are lost.
        set {
            if (value == null) {
                gradientStops = null;
                return;
            }
            int count = value.Count;
            System.Collections.SortedList coll = new System.Collections.SortedList(count);
            for (int n = 0; n < count; n++) {
                object key = value.GetKey(n),
                    val = value.GetByIndex(n);
                if (key is float && val is Color) {
                    coll.Add(key, val);
                }
            }
            gradientStops = coll;
        }
    }

    public FillMode3 GradientShape {
        get { return this.gradientShape; }
        set { this.gradientShape = value; }
    }

    /// <summary>
    /// Returns the live path object, which is shared with any clones.
    /// </summary>
    public System.Drawing.Drawing2D.GraphicsPath Path {
        get { return path; }
    }

    /// <summary>
    /// Converts between the stored PatternFillType and PatternFillCode through ShapeGeometryMaps.
    /// </summary>
    public PatternFillCode PatternStyle {
        get { return ShapeGeometryMaps.ToPatternFillCode(patternFill); }
        set { this.patternFill = ShapeGeometryMaps.ToPatternFillType(value); }
    }

    public Spire.Presentation.Drawing.PatternFillType PatternFill {
        get { return patternFill; }
        set { patternFill = value; }
    }

    public float ScaleX {
        get { return scaleX; }
        set { scaleX = value; }
    }

    public float ScaleY {
        get { return scaleY; }
        set { scaleY = value; }
    }

    public float OffsetX {
        get { return offsetX; }
        set { offsetX = value; }
    }

    public float OffsetY {
        get { return offsetY; }
        set { offsetY = value; }
    }

    public RectAlignment Alignment {
        get { return alignment; }
        set { alignment = value; }
    }

    /// <summary>
    /// Places one picture tile inside bounds according to alignment and returns its rectangle.
    /// GetImage runs first so that image is built from the image part when needed.
    /// </summary>
    public RectangleF ComputePictureBounds(float dpi) {
        GetImage();
        float x = bounds.X; // 图片的左边位置
        float y = bounds.Y; // 图片的顶部位置
        image.tlt();
        image.tls();
        image.tln();
        // Tile size is the image's pixel size times dpi divided by tlt() or tls(), then times the
        // matching scale factor.
        float height = image.tlp().Height * dpi / image.tlt() * scaleY;
        float width = image.tlp().Width * dpi / image.tls() * scaleX;

        // Centring uses (bounds size - tile size) / 2, and right or bottom alignment subtracts the
        // tile size from the far edge. With bounds (0, 0, 200, 100) and a 50 by 40 tile, Center
        // gives (75, 30).
        switch (alignment) {
            case RectAlignment.Top:
                x = bounds.Left + (bounds.Width - width) / 2f;
                break;
            case RectAlignment.TopRight:
                x = bounds.Right - width;
                break;
            case RectAlignment.Left:
                y = bounds.Top + (bounds.Height - height) / 2f;
                break;
            case RectAlignment.Center:
                x = bounds.Left + (bounds.Width - width) / 2f;
                y = bounds.Top + (bounds.Height - height) / 2f;
                break;
            case RectAlignment.Right:
                x = bounds.Right - width;
                y = bounds.Top + (bounds.Height - height) / 2f;
                break;
            case RectAlignment.BottomLeft:
                y = bounds.Bottom - height;
                break;
            case RectAlignment.Bottom:
                x = bounds.Left + (bounds.Width - width) / 2f;
                y = bounds.Bottom - height;
                break;
            case RectAlignment.BottomRight:
                x = bounds.Right - width;
                y = bounds.Bottom - height;
                break;
        }

        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// A numeric index wins. Otherwise the name's hash, with the sign bit cleared, stays
    /// non-negative, which leaves -1 to mean no resource at all.
    /// </summary>
    public int ResourceHash {
        get {
            if (resourceIndex >= 0)
                return resourceIndex;
            if (resourceName == null)
                return -1;
            return resourceName.GetHashCode() & int.MaxValue;
        }
    }

    /// <summary>
    /// Stored through a short cast, so an index above 32767 wraps to a negative value and then
    /// counts as unset; 40000 becomes -25536.
    /// </summary>
    public int ResourceIndex {
        set { resourceIndex = (short)value; }
    }

    public string ResourceName {
        // The index, formatted as text, takes precedence over the stored name.
        get {
            if (resourceIndex >= 0)
                return resourceIndex.ToString(AnimationEffectCollection.b("", 17));
            return resourceName;
        }
    }

    /// <summary>
    /// A negative (unset) value reads as NoFill.
    /// </summary>
    internal Spire.Presentation.Converter.Entity.FillType FillType {
        get {
            if (fillType >= 0)
                return (Spire.Presentation.Converter.Entity.FillType)fillType;
            return Spire.Presentation.Converter.Entity.FillType.NoFill;
        }
        set {
            fillType = (short)value;
        }
    }

    public RectangleF Bounds {
        get { return bounds; }
        set { bounds = value; }
    }

    public RectangleF PictureBounds {
        get { return pictureBounds; }
    }

    /// <summary>
    /// Gets the relative bounds for path fill formats
    /// </summary>
    public RelativeRectangle RelativeBounds {
        get { return relativeBounds; }
    }

    public RelativeRectangle RelativeOffset {
        get { return relativeOffset; }
    }

    /// <summary>
    /// Get the tile wrap mode of a texture fill
    /// </summary>
    public System.Drawing.Drawing2D.WrapMode WrapMode {
        get { return wrapMode; }
    }

    public PointF Center {
        get { return center; }
        set { center = value; }
    }

    public float Rotation {
        get { return rotation; }
        set { rotation = value; }
    }

    #region Methods (Rendering)

    /// <summary>
    /// Renders for 96 dpi.
    /// </summary>
    public BrushSource RenderDefault() {
        return RenderAtDpi(96.0f);
    }

    /// <summary>
    /// Produces a BrushSource for the fill. Failures in the texture, pattern and picture branches
    /// are logged and fall back to the solid main colour.
    /// </summary>
    public BrushSource RenderAtDpi(float dpi) {
        float width = Bounds.Width;
        float height = Bounds.Height;
        // Zero sizes become 1 and are written back to Bounds, so this call changes the object's
        // state.
        if (Bounds.Width == 0f)
            width = 1f;
        if (Bounds.Height == 0f)
            height = 1f;
        Bounds = new RectangleF(Bounds.Location, new SizeF(width, height));

        switch (FillType) {
            case Spire.Presentation.Converter.Entity.FillType.Solid:
                return RenderSolid();
            case Spire.Presentation.Converter.Entity.FillType.Gradient:
                return RenderGradient();
            case Spire.Presentation.Converter.Entity.FillType.Texture:
                try {
                    Image picture = GetImage();
                    EncodedImage texture = new EncodedImage(GetImageBytes());
                    float x = Bounds.X;
                    float y = Bounds.Y;
                    float horizontalResolution = picture.HorizontalResolution;
                    float verticalResolution = picture.VerticalResolution;
                    // Metafiles are treated as 96 dpi in both directions.
                    if (picture is Metafile)
                        horizontalResolution = verticalResolution = 96f;
                    // A tile's width is its pixel width rescaled from the image resolution to dpi,
                    // then times scaleX. A 64 pixel image at 72 dpi, rendered at 96 dpi with scale
                    // 1, gives about 85.3.
                    float tileWidth = picture.Width * dpi / horizontalResolution * scaleX;
                    float tileHeight = picture.Height * dpi / verticalResolution * scaleY;
                    switch (Alignment) {
                        case RectAlignment.Top:
                            x = Bounds.Left + (Bounds.Width - tileWidth) / 2f;
                            break;
                        case RectAlignment.TopRight:
                            x = Bounds.Right - tileWidth;
                            break;
                        case RectAlignment.Left:
                            y = Bounds.Top + (Bounds.Height - tileHeight) / 2f;
                            break;
                        case RectAlignment.Center:
                            x = Bounds.Left + (Bounds.Width - tileWidth) / 2f;
                            y = Bounds.Top + (Bounds.Height - tileHeight) / 2f;
                            break;
                        case RectAlignment.Right:
                            x = Bounds.Right - tileWidth;
                            y = Bounds.Top + (Bounds.Height - tileHeight) / 2f;
                            break;
                        case RectAlignment.BottomLeft:
                            y = Bounds.Bottom - tileHeight;
                            break;
                        case RectAlignment.Bottom:
                            x = Bounds.Left + (Bounds.Width - tileWidth) / 2f;
                            y = Bounds.Bottom - tileHeight;
                            break;
                        case RectAlignment.BottomRight:
                            x = Bounds.Right - tileWidth;
                            y = Bounds.Bottom - tileHeight;
                            break;
                    }
                    ((ITransformable)texture).__n624b60c58c9d8bfb6ff1886c(WrapMode);
                    // The transform calls that follow take the same arguments, in the same order,
                    // as the rotate-about-center, shift-to-tile and scale steps of the texture
                    // branch in CreateBrushForDpi.
                    if (Math.Abs(Rotation) > 0.1) {
                        ((ITransformable)texture).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(Center.X, Center.Y, MatrixOrder.Prepend);
                        ((ITransformable)texture).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(Rotation, MatrixOrder.Prepend);
                        ((ITransformable)texture).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(-Center.X, -Center.Y, MatrixOrder.Prepend);
                    }
                    ((ITransformable)texture).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(x + OffsetX, y + OffsetY, MatrixOrder.Prepend);
                    ((ITransformable)texture).__n0b918943df0962bc7a1824c0().__n19581e27de7ced00ff1ce50b(dpi / horizontalResolution * scaleX, dpi / verticalResolution * scaleY);
                    return texture;
                } catch (Exception exc) {
                    GraphicsUtils.LogException(exc);
                    return RenderSolid();
                }
            case Spire.Presentation.Converter.Entity.FillType.Pattern:
                try {
                    EncodedImage pattern;
                    // The pattern bitmap is encoded as BMP bytes, and both the bitmap and the
                    // stream are disposed once the EncodedImage holds the data.
                    using (Bitmap bitmap = (Bitmap)CreatePatternBitmap()) {
                        using (MemoryStream stream = new MemoryStream()) {
                            bitmap.Save(stream, ImageFormat.Bmp);
                            pattern = new EncodedImage(stream.ToArray());
                        }
                    }
                    ((ITransformable)pattern).__n624b60c58c9d8bfb6ff1886c(new TransformMatrix());
                    // Rotation about Center is added before the dpi/72 factor, with the same
                    // arguments as the pattern branch of CreateBrushForDpi.
                    if (Math.Abs(Rotation) > 0.1) {
                        ((ITransformable)pattern).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(Center.X, Center.Y, MatrixOrder.Prepend);
                        ((ITransformable)pattern).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(Rotation, MatrixOrder.Prepend);
                        ((ITransformable)pattern).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(-Center.X, -Center.Y, MatrixOrder.Prepend);
                    }
                    ((ITransformable)pattern).__n0b918943df0962bc7a1824c0().__n19581e27de7ced00ff1ce50b(dpi / 72f, dpi / 72f);
                    return pattern;
                } catch (Exception exc) {
                    GraphicsUtils.LogException(exc);
                    return RenderSolid();
                }
            case Spire.Presentation.Converter.Entity.FillType.Picture:
                try {
                    // Metafiles are first rasterised by ImageInfoReader.tya at the picture bounds
                    // size; other images are used through their stored bytes.
                    Metafile metafile = GetImage() as Metafile;
                    byte[] data;
                    if (metafile != null) {
                        data = ImageInfoReader.tya(metafile, new SizeF(PictureBounds.Width, PictureBounds.Height), true);
                        // upscale the overall size of the image to improve rendering quality.
                        pictureBounds.Width *= 4f;
                        pictureBounds.Height *= 4f;
                    } else {
                        data = GetImageBytes();
                    }
                    // Clamp wrapping draws the picture once instead of tiling it.
                    EncodedImage picture = new EncodedImage(data, System.Drawing.Drawing2D.WrapMode.Clamp);
                    if (Math.Abs(Rotation) > 0.1) {
                        ((ITransformable)picture).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(Center.X, Center.Y, MatrixOrder.Prepend);
                        ((ITransformable)picture).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(Rotation, MatrixOrder.Prepend);
                        ((ITransformable)picture).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(-Center.X, -Center.Y, MatrixOrder.Prepend);
                    }
                    // From here the transform gets the same arguments as the Picture branch of
                    // CreateBrushForDpi, where pictureBounds is moved to the origin, scaled to
                    // Bounds and moved to the Bounds corner. With pictureBounds (10, 0, 100, 50)
                    // and Bounds (200, 300, 400, 100), picture point (10, 0) lands at (200, 300)
                    // and (110, 50) lands at (600, 400).
                    if (TransformMatrix.__n19581e27de7ced00ff1ce50b(((ITransformable)picture).__n0b918943df0962bc7a1824c0(), (TransformMatrix)null)) {
                        ((ITransformable)picture).__n624b60c58c9d8bfb6ff1886c(new TransformMatrix());
                    }
                    ((ITransformable)picture).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(Bounds.X, Bounds.Y, MatrixOrder.Prepend);
                    ((ITransformable)picture).__n0b918943df0962bc7a1824c0().__n19581e27de7ced00ff1ce50b(Bounds.Width / PictureBounds.Width, Bounds.Height / PictureBounds.Height, MatrixOrder.Prepend);
                    ((ITransformable)picture).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(-PictureBounds.X, -PictureBounds.Y, MatrixOrder.Prepend);
                    return picture;
                } catch (Exception exc) {
                    GraphicsUtils.LogException(exc);
                    return RenderSolid();
                }
            default:
                // NoFill and any unhandled kind paint transparent.
                return new SolidBrushSource(ArgbColorValue.__ne7f6c011776e8db7cd330b54(Color.Transparent));
        }
    }

    public BrushSource RenderSolid() {
        return new SolidBrushSource(ArgbColorValue.__ne7f6c011776e8db7cd330b54(FillColor));
    }

    /// <summary>
    /// BrushSource counterpart of CreateGradientBrush, with the same colours, angle, focus and stop
    /// handling. Here the stops are always passed as ColorStop arrays, and no sigma bell shape is
    /// applied.
    /// </summary>
    public BrushSource RenderGradient() {
        float width = Bounds.Width;
        float height = Bounds.Height;
        if (Bounds.Width == 0f)
            width = 1f;
        if (Bounds.Height == 0f)
            height = 1f;
        Bounds = new RectangleF(Bounds.Location, new SizeF(width, height));

        // startColor and endColor feed only the linear source; the path source takes its colours
        // from the blend alone.
        Color startColor = FillColor;
        Color endColor = SecondaryColor;
        float angle = ComputeAngle();
        float offset = PositionOffset / 100f;
        // One-colour gradients derive the second colour from FillColor and the shade in
        // Transparency. From 10 upward, each step moves a tenth of the way to white; below 10, the
        // channels scale by shade/9. With R = 200, shade 14 gives 200 + 55 * 5 / 10 = 227 and
        // shade 3 gives 66, and alpha comes from SecondaryColor.
        if (FillKind == FillKind2.OneColor) {
            startColor = FillColor;
            int shade = Transparency;
            int red, green, blue;
            if (shade >= 10) {
                red = (255 - startColor.R) * (shade - 9) / 10 + startColor.R;
                green = (255 - startColor.G) * (shade - 9) / 10 + startColor.G;
                blue = (255 - startColor.B) * (shade - 9) / 10 + startColor.B;
            } else {
                red = startColor.R * shade / 9;
                green = startColor.G * shade / 9;
                blue = startColor.B * shade / 9;
            }
            endColor = Color.FromArgb(SecondaryColor.A, red, green, blue);
        }
        // A negative offset swaps the two colours.
        if (offset < 0f) {
            Color swap = startColor;
            startColor = endColor;
            endColor = swap;
        }

        // BuildColorStops with defaults enabled always returns a list, which FillSource.tjf turns
        // into a ColorBlend.
        ColorBlend blend = FillSource.tjf(this.BuildColorStops(true));
        if (GradientKind == BrushKind.Linear) {
            ColorBlendSource linear = new ColorBlendSource(Bounds, ArgbColorValue.__ne7f6c011776e8db7cd330b54(startColor), ArgbColorValue.__ne7f6c011776e8db7cd330b54(endColor));
            linear.__n624b60c58c9d8bfb6ff1886c((double)angle);
            if (Math.Abs(Rotation) > 0.1) {
                float pivotX = Center.X;
                float pivotY = Center.Y;
                ((ITransformable)linear).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(pivotX, pivotY, MatrixOrder.Prepend);
                ((ITransformable)linear).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(Rotation, MatrixOrder.Prepend);
                ((ITransformable)linear).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(-pivotX, -pivotY, MatrixOrder.Prepend);
            }
            if (blend != null) {
                ColorStop[] stops = new ColorStop[blend.Colors.Length];
                for (int i = 0; i < blend.Colors.Length; i++)
                    stops[i] = new ColorStop(ArgbColorValue.__ne7f6c011776e8db7cd330b54(blend.Colors[i]), blend.Positions[i]);
                ((ColorBlendTarget)linear).__n624b60c58c9d8bfb6ff1886c(stops);
            }
            return linear;
        }

        PointF[] corners = new PointF[] {
            new PointF(Bounds.Left, Bounds.Top),
            new PointF(Bounds.Right, Bounds.Top),
            new PointF(Bounds.Right, Bounds.Bottom),
            new PointF(Bounds.Left, Bounds.Bottom)
        };
        // Rotation may be cleared for Path shapes below.
        float fillRotation = Rotation;
        GraphicsPath gradientPath = Path;
        // shapeBounds is relativeBounds mapped onto Bounds, and the focus is the middle of
        // RelativeOffset in fractions of Bounds.
        RectangleF shapeBounds = RelativeBounds.Transform(Bounds);
        float focusX = RelativeOffset.X + RelativeOffset.Width / 2f;
        float focusY = RelativeOffset.Y + RelativeOffset.Height / 2f;
        // span is twice the largest distance, in fractions, from the focus to a side of
        // RelativeBounds. With RelativeBounds from 0 to 1 and the focus at 0.5 it is 1; with the
        // focus at 0 it is 2.
        float spanX = Math.Max(focusX - RelativeBounds.Left, RelativeBounds.Right - focusX) * 2f;
        float spanY = Math.Max(focusY - RelativeBounds.Top, RelativeBounds.Bottom - focusY) * 2f;
        float span = Math.Max(spanX, spanY);
        // Convert the focus to absolute coordinates: Bounds (10, 20, 200, 100) with focus 0.5
        // gives (110, 70).
        focusX = Bounds.X + focusX * Bounds.Width;
        focusY = Bounds.Y + focusY * Bounds.Height;
        switch (GradientShape) {
            case FillMode3.Rectangle:
                gradientPath = new GraphicsPath();
                gradientPath.AddRectangle(shapeBounds);
                break;
            case FillMode3.Radial:
                gradientPath = new GraphicsPath();
                // An ellipse whose axes are √2 times a rectangle's sides, on the same centre,
                // passes through that rectangle's corners. With span 1 the radial outline
                // therefore reaches the corners of shapeBounds, and larger spans grow it in
                // proportion around the focus.
                float s = (float)Math.Sqrt(2d) * span;
                gradientPath.AddEllipse(focusX - shapeBounds.Width * s / 2f, focusY - shapeBounds.Height * s / 2f, shapeBounds.Width * s, shapeBounds.Height * s);
                if (blend != null) {
                    // Each position after the first becomes 1 - (1 - p) / span, so with span 2 a
                    // stop at 0.5 moves to 0.75, while span 1 leaves positions unchanged.
                    float factor = 1f / span;
                    float[] positions = blend.Positions;
                    for (int i = 1; i < positions.Length; i++)
                        positions[i] = 1f - (1f - positions[i]) * factor;
                    blend.Positions = positions;
                }
                break;
            case FillMode3.Path:
                // Path gradients are not rotated.
                fillRotation = 0f;
                break;
        }

        PointF focusScales = new PointF(RelativeOffset.Width, RelativeOffset.Height);
        ISolidFill pathFill;
        // The shape outline is used only for centre-out gradients with a non-empty path; every
        // other case uses the four Bounds corners.
        if (gradientPath != null && gradientPath.PointCount > 0 && GradientKind == BrushKind.FromCenter)
            pathFill = new ISolidFill(PathBuilder3.__nd6d824abba4afde81129c71d(gradientPath.PathPoints, true), default(PointF));
        else
            pathFill = new ISolidFill(PathBuilder3.__nd6d824abba4afde81129c71d(corners, true), default(PointF));

        // Corner kinds place the centre on a Bounds corner; all other kinds use the focus point
        // and the focus scales from RelativeOffset.
        switch (GradientKind) {
            case BrushKind.FromCorner1:
                pathFill.__neb1e33e8a81b697b75855af6(new PointF(Bounds.Left, Bounds.Top));
                break;
            case BrushKind.FromCorner2:
                pathFill.__neb1e33e8a81b697b75855af6(new PointF(Bounds.Right, Bounds.Top));
                break;
            case BrushKind.FromCorner3:
                pathFill.__neb1e33e8a81b697b75855af6(new PointF(Bounds.Left, Bounds.Bottom));
                break;
            case BrushKind.FromCorner4:
                pathFill.__neb1e33e8a81b697b75855af6(new PointF(Bounds.Right, Bounds.Bottom));
                break;
            default:
                pathFill.__neb1e33e8a81b697b75855af6(new PointF(focusX, focusY));
                pathFill.__n624b60c58c9d8bfb6ff1886c(focusScales);
                break;
        }

        if (blend != null) {
            ColorStop[] stops = new ColorStop[blend.Colors.Length];
            for (int i = 0; i < blend.Colors.Length; i++)
                stops[i] = new ColorStop(ArgbColorValue.__ne7f6c011776e8db7cd330b54(blend.Colors[i]), blend.Positions[i]);
            ((ColorBlendTarget)pathFill).__n624b60c58c9d8bfb6ff1886c(stops);
        }

        // Rotation about Center is added only after the centre and stops are set.
        if (Math.Abs(fillRotation) > 0.1) {
            float pivotX = Center.X;
            float pivotY = Center.Y;
            ((ITransformable)pathFill).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(pivotX, pivotY, MatrixOrder.Prepend);
            ((ITransformable)pathFill).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(fillRotation, MatrixOrder.Prepend);
            ((ITransformable)pathFill).__n0b918943df0962bc7a1824c0().__n2c624232cdd221771294dfbb(-pivotX, -pivotY, MatrixOrder.Prepend);
        }
        return pathFill;
    }

    public Brush CreateBrush() {
        // Uses 72 dpi, at which the pattern scale dpi/72 is exactly 1.
        return this.CreateBrushForDpi(72f);
    }

    public Brush CreateSolidBrush() {
        return new SolidBrush(FillColor);
    }

    /// <summary>
    /// Builds a GDI+ LinearGradientBrush or PathGradientBrush. Zero sizes of bounds are set to 1 in
    /// the field itself.
    /// </summary>
    public Brush CreateGradientBrush() {
        if (bounds.Width == 0f)
            bounds.Width = 1f;
        if (bounds.Height == 0f)
            bounds.Height = 1f;

        Color startColor = FillColor;
        Color endColor = SecondaryColor;
        // ComputeAngle adds 90 to GradientAngle and, when scaling is on, corrects the angle for
        // the bounds' aspect ratio.
        float angle = ComputeAngle();
        float offset = PositionOffset / 100f;
        if (FillKind == FillKind2.OneColor) {
            startColor = FillColor;
            int shade = Transparency;
            int red, green, blue;
            if (shade >= 10) {
                red = (255 - startColor.R) * (shade - 9) / 10 + startColor.R;
                green = (255 - startColor.G) * (shade - 9) / 10 + startColor.G;
                blue = (255 - startColor.B) * (shade - 9) / 10 + startColor.B;
            } else {
                red = startColor.R * shade / 9;
                green = startColor.G * shade / 9;
                blue = startColor.B * shade / 9;
            }
            endColor = Color.FromArgb(SecondaryColor.A, red, green, blue);
        }
        if (offset < 0f) {
            Color swap = startColor;
            startColor = endColor;
            endColor = swap;
        }

        ColorBlend blend = FillSource.tjf(this.BuildColorStops(true));
        if (GradientKind == BrushKind.Linear) {
            // The angle is interpreted relative to bounds, and a fill rotation is then prepended
            // around center.
            LinearGradientBrush linearBrush = new LinearGradientBrush(bounds, startColor, endColor, angle);
            if (Math.Abs(rotation) > 0.1) {
                float pivotX = center.X;
                float pivotY = center.Y;
                linearBrush.TranslateTransform(pivotX, pivotY, MatrixOrder.Prepend);
                linearBrush.RotateTransform(rotation, MatrixOrder.Prepend);
                linearBrush.TranslateTransform(-pivotX, -pivotY, MatrixOrder.Prepend);
            }
            // InterpolationColors overrides the two base colours. Without a blend, the offset's
            // magnitude sets where the sigma bell peaks, so offset -50 puts the peak at 0.5.
            if (blend != null)
                linearBrush.InterpolationColors = blend;
            else
                linearBrush.SetSigmaBellShape(Math.Abs(offset), 1f);
            return linearBrush;
        }

        PointF[] corners = new PointF[] {
            new PointF(bounds.Left, bounds.Top),
            new PointF(bounds.Right, bounds.Top),
            new PointF(bounds.Right, bounds.Bottom),
            new PointF(bounds.Left, bounds.Bottom)
        };
        float brushRotation = rotation;
        GraphicsPath gradientPath = path;
        RectangleF shapeBounds = relativeBounds.Transform(bounds);
        float focusX = relativeOffset.X + relativeOffset.Width / 2f;
        float focusY = relativeOffset.Y + relativeOffset.Height / 2f;
        float spanX = Math.Max(focusX - relativeBounds.Left, relativeBounds.Right - focusX) * 2f;
        float spanY = Math.Max(focusY - relativeBounds.Top, relativeBounds.Bottom - focusY) * 2f;
        float span = Math.Max(spanX, spanY);
        focusX = bounds.X + focusX * bounds.Width;
        focusY = bounds.Y + focusY * bounds.Height;
        switch (gradientShape) {
            case FillMode3.Rectangle:
                gradientPath = new GraphicsPath();
                gradientPath.AddRectangle(shapeBounds);
                break;
            case FillMode3.Radial:
                gradientPath = new GraphicsPath();
                float s = (float)Math.Sqrt(2d) * span;
                gradientPath.AddEllipse(focusX - shapeBounds.Width * s / 2f, focusY - shapeBounds.Height * s / 2f, shapeBounds.Width * s, shapeBounds.Height * s);
                if (blend != null) {
                    float factor = 1f / span;
                    float[] positions = blend.Positions;
                    for (int i = 1; i < positions.Length; i++)
                        positions[i] = 1f - (1f - positions[i]) * factor;
                    blend.Positions = positions;
                }
                break;
            case FillMode3.Path:
                brushRotation = 0f;
                break;
        }

        PointF focusScales = new PointF(relativeOffset.Width, relativeOffset.Height);
        PathGradientBrush brush;
        // The boundary is the shape path or the four corners, by the same rule as RenderGradient.
        if (gradientPath != null && gradientPath.PointCount > 0 && GradientKind == BrushKind.FromCenter)
            brush = new PathGradientBrush(gradientPath);
        else
            brush = new PathGradientBrush(corners);

        // A single surround colour paints the whole boundary with endColor, and the centre gets
        // startColor; InterpolationColors below replaces both when a blend exists.
        brush.SurroundColors = new Color[] { endColor };
        brush.CenterColor = startColor;

        switch (GradientKind) {
            case BrushKind.FromCorner1:
                brush.CenterPoint = new PointF(bounds.Left, bounds.Top);
                break;
            case BrushKind.FromCorner2:
                brush.CenterPoint = new PointF(bounds.Right, bounds.Top);
                break;
            case BrushKind.FromCorner3:
                brush.CenterPoint = new PointF(bounds.Left, bounds.Bottom);
                break;
            case BrushKind.FromCorner4:
                brush.CenterPoint = new PointF(bounds.Right, bounds.Bottom);
                break;
            default:
                // FocusScales size the region of solid centre colour; the default RelativeOffset
                // gives (0, 0), a single centre point.
                brush.CenterPoint = new PointF(focusX, focusY);
                brush.FocusScales = focusScales;
                break;
        }

        if (blend != null)
            brush.InterpolationColors = blend;
        else
            brush.SetSigmaBellShape(Math.Abs(offset), 1f);

        // Path shapes reach this point with brushRotation 0, so they are never rotated.
        if (Math.Abs(brushRotation) > 0.1) {
            float pivotX = center.X;
            float pivotY = center.Y;
            brush.TranslateTransform(pivotX, pivotY, MatrixOrder.Prepend);
            brush.RotateTransform(brushRotation, MatrixOrder.Prepend);
            brush.TranslateTransform(-pivotX, -pivotY, MatrixOrder.Prepend);
        }
        return brush;
    }

    /// <summary>
    /// GDI+ counterpart of RenderAtDpi. Zero bounds sizes become 1 in the field, and failures in
    /// the image branches are logged and replaced by a solid brush of FillColor.
    /// </summary>
    public Brush CreateBrushForDpi(float dpi) {
        if (this.bounds.Width == 0f)
            this.bounds.Width = 1f;
        if (this.bounds.Height == 0f)
            this.bounds.Height = 1f;

        switch (FillType) {
            case Spire.Presentation.Converter.Entity.FillType.Solid:
                return CreateSolidBrush();
            case Spire.Presentation.Converter.Entity.FillType.Gradient:
                return CreateGradientBrush();
            case Spire.Presentation.Converter.Entity.FillType.Pattern:
                try {
                    // CreatePatternBitmap recolours the pattern with FillColor and SecondaryColor.
                    // The brush is rotated about center and scaled by dpi/72, which is 1 at the
                    // default 72 dpi, and the bitmap is disposed after the brush is made.
                    Bitmap bmp = (Bitmap)CreatePatternBitmap();
                    TextureBrush tBrush = new TextureBrush(bmp);
                    if (Math.Abs(rotation) > 0.1) {
                        tBrush.TranslateTransform(center.X, center.Y, MatrixOrder.Prepend);
                        tBrush.RotateTransform(rotation, MatrixOrder.Prepend);
                        tBrush.TranslateTransform(-center.X, -center.Y, MatrixOrder.Prepend);
                    }
                    tBrush.ScaleTransform(dpi / 72f, dpi / 72f);
                    bmp.Dispose();
                    return tBrush;
                } catch (Exception exc) {
                    GraphicsUtils.LogException(exc);
                    return CreateSolidBrush();
                }
            case Spire.Presentation.Converter.Entity.FillType.Picture:
                try {
                    Image im = GetImage();
                    TextureBrush resultBrush_img;
                    // Metafiles are rasterised at the bounds size, and pictureBounds becomes that
                    // raster's pixel size, so the scale step below maps the raster onto bounds.
                    if (im is Metafile) {
                        Bitmap rendered = ImageInfoReader.tya(im, new SizeF(bounds.Width, bounds.Height), true);
                        pictureBounds = new RectangleF(0f, 0f, rendered.Width, rendered.Height);
                        resultBrush_img = new TextureBrush(rendered, System.Drawing.Drawing2D.WrapMode.Clamp, new Rectangle(0, 0, (int)pictureBounds.Width, (int)pictureBounds.Height));
                    } else {
                        resultBrush_img = new TextureBrush(im, System.Drawing.Drawing2D.WrapMode.Clamp, new Rectangle(0, 0, image.tlq(), image.tlr()));
                    }

                    if (Math.Abs(rotation) > 0.1) {
                        float pivotX = center.X;
                        float pivotY = center.Y;
                        resultBrush_img.TranslateTransform(pivotX, pivotY, MatrixOrder.Prepend);
                        resultBrush_img.RotateTransform(rotation, MatrixOrder.Prepend);
                        resultBrush_img.TranslateTransform(-pivotX, -pivotY, MatrixOrder.Prepend);
                    }

                    // Each step is prepended, so points are first moved from the pictureBounds
                    // corner to the origin, then scaled to bounds, then moved to the bounds
                    // corner, and finally rotated about center.
                    resultBrush_img.TranslateTransform(bounds.X, bounds.Y, MatrixOrder.Prepend);
                    resultBrush_img.ScaleTransform(bounds.Width / pictureBounds.Width, bounds.Height / pictureBounds.Height, MatrixOrder.Prepend);
                    resultBrush_img.TranslateTransform(-pictureBounds.X, -pictureBounds.Y, MatrixOrder.Prepend);
                    return resultBrush_img;
                } catch (Exception exc) {
                    GraphicsUtils.LogException(exc);
                    return CreateSolidBrush();
                }
            case Spire.Presentation.Converter.Entity.FillType.Texture:
                try {
                    Image picture = GetImage();
                    TextureBrush textureBrush = new TextureBrush(picture);
                    float x = bounds.X;
                    float y = bounds.Y;
                    float imgHR = picture.HorizontalResolution;
                    float imgVR = picture.VerticalResolution;
                    if (picture is Metafile)
                        imgHR = imgVR = 96f;
                    // Tile size and alignment follow the same formulas as the texture branch of
                    // RenderAtDpi.
                    float tileWidth = textureBrush.Image.Width * dpi / imgHR * scaleX;
                    float tileHeight = textureBrush.Image.Height * dpi / imgVR * scaleY;
                    switch (alignment) {
                        case RectAlignment.Top:
                            x = bounds.Left + (bounds.Width - tileWidth) / 2f;
                            break;
                        case RectAlignment.TopRight:
                            x = bounds.Right - tileWidth;
                            break;
                        case RectAlignment.Left:
                            y = bounds.Top + (bounds.Height - tileHeight) / 2f;
                            break;
                        case RectAlignment.Center:
                            x = bounds.Left + (bounds.Width - tileWidth) / 2f;
                            y = bounds.Top + (bounds.Height - tileHeight) / 2f;
                            break;
                        case RectAlignment.Right:
                            x = bounds.Right - tileWidth;
                            y = bounds.Top + (bounds.Height - tileHeight) / 2f;
                            break;
                        case RectAlignment.BottomLeft:
                            y = bounds.Bottom - tileHeight;
                            break;
                        case RectAlignment.Bottom:
                            x = bounds.Left + (bounds.Width - tileWidth) / 2f;
                            y = bounds.Bottom - tileHeight;
                            break;
                        case RectAlignment.BottomRight:
                            x = bounds.Right - tileWidth;
                            y = bounds.Bottom - tileHeight;
                            break;
                    }
                    textureBrush.WrapMode = wrapMode;
                    if (Math.Abs(rotation) > 0.1) {
                        textureBrush.TranslateTransform(center.X, center.Y, MatrixOrder.Prepend);
                        textureBrush.RotateTransform(rotation, MatrixOrder.Prepend);
                        textureBrush.TranslateTransform(-center.X, -center.Y, MatrixOrder.Prepend);
                    }
                    // ScaleTransform without an order argument also prepends. The tile is
                    // therefore scaled first, then moved to the aligned corner plus offsetX and
                    // offsetY, and then rotated about center.
                    textureBrush.TranslateTransform(x + offsetX, y + offsetY, MatrixOrder.Prepend);
                    textureBrush.ScaleTransform(dpi / imgHR * scaleX, dpi / imgVR * scaleY);
                    return textureBrush;
                } catch (Exception exc) {
                    GraphicsUtils.LogException(exc);
                    return CreateSolidBrush();
                }
            default:
                // Returns a clone of the stock transparent brush, so disposing the result leaves
                // the shared brush intact.
                return (Brush)Brushes.Transparent.Clone();
        }
    }

    /// <summary>
    /// Returns the stops rearranged by the offset, or null when the fill has no explicit stops.
    /// </summary>
    public SortedList BuildGradientStops() {
        return this.BuildColorStops(false);
    }

    /// <summary>
    /// Returns the stops rearranged according to PositionOffset. With useDefaultColors, a missing
    /// stop list is replaced by two stops built from FillColor and SecondaryColor.
    /// </summary>
    public SortedList BuildColorStops(bool useDefaultColors) {
        SortedList srtl = GradientStops;
        if (srtl == null) {
            if (!useDefaultColors)
                return null;
            Color startColor = FillColor;
            Color endColor = SecondaryColor;
            // Same one-colour shade rule as the gradient brush code.
            if (FillKind == FillKind2.OneColor) {
                int shade = Transparency;
                int red, green, blue;
                if (shade >= 10) {
                    red = (255 - startColor.R) * (shade - 9) / 10 + startColor.R;
                    green = (255 - startColor.G) * (shade - 9) / 10 + startColor.G;
                    blue = (255 - startColor.B) * (shade - 9) / 10 + startColor.B;
                } else {
                    red = startColor.R * shade / 9;
                    green = startColor.G * shade / 9;
                    blue = startColor.B * shade / 9;
                }
                endColor = Color.FromArgb(SecondaryColor.A, red, green, blue);
            }
            srtl = new SortedList(2);
            // Linear stops run from start to end. Path kinds list them reversed, because a path
            // gradient's position 0 is its outline and 1 its centre, so startColor lands at the
            // centre.
            if (GradientKind == BrushKind.Linear) {
                srtl[0f] = startColor;
                srtl[1f] = endColor;
            } else {
                srtl[0f] = endColor;
                srtl[1f] = startColor;
            }
        }

        SortedList coll = srtl;
        // pst is the offset as a fraction, flipped to 1 - fraction for the corner kinds and None;
        // a pst of exactly 1 leaves the stops as they are.
        float distance = PositionOffset / 100f;
        float pst = distance;
        if (GradientKind != BrushKind.Linear && GradientKind != BrushKind.FromCenter)
            pst = 1f - distance;
        if (pst == 1f)
            return coll;

        int clcr = srtl.Count;
        // A whole-number pst (0, -1, or 2 from a corner kind at offset -100) mirrors every
        // position, so key k becomes 1 - k. A linear fill with offset 0 therefore swaps its ends.
        if (pst % 1f == 0f) {
            coll = new SortedList(clcr);
            for (int n = 0; n < clcr; n++) {
                coll[1f - (float)srtl.GetKey(n)] = (Color)srtl.GetByIndex(n);
            }
            return coll;
        }

        // A fractional pst builds a two-sided ramp in which every stop appears twice. For a
        // positive split s the keys are k * s and s + (1 - k)(1 - s); for {0: A, 1: B} and s = 0.5
        // the result is {0: A, 0.5: B, 1: A}. Indexer assignment lets colliding keys overwrite
        // each other instead of throwing.
        coll = new SortedList(clcr * 2);
        float split = pst % 1f;
        if (split > 0f) {
            for (int z = 0; z < clcr; z++) {
                coll[(float)srtl.GetKey(z) * split] = (Color)srtl.GetByIndex(z);
                coll[split + (1f - (float)srtl.GetKey(z)) * (1f - split)] = (Color)srtl.GetByIndex(z);
            }
        } else {
            // A negative remainder is moved into 0..1, and the ramp runs the other way. For
            // example, -0.25 becomes 0.75, and {0: A, 1: B} gives {0: B, 0.75: A, 1: B}.
            split = 1f + split;
            for (int z = 0; z < clcr; z++) {
                coll[(1f - (float)srtl.GetKey(z)) * split] = (Color)srtl.GetByIndex(z);
                coll[split + (float)srtl.GetKey(z) * (1f - split)] = (Color)srtl.GetByIndex(z);
            }
        }
        return coll;
    }
    #endregion

    /// <summary>
    /// Calling this for anything but a Pattern fill throws InvalidOperationException.
    /// </summary>
    public Image CreatePatternBitmap() {
        if (FillType != Spire.Presentation.Converter.Entity.FillType.Pattern)
            throw new InvalidOperationException(AnimationEffectCollection.b("", 17) + FillType.ToString() + AnimationEffectCollection.b("", 17));

        Bitmap bitmap;
        try {
            // A loaded pattern image is cloned and recoloured in its top-left 8 by 8 pixels: black
            // becomes SecondaryColor, and every other colour becomes FillColor. Any failure, such
            // as a non-bitmap image or one smaller than 8 by 8, is logged and leads to the
            // generated pattern below.
            bitmap = (Bitmap)GetImage();
            if (bitmap != null) {
                bitmap = (Bitmap)bitmap.Clone();
                Color backColor = SecondaryColor;
                Color foreColor = FillColor;
                for (int i = 0; i < 8; i++) {
                    for (int j = 0; j < 8; j++) {
                        Color pixel = bitmap.GetPixel(i, j);
                        if (pixel.ToArgb() == Color.Black.ToArgb())
                            bitmap.SetPixel(i, j, backColor);
                        else
                            bitmap.SetPixel(i, j, foreColor);
                    }
                }
            }
        } catch (Exception exc) {
            GraphicsUtils.LogException(exc);
            bitmap = null;
        }

        // With no usable image, the bitmap is generated from patternFill and the two colours by
        // PatternFillFormat.abpt.
        if (bitmap == null)
            bitmap = PatternFillFormat.abpt(false, patternFill, SecondaryColor, FillColor);
        return bitmap;
    }

    /// <summary>
    /// Only valid for Texture, Picture and Pattern fill types, so fillType must be set first. The
    /// image part is looked up by the source's tju() index, which is also kept as resourceIndex.
    /// </summary>
    private void LoadImagePart(FillSource source) {
        if (FillType != Spire.Presentation.Converter.Entity.FillType.Texture
            && FillType != Spire.Presentation.Converter.Entity.FillType.Picture
            && FillType != Spire.Presentation.Converter.Entity.FillType.Pattern)
            throw new InvalidOperationException(string.Concat(AnimationEffectCollection.b("", 19), FillType.ToString(), AnimationEffectCollection.b("", 19)));

        imagePart = source.tja().bss().uxk().ibh(source.tju());
        resourceIndex = source.tju();
    }

    public ImagePart2 ImageInfo() {
        return imagePart;
    }

    /// <summary>
    /// Builds the image on first use from the part's thumbnail and caches it, and pictureBounds
    /// takes the thumbnail's pixel size. Returns null when neither an image nor an image part
    /// exists.
    /// </summary>
    public BitmapImage ResolveImage() {
        if (image == null) {
            if (imagePart == null)
                return null;
            Image thumbnail = imagePart.Thumbnail;
            image = new BitmapImage(thumbnail, AnimationEffectCollection.b("", 14) + imagePart.CountEntries());
            pictureBounds = new RectangleF(0f, 0f, thumbnail.Width, thumbnail.Height);
        }
        return image;
    }

    /// <summary>
    /// Returns null when neither an image nor an image part exists.
    /// </summary>
    public Image GetImage() {
        BitmapImage resolved = ResolveImage();
        if (resolved == null)
            return null;
        return resolved.tlp();
    }

    /// <summary>
    /// Replaces the image and its name. resourceIndex is untouched, so a stored index still takes
    /// precedence in ResourceHash and ResourceName.
    /// </summary>
    public void SetImageResource(BitmapImage bitmapImage) {
        image = bitmapImage;
        resourceName = bitmapImage.tlu();
    }

    public byte[] GetImageBytes() {
        BitmapImage resolved = ResolveImage();
        if (resolved == null)
            return null;
        return resolved.tlm();
    }

    /// <summary>
    /// The image part's size takes precedence over the resolved image's pixel size.
    /// </summary>
    public SizeF GetImageSize() {
        ImagePart2 part = ImageInfo();
        if (part != null)
            return new SizeF(part.Width, part.Height);
        Image picture = GetImage();
        return new SizeF(picture.Width, picture.Height);
    }

    /// <summary>
    /// Adds 90 to GradientAngle. With scaling on, the direction is stretched by the bounds: 45 + 90
    /// = 135 on 200 by 100 bounds gives atan2(sin 135 * 200, cos 135 * 100), about 116.6. Square
    /// bounds leave the angle unchanged, and a negative result gets 360 added once.
    /// </summary>
    public float ComputeAngle() {
        float angle = GradientAngle + 90f;
        if (!scaleGradientAngle)
            return angle;

        double cosVal = Math.Cos(angle / 180f * Math.PI);
        double sinVal = Math.Sin(angle / 180f * Math.PI);
        cosVal *= bounds.Height;
        sinVal *= bounds.Width;
        angle = (float)(Math.Atan2(sinVal, cosVal) * 180d / Math.PI);
        if (angle < 0f)
            angle += 360f;
        return angle;
    }

    /// <summary>
    /// The item array passed to the item constructor, stored as is; the other constructors leave it
    /// null.
    /// </summary>
    public CellFillFormat[] FillItems {
        get { return fillItems; }
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    public object Clone() {
        // Shallow copy: value fields are duplicated and reference fields are shared.
        return this.MemberwiseClone();
    }
}
