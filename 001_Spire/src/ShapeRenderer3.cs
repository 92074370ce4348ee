/// <summary>
/// Provides an abstract drawing surface over a System.Drawing Graphics created from a bitmap.
/// Subclasses supply transform storage, bounds and the primitive draw calls. The base class turns
/// rectangles, ellipses and polylines into temporary GraphicsPath objects and passes them to
/// DrawPath. Translate, Scale, Shear and Rotate read a clone of the current transform, change it,
/// and store it back through SetTransform, which also forwards it to SetTransformCore. MeasureText
/// measures strings under a shared lock and then adjusts the width for character spacing. Tag and
/// hyperlink hooks do nothing here, and Dispose releases the Graphics when ownsGraphics is set.
/// </summary>
internal abstract class ShapeRenderer3 : System.IDisposable {
    /// <summary>
    /// Caches a unit direction vector; the value (0,0) means it has not been computed yet, and
    /// ResetScaleDirection returns it to that state.
    /// </summary>
    private System.Drawing.PointF scaleDirection;
    /// <summary>
    /// Holds the matrix last passed to SetTransform, stored by reference; it is null until
    /// SetTransform is first called.
    /// </summary>
    private TransformMatrix currentTransform;
    protected readonly System.Drawing.Graphics graphics;
    protected readonly bool ownsGraphics;
    private static object syncRoot;
    protected readonly System.Drawing.StringFormat stringFormat;
    private bool disposed;
    [System.Runtime.CompilerServices.SpecialName]
    protected abstract TransformMatrix GetTransformCore();
    [System.Runtime.CompilerServices.SpecialName]
    protected abstract void SetTransformCore(TransformMatrix A_0);
    [System.Runtime.CompilerServices.SpecialName]
    public abstract float GetLeft();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract float GetTop();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Width();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Height();
    public abstract void DrawPath(System.Drawing.Drawing2D.GraphicsPath A_0, LineFormat2 A_1, ShapeFill A_2);
    public abstract void DrawImage(System.Drawing.Image A_0, int A_1, int A_2);
    public abstract void DrawString(string A_0, System.Drawing.RectangleF A_1, TextStyle2 A_2);
    public abstract void DrawPicture(PictureBase A_0, System.Drawing.RectangleF A_1, System.Drawing.RectangleF A_2, ImageAttributes A_3);
    public abstract void DrawPicture(BitmapImageData A_0, System.Drawing.RectangleF A_1, System.Drawing.RectangleF A_2, ImageAttributes A_3);
    protected ShapeRenderer3(System.Drawing.Bitmap A_0) {
        scaleDirection = new System.Drawing.PointF(0, 0);
        // Starts from a copy of GenericTypographic and adds MeasureTrailingSpaces, so trailing
        // spaces count toward the widths MeasureText returns.
        stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
        stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
        if (A_0 == null) {
            // A null bitmap is replaced by a 32x32 one, so a Graphics always exists for measuring
            // and drawing.
            A_0 = new System.Drawing.Bitmap(32, 32);
        }

        // The bitmap is set to 96 DPI just while the Graphics is created, and its original
        // resolution is restored afterwards, so the Graphics is created at 96 DPI while the bitmap
        // keeps its own resolution value.
        System.Drawing.SizeF resolution = new System.Drawing.SizeF(A_0.HorizontalResolution, A_0.VerticalResolution);
        A_0.SetResolution(96, 96);
        graphics = System.Drawing.Graphics.FromImage(A_0);
        A_0.SetResolution(resolution.Width, resolution.Height);
        ownsGraphics = true;
        graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TransformMatrix GetTransform() {
        if (TransformMatrix.AreNotEqual(currentTransform, (TransformMatrix)null)) {
            // Returns a clone, so a caller's edits have no effect until the matrix is passed back
            // through SetTransform.
            return currentTransform.Clone();
        }

        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTransform(TransformMatrix A_0) {
        // A null argument becomes a new TransformMatrix, so the stored matrix and the one
        // forwarded to SetTransformCore are both the same non-null object.
        if (TransformMatrix.AreEqual(A_0, (TransformMatrix)null)) {
            A_0 = new TransformMatrix();
        }

        currentTransform = A_0;
        SetTransformCore(A_0);
    }

    public virtual void Translate(float A_0, float A_1, System.Drawing.Drawing2D.MatrixOrder A_2) {
        // GetTransform returns a copy, so the change only takes effect through SetTransform, which
        // updates both the stored matrix and the subclass.
        TransformMatrix matrix = GetTransform();
        matrix.Translate(A_0, A_1, A_2);
        SetTransform(matrix);
    }

    public virtual void Scale(float A_0, float A_1, System.Drawing.Drawing2D.MatrixOrder A_2) {
        TransformMatrix matrix = GetTransform();
        matrix.Scale(A_0, A_1, A_2);
        SetTransform(matrix);
    }

    public virtual void Shear(float A_0, float A_1, System.Drawing.Drawing2D.MatrixOrder A_2) {
        TransformMatrix matrix = GetTransform();
        // Unlike the other three operations, shear goes through TransformConverter and uses the
        // matrix it returns instead of changing the clone in place.
        matrix = TransformConverter.Shear(matrix, A_0, A_1, A_2);
        SetTransform(matrix);
    }

    public virtual void Rotate(float A_0, System.Drawing.Drawing2D.MatrixOrder A_1) {
        TransformMatrix matrix = GetTransform();
        matrix.Rotate(A_0, A_1);
        SetTransform(matrix);
    }

    public void Translate(float A_0, float A_1) {
        // These overloads default to Prepend, which in System.Drawing applies the new operation to
        // points before the existing transform.
        Translate(A_0, A_1, System.Drawing.Drawing2D.MatrixOrder.Prepend);
    }

    public void Scale(float A_0, float A_1) {
        Scale(A_0, A_1, System.Drawing.Drawing2D.MatrixOrder.Prepend);
    }

    public void Shear(float A_0, float A_1) {
        Shear(A_0, A_1, System.Drawing.Drawing2D.MatrixOrder.Prepend);
    }

    public void Rotate(float A_0) {
        Rotate(A_0, System.Drawing.Drawing2D.MatrixOrder.Prepend);
    }

    protected virtual void ResetScaleDirection() {
        scaleDirection.X = scaleDirection.Y = 0;
    }

    public virtual void DrawRectangle(System.Drawing.RectangleF A_0, LineFormat2 A_1, ShapeFill A_2) {
        // The path is disposed as soon as DrawPath returns, so DrawPath implementations must not
        // keep a reference to it.
        using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath()) {
            path.AddRectangle(A_0);
            DrawPath(path, A_1, A_2);
        }
    }

    public virtual void DrawRectangle(System.Drawing.Rectangle A_0, LineFormat2 A_1, ShapeFill A_2) {
        using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath()) {
            path.AddRectangle(A_0);
            DrawPath(path, A_1, A_2);
        }
    }

    public virtual void DrawEllipse(System.Drawing.RectangleF A_0, LineFormat2 A_1, ShapeFill A_2) {
        using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath()) {
            path.AddEllipse(A_0);
            DrawPath(path, A_1, A_2);
        }
    }

    public virtual void DrawEllipse(System.Drawing.Rectangle A_0, LineFormat2 A_1, ShapeFill A_2) {
        using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath()) {
            path.AddEllipse(A_0);
            DrawPath(path, A_1, A_2);
        }
    }

    public virtual void DrawLines(LineFormat2 A_0, params System.Drawing.PointF[] A_1) {
        using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath()) {
            path.AddLines(A_1);
            // Polylines are sent to DrawPath with a line format but a null fill.
            DrawPath(path, A_0, (ShapeFill)null);
        }
    }

    public virtual void DrawLines(LineFormat2 A_0, params System.Drawing.Point[] A_1) {
        using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath()) {
            path.AddLines(A_1);
            DrawPath(path, A_0, (ShapeFill)null);
        }
    }

    public System.Drawing.SizeF MeasureText(string A_0, System.Drawing.PointF A_1, TextStyle2 A_2) {
        // When the string is longer than two characters and starts with code 8237 and ends with
        // code 8236, those two characters are dropped before measuring; for example, a
        // five-character wrapped string is measured as its three inner characters.
        if (A_0.Length > 2 && A_0[0] == 8237 && A_0[A_0.Length - 1] == 8236) {
            A_0 = A_0.Substring(1, A_0.Length - 2);
        }

        FontHolder font = A_2.GetFont();
        System.Drawing.SizeF size = new System.Drawing.SizeF();
        int count = 0;
        // GDI+ measurement runs while holding the lock from LockProvider, and the finally block
        // releases it even if MeasureString throws.
        object lockObject = LockProvider.GetLock();
        System.Threading.Monitor.Enter(lockObject);
        try {
            size = graphics.MeasureString(A_0, font.GetFont(), A_1, stringFormat);
        }
        finally {
            System.Threading.Monitor.Exit(lockObject);
        }

        // The width is adjusted only for a non-empty string whose spacing magnitude exceeds 0.005
        // or whose fixed character width is not NaN. Characters that CharClassifier reports as
        // zero-width are not counted. For "abc" with spacing 2 and no fixed width, the count is 3
        // and the width grows by 6. With a fixed width of 10 as well, the width becomes 30 + 6 =
        // 36.
        if (A_0.Length > 0 && (System.Math.Abs(A_2.GetCharacterSpacing()) > 0.005 || !float.IsNaN(A_2.GetFixedCharWidth()))) {
            count = 0;
            for (int i = 0; i < A_0.Length; i++) {
                if (!CharClassifier.IsZeroWidth(A_0[i])) {
                    count++;
                }
            }

            if (!float.IsNaN(A_2.GetFixedCharWidth())) {
                // A fixed character width replaces the measured width entirely; only the height
                // from MeasureString is kept.
                size.Width = A_2.GetFixedCharWidth() * count;
            }

            size.Width += count * A_2.GetCharacterSpacing();
        }

        return size;
    }

    /// <summary>
    /// The tag and hyperlink hooks below do nothing in this class.
    /// </summary>
    public virtual void SetCurrentTag(TagCoordinator A_0) {
    }

    public virtual void SetCurrentHyperlink(Spire.Presentation.ClickHyperlink A_0) {
    }

    public virtual void ClearCurrentHyperlink() {
        return;
    }

    public virtual void SetHoverTag(TagCoordinator A_0) {
    }

    public virtual void SetHoverHyperlink(Spire.Presentation.ClickHyperlink A_0) {
        return;
    }

    public virtual void ClearHoverHyperlink() {
        return;
    }

    public virtual void ClearCurrentTag() {
        return;
    }

    public virtual void ClearHoverTag() {
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Collections.Hashtable Cache() {
        // Returns null in this class.
        return null;
    }

    public virtual void DrawPicture(PictureBase A_0, System.Drawing.RectangleF A_1, ImageAttributes A_2) {
        // Uses the whole picture, from (0,0) to its Width and Height, as the source rectangle.
        DrawPicture(A_0, A_1, new System.Drawing.RectangleF(0, 0, A_0.Width(), A_0.Height()), A_2);
    }

    public virtual void DrawPicture(BitmapImageData A_0, System.Drawing.RectangleF A_1, ImageAttributes A_2) {
        // Uses the bitmap data's own left, top, width and height as the source rectangle.
        DrawPicture(A_0, A_1, new System.Drawing.RectangleF((float)A_0.GetLeft(), (float)A_0.GetTop(), (float)A_0.GetWidth(), (float)A_0.GetHeight()), A_2);
    }

    public void Dispose() {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    ~ShapeRenderer3() {
        // The finalizer passes false, so it only sets the disposed flag and leaves the Graphics
        // alone.
        Dispose(false);
    }

    protected System.Drawing.PointF GetScaleDirection() {
        // The vector is recomputed only while the sum of its absolute components is below 1e-5.
        // The point (1,1) is mapped through the inverse of GetTransformCore and then normalized.
        // For a uniform scale of 2, the inverse gives (0.5,0.5), the length is about 0.707, and
        // the result is about (0.707,0.707). SetTransform does not clear this cache.
        if (System.Math.Abs(scaleDirection.X) + System.Math.Abs(scaleDirection.Y) < 1e-5) {
            TransformMatrix inverse = GetTransformCore().Clone();
            inverse = TransformConverter.Invert(inverse);
            System.Drawing.PointF[] points = new System.Drawing.PointF[1] { new System.Drawing.PointF(1, 1) };
            TransformConverter.TransformPoints(inverse, points);
            double length = System.Math.Sqrt(points[0].X * points[0].X + points[0].Y * points[0].Y);
            scaleDirection = new System.Drawing.PointF((float)(points[0].X / length), (float)(points[0].Y / length));
        }

        return scaleDirection;
    }

    protected static float GetAscent(FontHolder A_0, System.Drawing.Graphics A_1) {
        System.Drawing.FontFamily family = A_0.GetFont().FontFamily;
        // Ascent is the font height in Graphics units multiplied by the ratio of cell ascent to
        // line spacing; for example, a height of 20 with an ascent of 1854 and a line spacing of
        // 2355 gives about 15.75.
        return A_0.GetFont().GetHeight(A_1) * family.GetCellAscent(A_0.GetStyle()) / family.GetLineSpacing(A_0.GetStyle());
    }

    protected virtual void Dispose(bool A_0) {
        // The disposed flag turns repeated Dispose calls into no-ops, and the Graphics is disposed
        // only on the explicit path and only when ownsGraphics is set.
        if (!disposed) {
            if (A_0) {
                if (ownsGraphics) {
                    graphics.Dispose();
                }
            }

            disposed = true;
        }
    }

    static ShapeRenderer3() {
        syncRoot = new object();
    }
}
