/*
 * Bundles the graphic frame, clip state, outline path, active slide and background renderer for
 * one shape into a mutable holder with no logic of its own, so they can be passed around together.
 */
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal sealed class SlideShapeState
{
	private GraphicFrame frame;
	private ClipState shape;
	private GraphicsPath outline;
	private ActiveSlide slide;
	private BackgroundRenderer owner;
	/// <summary>
	/// Assigns all five values through the setters without checking for null. Each can be replaced
	/// later.
	/// </summary>
	public SlideShapeState(GraphicFrame frame, ClipState shape, GraphicsPath outline, ActiveSlide slide, BackgroundRenderer owner)
	{
		this.Frame = frame;
		this.Shape = shape;
		this.Outline = outline;
		this.Slide = slide;
		this.Owner = owner;
	}
	public GraphicFrame Frame
	{
		get
		{
			return this.frame;
		}
		set
		{
			this.frame = value;
		}
	}
	public ClipState Shape
	{
		get
		{
			return this.shape;
		}
		set
		{
			this.shape = value;
		}
	}
	public GraphicsPath Outline
	{
		get
		{
			return this.outline;
		}
		set
		{
			this.outline = value;
		}
	}
	public ActiveSlide Slide
	{
		get
		{
			return this.slide;
		}
		set
		{
			this.slide = value;
		}
	}
	public BackgroundRenderer Owner
	{
		get
		{
			return this.owner;
		}
		set
		{
			this.owner = value;
		}
	}
}
