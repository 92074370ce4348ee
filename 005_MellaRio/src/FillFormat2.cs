/*
 * Holds the formatting state of a chart object: a color choice resolved against the owning
 * workbook's palette, a lazily created property bag of enum settings, an integer width and a
 * packed flags word. The flags keep a color-source code in bits 0-3, a fill-style code in bits 4-7
 * and four set-markers in bits 8-11 (source, width, color, style). Most public setters store their
 * value and then call Refresh. Refresh notifies the payload object and promotes a default color
 * source to an explicit one. Callers read the markers through the Has… methods and clear them with
 * ResetOverrides.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

internal partial class FillFormat2
{
	/// <summary>
	/// Object notified by Refresh; only a LayoutNode or SeriesFormat payload is acted on, any other
	/// value is stored but ignored there.
	/// </summary>
	protected object Payload;

	/// <summary>
	/// Supplies the workbook whose palette resolves Style colors and seeds new gradients.
	/// </summary>
	private ChartModel2 chart;

	/// <summary>
	/// Null until GetProperties first runs; GetSource, GetFillStyle and HasAnyOverride test it
	/// without creating it.
	/// </summary>
	private PropertyBag properties;

	internal ColorChoice Style;

	/// <summary>
	/// Stored in units of 1/UnitConversion.EmuPerPoint of a point, set by SetWeight presets or
	/// SetWidth.
	/// </summary>
	private int width;

	/// <summary>
	/// Bits 0-3 color source, bits 4-7 fill-style code, bits 8-11 markers for source (256), width
	/// (512), color (1024) and style (2048).
	/// </summary>
	private int flags;

	private GradientFill2 gradient;

	[SpecialName]
	internal object GetTag()
	{
		return Payload;
	}

	[SpecialName]
	internal void SetTag(object payload)
	{
		Payload = payload;
	}

	internal FillFormat2(ChartModel2 chart, object payload)
	{
		Payload = payload;
		this.chart = chart;
		Style = new ColorChoice(true);
	}

	internal PropertyBag GetPropertiesOrNull()
	{
		return properties;
	}

	[SpecialName]
	internal PropertyBag GetProperties()
	{
		if (properties == null)
		{
			properties = new PropertyBag();
		}
		return properties;
	}

	[SpecialName]
	internal TimeUnit4 GetSource()
	{
		// Reads without creating the bag; an unset value falls back to Code0.
		if (properties != null)
		{
			object obj = properties.GetValue(PropertyKey.Code0);
			if (obj != null)
			{
				return (TimeUnit4)obj;
			}
		}
		return TimeUnit4.Code0;
	}

	[SpecialName]
	internal void SetSource(TimeUnit4 value)
	{
		GetProperties().SetValue(PropertyKey.Code0, value);
		Refresh();
	}

	[SpecialName]
	internal DashType GetFillMode()
	{
		// Unlike GetSource, this goes through GetProperties, so merely reading creates an empty
		// bag. Code6 is the default, which GetFillStyle treats as "no fill mode, use the flags".
		object obj = GetProperties().GetValue(PropertyKey.Code1);
		if (obj != null)
		{
			return (DashType)obj;
		}
		return DashType.Code6;
	}

	[SpecialName]
	internal void SetFillMode(DashType value)
	{
		GetProperties().SetValue(PropertyKey.Code1, value);
		Refresh();
	}

	[SpecialName]
	internal CapMode GetEffect()
	{
		object obj = GetProperties().GetValue(PropertyKey.Code2);
		if (obj != null)
		{
			return (CapMode)obj;
		}
		return CapMode.Code3;
	}

	[SpecialName]
	internal void SetEffect(CapMode value)
	{
		GetProperties().SetValue(PropertyKey.Code2, value);
		Refresh();
	}

	[SpecialName]
	internal BorderJoinCode GetPattern()
	{
		object obj = GetProperties().GetValue(PropertyKey.Code3);
		if (obj != null)
		{
			return (BorderJoinCode)obj;
		}
		return BorderJoinCode.Code3;
	}

	[SpecialName]
	internal void SetPattern(BorderJoinCode value)
	{
		GetProperties().SetValue(PropertyKey.Code3, value);
		Refresh();
	}

	[SpecialName]
	internal ColorTone GetAlignment()
	{
		object obj = GetProperties().GetValue(PropertyKey.Code4);
		if (obj != null)
		{
			return (ColorTone)obj;
		}
		return ColorTone.Code0;
	}

	[SpecialName]
	internal void SetAlignment(ColorTone value)
	{
		// From here to SetShade the setters store without calling Refresh, so the payload is not
		// notified and the color source is not promoted.
		GetProperties().SetValue(PropertyKey.Code4, value);
	}

	[SpecialName]
	internal ColorTone GetSizing()
	{
		object obj = GetProperties().GetValue(PropertyKey.Code7);
		if (obj != null)
		{
			return (ColorTone)obj;
		}
		return ColorTone.Code0;
	}

	[SpecialName]
	internal void SetSizing(ColorTone value)
	{
		GetProperties().SetValue(PropertyKey.Code7, value);
	}

	[SpecialName]
	internal ReadWriteKind GetWrap()
	{
		object obj = GetProperties().GetValue(PropertyKey.Code6);
		if (obj != null)
		{
			return (ReadWriteKind)obj;
		}
		return ReadWriteKind.Code0;
	}

	[SpecialName]
	internal void SetWrap(ReadWriteKind value)
	{
		GetProperties().SetValue(PropertyKey.Code6, value);
	}

	[SpecialName]
	internal ReadWriteKind GetAnchor()
	{
		object obj = GetProperties().GetValue(PropertyKey.Code9);
		if (obj != null)
		{
			return (ReadWriteKind)obj;
		}
		return ReadWriteKind.Code0;
	}

	[SpecialName]
	internal void SetAnchor(ReadWriteKind value)
	{
		GetProperties().SetValue(PropertyKey.Code9, value);
	}

	[SpecialName]
	internal ZoomLevel5 GetTint()
	{
		object obj = GetProperties().GetValue(PropertyKey.Code5);
		if (obj != null)
		{
			return (ZoomLevel5)obj;
		}
		return ZoomLevel5.Code0;
	}

	[SpecialName]
	internal void SetTint(ZoomLevel5 value)
	{
		GetProperties().SetValue(PropertyKey.Code5, value);
	}

	[SpecialName]
	internal ZoomLevel5 GetShade()
	{
		object obj = GetProperties().GetValue(PropertyKey.Code8);
		if (obj != null)
		{
			return (ZoomLevel5)obj;
		}
		return ZoomLevel5.Code0;
	}

	[SpecialName]
	internal void SetShade(ZoomLevel5 value)
	{
		GetProperties().SetValue(PropertyKey.Code8, value);
	}

	[SpecialName]
	public Color GetColor()
	{
		return Style.GetColor(chart.get_Workbook().GetPalette());
	}

	[SpecialName]
	public void SetColor(Color color)
	{
		// An empty color resets the choice to kind Code0 with value 0 instead of storing an ARGB.
		if (color.IsEmpty)
		{
			Style.SetColor(ThicknessLevel.Code0, 0);
		}
		else
		{
			Style.SetColor(ThicknessLevel.Code2, color.ToArgb());
			// An explicit color moves a Code2 or Code0 source to Code1; Refresh would promote
			// Code0 anyway, but Code2 changes only here.
			if (GetColorSource() == ColorSourceKind.Code2 || GetColorSource() == ColorSourceKind.Code0)
			{
				SetColorSource(ColorSourceKind.Code1);
			}
		}
		Refresh();
		flags |= 1024;
	}

	/// <summary>
	/// Same as SetColor except that a Code2 source is left alone; the Refresh call still promotes
	/// Code0 to Code1.
	/// </summary>
	internal void SetColorSilently(Color color)
	{
		if (color.IsEmpty)
		{
			Style.SetColor(ThicknessLevel.Code0, 0);
		}
		else
		{
			Style.SetColor(ThicknessLevel.Code2, color.ToArgb());
		}
		Refresh();
		flags |= 1024;
	}

	[SpecialName]
	internal int GetOpacity()
	{
		object obj = GetProperties().GetValue(PropertyKey.Code10);
		if (obj != null)
		{
			// Stored scaled by 1000 and integer-divided back, e.g. 65000 → 65 and 65999 → 65; 100
			// when unset.
			return (int)obj / 1000;
		}
		return 100;
	}

	[SpecialName]
	internal void SetOpacity(int opacity)
	{
		// Updates an existing entry in place, otherwise adds one; no range check is applied here.
		PropertyEntry entry = GetProperties().GetEntry(PropertyKey.Code10);
		if (entry == null)
		{
			GetProperties().SetValue(PropertyKey.Code10, opacity * 1000);
		}
		else
		{
			entry.Value = opacity * 1000;
		}
	}

	[SpecialName]
	public double GetTransparency()
	{
		// Example: opacity 65 → (100 - 65) / 100 → 0.35.
		return Math.Round((double)(100 - GetOpacity()) / 100.0, 2);
	}

	[SpecialName]
	public void SetTransparency(double transparency)
	{
		if (transparency < 0.0 || transparency > 1.0)
		{
			throw new FormulaException(ErrorCode2.Code6, "Transparency must between 0.0 (opaque) and 1.0 (clear)");
		}
		// The cast truncates: 0.5 → 50 → opacity 50 → 50000 stored, read back as transparency 0.5.
		SetOpacity(100 - (int)(transparency * 100.0));
	}

	internal void Refresh()
	{
		if (Payload != null)
		{
			if (Payload is LayoutNode)
			{
				((LayoutNode)Payload).Invalidate(null);
			}
			else if (Payload is SeriesFormat)
			{
				((SeriesFormat)Payload).DisableAutoUpdate(null);
			}
		}
		// SetColorSource also sets bit 8, so a Refresh on a Code0 source both switches it to Code1
		// and marks a source override.
		if (GetColorSource() == ColorSourceKind.Code0)
		{
			SetColorSource(ColorSourceKind.Code1);
		}
	}

	[SpecialName]
	public FillStyleKind GetFillStyle()
	{
		// A stored fill mode other than Code6 wins over the flag nibble; modes the switch does not
		// list fall through to the flags.
		if (GetPropertiesOrNull() != null && GetFillMode() != DashType.Code6)
		{
			switch (GetFillMode())
			{
			case DashType.Code1:
				return FillStyleKind.Code2;
			case DashType.Code2:
				return FillStyleKind.Code3;
			case DashType.Code0:
			case DashType.Code3:
			case DashType.Code4:
				return FillStyleKind.Code1;
			case DashType.Code5:
			case DashType.Code7:
				return FillStyleKind.Code4;
			}
		}
		// Nibble values 5 and 9-15 read as Code7, same as 0.
		switch ((flags & 0xF0) >> 4)
		{
		case 0:
			return FillStyleKind.Code7;
		case 1:
			return FillStyleKind.Code1;
		case 2:
			return FillStyleKind.Code4;
		case 3:
			return FillStyleKind.Code2;
		case 4:
			return FillStyleKind.Code3;
		default:
			return FillStyleKind.Code7;
		case 6:
			return FillStyleKind.Code0;
		case 7:
			return FillStyleKind.Code6;
		case 8:
			return FillStyleKind.Code5;
		}
	}

	[SpecialName]
	public void SetFillStyle(FillStyleKind style)
	{
		// -241 is ~0xF0, clearing only the fill-style nibble.
		flags &= -241;
		// Resets the fill mode first so a stale mode cannot override the new nibble in
		// GetFillStyle.
		if (GetPropertiesOrNull() != null && GetFillMode() != DashType.Code6)
		{
			SetFillMode(DashType.Code6);
		}
		// Sets source Code0, but SetUseTheme's own Refresh then promotes it, so the source ends as
		// Code1.
		SetUseTheme(true);
		switch (style)
		{
		// Four styles set both the nibble and a matching fill mode; Code0, Code6 and Code5 set
		// only the nibble. Any other value leaves the nibble 0, read back as Code7.
		case FillStyleKind.Code1:
			flags |= 16;
			SetFillMode(DashType.Code0);
			break;
		case FillStyleKind.Code4:
			flags |= 32;
			SetFillMode(DashType.Code5);
			break;
		case FillStyleKind.Code2:
			flags |= 48;
			SetFillMode(DashType.Code1);
			break;
		case FillStyleKind.Code3:
			flags |= 64;
			SetFillMode(DashType.Code2);
			break;
		case FillStyleKind.Code0:
			flags |= 0x60;
			break;
		case FillStyleKind.Code6:
			flags |= 0x70;
			break;
		case FillStyleKind.Code5:
			flags |= 128;
			break;
		}
		Refresh();
		flags |= 2048;
	}

	/// <summary>
	/// Same nibble and fill-mode changes as SetFillStyle without touching the color source; the
	/// only Refresh calls happen inside SetFillMode.
	/// </summary>
	internal void ApplyFillStyle(FillStyleKind style)
	{
		flags &= -241;
		if (GetPropertiesOrNull() != null && GetFillMode() != DashType.Code6)
		{
			SetFillMode(DashType.Code6);
		}
		switch (style)
		{
		case FillStyleKind.Code1:
			flags |= 16;
			SetFillMode(DashType.Code0);
			break;
		case FillStyleKind.Code4:
			flags |= 32;
			SetFillMode(DashType.Code5);
			break;
		case FillStyleKind.Code2:
			flags |= 48;
			SetFillMode(DashType.Code1);
			break;
		case FillStyleKind.Code3:
			flags |= 64;
			SetFillMode(DashType.Code2);
			break;
		case FillStyleKind.Code0:
			flags |= 0x60;
			break;
		case FillStyleKind.Code6:
			flags |= 0x70;
			break;
		case FillStyleKind.Code5:
			flags |= 128;
			break;
		}
		flags |= 2048;
	}

	[SpecialName]
	public AutoColorKind GetWeight()
	{
		// Buckets by upper bound, e.g. width 10000 is above 3175 and at most 12700, giving Code2.
		if (width <= 3175)
		{
			return AutoColorKind.Code0;
		}
		if (width <= 12700)
		{
			return AutoColorKind.Code2;
		}
		if (width <= 25400)
		{
			return AutoColorKind.Code1;
		}
		return AutoColorKind.Code3;
	}

	[SpecialName]
	public void SetWeight(AutoColorKind weight)
	{
		// A value outside these four cases leaves width unchanged but still refreshes and sets the
		// width marker.
		switch (weight)
		{
		case AutoColorKind.Code0:
			width = 3175;
			break;
		case AutoColorKind.Code2:
			width = 12700;
			break;
		case AutoColorKind.Code1:
			width = 25400;
			break;
		case AutoColorKind.Code3:
			width = 38100;
			break;
		}
		Refresh();
		flags |= 512;
	}

	[SpecialName]
	public double GetWidth()
	{
		return (double)width / UnitConversion.EmuPerPoint;
	}

	[SpecialName]
	public void SetWidth(double points)
	{
		// Adding 0.5 before the cast rounds non-negative values to the nearest unit; negative
		// values are truncated toward zero.
		width = (int)(points * UnitConversion.EmuPerPoint + 0.5);
		Refresh();
		flags |= 512;
	}

	[SpecialName]
	internal ColorSourceKind GetColorSource()
	{
		// Nibble 1 maps to Code2 and 2 to Code1; values 4-15 read as Code0.
		switch (flags & 0xF)
		{
		default:
			return ColorSourceKind.Code0;
		case 0:
			return ColorSourceKind.Code0;
		case 1:
			return ColorSourceKind.Code2;
		case 2:
			return ColorSourceKind.Code1;
		case 3:
			return ColorSourceKind.Code3;
		}
	}

	[SpecialName]
	internal void SetColorSource(ColorSourceKind source)
	{
		// -16 is ~0xF; Code0 leaves the nibble 0. Bit 8 is set whatever source is chosen.
		flags &= -16;
		switch (source)
		{
		case ColorSourceKind.Code1:
			flags |= 2;
			break;
		case ColorSourceKind.Code2:
			flags |= 1;
			break;
		case ColorSourceKind.Code3:
			flags |= 3;
			break;
		}
		flags |= 256;
	}

	[SpecialName]
	internal bool HasSourceOverride()
	{
		return (flags & 0x100) != 0;
	}

	[SpecialName]
	internal bool HasWidthOverride()
	{
		return (flags & 0x200) != 0;
	}

	[SpecialName]
	internal bool HasColorOverride()
	{
		return (flags & 0x400) != 0;
	}

	[SpecialName]
	internal void SetColorOverride(bool value)
	{
		if (value)
		{
			flags |= 1024;
		}
		else
		{
			flags &= -1025;
		}
	}

	[SpecialName]
	internal bool HasStyleOverride()
	{
		return (flags & 0x800) != 0;
	}

	[SpecialName]
	internal bool HasAnyOverride()
	{
		// Needs both a set-marker in bits 8-11 and a non-empty bag; either alone gives false.
		if ((flags & 0xF00) != 0 && properties != null)
		{
			return properties.Count > 0;
		}
		return false;
	}

	[SpecialName]
	internal void ResetOverrides(bool keepSource)
	{
		// -3841 is ~0xF00, clearing all four markers; keepSource restores only the source marker.
		flags &= -3841;
		if (keepSource)
		{
			flags |= 256;
		}
	}

	[SpecialName]
	public bool InheritsColor()
	{
		// True until SetColor, SetColorSilently or SetColorOverride(true) set bit 10.
		return (flags & 0x400) == 0;
	}

	internal void ClearFillStyleBits()
	{
		// 65295 is 0xFF0F: clears the fill-style nibble, keeps source and marker bits and drops
		// any bits above 15.
		flags &= 65295;
	}

	[SpecialName]
	public bool AllowsTransparency()
	{
		return GetColorSource() != ColorSourceKind.Code2;
	}

	[SpecialName]
	public void SetUseTheme(bool value)
	{
		// false selects Code2; true selects Code0, which the following Refresh promotes to Code1.
		SetColorSource(value ? ColorSourceKind.Code0 : ColorSourceKind.Code2);
		Refresh();
	}

	[SpecialName]
	public bool IsDefaultSource()
	{
		return GetColorSource() == ColorSourceKind.Code0;
	}

	[SpecialName]
	public void SetAutomatic(bool value)
	{
		// No Refresh here, so a Code0 source stays Code0.
		SetColorSource(value ? ColorSourceKind.Code0 : ColorSourceKind.Code1);
	}

	[SpecialName]
	public GradientFill2 GetGradient()
	{
		// Returned only for source Code3; a cached gradient survives source changes and is
		// returned again once Code3 is restored.
		if (GetColorSource() == ColorSourceKind.Code3)
		{
			if (gradient == null)
			{
				gradient = new GradientFill2(this, chart.get_Workbook().GetPalette());
			}
			return gradient;
		}
		return null;
	}

	internal void CopyFrom(FillFormat2 source)
	{
		// An explicit ARGB from another workbook is resolved against that workbook's palette and
		// stored as a plain value; otherwise the choice is copied as is.
		if (source.Style.GetKind() == ThicknessLevel.Code2 && source.chart.get_Workbook() != chart.get_Workbook())
		{
			Style.SetColor(ThicknessLevel.Code2, source.Style.GetArgb(source.chart.get_Workbook().GetPalette()));
		}
		else
		{
			Style.CopyFrom(source.Style);
		}
		// Copies into a fresh bag; if the source has no bag, this object's existing bag is kept.
		if (source.properties != null)
		{
			properties = new PropertyBag();
			properties.CopyFrom(source.properties);
		}
		if (source.gradient != null)
		{
			// Rebuilt on this object's workbook palette, then filled from the source gradient.
			gradient = new GradientFill2(this, chart.get_Workbook().GetPalette());
			gradient.CopyFrom(source.gradient);
		}
		// Width and all flags, markers included, are taken over; Payload and chart are not copied.
		width = source.width;
		flags = source.flags;
	}
}
