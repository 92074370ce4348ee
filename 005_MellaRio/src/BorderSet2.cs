/*
 * Holds the top, bottom and left border lines of a style, plus one ColorSpec per side, tied to a
 * workbook and a style context. A side's line may stay null until Top2, Bottom2 or Left2 creates
 * it on first read. The colour specs exist from construction and are written in place by CopyFrom,
 * Create and the colour setters. Colour getters resolve through the owning workbook.
 */
using System.Drawing;

internal partial class BorderSet2
{

	internal BorderLine Top;

	internal BorderLine Bottom;

	internal BorderLine Left;

	internal ColorSpec TopColorData;

	internal ColorSpec BottomColorData;

	internal ColorSpec LeftColorData;

	private Workbook3 workbook;

	private StyleContext context;

	internal BorderSet2(Workbook3 workbook, StyleContext context)
	{
		this.workbook = workbook;
		this.context = context;
		this.LeftColorData = new ColorSpec(false);
		this.BottomColorData = new ColorSpec(false);
		this.TopColorData = new ColorSpec(false);
	}

	internal void CopyFrom(BorderSet2 source, CellRange3 range, int rowOffset, int columnOffset)
	{
		// A null source side leaves this side as it was rather than clearing it. A present side is
		// rebuilt under this set's context and given both workbooks, the range and the offsets, so
		// BorderLine.CopyFrom can map it into the target.
		if (source.Left != null)
		{
			this.Left = new BorderLine(this.context);
			this.Left.CopyFrom(source.Left, source.workbook.GetWorkbook(), this.workbook.GetWorkbook(), range, rowOffset, columnOffset);
		}
		if (source.Bottom != null)
		{
			this.Bottom = new BorderLine(this.context);
			this.Bottom.CopyFrom(source.Bottom, source.workbook.GetWorkbook(), this.workbook.GetWorkbook(), range, rowOffset, columnOffset);
		}
		if (source.Top != null)
		{
			this.Top = new BorderLine(this.context);
			this.Top.CopyFrom(source.Top, source.workbook.GetWorkbook(), this.workbook.GetWorkbook(), range, rowOffset, columnOffset);
		}
		// Colours are copied on every call, into the spec objects this set already holds.
		this.BottomColorData.CopyFrom(source.BottomColorData);
		this.TopColorData.CopyFrom(source.TopColorData);
		this.LeftColorData.CopyFrom(source.LeftColorData);
	}

	internal static BorderSet2 Create(Workbook3 workbook, StyleContext context)
	{
		BorderSet2 borders = new BorderSet2(workbook, context);
		// Create fills every side, unlike the constructor, so the result does not depend on the
		// lazy accessors.
		borders.Top = new BorderLine(context, LineStyle5.Medium, null);
		borders.Bottom = new BorderLine(context, LineStyle5.Thick, 50);
		borders.Left = new BorderLine(context, LineStyle5.Thin, null);
		ColorSpec color = new ColorSpec(false);
		// One scratch ColorSpec is set and then passed to CopyFrom once per side.
		color.SetColor(BorderSide2.Rgb, NumberFormatter3.ParseColor(""));
		borders.TopColorData2.CopyFrom(color);
		color.SetColor(BorderSide2.Rgb, NumberFormatter3.ParseColor(""));
		borders.BottomColorData2.CopyFrom(color);
		color.SetColor(BorderSide2.Rgb, NumberFormatter3.ParseColor(""));
		borders.LeftColorData2.CopyFrom(color);
		borders.workbook = workbook;
		return borders;
	}

	public BorderLine Top2
	{
		get
		{
			// Lazy default: the first read creates a Medium line with a null third argument, and
			// later reads return that same instance.
			if (this.Top == null)
			{
				this.Top = new BorderLine(this.context, LineStyle5.Medium, null);
			}
			return this.Top;
		}
	}

	public BorderLine Bottom2
	{
		get
		{
			if (this.Bottom == null)
			{
				this.Bottom = new BorderLine(this.context, LineStyle5.Thick, null);
			}
			return this.Bottom;
		}
	}

	internal bool HasBottomBorder()
	{
		if (this.Bottom == null)
		{
			return false;
		}
		// A bottom line counts as a border when it has either a format or a value, so a line that
		// was created but left empty returns false.
		if (this.Bottom.GetFormat() != null)
		{
			return true;
		}
		return this.Bottom.GetValue() != null;
	}

	public BorderLine Left2
	{
		get
		{
			if (this.Left == null)
			{
				this.Left = new BorderLine(this.context, LineStyle5.Thin, null);
			}
			return this.Left;
		}
	}

	public Color TopColor
	{
		get
		{
			return this.TopColorData.ResolveColor(this.workbook);
		}
		set
		{
			// Setting stores the colour as the Rgb kind with its packed ARGB integer, and the
			// getter reads it back through ResolveColor.
			this.TopColorData.SetColor(BorderSide2.Rgb, value.ToArgb());
		}
	}

	public Color BottomColor
	{
		get
		{
			return this.BottomColorData.ResolveColor(this.workbook);
		}
		set
		{
			this.BottomColorData.SetColor(BorderSide2.Rgb, value.ToArgb());
		}
	}

	public Color LeftColor
	{
		get
		{
			return this.LeftColorData.ResolveColor(this.workbook);
		}
		set
		{
			this.LeftColorData.SetColor(BorderSide2.Rgb, value.ToArgb());
		}
	}

	internal ColorSpec TopColorData2
	{
		get
		{
			return this.TopColorData;
		}
		set
		{
			this.TopColorData = value;
		}
	}

	internal ColorSpec BottomColorData2
	{
		get
		{
			return this.BottomColorData;
		}
		set
		{
			this.BottomColorData = value;
		}
	}

	internal ColorSpec LeftColorData2
	{
		get
		{
			return this.LeftColorData;
		}
		set
		{
			this.LeftColorData = value;
		}
	}
}
