internal partial class FlagSerializer
{
	internal bool Enabled = true;
	internal static string ContainerName = "sldSz";
	/// <summary>
	/// SaveFlag and LoadFlag pass the same ContainerName, "cx" key and default true, so a change to
	/// one must be matched in the other.
	/// </summary>
	internal void SaveFlag(XmlElementNode element)
	{
		element = element.ᜇ(ContainerName, element.NamespaceURI);
		element.ᜀ("cx", "", Enabled, true);
	}
	internal void LoadFlag(XmlElementNode element)
	{
		element = element.ᜀ(ContainerName, element.NamespaceURI);
		Enabled = element.ᜂ("cx", "", true);
	}
}
