/*
 * Builds a locked slide group shape from a diagram's node tree, then places and colors the shapes
 * inside it. The constructor builds the document context, takes its first node as root, and lists
 * every node for name lookup. It then creates the group on the host slide and adds each node's
 * shape in box order, giving each a named style and layout colors. ResetLayout must run before
 * placement values mean anything: it sizes the root from the host and runs the layout passes.
 * AddBoxes turns layout metrics into slide coordinates, and PickColor with its two blend helpers
 * derives a color for each index from a color list in HSL space.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

class ShapeGroupBuilder
{
	private Spire.Presentation.GroupShape group;

	/// <summary>
	/// Pre-order list of every node, filled once in the constructor and searched by FindElement.
	/// </summary>
	private readonly List<ChartNode2> nodes;

	private ChartContext document;

	private DiagramContext host;

	/// <summary>
	/// Built on the first GetShapes call and reused afterwards.
	/// </summary>
	private ElementCollection shapeElements;

	/// <summary>
	/// Assigned only by ResetLayout, so GetSize returns the field's default until that has run.
	/// </summary>
	private AvailableSize size;

	private ChartNode2 root;

	public ChartContext GetDocument()
	{
		return this.document;
	}

	public DiagramContext GetHost()
	{
		return this.host;
	}

	public AvailableSize GetSize()
	{
		return this.size;
	}

	public Spire.Presentation.GroupShape GetGroup()
	{
		return this.group;
	}

	public ShapeGroupBuilder(DiagramContext host, TextStyleSerializer styles, ChartItem2 item)
	{
		int keyIndex = 2;
		this.host = host;
		this.document = (ChartContext)Element2.eid(this, styles, null);
		this.GetDocument().eid(null, item);
		// The root is the first entry of the document's node list, and the caller's item is added
		// to its geometry.
		this.root = this.document.alji()[0];
		this.root.Geometry().Add(item);
		this.nodes = new List<ChartNode2>();
		// Plain pre-order here; group nodes are not moved to the end as they are in BuildBoxes.
		CollectNodes(this.root, this.nodes, false);
		this.group = new Spire.Presentation.GroupShape(this.GetHost().Slide.Shapes);
		// Setting all five protections keeps the group from being ungrouped, resized, rotated,
		// moved or regrouped in the editor.
		Spire.Presentation.GroupShapeLocking locking = this.group.ShapeLocking;
		locking.UngroupingProtection = true;
		locking.ResizeProtection = true;
		locking.RotationProtection = true;
		locking.PositionProtection = true;
		locking.GroupingProtection = true;
		Spire.Presentation.ShapeCollection groupShapes = this.group.Shapes;
		List<BoxModel> boxes = this.BuildBoxes();
		int index = 0;
		foreach (BoxModel box in boxes)
		{
			// The parent is set before the shape is added so the shape already points at the
			// group's collection when it joins it.
			box.god().SetParent(groupShapes);
			groupShapes.AddShape((Spire.Presentation.Shape)box.god());
			NodeData element;
			// When the box's node has entries in egz, the first entry's data supplies the element;
			// ApplyStyleSheet picks the element the same way.
			if (box.goy().egz().Count > 0)
			{
				element = box.goy().egz()[0].efm();
			}
			else
			{
				element = box.goy().efm();
			}
			this.ApplyStyleSheet(box, this.GetHost().glq.pvr.awjn);
			this.ApplyLayoutColors(element, box, this.GetHost().glr.gby.aqhv, index, groupShapes.Count);
			// The index grows for every box, including those whose element has no agyr, so color
			// positions follow box order.
			index++;
			if (element.agyr == null)
			{
				continue;
			}
			ColorModeSettings settings = element.agyr;
			// Runs after ApplyLayoutColors, so a fill node found here replaces the layout color
			// with the element's own fill.
			ElementNode fill = settings.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", keyIndex), Spire.Presentation.Collections.TextLineFormatCollection.b("", keyIndex));
			if (fill != null)
			{
				Spire.Presentation.Drawing.ColorFormat colorFormat = new Spire.Presentation.Drawing.ColorFormat(host.Slide);
				colorFormat.bezw(fill, false);
				box.goe().ecy().SolidColor.bezw(colorFormat);
			}
		}
	}

	public void ApplyPlacement()
	{
		int index = 0;
		Spire.Presentation.ShapeCollection groupShapes = this.group.Shapes;
		// Only shapes whose metrics carry a shape are restyled, and only they advance the color
		// index.
		foreach (ChartNode2 node in groupShapes)
		{
			if (node.Metrics().god() != null)
			{
				this.ApplyStyleSheet(node.Metrics(), this.GetHost().glq.pvr.awjn);
				this.ApplyLayoutColors(node.Metrics(), this.GetHost().glr.gby.aqhv, index, groupShapes.Count);
				index++;
			}
		}
	}

	/// <summary>
	/// Linear search in pre-order with ordinal string equality; the first match wins and null means
	/// no node has that name.
	/// </summary>
	public ChartNode2 FindElement(string name)
	{
		foreach (ChartNode2 node in this.nodes)
		{
			if (node.efp() == name)
			{
				return node;
			}
		}
		return null;
	}

	private List<BoxModel> BuildBoxes()
	{
		List<BoxModel> boxes = new List<BoxModel>();
		// When aljj is kind 1, nodes are walked from last to first, so order values run backwards.
		// With shapes on A, B and C, forward gives 0, 1, 2 and reversed gives C=0, B=1, A=2.
		bool reversed = this.GetDocument().aljj() == (BinaryKind)1;
		List<ChartNode2> allNodes = new List<ChartNode2>();
		// Group nodes are collected after their siblings, which affects the order values below.
		CollectNodes(this.root, allNodes, true);
		int count = allNodes.Count;
		int order = 0;
		for (int i = reversed ? count - 1 : 0; reversed ? i >= 0 : i < count; i += reversed ? -1 : 1)
		{
			BoxModel box = allNodes[i].Metrics();
			// Nodes without a shape get no box and do not use up an order number, so the numbers
			// have no gaps.
			if (box.god() != null)
			{
				boxes.Add(box);
				box.gof(order);
				order++;
			}
		}
		boxes.Sort(new BoxModel.OrderComparer());
		return boxes;
	}

	/// <summary>
	/// Pre-order walk. With groupsLast set, each level is split into two passes so that qualifying
	/// group children follow all other siblings.
	/// </summary>
	private static void CollectNodes(ChartNode2 node, List<ChartNode2> result, bool groupsLast)
	{
		result.Add(node);
		if (!groupsLast)
		{
			foreach (ChartNode2 child in node.efw())
			{
				CollectNodes(child, result, groupsLast);
			}
			return;
		}
		foreach (ChartNode2 child in node.efw())
		{
			// Example: children [G1, X, G2, Y], where G1 and G2 are gow() with a GroupMarker
			// visitor, are visited as X, Y, G1, G2; each pass keeps the original relative order.
			if (!(child.Metrics().gow() && child.Visitor() is GroupMarker))
			{
				CollectNodes(child, result, groupsLast);
			}
		}
		foreach (ChartNode2 child in node.efw())
		{
			if (child.Metrics().gow() && child.Visitor() is GroupMarker)
			{
				CollectNodes(child, result, groupsLast);
			}
		}
	}

	public void ResetLayout()
	{
		// The available size is rebuilt from the host's current width and height on every call.
		this.size = new AvailableSize(this.GetHost().Width, this.GetHost().Height);
		this.root.ResetLayout();
		this.root.SetResult((ShapeProperty)61, this.GetSize().astt());
		this.root.SetResult((ShapeProperty)15, this.GetSize().astr());
		this.GetDocument().eif();
		this.GetDocument().aljp();
		// When the visitor's eij reports that the first pass needs redoing, the root is reset, its
		// pending state cleared and aljp run once more; there is no further retry.
		if (this.root.Visitor().eij(this.root, this.GetSize()))
		{
			this.root.Reset();
			this.root.ClearPending();
			this.GetDocument().aljp();
		}
		// Adjustments and arrangement come after the measuring passes so they work on final sizes.
		this.root.ApplyAdjustments();
		this.root.Arrange();
	}

	public void AddShapes(ElementCollection elements)
	{
		// Both overloads hand their collection straight to the root's efl.
		this.root.efl(elements);
	}

	public void AddShape(ConnectorCollection connectors)
	{
		this.root.efl(connectors);
	}

	public ElementCollection GetShapes()
	{
		// Filtered once; later changes to the host's item collection are not reflected in the
		// cached list.
		if (this.shapeElements == null)
		{
			ItemCollection3 items = this.host.gmr().sbq.bboo.edd;
			ElementCollection source = (ElementCollection)items.asmq(typeof(ElementCollection), null);
			this.shapeElements = new ElementCollection();
			foreach (NodeData element in source)
			{
				// Only elements whose agyp is kind 4 or kind 0 are kept.
				if (element.agyp == (FrameKind)4 || element.agyp == (FrameKind)0)
				{
					this.shapeElements.Add(element);
				}
			}
		}
		return this.shapeElements;
	}

	private List<BoxModel> CollectBoxes(ChartNode2 node)
	{
		List<BoxModel> boxes = new List<BoxModel>();
		this.AddBoxes(boxes, this.root);
		// Each box's order value is its position in the post-order list built by AddBoxes.
		for (int i = 0; i < boxes.Count; i++)
		{
			boxes[i].gof(i);
		}
		boxes.Sort(new BoxModel.OrderComparer());
		return boxes;
	}

	private void AddBoxes(List<BoxModel> boxes, ChartNode2 parent)
	{
		foreach (ChartNode2 node in parent.efw())
		{
			// Recursing before handling the node itself puts each node's descendants ahead of it
			// in the list. The node passed in first contributes only its descendants, not itself.
			this.AddBoxes(boxes, node);
			Spire.Presentation.ShapeNode shape = node.Metrics().god();
			if (shape == null)
			{
				continue;
			}
			boxes.Add(node.Metrics());
			// Each placed shape gets a fresh style object tied to its parent.
			shape.styleRef = new Spire.Presentation.ShapeStyle(shape.Parent);
			// Metrics offsets are relative to the host, so the host's X and Y are added to get
			// slide coordinates.
			PointF origin = new PointF(this.GetHost().X + (float)node.Metrics().gog(), this.GetHost().Y + (float)node.Metrics().goi());
			// Unrotated shapes take the metrics position and size directly and skip the rotation
			// work.
			if (node.Metrics().gov() == 0d)
			{
				shape.bpe.aibs(origin.X);
				shape.bpe.__n6b86b273ff34fce19d6b804e(origin.Y);
				shape.bpe.aibx((float)node.Metrics().gom());
				shape.bpe.aibw((float)node.Metrics().gon());
				continue;
			}
			shape.bpe.aibj((float)node.Metrics().gov());
			Matrix matrix = new Matrix();
			// The rotation pivots on the centre of the unrotated rectangle.
			matrix.RotateAt(shape.bpe.__n6b86b273ff34fce19d6b804e(), new PointF(origin.X + (float)node.Metrics().gom() / 2f, origin.Y + (float)node.Metrics().gon() / 2f));
			RectangleF bounds = new RectangleF(origin, new SizeF((float)node.Metrics().gom(), (float)node.Metrics().gon()));
			// The four corners are rotated and their extremes give the axis-aligned box that
			// encloses the turned shape. A 100x50 rectangle at (0,0) turned 90 degrees about
			// (50,25) yields corners spanning x 25..75 and y -25..75, so the bounds become (25,
			// -25, 50, 100).
			PointF[] corners = new PointF[4];
			corners[0] = new PointF(bounds.Left, bounds.Top);
			corners[1] = new PointF(bounds.Right, bounds.Top);
			corners[2] = new PointF(bounds.Right, bounds.Bottom);
			corners[3] = new PointF(bounds.Left, bounds.Bottom);
			matrix.TransformPoints(corners);
			float left;
			float right;
			float top;
			float bottom;
			left = right = corners[0].X;
			top = bottom = corners[0].Y;
			for (int k = 1; k < corners.Length; k++)
			{
				if (left > corners[k].X)
				{
					left = corners[k].X;
				}
				if (right < corners[k].X)
				{
					right = corners[k].X;
				}
				if (top > corners[k].Y)
				{
					top = corners[k].Y;
				}
				if (bottom < corners[k].Y)
				{
					bottom = corners[k].Y;
				}
			}
			bounds = new RectangleF(left, top, right - left, bottom - top);
			shape.bpe.aibs(bounds.X);
			shape.bpe.__n6b86b273ff34fce19d6b804e(bounds.Y);
			shape.bpe.aibx(bounds.Width);
			shape.bpe.aibw(bounds.Height);
			TextShape2 textShape = shape as TextShape2;
			// Only text shapes that have a text frame get an overlay; others are done once their
			// bounds are set.
			if (textShape == null || textShape.__ne7f6c011776e8db7cd330b54() == null)
			{
				continue;
			}
			// The overlay is an unrotated rectangle at the original origin and size. It is given
			// the source frame through atog and atof, and the source's paragraphs are then
			// cleared, so the text sits in the overlay and not in the rotated shape.
			TextShape2 overlay = new TextShape2(shape.Slide);
			overlay.bpe = new ShapeTransform();
			overlay.geometryData = new GeometryXmlWriter();
			overlay.ShapeType = Spire.Presentation.ShapeType.Rectangle;
			overlay.bpe.aibs(origin.X);
			overlay.bpe.__n6b86b273ff34fce19d6b804e(origin.Y);
			overlay.bpe.aibx((float)node.Metrics().gom());
			overlay.bpe.aibw((float)node.Metrics().gon());
			overlay.AppendTextFrame(string.Empty);
			(overlay.__ne7f6c011776e8db7cd330b54() as ActiveSlideWriter).atog(textShape.__ne7f6c011776e8db7cd330b54() as ActiveSlideWriter);
			(overlay.__ne7f6c011776e8db7cd330b54() as ActiveSlideWriter).atof(textShape.__ne7f6c011776e8db7cd330b54() as ActiveSlideWriter);
			textShape.__ne7f6c011776e8db7cd330b54().Paragraphs.Clear();
			// The overlay's box is flagged with got(true) and added right after the rotated
			// shape's box.
			BoxModel overlayBox = new BoxModel(node);
			overlayBox.got(true);
			overlayBox.gol(overlay);
			boxes.Add(overlayBox);
		}
	}

	private void ApplyStyleSheet(BoxModel box, StyleSheet styleSheet)
	{
		NodeData element;
		if (box.goy().egz().Count > 0)
		{
			element = box.goy().egz()[0].efm();
		}
		else
		{
			element = box.goy().efm();
		}
		// The style name always comes from the box's own node data, even when the element was
		// taken from the first egz entry.
		string styleName = box.goy().efm().agyx().asoc();
		box.god().styleRef = new Spire.Presentation.ShapeStyle(box.god().Parent);
		// With no style name, the element's agyz receives the shape style and the style sheet is
		// not searched.
		if (string.IsNullOrEmpty(styleName))
		{
			element.agyz(box.god().ShapeStyle);
			return;
		}
		// There is no break, so every entry with a matching name is applied, in sheet order.
		foreach (ElementBase2 item in styleSheet.edd)
		{
			ShapeElement4 style = item as ShapeElement4;
			if (style != null && style.Name == styleName)
			{
				style.ApplyStyle(box.god().styleRef);
			}
		}
	}

	private void ApplyLayoutColors(BoxModel box, ShapeLayout2 layout, int index, int count)
	{
		// With a null element, the line-fill check and the theme-color fallback in the main
		// overload are skipped.
		this.ApplyLayoutColors(null, box, layout, index, count);
	}

	private void ApplyLayoutColors(NodeData element, BoxModel box, ShapeLayout2 layout, int index, int count)
	{
		int keyIndex = 15;
		string styleName = box.goy().efm().agyx().asoc();
		box.goe().ecz();
		if (!string.IsNullOrEmpty(styleName))
		{
			// Only the first layout entry whose name matches is used; the break after the inner
			// loop ends the search.
			foreach (ElementBase2 item in layout.edd)
			{
				ShapeElement4 style = item as ShapeElement4;
				if (style == null || !(style.Name == styleName))
				{
					continue;
				}
				foreach (ColorListBase colors in style.edd)
				{
					ColorKind kind = colors.__n5feceb66ffc86f38d952786c();
					if (kind != (ColorKind)1 && kind != (ColorKind)2)
					{
						continue;
					}
					// A null result means the list had no colors for this mode, and the entry is
					// skipped.
					Spire.Presentation.Drawing.ColorFormat color = this.PickColor(box.goe().Parent, colors, colors.State(), index, count);
					if (color == null)
					{
						continue;
					}
					switch (colors.__n5feceb66ffc86f38d952786c())
					{
					case (ColorKind)1:
						// Kind 1 colors the shape fill and forces it to solid.
						box.goe().ecy().FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
						box.goe().ecy().SolidColor.bezw(color);
						break;
					case (ColorKind)2:
						// Kind 2 colors the outline. The line fill is made solid only when agyr
						// holds a matching child pair, but the color is set either way.
						box.goe().__n6b86b273ff34fce19d6b804e().Style = Spire.Presentation.TextLineStyle.Single;
						if (element != null && element.agyr != null && element.agyr.ChildNodes.Count != 0)
						{
							foreach (XmlNode node in element.agyr.ChildNodes)
							{
								if (node.Name == Spire.Presentation.Collections.TextLineFormatCollection.b("", keyIndex) && node.ChildNodes != null && node.ChildNodes[0].Name == Spire.Presentation.Collections.TextLineFormatCollection.b("", keyIndex))
								{
									box.goe().__n6b86b273ff34fce19d6b804e().FillFormat.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
								}
							}
						}
						box.goe().__n6b86b273ff34fce19d6b804e().FillFormat.SolidFillColor.bezw(color);
						break;
					case (ColorKind)3:
						break;
					case (ColorKind)4:
					{
						TextShape2 textShape = box.god() as TextShape2;
						if (textShape != null)
						{
							foreach (Spire.Presentation.TextParagraph paragraph in textShape.__ne7f6c011776e8db7cd330b54().Paragraphs)
							{
								foreach (Spire.Presentation.TextRange range in paragraph.TextRanges)
								{
									box.goe().ecy().FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
									range.Fill.SolidColor.bezw(color);
								}
							}
						}
						break;
					}
					}
				}
				break;
			}
		}
		// Fallback when the fill is still fully transparent white: a color key from the element's
		// nested fill node is resolved through the theme's color scheme, and an empty key leaves
		// the fill alone.
		if (element != null && element.agyr != null && box.goe().ecy().SolidColor.Color == Color.FromArgb(0, 255, 255, 255))
		{
			ElementNode fillNode = element.agyr.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", keyIndex), Spire.Presentation.Collections.TextLineFormatCollection.b("", keyIndex));
			if (fillNode != null)
			{
				ElementNode colorNode = fillNode.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", keyIndex), Spire.Presentation.Collections.TextLineFormatCollection.b("", keyIndex));
				if (colorNode != null)
				{
					string colorKey = colorNode.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", keyIndex));
					Spire.Presentation.Theme theme = this.GetHost().Parent.Theme;
					if (colorKey != "")
					{
						box.goe().ecy().SolidColor.bezw(theme.ColorScheme.beua(colorKey));
					}
				}
			}
		}
		// These flags run last, so they override any fill or line color set above; gow clears both
		// fill and line, gox only the fill.
		if (box.gow())
		{
			box.goe().ecy().FillType = Spire.Presentation.Drawing.FillFormatType.None;
			box.goe().__n6b86b273ff34fce19d6b804e().FillFormat.FillType = Spire.Presentation.Drawing.FillFormatType.None;
		}
		if (box.gox())
		{
			box.goe().ecy().FillType = Spire.Presentation.Drawing.FillFormatType.None;
		}
	}

	private Spire.Presentation.Drawing.ColorFormat PickColor(Spire.Presentation.ActiveSlide slide, ColorListBase colors, TrioKind mode, int index, int count)
	{
		Spire.Presentation.Drawing.ColorFormat colorFormat = null;
		// Modes 0 and 1 blend between the first two colors when there are at least two; otherwise
		// every mode cycles the list. With three colors, index 4 takes colors[1], and a single
		// color is used at every index. Any other mode returns null.
		switch (mode)
		{
		case (TrioKind)0:
			if (colors.Colors().Count > 1)
			{
				colorFormat = this.BlendLinear(slide, colors.Colors()[0], colors.Colors()[1], index, count);
			}
			else if (colors.Colors().Count > 0)
			{
				colorFormat = colors.Colors()[index % colors.Colors().Count];
			}
			break;
		case (TrioKind)1:
			if (colors.Colors().Count > 1)
			{
				colorFormat = this.BlendMirrored(slide, colors.Colors()[0], colors.Colors()[1], index, count);
			}
			else if (colors.Colors().Count > 0)
			{
				colorFormat = colors.Colors()[index % colors.Colors().Count];
			}
			break;
		case (TrioKind)2:
			if (colors.Colors().Count > 0)
			{
				colorFormat = colors.Colors()[index % colors.Colors().Count];
			}
			break;
		}
		return colorFormat;
	}

	private Spire.Presentation.Drawing.ColorFormat BlendLinear(Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat first, Spire.Presentation.Drawing.ColorFormat second, int index, int count)
	{
		// With no shapes to spread over, the first color is returned unchanged.
		if (count == 0)
		{
			return first;
		}
		Spire.Presentation.Drawing.ColorFormat.ColorAdjuster start = first.bezw(slide, null);
		Spire.Presentation.Drawing.ColorFormat.ColorAdjuster end = second.bezw(slide, null);
		float hue1 = 0f;
		float saturation1 = 0f;
		float lightness1 = 0f;
		float hue2 = 0f;
		float saturation2 = 0f;
		float lightness2 = 0f;
		Spire.Presentation.Drawing.ColorFormat.bezw(start.bfai, start.bfaj, start.bfak, out hue1, out saturation1, out lightness1);
		Spire.Presentation.Drawing.ColorFormat.bezw(end.bfai, end.bfaj, end.bfak, out hue2, out saturation2, out lightness2);
		// The ratio runs from 0 at index 0 to 1 at the last index. With count 5, index 2 gives
		// 0.5, halfway between the two colors; count 1 gives ratio 0, so the first color is used.
		// Hue is blended linearly and does not take the shorter way around the color wheel.
		float ratio = (count - 1 == 0) ? 0f : (float)index / (float)(count - 1);
		float inverse = 1f - ratio;
		float hue = inverse * hue1 + ratio * hue2;
		float saturation = inverse * saturation1 + ratio * saturation2;
		float lightness = inverse * lightness1 + ratio * lightness2;
		Spire.Presentation.Drawing.ColorFormat.ColorAdjuster blended = Spire.Presentation.Drawing.ColorFormat.bezv(hue, saturation, lightness);
		// Alpha is blended separately, and the components are treated as 0 to 1 fractions, scaled
		// to 0 to 255 and truncated.
		blended.bfah = inverse * start.bfah + ratio * end.bfah;
		return new Spire.Presentation.Drawing.ColorFormat((Spire.Presentation.IActiveSlide)null, Color.FromArgb((int)(blended.bfah * 255f), (int)(blended.bfai * 255f), (int)(blended.bfaj * 255f), (int)(blended.bfak * 255f)));
	}

	private Spire.Presentation.Drawing.ColorFormat BlendMirrored(Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat first, Spire.Presentation.Drawing.ColorFormat second, int index, int count)
	{
		Spire.Presentation.Drawing.ColorFormat.ColorAdjuster start = first.bezw(slide, null);
		Spire.Presentation.Drawing.ColorFormat.ColorAdjuster end = second.bezw(slide, null);
		float hue1 = 0f;
		float saturation1 = 0f;
		float lightness1 = 0f;
		float hue2 = 0f;
		float saturation2 = 0f;
		float lightness2 = 0f;
		Spire.Presentation.Drawing.ColorFormat.bezw(start.bfai, start.bfaj, start.bfak, out hue1, out saturation1, out lightness1);
		Spire.Presentation.Drawing.ColorFormat.bezw(end.bfai, end.bfaj, end.bfak, out hue2, out saturation2, out lightness2);
		List<Spire.Presentation.Drawing.ColorFormat.ColorAdjuster> steps = new List<Spire.Presentation.Drawing.ColorFormat.ColorAdjuster>();
		// Builds ceil(count/2) steps from the first color to the second, and mirrors later indices
		// back through them. With count 5 the steps sit at ratios 0, 0.5 and 1, and indices 0 to 4
		// take steps 0, 1, 2, 1, 0.
		bool secondHalf = index >= (int)Math.Ceiling((double)((count - 1) / 2f));
		for (int step = 0; step < Math.Ceiling((double)(count / 2f)); step++)
		{
			float ratio = 0f;
			float inverse = 1f - ratio;
			// With two or fewer shapes the ratio stays 0, so every step equals the first color.
			if (count > 2)
			{
				ratio = (float)(step / (Math.Ceiling((double)(count / 2f)) - 1d));
				inverse = 1f - ratio;
			}
			float hue = inverse * hue1 + ratio * hue2;
			float saturation = inverse * saturation1 + ratio * saturation2;
			float lightness = inverse * lightness1 + ratio * lightness2;
			steps.Add(Spire.Presentation.Drawing.ColorFormat.bezv(hue, saturation, lightness));
		}
		Spire.Presentation.Drawing.ColorFormat.ColorAdjuster chosen = secondHalf ? steps[count - (index + 1)] : steps[index];
		return new Spire.Presentation.Drawing.ColorFormat((Spire.Presentation.IActiveSlide)null, Color.FromArgb((int)(chosen.bfah * 255f), (int)(chosen.bfai * 255f), (int)(chosen.bfaj * 255f), (int)(chosen.bfak * 255f)));
	}
}
