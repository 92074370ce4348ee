/// <summary>
/// The kind of a colour: automatic, none, an RGB value, a palette index or a theme colour. The
/// values are those the record writers cast (RecordBlock4.ToTypeCode and TaggedPayload.GetKindCode
/// map the same kinds to the same codes). Automatic is Auto and Scheme is Theme under the names
/// other callers use.
/// </summary>
internal enum AttributeId
{
	Auto = 0,
	None = 1,
	Rgb = 2,
	Indexed = 3,
	Theme = 4,
	Preset = 5,
	Extended = 6,
	Color = 7,
	Automatic = Auto,
	Scheme = Theme
}
