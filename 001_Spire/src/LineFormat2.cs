using System;

/// <summary>
/// Stores the alignment, spacing and direction styles of text lines.
/// </summary>
internal sealed partial class LineFormat2 : ICloneable
{
	private Alignment textLineAlignment;
	private Rotation2 lineSpaceStyle;
	private QuadLevel rightToLeft;

	/// <summary>
	/// Get or set an alignment style for the text lines.
	/// </summary>
	public Alignment Alignment
	{
		set { textLineAlignment = value; }
		get { return textLineAlignment; }
	}

	/// <summary>
	/// Get or set the spacing style for the text lines.
	/// </summary>
	public Rotation2 Spacing
	{
		set { lineSpaceStyle = value;}
		get { return lineSpaceStyle; }
	}

	/// <summary>
	/// Get or set the direction style for the text lines.
	/// </summary>
	public QuadLevel Direction
	{
		get
		{
			return this.rightToLeft;
		}
		set
		{
			this.rightToLeft = value;
		}
	}

	/// <summary>
	/// Creates a default <see cref="LineFormat2"/> object.
	/// </summary>
	public LineFormat2():this(Alignment.Unknown, QuadLevel.Unknown, Rotation2.Unknown)
	{
	}

	/// <summary>
	/// Creates a customized <see cref="LineFormat2"/> object.
	/// </summary>
	/// <param name="alignment">Stores an alignment style for the text lines.</param>
	/// <param name="direction">Stores a direction style for the text lines.</param>
	/// <param name="spacing">Stores a spacing style for the text lines.</param>
	public LineFormat2(Alignment alignment, QuadLevel direction, Rotation2 spacing)
	{
		this.textLineAlignment = alignment;
		this.rightToLeft = direction;
		this.lineSpaceStyle = spacing;
	}

	/// <summary>
	/// Gets an exact copy of this object.
	/// </summary>
	/// <returns>This object's copy.</returns>
	public object Clone()
	{
		return Duplicate();
	}

	/// <summary>
	/// Gets an exact copy of this object.
	/// </summary>
	/// <returns>This object's copy.</returns>
	public LineFormat2 Duplicate()
	{
		return new LineFormat2(textLineAlignment, rightToLeft, lineSpaceStyle);
	}

	#region Parse Alignment from its name

	public static Alignment ParseAlignment(string align)
	{
		switch (align)
		{
			case nameof(Alignment.Left): return Alignment.Left;
			case nameof(Alignment.Center): return Alignment.Center;
			case nameof(Alignment.Right) : return Alignment.Right;
			case nameof(Alignment.Justify) : return Alignment.Justify;
			case nameof(Alignment.Distributed) : return Alignment.Distributed;
			case nameof(Alignment.JustifyLow) : return Alignment.JustifyLow;
			default:
				throw new System.ArgumentOutOfRangeException(nameof(align));
		}
	}

	#endregion

	#region Parse Rotation2 from its name

	public static Rotation2 ParseSpacing(string align)
	{
		switch (align)
		{
			case nameof(Rotation2.Top): return Rotation2.Top;
			case nameof(Rotation2.Middle): return Rotation2.Middle;
			case nameof(Rotation2.Bottom): return Rotation2.Bottom;
			default:
				throw new System.ArgumentOutOfRangeException(nameof(align));
		}
	}

	#endregion

	#region Parse QuadLevel from its name

	public static QuadLevel ParseDirection(string rtl)
	{
		switch (rtl)
		{
			case nameof(QuadLevel.Ltr): return QuadLevel.Ltr;
			case nameof(QuadLevel.Rtl): return QuadLevel.Rtl;
			case nameof(QuadLevel.Auto): return QuadLevel.Auto;
			default:
				throw new System.ArgumentOutOfRangeException(nameof(rtl));
		}
	}
	#endregion
}


///<summary>
/// Holds a start position and a length, neither of which may be negative.
///</summary>
internal sealed class Extent : ICloneable
{
	private int _start;
	private int _length;

	/// <summary>
	/// Gets or sets the length; must not be negative.
	/// </summary>
	public int Length
	{
		get { return _length; }
		set
		{
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(value));
			}
			_length = value;
		}
	}

	/// <summary>
	/// Gets or sets the start position; must not be negative.
	/// </summary>
	public int Start
	{
		get { return _start; }
		set
		{
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(value));
			}
			_start = value;
		}
	}

	public Extent(int start, int length)
	{
		Start = start;
		Length = length;
	}

	#region ICloneable Members

	public object Clone()
	{
		return Duplicate();
	}

	#endregion

	public Extent Duplicate()
	{
		return new Extent(_start, _length);
	}
}
