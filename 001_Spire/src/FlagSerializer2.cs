internal partial class FlagSerializer2 {
	internal static string FlagName;

internal void ReadFlag(ElementNode xmlNode)
		{
			// Steps into the child named by FlagName (varyColors) in the parent's namespace, so
			// val is read from that child and not from the node passed in.
			xmlNode = xmlNode.bbg(FlagSerializer2.FlagName, xmlNode.NamespaceURI);
			this.Flag = xmlNode.__nd4735e3a265e16eee03f5971("val", "", true);
		}

internal void WriteFlag(ElementNode xmlNode)
		{
			xmlNode = xmlNode.__n7902699be42c8a8e46fbbb45(FlagSerializer2.FlagName, xmlNode.NamespaceURI);
			xmlNode.bbg("val", "", this.Flag, true);
		}

/// <summary>
/// Stays true unless ReadFlag overwrites it.
/// </summary>
internal bool Flag = true;

static FlagSerializer2()
		{
			FlagSerializer2.FlagName = "varyColors";
		}
}
