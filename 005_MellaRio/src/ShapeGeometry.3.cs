using System;
using System.Drawing;

/// <summary>
/// Holds the geometry of a shape and evaluates its formulas.
/// </summary>
internal sealed class ShapeGeometry
{
	#region Fields

	internal const int MinimumValue = -2147483648;

	/// <summary>
	/// Shared by every geometry built with null bounds, so changing its contents affects all of
	/// them; it spans 0,0 to 21600,21600.
	/// </summary>
	private static PointPair[] DefaultBounds = new PointPair[] { new PointPair(0, 0, 21600, 21600) };

	public Point[] PathPoints;
	public ushort[] PointFlags;
	public PathCommand2[] Segments;
	public int[] GuideValues;
	public PointPair[] Bounds;
	public int Width;
	public int Height;
	public Point[] ConnectionPoints;
	public AdjustHandle[] AdjustHandles;

	private static readonly int[] AdjustZero = new int[1];
	private static readonly int[] Adjust1400 = new int[] { 1400 };
	private static readonly int[] Adjust1800 = new int[] { 1800 };
	private static readonly int[] Adjust2500 = new int[] { 2500 };
	private static readonly int[] Adjust2700 = new int[] { 2700 };
	private static readonly int[] Adjust3600 = new int[] { 3600 };
	private static readonly int[] Adjust3700 = new int[] { 3700 };
	private static readonly int[] Adjust5400 = new int[] { 5400 };
	private static readonly int[] Adjust8100 = new int[] { 8100 };
	private static readonly int[] Adjust10800 = new int[] { 10800 };
	private static readonly int[] Adjust16200And5400 = new int[] { 16200, 5400 };
	/// <summary>
	/// The first value is 270 times 65536, the same scaling that formula kinds 8, 9 and 10 use for
	/// angles.
	/// </summary>
	private static readonly int[] Adjust270DegreesAndZero = new int[] { 17694720, 0 };

	/// <summary>
	/// These are the midpoints of the top, left, bottom and right edges of the 0 to 21600 box, used
	/// whenever the constructor is given null connection points.
	/// </summary>
	private static readonly Point[] DefaultConnectionPoints = new Point[]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800)
	};

	#endregion

	#region Ctors

	/// <summary>
	/// Passes null adjust handles to the full constructor.
	/// </summary>
	internal ShapeGeometry( Point[] pathPoints, ushort[] pointFlags, PathCommand2[] segments, int[] guideValues,
						   PointPair[] bounds, int width, int height, int hRef, int vRef, Point[] connectionPoints )
		: this(pathPoints, pointFlags, segments, guideValues, bounds, width, height, hRef, vRef, connectionPoints, null)
	{
	}

	internal ShapeGeometry( Point[] pathPoints, ushort[] pointFlags, PathCommand2[] segments, int[] guideValues,
		PointPair[] bounds, int width, int height, int hRef, int vRef, Point[] connectionPoints,
		AdjustHandle[] adjustHandles )
	{
		this.PathPoints = pathPoints;
		this.PointFlags = pointFlags;
		this.Segments = segments;
		this.GuideValues = guideValues;
		if( bounds == null )
			bounds = DefaultBounds;
		this.Bounds = bounds;
		this.Width = width;
		this.Height = height;
		if( connectionPoints == null )
			this.ConnectionPoints = DefaultConnectionPoints;
		else
			this.ConnectionPoints = connectionPoints;
		this.AdjustHandles = adjustHandles;
	}

	#endregion

	#region Internal Members

	internal static ShapeGeometry FromDefinition( ShapeKind3 kind )
	{
		return null;
	}

	/// <summary>
	/// Throws ApplicationException when Segments is null; otherwise it allocates one in-progress
	/// flag per segment so that references between formulas can detect cycles.
	/// </summary>
	internal float EvaluateFormula( short index, int[] adjustments, ref byte vFlags )
	{
		if( Segments == null )
			throw new ApplicationException();

		return EvaluateFormula( index, adjustments, ref vFlags, new bool[Segments.Length] );
	}

	/// <summary>
	/// Resolves each argument flagged as non-literal, applies the operation in the low byte of Kind
	/// to the three values, and returns the first value.
	/// </summary>
	private float EvaluateFormula( short index, int[] adjustments, ref byte vFlags, bool[] evaluating )
	{
		int kind = Segments[index].Kind;
		int[] args = new int[3];
		args[0] = Segments[index].Arg1;
		args[1] = Segments[index].Arg2;
		args[2] = Segments[index].Arg3;
		double[] values = new double[3];
		values[0] = Segments[index].Arg1;
		values[1] = Segments[index].Arg2;
		values[2] = Segments[index].Arg3;

		evaluating[index] = true;
		for( int d = 0; d < 3; d++ )
		{
			// Bit 0x2000 shifted left by the argument position marks that argument as a reference;
			// an unmarked argument keeps its literal value.
			if( (kind & (0x2000 << d)) == 0 )
				continue;

			// When bit 0x400 is set, the low 8 bits select another segment; a segment already
			// being evaluated on this call chain reads as 0, which stops infinite recursion on a
			// cycle.
			if( (args[d] & 0x400) != 0 )
			{
				//The argument refers to another formula
				short refIndex = (short)(args[d] & 0xFF);
				if( refIndex < evaluating.Length && evaluating[refIndex] )
					values[d] = 0;
				else
					values[d] = EvaluateFormula( refIndex, adjustments, ref vFlags, evaluating );
				continue;
			}

			switch( args[d] )
			{
				// Each of these codes ORs its own bit into vFlags, so the caller can see which of
				// them the formula read.
				case 0x140 : values[d] = 0; vFlags |= 1; break;
				case 0x141 : values[d] = 0; vFlags |= 4; break;
				case 0x142 : values[d] = Width; vFlags |= 2; break;
				case 0x143 : values[d] = Height; vFlags |= 8; break;
				case 0x147 :
				case 0x148 :
				case 0x149 :
				case 0x14A :
				case 0x14B :
				case 0x14C :
				case 0x14D :
				case 0x14E :
				case 0x14F :
				case 0x150 :
					// Codes 0x147 to 0x150 map to adjustments[0] through adjustments[9]; when that
					// index is out of range, the literal code stays as the value, for example
					// 0x149 stays 329.
					try{values[d] = adjustments[args[d]-0x147];}
					catch(IndexOutOfRangeException){}
					break;
				default :
					values[d] = 0;
					break;
			}
		}
		// The flag is cleared before the operation, so another argument of a caller may still
		// reference this formula without being treated as a cycle.
		evaluating[index] = false;

		switch( kind & 0xFF )
		{
			// Computes a + b - c; for example, 100, 50 and 30 give 120.
			case 0 :
				values[0] += values[1] - values[2];
				break;
			// A zero operand is skipped rather than applied, which also avoids dividing by zero.
			case 1 :
				if( values[1] != 0 )
					values[0] *= values[1];
				if( values[2] != 0 )
					values[0] /= values[2];
				break;
			case 2 :
				values[0] = (values[0] + values[1]) / 2;
				break;
			case 3 :
				values[0] = Math.Abs(values[0]);
				break;
			case 4 :
				if( values[0] > values[1] )
					values[0] = values[1];
				break;
			case 5 :
				if( values[0] < values[1] )
					values[0] = values[1];
				break;
			// Chooses b when a is positive and c otherwise, including when a is zero.
			case 6 :
				if( values[0] > 0 )
					values[0] = values[1];
				else
					values[0] = values[2];
				break;
			case 7 :
				values[0] = Math.Sqrt(values[0] * values[0] + values[1] * values[1] + values[2] * values[2]);
				break;
			case 8 :
				// The angle is returned in degrees times 65536; for example, atan2(1, 1) gives 45
				// degrees, which becomes 2949120.
				values[0] = AngleConverter2.ToDegrees(Math.Atan2(values[1], values[0])) * 65536;
				break;
			case 9 :
				values[0] *= Math.Sin(AngleConverter2.ToRadians(values[1]) / 65536);
				break;
			case 10 :
				values[0] *= Math.Cos(AngleConverter2.ToRadians(values[1]) / 65536);
				break;
			case 11 :
				values[0] *= Math.Cos(Math.Atan2(values[2], values[1]));
				break;
			case 12 :
				values[0] *= Math.Sin(Math.Atan2(values[2], values[1]));
				break;
			case 13 :
				values[0] = Math.Sqrt(values[0]);
				break;
			case 14 :
				values[0] += (values[1] - values[2]) * 65536;
				break;
			case 15 :
				// Computes c·sqrt(1 - (a/b)²); when b is zero, a is returned unchanged.
				if( values[1] != 0 )
				{
					values[0] /= values[1];
					values[0] = values[2] * Math.Sqrt(1 - values[0] * values[0]);
				}
				break;
			case 16 :
				// The angle is passed to Math.Tan as it stands, with no 65536 scaling or degree
				// conversion.
				values[0] *= Math.Tan(values[1]);
				break;
			// When c is zero, the result is the length of (a, b); otherwise it is sqrt(c² - a²),
			// with b used in place of a when a is zero.
			case 0x80 :
				if( values[2] == 0 )
				{
					values[0] = Math.Sqrt(values[0] * values[0] + values[1] * values[1]);
				}
				else
				{
					if( values[0] == 0 )
						values[0] = values[1];
					values[0] = Math.Sqrt(values[2] * values[2] - values[0] * values[0]);
				}
				break;
			case 0x81 :
				// Multiplying by π/1800 turns c from tenths of a degree into radians. This case
				// and the next rotate (a, b) about (10800, 10800) and return x and y respectively.
				values[2] *= 0.0017453292519943296;
				values[0] = 10800 + Math.Cos(values[2]) * (values[0] - 10800) + Math.Sin(values[2]) * (values[1] - 10800);
				break;
			case 0x82 :
				values[2] *= 0.0017453292519943296;
				values[0] = 10800 - Math.Sin(values[2]) * (values[0] - 10800) + Math.Cos(values[2]) * (values[1] - 10800);
				break;
			// An unrecognised operation returns the first value unchanged.
			default :
				break;
		}

		return (float)values[0];
	}

	#endregion
}
