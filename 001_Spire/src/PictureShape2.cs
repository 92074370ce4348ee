/*
 * Represents a picture shape and moves its state between an XML element tree, a binary shape
 * record and drawn output. One constructor loads geometry, fill, line, effect, text, picture fill,
 * style and locking from an XML node. The other builds the same objects from a record, turning the
 * image reference, crop, transparent color, recolor table, brightness, contrast and grayscale into
 * PictureFillFormat. PptxPrepareForSaving writes the parts back, rebuilding the node's children in
 * a fixed order, and Draw renders the fill, picture and outline from the effective frame.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class PictureShape2 : AutoShapeEntry, IEmbedImage {

    /// <summary>
    /// Created by both constructors; holds the image reference, the crop values and the list of
    /// image transforms that the record constructor appends to.
    /// </summary>
    private PictureFillFormat pictureFillFormat;

    private readonly SlidePictureLocking slidePictureLocking = new SlidePictureLocking();

    private readonly ExtensionList extensionList = new ExtensionList();

    private readonly ExtensionList innerExtensionList = new ExtensionList();

    /// <summary>
    /// Starts as true and keeps that value when the XML attribute is absent; written back as a bool
    /// attribute of the locking element on save.
    /// </summary>
    private bool noMoveMent = true;

    /// <summary>
    /// Loads from an existing XML node: the secondary child carries the shape-level properties, the
    /// node itself carries the picture fill and style, and the primary child carries the non-visual
    /// properties and locking.
    /// </summary>
    internal PictureShape2(ActiveSlide activeSlide, LayoutElement2 slide) : base(activeSlide) {
        String presentationNamespaceURI = AnimationEffectCollection.GetString("", 17);
        String drawingNamespaceURI = AnimationEffectCollection.GetString("", 17);
        ShapeNode = slide;
        ExtensionElement shapePropertiesElement = slide.GetSecondaryChild();

        ElementNode lineElement = shapePropertiesElement.SelectChild(AnimationEffectCollection.GetString("", 17), drawingNamespaceURI);
        if (null == lineElement) {
            ShapeProperties = new FillProperties();
        }
        else {
            ShapeProperties = new FillProperties(lineElement);
        }
        Geometry = new AnimationEffectTables();
        Geometry.LoadParameters(shapePropertiesElement);
        // FillFormat takes this shape as its owner and loads from the same properties element as
        // the geometry.
        ShapeFill = new FillFormat(this);
        ShapeFill.Load(shapePropertiesElement);
        lineElement = shapePropertiesElement.SelectChild(AnimationEffectCollection.GetString("", 17), drawingNamespaceURI);
        if (lineElement != null) {
            LineProperties.Load(lineElement);
        }
        EffectProperties.Load(shapePropertiesElement);
        TextProperties.Load(shapePropertiesElement, drawingNamespaceURI);
        innerExtensionList.Load(shapePropertiesElement, drawingNamespaceURI);
        ElementNode pictureFillXmlElement = slide.SelectChild(AnimationEffectCollection.GetString("", 17), presentationNamespaceURI);
        pictureFillFormat = new PictureFillFormat(this);
        pictureFillFormat.Load(pictureFillXmlElement);

        Style = ShapeStyle.Load(this, slide, AnimationEffectCollection.GetString("", 17), presentationNamespaceURI);
        ShapeChildElement nonVisualElementNode = slide.GetPrimaryChild();
        this.LoadNonVisualProperties(nonVisualElementNode);
        ElementNode innerNonVisDrawingPropsElement = nonVisualElementNode.SelectChild(AnimationEffectCollection.GetString("", 17), presentationNamespaceURI);
        slidePictureLocking.Load(innerNonVisDrawingPropsElement, AnimationEffectCollection.GetString("", 17), drawingNamespaceURI);
        extensionList.Load(innerNonVisDrawingPropsElement);
        // Read with a default of true, so a missing attribute leaves the field as initialised.
        noMoveMent = innerNonVisDrawingPropsElement.GetBoolAttribute(AnimationEffectCollection.GetString("", 17), "", true);
    }

    /// <summary>
    /// Builds the shape from a binary record: geometry starts as a rectangle and the picture is
    /// stretched, then each optional record property overrides a default.
    /// </summary>
    internal PictureShape2(ShapeCollection parentCol, SlideTiming tableShape, ActiveSlide.ge option) : base(parentCol, tableShape, option) {
        Geometry = new AnimationEffectTables();
        Geometry.SetShapeType(ShapeType.Rectangle);
        pictureFillFormat = new PictureFillFormat(this);
        pictureFillFormat.FillType = PictureFillType.Stretch;

        ShapeFill.LoadFromRecord(tableShape, option);
        GraphicFrame frame = Frame;
        // The last argument is true when exactly one of the horizontal and vertical flips is set,
        // because XOR cancels out a double flip.
        LineProperties.LoadFromRecord(tableShape, option, false, ShapeGeometryMaps.GetLineJoinType(Geometry.GetShapeType()), frame.IsFlipX ^ frame.IsFlipY);

        // A non-zero value indexes the document's table of embedded images; zero means there is no
        // embedded image, so the picture falls back to a file name from property 261, or else an
        // empty URL.
        int imageIndex = tableShape.ReadSlideEntryValue();
        if (imageIndex != 0) {
            pictureFillFormat.Picture.EmbedImage = (BitmapImageData)option.activeSlideDoc.activeSlideEmbedImages[imageIndex];
        }
        else {
            pictureFillFormat.Picture.ImagePartUrl = "";
            if (tableShape.GetSlide() != null) {
                BinaryBlob picturefileNameText = tableShape.GetSlide().GetProperties()[261] as BinaryBlob;
                if (picturefileNameText != null) {
                    UnicodeEncoding encoding = new UnicodeEncoding();
                    // The bytes are decoded as UTF-16 and a trailing NUL char is dropped, so
                    // "a.png" plus a terminator gives 6 chars and a 5-char URL, while text without
                    // a terminator is used whole.
                    char[] fileName = encoding.GetChars(picturefileNameText.GetBytes());
                    if (fileName != null && fileName.Length > 0) {
                        if (fileName[fileName.Length - 1] != 0) {
                            pictureFillFormat.Picture.ImagePartUrl = new String(fileName);
                        }
                        else {
                            pictureFillFormat.Picture.ImagePartUrl = new String(fileName, 0, fileName.Length - 1);
                        }
                    }
                }
            }
        }

        FlagRecord record;
        // Each crop side comes from its own property (256 top, 257 bottom, 258 left, 259 right) as
        // the decoded value times 100, so a decoded 0.25 gives 25; a missing property sets that
        // side to 0.
        if (tableShape.GetSlide() != null) {
            record = tableShape.GetSlide().GetProperties()[256] as FlagRecord;
            if (record != null) {
                pictureFillFormat.CropTop = (float)EndianBinaryCodec.DecodeFixedPoint(record.Flags()) * 100f;
            }
            else {
                pictureFillFormat.CropTop = 0f;
            }
            record = tableShape.GetSlide().GetProperties()[257] as FlagRecord;
            if (record != null) {
                pictureFillFormat.CropBottom = (float)EndianBinaryCodec.DecodeFixedPoint(record.Flags()) * 100f;
            }
            else {
                pictureFillFormat.CropBottom = 0f;
            }
            record = tableShape.GetSlide().GetProperties()[258] as FlagRecord;
            if (record != null) {
                pictureFillFormat.CropLeft = (float)EndianBinaryCodec.DecodeFixedPoint(record.Flags()) * 100f;
            }
            else {
                pictureFillFormat.CropLeft = 0f;
            }
            record = tableShape.GetSlide().GetProperties()[259] as FlagRecord;
            if (record != null) {
                pictureFillFormat.CropRight = (float)EndianBinaryCodec.DecodeFixedPoint(record.Flags()) * 100f;
            }
            else {
                pictureFillFormat.CropRight = 0f;
            }
            record = tableShape.GetSlide().GetProperties()[263] as FlagRecord;
            if (record != null) {
                // Property 263 names one color, which is mapped to the same color with alpha 0 so
                // that it becomes transparent in the picture.
                Color transparentColor = GraphicsUtils.ColorFromRgb(record.Flags());
                Color alpha = Color.FromArgb(0, transparentColor);
                pictureFillFormat.Picture.ImageTransform.Add(new ColorTransform(transparentColor, alpha, true));
            }
        }

        if (tableShape.GetFonts() != null && tableShape.GetFonts().GetRecolorRecord() != null) {
            DataBlockRecord recolorRecord = tableShape.GetFonts().GetRecolorRecord();
            byte[] data = recolorRecord.GetData();
            if (data != null && data.Length >= 12) {
                int firstCount = EndianBinaryCodec.ReadUInt16At(data, 2);
                int secondCount = EndianBinaryCodec.ReadUInt16At(data, 4);
                // The counts at offsets 2 and 4 are each capped at 64, and the length must equal
                // 12 header bytes plus 44 bytes per entry; counts 1 and 2 need exactly 144 bytes,
                // and any other length skips the whole table.
                if (firstCount <= 64 && secondCount <= 64 && (firstCount + secondCount) * 44 + 12 == data.Length) {
                    int offset = 12;
                    int[] counts = new int[] { firstCount, secondCount };
                    // Both groups use one entry layout and are read back to back, with offset
                    // carried from the first pass into the second.
                    for (int pass = 0; pass < 2; pass++) {
                        for (int remaining = counts[pass]; remaining > 0; remaining--) {
                            int command = EndianBinaryCodec.ReadUInt16At(data, offset);
                            offset += 2;
                            // An entry with bit 0 clear is skipped by jumping over its remaining
                            // 42 bytes, which keeps offset on entry boundaries.
                            if ((command & 1) == 0) {
                                offset += 42;
                                continue;
                            }
                            // Each channel is one byte with another byte before it, so only
                            // offset+1, +3 and +5 are read.
                            byte red = data[offset + 1];
                            byte green = data[offset + 3];
                            byte blue = data[offset + 5];
                            offset += 6;
                            long colorValue = EndianBinaryCodec.ReadUInt32At(data, offset);
                            offset += 4;
                            Color toColor = Color.Empty;
                            SchemeColor toSchemeColor = SchemeColor.None;
                            // A low 16-bit part of 8 or more makes the target the literal RGB just
                            // read; values 0 to 7 pick a scheme color instead, and that RGB is
                            // ignored.
                            if ((colorValue & 65535L) >= 8L) {
                                toColor = Color.FromArgb(red, green, blue);
                            }
                            else {
                                toSchemeColor = ShapeGeometryMaps.GetSchemeColor((int)(colorValue & 65535L));
                            }
                            red = data[offset + 1];
                            green = data[offset + 3];
                            blue = data[offset + 5];
                            // Advancing 32 bytes finishes the entry: 2 + 6 + 4 + 32 = 44 bytes.
                            offset += 32;
                            Color fromColor = Color.FromArgb(red, green, blue);
                            // Each entry becomes an unflagged ColorTransform from the source color
                            // to either the RGB target or the scheme target.
                            if (toSchemeColor == SchemeColor.None) {
                                pictureFillFormat.Picture.ImageTransform.Add(new ColorTransform(fromColor, toColor, false));
                            }
                            else {
                                pictureFillFormat.Picture.ImageTransform.Add(new ColorTransform(fromColor, toSchemeColor, false));
                            }
                        }
                    }
                }
            }
        }

        if (tableShape == null || tableShape.GetSlide() == null) {
            return;
        }
        double brightness = 0d;
        record = tableShape.GetSlide().GetProperties()[265] as FlagRecord;
        if (record != null) {
            // Brightness is the decoded value times 200, rounded, so a decoded 0.25 gives 50.
            brightness = Math.Round(EndianBinaryCodec.DecodeFixedPoint(record.Flags()) * 200d);
        }
        double contrast = 0d;
        record = tableShape.GetSlide().GetProperties()[264] as FlagRecord;
        if (record != null) {
            // Values above 65536 map through 100 - 3.2773e6 / v * 2, so 131072 gives about 49.99
            // and rounds to 50. Values below map linearly and are clamped to -100..100, so 32768
            // gives -50. Exactly 65536 leaves contrast at 0.
            int contrastValue = (int)record.Flags();
            if (contrastValue > 65536) {
                contrast = Math.Round(100d - 3.2773e+06 / contrastValue * 2d);
            }
            else if (contrastValue != 65536) {
                contrast = GraphicsUtils.ClampDouble(Math.Round(contrastValue * 100d / 65536d - 100d), -100d, 100d);
            }
        }
        // The transform is added only when either value differs from zero.
        if (contrast != 0d || brightness != 0d) {
            pictureFillFormat.Picture.ImageTransform.Add(new BrightnessContrastTransform((float)brightness, (float)contrast));
        }

        record = tableShape.GetSlide().GetProperties()[319] as FlagRecord;
        if (record == null) {
            return;
        }
        // Only bits 1 and 2 count: 4 adds grayscale, 6 adds grayscale followed by a 50 alpha
        // transform, and 0 or 2 add nothing.
        switch (record.Flags() & 6u) {
            case 4:
                pictureFillFormat.Picture.ImageTransform.Add(new GrayscaleTransform());
                break;
            case 6:
                pictureFillFormat.Picture.ImageTransform.Add(new GrayscaleTransform());
                pictureFillFormat.Picture.ImageTransform.Add(new AlphaTransform(50f));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rewrites the XML node from the in-memory state; a shape with no node first gets one created
    /// under its owner shape's node.
    /// </summary>
    internal override void PptxPrepareForSaving(PropertyBag packager) {
        if (ShapeNode == null) {
            ShapeNode = OwnerCollection.OwnerShape.ShapeNode.GetOrCreateChild(AnimationEffectCollection.GetString("", 0), AnimationEffectCollection.GetString("", 0));
            InitializeNode(AnimationEffectCollection.GetString("", 0), AnimationEffectCollection.GetString("", 0));
        }

        String presentationNamespaceURI = AnimationEffectCollection.GetString("", 0);
        ElementNode lockElementInNs = NonVisualPropElement.SelectChild(AnimationEffectCollection.GetString("", 0), NonVisualPropElement.NamespaceURI);
        // The locking element is emptied before saving, so only the current locking, the extension
        // list and the bool attribute remain in it.
        lockElementInNs.RemoveAll();

        slidePictureLocking.Save(lockElementInNs, AnimationEffectCollection.GetString("", 0), AnimationEffectCollection.GetString("", 0));
        extensionList.Save(lockElementInNs);
        lockElementInNs.SetBoolAttribute(AnimationEffectCollection.GetString("", 0), "", noMoveMent, true);

        // The properties child and the trailing element are captured before RemoveAll empties the
        // node, then re-appended. The append order sets the child order: non-visual properties,
        // picture fill, shape properties, style, then the trailing element.
        ExtensionElement docXml = ((LayoutElement2)ShapeNode).GetSecondaryChild();
        ElementNode trailingElement = ShapeNode.SelectChild(AnimationEffectCollection.GetString("", 0), presentationNamespaceURI);
        ShapeNode.RemoveAll();
        ShapeNode.AppendChild(NonVisualPropElement);
        ElementNode pictureFillXmlElement = ShapeNode.GetOrCreateChild(AnimationEffectCollection.GetString("", 0), presentationNamespaceURI);
        pictureFillFormat.Save(pictureFillXmlElement);

        ShapeNode.AppendChild(docXml);
        // docXml is cleared after being re-attached, then refilled in a fixed order from each
        // property object.
        docXml.RemoveAll();
        ShapeProperties.Save(docXml, AnimationEffectCollection.GetString("", 0));
        Geometry.SaveGeometry(docXml);
        ShapeFill.Save(docXml);
        LineProperties.Save(docXml, AnimationEffectCollection.GetString("", 0));
        EffectProperties.Save(docXml);
        TextProperties.Save(docXml, true);
        innerExtensionList.Save(docXml);

        if (Style != null) {
            Style.Save(ShapeNode, AnimationEffectCollection.GetString("", 0), presentationNamespaceURI);
        }
        if (trailingElement != null) {
            ShapeNode.AppendChild(trailingElement);
        }
        // Base saving runs last, after the node has been rebuilt.
        base.PptxPrepareForSaving(packager);
    }

    /// <summary>
    /// Does nothing for a hidden shape or for a frame with any NaN coordinate. Otherwise it draws
    /// the plain fill, then the picture fill over it, then the outline on top.
    /// </summary>
    internal override void Draw(ShapeRenderer3 g, SlideTransitionState s) {
        if (IsHidden) {
            return;
        }
        if (Click != null) {
            g.SetHoverHyperlink(Click);
        }
        Shape[] shapes = GetShapeChain();
        GraphicFrame frame = GetEffectiveFrame(shapes);
        float x = frame.Left;
        float y = frame.Top;
        float width = frame.Width;
        float height = frame.Height;
        if (float.IsNaN(x) || float.IsNaN(y) || float.IsNaN(width) || float.IsNaN(height)) {
            return;
        }
        g.SetHyperlinkBounds(Shape.GetFrameBounds(frame));
        // When the shape's own geometry has no type, the first shape in the chain with a typed
        // geometry supplies the path; if none has one, the shape's own geometry is used.
        AnimationEffectTables geometry = Geometry;
        if (geometry.GetShapeType() == ShapeType.None) {
            for (int index = 0; index < shapes.Length; index++) {
                AutoShapeEntry parentShape = shapes[index] as AutoShapeEntry;
                if (parentShape != null && parentShape.Geometry.GetShapeType() != ShapeType.None) {
                    geometry = parentShape.Geometry;
                    break;
                }
            }
        }
        // One element array is shared by both fills and the outline, so all three follow the same
        // path.
        ShapeElement[] temp = geometry.BuildElements(this, x, y, width, height);
        DrawFill(g, s, temp, frame, (CellFillFormat)Fill, shapes);
        DrawFill(g, s, temp, frame, (CellFillFormat)PictureFill, shapes);
        DrawOutline(g, s, temp, frame, shapes);
        // The hover hyperlink is cleared only when one was set at the start.
        if (Click != null) {
            g.ClearHoverHyperlink();
        }
    }

    public SlidePictureLocking ShapeLocking {
        get {
            return slidePictureLocking;
        }
    }

    override public ShapeType ShapeType {
        get {
            return base.ShapeType;
        }
        set {
            int index = 10;
            // Only the line and connector types in AllowedShapeTypes are accepted; any other value
            // throws DocumentEditException with the value appended to the message.
            if (!AllowedShapeTypes.Contains(value)) {
                throw new DocumentEditException(AnimationEffectCollection.GetString("", index) + value);
            }
            base.ShapeType = value;
        }
    }

    public PictureFillFormat PictureFill {
        get {
            return pictureFillFormat;
        }
    }

    /// <summary>
    /// A lookup of ten line and connector types, built once when the type is initialised and
    /// checked by the ShapeType setter.
    /// </summary>
    internal static readonly IDictionary AllowedShapeTypes = AutoShapeEntry.CreateLookup(true, new ShapeType[] { ShapeType.Line, ShapeType.StraightConnector1, ShapeType.BentConnector2, ShapeType.BentConnector3, ShapeType.BentConnector4, ShapeType.BentConnector5, ShapeType.CurvedConnector2, ShapeType.CurvedConnector3, ShapeType.CurvedConnector4, ShapeType.CurvedConnector5 });
}
