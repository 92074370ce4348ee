/*
 * Lays out a tree of diagram nodes by giving their shapes positions and sizes. ArrangeShapes picks
 * an Arrange method from the source's algorithm kind, then each of those methods recurses through
 * ArrangeShapes into every child returned by CollectChildren, setting the child's Parent first.
 * Most Arrange methods first call a Parse method that puts a new settings object on
 * source.Settings and seeds its bounds through InitializeBounds, so parsing has to run before the
 * settings are read. Linear, cycle, snake, pyramid and composite layouts then apply the diagram
 * node's constraint elements through ApplyConstraint before placing children. FindShape maps each
 * source to its shape by model id and layout name, and linear, cycle and snake results are
 * rescaled into the source's box by FitToBounds.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Holds no fields, so all layout state lives in the DiagramContext, the shapes it returns and the
/// Settings object of each source.
/// </summary>
internal class ShapeTreeLayout
{
	/// <summary>
	/// Entry point and recursion step for one source: lays out its direct children with the
	/// algorithm named by source.Algorithm.Kind, and those Arrange methods call back here for each
	/// child, so the whole subtree is laid out depth-first.
	/// </summary>
	internal void ArrangeShapes(DiagramContext context, ITextSource source, bool recursive)
	{
		Shape shape = FindShape(context, source);
		if (shape != null)
		{
			TextShape2 textShape = (TextShape2)shape;
		}

		switch (source.Algorithm.Kind)
		{
			case LayoutStep.Composite:
				ArrangeComposite(context, source);
				break;
			case LayoutStep.Connector:
				ArrangeConnector(context, source);
				break;
			case LayoutStep.Cycle:
				ArrangeCycle(context, source);
				break;
			case LayoutStep.Linear:
				ArrangeLinear(context, source);
				break;
			case LayoutStep.Pyramid:
				ArrangePyramid(context, source);
				break;
			case LayoutStep.Snake:
				ArrangeSnake(context, source);
				break;
			case LayoutStep.Shape:
				ArrangeShape(context, source);
				break;
			case LayoutStep.Text:
				ArrangeText(context, source);
				break;
			default:
				// An algorithm kind with no case here raises AppException, so a new LayoutStep
				// value needs its own case before it can be laid out.
				throw new AppException(TextLineFormatCollection.b("", 0));
		}

		// This pass only writes trace output to the console; the child positions set by the
		// Arrange method above are not changed here.
		ArrayList children = CollectChildren(context, source, false, null);
		for (int index = 0; index < children.Count; index++)
		{
			Shape child = FindShape(context, (ITextSource)children[index]);
			Console.Write(TextLineFormatCollection.b("", 0) + index + TextLineFormatCollection.b("", 0));
			if (child is ShapeNode)
			{
				ShapeNode shapeNode = (ShapeNode)child;
				Console.Write(TextLineFormatCollection.b("", 0) + shapeNode.ShapeType + TextLineFormatCollection.b("", 0));
			}
		}
	}

	/// <summary>
	/// Stores a new TextLineFormatDefaults12 on the source before calling InitializeBounds, because
	/// InitializeBounds writes the bounds into whatever object source.Settings holds at that
	/// moment.
	/// </summary>
	private void ParseLinearParameters(DiagramContext context, ITextSource source)
	{
		ItemCollection2 parameters = source.Algorithm;
		source.Settings = new TextLineFormatDefaults12();
		InitializeBounds(context, source);
		TextLineFormatDefaults12 settings = (TextLineFormatDefaults12)source.Settings;
		// A property is used only when its Kind matches and its value is not null; a value that
		// matches none of the accepted constants leaves the setting at the default of the new
		// settings object.
		foreach (PropertyValue property in parameters)
		{
			string value = property.Value;
			if (property.Kind == PropertyKind.LinearDirection && value != null)
			{
				// Each chain copies only a recognised value into the setting, so an unknown string
				// never reaches the layout code that compares LinearDirection and the alignments.
				if (value == TextLineFormatCollection.b("", 5))
					settings.LinearDirection = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.LinearDirection = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.LinearDirection = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.LinearDirection = TextLineFormatCollection.b("", 5);
			}
			if (property.Kind == PropertyKind.NodeHorizontalAlign && value != null)
			{
				if (value == TextLineFormatCollection.b("", 5))
					settings.NodeHorizontalAlign = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.NodeHorizontalAlign = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.NodeHorizontalAlign = TextLineFormatCollection.b("", 5);
			}
			if (property.Kind == PropertyKind.NodeVerticalAlign && value != null)
			{
				if (value == TextLineFormatCollection.b("", 5))
					settings.NodeVerticalAlign = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.NodeVerticalAlign = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.NodeVerticalAlign = TextLineFormatCollection.b("", 5);
			}
			if (property.Kind == PropertyKind.HorizontalAlign && value != null)
			{
				if (value == TextLineFormatCollection.b("", 5))
					settings.HorizontalAlign = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.HorizontalAlign = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.HorizontalAlign = TextLineFormatCollection.b("", 5);
			}
			if (property.Kind == PropertyKind.VerticalAlign && value != null)
			{
				if (value == TextLineFormatCollection.b("", 5))
					settings.VerticalAlign = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.VerticalAlign = TextLineFormatCollection.b("", 5);
				else if (value == TextLineFormatCollection.b("", 5))
					settings.VerticalAlign = TextLineFormatCollection.b("", 5);
			}
		}
		// Marks the settings as filled in once all parameters have been read.
		settings.IsParsed = true;
	}

	/// <summary>
	/// Places children in a single line in three passes: stack them in unscaled units, stretch the
	/// stack to fill the source's box along the stacking axis, then recurse into each child.
	/// </summary>
	private void ArrangeLinear(DiagramContext context, ITextSource source)
	{
		ParseLinearParameters(context, source);
		NodeList constraints = new NodeList();
		// Constraints come from the diagram node of the point that shares the layout node's model
		// id; with no such node the empty NodeList means no constraint is applied.
		ITextSource point = context.FindPoint(source.LayoutNode.ModelId, NodeKind3.All, context.Points);
		SmartArtNode diagramNode = context.GetNode(point);
		if (diagramNode != null)
			constraints = diagramNode.nodeList;
		foreach (ShapeLayoutElement element in constraints)
			ApplyConstraint(element, source, context);

		ArrayList children = CollectChildren(context, source, false, null);
		TextLineFormatDefaults12 settings = (TextLineFormatDefaults12)source.Settings;
		// Running offsets of the stack in the children's own units; after the first pass they hold
		// the total length along the stacking axis, negative for the two directions that subtract.
		float width = 0f;
		float height = 0f;
		for (int index = 0; index < children.Count; index++)
		{
			Shape shape = FindShape(context, (ITextSource)children[index]);
			Console.Write(TextLineFormatCollection.b("", 9) + index + TextLineFormatCollection.b("", 9));
			float left = width;
			float top = height;
			string direction = settings.LinearDirection;
			// For the direction that adds, a shape's top is the offset before it is advanced; for
			// the directions that subtract, the offset is advanced first and then used, so shapes
			// stack away from zero toward negative coordinates. Example with heights 10 and 20
			// stacking by addition: tops 0 and 10, total 30.
			if (direction == TextLineFormatCollection.b("", 9))
			{
				Console.Write(TextLineFormatCollection.b("", 9));
				height += shape.Height;
			}
			else if (direction == TextLineFormatCollection.b("", 9))
			{
				Console.Write(TextLineFormatCollection.b("", 9));
				height -= shape.Height;
				top = height;
			}
			else if (direction == TextLineFormatCollection.b("", 9))
			{
				Console.Write(TextLineFormatCollection.b("", 9));
				width -= shape.Width;
				left = width;
			}
			else
			{
				Console.Write(TextLineFormatCollection.b("", 9));
				width += shape.Width;
			}
			shape.Left = left;
			shape.Top = top;
		}

		// Scales each shape along the stacking axis so the total equals the box size, then shifts
		// by the box origin. Example: box height 300 at top 40 and total 30 give scale 10, so a
		// shape at top 10 with height 20 becomes top 140 with height 200.
		for (int index = 0; index < children.Count; index++)
		{
			Console.Write(TextLineFormatCollection.b("", 9) + index + TextLineFormatCollection.b("", 9));
			Shape shape = FindShape(context, (ITextSource)children[index]);
			string direction = settings.LinearDirection;
			float scale;
			if (direction == TextLineFormatCollection.b("", 9) || direction == TextLineFormatCollection.b("", 9))
			{
				scale = source.Settings.Height / height;
				shape.Height = scale * shape.Height;
				shape.Top = scale * shape.Top + source.Settings.Top;
			}
			else
			{
				scale = source.Settings.Width / width;
				shape.Width = scale * shape.Width;
				shape.Left = scale * shape.Left + source.Settings.Left;
			}
		}

		// Recursion happens only after the positions above are final, so each child lays out its
		// own children inside its final box.
		for (int index = 0; index < children.Count; index++)
		{
			ITextSource child = (ITextSource)children[index];
			child.Parent = source;
			ArrangeShapes(context, child, false);
		}
		FitToBounds(context, source);
	}

	/// <summary>
	/// Reads the cycle parameters into a new ShapeStyle2; StartAngle and SpanAngle go through
	/// Convert.ToInt16, which throws FormatException on a non-numeric value and gives 0 for null.
	/// </summary>
	private void ParseCycleParameters(DiagramContext context, ITextSource source)
	{
		ItemCollection2 parameters = source.Algorithm;
		source.Settings = new ShapeStyle2();
		InitializeBounds(context, source);
		ShapeStyle2 settings = (ShapeStyle2)source.Settings;
		foreach (PropertyValue property in parameters)
		{
			if (property.Kind == PropertyKind.RotatePath)
				settings.RotatePath = property.Value;
			if (property.Kind == PropertyKind.StartAngle)
				settings.StartAngle = Convert.ToInt16(property.Value);
			if (property.Kind == PropertyKind.SpanAngle)
				settings.SpanAngle = Convert.ToInt16(property.Value);
			if (property.Kind == PropertyKind.StartElement)
				settings.StartElement = property.Value;
			if (property.Kind == PropertyKind.CenterShapeMapping)
				settings.CenterShapeMapping = property.Value;
			if (property.Kind == PropertyKind.VerticalAlign)
				settings.VerticalAlign = property.Value;
			if (property.Kind == PropertyKind.HorizontalAlign)
				settings.HorizontalAlign = property.Value;
		}
	}

	/// <summary>
	/// Places nodes on a circle with a connector shape between consecutive nodes; children
	/// alternate node, connector, node, so even indices are nodes and odd indices are connectors.
	/// </summary>
	private void ArrangeCycle(DiagramContext context, ITextSource source)
	{
		ParseCycleParameters(context, source);
		NodeList constraints = new NodeList();
		ITextSource point = context.FindPoint(source.LayoutNode.ModelId, NodeKind3.All, context.Points);
		SmartArtNode diagramNode = context.GetNode(point);
		if (diagramNode != null)
			constraints = diagramNode.nodeList;
		foreach (ShapeLayoutElement element in constraints)
			ApplyConstraint(element, source, context);

		ArrayList children = CollectChildren(context, source, false, null);
		ShapeStyle2 settings = (ShapeStyle2)source.Settings;
		// When the centre mapping has the matching value, the first node goes to the middle of the
		// circle and only the rest share the ring.
		bool hasCenterShape = settings.CenterShapeMapping == TextLineFormatCollection.b("", 11);
		// Counts nodes among the alternating children: 5 children give 3 nodes and 2 connectors.
		int nodeCount = (children.Count + 1) / 2;
		float stepAngle;
		// One node fewer lies on the ring when the centre is used, so the span is split among
		// nodeCount - 1 positions. Example: span 360 with 4 ring nodes gives a step of 90 degrees.
		if (hasCenterShape)
			stepAngle = (float)settings.SpanAngle / (float)(nodeCount - 1);
		else
			stepAngle = (float)settings.SpanAngle / (float)nodeCount;

		float nodeRadius = 50f;
		// stepAngle * PI / 360 is half the step in radians, and the chord between neighbouring
		// centres is 2 * radius * sin(half step), so this radius makes that chord 3 * nodeRadius:
		// circles of radius 50 end up with centres 150 apart and a gap of 50. Example: a step of
		// 90 gives 75 / sin(45°) ≈ 106.07.
		float radius = (float)(nodeRadius * 1.5 / Math.Sin(stepAngle * Math.PI / 360d));
		// The ring centre is set so that a circle at the ring's left or top extreme would touch
		// the settings' left or top edge.
		float centerX = settings.Left + radius + nodeRadius;
		float centerY = settings.Top + radius + nodeRadius;
		// Starting at -1 makes the first node take the centre branch below; ring positions then
		// count from 0.
		int nodeIndex = hasCenterShape ? -1 : 0;
		float previousRadius = 0f;
		PointF previousCenter = new PointF();
		PointF currentCenter = new PointF();
		ShapeNode connector = null;
		float left = 0f;
		float top = 0f;

		for (int index = 0; index < children.Count; index++)
		{
			Shape shape = FindShape(context, (ITextSource)children[index]);
			Console.Write(TextLineFormatCollection.b("", 11) + index + TextLineFormatCollection.b("", 11));
			if (shape is ShapeNode)
			{
				ShapeNode shapeNode = (ShapeNode)shape;
				Console.Write(TextLineFormatCollection.b("", 11) + shapeNode.ShapeType + TextLineFormatCollection.b("", 11));
			}
			shape.Width = nodeRadius * 2f;
			shape.Height = nodeRadius * 2f;

			// A connector cannot be placed until the next node's centre is known, so it is
			// remembered and positioned when the following node arrives.
			if (index % 2 != 0)
			{
				connector = (ShapeNode)shape;
				continue;
			}

			if (nodeIndex >= 0)
			{
				// Angles are in degrees from StartAngle; x uses the sine and y subtracts the
				// cosine, so 0 degrees is straight above the centre and increasing angles move
				// clockwise, e.g. 90 degrees is to the right.
				double angle = Math.PI * (nodeIndex * stepAngle + settings.StartAngle) / 180d;
				PointF offset = new PointF((float)(radius * Math.Sin(angle)), (float)(radius * Math.Cos(angle)));
				left = (float)(centerX + offset.X - nodeRadius);
				top = (float)(centerY - offset.Y - nodeRadius);
				currentCenter = new PointF((float)(left + nodeRadius), (float)(top + nodeRadius));

				// The connector remembered from the previous odd child is positioned between the
				// previous node's centre and this node's centre.
				if (connector != null)
				{
					float dx = currentCenter.X - previousCenter.X;
					float dy = currentCenter.Y - previousCenter.Y;
					float distance = (float)Math.Sqrt((double)(dx * dx + dy * dy));
					Console.Write(TextLineFormatCollection.b("", 11) + distance + TextLineFormatCollection.b("", 11));

					// With more than two nodes the arrow sits in the gap between the two circles'
					// edges. Example: centres 150 apart with radii 50 give a gap of 50 whose
					// midpoint is 75 from the previous centre, and an arrow 37.5 wide and 40 high
					// rotated to the line's angle.
					if (nodeCount > 2)
					{
						float length = distance - nodeRadius - previousRadius;
						float middle = previousRadius + length / 2f;
						connector.Width = length * 3f / 4f;
						connector.Height = 40f;
						connector.Left = -connector.Width / 2f + previousCenter.X + dx * middle / distance;
						connector.Top = -connector.Height / 2f + previousCenter.Y + dy * middle / distance;
						if (connector.ShapeType == ShapeType.None)
							connector.ShapeType = ShapeType.RightArrow;
						connector.Rotation = (float)(180d * Math.Atan2((double)dy, (double)dx) / Math.PI);
					}
					else
					{
						// With two nodes or fewer the connector follows an outer tangent line of
						// the two circles instead of the line through the centres.
						PointF start;
						PointF end;
						// Equal radii: offsetting both centres by the same perpendicular of length
						// nodeRadius gives the two tangent points on one side.
						if (previousRadius == nodeRadius)
						{
							PointF normal = new PointF(-dy * nodeRadius / distance, dx * nodeRadius / distance);
							start = new PointF(previousCenter.X - normal.X, previousCenter.Y - normal.Y);
							end = new PointF(currentCenter.X - normal.X, currentCenter.Y - normal.Y);
						}
						else
						{
							// Unequal radii: the circles are first ordered so smallCenter belongs
							// to the smaller radius, whichever node that is.
							double smallRadius = previousRadius;
							double largeRadius = nodeRadius;
							PointF smallCenter = new PointF(previousCenter.X, previousCenter.Y);
							PointF largeCenter = new PointF(currentCenter.X, currentCenter.Y);
							if (previousRadius > nodeRadius)
							{
								smallRadius = nodeRadius;
								largeRadius = previousRadius;
								smallCenter = new PointF(currentCenter.X, currentCenter.Y);
								largeCenter = new PointF(previousCenter.X, previousCenter.Y);
							}
							// Works on a circle of radius difference around the larger centre:
							// foot lies on the centre line at distance projection from the larger
							// centre, and offsetLength is how far the touch point of a tangent
							// from the smaller centre lies off that line.
							double difference = largeRadius - smallRadius;
							double projection = difference * difference / distance;
							double along = distance - projection;
							double offsetLength = Math.Sqrt(difference * difference - projection * projection);
							PointF foot = new PointF(
								(float)(smallCenter.X + (largeCenter.X - smallCenter.X) * along / distance),
								(float)(smallCenter.Y + (largeCenter.Y - smallCenter.Y) * along / distance));
							// tangent is the vector of length difference from the larger centre to
							// that touch point, so tangent / difference is the unit normal shared
							// by the outer tangent line of both real circles.
							PointF tangent = new PointF(
								(float)(foot.X - largeCenter.X - (foot.Y - largeCenter.Y) * offsetLength / projection),
								(float)(foot.Y - largeCenter.Y + (foot.X - largeCenter.X) * offsetLength / projection));
							// Moving out along that normal by each circle's own radius gives the
							// two ends of the tangent segment.
							start = new PointF((float)(smallCenter.X + tangent.X * smallRadius / difference), (float)(smallCenter.Y + tangent.Y * smallRadius / difference));
							end = new PointF((float)(largeCenter.X + tangent.X * largeRadius / difference), (float)(largeCenter.Y + tangent.Y * largeRadius / difference));
						}

						if (connector.ShapeType == ShapeType.None)
							connector.ShapeType = ShapeType.RightArrow;
						dx = end.X - start.X;
						dy = end.Y - start.Y;
						distance = (float)Math.Sqrt((double)(dx * dx + dy * dy));
						// The arrow covers two fifths of the tangent segment, is centred on its
						// midpoint and is rotated to its angle.
						connector.Width = distance * 2f / 5f;
						connector.Height = 40f;
						connector.Left = start.X - connector.Width / 2f + dx / 2f;
						connector.Top = start.Y - connector.Height / 2f + dy / 2f;
						connector.Rotation = (float)(180d * Math.Atan2((double)dy, (double)dx) / Math.PI);
						connector.Line.Width = 2d;
					}
				}
				// Recorded after the connector is placed so the next connector measures from this
				// node.
				previousCenter = new PointF(currentCenter.X, currentCenter.Y);
				previousRadius = nodeRadius;
			}
			else
			{
				// The centre node is placed on the ring centre and does not update previousCenter
				// or previousRadius.
				left = (float)(centerX - nodeRadius);
				top = (float)(centerY - nodeRadius);
			}
			shape.Left = left;
			shape.Top = top;
			// Only node children reach this line, because connectors take the continue above, so
			// nodeIndex counts nodes and not children.
			nodeIndex++;
		}

		// Fitting runs before the recursion, so each child lays out its own children inside its
		// fitted box.
		FitToBounds(context, source);
		for (int index = 0; index < children.Count; index++)
		{
			ITextSource child = (ITextSource)children[index];
			child.Parent = source;
			ArrangeShapes(context, child, false);
		}
	}

	/// <summary>
	/// GrowDirection is stored in FourthLine and ContinueDirection in ThirdLine; ArrangeSnake reads
	/// those two names, so the mapping must stay in step with it.
	/// </summary>
	private void ParseSnakeParameters(DiagramContext context, ITextSource source)
	{
		source.Settings = new TextLineFormatDefaults6();
		InitializeBounds(context, source);
		TextLineFormatDefaults6 settings = (TextLineFormatDefaults6)source.Settings;
		ItemCollection2 parameters = source.Algorithm;
		foreach (PropertyValue property in parameters)
		{
			if (property.Kind == PropertyKind.Breakpoint)
				settings.Breakpoint = property.Value;
			// The fixed breakpoint count goes through Convert.ToInt32, which throws
			// FormatException on a non-numeric value.
			if (property.Kind == PropertyKind.BreakpointFixedValue)
				settings.LineCount = Convert.ToInt32(property.Value);
			if (property.Kind == PropertyKind.Offset)
				settings.Offset = property.Value;
			if (property.Kind == PropertyKind.ContinueDirection)
				settings.ThirdLine = property.Value;
			if (property.Kind == PropertyKind.GrowDirection)
				settings.FourthLine = property.Value;
			if (property.Kind == PropertyKind.FlowDirection)
				settings.FlowDirection = property.Value;
			if (property.Kind == PropertyKind.NodeHorizontalAlign)
				settings.NodeHorizontalAlign = property.Value;
			if (property.Kind == PropertyKind.NodeVerticalAlign)
				settings.NodeVerticalAlign = property.Value;
		}
	}

	/// <summary>
	/// Lays nodes out in lines that wrap into further lines, with connectors between neighbours and
	/// across each wrap; children alternate node and connector as in the cycle layout.
	/// </summary>
	private void ArrangeSnake(DiagramContext context, ITextSource source)
	{
		ParseSnakeParameters(context, source);
		NodeList constraints = new NodeList();
		ITextSource point = context.FindPoint(source.LayoutNode.ModelId, NodeKind3.All, context.Points);
		SmartArtNode diagramNode = context.GetNode(point);
		if (diagramNode != null)
			constraints = diagramNode.nodeList;
		foreach (ShapeLayoutElement element in constraints)
			ApplyConstraint(element, source, context);

		ArrayList children = CollectChildren(context, source, false, null);
		TextLineFormatDefaults6 settings = (TextLineFormatDefaults6)source.Settings;
		int rows = 0;
		int columns = 0;
		// Nodes are the even-indexed children: 5 children give 1 + 2 = 3 nodes.
		int nodeCount = 1 + children.Count / 2;

		string breakpoint = settings.Breakpoint;
		// One breakpoint value is rejected with AppException before any grid is chosen.
		if (breakpoint == TextLineFormatCollection.b("", 6))
			throw new AppException(TextLineFormatCollection.b("", 6));
		// Grows a near-square grid, adding a column when columns <= rows and otherwise a row,
		// until columns * rows exceeds nodeCount. Trace for 3 nodes: 1x0, 1x1, 2x1, 2x2, stop at 4
		// > 3. For 4 nodes it goes one step further to 3 columns by 2 rows, because 4 is not
		// greater than 4.
		if (breakpoint == TextLineFormatCollection.b("", 6))
		{
			do
			{
				if (columns <= rows)
					columns++;
				else
					rows++;
			}
			while (columns * rows <= nodeCount);
		}
		else if (nodeCount <= 1)
		{
			// A single node needs one cell, and stopping here also avoids reading children[1] when
			// there is only one child.
			rows = 1;
			columns = 1;
		}
		else
		{
			// Chooses the grid by trial: for each line length from nodeCount downward, count how
			// many lines it takes, measure the result as columns and as rows, and keep the shape
			// with the largest scale that fits the box.
			SizeF bounds = new SizeF(settings.Width, settings.Height);
			Shape sample = FindShape(context, (ITextSource)children[0]);
			SizeF nodeSize = new SizeF(sample.Width, sample.Height);
			// nodeCount above 1 means at least two children, so children[1], the first connector,
			// exists; its width serves as the gap along both axes.
			sample = FindShape(context, (ITextSource)children[1]);
			SizeF gapSize = new SizeF(sample.Width, sample.Height);
			int lineLength = nodeCount;
			float bestScale = 0f;
			int lines;
			do
			{
				lines = 1;
				int position = 0;
				int remaining = nodeCount;
				// Unscaled size of one line of lineLength nodes, either stacked vertically as a
				// column or side by side as a row; each extra line below adds one node and one gap
				// across.
				SizeF columnSize = new SizeF(nodeSize.Width, lineLength * nodeSize.Height + (lineLength - 1) * gapSize.Width);
				SizeF rowSize = new SizeF(lineLength * nodeSize.Width + (lineLength - 1) * gapSize.Width, nodeSize.Height);
				while (remaining > 0)
				{
					position++;
					if (position > lineLength)
					{
						lines++;
						position = 1;
						columnSize.Width = columnSize.Width + gapSize.Width + nodeSize.Width;
						rowSize.Height = rowSize.Height + gapSize.Width + nodeSize.Height;
					}
					remaining--;
				}
				// GetFitScale gives the uniform scale at which that size just fits the box; only a
				// strictly larger scale replaces the best grid so far.
				float scale = GetFitScale(bounds, columnSize);
				if (scale > bestScale)
				{
					bestScale = scale;
					columns = lines;
					rows = lineLength;
				}
				scale = GetFitScale(bounds, rowSize);
				if (scale > bestScale)
				{
					bestScale = scale;
					columns = lineLength;
					rows = lines;
				}
				// The trial ends once the number of lines reaches the next shorter line length.
				// Example: for 4 nodes, lengths 4 and 3 are tried, with 1 and 2 lines.
				lineLength--;
			}
			while (lines < lineLength);
		}

		bool forward;
		bool downward;
		float startX;
		float startY;
		// The grow direction picks the starting corner of the box and the horizontal and vertical
		// directions of travel; the default starts at top-left moving right and down.
		string corner = settings.FourthLine;
		if (corner == TextLineFormatCollection.b("", 6))
		{
			forward = false;
			downward = true;
			startX = settings.Left + settings.Width;
			startY = settings.Top;
		}
		else if (corner == TextLineFormatCollection.b("", 6))
		{
			forward = true;
			downward = false;
			startX = settings.Left;
			startY = settings.Top + settings.Height;
		}
		else if (corner == TextLineFormatCollection.b("", 6))
		{
			forward = false;
			downward = false;
			startX = settings.Left + settings.Width;
			startY = settings.Top + settings.Height;
		}
		else
		{
			forward = true;
			downward = true;
			startX = settings.Left;
			startY = settings.Top;
		}

		ShapeNode connector = null;
		int rowCount = 0;
		int columnCount = 0;
		float currentX = startX;
		float currentY = startY;
		RectangleF current = new RectangleF();
		RectangleF previous = new RectangleF();
		// Set when a line has just wrapped, so the next connector is shaped to cross from one line
		// to the next instead of joining neighbours within a line.
		bool wrapped = false;

		for (int index = 0; index < children.Count; index++)
		{
			Console.Write(TextLineFormatCollection.b("", 6) + index + TextLineFormatCollection.b("", 6));
			Shape shape = FindShape(context, (ITextSource)children[index]);
			if (shape is ShapeNode)
			{
				ShapeNode shapeNode = (ShapeNode)shape;
				Console.Write(TextLineFormatCollection.b("", 6) + shapeNode.ShapeType + TextLineFormatCollection.b("", 6));
			}

			// A connector is only remembered here; it is placed once the next node's rectangle is
			// known.
			if (index % 2 != 0)
			{
				connector = (ShapeNode)shape;
				continue;
			}

			// With the matching flow value nodes run down a column and wrap sideways; otherwise
			// they run across a row and wrap vertically.
			if (settings.FlowDirection == TextLineFormatCollection.b("", 6))
			{
				// Within a line, every node after the first is preceded by a gap of one tenth of
				// its own height or width.
				if (rowCount > 0)
					currentY += (downward ? 1 : -1) * shape.Height * 0.1f;
				Console.Write(TextLineFormatCollection.b("", 6) + rowCount);
				shape.Left = currentX;
				if (downward)
				{
					shape.Top = currentY;
					currentY += shape.Height;
				}
				else
				{
					currentY -= shape.Height;
					shape.Top = currentY;
				}
				rowCount++;
			}
			else
			{
				if (columnCount > 0)
					currentX += (forward ? 1 : -1) * shape.Width * 0.1f;
				Console.Write(TextLineFormatCollection.b("", 6) + columnCount);
				shape.Top = currentY;
				if (forward)
				{
					shape.Left = currentX;
					currentX += shape.Width;
				}
				else
				{
					currentX -= shape.Width;
					shape.Left = currentX;
				}
				columnCount++;
			}

			// previous and current keep the rectangles of the last two nodes placed, which are the
			// two ends of the remembered connector.
			previous = current;
			current = new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height);
			if (connector != null)
			{
				float dx = current.X - previous.X;
				float dy = current.Y - previous.Y;
				if (wrapped)
				{
					wrapped = false;
					// The connector across a wrap fills the space between the two lines on the
					// wrap axis; on the other axis it is either a band through the middle half of
					// the previous node, for the matching continue value, or stretched to cover
					// the offset between the two nodes.
					if (settings.FlowDirection == TextLineFormatCollection.b("", 6))
					{
						if (dx > 0f)
						{
							connector.Left = previous.X + previous.Width;
							connector.Width = current.X - connector.Left;
						}
						else
						{
							connector.Left = current.X + current.Width;
							connector.Width = previous.X - connector.Left;
						}
						if (settings.ThirdLine == TextLineFormatCollection.b("", 6))
						{
							connector.Height = previous.Height * 0.5f;
							connector.Top = previous.Y + previous.Height * 0.25f;
						}
						else if (dy > 0f)
						{
							connector.Top = previous.Y + previous.Height * 0.25f;
							connector.Height = dy + previous.Height * 0.5f;
						}
						else
						{
							connector.Top = current.Y + current.Height * 0.25f;
							connector.Height = -dy + current.Height * 0.5f;
						}
					}
					else
					{
						if (dy > 0f)
						{
							connector.Top = previous.Y + previous.Height;
							connector.Height = current.Y - connector.Top;
						}
						else
						{
							connector.Top = current.Y + current.Height;
							connector.Height = previous.Y - connector.Top;
						}
						if (settings.ThirdLine == TextLineFormatCollection.b("", 6))
						{
							connector.Width = previous.Width * 0.5f;
							connector.Left = previous.X + previous.Width * 0.25f;
						}
						else if (dx > 0f)
						{
							connector.Left = previous.X + previous.Width * 0.25f;
							connector.Width = dx + previous.Width * 0.5f;
						}
						else
						{
							connector.Left = current.X + current.Width * 0.25f;
							connector.Width = -dx + current.Width * 0.5f;
						}
					}
				}
				else
				{
					// Between neighbours in one line, the connector fills the gap between their
					// facing edges and is half as thick as the previous node, inset by a quarter
					// of its size.
					if (dx != 0f)
					{
						connector.Height = previous.Height * 0.5f;
						connector.Top = previous.Y + previous.Height * 0.25f;
						if (dx > 0f)
						{
							connector.Left = previous.X + previous.Width;
							connector.Width = current.X - connector.Left;
						}
						else
						{
							connector.Left = current.X + current.Width;
							connector.Width = previous.X - connector.Left;
						}
					}
					if (dy != 0f)
					{
						connector.Width = previous.Width * 0.5f;
						connector.Left = previous.X + previous.Width * 0.25f;
						if (dy > 0f)
						{
							connector.Top = previous.Y + previous.Height;
							connector.Height = current.Y - connector.Top;
						}
						else
						{
							connector.Top = current.Y + current.Height;
							connector.Height = previous.Y - connector.Top;
						}
					}
				}
			}

			// rowCount only advances in column flow, so this wrap moves to the next column: past
			// the shape's width and a fixed gap of 48, and then either reverses vertical travel
			// for the matching continue value or returns to the starting row.
			if (rowCount >= rows)
			{
				rowCount = 0;
				wrapped = true;
				if (forward)
					currentX += shape.Width;
				currentX += (forward ? 1 : -1) * 48;
				if (settings.ThirdLine == TextLineFormatCollection.b("", 6))
					downward = !downward;
				else
					currentY = startY;
				if (!forward)
					currentX -= shape.Width;
			}
			// The same wrap for row flow, where columnCount advances: the next row starts below or
			// above by the shape's height plus 48, and travel either reverses horizontally or
			// restarts at the starting column.
			if (columnCount >= columns)
			{
				columnCount = 0;
				wrapped = true;
				if (downward)
					currentY += shape.Height;
				currentY += (downward ? 1 : -1) * 48;
				if (settings.ThirdLine == TextLineFormatCollection.b("", 6))
					forward = !forward;
				else
					currentX = startX;
				if (!downward)
					currentY -= shape.Height;
			}
		}

		// Fitting runs before the recursion so children lay out inside their fitted boxes.
		FitToBounds(context, source);
		for (int index = 0; index < children.Count; index++)
		{
			ITextSource child = (ITextSource)children[index];
			child.Parent = source;
			ArrangeShapes(context, child, false);
		}
		// Writes the final position of each child to the console for tracing; nothing is changed.
		for (int index = 0; index < children.Count; index++)
		{
			Console.Write(TextLineFormatCollection.b("", 6) + index);
			Shape shape = FindShape(context, (ITextSource)children[index]);
			Console.Write(string.Concat(new object[]
			{
				TextLineFormatCollection.b("", 6),
				shape.Left,
				TextLineFormatCollection.b("", 6),
				shape.Top
			}));
		}
	}

	private void ParseConnectorParameters(DiagramContext context, ITextSource source)
	{
		// Reads the connector parameters into a new ListStyle; begin and end points are split on
		// commas, and AlignText goes through Convert.ToBoolean, which accepts only true or false
		// text and gives false for null.
		source.Settings = new ListStyle();
		InitializeBounds(context, source);
		ListStyle settings = (ListStyle)source.Settings;
		ItemCollection2 parameters = source.Algorithm;
		foreach (PropertyValue property in parameters)
		{
			if (property.Kind == PropertyKind.SourceNode)
				settings.SourceNode = property.Value;
			if (property.Kind == PropertyKind.DestinationNode)
				settings.DestinationNode = property.Value;
			if (property.Kind == PropertyKind.BeginPoints)
				settings.BeginPoints = property.Value.Split(new char[] { ',' });
			if (property.Kind == PropertyKind.EndPoints)
				settings.EndPoints = property.Value.Split(new char[] { ',' });
			if (property.Kind == PropertyKind.BendPoint)
				settings.BendPoint = property.Value;
			if (property.Kind == PropertyKind.ConnectionRouting)
				settings.ConnectionRouting = property.Value;
			if (property.Kind == PropertyKind.BeginStyle)
				settings.BeginStyle = property.Value;
			if (property.Kind == PropertyKind.EndStyle)
				settings.EndStyle = property.Value;
			if (property.Kind == PropertyKind.Dimension)
				settings.Dimension = property.Value;
			if (property.Kind == PropertyKind.AlignText)
				settings.AlignText = Convert.ToBoolean(property.Value);
			if (property.Kind == PropertyKind.HorizontalAlign)
				settings.HorizontalAlign = property.Value;
			if (property.Kind == PropertyKind.VerticalAlign)
				settings.VerticalAlign = property.Value;
		}
	}

	/// <summary>
	/// Connector layout applies no constraints: each child is given the full box of the source's
	/// own shape, or, with no children, the source's shape itself is given that box.
	/// </summary>
	private void ArrangeConnector(DiagramContext context, ITextSource source)
	{
		ParseConnectorParameters(context, source);
		ArrayList children = CollectChildren(context, source, false, null);
		Shape bounds = FindShape(context, source);
		if (children.Count > 0)
		{
			for (int index = 0; index < children.Count; index++)
			{
				Console.Write(TextLineFormatCollection.b("", 12) + index + TextLineFormatCollection.b("", 12));
				Shape child = FindShape(context, (ITextSource)children[index]);
				if (child is ShapeNode)
				{
					ShapeNode shapeNode = (ShapeNode)child;
					Console.Write(TextLineFormatCollection.b("", 12) + shapeNode.ShapeType + TextLineFormatCollection.b("", 12));
				}
				if (bounds != null)
				{
					child.Left = bounds.Left;
					child.Top = bounds.Top;
					child.Width = bounds.Width;
					child.Height = bounds.Height;
				}
			}
			for (int index = 0; index < children.Count; index++)
			{
				ITextSource child = (ITextSource)children[index];
				child.Parent = source;
				ArrangeShapes(context, child, false);
			}
		}
		else
		{
			NodeItem item = (NodeItem)FindShape(context, source);
			// A shape with no type gets a rectangle, so the connector still draws something.
			if (item.ShapeType == ShapeType.None)
				item.ShapeType = ShapeType.Rectangle;
			if (bounds != null)
			{
				item.Left = bounds.Left;
				item.Top = bounds.Top;
				item.Width = bounds.Width;
				item.Height = bounds.Height;
			}
		}
	}

	/// <summary>
	/// Creates no new settings object: InitializeBounds writes into the Settings the source already
	/// holds, which therefore has to be set beforehand whenever the shape is a document or node
	/// item.
	/// </summary>
	private void ParseTextParameters(DiagramContext context, ITextSource source)
	{
		InitializeBounds(context, source);
	}

	/// <summary>
	/// Changes no positions; children keep the geometry they already have and are only traced and
	/// then laid out recursively.
	/// </summary>
	private void ArrangeText(DiagramContext context, ITextSource source)
	{
		ParseTextParameters(context, source);
		ArrayList children = CollectChildren(context, source, false, null);
		for (int index = 0; index < children.Count; index++)
		{
			Console.Write(TextLineFormatCollection.b("", 10) + index + TextLineFormatCollection.b("", 10));
			Shape child = FindShape(context, (ITextSource)children[index]);
			if (child is ShapeNode)
			{
				ShapeNode shapeNode = (ShapeNode)child;
				Console.Write(TextLineFormatCollection.b("", 10) + shapeNode.ShapeType + TextLineFormatCollection.b("", 10));
			}
		}
		for (int index = 0; index < children.Count; index++)
		{
			ITextSource child = (ITextSource)children[index];
			child.Parent = source;
			ArrangeShapes(context, child, false);
		}
	}

	/// <summary>
	/// Like the text layout, reuses the existing Settings object.
	/// </summary>
	private void ParseShapeParameters(DiagramContext context, ITextSource source)
	{
		InitializeBounds(context, source);
	}

	/// <summary>
	/// Places nothing itself; the shape keeps the geometry from its parent's layout and only its
	/// children are laid out.
	/// </summary>
	private void ArrangeShape(DiagramContext context, ITextSource source)
	{
		ParseShapeParameters(context, source);
		ArrayList children = CollectChildren(context, source, false, null);
		for (int index = 0; index < children.Count; index++)
		{
			Console.Write(TextLineFormatCollection.b("", 7) + index + TextLineFormatCollection.b("", 7));
			Shape child = FindShape(context, (ITextSource)children[index]);
			if (child is ShapeNode)
			{
				ShapeNode shapeNode = (ShapeNode)child;
				Console.Write(TextLineFormatCollection.b("", 7) + shapeNode.ShapeType + TextLineFormatCollection.b("", 7));
			}
		}
		for (int index = 0; index < children.Count; index++)
		{
			ITextSource child = (ITextSource)children[index];
			child.Parent = source;
			ArrangeShapes(context, child, false);
		}
	}

	/// <summary>
	/// Only LinearDirection is read for a pyramid; it decides whether levels grow wider or narrower
	/// going down.
	/// </summary>
	private void ParsePyramidParameters(DiagramContext context, ITextSource source)
	{
		source.Settings = new TextStyle3();
		InitializeBounds(context, source);
		TextStyle3 settings = (TextStyle3)source.Settings;
		ItemCollection2 parameters = source.Algorithm;
		foreach (PropertyValue property in parameters)
		{
			if (property.Kind == PropertyKind.LinearDirection)
				settings.LinearDirection = property.Value;
		}
	}

	private void ArrangePyramid(DiagramContext context, ITextSource source)
	{
		ParsePyramidParameters(context, source);
		NodeList constraints = new NodeList();
		ITextSource point = context.FindPoint(source.LayoutNode.ModelId, NodeKind3.All, context.Points);
		SmartArtNode diagramNode = context.GetNode(point);
		if (diagramNode != null)
			constraints = diagramNode.nodeList;
		foreach (ShapeLayoutElement element in constraints)
			ApplyConstraint(element, source, context);

		ArrayList children = CollectChildren(context, source, false, null);
		TextStyle3 settings = (TextStyle3)source.Settings;
		// The width is split into 2 * n steps and the height into n levels. Example with 3
		// children in a 300 by 300 box: a step of 50 and levels 100 high.
		float width = settings.Width;
		float height = settings.Height;
		float step = width / (2 * children.Count);
		float levelHeight = height / children.Count;
		for (int index = 0; index < children.Count; index++)
		{
			Console.Write(TextLineFormatCollection.b("", 6) + index + TextLineFormatCollection.b("", 6));
			Shape shape = FindShape(context, (ITextSource)children[index]);
			if (shape is ShapeNode)
			{
				ShapeNode shapeNode = (ShapeNode)shape;
				Console.Write(TextLineFormatCollection.b("", 6) + shapeNode.ShapeType + TextLineFormatCollection.b("", 6));
			}
			// For the matching direction level i is (i + 1) * 2 * step wide and centred, so the
			// example gives widths 100, 200 and 300 from the top; otherwise widths shrink with the
			// index, starting from the full width.
			if (settings.LinearDirection == TextLineFormatCollection.b("", 6))
			{
				shape.Left = settings.Left + width / 2f - (index + 1) * step;
				shape.Width = (index + 1) * step * 2f;
				shape.Top = settings.Top + index * levelHeight;
				shape.Height = levelHeight;
			}
			else
			{
				shape.Left = settings.Left + width / 2f - (children.Count - index) * step;
				shape.Width = (children.Count - index) * step * 2f;
				shape.Top = settings.Top + (index + 1) * levelHeight;
				shape.Height = -levelHeight;
			}
		}
		for (int index = 0; index < children.Count; index++)
		{
			ITextSource child = (ITextSource)children[index];
			child.Parent = source;
			ArrangeShapes(context, child, false);
		}
	}

	private void ParseCompositeParameters(DiagramContext context, ITextSource source)
	{
		source.Settings = new TextLineFormatDefaults13();
		InitializeBounds(context, source);
		TextLineFormatDefaults13 settings = (TextLineFormatDefaults13)source.Settings;
		ItemCollection2 parameters = source.Algorithm;
		foreach (PropertyValue property in parameters)
		{
			if (property.Kind == PropertyKind.AspectRatio)
				settings.AspectRatio = (float)Convert.ToDouble(property.Value);
			if (property.Kind == PropertyKind.HorizontalAlign)
				settings.FirstLine = property.Value;
			if (property.Kind == PropertyKind.VerticalAlign)
				settings.SecondLine = property.Value;
		}
	}

	/// <summary>
	/// After the constraints are applied, every child is set to the source's whole box, so children
	/// of a composite are stacked on top of each other.
	/// </summary>
	private void ArrangeComposite(DiagramContext context, ITextSource source)
	{
		ParseCompositeParameters(context, source);
		NodeList constraints = new NodeList();
		ITextSource point = context.FindPoint(source.LayoutNode.ModelId, NodeKind3.All, context.Points);
		SmartArtNode diagramNode = context.GetNode(point);
		if (diagramNode != null)
			constraints = diagramNode.nodeList;
		foreach (ShapeLayoutElement element in constraints)
			ApplyConstraint(element, source, context);

		ArrayList children = CollectChildren(context, source, false, null);
		for (int index = 0; index < children.Count; index++)
		{
			Console.Write(TextLineFormatCollection.b("", 10) + index + TextLineFormatCollection.b("", 10));
			Shape shape = FindShape(context, (ITextSource)children[index]);
			if (shape is ShapeNode)
			{
				ShapeNode shapeNode = (ShapeNode)shape;
				Console.Write(TextLineFormatCollection.b("", 10) + shapeNode.ShapeType + TextLineFormatCollection.b("", 10));
			}
			shape.Left = source.Settings.Left;
			shape.Top = source.Settings.Top;
			shape.Width = source.Settings.Width;
			shape.Height = source.Settings.Height;
		}
		for (int index = 0; index < children.Count; index++)
		{
			ITextSource child = (ITextSource)children[index];
			child.Parent = source;
			ArrangeShapes(context, child, false);
		}
	}

	/// <summary>
	/// Seeds the settings box from the context's bounds when the source's shape is the document, or
	/// from the shape's own bounds when it is a node item; any other kind leaves the box as the
	/// settings object was created.
	/// </summary>
	private void InitializeBounds(DiagramContext context, ITextSource source)
	{
		ShapeSettings settings = source.Settings;
		NodeItem item = (NodeItem)FindShape(context, source);
		if (item.Kind == NodeKind.Document)
		{
			settings.Height = context.Height;
			settings.Width = context.Width;
			settings.Left = context.Left;
			settings.Top = context.Top;
		}
		if (item.Kind == NodeKind.Node)
		{
			settings.Height = item.Height;
			settings.Width = item.Width;
			settings.Left = item.Left;
			settings.Top = item.Top;
		}
	}

	/// <summary>
	/// Uniform scale that makes size fit inside bounds: width-limited unless the height would
	/// overflow. Example: bounds 400x300 and size 200x200 give 2, but 400 &gt; 300, so 1.5.
	/// </summary>
	private float GetFitScale(SizeF bounds, SizeF size)
	{
		float scale = bounds.Width / size.Width;
		if (size.Height * scale > bounds.Height)
			scale = bounds.Height / size.Height;
		return scale;
	}

	/// <summary>
	/// Scales the direct children uniformly so their combined bounding box fits the source's box,
	/// and centres the result along the axis with room to spare.
	/// </summary>
	private void FitToBounds(DiagramContext context, ITextSource source)
	{
		ArrayList children = CollectChildren(context, source, false, null);
		ShapeSettings settings = source.Settings;
		RectangleF bounds = new RectangleF();
		PointF topLeft = new PointF();
		PointF bottomRight = new PointF();
		bounds.Location = new PointF(settings.Left, settings.Top);
		bounds.Size = new SizeF(settings.Width, settings.Height);

		for (int index = 0; index < children.Count; index++)
		{
			Shape shape = FindShape(context, (ITextSource)children[index]);
			// The first child seeds the bounding box, so a default-zero corner never widens it.
			if (index == 0)
			{
				topLeft = new PointF(shape.Left, shape.Top);
				bottomRight = new PointF(shape.Left + shape.Width, shape.Top + shape.Height);
			}
			if (shape.Left < topLeft.X)
				topLeft.X = shape.Left;
			if (shape.Top < topLeft.Y)
				topLeft.Y = shape.Top;
			if (shape.Left + shape.Width > bottomRight.X)
				bottomRight.X = shape.Left + shape.Width;
			if (shape.Top + shape.Height > bottomRight.Y)
				bottomRight.Y = shape.Top + shape.Height;
		}

		float width = bottomRight.X - topLeft.X;
		float height = bottomRight.Y - topLeft.Y;
		float offsetX = 0f;
		float offsetY = 0f;
		// Width-limited first; if the height then overflows, the height decides and the spare
		// width is split evenly on both sides, otherwise the spare height is split. Example:
		// content 100x50 in a 200x200 box gives scale 2 and offsetY (200 - 100) / 2 = 50.
		float scale = bounds.Width / width;
		if (height * scale > bounds.Height)
		{
			scale = bounds.Height / height;
			offsetX = (bounds.Width - width * scale) / 2f;
		}
		else
		{
			offsetY = (bounds.Height - height * scale) / 2f;
		}

		for (int index = 0; index < children.Count; index++)
		{
			Shape shape = FindShape(context, (ITextSource)children[index]);
			float left = (shape.Left - topLeft.X) * scale + bounds.X + offsetX;
			float top = (shape.Top - topLeft.Y) * scale + bounds.Y + offsetY;
			shape.Left = left;
			shape.Top = top;
			shape.Width = shape.Width * scale;
			shape.Height = shape.Height * scale;
		}
	}

	/// <summary>
	/// Finds the shape for a source: the first non-presentation point with the layout node's model
	/// id, then the first of its diagram node's child items whose layout name matches. When nothing
	/// matches, the context itself is returned.
	/// </summary>
	internal Shape FindShape(DiagramContext context, ITextSource source)
	{
		foreach (ITextSource point in context.Points)
		{
			if (point.Kind == NodeKind.Presentation)
				continue;
			if (point.ModelId != source.LayoutNode.ModelId)
				continue;
			SmartArtNode diagramNode = context.GetNode(point);
			NodeSequence items = diagramNode.GetChildNodes();
			foreach (NodeItem item in items)
			{
				if (item.LayoutNode.Name == source.LayoutNode.Name)
					return item;
			}
		}
		return context;
	}

	/// <summary>
	/// Gathers presentation children by following connections of type PresentationParentOf whose
	/// Text equals the source's model id; order follows context.Connections, which the alternating
	/// node and connector layouts depend on.
	/// </summary>
	private ArrayList CollectChildren(DiagramContext context, ITextSource source, bool recursive, ArrayList result)
	{
		if (result == null)
			result = new ArrayList();
		foreach (SmartArtNode2 connection in context.Connections)
		{
			if (connection.FillMode != FillKind2.PresentationParentOf)
				continue;
			if (connection.Text != source.ModelId)
				continue;
			ITextSource child = context.FindPoint(connection.Label, NodeKind3.Presentation, context.Points);
			// Duplicates are detected by reference, so a child reached twice is listed once and
			// keeps its first position.
			bool found = false;
			foreach (ITextSource item in result)
			{
				if ((object)item == (object)child)
				{
					found = true;
					break;
				}
			}
			if (!found)
				result.Add(child);
			// With recursive set, descendants are appended to the same list after each child,
			// giving a depth-first order.
			if (recursive)
				CollectChildren(context, child, true, result);
		}
		return result;
	}

	/// <summary>
	/// Applies one constraint element: its Alignment chooses the targets, Kind and Caption filter
	/// them (an empty Caption accepts any name), and HeightMode names the property that receives
	/// the evaluated value.
	/// </summary>
	private void ApplyConstraint(ShapeLayoutElement element, ITextSource source, DiagramContext context)
	{
		ArrayList targets = GetTargets(element.Alignment, source, context);
		foreach (ITextSource target in targets)
		{
			if (!MatchesElementType(element.Kind, target, context))
				continue;
			if (element.Caption != "" && element.Caption != target.LayoutNode.Name)
				continue;

			Shape shape = FindShape(context, target);
			switch (element.HeightMode)
			{
				// Properties that belong to an algorithm are written only when the source's
				// settings object is of that algorithm's type: TextLineFormatDefaults6 for snake,
				// ShapeStyle2 for cycle, ListStyle for connector; other settings types ignore
				// them.
				case ShapeProperty.BeginPadding:
					if (source.Settings is TextLineFormatDefaults6)
					{
						TextLineFormatDefaults6 snake = source.Settings as TextLineFormatDefaults6;
						snake.BeginPadding = EvaluateConstraint(shape, element, source, context, snake.BeginPadding);
					}
					break;
				case ShapeProperty.Diameter:
					if (source.Settings is ShapeStyle2)
					{
						ShapeStyle2 cycle = source.Settings as ShapeStyle2;
						cycle.Diameter = EvaluateConstraint(shape, element, source, context, cycle.Diameter);
					}
					break;
				case ShapeProperty.EndPadding:
					if (source.Settings is TextLineFormatDefaults6)
					{
						TextLineFormatDefaults6 snake = source.Settings as TextLineFormatDefaults6;
						snake.EndPadding = EvaluateConstraint(shape, element, source, context, snake.EndPadding);
					}
					break;
				case ShapeProperty.Height:
					shape.Height = EvaluateConstraint(shape, element, source, context, shape.Height);
					break;
				case ShapeProperty.Left:
					shape.Left = EvaluateConstraint(shape, element, source, context, shape.Left);
					break;
				// Font sizes are written through the NodeItem form of the target shape.
				case ShapeProperty.PrimaryFontSize:
					(shape as NodeItem).PrimaryFontSize = EvaluateConstraint(shape, element, source, context, (shape as NodeItem).PrimaryFontSize);
					break;
				case ShapeProperty.SecondaryFontSize:
					(shape as NodeItem).SecondaryFontSize = EvaluateConstraint(shape, element, source, context, (shape as NodeItem).SecondaryFontSize);
					break;
				case ShapeProperty.SiblingSpacing:
					if (source.Settings is ShapeStyle2)
					{
						ShapeStyle2 cycle = source.Settings as ShapeStyle2;
						cycle.SiblingSpacing = EvaluateConstraint(shape, element, source, context, cycle.SiblingSpacing);
					}
					break;
				// Spacing is the one property kept by both the snake and the cycle settings, so
				// both checks run.
				case ShapeProperty.Spacing:
					if (source.Settings is TextLineFormatDefaults6)
					{
						TextLineFormatDefaults6 snake = source.Settings as TextLineFormatDefaults6;
						snake.Spacing = EvaluateConstraint(shape, element, source, context, snake.Spacing);
					}
					if (source.Settings is ShapeStyle2)
					{
						ShapeStyle2 cycle = source.Settings as ShapeStyle2;
						cycle.Spacing = EvaluateConstraint(shape, element, source, context, cycle.Spacing);
					}
					break;
				case ShapeProperty.StemThickness:
					if (source.Settings is ListStyle)
					{
						ListStyle connector = source.Settings as ListStyle;
						connector.StemThickness = EvaluateConstraint(shape, element, source, context, connector.StemThickness);
					}
					break;
				case ShapeProperty.Top:
					shape.Top = EvaluateConstraint(shape, element, source, context, shape.Top);
					break;
				case ShapeProperty.Width:
					shape.Width = EvaluateConstraint(shape, element, source, context, shape.Width);
					break;
			}
		}
	}

	/// <summary>
	/// None and All accept any target. Otherwise the first point sharing the target's model id
	/// decides: its Kind must match the requested transition or node kind, and a target with no
	/// such point is accepted.
	/// </summary>
	private bool MatchesElementType(NodeKind3 elementType, ITextSource source, DiagramContext context)
	{
		if (elementType == NodeKind3.None)
			return true;
		if (elementType == NodeKind3.All)
			return true;

		ITextSource match = null;
		foreach (ITextSource point in context.Points)
		{
			if (point.ModelId == source.LayoutNode.ModelId)
			{
				match = point;
				break;
			}
		}
		if (match == null)
			return true;
		if (elementType == NodeKind3.SiblingTransition && match.Kind != NodeKind.SiblingTransition)
			return false;
		if (elementType == NodeKind3.Normal && match.Kind != NodeKind.Node)
			return false;
		if (elementType == NodeKind3.ParentTransition && match.Kind != NodeKind.ParentTransition)
			return false;
		return true;
	}

	/// <summary>
	/// Computes a constraint value. With a Direction, the first reference target that passes
	/// Category and Tag gives Height, Width or PrimaryFontSize times Scale, or its right edge
	/// unscaled; only that first target is looked at. Otherwise the value comes from the source's
	/// box or LimitValue.
	/// </summary>
	private float EvaluateConstraint(Shape shape, ShapeLayoutElement element, ITextSource source, DiagramContext context, float current)
	{
		// The reference and box values are used only in All or Normal mode; in other modes the
		// current value is kept unless LimitValue supplies one.
		bool useReference = element.Mode == AlignmentMode.All || element.Mode == AlignmentMode.Normal;
		if (element.Direction != AnchorType.None)
		{
			ArrayList targets = GetTargets(element.Direction, source, context);
			foreach (ITextSource target in targets)
			{
				if (!MatchesElementType(element.Category, target, context))
					continue;
				if (element.Tag != "" && element.Tag != target.LayoutNode.Name)
					continue;

				Shape reference = FindShape(context, target);
				switch (element.WidthMode)
				{
					case ShapeProperty.Height:
						if (useReference)
							return reference.Height * element.Scale;
						break;
					case ShapeProperty.PrimaryFontSize:
						if (useReference)
							return (reference as NodeItem).PrimaryFontSize * element.Scale;
						break;
					case ShapeProperty.Right:
						if (useReference)
							return reference.Left + reference.Width;
						break;
					case ShapeProperty.Width:
						if (useReference)
							return reference.Width * element.Scale;
						break;
				}
				break;
			}
		}

		ShapeProperty referenceType = element.WidthMode;
		// A LimitValue of 0 means none is set, so the property keeps its current value.
		if (referenceType == ShapeProperty.None)
			return element.LimitValue == 0f ? current : element.LimitValue;
		if (referenceType == ShapeProperty.Height)
			return useReference ? source.Settings.Height * element.Scale : current;
		// For Right the value is the box's left coordinate times Scale.
		if (referenceType == ShapeProperty.Right)
			return useReference ? source.Settings.Left * element.Scale : current;
		if (referenceType == ShapeProperty.Width)
			return useReference ? source.Settings.Width * element.Scale : current;
		return current;
	}

	/// <summary>
	/// Child gives direct presentation children and Descendant gives the whole subtree; any other
	/// anchor targets the source itself.
	/// </summary>
	private ArrayList GetTargets(AnchorType anchor, ITextSource source, DiagramContext context)
	{
		ArrayList targets = new ArrayList();
		switch (anchor)
		{
			case AnchorType.Child:
				targets = CollectChildren(context, source, false, null);
				break;
			case AnchorType.Descendant:
				targets = CollectChildren(context, source, true, null);
				break;
			default:
				targets.Add(source);
				break;
		}
		return targets;
	}
}
