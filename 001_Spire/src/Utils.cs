// Utils: holder of the hidden-string lookup that FormatTableBuilder2 calls for its format names
// (EverythingUnionMethod0012(key)). Written from its caller: nothing is decoded, a key gives its own digits, as the other
// hidden-string holders of this fragment do (AnimationEffectCollection.Strings.cs).
internal static class Utils
{
	internal static string EverythingUnionMethod0012(int key) { return key.ToString(); }
}
