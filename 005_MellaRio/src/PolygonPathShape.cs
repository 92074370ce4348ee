/*
 * Builds the outline of a rectangular box joined to an arrow, as a single 11-point polygon, for a
 * shape placed at OriginX/OriginY. CreatePath turns up to four adjustments, each scaled against
 * 21600, into four measures: box width, arrowhead inset, arrowhead position and shaft inset. When
 * adjustments are missing, built-in proportions fill those measures. Shape.Orientation then
 * chooses which side the box sits on and which way the arrow points. The two small helpers read
 * the kind and value of an adjustment at a given index.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonPathShape : ShapeRenderer6
{
	internal PolygonPathShape(RenderContext2 ownerSheetObject, float x, float y, ShapeStyle style) : base(ownerSheetObject, x, y, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF textRect)
	{
		float left = OriginX;
		float top = OriginY;
		float width = Shape.GetBounds().Width;
		float height = Shape.GetBounds().Height;
		float calloutWidth = 0f;
		float headInset = 0f;
		float headPosition = 0f;
		float shaftInset = 0f;
		// Four adjustments are taken in fixed order; one to three are matched to measures by their
		// kind.
		int count = Shape.Adjustments.Items.Count;
		if (count == 4)
		{
			// Box width and head position are measured back from the right edge, so a value of 0
			// gives the full width: with width 100 and value 0, calloutWidth is 100.
			calloutWidth = width - width * (GetAdjustValue(0) / 21600f);
			headInset = height * GetAdjustValue(1) / 21600f;
			headPosition = width - width * GetAdjustValue(2) / 21600f;
			shaftInset = height * GetAdjustValue(3) / 21600f;
		}
		else if (count >= 1 && count <= 3)
		{
			// The built-in proportions, and any overrides, are applied only when the kinds run
			// strictly upward within 327..330.
			if (HasAscendingKinds(count))
			{
				calloutWidth = width * 14294f / 21600f;
				headInset = height * 5233f / 21600f;
				headPosition = width * 18106f / 21600f;
				shaftInset = height * 7905f / 21600f;
				for (int index = 0; index < count; index++)
				{
					switch (GetAdjustKind(index))
					{
					case 327:
						calloutWidth = width - width * (GetAdjustValue(index) / 21600f);
						break;
					case 328:
						headInset = height * GetAdjustValue(index) / 21600f;
						break;
					case 329:
						headPosition = width - width * GetAdjustValue(index) / 21600f;
						break;
					case 330:
						shaftInset = height * GetAdjustValue(index) / 21600f;
						break;
					}
				}
			}
		}
		else
		{
			calloutWidth = width * 14294f / 21600f;
			headInset = height * 5233f / 21600f;
			headPosition = width * 18106f / 21600f;
			shaftInset = height * 7905f / 21600f;
		}
		// The derivations collapse back to the insets: shaftTop equals shaftInset, headTop equals
		// headInset and headStart equals headPosition. For example, with height 216 and headInset
		// 52.33, headHalf is 55.67 and headTop is 108 - 55.67 = 52.33.
		float shaftHeight = height - 2f * shaftInset;
		float headHalf = height / 2f - headInset;
		float headLength = width - headPosition;
		float boxWidth = calloutWidth;
		float headStart = width - headLength;
		float headTop = height / 2f - headHalf;
		float shaftTop = height / 2f - shaftHeight / 2f;
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[11];
		// For any orientation other than 1 to 4, no points are added and the path comes back
		// empty.
		switch (Shape.Orientation)
		{
		case 1:
		case 2:
			// The box is on the right and the arrow tip is at the left edge, at mid-height, so the
			// head's x is offset by headLength from left.
			points[0] = new PointF(left + width - boxWidth, top);
			points[1] = new PointF(left + width, top);
			points[2] = new PointF(left + width, top + height);
			points[3] = new PointF(left + width - boxWidth, top + height);
			points[4] = new PointF(left + width - boxWidth, top + height - shaftTop);
			points[5] = new PointF(left + headLength, top + height - shaftTop);
			points[6] = new PointF(left + headLength, top + height - headTop);
			points[7] = new PointF(left, top + height / 2f);
			points[8] = new PointF(left + headLength, top + headTop);
			points[9] = new PointF(left + headLength, top + shaftTop);
			points[10] = new PointF(left + width - boxWidth, top + shaftTop);
			path.AddPolygon(points);
			break;
		case 3:
		case 4:
			// Mirror image: the box is on the left and the tip touches the right edge at
			// mid-height, with the head starting at headStart.
			points[0] = new PointF(left, top);
			points[1] = new PointF(left + boxWidth, top);
			points[2] = new PointF(left + boxWidth, top + shaftTop);
			points[3] = new PointF(left + headStart, top + shaftTop);
			points[4] = new PointF(left + headStart, top + headTop);
			points[5] = new PointF(left + width, top + height / 2f);
			points[6] = new PointF(left + headStart, top + height - headTop);
			points[7] = new PointF(left + headStart, top + height - shaftTop);
			points[8] = new PointF(left + boxWidth, top + height - shaftTop);
			points[9] = new PointF(left + boxWidth, top + height);
			points[10] = new PointF(left, top + height);
			path.AddPolygon(points);
			break;
		}
		return path;
	}

	/// <summary>
	/// Kinds must be strictly increasing from above 326 and no larger than 330, so a duplicate or
	/// out-of-order kind returns false.
	/// </summary>
	private bool HasAscendingKinds(int count)
	{
		int previousKind = 326;
		for (int index = 0; index < count; index++)
		{
			int kind = GetAdjustKind(index);
			if (kind <= previousKind || kind > 330)
			{
				return false;
			}
			previousKind = kind;
		}
		return true;
	}

	private int GetAdjustKind(int index)
	{
		return ((PathCommand2)Shape.Adjustments.Items[index]).GetKind();
	}

	private float GetAdjustValue(int index)
	{
		return Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[index]).GetValue());
	}
}
