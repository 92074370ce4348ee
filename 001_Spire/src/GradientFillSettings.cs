/*
 * Holds a gradient fill's flip mode, style, shape, linear angle and scaling, two relative
 * rectangles and a list of stops whose colors come from aboi with a slide and transform. CopyFrom
 * overwrites every value from a GradientFillFormat. Assign, which the three-argument constructor
 * uses, takes only the values the format defines, so successive Assign calls layer formats with
 * later ones winning. Equals compares by value depending on shape type, and GetHashCode is
 * constant.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System;

internal sealed class GradientFillSettings : PptObject
{
	internal Spire.Presentation.TileFlipMode FlipMode;
	internal Spire.Presentation.Drawing.GradientStyle Style;
	internal Spire.Presentation.Drawing.GradientShapeType ShapeType;
	internal Spire.Presentation.Collections.GradientStopDataCollection Stops = new Spire.Presentation.Collections.GradientStopDataCollection();
	internal Spire.Presentation.RelativeRectangle InnerRectangle = new RelativeRectangle();
	internal Spire.Presentation.RelativeRectangle OuterRectangle = new RelativeRectangle();
	private readonly LinearGradientFill linearFill;

	/// <summary>
	/// Starts each enum at the same sentinel that Assign skips in a source format, and calls agn on
	/// Stops before any stop exists.
	/// </summary>
	internal GradientFillSettings()
	{
		this.FlipMode = Spire.Presentation.TileFlipMode.UnDefined;
		this.Style = Spire.Presentation.Drawing.GradientStyle.None;
		this.linearFill = new Spire.Presentation.LinearGradientFill();
		this.ShapeType = Spire.Presentation.Drawing.GradientShapeType.None;
		this.Stops.agn();
	}

	/// <summary>
	/// Chaining to this() first means any value the format leaves unset keeps its default.
	/// </summary>
	internal GradientFillSettings(Spire.Presentation.Drawing.GradientFillFormat format, ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorTransform transform) : this()
	{
		this.Assign(format, slide, transform);
	}

	/// <summary>
	/// Unlike Assign, copies values even when they are sentinels, so a format with a NaN angle or
	/// Style None replaces the current ones; a null format changes nothing.
	/// </summary>
	internal void CopyFrom(Spire.Presentation.Drawing.GradientFillFormat format, ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorTransform transform)
	{
		if (format != null)
		{
			this.FlipMode = format.abul;
			this.Style = format.abum;
			this.linearFill.Angle = format.LinearGradientFill.acju;
			this.linearFill.IsScaled = format.LinearGradientFill.acjv;
			this.ShapeType = format.abun;
			this.InnerRectangle.aclh(format.abup);
			this.OuterRectangle.aclh(format.abuq);
			this.Stops.agn();
			foreach (Spire.Presentation.Drawing.GradientStop current in format.abur)
			{
				// Stops are added in enumeration order, which Equals relies on when it compares
				// stops by index.
				this.Stops.Add(current.Position, current.Color.aboi(slide, transform));
			}
		}
	}

	/// <summary>
	/// Each value is taken only when defined: enum not UnDefined or None, angle not NaN, scaling
	/// not TriState.Null, rectangle not null. For example, a format with Style set and a NaN angle
	/// changes Style but keeps the earlier angle.
	/// </summary>
	internal void Assign(Spire.Presentation.Drawing.GradientFillFormat format, ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorTransform transform)
	{
		if (format != null)
		{
			if (format.abul != Spire.Presentation.TileFlipMode.UnDefined)
			{
				this.FlipMode = format.abul;
			}
			if (format.abum != Spire.Presentation.Drawing.GradientStyle.None)
			{
				this.Style = format.abum;
			}
			if (!float.IsNaN(format.LinearGradientFill.acju))
			{
				this.linearFill.Angle = format.LinearGradientFill.acju;
			}
			if (format.LinearGradientFill.acjv != Spire.Presentation.TriState.Null)
			{
				this.linearFill.IsScaled = format.LinearGradientFill.acjv;
			}
			if (format.abun != Spire.Presentation.Drawing.GradientShapeType.None)
			{
				this.ShapeType = format.abun;
			}
			if (format.abup != null)
			{
				this.InnerRectangle.aclh(format.abup);
			}
			if (format.abuq != null)
			{
				this.OuterRectangle.aclh(format.abuq);
			}
			// Stops are replaced as a whole, and only when the format has at least one; a null or
			// empty list keeps the current stops.
			if ((format.abur != null) && (format.abur.Count > 0))
			{
				this.Stops.agn();
				foreach (Spire.Presentation.Drawing.GradientStop current in format.abur)
				{
					this.Stops.Add(current.Position, current.Color.aboi(slide, transform));
				}
			}
		}
	}

	/// <summary>
	/// Other types fall back to base.Equals. Style and ShapeType must match. After that, None,
	/// Rectangle, Radial and other shapes return true, so only Linear compares angle, scaling, flip
	/// mode and each stop's position and color. The rectangles are never compared.
	/// </summary>
	public override bool Equals(object obj)
	{
		GradientFillSettings other = obj as GradientFillSettings;
		if (other == null)
		{
			return base.Equals(obj);
		}
		if (this.Style != other.Style)
		{
			return false;
		}
		if (this.ShapeType != other.ShapeType)
		{
			return false;
		}
		switch (this.ShapeType)
		{
			case Spire.Presentation.Drawing.GradientShapeType.None:
				return true;

			case Spire.Presentation.Drawing.GradientShapeType.Linear:
				break;

			case Spire.Presentation.Drawing.GradientShapeType.Rectangle:
			case Spire.Presentation.Drawing.GradientShapeType.Radial:
				return (this.Style == other.Style);

			default:
				return true;
		}
		if (this.linearFill.Angle != other.linearFill.Angle)
		{
			return false;
		}
		if (this.linearFill.IsScaled != other.linearFill.IsScaled)
		{
			return false;
		}
		if (this.FlipMode != other.FlipMode)
		{
			return false;
		}
		if (this.Stops.Count != other.Stops.Count)
		{
			return false;
		}
		for (int i = 0; i < this.Stops.Count; i++)
		{
			if (this.Stops[i].Position != other.Stops[i].Position)
			{
				return false;
			}
			if (this.Stops[i].Color != other.Stops[i].Color)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A constant hash stays consistent with Equals whatever fields differ.
	/// </summary>
	public override int GetHashCode()
	{
		return 0x8404;
	}

	public Spire.Presentation.TileFlipMode TileFlipMode
	{
		get
		{
			return this.FlipMode;
		}
	}

	public Spire.Presentation.Drawing.GradientStyle GradientStyle
	{
		get
		{
			return this.Style;
		}
	}

	public Spire.Presentation.Drawing.GradientShapeType GradientShape
	{
		get
		{
			return this.ShapeType;
		}
	}

	public Spire.Presentation.Collections.GradientStopDataCollection GradientStopList
	{
		get
		{
			return this.Stops;
		}
	}
}
