/*
 * Groups child slides under one slide that carries a location and a viewport, and renders by
 * passing its transform down to each child. Both setters reject null and store clones. Adding a
 * child recalculates the group's bounds.
 */
using System;

internal sealed partial class SlideGroup : Slide2, ISlideCollection
{
	[System.Runtime.CompilerServices.SpecialName]
	public PointOffset GetLocation()
	{
		return location;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocation(PointOffset value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 17));
		}
		location = value.Clone();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Viewport GetViewport()
	{
		return viewport;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetViewport(Viewport value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 18));
		}
		viewport = value.Clone();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return children.Count();
	}

	public Slide2[] Items()
	{
		return children.Items();
	}

	public bool Contains(Slide2 item)
	{
		return children.Contains(item);
	}

	public SlideGroup(DocumentContext context, SlideGroup parent) : base(context, parent)
	{
		children = new SlideList();
		location = new PointOffset(0.0, 0.0);
		viewport = new Viewport(0.0, 0.0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ISlideList GetChildren()
	{
		return children;
	}

	internal void Add(Slide2 item)
	{
		children.Add(item);
		// Bounds are refreshed after each addition rather than on demand.
		UpdateBounds();
	}

	internal override void RenderCore(PageRenderer renderer, Transform transform)
	{
		// Without an incoming transform, the group's own transform is passed to the children as it
		// is.
		Transform current = GetTransform();
		if (transform != null)
		{
			// The own transform is cloned before combining, so Multiply works on a copy rather
			// than on the object GetTransform returned.
			current = GetTransform().Clone();
			current.Multiply(transform);
		}
		Slide2[] items = children.Items();
		for (int i = 0; i < items.Length; i++)
		{
			items[i].Render(renderer, current);
		}
	}
}
