/// <summary>
/// Exposes cell style values: a shading color, four numbers kept as floats in the shared property
/// helper under keys 256 to 259, and plain fields that the helper does not store. ShadingColor
/// reads and writes the shading field, which holds two color slots.
/// </summary>
internal class CellStyle6
{
	public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor ShadingColor
	{
		get
		{
			if (shading == null)
			{
				return null;
			}
			// A color is returned only when both slots exist, agree on gyz() and gza(), amab is -1
			// and amad is 0; any other shading yields null.
			if (shading.amaa == null || shading.amac == null)
			{
				return null;
			}
			if (shading.amaa.bha.gyz() != shading.amac.bha.gyz())
			{
				return null;
			}
			if (shading.amaa.bha.gza() != shading.amac.bha.gza())
			{
				return null;
			}
			if (shading.amab != -1 || shading.amad != 0)
			{
				return null;
			}
			MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color = properties.banc().tby().afnk();
			color.bha = shading.amaa.bha;
			return color;
		}
		set
		{
			// A null value, or one whose bha.gyy() is true, clears shading instead of storing it.
			if (value == null || value.bha.gyy())
			{
				shading = null;
				return;
			}
			// The same bha goes into both slots and amad becomes 0, which the getter's checks
			// require.
			shading = new CellStyle5();
			shading.amaa = properties.banc().tby().afnk();
			shading.amaa.bha = value.bha;
			shading.amac = properties.banc().tby().afnk();
			shading.amac.bha = value.bha;
			shading.amad = 0;
		}
	}

	internal CellStyle6(Cell4 A_0)
	{
		properties = A_0.fth().awwm();
	}

	public double FirstValue
	{
		get
		{
			// The value is 0 when nothing is stored. The setter casts to float, so 0.1 reads back
			// as 0.100000001490116.
			return properties.banb(256, 0f);
		}
		set
		{
			properties.bamx(256, (float)value);
		}
	}

	public double SecondValue
	{
		get
		{
			return properties.banb(257, 0f);
		}
		set
		{
			properties.bamx(257, (float)value);
		}
	}

	public double ThirdValue
	{
		get
		{
			return properties.banb(258, 0f);
		}
		set
		{
			properties.bamx(258, (float)value);
		}
	}

	public double FourthValue
	{
		get
		{
			return properties.banb(259, 0f);
		}
		set
		{
			properties.bamx(259, (float)value);
		}
	}

	public double Spacing
	{
		get
		{
			return spacing;
		}
		set
		{
			spacing = value;
		}
	}

	public double Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public double Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return isLocked;
		}
		set
		{
			isLocked = value;
		}
	}

	private PropertyBitsHelper properties;

	private double spacing;

	private double offset;

	private bool isLocked;

	private bool isVisible;

	private double scale;

	internal CellStyle5 shading;

	internal System.Collections.ArrayList items;
}
