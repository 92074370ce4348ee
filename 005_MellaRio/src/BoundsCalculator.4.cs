internal partial struct BoundsCalculator
{
	/// <summary>
	/// Only one cap type drives the padding. When both ends have a cap, the end cap's type is used
	/// and bothCaps only doubles some paddings. The rectangle always starts at the shape's
	/// left/top, so any padding grows it only rightward and downward. Every switch branch assigns
	/// result, so the default rectangle is never returned.
	/// </summary>
	internal static System.Drawing.RectangleF CalculateBounds(ShapeStyle shape)
	{
		System.Drawing.RectangleF result = default(System.Drawing.RectangleF);
		bool hasBeginCap = false;
		bool hasEndCap = false;
		CapType capType = CapType.None;
		if (shape.GetLineFormat().GetBeginArrowType() != CapType.None)
		{
			capType = shape.GetLineFormat().GetBeginArrowType();
			hasBeginCap = true;
		}
		// Checked after the begin cap, so the end cap's type overrides the begin cap's type when
		// both are set.
		if (shape.GetLineFormat().GetEndArrowType() != CapType.None)
		{
			capType = shape.GetLineFormat().GetEndArrowType();
			hasEndCap = true;
		}
		bool bothCaps = hasBeginCap && hasEndCap;
		float weight = shape.GetLineFormat().GetWeight();
		// Lines heavier than 1 get the shape bounds anchored at the shape's left/top, with no cap
		// padding.
		if (weight > 1f)
		{
			return new System.Drawing.RectangleF(shape.GetLeft(), shape.GetTop(), shape.GetBounds().Width, shape.GetBounds().Height);
		}
		// Only reached when weight is at most 1.
		System.Drawing.RectangleF bounds = shape.GetBounds();
		float x = shape.GetLeft();
		float y = shape.GetTop();
		float size;
		switch (capType)
		{
		case CapType.Triangle:
			// A shape no taller than its stroke is treated as a flat horizontal line: its height
			// becomes 9*weight and its width grows by half the stroke plus 1. For example, weight
			// 1 and width 100 give 101.5 by 9.
			if (bounds.Height <= weight)
			{
				size = 9f * weight;
				result = new System.Drawing.RectangleF(x, y, bounds.Width + weight / 2f + 1f, size);
			}
			else if (bounds.Width <= weight)
			{
				size = 9f * weight;
				result = new System.Drawing.RectangleF(x, y, size, bounds.Height);
			}
			else if (shape.GetWidth() > shape.GetHeight())
			{
				if (bothCaps)
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height + 2f * (4f * weight));
				}
				else
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height + 4f * weight);
				}
			}
			else if (shape.GetWidth() < shape.GetHeight())
			{
				if (bothCaps)
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (4f * weight), bounds.Height);
				}
				else
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width + 4f * weight, bounds.Height);
				}
			}
			else
			{
				result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height);
			}
			break;
		case CapType.Stealth:
			if (bounds.Height <= weight)
			{
				size = 9f * weight;
				result = new System.Drawing.RectangleF(x, y, bounds.Width + weight / 2f + 1f, size);
			}
			else if (bounds.Width <= weight)
			{
				size = 9f * weight;
				result = new System.Drawing.RectangleF(x, y, size, bounds.Height);
			}
			else if (shape.GetWidth() > shape.GetHeight())
			{
				result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height + 2f * (4f * weight));
			}
			else if (shape.GetWidth() < shape.GetHeight())
			{
				result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (4f * weight), bounds.Height);
			}
			else
			{
				result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height);
			}
			break;
		case CapType.Diamond:
			// A flat Diamond line is 12*weight tall, and its width grows by 5*weight per cap. For
			// example, weight 1, width 100 and both caps give 110 by 12.
			if (bounds.Height <= weight)
			{
				size = 12f * weight;
				if (bothCaps)
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width + weight * 5f * 2f, size);
				}
				else
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width + weight * 5f, size);
				}
			}
			else if (bounds.Width <= weight)
			{
				size = 12f * weight;
				if (bothCaps)
				{
					result = new System.Drawing.RectangleF(x, y, size, bounds.Height + 5f * weight * 2f);
				}
				else
				{
					result = new System.Drawing.RectangleF(x, y, size, bounds.Height + 5f * weight);
				}
			}
			else
			{
				result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (4f * weight), bounds.Height + 2f * (4f * weight));
			}
			break;
		case CapType.Oval:
			if (bounds.Height <= weight)
			{
				size = 12f * weight;
				if (bothCaps)
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width + weight * 5f * 2f, size);
				}
				else
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width + weight * 5f, size);
				}
			}
			else if (bounds.Width <= weight)
			{
				size = 12f * weight;
				if (bothCaps)
				{
					result = new System.Drawing.RectangleF(x, y, size, bounds.Height + 5f * weight * 2f);
				}
				else
				{
					result = new System.Drawing.RectangleF(x, y, size, bounds.Height + 5f * weight);
				}
			}
			else
			{
				result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (5f * weight), bounds.Height + 2f * (5f * weight));
			}
			break;
		case CapType.Arrow:
			if (bounds.Height <= weight)
			{
				size = 12f * weight;
				result = new System.Drawing.RectangleF(x, y, bounds.Width + weight / 2f + 1f, size);
			}
			else if (bounds.Width <= weight)
			{
				size = 12f * weight;
				result = new System.Drawing.RectangleF(x, y, size, bounds.Height + weight / 2f + 1f);
			}
			else if (shape.GetWidth() > shape.GetHeight())
			{
				result = new System.Drawing.RectangleF(x, y, bounds.Width + 10f, bounds.Height + 2f + 2f * (4f * weight));
			}
			else if (shape.GetWidth() < shape.GetHeight())
			{
				result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (4f * weight), bounds.Height);
			}
			else
			{
				result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height);
			}
			break;
		// Covers CapType.None and any cap type without its own case. With no cap, bothCaps is
		// false, so the single-cap padding of 4*weight applies.
		default:
			if (bounds.Height <= weight)
			{
				size = 2f * weight;
				result = new System.Drawing.RectangleF(x, y, bounds.Width + weight / 2f + 1f, size);
			}
			else if (bounds.Width <= weight)
			{
				size = 2f * weight;
				result = new System.Drawing.RectangleF(x, y, size, bounds.Height);
			}
			else if (shape.GetWidth() > shape.GetHeight())
			{
				if (bothCaps)
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height + 2f * (4f * weight));
				}
				else
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height + 4f * weight);
				}
			}
			else if (shape.GetWidth() < shape.GetHeight())
			{
				if (bothCaps)
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (4f * weight), bounds.Height);
				}
				else
				{
					result = new System.Drawing.RectangleF(x, y, bounds.Width + 4f * weight, bounds.Height);
				}
			}
			else
			{
				result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height);
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Grows the shape's bounds by the stroke weight, the cap lengths from ResolveOffsets, and any
	/// adjustment offset that lies beyond the shape's half-extent. The rectangle is anchored at
	/// left/top.
	/// </summary>
	internal static System.Drawing.RectangleF CalculateGroupBounds(ShapeStyle shape)
	{
		float beginLength = 0f;
		float capWidth = 0f;
		float endLength = 0f;
		float extraWidth = 0f;
		float extraHeight = 0f;
		float offset = 0f;
		if (shape.Adjustments == null)
		{
			offset = 0f;
		}
		else
		{
			// The offset is scaled by the longer side of the shape.
			float length = (shape.GetWidth() > shape.GetHeight()) ? shape.GetWidth() : shape.GetHeight();
			// The first adjustment value is a fraction over 100000, centred on 50000. For example,
			// length 200 and a value of 125000 give an offset of 200*75000/100000 = 150.
			offset = length * (System.Convert.ToSingle(shape.Adjustments.Values[0]) - 50000f) / 100000f;
		}
		if (shape.GetLineFormat().GetBeginArrowType() != CapType.None)
		{
			// capWidth and the length are passed by reference, so their values after this call
			// come from ResolveOffsets. Both calls share capWidth.
			ResolveOffsets(shape.GetLineFormat().GetBeginArrowType(), shape.GetLineFormat().GetBeginArrowWidth(), shape.GetLineFormat().GetBeginArrowLength(), shape.GetLineFormat(), ref capWidth, ref beginLength);
		}
		if (shape.GetLineFormat().GetEndArrowType() != CapType.None)
		{
			ResolveOffsets(shape.GetLineFormat().GetEndArrowType(), shape.GetLineFormat().GetEndArrowWidth(), shape.GetLineFormat().GetEndArrowLength(), shape.GetLineFormat(), ref capWidth, ref endLength);
		}
		if (shape.GetWidth() > shape.GetHeight())
		{
			float weight = shape.GetLineFormat().GetWeight();
			// When the shape is shorter than either cap length, the padding is the stroke weight
			// plus twice the longer length, rather than the sum of both lengths.
			if (shape.GetHeight() < beginLength || shape.GetHeight() < endLength)
			{
				float longest = (beginLength > endLength) ? beginLength : endLength;
				extraHeight = extraHeight + (weight + 2f * longest);
			}
			else
			{
				extraHeight += weight + beginLength + endLength;
			}
			// An offset beyond half the width widens the rectangle by the overflow plus half the
			// stroke. For example, width 200, offset 150 and weight 2 add 150-100+1 = 51.
			if (offset > shape.GetWidth() / 2f || offset < -shape.GetWidth() / 2f)
			{
				extraWidth += System.Math.Abs(offset) - shape.GetWidth() / 2f + weight / 2f;
			}
		}
		else
		{
			float weight = shape.GetLineFormat().GetWeight();
			extraWidth += weight + beginLength + endLength;
			if (offset > shape.GetHeight() / 2f || offset < -shape.GetHeight() / 2f)
			{
				extraHeight += System.Math.Abs(offset) - shape.GetHeight() / 2f + weight / 2f;
			}
		}
		float x = shape.GetLeft();
		float y = shape.GetTop();
		System.Drawing.RectangleF bounds = shape.GetBounds();
		return new System.Drawing.RectangleF(x, y, bounds.Width + extraWidth, bounds.Height + extraHeight);
	}
}
