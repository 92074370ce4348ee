/*
 * Draws a horizontal axis inside a rectangle: the axis line, a label per item, major and minor
 * tick marks, and then multi-level category labels. DrawItems returns early on a degenerate
 * rectangle and sends date axes to RenderRows. Otherwise it sets label offsets from pointCount and
 * splits the width into slots. It then loops over the items, drawing a label every FrameCount
 * items and ticks every LoopLimit items, and mirrors the positions from the right edge when
 * IsLooping. DrawGuideLine draws one tick, choosing up or down from RepeatMode, labelsAbove and
 * the ancestor frame's needsRefresh flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AutoFitLayout
{
	/// <summary>
	/// crossPosition is the y of the axis line. clip is only forwarded to LayoutItems for the level
	/// labels.
	/// </summary>
	internal static void DrawItems(RenderContext context, AnimationEffect6 effect, bool labelsAbove, float crossPosition, Rectangle bounds, int itemCount, bool clip)
	{
		if (ShapeLayoutHelper.IsDegenerateRectangle(bounds))
		{
			return;
		}
		if (effect.AxisType() == AxisKind.Date)
		{
			RenderRows(context, effect, labelsAbove, crossPosition, bounds);
			return;
		}
		effect.Timeline().DrawLine((float)bounds.X, crossPosition, (float)bounds.Right, crossPosition);
		float labelTop = 0f;
		TextAlignment levelAlignment = TextAlignment.Far;
		// levelHeight starts at GetAlphaLevel. When labels are shown (pointCount nonzero) it grows
		// by two scaled values of the default font size.
		float levelHeight = effect.KeyFrames().GetAlphaLevel();
		if (effect.pointCount != 0)
		{
			float fontSize = effect.KeyFrames().GetDefaultSpacing().Size;
			levelHeight += ScaleByZeroPointFour(fontSize) + ScaleByZeroPointTwoEight(fontSize);
		}
		float anchorY = 0f;
		// pointCount places labels below the bounds (1), above them (2, Near alignment, top raised
		// by the rotation field), or beside crossPosition on the labelsAbove side (3). Any other
		// value leaves labelTop and anchorY at 0.
		if (effect.pointCount == 1)
		{
			labelTop = bounds.Bottom + levelHeight;
			anchorY = bounds.Bottom + levelHeight;
		}
		else if (effect.pointCount == 2)
		{
			levelAlignment = TextAlignment.Near;
			labelTop = bounds.Y - levelHeight - effect.rotation;
			anchorY = bounds.Y - levelHeight;
		}
		else if (effect.pointCount == 3)
		{
			if (labelsAbove)
			{
				labelTop = crossPosition - levelHeight - effect.rotation;
				anchorY = crossPosition - levelHeight;
				levelAlignment = TextAlignment.Near;
			}
			else
			{
				labelTop = crossPosition + levelHeight;
				anchorY = crossPosition + levelHeight;
			}
		}

		PrintLayout layout = effect.Slide();
		layout.GetPageList();
		ShapeTextFormat textFormat = effect.KeyFrames();
		ArrayList categories;
		ArrayList[] levels;
		// Non-category axes read the secondary items and levels; a category axis reads the primary
		// ones.
		if (effect.Kind() != AxisKind.Category)
		{
			categories = layout.GetPageList().GetSecondaryItems();
			levels = layout.GetPageList().GetSecondaryLevels();
		}
		else
		{
			categories = layout.GetPageList().GetPrimaryItems();
			levels = layout.GetPageList().GetPrimaryLevels();
		}

		// All item labels are suppressed when the first category's value is null or empty, the
		// axis is not auto-reverse and FrameCount is positive.
		bool hasFirstValue = true;
		if (categories != null && categories.Count > 0)
		{
			LabelItem2 firstCategory = (LabelItem2)categories[0];
			if (!effect.IsAutoReverse() && effect.FrameCount() > 0 && (firstCategory.GetValue() == null || firstCategory.GetValue().Equals("")))
			{
				hasFirstValue = false;
			}
		}
		// Per-category format codes are used when the format is source-linked or multi-level data
		// exists.
		bool useCategoryText = false;
		if (textFormat.IsSourceLinked() && categories.Count > 0)
		{
			useCategoryText = true;
		}
		if (levels != null && levels.Length > 0 && categories.Count > 0)
		{
			useCategoryText = true;
		}

		// Cross-between or a modified layout gives one slot per item. Otherwise items sit on slot
		// boundaries, so there are itemCount - 1 slots, at least 1. Example: width 400 and 5 items
		// give 4 slots of 100.
		int slotCount;
		if (effect.IsCrossBetween() || layout.IsModified())
		{
			slotCount = itemCount;
		}
		else
		{
			slotCount = itemCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		SizeF labelSize = new SizeF(effect.skewX, effect.rotation);
		float lastTickX = -1f;
		float lastMinorX = -1f;
		for (int index = 0; index < itemCount; index++)
		{
			// offset is the far edge of slot index, pulled back half a slot when items sit on
			// boundaries. Example: slotWidth 100, index 0 gives 100, then 50.
			double offset = (index + 1) * slotWidth;
			if (!effect.IsCrossBetween() && !effect.Slide().IsModified())
			{
				offset -= slotWidth / 2d;
			}
			float tickX;
			float slotStart;
			float slotCenter;
			// Looping measures from the right edge instead of the left. Example (not looping,
			// cross-between): X 10, slotWidth 100, index 0 gives tickX 110, slotStart 10,
			// slotCenter 60.
			if (effect.IsLooping())
			{
				tickX = (float)(bounds.X + bounds.Width - (index + 1) * slotWidth);
				slotStart = (float)(bounds.X + bounds.Width - offset);
				slotCenter = (float)(bounds.X + bounds.Width - offset + slotWidth / 2d);
			}
			else
			{
				tickX = (float)(bounds.X + (index + 1) * slotWidth);
				slotStart = (float)(bounds.X + offset - slotWidth);
				slotCenter = (float)(bounds.X + offset - slotWidth / 2d);
			}

			// A label is drawn only on every FrameCount-th item that has a path point.
			if (effect.pointCount != 0 && index % effect.FrameCount() == 0 && index < effect.pathPoints.Count && hasFirstValue)
			{
				string text = "";
				Color textColor = textFormat.ForeColor();
				if (useCategoryText)
				{
					string formatCode = index < categories.Count ? ((LabelItem2)categories[index]).GetFormatCode() : "";
					bool isLinked = index < categories.Count ? ((LabelItem2)categories[index]).IsFormatLinked() : false;
					text = TextBlockRenderer.FormatCellValue(effect.pathPoints[index], formatCode, isLinked);
					textColor = TextBlockRenderer.ParseColorOrDefault(effect.pathPoints[index], formatCode, textColor);
				}
				else
				{
					text = FormatCellValue(effect, effect.pathPoints[index]);
					textColor = TextBlockRenderer.ParseColorOrDefault(effect.pathPoints[index], textFormat.Caption(), textColor);
				}

				// Label height is the rotation field, reduced to the measured text height when
				// that is smaller.
				float labelHeight = effect.rotation;
				Size measured = TextMeasurer3.MeasureRotated(context, text, textFormat.GetRotation(), textFormat.GetDefaultSpacing(), labelSize, TextAlignment.Center, TextAlignment.Center);
				if (measured.Height < effect.rotation)
				{
					labelHeight = measured.Height;
				}
				// The box is skewX wide, centred on the slot midpoint.
				RectangleF labelRect = new RectangleF((float)(slotStart + slotWidth / 2d - effect.skewX / 2f), labelTop, effect.skewX, labelHeight);
				// Rotations 0 and ±90 are drawn in an upright box. Any other angle goes to
				// DrawAngledText, anchored at slotCenter and anchorY.
				if (textFormat.GetRotation() == 0 || textFormat.GetRotation() == 90 || textFormat.GetRotation() == -90)
				{
					TextAlignment horizontal = TextAlignment.Center;
					TextAlignment vertical = TextAlignment.Center;
					if (textFormat.GetRotation() == 90 || textFormat.GetRotation() == -90)
					{
						Size rotatedSize = TextMeasurer3.MeasureRotated(context, text, textFormat.GetRotation(), textFormat.GetDefaultSpacing(), labelRect.Size, horizontal, vertical);
						// Text is measured with width and height swapped because it runs
						// vertically.
						SizeF textSize = TextMeasurer3.MeasureWrapped(context, text, textFormat.GetDefaultSpacing(), new SizeF(labelRect.Height, labelRect.Width));
						RectangleF rotatedRect = new RectangleF((float)(slotStart + slotWidth / 2d - rotatedSize.Width / 2), labelTop, (float)rotatedSize.Width, (float)rotatedSize.Height);
						// The box is raised by half the gap between the rotated height and the
						// text length.
						rotatedRect.Y -= (rotatedSize.Height - textSize.Width) / 2f;
						if (rotatedRect.Width < rotatedSize.Height)
						{
							rotatedRect.Width = textSize.Height + 1f;
						}
						DrawVerticalText(context, Rectangle.Round(rotatedRect), text, textFormat.GetRotation(), textFormat.GetDefaultSpacing(), textColor, horizontal, vertical);
					}
					else
					{
						DrawVerticalText(context, Rectangle.Round(labelRect), text, textFormat.GetRotation(), textFormat.GetDefaultSpacing(), textColor, horizontal, vertical);
					}
				}
				else
				{
					DrawAngledText(layout.GetRenderer(), text, new PointF(slotCenter, anchorY), new SizeF(effect.skewX, labelHeight), textFormat.GetRotation(), textFormat.GetDefaultSpacing(), textColor, effect.Group());
				}
			}

			if (index == 0)
			{
				float startX;
				if (effect.IsLooping())
				{
					startX = bounds.Right;
				}
				else
				{
					startX = bounds.X;
				}
				if (startX >= bounds.X && startX <= bounds.X + bounds.Width)
				{
					DrawGuideLine(context, effect, labelsAbove, startX, crossPosition, bounds);
				}
				float firstMinorX = startX;
				if (effect.IsLooping())
				{
					firstMinorX += (float)(slotWidth * effect.LoopLimit() / 2d);
				}
				else
				{
					firstMinorX -= (float)(slotWidth * effect.LoopLimit() / 2d);
				}
				if (firstMinorX > bounds.X && firstMinorX < bounds.X + bounds.Width)
				{
					RenderRows(context, effect, labelsAbove, firstMinorX, crossPosition, bounds);
				}
			}

			// Every LoopLimit-th item gets a major tick at tickX and a minor tick half a group
			// back. Each is skipped when it lies within half the line width of the last one drawn,
			// so shared positions are not stroked twice. Example: LoopLimit 2, slotWidth 100 gives
			// ticks at X+200 and X+400, minors at X+100 and X+300.
			if ((index + 1) % effect.LoopLimit() == 0)
			{
				if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width && Math.Abs(lastTickX - tickX) > effect.Timeline().GetLineWidth() / 2f)
				{
					DrawGuideLine(context, effect, labelsAbove, tickX, crossPosition, bounds);
					lastTickX = tickX;
				}
				float minorX = tickX;
				if (effect.IsLooping())
				{
					minorX += (float)(slotWidth * effect.LoopLimit() / 2d);
				}
				else
				{
					minorX -= (float)(slotWidth * effect.LoopLimit() / 2d);
				}
				if (minorX > bounds.X && minorX < bounds.X + bounds.Width && Math.Abs(lastMinorX - minorX) > effect.Timeline().GetLineWidth() / 2f)
				{
					RenderRows(context, effect, labelsAbove, minorX, crossPosition, bounds);
					lastMinorX = minorX;
				}
			}
		}

		// Level labels need levels, at least one category, and labels enabled.
		if (levels == null || levels.Length <= 0 || categories.Count <= 0 || effect.pointCount == 0)
		{
			return;
		}
		// The level block is one row taller than the number of levels. The first level's first
		// item is measured unrotated; for pointCount 3 its height pulls labelTop back toward the
		// axis.
		float levelsHeight = (levels.Length + 1) * levelHeight;
		IList firstLevel = levels[0];
		LabelItem2 firstItem = (LabelItem2)firstLevel[0];
		string firstText = TextBlockRenderer.FormatCellValue(firstItem.GetValue(), firstItem.GetFormatCode(), firstItem.IsFormatLinked());
		Size firstSize = TextMeasurer3.MeasureLabel(effect.Slide().GetRenderer(), firstText, 0, textFormat.GetDefaultSpacing(), bounds.Size, TextAlignment.Center, TextAlignment.Center);
		float levelBaseline = 0f;
		bool levelsAbove = true;
		// This placement mirrors the one used for the item labels. levelBaseline is the edge the
		// levels hang from, and levelsAbove gives their direction.
		if (effect.pointCount == 1)
		{
			labelTop = bounds.Bottom + levelsHeight + effect.scaleY;
			levelBaseline = bounds.Bottom;
			levelsAbove = false;
		}
		else if (effect.pointCount == 2)
		{
			labelTop = bounds.Y - levelsHeight - effect.scaleY;
			levelBaseline = bounds.Y;
			levelsAbove = true;
		}
		else if (effect.pointCount == 3)
		{
			if (labelsAbove)
			{
				labelTop = crossPosition - levelsHeight - effect.scaleY + firstSize.Height;
				levelsAbove = true;
			}
			else
			{
				labelTop = crossPosition + levelsHeight + effect.scaleY - firstSize.Height;
				levelsAbove = false;
			}
			levelBaseline = crossPosition;
		}
		float levelX;
		// Levels start from the right edge when looping, matching the item positions.
		if (effect.IsLooping())
		{
			levelX = bounds.Right;
		}
		else
		{
			levelX = bounds.X;
		}
		LayoutItems(context, levels, levelX, labelTop, levelHeight, levelsAbove, effect, slotWidth, textFormat, levelAlignment, levelBaseline, bounds, clip);
	}

	private static void DrawGuideLine(RenderContext context, AnimationEffect6 effect, bool labelsAbove, float x, float y, Rectangle bounds)
	{
		AnimationEffect6 frame = FindAncestorFrame(effect);
		bool drawUp = false;
		bool drawDown = false;
		// Cross draws both halves. Inside draws up, or down when labelsAbove, and the frame's
		// needsRefresh reverses that choice. Outside is the opposite of Inside. Any other
		// RepeatMode draws nothing.
		switch (effect.RepeatMode())
		{
		case Alignment6.Cross:
			drawUp = true;
			drawDown = true;
			break;
		case Alignment6.Inside:
			drawUp = true;
			if (labelsAbove)
			{
				drawUp = false;
				drawDown = true;
			}
			if (frame.needsRefresh)
			{
				if (labelsAbove)
				{
					drawUp = true;
					drawDown = false;
				}
				else
				{
					drawUp = false;
					drawDown = true;
				}
			}
			break;
		case Alignment6.Outside:
			drawDown = true;
			if (labelsAbove)
			{
				drawDown = false;
				drawUp = true;
			}
			if (frame.needsRefresh)
			{
				if (labelsAbove)
				{
					drawUp = false;
					drawDown = true;
				}
				else
				{
					drawUp = true;
					drawDown = false;
				}
			}
			break;
		}
		// Tick length equals one of the terms added to levelHeight, so labels clear the ticks.
		float tickLength = ScaleByZeroPointFour(effect.KeyFrames().GetDefaultSpacing().Size);
		if (drawUp)
		{
			effect.Timeline().DrawLine(x, y - tickLength, x, y);
		}
		if (drawDown)
		{
			effect.Timeline().DrawLine(x, y, x, y + tickLength);
		}
	}
}
