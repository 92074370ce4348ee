/// <summary>
/// Holds one border line per cell side plus "all", "outline" and diagonal lines, and two flags for
/// the diagonal direction. ReadFrom copies these from a CellStyle5, WriteBorders copies them back,
/// and AreEqual compares two instances. A single Diagonal line serves both directions.
/// </summary>
internal class BorderStyle3
{
	internal int Mode;

	internal BorderLine Top;

	internal BorderLine Left;

	internal BorderLine Bottom;

	internal BorderLine Right;

	internal BorderLine Diagonal;

	internal BorderLine All;

	internal BorderLine Outline;

	internal bool DiagonalUp;

	internal bool DiagonalDown;

	/// <summary>
	/// Sets the converted apqv only when it is non-null and non-empty, so an empty apqv keeps the
	/// side's current value; apqw is always passed to gzm.
	/// </summary>
	private void ApplyLine(BorderLine line, BorderSide side)
	{
		if (line.apqv != null && line.apqv.Length > 0)
		{
			side.bbbk(ValueFormatter.angq(line.apqv));
		}
		side.bbbf.gzm(line.apqw);
	}

	/// <summary>
	/// Only non-null lines are written, so a null line leaves that part of the style unchanged.
	/// </summary>
	internal void WriteBorders(CellStyle5 style)
	{
		if (Top != null)
		{
			this.ApplyLine(Top, style.apbq().aazn(BorderSide2.Top));
		}
		if (Bottom != null)
		{
			this.ApplyLine(Bottom, style.apbq().aazn(BorderSide2.Bottom));
		}
		if (Left != null)
		{
			this.ApplyLine(Left, style.apbq().aazn(BorderSide2.Left));
		}
		if (Right != null)
		{
			this.ApplyLine(Right, style.apbq().aazn(BorderSide2.Right));
		}
		if (All != null)
		{
			// A new All side is installed first, so the parameterless aazn call below returns the
			// side that was just created.
			style.apbq().aazn(new BorderSide(style.apbq(), BorderSide2.All));
			this.ApplyLine(All, style.apbq().aazn());
		}
		if (Outline != null)
		{
			// Outline is installed through aazp and then read back through aazo.
			style.apbq().aazp(new BorderSide(style.apbq(), BorderSide2.Outline));
			this.ApplyLine(Outline, style.apbq().aazo());
		}
		if (Diagonal != null)
		{
			// The same Diagonal line is written to each enabled direction; if neither flag is set,
			// it is not written.
			if (this.DiagonalUp)
			{
				this.ApplyLine(Diagonal, style.apbq().aazn(BorderSide2.DiagonalUp));
			}
			if (this.DiagonalDown)
			{
				this.ApplyLine(Diagonal, style.apbq().aazn(BorderSide2.DiagonalDown));
			}
		}
	}

	internal static BorderStyle3 ReadFrom(CellStyle5 style)
	{
		BorderStyle3 borders = new BorderStyle3();
		borders.Top = BorderLine.apqy(style, BorderSide2.Top);
		borders.Left = BorderLine.apqy(style, BorderSide2.Left);
		borders.Bottom = BorderLine.apqy(style, BorderSide2.Bottom);
		borders.Right = BorderLine.apqy(style, BorderSide2.Right);
		if (style.apbq().aazn() != null)
		{
			borders.All = BorderLine.apqy(style.apbq().aazn());
		}
		if (style.apbq().aazo() != null)
		{
			borders.Outline = BorderLine.apqy(style.apbq().aazo());
		}
		// The code 1 sets only up, 2 sets only down and 3 sets both; 0 or any other value leaves
		// both flags false.
		switch (style.apbq().aazt())
		{
		case 0:
			borders.DiagonalUp = false;
			borders.DiagonalDown = false;
			break;
		case 1:
			borders.DiagonalUp = true;
			borders.DiagonalDown = false;
			break;
		case 2:
			borders.DiagonalUp = false;
			borders.DiagonalDown = true;
			break;
		case 3:
			borders.DiagonalUp = true;
			borders.DiagonalDown = true;
			break;
		}
		// When both flags are set, Diagonal is read from the up side only.
		if (borders.DiagonalUp)
		{
			borders.Diagonal = BorderLine.apqy(style, BorderSide2.DiagonalUp);
		}
		else if (borders.DiagonalDown)
		{
			borders.Diagonal = BorderLine.apqy(style, BorderSide2.DiagonalDown);
		}
		return borders;
	}

	/// <summary>
	/// Compares every line and both flags, but not Mode.
	/// </summary>
	internal static bool AreEqual(BorderStyle3 first, BorderStyle3 second)
	{
		if (first == null && second == null)
		{
			return true;
		}
		if (first == null || second == null)
		{
			return false;
		}
		return BorderLine.apqy(first.Bottom, second.Bottom)
			&& BorderLine.apqy(first.Top, second.Top)
			&& BorderLine.apqy(first.Left, second.Left)
			&& BorderLine.apqy(first.Right, second.Right)
			&& BorderLine.apqy(first.Diagonal, second.Diagonal)
			&& BorderLine.apqy(first.All, second.All)
			&& BorderLine.apqy(first.Outline, second.Outline)
			&& first.DiagonalUp == second.DiagonalUp
			&& first.DiagonalDown == second.DiagonalDown;
	}
}
