/// <summary>
/// How a shape's text that does not fit its box is handled (Modern, the default horizontal handling;
/// High; Hidden), and the other values its callers name.
/// </summary>
internal enum Level2
{
	None,
	Modern,
	High,
	Hidden,
	anhx,
	anhy,
	anhz,
}
