internal partial class SmartArt : ShapeBase5, Spire.Presentation.Diagrams.ISmartArt
{
	/// <summary>
	/// The placeholder text that stands for an empty node's label.
	/// </summary>
	private const string TextPlaceholder = "[Text]";

	/// <summary>
	/// Package part content whose model root holds the point list, the connection list, both header
	/// parts and an optional extension list. BuildNodeTree reads these children and SyncDefinitions
	/// replaces them.
	/// </summary>
	internal LayoutPart layoutPart;
	/// <summary>
	/// Its layout root supplies the LayoutNodeElement children that SyncDefinitions binds and
	/// ApplyColors walks. It is set either from a slide relationship or by ApplyLayout.
	/// </summary>
	private DefinitionPart definitionPart;
	/// <summary>
	/// Reloaded from styleDefinition's template by ApplyLayout, Reset and the Style setter. The
	/// part object is kept; only its content is replaced.
	/// </summary>
	internal StylePart stylePart;
	/// <summary>
	/// Queried by style label in ApplyColors. ApplyLayout, Reset and the ColorStyle setter reload
	/// it from colorDefinition's template.
	/// </summary>
	internal ColorPart colorPart;
	private NodeCollection nodeCollection;
	/// <summary>
	/// The three selected catalog entries. SyncDefinitions copies each Id and Category into the
	/// root point's properties, so they must be non-null before it runs.
	/// </summary>
	private LayoutDefinition layoutDefinition;
	private SmartArtNode2 styleDefinition;
	private ColorDefinition colorDefinition;
	/// <summary>
	/// Root of the node tree, built from the Document-type point. Almost every method reaches
	/// through it, so it must be set before drawing, saving or styling.
	/// </summary>
	internal DiagramDefinition currentNode;
	/// <summary>
	/// Points already consumed by BuildChildren. IsVisited compares them by ModelId, not by
	/// reference, so BuildNodeTree clears the list before each rebuild.
	/// </summary>
	private System.Collections.ArrayList visitedPoints;
	/// <summary>
	/// The connection list and the point list. They start as the layout part's own lists, and
	/// SyncDefinitions swaps in freshly generated ones, which later lookups then search.
	/// </summary>
	internal DrawingShapeList drawingShapes;
	internal PointList nodeGroups;
	private ExtensionList extensionList;
	private LayoutHeaderPart layoutHeader;
	private StyleHeaderPart styleHeader;
	/// <summary>
	/// A shape element seen before its presentation-of element. It is shared across every recursion
	/// level of ProcessLayoutElement and is cleared once CreateShape consumes it.
	/// </summary>
	private LayoutShapeElement pendingShape;
	/// <summary>
	/// Created by SyncDefinitions. Draw and UpdateFrame call it without a null check, so
	/// SyncDefinitions must have run before the shape is drawn.
	/// </summary>
	private ShapeLayoutBinder layoutBinder;
	/// <summary>
	/// Element whose attributes carry the relationship ids that the constructor resolves.
	/// ApplyLayout writes the id of each new relationship back into it.
	/// </summary>
	private XmlElementNode relationshipElement;
	/// <summary>
	/// The catalogs and the template loader are static, so every instance shares them. The static
	/// constructor creates them once.
	/// </summary>
	private static LayoutCatalog layoutCatalog;
	private static NodeCollection2 styleCatalog;
	private static ColorCatalog colorCatalog;
	private static LayoutLoader layoutLoader;
	private string relationshipNamespace;
	/// <summary>
	/// Set to true in the constructor. While true, PresentationLoaded adds text overlays to the
	/// drawing group and Draw pushes node data onto its shapes.
	/// </summary>
	private bool drawingEnabled;
	/// <summary>
	/// Prebuilt drawing shapes taken from the package. When it holds shapes, Draw renders it
	/// instead of the binder's computed shape tree.
	/// </summary>
	private Spire.Presentation.GroupShape drawingGroup;

	internal SmartArt(Spire.Presentation.ActiveSlide slide, ShapeXmlSource source, LoadContext context) : base(slide, source, context)
	{
		// Placeholder collection with a null owner. BuildNodeTree replaces its Items and Root.
		nodeCollection = new SmartArtNodeCollection(null);
		visitedPoints = new System.Collections.ArrayList();
		// Must be assigned before the attribute reads below, which pass it as the namespace.
		relationshipNamespace = "";
		drawingEnabled = true;
		// A second lookup runs only when the first child is absent.
		relationshipElement = source.GetElement().FindChild("", "");
		if (relationshipElement == null)
		{
			relationshipElement = source.GetElement().FindChild("", "");
		}
		string dataId = relationshipElement.GetAttribute("", relationshipNamespace);
		string layoutId = relationshipElement.GetAttribute("", relationshipNamespace);
		string styleId = relationshipElement.GetAttribute("", relationshipNamespace);
		string colorsId = relationshipElement.GetAttribute("", relationshipNamespace);
		// Without the first id the constructor stops here. No part is resolved and BuildNodeTree
		// never runs, so currentNode stays null.
		if (dataId == "")
		{
			return;
		}
		// Only relationships whose id equals one of the four ids read above are used. Each one's
		// target is fetched from the package, and its relationship type decides which of the four
		// part fields receives the content.
		foreach (PartRelationship relationship in ownerSlide.GetSlideDocument().GetRelationships())
		{
			if (dataId != relationship.GetId() && layoutId != relationship.GetId() && styleId != relationship.GetId() && colorsId != relationship.GetId())
			{
				continue;
			}
			BinaryPart part = (BinaryPart)((Spire.Presentation._Presentation)Presentation).Document.Package.Parts[relationship.GetTarget()];
			string relationshipType = relationship.GetRelationshipType();
			// A relationship without a type cannot be routed, so it is skipped.
			if (relationshipType == null)
			{
				continue;
			}
			if (relationshipType == "")
			{
				layoutPart = (LayoutPart)part.Content;
			}
			else if (relationshipType == "")
			{
				definitionPart = (DefinitionPart)part.Content;
			}
			else if (relationshipType == "")
			{
				stylePart = (StylePart)part.Content;
			}
			else if (relationshipType == "")
			{
				colorPart = (ColorPart)part.Content;
			}
		}
		// First source for drawingGroup: a drawing extension inside the layout part's extension
		// list. If the drawing cannot be resolved, an empty group on Parent is used instead.
		extensionList = (ExtensionList)layoutPart.Model.Root.Children.Find(typeof(ExtensionList), null);
		if (extensionList != null)
		{
			DrawingExtension extension = (DrawingExtension)extensionList.Children.Find(typeof(DrawingExtension), null);
			if (extension != null)
			{
				NamespaceNode drawing = extension.ResolveDrawing(Presentation, Parent.SlideDocument.GetRelationships());
				if (drawing != null)
				{
					drawingGroup = new Spire.Presentation.GroupShape(Parent, this, drawing, context);
				}
				else
				{
					drawingGroup = new Spire.Presentation.GroupShape(Parent);
				}
			}
		}
		// Second source: a reference element in the layout part. Its result overwrites any group
		// built from the extension. The relationship loop below can overwrite it again when a
		// relationship carries the same id, so the last assignment wins.
		XmlElementNode drawingReference = layoutPart.FindElement("", "");
		if (drawingReference != null)
		{
			string drawingId = drawingReference.GetAttribute("");
			NamespaceNode drawing = drawingReference.ResolveDrawing(Presentation, Parent.SlideDocument.GetRelationships(), drawingId);
			if (drawing != null)
			{
				drawingGroup = new Spire.Presentation.GroupShape(Parent, this, drawing, context);
			}
			else
			{
				drawingGroup = new Spire.Presentation.GroupShape(Parent);
			}
			// Only the first relationship with a matching id is used, because of the break. A
			// target that is not a DrawingPart yields an empty group.
			foreach (PartRelationship relationship in Parent.SlideDocument.GetRelationships())
			{
				if (relationship.GetId() == drawingId)
				{
					BinaryPart drawingBinary = (BinaryPart)((Spire.Presentation._Presentation)Presentation).Document.Package.Parts[relationship.GetTarget()];
					if (drawingBinary != null && drawingBinary.Content is DrawingPart)
					{
						DrawingPart content = (DrawingPart)drawingBinary.Content;
						drawingGroup = new Spire.Presentation.GroupShape(Parent, this, (NamespaceNode)content.FindElement("", ""), context);
					}
					else
					{
						drawingGroup = new Spire.Presentation.GroupShape(Parent);
					}
					break;
				}
			}
		}
		// Runs last, because it reads layoutPart, which the loop above must already have assigned.
		BuildNodeTree();
	}

	private void BuildNodeTree()
	{
		// A fresh list keeps repeated calls from ApplyLayout and Reset from stacking old nodes.
		nodeCollection.Items = new System.Collections.ArrayList();
		ElementCollection children = layoutPart.Model.Root.Children;
		// Both lists are looked up by type among the model root's children. Either is null if the
		// model lacks it.
		nodeGroups = (PointList)children.Find(typeof(PointList), null);
		drawingShapes = (DrawingShapeList)children.Find(typeof(DrawingShapeList), null);
		// Clearing the list lets a rebuild reconsider every point. Without it, a second call would
		// skip all points already seen.
		visitedPoints.Clear();
		// fillBinding and lineSource are inherited fields, so each header lookup happens only
		// while its field is still null. A missing header is created and appended to the model,
		// which keeps a header available for SyncDefinitions to re-add.
		if (fillBinding == null)
		{
			styleHeader = (StyleHeaderPart)children.Find(typeof(StyleHeaderPart), null);
			if (styleHeader == null)
			{
				styleHeader = new StyleHeaderPart();
				children.Add(styleHeader);
			}
			fillBinding = styleHeader.FillBinding;
		}
		if (lineSource == null)
		{
			layoutHeader = (LayoutHeaderPart)children.Find(typeof(LayoutHeaderPart), null);
			if (layoutHeader == null)
			{
				layoutHeader = new LayoutHeaderPart();
				children.Add(layoutHeader);
			}
			lineSource = layoutHeader.LineSource;
		}
		// Only unvisited Document-type points start a tree. Each one overwrites the three
		// definitions and currentNode, so if the model holds several, the last one becomes Root.
		foreach (NodeData point in nodeGroups)
		{
			if (IsVisited(point))
			{
				continue;
			}
			if (point.PointType != NodeDirection.Document)
			{
				continue;
			}
			// An unknown layout name still yields a definition, named after the stored value.
			// Unknown style and color names fall back to the catalog entry for each enum's default
			// value.
			layoutDefinition = layoutCatalog.FindByName(point.Properties.Owner);
			if (layoutDefinition == null)
			{
				layoutDefinition = new LayoutDefinition(point.Properties.Owner);
			}
			layoutDefinition.Category = point.Properties.Author;
			styleDefinition = styleCatalog.FindByName(point.Properties.Note);
			if (styleDefinition == null)
			{
				styleDefinition = styleCatalog.FindByStyle(default(Spire.Presentation.Diagrams.SmartArtStyleType));
			}
			styleDefinition.Category = point.Properties.Remark;
			colorDefinition = colorCatalog.FindByName(point.Properties.Tag);
			if (colorDefinition == null)
			{
				colorDefinition = colorCatalog.FindByType(default(Spire.Presentation.Diagrams.SmartArtColorType));
			}
			colorDefinition.Category = point.Properties.Code;
			// The root item has no parent. BuildChildren then follows the connection list from
			// this point, starting at level 1.
			currentNode = new SmartArtNodeItem(null, this);
			currentNode.Point = point;
			BuildChildren(currentNode, point, drawingShapes, 1);
		}
		// If no Document point was found, Root receives whatever currentNode already held, which
		// is null on first load.
		nodeCollection.Root = currentNode;
	}

	private string MakeUniquePartName(string prefix, string suffix)
	{
		// Counts up from 1 until the package has no part under the name. For example, if
		// prefix1suffix and prefix2suffix already exist, the loop checks both and returns
		// prefix3suffix.
		int index = 1;
		string name = string.Concat(prefix, index, suffix);
		while (((Spire.Presentation._Presentation)Presentation).Document.Package.Parts[name] != null)
		{
			index++;
			name = string.Concat(prefix, index, suffix);
		}
		return name;
	}

	internal void ApplyLayout(Spire.Presentation.Diagrams.SmartArtLayoutType layoutType)
	{
		// A layout type without a template aborts before anything is added to the package.
		LayoutTemplate template = layoutLoader.GetTemplate(layoutType);
		if (template == null)
		{
			throw new MissingElementException("");
		}
		string dataName = MakeUniquePartName("", "");
		layoutPart = new LayoutPart(((Spire.Presentation._Presentation)Presentation).Document.Package);
		// A null XmlResolver keeps the reader from fetching external resources while it parses the
		// template XML.
		layoutPart.Load(new System.Xml.XmlTextReader(new System.IO.StringReader(template.Xml)) { XmlResolver = null });
		layoutPart.Parse();
		BinaryPart dataBinary = new BinaryPart(dataName);
		dataBinary.ContentType = "";
		dataBinary.Content = layoutPart;
		((Spire.Presentation._Presentation)Presentation).Document.Package.AddPart(dataBinary);
		string slidePartName = ContextBase.ToPartPath(ownerSlide.SlideDocument.Part.PartName);
		BinaryPart slidePart = (BinaryPart)((Spire.Presentation._Presentation)Presentation).Document.Package.Parts[slidePartName];
		PartRelationship relationship = slidePart.Relationships.AddRelationship("", dataName);
		relationship.SetResolved(true);
		relationshipElement.SetAttribute("", relationshipNamespace, relationship.GetId());
		// A missing catalog entry throws here, after the new part and its relationship are already
		// in the package.
		LayoutDefinition definition = layoutCatalog.FindByType(layoutType);
		if (definition == null)
		{
			throw new MissingElementException("");
		}
		layoutDefinition = definition;
		// Rebuilds the tree from the freshly loaded layout part. This must precede the writes to
		// currentNode.Point further down, since currentNode comes from this call.
		BuildNodeTree();
		string layoutName = MakeUniquePartName("", "");
		definitionPart = new DefinitionPart(((Spire.Presentation._Presentation)Presentation).Document.Package);
		// Each definition's template is a format string; three values are substituted into it
		// before parsing.
		string xml = string.Format(definition.Template, "", "", "");
		definitionPart.Load(new System.Xml.XmlTextReader(new System.IO.StringReader(xml)) { XmlResolver = null });
		definitionPart.Load();
		BinaryPart layoutBinary = new BinaryPart(layoutName);
		layoutBinary.ContentType = "";
		layoutBinary.Content = definitionPart;
		((Spire.Presentation._Presentation)Presentation).Document.Package.AddPart(layoutBinary);
		relationship = slidePart.Relationships.AddRelationship("", layoutName);
		relationship.SetResolved(true);
		relationshipElement.SetAttribute("", relationshipNamespace, relationship.GetId());
		// A layout change always resets the style to SimpleFill and the colors to
		// ColoredFillAccent1, whatever was selected before. Each new part follows the same steps:
		// unique name, package part, slide relationship, id attribute.
		styleDefinition = styleCatalog.FindByStyle(Spire.Presentation.Diagrams.SmartArtStyleType.SimpleFill);
		string styleName = MakeUniquePartName("", "");
		stylePart = new StylePart(((Spire.Presentation._Presentation)Presentation).Document.Package);
		xml = string.Format(styleDefinition.Template, "", "", "");
		stylePart.Load(new System.Xml.XmlTextReader(new System.IO.StringReader(xml)) { XmlResolver = null });
		stylePart.Parse();
		currentNode.Point.Properties.Note = styleDefinition.Id;
		currentNode.Point.Properties.Remark = styleDefinition.Category;
		BinaryPart styleBinary = new BinaryPart(styleName);
		styleBinary.ContentType = "";
		styleBinary.Content = stylePart;
		((Spire.Presentation._Presentation)Presentation).Document.Package.AddPart(styleBinary);
		relationship = slidePart.Relationships.AddRelationship("", styleName);
		relationship.SetResolved(true);
		relationshipElement.SetAttribute("", relationshipNamespace, relationship.GetId());
		colorDefinition = colorCatalog.FindByType(Spire.Presentation.Diagrams.SmartArtColorType.ColoredFillAccent1);
		string colorsName = MakeUniquePartName("", "");
		colorPart = new ColorPart(((Spire.Presentation._Presentation)Presentation).Document.Package);
		xml = string.Format(colorDefinition.Template, "", "", "");
		colorPart.Load(new System.Xml.XmlTextReader(new System.IO.StringReader(xml)) { XmlResolver = null });
		colorPart.Parse();
		currentNode.Point.Properties.Tag = colorDefinition.Id;
		currentNode.Point.Properties.Code = colorDefinition.Category;
		BinaryPart colorsBinary = new BinaryPart(colorsName);
		colorsBinary.ContentType = "";
		colorsBinary.Content = colorPart;
		((Spire.Presentation._Presentation)Presentation).Document.Package.AddPart(colorsBinary);
		relationship = slidePart.Relationships.AddRelationship("", colorsName);
		relationship.SetResolved(true);
		relationshipElement.SetAttribute("", relationshipNamespace, relationship.GetId());
		// Regenerates the point and connection lists and binds them to the new definition part.
		SyncDefinitions();
	}

	internal void SyncDefinitions()
	{
		// Fresh lists are built from the node tree, so edits made through the tree since the last
		// call are what gets persisted.
		PointList points = new PointList();
		DrawingShapeList connections = new DrawingShapeList();
		// Stamps the current definitions onto the root point, which is where BuildNodeTree reads
		// them back on the next load.
		currentNode.Point.Properties.Owner = layoutDefinition.Id;
		currentNode.Point.Properties.Author = layoutDefinition.Category;
		currentNode.Point.Properties.Note = styleDefinition.Id;
		currentNode.Point.Properties.Remark = styleDefinition.Category;
		currentNode.Point.Properties.Tag = colorDefinition.Id;
		currentNode.Point.Properties.Code = colorDefinition.Category;
		currentNode.Point.Properties.Visible = true;
		SmartArtNode root = new SmartArtNode(null, currentNode);
		// Traverse fills the point list and BuildConnectors fills the connection list, both from
		// the same tree, so their ids agree.
		root.Traverse(points);
		root.BuildConnectors(connections);
		// Only the first LayoutNodeElement under the definition part's layout root is bound as the
		// layout root.
		LayoutNodeElement layoutRoot = (LayoutNodeElement)((ElementBase)definitionPart.layout.Root).Children.Find(typeof(LayoutNodeElement), null);
		layoutBinder = new ShapeLayoutBinder(this, layoutRoot, root);
		layoutBinder.BindPoints(points);
		layoutBinder.BindConnections(connections);
		ElementCollection children = layoutPart.Model.Root.Children;
		// The model is rebuilt in a fixed order: points, connections, style header, layout header,
		// then the extension list if there is one. Any other child the model held is dropped.
		children.Clear();
		children.Add(points);
		children.Add(connections);
		children.Add(styleHeader);
		children.Add(layoutHeader);
		if (extensionList != null)
		{
			children.Add(extensionList);
		}
		// Later lookups such as CreateLayoutNodePoint and PresentationLoaded search nodeGroups, so
		// from here on they see the regenerated lists.
		drawingShapes = connections;
		nodeGroups = points;
	}

	private void ApplyNodeLayout(NodeData point)
	{
		NodeLayoutBuilder builder = new NodeLayoutBuilder();
		builder.Build(this, point, true);
	}

	private void ApplyColors(bool overwrite)
	{
		// Shared across all layout nodes, so a control is colored only by the first layout node
		// whose style label matches it.
		System.Collections.ArrayList assigned = new System.Collections.ArrayList();
		ElementBase[] layoutNodes = ((ElementBase)definitionPart.layout.Root).Children.FindAll(typeof(LayoutNodeElement), null);
		for (int index = 0; index < layoutNodes.Length; index++)
		{
			LayoutNodeElement layoutNode = (LayoutNodeElement)layoutNodes[index];
			System.Collections.ArrayList controls = CollectControls(layoutNode.StyleLabel, assigned);
			// A label with no drawable controls gets no color lookup.
			if (controls.Count == 0)
			{
				continue;
			}
			StyleLabelColors labelColors = colorPart.FindStyleLabel(layoutNode.StyleLabel);
			foreach (ElementBase element in labelColors.Items)
			{
				// Only color-list elements carry colors. The other items under the label are
				// skipped.
				if (!element.GetType().IsSubclassOf(typeof(ColorListBase)))
				{
					continue;
				}
				ColorListBase colorList = (ColorListBase)element;
				// A control's position in the collected list is its index in the color sequence,
				// so the color depends on document order.
				for (int position = 0; position < controls.Count; position++)
				{
					ControlItem control = (ControlItem)controls[position];
					switch (colorList.Target)
					{
						case ColorTarget.Fill:
							// Without overwrite, a fill is applied only when the control has no
							// fill type and its shape style defines no fill color either. The line
							// case below works the same way.
							if (overwrite || (control.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.UnDefined && control.ShapeStyle.FillColor.ColorTypePptx == ColorTypeConstants.NotDefined))
							{
								Spire.Presentation.Drawing.ColorFormat fillColor = GetColor(colorList, colorList.Method, position, controls.Count);
								control.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
								control.Fill.SolidColor.CopyFrom(fillColor);
							}
							break;
						case ColorTarget.Line:
							if (overwrite || (control.Line.Style == Spire.Presentation.TextLineStyle.None && control.ShapeStyle.LineColor.ColorTypePptx == ColorTypeConstants.NotDefined))
							{
								Spire.Presentation.Drawing.ColorFormat lineColor = GetColor(colorList, colorList.Method, position, controls.Count);
								// The line is forced to a solid single stroke so the picked color
								// is visible.
								control.Line.Style = Spire.Presentation.TextLineStyle.Single;
								control.Line.FillFormat.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
								control.Line.FillFormat.SolidFillColor.CopyFrom(lineColor);
							}
							break;
					}
				}
			}
		}
	}

	private Spire.Presentation.Drawing.ColorFormat GetColor(ColorListBase colorList, ColorMethod method, int index, int count)
	{
		Spire.Presentation.Drawing.ColorFormat color = null;
		// A method outside these three cases returns null.
		switch (method)
		{
			case ColorMethod.Span:
				color = SpanColor(colorList.Colors[0], colorList.Colors[1], index, count);
				break;
			case ColorMethod.Cycle:
				color = CycleColor(colorList.Colors[0], colorList.Colors[1], index, count);
				break;
			case ColorMethod.Repeat:
				// Repeat cycles through the list. For example, with 3 colors, index 4 gets
				// Colors[1].
				color = colorList.Colors[index % colorList.Colors.Count];
				break;
		}
		return color;
	}

	private Spire.Presentation.Drawing.ColorFormat SpanColor(Spire.Presentation.Drawing.ColorFormat first, Spire.Presentation.Drawing.ColorFormat second, int index, int count)
	{
		// Both end colors are resolved against the owning slide, then converted to hue, saturation
		// and lightness so the blend runs in that space.
		Spire.Presentation.Drawing.ColorFormat.ColorContext start = first.GetColorContext(ownerSlide, null);
		Spire.Presentation.Drawing.ColorFormat.ColorContext end = second.GetColorContext(ownerSlide, null);
		float startHue, startSaturation, startLightness;
		float endHue, endSaturation, endLightness;
		Spire.Presentation.Drawing.ColorFormat.RgbToHsl(start.Red, start.Green, start.Blue, out startHue, out startSaturation, out startLightness);
		Spire.Presentation.Drawing.ColorFormat.RgbToHsl(end.Red, end.Green, end.Blue, out endHue, out endSaturation, out endLightness);
		System.Collections.ArrayList colors = new System.Collections.ArrayList();
		for (int step = 0; step < count; step++)
		{
			// Builds count evenly spaced blends from the first color to the second. For example,
			// count 3 gives ratios 0, 0.5 and 1, so index 1 is the midpoint.
			float ratio = step / (count - 1f);
			float rest = 1f - ratio;
			float hue = rest * startHue + ratio * endHue;
			float saturation = rest * startSaturation + ratio * endSaturation;
			float lightness = rest * startLightness + ratio * endLightness;
			colors.Add(Spire.Presentation.Drawing.ColorFormat.HslToColorContext(hue, saturation, lightness));
		}
		Spire.Presentation.Drawing.ColorFormat.ColorContext picked = (Spire.Presentation.Drawing.ColorFormat.ColorContext)colors[index];
		// Components are scaled by 255 into an ARGB color. The ColorFormat is created with no
		// slide attached.
		return new Spire.Presentation.Drawing.ColorFormat((Spire.Presentation.IActiveSlide)null, System.Drawing.Color.FromArgb((int)(picked.Alpha * 255f), (int)(picked.Red * 255f), (int)(picked.Green * 255f), (int)(picked.Blue * 255f)));
	}

	private Spire.Presentation.Drawing.ColorFormat CycleColor(Spire.Presentation.Drawing.ColorFormat first, Spire.Presentation.Drawing.ColorFormat second, int index, int count)
	{
		Spire.Presentation.Drawing.ColorFormat.ColorContext start = first.GetColorContext(ownerSlide, null);
		Spire.Presentation.Drawing.ColorFormat.ColorContext end = second.GetColorContext(ownerSlide, null);
		float startHue, startSaturation, startLightness;
		float endHue, endSaturation, endLightness;
		Spire.Presentation.Drawing.ColorFormat.RgbToHsl(start.Red, start.Green, start.Blue, out startHue, out startSaturation, out startLightness);
		Spire.Presentation.Drawing.ColorFormat.RgbToHsl(end.Red, end.Green, end.Blue, out endHue, out endSaturation, out endLightness);
		System.Collections.ArrayList colors = new System.Collections.ArrayList();
		// Only ceil(count/2) blends are built, and indices past the midpoint read them in reverse.
		// For example, count 5 builds 3 blends at ratios 0, 0.5 and 1, and mirrored is true from
		// index 2. Indices 0 to 4 pick 0, 1, 2, 1, 0, so the sequence runs start, middle, end,
		// middle, start.
		bool mirrored = index >= (int)System.Math.Ceiling((count - 1) / 2f);
		for (int step = 0; step < System.Math.Ceiling(count / 2f); step++)
		{
			float ratio = (float)(step / (System.Math.Ceiling(count / 2f) - 1d));
			float rest = 1f - ratio;
			float hue = rest * startHue + ratio * endHue;
			float saturation = rest * startSaturation + ratio * endSaturation;
			float lightness = rest * startLightness + ratio * endLightness;
			colors.Add(Spire.Presentation.Drawing.ColorFormat.HslToColorContext(hue, saturation, lightness));
		}
		Spire.Presentation.Drawing.ColorFormat.ColorContext picked;
		if (mirrored)
		{
			// With count 4 there are two blends and mirroring starts at index 2. Index 2 reads
			// colors[1] and index 3 reads colors[0], giving start, end, end, start.
			picked = (Spire.Presentation.Drawing.ColorFormat.ColorContext)colors[count - (index + 1)];
		}
		else
		{
			picked = (Spire.Presentation.Drawing.ColorFormat.ColorContext)colors[index];
		}
		return new Spire.Presentation.Drawing.ColorFormat((Spire.Presentation.IActiveSlide)null, System.Drawing.Color.FromArgb((int)(picked.Alpha * 255f), (int)(picked.Red * 255f), (int)(picked.Green * 255f), (int)(picked.Blue * 255f)));
	}

	private System.Collections.ArrayList CollectControls(string styleLabel, System.Collections.ArrayList assigned)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		// Controls are gathered in AllNodes order, then each node's control order.
		foreach (DiagramDefinition node in AllNodes)
		{
			ControlList controls = node.GetControls();
			foreach (ControlItem control in controls)
			{
				if (!(control.StyleLabel == styleLabel))
				{
					continue;
				}
				// Controls without a shape type are left out, so they never take part in coloring.
				if (control.ShapeType == Spire.Presentation.ShapeType.None)
				{
					continue;
				}
				bool found = false;
				foreach (ControlItem other in assigned)
				{
					// Compared by reference, so two distinct controls with equal content are both
					// collected.
					if (object.ReferenceEquals(other, control))
					{
						found = true;
						break;
					}
				}
				if (found)
				{
					continue;
				}
				result.Add(control);
				assigned.Add(control);
			}
		}
		return result;
	}

	internal override void Draw(Canvas canvas, BackgroundRenderer renderer)
	{
		if (IsHidden)
		{
			return;
		}
		// Everything drawn below goes inside the hyperlink region when the shape has a click
		// action.
		if (Click != null)
		{
			canvas.BeginHyperlink(Click);
		}
		Spire.Presentation.Drawing.GraphicFrame frame = GetDrawFrame();
		// The background rectangle, using the inherited lineSource and fillBinding, is drawn only
		// when every frame coordinate is a number.
		if (!float.IsNaN(frame.Left) && !float.IsNaN(frame.Top) && !float.IsNaN(frame.Width) && !float.IsNaN(frame.Height))
		{
			canvas.SetTransform(Spire.Presentation.Shape.GetTransform(frame));
			System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
			outline.AddRectangle(frame.Rectangle);
			SlideShapeState state = new SlideShapeState(frame, canvas.GetState(), outline, Parent, renderer);
			canvas.DrawRectangle(frame.Rectangle, new LineFormat2(state, new LineSource[] { lineSource }), new FillBrush(state, new BindingBase[] { fillBinding }));
		}
		// Runs even when the frame holds NaN, so the binder is always re-arranged before drawing.
		UpdateFrame(frame);
		if (drawingEnabled && drawingGroup != null && drawingGroup.Shapes.Count > 0)
		{
			foreach (ShapeContext shape in drawingGroup.Shapes)
			{
				// Each drawing shape is matched to a computed shape by model id. Unmatched shapes
				// are drawn untouched.
				SlideShape slideShape = layoutBinder.FindShape(shape.GetModelId());
				if (slideShape == null)
				{
					continue;
				}
				NodeData data;
				// A computed shape with children takes its data from the first child.
				if (slideShape.GetChildren().Count > 0)
				{
					data = slideShape.GetChildren()[0].Data();
				}
				else
				{
					data = slideShape.Data();
				}
				data.ApplyTo(shape, slideShape.GetLayoutNode().GetTextStyle());
			}
		}
		// The prebuilt drawing group takes priority. The computed shape tree is drawn only when
		// the group is missing or empty.
		if (drawingGroup != null && drawingGroup.Shapes.Count > 0)
		{
			drawingGroup.Draw(canvas, renderer);
		}
		else
		{
			layoutBinder.GetRootShape().Draw(canvas, renderer);
		}
		if (Click != null)
		{
			canvas.EndHyperlink();
		}
	}

	private void UpdateFrame(Spire.Presentation.Drawing.GraphicFrame frame)
	{
		// The root receives the slide frame, but its 2D frame sits at the origin with the same
		// size. Arrange therefore lays out children in the shape's own coordinates.
		layoutBinder.GetRootShape().Frame = frame;
		layoutBinder.GetRootShape().RawFrame2D.SetRect(0d, 0d, frame.Width, frame.Height);
		layoutBinder.Arrange();
	}

	private void ProcessLayoutElement(NodeData point, NodeData presentationPoint, ElementBase element, LayoutNodeElement layoutNode, PointList points, DrawingShapeList connections, LayoutNodeElement parentLayoutNode, ElementBase presentationOf)
	{
		// Tracks the most recent presentation-of element at this level, so a later shape element
		// can be paired with it.
		ElementBase lastPresentationOf = presentationOf;
		for (int index = 0; index < element.Children.Count(); index++)
		{
			ElementBase child = element.Children.GetAt(index);
			string elementName = child.ElementName;
			if (elementName == null)
			{
				continue;
			}
			// A layout-node child gets a new presentation point, and its subtree is processed with
			// that node as the parent layout node.
			if (elementName == "")
			{
				layoutNode = (LayoutNodeElement)child;
				presentationPoint = CreateLayoutNodePoint(point, presentationPoint, layoutNode, points, connections, parentLayoutNode);
				ProcessLayoutElement(point, presentationPoint, child, layoutNode, points, connections, layoutNode, lastPresentationOf);
			}
			else if (elementName == "")
			{
				bool matched = false;
				// Every IfCondition that evaluates true is processed, not just the first. An
				// ElseBranch runs only if no earlier branch in iteration order matched.
				foreach (ElementBase branch in (ChooseElement)child)
				{
					if (branch is IfCondition)
					{
						if (((IfCondition)branch).Evaluate(GetNodeShape(point)))
						{
							matched = true;
							ProcessLayoutElement(point, presentationPoint, branch, layoutNode, points, connections, layoutNode, lastPresentationOf);
						}
					}
					else if (branch is ElseBranch && !matched)
					{
						ProcessLayoutElement(point, presentationPoint, branch, layoutNode, points, connections, layoutNode, lastPresentationOf);
					}
				}
			}
			else if (elementName == "")
			{
				System.Collections.ArrayList collected = new System.Collections.ArrayList();
				// The children of a for-each element are processed once per matching point, with
				// that point as the current one. The presentation point stays the same.
				System.Collections.ArrayList matches = CollectForEach((ForEachElement)child, GetNodeShape(point), collected);
				foreach (NodeData match in matches)
				{
					ProcessLayoutElement(match, presentationPoint, child, layoutNode, points, connections, layoutNode, lastPresentationOf);
				}
			}
			else if (elementName == "")
			{
				presentationPoint.Algorithm = (AlgorithmElement)child;
			}
			else if (elementName == "")
			{
				// Constraints accumulate on the data node that owns the current point. Repeated
				// passes add them again.
				DiagramDefinition owner = GetNodeShape(point);
				foreach (Constraint constraint in (ConstraintList)child)
				{
					owner.Constraints.Add(constraint);
				}
			}
			else if (elementName == "")
			{
				ProcessPresentationOf((StyleDefinitions)child, presentationPoint, point, connections);
				// With no pending shape, the element is remembered for a shape that comes later.
				// Otherwise it completes the shape that arrived first.
				if (pendingShape == null)
				{
					lastPresentationOf = child;
				}
				else
				{
					CreateShape(point, pendingShape, layoutNode, (StyleDefinitions)child, presentationPoint, points, connections);
					pendingShape = null;
				}
			}
			else if (elementName == "")
			{
				// The shape is kept pending in case a presentation-of element follows. If one was
				// already seen, the shape is created at once, yet it stays pending and is created
				// again if another presentation-of follows.
				pendingShape = (LayoutShapeElement)child;
				if (lastPresentationOf != null)
				{
					CreateShape(point, pendingShape, layoutNode, (StyleDefinitions)lastPresentationOf, presentationPoint, points, connections);
				}
			}
		}
	}

	private void ProcessPresentationOf(StyleDefinitions presentationOf, NodeData presentationPoint, NodeData point, DrawingShapeList connections)
	{
		// An element with no axes links nothing.
		if (presentationOf.Axes.Count != 0)
		{
			DiagramDefinition node = GetNodeShape(point);
			System.Collections.ArrayList matches = CollectShapes(presentationOf.Axes, presentationOf.PointTypes, presentationOf.Counts, presentationOf.Starts, presentationOf.Steps, node);
			foreach (NodeData match in matches)
			{
				NodeStyleEntry connection = new NodeStyleEntry((XmlElementNode)null);
				// Each link gets a new upper-case GUID key, so the keys differ from one
				// regeneration to the next.
				connection.Key = "" + System.Guid.NewGuid().ToString().ToUpper() + "";
				connection.Kind = Grade.Secondary;
				connection.Heading = match.ModelId;
				if (connection.Heading == "")
				{
					// A matched point must have a model id, or the link would have no source.
					throw new MissingElementException("");
				}
				connection.Name = presentationPoint.ModelId;
				connection.Reference = layoutDefinition.Id;
				connections.Add(connection);
			}
		}
	}

	private NodeData CreateLayoutNodePoint(NodeData point, NodeData presentationPoint, LayoutNodeElement layoutNode, PointList points, DrawingShapeList connections, LayoutNodeElement parentLayoutNode)
	{
		NodeData existing = null;
		// Searches the point list loaded before this pass for a presentation point of the same
		// layout node tied to the same data point. Reusing its properties carries user formatting
		// across a re-layout.
		foreach (NodeData candidate in nodeGroups)
		{
			if (candidate.PointType == NodeDirection.Presentation && candidate.Properties.Subtitle == layoutNode.Name && candidate.Properties.Title == point.ModelId)
			{
				existing = candidate;
				break;
			}
		}
		NodeData created = new NodeData(null);
		// The presentation point always gets a new id, even when its properties come from an
		// existing point.
		created.ModelId = "" + System.Guid.NewGuid().ToString().ToUpper() + "";
		created.PointType = NodeDirection.Presentation;
		created.Properties.Subtitle = layoutNode.Name;
		if (existing == null)
		{
			created.ShapeProperties = (BlipFillData)layoutPart.CreateElement("", "", "");
			created.ShapeProperties.Initialize();
		}
		else
		{
			created.ShapeProperties = existing.ShapeProperties;
			created.Properties = existing.Properties;
		}
		created.Properties.identifier = layoutNode.Identifier;
		created.Properties.Footer = layoutNode.StyleLabel;
		DiagramDefinition owner = GetNodeShape(point);
		// Registering the point with its owner node lets GetNodeShape and CreateShape reach it
		// later.
		owner.PresentationPoints.Add(created);
		created.Properties.Title = point.ModelId;
		// Every layout node except the outermost one is linked to its parent's presentation point
		// by a Tertiary connection.
		if (parentLayoutNode != null)
		{
			NodeStyleEntry connection = new NodeStyleEntry((XmlElementNode)null);
			connection.Key = "" + System.Guid.NewGuid().ToString().ToUpper() + "";
			connection.Kind = Grade.Tertiary;
			ElementBase ancestor = layoutNode.Context.ParentElement;
			// Walks up the definition elements to the nearest enclosing LayoutNodeElement. Choose
			// and for-each wrappers are skipped on the way.
			while (ancestor != null && !(ancestor is LayoutNodeElement))
			{
				ancestor = ancestor.Context.ParentElement;
			}
			if (ancestor == null)
			{
				throw new MissingElementException("");
			}
			// Scans backwards so the most recently added presentation point of that parent layout
			// node is used. The new point is not yet in the list, so it cannot match itself.
			for (int index = points.Count() - 1; index >= 0; index--)
			{
				if (points.GetAt(index).PointType == NodeDirection.Presentation && points.GetAt(index).Properties.Subtitle == ((LayoutNodeElement)ancestor).Name)
				{
					connection.Heading = points.GetAt(index).ModelId;
					break;
				}
			}
			// Level records sibling order under the same source. For example, two earlier
			// connections from that heading give Level 2.
			int order = 0;
			foreach (NodeStyleEntry other in connections)
			{
				if (other.Heading == connection.Heading)
				{
					order++;
				}
			}
			connection.Level = order;
			connection.Name = created.ModelId;
			connection.Reference = layoutDefinition.Id;
			connections.Add(connection);
		}
		points.Add(created);
		return created;
	}

	private void CreateShape(NodeData point, LayoutShapeElement layoutShape, LayoutNodeElement layoutNode, StyleDefinitions presentationOf, NodeData presentationPoint, PointList points, DrawingShapeList connections)
	{
		DiagramDefinition owner = GetNodeShape(point);
		// The owner's text frame is rebuilt from its point's text body before the control is
		// attached to it.
		owner.SetTextFrame((Spire.Presentation.ITextFrameProperties)owner.Point.TextBody);
		System.Collections.ArrayList matches = CollectShapes(presentationOf.Axes, presentationOf.PointTypes, presentationOf.Counts, presentationOf.Starts, presentationOf.Steps, owner);
		BlipFillData shapeProperties = null;
		ShapeTextProperties properties = null;
		if (matches.Count != 0)
		{
			// When the presentation-of element matches data points, the control takes its
			// properties from the source of the first Secondary link into this presentation point.
			// An assistant source is tried before a sibling transition.
			foreach (NodeStyleEntry connection in connections)
			{
				if (connection.Kind != Grade.Secondary)
				{
					continue;
				}
				if (!(connection.Name == presentationPoint.ModelId))
				{
					continue;
				}
				NodeData source = FindNodeByName(connection.Heading, PointFilter.Assistant, points);
				if (source == null)
				{
					source = FindNodeByName(connection.Heading, PointFilter.SiblingTransition, points);
				}
				if (source != null)
				{
					shapeProperties = source.ShapeProperties;
					properties = source.Properties;
				}
				break;
			}
		}
		else
		{
			// With no matches, the control is styled by the presentation point itself.
			shapeProperties = presentationPoint.ShapeProperties;
			properties = presentationPoint.Properties;
		}
		ControlItem control = new ControlItem(shapeProperties, properties, presentationPoint.ShapeProperties, presentationPoint.Properties, owner.GetTextFrame() as LayoutData, this, owner);
		(owner.GetTextFrame() as LayoutData).Owner = control;
		control.StyleLabel = layoutNode.StyleLabel;
		control.LayoutShape = layoutShape;
		control.Rotation = layoutShape.Rotation;
		ShapeGeometry3 geometry = new ShapeGeometry3();
		geometry.AppendGuideElement((XmlElementNode)presentationPoint.ShapeProperties);
		Spire.Presentation.ShapeType shapeKind = geometry.ShapeKind;
		control.PointType = point.PointType;
		control.ShapeType = layoutShape.ShapeType;
		control.ZOrderOffset = layoutShape.ZOrderOffset;
		// A preset geometry stored on the presentation point overrides the layout's shape type.
		if (shapeKind != Spire.Presentation.ShapeType.None)
		{
			control.ShapeType = shapeKind;
		}
		if (control.ShapeType == Spire.Presentation.ShapeType.None)
		{
			// Shapes without geometry get zero size, and CollectControls excludes them from
			// coloring.
			control.Width = 0f;
			control.Height = 0f;
		}
		// Transition controls go to the transition holders on the owner node. Only other point
		// types land in the node's own Shapes.
		if (point.PointType == NodeDirection.ParentTransition)
		{
			owner.ParentTransition.Shapes.Add(control);
			return;
		}
		if (point.PointType == NodeDirection.SiblingTransition)
		{
			owner.SiblingTransition.Shapes.Add(control);
			return;
		}
		owner.Shapes.Add(control);
	}

	private bool IsVisited(NodeData point)
	{
		foreach (NodeData visited in visitedPoints)
		{
			if (point.ModelId == visited.ModelId)
			{
				return true;
			}
		}
		return false;
	}

	private void BuildChildren(DiagramDefinition parent, NodeData point, DrawingShapeList connections, int level)
	{
		// The point is marked first, so BuildNodeTree will not start a second tree from it.
		visitedPoints.Add(point);
		for (int index = 0; index < connections.Count(); index++)
		{
			NodeStyleEntry connection = connections.Find(point.ModelId, index, -1, Grade.Primary);
			if (connection == null)
			{
				continue;
			}
			// A child is looked up as an assistant first, then as an ordinary node.
			NodeData childPoint = FindNode(connection.Name, NodeDirection.Assistant, nodeGroups);
			if (childPoint == null)
			{
				childPoint = FindNode(connection.Name, NodeDirection.Node, nodeGroups);
			}
			DiagramDefinition child = new SmartArtNodeItem((SmartArtNodeItem)parent, this);
			child.Position = connection.Level;
			child.Point = childPoint;
			// The connection's FillColor and LineColor fields hold the ids of the child's
			// parent-transition and sibling-transition points.
			child.ParentTransition.Point = FindNode(connection.FillColor, NodeDirection.ParentTransition, nodeGroups);
			child.SiblingTransition.Point = FindNode(connection.LineColor, NodeDirection.SiblingTransition, nodeGroups);
			child.Level = level;
			if (child.Point != null)
			{
				child.SetTextFrame((Spire.Presentation.ITextFrameProperties)child.Point.TextBody);
			}
			(AllNodes as NodeCollection).AddNode(child);
			(parent.GetChildNodes() as NodeCollection).AddNode(child);
			// Recurses one level deeper, so each node's Level equals its depth below the root.
			BuildChildren(child, childPoint, connections, level + 1);
		}
	}

	private NodeData FindNode(string modelId, NodeDirection pointType, PointList points)
	{
		foreach (NodeData candidate in points)
		{
			// Returns the first point matching both type and id, or null when none does.
			if (candidate.PointType == pointType && candidate.ModelId == modelId)
			{
				return candidate;
			}
		}
		return null;
	}

	internal NodeData FindNodeByName(string modelId, PointFilter filter, PointList points)
	{
		foreach (NodeData candidate in points)
		{
			if (IsNodeTypeMatch(candidate.PointType, filter) && candidate.ModelId == modelId)
			{
				return candidate;
			}
		}
		return null;
	}

	internal override void PptxPrepareForSaving(ISaveContext context)
	{
		// The lists are regenerated first, so the saved model reflects the current tree and not
		// the loaded one.
		SyncDefinitions();
		foreach (DiagramDefinition node in AllNodes)
		{
			ControlList controls = node.GetControls();
			foreach (ControlItem control in controls)
			{
				control.UpdateProperties();
			}
			// A node whose text is empty is marked Visible, and a node with text is not.
			if (node.GetTextFrame().Text == "")
			{
				node.Point.Properties.Visible = true;
			}
			else
			{
				node.Point.Properties.Visible = false;
			}
		}
		// The base class runs last, after this shape's model is up to date.
		base.PptxPrepareForSaving(context);
	}

	internal override void PresentationLoaded(System.Collections.IDictionary loadedParts)
	{
		if (drawingEnabled)
		{
			if (drawingGroup != null)
			{
				for (int index = 0; index < drawingGroup.Shapes.Count; index++)
				{
					ShapeContext shape = (ShapeContext)drawingGroup.Shapes[index];
					// Drawing shapes with no font color default to black.
					if (shape.ShapeStyle.FontColor.ColorTypePptx == ColorTypeConstants.NotDefined)
					{
						shape.ShapeStyle.FontColor.Color = System.Drawing.Color.Black;
					}
				}
			}
			if (drawingGroup != null)
			{
				int position = 0;
				while (position < drawingGroup.Shapes.Count)
				{
					// Non-shape entries and shapes without text are skipped. Each text shape is
					// followed by a new rectangle that carries its text.
					Spire.Presentation.Shape source = drawingGroup.Shapes[position] as Spire.Presentation.Shape;
					TransformData transform = null;
					if (!(source is ShapeContext))
					{
						position++;
						continue;
					}
					ShapeContext shape = (ShapeContext)source;
					XmlElementNode transformElement = source.xmlElement.FindChild("", "");
					if (transformElement != null)
					{
						transform = new TransformData(transformElement);
					}
					Spire.Presentation.Drawing.GraphicFrame frame = source.RawFrame;
					if (shape.GetTextFrame() == null || !(shape.GetTextFrame().Text != ""))
					{
						position++;
						continue;
					}
					// Advancing here places the overlay right after its source shape. The second
					// increment at the end of the loop then steps past the overlay.
					position++;
					string modelId = source.xmlElement.GetAttribute("", "");
					shape.SetModelId(modelId);
					NodeData point = null;
					for (int pointIndex = 0; pointIndex < nodeGroups.Count(); pointIndex++)
					{
						if (nodeGroups.GetAt(pointIndex).ModelId == modelId)
						{
							point = nodeGroups.GetAt(pointIndex);
							break;
						}
					}
					ShapeTextProperties properties = point != null ? point.Properties : null;
					float extraRotation = 0f;
					// int.MaxValue marks an unset Priority. Any other value is used as the shape's
					// own rotation.
					if (properties != null && properties.Priority != int.MaxValue)
					{
						extraRotation = properties.Priority;
					}
					// When there is no transform element or it matches the raw frame exactly, the
					// text box is derived from the geometry's text bounds and turned to the chosen
					// rotation.
					if (transform == null || (frame.Rotation == transform.GetRotation() && frame.Left == transform.GetLeft() && frame.Top == transform.GetTop() && frame.Width == transform.GetWidth() && frame.Height == transform.GetHeight() && frame.IsFlipX == transform.GetFlipX() && frame.IsFlipY == transform.GetFlipY()))
					{
						frame = ApplyGroupTransform(frame);
						System.Drawing.RectangleF bounds = shape.Geometry.GetBounds(shape, frame.Left, frame.Top, frame.Width, frame.Height);
						float rotation;
						if (shape.ShapeType == Spire.Presentation.ShapeType.Rectangle)
						{
							rotation = transform.GetRotation();
						}
						else
						{
							rotation = extraRotation;
						}
						// The angle difference is normalized into 0 to 360 degrees. For example,
						// rotation -30 with frame rotation 0 gives -30, then 330, which lands in
						// the first case.
						float delta = (rotation - frame.Rotation) % 360f;
						if (delta < 0f)
						{
							delta += 360f;
						}
						// Below 45 or above 315 degrees, the bounds are used as they are. Near 90
						// or 270 degrees, width and height swap and the box is mirrored about the
						// frame centre. Near 180 degrees, it is reflected through the frame.
						if (delta <= 45f || delta > 315f)
						{
							frame = new Spire.Presentation.Drawing.GraphicFrame(bounds.X, bounds.Y, bounds.Width, bounds.Height, frame.IsFlipX, frame.IsFlipY, rotation);
						}
						else if (delta > 45f && delta <= 135f)
						{
							frame = new Spire.Presentation.Drawing.GraphicFrame(frame.CenterX - bounds.Bottom + frame.CenterY, frame.CenterY - bounds.Right + frame.CenterX, bounds.Height, bounds.Width, frame.IsFlipY, frame.IsFlipX, rotation);
						}
						else if (delta > 135f && delta <= 225f)
						{
							frame = new Spire.Presentation.Drawing.GraphicFrame(frame.Left * 2f + frame.Width - bounds.Right, frame.Top * 2f + frame.Height - bounds.Bottom, bounds.Width, bounds.Height, frame.IsFlipX, frame.IsFlipY, rotation);
						}
						else
						{
							frame = new Spire.Presentation.Drawing.GraphicFrame(frame.CenterX - frame.CenterY + bounds.Top, frame.CenterY - frame.CenterX + bounds.Left, bounds.Height, bounds.Width, frame.IsFlipY, frame.IsFlipX, rotation);
						}
					}
					else
					{
						float rotation;
						if (IsBoxShape(shape))
						{
							rotation = transform.GetRotation();
						}
						else
						{
							rotation = extraRotation;
						}
						// Otherwise the stored transform defines the box, and the raw frame's
						// rotation is added to the chosen rotation.
						frame = ApplyGroupTransform(new Spire.Presentation.Drawing.GraphicFrame(transform.GetLeft(), transform.GetTop(), transform.GetWidth(), transform.GetHeight(), transform.GetFlipX(), transform.GetFlipY(), rotation + frame.Rotation));
					}
					drawingGroup.Shapes.InsertShape(position, Spire.Presentation.ShapeType.Rectangle, new System.Drawing.RectangleF(frame.Left, frame.Top, frame.Width, frame.Height));
					ShapeContext textShape = (ShapeContext)drawingGroup.Shapes[position];
					textShape.ShapeStyle.FontCollectionIndex = shape.ShapeStyle.FontCollectionIndex;
					textShape.ShapeStyle.FontColor.CopyFrom(shape.ShapeStyle.FontColor);
					textShape.Frame = frame;
					// Text moves onto the overlay and is cleared from the source shape, so it is
					// drawn only once.
					textShape.GetTextFrame().Paragraphs.Clear();
					if (shape.GetTextFrame() != null)
					{
						(textShape.GetTextFrame() as LayoutData).CopyFrom(shape.GetTextFrame() as LayoutData);
						shape.GetTextFrame().Paragraphs.Clear();
					}
					// The overlay has neither fill nor outline, so only its text is visible.
					textShape.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.None;
					textShape.Line.FillFormat.FillType = Spire.Presentation.Drawing.FillFormatType.None;
					position++;
				}
			}
		}
		// Regenerates the lists after loading, which also creates layoutBinder for the first Draw.
		SyncDefinitions();
	}

	private static bool IsBoxShape(ShapeContext shape)
	{
		if (shape.ShapeType == Spire.Presentation.ShapeType.Rectangle || shape.ShapeType == Spire.Presentation.ShapeType.RoundCornerRectangle || shape.ShapeType == Spire.Presentation.ShapeType.TwoSamesideRoundCornerRectangle || shape.ShapeType == Spire.Presentation.ShapeType.ManualOperationFlow)
		{
			return true;
		}
		return shape.ShapeType == Spire.Presentation.ShapeType.Hexagon;
	}

	private void BuildConnections(DiagramDefinition node, PointList points, DrawingShapeList connections)
	{
		// Emits one Primary connection per child, depth first. Level is the child's index among
		// its siblings.
		for (int index = 0; index < node.GetChildNodes().Count; index++)
		{
			DiagramDefinition child = node.GetChildNodes()[index] as DiagramDefinition;
			NodeStyleEntry connection = new NodeStyleEntry((XmlElementNode)null);
			connection.Key = GetTransitionId(child.Point, points);
			connection.Kind = Grade.Primary;
			connection.Heading = node.Point.ModelId;
			connection.Name = child.Point.ModelId;
			connection.FillColor = GetTransitionPointId(child.Point, true, points);
			connection.LineColor = GetTransitionPointId(child.Point, false, points);
			connection.Level = index;
			connections.Add(connection);
			BuildConnections(child, points, connections);
		}
	}

	private string GetTransitionId(NodeData point, PointList points)
	{
		for (int index = 0; index < points.Count(); index++)
		{
			if (points.GetAt(index).ModelId == point.ModelId)
			{
				// Reads the point right after the matching one in the list and returns that
				// point's ConnectionId.
				NodeData next = points.GetAt(index + 1);
				return next.ConnectionId;
			}
		}
		return "";
	}

	private string GetTransitionPointId(NodeData point, bool parentTransition, PointList points)
	{
		for (int index = 0; index < points.Count(); index++)
		{
			if (points.GetAt(index).ModelId == point.ModelId)
			{
				NodeData transition;
				// The parent-transition id comes from the next point and the sibling-transition id
				// from the one after. The list must therefore place each node directly before its
				// two transition points.
				if (parentTransition)
				{
					transition = points.GetAt(index + 1);
				}
				else
				{
					transition = points.GetAt(index + 2);
				}
				return transition.ModelId;
			}
		}
		return "";
	}

	internal System.Collections.ArrayList CollectShapes(System.Collections.ArrayList axes, System.Collections.ArrayList pointTypes, System.Collections.ArrayList counts, System.Collections.ArrayList starts, System.Collections.ArrayList steps, DiagramDefinition node)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		// An empty type list is padded with None for every axis. This adds to the caller's list
		// itself.
		if (pointTypes.Count == 0)
		{
			for (int index = 0; index < axes.Count; index++)
			{
				pointTypes.Add(PointFilter.None);
			}
		}
		// With several axes, every axis except the last must find a point and move node to it.
		// Otherwise the next iteration returns the empty result.
		bool chained = true;
		for (int axisIndex = 0; axisIndex < axes.Count; axisIndex++)
		{
			if (axes.Count > 1)
			{
				if (!chained)
				{
					return result;
				}
				chained = false;
			}
			LayoutRule axis = (LayoutRule)axes[axisIndex];
			PointFilter pointType = (PointFilter)pointTypes[axisIndex];
			// start is 1-based, count 0 means unlimited, and step defaults to 1. The count limit
			// is tested before the skip test.
			int skip = 0;
			if (starts.Count != 0)
			{
				skip = (int)starts[axisIndex] - 1;
			}
			int maxCount = 0;
			if (counts.Count != 0)
			{
				maxCount = (int)counts[axisIndex];
			}
			int step = 1;
			if (steps.Count != 0)
			{
				step = (int)steps[axisIndex];
			}
			bool lastAxis = axes.Count <= 1 || axisIndex >= axes.Count - 1;
			int position = 0;
			int taken = 0;
			DiagramDefinition current;
			NodeData point;
			System.Collections.ArrayList candidates;
			switch (axis)
			{
				case LayoutRule.Ancestor:
					current = node;
					while (current.ParentNode != null)
					{
						current = current.ParentNode;
						point = current.FindPoint(pointType);
						if (point == null)
						{
							continue;
						}
						if (taken >= maxCount && maxCount > 0)
						{
							break;
						}
						// A candidate is taken only at a position at or past skip that is a
						// multiple of step. For example, start 2 and step 2 give skip 1, so
						// positions 0, 1 and 3 are passed over and the third and fifth candidates
						// are taken.
						if (position < skip || position % step != 0)
						{
							position++;
							continue;
						}
						taken++;
						if (lastAxis)
						{
							result.Add(point);
							position++;
							continue;
						}
						// On a non-last axis, the first qualifying ancestor becomes the context
						// for the next axis.
						node = current;
						chained = true;
						break;
					}
					break;
				case LayoutRule.AncestorOrSelf:
					current = node;
					// The node itself counts as position 0 and is checked before the count limit
					// applies. On a non-last axis this break leaves the switch, so the ancestor
					// walk is skipped and node is unchanged.
					point = current.FindPoint(pointType);
					if (point != null)
					{
						if (position < skip || position % step != 0)
						{
							position++;
						}
						else
						{
							taken++;
							if (!lastAxis)
							{
								chained = true;
								break;
							}
							result.Add(point);
							position++;
						}
					}
					while (current.ParentNode != null)
					{
						current = current.ParentNode;
						point = current.FindPoint(pointType);
						if (point == null)
						{
							continue;
						}
						if (taken >= maxCount && maxCount > 0)
						{
							break;
						}
						if (position < skip || position % step != 0)
						{
							position++;
							continue;
						}
						taken++;
						if (lastAxis)
						{
							result.Add(point);
							position++;
							continue;
						}
						node = current;
						chained = true;
						break;
					}
					break;
				case LayoutRule.Child:
					foreach (DiagramDefinition child in node.GetChildNodes())
					{
						point = child.FindPoint(pointType);
						if (point == null)
						{
							continue;
						}
						if (taken >= maxCount && maxCount > 0)
						{
							break;
						}
						if (position < skip || position % step != 0)
						{
							position++;
							continue;
						}
						taken++;
						if (lastAxis)
						{
							result.Add(point);
							position++;
							continue;
						}
						node = child;
						chained = true;
						break;
					}
					break;
				case LayoutRule.Descendant:
					candidates = new System.Collections.ArrayList();
					node.CollectDescendants(candidates);
					foreach (DiagramDefinition descendant in candidates)
					{
						point = descendant.FindPoint(pointType);
						if (point == null)
						{
							continue;
						}
						if (taken >= maxCount && maxCount > 0)
						{
							break;
						}
						if (position < skip || position % step != 0)
						{
							position++;
							continue;
						}
						taken++;
						if (lastAxis)
						{
							result.Add(point);
							position++;
							continue;
						}
						node = descendant;
						chained = true;
						break;
					}
					break;
				case LayoutRule.DescendantOrSelf:
					candidates = new System.Collections.ArrayList();
					node.CollectDescendants(candidates);
					point = node.FindPoint(pointType);
					if (point != null)
					{
						if (position < skip || position % step != 0)
						{
							position++;
						}
						else
						{
							taken++;
							if (!lastAxis)
							{
								chained = true;
								break;
							}
							result.Add(point);
							position++;
						}
					}
					foreach (DiagramDefinition descendant in candidates)
					{
						point = descendant.FindPoint(pointType);
						if (point == null)
						{
							continue;
						}
						if (taken >= maxCount && maxCount > 0)
						{
							break;
						}
						if (position < skip || position % step != 0)
						{
							position++;
							continue;
						}
						taken++;
						if (lastAxis)
						{
							result.Add(point);
							position++;
							continue;
						}
						node = descendant;
						chained = true;
						break;
					}
					break;
				case LayoutRule.Following:
					// Points are searched in the descendants of the siblings returned by
					// GetSiblings(1). The break below leaves only the inner loop.
					candidates = node.GetSiblings(1);
					foreach (DiagramDefinition sibling in candidates)
					{
						System.Collections.ArrayList descendants = new System.Collections.ArrayList();
						sibling.CollectDescendants(descendants);
						foreach (DiagramDefinition descendant in descendants)
						{
							point = descendant.FindPoint(pointType);
							if (point == null)
							{
								continue;
							}
							if (taken >= maxCount && maxCount > 0)
							{
								break;
							}
							if (position < skip || position % step != 0)
							{
								position++;
								continue;
							}
							taken++;
							if (lastAxis)
							{
								result.Add(point);
								position++;
								continue;
							}
							node = descendant;
							chained = true;
							break;
						}
					}
					break;
				case LayoutRule.Self:
					point = node.FindPoint(pointType);
					// Self and SelfPoint ignore the count limit. Self also applies skip and step
					// to the single candidate, while SelfPoint does not.
					if (point == null || position < skip || position % step != 0)
					{
						break;
					}
					if (lastAxis)
					{
						result.Add(point);
					}
					else
					{
						chained = true;
					}
					break;
				case LayoutRule.Parent:
					if (node.ParentNode == null)
					{
						break;
					}
					point = node.ParentNode.FindPoint(pointType);
					if (point == null)
					{
						break;
					}
					if (lastAxis)
					{
						result.Add(point);
					}
					else
					{
						node = node.ParentNode;
						chained = true;
					}
					break;
				case LayoutRule.Preceding:
					candidates = node.GetSiblings(-1);
					foreach (DiagramDefinition sibling in candidates)
					{
						System.Collections.ArrayList descendants = new System.Collections.ArrayList();
						sibling.CollectDescendants(descendants);
						foreach (DiagramDefinition descendant in descendants)
						{
							point = descendant.FindPoint(pointType);
							if (point == null)
							{
								continue;
							}
							if (taken >= maxCount && maxCount > 0)
							{
								break;
							}
							if (position < skip || position % step != 0)
							{
								position++;
								continue;
							}
							taken++;
							if (lastAxis)
							{
								result.Add(point);
								position++;
								continue;
							}
							node = descendant;
							chained = true;
							break;
						}
					}
					break;
				case LayoutRule.PrecedingSibling:
					candidates = node.GetSiblings(-1);
					foreach (DiagramDefinition sibling in candidates)
					{
						point = sibling.FindPoint(pointType);
						if (point == null)
						{
							continue;
						}
						if (taken >= maxCount && maxCount > 0)
						{
							break;
						}
						if (position < skip || position % step != 0)
						{
							position++;
							continue;
						}
						taken++;
						if (lastAxis)
						{
							result.Add(point);
							position++;
							continue;
						}
						node = sibling;
						chained = true;
						break;
					}
					break;
				case LayoutRule.Root:
					if (lastAxis)
					{
						// Root ignores the point type and always yields the root node's point.
						result.Add(currentNode.Point);
					}
					else
					{
						node = currentNode;
						chained = true;
					}
					break;
				case LayoutRule.SelfPoint:
					point = node.FindPoint(pointType);
					if (point == null)
					{
						break;
					}
					if (lastAxis)
					{
						result.Add(point);
					}
					else
					{
						chained = true;
					}
					break;
			}
		}
		return result;
	}

	private System.Collections.ArrayList CollectForEach(ForEachElement forEach, DiagramDefinition node, System.Collections.ArrayList collected)
	{
		// The axis lists come from the for-each element and are evaluated against the current
		// node.
		return CollectShapes(forEach.Axes, forEach.PointTypes, forEach.Counts, forEach.Starts, forEach.Steps, node);
	}

	internal bool IsNodeTypeMatch(NodeDirection pointType, PointFilter filter)
	{
		switch (filter)
		{
			case PointFilter.All:
				return true;
			case PointFilter.Node:
				return pointType == NodeDirection.Node;
			case PointFilter.Document:
				return pointType == NodeDirection.Document;
			case PointFilter.Assistant:
				return pointType == NodeDirection.Assistant;
			case PointFilter.ParentTransition:
				return pointType == NodeDirection.ParentTransition;
			case PointFilter.Presentation:
				return pointType == NodeDirection.Presentation;
			case PointFilter.SiblingTransition:
				return pointType == NodeDirection.SiblingTransition;
			// None and any filter not listed here match nothing.
			default:
				return false;
		}
	}

	internal DiagramDefinition GetNodeShape(NodeData point)
	{
		// The root is checked by reference before the scan. A point that is a node's parent or
		// sibling transition resolves to that node.
		if (currentNode.Point == point)
		{
			return currentNode;
		}
		foreach (DiagramDefinition node in AllNodes)
		{
			if (node.Point == point || node.SiblingTransition.Point == point || node.ParentTransition.Point == point)
			{
				return node;
			}
		}
		return null;
	}

	public void Reset()
	{
		// Reloads the current layout's template into the existing parts. Unlike ApplyLayout, it
		// adds no package parts or relationships.
		LayoutTemplate template = layoutLoader.GetTemplate(layoutDefinition.LayoutKind);
		if (template == null)
		{
			throw new MissingElementException("");
		}
		layoutPart.Load(new System.Xml.XmlTextReader(new System.IO.StringReader(template.Xml)) { XmlResolver = null });
		layoutPart.Parse();
		BuildNodeTree();
		string xml = string.Format(styleDefinition.Template, "", "", "");
		stylePart.Load(new System.Xml.XmlTextReader(new System.IO.StringReader(xml)) { XmlResolver = null });
		stylePart.Parse();
		// The root point must be re-stamped after BuildNodeTree, since the rebuild replaces
		// currentNode.
		currentNode.Point.Properties.Note = styleDefinition.Id;
		currentNode.Point.Properties.Remark = styleDefinition.Category;
		xml = string.Format(colorDefinition.Template, "", "", "");
		colorPart.Load(new System.Xml.XmlTextReader(new System.IO.StringReader(xml)) { XmlResolver = null });
		colorPart.Parse();
		currentNode.Point.Properties.Tag = colorDefinition.Id;
		currentNode.Point.Properties.Code = colorDefinition.Category;
		SyncDefinitions();
	}

	Spire.Presentation.Diagrams.ISmartArtNodeCollection Spire.Presentation.Diagrams.ISmartArt.Nodes
	{
		get
		{
			// Builds a new collection on every read. Items hold every descendant in depth-first
			// order, with children after their parent, and the root itself is only in Root.
			NodeCollection nodes = new SmartArtNodeCollection(null);
			nodes.Root = currentNode;
			nodes.Items = new System.Collections.ArrayList();
			AddDescendants(currentNode, nodes);
			return nodes;
		}
	}

	private void AddDescendants(DiagramDefinition node, NodeCollection nodes)
	{
		foreach (DiagramDefinition child in node.GetChildNodes())
		{
			nodes.Items.Add(child);
			AddDescendants(child, nodes);
		}
	}

	internal LayoutPart LayoutPartProperty
	{
		get
		{
			return layoutPart;
		}
	}

	internal string LayoutName
	{
		get
		{
			return layoutDefinition.Id;
		}
	}

	Spire.Presentation.Diagrams.SmartArtLayoutType Spire.Presentation.Diagrams.ISmartArt.LayoutType
	{
		get
		{
			return layoutDefinition.GetLayoutType();
		}
	}

	Spire.Presentation.Diagrams.SmartArtStyleType Spire.Presentation.Diagrams.ISmartArt.Style
	{
		get
		{
			return styleDefinition.GetStyleType();
		}
		set
		{
			// Only the style part and the root point properties change. The node tree stays as it
			// is, and SyncDefinitions writes the same values again at save time.
			styleDefinition = styleCatalog.FindByStyle(value);
			string xml = string.Format(styleDefinition.Template, "", "", "");
			System.IO.StringReader reader = new System.IO.StringReader(xml);
			stylePart.Load(new System.Xml.XmlTextReader(reader) { XmlResolver = null });
			stylePart.Parse();
			currentNode.Point.Properties.Note = styleDefinition.Id;
			currentNode.Point.Properties.Remark = styleDefinition.Category;
		}
	}

	Spire.Presentation.Diagrams.SmartArtColorType Spire.Presentation.Diagrams.ISmartArt.ColorStyle
	{
		get
		{
			return colorDefinition.GetColorType();
		}
		set
		{
			// A type missing from the catalog leaves colorDefinition null, so the next line
			// throws.
			colorDefinition = colorCatalog.FindByType(value);
			string xml = string.Format(colorDefinition.Template, "", "", "");
			System.IO.StringReader reader = new System.IO.StringReader(xml);
			colorPart.Load(new System.Xml.XmlTextReader(reader) { XmlResolver = null });
			colorPart.Parse();
			currentNode.Point.Properties.Tag = colorDefinition.Id;
			currentNode.Point.Properties.Code = colorDefinition.Category;
		}
	}

	static SmartArt()
	{
		layoutCatalog = new LayoutCatalog();
		styleCatalog = new NodeCollection2();
		colorCatalog = new ColorCatalog();
		layoutLoader = new LayoutLoader();
	}
}
