/*
 * Holds one style record: a name, an index, a scaled ratio, an optional color and a property bag
 * created on first use. The workbook passed to the constructor supplies the color table when
 * CopyFrom builds a new color. Spacing and Ratio are stored as scaled integers and converted back
 * on read.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;

internal partial class CellStyle2
{
	private Workbook4 m_book;

	private CellsColor m_border_color;

	private ColorReader m_font;

	internal string Name;

	internal int index;

	internal int ratio;

	internal CellStyle2(Workbook4 A_0)
	{
		this.m_book = A_0;
	}

	internal CellsColor GetColor()
	{
		return this.m_border_color;
	}

	internal void SetColor(CellsColor A_0)
	{
		this.m_border_color = A_0;
	}

	/// <summary>
	/// Unlike Properties, this does not create the bag, so it returns null until Properties or
	/// CopyFrom has set one.
	/// </summary>
	internal ColorReader PeekProperties()
	{
		return this.m_font;
	}

	internal ColorReader Properties
	{
		get
		{
			if (this.m_font == null)
			{
				this.m_font = new ColorReader();
			}
			return this.m_font;
		}
	}

	/// <summary>
	/// Spacing is kept in the bag in thousandths: SetSpacing(12) stores 12000 and this returns
	/// 12000 / 1000 = 12. With nothing stored it returns 100. Reading it creates the bag as a side
	/// effect.
	/// </summary>
	internal int Spacing
	{
		get
		{
			object obj = this.Properties.GetValue(ColorKind2.Spacing);
			if (obj != null)
			{
				return (int)obj / 1000;
			}
			return 100;
		}
	}

	internal void SetSpacing(int A_0)
	{
		this.Properties.SetValue(ColorKind2.Spacing, A_0 * 1000);
	}

	internal int Index
	{
		get
		{
			return this.index;
		}
	}

	internal void SetIndex(int A_0)
	{
		this.index = A_0;
	}

	internal double Ratio
	{
		get
		{
			return this.ratio / Alignment.Scale;
		}
	}

	internal void SetRatio(double A_0)
	{
		this.ratio = (int)(A_0 * Alignment.Scale);
	}

	internal void CopyFrom(CellStyle2 A_0)
	{
		// The copy gets its own CellsColor, bound to this workbook's color table, so the two
		// styles never share a color object.
		if (A_0.m_border_color != null)
		{
			this.m_border_color = new CellsColor(this.m_book.GetColorTable());
			this.m_border_color.m_color.CopyFrom(A_0.m_border_color.m_color);
		}
		this.index = A_0.index;
		this.ratio = A_0.ratio;
		this.Name = A_0.Name;
		// A source with no bag clears this one. Otherwise the bag is rebuilt from a copy rather
		// than shared.
		if (A_0.m_font == null)
		{
			this.m_font = null;
			return;
		}
		this.m_font = new ColorReader();
		this.m_font.CopyFrom(A_0.m_font);
	}
}
