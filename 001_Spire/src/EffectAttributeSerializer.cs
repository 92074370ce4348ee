/// <summary>
/// Carries two values between element nodes: WriteTo caches the value fetched for "href" and the
/// "val" attribute, and SaveTo passes them to ci under "data" and "val", so WriteTo must run first
/// or the initial field values are written.
/// </summary>
internal class EffectAttributeSerializer : EffectSerializerBase
{
	internal string cachedName = "";
	internal string cachedType = "";

	internal override void WriteTo(ElementNode ci)
	{
		this.cachedName = ci.__nd4735e3a265e16eee03f5971("href", "", "");
		this.cachedType = ci.GetAttribute("val", "");
	}

	internal override void SaveTo(ElementNode ci)
	{
		ci.bbg("data", "", this.cachedName, "");
		ci.bbi("val", "", this.cachedType);
	}
}
