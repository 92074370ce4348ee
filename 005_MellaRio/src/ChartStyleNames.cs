/// <summary>
/// Holds the local element names of the chart style and color style parts, together with the
/// DrawingML scheme color names those parts refer to. All members are const strings read by type
/// name, and the public constructor creates an instance that has no state.
/// </summary>
internal sealed class ChartStyleNames
{
	public ChartStyleNames()
	{
	}

	internal const string ChartStyleTag = "chartStyle";

	internal const string ColorStyleTag = "colorStyle";

	internal const string LnRefTag = "lnRef";

	internal const string LineWidthScaleTag = "lineWidthScale";

	internal const string FillRefTag = "fillRef";

	internal const string EffectRefTag = "effectRef";

	internal const string FontRefTag = "fontRef";

	internal const string SpPrTag = "spPr";

	internal const string DefRPrTag = "defRPr";

	internal const string BodyPrTag = "bodyPr";

	internal const string IdxTag = "idx";

	internal const string ModsTag = "mods";

	/// <summary>
	/// Theme scheme color names as used in a schemeClr val attribute: accent1 to accent6, plus the
	/// background, dark, light, text and hyperlink slots.
	/// </summary>
	internal const string Accent1Color = "accent1";

	internal const string Accent2Color = "accent2";

	internal const string Accent3Color = "accent3";

	internal const string Accent4Color = "accent4";

	internal const string Accent5Color = "accent5";

	internal const string Accent6Color = "accent6";

	internal const string Background1Color = "bg1";

	internal const string Background2Color = "bg2";

	internal const string Dark1Color = "dk1";

	internal const string Dark2Color = "dk2";

	internal const string FollowedHyperlinkColor = "folHlink";

	internal const string HyperlinkColor = "hlink";

	internal const string Light1Color = "lt1";

	internal const string Light2Color = "lt2";

	/// <summary>
	/// phClr is the placeholder color, which stands in for the color supplied by whatever
	/// references the style.
	/// </summary>
	internal const string PlaceholderColorTag = "phClr";

	internal const string Text1Color = "tx1";

	internal const string Text2Color = "tx2";

	internal const string VariationTag = "variation";
}
