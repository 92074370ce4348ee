/// <summary>
/// Holds one boolean flag for a child element whose name depends on the kind given to the
/// constructor; kinds other than the three handled cases leave ElementName null. ReadFlag loads the
/// val attribute with true as its fallback, and WriteFlag writes it back through GetOrCreateChild.
/// </summary>
internal class AnimationStepReader
{
	internal readonly ChartPartKind Kind;
	internal string ElementName;

	internal bool IsEnabled = true;
	
	internal AnimationStepReader(ChartPartKind lp)
	{
		Kind = lp;
		switch(Kind)
		{
			case ChartPartKind.BestFit:
				ElementName = "Position";
				break;
			case ChartPartKind.None:
				ElementName = "Value";
				break;
			case ChartPartKind.Aligned:
				ElementName = "Alignment";
				break;				
		}
	}
	
	internal void ReadFlag(ElementNode node)
	{
		node = node.SelectSingleNode(this.ElementName, node.NamespaceURI);
		IsEnabled = node.ReadBoolAttribute("val", "", true);
	}
	
	internal void WriteFlag(ElementNode node)
	{
		node = node.GetOrCreateChild(this.ElementName, node.NamespaceURI);
		node.WriteBoolAttribute("val", "", this.IsEnabled, true);
	}
}
