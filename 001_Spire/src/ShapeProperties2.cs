/*
 * Holds the fill, line, effect, text, geometry, style, arrow and display settings of one shape as
 * independently settable properties, and produces deep copies of them. The public constructor
 * starts with a default geometry, style reference and fill provider. Clone and Duplicate both go
 * through the private copy constructor. It copies each non-null reference member through that
 * member's own copy method and keeps nulls as nulls.
 */
using System;
using Spire.Presentation.Collections;

internal sealed class ShapeProperties2 : ICloneable
{
	private ShapeCloneBase fillFormat;
	private ShapeCloneBase lineFormat;
	private ShapeCloneBase effectFormat;
	private IFormulaScope textBody;
	private ShapeGeometry geometry;
	private StyleReference styleSource;
	private FillProvider fillStyle;
	private OutlineProvider outlineStyle;
	private ShadowFormat shadow;
	private PointKind transform;
	private double opacity;
	private bool visible = true;
	private BlendModeKind blendMode = BlendModeKind.Normal;
	private bool hasOutline;
	private HyperlinkInfo hyperlink;
	private bool isEnabled = true;
	private TagCollection tags;
	private ArrowStyle startArrow;
	private ArrowStyle endArrow;
	private bool isDirty;
	/// <summary>
	/// New instances start with non-null Geometry, StyleSource and FillStyle. A copy can still
	/// carry nulls if its source had them.
	/// </summary>
	public ShapeProperties2()
	{
		this.Geometry = new DefaultGeometry();
		this.StyleSource = new DefaultStyleReference();
		this.FillStyle = new DefaultFillProvider();
	}
	public ShapeCloneBase FillFormat
	{
		get
		{
			return this.fillFormat;
		}
		set
		{
			this.fillFormat = value;
		}
	}
	public ShapeCloneBase LineFormat
	{
		get
		{
			return this.lineFormat;
		}
		set
		{
			this.lineFormat = value;
		}
	}
	public ShapeCloneBase EffectFormat
	{
		get
		{
			return this.effectFormat;
		}
		set
		{
			this.effectFormat = value;
		}
	}
	public IFormulaScope TextBody
	{
		get
		{
			return this.textBody;
		}
		set
		{
			this.textBody = value;
		}
	}
	public ShapeGeometry Geometry
	{
		get
		{
			return this.geometry;
		}
		set
		{
			this.geometry = value;
		}
	}
	public StyleReference StyleSource
	{
		get
		{
			return this.styleSource;
		}
		set
		{
			this.styleSource = value;
		}
	}
	/// <summary>
	/// Assigning the instance already held does nothing. Any other value is stored as the result of
	/// value.Copy() rather than value itself, so what reads back is that copy. Null clears the
	/// provider.
	/// </summary>
	public FillProvider FillStyle
	{
		get
		{
			return this.fillStyle;
		}
		set
		{
			if (this.fillStyle == value)
			{
				return;
			}
			this.fillStyle = (value != null) ? value.Copy() : null;
		}
	}
	public OutlineProvider OutlineStyle
	{
		get
		{
			return this.outlineStyle;
		}
		set
		{
			this.outlineStyle = value;
		}
	}
	public ShadowFormat Shadow
	{
		get
		{
			return this.shadow;
		}
		set
		{
			this.shadow = value;
		}
	}
	public PointKind Transform
	{
		get
		{
			return this.transform;
		}
		set
		{
			this.transform = value;
		}
	}
	/// <summary>
	/// Only negative values are rejected. There is no upper bound, and NaN gets through because
	/// comparisons with NaN are false.
	/// </summary>
	public double Opacity
	{
		get
		{
			return this.opacity;
		}
		set
		{
			if (value < 0.0)
			{
				throw new ArgumentOutOfRangeException(TextLineFormatCollection.DecodeString("", 1));
			}
			this.opacity = value;
		}
	}
	public bool Visible
	{
		get
		{
			return this.visible;
		}
		set
		{
			this.visible = value;
		}
	}
	public BlendModeKind BlendMode
	{
		get
		{
			return this.blendMode;
		}
		set
		{
			this.blendMode = value;
		}
	}
	public bool HasOutline
	{
		get
		{
			return this.hasOutline;
		}
		set
		{
			this.hasOutline = value;
		}
	}
	public HyperlinkInfo Hyperlink
	{
		get
		{
			return this.hyperlink;
		}
		set
		{
			this.hyperlink = value;
		}
	}
	public bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}
	public TagCollection Tags
	{
		get
		{
			return this.tags;
		}
		set
		{
			this.tags = value;
		}
	}
	public ArrowStyle StartArrow
	{
		get
		{
			return this.startArrow;
		}
		set
		{
			this.startArrow = value;
		}
	}
	public ArrowStyle EndArrow
	{
		get
		{
			return this.endArrow;
		}
		set
		{
			this.endArrow = value;
		}
	}
	/// <summary>
	/// A plain flag. Setting other properties does not change it; it is only stored and carried
	/// over by Duplicate.
	/// </summary>
	public bool IsDirty
	{
		get
		{
			return this.isDirty;
		}
		set
		{
			this.isDirty = value;
		}
	}
	/// <summary>
	/// Returns the same deep copy as Duplicate, typed as object for ICloneable.
	/// </summary>
	public object Clone()
	{
		return this.Duplicate();
	}
	public ShapeProperties2 Duplicate()
	{
		return new ShapeProperties2(this);
	}
	/// <summary>
	/// Reference members are copied through their own CreateCopy or Copy methods when non-null.
	/// Transform, Opacity, Visible, BlendMode, HasOutline, IsEnabled and IsDirty are assigned as
	/// they stand. Assignments go through the setters, so FillStyle passes through its setter's
	/// copy step and Opacity is checked again against the non-negative rule.
	/// </summary>
	private ShapeProperties2(ShapeProperties2 source)
	{
		this.FillFormat = (source.fillFormat != null) ? source.fillFormat.CreateCopy() : null;
		this.LineFormat = (source.lineFormat != null) ? source.lineFormat.CreateCopy() : null;
		this.EffectFormat = (source.effectFormat != null) ? source.EffectFormat.CreateCopy() : null;
		this.TextBody = (source.textBody != null) ? source.textBody.Copy() : null;
		this.Geometry = (source.geometry != null) ? source.geometry.CreateCopy() : null;
		this.StyleSource = (source.styleSource != null) ? source.StyleSource.Copy() : null;
		this.FillStyle = (source.fillStyle != null) ? source.fillStyle.Copy() : null;
		this.OutlineStyle = (source.outlineStyle != null) ? source.outlineStyle.Copy() : null;
		this.Shadow = (source.shadow != null) ? source.shadow.Copy() : null;
		this.Transform = source.transform;
		this.Opacity = source.opacity;
		this.Visible = source.visible;
		this.BlendMode = source.blendMode;
		this.HasOutline = source.hasOutline;
		this.Hyperlink = (source.hyperlink != null) ? source.hyperlink.Copy() : null;
		this.IsEnabled = source.isEnabled;
		this.Tags = (source.tags != null) ? source.tags.Copy() : null;
		this.StartArrow = (source.startArrow != null) ? source.startArrow.Copy() : null;
		this.EndArrow = (source.endArrow != null) ? source.endArrow.Copy() : null;
		this.IsDirty = source.isDirty;
	}
}
