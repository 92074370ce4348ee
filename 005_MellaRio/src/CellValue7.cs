/*
 * Exposes the fill settings of one ArrayDecoder as properties, and every property acts on the
 * decoder passed to the constructor. Each property first checks the current fill kind in bbfa and
 * only reads or writes the matching sub-object: bbfh for Solid, bbfi for Pattern, bbfg for Texture
 * and bbff for Gradient. When the kind does not match, getters return fixed defaults such as
 * white, 1.0, null, an empty string or TopLeft.
 */
using System;
using System.Drawing;

internal partial class CellValue7
{
	private ArrayDecoder fill;

	public Color ForeColor
	{
		get
		{
			Color color = Color.White;
			if (fill.bbfa == BitFormat.Solid)
			{
				color = fill.bbfh.auhz;
			}
			else if (fill.bbfa == BitFormat.Pattern)
			{
				color = fill.bbfi.abbz;
			}
			// Any colour that ColorHelper.afzt accepts is replaced by white, so a solid or pattern
			// colour that passes this check still reads as white.
			if (ColorHelper.afzt(color))
			{
				color = Color.White;
			}
			return color;
		}
		set
		{
			switch (fill.bbfa)
			{
			case BitFormat.Solid:
				fill.bbfh.auia = value;
				break;
			case BitFormat.Pattern:
				fill.bbfi.abcc = value;
				break;
			case BitFormat.Automatic:
			case BitFormat.None:
				fill.bbfb = BitFormat.Solid;
				fill.bbfh.auia = value;
				break;
			}
		}
	}

	public double Transparency
	{
		get
		{
			// Rounded to two decimals, so an Opacity of 0.333 gives 1.0 - 0.333 = 0.667 and reads
			// back as a Transparency of 0.67.
			return Math.Round(1.0 - Opacity, 2);
		}
		set
		{
			Opacity = 1.0 - value;
		}
	}

	internal double Opacity
	{
		get
		{
			// Kinds other than Solid, Texture and Pattern, such as Gradient, Automatic or None,
			// report full opacity 1.0.
			double result = 1.0;
			if (fill.bbfa == BitFormat.Solid)
			{
				result = 1.0 - fill.bbfh.auia;
			}
			else if (fill.bbfa == BitFormat.Texture)
			{
				result = 1.0 - fill.bbfg.agio;
			}
			else if (fill.bbfa == BitFormat.Pattern)
			{
				result = 1.0 - fill.bbfi.abcc;
			}
			return result;
		}
		set
		{
			if (fill.bbfa == BitFormat.Solid)
			{
				fill.bbfh.auia = 1.0 - value;
			}
			else if (fill.bbfa == BitFormat.Texture)
			{
				fill.bbfg.agie = 1.0 - value;
			}
			else if (fill.bbfa == BitFormat.Pattern)
			{
				fill.bbfi.abbz = 1.0 - value;
			}
		}
	}

	public Color BackColor
	{
		get
		{
			// Only a Pattern fill supplies a back colour, so every other kind reads as white.
			Color color = Color.White;
			if (fill.bbfa == BitFormat.Pattern)
			{
				color = fill.bbfi.abca;
			}
			if (ColorHelper.afzt(color))
			{
				color = Color.White;
			}
			return color;
		}
		set
		{
			if (fill.bbfa == BitFormat.Pattern)
			{
				fill.bbfi.abca = value;
			}
		}
	}

	public byte[] ImageData
	{
		get
		{
			if (fill.bbfa == BitFormat.Texture)
			{
				return fill.bbfg.agih;
			}
			// Fills that are not textures have no image, so callers must handle a null result.
			return null;
		}
		set
		{
			fill.bbfb = BitFormat.Texture;
			fill.bbfg.agie = value;
		}
	}

	internal string TextureName
	{
		get
		{
			if (fill.bbfa == BitFormat.Texture)
			{
				return fill.bbfg.aghz;
			}
			return "";
		}
		set
		{
			if (fill.bbfa == BitFormat.Texture)
			{
				fill.bbfg.aghz = value;
			}
		}
	}

	internal CellValue7(ArrayDecoder fill)
	{
		this.fill = fill;
	}

	/// <summary>
	/// Writes Gradient to bbfb, then passes the colour, angle, style and variant unchanged to
	/// bbff.tvk.
	/// </summary>
	public void SetGradient(Color color, double degree, PrintMode style, int variant)
	{
		fill.bbfb = BitFormat.Gradient;
		fill.bbff.tvk(color, degree, style, variant);
	}

	public CellValueCategory Category
	{
		get
		{
			CellValueCategory result = CellValueCategory.Unknown;
			if (fill.bbfa == BitFormat.Texture)
			{
				result = fill.bbfg.agig;
			}
			return result;
		}
	}

	internal CellAlignment Alignment
	{
		get
		{
			if (fill.bbfa == BitFormat.Texture)
			{
				return fill.bbfg.agia;
			}
			return CellAlignment.TopLeft;
		}
		set
		{
			if (fill.bbfa == BitFormat.Texture)
			{
				fill.bbfg.agia = value;
			}
		}
	}

	public bool Visible
	{
		get
		{
			bool result = true;
			// A Line shape only sets the fallback result. Each of the five kinds listed below
			// returns earlier in the switch, so this check only matters for other kinds, such as
			// Automatic.
			if (fill.bbfd != null && fill.bbfd is DrawingShape && ((DrawingShape)fill.bbfd).GetAlignment() == NodeKind.Line)
			{
				result = false;
			}
			switch (fill.bbfa)
			{
			case BitFormat.None:
				return false;
			case BitFormat.Solid:
			case BitFormat.Gradient:
			case BitFormat.Texture:
			case BitFormat.Pattern:
				return true;
			default:
				return result;
			}
		}
		set
		{
			// Showing the fill writes Automatic to bbfb only when bbfa reads None, so any other
			// fill kind is left as it is.
			if (value)
			{
				if (fill.bbfa == BitFormat.None)
				{
					fill.bbfb = BitFormat.Automatic;
				}
			}
			else
			{
				fill.bbfb = BitFormat.None;
			}
		}
	}
}
