/// <summary>
/// Base for parsers of an XML element whose optional child parts are each handled by a separate
/// sub-parser held in a field. Derived classes implement ReadFrom and WriteTo and call
/// ParseChildren and WriteChildren for these shared parts. ParseChildren creates a sub-parser only
/// when the matching child exists in the element's namespace. WriteChildren writes back only the
/// non-null parts, so a read followed by a write keeps the parts that were found. The saved order
/// is the fixed order in WriteChildren, not the order of the input.
/// </summary>
internal abstract class ElementParserBase
{
	internal BackgroundFillParser BackgroundFill;

	internal ShadowParser Shadow;

	internal OutlineParser Outline;

	internal TextBodyParser TextBody;

	internal GeometryParser Geometry;

	internal ColorMapParser ColorMap;

	internal StyleNode TableStyle;

	internal ImageFillParser ImageFill;

	internal LineStyleParser LineStyle;

	internal ShapeTextParser ShapeText;

	internal PictureParser Picture;

	internal EffectListParser EffectList;

	internal BlipFillData Extension;

	internal LayoutData TextRun;

	internal ConnectorParser Connector;

	internal GroupParser Group;

	internal bool IsLoaded;

	internal abstract void ReadFrom(XmlElementNode element);

	internal abstract void WriteTo(XmlElementNode element);

	/// <summary>
	/// A field whose child is absent keeps its earlier value. On a reused instance, a part read
	/// before survives a later parse that lacks it.
	/// </summary>
	internal void ParseChildren(XmlElementNode element)
	{
		// Each check uses the parent's namespace. The sub-parser then receives the parent element,
		// not the child that was found, so it must locate its own child again.
		if (element.GetChild(BackgroundFillParser.ElementName, element.NamespaceURI) != null)
		{
			BackgroundFill = new BackgroundFillParser();
			BackgroundFill.ReadFrom(element);
		}
		if (element.GetChild(ShadowParser.ElementName, element.NamespaceURI) != null)
		{
			Shadow = new ShadowParser();
			Shadow.ReadFrom(element);
		}
		if (element.GetChild(OutlineParser.ElementName, element.NamespaceURI) != null)
		{
			Outline = new OutlineParser();
			Outline.ReadFrom(element);
		}
		if (element.GetChild(TextBodyParser.ElementName, element.NamespaceURI) != null)
		{
			TextBody = new TextBodyParser();
			TextBody.ReadFrom(element);
		}
		if (element.GetChild(GeometryParser.ElementName, element.NamespaceURI) != null)
		{
			Geometry = new GeometryParser();
			Geometry.ReadFrom(element);
		}
		if (element.GetChild(ColorMapParser.ElementName, element.NamespaceURI) != null)
		{
			ColorMap = new ColorMapParser();
			ColorMap.ReadFrom(element);
		}
		if (element.GetChild(StyleNode.ElementName, element.NamespaceURI) != null)
		{
			TableStyle = new StyleNode();
			TableStyle.ReadStyle(element);
		}
		if (element.GetChild(ImageFillParser.ElementName, element.NamespaceURI) != null)
		{
			ImageFill = new ImageFillParser();
			ImageFill.ReadFrom(element);
		}
		if (element.GetChild(LineStyleParser.ElementName, element.NamespaceURI) != null)
		{
			LineStyle = new LineStyleParser();
			LineStyle.ReadFrom(element);
		}
		if (element.GetChild(ShapeTextParser.ElementName, element.NamespaceURI) != null)
		{
			ShapeText = new ShapeTextParser();
			ShapeText.ReadFrom(element);
		}
		// Extension holds the found node itself through a direct cast, and is null when that child
		// is absent. It is written back by appending the same node rather than through a parser.
		Extension = (BlipFillData)element.GetChild("", element.NamespaceURI);
		if (element.GetChild(PictureParser.ElementName, element.NamespaceURI) != null)
		{
			Picture = new PictureParser();
			Picture.ReadFrom(element);
		}
		if (element.GetChild(EffectListParser.ElementName, element.NamespaceURI) != null)
		{
			EffectList = new EffectListParser();
			EffectList.ReadFrom(element);
		}
		if (element.GetChild("", element.NamespaceURI) != null)
		{
			// Unlike the other parts, TextRun is constructed with a null argument and is told the
			// child name and namespace when it reads.
			TextRun = new LayoutData(null);
			TextRun.ReadFrom(element, "", element.NamespaceURI);
		}
		if (element.GetChild(ConnectorParser.ElementName, element.NamespaceURI) != null)
		{
			Connector = new ConnectorParser();
			Connector.ReadFrom(element);
		}
		if (element.GetChild(GroupParser.ElementName, element.NamespaceURI) != null)
		{
			Group = new GroupParser();
			Group.ReadFrom(element);
		}
	}

	internal void WriteChildren(XmlElementNode element)
	{
		// This write order differs from the read order above. Changing it changes the order of
		// children in the saved XML.
		if (BackgroundFill != null)
		{
			BackgroundFill.WriteTo(element);
		}
		if (ShapeText != null)
		{
			ShapeText.WriteTo(element);
		}
		if (TextBody != null)
		{
			TextBody.WriteTo(element);
		}
		if (Shadow != null)
		{
			Shadow.WriteTo(element);
		}
		if (Geometry != null)
		{
			Geometry.WriteTo(element);
		}
		if (TableStyle != null)
		{
			TableStyle.WriteStyle(element);
		}
		if (EffectList != null)
		{
			EffectList.WriteTo(element);
		}
		if (LineStyle != null)
		{
			LineStyle.WriteTo(element);
		}
		if (ColorMap != null)
		{
			ColorMap.WriteTo(element);
		}
		if (ImageFill != null)
		{
			ImageFill.WriteTo(element);
		}
		if (Picture != null)
		{
			Picture.WriteTo(element);
		}
		if (Extension != null)
		{
			element.AppendChild(Extension);
		}
		if (TextRun != null)
		{
			TextRun.WriteTo(element, "", element.NamespaceURI);
		}
		if (Outline != null)
		{
			Outline.WriteTo(element);
		}
		if (Connector != null)
		{
			Connector.WriteTo(element);
		}
		if (Group != null)
		{
			Group.WriteTo(element);
		}
	}
}
