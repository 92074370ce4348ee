/*
 * Reads and writes a shape's properties as numbered flag records in a dictionary reached through
 * the host's timing, slide and records chain. The host is either a PresentationShape or, in every
 * other case, cast to ShapeRenderer. Each property maps to a fixed record id and a default:
 * getters return the default when the record is absent, and setters remove the record when given
 * the default, so only non-default values are stored. Colors pack a flag byte above 24 RGB bits,
 * sizes are stored in EMU at 12700 per point, and scales use 16.16 fixed point.
 */
using System;
using System.Drawing;

internal sealed class ShapeProperties
{
	internal const UInt32 ForeColorKey = 0xFE808080;
	internal const UInt32 BackColorKey = 0xFECBCBCB;

	private object host;

	internal ShapeProperties(object A_0)
	{
		this.host = A_0;
	}

	/// <summary>
	/// Every record access goes through this chain again; any exception along it is caught and
	/// logged inside GetValue and SetValue.
	/// </summary>
	private SlideTiming Timing
	{
		get
		{
			if (this.host is PresentationShape)
			{
				return ((PresentationShape)this.host).GetTiming();
			}
			return ((ShapeRenderer)this.host).GetParentGroup();
		}
	}

	private ItemContainer3 ColorTable
	{
		get
		{
			if (this.host is PresentationShape)
			{
				return ((PresentationShape)this.host).GetColorTable();
			}
			return ((ShapeRenderer)this.host).GetColorTable();
		}
	}

	private IThemeSource Theme
	{
		get
		{
			if (this.host is PresentationShape)
			{
				return ((PresentationShape)this.host).GetTheme();
			}
			return ((ShapeRenderer)this.host).GetStyle();
		}
	}

	private FillSource Fill
	{
		get
		{
			if (this.host is PresentationShape)
			{
				return ((PresentationShape)this.host).GetFill();
			}
			return ((ShapeRenderer)this.host).GetGeometry();
		}
	}

	internal UInt32 ForeColorRaw
	{
		get
		{
			return this.GetValue(513, ForeColorKey);
		}
	}

	internal void SetForeColorRaw(UInt32 value)
	{
		this.SetValue(513, value, ForeColorKey);
	}

	public Color ForeColor
	{
		get
		{
			// Opacity is 16.16 fixed point with 65536 meaning opaque, so 32768 gives 0.5 * 255 +
			// 0.5, which truncates to 128.
			byte alpha = (byte)((double)this.GetValue(516, 0x00010000u) / 65536d * 255d + 0.5);
			UInt32 value = this.GetValue(513, ForeColorKey);
			// A value whose top seven bits are all set, such as the default 0xFE808080, is reduced
			// to plain RGB, giving 0x808080.
			if ((value & 0xFE000000u) == 0xFE000000u)
			{
				value &= 0x00ffffffu;
			}

			byte kind = (byte)(value >> 24);
			// A kind byte of 16 with low word 0x01F1 marks a shaded color: the middle byte scales
			// a base color, so shade 128 turns R = 200 into 200 * 128 / 256 = 100. The result
			// keeps the base color's alpha.
			if (kind == 16 && (value & 0xFF00FFFFu) == 0x100001F1u)
			{
				UInt32 shade = value >> 16 & 0xffu;
				Color baseColor = this.Theme.UsesThemeColor() ? this.Theme.GetThemeColor() : this.Fill.GetDefaultColor();
				return Color.FromArgb(baseColor.A, (byte)(baseColor.R * shade / 256u), (byte)(baseColor.G * shade / 256u), (byte)(baseColor.B * shade / 256u));
			}

			// A negative index means the value holds direct RGB; otherwise the color comes from
			// the color table with the opacity alpha applied.
			Int16 index = this.ForeColorIndex;
			if (index < 0)
			{
				return GraphicsUtils.ColorFromArgb(alpha, value);
			}
			return Color.FromArgb(alpha, this.ColorTable.ColorAt(index));
		}
	}

	public void SetForeColor(Color value)
	{
		// Only the RGB bits are kept, so the flag byte is 0 and ForeColorIndex reads -1. An alpha
		// of 255 gives 65536, which equals the default, so the opacity record is removed.
		this.SetValue(513, GraphicsUtils.ColorToRgb(value) & 0x00ffffffu, ForeColorKey);
		this.SetValue(516, (UInt32)((double)value.A / 255d * 65536d + 0.5), 0x00010000u);
	}

	internal UInt32 OpacityRaw
	{
		get
		{
			return this.GetValue(516, 0x00010000u);
		}
	}

	internal void SetOpacityRaw(UInt32 value)
	{
		this.SetValue(516, value, 0x00010000u);
	}

	public Int16 ForeColorIndex
	{
		get
		{
			UInt32 value = this.GetValue(513, ForeColorKey);
			byte flags = (byte)(value >> 24);
			// With none of flags 0x01, 0x02, 0x08 or 0x10 set, the flag byte itself is returned
			// only when 0x04 is set and the value has no bits in 0x00FFFFF8.
			if ((flags & 0x1B) == 0)
			{
				if ((flags & 0x04) == 0 || (value & 0x00FFFFF8u) != 0)
				{
					return -1;
				}
				return flags;
			}
			// Flag 0x08 carries a table index in the low 16 bits, so 0x08000005 gives 5.
			if ((flags & 0x08) != 0)
			{
				return (Int16)(value & 0xffff);
			}
			if ((flags & 0x10) != 0)
			{
				return -1;
			}
			return flags;
		}
	}

	public void SetForeColorIndex(Int16 value)
	{
		if (value < 0)
		{
			// A negative index resolves the current color and rewrites it as plain RGB, which also
			// rewrites the opacity record.
			this.SetForeColor(this.ForeColor);
			return;
		}

		// This writes the 0x08 form that ForeColorIndex decodes back to the same index.
		this.SetValue(513, 0x08000000u | (UInt16)value, ForeColorKey);
	}

	internal UInt32 BackColorRaw
	{
		get
		{
			return this.GetValue(514, BackColorKey);
		}
	}

	internal void SetBackColorRaw(UInt32 value)
	{
		this.SetValue(514, value, BackColorKey);
	}

	public Color BackColor
	{
		get
		{
			// BackColor shares opacity record 516 with ForeColor. SetBackColor writes only the RGB
			// record.
			byte alpha = (byte)((double)this.GetValue(516, 0x00010000u) / 65536d * 255d);
			UInt32 value = this.GetValue(514, BackColorKey);
			if ((value & 0xFE000000u) == 0xFE000000u)
			{
				value &= 0x00ffffffu;
			}

			byte kind = (byte)(value >> 24);
			// Low word 0x03F3 with kind 16 brightens the fore color by the middle byte, clamping
			// at 255, so R = 200 plus 80 gives 255. The fore color's alpha is kept.
			if (kind == 16 && (value & 0xFF00FFFFu) == 0x100003F3u)
			{
				UInt32 exposure = value >> 16 & 0xffu;
				Color foreColor = this.ForeColor;
				return Color.FromArgb(foreColor.A, (byte)(foreColor.R + exposure > 255u ? 255u : foreColor.R + exposure), (byte)(foreColor.G + exposure > 255u ? 255u : foreColor.G + exposure), (byte)(foreColor.B + exposure > 255u ? 255u : foreColor.B + exposure));
			}

			Int16 index = this.BackColorIndex;
			if (index < 0)
			{
				return GraphicsUtils.ColorFromArgb(alpha, value);
			}
			return Color.FromArgb(alpha, this.ColorTable.ColorAt(index));
		}
	}

	public void SetBackColor(Color value)
	{
		this.SetValue(514, GraphicsUtils.ColorToRgb(value) & 0x00ffffffu, BackColorKey);
	}

	public Int16 BackColorIndex
	{
		get
		{
			UInt32 value = this.GetValue(514, BackColorKey);
			byte flags = (byte)(value >> 24);
			if ((flags & 0x1B) == 0)
			{
				if ((flags & 0x04) == 0 || (value & 0x00FFFFF8u) != 0)
				{
					return -1;
				}
				return flags;
			}
			if ((flags & 0x08) != 0)
			{
				return (Int16)(value & 0xffff);
			}
			if ((flags & 0x10) != 0)
			{
				return -1;
			}
			return flags;
		}
	}

	public void SetBackColorIndex(Int16 value)
	{
		if (value < 0)
		{
			// Like SetForeColorIndex, a negative index stores the resolved color as plain RGB.
			this.SetBackColor(this.BackColor);
			return;
		}

		this.SetValue(514, 0x08000000u | (UInt16)value, BackColorKey);
	}

	public float Width
	{
		get
		{
			// EMU are converted at 12700 per point, so the default of 25400 reads as 2 points.
			return this.WidthEmu / 12700f;
		}
	}

	public void SetWidth(float value)
	{
		// The setters add 0.5 before an int cast that truncates toward zero, which rounds half up
		// only for non-negative values; for example, 1.5 points is stored as 19050.
		this.SetWidthEmu((Int32)(value * 12700d + 0.5));
	}

	public float Height
	{
		get
		{
			return this.HeightEmu / 12700f;
		}
	}

	public void SetHeight(float value)
	{
		this.SetHeightEmu((int)(value * 12700d + 0.5));
	}

	public float Left
	{
		get
		{
			return this.LeftEmu / 12700f;
		}
	}

	public void SetLeft(float value)
	{
		this.SetLeftEmu((int)(value * 12700d + 0.5));
	}

	public float Top
	{
		get
		{
			return this.TopEmu / 12700f;
		}
	}

	public void SetTop(float value)
	{
		this.SetTopEmu((int)(value * 12700d + 0.5));
	}

	internal int WidthEmu
	{
		get
		{
			return this.GetValue(517, 25400);
		}
	}

	internal void SetWidthEmu(int value)
	{
		this.SetValue(517, value, 25400);
	}

	internal int HeightEmu
	{
		get
		{
			return this.GetValue(518, 25400);
		}
	}

	internal void SetHeightEmu(int value)
	{
		this.SetValue(518, value, 25400);
	}

	internal int LeftEmu
	{
		get
		{
			return this.GetValue(519, 0);
		}
	}

	internal void SetLeftEmu(int value)
	{
		this.SetValue(519, value, 0);
	}

	internal int TopEmu
	{
		get
		{
			return this.GetValue(520, 0);
		}
	}

	internal void SetTopEmu(int value)
	{
		this.SetValue(520, value, 0);
	}

	public float ScaleX
	{
		get
		{
			// 16.16 fixed point with defaults that differ by property: ScaleX and SkewY default to
			// 1.0, while ScaleY and SkewX default to 0.
			return this.GetValue(521, 65536) / 65536f;
		}
	}

	public void SetScaleX(float value)
	{
		this.SetValue(521, (int)(value * 65536d + 0.5), 65536);
	}

	public float ScaleY
	{
		get
		{
			return this.GetValue(522, 0) / 65536f;
		}
	}

	public void SetScaleY(float value)
	{
		this.SetValue(522, (int)(value * 65536d + 0.5), 0);
	}

	public float SkewX
	{
		get
		{
			return this.GetValue(523, 0) / 65536f;
		}
	}

	public void SetSkewX(float value)
	{
		this.SetValue(523, (int)(value * 65536d + 0.5), 0);
	}

	public float SkewY
	{
		get
		{
			return this.GetValue(524, 65536) / 65536f;
		}
	}

	public void SetSkewY(float value)
	{
		this.SetValue(524, (int)(value * 65536d + 0.5), 65536);
	}

	public int Rotation
	{
		get
		{
			return this.GetValue(525, 0);
		}
	}

	public void SetRotation(int value)
	{
		this.SetValue(525, value, 0);
	}

	public int Flip
	{
		get
		{
			return this.GetValue(526, 0);
		}
	}

	public void SetFlip(int value)
	{
		this.SetValue(526, value, 0);
	}

	internal int Shadow
	{
		get
		{
			return this.GetValue(527, 256);
		}
	}

	internal void SetShadow(int value)
	{
		this.SetValue(527, value, 256);
	}

	public float Blur
	{
		get
		{
			return this.GetValue(528, 0) / 65536f;
		}
	}

	public void SetBlur(float value)
	{
		this.SetValue(528, (int)(value * 65536d + 0.5), 0);
	}

	public float Feather
	{
		get
		{
			return this.GetValue(529, 0) / 65536f;
		}
	}

	public void SetFeather(float value)
	{
		this.SetValue(529, (int)(value * 65536d + 0.5), 0);
	}

	public bool Visible
	{
		get
		{
			// Visible means the low four bits of record 575 are nonzero. The default 131072 has a
			// zero low nibble, so an absent record reads as hidden.
			return (this.GetValue(575, 131072) & 15) != 0;
		}
	}

	public void SetVisible(bool value)
	{
		// True stores 131074; false stores the default, which removes the record. Showing the
		// shape also writes record 703 at its own default, which removes that record if it is
		// present.
		this.SetValue(575, value ? 131074 : 131072, 131072);
		if (value)
		{
			this.SetValue(703, 524288, 524288);
		}
	}

	public ShapeKind2 Owner
	{
		get
		{
			return (ShapeKind2)(int)this.GetValue(512, 0u);
		}
	}

	public void SetOwner(ShapeKind2 value)
	{
		this.SetValue(512, (UInt32)(int)value, 0u);
	}

	public HandlerIndex FindFirstMatch
	{
		get
		{
			// Returns the 1-based position of the first preset that matches, or 0 (the default)
			// when none match.
			for (int i = 0; i < ShapeTemplate.Presets.Length; i++)
			{
				if (ShapeTemplate.Presets[i].Matches(this))
				{
					return (HandlerIndex)(i + 1);
				}
			}
			return default(HandlerIndex);
		}
	}

	public void Notify(HandlerIndex value)
	{
		int index = (int)value;
		// Only values 1 through 20 are applied, each mapped to Presets[value - 1]; all other
		// values are ignored.
		if (index >= 1 && index <= 20)
		{
			ShapeTemplate.Presets[index - 1].Write(this);
		}
	}

	private UInt32 GetValue(int A_0, UInt32 A_1)
	{
		try
		{
			if (this.Timing.GetSlide().GetRecords().ContainsKey(A_0))
			{
				// A record under this id that is not a FlagRecord makes the as-cast null, so the
				// access throws, and the catch logs the exception and returns the default.
				return (this.Timing.GetSlide().GetRecords()[A_0] as FlagRecord).Flags;
			}
			return A_1;
		}
		catch (Exception exc)
		{
			GraphicsUtils.LogException(exc);
			return A_1;
		}
	}

	private Int32 GetValue(int A_0, int A_1)
	{
		return (Int32)this.GetValue(A_0, (UInt32)A_1);
	}

	private void SetValue(int A_0, UInt32 A_1, UInt32 A_2)
	{
		try
		{
			// Storing the default deletes the record, which keeps absent and default equivalent
			// for GetValue. Any other value replaces the record under that id.
			if (A_1 == A_2)
			{
				if (this.Timing.GetSlide().GetRecords().ContainsKey(A_0))
				{
					this.Timing.GetSlide().GetRecords().Remove(A_0);
				}
			}
			else
			{
				this.Timing.GetSlide().GetRecords()[A_0] = new FlagRecord(A_0, false, A_1);
			}
		}
		catch (Exception exc)
		{
			// Failures are logged and swallowed, so a setter that cannot reach the records changes
			// nothing and reports no error.
			GraphicsUtils.LogException(exc);
		}
	}

	private void SetValue(int A_0, int A_1, int A_2)
	{
		this.SetValue(A_0, (UInt32)A_1, (UInt32)A_2);
	}
}
