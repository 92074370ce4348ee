/// <summary>
/// A colour transform of a theme or scheme colour (tint, shade, alpha, hue, saturation,
/// luminance, the red, green and blue channels ...), the kind of an entry of a colour's transform
/// list. The callers give some kinds two names: LumMod is LuminanceModulation, LumOff is
/// LuminanceOffset, Grayscale is Gray.
/// </summary>
internal enum AdjustmentKind
{
	Tint,
	Shade,
	Complement,
	Inverse,
	Gray,
	Alpha,
	AlphaOffset,
	AlphaModulation,
	Hue,
	HueOffset,
	HueModulation,
	Saturation,
	SaturationOffset,
	SaturationModulation,
	Luminance,
	LuminanceOffset,
	LuminanceModulation,
	Red,
	RedOffset,
	RedModulation,
	Green,
	GreenOffset,
	GreenModulation,
	Blue,
	BlueOffset,
	BlueModulation,
	Gamma,
	InverseGamma,
	Brightness,
	Contrast,
	LumMod = LuminanceModulation,
	LumOff = LuminanceOffset,
	Grayscale = Gray
}
