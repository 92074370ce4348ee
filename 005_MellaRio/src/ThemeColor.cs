/*
 * Stores one color as a kind code plus a 24-bit payload, and resolves it to a GDI+ Color, a
 * byte-swapped RGB integer or a palette index. The payload means different things by kind: literal
 * RGB, a theme slot resolved through the context, or a palette index resolved through the
 * context's palette. An optional adjustment list is applied after resolution, and the customized
 * bit chooses whether brightness is stored as luminance modulation/offset entries or as a single
 * tint. The equality pairs are exact negations of each other: IsSameAs/DiffersFrom compare stored
 * data, while IsEquivalent/IsNotEquivalent resolve colors when kinds differ but both are Rgb or
 * Indexed.
 */
using System;
using System.Drawing;

internal class ThemeColor
{
	/// <summary>
	/// Low 24 bits hold the payload for the current kind; SetColor keeps the top 8 bits untouched.
	/// </summary>
	private uint colorValue;
	/// <summary>
	/// Low nibble is the kind code (0 None, 1 Rgb, 2 Theme, 3 Indexed, 4 Automatic); bit 16 is the
	/// customized flag; the other high bits are preserved by every setter.
	/// </summary>
	private byte flags;
	private bool isModified;

	/// <summary>
	/// Null and empty are treated alike by every comparison and by ResolveColor.
	/// </summary>
	private EntryList2 transforms;

	/// <summary>
	/// flags starts at zero, so a new instance has Kind None until SetColor runs.
	/// </summary>
	internal ThemeColor(bool isCustomized)
	{
		this.IsCustomized = isCustomized;
	}

	/// <summary>
	/// None returns defaultIndex with found still true; Automatic and Indexed return the raw
	/// payload. Other kinds resolve to RGB and search palette slots 8 to 63 before 0 to 7, so a
	/// color in both ranges gets the higher index.
	/// </summary>
	internal int ResolveValue(SheetContext3 context, int defaultIndex, out bool found)
	{
		found = true;
		switch (this.Kind)
		{
		case AttributeId.None:
			return defaultIndex;
		case AttributeId.Automatic:
			return this.Rgb;
		case AttributeId.Indexed:
			return this.Rgb;
		}
		int rgb = this.GetRgbValue(context.tcn());
		ColorPalette palette = context.tcm();
		for (int i = 8; i <= 63; i++)
		{
			if (rgb == (int)palette.rby()[i])
			{
				return i;
			}
		}
		for (int i = 0; i < 8; i++)
		{
			if (rgb == (int)palette.rby()[i])
			{
				return i;
			}
		}
		found = false;
		return defaultIndex;
	}

	/// <summary>
	/// Same search as ResolveValue, but a color with no exact palette entry falls back to
	/// palette.rcc(rgb) instead of defaultIndex, with found set to false.
	/// </summary>
	internal int ResolveCurrent(SheetContext3 context, int defaultIndex, out bool found)
	{
		found = true;
		switch (this.Kind)
		{
		case AttributeId.None:
			return defaultIndex;
		case AttributeId.Automatic:
			return this.Rgb;
		case AttributeId.Indexed:
			return this.Rgb;
		}
		int rgb = this.GetRgbValue(context.tcn());
		ColorPalette palette = context.tcm();
		for (int i = 8; i <= 63; i++)
		{
			if (rgb == (int)palette.rby()[i])
			{
				return i;
			}
		}
		for (int i = 0; i < 8; i++)
		{
			if (rgb == (int)palette.rby()[i])
			{
				return i;
			}
		}
		found = false;
		return palette.rcc(rgb);
	}

	/// <summary>
	/// True for None and Automatic. Assigning true clears the kind to None, and assigning false
	/// sets it to Rgb; the payload is left as it was.
	/// </summary>
	internal bool IsIndexed
	{
		get
		{
			if (this.Kind != AttributeId.None)
			{
				return this.Kind == AttributeId.Automatic;
			}
			return true;
		}
		set
		{
			this.flags &= 240;
			if (!value)
			{
				this.flags |= 1;
			}
		}
	}

	internal AttributeId Kind
	{
		get
		{
			// Codes 5 to 15 also read as None.
			switch (this.flags & 15)
			{
			case 0:
				return AttributeId.None;
			case 1:
				return AttributeId.Rgb;
			case 2:
				return AttributeId.Theme;
			case 3:
				return AttributeId.Indexed;
			case 4:
				return AttributeId.Automatic;
			default:
				return AttributeId.None;
			}
		}
	}

	internal bool IsCustomized
	{
		get
		{
			return (this.flags & 16) != 0;
		}
		set
		{
			this.flags &= 239;
			if (value)
			{
				this.flags |= 16;
			}
		}
	}

	internal int Rgb
	{
		get
		{
			// For Indexed or Theme colors this is the stored index, not a real RGB.
			return (int)this.colorValue & 16777215;
		}
	}

	internal bool IsModified
	{
		get
		{
			return this.isModified;
		}
		set
		{
			this.isModified = value;
		}
	}

	internal int GetRgbValue(EvaluationContext context)
	{
		// None and Automatic have nothing to resolve, so -1 signals no color.
		int storage = this.flags & 15;
		if (storage == 0 || storage == 4)
		{
			return -1;
		}
		int i = this.ResolveRgb(context);
		// Swaps the low and high bytes of the resolved value, e.g. 0x123456 becomes 0x563412; this
		// is the form ResolveValue compares against palette entries.
		int j = i & 255;
		int k = (i & 65280) >> 8;
		int l = (i & 16711680) >> 16;
		return (j << 16) + (k << 8) + l;
	}

	internal Color ResolveColor(EvaluationContext context)
	{
		AttributeId kind = this.Kind;
		if (kind == AttributeId.None || kind == AttributeId.Automatic)
		{
			return Color.Empty;
		}
		Color result = Color.Empty;
		int rgb = (int)this.colorValue & 16777215;
		switch (this.flags & 15)
		{
		case 0:
			return Color.Empty;
		case 1:
			// FromArgb(int) reads the top byte as alpha, which is zero here because the payload
			// was masked to 24 bits.
			result = Color.FromArgb(rgb);
			break;
		case 2:
			result = context.afne.bbml(rgb);
			break;
		case 3:
			result = context.afnx().tcm().rca(rgb);
			break;
		case 4:
			return Color.Empty;
		}
		// Adjustments run after the base color is known, and the customized flag is passed so the
		// list can interpret its entries.
		if (this.transforms != null && this.transforms.Count != 0)
		{
			return this.transforms.ApplyAdjustments(result, this.IsCustomized);
		}
		return result;
	}

	internal int ResolveRgb(EvaluationContext context)
	{
		// Drops alpha so callers compare only the RGB channels.
		return this.ResolveColor(context).ToArgb() & 16777215;
	}

	internal void ClearTransforms()
	{
		this.transforms = null;
	}

	internal void SetColor(AttributeId kind, int value)
	{
		// Clears the kind nibble and the payload bits first, so an unlisted kind leaves the color
		// as None with a zero payload.
		this.flags &= 240;
		this.colorValue &= 4278190080u;
		switch (kind)
		{
		case AttributeId.Theme:
			this.colorValue |= (uint)value;
			this.flags |= 2;
			return;
		case AttributeId.Rgb:
			this.colorValue |= (uint)value;
			this.flags |= 1;
			return;
		default:
			return;
		case AttributeId.Indexed:
			this.colorValue |= (uint)value;
			this.flags |= 3;
			return;
		case AttributeId.None:
			this.colorValue |= (uint)value;
			return;
		case AttributeId.Automatic:
			this.colorValue |= (uint)value;
			this.flags |= 4;
			return;
		}
	}

	/// <summary>
	/// Negative tint scales toward black: 200 with -0.25 gives 150. Positive tint moves toward 255:
	/// 100 with 0.5 gives 50 + 127.5, truncated to 177.
	/// </summary>
	internal static int ApplyTint(int component, double tint)
	{
		if (tint < 0.0)
		{
			return (int)(component * (1.0 + tint));
		}
		if (tint > 0.0)
		{
			double result = component * (1.0 - tint) + (255.0 - 255.0 * (1.0 - tint));
			return (int)result;
		}
		return component;
	}

	/// <summary>
	/// Compares stored data only, so two None/Automatic colors match whatever their payloads, and
	/// Rgb never matches an Indexed color even when they resolve alike.
	/// </summary>
	internal bool IsSameAs(ThemeColor other)
	{
		if (this.IsIndexed)
		{
			return other.IsIndexed;
		}
		if (other.IsIndexed)
		{
			return false;
		}
		if (this.Kind != other.Kind)
		{
			return false;
		}
		if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
		{
			return false;
		}
		return this.HasSameTransforms(other);
	}

	/// <summary>
	/// Rgb and Indexed are compared across kinds by resolved RGB. Two Indexed colors compare raw
	/// indices only when both share one context object; otherwise each resolves through its own
	/// palette.
	/// </summary>
	internal bool IsEquivalent(ThemeColor other, EvaluationContext context, EvaluationContext otherContext)
	{
		AttributeId kind = this.Kind;
		AttributeId otherKind = other.Kind;
		switch (kind)
		{
		case AttributeId.None:
		case AttributeId.Automatic:
			switch (otherKind)
			{
			case AttributeId.None:
			case AttributeId.Automatic:
				return true;
			default:
				return false;
			}
		case AttributeId.Rgb:
			switch (otherKind)
			{
			case AttributeId.Rgb:
				if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
				{
					return false;
				}
				return this.HasSameTransforms(other);
			case AttributeId.Indexed:
				return this.ResolveRgb(context) == other.ResolveRgb(otherContext);
			default:
				return false;
			}
		case AttributeId.Indexed:
			switch (otherKind)
			{
			case AttributeId.Rgb:
				return this.ResolveRgb(context) == other.ResolveRgb(otherContext);
			case AttributeId.Indexed:
				if ((object)context != (object)otherContext)
				{
					return this.ResolveRgb(context) == other.ResolveRgb(otherContext);
				}
				return (this.colorValue & 16777215u) == (other.colorValue & 16777215u);
			default:
				return false;
			}
		case AttributeId.Theme:
			if (otherKind != AttributeId.Theme)
			{
				return false;
			}
			if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
			{
				return false;
			}
			return this.HasSameTransforms(other);
		default:
			return true;
		}
	}

	/// <summary>
	/// Counts a null list and an empty list as the same, and otherwise defers to ContentEquals.
	/// </summary>
	internal bool HasSameTransforms(ThemeColor other)
	{
		if (this.transforms == null || this.transforms.Count == 0)
		{
			if (other.transforms == null)
			{
				return true;
			}
			return other.transforms.Count == 0;
		}
		if (other.transforms == null || other.transforms.Count == 0)
		{
			return false;
		}
		return this.transforms.ContentEquals(other.transforms);
	}

	/// <summary>
	/// For None/Automatic, an empty first color counts as a match. Otherwise the resolved color is
	/// compared without alpha against color, or against otherColor when color is empty.
	/// </summary>
	internal bool AreColorsEqual(Color color, Color otherColor, EvaluationContext context)
	{
		if (this.IsIndexed)
		{
			if (color.IsEmpty)
			{
				return true;
			}
			return color == otherColor;
		}
		Color result = this.ResolveColor(context);
		if (!color.IsEmpty)
		{
			return (result.ToArgb() & 16777215) == (color.ToArgb() & 16777215);
		}
		return (result.ToArgb() & 16777215) == (otherColor.ToArgb() & 16777215);
	}

	/// <summary>
	/// Exact negation of IsSameAs, branch by branch.
	/// </summary>
	internal bool DiffersFrom(ThemeColor other)
	{
		if (this.IsIndexed)
		{
			return !other.IsIndexed;
		}
		if (other.IsIndexed)
		{
			return true;
		}
		if (this.Kind != other.Kind)
		{
			return true;
		}
		if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
		{
			return true;
		}
		return !this.HasSameTransforms(other);
	}

	/// <summary>
	/// Exact negation of IsEquivalent, branch by branch.
	/// </summary>
	internal bool IsNotEquivalent(ThemeColor other, EvaluationContext context, EvaluationContext otherContext)
	{
		AttributeId kind = this.Kind;
		AttributeId otherKind = other.Kind;
		switch (kind)
		{
		case AttributeId.None:
		case AttributeId.Automatic:
			switch (otherKind)
			{
			case AttributeId.None:
			case AttributeId.Automatic:
				return false;
			default:
				return true;
			}
		case AttributeId.Rgb:
			switch (otherKind)
			{
			case AttributeId.Rgb:
				if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
				{
					return true;
				}
				return !this.HasSameTransforms(other);
			case AttributeId.Indexed:
				return this.ResolveRgb(context) != other.ResolveRgb(otherContext);
			default:
				return true;
			}
		case AttributeId.Indexed:
			switch (otherKind)
			{
			case AttributeId.Rgb:
				return this.ResolveRgb(context) != other.ResolveRgb(otherContext);
			case AttributeId.Indexed:
				if ((object)context != (object)otherContext)
				{
					return this.ResolveRgb(context) != other.ResolveRgb(otherContext);
				}
				return (this.colorValue & 16777215u) != (other.colorValue & 16777215u);
			default:
				return true;
			}
		case AttributeId.Theme:
			if (otherKind != AttributeId.Theme)
			{
				return true;
			}
			if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
			{
				return true;
			}
			return !this.HasSameTransforms(other);
		default:
			return false;
		}
	}

	internal double Brightness
	{
		get
		{
			// Returns 0 without creating the list, unlike the Transforms property.
			if (this.transforms == null)
			{
				return 0.0;
			}
			if (this.IsCustomized)
			{
				return this.ComputeBrightness();
			}
			// Non-customized brightness is the tint entry in hundred-thousandths, e.g. 25000 reads
			// as 0.25.
			return this.Transforms.GetValue(AdjustmentKind.Tint) / 100000f;
		}
		set
		{
			if (this.IsCustomized)
			{
				this.SetBrightnessTransforms(value);
				return;
			}
			// Rounds to the nearest hundred-thousandth: 0.25 is stored as 25000.
			this.Transforms.SetValue(AdjustmentKind.Tint, (int)(value * 100000.0 + 0.5));
		}
	}

	/// <summary>
	/// Accepts only two shapes: a lone modulation entry, read as a darkening (a modulation of three
	/// quarters of mit gives -0.25), or a modulation plus an offset that sum to exactly mit, read
	/// as lightening. Any other list gives 0.
	/// </summary>
	internal double ComputeBrightness()
	{
		EntryList2 list = this.Transforms;
		if (list.Count == 1)
		{
			SourceIndexPair single = list.adug(0);
			if (single.apdi != AdjustmentKind.LuminanceModulation)
			{
				return 0.0;
			}
			return (single.Index - AmPmMarkers.mit) * 1.0 / AmPmMarkers.mit;
		}
		if (list.Count != 2)
		{
			return 0.0;
		}
		SourceIndexPair modulation = null;
		SourceIndexPair offset = null;
		for (int i = 0; i < list.Count; i++)
		{
			SourceIndexPair entry = list.adug(i);
			if (entry.apdi == AdjustmentKind.LuminanceModulation)
			{
				modulation = entry;
			}
			else if (entry.apdi == AdjustmentKind.LuminanceOffset)
			{
				offset = entry;
			}
		}
		if (modulation == null || offset == null)
		{
			return 0.0;
		}
		if (modulation.Index + offset.Index != AmPmMarkers.mit)
		{
			return 0.0;
		}
		return (AmPmMarkers.mit - modulation.Index) * 1.0 / AmPmMarkers.mit;
	}

	/// <summary>
	/// Removes every luminance, contrast, shade and tint entry, decrementing i so the entry shifted
	/// into the freed slot is still checked. It then writes the shape that ComputeBrightness reads
	/// back.
	/// </summary>
	internal void SetBrightnessTransforms(double value)
	{
		this.IsCustomized = true;
		EntryList2 list = this.Transforms;
		for (int i = 0; i < list.Count; i++)
		{
			SourceIndexPair entry = list.adug(i);
			switch (entry.apdi)
			{
			case AdjustmentKind.Luminance:
			case AdjustmentKind.Contrast:
			case AdjustmentKind.LuminanceModulation:
			case AdjustmentKind.LuminanceOffset:
			case AdjustmentKind.Shade:
			case AdjustmentKind.Tint:
				list.RemoveAt(i--);
				break;
			}
		}
		if (value == 0.0)
		{
			return;
		}
		if (value > 0.0)
		{
			// Lightening by 0.4 writes modulation 60000 and offset 40000, which sum to 100000.
			list.AddEntry(AdjustmentKind.LuminanceModulation, 100000 - (int)(value * 100000.0));
			list.AddEntry(AdjustmentKind.LuminanceOffset, (int)(value * 100000.0));
			return;
		}
		// Darkening by 0.25 writes only modulation 75000, with no offset.
		list.AddEntry(AdjustmentKind.LuminanceModulation, 100000 - (int)(Math.Abs(value) * 100000.0));
	}

	/// <summary>
	/// Returns the raw field, which may be null; Transforms creates the list on demand.
	/// </summary>
	internal EntryList2 GetTransforms()
	{
		return this.transforms;
	}

	internal EntryList2 Transforms
	{
		get
		{
			if (this.transforms == null)
			{
				this.transforms = new EntryList2();
			}
			return this.transforms;
		}
	}

	/// <summary>
	/// Copies the kind, payload and customized bit, and gives this instance its own copy of the
	/// adjustment list so later edits don't reach the source. IsModified is not copied.
	/// </summary>
	internal void CopyFrom(ThemeColor source)
	{
		this.colorValue = source.colorValue;
		this.flags = source.flags;
		if (source.transforms != null)
		{
			this.transforms = new EntryList2();
			this.transforms.CopyFrom(source.transforms);
			return;
		}
		this.transforms = null;
	}
}
