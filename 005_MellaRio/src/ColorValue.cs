/*
 * Stores one colour as a small tagged value: the low nibble of flags selects how the low 24 bits
 * of rawValue are read (none, literal RGB, theme slot, palette index or automatic), bit 16 marks
 * luminance-style adjustments, and an optional adjustment list modifies the result. GetColor is
 * the central resolver: it turns the stored value into a System.Drawing.Color through the workbook
 * context, then applies any adjustments. The ARGB, RGB and palette lookups all build on GetColor.
 * Comparison methods either compare the stored fields directly or, when the kinds can resolve to
 * the same colour, compare the resolved colours. The Amount property and ApplyAmount translate a
 * single lighten/darken number to and from entries in the adjustment list.
 */
using System;
using System.Drawing;

internal partial class ColorValue {
	// Fields
	private uint rawValue;
	private byte flags;
	private bool locked;
	private ColorAdjustmentList adjustments;

	// Methods
	internal ColorValue(bool highlighted) {
		// Flags start at zero, so a new value has kind None and reads as transparent until SetKind
		// is called.
		Highlighted = highlighted;
	}

	/// <summary>
	/// For Automatic and Indexed the stored low 24 bits are returned as they are. Any other kind is
	/// resolved to a colour and matched against the palette, searching slots 8 to 63 before 0 to 7,
	/// so a colour present in both ranges yields the higher slot. When nothing matches, found is
	/// false and the caller's default comes back.
	/// </summary>
	internal int ReadPixel(Workbook2 workbook, int defaultValue, out bool found) {
		found = true;
		switch (Kind) {
		case BorderLineStyle.None:
			return defaultValue;
		case BorderLineStyle.Automatic:
			return Rgb;
		case BorderLineStyle.Indexed:
			return Rgb;
		}
		int rgb = GetRgbValue(workbook.tdi());
		ColorPalette palette = workbook.tdh();
		for (int index = 8; index <= 63; index++) {
			if (rgb == (int) palette.rct()[index]) {
				return index;
			}
		}
		for (int index = 0; index < 8; index++) {
			if (rgb == (int) palette.rct()[index]) {
				return index;
			}
		}
		found = false;
		return defaultValue;
	}

	/// <summary>
	/// Same lookup as ReadPixel, except that an unmatched colour falls back to palette.rcx(rgb)
	/// instead of the default; found is still cleared in that case.
	/// </summary>
	internal int ReadIndex(Workbook2 workbook, int defaultValue, out bool found) {
		found = true;
		switch (Kind) {
		case BorderLineStyle.None:
			return defaultValue;
		case BorderLineStyle.Automatic:
			return Rgb;
		case BorderLineStyle.Indexed:
			return Rgb;
		}
		int rgb = GetRgbValue(workbook.tdi());
		ColorPalette palette = workbook.tdh();
		for (int index = 8; index <= 63; index++) {
			if (rgb == (int) palette.rct()[index]) {
				return index;
			}
		}
		for (int index = 0; index < 8; index++) {
			if (rgb == (int) palette.rct()[index]) {
				return index;
			}
		}
		found = false;
		return palette.rcx(rgb);
	}

	internal bool Transparent {
		get {
			if (Kind == BorderLineStyle.None) {
				return true;
			}
			return (Kind == BorderLineStyle.Automatic);
		}
		set {
			// Clearing the low nibble resets the kind to None, which reads as transparent; setting
			// false then stores 1, which Kind reads as Rgb.
			flags &= 240;
			if (!value) {
				flags |= 1;
			}
		}
	}

	internal BorderLineStyle Kind {
		get {
			// Codes 5 to 15 are not written by SetKind and read as None.
			switch (flags & 15) {
			case 0:
				return BorderLineStyle.None;
			case 1:
				return BorderLineStyle.Rgb;
			case 2:
				return BorderLineStyle.Theme;
			case 3:
				return BorderLineStyle.Indexed;
			case 4:
				return BorderLineStyle.Automatic;
			default:
				return BorderLineStyle.None;
			}
		}
	}

	internal bool Highlighted {
		get {
			return ((flags & 16) != 0);
		}
		set {
			flags &= 239;
			if (value) {
				flags |= 16;
			}
		}
	}

	/// <summary>
	/// Masks off the top byte, which SetKind preserves and which this value does not use.
	/// </summary>
	internal int Rgb {
		get {
			return (((int) rawValue) & 16777215);
		}
	}

	internal bool Locked {
		get {
			return locked;
		}
		set {
			locked = value;
		}
	}

	/// <summary>
	/// Returns -1 for None and Automatic. Otherwise it swaps the low and high bytes of the resolved
	/// colour, for example 0x112233 becomes 0x332211.
	/// </summary>
	internal int GetRgbValue(WorkbookContext3 context) {
		int kindBits = flags & 15;
		if (kindBits == 0 || kindBits == 4) {
			return -1;
		}
		int argb = GetArgbValue(context);
		int low = argb & 255;
		int middle = (argb & 65280) >> 8;
		int high = (argb & 16711680) >> 16;
		return ((low << 16) + (middle << 8)) + high;
	}

	internal Color GetColor(WorkbookContext3 context) {
		BorderLineStyle kind = Kind;
		if (kind == BorderLineStyle.None || kind == BorderLineStyle.Automatic) {
			return Color.Empty;
		}
		Color color = Color.Empty;
		// For the Rgb kind the top byte is zero here, so Color.FromArgb produces alpha 0. The
		// callers below mask alpha off before comparing.
		int rgb = ((int) rawValue) & 16777215;
		switch (flags & 15) {
		case 0:
		case 4:
			return Color.Empty;
		case 1:
			color = Color.FromArgb(rgb);
			break;
		case 2:
			color = context.afnz.bbng(rgb);
			break;
		case 3:
			color = context.afos().tdh().rcv(rgb);
			break;
		}
		if (adjustments == null || adjustments.Count == 0) {
			return color;
		}
		// Adjustments are applied after the base colour is resolved, whatever the kind, and
		// receive the Highlighted flag.
		return adjustments.ApplyTo(color, Highlighted);
	}

	internal int GetArgbValue(WorkbookContext3 context) {
		return (GetColor(context).ToArgb() & 16777215);
	}

	/// <summary>
	/// With the list gone, Amount reads 0 and GetColor returns the unadjusted colour.
	/// </summary>
	internal void ClearStops() {
		adjustments = null;
	}

	/// <summary>
	/// Clearing the nibble with 240 keeps the Highlighted bit. Clearing rawValue keeps only its top
	/// byte. A kind not listed leaves code 0 (None) with the value bits cleared.
	/// </summary>
	internal void SetKind(BorderLineStyle kind, int rgb) {
		flags &= 240;
		rawValue &= 4278190080;
		switch (kind) {
		case BorderLineStyle.None:
			rawValue |= ((uint) rgb);
			return;
		case BorderLineStyle.Automatic:
			rawValue |= ((uint) rgb);
			flags |= 4;
			return;
		case BorderLineStyle.Rgb:
			rawValue |= ((uint) rgb);
			flags |= 1;
			return;
		case BorderLineStyle.Indexed:
			rawValue |= ((uint) rgb);
			flags |= 3;
			return;
		case BorderLineStyle.Theme:
			rawValue |= ((uint) rgb);
			flags |= 2;
			return;
		}
	}

	/// <summary>
	/// Positive amounts move the channel toward 255 and negative ones toward 0. For example,
	/// channel 100 with amount 0.5 gives 50 + 127.5, truncated to 177. With amount -0.5 it gives
	/// 50.
	/// </summary>
	internal static int Blend(int channel, double amount) {
		if (amount > 0) {
			double lighter = (channel * (1 - amount)) + (255 - (255 * (1 - amount)));
			return (int) lighter;
		}
		if (amount < 0) {
			double darker = channel * (1 + amount);
			return (int) darker;
		}
		return channel;
	}

	/// <summary>
	/// A purely structural test: None and Automatic count as equal to each other, and otherwise
	/// kind, value bits and adjustments must all match. Highlighted and Locked are not compared.
	/// </summary>
	internal bool IsSameAs(ColorValue other) {
		if (Transparent) {
			return other.Transparent;
		}
		if (other.Transparent) {
			return false;
		}
		if (Kind != other.Kind) {
			return false;
		}
		if ((rawValue & 16777215u) != (other.rawValue & 16777215u)) {
			return false;
		}
		return StopsEqual(other);
	}

	/// <summary>
	/// Rgb and Indexed values are compared by resolved colour, each in its own context, because an
	/// index and a literal can name the same colour. Two indexes from the same context are compared
	/// by index alone.
	/// </summary>
	internal bool MatchesWithColors(ColorValue other, WorkbookContext3 context, WorkbookContext3 otherContext) {
		BorderLineStyle otherKind = other.Kind;
		switch (Kind) {
		case BorderLineStyle.None:
		case BorderLineStyle.Automatic:
			return (otherKind == BorderLineStyle.None || otherKind == BorderLineStyle.Automatic);
		case BorderLineStyle.Rgb:
			switch (otherKind) {
			case BorderLineStyle.Rgb:
				if ((rawValue & 16777215u) != (other.rawValue & 16777215u)) {
					return false;
				}
				return StopsEqual(other);
			case BorderLineStyle.Indexed:
				return (GetArgbValue(context) == other.GetArgbValue(otherContext));
			default:
				return false;
			}
		case BorderLineStyle.Indexed:
			switch (otherKind) {
			case BorderLineStyle.Rgb:
				return (GetArgbValue(context) == other.GetArgbValue(otherContext));
			case BorderLineStyle.Indexed:
				if (!ReferenceEquals(context, otherContext)) {
					return (GetArgbValue(context) == other.GetArgbValue(otherContext));
				}
				return ((rawValue & 16777215u) == (other.rawValue & 16777215u));
			default:
				return false;
			}
		case BorderLineStyle.Theme:
			if (otherKind != BorderLineStyle.Theme) {
				return false;
			}
			if ((rawValue & 16777215u) != (other.rawValue & 16777215u)) {
				return false;
			}
			return StopsEqual(other);
		default:
			return true;
		}
	}

	/// <summary>
	/// A null list and an empty list are treated as equal.
	/// </summary>
	internal bool StopsEqual(ColorValue other) {
		if (adjustments == null || adjustments.Count == 0) {
			return (other.adjustments == null || other.adjustments.Count == 0);
		}
		if (other.adjustments == null || other.adjustments.Count == 0) {
			return false;
		}
		return adjustments.SameAs(other.adjustments);
	}

	/// <summary>
	/// When transparent, an empty first colour counts as a match. Otherwise the resolved RGB is
	/// compared with first, or with second if first is empty, ignoring alpha.
	/// </summary>
	internal bool ColorsMatch(Color first, Color second, WorkbookContext3 context) {
		if (Transparent) {
			if (first.IsEmpty) {
				return true;
			}
			return (first == second);
		}
		Color color = GetColor(context);
		if (!first.IsEmpty) {
			return ((color.ToArgb() & 16777215) == (first.ToArgb() & 16777215));
		}
		return ((color.ToArgb() & 16777215) == (second.ToArgb() & 16777215));
	}

	/// <summary>
	/// The exact negation of IsSameAs, case by case.
	/// </summary>
	internal bool IsDifferentFrom(ColorValue other) {
		if (Transparent) {
			return !other.Transparent;
		}
		if (other.Transparent) {
			return true;
		}
		if (Kind != other.Kind) {
			return true;
		}
		if ((rawValue & 16777215u) != (other.rawValue & 16777215u)) {
			return true;
		}
		return !StopsEqual(other);
	}

	/// <summary>
	/// The exact negation of MatchesWithColors, including the cross-kind colour comparison.
	/// </summary>
	internal bool DiffersWithColors(ColorValue other, WorkbookContext3 context, WorkbookContext3 otherContext) {
		BorderLineStyle otherKind = other.Kind;
		switch (Kind) {
		case BorderLineStyle.None:
		case BorderLineStyle.Automatic:
			return !(otherKind == BorderLineStyle.None || otherKind == BorderLineStyle.Automatic);
		case BorderLineStyle.Rgb:
			switch (otherKind) {
			case BorderLineStyle.Rgb:
				if ((rawValue & 16777215u) != (other.rawValue & 16777215u)) {
					return true;
				}
				return !StopsEqual(other);
			case BorderLineStyle.Indexed:
				return !(GetArgbValue(context) == other.GetArgbValue(otherContext));
			default:
				return true;
			}
		case BorderLineStyle.Indexed:
			switch (otherKind) {
			case BorderLineStyle.Rgb:
				return !(GetArgbValue(context) == other.GetArgbValue(otherContext));
			case BorderLineStyle.Indexed:
				if (!ReferenceEquals(context, otherContext)) {
					return !(GetArgbValue(context) == other.GetArgbValue(otherContext));
				}
				return !((rawValue & 16777215u) == (other.rawValue & 16777215u));
			default:
				return true;
			}
		case BorderLineStyle.Theme:
			if (otherKind != BorderLineStyle.Theme) {
				return true;
			}
			if ((rawValue & 16777215u) != (other.rawValue & 16777215u)) {
				return true;
			}
			return !StopsEqual(other);
		default:
			return false;
		}
	}

	internal double Amount {
		get {
			// Checks the field rather than Stops, so reading the amount never creates a list.
			if (adjustments == null) {
				return 0;
			}
			if (Highlighted) {
				return ComputeValue();
			}
			return Stops.GetAmount(AdjustmentKind.Tint) / 100000f;
		}
		set {
			if (Highlighted) {
				ApplyAmount(value);
				return;
			}
			// The amount is stored as a Tint entry in hundred-thousandths, rounded; for example
			// 0.25 is stored as 25000.
			Stops.SetAmount(AdjustmentKind.Tint, (int) (value * 100000d + 0.5));
		}
	}

	/// <summary>
	/// Recognises only a lone LumMod or a LumMod and LumOff pair whose values sum to
	/// AngleUnits.mjo. Any other shape of list reads as 0.
	/// </summary>
	internal double ComputeValue() {
		ColorAdjustmentList list = Stops;
		if (list.Count == 1) {
			SessionSlot single = list.advb(0);
			if (single.aped != AdjustmentKind.LumMod) {
				return 0;
			}
			return (single.apee - AngleUnits.mjo) * 1d / AngleUnits.mjo;
		}
		if (list.Count != 2) {
			return 0;
		}
		SessionSlot modulation = null;
		SessionSlot offset = null;
		for (int index = 0; index < list.Count; index++) {
			SessionSlot slot = list.advb(index);
			if (slot.aped == AdjustmentKind.LumMod) {
				modulation = slot;
			} else if (slot.aped == AdjustmentKind.LumOff) {
				offset = slot;
			}
		}
		if (modulation == null || offset == null) {
			return 0;
		}
		if (modulation.apee + offset.apee != AngleUnits.mjo) {
			return 0;
		}
		return (AngleUnits.mjo - modulation.apee) * 1d / AngleUnits.mjo;
	}

	/// <summary>
	/// Removes every luminance, brightness, lum-mod, lum-off, shade and tint entry before adding
	/// new ones. The index is decremented on removal so that the entry shifted into the gap is
	/// still checked.
	/// </summary>
	internal void ApplyAmount(double amount) {
		Highlighted = true;
		ColorAdjustmentList list = Stops;
		for (int index = 0; index < list.Count; index++) {
			SessionSlot slot = list.advb(index);
			if (slot.aped == AdjustmentKind.Luminance
				|| slot.aped == AdjustmentKind.Brightness
				|| slot.aped == AdjustmentKind.LumMod
				|| slot.aped == AdjustmentKind.LumOff
				|| slot.aped == AdjustmentKind.Shade
				|| slot.aped == AdjustmentKind.Tint) {
				list.RemoveAt(index--);
			}
		}
		if (amount == 0) {
			return;
		}
		if (amount > 0) {
			// For example, 0.4 adds LumMod 60000 and LumOff 40000. A negative value such as -0.4
			// adds only LumMod 60000.
			list.AddAdjustment(AdjustmentKind.LumMod, 100000 - (int) (amount * 100000d));
			list.AddAdjustment(AdjustmentKind.LumOff, (int) (amount * 100000d));
			return;
		}
		list.AddAdjustment(AdjustmentKind.LumMod, 100000 - (int) (Math.Abs(amount) * 100000d));
	}

	/// <summary>
	/// Unlike Stops, this can return null and never allocates.
	/// </summary>
	internal ColorAdjustmentList GetStops() {
		return adjustments;
	}

	internal ColorAdjustmentList Stops {
		get {
			if (adjustments == null) {
				adjustments = new ColorAdjustmentList();
			}
			return adjustments;
		}
	}

	/// <summary>
	/// Copies the Highlighted bit together with the kind. The adjustment list is copied into a new
	/// list rather than shared. Locked is not copied.
	/// </summary>
	internal void CopyFrom(ColorValue source) {
		rawValue = source.rawValue;
		flags = source.flags;
		if (source.adjustments != null) {
			adjustments = new ColorAdjustmentList();
			adjustments.CopyFrom(source.adjustments);
			return;
		}
		adjustments = null;
	}
}
