/*
 * Builds and solves an iterative layout over a tree of chart nodes. Each node keeps its own
 * property values in dictionaries: live values in current, results, magnitude caps in limits, and
 * pending scale-downs that ClearPending commits later. Per-node behaviour comes from the visitor.
 * Tick and Advance repeat Step, which asks the visitor for checks and relayouts and relaxes every
 * descendant until Step succeeds or a 50-step budget runs out. ResetLayout must run before any of
 * the results, limits or pending members are used, because the constructor creates only current,
 * links and children.
 */
using System;
using System.Collections.Generic;

internal class ChartNode2 : ChartItem2
{
	private Geometry geometry;

	/// <summary>
	/// Raw model as passed in; the base class receives the context-resolved model instead.
	/// </summary>
	private ChartItem2 model;

	private ChartContext context;

	private BoxModel metrics;

	private ShapeBase visitor;

	private RouteTableBuilder style;

	private ElementContainer engine;

	/// <summary>
	/// Live property values read first by ComputeValue and ComputeAmount; writes go through
	/// SetCurrent, which caps them by limits.
	/// </summary>
	private Dictionary<ShapeProperty, double> current;

	private Dictionary<ShapeProperty, double> results;

	/// <summary>
	/// Per-property caps: SetTarget and SetValueInternal keep whichever value has the smaller
	/// magnitude, and SetResult and SetCurrent clamp to it.
	/// </summary>
	private Dictionary<ShapeProperty, double> limits;

	/// <summary>
	/// Scale-downs gathered by Distribute and written into the live values only when ClearPending
	/// runs.
	/// </summary>
	private Dictionary<ShapeProperty, double> pending;

	/// <summary>
	/// Dependencies by property, added through AddLink; ComputeAmount derives a linked property
	/// from the first usable link.
	/// </summary>
	private Dictionary<ShapeProperty, List<ChartLink>> links;

	private List<ChartNode2> children;

	/// <summary>
	/// Step counter for Advance, reset only by ResetLayout, so the 50-step budget is shared by
	/// every Advance on this node until the next reset.
	/// </summary>
	private double iteration;

	/// <summary>
	/// Casts the owner, so the owner of every node must itself be a ChartNode2 or null.
	/// </summary>
	public ChartNode2 Parent => (ChartNode2)Owner();

	public ChartItem2 Model => model;

	public Geometry Geometry
	{
		get
		{
			// Created on first access, so callers never see null.
			if (geometry == null)
			{
				geometry = new Geometry();
			}
			return geometry;
		}
	}

	public ChartContext Context => context;

	public BoxModel Metrics => metrics;

	public ChartNode2 Root
	{
		get
		{
			ChartNode2 node = this;
			while (!(node.Parent == null))
			{
				node = node.Parent;
			}
			return node;
		}
	}

	public List<ChartNode2> Children => children;

	public ShapeBase Visitor
	{
		get => visitor;
		set => visitor = value;
	}

	public RouteTableBuilder Style
	{
		get => style;
		set => style = value;
	}

	public ElementContainer Engine
	{
		get => engine;
		set => engine = value;
	}

	/// <summary>
	/// Registers the node in the context's node list as soon as it is built.
	/// </summary>
	public ChartNode2(ChartNode2 parent, ChartContext context, ChartItem2 model)
		: base(parent, context.ResolveModel(model))
	{
		this.model = model;
		this.context = context;
		metrics = new BoxModel(this);
		this.context.Nodes().Add(this);
		current = new Dictionary<ShapeProperty, double>();
		children = new List<ChartNode2>();
		links = new Dictionary<ShapeProperty, List<ChartLink>>();
	}

	/// <summary>
	/// Clears the layout state of this node and then of every descendant, recursively.
	/// </summary>
	public void ResetLayout()
	{
		iteration = 0.0;
		results = new Dictionary<ShapeProperty, double>();
		current = new Dictionary<ShapeProperty, double>();
		pending = new Dictionary<ShapeProperty, double>();
		limits = new Dictionary<ShapeProperty, double>();
		Metrics.Clear();
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			node.ResetLayout();
		}
	}

	/// <summary>
	/// Depth-first search that checks this node first, then each child subtree in order; a null
	/// model matches on label alone.
	/// </summary>
	public ChartNode2 FindChild(string name, ChartItem2 model)
	{
		if (Context.Label() == name && (model == null || Model == model))
		{
			return this;
		}
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			ChartNode2 found = node.FindChild(name, model);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs one Step and keeps relaxing descendants and stepping until Step reports success or
	/// iteration reaches 50.
	/// </summary>
	public void Advance()
	{
		bool done = Step();
		while (!done && iteration < 50.0)
		{
			RelaxChildren();
			done = Step();
			iteration += 1.0;
		}
	}

	/// <summary>
	/// Offsets come from this node's visitor for each child; a zero offset leaves that child in
	/// place. All children are shifted before recursing, so a parent pass finishes before any
	/// grandchild moves.
	/// </summary>
	public void ApplyAdjustments()
	{
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			LayoutSize size = visitor.GetSize(node);
			if (size.Width() != 0.0 || size.Height() != 0.0)
			{
				// Trims the offset so the child's box stays on the slide before it is applied.
				size = node.ClampToSlide(size);
				node.Metrics.Move(size.Width(), size.Height());
				node.Metrics.Shift(size.Width(), size.Height());
			}
		}
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			node.ApplyAdjustments();
		}
	}

	public void Arrange()
	{
		// For each ConnectorDistance rule, takes the smallest MeasureFit over the resolved
		// GridPanel nodes, skipping NaN. For example 12, NaN and 8 give 8. The result is then set
		// on every resolved node, including nodes that are not GridPanels.
		if (Style != null)
		{
			LayoutRule[] rules = Style.FourthRoutes();
			for (int i = 0; i < rules.Length; i++)
			{
				LayoutRule rule = rules[i];
				if (rule.Property() != ShapeProperty.ConnectorDistance)
				{
					continue;
				}
				List<ChartNode2> nodes = rule.ResolveNodes(this);
				double minimum = double.NaN;
				foreach (ChartNode2 node in nodes)
				{
					GridPanel panel = node.Visitor as GridPanel;
					if (panel == null)
					{
						continue;
					}
					double value = panel.MeasureFit(node);
					if (!double.IsNaN(value) && (double.IsNaN(minimum) || minimum > value))
					{
						minimum = value;
					}
				}
				if (!double.IsNaN(minimum))
				{
					foreach (ChartNode2 node in nodes)
					{
						node.SetValue(ShapeProperty.ConnectorDistance, minimum);
					}
				}
			}
		}
		// The node itself is handled before its children, so the recursion runs in preorder.
		visitor.OnShapeAdded(this);
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			node.Arrange();
		}
	}

	/// <summary>
	/// Restores the saved metrics of the whole subtree.
	/// </summary>
	public void Reset()
	{
		Metrics.Restore();
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			node.Reset();
		}
	}

	public void Tick()
	{
		RelaxChildren();
		Advance();
	}

	/// <summary>
	/// Descendants are pushed in preorder and popped in reverse. For children A (with child A1) and
	/// B, the push order is A, A1, B and the advance order is B, A1, A, so deeper and later nodes
	/// settle before their ancestors.
	/// </summary>
	private void RelaxChildren()
	{
		Reset();
		Stack<ChartNode2> stack = new Stack<ChartNode2>();
		PushDescendants(stack);
		while (stack.Count != 0)
		{
			stack.Pop().Advance();
		}
	}

	/// <summary>
	/// Each failed visitor check is followed by a relayout and a relax of the descendants. The
	/// VerifyText check repeats with no bound until it passes.
	/// </summary>
	private bool Step()
	{
		visitor.Prepare(this);
		if (!visitor.IsAligned(this))
		{
			visitor.ApplyLayout(this);
			RelaxChildren();
		}
		while (!visitor.VerifyText(this))
		{
			visitor.ApplyLayout(this);
			RelaxChildren();
		}
		if (!visitor.CheckBounds(this))
		{
			visitor.ApplyLayout(this);
			RelaxChildren();
		}
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			GroupMarker marker = node.Visitor as GroupMarker;
			if (marker == null)
			{
				continue;
			}
			// Markers whose metrics are not resizable are skipped.
			if (!node.Metrics.IsResizable())
			{
				node.Metrics.SetResizable(false);
				continue;
			}
			double height = marker.MeasureHeight(node);
			LayoutSize size = node.DesiredSize();
			// Ratio of measured to desired height; a measured 30 against a desired 60 gives 0.5,
			// stored as the Height value when the marker auto-fits.
			double scale = height / size.Height();
			if (node.Metrics.IsAutoFit())
			{
				node.SetCurrent(ShapeProperty.Height, scale);
				node.Metrics.Extent(node.ComputeValue(ShapeProperty.Height));
			}
		}
		if (!visitor.IsAligned(this))
		{
			visitor.ApplyLayout(this);
			RelaxChildren();
		}
		if (!visitor.ApplyLayout(this))
		{
			RelaxChildren();
		}
		bool flag = visitor.IsApplicable(this);
		// The &= operator does not short-circuit, so ApplyLayout runs even when IsApplicable is
		// false; Update runs only if both are true.
		flag &= visitor.ApplyLayout(this);
		if (flag)
		{
			flag = visitor.Update(this);
		}
		return flag;
	}

	public override void SetLabel(string label)
	{
	}

	/// <summary>
	/// Adds an incoming connector from each geometry item to this anchor and an outgoing one to
	/// each child, then visits each child in turn.
	/// </summary>
	public override void Accept(ConnectorCollection connectors)
	{
		foreach (ChartItem2 item in Geometry)
		{
			connectors.AddConnector(ReflectionKind.Incoming, item.Anchor(), Anchor(), context.Document().Options().Direction());
		}
		foreach (ChartItem2 item in Nodes())
		{
			connectors.AddConnector(ReflectionKind.Outgoing, Anchor(), item.Anchor(), context.Document().Options().Direction());
			item.Visit(connectors);
		}
	}

	public double GetResult(ShapeProperty property)
	{
		if (results.ContainsKey(property))
		{
			return results[property];
		}
		return 0.0;
	}

	/// <summary>
	/// A first call stores the cap; later calls keep whichever of the old and new values has the
	/// smaller magnitude. The value is then stored as a result, capped by that limit.
	/// </summary>
	public void SetTarget(ShapeProperty property, double value)
	{
		if (limits.ContainsKey(property))
		{
			if (Math.Abs(limits[property]) > Math.Abs(value))
			{
				limits[property] = value;
			}
		}
		else
		{
			limits.Add(property, value);
		}
		SetResult(property, value);
	}

	public void SetResult(ShapeProperty property, double value)
	{
		// Clamping compares magnitudes but copies the limit with its sign; with a limit of -5, a
		// value of 8 becomes -5.
		if (limits.ContainsKey(property) && Math.Abs(limits[property]) < Math.Abs(value))
		{
			value = limits[property];
		}
		if (results.ContainsKey(property))
		{
			results[property] = value;
		}
		else
		{
			results.Add(property, value);
		}
	}

	public bool HasResult(ShapeProperty property)
	{
		return results.ContainsKey(property);
	}

	public void Scale(double factor, params ShapeProperty[] properties)
	{
		for (int i = 0; i < properties.Length; i++)
		{
			ShapeProperty property = properties[i];
			Distribute(factor, property);
		}
	}

	/// <summary>
	/// Only shrinks: a factor of 1 or more returns at once. Scaled values go to pending and are
	/// committed later by ClearPending. Children are scaled recursively by rules that depend on the
	/// placement's aspect ratio and on this node's ratios.
	/// </summary>
	public void Distribute(double factor, ShapeProperty property)
	{
		if (factor >= 1.0)
		{
			return;
		}
		ChartFragment fragment = Visitor.Placement() as ChartFragment;
		bool isDimension = fragment != null && GeometryHelper.IsDimension(property);
		if (isDimension)
		{
			// With a fixed aspect ratio, width and height are scaled together so the shape keeps
			// its proportions.
			if (fragment.AspectRatio() != 0.0)
			{
				SetPending(ShapeProperty.Width, ComputeValue(ShapeProperty.Width) * factor);
				SetPending(ShapeProperty.Height, ComputeValue(ShapeProperty.Height) * factor);
			}
			else
			{
				// Without an aspect ratio the scaled dimension starts from at least the metrics
				// minimum; for example a value of 40 with a minimum of 60 and a factor of 0.5
				// gives 30.
				double minimum = (property == ShapeProperty.Width) ? Metrics.MinimumWidth() : Metrics.MinimumHeight();
				double value = ComputeValue(property);
				if (value < minimum)
				{
					value = minimum;
				}
				SetPending(property, value * factor);
			}
		}
		else
		{
			double value;
			if (property == ShapeProperty.Width)
			{
				// When both a width result and a width offset exist, the offset shrinks by the
				// same factor as the width.
				if (HasResult(ShapeProperty.Width) && HasResult(ShapeProperty.WidthOffset))
				{
					value = ComputeValue(property);
					SetPending(ShapeProperty.WidthOffset, ComputeValue(ShapeProperty.WidthOffset) * factor);
				}
				else
				{
					value = Metrics.Width();
				}
			}
			else if (property == ShapeProperty.Height)
			{
				if (HasResult(ShapeProperty.Height) && HasResult(ShapeProperty.HeightOffset))
				{
					value = ComputeValue(property);
					SetPending(ShapeProperty.HeightOffset, ComputeValue(ShapeProperty.HeightOffset) * factor);
				}
				else
				{
					value = Metrics.Height();
				}
			}
			else
			{
				value = ComputeValue(property);
			}
			SetPending(property, value * factor);
		}
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			if (!isDimension)
			{
				node.Distribute(factor, property);
				continue;
			}
			if (fragment.AspectRatio() != 0.0)
			{
				node.Distribute(factor, ShapeProperty.Width);
				node.Distribute(factor, ShapeProperty.Height);
				continue;
			}
			if (node.Visitor.IsUnlocked())
			{
				node.Distribute(factor, property);
				continue;
			}
			if (property == ShapeProperty.Width && Metrics.Get(GeometryProperty.WidthRatio) != 0.0)
			{
				double ratio = Metrics.Get(GeometryProperty.WidthRatio);
				// Children shrink less than the parent when a width ratio is set; a ratio of 0.6
				// and a factor of 0.8 give 0.8 × (1 − 0.4/4) = 0.72.
				node.Distribute(factor * (1.0 - (1.0 - ratio) / 4.0), property);
				continue;
			}
			if (property == ShapeProperty.Height && Metrics.Get(GeometryProperty.HeightRatio) != 0.0)
			{
				double ratio = Metrics.Get(GeometryProperty.HeightRatio);
				node.Distribute(factor * (1.0 - (1.0 - ratio) / 4.0), property);
				continue;
			}
			double limit;
			double extent;
			if (property == ShapeProperty.Width)
			{
				// The pending width always exists here, because this branch follows the
				// no-aspect-ratio path that stored it.
				limit = Math.Min(Metrics.Extent() * factor, pending[ShapeProperty.Width]);
				extent = node.Metrics.Width();
			}
			else
			{
				limit = Math.Min(Metrics.Depth() * factor, pending[ShapeProperty.Height]);
				extent = node.Metrics.Height();
			}
			// A child is scaled only when it exceeds the limit, and never by less than the
			// parent's factor. With an extent of 200, a factor of 0.5 and a pending width of 120,
			// the limit is 100. A child of width 150 then gets max(0.5, 0.667) = 0.667, and a
			// child of width 80 is left alone.
			double scale = limit / extent;
			if (scale < 1.0)
			{
				node.Distribute(Math.Max(factor, scale), property);
			}
		}
	}

	/// <summary>
	/// Commits descendants before this node, and each commit goes through SetValue, so the limits
	/// are tightened as well.
	/// </summary>
	public void ClearPending()
	{
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			node.ClearPending();
		}
		foreach (ShapeProperty key in pending.Keys)
		{
			SetValue(key, pending[key]);
		}
		pending.Clear();
	}

	public void SetCurrent(ShapeProperty property, double value)
	{
		if (limits.ContainsKey(property) && Math.Abs(limits[property]) < Math.Abs(value))
		{
			value = limits[property];
		}
		if (current.ContainsKey(property))
		{
			current[property] = value;
		}
		else
		{
			current.Add(property, value);
		}
		// Changing a font size marks the metrics as needing recomputation.
		if (property == ShapeProperty.PrimaryFontSize || property == ShapeProperty.SecondaryFontSize)
		{
			Metrics.Invalidate();
		}
	}

	public void SetValue(ShapeProperty property, double value)
	{
		SetValueInternal(property, value, overwrite: false);
	}

	/// <summary>
	/// With overwrite true the limit is replaced outright; otherwise it keeps the smaller
	/// magnitude. The value is then applied as the current value.
	/// </summary>
	public void SetValueInternal(ShapeProperty property, double value, bool overwrite)
	{
		if (limits.ContainsKey(property))
		{
			if (overwrite || Math.Abs(limits[property]) > Math.Abs(value))
			{
				limits[property] = value;
			}
		}
		else
		{
			limits.Add(property, value);
		}
		SetCurrent(property, value);
	}

	private void SetPending(ShapeProperty property, double value)
	{
		if (pending.ContainsKey(property))
		{
			pending[property] = value;
		}
		else
		{
			pending.Add(property, value);
		}
	}

	/// <summary>
	/// Returns double.MaxValue when no limit is recorded, so comparisons treat the property as
	/// unlimited.
	/// </summary>
	public double GetTarget(ShapeProperty property)
	{
		if (limits.ContainsKey(property))
		{
			return limits[property];
		}
		return double.MaxValue;
	}

	/// <summary>
	/// Lookup order: current, then results, then metrics. For dimensions, a parent whose visitor is
	/// a SmartArtLayoutEngine comes next, and zero is returned last. Positions come from the
	/// metrics box; CenterX with a left of 100 and a width of 40 is 120.
	/// </summary>
	public double ComputeValue(ShapeProperty property)
	{
		if (current.ContainsKey(property))
		{
			return current[property];
		}
		if (results.ContainsKey(property))
		{
			return results[property];
		}
		if (GeometryHelper.IsDimension(property))
		{
			if (property == ShapeProperty.Width && Metrics.Width() != 0.0)
			{
				return Metrics.Width();
			}
			if (property == ShapeProperty.Height && Metrics.Height() != 0.0)
			{
				return Metrics.Height();
			}
			if (Parent != null && Parent.Visitor is SmartArtLayoutEngine)
			{
				return Parent.GetCurrent(property);
			}
			return 0.0;
		}
		switch (property)
		{
		case ShapeProperty.Bottom:
			return Metrics.Get(GeometryProperty.Top) + Metrics.Height();
		case ShapeProperty.CenterX:
			return Metrics.Get(GeometryProperty.Left) + Metrics.Width() / 2.0;
		case ShapeProperty.CenterY:
			return Metrics.Get(GeometryProperty.Top) + Metrics.Height() / 2.0;
		case ShapeProperty.Left:
			return Metrics.Get(GeometryProperty.Left);
		case ShapeProperty.Right:
			return Metrics.Get(GeometryProperty.Left) + Metrics.Width();
		case ShapeProperty.Top:
			return Metrics.Get(GeometryProperty.Top);
		default:
			return 0.0;
		}
	}

	public double GetCurrent(ShapeProperty property)
	{
		ChartFragment fragment = visitor.Placement() as ChartFragment;
		// With a fixed aspect ratio, width and height are first fitted to that ratio through
		// GeometryHelper.Fit, and one side of the fitted size is returned.
		if (fragment != null && fragment.AspectRatio() != 0.0 && GeometryHelper.IsDimension(property))
		{
			AvailableSize size = GeometryHelper.Fit(fragment.AspectRatio(), ComputeValue(ShapeProperty.Width), ComputeValue(ShapeProperty.Height));
			if (property == ShapeProperty.Width)
			{
				return size.Width();
			}
			return size.Height();
		}
		return ComputeValue(property);
	}

	/// <summary>
	/// Returns the factor of the first filtered item on the Self axis for this property, or NaN
	/// when there is none or no engine.
	/// </summary>
	public double GetExtent(ShapeProperty property)
	{
		double result = double.NaN;
		if (engine != null)
		{
			Label[] items = engine.FilteredItems();
			for (int i = 0; i < items.Length; i++)
			{
				Label item = items[i];
				if (item.Property() == property && item.Axis() == Level2.Self)
				{
					return item.Factor();
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Result is the smallest of the rule's value and the values of matching engine items; items
	/// are considered only when the rule's ForAxis is not Self.
	/// </summary>
	public double Measure(LayoutRule rule)
	{
		double result = rule.Value();
		if (engine != null)
		{
			Label[] items = engine.Items();
			for (int i = 0; i < items.Length; i++)
			{
				Label item = items[i];
				if (item.Axis() == rule.Axis() && item.Name() == rule.Name() && item.Property() == rule.Property() && rule.ForAxis() != Level2.Self && item.Value() < result)
				{
					result = item.Value();
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Children are scaled first. A property with a current value is always rescaled. Without links
	/// nothing happens. Linked Bottom, CenterX, CenterY and Right are rescaled only if a linked
	/// node has a current value for the link's property. Any other linked property is rescaled.
	/// </summary>
	public void Propagate(ShapeProperty property, double factor)
	{
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			node.Propagate(property, factor);
		}
		if (current.ContainsKey(property))
		{
			SetCurrent(property, GetAmount(property) * factor);
			return;
		}
		if (!links.ContainsKey(property))
		{
			return;
		}
		switch (property)
		{
		case ShapeProperty.Bottom:
		case ShapeProperty.CenterX:
		case ShapeProperty.CenterY:
		case ShapeProperty.Right:
			break;
		default:
			SetCurrent(property, GetAmount(property) * factor);
			return;
		}
		foreach (ChartLink link in links[property])
		{
			if (link.Node().current.ContainsKey(link.Property()))
			{
				SetCurrent(property, GetAmount(property) * factor);
			}
		}
	}

	public void AddLink(ShapeProperty property, ChartLink link)
	{
		// The link's source node records this node as a dependent unless it is the same node or
		// the contexts are already linked.
		if (link.Node() != this && !IsLinked(link.Node().Context, Context))
		{
			link.Node().children.Add(this);
		}
		if (links.ContainsKey(property))
		{
			links[property].Add(link);
			return;
		}
		List<ChartLink> list = new List<ChartLink>();
		list.Add(link);
		links.Add(property, list);
	}

	public double GetRotation(ShapeProperty property)
	{
		// Converts the amount with a fixed scale of 127 per 360; an amount of 90 gives 31.75.
		return GetAmount(property) / 360.0 * 127.0;
	}

	public double GetAmount(ShapeProperty property)
	{
		return ComputeAmount(property, inherit: true);
	}

	/// <summary>
	/// True only when the property is set and its value without inheritance is nonzero.
	/// </summary>
	public bool HasValue(ShapeProperty property)
	{
		if (IsSet(property))
		{
			return ComputeAmount(property, inherit: false) != 0.0;
		}
		return false;
	}

	/// <summary>
	/// A linked property uses the first link that names a real property. A None or Undefined link
	/// counts only when it is the sole link and a current value exists, and if no link counts the
	/// defaults apply. Unlinked properties use current, then the parent when inherit is true, then
	/// defaults from the metrics.
	/// </summary>
	public double ComputeAmount(ShapeProperty property, bool inherit)
	{
		if (links.ContainsKey(property))
		{
			foreach (ChartLink link in links[property])
			{
				if (link.Property() == ShapeProperty.None || link.Property() == ShapeProperty.Undefined)
				{
					if (links[property].Count == 1 && current.ContainsKey(property))
					{
						return current[property];
					}
					continue;
				}
				ChartNode2 node = link.Node();
				double amount = node.ComputeAmount(link.Property(), inherit) * link.Factor();
				ChartFragment fragment = node.Visitor.Placement() as ChartFragment;
				// When the source placement has an aspect ratio, the linked width is limited by
				// the matching height times that ratio. A width of 200 with a height of 80 and a
				// ratio of 2 becomes 160.
				if (fragment != null && fragment.AspectRatio() != 0.0)
				{
					if (link.Property() == ShapeProperty.Width)
					{
						double height = 0.0;
						if (node.links.ContainsKey(ShapeProperty.Height))
						{
							foreach (ChartLink other in node.links[ShapeProperty.Height])
							{
								if (other.Property() == ShapeProperty.Width && other.Node() == node)
								{
									height = amount * other.Factor();
									break;
								}
							}
						}
						else
						{
							height = node.ComputeAmount(ShapeProperty.Height, inherit: false) * link.Factor();
						}
						if (height != 0.0)
						{
							double scaled = height * fragment.AspectRatio();
							if (scaled < amount)
							{
								amount = scaled;
							}
						}
					}
					else if (link.Property() == ShapeProperty.Height)
					{
						double width = 0.0;
						if (node.links.ContainsKey(ShapeProperty.Width))
						{
							foreach (ChartLink other in node.links[ShapeProperty.Width])
							{
								if (other.Property() == ShapeProperty.Height && other.Node() == node)
								{
									width = amount * other.Factor();
									break;
								}
							}
						}
						else
						{
							width = node.ComputeAmount(ShapeProperty.Width, inherit: false) * link.Factor();
						}
						if (width != 0.0)
						{
							double scaled = width / fragment.AspectRatio();
							if (scaled < amount)
							{
								amount = scaled;
							}
						}
					}
				}
				// An existing current value caps the linked amount by magnitude.
				if (current.ContainsKey(property) && Math.Abs(current[property]) < Math.Abs(amount))
				{
					amount = current[property];
				}
				return amount;
			}
		}
		else
		{
			if (current.ContainsKey(property))
			{
				return current[property];
			}
			if (Parent != null && inherit)
			{
				return Parent.ComputeAmount(property, inherit);
			}
		}
		switch (property)
		{
		case ShapeProperty.Bottom:
			return Metrics.DefaultTop() + Metrics.DefaultHeight();
		case ShapeProperty.CenterX:
			return Metrics.DefaultWidth() / 2.0;
		case ShapeProperty.CenterY:
			return Metrics.DefaultHeight() / 2.0;
		case ShapeProperty.Right:
			return Metrics.DefaultLeft() + Metrics.DefaultWidth();
		default:
			return 0.0;
		}
	}

	/// <summary>
	/// A property counts as set when it has links or a current value.
	/// </summary>
	public bool IsSet(ShapeProperty property)
	{
		if (!links.ContainsKey(property))
		{
			return current.ContainsKey(property);
		}
		return true;
	}

	/// <summary>
	/// Searches only descendants, not this node. Each child's geometry keys are checked before that
	/// child's subtree.
	/// </summary>
	public ChartNode2 FindByKey(string key)
	{
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			foreach (ChartItem2 shape in node.Geometry)
			{
				if (shape.Key() == key)
				{
					return node;
				}
			}
			ChartNode2 found = node.FindByKey(key);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike FindChild, this node itself is never tested; only its descendants are.
	/// </summary>
	public ChartNode2 FindAny(string name)
	{
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			if (node.Context.Label() == name)
			{
				return node;
			}
			ChartNode2 found = node.FindAny(name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public override string Describe()
	{
		if (model == null)
		{
			return string.Empty;
		}
		return model.ToString();
	}

	private bool IsLinked(ChartContext source, ChartContext other)
	{
		return source.Find(source, other.Label()) != null;
	}

	private void PushDescendants(Stack<ChartNode2> stack)
	{
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			stack.Push(node);
			node.PushDescendants(stack);
		}
	}

	/// <summary>
	/// Self yields only this node and None yields nothing. Otherwise children are matched by label,
	/// or, when the name is empty, by kind Any or a tag match on their geometry. Descendants
	/// repeats the match at every depth.
	/// </summary>
	public List<ChartNode2> Select(Level2 axis, string name, AlignmentKind kind)
	{
		List<ChartNode2> list = new List<ChartNode2>();
		Collect(this, axis, name, kind, list);
		return list;
	}

	private void Collect(ChartNode2 node, Level2 axis, string name, AlignmentKind kind, List<ChartNode2> result)
	{
		if (axis == Level2.Self)
		{
			result.Add(node);
			return;
		}
		if (axis == Level2.None)
		{
			return;
		}
		foreach (ChartItem2 item in node.Nodes())
		{
			ChartNode2 child = (ChartNode2)item;
			if (name == child.Context.Label())
			{
				result.Add(child);
			}
			else if (string.IsNullOrEmpty(name))
			{
				bool matched = kind == AlignmentKind.Any;
				if (!matched)
				{
					foreach (ChartItem2 shape in child.Geometry)
					{
						if (shape.Matches(shape.Tag(), kind))
						{
							matched = true;
						}
					}
				}
				if (matched)
				{
					result.Add(child);
				}
			}
			// Recursion happens even when a child did not match, so matches deeper down are still
			// found.
			if (axis == Level2.Descendants)
			{
				Collect(child, axis, name, kind, result);
			}
		}
	}

	/// <summary>
	/// Adjusts an offset so the box moved by it lies inside the slide. With OffsetX 900, offset 50,
	/// extent 100 and slide width 960, the right edge would be 1050, so the offset becomes −40. A
	/// left edge below zero is pushed back to zero.
	/// </summary>
	private LayoutSize ClampToSlide(LayoutSize size)
	{
		double width = size.Width();
		double height = size.Height();
		AvailableSize slide = Context.Document().SlideSize();
		double left = Metrics.OffsetX() + size.Width();
		double right = left + Metrics.Extent();
		if (left < 0.0)
		{
			width -= left;
		}
		else if (right > slide.Width())
		{
			width -= right - slide.Width();
		}
		double top = Metrics.OffsetY() + size.Height();
		double bottom = top + Metrics.Depth();
		if (top < 0.0)
		{
			height -= top;
		}
		else if (bottom > slide.Height())
		{
			height -= bottom - slide.Height();
		}
		return new LayoutSize(width, height);
	}

	/// <summary>
	/// Maps the role parameter to a state; a missing parameter or any text that matches none of the
	/// compared strings gives None.
	/// </summary>
	public ItemState ResolveKind(ChartContext source)
	{
		string text = source.GetParameter(ItemKind.Role, this);
		if (text == null)
		{
			return ItemState.None;
		}
		if (text == Spire.Presentation.Collections.TextLineFormatCollection.b("", 11))
		{
			return ItemState.Start;
		}
		if (text == Spire.Presentation.Collections.TextLineFormatCollection.b("", 15))
		{
			return ItemState.Center;
		}
		if (text == Spire.Presentation.Collections.TextLineFormatCollection.b("", 8))
		{
			return ItemState.End;
		}
		if (text == Spire.Presentation.Collections.TextLineFormatCollection.b(" ", 12))
		{
			return ItemState.None;
		}
		return ItemState.None;
	}

	/// <summary>
	/// Returns the direct children whose visitor is not a GridPanel.
	/// </summary>
	public List<ChartNode2> GetTextNodes()
	{
		List<ChartNode2> list = new List<ChartNode2>();
		foreach (ChartItem2 item in Nodes())
		{
			ChartNode2 node = (ChartNode2)item;
			if (!(node.visitor is GridPanel))
			{
				list.Add(node);
			}
		}
		return list;
	}

	/// <summary>
	/// Requires content and a nonzero width and height. A GroupMarker visitor passes the visibility
	/// test, a GroupNode passes only if not hidden, and any other visitor fails.
	/// </summary>
	public bool IsEnabled()
	{
		if (metrics.Content() == null)
		{
			return false;
		}
		if (!(visitor is GroupMarker))
		{
			if (!(visitor is GroupNode))
			{
				return false;
			}
			if (metrics.IsHidden())
			{
				return false;
			}
		}
		if (metrics.Width() == 0.0)
		{
			return false;
		}
		return metrics.Height() != 0.0;
	}
}
