/// <summary>
/// Stores a chart TickMarkType as the val attribute of a majorTickMark child. The value is
/// converted to and from an integer through the TickMarkNames list of none, in, out and cross.
/// ReadTickMark replaces MajorTickMark, which starts as TickMarkCross, and both calls pass 1 as the
/// final argument.
/// </summary>
internal class TickMarkSerializer2 {


internal void ReadTickMark(ElementNode node)
		{
			node = node.bbg(TickMarkSerializer2.ElementName, node.NamespaceURI);
			this.MajorTickMark = (Spire.Presentation.Charts.TickMarkType)node.bbg(TickMarkSerializer2.TickMarkNames, "val", "", 1);
		}

internal void WriteTickMark(ElementNode node)
		{
			node = node.__n7902699be42c8a8e46fbbb45(TickMarkSerializer2.ElementName, node.NamespaceURI);
			node.bbg(TickMarkSerializer2.TickMarkNames, "val", "", (int)this.MajorTickMark, 1);
		}

internal Spire.Presentation.Charts.TickMarkType MajorTickMark = Spire.Presentation.Charts.TickMarkType.TickMarkCross;
internal static string ElementName;
internal static readonly NamedIndexList TickMarkNames;
public TickMarkSerializer2()
		{
		}

static TickMarkSerializer2()
		{
			TickMarkSerializer2.ElementName = "majorTickMark";
			TickMarkSerializer2.TickMarkNames = new NamedIndexList(new string[]
			{
				"none",
				"in",
				"out",
				"cross"
			});
		}
}
