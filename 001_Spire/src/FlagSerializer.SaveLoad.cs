internal partial class FlagSerializer
{
	internal bool Enabled = true;
	internal static string ContainerName = "sldSz";
	internal void SaveFlag(XmlElementNode A_0)
	{
		A_0 = A_0.ᜇ(ContainerName, A_0.NamespaceURI);
		A_0.ᜀ("cx", "", Enabled, true);
	}
	internal void LoadFlag(XmlElementNode A_0)
	{
		A_0 = A_0.ᜀ(ContainerName, A_0.NamespaceURI);
		Enabled = A_0.ᜂ("cx", "", true);
	}
}
