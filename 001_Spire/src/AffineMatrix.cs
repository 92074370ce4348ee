/*
 * Holds a 3×3 transform in row-vector form: a point (x, y, 1) is multiplied on the left, and the x
 * and y offsets sit in the bottom row. A matrix starts as identity, is built from a
 * TransformMatrix's six affine values, or is copied from another instance. Multiply then combines
 * matrices in place by replacing the backing array with the product. Points are mapped in place
 * through the current array, and ToGdiMatrix hands the affine part to GDI+ for drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal sealed class AffineMatrix
    : ICloneable
{
    /// <summary>
    /// 3 x 3 matrix.
    /// </summary>
    private float[,] _matrix = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
    /// <summary>
    /// Default constructor (creates a identity matrix).
    /// </summary>
    public AffineMatrix()
    {
    }

    public AffineMatrix(TransformMatrix transform)
    {
        // Starting from identity keeps the third column at 0, 0, 1, so TransformPoints divides by
        // w = 1.
        _matrix = new float[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
        _matrix[0, 0] = transform.M11;
        _matrix[0, 1] = transform.M12;
        _matrix[1, 0] = transform.M21;
        _matrix[1, 1] = transform.M22;
        _matrix[2, 0] = transform.OffsetX;
        _matrix[2, 1] = transform.OffsetY;
    }

    public AffineMatrix(AffineMatrix source)
    {
        // A null source leaves the field-initialised identity in place.
        if (source != null)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    _matrix[i, j] = source._matrix[i, j];
                }
            }
        }
    }

    /// <summary>
    /// Append computes this × matrix and Prepend computes matrix × this, so with row vectors Append
    /// applies the argument's transform after the current one. The product goes into a fresh array,
    /// so no operand is overwritten while it is being read, even when matrix is this.
    /// </summary>
    public void Multiply(AffineMatrix matrix, MatrixOrder order)
    {
        float[,] left;
        float[,] result;
        int row;
        int column;
        float[,] right;
        if (order == MatrixOrder.Append)
        {
            left = this._matrix;
            right = matrix._matrix;
        }
        else
        {
            left = matrix._matrix;
            right = this._matrix;
        }
        result = new float[3, 3];
        for (row = 0; row < 3; row++)
        {
            for (column = 0; column < 3; column++)
            {
                result[row, column] = ((left[row, 0] * right[0, column]) + (left[row, 1] * right[1, column])) + (left[row, 2] * right[2, column]);
            }
        }
        _matrix = result;
    }

    /// <summary>
    /// Defaults to Prepend, as both TransformMatrix overloads do.
    /// </summary>
    public void Multiply(AffineMatrix matrix)
    {
        this.Multiply(matrix, MatrixOrder.Prepend);
    }

    public void Multiply(TransformMatrix transform, MatrixOrder order)
    {
        this.Multiply(new AffineMatrix(transform), order);
    }

    public void Multiply(TransformMatrix transform)
    {
        this.Multiply(new AffineMatrix(transform), MatrixOrder.Prepend);
    }

    public void TransformPoints(PointF[] points)
    {
        int index;
        for (index = 0; index < points.Length; index++)
        {
            PointF point = points[index];
            // Example: scale 2 with offset (10, 0) maps (3, 4) to x = 3·2 + 10 = 16, y = 4·2 = 8,
            // w = 1.
            float x = (point.X * _matrix[0, 0]) + (point.Y * _matrix[1, 0]) + _matrix[2, 0];
            float y = (point.X * _matrix[0, 1]) + (point.Y * _matrix[1, 1]) + _matrix[2, 1];
            float w = (point.X * _matrix[0, 2]) + (point.Y * _matrix[1, 2]) + _matrix[2, 2];
            points[index].X = x / w;
            points[index].Y = y / w;
        }
    }

    public void TransformPoints(Point[] points)
    {
        int index;
        for (index = 0; index < points.Length; index++)
        {
            Point point = points[index];
            float x = (point.X * _matrix[0, 0]) + (point.Y * _matrix[1, 0]) + _matrix[2, 0];
            float y = (point.X * _matrix[0, 1]) + (point.Y * _matrix[1, 1]) + _matrix[2, 1];
            float w = (point.X * _matrix[0, 2]) + (point.Y * _matrix[1, 2]) + _matrix[2, 2];
            // Adding 0.5 and then casting truncates toward zero, so 2.5 becomes 3 and -1.7 becomes
            // -1.
            points[index].X = (int)((x / w) + 0.5f);
            points[index].Y = (int)((y / w) + 0.5f);
        }
    }

    public float[,] Elements
    {
        get
        {
            // Returns the live array, so writes through it change this matrix; once Multiply or
            // Reset replaces the array, an earlier reference no longer tracks the matrix.
            return this._matrix;
        }
    }

    private float GetDeterminant()
    {
        // Rule of Sarrus: the three diagonal products are added and the three anti-diagonal
        // products are subtracted.
        return (((((((this._matrix[0, 0] * this._matrix[1, 1]) * this._matrix[2, 2]) + ((this._matrix[0, 1] * this._matrix[1, 2]) * this._matrix[2, 0])) + ((this._matrix[1, 0] * this._matrix[2, 1]) * this._matrix[0, 2])) - ((this._matrix[2, 0] * this._matrix[1, 1]) * this._matrix[0, 2])) - ((this._matrix[1, 0] * this._matrix[0, 1]) * this._matrix[2, 2])) - ((this._matrix[0, 0] * this._matrix[2, 1]) * this._matrix[1, 2]));
    }

    public bool IsInvertible
    {
        get
        {
            return (Math.Abs(this.GetDeterminant()) > 0.0001);
        }
    }

    public void Invert()
    {
        float determinant = this.GetDeterminant();
        float swap;
        // If the determinant is below the tolerance, the matrix stays unchanged. Otherwise each
        // off-diagonal pair is swapped and every element is divided by the determinant.
        if (Math.Abs(determinant) < 0.0001)
        {
        }
        else
        {
            swap = this._matrix[0, 1];
            this._matrix[0, 1] = this._matrix[1, 0] / determinant;
            this._matrix[1, 0] = swap / determinant;
            swap = this._matrix[0, 2];
            this._matrix[0, 2] = this._matrix[2, 0] / determinant;
            this._matrix[2, 0] = swap / determinant;
            swap = this._matrix[1, 2];
            this._matrix[1, 2] = this._matrix[2, 1] / determinant;
            this._matrix[2, 1] = swap / determinant;
            this._matrix[0, 0] /= determinant;
            this._matrix[1, 1] /= determinant;
            this._matrix[2, 2] /= determinant;
        }
    }

    public void Reset()
    {
        this._matrix = new float[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
    }

    public Matrix ToGdiMatrix()
    {
        // Only the six affine entries are passed, so any projective terms in the third column are
        // dropped.
        return new Matrix(this._matrix[0, 0], this._matrix[1, 0], this._matrix[0, 1], this._matrix[1, 1], this._matrix[2, 0], this._matrix[2, 1]);
    }

    public bool IsAffine
    {
        get
        {
            // [2, 2] is not checked, so it need not be 1.
            return ((this._matrix[0, 2] == 0) && (this._matrix[1, 2] == 0));
        }
    }

    public object Clone()
    {
        // The copy constructor copies each element, so the clone shares no array with this
        // instance.
        return new AffineMatrix(this);
    }
}
