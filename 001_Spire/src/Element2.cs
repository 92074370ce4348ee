/*
 * Builds a tree of Element2 nodes that mirrors a tree of ElementBase2 shapes, then offers lookups
 * and an initialization pass over it. Create picks a concrete element for each shape type, sets
 * its builder, parent and source, attaches it to the parent's Children, and recurses into the
 * Items of four container shape kinds. FindChild, FindAncestor, FindByLabel, GetStack and GetQueue
 * search that tree downward or upward. Initialize must run after the tree is built: it walks it
 * top-down, setting each node's Scale from its child groups.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal abstract partial class Element2
{
	/// <summary>
	/// Stays 0 unless Initialize finds a Scale entry in a child ElementContainer backed by a
	/// Group2.
	/// </summary>
	internal double Scale;

	private ShapeGroupBuilder builder;

	private Element2 parent;

	/// <summary>
	/// Created on first access through Children, so nodes without children never allocate a list.
	/// </summary>
	private ChildList children;

	internal ElementBase2 Source;

	public abstract string Label { get; }

	public Element2 ParentModel
	{
		get
		{
			return parent;
		}
	}

	/// <summary>
	/// Counts the ancestors: the root gives 0, and a grandchild of the root gives 2.
	/// </summary>
	public int Rank
	{
		get
		{
			int num = 0;
			Element2 element = this;
			while (element.ParentModel != null)
			{
				num++;
				element = element.ParentModel;
			}
			return num;
		}
	}

	public ChildList Children
	{
		get
		{
			if (children == null)
			{
				children = new ChildList();
			}
			return children;
		}
	}

	public ShapeGroupBuilder Builder
	{
		get
		{
			return builder;
		}
	}

	/// <summary>
	/// Returns null for a shape of any other type; that shape is then neither attached to the
	/// parent nor descended into. Both null checks throw ArgumentNullException with the shape
	/// message as the parameter name.
	/// </summary>
	public static Element2 Create(ShapeGroupBuilder builder, ElementBase2 shape, Element2 parent)
	{
		if (builder == null)
		{
			throw new ArgumentNullException($"Unknown shape {shape} found");
		}
		if (shape == null)
		{
			throw new ArgumentNullException($"Unknown shape {shape} found");
		}
		Element2 element = null;
		if (shape is TextStyleSerializer)
		{
			element = new ChartContext((TextStyleSerializer)shape);
		}
		else if (shape is PageSettings2)
		{
			element = new Marker((PageSettings2)shape);
		}
		else if (shape is Paragraph2)
		{
			element = ShapeBase.CreateFor((Paragraph2)shape);
		}
		else if (shape is LayoutSerializer)
		{
			element = new Box2((LayoutSerializer)shape);
		}
		else if (shape is Page)
		{
			element = new Note((Page)shape);
		}
		else if (shape is Column2)
		{
			element = new RouteTableBuilder((Column2)shape);
		}
		else if (shape is Group2)
		{
			element = new ElementContainer((Group2)shape);
		}
		else if (shape is ParagraphSpacing2)
		{
			element = new Label((ParagraphSpacing2)shape);
		}
		else if (shape is ElementCollection2)
		{
			element = new Container(builder, (ElementCollection2)shape);
		}
		else if (shape is Cell3)
		{
			element = new Figure((Cell3)shape);
		}
		else if (shape is ParagraphProperties2)
		{
			element = new LayoutRule((ParagraphProperties2)shape);
		}
		if (element == null)
		{
			return null;
		}
		// These are assigned after the constructor, so constructors of the concrete types cannot
		// read builder, parent or Source.
		element.builder = builder;
		element.parent = parent;
		element.Source = shape;
		if (parent != null)
		{
			// The node is attached before its own children are created, so siblings keep the order
			// of the source Items.
			parent.Children.Add(element);
		}
		// Only these four shape kinds recurse here; Container receives the builder in its
		// constructor instead.
		if (shape is TextStyleSerializer)
		{
			AddChildren(builder, ((TextStyleSerializer)shape).Items, element);
		}
		else if (shape is PageSettings2)
		{
			AddChildren(builder, ((PageSettings2)shape).Items, element);
		}
		else if (shape is Group2)
		{
			AddChildren(builder, ((Group2)shape).Items, element);
		}
		else if (shape is Column2)
		{
			AddChildren(builder, ((Column2)shape).Items, element);
		}
		return element;
	}

	private static void AddChildren(ShapeGroupBuilder builder, ItemCollection3 items, Element2 parent)
	{
		foreach (ElementBase2 item in items)
		{
			Create(builder, item, parent);
		}
	}

	public virtual void Apply(ChartNode2 node, ChartItem2 item)
	{
	}

	/// <summary>
	/// Calls are compiled only in DEBUG builds; each level lengthens indent by the same suffix.
	/// </summary>
	[Conditional("DEBUG")]
	public virtual void Dump(string indent)
	{
		Console.WriteLine(string.Concat(indent, string.Format(fileformatversions.getString(101, 9), GetType().Name, Label)));
		if (Children.GetCount() <= 0)
		{
			return;
		}
		indent += fileformatversions.getString(101, 9);
		foreach (Element2 item in Children)
		{
			item.Dump(indent);
		}
	}

	/// <summary>
	/// All direct children are checked before any Container is searched, so a direct match wins
	/// over a nested one. Containers are searched through GetChildren(item), not their Children
	/// list.
	/// </summary>
	public T0 FindChild<T0>(ChartItem2 item) where T0 : Element2
	{
		Type type = typeof(T0);
		foreach (Element2 child in Children)
		{
			if (type.IsAssignableFrom(child.GetType()))
			{
				return (T0)child;
			}
		}
		foreach (Element2 child in Children)
		{
			Container container = child as Container;
			if (container != null)
			{
				Element2 found = FindIn(container, type, item);
				if (found != null)
				{
					return (T0)found;
				}
			}
		}
		return null;
	}

	public T0 FindAncestor<T0>() where T0 : Element2
	{
		Element2 element = ParentModel;
		Type type = typeof(T0);
		while (element != null)
		{
			if (type.IsAssignableFrom(element.GetType()))
			{
				return (T0)element;
			}
			element = element.ParentModel;
		}
		return null;
	}

	/// <summary>
	/// Descendants are pushed in pre-order, so popping returns the last-visited node first.
	/// </summary>
	public Stack<T0> GetStack<T0>(Element2 exclude) where T0 : Element2
	{
		Stack<T0> stack = new Stack<T0>();
		Collect(exclude, stack);
		return stack;
	}

	public Queue<T0> GetQueue<T0>(Element2 exclude) where T0 : Element2
	{
		Queue<T0> queue = new Queue<T0>();
		Collect(exclude, queue);
		return queue;
	}

	/// <summary>
	/// Searches model rather than this. Each level's children are compared before recursing, and
	/// labels use string equality.
	/// </summary>
	public Element2 FindByLabel(Element2 model, string label)
	{
		foreach (Element2 item in model.Children)
		{
			if (item.Label == label)
			{
				return item;
			}
		}
		foreach (Element2 item2 in model.Children)
		{
			Element2 found = FindByLabel(item2, label);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same two passes as FindChild, one Container level at a time.
	/// </summary>
	private Element2 FindIn(Container container, Type type, ChartItem2 item)
	{
		ChildList list = container.GetChildren(item);
		foreach (Element2 child in list)
		{
			if (type.IsAssignableFrom(child.GetType()))
			{
				return child;
			}
		}
		foreach (Element2 child in list)
		{
			Container inner = child as Container;
			if (inner != null)
			{
				Element2 found = FindIn(inner, type, item);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	private void Collect<T0>(Element2 exclude, Stack<T0> stack) where T0 : Element2
	{
		foreach (Element2 item in Children)
		{
			T0 val = item as T0;
			// exclude is compared by reference, so only that exact node is skipped.
			if (val != null && val != exclude)
			{
				stack.Push(val);
			}
			item.Collect(exclude, stack);
		}
	}

	private void Collect<T0>(Element2 exclude, Queue<T0> queue) where T0 : Element2
	{
		foreach (Element2 item in Children)
		{
			T0 val = item as T0;
			if (val != null && val != exclude)
			{
				queue.Enqueue(val);
			}
			item.Collect(exclude, queue);
		}
	}

	/// <summary>
	/// RunInitialization runs before Scale is read, so an override sees the previous Scale, which
	/// is 0 on the first call.
	/// </summary>
	public void Initialize()
	{
		RunInitialization();
		foreach (Element2 item in Children)
		{
			if (!(item is ElementContainer) || !(item.Source is Group2))
			{
				continue;
			}
			Group2 group = (Group2)item.Source;
			for (int i = 0; i < group.GetCount(); i++)
			{
				ParagraphSpacing2 spacing = group.GetItem(i);
				if (spacing.Property == ShapeProperty.Scale)
				{
					// Later entries overwrite earlier ones: entries 1.5 then 2 leave Scale at 2.
					Scale = spacing.Value;
				}
			}
		}
		// Children are initialized only after this node's Scale is set.
		foreach (Element2 item in Children)
		{
			item.Initialize();
		}
	}

	protected virtual void RunInitialization()
	{
	}

	protected Element2()
	{
	}
}
