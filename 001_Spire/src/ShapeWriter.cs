/// <summary>
/// ReadShape works from the element reached through ShapeName, keeps its sldLayoutId and extLst
/// nodes unchanged, and creates TextBodyWriter and MarkerProperties only when their marker names
/// resolve. WriteShape emits MarkerProperties, TextBody, extLst, then sldLayoutId, skipping any
/// part left null, so the write order differs from the read order.
/// </summary>
class ShapeWriter
{
	internal static string ShapeName = "sldLayoutIdLst";
	internal XmlElementNode ShapeNode;
	internal void ReadShape(XmlElementNode A_0)
	{
		A_0 = A_0.ᜀ(ShapeName, A_0.NamespaceURI);
		ShapeNode = A_0.ᜀ("sldLayoutId", A_0.NamespaceURI);
		if (A_0.ᜀ(TextBodyWriter.mcl, A_0.NamespaceURI) != null)
		{
			TextBody = new TextBodyWriter();
			TextBody.ᜁ(A_0);
		}
		if (A_0.ᜀ(MarkerProperties.vbs, A_0.NamespaceURI) != null)
		{
			ParagraphSerializer = new MarkerProperties();
			ParagraphSerializer.ᜁ(A_0);
		}
		ShapeContainer = (BlipFillData)(object)A_0.ᜀ("extLst", A_0.NamespaceURI);
	}
	internal TextBodyWriter TextBody;
	internal BlipFillData ShapeContainer;
	internal MarkerProperties ParagraphSerializer;
	internal void WriteShape(XmlElementNode A_0)
	{
		A_0 = A_0.ᜇ(ShapeName, A_0.NamespaceURI);
		if (ParagraphSerializer != null)
		{
			ParagraphSerializer.ᜀ(A_0);
		}
		if (TextBody != null)
		{
			TextBody.ᜀ(A_0);
		}
		if (ShapeContainer != null)
		{
			A_0.AppendChild(ShapeContainer);
		}
		if (ShapeNode != null)
		{
			A_0.AppendChild(ShapeNode);
		}
	}
}
