/// <summary>
/// Draws shapes, pictures and text onto the base class's graphics for a bitmap, mapping logical
/// units to pixels. The constructor turns the bitmap's pixel size and the logical size into scale
/// values stored as pixels × 576 per logical unit. SetTransform installs the current
/// TransformMatrix on graphics, followed by that scale. DrawString builds the text as a
/// GraphicsPath, either as one string or segment by segment, adds underline bars, then fills it
/// plainly or with a shadow or emboss.
/// </summary>
internal sealed class ScaledImageCanvas : ShapeRenderer3
{
    private System.Collections.Hashtable cache;
    private System.Drawing.Bitmap sourceBitmap;
    private float scaleX;
    private float scaleY;
    private TransformMatrix transform;

    #region 构造函数

    public ScaledImageCanvas(System.Drawing.Bitmap A_0, float A_1, float A_2) : base(A_0)
    {
        cache = new System.Collections.Hashtable();
        sourceBitmap = A_0;
        // For example, a 1152-pixel-wide bitmap with logical width A_1 = 576 gives scaleX = 576 ×
        // 1152 / 576 = 1152, which SetTransform turns into 1152 / 576 = 2 pixels per unit.
        scaleX = 576f * A_0.Width / A_1;
        scaleY = 576f * A_0.Height / A_2;
        // This must run after scaleX and scaleY are set, because SetTransform reads them through
        // GetLeft and GetTop.
        SetTransform(new TransformMatrix());

    }

    #endregion
    [System.Runtime.CompilerServices.SpecialName]
    public override System.Collections.Hashtable Cache()
    {
        return cache;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override float GetLeft()
    {
        return scaleX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override float GetTop()
    {
        return scaleY;
    }

    /// <summary>
    /// Recovers the constructor's logical width, truncated to int: 1152 × 576 / 1152 = 576.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int SourceWidth()
    {
        return (int)(sourceBitmap.Width * 576d / scaleX);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int Height()
    {
        return (int)(sourceBitmap.Height * 576d / scaleY);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override TransformMatrix GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// Keeps a clone as the current transform and loads another clone, converted to a GDI+ matrix,
    /// into graphics. With null, graphics gets only the pixel scale. OnTransformChanged is raised
    /// in both cases.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected override void SetTransform(TransformMatrix A_0)
    {
        if (A_0 != null)
        {
            transform = A_0.Clone();
            graphics.Transform = TransformConverter.ToMatrix(A_0.Clone());
            // Append applies the scale last, so a point is first moved by the TransformMatrix in
            // logical units and then converted to pixels.
            graphics.ScaleTransform(GetLeft() / 576f, GetTop() / 576f, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        else
        {
            transform = null;
            graphics.Transform = new System.Drawing.Drawing2D.Matrix(GetLeft() / 576f, 0f, 0f, GetTop() / 576f, 0f, 0f);
        }
        OnTransformChanged();
    }

    /// <summary>
    /// The fill is drawn before the outline so the stroke lies on top. The finally block disposes
    /// whatever was created, even if drawing throws.
    /// </summary>
    public override void DrawPath(System.Drawing.Drawing2D.GraphicsPath A_0, LineFormat2 A_1, ShapeFill A_2)
    {
        System.Drawing.Brush brush = null;
        System.Drawing.Pen pen = null;
        try
        {
            if (A_2 != null && A_2.FillType() != FillFormatType.None)
            {
                brush = A_2.CreateBrush();
                graphics.FillPath(brush, A_0);
            }

            if (A_1 != null && A_1.HasLine())
            {
                pen = A_1.GetPen();
                graphics.DrawPath(pen, A_0);
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }


    public override void DrawImage(PictureBase A_0, System.Drawing.RectangleF A_1, System.Drawing.RectangleF A_2, ImageAttributes A_3)
    {
        // WMF and EMF pictures are drawn straight from their thumbnail, so A_3's transparent
        // colour is not applied to them.
        if ((A_0.Format() == System.Drawing.Imaging.ImageFormat.Wmf) || (A_0.Format() == System.Drawing.Imaging.ImageFormat.Emf))
        {
            graphics.DrawImage(A_0.Thumbnail(), A_1, A_2, System.Drawing.GraphicsUnit.Pixel);
            return;
        }

        // Other formats are copied into a new bitmap of the picture's truncated Width and Height,
        // so MakeTransparent changes that copy rather than the thumbnail.
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(A_0.Thumbnail(), (int)A_0.Width(), (int)A_0.Height());
        if (A_3 != null)
        {
            if (A_3.TransparentColor() != System.Drawing.Color.Empty)
            {
                bitmap.MakeTransparent(A_3.TransparentColor());
            }
        }
        graphics.DrawImage(bitmap, A_1, A_2, System.Drawing.GraphicsUnit.Pixel);
        bitmap.Dispose();
    }


    public override void DrawImage(System.Drawing.Image A_0, int A_1, int A_2)
    {
        graphics.DrawImage(A_0, A_1, A_2);
    }

    public override void DrawImage(BitmapImageData A_0, System.Drawing.RectangleF A_1, System.Drawing.RectangleF A_2, ImageAttributes A_3)
    {
        graphics.DrawImage(A_0.GetImage(), A_1, A_2, System.Drawing.GraphicsUnit.Pixel);
    }

    public override void DrawString(string A_0, System.Drawing.RectangleF A_1, TextStyle2 A_2)
    {
        // A string longer than two characters that starts with U+202D and ends with U+202C is
        // rebuilt without those markers. For length n, A_0[i] goes to position n − i, so the inner
        // characters fill positions n−1 down to 2 in reverse and positions 0 and 1 stay '\0'.
        if (A_0.Length > 2 && A_0[0] == 8237 && A_0[A_0.Length - 1] == 8236)
        {
            char[] chArray = new char[A_0.Length];
            for (int charIndex = 1; charIndex < A_0.Length - 1; charIndex++)
            {
                chArray[chArray.Length - charIndex] = A_0[charIndex];
            }
            A_0 = new string(chArray);
        }

        FontHolder font = A_2.Font();
        System.Drawing.FontStyle drawingFontStyle = font.Style();
        float fontSize = A_2.FontSize();

        System.Drawing.Brush brush;
        if (A_2.Fill() != null)
        {
            brush = A_2.Fill().CreateBrush();
        }
        else
        {
            brush = new System.Drawing.SolidBrush(System.Drawing.Color.Transparent);
        }

        System.Drawing.Pen pen;
        if (A_2.Line() != null)
        {
            pen = A_2.Line().GetPen();
        }
        else
        {
            pen = null;
        }

        float ascent = (float)font.NativeFont().FontFamily.GetCellAscent(drawingFontStyle) / (float)font.NativeFont().FontFamily.GetLineSpacing(drawingFontStyle) * font.NativeFont().GetHeight(graphics);
        // AddString positions text by its top edge, so moving Y up by the ascent makes the given Y
        // act as the baseline. BaselineOffset is a percentage of the font size: size 20 with
        // offset 30 moves the text a further 6 units up.
        A_1.Y -= ascent + fontSize * A_2.BaselineOffset() / 100f;
        // Raised or lowered text is drawn at 66% size; the shift above used the full size.
        if (A_2.BaselineOffset() != 0)
        {
            fontSize *= 0.66f;
        }

        System.Drawing.PointF pointF = A_1.Location;
        System.Drawing.FontFamily family = font.NativeFont().FontFamily;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);

        // With character spacing beyond ±0.005, or with a kerning value that is not NaN, text is
        // added in segments. Each segment is a base character plus any combining characters after
        // it, placed where the previous one's measured width ends.
        if (A_0.Length > 0 && (System.Math.Abs(A_2.CharacterSpacing()) > 0.005 || !float.IsNaN(A_2.Kerning())))
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            int index = 0;
            int length = A_0.Length;
            if (A_0[0] == 8237)
            {
                index++;
            }
            if (A_0[A_0.Length - 1] == 8236)
            {
                length--;
            }

            while (true)
            {
                // At a non-combining character or at the end, the buffered segment is flushed.
                // Trace for "ab": index 0 flushes nothing and buffers 'a'; index 1 flushes "a" and
                // buffers 'b'; the end flushes "b".
                if (index == length || !CharClassifier.IsCombining(A_0[index]))
                {
                    if (stringBuilder.Length > 0)
                    {
                        string segment = stringBuilder.ToString();
                        stringBuilder.Remove(0, stringBuilder.Length);
                        path.AddString(segment, family, (int)drawingFontStyle, fontSize, pointF, stringFormat);
                        float curXPos = pointF.X;
                        System.Drawing.SizeF sizeF = MeasureString(segment, pointF, A_2);
                        pointF.X = curXPos + sizeF.Width;
                    }
                }

                if (index < length)
                {
                    // Characters classified as RLE are wrapped in U+200D zero-width joiners inside
                    // their segment.
                    if (CharClassifier.Classify(A_0[index]) == CharClassifier.EncodedChar.RLE)
                    {
                        stringBuilder.Append('\u200D');
                        stringBuilder.Append(A_0[index++]);
                        stringBuilder.Append('\u200D');
                    }
                    else
                    {
                        stringBuilder.Append(A_0[index++]);
                    }
                }

                // The buffer is empty here only once the end has been reached and the last segment
                // flushed, so this is the loop's only exit.
                if (stringBuilder.Length <= 0)
                {
                    break;
                }
            }
        }
        else
        {
            path.AddString(A_0, family, (int)drawingFontStyle, fontSize, pointF, stringFormat);
        }

        float lineY;
        // Underline bars join the text path, so they get the same fill, shadow or emboss. A single
        // underline sits at 70% of the ascent below the shifted top, a double one at 65% and 75%.
        // Each bar is 8% of the ascent thick and as wide as A_1.
        switch (A_2.UnderlineType())
        {
            case PageOrientation.Single:
                lineY = A_1.Y + ascent * 0.7f;
                path.AddRectangle(new System.Drawing.RectangleF(A_1.X, lineY, A_1.Width, ascent * 0.08f));
                break;
            case PageOrientation.Double:
                lineY = A_1.Y + ascent * 0.65f;
                path.AddRectangle(new System.Drawing.RectangleF(A_1.X, lineY, A_1.Width, ascent * 0.08f));
                lineY = A_1.Y + ascent * 0.75f;
                path.AddRectangle(new System.Drawing.RectangleF(A_1.X, lineY, A_1.Width, ascent * 0.08f));
                break;
        }

        if (A_2.HasShadow())
        {
            System.Drawing.PointF shadowOffset = GetShadowOffset();
            System.Drawing.Color shadowColor = A_2.ShadowColor();
            // The shadow keeps half of the shadow colour's alpha, but is white for a dark colour
            // (brightness below 0.5) and black otherwise.
            int alpha = shadowColor.A / 2;
            System.Drawing.Color baseColor;
            if (A_2.ShadowColor().GetBrightness() < 0.5)
            {
                baseColor = System.Drawing.Color.White;
            }
            else
            {
                baseColor = System.Drawing.Color.Black;
            }
            System.Drawing.Brush shadowBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(alpha, baseColor));
            System.Drawing.Drawing2D.Matrix matrix = graphics.Transform;
            // The offset scales with font size / 15, so offset (3, 3) at size 30 shifts by 6
            // units. The saved transform is restored before the main text is drawn on top.
            graphics.TranslateTransform(shadowOffset.X * fontSize / 15f, shadowOffset.Y * fontSize / 15f);
            graphics.FillPath(shadowBrush, path);
            if (pen != null)
            {
                // The pen is cloned so that swapping its brush leaves the main pen unchanged.
                System.Drawing.Pen shadowPen = (System.Drawing.Pen)pen.Clone();
                shadowPen.Brush = shadowBrush;
                graphics.DrawPath(shadowPen, path);
                shadowPen.Dispose();
            }
            graphics.Transform = matrix;
            graphics.FillPath(brush, path);
            if (pen != null)
            {
                graphics.DrawPath(pen, path);
            }
            shadowBrush.Dispose();
        }
        else if (A_2.IsEmbossed())
        {
            System.Drawing.PointF embossOffset = GetShadowOffset();
            System.Drawing.Color color2 = A_2.EmbossColor();
            // The dark tone keeps 60% of each channel, and the light tone keeps 60% of each
            // channel's distance to white, rounded to nearest. For R = 100 this gives 60 and 255 −
            // 93 = 162.
            System.Drawing.SolidBrush darkBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb((int)color2.A, (int)(color2.R * 0.6 + 0.5), (int)(color2.G * 0.6 + 0.5), (int)(color2.B * 0.6 + 0.5)));
            System.Drawing.SolidBrush lightBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb((int)color2.A, 255 - (int)((255 - color2.R) * 0.6 + 0.5), 255 - (int)((255 - color2.G) * 0.6 + 0.5), 255 - (int)((255 - color2.B) * 0.6 + 0.5)));
            System.Drawing.Drawing2D.Matrix savedTransform = graphics.Transform;
            // The light copy is shifted up-left and the dark copy down-right by offset × size /
            // 60, each from the saved transform. The main fill then goes on top unshifted, and
            // this branch draws no outline.
            graphics.TranslateTransform(-embossOffset.X * fontSize / 60f, -embossOffset.Y * fontSize / 60f);
            graphics.FillPath(lightBrush, path);
            graphics.Transform = savedTransform;
            graphics.TranslateTransform(embossOffset.X * fontSize / 60f, embossOffset.Y * fontSize / 60f);
            graphics.FillPath(darkBrush, path);
            graphics.Transform = savedTransform;
            graphics.FillPath(brush, path);
            darkBrush.Dispose();
            lightBrush.Dispose();
        }
        else
        {
            graphics.FillPath(brush, path);
            if (pen != null)
            {
                graphics.DrawPath(pen, path);
            }
        }

        path.Dispose();
        brush.Dispose();
        if (pen != null)
        {
            pen.Dispose();
        }
    }
}
