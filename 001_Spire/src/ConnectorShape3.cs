/*
 * Models a straight connector whose geometry is the diagonal of its bounding box, from (X, Y) to
 * (X + Width, Y + Height). Draw renders it onto an Image through GDI+, Paint renders it onto a
 * Canvas, and GetHandles builds a single handle over the same segment; none of them produces the
 * line when ᜢ().ᜐ() is false. StartPoint and EndPoint read opposite corners of the box spanned by
 * ewd, ewg, ewe and ewh, with two flags from ᜭ().ᜁ() choosing which corner is which. The point
 * setters rewrite those values and flags, and each bounds or state setter first calls
 * EnsureModifiable, which can reject the change.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using Spire.Presentation.Collections;

internal sealed class ConnectorShape3 : ShapeBase4
{
	private static readonly PointF[] diagonal = new PointF[2]
	{
		new PointF(0f, 0f),
		new PointF(1f, 1f)
	};

	internal ConnectorShape3(ColorPalette palette)
		: base(palette)
	{
	}

	internal ConnectorShape3(ColorPalette palette, RenderContext4 context)
		: base(palette, context)
	{
	}

	/// <summary>
	/// Writes a fixed 32-bit integer and then the byte 3 before handing over to ᜭ().ᜂ, so a reader
	/// has to consume these two values first and in this order.
	/// </summary>
	public override void Save(Stream stream)
	{
		BinaryWriter binaryWriter = new BinaryWriter(stream);
		binaryWriter.Write(288424245);
		binaryWriter.Write((byte)3);
		ᜭ().ᜂ(binaryWriter);
	}

	/// <summary>
	/// Returns early when ᜫ() is true or the check through settings.ᜃ fails, and ᜈ() runs before
	/// that check. If the effects pass reports the shape as handled, the plain line is not drawn.
	/// </summary>
	internal override void Draw(Image image, ClipState transform, ArrayList parents, ArrayList transforms, RenderSettings settings)
	{
		if (ᜫ())
		{
			return;
		}
		ᜈ();
		if (!ᜀ(settings.ᜃ.ᜀ(this, parents), ref settings.ᜃ, out bool inside))
		{
			return;
		}
		Graphics graphics = Graphics.FromImage(image);
		float scale;
		ClipState shapeTransform = ᜀ(transforms, out scale);
		// Obtained before the caller's transform is appended, so the effects path below receives
		// the shape's own transform without the caller's.
		ClipState localTransform = shapeTransform.ᜎ();
		// Append order applies the shape transform first and the caller's transform after it.
		shapeTransform.ᜀ(transform, MatrixOrder.Append);
		graphics.Transform = spr᳟.ᜀ(shapeTransform);
		Pen pen = ᜢ().ᜀ(shapeTransform);
		graphics.SmoothingMode = SmoothingMode.HighQuality;
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLine(X(), Y(), X() + Width(), Y() + Height());
		bkh effects = null;
		ᜀ(localTransform, graphicsPath, ref effects);
		ᜀ(graphics, transform, transforms, effects, settings, out bool handled);
		if (handled)
		{
			return;
		}
		// A false ᜐ() still lets the effects above run but suppresses the line itself.
		if (!ᜢ().ᜐ())
		{
			return;
		}
		graphics.DrawLine(pen, new PointF(X(), Y()), new PointF(X() + Width(), Y() + Height()));
	}

	/// <summary>
	/// Unlike Draw, this checks ᜐ() before any transform or effect work, so a false result paints
	/// nothing at all.
	/// </summary>
	internal override void Paint(Canvas canvas, ArrayList transforms, RenderSettings settings)
	{
		if (ᜫ())
		{
			return;
		}
		ᜈ();
		if (!ᜢ().ᜐ())
		{
			return;
		}
		ClipState shapeTransform = ᜀ(transforms, out float scale);
		canvas.ᜂ(shapeTransform);
		// Canvas calls ᜁ and ᜇ are made only when ᝋ() is non-null, which keeps the two calls
		// paired around the drawing.
		if (ᝋ() != null)
		{
			canvas.ᜁ(ᝋ());
		}
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddLine(new PointF(X(), Y()), new PointF(X() + Width(), Y() + Height()));
		bkh effects = null;
		ᜀ(shapeTransform, graphicsPath, ref effects);
		ᜀ(canvas, transforms, effects, settings, out bool handled);
		// When the effects pass did not handle the shape, the path is stroked with a LineFormat2
		// built from ᜢ() and no fill.
		if (!handled)
		{
			canvas.ᜀ(graphicsPath, new LineFormat2(ᜢ()), (FillBrush)null);
		}
		if (ᝋ() != null)
		{
			canvas.ᜇ();
		}
	}

	/// <summary>
	/// When ᜐ() is false, this returns the shared ShapeBase4.ᜎ array instead of building a handle,
	/// and ᜈ() runs only on the other path.
	/// </summary>
	internal override cgc[] GetHandles()
	{
		if (!ᜢ().ᜐ())
		{
			return ShapeBase4.ᜎ;
		}
		ᜈ();
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLine(X(), Y(), X() + Width(), Y() + Height());
		cgc[] array = new cgc[1];
		cgc handle = new cgc(this, graphicsPath, sprᝂ.ᜀ, arp.ᜀ, Color.Empty, sprⰱ.ᜁ, (ShapeLine2)null);
		array[0] = handle;
		return array;
	}

	/// <summary>
	/// For example, with ewd 10 and ewg 30, X is 10 when ᜋ() is false and 40 when it is true, and
	/// EndPoint gives the opposite value, 40 or 10.
	/// </summary>
	public Point StartPoint()
	{
		Point result = default(Point);
		if (ᜭ().ᜁ().ᜋ())
		{
			result.X = ewd() + ewg();
		}
		else
		{
			result.X = ewd();
		}
		if (ᜭ().ᜁ().ᜇ())
		{
			result.Y = ewe() + ewh();
		}
		else
		{
			result.Y = ewe();
		}
		return result;
	}

	/// <summary>
	/// Each axis is handled separately. The flag passed to ᜂ or ᜁ depends on whether the new
	/// coordinate is greater than the current end coordinate, and then ᜑ and ᜏ, or ewf and ewi, are
	/// rewritten.
	/// </summary>
	public void SetEndPoint(Point value)
	{
		Point point = EndPoint();
		int x = point.X;
		Point point2 = EndPoint();
		int y = point2.Y;
		if (value.X > x)
		{
			ᜭ().ᜁ().ᜂ(true);
			ᜏ(value.X - x);
			ᜑ(x);
		}
		else
		{
			ᜭ().ᜁ().ᜂ(false);
			ᜑ(value.X);
			ᜏ(x - ewd());
		}
		if (value.Y > y)
		{
			ᜭ().ᜁ().ᜁ(true);
			ewi(value.Y - y);
			ewf(y);
		}
		else
		{
			ᜭ().ᜁ().ᜁ(false);
			ewf(value.Y);
			ewi(y - ewe());
		}
	}

	public Point EndPoint()
	{
		Point result = default(Point);
		if (ᜭ().ᜁ().ᜋ())
		{
			result.X = ewd();
		}
		else
		{
			result.X = ewd() + ewg();
		}
		if (ᜭ().ᜁ().ᜇ())
		{
			result.Y = ewe();
		}
		else
		{
			result.Y = ewe() + ewh();
		}
		return result;
	}

	/// <summary>
	/// For example, on X a start of 10 and a value of 4 give ᜂ(true), ᜏ(6) and ᜑ(4), while a value
	/// of 25 gives ᜂ(false), ᜑ(10) and ᜏ(15).
	/// </summary>
	public void SetStartPoint(Point value)
	{
		Point point = StartPoint();
		int x = point.X;
		Point point2 = StartPoint();
		int y = point2.Y;
		if (value.X < x)
		{
			ᜭ().ᜁ().ᜂ(true);
			ᜏ(x - value.X);
			ᜑ(value.X);
		}
		else
		{
			ᜭ().ᜁ().ᜂ(false);
			ᜑ(x);
			ᜏ(value.X - x);
		}
		if (value.Y > y)
		{
			ᜭ().ᜁ().ᜁ(false);
			ewf(y);
			ewi(value.Y - y);
		}
		else
		{
			ᜭ().ᜁ().ᜁ(true);
			ewi(y - value.Y);
			ewf(value.Y);
		}
	}

	/// <summary>
	/// Always throws MissingElementException, whatever name is passed.
	/// </summary>
	public override TextShape FindChild(string name)
	{
		throw new MissingElementException(TextLineFormatCollection.b("੠", 1));
	}

	internal override System.Drawing.PointF[] Outline()
	{
		// Returns the same static array on every call, so a caller that edits it changes the
		// outline seen by all instances.
		return diagonal;
	}

	/// <summary>
	/// Two instances are equal when both StartPoint and EndPoint match, and any other object, null
	/// included, gives false.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is ConnectorShape3 other)
		{
			Point point = StartPoint();
			Point point2 = EndPoint();
			if (!point.Equals(other.StartPoint()))
			{
				return false;
			}
			if (!point2.Equals(other.EndPoint()))
			{
				return false;
			}
			return true;
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Returns the identity hash of this instance, which is not derived from the endpoints that
		// Equals compares.
		return RuntimeHelpers.GetHashCode(this);
	}

	internal override int X()
	{
		return base.X();
	}

	internal override void SetX(int value)
	{
		// The check runs before the base setter, so a rejected change leaves the value untouched,
		// and every setter below follows the same order.
		EnsureModifiable(TextLineFormatCollection.b("੪", 19));
		base.SetX(value);
	}

	internal override int Y()
	{
		return base.Y();
	}

	internal override void SetY(int value)
	{
		EnsureModifiable(TextLineFormatCollection.b("੶", 2));
		base.SetY(value);
	}

	internal override int Width()
	{
		return base.Width();
	}

	internal override void SetWidth(int value)
	{
		EnsureModifiable(TextLineFormatCollection.b("੷", 15));
		base.SetWidth(value);
	}

	internal override int Height()
	{
		return base.Height();
	}

	internal override void SetHeight(int value)
	{
		EnsureModifiable(TextLineFormatCollection.b("੸", 6));
		base.SetHeight(value);
	}

	public override bool IsLocked()
	{
		return base.IsLocked();
	}

	public override void SetLocked(bool value)
	{
		EnsureModifiable(TextLineFormatCollection.b("ੰ", 0));
		base.SetLocked(value);
	}

	public override bool IsHidden()
	{
		return base.IsHidden();
	}

	public override void SetHidden(bool value)
	{
		EnsureModifiable(TextLineFormatCollection.b("ੱ", 8));
		base.SetHidden(value);
	}

	public override int Thickness()
	{
		return base.Thickness();
	}

	public override void SetThickness(int value)
	{
		EnsureModifiable(TextLineFormatCollection.b("ੲ", 14));
		base.SetThickness(value);
	}

	/// <summary>
	/// Throws OwnedElementException, formatted with the property name and the runtime type name,
	/// when eva is set, eva.mae is a TableGrid and that grid's yeh() returns false. In every other
	/// case it does nothing.
	/// </summary>
	private void EnsureModifiable(string propertyName)
	{
		if (eva != null && eva.mae is TableGrid grid && !grid.yeh())
		{
			throw new OwnedElementException(string.Format(TextLineFormatCollection.b("ੳ", 10), propertyName, GetType().Name));
		}
	}
}
