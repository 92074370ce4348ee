/*
 * Stores style values as integers and exposes them through properties. Width and Margin are scaled
 * by Alignment.mib, and Height by Alignment.mic. Scale and ScaleRaw read and write one font
 * setting keyed by ColorKind2.HexFixed. CopyFrom copies every field except workbook, building new
 * color and font objects rather than sharing the source's.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet;

internal partial class StyleSettings
{
	private Workbook4 workbook;

	internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color;

	internal ColorReader font;

	internal int width;

	internal BorderSettings border;

	internal int height;

	internal int margin;

	internal int alignment;

	internal int protection;

	internal bool visible = true;

	internal int tint = 100000;

	internal int opacity = 100000;

	internal void CopyFrom(StyleSettings source)
	{
		if (source.color != null)
		{
			// A new CellsColor is created for this instance rather than reusing the source's
			// object, and its bha is then filled from the source's through gyx.
			color = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(workbook.aomg());
			color.bha.gyx(source.color.bha);
		}
		else
		{
			color = null;
		}
		width = source.width;
		tint = source.tint;
		alignment = source.alignment;
		// Unlike color and font, border is assigned directly without creating a new object.
		border = source.border;
		height = source.height;
		margin = source.margin;
		opacity = source.opacity;
		protection = source.protection;
		visible = source.visible;
		if (source.font != null)
		{
			font = new ColorReader();
			font.rho(source.font);
		}
		else
		{
			font = null;
		}
	}

	internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor Color()
	{
		return color;
	}

	internal void Color(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor value)
	{
		color = value;
	}

	internal ColorReader GetFont()
	{
		return font;
	}

	internal StyleSettings(Workbook4 workbook)
	{
		this.workbook = workbook;
	}
	
	
	/// <summary>
	/// Creates the ColorReader on first access, so reading Font, or Scale or ScaleRaw, leaves font
	/// non-null. GetFont returns the field as it is, possibly null.
	/// </summary>
	internal  ColorReader Font
	{
		get
		{
			if (font == null)
			{
				font = new ColorReader();
			}
			return font;
		}
	}

	internal  int Scale
	{
		get
		{
			// The stored value is divided by 1000 with integer division, so 150000 and 150999 both
			// give 150. When no setting exists, 100 is returned.
			object value = Font.rhp(ColorKind2.HexFixed);
			if (value != null)
			{
				return ((int)value) / 1000;
			}
			return 100;
		}
		set
		{
			// If rho finds no setting, the two-argument overload is called with the scaled value;
			// otherwise the existing setting's axzl is overwritten.
			SettingValue setting = Font.rho(ColorKind2.HexFixed);
			if (setting == null)
			{
				Font.rho(ColorKind2.HexFixed, value * 1000);
			}
			else
			{
				setting.axzl = value * 1000;
			}
		}
	}

	internal  int ScaleRaw
	{
		get
		{
			// Same setting as Scale but without the factor of 1000; it also returns 100 when no
			// setting exists.
			object value = Font.rhp(ColorKind2.HexFixed);
			if (value != null)
			{
				return (int)value;
			}
			return 100;
		}
		set
		{
			SettingValue setting = Font.rho(ColorKind2.HexFixed);
			if (setting == null)
			{
				Font.rho(ColorKind2.HexFixed, value);
			}
			else
			{
				setting.axzl = value;
			}
		}
	}

	internal  double Width
	{
		get
		{
			return width / global::Alignment.mib;
		}
		set
		{
			// The int cast truncates toward zero, so a product of 12.7 stores 12.
			width = (int)(value * global::Alignment.mib);
		}
	}

	internal  BorderSettings Border
	{
		get
		{
			return border;
		}
		set
		{
			border = value;
		}
	}

	internal  double Height
	{
		get
		{
			// Both operands are cast to double, so fractional heights are kept.
			return (double)height / (double)global::Alignment.mic;
		}
		set
		{
			height = (int)(value * (double)global::Alignment.mic);
		}
	}

	internal  double Margin
	{
		get
		{
			return margin / global::Alignment.mib;
		}
		set
		{
			margin = (int)(value * global::Alignment.mib);
		}
	}

	internal  int Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}

	internal  int Protection
	{
		get
		{
			return protection;
		}
		set
		{
			protection = value;
		}
	}

	internal  bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	internal  int Tint
	{
		get
		{
			return tint;
		}
		set
		{
			tint = value;
		}
	}

	internal  int Opacity
	{
		get
		{
			return opacity;
		}
		set
		{
			opacity = value;
		}
	}
}
