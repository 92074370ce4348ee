/*
 * Holds the shared rendering, style-resolution and ODP import/export logic for geometric shapes on
 * a slide. Most operations first collect the shape's prototypes with GetPrototypes and then stack
 * layers in a fixed order: each prototype's theme style and its own format, then this shape's
 * theme style and its own format. Draw resolves the frame and geometry and builds the shape
 * elements. It then paints an optional overlay or outer shadow, the fills through DrawOutline and
 * GetFillParam, and the strokes through DrawElements and BuildElementGroup. The
 * Create*PropertiesImpl methods merge the same layers into effective line, fill, effect and 3D
 * properties. The ODP methods reuse that layering to write and read fill and line styles.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.Converter.Entity;

namespace Spire.Presentation
{
    /// <summary>
    /// Represents a shape node in the presentation slide.
    /// </summary>
    public abstract class ShapeNode : Shape
    {
        #region Fields

        /// <summary>
        /// Size of the per-draw fill cache arrays, so every fill source whose byte value is at most
        /// OwnFill can index a slot directly.
        /// </summary>
        protected const int ShapeElementFillSourceNumber = (byte)ShapeElementFillSource.OwnFill + 1;
        /// <summary>
        /// Style reference that supplies the theme indices and colors read by the GetTheme*Style
        /// methods; when null, those methods return null.
        /// </summary>
        internal ShapeStyle styleRef;
        /// <summary>
        /// Geometry for this shape. Draw, GetElementsForBounds and ShapeType all read it without a
        /// null check, so it must be assigned before any of them is used.
        /// </summary>
        internal GeometryXmlWriter geometryData;
        private Spire.Presentation.Collections.ShapeAdjustCollection adjustments;
        #endregion Fields
        #region Constructors

        /// <summary>
        /// Leaves the fill, line, 3D, effect and adjustment members unset, unlike the other
        /// constructors.
        /// </summary>
        internal ShapeNode()
        {

        }

        /// <summary>
        /// Each format object is created with this shape as its owner, so edits made through them
        /// apply to this node.
        /// </summary>
        internal ShapeNode(ActiveSlide parent)
            : base(parent)
        {
            fillFormat = new Spire.Presentation.Drawing.FillFormat(this);
            line = new TextLineFormat(this);
            shapeFormat = new FormatThreeD(this);
            effectDag = new EffectDag(this);
            adjustments = new Spire.Presentation.Collections.ShapeAdjustCollection(this);
        }

        /// <summary>
        /// Same member setup as the slide-only constructor, after the base class has bound the
        /// shape to an existing element node.
        /// </summary>
        internal ShapeNode(ActiveSlide parent, ElementNode node)
            : base(parent, node)
        {
            fillFormat = new Spire.Presentation.Drawing.FillFormat(this);
            line = new TextLineFormat(this);
            shapeFormat = new FormatThreeD(this);
            effectDag = new EffectDag(this);
            adjustments = new Spire.Presentation.Collections.ShapeAdjustCollection(this);
        }

        /// <summary>
        /// Same member setup, after the base class has been initialized from a shape collection, a
        /// resolver cast of the leaf node, and the slide's resource context.
        /// </summary>
        internal ShapeNode(ShapeCollection collection, LeafNode node, ActiveSlide.ResourceContext context)
            : base(collection, (ResolverBase)node, context)
        {
            fillFormat = new Spire.Presentation.Drawing.FillFormat(this);
            line = new TextLineFormat(this);
            shapeFormat = new FormatThreeD(this);
            effectDag = new EffectDag(this);
            adjustments = new Spire.Presentation.Collections.ShapeAdjustCollection(this);
        }

        #endregion Constructors

        #region Properties

        /**
         * <summary>
         * Represents a geometric shape.
         * </summary>
         **/
        internal GeometryXmlWriter Geometry
        {
            get { return geometryData; }
        }

        public ShapeStyle ShapeStyle
        {
            get { return styleRef; }
        }

        /// <summary>
        /// Reads and writes the preset type stored in geometryData, so the value is shared with
        /// anything else that holds the same geometry.
        /// </summary>
        public virtual ShapeType ShapeType
        {
            get { return geometryData.PresetType; }
            set { geometryData.PresetType = value; }
        }

        public Spire.Presentation.Collections.ShapeAdjustCollection Adjustments
        {
            get { return adjustments; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds a lookup keyed by each given shape type and mapping to itself, used as a set.
        /// Hashtable.Add throws if the same type appears twice in the arguments.
        /// </summary>
        static internal System.Collections.IDictionary CreateShapeTypeTable(params ShapeType[] shapeTypes)
        {
            Hashtable table = new Hashtable(shapeTypes.Length);

            for (int i = 0; i < shapeTypes.Length; ++i)
                table.Add(shapeTypes[i], shapeTypes[i]);

            return table;
        }

        /// <summary>
        /// The style element is cleared first, so the saved ODP style contains only what the fill
        /// and line writers emit now. Fill is written before lines.
        /// </summary>
        internal virtual void OdpPrepareForSaving(DocumentElement style, ListContext odpPackage, XmlElementBase shape)
        {
            style.ClearElement();
            Shape[] protos = GetPrototypes();

            FillFormatToOdp(style, odpPackage, protos);
            SaveLinesToOdp(style, odpPackage, protos);
        }

        #region OdpSupport

        /// <summary>
        /// When exceptAllow is true, the result holds every ShapeType value except the listed ones.
        /// When it is false, the result holds exactly the listed ones. For example, passing true
        /// with Line gives all types but Line.
        /// </summary>
        internal static System.Collections.IDictionary CreateShapeTypeTableFiltered(bool exceptAllow, params ShapeType[] shapeTypes)
        {
            System.Collections.IDictionary table;

            // Only the exclusion case falls through to the removal loop below; the inclusion case
            // returns its table immediately.
            if (exceptAllow)
                table = CreateShapeTypeTable(Enum.GetValues(typeof(ShapeType)) as ShapeType[]);
            else
                return CreateShapeTypeTable(shapeTypes);

            for (int i = 0; i < shapeTypes.Length; ++i)
                table.Remove(shapeTypes[i]);

            return table;
        }

        /// <summary>
        /// A null style leaves the shape's fill and line untouched. Fill is read from the style's
        /// border properties.
        /// </summary>
        internal virtual void LoadFromOdp(DocumentElement style, DocumentElement textStyle, ListContext package, XmlElementBase shape)
        {
            if (style == null)
                return;

            Fill.LoadFillFormat(style.GetBorder().GetProperties(), package);

            // A parent style's line properties are loaded first, as inherited defaults.
            if (style.GetParent() != null)
            {
                Line.LoadLineProperty(style.GetParent(), package);
            }

            // The shape's own style is loaded last, after the parent style has been applied.
            Line.LoadLineProperty(style, package);
        }

        /// <summary>
        /// Gathers line layers from lowest to highest priority and hands them to the ODP line
        /// writer in that order.
        /// </summary>
        internal void SaveLinesToOdp(DocumentElement style, ListContext odpPackage, Shape[] protos)
        {
            // Two slots per prototype (theme style and own line) plus two for this shape. Slots
            // stay null when a prototype is not a ShapeNode, because elementCount does not advance
            // for it.
            BorderLine[] shapeElemList = new BorderLine[protos.Length * 2 + 2];
            int elementCount = 0;
            ActiveSlide slide = Parent;
            ShapeNode protoype;

            int cnt = 0;
            while (cnt < protos.Length)
            {
                protoype = protos[cnt] as ShapeNode;
                // Only ShapeNode prototypes can carry a theme line style; every prototype still
                // contributes its own Line.
                if (protoype != null)
                    shapeElemList[elementCount++] = protoype.GetThemeLineStyle(slide);

                shapeElemList[elementCount++] = protos[cnt].Line;
                ++cnt;
            }

            // This shape's theme line and then its own line are appended last, so they sit above
            // all prototype layers.
            shapeElemList[elementCount++] = GetThemeLineStyle(slide);
            shapeElemList[elementCount++] = line;

            // Receives the stacked layers for this slide and writes the result into the style
            // element.
            OdpLineWriter exporter = new OdpLineWriter(shapeElemList);
            exporter.Write(style, odpPackage);
        }

        /// <summary>
        /// Mirrors SaveLinesToOdp for fills, stacking each prototype's theme fill and own fill,
        /// then this shape's, in forward prototype order.
        /// </summary>
        internal virtual void FillFormatToOdp(DocumentElement style, ListContext odpPackage, Shape[] protos)
        {
            ShapeNode protoype;
            // Sized for at most two entries per prototype plus two; unused trailing slots remain
            // null.
            FillBinding[] shapeElemList = new FillBinding[protos.Length * 2 + 2];

            int elementCount = 0, cnt = 0;
            while (cnt < protos.Length)
            {
                protoype = protos[cnt] as ShapeNode;
                if (protoype != null)
                    shapeElemList[elementCount++] = protoype.GetThemeFillStyle(Parent);

                shapeElemList[elementCount++] = protos[cnt].Fill;
                ++cnt;
            }

            // This shape's theme fill and then its own Fill are placed after the prototype layers.
            shapeElemList[elementCount++] = GetThemeFillStyle(Parent);
            shapeElemList[elementCount++] = Fill;

            OdpFillWriter exporter = new OdpFillWriter(shapeElemList);
            // The merged fill is written into the style's border properties using the primary
            // color adjuster.
            exporter.FillFormatWrite(style.GetBorder().GetProperties(), Slide, odpPackage, ColorFormat.ColorAdjuster.Primary);
        }
        #endregion OdpSupport

        #endregion Methods

        #region Painting

        /// <summary>
        /// Rendering order: optional hyperlink node, frame and geometry resolution, then a fill
        /// overlay or outer shadow, then the regular fill, then strokes on top.
        /// </summary>
        internal override void Draw(RenderContext2 canvas, RenderContext4 rc)
        {
            // Hidden shapes produce no output, not even the hyperlink node.
            if (IsHidden) return;

            // When a click action exists, everything drawn below is wrapped in a canvas node for
            // it, closed at the end of the method.
            if (Click != null)
                canvas.BeginNode(Click);

            // The prototypes feed the frame calculation here and the style layering in every
            // drawing helper.
            Shape[] protos = GetPrototypes();

            Spire.Presentation.Drawing.GraphicFrame frame = FromRectangle(protos);

            float x = frame.Left, y = frame.Top, width = frame.Width, height = frame.Height;

            // Any NaN coordinate or size stops drawing immediately, before a transform is set or
            // any element is built.
            if (float.IsNaN(x)) return;
            if (float.IsNaN(y)) return;
            if (float.IsNaN(width)) return;
            if (float.IsNaN(height)) return;

            // The transform built from the frame is applied before any path is drawn, so all later
            // paths use the shape's coordinate space.
            canvas.SetTransform(Shape.CreateTransform(frame));

            ShapeNode protoype;

            GeometryXmlWriter geometry = this.geometryData;

            // With no preset geometry of its own, the shape borrows the geometry of the first
            // ShapeNode prototype that has one. If none has one, its own geometry is kept.
            if (geometry.PresetType == ShapeType.None)
            {
                int cnt = 0;
                while (cnt < protos.Length)
                {
                    protoype = protos[cnt] as ShapeNode;
                    if (protoype != null)
                    {
                        if (protoype.geometryData.PresetType != ShapeType.None)
                        {
                            geometry = protoype.geometryData;
                            break;
                        }
                    }

                    ++cnt;
                }
            }

            // Element paths are built at the frame's position and size. Each element carries its
            // own fill and stroke sources, which the helpers below consult.
            ShapeElement[] shapeElemList = geometry.BuildShapeElements(this, x, y, width, height);

            // A fill overlay takes priority over the outer shadow; only one of the two is painted
            // before the regular fill.
            if (EffectDag.FillOverlayEffect != null && EffectDag.FillOverlayEffect.FillFormat != null)
            {
                DrawOutline(canvas, rc, shapeElemList, frame, EffectDag.FillOverlayEffect.FillFormat, protos);
            }
            else if (EffectDag.OuterShadowEffect != null
                && EffectDag.OuterShadowEffect.ScaleX == EffectDag.OuterShadowEffect.ScaleY)
            {
                // Outer shadows are drawn here only when the horizontal and vertical shadow scales
                // are equal.
                OuterShadowEffect shadow = EffectDag.OuterShadowEffect;
                float distance = (float)shadow.Distance;
                float blurRadius = (float)shadow.BlurRadius;
                // Direction is in degrees and converted to radians. For example, a distance of 10
                // with a direction of 90 gives offsetX ≈ 0 and offsetY = 10.
                double direction = shadow.Direction * Math.PI / 180d;
                float offsetX = distance * (float)Math.Cos(direction);
                float offsetY = distance * (float)Math.Sin(direction);
                // The blur bitmap's origin is moved up and left by half the blur radius, so the
                // blur has room on every side of the frame.
                float shadowLeft = frame.Left - blurRadius / 2f;
                float shadowTop = frame.Top - blurRadius / 2f;

                // A blurred bitmap shadow is used when the blur radius is at least 3 and the shape
                // has a fill. Otherwise the shadow is an offset copy of the fill.
                if (blurRadius >= 3f && Fill.FillType != FillFormatType.None)
                {
                    // The blurred bitmap is skipped for SVG output and for shapes without
                    // elements, so those cases get no shadow at all on this branch.
                    if (shapeElemList.Length > 0 && !(canvas is PresentationSvgWriter))
                    {
                        // For example, a 100×50 frame with a blur radius of 10 gives a 110×60
                        // bitmap, truncated to whole pixels.
                        int bitmapWidth = (int)(frame.Width + blurRadius);
                        int bitmapHeight = (int)(frame.Height + blurRadius);
                        Bitmap bitmap = new Bitmap(bitmapWidth, bitmapHeight);
                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        using (SolidBrush brush = new SolidBrush(shadow.ColorFormat.Color))
                        {
                            // Translating by the negative shadow origin maps the first element's
                            // path into bitmap coordinates. Only element 0 is filled, in the
                            // shadow color.
                            graphics.TranslateTransform(-shadowLeft, -shadowTop);
                            graphics.FillPath(brush, shapeElemList[0].Path);
                        }
                        // The blur size is the radius truncated to an integer.
                        BlurFilter filter = new BlurFilter((int)blurRadius);
                        bitmap = filter.Apply(bitmap);
                        // The blurred image is placed at the frame origin minus 0.4 of the blur
                        // radius, plus the direction offset, truncated to integers.
                        canvas.DrawImage(bitmap, (int)(frame.Left - blurRadius * 0.4f + offsetX), (int)(frame.Top - blurRadius * 0.4f + offsetY));
                    }
                }
                else
                {
                    // The shape's fill is copied so the shadow can change its type and color
                    // without touching the real Fill.
                    Spire.Presentation.Drawing.FillFormat fill = new Spire.Presentation.Drawing.FillFormat(Slide);
                    fill.CopyFrom(Fill);

                    // Gradients become solid, so the whole shadow takes the single shadow color
                    // set on the next line.
                    if (fill.FillType == FillFormatType.Gradient)
                        fill.FillType = FillFormatType.Solid;

                    fill.solidColor = shadow.ColorFormat;
                    // The translation is undone right after drawing, so the regular fill below is
                    // not shifted.
                    canvas.Translate(offsetX, offsetY);
                    DrawOutline(canvas, rc, shapeElemList, frame, fill, protos);
                    canvas.Translate(-offsetX, -offsetY);
                }
            }

            // The regular fill is always painted, after any overlay or shadow, so it lies on top
            // of them.
            DrawOutline(canvas, rc, shapeElemList, frame, Fill, protos);
            DrawElements(canvas, rc, shapeElemList, frame, protos);

            // Closes the node opened for the click action. This is reached only if drawing was not
            // stopped early.
            if (Click != null)
                canvas.EndNode();
        }

        /// <summary>
        /// Sends each filled element, and then each stroked element, to the reflection effect, when
        /// one is set. The fill parameters are built against the first element's path.
        /// </summary>
        internal void DrawReflection(RenderContext2 canvas, RenderContext4 rc, ShapeElement[] shapeElemList, Spire.Presentation.Drawing.GraphicFrame frame, FillBinding fill, Shape[] protos)
        {
            // A fresh cache for each call, so fill parameters are shared between elements only
            // within this call.
            CellBody[] fillCache = new CellBody[ShapeElementFillSourceNumber];

            for (int i = 0; i < shapeElemList.Length; i++)
            {
                if (shapeElemList[i].FillSource == ShapeElementFillSource.NoFill)
                    continue;

                // The cached fill parameter is cloned before the effect uses it, so the effect
                // cannot alter the shared cache entry. This line throws if GetFillParam returns
                // null for a fill source.
                CellBody fillParam = (CellBody)GetFillParam(canvas, frame, shapeElemList[0].Path, fillCache, shapeElemList[i].FillSource, shapeElemList[i].FillStyle, fill, protos, rc).Clone();
                // The path is cloned so the effect can transform it without changing the element's
                // own path.
                GraphicsPath fillPath = (GraphicsPath)shapeElemList[i].Path.Clone();

                if (EffectDag.ReflectionEffect != null)
                {
                    ReflectionEffect reflection = EffectDag.ReflectionEffect;
                    reflection.Draw(canvas, fillPath, fillParam, null, frame.Rectangle);
                }
            }

            // The stroke pass needs element 0's path to build the pen, so it is skipped when there
            // are no elements.
            if (shapeElemList.Length == 0)
                return;

            // The pen is built from the merged line layers and cloned into plainPen without start
            // and end arrows. Elements flagged SuppressArrows are stroked with plainPen.
            BrushStyle pen = BuildElementGroup(frame, canvas.GetCamera(), shapeElemList[0].Path, protos, rc);
            BrushStyle plainPen;

            if (pen.GetStartStyle() != DashStyle2.None || pen.GetEndStyle() != DashStyle2.None)
            {
                plainPen = new BrushStyle(pen);
                plainPen.SetStartStyle(DashStyle2.None);
                plainPen.SetEndStyle(DashStyle2.None);
            }
            else
                plainPen = pen;

            for (int i = 0; i < shapeElemList.Length; i++)
            {
                if (shapeElemList[i].StrokeSource == ShapeElementStrokeSource.NoStroke)
                    continue;

                if (EffectDag.ReflectionEffect == null)
                    continue;

                GraphicsPath strokePath = (GraphicsPath)shapeElemList[i].Path.Clone();
                ReflectionEffect reflection = EffectDag.ReflectionEffect;
                reflection.Draw(canvas, strokePath, null, shapeElemList[i].SuppressArrows ? plainPen : pen, frame.Rectangle);
            }
        }

        /// <summary>
        /// Like DrawReflection, but feeds each filled element and then each stroked element to the
        /// outer shadow and the glow effects. Each effect gets its own cloned path.
        /// </summary>
        internal void DrawShadowAndGlow(RenderContext2 canvas, RenderContext4 rc, ShapeElement[] shapeElemList, Spire.Presentation.Drawing.GraphicFrame frame, FillBinding fill, Shape[] protos)
        {
            CellBody[] fillCache = new CellBody[ShapeElementFillSourceNumber];

            for (int i = 0; i < shapeElemList.Length; i++)
            {
                if (shapeElemList[i].FillSource == ShapeElementFillSource.NoFill)
                    continue;

                // Cloned for the same reason as in DrawReflection. The fill path is cloned once
                // and shared by the shadow and the glow in this iteration.
                CellBody fillParam = (CellBody)GetFillParam(canvas, frame, shapeElemList[0].Path, fillCache, shapeElemList[i].FillSource, shapeElemList[i].FillStyle, fill, protos, rc).Clone();
                GraphicsPath fillPath = (GraphicsPath)shapeElemList[i].Path.Clone();

                if (EffectDag.OuterShadowEffect != null)
                {
                    OuterShadowEffect shadow = EffectDag.OuterShadowEffect;
                    shadow.Draw(canvas, fillPath, fillParam, null, Frame.Rectangle);
                }

                if (EffectDag.GlowEffect != null)
                {
                    GlowEffect glow = EffectDag.GlowEffect;
                    // The glow is given this shape's slide as its parent before drawing.
                    glow.Parent = Parent;
                    glow.Draw(canvas, fillPath, fillParam, null, Frame.Rectangle);
                }
            }

            if (shapeElemList.Length == 0)
                return;

            // Arrowless pen handling matches DrawReflection and DrawElements.
            BrushStyle pen = BuildElementGroup(frame, canvas.GetCamera(), shapeElemList[0].Path, protos, rc);
            BrushStyle plainPen;

            if (pen.GetStartStyle() != DashStyle2.None || pen.GetEndStyle() != DashStyle2.None)
            {
                plainPen = new BrushStyle(pen);
                plainPen.SetStartStyle(DashStyle2.None);
                plainPen.SetEndStyle(DashStyle2.None);
            }
            else
                plainPen = pen;

            // Strokes are sent to both effects with separate path clones, so one effect's
            // transform cannot affect the other's.
            for (int i = 0; i < shapeElemList.Length; i++)
            {
                if (shapeElemList[i].StrokeSource == ShapeElementStrokeSource.NoStroke)
                    continue;

                if (EffectDag.OuterShadowEffect != null)
                {
                    GraphicsPath shadowPath = (GraphicsPath)shapeElemList[i].Path.Clone();
                    OuterShadowEffect shadow = EffectDag.OuterShadowEffect;
                    shadow.Draw(canvas, shadowPath, null, shapeElemList[i].SuppressArrows ? plainPen : pen, frame.Rectangle);
                }

                if (EffectDag.GlowEffect != null)
                {
                    GraphicsPath glowPath = (GraphicsPath)shapeElemList[i].Path.Clone();
                    GlowEffect glow = EffectDag.GlowEffect;
                    glow.Draw(canvas, glowPath, null, shapeElemList[i].SuppressArrows ? plainPen : pen, frame.Rectangle);
                }
            }
        }

        /// <summary>
        /// Paints the fill of every element that has a fill source. The fill parameters are cached
        /// per call through fillCache, keyed by fill source.
        /// </summary>
        internal void DrawOutline(RenderContext2 canvas, RenderContext4 rc, ShapeElement[] shapeElemList, Spire.Presentation.Drawing.GraphicFrame frame, FillBinding fill, Shape[] protos)
        {
            CellBody[] fillCache = new CellBody[ShapeElementFillSourceNumber];

            for (int i = 0; i < shapeElemList.Length; i++)
            {
                if (shapeElemList[i].FillSource == ShapeElementFillSource.NoFill)
                    continue;

                // A positive 3D contour width adds a contour pen around each filled element,
                // unless the shape is a text-only TextShape2, which gets fill only.
                if (shapeFormat.ShapeThreeD.ContourWidth > 0)
                {
                    if (this is TextShape2 && ((TextShape2)this).IsTextOnly())
                    {
                        canvas.DrawPath(shapeElemList[i].Path, null, GetFillParam(canvas, frame, shapeElemList[i].Path, fillCache, shapeElemList[i].FillSource, shapeElemList[i].FillStyle, fill, protos, rc));
                        continue;
                    }

                    // The pen width is one eighth of the contour width; for example, a width of 16
                    // gives a 2-unit pen. It is black unless a contour color is set.
                    float contourWidth = (float)shapeFormat.ShapeThreeD.ContourWidth;
                    BrushStyle pen = new BrushStyle(Color.Black, contourWidth / 8f);

                    if (shapeFormat.ShapeThreeD.ContourColor.ColorType != Spire.Presentation.Drawing.ColorType.None)
                        pen = new BrushStyle(shapeFormat.ShapeThreeD.ContourColor.Color, contourWidth / 8f);

                    canvas.DrawPath(shapeElemList[i].Path, pen, GetFillParam(canvas, frame, shapeElemList[i].Path, fillCache, shapeElemList[i].FillSource, shapeElemList[i].FillStyle, fill, protos, rc));
                }
                else
                {
                    // When the presentation uses simplified fill, picture and connector shapes get
                    // no fill from this method.
                    if (shapeElemList[i].ParentShape.Parent.Parent.UseSimplifiedFill)
                    {
                        if (shapeElemList[i].ParentShape is PictureShape3)
                            continue;

                        if (shapeElemList[i].ParentShape is ConnectorShape2)
                            continue;
                    }

                    canvas.DrawPath(shapeElemList[i].Path, null, GetFillParam(canvas, frame, shapeElemList[i].Path, fillCache, shapeElemList[i].FillSource, shapeElemList[i].FillStyle, fill, protos, rc));
                }
            }
        }

        /// <summary>
        /// Strokes every element whose stroke source is not NoStroke, with no fill. It returns
        /// early when there are no elements.
        /// </summary>
        internal void DrawElements(RenderContext2 canvas, RenderContext4 rc, ShapeElement[] shapeElemList, Spire.Presentation.Drawing.GraphicFrame frame, Shape[] protos)
        {
            if (shapeElemList.Length == 0)
                return;

            // One pen, built from the line layers and element 0's path, is shared by every
            // element.
            BrushStyle pen = BuildElementGroup(frame, canvas.GetCamera(), shapeElemList[0].Path, protos, rc);
            BrushStyle plainPen;

            // An arrowless copy is made only when the pen has a start or end style. Otherwise both
            // variables refer to the same pen.
            if (pen.GetStartStyle() != DashStyle2.None || pen.GetEndStyle() != DashStyle2.None)
            {
                plainPen = new BrushStyle(pen);
                plainPen.SetStartStyle(DashStyle2.None);
                plainPen.SetEndStyle(DashStyle2.None);
            }
            else
                plainPen = pen;

            for (int i = 0; i < shapeElemList.Length; i++)
            {
                if (shapeElemList[i].StrokeSource == ShapeElementStrokeSource.NoStroke)
                    continue;

                canvas.DrawPath(shapeElemList[i].Path, shapeElemList[i].SuppressArrows ? plainPen : pen, null);
            }
        }

        /// <summary>
        /// Builds the stroke pen by stacking each prototype's theme line (for ShapeNode prototypes)
        /// and own line, then this shape's theme line and own line. The slide comes from the render
        /// context.
        /// </summary>
        internal BrushStyle BuildElementGroup(Spire.Presentation.Drawing.GraphicFrame frame, Camera camera, GraphicsPath path, Shape[] protos, RenderContext4 rc)
        {
            // At most two entries per prototype plus two; entries left unfilled stay null.
            BorderLine[] lines = new BorderLine[protos.Length * 2 + 2];
            int elementCount = 0;
            ShapeNode protoype;

            int cnt = 0;
            while (cnt < protos.Length)
            {
                protoype = protos[cnt] as ShapeNode;
                if (protoype != null)
                    lines[elementCount++] = protoype.GetThemeLineStyle(rc.GetSlide());

                lines[elementCount++] = protos[cnt].Line;
                ++cnt;
            }

            // Topmost layers: this shape's theme line, then the line format it owns directly.
            lines[elementCount++] = GetThemeLineStyle(rc.GetSlide());
            lines[elementCount++] = line;

            // The pen is built from the frame, camera, path and slide context together with the
            // stacked line layers.
            return new BrushStyle(new BorderContext(frame, camera, path, rc.GetSlide(), rc), lines);
        }

        /// <summary>
        /// Returns the brush parameters for one fill source and stores them in fpCache, so repeated
        /// sources in one draw call reuse the result. OwnFill and NoFill are never stored.
        /// </summary>
        internal virtual CellBody GetFillParam(RenderContext2 canvas, Spire.Presentation.Drawing.GraphicFrame frame, GraphicsPath path, CellBody[] fpCache, ShapeElementFillSource fillSource, FillStyleSource fill, FillBinding shapeFill, Shape[] protos, RenderContext4 rc)
        {
            // A cached entry is returned at once. A cached null is not distinguishable from an
            // empty slot, so a null result is recomputed.
            CellBody cacheOwnFill = fpCache[(byte)fillSource];

            if (cacheOwnFill != null)
                return cacheOwnFill;

            ActiveSlide application = rc.GetSlide();

            switch (fillSource)
            {
                // NoFill yields no brush; callers skip such elements before asking.
                case ShapeElementFillSource.NoFill:
                    {
                        return null;
                    }
                // Fill derived from the shape's style layers. Unlike the line order, prototypes
                // are walked from the last to the first, then this shape's theme fill and the
                // shapeFill argument are appended.
                case ShapeElementFillSource.Shape:
                    {
                        // Up to two entries per prototype plus two; entries after the last written
                        // index remain null.
                        FillBinding[] input = new FillBinding[protos.Length * 2 + 2];
                        int index = 0;
                        ShapeNode protoype;

                        // Reversed iteration puts the first prototype's layers nearest the shape's
                        // own layers.
                        for (int row = protos.Length - 1; row >= 0; --row)
                        {
                            protoype = protos[row] as ShapeNode;
                            if (protoype != null)
                                input[index++] = protoype.GetThemeFillStyle(application);

                            input[index++] = protos[row].Fill;
                        }

                        input[index++] = GetThemeFillStyle(application);
                        input[index++] = shapeFill;

                        // If any layer is a stretched picture fill, the frame width is increased
                        // by 1 before the brush context is built. The frame object passed in is
                        // modified directly.
                        for (int i = 0; i < input.Length; i++)
                        {
                            Spire.Presentation.Drawing.FillFormat e = input[i] as Spire.Presentation.Drawing.FillFormat;
                            if (e != null && e.FillType == FillFormatType.Picture && e.PictureFill.FillType == PictureFillType.Stretch)
                            {
                                frame.Width += 1f;
                                break;
                            }
                        }

                        // Scans back from the last written layer for the first format that is not
                        // UnDefined, unwrapping FillEffect entries to their Format. If that format
                        // is Group, the shape takes its group's fill.
                        bool isGroup = false;
                        --index;
                        while (index > 0)
                        {
                            Spire.Presentation.Drawing.FillFormat format = input[index] as Spire.Presentation.Drawing.FillFormat;
                            if (format == null && input[index] is FillEffect)
                                format = ((FillEffect)input[index]).Format;

                            if (format != null)
                            {
                                if (format.FillType == FillFormatType.Group)
                                {
                                    isGroup = true;
                                    break;
                                }

                                if (format.FillType != FillFormatType.UnDefined)
                                    break;
                            }

                            --index;
                        }

                        if (isGroup)
                        {
                            // A group fill resolves to the owner group's fill parameter. It
                            // resolves to null when the owner group itself has no parent list.
                            if (ParentList.OwnerGroup.ParentList == null)
                                cacheOwnFill = null;
                            else
                                cacheOwnFill = ParentList.OwnerGroup.GetGroupFillParam(canvas.GetCamera(), rc);
                            break;
                        }

                        // The brush receives every layer together with a context built from the
                        // frame, camera, path and this shape's slide.
                        BorderContext context = new BorderContext(frame, canvas.GetCamera(), path, Parent, rc);
                        cacheOwnFill = new CellBody(context, input);

                        // For the rounded-rectangle wedge callout, the brush bounds and center are
                        // reset to the path's point extents. For example, points (0,0), (10,4) and
                        // (6,20) give bounds (0,0,10,20) and center (5,10).
                        if (ShapeType == ShapeType.CalloutWedgeRoundRectangle
                            && context.GetPath() != null
                            && context.GetPath().PointCount > 0)
                        {
                            GraphicsPath outline = context.GetPath();
                            PointF[] points = outline.PathPoints;
                            // Extents start from the first point, so a path with at least one
                            // point always yields finite bounds.
                            float left = points[0].X, right = points[0].X, top = points[0].Y, bottom = points[0].Y;

                            for (int i = 0; i < outline.PointCount; i++)
                            {
                                if (left > points[i].X)
                                    left = points[i].X;
                                if (right < points[i].X)
                                    right = points[i].X;
                                if (top > points[i].Y)
                                    top = points[i].Y;
                                if (bottom < points[i].Y)
                                    bottom = points[i].Y;
                            }

                            RectangleF bounds = new RectangleF();
                            bounds.X = left;
                            bounds.Y = top;
                            bounds.Width = right - left;
                            bounds.Height = bottom - top;
                            cacheOwnFill.SetBounds(bounds);
                            cacheOwnFill.SetCenter(new PointF((left + right) / 2f, (top + bottom) / 2f));
                        }
                        break;
                    }

                // Shaded variants start from the Shape fill, computed through the same cache, and
                // adjust its colors or image.
                case ShapeElementFillSource.Lighten:
                case ShapeElementFillSource.LightenLess:
                case ShapeElementFillSource.Darken:
                case ShapeElementFillSource.DarkenLess:
                    {
                        // Recursion with the Shape source fills or reuses that cache slot, so the
                        // base fill is computed once per call.
                        cacheOwnFill = GetFillParam(canvas, frame, path, fpCache, ShapeElementFillSource.Shape, fill, shapeFill, protos, rc);
                        // Cloned so the adjustment does not change the cached Shape entry.
                        cacheOwnFill = (CellBody)cacheOwnFill.Clone();

                        switch (cacheOwnFill.GetFillType())
                        {
                            case FillType.Solid:
                                {
                                    cacheOwnFill.SetColor(AdjustColor(cacheOwnFill.GetColor(), fillSource));
                                    break;
                                }

                            case FillType.Gradient:
                                {
                                    // Every gradient stop color is adjusted in place in the stop
                                    // list, and the list is then set back on the brush.
                                    SortedList ld = cacheOwnFill.GetColors();
                                    for (int row = 0; row < ld.Count; ++row)
                                        ld[ld.GetKey(row)] = AdjustColor((Color)ld.GetByIndex(row), fillSource);
                                    cacheOwnFill.SetColors(ld);
                                    break;
                                }

                            // Pattern fills adjust both the foreground and the background color.
                            case FillType.Pattern:
                                {
                                    cacheOwnFill.SetColor(AdjustColor(cacheOwnFill.GetColor(), fillSource));
                                    cacheOwnFill.SetBackColor(AdjustColor(cacheOwnFill.GetBackColor(), fillSource));
                                    break;
                                }

                            // Image fills are shaded per pixel, and the result is cached in the
                            // render context under a key derived from the image.
                            case FillType.Texture:
                            case FillType.Picture:
                                {
                                    Image image = cacheOwnFill.GetImage();
                                    string dskey = rc.GetImageKey(image);

                                    // An image with no key in the render context is left unshaded.
                                    if (dskey == null)
                                        break;

                                    // Positive factors darken and negative factors lighten; the
                                    // magnitude sets the strength used in the pixel loops below.
                                    int factor = 0;
                                    switch (fillSource)
                                    {
                                        case ShapeElementFillSource.Lighten:
                                            factor = -6;
                                            break;
                                        case ShapeElementFillSource.LightenLess:
                                            factor = -8;
                                            break;
                                        case ShapeElementFillSource.Darken:
                                            factor = 6;
                                            break;
                                        case ShapeElementFillSource.DarkenLess:
                                            factor = 8;
                                            break;
                                    }

                                    // The cache key is the image key, a suffix from Htmlkey and
                                    // the factor, so each shading of the same image is cached
                                    // separately.
                                    dskey = string.Concat(dskey, TextLineFormatCollection.Htmlkey("", 1), factor);
                                    CachedImage cached = rc.GetCachedImage(dskey);

                                    // A missing cache entry means the shaded image is built once
                                    // here and stored for later lookups with the same key.
                                    if (cached == null)
                                    {
                                        Bitmap bitmap;
                                        // A Bitmap is used as is; any other image is first
                                        // converted to a new Bitmap.
                                        if (image is Bitmap)
                                        {
                                            bitmap = (Bitmap)image;
                                        }
                                        else
                                        {
                                            bitmap = new Bitmap(image);
                                        }

                                        BitmapCanvas ig = BitmapCanvas.FromBitmap(bitmap);
                                        int argb, a1, r1, g1, b1;

                                        // Darkening scales each channel after integer division by
                                        // 10, keeping alpha. For example, channel 200 with factor
                                        // 6 gives 200/10*6 = 120.
                                        if (factor > 0)
                                        {
                                            for (int z = 0; z < ig.Pixels.Length; z++)
                                            {
                                                argb = ig.Pixels[z];
                                                a1 = argb >> 24 & 0xFF;
                                                r1 = (argb >> 16 & 0xFF) / 10 * factor;
                                                g1 = (argb >> 8 & 0xFF) / 10 * factor;
                                                b1 = (argb & 0xFF) / 10 * factor;
                                                ig.Pixels[z] = (a1 << 24) + (r1 << 16) + (g1 << 8) + b1;
                                            }
                                        }
                                        else
                                        {
                                            // Lightening scales each channel's distance from 255.
                                            // For example, channel 200 with factor 6 gives 255 -
                                            // 55/10*6 = 225.
                                            factor = -factor;
                                            for (int z = 0; z < ig.Pixels.Length; z++)
                                            {
                                                argb = ig.Pixels[z];
                                                a1 = argb >> 24 & 0xFF;
                                                r1 = 255 - (255 - (argb >> 16 & 0xFF)) / 10 * factor;
                                                g1 = 255 - (255 - (argb >> 8 & 0xFF)) / 10 * factor;
                                                b1 = 255 - (255 - (argb & 0xFF)) / 10 * factor;
                                                ig.Pixels[z] = (a1 << 24) + (r1 << 16) + (g1 << 8) + b1;
                                            }
                                        }

                                        // The shaded pixels become a new cached image registered
                                        // under the composite key.
                                        cached = new CachedImage(ig.ToBitmap(), dskey);
                                        rc.AddCachedImage(dskey, cached);
                                    }

                                    // The brush's image is replaced with the cached shaded
                                    // version.
                                    cacheOwnFill.SetImage(cached);
                                    break;
                                }
                        }
                        break;
                    }

                // OwnFill returns a new brush built from the given fill style's fill each time; it
                // bypasses the cache.
                case ShapeElementFillSource.OwnFill:
                    {
                        return new CellBody(fill.GetFill());
                    }

                default:
                    return null;
            }
            // Reached only by the Shape, Lighten, LightenLess, Darken and DarkenLess cases, which
            // store their result for reuse within the call.
            fpCache[(byte)fillSource] = cacheOwnFill;

            return cacheOwnFill;
        }

        /// <summary>
        /// Solid-color shading for the lighten and darken fill sources. Alpha is kept, and any
        /// other source returns the color unchanged.
        /// </summary>
        private System.Drawing.Color AdjustColor(System.Drawing.Color color, ShapeElementFillSource fillSource)
        {
            switch (fillSource)
            {
                case ShapeElementFillSource.Lighten:
                    // Lighten keeps 60% of the distance to white and LightenLess keeps 80%. For
                    // example, R=200 gives 255 - 55*6/10 = 222 with Lighten.
                    return Color.FromArgb(color.A, 255 - (255 - color.R) * 6 / 10, 255 - (255 - color.G) * 6 / 10, 255 - (255 - color.B) * 6 / 10);
                case ShapeElementFillSource.LightenLess:
                    return Color.FromArgb(color.A, 255 - (255 - color.R) * 8 / 10, 255 - (255 - color.G) * 8 / 10, 255 - (255 - color.B) * 8 / 10);
                case ShapeElementFillSource.Darken:
                    // Darken keeps 60% and DarkenLess keeps 80% of each channel. For example,
                    // R=200 gives 120 with Darken and 160 with DarkenLess.
                    return Color.FromArgb(color.A, color.R * 6 / 10, color.G * 6 / 10, color.B * 6 / 10);
                case ShapeElementFillSource.DarkenLess:
                    return Color.FromArgb(color.A, color.R * 8 / 10, color.G * 8 / 10, color.B * 8 / 10);
            }
            return color;
        }

        #endregion Painting

        #region ShapeElement

        #region select

        /// <summary>
        /// Builds the shape's elements without drawing, using the same frame and geometry
        /// resolution as Draw, so bounds match the rendered paths.
        /// </summary>
        internal ShapeElement[] GetElementsForBounds()
        {
            Shape[] prototypes = GetPrototypes();
            Spire.Presentation.Drawing.GraphicFrame frame = FromRectangle(prototypes);

            float x = frame.Left;
            float y = frame.Top;
            float w = frame.Width;
            float h = frame.Height;

            // Returns null, not an empty array, when any frame value is NaN; callers must handle
            // null.
            if (float.IsNaN(x)) return null;
            if (float.IsNaN(y)) return null;
            if (float.IsNaN(w)) return null;
            if (float.IsNaN(h)) return null;

            GeometryXmlWriter geometry = this.geometryData;

            int index = 0;
            ShapeNode shape;

            // Borrows the first ShapeNode prototype's preset geometry when this shape has none, as
            // Draw does.
            if (geometry.PresetType == ShapeType.None)
            {
                while (index < prototypes.Length)
                {
                    shape = prototypes[index] as ShapeNode;
                    if (shape != null)
                    {
                        if (shape.geometryData.PresetType != ShapeType.None)
                        {
                            geometry = shape.geometryData;
                            break;
                        }
                    }

                    ++index;
                }
            }

            return geometry.BuildShapeElements(this, x, y, w, h);
        }

        /// <summary>
        /// Looks up the theme line style named by the shape style's line index and color. It
        /// returns null without a theme or a style reference.
        /// </summary>
        internal LineFormatPair GetThemeLineStyle(ActiveSlide Application)
        {
            Theme theme = Parent.Theme;
            ShapeStyle style = this.ShapeStyle;
            if (theme != null && style != null)
                return theme.GetLineStyle(Application, (int)style.LineStyleIndex, style.LineColor);

            return null;
        }

        /// <summary>
        /// Looks up the theme fill style named by the shape style's fill index and color, or
        /// returns null without a theme or a style reference.
        /// </summary>
        internal FillEffect GetThemeFillStyle(ActiveSlide Application)
        {
            Theme theme = Parent.Theme;
            ShapeStyle style = this.ShapeStyle;
            if (theme != null && style != null)
                return theme.GetFillStyle(Application, (int)style.FillStyleIndex, style.FillColor);

            return null;
        }

        /// <summary>
        /// Resolves the theme entry from the shape style's effect index and effect color, or
        /// returns null without a theme or a style reference.
        /// </summary>
        internal ThemeEffectStyle GetThemeEffectStyle(ActiveSlide Application)
        {
            Theme theme = Parent.Theme;
            ShapeStyle style = this.ShapeStyle;
            if (theme != null && style != null)
                return theme.GetFillStyle(Application, style.EffectStyleIndex, style.EffectColor);

            return null;
        }

        /// <summary>
        /// Uses the effect index and effect color from the shape style, like GetThemeEffectStyle,
        /// with the same null results.
        /// </summary>
        internal ThemeThreeDStyle GetThemeThreeDStyle(ActiveSlide Application)
        {
            Theme theme = Parent.Theme;
            ShapeStyle style = this.ShapeStyle;
            if (theme != null && style != null)
                return theme.GetLineStyle(Application, style.EffectStyleIndex, style.EffectColor);

            return null;
        }
        #endregion select
        #region create
        /// <summary>
        /// Merges line formats in forward prototype order, then this shape's theme line and own
        /// line. Each later copy is applied on top of the earlier ones.
        /// </summary>
        internal override LineFormatData CreateLinePropertiesImpl()
        {
            Shape[] protos = GetPrototypes();

            LineFormatData lineFormat = new LineFormatData();

            // The color adjuster starts as Primary and is replaced by the adjuster of each theme
            // line style found. Later plain line copies reuse the most recent adjuster.
            ColorFormat.ColorAdjuster colorType = ColorFormat.ColorAdjuster.Primary;

            int index = 0;

            ShapeNode protoype;
            LineFormatPair shape;

            while (index < protos.Length)
            {
                protoype = protos[index] as ShapeNode;
                if (protoype != null)
                {
                    shape = protoype.GetThemeLineStyle(Parent);
                    if (shape != null)
                    {
                        colorType = shape.Adjuster;
                        lineFormat.CopyLineFormat(shape.Format, Parent, colorType);
                    }
                }

                // Every prototype's own line is copied, whether or not it is a ShapeNode.
                lineFormat.CopyLineFormat(protos[index].line, Parent, colorType);
                ++index;
            }

            shape = GetThemeLineStyle(Parent);
            if (shape != null)
            {
                colorType = shape.Adjuster;
                lineFormat.CopyLineFormat(shape.Format, Parent, colorType);
            }

            // The shape's own line is copied last, so it sits above every other layer.
            lineFormat.CopyLineFormat(line, Parent, colorType);

            return lineFormat;
        }

        /// <summary>
        /// Merges fills with prototypes in reverse order, as GetFillParam does. It tracks whether
        /// the last defined layer was a Group fill and, if so, uses the group's fill instead.
        /// </summary>
        internal override FillProperties CreateFillPropertiesImpl()
        {
            Shape[] protos = GetPrototypes();

            FillProperties fill = new FillProperties();

            // Starts with the Secondary adjuster. Each theme fill style found sets the adjuster
            // used for the copies that follow.
            ColorFormat.ColorAdjuster colorType = ColorFormat.ColorAdjuster.Secondary;

            bool isGroup = false;

            // Iterating from the last prototype puts earlier prototypes closer to the shape's own
            // layers.
            int index = protos.Length - 1;

            ShapeNode protoype;
            FillEffect shape;

            while (index >= 0)
            {
                protoype = protos[index] as ShapeNode;
                if (protoype != null)
                {
                    shape = protoype.GetThemeFillStyle(Parent);
                    if (shape != null)
                    {
                        colorType = shape.Adjuster;
                        if (shape.Format.FillType == FillFormatType.Group)
                        {
                            isGroup = true;
                        }
                        else if (shape.Format.FillType != FillFormatType.UnDefined)
                        {
                            isGroup = false;
                            fill.CopyFillProperties(shape.Format, Parent, colorType);
                        }
                    }
                }

                // UnDefined layers neither copy nor change the group flag, so the last defined
                // layer decides it.
                if (protos[index].fillFormat.FillType == FillFormatType.Group)
                {
                    isGroup = true;
                }
                else if (protos[index].fillFormat.FillType != FillFormatType.UnDefined)
                {
                    isGroup = false;
                    fill.CopyFillProperties(protos[index].fillFormat, Parent, colorType);
                }

                --index;
            }

            shape = GetThemeFillStyle(Parent);
            if (shape != null)
            {
                colorType = shape.Adjuster;
                if (shape.Format.FillType == FillFormatType.Group)
                {
                    isGroup = true;
                }
                else if (shape.Format.FillType != FillFormatType.UnDefined)
                {
                    isGroup = false;
                    fill.CopyFillProperties(shape.Format, Parent, colorType);
                }
            }

            // The shape's own fill is the final layer and can set or clear the group flag.
            if (this.fillFormat.FillType == FillFormatType.Group)
            {
                isGroup = true;
            }
            else if (this.fillFormat.FillType != FillFormatType.UnDefined)
            {
                isGroup = false;
                fill.CopyFillProperties(this.fillFormat, Parent, colorType);
            }

            // A group fill takes the owner group's fill properties. It becomes an explicit None
            // fill when the owner group has no parent list.
            if (isGroup)
            {
                if (ParentList.OwnerGroup.ParentList != null)
                    return ParentList.OwnerGroup.GetFillProperties();

                fill = new FillProperties();
                fill.FillType = FillFormatType.None;
            }

            return fill;
        }

        /// <summary>
        /// Merges effects in forward prototype order, then this shape's theme effect and its own
        /// effects. The adjuster comes from the most recent theme effect.
        /// </summary>
        internal override EffectProperties CreateEffectPropertiesImpl()
        {
            Shape[] protos = GetPrototypes();

            EffectProperties effect = new EffectProperties();

            // Secondary remains the adjuster until a theme effect style supplies one.
            ColorFormat.ColorAdjuster colorType = ColorFormat.ColorAdjuster.Secondary;

            int cnt = 0;
            ShapeNode protoype;
            ThemeEffectStyle shape;

            while (cnt < protos.Length)
            {
                protoype = protos[cnt] as ShapeNode;
                if (protoype != null)
                {
                    shape = protoype.GetThemeEffectStyle(Parent);
                    if (shape != null)
                    {
                        colorType = shape.Adjuster;
                        effect.CopyEffectProperties(shape.Format, Parent, colorType);
                    }
                }

                effect.CopyEffectProperties(protos[cnt].effectDag, Parent, colorType);
                ++cnt;
            }

            shape = GetThemeEffectStyle(Parent);
            if (shape != null)
            {
                colorType = shape.Adjuster;
                effect.CopyEffectProperties(shape.Format, Parent, colorType);
            }

            // The shape's own effect settings are copied last, on top of every other layer.
            effect.CopyEffectProperties(effectDag, Parent, colorType);

            return effect;
        }

        /// <summary>
        /// Merges 3D settings in the same forward layering as effects. The theme layers come from
        /// GetThemeThreeDStyle.
        /// </summary>
        internal override ThreeDProperties CreateThreeDPropertiesImpl()
        {
            Shape[] protos = GetPrototypes();

            ThreeDProperties threeD = new ThreeDProperties();

            ColorFormat.ColorAdjuster colorType = ColorFormat.ColorAdjuster.Secondary;

            ShapeNode shape;
            ThemeThreeDStyle effectStyle;

            int cnt = 0;
            while (cnt < protos.Length)
            {
                shape = protos[cnt] as ShapeNode;
                if (shape != null)
                {
                    effectStyle = shape.GetThemeThreeDStyle(Parent);
                    if (effectStyle != null)
                    {
                        colorType = effectStyle.Adjuster;
                        threeD.CopyThreeDProperties(effectStyle.Format, Parent, colorType);
                    }
                }

                threeD.CopyThreeDProperties(protos[cnt].shapeFormat, Parent, colorType);
                ++cnt;
            }

            effectStyle = GetThemeThreeDStyle(Parent);
            if (effectStyle != null)
            {
                colorType = effectStyle.Adjuster;
                threeD.CopyThreeDProperties(effectStyle.Format, Parent, colorType);
            }

            // The shape's own 3D format is copied last, after all prototype and theme layers.
            threeD.CopyThreeDProperties(shapeFormat, Parent, colorType);

            return threeD;
        }
        #endregion create

        #endregion ShapeElement
    }
}
