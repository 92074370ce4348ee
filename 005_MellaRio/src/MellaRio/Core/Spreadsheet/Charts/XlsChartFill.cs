/*
 * Reads and edits the fill of a chart element. It converts between the public fill settings (type,
 * colors, gradients, patterns, textures, pictures) and the fill record reached through FillData,
 * using ChartEnumMapper to translate enums in both directions. Most type-specific properties first
 * re-read FillType and throw NotSupportedException when it doesn't match. Callers therefore switch
 * the type (through FillType or the Solid, Patterned, PresetGradient, TwoColorGradient,
 * OneColorGradient, PresetTextured, CustomPicture or CustomTexture methods) before touching
 * type-specific settings. Color wrappers, gradient stops and picture settings are cached in
 * fields. Image inputs are turned into metafile bytes by SerializeMetafile before they are stored.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Charts
{
	/// <summary>
	/// Class for manage fill of chart object
	/// </summary>
	public class XlsChartFill : XlsShapeFill
	{
        #region Fields
        /// <summary>
        /// Lazily built back-color wrapper; the FillType setter nulls it whenever it changes the
        /// type, so the next read rebuilds it from the current fill data.
        /// </summary>
        OColor backColorObject;
        /// <summary>
        /// Lazily built fore-color wrapper, reset together with backColorObject.
        /// </summary>
        OColor foreColorObject;
        /// <summary>
        /// Every property and method reads or writes through this annotation, so it must be
        /// assigned before any member is used.
        /// </summary>
        internal Annotation FillData;
        /// <summary>
        /// Name recorded by the CustomPicture and CustomTexture overloads; PictureName returns it
        /// when the stored picture name is empty.
        /// </summary>
        string pictureName;
        XlsChartShape chartShape;
        /// <summary>
        /// Cached once the first Gradient-type read creates it, then returned on later reads.
        /// </summary>
        GradientStops gradientStops;
        /// <summary>
        /// Stays null when the parent is not an XlsChartShape.
        /// </summary>
        XlsWorkbook workbook;
        /// <summary>
        /// Holds the image most recently decoded by the Picture getter.
        /// </summary>
        protected Image m_picture;
        /// <summary>
        /// Picture-related data found through a chain of calls starting at FillData.method_0();
        /// resolved on first use by PicStretch or Tile.
        /// </summary>
        private Annotation pictureFillData;
        private PictureFill pictureFill;
        /// <summary>
        /// Returned by the PicStretch getter, which rebinds it to the current picture settings on
        /// every read.
        /// </summary>
        private PicStretch picStretch;
        #endregion
        #region Constructors
        internal XlsChartFill(object parent)
            : base(parent)
        {
            // The 'as' cast leaves chartShape and workbook null for any other parent; the color
            // getters dereference chartShape.Worksheet, so they need a chart-shape parent.
            chartShape = parent as XlsChartShape;
            if (chartShape != null)
            {
                workbook = chartShape.Worksheet.Workbook as XlsWorkbook;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// GradientStops collection
        /// </summary>
        public override GradientStops GradientStops
        {
            get
            {
                // Gradient stops exist only for gradient fills; every other type gets null, so
                // callers must null-check.
                if (FillType == ShapeFillType.Gradient)
                {
                    if (gradientStops == null)
                    {
                        // Built once and given the workbook and the gradient data object, so later
                        // reads share the same instance.
                        gradientStops = new GradientStops();
                        gradientStops.xlsWorkbook_0 = workbook;
                        gradientStops.class2067_0 = FillData.method_12().method_7().method_1();
                    }
                    return gradientStops;
                }
                return null;
            }
        }

        /// <summary>
        /// Type of shape filling
        /// </summary>
        public override ShapeFillType FillType
        {
            get
            {
                // CustomPicture and CustomTexture both write FillKind2.const_4, the same kind the
                // Texture setter writes. The check below tells a picture apart by the texture kind
                // that method_8().method_3() reports.
                ShapeFillType result = ChartEnumMapper.ToShapeFillType(FillData.method_12().method_0());
                if (result == ShapeFillType.Texture && FillData.method_12().method_8().method_3() == GradientTextureKind.const_24)
                {
                    result = ShapeFillType.Picture;
                }
                return result;
            }
            set
            {
                // Nothing is written when the requested type already matches, so re-setting the
                // current type keeps its colors, gradient or pattern.
                if (FillType != value)
                {
                    // Picture and UnknownGradient carry data that the type alone can't supply, so
                    // they must go through CustomPicture or the PresetGradient methods.
                    if (value == ShapeFillType.Picture)
                    {
                        throw new ArgumentException("For set picture type use UserPicture method.");
                    }
                    if (value == ShapeFillType.UnknownGradient)
                    {
                        throw new ArgumentException("For set Gradient type use PresetGradient method.");
                    }
                    FillData.method_12().method_1(ChartEnumMapper.ToShapeFillKind(value));
                    if (value == ShapeFillType.Texture)
                    {
                        // A texture fill needs a concrete texture, so switching to Texture starts
                        // with Papyrus.
                        Texture = GradientTextureType.Papyrus;
                    }
                    if (value == ShapeFillType.Gradient)
                    {
                        // Seeds the new gradient from the current fore color. An unset Color.Empty
                        // has ToArgb() equal to 0 and is replaced by White, so the gradient never
                        // starts from a fully transparent black.
                        Color color = ForeColor;
                        if (color.ToArgb() == 0)
                        {
                            color = Color.White;
                        }
                        FillData.method_12().method_19(color, 0.0, GradientStyle2.const_4, 1);
                        Visible = true;
                    }
                    // The old wrappers point at data for the previous type, so they are dropped
                    // and rebuilt on the next access.
                    backColorObject = null;
                    foreColorObject = null;
                }
                // FillType can already read NoFill while the stored kind is FillKind2.const_0,
                // which skips the block above. This branch rewrites the kind with NoFill's mapped
                // value anyway.
                if (value == ShapeFillType.NoFill && FillData.method_12().method_0() == FillKind2.const_0)
                {
                    FillData.method_12().method_1(ChartEnumMapper.ToShapeFillKind(value));
                    backColorObject = null;
                    foreColorObject = null;
                }
            }
        }                                                 

        /// <summary>
        /// Gradient style
        /// </summary>
        public override GradientStyleType GradientStyle
        {
            get
            {
                if (FillType != ShapeFillType.Gradient)
                {
                    throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
                }
                return ChartEnumMapper.ToGradientStyleType(FillData.method_12().method_13());
            }
            set
            {
                if (FillType != ShapeFillType.Gradient)
                {
                    throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
                }
                // The setter is a no-op when the style is unchanged; otherwise the whole gradient
                // is rewritten.
                GradientStyleType gradientStyle = GradientStyle;
                if (value != gradientStyle)
                {
                    // method_26 replaces every gradient parameter at once, so the current color
                    // kind, both colors and the variant are read back and passed unchanged with
                    // only the style replaced.
                    ColorKind colorKind = FillData.method_12().method_7().method_27();
                    Color firstColor = FillData.method_12().method_7().method_14();
                    Color secondColor = FillData.method_12().method_7().method_17();
                    GradientStyle2 style = ChartEnumMapper.FromGradientStyleType(value);
                    int variant = FillData.method_12().method_7().method_30();
                    FillData.method_12().method_7().method_26(colorKind, firstColor, 0.0, secondColor, style, variant);
                }
            }
        }

        /// <summary>
        /// Gradient variant
        /// </summary>
        public override GradientVariantsType GradientVariant
        {
            get
            {
                if (FillType != ShapeFillType.Gradient)
                {
                    throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
                }
                return ChartEnumMapper.ToGradientVariantsType(FillData.method_12().method_17());
            }
            set
            {
                if (FillType != ShapeFillType.Gradient)
                {
                    throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
                }
                // Variants 3 and 4 can't be combined with From_Center, the same rule the
                // PresetGradient, TwoColorGradient and OneColorGradient methods enforce.
                bool flag = value == GradientVariantsType.ShadingVariants3 || value == GradientVariantsType.ShadingVariants4;
                if (GradientStyle == GradientStyleType.From_Center & flag)
                {
                    throw new NotSupportedException("This variant doesn't support center shading style.");
                }
                ColorKind colorKind = FillData.method_12().method_7().method_27();
                Color firstColor = FillData.method_12().method_7().method_14();
                Color secondColor = FillData.method_12().method_7().method_17();
                GradientStyle2 style = FillData.method_12().method_7().method_31();
                // A stored style of GradientStyle2.const_6 is written back as const_4, the same
                // style the FillType setter uses to seed a new gradient; GradientColorType and
                // PresetGradientType apply the same substitution.
                if (style == GradientStyle2.const_6)
                {
                    style = GradientStyle2.const_4;
                }
                // The variant is the only parameter replaced; colors, color kind and style are
                // carried over from the current gradient.
                int variant = ChartEnumMapper.ToGradientVariantsNumber(value);
                FillData.method_12().method_7().method_26(colorKind, firstColor, 0.0, secondColor, style, variant);
            }
        }

        /// <summary>
        /// Degree of end gradient color transparency.
        /// </summary>
        public override double TransparencyTo
        {
            get
            {
                // Chart fills keep no separate start/end transparency; use Transparency instead.
                throw new NotSupportedException("This property doesnt support in chart Fill format.");
            }
            set
            {
                throw new NotSupportedException("This property doesnt support in chart Fill format.");
            }
        }

        /// <summary>
        /// Degree of start gradient color transparency.
        /// </summary>
        public override double TransparencyFrom
        {
            get
            {
                throw new NotSupportedException("This property doesnt support in chart Fill format.");
            }
            set
            {
                throw new NotSupportedException("This property doesnt support in chart Fill format.");
            }
        }

        /// <summary>
        /// Gradient color type
        /// </summary>
        public override GradientColorType GradientColorType
        {
            get
            {
                if (FillType != ShapeFillType.Gradient)
                {
                    throw new NotSupportedException("This property suports only if checked Gradient style.");
                }
                return ChartEnumMapper.ToGradientColorType(FillData.method_12().method_12());
            }
            set 
            {
                // No fill-type check here: when the color type changes, the kind is forced to
                // FillKind2.const_3 first and the gradient is then rebuilt with the new color
                // kind.
                if (ChartEnumMapper.ToGradientColorType(FillData.method_12().method_12()) != value)
                {
                    FillData.method_12().method_1(FillKind2.const_3);
                    ColorKind colorKind = ChartEnumMapper.ToGradientColorKind(value);
                    Color firstColor = FillData.method_12().method_7().method_14();
                    Color secondColor = FillData.method_12().method_7().method_17();
                    GradientStyle2 style = FillData.method_12().method_7().method_31();
                    // Same const_6 to const_4 substitution as in GradientVariant, so the rewritten
                    // gradient keeps a style that method_26 is given elsewhere.
                    if (style == GradientStyle2.const_6)
                    {
                        style = GradientStyle2.const_4;
                    }
                    int variant = FillData.method_12().method_7().method_30();
                    FillData.method_12().method_7().method_26(colorKind, firstColor, 0.0, secondColor, style, variant);
                }
            }
        }

        /// <summary>
        /// Pattern fill style
        /// </summary>
        public override GradientPatternType Pattern
        {
            get
            {
                if (FillType != ShapeFillType.Pattern)
                {
                    throw new NotSupportedException("This property suports only if checked pattern style.");
                }
                return ChartEnumMapper.ToPublicPattern(FillData.method_12().method_24());
            }
            set 
            {
                // The comparison comes first, so an equal pattern writes nothing, not even the
                // fill kind. This is why Patterned sets FillType before Pattern.
                if (ChartEnumMapper.ToPublicPattern(FillData.method_12().method_24()) != value)
                {
                    // Writing the pattern also forces the fill kind to FillKind2.const_5, even if
                    // the fill had another type.
                    FillData.method_12().method_1(FillKind2.const_5);
                    FillData.method_12().method_25(ChartEnumMapper.ToPatternKind(value));
                }
            }
        }

        /// <summary>
        /// Texture fill style
        /// </summary>
        public override GradientTextureType Texture
        {
            get
            {
                if (FillType != ShapeFillType.Texture)
                {
                    throw new NotSupportedException("This property suports only if checked texture style.");
                }
                return ChartEnumMapper.ToGradientTextureType(FillData.method_12().method_22());
            }
            set 
            {
                // User-defined textures carry image bytes, which only the CustomTexture overloads
                // supply.
                if (value == GradientTextureType.UserDefined)
                {
                    throw new NotSupportedException("Not apply UserDefined GradientTextureType.");
                }
                // Like Pattern, an unchanged texture leaves the fill kind untouched; a change
                // forces kind FillKind2.const_4 before storing the texture kind.
                if (ChartEnumMapper.ToGradientTextureType(FillData.method_12().method_22()) != value)
                {
                    FillData.method_12().method_1(FillKind2.const_4);
                    FillData.method_12().method_23(ChartEnumMapper.ToTextureKind(value));
                }
            }
        }

        /// <summary>
        /// The access to back color and transparency of fill format
        /// </summary>
        public override OColor BackColorObject
        {
            get
            {
                if (backColorObject == null)
                {
                    // Solid and pattern data keep their two colors in opposite slots: the back
                    // color is class2360_1 for solid and class2360_0 for pattern. ForeColorObject
                    // reads the other slot of each.
                    if (FillType == ShapeFillType.SolidColor)
                    {
                        backColorObject = new OColor(FillData.method_12().method_9().class2360_1);
                    }
                    else if (FillType == ShapeFillType.Pattern)
                    {
                        backColorObject = new OColor(FillData.method_12().method_10().class2360_0);
                    }
                    else
                    {
                        // Other fill types get a standalone wrapper not built from any fill data.
                        backColorObject = new OColor();
                    }
                }
                return backColorObject;
            }
        }

        /// <summary>
        /// The access to fore color and transparency of fill format
        /// </summary>
        public override OColor ForeColorObject
        {
            get
            {
                if (foreColorObject == null)
                {
                    if (FillType == ShapeFillType.SolidColor)
                    {
                        foreColorObject = new OColor(FillData.method_12().method_9().class2360_0);
                    }
                    else if (FillType == ShapeFillType.Pattern)
                    {
                        foreColorObject = new OColor(FillData.method_12().method_10().class2360_1);
                    }
                    else
                    {
                        foreColorObject = new OColor();
                    }
                }

                return foreColorObject;
            }
        }

        /// <summary>
        /// Fill back color ExcelKnownColors value
        /// </summary>
        public override ExcelColors BackKnownColor
        {
            get
            {
                // Resolving a known color needs the workbook, reached through chartShape, so this
                // requires a chart-shape parent.
                return BackColorObject.method_4(chartShape.Worksheet.Workbook);
            }
            set
            {
                BackColorObject.SetKnownColor(value);
                // Color.FromName takes the enum member's name; a name that isn't a known color
                // name gives a Color with ARGB 0.
                FillData.method_5(Color.FromName(value.ToString()));
            }
        }

        /// <summary>
        /// Fill fore color ExcelKnownColors value
        /// </summary>
        public override ExcelColors ForeKnownColor
        {
            get
            {
                return ForeColorObject.method_4(chartShape.Worksheet.Workbook);
            }
            set
            {
                ForeColorObject.SetKnownColor(value);
                FillData.method_7(Color.FromName(value.ToString()));
            }
        }

        /// <summary>
        /// Fill back color Color value (RGB)
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return BackColorObject.method_0(chartShape.Worksheet.Workbook);
            }
            set 
            {
                BackColorObject.method_2(value);
                // Both the cached wrapper and the stored fill data are updated, so later reads
                // agree with what is written.
                FillData.method_5(value);
            }
        }

        /// <summary>
        /// Fill fore color Color value (RGB)
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return ForeColorObject.method_0(chartShape.Worksheet.Workbook);
            }
            set 
            {
                ForeColorObject.method_2(value);
                FillData.method_7(value);
                // A translucent color is copied into the solid-fill value only while that value is
                // still 100, scaled from 0–255 to 0–100 with integer division. For example, A =
                // 128 gives 12800 / 255 = 50, and A = 0 gives 0.
                if (value.A < 255 && FillData.method_12().method_9().method_8() == 100)
                {
                    FillData.method_12().method_9().method_9(value.A * 100 / 255);
                }
            }
        }

        /// <summary>
        /// Gradient preset color
        /// </summary>
        public override GradientPresetType PresetGradientType
        {
            get
            {
                if (FillType != ShapeFillType.Gradient)
                {
                    throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
                }
                // Preset colors exist only when the gradient's color type is Preset; one- and
                // two-color gradients are rejected.
                if (GradientColorType != GradientColorType.Preset)
                {
                    throw new NotSupportedException("This property supported only if checked preset color type.");
                }
                return ChartEnumMapper.ToPublicPreset(FillData.method_12().method_7().method_28());
            }
            set
            {
                if (FillType != ShapeFillType.Gradient)
                {
                    throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
                }
                if (GradientColorType != GradientColorType.Preset)
                {
                    throw new NotSupportedException("This property supported only if checked preset color type.");
                }
                if (PresetGradientType != value)
                {
                    // The preset is swapped while the current style (with const_6 read back as
                    // const_4) and variant are kept.
                    GradientStyle2 style = FillData.method_12().method_7().method_31();
                    if (style == GradientStyle2.const_6)
                    {
                        style = GradientStyle2.const_4;
                    }
                    int variant = FillData.method_12().method_7().method_30();
                    FillData.method_12().method_7().method_21(ChartEnumMapper.ToPresetKind(value), style, variant);
                }
            }
        }

        /// <summary>
        /// Access to user picture.
        /// </summary>
        public override Image Picture
        {
            get
            {
                // Access is allowed for a picture fill or a user-defined texture; any other type
                // throws before the bytes are examined.
                bool flag = false;
                if (FillType == ShapeFillType.Picture)
                {
                    flag = true;
                }
                if (FillType == ShapeFillType.Texture && Texture == GradientTextureType.UserDefined)
                {
                    flag = true;
                }
                if (!flag)
                {
                    throw new NotSupportedException("This property support only if defined user texture or picture");
                }
                // Returns null when no bytes are stored, for example on a texture that hasn't been
                // given an image yet.
                if (FillData.method_12().method_8().method_5() == null)
                {
                    return null;
                }
                // Decodes a new Image from the stored bytes on every read and keeps the latest one
                // in m_picture.
                m_picture = Image.FromStream(new MemoryStream(FillData.method_12().method_8().method_5()));
                return m_picture;
            }
        }

        /// <summary>
        /// Access to user picture name.
        /// </summary>
        public override string PictureName
        {
            get
            {
                bool flag = false;
                if (FillType == ShapeFillType.Picture)
                {
                    flag = true;
                }
                if (FillType == ShapeFillType.Texture && Texture == GradientTextureType.UserDefined)
                {
                    flag = true;
                }
                if (!flag)
                {
                    throw new NotSupportedException("This property support only if defined user texture or picture");
                }
                if (FillData.method_12().method_8().method_5() == null)
                {
                    return null;
                }

                // A stored non-empty name takes precedence; the Custom* methods store an empty
                // name, so after them the name they cached in pictureName is returned.
                if (FillData.method_12().method_8().string_0 != "")
                {
                    pictureName = FillData.method_12().method_8().string_0;
                }
                return pictureName;
            }
        }

        /// <summary>
        /// Return visibility of shape fill.
        /// </summary>
        public override bool Visible
        {
            get 
            {
                // Kinds FillKind2.const_1 and const_0 both count as hidden; every other kind
                // counts as visible.
                if (FillData.method_12().method_0() != FillKind2.const_1 && FillData.method_12().method_0() != FillKind2.const_0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set 
            {
                if (value)
                {
                    // Showing a fill changes the kind only when it is hidden, promoting it to
                    // const_2. A solid, pattern, gradient or texture kind is left as it is, which
                    // lets the fill methods call Visible = true last without undoing their type.
                    if (FillData.method_12().method_0() == FillKind2.const_1 || FillData.method_12().method_0() == FillKind2.const_0)
                    {
                        FillData.method_12().method_1(FillKind2.const_2);
                    }
                }
                else
                {
                    // Hiding always writes const_1, so the previous kind is lost; making the fill
                    // visible again yields const_2, not the earlier type.
                    FillData.method_12().method_1(FillKind2.const_1);
                }
            }
        }

        /// <summary>
        /// Gradient fill rotation angle
        /// </summary>
        public override double GradientDegree
        {
            get
            {
                if (FillType != ShapeFillType.Gradient)
                {
                    throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
                }
                return FillData.method_12().method_16();
            }
            set
            {
                if (FillType != ShapeFillType.Gradient)
                {
                    throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
                }
                // The degree is writable only on gradients whose color type is OneColor.
                if (GradientColorType != GradientColorType.OneColor)
                {
                    throw new NotSupportedException("Not apply one color gradient");
                }
                // Accepts 0.0 through 1.0 inclusive: 0.5 is stored, while 1.2 or -0.1 throw.
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("Gradient degree is out of range.");
                }
                // Written into the nested gradient data; the getter reads it back through
                // method_16 on the fill record, the same value OneColorGradient passes when it
                // rebuilds the gradient.
                FillData.method_12().method_7().method_7().double_0 = value;
            }
        }

        /// <summary>
        /// General degree of transparency (Applicable to all fill colors).
        /// </summary>
        public override double Transparency
        {
            get
            {
                return FillData.method_15();
            }
            set 
            {
                FillData.method_16(value);
            }
        }

        /// <summary>
        /// Picture stretch settings.
        /// </summary>
        public override PicStretch PicStretch
        {
            get
            {
                // The picture data is looked up once and cached. If the lookup chain yields
                // nothing, pictureFill stays null and the read of settings below fails, so this
                // needs a chart that has picture fill data.
                if (pictureFillData == null)
                {
                    pictureFillData = FillData.method_0().method_58().method_64().method_17();
                }
                if (pictureFillData != null && pictureFill == null)
                {
                    pictureFill = pictureFillData.method_12().method_8();
                }
                PictureSettings settings = pictureFill.method_9();
                // The wrapper is created once, but its settings are rebound on every read, so a
                // PicStretch assigned through the setter is attached to the current picture
                // settings on the next get.
                if (picStretch == null)
                {
                    picStretch = new PicStretch();
                }
                picStretch.class2074_0 = settings;
                return picStretch;
            }
            set
            {
                // Only replaces the cached wrapper; its settings are attached by the next get.
                picStretch = value;
            }
        }

        /// <summary>
        /// Tile picture fill.
        /// </summary>
        public override bool Tile
        {
            get
            {
                // Same lazy lookup as PicStretch; reading or writing Tile needs that chain to find
                // picture fill data.
                if (pictureFillData == null)
                {
                    pictureFillData = FillData.method_0().method_58().method_64().method_17();
                }
                if (pictureFillData != null && pictureFill == null)
                {
                    pictureFill = pictureFillData.method_12().method_8();
                }
                return pictureFill.method_7();
            }
            set
            {
                if (pictureFillData == null)
                {
                    pictureFillData = FillData.method_0().method_58().method_64().method_17();
                }
                if (pictureFillData != null && pictureFill == null)
                {
                    pictureFill = pictureFillData.method_12().method_8();
                }
                // This is the same PictureFill flag that the CustomPicture overloads set to false
                // and the CustomTexture overloads set to true.
                pictureFill.method_8(value);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Fill with custom picture
        /// </summary>
        /// <param name="path">Path to picture</param>
        public override void CustomPicture(string path)
        {
            // An empty or null path throws ArgumentException; an existing but unreadable file
            // surfaces as the exception FileStream raises.
            if (path == null || path.Length == 0)
            {
                throw new ArgumentException("Path canot be null or empty.");
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File doesn't exist.");
            }
            // Only the file name without its extension is kept, so "C:\img\logo.png" is remembered
            // as "logo".
            string name = Path.GetFileNameWithoutExtension(path);
            pictureName = name;
            // The kind is set to the texture kind and the stored name cleared so that PictureName
            // falls back to pictureName; the false flag is what distinguishes a picture from a
            // CustomTexture call.
            FillData.method_12().method_1(FillKind2.const_4);
            FillData.method_12().method_8().string_0 = "";
            FillData.method_12().method_8().method_8(false);
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            // The whole file is loaded into one array sized from the stream length and stored as
            // the raw bytes, without conversion.
            byte[] array = new byte[fileStream.Length];
            fileStream.Read(array, 0, (int)fileStream.Length);
            fileStream.Close();
            FillData.method_12().method_8().method_6(array);
        }

        /// <summary>
        /// Fill with custom picture
        /// </summary>
        /// <param name="image">Image instance</param>
        /// <param name="name">Image name with extension</param>
        public override void CustomPicture(Image image, string name)
        {
            // Here the name is kept exactly as given, extension included, unlike the path
            // overloads.
            if (name == null || name.Length == 0)
            {
                throw new ArgumentException("name canot be null or empty.");
            }
            if (image == null)
            {
                throw new ArgumentNullException("im");
            }
            pictureName = name;
            FillData.method_12().method_1(FillKind2.const_4);
            FillData.method_12().method_8().string_0 = "";
            FillData.method_12().method_8().method_8(false);
            MemoryStream memoryStream = new MemoryStream();
            // The image is re-encoded as a metafile by SerializeMetafile, which returns a stream
            // at position 0, so the Read below fills the array from the first byte.
            memoryStream = SerializeMetafile(image);
            byte[] array = new byte[memoryStream.Length];
            memoryStream.Read(array, 0, (int)memoryStream.Length);
            memoryStream.Close();
            FillData.method_12().method_8().method_6(array);
        }

        /// <summary>
        /// Fill with custom texture
        /// </summary>
        /// <param name="path">Path to picture</param>
        public override void CustomTexture(string path)
        {
            if (path == null || path.Length == 0)
            {
                throw new ArgumentException("Path canot be null or empty.");
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File doesn't exist.");
            }
            string name = Path.GetFileNameWithoutExtension(path);
            pictureName = name;
            // Identical to CustomPicture(string) except for the true flag, which makes FillType
            // report Texture rather than Picture for these bytes.
            FillData.method_12().method_1(FillKind2.const_4);
            FillData.method_12().method_8().string_0 = "";
            FillData.method_12().method_8().method_8(true);
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] array = new byte[fileStream.Length];
            fileStream.Read(array, 0, (int)fileStream.Length);
            fileStream.Close();
            FillData.method_12().method_8().method_6(array);
        }

        /// <summary>
        /// Fill with custom texture
        /// </summary>
        /// <param name="image">Image instance</param>
        /// <param name="name">Image name with extension</param>
        public override void CustomTexture(Image image, string name)
        {
            if (name == null || name.Length == 0)
            {
                throw new ArgumentException("name canot be null or empty.");
            }
            if (image == null)
            {
                throw new ArgumentNullException("im");
            }
            pictureName = name;
            FillData.method_12().method_1(FillKind2.const_4);
            FillData.method_12().method_8().string_0 = "";
            // Same as CustomPicture(Image, string) apart from this flag being true.
            FillData.method_12().method_8().method_8(true);
            MemoryStream memoryStream = new MemoryStream();
            memoryStream = SerializeMetafile(image);
            byte[] array = new byte[memoryStream.Length];
            memoryStream.Read(array, 0, (int)memoryStream.Length);
            memoryStream.Close();
            FillData.method_12().method_8().method_6(array);
        }

        /// <summary>
        /// Fill with standart pattern
        /// </summary>
        /// <param name="pattern">Pattern style</param>
        public override void Patterned(GradientPatternType pattern)
        {
            // FillType comes first so the fill is a pattern before Pattern is assigned; Pattern
            // alone skips writing when the stored pattern already equals the request.
            FillType = ShapeFillType.Pattern;
            Pattern = pattern;
            Visible = true;
        }

        /// <summary>
        /// Fill with standart preset gradient
        /// </summary>
        /// <param name="grad">Preset gradient</param>
        public override void PresetGradient(GradientPresetType grad)
        {
            // Defaults to a horizontal style.
            PresetGradient(grad, GradientStyleType.Horizontal);
        }

        /// <summary>
        /// Fill with standart preset gradient
        /// </summary>
        /// <param name="grad">Preset gradient</param>
        /// <param name="shadStyle">Gradient style</param>
        public override void PresetGradient(GradientPresetType grad, GradientStyleType shadStyle)
        {
            // Defaults to the first shading variant.
            PresetGradient(grad, shadStyle, GradientVariantsType.ShadingVariants1);
        }

        /// <summary>
        /// Fill with standart preset gradient
        /// </summary>
        /// <param name="grad">Preset gradient</param>
        /// <param name="shadStyle">Gradient style</param>
        /// <param name="shadVar">Gradient variant</param>
        public override void PresetGradient(GradientPresetType grad, GradientStyleType shadStyle, GradientVariantsType shadVar)
        {
            // The check relies on the order of GradientVariantsType: ShadingVariants3 and 4 sort
            // after ShadingVariants2 and are rejected for From_Center.
            if (shadStyle == GradientStyleType.From_Center && shadVar > GradientVariantsType.ShadingVariants2)
            {
                throw new ArgumentException("From centr style support only var_1 or var_2");
            }
            // Switching the type first seeds a default gradient (see FillType), which the preset
            // call then overwrites with the chosen preset, style and variant.
            FillType = ShapeFillType.Gradient;
            FillData.method_12().method_21(ChartEnumMapper.ToPresetKind(grad), ChartEnumMapper.FromGradientStyleType(shadStyle), ChartEnumMapper.ToGradientVariantsNumber(shadVar));
            Visible = true;
        }

        /// <summary>
        /// Fill with standart preset texture
        /// </summary>
        /// <param name="texture">Texture</param>
        public override void PresetTextured(GradientTextureType texture)
        {
            FillType = ShapeFillType.Texture;
            Texture = texture;
            Visible = true;
        }

        /// <summary>
        /// Fill with standart two color gradient
        /// </summary>
        public override void TwoColorGradient()
        {
            // Defaults to a horizontal style.
            TwoColorGradient(GradientStyleType.Horizontal);
        }

        /// <summary>
        /// Fill with standart two color gradient
        /// </summary>
        /// <param name="style">style of gradient</param>
        public override void TwoColorGradient(GradientStyleType style)
        {
            // Defaults to the first shading variant.
            TwoColorGradient(style, GradientVariantsType.ShadingVariants1);
        }

        /// <summary>
        /// Fill with standart two color gradient
        /// </summary>
        /// <param name="style">style of gradient</param>
        /// <param name="variant">variant of gradient</param>
        public override void TwoColorGradient(GradientStyleType style, GradientVariantsType variant)
        {
            if (style == GradientStyleType.From_Center && variant > GradientVariantsType.ShadingVariants2)
            {
                throw new ArgumentException("From centr style support only var_1 or var_2");
            }
            FillType = ShapeFillType.Gradient;
            // Rebuilds the gradient from its current first and second colors, so set ForeColor and
            // BackColor as needed before or after this call.
            FillData.method_12().method_7().method_24(FillData.method_12().method_7().method_14(), FillData.method_12().method_7().method_17(), ChartEnumMapper.FromGradientStyleType(style), ChartEnumMapper.ToGradientVariantsNumber(variant));
            Visible = true;
        }

        /// <summary>
        /// Fill with standart one color gradient
        /// </summary>
        public override void OneColorGradient()
        {
            // Defaults to a horizontal style.
            OneColorGradient(GradientStyleType.Horizontal);
        }

        /// <summary>
        /// Fill with standart one color gradient
        /// </summary>
        /// <param name="style">style of gradient</param>
        public override void OneColorGradient(GradientStyleType style)
        {
            // Defaults to the first shading variant.
            OneColorGradient(style, GradientVariantsType.ShadingVariants1);
        }        
        
        /// <summary>
        /// Fill with standart one color gradient
        /// </summary>
        /// <param name="style">style of gradient</param>
        /// <param name="variant">variant of gradient</param>
        public override void OneColorGradient(GradientStyleType style, GradientVariantsType variant)
        {
            if (style == GradientStyleType.From_Center && variant > GradientVariantsType.ShadingVariants2)
            {
                throw new ArgumentException("From centr style support only var_1 or var_2");
            }
            FillType = ShapeFillType.Gradient;
            // Rebuilds from the current first color and the current degree (the value
            // GradientDegree returns), replacing only the style and variant.
            FillData.method_12().method_7().method_23(FillData.method_12().method_7().method_14(), FillData.method_12().method_16(), ChartEnumMapper.FromGradientStyleType(style), ChartEnumMapper.ToGradientVariantsNumber(variant));
            Visible = true;
        }

        /// <summary>
        /// Fill with solid color
        /// </summary>
        public override void Solid()
        {
            // Visible is set last so that a hidden kind written by an earlier call is promoted to
            // a visible one.
            FillType = ShapeFillType.SolidColor;
            Visible = true;
        }

        /// <summary>
        /// Correct System.Drawing.GraphicsUnit value to System.Drawing.Imaging.MetafileFrameUnit。
        /// </summary>
        /// <param name="unit">System.Drawing.GraphicsUnit value.</param>
        /// <returns>System.Drawing.Imaging.MetafileFrameUnit value.</returns>
        public static MetafileFrameUnit GetMetaUnit(GraphicsUnit unit)
        {
            // Every defined GraphicsUnit member is handled, so the default branch is reached only
            // for values cast from outside the enum.
            switch (unit)
            {
                default:
                    throw new Exception("The method or operation is not implemented.");
                case GraphicsUnit.World:
                // World and Pixel both map to Pixel; Display maps to GdiCompatible because
                // MetafileFrameUnit has no Display member.
                case GraphicsUnit.Pixel:
                    return MetafileFrameUnit.Pixel;
                case GraphicsUnit.Inch:
                    return MetafileFrameUnit.Inch;
                case GraphicsUnit.Document:
                    return MetafileFrameUnit.Document;
                case GraphicsUnit.Millimeter:
                    return MetafileFrameUnit.Millimeter;
                case GraphicsUnit.Display:
                    return MetafileFrameUnit.GdiCompatible;
                case GraphicsUnit.Point:
                    return MetafileFrameUnit.Point;
            }
        }

        /// <summary>
        /// Get metefile MemoryStream
        /// </summary>
        /// <param name="picture">Mertefile image.</param>
        /// <returns>Metefile's MemoryStream.</returns>
		public static MemoryStream SerializeMetafile(Image picture)
		{
			MemoryStream memoryStream = new MemoryStream();
			if (picture == null)
			{
				// A null picture yields null rather than an empty stream, so callers that read
				// from the result must pass a non-null image.
				return null;
            }
            int height = picture.Height;
            // The bitmap, one pixel larger than the picture each way, serves only to obtain a
            // device context that the Metafile constructor uses as its reference device.
            using (Bitmap bitmap = new Bitmap(picture.Width + 1, height + 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    IntPtr hdc = graphics.GetHdc();
                    GraphicsUnit unit = GraphicsUnit.Pixel;
                    // GetBounds reports the rectangle in the picture's own unit, which GetMetaUnit
                    // then converts to the matching metafile frame unit.
                    RectangleF bounds = picture.GetBounds(ref unit);
                    MetafileFrameUnit frameUnit = GetMetaUnit(unit);
                    using (Metafile metafile = new Metafile(memoryStream, hdc, bounds, frameUnit))
                    {
                        // The HDC is released as soon as the metafile exists, because the Graphics
                        // that owns it can't be used while the handle is held.
                        graphics.ReleaseHdc(hdc);
                        using (Graphics metafileGraphics = Graphics.FromImage(metafile))
                        {
                            // The drawing rectangle is one unit smaller than the bounds each way:
                            // bounds of 100 × 50 give a 99 × 49 rectangle at the same origin.
                            RectangleF drawRect = new RectangleF(bounds.X, bounds.Y, bounds.Width - 1f, bounds.Height - 1f);
                            metafileGraphics.DrawImage(picture, drawRect);
                        }
                    }
                }
            }
			// The using blocks close the metafile graphics and the metafile before this point, and
			// rewinding lets callers read the recorded bytes from the start.
			memoryStream.Position = 0L;
			return memoryStream;
		}
        #endregion
    }
}
