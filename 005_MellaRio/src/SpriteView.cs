/*
 * Holds the view state of one sprite: an owned SceneNode built from a layout, source and options,
 * several boolean flags, style, kind, order, two anchors, a caption, a target string and a list of
 * text runs. Most members are plain getters and setters, and each explicit ISpriteView member
 * forwards to one of them or reads the field directly. CanRender, HasValidTarget and CanSelect
 * combine the flags with checks on the node and on a shape taken from it. ComputeIndex and
 * ComputeOffset derive sizes from the node's font. The angle methods sort the angle into four
 * quadrant codes, and Dispose releases the node and the runs.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

internal partial class SpriteView : ISpriteView
{
	private SceneNode node;

	private bool isMarked;

	private bool isSelected;

	private bool isLocked;

	private bool isReady;

	private bool isHighlighted;

	private bool isPinned;

	private sprᵮ style;

	private SpriteKind kind;

	private int order;

	private sprἂ startAnchor;

	private sprἂ endAnchor;

	private bool isActive;

	private string caption;

	private bool isGrouped;

	private string target;

	private ItemList items;

	internal RectangleF bounds;

	internal RectangleF viewport;

	internal RectangleF extent;

	internal PointF originPoint;

	internal PointF cursorPoint;

	internal PointF anchorPoint;

	/// <summary>
	/// Read by IsFacingDown and IsAngleInRange, which compare it with multiples of π, so it is in
	/// radians.
	/// </summary>
	internal double angle;

	internal bool isFlipped;

	private bool disposed;

	/// <summary>
	/// Builds the owned SceneNode first. Every flag except isActive starts false, and the target
	/// starts null, so CanRender and HasValidTarget depend on the other checks until SetTarget is
	/// called.
	/// </summary>
	internal SpriteView(Layout2 layout, object source, RenderOptions options)
	{
		isActive = true;
		caption = "";
		items = new ItemList();
		node = new SceneNode(layout, source, options);
		isMarked = false;
		isSelected = false;
		isLocked = false;
		isReady = false;
		isHighlighted = false;
		isPinned = false;
		style = sprᵮ.ᜀ;
		kind = SpriteKind.ᜀ;
		order = 0;
		startAnchor = sprἂ.ᜁ;
		endAnchor = sprἂ.ᜁ;
		target = null;
		originPoint = PointF.Empty;
		cursorPoint = PointF.Empty;
		anchorPoint = PointF.Empty;
		items = new ItemList();
	}

	[SpecialName]
	internal SceneNode GetDocument()
	{
		return node;
	}

	[SpecialName]
	public sprῲ Source()
	{
		return node;
	}

	sprῲ ISpriteView.ᜀ()
	{
		return this.Source();
	}

	[SpecialName]
	internal bool CanRender()
	{
		// Any one condition is enough, and evaluation stops at the first true one. Unlike
		// HasValidTarget, pinned and ready count here without any check on the node's shape.
		return (Target() != null && Target().Length > 0) || IsPinned() || __ne22aa5195d3e052c35b9387e() || IsReady() || __nf49f21b85715087a7275ff65() || __n956e6de7a9f35b6174829277();
	}

	[SpecialName]
	bool ISpriteView.ᜁ()
	{
		return isSelected;
	}

	[SpecialName]
	public void SetSelected(bool value)
	{
		isSelected = value;
	}

	void ISpriteView.ᜀ(bool A_0)
	{
		this.SetSelected(A_0);
	}

	[SpecialName]
	public bool IsLocked()
	{
		return isLocked;
	}

	bool ISpriteView.ᜂ()
	{
		return this.IsLocked();
	}

	[SpecialName]
	public void SetLocked(bool value)
	{
		isLocked = value;
	}

	void ISpriteView.ᜁ(bool A_0)
	{
		this.SetLocked(A_0);
	}

	[SpecialName]
	public bool IsReady()
	{
		return isReady;
	}

	bool ISpriteView.ᜃ()
	{
		return this.IsReady();
	}

	[SpecialName]
	public void SetReady(bool value)
	{
		isReady = value;
	}

	void ISpriteView.ᜂ(bool A_0)
	{
		this.SetReady(A_0);
	}

	[SpecialName]
	bool ISpriteView.ᜄ()
	{
		return isHighlighted;
	}

	[SpecialName]
	public void SetHighlighted(bool value)
	{
		this.isHighlighted = value;
	}

	void ISpriteView.ᜃ(bool A_0)
	{
		this.SetHighlighted(A_0);
	}

	[SpecialName]
	bool ISpriteView.ᜅ()
	{
		return isMarked;
	}

	[SpecialName]
	public void SetMarked(bool value)
	{
		isMarked = value;
	}

	void ISpriteView.ᜄ(bool A_0)
	{
		this.SetMarked(A_0);
	}

	[SpecialName]
	public bool IsPinned()
	{
		return isPinned;
	}

	bool ISpriteView.ᜆ()
	{
		return this.IsPinned();
	}

	[SpecialName]
	public void SetPinned(bool value)
	{
		isPinned = value;
	}

	void ISpriteView.ᜅ(bool A_0)
	{
		this.SetPinned(A_0);
	}

	[SpecialName]
	sprᵮ ISpriteView.ᜇ()
	{
		// The stored style is returned only when both node checks hold. Otherwise sprᵮ.ᜉ is
		// returned, whatever SetStyle last stored.
		if (node.ᜋ() && node.__n9ba8e90e2376b82eff7294a5())
		{
			return style;
		}
		return sprᵮ.ᜉ;
	}

	[SpecialName]
	public void SetStyle(sprᵮ value)
	{
		style = value;
	}

	[SpecialName]
	public SpriteKind Kind()
	{
		return kind;
	}

	SpriteKind ISpriteView.ᜈ()
	{
		return this.Kind();
	}

	[SpecialName]
	public void SetKind(SpriteKind value)
	{
		kind = value;
	}

	[SpecialName]
	int ISpriteView.ᜉ()
	{
		return order;
	}

	[SpecialName]
	public void SetOrder(int value)
	{
		order = value;
	}

	[SpecialName]
	public sprἂ StartAnchor()
	{
		return startAnchor;
	}

	sprἂ ISpriteView.ᜊ()
	{
		return this.StartAnchor();
	}

	[SpecialName]
	public void SetStartAnchor(sprἂ value)
	{
		startAnchor = value;
	}

	[SpecialName]
	sprἂ ISpriteView.ᜋ()
	{
		return endAnchor;
	}

	[SpecialName]
	public void SetEndAnchor(sprἂ value)
	{
		endAnchor = value;
	}

	[SpecialName]
	string ISpriteView.ᜌ()
	{
		return caption;
	}

	[SpecialName]
	public void SetCaption(string value)
	{
		caption = value;
	}

	[SpecialName]
	public bool IsActive()
	{
		return isActive;
	}

	bool ISpriteView.ᜍ()
	{
		return this.IsActive();
	}

	[SpecialName]
	public void SetActive(bool A_0)
	{
		isActive = A_0;
	}

	void ISpriteView.ᜆ(bool A_0)
	{
		this.SetActive(A_0);
	}

	[SpecialName]
	bool ISpriteView.ᜎ()
	{
		return isGrouped;
	}

	[SpecialName]
	public void SetGrouped(bool A_0)
	{
		isGrouped = A_0;
	}

	void ISpriteView.ᜇ(bool A_0)
	{
		this.SetGrouped(A_0);
	}

	[SpecialName]
	public string Target()
	{
		return target;
	}

	string ISpriteView.ᜏ()
	{
		return this.Target();
	}

	[SpecialName]
	public void SetTarget(string value)
	{
		target = value;
	}

	[SpecialName]
	internal bool HasValidTarget()
	{
		// A non-empty target or any of the three flag methods accepts at once. Otherwise the shape
		// is taken from the node, either directly or through its GroupNode. Ready then needs
		// shape.ᜯ(), and pinned needs shape.ᜍ(). If there is no shape, the result is false.
		sprᾪ shape = null;
		if (Target() != null && Target() != "")
		{
			return true;
		}
		if (__nf49f21b85715087a7275ff65())
		{
			return true;
		}
		if (__ne22aa5195d3e052c35b9387e())
		{
			return true;
		}
		if (__n956e6de7a9f35b6174829277())
		{
			return true;
		}
		if (node.ᜐ() is sprᾪ)
		{
			shape = (sprᾪ)node.ᜐ();
		}
		else if (node.ᜐ() is GroupNode)
		{
			shape = ((GroupNode)node.ᜐ()).lov().ᜁ();
		}
		if (shape != null && shape.ᜯ() && IsReady())
		{
			return true;
		}
		return shape != null && shape.ᜍ() && IsPinned();
	}

	[SpecialName]
	public IItemList Items()
	{
		return items;
	}

	IItemList ISpriteView.ᜐ()
	{
		return this.Items();
	}

	[SpecialName]
	internal bool HasItems()
	{
		return items.Count > 0;
	}

	[SpecialName]
	internal bool CanSelect()
	{
		// This needs __nf49… to be true and the other two checks to be false. It then rejects the
		// same shape-and-ready and shape-and-pinned pairs that HasValidTarget accepts. A node with
		// no shape passes.
		sprᾪ shape = null;
		if (!__nf49f21b85715087a7275ff65())
		{
			return false;
		}
		if (__ne22aa5195d3e052c35b9387e())
		{
			return false;
		}
		if (__n956e6de7a9f35b6174829277())
		{
			return false;
		}
		if (node.ᜐ() is sprᾪ)
		{
			shape = (sprᾪ)node.ᜐ();
		}
		else if (node.ᜐ() is GroupNode)
		{
			shape = ((GroupNode)node.ᜐ()).lov().ᜁ();
		}
		if (shape != null && shape.ᜯ() && IsReady())
		{
			return false;
		}
		return shape == null || !shape.ᜍ() || !IsPinned();
	}

	[SpecialName]
	internal int ComputeIndex()
	{
		sprᾪ shape = null;
		if (node.ᜐ() is sprᾪ)
		{
			shape = (sprᾪ)node.ᜐ();
		}
		else if (node.ᜐ() is GroupNode)
		{
			shape = ((GroupNode)node.ᜐ()).lov().ᜁ();
		}
		// With no shape, or when shape.ᝑ() holds, the fixed value 27 is used instead of the
		// font-based size.
		if (shape == null || shape.ᝑ())
		{
			return 27;
		}
		return ScaledFontSize();
	}

	private int ScaledFontSize()
	{
		// With no font on the node, the size is 0 and the minimum of 3 is skipped.
		if (GetDocument().__nf49f21b85715087a7275ff65() == null)
		{
			return 0;
		}
		// A font size of 6 or less uses 0.6, and a larger one uses 0.465. For example, a node
		// value of 10 with font size 8 passes 4.65 to Units.ᜄ. Any result below 3 is raised to 3.
		float factor = (GetDocument().__nf49f21b85715087a7275ff65().Size <= 6f) ? 0.6f : 0.465f;
		int size = Units.ᜄ(GetDocument().ᜌ() * factor);
		return (size >= 3) ? size : 3;
	}

	[SpecialName]
	internal int ComputeOffset()
	{
		// This is 0 when the node has no font. Otherwise it is the node value passed through
		// Units.ᜄ without scaling.
		return (GetDocument().__nf49f21b85715087a7275ff65() != null) ? Units.ᜄ(GetDocument().ᜌ()) : 0;
	}

	[SpecialName]
	internal bool IsFacingDown()
	{
		// Both bounds are strict: the angle must lie between -3π/2 and -π/2.
		return angle > -4.71238898038469 && angle < -1.5707963267948966;
	}

	[SpecialName]
	internal bool IsAngleInRange()
	{
		double tolerance = 0.008697830681563268;
		// True for angles from -π up to just above zero, or for angles below -2π plus the
		// tolerance.
		return (angle < tolerance && angle > -3.141592653589793) || angle < -6.283185307179586 + tolerance;
	}

	[SpecialName]
	internal int GetQuadrant()
	{
		// Not facing down gives 2 when in range and 1 otherwise. Facing down gives 3 when in range
		// and 4 otherwise. For example, -0.785 gives 2, and -2.0 gives 3.
		if (!IsFacingDown())
		{
			return IsAngleInRange() ? 2 : 1;
		}
		if (IsAngleInRange())
		{
			return 3;
		}
		return 4;
	}

	~SpriteView()
	{
		// The finalizer passes false, so only the disposed flag is set. The node and the runs are
		// left alone because they are managed objects.
		Dispose5(false);
	}

	public void Dispose()
	{
		Dispose5(true);
		// This runs after cleanup so the finalizer does not run the dispose path again.
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose5(bool disposing)
	{
		// The guard makes later calls do nothing, whether they come from Dispose or from the
		// finalizer.
		if (!disposed)
		{
			if (disposing)
			{
				if (node != null)
				{
					node.Dispose();
				}
				if (items != null)
				{
					// Each non-null run is disposed, but the list keeps its entries afterwards.
					for (int i = 0; i < items.Count; i++)
					{
						TextRun2 run = items.ᜁ(i);
						if (run != null)
						{
							run.Dispose();
						}
					}
				}
			}
			disposed = true;
		}
	}
}
