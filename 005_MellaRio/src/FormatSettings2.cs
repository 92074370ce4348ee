/*
 * Pairs a fill style with a ColorSpec and the workbook used to turn that spec into a Color. The
 * colour setter stores packed ARGB values as the Rgb kind.
 */
using System.Drawing;

internal class FormatSettings2
{

	private ColorSpec colorData;

	private FillStyle2 style;

	private Workbook3 workbook;

	internal FormatSettings2(WorkbookProvider provider)
	{
		this.colorData = new ColorSpec(false);
		workbook = provider.Workbook;
	}

	internal void CopyFrom(FormatSettings2 source)
	{
		// Takes all three fields from the source, including its workbook, so colours then resolve
		// against the source's workbook.
		this.workbook = source.workbook;
		this.colorData = source.colorData;
		this.style = source.style;
	}

	internal ColorSpec Data
	{
		get
		{
			return this.colorData;
		}
		set
		{
			this.colorData = value;
		}
	}

	public Color Color
	{
		get
		{
			return this.colorData.ResolveColor(this.workbook);
		}
		set
		{
			this.colorData.SetColor(BorderSide2.Rgb, value.ToArgb());
		}
	}

	public FillStyle2 Style
	{
		get
		{
			return this.style;
		}
		set
		{
			this.style = value;
		}
	}
}
