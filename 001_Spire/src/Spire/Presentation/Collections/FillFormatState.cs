/*
 * Holds a resolved snapshot of one fill: its kind, solid color, gradient, pattern, picture and
 * rotate-with-shape flag. Colors are resolved against the given slide and color scheme when read.
 * Load replaces the state from a single FillFormat, while Merge overlays another FillFormat on the
 * current state. A caller can Load a base fill and then Merge more specific fills in order. Equals
 * compares only the members that matter for the current kind.
 */
using System;
using System.Drawing;
using Spire.Presentation.Drawing;

namespace Spire.Presentation.Collections;

internal class FillFormatState
{
	internal Color solidColor;

	internal sprṍ gradient;

	internal sprᮼ pictureFill;

	internal cva pattern;

	internal bool rotateWithShape;

	internal FillFormatType fillType = FillFormatType.UnDefined;

	/// <summary>
	/// The sub-objects are created up front so Load and Merge can call into them without null
	/// checks.
	/// </summary>
	internal FillFormatState()
	{
		gradient = new sprṍ();
		pictureFill = new sprᮼ();
		pattern = new cva();
		rotateWithShape = false;
	}

	internal FillFormatState(FillFormat fill, ActiveSlide slide, ColorFormat.dpw colorScheme)
		: this()
	{
		Load(fill, slide, colorScheme);
	}

	/// <summary>
	/// A null fill resets only fillType; the color and sub-objects keep their earlier values. Kinds
	/// outside the four cases change fillType without touching any sub-object.
	/// </summary>
	internal void Load(FillFormat fill, ActiveSlide slide, ColorFormat.dpw colorScheme)
	{
		if (fill == null)
		{
			fillType = FillFormatType.UnDefined;
			return;
		}
		FillFormatType newFillType = fill.FillType;
		switch (newFillType)
		{
		case FillFormatType.Solid:
			solidColor = fill.SolidColor.ᜁ(slide, colorScheme);
			break;
		case FillFormatType.Gradient:
			gradient.ᜀ(fill.Gradient, slide, colorScheme);
			break;
		case FillFormatType.Pattern:
			pattern.ᜀ(fill.Pattern, slide, colorScheme);
			break;
		case FillFormatType.Picture:
			pictureFill.ᜀ(fill.PictureFill, slide, colorScheme);
			break;
		}
		// The flag changes only when ᜅ is not Null, so otherwise the earlier value survives.
		if (fill.ᜅ != TriState.Null)
		{
			rotateWithShape = fill.ᜅ == TriState.True;
		}
		fillType = newFillType;
	}

	internal void Merge(FillFormat fill, ActiveSlide slide, ColorFormat.dpw colorScheme)
	{
		// Unlike Load, a null or UnDefined fill leaves every field unchanged.
		if (fill == null)
		{
			return;
		}
		if (fill.FillType == FillFormatType.UnDefined)
		{
			return;
		}
		FillFormatType newFillType = fill.FillType;
		switch (newFillType)
		{
		case FillFormatType.Solid:
			solidColor = fill.SolidColor.ᜁ(slide, colorScheme);
			break;
		case FillFormatType.Gradient:
			// If the current kind already matches, ᜁ is applied instead of ᜀ. For example, Load
			// Gradient then Merge Gradient calls ᜁ, while Load Solid then Merge Gradient calls ᜀ.
			if (fillType == newFillType)
			{
				gradient.ᜁ(fill.Gradient, slide, colorScheme);
			}
			else
			{
				gradient.ᜀ(fill.Gradient, slide, colorScheme);
			}
			break;
		case FillFormatType.Pattern:
			if (fillType == newFillType)
			{
				pattern.ᜁ(fill.Pattern, slide, colorScheme);
			}
			else
			{
				pattern.ᜀ(fill.Pattern, slide, colorScheme);
			}
			break;
		case FillFormatType.Picture:
			// Picture fills always use ᜀ, whatever the current kind.
			pictureFill.ᜀ(fill.PictureFill, slide, colorScheme);
			break;
		}
		if (fill.ᜅ != TriState.Null)
		{
			rotateWithShape = fill.ᜅ == TriState.True;
		}
		fillType = newFillType;
	}

	public FillFormatType FillType
	{
		get
		{
			return fillType;
		}
	}

	public Color SolidColor
	{
		get
		{
			return solidColor;
		}
	}

	public sprṍ Gradient
	{
		get
		{
			return gradient;
		}
	}

	public cva Pattern
	{
		get
		{
			return pattern;
		}
	}

	public sprᮼ PictureFill
	{
		get
		{
			return pictureFill;
		}
	}

	public bool RotateWithShape
	{
		get
		{
			return rotateWithShape;
		}
	}

	/// <summary>
	/// Solid states ignore rotateWithShape. Kinds outside the four listed are equal whenever the
	/// kinds match, so two UnDefined states with different colors compare equal.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (!(obj is FillFormatState other))
		{
			// Objects that are not FillFormatState fall back to the base Equals.
			return base.Equals(obj);
		}
		if (fillType != other.fillType)
		{
			return false;
		}
		switch (fillType)
		{
		case FillFormatType.Solid:
			return solidColor.Equals(other.solidColor);
		case FillFormatType.Gradient:
			if (!gradient.Equals(other.gradient))
			{
				return false;
			}
			return rotateWithShape == other.rotateWithShape;
		case FillFormatType.Pattern:
			if (!pattern.Equals(other.pattern))
			{
				return false;
			}
			return rotateWithShape == other.rotateWithShape;
		case FillFormatType.Picture:
			if (!pictureFill.Equals(other.pictureFill))
			{
				return false;
			}
			return rotateWithShape == other.rotateWithShape;
		default:
			return true;
		}
	}

	public override int GetHashCode()
	{
		// A constant value keeps the hash consistent with Equals, which depends on mutable fields.
		return 33794;
	}
}
