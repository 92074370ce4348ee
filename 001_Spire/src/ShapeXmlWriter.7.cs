/*
 * Turns pattern, texture and picture fills into cache keys, building or registering each image and
 * storing its placement and optional rotation in the ResourceRegistry tables. Each Get*FillId
 * method returns "" unless the fill has its own type. Otherwise it builds a key from the fill's
 * content and geometry, appends a rotation suffix from ColorNameHelper, and returns early when
 * that key is already cached. ColorNameHelper pairs a GDI+ Matrix with a kind tag, so rotations
 * and translations print in short forms and other matrices print all six elements. The static
 * constructor fills point tables and a dash-pattern dictionary, and the small nested classes only
 * hold their constructor values.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
    #region convert

    private string GetPatternFillId(ShapeFill fill)
    {
        string key;
        string imageName;
        ColorNameHelper matrix;
        string suffix;
        Image image;
        Color foreground;
        Color background;

        if (fill.FillType() != Spire.Presentation.Converter.Entity.FillType.Pattern)
        {
            return "";
        }
        foreground = fill.FillColor();
        background = fill.SecondaryColor();
        // The base key is the pattern text, '_', the foreground A, R, G and B channels each
        // formatted with the same format string, '_', then the background channels, so fills with
        // equal pattern and colors share one key and one bitmap.
        key = string.Concat(new object[]
        {
            fill.PatternFill().ToString(),
            '_',
            foreground.A.ToString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)),
            foreground.R.ToString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)),
            foreground.G.ToString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)),
            foreground.B.ToString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)),
            '_',
            background.A.ToString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)),
            background.R.ToString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)),
            background.G.ToString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)),
            background.B.ToString(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6))
        });
        // imageName comes from the key before the rotation suffix is added, so rotated and
        // unrotated uses of the same pattern and colors share an image name and differ only in the
        // cache key.
        imageName = ResourceRegistry.MakeUnique(key, Spire.Presentation.Collections.AnimationEffectCollection.b("", 6));
        matrix = null;
        // A rotation of zero skips the helper. A whole multiple of 360, such as 720, still reaches
        // CreateRotation but comes back as an empty helper whose FormatTransform is "", so no
        // suffix is added.
        if (fill.Rotation() != 0f)
        {
            matrix = ColorNameHelper.CreateRotation(fill.Rotation(), fill.Center().X, fill.Center().Y);
        }
        suffix = ColorNameHelper.FormatOrEmpty(matrix);
        if (suffix.Length != 0)
        {
            suffix = "_" + suffix;
        }
        key = ResourceRegistry.MakeUnique(key + suffix, Spire.Presentation.Collections.AnimationEffectCollection.b("", 6));
        // A hit in keys returns before CreatePatternBitmap, so each distinct key builds and
        // registers its bitmap once.
        if (ResourceRegistry.keys[key] != null)
        {
            return key;
        }
        image = fill.CreatePatternBitmap();
        // The registered size is the pixel size times lmj, while the cache entry below keeps the
        // unscaled pixel width and height with a zero origin.
        RegisterImageSize(imageName, new BitmapImage(image, Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)), image.Width * lmj, image.Height * lmj, ImageFormat.Png);
        ResourceRegistry.keys[key] = new CacheEntry(imageName, image.Width, image.Height, matrix);
        return key;
    }

    private string GetTextureFillId(ShapeFill fill)
    {
        string r0_String;
        string str;
        int num;
        int num2;
        int size;
        int length;
        string str3;
        ColorNameHelper paramMatrix;
        RectangleF empty;
        BitmapImage img;

        if (fill.FillType() != Spire.Presentation.Converter.Entity.FillType.Texture)
        {
            return "";
        }
        r0_String = fill.ResourceName();
        str = ResourceRegistry.MakeUnique(r0_String, Spire.Presentation.Collections.AnimationEffectCollection.b("", 4));
        empty = fill.ComputePictureBounds(lmi);
        // Wrapping the origin by the tile size keeps only the offset inside one tile, e.g. X = 250
        // with Width = 100 gives 50; C# % keeps the sign of the left side, so X = -30 stays -30.
        empty.X %= empty.Width;
        empty.Y %= empty.Height;
        // Width and height come from the rounded right and bottom edges minus the rounded origin,
        // not from rounding the size: X = 0.4, Width = 10.2 gives num = 0, Right 10.6 rounds to
        // 11, so size = 11. Math.Round rounds halves to even, so 2.5 becomes 2.
        num = (int) Math.Round((double) empty.X);
        num2 = (int) Math.Round((double) empty.Y);
        size = ((int) Math.Round((double) empty.Right)) - num;
        length = ((int) Math.Round((double) empty.Bottom)) - num2;
        paramMatrix = null;
        if (fill.Rotation() != 0f)
        {
            paramMatrix = ColorNameHelper.CreateRotation(fill.Rotation(), fill.Center().X, fill.Center().Y);
        }
        str3 = ColorNameHelper.FormatOrEmpty(paramMatrix);
        if (str3.Length != 0)
        {
            str3 = "_" + str3;
        }
        r0_String = ResourceRegistry.MakeUnique(
            string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), r0_String, XmlConvert.ToString(num), XmlConvert.ToString(num2), XmlConvert.ToString(size), XmlConvert.ToString(length), str3),
            Spire.Presentation.Collections.AnimationEffectCollection.b("", 4));
        // A hit in values returns before ResolveImage, so each distinct texture key registers its
        // image once.
        if (ResourceRegistry.values[r0_String] != null)
        {
            return r0_String;
        }
        img = fill.ResolveImage();
        // The format passed here is null, unlike the Png used for pattern and picture fills.
        RegisterImageSize(str, img, img.tlq() * lmj, img.tlr() * lmj, (ImageFormat) null);
        ResourceRegistry.values[r0_String] = new CacheEntry(str, num, num2, size, length, paramMatrix);
        return r0_String;
    }

    private string GetPictureFillId(ShapeFill fill)
    {
        BitmapImage img;
        string r0_String;
        string str;
        int num;
        int num2;
        int size;
        int length;
        ColorNameHelper paramMatrix;
        string str3;
        float num5;
        RectangleF bounds;

        if (fill.FillType() != Spire.Presentation.Converter.Entity.FillType.Picture)
        {
            return "";
        }
        img = fill.ResolveImage();
        r0_String = fill.ResourceName();
        str = ResourceRegistry.MakeUnique(r0_String, Spire.Presentation.Collections.AnimationEffectCollection.b("", 14));
        // Bounds are divided by 8 while FeatureFlags.isActive is set and by 1 otherwise before
        // they become integers.
        if (FeatureFlags.isActive)
        {
            num5 = 8f;
        }
        else
        {
            num5 = 1f;
        }
        bounds = fill.Bounds();
        // Adding 0.5 and casting truncates toward zero, which rounds halves up for non-negative
        // values: X = 20 with divisor 8 gives 2.5 + 0.5 = 3. A negative value moves toward zero,
        // e.g. -1.7 becomes -1.
        num = (int) (bounds.X / num5 + 0.5);
        num2 = (int) (bounds.Y / num5 + 0.5);
        size = (int) (bounds.Width / num5 + 0.5);
        length = (int) (bounds.Height / num5 + 0.5);
        // The image is registered at the computed size on every call, before the cache check,
        // whereas the pattern and texture methods register only on a miss.
        RegisterImageSize(str, img, (float) size, (float) length, ImageFormat.Png);
        paramMatrix = null;
        if (fill.Rotation() != 0f)
        {
            paramMatrix = ColorNameHelper.CreateRotation(fill.Rotation(), fill.Center().X, fill.Center().Y);
        }
        str3 = ColorNameHelper.FormatOrEmpty(paramMatrix);
        if (str3.Length != 0)
        {
            str3 = "_" + str3;
        }
        // The key is a prefix string, the name, the four integers each preceded by "_", then the
        // rotation suffix; name "p" with 3, 4, 10, 20 and no rotation gives prefix +
        // "p_3_4_10_20".
        r0_String = ResourceRegistry.MakeUnique(
            Spire.Presentation.Collections.AnimationEffectCollection.b("", 14) + r0_String
                + "_" + XmlConvert.ToString(num)
                + "_" + XmlConvert.ToString(num2)
                + "_" + XmlConvert.ToString(size)
                + "_" + XmlConvert.ToString(length)
                + str3,
            Spire.Presentation.Collections.AnimationEffectCollection.b("", 14));
        if (ResourceRegistry.prefixes[r0_String] != null)
        {
            return r0_String;
        }
        // Picture entries go into prefixes as ClipEntry, apart from the CacheEntry tables used for
        // patterns and textures.
        ResourceRegistry.prefixes[r0_String] = new ClipEntry(str, num, num2, size, length, paramMatrix);
        return r0_String;
    }

    #endregion

    /// <summary>
    /// Projects the point (x, y) onto the unit direction at angle degrees as x·cos + y·sin after
    /// converting degrees to radians; x = 3, y = 4 gives 3 at angle 0 and about 4 at angle 90.
    /// </summary>
    private static float transformedColor(float x, float y, float angle)
    {
        return (float) ((x * Math.Cos((angle / 180f) * 3.1415926535897931)) + (y * Math.Sin((angle / 180f) * 3.1415926535897931)));
    }

    /// <summary>
    /// Euclidean distance after dividing the y difference by yScale: (0,0) to (3,8) with yScale 2
    /// gives dy = 4 and sqrt(9 + 16) = 5. A yScale of zero gives infinity, or NaN when y1 equals
    /// y2.
    /// </summary>
    private static float ScaledDistance(float x1, float y1, float x2, float y2, float yScale)
    {
        float num = x1 - x2;
        float num2 = (y1 - y2) / yScale;
        return (float) Math.Sqrt((double) ((num * num) + (num2 * num2)));
    }

    /// <summary>
    /// Keeps a one-entry memo: lna holds the last style text and lmz its looked-up kind, so
    /// repeated calls with the same text skip llh. String == compares by value, so equal text from
    /// different instances still hits. Enabled returns true, Default defers to AutoReverse, and any
    /// other kind returns false.
    /// </summary>
    private bool IsStyleEnabled(TextStyle2 style)
    {
        string text = style.gth();
        AnimationSequence.EffectKind kind;

        if (lna == text)
        {
            kind = lmz;
        }
        else
        {
            kind = FeatureFlags.Effects().llh(text);
            lna = text;
            lmz = kind;
        }
        if (kind == AnimationSequence.EffectKind.Enabled)
        {
            return true;
        }
        if (kind != AnimationSequence.EffectKind.Default)
        {
            return false;
        }
        return FeatureFlags.AutoReverse();
    }

    /// <summary>
    /// Reads FeatureFlags.Repeat() on every access, with no memo as in IsStyleEnabled.
    /// </summary>
    private bool RepeatEnabled
    {
        get
        {
            return FeatureFlags.Repeat();
        }
    }

    static ShapeXmlWriter()
    {
        // Flat x,y coordinate lists: lme and lmf each hold a three-point list and its mirror with
        // x negated, lmf placing the origin in the middle instead of first. lmg holds mirrored
        // four-point lists, and lmh one four-point list symmetric about both axes.
        lme = new float[][]
        {
            new float[] { 0f, 0f, 10f, -5f, 10f, 5f },
            new float[] { 0f, 0f, -10f, -5f, -10f, 5f }
        };
        lmf = new float[][]
        {
            new float[] { 10f, -5f, 0f, 0f, 10f, 5f },
            new float[] { -10f, -5f, 0f, 0f, -10f, 5f }
        };
        lmg = new float[][]
        {
            new float[] { 6f, 0f, 10f, 5f, 0f, 0f, 10f, -5f },
            new float[] { -6f, 0f, -10f, 5f, 0f, 0f, -10f, -5f }
        };
        lmh = new float[][]
        {
            new float[] { 0f, -5f, -5f, 0f, 0f, 5f, 5f, 0f }
        };
        // lne maps each LineDashCode to an array with an even count of values; ListDictionary
        // searches linearly, which suits ten entries, and Add throws ArgumentException if a code
        // is added twice.
        lne = new ListDictionary();
        lne.Add(LineDashCode.SystemDot, new float[] { 1f, 1f });
        lne.Add(LineDashCode.SystemDash, new float[] { 3f, 1f });
        lne.Add(LineDashCode.SystemDashDot, new float[] { 3f, 1f, 1f, 1f });
        lne.Add(LineDashCode.SystemDashDotDot, new float[] { 3f, 1f, 1f, 1f, 1f, 1f });
        lne.Add(LineDashCode.Dot, new float[] { 1f, 3f });
        lne.Add(LineDashCode.Dash, new float[] { 4f, 3f });
        lne.Add(LineDashCode.DashDot, new float[] { 4f, 3f, 1f, 3f });
        lne.Add(LineDashCode.LongDash, new float[] { 8f, 3f });
        lne.Add(LineDashCode.LongDashDot, new float[] { 8f, 3f, 1f, 3f });
        lne.Add(LineDashCode.LongDashDotDot, new float[] { 8f, 3f, 1f, 3f, 1f, 3f });
    }

    private partial class ColorCacheEntry
    {
        /// <summary>
        /// Stores each argument unchanged in lnn through lns.
        /// </summary>
        public ColorCacheEntry(LineEndTypeCode endType, LineEndLengthCode endLength, LineEndWidthCode endWidth, bool flag, Color color, float lineWidth)
        {
            lnn = endType;
            lno = endLength;
            lnp = endWidth;
            lnq = flag;
            lnr = color;
            lns = lineWidth;
        }
    }

    private sealed partial class ImageShape
    {
        public ImageShape(BitmapImage image, int width, int height, ImageFormat format)
        {
            lnt = image;
            lnu = width;
            lnv = height;
            lnw = format;
        }
    }

    private sealed partial class GradientKey
    {
        public GradientKey(int kind, SortedList stops, int first, int second)
        {
            lnx = kind;
            lny = stops;
            lnz = first;
            loa = second;
        }
    }

    private sealed partial class GridSpec
    {
        public GridSpec(SortedList stops, int first, int second, int third, int fourth, int fifth)
        {
            lob = stops;
            loc = first;
            lod = second;
            loe = third;
            lof = fourth;
            log = fifth;
        }
    }

    private sealed partial class CacheEntry
    {
        /// <summary>
        /// This overload sets the origin loi and loj to zero and serves pattern bitmaps, which have
        /// no offset; the overload below takes an explicit origin and serves texture fills.
        /// </summary>
        public CacheEntry(string name, int width, int height, ColorNameHelper transform)
        {
            loh = name;
            loi = loj = 0;
            lok = width;
            lol = height;
            lom = transform;
        }

        public CacheEntry(string name, int x, int y, int width, int height, ColorNameHelper transform)
        {
            loh = name;
            loi = x;
            loj = y;
            lok = width;
            lol = height;
            lom = transform;
        }
    }

    private sealed partial class ClipEntry
    {
        /// <summary>
        /// Holds the same six values as the second CacheEntry constructor, kept as its own type for
        /// the prefixes table.
        /// </summary>
        public ClipEntry(string name, int x, int y, int width, int height, ColorNameHelper transform)
        {
            lon = name;
            loo = x;
            lop = y;
            loq = width;
            lor = height;
            los = transform;
        }
    }

    private sealed partial class ColorNameHelper
    {
        /// <summary>
        /// A null or identity matrix gets kind None, so FormatTransform returns "" and IsIdentity
        /// is true. Any other matrix gets kind Matrix and prints all six elements, even when it is
        /// a pure rotation.
        /// </summary>
        private void Initialize(Matrix matrix)
        {
            if (matrix == null || matrix.IsIdentity)
            {
                lot = TransformKind.None;
                lou = matrix;
                return;
            }
            lot = TransformKind.Matrix;
            lou = matrix;
        }

        public ColorNameHelper(Matrix matrix)
        {
            this.Initialize(matrix);
        }

        public static ColorNameHelper CreateEmpty()
        {
            return new ColorNameHelper(TransformKind.None, (Matrix) null, 0f, 0f, 0f);
        }

        /// <summary>
        /// Normalizes the angle to [0, 360): -90 % 360 is -90, plus 360 gives 270; 720 becomes 0
        /// and returns the empty helper with no matrix. Angle and center are also stored apart, so
        /// FormatTransform prints them instead of reading the matrix.
        /// </summary>
        public static ColorNameHelper CreateRotation(float angle, float centerX, float centerY)
        {
            angle %= 360f;
            if (angle < 0f)
            {
                angle += 360f;
            }
            if (angle == 0f)
            {
                return CreateEmpty();
            }
            Matrix matrix = new Matrix();
            matrix.RotateAt(angle, new PointF(centerX, centerY));
            return new ColorNameHelper(TransformKind.Rotate, matrix, angle, centerX, centerY);
        }

        /// <summary>
        /// A zero offset returns the empty helper; otherwise the matrix is (1, 0, 0, 1, dx, dy), so
        /// Elements[4] and Elements[5] hold dx and dy.
        /// </summary>
        public static ColorNameHelper CreateTranslation(float dx, float dy)
        {
            if (dx == 0f && dy == 0f)
            {
                return CreateEmpty();
            }
            return new ColorNameHelper(TransformKind.Translate, new Matrix(1f, 0f, 0f, 1f, dx, dy), 0f, 0f, 0f);
        }

        private ColorNameHelper(TransformKind kind, Matrix matrix, float angle, float centerX, float centerY)
        {
            lot = kind;
            lou = matrix;
            lov = angle;
            low = centerX;
            lox = centerY;
        }

        /// <summary>
        /// Matrix.Elements is ordered m11, m12, m21, m22, dx, dy: Scale prints indices 0 and 3,
        /// Translate 4 and 5, and Matrix all six, while Rotate prints the stored angle and center.
        /// None and any unlisted kind give "", which callers treat as no suffix.
        /// </summary>
        public string FormatTransform
        {
            get
            {
                switch (lot)
                {
                    case TransformKind.Scale:
                        return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13), XmlConvert.ToString(lou.Elements[0]), XmlConvert.ToString(lou.Elements[3]));
                    case TransformKind.Translate:
                        return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13), XmlConvert.ToString(lou.Elements[4]), XmlConvert.ToString(lou.Elements[5]));
                    case TransformKind.Rotate:
                        return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13), XmlConvert.ToString(lov), XmlConvert.ToString(low), XmlConvert.ToString(lox));
                    case TransformKind.Matrix:
                        return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13),
                            XmlConvert.ToString(lou.Elements[0]),
                            XmlConvert.ToString(lou.Elements[1]),
                            XmlConvert.ToString(lou.Elements[2]),
                            XmlConvert.ToString(lou.Elements[3]),
                            XmlConvert.ToString(lou.Elements[4]),
                            XmlConvert.ToString(lou.Elements[5]));
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Drops arguments that can be implied: a translation with dy = 0 prints only dx, a scale
        /// with equal factors prints one value, and a rotation prints all three values when centerY
        /// is nonzero, angle and centerX when only centerX is nonzero, else the angle alone; (30,
        /// 5, 0) prints two values. Unlike FormatTransform, None returns null.
        /// </summary>
        public string FormatTransformCompact
        {
            get
            {
                switch (lot)
                {
                    case TransformKind.Translate:
                        if (lou.Elements[5] != 0f)
                        {
                            return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), XmlConvert.ToString(lou.Elements[4]), XmlConvert.ToString(lou.Elements[5]));
                        }
                        return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), XmlConvert.ToString(lou.Elements[4]));
                    case TransformKind.Scale:
                        if (lou.Elements[3] != lou.Elements[0])
                        {
                            return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), XmlConvert.ToString(lou.Elements[0]), XmlConvert.ToString(lou.Elements[3]));
                        }
                        return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), XmlConvert.ToString(lou.Elements[0]));
                    case TransformKind.Rotate:
                        if (lox != 0f)
                        {
                            return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), XmlConvert.ToString(lov), XmlConvert.ToString(low), XmlConvert.ToString(lox));
                        }
                        if (low != 0f)
                        {
                            return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), XmlConvert.ToString(lov), XmlConvert.ToString(low));
                        }
                        return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), XmlConvert.ToString(lov));
                    case TransformKind.Matrix:
                        return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6),
                            XmlConvert.ToString(lou.Elements[0]),
                            XmlConvert.ToString(lou.Elements[1]),
                            XmlConvert.ToString(lou.Elements[2]),
                            XmlConvert.ToString(lou.Elements[3]),
                            XmlConvert.ToString(lou.Elements[4]),
                            XmlConvert.ToString(lou.Elements[5]));
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Gives the full form and "" for a null helper, so callers can test Length without a null
        /// check; FormatOrNull below gives the compact form and can return null both for a null
        /// helper and for kind None.
        /// </summary>
        public static string FormatOrEmpty(ColorNameHelper transform)
        {
            if (transform == null)
            {
                return "";
            }
            return transform.FormatTransform;
        }

        public static string FormatOrNull(ColorNameHelper transform)
        {
            if (transform == null)
            {
                return null;
            }
            return transform.FormatTransformCompact;
        }

        /// <summary>
        /// True only for kind None; because CreateRotation returns the empty helper for whole
        /// turns, a rotation by 360 reports true.
        /// </summary>
        public bool IsIdentity
        {
            get
            {
                return lot == TransformKind.None;
            }
        }
    }
}
