internal partial class PageLayout
{
	public double LeftMargin
	{
		get
		{
			// Stored as an integer scaled by BlankValue.Scale; the setter adds 0.5 before
			// truncating, which rounds to nearest only for non-negative values.
			return leftMargin / BlankValue.Scale;
		}
		set
		{
			leftMargin = (int)(value * BlankValue.Scale + 0.5);
		}
	}

	public double RightMargin
	{
		get
		{
			return rightMargin / BlankValue.Scale;
		}
		set
		{
			rightMargin = (int)(value * BlankValue.Scale + 0.5);
		}
	}

	public double HeaderDistance
	{
		get
		{
			// Held in thousandths: 0.3 becomes (int)(300.5) = 300, and reads back as 0.3.
			return headerDistance / 1000.0;
		}
		set
		{
			headerDistance = (int)(value * 1000.0 + 0.5);
		}
	}

	public double FooterDistance
	{
		get
		{
			return footerDistance / 1000.0;
		}
		set
		{
			footerDistance = (int)(value * 1000.0 + 0.5);
		}
	}

	public PrintRange PrintArea
	{
		get
		{
			return printArea;
		}
		set
		{
			printArea = value;
		}
	}

	public AutoShapeKind PaperSize
	{
		get
		{
			return paperSize;
		}
		set
		{
			paperSize = value;
		}
	}

	internal void CopyFrom(PageLayout other)
	{
		// All six layout fields are copied; the field-by-field order has no dependencies.
		leftMargin = other.leftMargin;
		headerDistance = other.headerDistance;
		rightMargin = other.rightMargin;
		footerDistance = other.footerDistance;
		printArea = other.printArea;
		paperSize = other.paperSize;
	}

	/// <summary>
	/// 100000 thousandths, so both distances read as 100.0 by default.
	/// </summary>
	private int headerDistance = 100000;

	private int footerDistance = 100000;

	private int rightMargin;

	private int leftMargin;

	private AutoShapeKind paperSize = AutoShapeKind.Default;

	private PrintRange printArea;
}
