using System.IO;
using System.Xml;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// A SmartArt diagram's layout tree (LayoutNode and its box) laid out by the first commit's algorithms: a composite
	// placing its children where their constraints put them (ShapeAutoFitter), a hierarchy's children (FlexLayoutRule),
	// a hierarchy root over its children (TreeLayoutPass), a linear layout fitting its children into less room
	// (LayoutPass), and the range a constraint narrows a value to (ValueRange); the data model's points (PointList, NodeData) as its
	// connections (DrawingShapeList) join them and its diagram (DiagramContext) finds them.
	public class DiagramLayoutTests
	{
		private static LayoutNode Box(LayoutNode parent, string name, LayoutBase rule, double width, double height)
		{
			LayoutNode node = new LayoutNode(parent, name, rule);
			node.ehf().gon(width);
			node.ehf().gph(height);
			return node;
		}

		[Fact]
		public void CompositePlacesItsChildrenByTheirConstraintsAndTakesTheirBounds()
		{
			ShapeAutoFitter rule = new ShapeAutoFitter();
			rule.Options = new CompositeSettings();
			LayoutNode diagram = new LayoutNode(null, "diagram", rule);
			diagram.ehv(ShapeProperty.Width, 300);
			diagram.ehv(ShapeProperty.Height, 200);
			LayoutNode title = Box(diagram, "title", new StackArrangement(), 100, 50);
			title.eht(ShapeProperty.Width, 100);
			title.eht(ShapeProperty.Height, 50);
			title.eht(ShapeProperty.Left, 20);
			title.eht(ShapeProperty.Top, 10);
			LayoutNode body = Box(diagram, "body", new StackArrangement(), 80, 40);
			body.eht(ShapeProperty.Width, 80);
			body.eht(ShapeProperty.Height, 40);
			// A right edge and a bottom place the shape back from them by its size.
			body.eht(ShapeProperty.Right, 230);
			body.eht(ShapeProperty.Bottom, 140);

			Assert.True(rule.__n5feceb66ffc86f38d952786c(diagram));

			Assert.Equal(new[] { 20d, 10d }, new[] { title.ehf().goj(), title.ehf().gol() });
			Assert.Equal(new[] { 150d, 100d }, new[] { body.ehf().goj(), body.ehf().gol() });
			// The composite is as large as the box around its children.
			Assert.Equal(new[] { 210d, 130d }, new[] { diagram.ehf().gpc(), diagram.ehf().gpg() });
		}

		[Fact]
		public void HierarchyChildrenStackDownAlignedRightWithTheirSpacing()
		{
			FlexLayoutRule rule = new FlexLayoutRule();
			rule.Options = new FlexLayoutSettings { Direction = LayoutPhase.FromTop, Alignment = BranchSide.Right };
			LayoutNode parent = Box(null, "children", rule, 100, 0);
			parent.ehv(ShapeProperty.SecondarySiblingSpacing, 5);
			LayoutNode a = Box(parent, "node", new FlexLayoutRule(), 40, 20);
			LayoutNode b = Box(parent, "node", new FlexLayoutRule(), 60, 30);
			LayoutNode c = Box(parent, "node", new FlexLayoutRule(), 50, 10);

			Assert.True(rule.__n5feceb66ffc86f38d952786c(parent));

			Assert.Equal(new[] { 60d, 0d }, new[] { a.ehf().goj(), a.ehf().gol() });
			Assert.Equal(new[] { 40d, 25d }, new[] { b.ehf().goj(), b.ehf().gol() });
			Assert.Equal(new[] { 50d, 60d }, new[] { c.ehf().goj(), c.ehf().gol() });
			// The content runs from the widest child's left edge to the right side, and down to the last child's foot.
			Assert.Equal(60d, parent.ehf().gom());
			Assert.Equal(70d, parent.ehf().gor());
		}

		[Fact]
		public void HierarchyChildrenInPairsGrowUpwardByEachPairsOwnHeight()
		{
			// Children two to a row, rows growing from the bottom: each row rises by its own height, so a taller second
			// row stands clear of the first with the branch spacing between.
			FlexLayoutRule rule = new FlexLayoutRule();
			rule.Options = new FlexLayoutSettings { Direction = LayoutPhase.FromLeft, SecondaryDirection = LayoutPhase.FromBottom };
			LayoutNode parent = Box(null, "children", rule, 100, 0);
			parent.ehv(ShapeProperty.SecondarySiblingSpacing, 10);
			parent.ehv(ShapeProperty.SiblingSpacing, 5);
			LayoutNode a = Box(parent, "node", new FlexLayoutRule(), 40, 20);
			LayoutNode b = Box(parent, "node", new FlexLayoutRule(), 40, 20);
			LayoutNode c = Box(parent, "node", new FlexLayoutRule(), 40, 50);
			LayoutNode d = Box(parent, "node", new FlexLayoutRule(), 40, 50);

			Assert.True(rule.__n5feceb66ffc86f38d952786c(parent));

			Assert.Equal(new[] { 0d, 60d }, new[] { a.ehf().goj(), a.ehf().gol() });
			Assert.Equal(new[] { 45d, 60d }, new[] { b.ehf().goj(), b.ehf().gol() });
			Assert.Equal(new[] { 0d, 0d }, new[] { c.ehf().goj(), c.ehf().gol() });
			Assert.Equal(new[] { 45d, 0d }, new[] { d.ehf().goj(), d.ehf().gol() });
		}

		[Fact]
		public void HierarchyRootCentresItsShapeOverTheChildrenBelow()
		{
			TreeLayoutPass rule = new TreeLayoutPass();
			rule.Options = new TreeHost { Growth = BranchSide.Down, Link = LinkSide.Centered };
			LayoutNode root = new LayoutNode(null, "root", rule);
			root.ehv(ShapeProperty.NodeSpacing, 10);
			LayoutNode shape = Box(root, "rootShape", new StackArrangement(), 100, 40);
			LayoutNode children = Box(root, "children", new StackArrangement(), 200, 50);

			Assert.True(rule.__n5feceb66ffc86f38d952786c(root));

			// The wider children block starts at 0; the root shape sits centred above it, the spacing between.
			Assert.Equal(new[] { 50d, 0d }, new[] { shape.ehf().goj(), shape.ehf().gol() });
			Assert.Equal(new[] { 0d, 50d }, new[] { children.ehf().goj(), children.ehf().gol() });
			Assert.Equal(200d, root.ehf().gom());
			Assert.Equal(100d, root.ehf().gor());
		}

		[Fact]
		public void LinearLayoutShrinksItsChildrenToTheOfferedRoomOnlyOnceApplied()
		{
			LayoutPass rule = new LayoutPass();
			rule.Options = new LayoutOptions2();
			LayoutNode row = Box(null, "row", rule, 200, 100);
			LayoutNode first = Box(row, "node", new FlexLayoutRule(), 120, 100);
			LayoutNode connector = Box(row, "connector", new StackArrangement(), 80, 20);
			connector.ehf().PreferredWidth = 40;

			Assert.True(rule.__n5feceb66ffc86f38d952786c(row, new Extent(100, 100)));
			// Scaled values wait until the node applies them.
			Assert.Equal(120d, first.eht(ShapeProperty.Width));
			row.ehv();
			// A shape shrinks by the row's ratio (100 / 200); the height fits already. A connector keeps to its own
			// preferred width, which fits too.
			Assert.Equal(60d, first.eht(ShapeProperty.Width));
			Assert.Equal(100d, first.eht(ShapeProperty.Height));
			Assert.Equal(80d, connector.eht(ShapeProperty.Width));
			// Nothing left to shrink: the fit reports no change.
			Assert.False(rule.__n5feceb66ffc86f38d952786c(row, new Extent(200, 100)));
		}

		[Fact]
		public void LinearRowCentresItsChildAcrossTheRowsHeight()
		{
			LayoutPass rule = new LayoutPass();
			rule.Options = new LayoutOptions2 { Flow = LayoutPhase.LeftToRight, RowAlignment = ArrangeMode.Center };
			LayoutNode row = Box(null, "row", rule, 300, 20);
			LayoutNode child = Box(row, "node", new FlexLayoutRule(), 50, 20);

			rule.__n5feceb66ffc86f38d952786c(row);
			// The row is as high as its child, so the centred child stays at its top, not half the row's width down.
			Assert.Equal(new[] { 0d, 0d }, new[] { child.ehf().goj(), child.ehf().gol() });
		}

		// The points of a diagram's data model, read from its ptLst element.
		private static PointList Points(string xml)
		{
			XmlReader reader = XmlReader.Create(new StringReader(xml));
			reader.MoveToContent();
			PointList points = new PointList();
			points.ReadXml(new ElementNode(reader));
			return points;
		}

		[Fact]
		public void ParentConnectionsAreFoundByTheirOrderAtTheSource()
		{
			PointList points = Points("<ptLst><pt modelId=\"0\" type=\"doc\"/><pt modelId=\"1\"/><pt modelId=\"2\"/></ptLst>");
			DrawingShapeList connections = new DrawingShapeList();
			for (int index = 1; index < points.Count(); index++)
			{
				NodeStyleEntry connection = new NodeStyleEntry(Grade.Primary);
				connection.CountTitleMatches(points.GetAt(0), connections);
				connection.CountKindMatches(points.GetAt(index), connections);
				connections.Add(connection);
			}
			// The walk over a parent's children asks for its connections by their order at the parent.
			Assert.Equal("1", connections.Find("0", 0, -1, Grade.Primary).Name);
			Assert.Equal("2", connections.Find("0", 1, -1, Grade.Primary).Name);
			Assert.Null(connections.Find("0", 1, -1, Grade.Secondary));
			Assert.Null(connections.Find("1", 0, -1, Grade.Primary));
		}

		[Fact]
		public void DiagramFindsAPointByModelIdOnlyAmongTheKindAsked()
		{
			DiagramContext diagram = new DiagramContext(null);
			foreach (NodeData point in Points("<ptLst><pt modelId=\"3\" type=\"parTrans\" cxnId=\"9\"/><pt modelId=\"4\"/></ptLst>"))
			{
				diagram.glz.Add(point);
			}
			NodeData transition = (NodeData)diagram.glz[0];
			NodeData node = (NodeData)diagram.glz[1];

			Assert.Null(diagram.FindPoint("3", PointFilter.Node, diagram.Points));
			Assert.Same(transition, diagram.FindPoint("3", PointFilter.ParentTransition, diagram.Points));
			Assert.Same(transition, diagram.FindPoint("3", PointFilter.All, diagram.Points));
			Assert.Equal("9", transition.ConnectionId);
			// Normal is the plain node; no kind finds nothing.
			Assert.Same(node, diagram.gmn("4", PointFilter.Normal, diagram.glz));
			Assert.Null(diagram.gmn("4", PointFilter.None, diagram.glz));
		}

		[Fact]
		public void ConstraintRangeKeepsTheValueWithinItsLimits()
		{
			LayoutNode node = new LayoutNode(null, "node", new FlexLayoutRule());
			node.ehs(ShapeProperty.Width, 80);
			node.ehv(ShapeProperty.Width, 50);
			ValueRangeCollection ranges = new ValueRangeCollection();
			ValueRange range = ranges.GetOrAdd(node, ShapeProperty.Width);
			Assert.Same(range, ranges.GetOrAdd(node, ShapeProperty.Width));
			Assert.Equal(50d, range.Maximum());

			// A width beyond the node's limit is refused, one within it taken.
			range.SetMaximum(120);
			Assert.Equal(50d, range.Maximum());
			range.SetMaximum(70);
			Assert.Equal(70d, range.Maximum());
			// A lower bound inside the range lowers the upper limit and pulls the value down to it.
			range.AdjustMinimum(60);
			Assert.Equal(60d, range.Maximum());
			range.SetMaximum(65);
			Assert.Equal(60d, range.Maximum());
		}
	}
}
