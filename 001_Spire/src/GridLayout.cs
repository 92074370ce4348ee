/*
 * Draws a shape as a rectangle at its computed position and size, either onto a GDI+ image or
 * through a ShapeRenderer3 writer, and serializes a header plus any pattern, texture or picture
 * image. Both render paths keep the same order: skip hidden shapes and empty sequences, refresh
 * the cache, apply the shape transform and clip, let effects draw, fall back to plain fill and
 * outline, then pass on to animation effects and the body's children. Position, size, layer and
 * state setters first check that a picture fill allows edits, and updateFillOnly narrows cache
 * refreshes to the picture fill.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;

using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Entity;

internal class GridLayout : ShapeRenderer
{
	/// <summary>
	/// When true, UpdateCache refreshes only a picture fill's cache instead of running the full
	/// base refresh.
	/// </summary>
	internal bool updateFillOnly;

	internal GridLayout(ItemContainer3 container) : base(container)
	{
	}

	internal GridLayout(ItemContainer3 container, SlideTiming timing)
		: base(container, timing)
	{
	}

	public override void Save(Stream stream)
	{
		BinaryWriter binaryWriter = new BinaryWriter(stream);
		binaryWriter.Write(288424245);
		binaryWriter.Write((byte)2);
		GetParentGroup().Write(binaryWriter);
		// Image data, preceded by the byte 17, is appended only for fills that draw from an image
		// and only when the id resolves in the container's image store; otherwise nothing follows
		// the parent group.
		if (GetGeometry().GetFillType() == FillType.Pattern
			|| GetGeometry().GetFillType() == FillType.Texture
			|| GetGeometry().GetFillType() == FillType.Picture)
		{
			ImagePart2 image = GetContainer().GetContext().GetImages().FindImage(GetGeometry().GetImageId());
			if (image != null)
			{
				binaryWriter.Write((byte)17);
				image.imageData.Write(binaryWriter);
			}
		}
	}

	internal override void Render(Image image, TransformMatrix matrix, ArrayList parents, ArrayList transforms, RenderContext2 context)
	{
		if (GetHidden())
		{
			return;
		}
		// An empty sequence whose body has a null or zero-length item list draws nothing at all,
		// not even its own fill or outline.
		if (IsEmptySequence() && GetBody() != null)
		{
			if (GetBody().GetItems() == null)
			{
				return;
			}
			if (GetBody().GetItems().get_Count() == 0)
			{
				return;
			}
		}
		UpdateCache();
		bool visible;
		// CheckVisibility decides two separate things: its return value gates drawing this shape's
		// own rectangle, while visible gates the effects and children below, so either can happen
		// without the other.
		if (CheckVisibility(context.State.Resolve(this, parents), ref context.State, out visible))
		{
			Graphics graphics = Graphics.FromImage(image);
			float scale;
			TransformMatrix transform = ComputeTransform(transforms, out scale);
			// Cloned before the Multiply below so the clip uses only the shape's own transform,
			// without the outer matrix appended.
			TransformMatrix localTransform = transform.Clone();
			transform.Multiply(matrix, MatrixOrder.Append);
			graphics.Transform = TransformConverter.ToMatrix(transform);
			GraphicsPath clipPath = new GraphicsPath();
			clipPath.AddRectangle(new Rectangle(ComputeCenterX(), ComputeCenterY(), ComputeRotatedWidth(), ComputeRotatedHeight()));
			RenderState3 state = null;
			ApplyClip(localTransform, clipPath, ref state);
			bool handled;
			// When an effect reports handled, it has replaced the plain rectangle and the fill and
			// outline below are skipped.
			RenderEffects(graphics, matrix, transforms, state, context, out handled);
			if (!handled)
			{
				if (GetGeometry().GetFillType() != FillType.None)
				{
					Brush brush = GetGeometry().CreateBrush(this, scale);
					// Fill is drawn first so the outline drawn next sits on top of it.
					graphics.FillRectangle(brush, ComputeCenterX(), ComputeCenterY(), ComputeRotatedWidth(), ComputeRotatedHeight());
					brush.Dispose();
				}
				if (GetStyle().HasLine())
				{
					graphics.SmoothingMode = SmoothingMode.None;
					graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
					Pen pen = GetStyle().CreatePen(transform);
					graphics.DrawRectangle(pen, ComputeCenterX(), ComputeCenterY(), ComputeRotatedWidth(), ComputeRotatedHeight());
					pen.Dispose();
				}
			}
			graphics.Dispose();
		}
		if (!visible)
		{
			return;
		}
		// This shape is pushed onto parents for the effects and body below and popped at the end,
		// so the list holds the ancestor chain while children render.
		parents.Add(this);
		// Animation effects are rendered here only when the body has no triggers.
		if (HasAnimation() && GetBody() != null && GetBody().GetTriggers().Length == 0)
		{
			ChangeHandler effects = EnumerateEffects();
			if (effects != null)
			{
				effects.Render(image, matrix, parents, transforms, this, context);
			}
		}
		if (GetBody() != null)
		{
			GetBody().Render(image, matrix, parents, transforms, context);
		}
		parents.RemoveAt(parents.Count - 1);
	}

	internal override void Render(ShapeRenderer3 writer, ArrayList transforms, RenderContext2 context)
	{
		if (GetHidden())
		{
			return;
		}
		// In export mode empty sequences are still emitted, unlike on the image path.
		if (!context.ExportMode && IsEmptySequence() && GetBody() != null)
		{
			if (GetBody().GetItems() == null)
			{
				return;
			}
			if (GetBody().GetItems().get_Count() == 0)
			{
				return;
			}
		}
		UpdateCache();
		float scale;
		TransformMatrix transform = ComputeTransform(transforms, out scale);
		// The shape transform is pushed first, then any motion transform on top of it.
		writer.PushTransform(transform);
		if (GetMotion() != null)
		{
			writer.PushTransform(GetMotion());
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(new Rectangle(ComputeCenterX(), ComputeCenterY(), ComputeRotatedWidth(), ComputeRotatedHeight()));
		RenderState3 state = null;
		ApplyClip(transform, graphicsPath, ref state);
		bool handled;
		RenderEffects(writer, transforms, state, context, out handled);
		if (!handled)
		{
			RectangleF bounds = new RectangleF(ComputeCenterX(), ComputeCenterY(), ComputeRotatedWidth(), ComputeRotatedHeight());
			LineFormat2 line = new LineFormat2(GetStyle());
			ShapeFill fill = new ShapeFill(this, scale, null);
			writer.DrawRectangle(bounds, line, fill);
		}
		// For image overlay and frame effects, the whole owning slide is rendered at scale 1 and
		// drawn as an image fill over the shape's bounds; context.Owner must be a Slide2 or the
		// cast throws.
		if (EnumerateEffects() != null
			&& (EnumerateEffects().GetKind() == PresetShape.ImageOverlay || EnumerateEffects().GetKind() == PresetShape.ImageFrame))
		{
			Slide2 slide = (Slide2)context.Owner;
			Image snapshot = slide.RenderImage(1.0, 1.0);
			RectangleF snapshotBounds = new RectangleF(ComputeCenterX(), ComputeCenterY(), ComputeRotatedWidth(), ComputeRotatedHeight());
			// The image name appends the slide's current image count to a fixed string.
			ShapeFill snapshotFill = new ShapeFill(new BitmapImage(snapshot, AnimationEffectCollection.b("", 15) + slide.CountImages()), snapshotBounds);
			writer.DrawRectangle(snapshotBounds, null, snapshotFill);
		}
		if (GetMotion() != null)
		{
			writer.ClearHoverHyperlink();
		}
		if (HasAnimation() && GetBody() != null && GetBody().GetTriggers().Length == 0)
		{
			ChangeHandler effects = EnumerateEffects();
			if (effects != null)
			{
				effects.Render(writer, transforms, this, context);
			}
		}
		if (GetBody() != null)
		{
			GetBody().Render(writer, transforms, context);
		}
	}

	internal override ShapeRenderer2[] GetConnectionSites()
	{
		// With neither fill nor outline the inherited Anchors are returned; otherwise the single
		// site is the shape's full rectangle.
		if (GetGeometry().GetFillType() == FillType.None && !GetStyle().HasLine())
		{
			return Anchors;
		}
		UpdateCache();
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(new Rectangle(ComputeCenterX(), ComputeCenterY(), ComputeRotatedWidth(), ComputeRotatedHeight()));
		ShapeRenderer2 item = new ShapeRenderer2(this, graphicsPath, TransitionKind.None, TripleMode.Middle, Color.Empty, OutlineLevel.First, null);
		return new ShapeRenderer2[1] { item };
	}

	internal override void UpdateCache()
	{
		if (!updateFillOnly)
		{
			base.UpdateCache();
			return;
		}
		// Only a picture fill has a cache to refresh here; any other fill content leaves nothing
		// to do.
		PictureFill2 pictureFill = Fill.GetContent() as PictureFill2;
		if (pictureFill != null)
		{
			pictureFill.UpdateCache();
		}
	}

	internal override int ComputeCenterX()
	{
		return base.ComputeCenterX();
	}

	internal override void ApplyCenterX(int value)
	{
		// Each setter runs this check before calling the base, so a rejected change leaves the
		// stored value untouched.
		EnsureEditable(AnimationEffectCollection.b("", 14));
		base.ApplyCenterX(value);
	}

	internal override int ComputeCenterY()
	{
		return base.ComputeCenterY();
	}

	internal override void ApplyCenterY(int value)
	{
		EnsureEditable(AnimationEffectCollection.b("", 13));
		base.ApplyCenterY(value);
	}

	internal override int ComputeRotatedWidth()
	{
		return base.ComputeRotatedWidth();
	}

	internal override void ApplyRotatedWidth(int value)
	{
		EnsureEditable(AnimationEffectCollection.b("", 4));
		base.ApplyRotatedWidth(value);
	}

	internal override int ComputeRotatedHeight()
	{
		return base.ComputeRotatedHeight();
	}

	internal override void ApplyRotatedHeight(int value)
	{
		EnsureEditable(AnimationEffectCollection.b("", 7));
		base.ApplyRotatedHeight(value);
	}

	public override bool IsLoaded()
	{
		return base.IsLoaded();
	}

	public override void SetLoaded(bool value)
	{
		EnsureEditable(AnimationEffectCollection.b("", 1));
		base.SetLoaded(value);
	}

	public override bool IsVisible()
	{
		return base.IsVisible();
	}

	public override void SetSelected(bool value)
	{
		EnsureEditable(AnimationEffectCollection.b("", 14));
		base.SetSelected(value);
	}

	public override int GetLayer()
	{
		return base.GetLayer();
	}

	public override void SetLayer(int value)
	{
		EnsureEditable(AnimationEffectCollection.b("", 10));
		base.SetLayer(value);
	}

	/// <summary>
	/// Throws ReadException only when the fill content is a picture fill that reports itself not
	/// editable; a null Fill or any other content passes.
	/// </summary>
	private void EnsureEditable(string propertyName)
	{
		if (Fill != null && Fill.Content is PictureFill2 && !((PictureFill2)Fill.Content).IsEditable())
		{
			throw new ReadException(string.Format(AnimationEffectCollection.b("", 14), propertyName, GetType().Name));
		}
	}

	internal override PointF[] GetHandles()
	{
		return Handles;
	}
}
