// belsarel58: a hidden-string holder whose field r the animation templates (FadeEntranceTemplate, WipeEntranceTemplate,
// ...) pass as each guide formula's name. The string is hidden in this fragment and stays blank (nothing is decoded).
internal static class belsarel58
{
	internal static readonly string r = "";
}
