using System.Drawing;
using System.Drawing.Drawing2D;

// TransformMatrix: the 2-D affine transform of the shape and slide renderers, kept in a System.Drawing Matrix.
// Its callers name its steps plainly (Translate, Scale, Rotate, Multiply, ...) or by obfuscated overload-group
// names: __n2c624232... translates, multiplies, rotates about a point or transforms points (told apart by their
// argument types), __n19581e27... scales, __n9400f1b2... resets, __n785f3ec7... clones, and __nc2356069...,
// __n670671cd..., __n35135aaa..., __nf5ca38f7..., __n4ec9599f..., __n6f4b6612... read M11, M12, M21, M22, OffsetX and
// OffsetY.
internal class TransformMatrix
{
    private readonly Matrix matrix;

    internal TransformMatrix()
    {
        matrix = new Matrix();
    }

    internal TransformMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        matrix = new Matrix(m11, m12, m21, m22, dx, dy);
    }

    private TransformMatrix(Matrix matrix)
    {
        this.matrix = matrix;
    }

    internal float M11 => matrix.Elements[0];
    internal float M12 => matrix.Elements[1];
    internal float M21 => matrix.Elements[2];
    internal float M22 => matrix.Elements[3];
    internal float OffsetX => matrix.OffsetX;
    internal float OffsetY => matrix.OffsetY;

    internal TransformMatrix Clone() => new TransformMatrix(matrix.Clone());

    internal void Reset() => matrix.Reset();

    internal void Multiply(TransformMatrix other, MatrixOrder order) => matrix.Multiply(other.matrix, order);

    internal void Multiply(TransformMatrix other) => matrix.Multiply(other.matrix);

    internal void Translate(float dx, float dy) => matrix.Translate(dx, dy);

    internal void Translate(float dx, float dy, MatrixOrder order) => matrix.Translate(dx, dy, order);

    internal void Scale(float sx, float sy) => matrix.Scale(sx, sy);

    internal void Scale(float sx, float sy, MatrixOrder order) => matrix.Scale(sx, sy, order);

    internal void Rotate(float angle, MatrixOrder order) => matrix.Rotate(angle, order);

    internal void RotateAt(float angle, PointF point, MatrixOrder order) => matrix.RotateAt(angle, point, order);

    internal void TransformPoints(PointF[] points) => matrix.TransformPoints(points);

    internal void __n2c624232cdd221771294dfbb(float dx, float dy) => Translate(dx, dy);
    internal void __n2c624232cdd221771294dfbb(float dx, float dy, MatrixOrder order) => Translate(dx, dy, order);
    internal void __n2c624232cdd221771294dfbb(TransformMatrix other, MatrixOrder order) => Multiply(other, order);
    internal void __n2c624232cdd221771294dfbb(float angle, PointF point, MatrixOrder order) => RotateAt(angle, point, order);
    internal void __n2c624232cdd221771294dfbb(PointF[] points) => TransformPoints(points);
    internal void __n19581e27de7ced00ff1ce50b(float sx, float sy) => Scale(sx, sy);
    internal void __n9400f1b21cb527d7fa3d3eab() => Reset();
    internal TransformMatrix __n785f3ec7eb32f30b90cd0fcf() => Clone();
    internal float __nc2356069e9d1e79ca9243781() => M11;
    internal float __n670671cd97404156226e5079() => M12;
    internal float __n35135aaa6cc23891b40cb3f3() => M21;
    internal float __nf5ca38f748a1d6eaf726b8a4() => M22;
    internal float __n4ec9599fc203d176a301536c() => OffsetX;
    internal float __n6f4b6612125fb3a0daecd279() => OffsetY;
}
