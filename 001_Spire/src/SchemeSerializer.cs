/// <summary>
/// Stores a ValueKind2 as the val attribute of a plotVisOnly child. Value is converted to and from
/// an integer through the ValueNames list of gap, blank, zero and span. ReadValue replaces Value,
/// which starts as Zero, and both calls pass 2 as the final argument.
/// </summary>
internal class SchemeSerializer {

public SchemeSerializer()
		{
		}

internal void ReadValue(ElementNode node)
		{
			node = node.bbg(SchemeSerializer.ElementName, node.NamespaceURI);
			this.Value = (ValueKind2)node.bbg(SchemeSerializer.ValueNames, "val", "", 2);
		}

internal void WriteValue(ElementNode node)
		{
			node = node.__n7902699be42c8a8e46fbbb45(SchemeSerializer.ElementName, node.NamespaceURI);
			node.bbg(SchemeSerializer.ValueNames, "val", "", (int)this.Value, 2);
		}

internal ValueKind2 Value = ValueKind2.Zero;
internal static string ElementName;
internal static readonly NamedIndexList ValueNames;

static SchemeSerializer()
		{
			SchemeSerializer.ElementName = "plotVisOnly";
			SchemeSerializer.ValueNames = new NamedIndexList(new string[]
			{
				"gap",
				"blank",
				"zero",
				"span",
				"",
				""
			});
		}
}
