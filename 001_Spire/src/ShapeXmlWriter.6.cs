/*
 * Handles part of exporting shapes as XML. Before each shape's base export it compares the current
 * transform with the last written matrix. When they differ, it flushes pending output and closes
 * any open group element. The private helpers build resource names for line-end caps, pictures,
 * textures and gradient fills, and record each one in a ResourceRegistry table, so repeated uses
 * of the same resource resolve to a single entry. The image helpers also keep, per name, the
 * largest pixel size any use needs. Gradient names are built from rounded angle, period, phase,
 * center and distance values, so fills that round to the same numbers share one entry.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Entity;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using System.Xml;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
    /// <summary>
    /// Returns without calling base.ExportCore when lastMatrix holds exactly the six elements of
    /// the current transform. Otherwise it closes the previous group and exports normally.
    /// </summary>
    protected override void ExportCore()
    {
        if (lastMatrix != null
            && lastMatrix.Elements[0] == transform.M11()
            && lastMatrix.Elements[1] == transform.M12()
            && lastMatrix.Elements[2] == transform.M21()
            && lastMatrix.Elements[3] == transform.M22()
            && lastMatrix.Elements[4] == transform.OffsetX()
            && lastMatrix.Elements[5] == transform.OffsetY())
        {
            return;
        }
        // Finish runs before the group end element is written. groupOpen is then cleared whether
        // or not a group was open, so a later call never writes a second end element for the same
        // group.
        Finish();
        if (groupOpen)
        {
            writer.WriteEndElement();
        }
        groupOpen = false;
        // A transform not reported as identity, but whose six values equal the identity matrix, is
        // replaced by a fresh TransformMatrix before the base export sees it.
        if (!transform.IsIdentity()
            && transform.M11() == 1f
            && transform.M12() == 0f
            && transform.M21() == 0f
            && transform.M22() == 1f
            && transform.OffsetX() == 0f
            && transform.OffsetY() == 0f)
        {
            transform = new TransformMatrix();
        }
        base.ExportCore();
    }

    /// <summary>
    /// Builds the name for a line-end cap from the head/tail prefix, end type, length code, width
    /// code and the four color channels. The dim output receives the cap dimension stored with that
    /// name. For LineEndTypeCode.None, dim stays 0 and no registry entry is touched.
    /// </summary>
    private string GetOrAddColorKey(LineEndTypeCode endType, LineEndLengthCode endLength, LineEndWidthCode endWidth, bool isHead, Color color, out float dim)
    {
        dim = 0f;
        if (endType == LineEndTypeCode.None)
        {
            return AnimationEffectCollection.b("", 14);
        }
        UniqueNameGenerator generator = ResourceRegistry;
        string prefix = isHead ? AnimationEffectCollection.b("", 14) : AnimationEffectCollection.b("", 14);
        // The parts are joined as prefix, type, '_', length as an int, 'x', width as an int, '_',
        // then the A, R, G and B strings, and the result goes through MakeUnique.
        string fileName = generator.MakeUnique(string.Concat(new object[]
        {
            prefix,
            endType,
            '_',
            (int)endLength,
            'x',
            (int)endWidth,
            '_',
            color.A.ToString(AnimationEffectCollection.b("", 14)),
            color.R.ToString(AnimationEffectCollection.b("", 14)),
            color.G.ToString(AnimationEffectCollection.b("", 14)),
            color.B.ToString(AnimationEffectCollection.b("", 14))
        }), AnimationEffectCollection.b("", 14));
        // An existing entry is reused with its cached Dim, so CreateCapPath runs at most once per
        // name.
        if (ResourceRegistry.orderedNames[fileName] != null)
        {
            dim = ((ColorCacheEntry)ResourceRegistry.orderedNames[fileName]).Dim;
            return fileName;
        }
        // When this flag is set, dim stays 0 and that zero is what gets cached for the name.
        if (!FeatureFlags.SkipLineCapGeometry())
        {
            LineFormat2.CreateCapPath(endType, endLength, endWidth, out dim);
        }
        // Stores every input together with dim, so the entry alone describes the cap.
        ResourceRegistry.orderedNames[fileName] = new ColorCacheEntry(endType, endLength, endWidth, isHead, color, dim);
        return fileName;
    }

    /// <summary>
    /// Each x,y pair is scaled by one tenth and by its integer factor, and only x is shifted by
    /// offsetX. For example, scaleX 2, offsetX 5 and position 30 give 2*30*0.1+5 = 11. The array
    /// needs an even length of at least two: an empty array fails at positions[0], and an odd
    /// length fails at i+1.
    /// </summary>
    private static string FormatPointList(int scaleX, int scaleY, float offsetX, float[] positions)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat(AnimationEffectCollection.b("", 4), XmlConvert.ToString(scaleX * positions[0] * 0.1f + offsetX), XmlConvert.ToString(scaleY * positions[1] * 0.1f));
        for (int i = 2; i < positions.Length; i += 2)
        {
            stringBuilder.AppendFormat(AnimationEffectCollection.b("", 4), XmlConvert.ToString(scaleX * positions[i] * 0.1f + offsetX), XmlConvert.ToString(scaleY * positions[i + 1] * 0.1f));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Picks where the bytes come from by format. WMF uses the metafile stream bytes, JPEG uses
    /// imageData.ToBytes, and EMF and every other format use GetBytes. Any format other than WMF,
    /// EMF or JPEG is registered as PNG.
    /// </summary>
    private string WritePictureFill(PictureBase picture, float aScaleSX, float aScaleSY)
    {
        string fileName = ResourceRegistry.MakeUnique(picture.FileExtension(), AnimationEffectCollection.b("", 5));
        if (picture.Format() == ImageFormat.Wmf)
        {
            RegisterImageSize(fileName, new BitmapImage(((MetafileObject)picture.imageData).GetStreamBytes(), fileName), aScaleSX, aScaleSY, ImageFormat.Wmf);
        }
        else if (picture.Format() == ImageFormat.Emf)
        {
            RegisterImageSize(fileName, new BitmapImage(picture.GetBytes(), fileName), aScaleSX, aScaleSY, ImageFormat.Emf);
        }
        else if (picture.Format() == ImageFormat.Jpeg)
        {
            RegisterImageSize(fileName, new BitmapImage(picture.imageData.ToBytes(), fileName), aScaleSX, aScaleSY, ImageFormat.Jpeg);
        }
        else
        {
            RegisterImageSize(fileName, new BitmapImage(picture.GetBytes(), fileName), aScaleSX, aScaleSY, ImageFormat.Png);
        }
        return fileName;
    }

    /// <summary>
    /// Follows the same branching as WritePictureFill, but it tests FormatName and every branch
    /// reads RawData. Only the ImageFormat passed on differs.
    /// </summary>
    private string WriteTextureFill(BitmapImageData imageData, float aScaleSX, float aScaleSY)
    {
        string fileName = ResourceRegistry.MakeUnique(imageData.ResourceName(), AnimationEffectCollection.b("", 1));
        if (imageData.FormatName() == AnimationEffectCollection.b("", 1))
        {
            RegisterImageSize(fileName, new BitmapImage(imageData.RawData(), fileName), aScaleSX, aScaleSY, ImageFormat.Wmf);
        }
        else if (imageData.FormatName() == AnimationEffectCollection.b("", 1))
        {
            RegisterImageSize(fileName, new BitmapImage(imageData.RawData(), fileName), aScaleSX, aScaleSY, ImageFormat.Emf);
        }
        else if (imageData.FormatName() == AnimationEffectCollection.b("", 1))
        {
            RegisterImageSize(fileName, new BitmapImage(imageData.RawData(), fileName), aScaleSX, aScaleSY, ImageFormat.Jpeg);
        }
        else
        {
            RegisterImageSize(fileName, new BitmapImage(imageData.RawData(), fileName), aScaleSX, aScaleSY, ImageFormat.Png);
        }
        return fileName;
    }

    /// <summary>
    /// Maps the scale vectors (sx,0) and (0,sy) through the current transform and rounds their
    /// lengths to get pixel dimensions. For example, with sx 100, sy 50 and a uniform 2x transform,
    /// the result is 200 by 100.
    /// </summary>
    private void RegisterImageSize(string aKey, BitmapImage anImage, float aScaleSX, float aScaleSY, ImageFormat aFormat)
    {
        ImageShape shape = ResourceRegistry.entries[aKey] as ImageShape;
        PointF[] array = new PointF[]
        {
            new PointF(aScaleSX, 0f),
            new PointF(0f, aScaleSY)
        };
        TransformConverter.TransformVectors(transform, array);
        int num = (int)(Math.Sqrt((double)(array[0].X * array[0].X + array[0].Y * array[0].Y)) + 0.5);
        int num2 = (int)(Math.Sqrt((double)(array[1].X * array[1].X + array[1].Y * array[1].Y)) + 0.5);
        // For a name already registered, only the width and height grow to the larger of old and
        // new. The stored image is kept, so one bitmap covers its biggest use and the anImage
        // passed in is not stored.
        if (shape != null)
        {
            shape.PixelWidth = Math.Max(shape.PixelWidth, num);
            shape.PixelHeight = Math.Max(shape.PixelHeight, num2);
            return;
        }
        ResourceRegistry.entries[aKey] = new ImageShape(anImage, num, num2, aFormat);
    }

    /// <summary>
    /// Accepts only gradient fills and throws InvalidOperationException for anything else. Linear
    /// gradients are keyed by angle, period and phase; every other gradient kind is keyed by
    /// center, distances and aspect.
    /// </summary>
    private string WriteShapeGeometry(ShapeFill fill)
    {
        if (fill.FillType() != FillType.Gradient)
        {
            throw new InvalidOperationException(AnimationEffectCollection.b("", 2));
        }
        float angle = fill.ComputeAngle() + fill.Rotation();
        SortedList stops = fill.BuildColorStops(true);
        string fileName;
        if (fill.GradientKind() == BrushKind.Linear)
        {
            // Brings the angle into the range [0, 360), since % keeps the sign of a negative
            // angle.
            angle %= 360f;
            if (angle < 0f)
            {
                angle += 360f;
            }
            // Angles of 180 or more are folded back by 180 degrees, and each stop position p
            // becomes 1-p, so the same gradient is described pointing the other way. For example,
            // 250 degrees becomes 70, and a stop at 0.2 moves to 0.8.
            if (angle >= 180f)
            {
                angle -= 180f;
                int count = stops.Count;
                SortedList positions = new SortedList(count);
                for (int i = 0; i < count; i++)
                {
                    positions.Add(1f - (float)stops.GetKey(i), stops.GetByIndex(i));
                }
                stops = positions;
            }
            // Rounds to the nearest whole degree, so 70.6 becomes 71. The int cast later keeps
            // this value.
            angle = (int)(angle / 1f + 0.5f);
            RectangleF rectangle = fill.Bounds();
            float value;
            float min;
            float max;
            // With a rotation beyond 0.1 degrees, the rectangle corners are first rotated back by
            // the fill rotation around its center. Otherwise the four unrotated corners are
            // projected directly. Either way, min and max bound the corners along the angle.
            if (Math.Abs(fill.Rotation()) > 0.1)
            {
                PointF[] array = new PointF[]
                {
                    new PointF(rectangle.Left, rectangle.Top),
                    new PointF(rectangle.Right, rectangle.Top),
                    new PointF(rectangle.Right, rectangle.Bottom),
                    new PointF(rectangle.Left, rectangle.Bottom)
                };
                Matrix matrix = new Matrix();
                matrix.RotateAt(-fill.Rotation(), fill.Center());
                matrix.TransformPoints(array);
                value = ProjectAlongAngle(array[0].X, array[0].Y, angle);
                min = max = value;
                for (int i = 1; i < array.Length; i++)
                {
                    value = ProjectAlongAngle(array[i].X, array[i].Y, angle);
                    if (min > value)
                    {
                        min = value;
                    }
                    if (max < value)
                    {
                        max = value;
                    }
                }
            }
            else
            {
                value = ProjectAlongAngle(rectangle.Left, rectangle.Top, angle);
                min = max = value;
                value = ProjectAlongAngle(rectangle.Right, rectangle.Top, angle);
                if (min > value)
                {
                    min = value;
                }
                if (max < value)
                {
                    max = value;
                }
                value = ProjectAlongAngle(rectangle.Right, rectangle.Bottom, angle);
                if (min > value)
                {
                    min = value;
                }
                if (max < value)
                {
                    max = value;
                }
                value = ProjectAlongAngle(rectangle.Left, rectangle.Bottom, angle);
                if (min > value)
                {
                    min = value;
                }
                if (max < value)
                {
                    max = value;
                }
            }
            // The period is twice the projected span, and the phase is min folded into [0,
            // period). For example, min -30 and max 20 give period 100 and phase 70. The key then
            // stores period*4096 rounded, 409600, and the phase in 256ths of the period, 179.
            float period = (max - min) * 2f;
            float phase = min % period;
            if (phase < 0f)
            {
                phase += period;
            }
            GradientKey gradientKey = new GradientKey((int)angle, stops, (int)Math.Round((double)(period * 4096f)), (int)Math.Round((double)(phase / period * 256f)));
            fileName = string.Concat(new object[]
            {
                AnimationEffectCollection.b("", 2),
                FormatColorStops(stops),
                '_',
                XmlConvert.ToString(gradientKey.Angle),
                '_',
                gradientKey.Phase.ToString(AnimationEffectCollection.b("", 2)),
                '_',
                gradientKey.Period.ToString(AnimationEffectCollection.b("", 2))
            });
            // Only the first GradientKey for a name is kept; later identical names return without
            // replacing it.
            if (ResourceRegistry.usedNames[fileName] == null)
            {
                ResourceRegistry.usedNames[fileName] = gradientKey;
            }
            return fileName;
        }

        float total = 0f;
        RectangleF bounds = fill.Bounds();
        // A zero width becomes 1 so the aspect division below never divides by zero.
        if (bounds.Width == 0f)
        {
            bounds.Width = 1f;
        }
        // The height-to-width ratio is truncated to sixteenths, with a minimum of 1. For example,
        // 50 by 200 gives 4 and scale 0.25, while 10 by 200 gives 0.8, which truncates to 0 and is
        // raised to 1.
        int aspect = (int)(bounds.Height / bounds.Width * 16f);
        if (aspect == 0)
        {
            aspect = 1;
        }
        float scale = aspect / 16f;
        float centerX;
        float centerY;
        // The four corner kinds start the gradient at that corner. Every other kind starts at the
        // rectangle center.
        switch (fill.GradientKind())
        {
            case BrushKind.FromTopLeft:
                centerX = bounds.Left;
                centerY = bounds.Top;
                break;
            case BrushKind.FromTopRight:
                centerX = bounds.Right;
                centerY = bounds.Top;
                break;
            case BrushKind.FromBottomLeft:
                centerX = bounds.Left;
                centerY = bounds.Bottom;
                break;
            case BrushKind.FromBottomRight:
                centerX = bounds.Right;
                centerY = bounds.Bottom;
                break;
            default:
                centerX = (bounds.Left + bounds.Right) / 2f;
                centerY = (bounds.Top + bounds.Bottom) / 2f;
                break;
        }
        float maxDistance;
        int pointCount;
        // A path with at least three points supplies the sample points. Otherwise the four
        // rectangle corners are used. Both branches collect the largest distance and the sum, and
        // pointCount turns the sum into a mean.
        if (fill.Path() != null && fill.Path().PointCount >= 3)
        {
            PointF[] pathPoints = fill.Path().PathPoints;
            maxDistance = 0f;
            for (int i = 0; i < pathPoints.Length; i++)
            {
                float distance = ScaledDistance(centerX, centerY, pathPoints[i].X, pathPoints[i].Y, scale);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                }
                total += distance;
            }
            pointCount = pathPoints.Length;
        }
        else
        {
            maxDistance = ScaledDistance(centerX, centerY, bounds.Left, bounds.Top, scale);
            total += maxDistance;
            float distance = ScaledDistance(centerX, centerY, bounds.Right, bounds.Top, scale);
            if (distance > maxDistance)
            {
                maxDistance = distance;
            }
            total += distance;
            distance = ScaledDistance(centerX, centerY, bounds.Right, bounds.Bottom, scale);
            total += distance;
            if (distance > maxDistance)
            {
                maxDistance = distance;
            }
            distance = ScaledDistance(centerX, centerY, bounds.Left, bounds.Bottom, scale);
            total += distance;
            if (distance > maxDistance)
            {
                maxDistance = distance;
            }
            pointCount = 4;
        }
        // The center, largest distance and mean are each converted to int after adding 0.5, so
        // nearby fills can produce the same GridSpec and name.
        GridSpec gridSpec = new GridSpec(stops, (int)(centerX + 0.5), (int)(centerY + 0.5), (int)(maxDistance + 0.5), (int)(total / pointCount + 0.5), aspect);
        fileName = string.Concat(new object[]
        {
            AnimationEffectCollection.b("", 2),
            FormatColorStops(stops),
            '_',
            XmlConvert.ToString(gridSpec.OriginX),
            '_',
            XmlConvert.ToString(gridSpec.OriginY),
            '_',
            XmlConvert.ToString(gridSpec.MaxDistance),
            '_',
            XmlConvert.ToString(gridSpec.MeanDistance),
            '_',
            gridSpec.AspectSteps.ToString(AnimationEffectCollection.b("", 2))
        });
        // As in the linear case, the first GridSpec stored for a name is kept.
        if (ResourceRegistry.counters[fileName] == null)
        {
            ResourceRegistry.counters[fileName] = gridSpec;
        }
        return fileName;
    }
}
