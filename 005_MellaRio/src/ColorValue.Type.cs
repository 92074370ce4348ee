/// <summary>
/// The colour value. Its pieces ColorValue.cs and ColorValue.2.cs are out of the build while the types they
/// name are absent; this declaration lets the classes that only hold colour values (RangePair,
/// ReferencePair) build meanwhile.
/// </summary>
internal partial class ColorValue
{
}
