/*
 * Builds a tree of nodes and drawable shapes from four package parts that a shape points to
 * through relationship ids: a data model, a layout definition, a color definition and a style
 * definition. The constructor resolves those parts, and LoadNodes turns the data model's points
 * and connections into a tree under rootNode. SaveDataModel goes the other way: it rebuilds the
 * point and connection lists from the tree, then walks the layout part through ProcessLayoutNode
 * to add presentation points, connections and ShapeDrawing objects for each node. Drawing either
 * hands off to fallbackDrawing or recolors the node shapes with ApplyColors and draws the nodes.
 * ChangeLayout, ReloadLayout and the ColorStyle and QuickStyle setters replace part contents; the
 * point lists are then rebuilt by SaveDataModel, which PptxPrepareForSaving also calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using Spire.Presentation.Drawing;

internal partial class NodeContext : ShapeBase
{
	private const string TextPlaceholder = "[Text]";
	/// <summary>
	/// LoadNodes resets its items and gives it rootNode as owner, but the Nodes property builds its
	/// own collection instead of reading this one.
	/// </summary>
	private TimeNodeCollection nodeCollection = new ElementCollection3(null);
	/// <summary>
	/// The current layout, color and style definitions taken from the static catalogs;
	/// SaveDataModel copies their values onto the root point's FillSettings.
	/// </summary>
	private FillSettings layout;
	private EffectStyle colors;
	private LineStyle style;
	/// <summary>
	/// Root of the node tree. LoadNodes creates a new root for each unprocessed point of kind 1, so
	/// when there are several such points, the last one is kept.
	/// </summary>
	internal ShapeGroup3 rootNode;
	/// <summary>
	/// Points already reached by BuildTree, compared by RawValue in IsProcessed so they are not
	/// taken again as roots.
	/// </summary>
	private ArrayList processedPoints = new ArrayList();
	/// <summary>
	/// The data model's connection and point lists. SaveDataModel replaces both only after the
	/// layout walk, because GetPresentationPoint still searches the previous effectList.
	/// </summary>
	internal AnimationEffectList2 timingList;
	internal EffectGroup effectList;
	/// <summary>
	/// A ShapeAttributesElement waiting for a shape element to pair with in ProcessLayoutNode; as a
	/// field it carries across recursive calls and sibling elements.
	/// </summary>
	private ShapeAttributesElement pendingAttributes;
	/// <summary>
	/// Element whose attributes hold the relation ids of the four parts; ChangeLayout rewrites them
	/// when it creates new parts.
	/// </summary>
	private ElementNode relationIds;
	/// <summary>
	/// Set by the data id check in the constructor; when true, the constructor returns before
	/// resolving any part or loading nodes.
	/// </summary>
	internal bool isDefaultTiming;
	/// <summary>
	/// The four catalogs are static, so every instance looks definitions up in the same
	/// collections.
	/// </summary>
	private static ItemCollection2 layoutCatalog = new ItemCollection2();
	private static EffectStyleFactory colorCatalog = new EffectStyleFactory();
	private static ItemCollection3 styleCatalog = new ItemCollection3();
	private static EffectNodeCollection dataCatalog = new EffectNodeCollection();
	private string namespaceUri = "";
	/// <summary>
	/// Chooses between drawing fallbackDrawing and drawing the node tree, and in SaveDataModel
	/// keeps BuildDrawing from running while it is set.
	/// </summary>
	private bool useFallbackDrawing = true;
	/// <summary>
	/// Group built from the drawing part that the data model references; it stays null when the
	/// data model has no such reference or no relation matches its id.
	/// </summary>
	private Spire.Presentation.GroupShape fallbackDrawing;

	/// <summary>
	/// Reads the four relation ids, resolves each to its package part through the slide document's
	/// relations, optionally builds the fallback group, then loads the node tree.
	/// </summary>
	internal NodeContext(Spire.Presentation.ActiveSlide slide, ShapeElement2 element, SlideRegistry registry)
		: base(slide, element, registry)
	{
		relationIds = element.FindChildByName().bbg("", "");
		if (relationIds == null)
		{
			// The same lookup is repeated when the first call returns null.
			relationIds = element.FindChildByName().bbg("", "");
		}
		string dataId = relationIds.GetAttribute("", namespaceUri);
		string layoutId = relationIds.GetAttribute("", namespaceUri);
		string quickStyleId = relationIds.GetAttribute("", namespaceUri);
		string colorsId = relationIds.GetAttribute("", namespaceUri);
		isDefaultTiming = false;
		if (dataId == "")
		{
			isDefaultTiming = true;
		}
		if (isDefaultTiming)
		{
			return;
		}
		// Only relations whose id equals one of the four ids read above are used; the part itself
		// is fetched from partsByName using the relation's hwv value.
		foreach (AnimationItem relation in bjr.GetSlideDocument().ho())
		{
			if (dataId != relation.hwy() && layoutId != relation.hwy() && quickStyleId != relation.hwy() && colorsId != relation.hwy())
			{
				continue;
			}
			CachedResource part = (CachedResource)Spire.Presentation.Presentation.abxm.nge.partsByName[relation.hwv()];
			// The relation's type decides which of the four part fields receives part.Info. A
			// relation with a null type is skipped, and one that matches no branch assigns
			// nothing.
			string type = relation.hwz();
			if (type == null)
			{
				continue;
			}
			if (type == "")
			{
				dataModel = (EffectCollection2)part.Info;
			}
			else if (type == "")
			{
				layoutPart = (ElementFactory2)part.Info;
			}
			else if (type == "")
			{
				colorsPart = (ElementBridge)part.Info;
			}
			else if (type == "")
			{
				stylePart = (PresetRegistry)part.Info;
			}
		}
		ElementNode drawingReference = dataModel.hp("", "");
		if (drawingReference != null)
		{
			string drawingId = drawingReference.GetAttribute("");
			// Only the first relation whose id matches drawingId is used, because both branches
			// break. A missing part, or one that is not a RecordRegistry, gives an empty group
			// instead of a populated one.
			foreach (AnimationItem relation in Parent.SlideDocument.ho())
			{
				if (relation.hwy() == drawingId)
				{
					CachedResource part = (CachedResource)Spire.Presentation.Presentation.abxm.nge.partsByName[relation.hwv()];
					if (part == null || !(part.Info is RecordRegistry))
					{
						fallbackDrawing = new Spire.Presentation.GroupShape(Parent);
						break;
					}
					RecordRegistry drawing = (RecordRegistry)part.Info;
					fallbackDrawing = new Spire.Presentation.GroupShape(Parent, (Spire.Presentation.Shape)this, (SlideWriter)drawing.hp("", ""), registry);
					break;
				}
			}
		}
		LoadNodes();
	}

	/// <summary>
	/// Reads the points (effectList) and connections (timingList) from the data model's children.
	/// Each point of kind 1 that BuildTree has not already reached becomes a root: its FillSettings
	/// choose the layout, color and style definitions, and BuildTree then hangs its connected
	/// points beneath it.
	/// </summary>
	private void LoadNodes()
	{
		nodeCollection.items = new ArrayList();
		ElementCollection5 elements = dataModel.tma.mhd.saveTracker;
		effectList = (EffectGroup)elements.FindElement(typeof(EffectGroup), null);
		timingList = (AnimationEffectList2)elements.FindElement(typeof(AnimationEffectList2), null);
		// Cleared so that a reload after ChangeLayout or ReloadLayout starts without stale visited
		// points.
		processedPoints.Clear();
		foreach (AnimationBehaviorElement point in effectList)
		{
			if (IsProcessed(point))
			{
				continue;
			}
			if (point.Kind != (EffectKind7)1)
			{
				continue;
			}
			// Layout falls back to a new FillSettings built from the text; colors fall back to
			// catalog entry 0 and style to entry 0, so none of the three stays null.
			layout = layoutCatalog.FindByName(point.FillSettings.Text);
			if (layout == null)
			{
				layout = new FillSettings(point.FillSettings.Text);
			}
			layout.mgw = point.FillSettings.Caption;
			colors = colorCatalog.mgv(point.FillSettings.Prefix);
			if (colors == null)
			{
				colors = colorCatalog.mgv(0);
			}
			colors.mgp = point.FillSettings.Suffix;
			style = styleCatalog.FindByName(point.FillSettings.Format);
			if (style == null)
			{
				style = styleCatalog.Find(0);
			}
			style.ddv = point.FillSettings.Pattern;
			rootNode = new TypedNode(null, this);
			rootNode.frame = point;
			BuildTree(rootNode, point, timingList, 1);
		}
		nodeCollection.owner = rootNode;
	}

	/// <summary>
	/// Tries the prefix, then 1, then the suffix, then the same with 2, and so on, and returns the
	/// first name not present in partsByName. For example, with prefix "a" and suffix "b", if a1b
	/// and a2b exist it returns a3b.
	/// </summary>
	private string GetUniquePartName(string prefix, string suffix)
	{
		int number = 1;
		while (true)
		{
			string name = string.Concat(prefix, number, suffix);
			if (Spire.Presentation.Presentation.abxm.nge.partsByName[name] == null)
			{
				return name;
			}
			number++;
		}
	}

	/// <summary>
	/// Replaces all four parts with new ones built from catalog templates for kind. Each part gets
	/// a unique name, is added to the package, and gets a new relation in the slide's rels part
	/// whose id is written back into relationIds. Throws ProcessingException when the catalog has
	/// no data template for kind.
	/// </summary>
	internal void ChangeLayout(CellKind kind)
	{
		PresentationPackage package = Spire.Presentation.Presentation.abxm.nge;
		LabeledOwner template = dataCatalog.FindByTarget(kind);
		if (template == null)
		{
			throw new ProcessingException("");
		}
		string dataName = GetUniquePartName("", "");
		dataModel = new EffectCollection2(package);
		// Setting XmlResolver to null keeps the reader from resolving external resources
		// referenced by the template text.
		dataModel.Load(new XmlTextReader(new StringReader(template.label)) { XmlResolver = null });
		dataModel.OnAttached();
		CachedResource dataResource = new CachedResource(dataName);
		dataResource.Location = "";
		dataResource.Info = dataModel;
		package.AddPart(dataResource);
		string relsName = PresentationPackage.GetRelsPartName(bjr.SlideDocument.hc.Source);
		CachedResource rels = (CachedResource)package.partsByName[relsName];
		AnimationItem relation = rels.Metadata.kjj("", dataName);
		relation.hww(true);
		relationIds.SetAttribute("", namespaceUri, relation.hwy());
		FillSettings definition = layoutCatalog.FindByKey(kind);
		// This check runs after the new data part has been added and relationIds updated, so
		// throwing here leaves those changes in place.
		if (definition == null)
		{
			throw new ProcessingException("");
		}
		layout = definition;
		// LoadNodes must run before the color and style steps below, because they write to
		// rootNode.frame, which this call creates from the new data model.
		LoadNodes();

		string layoutName = GetUniquePartName("", "");
		layoutPart = new ElementFactory2(package);
		// The catalog text is used as a composite format string whose placeholders 0 to 2 are
		// filled before parsing.
		string text = string.Format(definition.mgy, "", "", "");
		layoutPart.Load(new XmlTextReader(new StringReader(text)) { XmlResolver = null });
		layoutPart.Refresh();
		CachedResource layoutResource = new CachedResource(layoutName);
		layoutResource.Location = "";
		layoutResource.Info = layoutPart;
		package.AddPart(layoutResource);
		relation = rels.Metadata.kjj("", layoutName);
		relation.hww(true);
		relationIds.SetAttribute("", namespaceUri, relation.hwy());

		// Colors and style are reset to fixed catalog entries, whatever kind was requested.
		colors = colorCatalog.mgv((spr516)0);
		string colorsName = GetUniquePartName("", "");
		colorsPart = new ElementBridge(package);
		text = string.Format(colors.mgr, "", "", "");
		colorsPart.Load(new XmlTextReader(new StringReader(text)) { XmlResolver = null });
		colorsPart.Bind();
		rootNode.frame.FillSettings.Prefix = colors.mgq;
		rootNode.frame.FillSettings.Suffix = colors.mgp;
		CachedResource colorsResource = new CachedResource(colorsName);
		colorsResource.Location = "";
		colorsResource.Info = colorsPart;
		package.AddPart(colorsResource);
		relation = rels.Metadata.kjj("", colorsName);
		relation.hww(true);
		relationIds.SetAttribute("", namespaceUri, relation.hwy());

		style = styleCatalog.Find((PageKey)9);
		string styleName = GetUniquePartName("", "");
		stylePart = new PresetRegistry(package);
		text = string.Format(style.ddx, "", "", "");
		stylePart.Load(new XmlTextReader(new StringReader(text)) { XmlResolver = null });
		stylePart.LoadCache();
		rootNode.frame.FillSettings.Format = style.ddw;
		rootNode.frame.FillSettings.Pattern = style.ddv;
		CachedResource styleResource = new CachedResource(styleName);
		styleResource.Location = "";
		styleResource.Info = stylePart;
		package.AddPart(styleResource);
		relation = rels.Metadata.kjj("", styleName);
		relation.hww(true);
		relationIds.SetAttribute("", namespaceUri, relation.hwy());
		// Rebuilds the point and connection lists so they match the new layout part.
		SaveDataModel();
	}

	/// <summary>
	/// Clears the data model's children and repopulates them with a new point list and a new
	/// connection list. The point list holds the root point followed by each node's frame and its
	/// two slot points, in that order. Walking the layout part then adds presentation points,
	/// kind-1 and kind-2 connections and shapes. WriteConnections adds the kind-0 parent/child
	/// connections last.
	/// </summary>
	internal void SaveDataModel()
	{
		ElementCollection5 elements = dataModel.tma.mhd.saveTracker;
		elements.Clear();
		EffectGroup points = new EffectGroup();
		elements.Add(points);
		AnimationEffectList2 connections = new AnimationEffectList2();
		elements.Add(connections);
		rootNode.frame.FillSettings.Text = layout.mgx;
		rootNode.frame.FillSettings.Caption = layout.mgw;
		rootNode.frame.FillSettings.Prefix = colors.mgq;
		rootNode.frame.FillSettings.Suffix = colors.mgp;
		rootNode.frame.FillSettings.Format = style.ddw;
		rootNode.frame.FillSettings.Pattern = style.ddv;
		rootNode.frame.FillSettings.IsVisible = true;
		points.Add(rootNode.frame);
		// The order here (frame, then first slot, then second slot) is what GetTransitionName and
		// GetTransitionId rely on when they read positions i+1 and i+2 after a frame.
		foreach (ShapeGroup3 node in Nodes)
		{
			points.Add(node.frame);
			points.Add(node.firstSlot.ehd);
			points.Add(node.secondSlot.ehd);
			// Cleared because GetPresentationPoint adds the presentation points for each node
			// again during this pass.
			node.pendingItems.Clear();
		}
		// The first AnimationEffect7 in the layout part is the top of the layout walk.
		AnimationEffect7 shapeTree = (AnimationEffect7)layoutPart.cdq.imk.saveTracker.FindElement(typeof(AnimationEffect7), null);
		AnimationBehaviorElement rootPoint = rootNode.frame;
		AnimationBehaviorElement presentationPoint = GetPresentationPoint(rootPoint, null, shapeTree, points, connections, null);
		AnimationEffect5 connection = new AnimationEffect5(null);
		// Every connection id is a new uppercase GUID wrapped in fixed text, so ids differ on
		// every save.
		connection.qsf = "" + Guid.NewGuid().ToString().ToUpper() + "";
		connection.qsl = (FillMode2)1;
		connection.qsj = rootNode.frame.RawValue;
		connection.qsd = presentationPoint.RawValue;
		connection.qsh = layout.mgx;
		connections.Add(connection);
		ProcessLayoutNode(rootPoint, presentationPoint, shapeTree, shapeTree, points, connections, null, null);
		WriteConnections(rootNode, points, connections);
		// Swapped in only now, after the walk has finished using the previous effectList to reuse
		// existing presentation points.
		timingList = connections;
		effectList = points;
		if (!useFallbackDrawing)
		{
			BuildDrawing((AnimationBehaviorElement)rootNode.pendingItems[0]);
		}
	}

	private void BuildDrawing(AnimationBehaviorElement point)
	{
		EffectSequenceWriter writer = new EffectSequenceWriter();
		writer.elj(this, point, true);
	}

	/// <summary>
	/// For each layout node in the layout part, collects the node shapes labelled with its
	/// ThirdValue and colors them from the style part's entries for that label. Entries of
	/// color-list kind 1 set a solid fill, and kind 2 sets a single solid line. Without force, a
	/// shape is changed only when it has no fill or line of its own and its style color type is -1.
	/// </summary>
	private void ApplyColors(bool force)
	{
		ArrayList used = new ArrayList();
		EffectSerializerBase[] layoutNodes = layoutPart.cdq.imk.saveTracker.CollectElements(typeof(AnimationEffect7), null);
		for (int i = 0; i < layoutNodes.Length; i++)
		{
			AnimationEffect7 layoutNode = (AnimationEffect7)layoutNodes[i];
			// used is shared across all layout nodes, so a shape claimed by one label is never
			// returned for a later one.
			ArrayList shapes = FindShapesByLabel(layoutNode.ThirdValue, used);
			if (shapes.Count == 0)
			{
				continue;
			}
			ShapeFillElement fill = stylePart.__n5feceb66ffc86f38d952786c(layoutNode.ThirdValue);
			foreach (EffectSerializerBase entry in fill.saveTracker)
			{
				// IsSubclassOf is false for the type itself, so an entry whose type is exactly
				// ColorListEffect is skipped.
				if (!entry.GetType().IsSubclassOf(typeof(ColorListEffect)))
				{
					continue;
				}
				ColorListEffect colorList = (ColorListEffect)entry;
				ColorFormat color = null;
				// The shape's position in the shapes list becomes the color index, so the order
				// from FindShapesByLabel decides which shape gets which color.
				for (int index = 0; index < shapes.Count; index++)
				{
					ShapeDrawing shape = (ShapeDrawing)shapes[index];
					ColorListKind kind = colorList.Kind;
					if (kind == (ColorListKind)1)
					{
						if (force || (shape.Fill.FillType == FillFormatType.UnDefined && shape.ShapeStyle.FillColor.ColorTypePptx == (ColorType)(-1)))
						{
							color = GetColor(colorList, colorList.ColorState, index, shapes.Count);
							shape.Fill.FillType = FillFormatType.Solid;
							shape.Fill.SolidColor.abog(color);
						}
					}
					else if (kind == (ColorListKind)2)
					{
						if (force || (shape.Line.Style == Spire.Presentation.TextLineStyle.None && shape.ShapeStyle.LineColor.ColorTypePptx == (ColorType)(-1)))
						{
							color = GetColor(colorList, colorList.ColorState, index, shapes.Count);
							shape.Line.Style = Spire.Presentation.TextLineStyle.Single;
							shape.Line.FillFormat.FillType = FillFormatType.Solid;
							shape.Line.FillFormat.SolidFillColor.abog(color);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// State 0 blends linearly from the first to the second color across count, and state 1 blends
	/// out and back. State 2 cycles through the list: with 3 colors, index 4 takes color 1. Any
	/// other state returns null.
	/// </summary>
	private ColorFormat GetColor(ColorListEffect colorList, ColorListState method, int index, int count)
	{
		ColorFormat color = null;
		switch (method)
		{
		case (ColorListState)0:
			color = BlendColors((ColorFormat)colorList.ColorFormats[0], (ColorFormat)colorList.ColorFormats[1], index, count);
			break;
		case (ColorListState)1:
			color = BlendColorsMirrored((ColorFormat)colorList.ColorFormats[0], (ColorFormat)colorList.ColorFormats[1], index, count);
			break;
		case (ColorListState)2:
			color = (ColorFormat)colorList.ColorFormats[index % colorList.ColorFormats.Count];
			break;
		}
		return color;
	}

	/// <summary>
	/// Converts both colors to three components with abog and interpolates each linearly by
	/// i/(count-1), converting back with abok. For count 5 and index 2, the ratio is 0.5, which
	/// gives the midpoint. A count of 1 uses ratio 0, which is the first color.
	/// </summary>
	private ColorFormat BlendColors(ColorFormat first, ColorFormat last, int index, int count)
	{
		ColorFormat.ColorTransform start = first.abog(bjr, (ColorFormat.ColorTransform)null);
		ColorFormat.ColorTransform end = last.abog(bjr, (ColorFormat.ColorTransform)null);
		float startHue;
		float startSaturation;
		float startLightness;
		float endHue;
		float endSaturation;
		float endLightness;
		ColorFormat.abog(start.abor, start.abos, start.abot, out startHue, out startSaturation, out startLightness);
		ColorFormat.abog(end.abor, end.abos, end.abot, out endHue, out endSaturation, out endLightness);
		ArrayList blended = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			float ratio = count > 1 ? i / (count - 1f) : 0f;
			float inverse = 1f - ratio;
			float hue = inverse * startHue + ratio * endHue;
			float saturation = inverse * startSaturation + ratio * endSaturation;
			float lightness = inverse * startLightness + ratio * endLightness;
			blended.Add(ColorFormat.abok(hue, saturation, lightness));
		}
		ColorFormat.ColorTransform color = (ColorFormat.ColorTransform)blended[index];
		// The four transform components are scaled to 0..255, and aboq is passed as the alpha
		// argument; Color.FromArgb throws ArgumentException when a scaled value falls outside that
		// range.
		return new ColorFormat((Spire.Presentation.IActiveSlide)null, Color.FromArgb((int)(color.aboq * 255f), (int)(color.abor * 255f), (int)(color.abos * 255f), (int)(color.abot * 255f)));
	}

	/// <summary>
	/// Blends over ceil(count/2) steps and reads them forward and then backward. For count 5, the
	/// threshold is ceil(4/2)=2, so indexes 0 to 4 take steps 0,1,2,1,0. For count 4, they take
	/// 0,1,1,0. For count 1, index 0 takes step 0.
	/// </summary>
	private ColorFormat BlendColorsMirrored(ColorFormat first, ColorFormat last, int index, int count)
	{
		ColorFormat.ColorTransform start = first.abog(bjr, (ColorFormat.ColorTransform)null);
		ColorFormat.ColorTransform end = last.abog(bjr, (ColorFormat.ColorTransform)null);
		float startHue;
		float startSaturation;
		float startLightness;
		float endHue;
		float endSaturation;
		float endLightness;
		ColorFormat.abog(start.abor, start.abos, start.abot, out startHue, out startSaturation, out startLightness);
		ColorFormat.abog(end.abor, end.abos, end.abot, out endHue, out endSaturation, out endLightness);
		ArrayList blended = new ArrayList();
		bool mirrored = index >= (int)Math.Ceiling((count - 1) / 2f);
		double half = Math.Ceiling(count / 2f);
		for (int i = 0; i < half; i++)
		{
			float ratio = half > 1d ? (float)(i / (half - 1d)) : 0f;
			float inverse = 1f - ratio;
			float hue = inverse * startHue + ratio * endHue;
			float saturation = inverse * startSaturation + ratio * endSaturation;
			float lightness = inverse * startLightness + ratio * endLightness;
			blended.Add(ColorFormat.abok(hue, saturation, lightness));
		}
		ColorFormat.ColorTransform color;
		if (mirrored)
		{
			color = (ColorFormat.ColorTransform)blended[count - (index + 1)];
		}
		else
		{
			color = (ColorFormat.ColorTransform)blended[index];
		}
		return new ColorFormat((Spire.Presentation.IActiveSlide)null, Color.FromArgb((int)(color.aboq * 255f), (int)(color.abor * 255f), (int)(color.abos * 255f), (int)(color.abot * 255f)));
	}

	/// <summary>
	/// Searches every node's descendants in Nodes order. It keeps shapes whose label matches, whose
	/// ShapeType is not None, and that are not already in used. Each kept shape is added to both
	/// lists.
	/// </summary>
	private ArrayList FindShapesByLabel(string label, ArrayList used)
	{
		ArrayList result = new ArrayList();
		foreach (ShapeGroup3 node in Nodes)
		{
			NodeList2 shapes = node.Descendants();
			foreach (ShapeDrawing shape in shapes)
			{
				if (!(shape.Label == label))
				{
					continue;
				}
				if (shape.ShapeType == Spire.Presentation.ShapeType.None)
				{
					continue;
				}
				bool found = false;
				foreach (ShapeDrawing other in used)
				{
					if (other == shape)
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					result.Add(shape);
					used.Add(shape);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Hidden shapes draw nothing. Any click hyperlink is set on the renderer before drawing and
	/// cleared afterwards.
	/// </summary>
	internal override void Draw(ShapeRenderer3 renderer, SlideTransitionState state)
	{
		if (IsHidden)
		{
			return;
		}
		if (Click != null)
		{
			renderer.ggx(Click);
		}
		if (useFallbackDrawing)
		{
			fallbackDrawing.Draw(renderer, state);
		}
		else
		{
			// Called with force false on every draw, so colors a shape already defines are left
			// alone.
			ApplyColors(false);
			int count = Nodes.Count();
			// Nodes are drawn from last to first, so the first node in Nodes is drawn last. Each
			// Nodes access rebuilds the list.
			while (count > 0)
			{
				Nodes.imd(count - 1).DrawChildren(renderer, state);
				count--;
			}
		}
		if (Click != null)
		{
			renderer.ClearHoverHyperlink();
		}
	}

	/// <summary>
	/// Walks the children of a layout element and acts on each by its sourceName. A layout-node
	/// child gets its own presentation point and is walked recursively. A choice container is
	/// walked through its options. A selector walks each selected point. Format and entry lists
	/// attach to the presentation point and the node. A shape element and an attributes element are
	/// paired into a ShapeDrawing through CreateShape.
	/// </summary>
	private void ProcessLayoutNode(AnimationBehaviorElement point, AnimationBehaviorElement presentationPoint, EffectSerializerBase element, AnimationEffect7 layoutNode, EffectGroup points, AnimationEffectList2 connections, AnimationEffect7 parentNode, EffectSerializerBase pendingShape)
	{
		// Starts from the caller's unpaired shape element, so a shape element seen at an outer
		// level can pair with attributes found deeper.
		EffectSerializerBase shapeElement = pendingShape;
		for (int i = 0; i < element.saveTracker.Count(); i++)
		{
			EffectSerializerBase child = element.saveTracker.gkf(i);
			string name = child.sourceName;
			if (name == null)
			{
				continue;
			}
			if (name == "")
			{
				// layoutNode and presentationPoint are overwritten here, so later siblings at this
				// level use the new presentation point.
				layoutNode = (AnimationEffect7)child;
				presentationPoint = GetPresentationPoint(point, presentationPoint, layoutNode, points, connections, parentNode);
				ProcessLayoutNode(point, presentationPoint, child, layoutNode, points, connections, layoutNode, shapeElement);
			}
			else if (name == "")
			{
				bool matched = false;
				// Each spr7789 option whose test on the point's node passes is walked. A
				// RelationshipElement3 option is walked only if no option before it matched, so
				// the order of the options matters.
				foreach (EffectSerializerBase option in (ContainerElement)child)
				{
					if (option is spr7789)
					{
						if (((spr7789)option).rys(FindNode(point)))
						{
							matched = true;
							ProcessLayoutNode(point, presentationPoint, option, layoutNode, points, connections, layoutNode, shapeElement);
						}
					}
					else if (option is RelationshipElement3 && !matched)
					{
						ProcessLayoutNode(point, presentationPoint, option, layoutNode, points, connections, layoutNode, shapeElement);
					}
				}
			}
			else if (name == "")
			{
				ArrayList results = new ArrayList();
				// Each selected point is walked with the same child element, so the element's
				// content is repeated for every match.
				ArrayList selected = SelectPoints((RegisteredElement19)child, FindNode(point), results);
				foreach (AnimationBehaviorElement selectedPoint in selected)
				{
					ProcessLayoutNode(selectedPoint, presentationPoint, child, layoutNode, points, connections, layoutNode, shapeElement);
				}
			}
			else if (name == "")
			{
				presentationPoint.FormatSettings = (EffectList2)child;
			}
			else if (name == "")
			{
				ShapeGroup3 node = FindNode(point);
				foreach (AnimationEntry entry in (EntryList2)child)
				{
					node.entries.Add(entry);
				}
			}
			else if (name == "")
			{
				AddConnections((AnimationEffectSerializer2)child, presentationPoint, point, connections);
				// With no attributes waiting, the shape element is kept for a later attributes
				// element; otherwise the two are paired now and the waiting attributes are
				// cleared.
				if (pendingAttributes == null)
				{
					shapeElement = child;
				}
				else
				{
					CreateShape(point, pendingAttributes, layoutNode, (AnimationEffectSerializer2)child, presentationPoint, points, connections);
					pendingAttributes = null;
				}
			}
			else if (name == "")
			{
				pendingAttributes = (ShapeAttributesElement)child;
				if (shapeElement != null)
				{
					CreateShape(point, pendingAttributes, layoutNode, (AnimationEffectSerializer2)shapeElement, presentationPoint, points, connections);
				}
			}
		}
	}

	/// <summary>
	/// Adds one kind-1 connection from each point selected by the shape element's axis lists to
	/// presentationPoint. An element with no ShapeCodes adds nothing. Throws ProcessingException
	/// when a selected point's RawValue equals the literal checked below.
	/// </summary>
	private void AddConnections(AnimationEffectSerializer2 shapeElement, AnimationBehaviorElement presentationPoint, AnimationBehaviorElement point, AnimationEffectList2 connections)
	{
		if (shapeElement.ShapeCodes.Count == 0)
		{
			return;
		}
		ShapeGroup3 node = FindNode(point);
		ArrayList selected = SelectPoints(shapeElement.ShapeCodes, shapeElement.KeyCodes, shapeElement.ScaleValues, shapeElement.OffsetValues, shapeElement.IndexValues, node);
		foreach (AnimationBehaviorElement source in selected)
		{
			AnimationEffect5 connection = new AnimationEffect5(null);
			connection.qsf = "" + Guid.NewGuid().ToString().ToUpper() + "";
			connection.qsl = (FillMode2)1;
			connection.qsj = source.RawValue;
			if (connection.qsj == "")
			{
				throw new ProcessingException("");
			}
			connection.qsd = presentationPoint.RawValue;
			connection.qsh = layout.mgx;
			connections.Add(connection);
		}
	}

	/// <summary>
	/// Always creates a new presentation point with a new GUID id. If the previous effectList has a
	/// kind-4 point with the same Title and the same Name, that point's ChildNode and FillSettings
	/// are reused, so existing content survives a rebuild. The new point is added to its node's
	/// pendingItems and to points.
	/// </summary>
	private AnimationBehaviorElement GetPresentationPoint(AnimationBehaviorElement point, AnimationBehaviorElement previous, AnimationEffect7 layoutNode, EffectGroup points, AnimationEffectList2 connections, AnimationEffect7 parentNode)
	{
		AnimationBehaviorElement existing = null;
		foreach (AnimationBehaviorElement candidate in effectList)
		{
			if (candidate.Kind != (EffectKind7)4)
			{
				continue;
			}
			if (!(candidate.FillSettings.Title == layoutNode.SecondValue))
			{
				continue;
			}
			if (!(candidate.FillSettings.Name == point.RawValue))
			{
				continue;
			}
			existing = candidate;
			break;
		}
		AnimationBehaviorElement presentationPoint = new AnimationBehaviorElement(null);
		presentationPoint.RawValue = "" + Guid.NewGuid().ToString().ToUpper() + "";
		presentationPoint.Kind = (EffectKind7)4;
		presentationPoint.FillSettings.Title = layoutNode.SecondValue;
		if (existing == null)
		{
			presentationPoint.ChildNode = (ExtensionElement)dataModel.CreateElement("", "", "");
			presentationPoint.ChildNode.__nd4735e3a265e16eee03f5971();
		}
		else
		{
			presentationPoint.ChildNode = existing.ChildNode;
			presentationPoint.FillSettings = existing.FillSettings;
		}
		presentationPoint.FillSettings.Codec = layoutNode.ChildContainer;
		presentationPoint.FillSettings.Description = layoutNode.ThirdValue;
		ShapeGroup3 node = FindNode(point);
		node.pendingItems.Add(presentationPoint);
		presentationPoint.FillSettings.Name = point.RawValue;
		// For a nested layout node, links the new point with a kind-2 connection from the
		// presentation point of the nearest AnimationEffect7 ancestor. That source is the latest
		// kind-4 point in points whose Title matches the ancestor's SecondValue.
		if (parentNode != null)
		{
			AnimationEffect5 connection = new AnimationEffect5(null);
			connection.qsf = "" + Guid.NewGuid().ToString().ToUpper() + "";
			connection.qsl = (FillMode2)2;
			EffectSerializerBase ancestor = layoutNode.loadTracker.Owner;
			while (ancestor != null && !(ancestor is AnimationEffect7))
			{
				ancestor = ancestor.loadTracker.Owner;
			}
			if (ancestor == null)
			{
				throw new ProcessingException("");
			}
			for (int i = points.Count() - 1; i >= 0; i--)
			{
				if (points.__n5feceb66ffc86f38d952786c(i).Kind != (EffectKind7)4)
				{
					continue;
				}
				if (points.__n5feceb66ffc86f38d952786c(i).FillSettings.Title == ((AnimationEffect7)ancestor).SecondValue)
				{
					connection.qsj = points.__n5feceb66ffc86f38d952786c(i).RawValue;
					break;
				}
			}
			// The order is the number of connections that already share this source. For example,
			// two earlier connections from the same parent make this one order 2.
			int order = 0;
			foreach (AnimationEffect5 other in connections)
			{
				if (other.qsj == connection.qsj)
				{
					order++;
				}
			}
			connection.qsk = order;
			connection.qsd = presentationPoint.RawValue;
			connection.qsh = layout.mgx;
			connections.Add(connection);
		}
		points.Add(presentationPoint);
		return presentationPoint;
	}

	/// <summary>
	/// Builds a ShapeDrawing for a node. When the shape element's selection is not empty, the
	/// content comes from the source point of the first kind-1 connection into presentationPoint: a
	/// point of kind 2, or else kind 5. When the selection is empty, it comes from the presentation
	/// point itself. The shape goes to the node's first slot, its second slot or its children,
	/// depending on the point's kind.
	/// </summary>
	private void CreateShape(AnimationBehaviorElement point, ShapeAttributesElement attributes, AnimationEffect7 layoutNode, AnimationEffectSerializer2 shapeElement, AnimationBehaviorElement presentationPoint, EffectGroup points, AnimationEffectList2 connections)
	{
		ShapeGroup3 node = FindNode(point);
		node.Body(node.frame.ActiveSlideTracker);
		ArrayList selected = SelectPoints(shapeElement.ShapeCodes, shapeElement.KeyCodes, shapeElement.ScaleValues, shapeElement.OffsetValues, shapeElement.IndexValues, node);
		ExtensionElement element = null;
		ShapeStyleSettings settings = null;
		// Only whether the selection is empty matters here; its contents are not read.
		if (selected.Count != 0)
		{
			foreach (AnimationEffect5 connection in connections)
			{
				if (connection.qsl != (FillMode2)1)
				{
					continue;
				}
				if (!(connection.qsd == presentationPoint.RawValue))
				{
					continue;
				}
				AnimationBehaviorElement source = FindPointOfCategory(connection.qsj, (EffectCategory2)3, points);
				if (source == null)
				{
					source = FindPointOfCategory(connection.qsj, (EffectCategory2)9, points);
				}
				if (source != null)
				{
					element = source.ChildNode;
					settings = source.FillSettings;
				}
				// The search stops at the first matching connection even when no source point is
				// found, which leaves element and settings null.
				break;
			}
		}
		else
		{
			element = presentationPoint.ChildNode;
			settings = presentationPoint.FillSettings;
		}
		ShapeDrawing shape = new ShapeDrawing(element, settings, presentationPoint.ChildNode, presentationPoint.FillSettings, null, this, node);
		node.Body().jds = shape;
		shape.Label = layoutNode.ThirdValue;
		shape.Transform = attributes;
		shape.Rotation = attributes.Scale;
		AnimationEffectTables geometry = new AnimationEffectTables();
		geometry.LoadParameters((ElementNode)presentationPoint.ChildNode);
		// Geometry read from the presentation point's content overrides attributes.Geometry unless
		// it is None; a shape whose final type is None gets zero width and height.
		Spire.Presentation.ShapeType shapeType = geometry.GetShapeType();
		shape.Outline = point.Kind;
		shape.ShapeType = attributes.Geometry;
		shape.HasFill = attributes.IsUndefined;
		if (shapeType != Spire.Presentation.ShapeType.None)
		{
			shape.ShapeType = shapeType;
		}
		if (shape.ShapeType == Spire.Presentation.ShapeType.None)
		{
			shape.Width = 0f;
			shape.Height = 0f;
		}
		if (point.Kind == (EffectKind7)3)
		{
			node.firstSlot.ehe.Add(shape);
			return;
		}
		if (point.Kind == (EffectKind7)5)
		{
			node.secondSlot.ehe.Add(shape);
			return;
		}
		node.childNodes.Add(shape);
	}

	private bool IsProcessed(AnimationBehaviorElement point)
	{
		foreach (AnimationBehaviorElement processed in processedPoints)
		{
			if (point.RawValue == processed.RawValue)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Marks point as processed and, for each index, asks the connection list for a connection from
	/// point. Each connection found becomes a child node whose frame is the target point (kind 2,
	/// or else kind 0). Its slot points are the kind-3 and kind-5 points named by qsg and qsi, and
	/// its position is qsk. The child is then expanded recursively.
	/// </summary>
	private void BuildTree(ShapeGroup3 parent, AnimationBehaviorElement point, AnimationEffectList2 connections, int depth)
	{
		processedPoints.Add(point);
		for (int i = 0; i < connections.__n5feceb66ffc86f38d952786c(); i++)
		{
			AnimationEffect5 connection = connections.__n5feceb66ffc86f38d952786c(point.RawValue, i, -1, (FillMode2)0);
			if (connection == null)
			{
				continue;
			}
			AnimationBehaviorElement childPoint = FindPoint(connection.qsd, (EffectKind7)2, effectList);
			if (childPoint == null)
			{
				childPoint = FindPoint(connection.qsd, (EffectKind7)0, effectList);
			}
			ShapeGroup3 child = new TypedNode((TypedNode)parent, this);
			child.position = connection.qsk;
			child.frame = childPoint;
			child.firstSlot.ehd = FindPoint(connection.qsg, (EffectKind7)3, effectList);
			child.secondSlot.ehd = FindPoint(connection.qsi, (EffectKind7)5, effectList);
			// totalCount records the depth. The root's children get 1, and because depth is
			// incremented for the recursive call and then decremented, all siblings share the same
			// value.
			child.totalCount = depth;
			if (child.frame != null)
			{
				child.Body(child.frame.ActiveSlideTracker);
			}
			Nodes.Add(child);
			parent.Host().Add(child);
			BuildTree(child, childPoint, connections, ++depth);
			depth--;
		}
	}

	private AnimationBehaviorElement FindPoint(string id, EffectKind7 kind, EffectGroup points)
	{
		foreach (AnimationBehaviorElement point in points)
		{
			if (point.Kind != kind)
			{
				continue;
			}
			if (point.RawValue == id)
			{
				return point;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first point whose kind MatchesCategory accepts and whose RawValue equals id, or
	/// null.
	/// </summary>
	internal AnimationBehaviorElement FindPointOfCategory(string id, EffectCategory2 category, EffectGroup points)
	{
		foreach (AnimationBehaviorElement point in points)
		{
			if (!MatchesCategory(point.Kind, category))
			{
				continue;
			}
			if (point.RawValue == id)
			{
				return point;
			}
		}
		return null;
	}

	/// <summary>
	/// SaveDataModel runs first so the point lists match the tree before each shape and node
	/// visibility flag is updated for saving.
	/// </summary>
	internal override void PptxPrepareForSaving(PropertyBag properties)
	{
		SaveDataModel();
		foreach (ShapeGroup3 node in Nodes)
		{
			NodeList2 shapes = node.Descendants();
			foreach (ShapeDrawing shape in shapes)
			{
				shape.__n5feceb66ffc86f38d952786c();
			}
			if (node.Body().__n2c624232cdd221771294dfbb() == "")
			{
				node.frame.FillSettings.IsVisible = true;
			}
			else
			{
				node.frame.FillSettings.IsVisible = false;
			}
		}
		base.PptxPrepareForSaving(properties);
	}

	internal override void PresentationLoaded(IDictionary parts)
	{
		// Only applies when the fallback group exists. Every shape in it is cast to LayoutHolder,
		// so any other shape type throws InvalidCastException. Shapes whose font color type is -1
		// get black.
		if (useFallbackDrawing && fallbackDrawing != null)
		{
			for (int i = 0; i < fallbackDrawing.Shapes.Count; i++)
			{
				LayoutHolder shape = (LayoutHolder)fallbackDrawing.Shapes[i];
				if (shape.ShapeStyle.FontColor.ColorTypePptx == (ColorType)(-1))
				{
					shape.ShapeStyle.FontColor.Color = Color.Black;
				}
			}
		}
		SaveDataModel();
	}

	/// <summary>
	/// Walks the tree depth first and adds one kind-0 connection per parent/child pair: source is
	/// the parent frame, target the child frame, and qsk the child's index under its parent. A
	/// child's subtree is written before its next sibling.
	/// </summary>
	private void WriteConnections(ShapeGroup3 parent, EffectGroup points, AnimationEffectList2 connections)
	{
		for (int i = 0; i < parent.Host().Count(); i++)
		{
			ShapeGroup3 child = parent.Host().imd(i);
			AnimationEffect5 connection = new AnimationEffect5(null);
			connection.qsf = GetTransitionName(child.frame, points);
			connection.qsl = (FillMode2)0;
			connection.qsj = parent.frame.RawValue;
			connection.qsd = child.frame.RawValue;
			// The ids come from the two points that SaveDataModel placed right after the child's
			// frame in points.
			connection.qsg = GetTransitionId(child.frame, true, points);
			connection.qsi = GetTransitionId(child.frame, false, points);
			connection.qsk = i;
			connections.Add(connection);
			WriteConnections(child, points, connections);
		}
	}

	/// <summary>
	/// Returns the LocalName of the point just after the matching frame, or the literal when no
	/// point has that RawValue.
	/// </summary>
	private string GetTransitionName(AnimationBehaviorElement point, EffectGroup points)
	{
		for (int i = 0; i < points.Count(); i++)
		{
			if (points.__n5feceb66ffc86f38d952786c(i).RawValue == point.RawValue)
			{
				AnimationBehaviorElement next = points.__n5feceb66ffc86f38d952786c(i + 1);
				return next.LocalName;
			}
		}
		return "";
	}

	/// <summary>
	/// true reads the point at i+1 (the first slot) and false the point at i+2 (the second slot),
	/// following the order in which SaveDataModel adds them.
	/// </summary>
	private string GetTransitionId(AnimationBehaviorElement point, bool parentTransition, EffectGroup points)
	{
		for (int i = 0; i < points.Count(); i++)
		{
			if (points.__n5feceb66ffc86f38d952786c(i).RawValue == point.RawValue)
			{
				AnimationBehaviorElement transition;
				if (parentTransition)
				{
					transition = points.__n5feceb66ffc86f38d952786c(i + 1);
				}
				else
				{
					transition = points.__n5feceb66ffc86f38d952786c(i + 2);
				}
				return transition.RawValue;
			}
		}
		return "";
	}

	/// <summary>
	/// Walks the node tree from current along each axis in turn. A non-final axis moves current to
	/// its first matching node; the final axis collects matching points into the result. On each
	/// axis, matches are counted in index and taken when index is at least start and index % step
	/// is 0, until count is reached. For example, start 2 and step 2 give a 0-based start of 1,
	/// which takes the third and fifth matches. A step of 0 would make the modulo throw
	/// DivideByZeroException.
	/// </summary>
	internal ArrayList SelectPoints(ArrayList axes, ArrayList pointTypes, ArrayList counts, ArrayList starts, ArrayList steps, ShapeGroup3 current)
	{
		ArrayList result = new ArrayList();
		// When no point types are given, one -1 entry per axis is added to the caller's own list.
		if (pointTypes.Count == 0)
		{
			for (int i = 0; i < axes.Count; i++)
			{
				pointTypes.Add((EffectCategory2)(-1));
			}
		}
		bool more = true;
		for (int axisIndex = 0; axisIndex < axes.Count; axisIndex++)
		{
			// With several axes, an axis that found nothing leaves more false, so the next axis
			// returns what was collected so far. With a single axis, more is never checked.
			if (axes.Count > 1)
			{
				if (!more)
				{
					return result;
				}
				more = false;
			}
			ShapeCode axis = (ShapeCode)axes[axisIndex];
			EffectCategory2 pointType = (EffectCategory2)pointTypes[axisIndex];
			int start = 0;
			// starts are 1-based and converted to 0-based here; a count of 0 means no limit, and
			// step defaults to 1.
			if (starts.Count != 0)
			{
				start = (int)starts[axisIndex] - 1;
			}
			int count = 0;
			if (counts.Count != 0)
			{
				count = (int)counts[axisIndex];
			}
			int step = 1;
			if (steps.Count != 0)
			{
				step = (int)steps[axisIndex];
			}
			int index = 0;
			int taken = 0;
			bool lastAxis = axes.Count <= 1 || axisIndex >= axes.Count - 1;
			AnimationBehaviorElement point;
			ArrayList list;
			switch (axis)
			{
			// Axis 1 visits ancestors, starting at the parent and excluding current.
			case (ShapeCode)1:
			{
				ShapeGroup3 ancestor = current;
				while (ancestor.parent != null)
				{
					ancestor = ancestor.parent;
					point = ancestor.FindShape(pointType);
					if (point == null)
					{
						continue;
					}
					if (count > 0 && taken >= count)
					{
						break;
					}
					if (index >= start && index % step == 0)
					{
						taken++;
						if (!lastAxis)
						{
							current = ancestor;
							more = true;
							break;
						}
						result.Add(point);
					}
					index++;
				}
				break;
			}
			// Axis 2 tries current first, then its ancestors. The continue inside this switch
			// moves on to the next axis in the outer for loop and leaves current where it is.
			case (ShapeCode)2:
			{
				ShapeGroup3 ancestor = current;
				point = ancestor.FindShape(pointType);
				if (point != null)
				{
					if (index >= start && index % step == 0)
					{
						taken++;
						if (!lastAxis)
						{
							more = true;
							continue;
						}
						result.Add(point);
					}
					index++;
				}
				while (ancestor.parent != null)
				{
					ancestor = ancestor.parent;
					point = ancestor.FindShape(pointType);
					if (point == null)
					{
						continue;
					}
					if (count > 0 && taken >= count)
					{
						break;
					}
					if (index >= start && index % step == 0)
					{
						taken++;
						if (!lastAxis)
						{
							current = ancestor;
							more = true;
							break;
						}
						result.Add(point);
					}
					index++;
				}
				break;
			}
			// Axis 3 visits direct children; axes 4 and 5 visit the nodes CollectNodes gathers,
			// and axis 5 also tries current first.
			case (ShapeCode)3:
				foreach (ShapeGroup3 child in current.Host())
				{
					point = child.FindShape(pointType);
					if (point == null)
					{
						continue;
					}
					if (count > 0 && taken >= count)
					{
						break;
					}
					if (index >= start && index % step == 0)
					{
						taken++;
						if (!lastAxis)
						{
							current = child;
							more = true;
							break;
						}
						result.Add(point);
					}
					index++;
				}
				break;
			case (ShapeCode)4:
				list = new ArrayList();
				current.CollectNodes(list);
				foreach (ShapeGroup3 node in list)
				{
					point = node.FindShape(pointType);
					if (point == null)
					{
						continue;
					}
					if (count > 0 && taken >= count)
					{
						break;
					}
					if (index >= start && index % step == 0)
					{
						taken++;
						if (!lastAxis)
						{
							current = node;
							more = true;
							break;
						}
						result.Add(point);
					}
					index++;
				}
				break;
			case (ShapeCode)5:
				list = new ArrayList();
				current.CollectNodes(list);
				point = current.FindShape(pointType);
				if (point != null)
				{
					if (index >= start && index % step == 0)
					{
						taken++;
						if (!lastAxis)
						{
							more = true;
							continue;
						}
						result.Add(point);
					}
					index++;
				}
				foreach (ShapeGroup3 node in list)
				{
					point = node.FindShape(pointType);
					if (point == null)
					{
						continue;
					}
					if (count > 0 && taken >= count)
					{
						break;
					}
					if (index >= start && index % step == 0)
					{
						taken++;
						if (!lastAxis)
						{
							current = node;
							more = true;
							break;
						}
						result.Add(point);
					}
					index++;
				}
				break;
			// Axis 6 visits the nodes under each node from GetSiblings(1), and axis 9 does the
			// same for GetSiblings(-1); axis 10 visits the GetSiblings(-1) nodes themselves.
			case (ShapeCode)6:
				list = current.GetSiblings(1);
				foreach (ShapeGroup3 sibling in list)
				{
					ArrayList descendants = new ArrayList();
					sibling.CollectNodes(descendants);
					foreach (ShapeGroup3 node in descendants)
					{
						point = node.FindShape(pointType);
						if (point == null)
						{
							continue;
						}
						if (count > 0 && taken >= count)
						{
							break;
						}
						if (index >= start && index % step == 0)
						{
							taken++;
							if (!lastAxis)
							{
								current = node;
								more = true;
								break;
							}
							result.Add(point);
						}
						index++;
					}
				}
				break;
			// Axes 7, 8, 11 and 12 look at one node each: current, its parent, the root or current
			// again. Only axis 7 applies start, step and count, and axis 12 applies only the point
			// type.
			case (ShapeCode)7:
				point = current.FindShape(pointType);
				if (point == null)
				{
					break;
				}
				if (count > 0 && taken >= count)
				{
					break;
				}
				if (index >= start && index % step == 0)
				{
					taken++;
					if (!lastAxis)
					{
						more = true;
						break;
					}
					result.Add(point);
				}
				index++;
				break;
			case (ShapeCode)8:
				if (current.parent == null)
				{
					break;
				}
				point = current.parent.FindShape(pointType);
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
					current = current.parent;
					more = true;
				}
				break;
			case (ShapeCode)9:
				list = current.GetSiblings(-1);
				foreach (ShapeGroup3 sibling in list)
				{
					ArrayList descendants = new ArrayList();
					sibling.CollectNodes(descendants);
					foreach (ShapeGroup3 node in descendants)
					{
						point = node.FindShape(pointType);
						if (point == null)
						{
							continue;
						}
						if (count > 0 && taken >= count)
						{
							break;
						}
						if (index >= start && index % step == 0)
						{
							taken++;
							if (!lastAxis)
							{
								current = node;
								more = true;
								break;
							}
							result.Add(point);
						}
						index++;
					}
				}
				break;
			case (ShapeCode)10:
				list = current.GetSiblings(-1);
				foreach (ShapeGroup3 sibling in list)
				{
					point = sibling.FindShape(pointType);
					if (point == null)
					{
						continue;
					}
					if (count > 0 && taken >= count)
					{
						break;
					}
					if (index >= start && index % step == 0)
					{
						taken++;
						if (!lastAxis)
						{
							current = sibling;
							more = true;
							break;
						}
						result.Add(point);
					}
					index++;
				}
				break;
			case (ShapeCode)11:
				if (lastAxis)
				{
					result.Add(rootNode.frame);
				}
				else
				{
					current = rootNode;
					more = true;
				}
				break;
			case (ShapeCode)12:
				point = current.FindShape(pointType);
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
					more = true;
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Unpacks the element's five lists in the same order the main overload expects.
	/// </summary>
	private ArrayList SelectPoints(RegisteredElement19 element, ShapeGroup3 node, ArrayList results)
	{
		return SelectPoints(element.jtt, element.jtw, element.jtu, element.jtx, element.jty, node);
	}

	/// <summary>
	/// Maps categories 1, 2, 3, 7, 8 and 9 to kinds 0, 1, 2, 3, 4 and 5. Category 0 accepts every
	/// kind, and any other value, including -1, returns false.
	/// </summary>
	internal bool MatchesCategory(EffectKind7 kind, EffectCategory2 category)
	{
		switch (category)
		{
		case (EffectCategory2)0:
			return true;
		case (EffectCategory2)1:
			return kind == (EffectKind7)0;
		case (EffectCategory2)2:
			return kind == (EffectKind7)1;
		case (EffectCategory2)3:
			return kind == (EffectKind7)2;
		case (EffectCategory2)7:
			return kind == (EffectKind7)3;
		case (EffectCategory2)8:
			return kind == (EffectKind7)4;
		case (EffectCategory2)9:
			return kind == (EffectKind7)5;
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns the root when point is its frame; otherwise returns the first node in Nodes whose
	/// frame or either slot point is point, or null.
	/// </summary>
	internal ShapeGroup3 FindNode(AnimationBehaviorElement point)
	{
		if (rootNode.frame == point)
		{
			return rootNode;
		}
		foreach (ShapeGroup3 node in Nodes)
		{
			if (node.frame == point)
			{
				return node;
			}
			if (node.secondSlot.ehd == point)
			{
				return node;
			}
			if (node.firstSlot.ehd == point)
			{
				return node;
			}
		}
		return null;
	}

	/// <summary>
	/// Reloads the existing data, color and style parts from the current definitions and rebuilds
	/// nodes and point lists. Unlike ChangeLayout, it creates no new parts or relations. Throws
	/// ProcessingException when the catalog has no data template for the current layout.
	/// </summary>
	internal void ReloadLayout()
	{
		LabeledOwner template = dataCatalog.FindByTarget(layout.mgz);
		if (template == null)
		{
			throw new ProcessingException("");
		}
		dataModel.Load(new XmlTextReader(new StringReader(template.label)) { XmlResolver = null });
		dataModel.OnAttached();
		LoadNodes();
		string text = string.Format(colors.mgr, "", "", "");
		colorsPart.Load(new XmlTextReader(new StringReader(text)) { XmlResolver = null });
		colorsPart.Bind();
		rootNode.frame.FillSettings.Prefix = colors.mgq;
		rootNode.frame.FillSettings.Suffix = colors.mgp;
		text = string.Format(style.ddx, "", "", "");
		stylePart.Load(new XmlTextReader(new StringReader(text)) { XmlResolver = null });
		stylePart.LoadCache();
		rootNode.frame.FillSettings.Format = style.ddw;
		rootNode.frame.FillSettings.Pattern = style.ddv;
		SaveDataModel();
	}

	/// <summary>
	/// Every access walks the whole tree and returns a new collection in depth-first order, without
	/// the root. Methods that read it inside loops walk the tree each time.
	/// </summary>
	public TimeNodeCollection Nodes
	{
		get
		{
			TimeNodeCollection nodes = new ElementCollection3(null);
			nodes.owner = rootNode;
			nodes.items = new ArrayList();
			CollectNodes(rootNode, nodes);
			return nodes;
		}
	}

	private void CollectNodes(ShapeGroup3 parent, TimeNodeCollection nodes)
	{
		foreach (ShapeGroup3 child in parent.Host())
		{
			nodes.items.Add(child);
			CollectNodes(child, nodes);
		}
	}

	public CellKind LayoutKind
	{
		get
		{
			return layout.mha();
		}
	}

	/// <summary>
	/// The setter reloads the color part from the chosen catalog entry and updates the root point.
	/// Unlike LoadNodes, it does not fall back to entry 0 when the catalog has no entry for value.
	/// The point lists are rebuilt only by a later SaveDataModel.
	/// </summary>
	public spr516 ColorStyle
	{
		get
		{
			return colors.mgt();
		}
		set
		{
			colors = colorCatalog.mgv(value);
			string text = string.Format(colors.mgr, "", "", "");
			StringReader reader = new StringReader(text);
			colorsPart.Load(new XmlTextReader(reader) { XmlResolver = null });
			colorsPart.Bind();
			rootNode.frame.FillSettings.Prefix = colors.mgq;
			rootNode.frame.FillSettings.Suffix = colors.mgp;
		}
	}

	/// <summary>
	/// The setter reloads the style part from the chosen catalog entry and updates the root point's
	/// Format and Pattern. The point lists are rebuilt only by a later SaveDataModel.
	/// </summary>
	public PageKey QuickStyle
	{
		get
		{
			return style.ddz();
		}
		set
		{
			style = styleCatalog.Find(value);
			string text = string.Format(style.ddx, "", "", "");
			StringReader reader = new StringReader(text);
			stylePart.Load(new XmlTextReader(reader) { XmlResolver = null });
			stylePart.LoadCache();
			rootNode.frame.FillSettings.Format = style.ddw;
			rootNode.frame.FillSettings.Pattern = style.ddv;
		}
	}
}
