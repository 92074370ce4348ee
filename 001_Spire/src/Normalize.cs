// Normalize: holder of the hidden-string lookup that Transform2D and EffectDagHolder call (ᝯ(key)), written from its
// callers. Nothing is decoded: a key gives its own digits, as the other hidden-string holders of this fragment do.
internal static class Normalize
{
	internal static string ᝯ(int key) { return key.ToString(); }
}
