/*
 * Holds a 4x4 float matrix used in row-vector form, where a point (x, y, z, 1) multiplies the
 * matrix from the left. Row 3 therefore adds offsets, and column 3 forms the divisor w. Static
 * factories build translation, scaling and angle matrices. Multiply composes them in place, and
 * the two point methods rewrite Point3D arrays in place.
 */
using System;
using System.Linq;

internal class Transform3D
{
	public Transform3D(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8, float A_9, float A_10, float A_11, float A_12, float A_13, float A_14, float A_15)
	{
		float[,] array = new float[4, 4];
		array[0, 0] = A_0;
		array[0, 1] = A_1;
		array[0, 2] = A_2;
		array[0, 3] = A_3;
		array[1, 0] = A_4;
		array[1, 1] = A_5;
		array[1, 2] = A_6;
		array[1, 3] = A_7;
		array[2, 0] = A_8;
		array[2, 1] = A_9;
		array[2, 2] = A_10;
		array[2, 3] = A_11;
		array[3, 0] = A_12;
		array[3, 1] = A_13;
		array[3, 2] = A_14;
		array[3, 3] = A_15;
		this.matrix = array;
	}
	public Transform3D()
	{
		this.matrix = new float[4, 4]
		{
		{ 1f, 0f, 0f, 0f },
		{ 0f, 1f, 0f, 0f },
		{ 0f, 0f, 1f, 0f },
		{ 0f, 0f, 0f, 1f }
		};
	}
	/// <summary>
	/// Copies cell by cell into a new array, so the two matrices stay independent, and a null
	/// source gives an all-zero matrix, not identity.
	/// </summary>
	public Transform3D(Transform3D A_0)
	{
		this.matrix = new float[4, 4];
		if (A_0 != null)
		{
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					this.matrix[i, j] = A_0.matrix[i, j];
				}
			}
		}
	}
	/// <summary>
	/// Starts from identity and overwrites only the 2x2 block and the first two cells of row 3, so
	/// the z row and the last column keep their identity values.
	/// </summary>
	public Transform3D(TransformMatrix A_0)
		: this()
	{
		this.matrix[0, 0] = A_0.__nc2356069e9d1e79ca9243781();
		matrix[0, 1] = A_0.__n670671cd97404156226e5079();
		matrix[1, 0] = A_0.__n35135aaa6cc23891b40cb3f3();
		matrix[1, 1] = A_0.__nf5ca38f748a1d6eaf726b8a4();
		matrix[3, 0] = A_0.__n4ec9599fc203d176a301536c();
		matrix[3, 1] = A_0.__n6f4b6612125fb3a0daecd279();
	}
	/// <summary>
	/// Append computes this × A_0 and Prepend computes A_0 × this. The result goes into a fresh
	/// array that then replaces this matrix, so the product stays correct even when A_0 is this
	/// same object.
	/// </summary>
	public void Multiply(Transform3D A_0, System.Drawing.Drawing2D.MatrixOrder A_1)
	{
		float[,] array;
		float[,] array2;
		float[,] array3;
		if (A_1 == System.Drawing.Drawing2D.MatrixOrder.Append)
		{
			array = matrix;
			array2 = A_0.matrix;
		}
		else
		{
			array = A_0.matrix;
			array2 = matrix;
		}
		array3 = new float[4, 4];
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				array3[i, j] = array[i, 0] * array2[0, j] + array[i, 1] * array2[1, j] + array[i, 2] * array2[2, j] + array[i, 3] * array2[3, j];
			}
		}
		matrix = array3;
	}
	public void Multiply(Transform3D A_0)
	{
		this.Multiply(A_0, System.Drawing.Drawing2D.MatrixOrder.Prepend);
	}
	/// <summary>
	/// Each point is treated as (x, y, z, 1), and x, y and z are divided by the resulting w, so a w
	/// of zero gives infinity or NaN instead of an exception.
	/// </summary>
	internal void TransformPoints(Point3D[] A_0)
	{
		for (int i = 0; i < A_0.Length; i++)
		{
			// All four sums read this captured point before anything is written back, so none of
			// them sees an updated coordinate.
			Point3D spr = A_0[i];
			float num = spr.ujh * matrix[0, 0] + spr.uji * matrix[1, 0] + spr.ujj * matrix[2, 0] + matrix[3, 0];
			float num2 = spr.ujh * matrix[0, 1] + spr.uji * matrix[1, 1] + spr.ujj * matrix[2, 1] + matrix[3, 1];
			float num3 = spr.ujh * matrix[0, 2] + spr.uji * matrix[1, 2] + spr.ujj * matrix[2, 2] + matrix[3, 2];
			float num4 = spr.ujh * matrix[0, 3] + spr.uji * matrix[1, 3] + spr.ujj * matrix[2, 3] + matrix[3, 3];
			A_0[i].ujh = num / num4;
			A_0[i].uji = num2 / num4;
			A_0[i].ujj = num3 / num4;
		}
	}
	/// <summary>
	/// Leaves the first three cells of row 3 out of x, y and z, so any translation stored there is
	/// ignored, but w still uses column 3 including the corner cell.
	/// </summary>
	internal void TransformPointsAffine(Point3D[] A_0)
	{
		for (int i = 0; i < A_0.Length; i++)
		{
			Point3D spr = A_0[i];
			float num = spr.ujh * matrix[0, 0] + spr.uji * matrix[1, 0] + spr.ujj * matrix[2, 0];
			float num2 = spr.ujh * matrix[0, 1] + spr.uji * matrix[1, 1] + spr.ujj * matrix[2, 1];
			float num3 = spr.ujh * matrix[0, 2] + spr.uji * matrix[1, 2] + spr.ujj * matrix[2, 2];
			float num4 = spr.ujh * matrix[0, 3] + spr.uji * matrix[1, 3] + spr.ujj * matrix[2, 3] + matrix[3, 3];
			A_0[i].ujh = num / num4;
			A_0[i].uji = num2 / num4;
			A_0[i].ujj = num3 / num4;
		}
	}
	/// <summary>
	/// Translation(5, 0, 0) maps (1, 2, 3) to (6, 2, 3), because row 3 is added to the point and w
	/// stays 1.
	/// </summary>
	public static Transform3D Translation(float A_0, float A_1, float A_2)
	{
		return new Transform3D(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, A_0, A_1, A_2, 1f);
	}
	public static Transform3D Scaling(float A_0, float A_1, float A_2)
	{
		return new Transform3D(A_0, 0f, 0f, 0f, 0f, A_1, 0f, 0f, 0f, 0f, A_2, 0f, 0f, 0f, 0f, 1f);
	}
	/// <summary>
	/// Degrees are converted to radians, and the sine and cosine fill the y and z rows, so x is
	/// unchanged. At 90 degrees, sin is 1 and cos is near 0.
	/// </summary>
	public static Transform3D RotationZ(float A_0)
	{
		float num = (float)Math.Sin((double)A_0 / 180.0 * 3.1415926535897931);
		float num2 = (float)Math.Cos((double)A_0 / 180.0 * 3.1415926535897931);
		return new Transform3D(1f, 0f, 0f, 0f, 0f, num2, num, 0f, 0f, -num, num2, 0f, 0f, 0f, 0f, 1f);
	}
	public static Transform3D RotationY(float A_0)
	{
		float num = (float)Math.Sin((double)A_0 / 180.0 * 3.1415926535897931);
		float num2 = (float)Math.Cos((double)A_0 / 180.0 * 3.1415926535897931);
		return new Transform3D(num2, 0f, -num, 0f, 0f, 1f, 0f, 0f, num, 0f, num2, 0f, 0f, 0f, 0f, 1f);
	}
	public static Transform3D RotationX(float A_0)
	{
		float num = (float)Math.Sin((double)A_0 / 180.0 * 3.1415926535897931);
		float num2 = (float)Math.Cos((double)A_0 / 180.0 * 3.1415926535897931);
		return new Transform3D(num2, num, 0f, 0f, -num, num2, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f);
	}
	/// <summary>
	/// A_0 sits in cell (2, 3) and feeds w, so with A_0 = 0.5 a point at z = 2 gets w = 2 and all
	/// its coordinates are halved.
	/// </summary>
	public static Transform3D TranslationZ(float A_0)
	{
		return new Transform3D(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, A_0, 0f, 0f, 0f, 1f);
	}
	/// <summary>
	/// Offsets placed in column 3 give w = A_0·x + A_1·y + A_2·z + 1 instead of shifting the point.
	/// </summary>
	public static Transform3D TranslationColumn(float A_0, float A_1, float A_2)
	{
		return new Transform3D(1f, 0f, 0f, A_0, 0f, 1f, 0f, A_1, 0f, 0f, 1f, A_2, 0f, 0f, 0f, 1f);
	}
	private float[,] matrix;
}
