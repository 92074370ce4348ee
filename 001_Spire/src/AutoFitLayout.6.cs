/*
 * Draws a horizontal time axis with its category labels, guide lines and minor tick marks inside a
 * rectangle. The five-argument RenderRows draws the axis line, spaces the values in pathPoints by
 * a per-period step and places labels and guide lines along it. It then walks minor intervals from
 * the axis end and calls the six-argument RenderRows to draw one short vertical tick at each
 * position. When IsLooping is set, positions run from the right edge leftwards instead of from the
 * left edge.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AutoFitLayout
{
	/// <summary>
	/// Draws one vertical tick at (x, y): the part above y is the "before" half and the part below
	/// is the "after" half.
	/// </summary>
	private static void RenderRows(RenderContext context, AnimationEffect6 effect, bool mirrored, float x, float y, Rectangle bounds)
	{
		AnimationEffect6 frame = FindAncestorFrame(effect);
		bool drawBefore = false;
		bool drawAfter = false;
		// Cross draws both halves; Inside and Outside draw one half, swapped when mirrored. When
		// the ancestor frame's needsRefresh is set, the mirrored flag alone picks the half.
		switch (effect.RestartMode())
		{
		case Alignment6.Cross:
			drawBefore = true;
			drawAfter = true;
			break;
		case Alignment6.Inside:
			drawBefore = true;
			if (mirrored)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (frame.needsRefresh)
			{
				drawBefore = mirrored;
				drawAfter = !mirrored;
			}
			break;
		case Alignment6.Outside:
			drawAfter = true;
			if (mirrored)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (frame.needsRefresh)
			{
				drawBefore = !mirrored;
				drawAfter = mirrored;
			}
			break;
		}
		// The tick length comes from the label font size passed through ScaleByZeroPointTwoEight.
		float length = ScaleByZeroPointTwoEight(effect.KeyFrames().GetDefaultSpacing().Size);
		if (drawBefore)
		{
			effect.Timeline().DrawLine(x, y - length, x, y);
		}
		if (drawAfter)
		{
			effect.Timeline().DrawLine(x, y, x, y + length);
		}
	}

	/// <summary>
	/// Walks pathPoints and the minor ticks in the same direction, so both start from the left edge
	/// unless IsLooping is set.
	/// </summary>
	private static void RenderRows(RenderContext context, AnimationEffect6 effect, bool mirrored, float position, Rectangle bounds)
	{
		ArrayList values = effect.pathPoints;
		PrintLayout layout = effect.Slide();
		effect.Timeline().DrawLine(bounds.X, position, bounds.Right, position);
		float labelTop = 0f;
		// When pointCount is nonzero, the gap between the axis and its labels grows with the font
		// size.
		float offset = effect.KeyFrames().GetAlphaLevel();
		if (effect.pointCount != 0)
		{
			offset += ScaleByZeroPointFour(effect.KeyFrames().GetDefaultSpacing().Size);
		}
		float labelY = 0f;
		// For pointCount 1 the labels go below the bounds, and for 2 above them, lifted by
		// rotation. For 3 they sit next to the axis line, above it when mirrored. Any other value
		// leaves labelTop and labelY at 0.
		if (effect.pointCount == 1)
		{
			labelTop = bounds.Bottom + offset;
			labelY = bounds.Bottom + offset;
		}
		else if (effect.pointCount == 2)
		{
			labelTop = bounds.Y - offset - effect.rotation;
			labelY = bounds.Y - offset;
		}
		else if (effect.pointCount == 3)
		{
			if (mirrored)
			{
				labelTop = position - offset - effect.rotation;
				labelY = position - offset;
			}
			else
			{
				labelTop = position + offset;
				labelY = position + offset;
			}
		}
		ShapeTextFormat format = effect.KeyFrames();
		ArrayList labels;
		ArrayList[] levels;
		// A nonzero Kind reads the secondary label and level lists from the page list.
		if (effect.Kind() != 0)
		{
			labels = layout.GetPageList().GetSecondaryLabels();
			levels = layout.GetPageList().GetSecondaryLevels();
		}
		else
		{
			labels = layout.GetPageList().GetLabels();
			levels = layout.GetPageList().GetLevels();
		}
		bool useLabels = false;
		// Stored label formats are used when the format asks for source labels or level lists
		// exist, but only if labels is not empty.
		if (format.UsesSourceLabels() && labels.Count > 0)
		{
			useLabels = true;
		}
		if (levels != null && levels.Length > 0 && labels.Count > 0)
		{
			useLabels = true;
		}
		int periodCount = 0;
		int start = (int)effect.StartOffset();
		int end = (int)effect.MoveDistance();
		CropMode unit = effect.Easing();
		// When values sit between categories, one extra period is counted. Otherwise the count is
		// at least 1, so the step below never divides by zero from that branch.
		if (layout.GetPageOneView().IsBetweenCategories() || layout.IsModified())
		{
			periodCount = DiffInPeriodUnits(unit, start, end, effect.Slide().IsModifiedFlag()) + 1;
		}
		else
		{
			periodCount = DiffInPeriodUnits(unit, start, end, effect.Slide().IsModifiedFlag());
			if (periodCount == 0)
			{
				periodCount = 1;
			}
		}
		// For example, a width of 300 with 6 periods gives a step of 50 per period.
		double step = (double)bounds.Width / (double)periodCount;
		float span = 0f;
		float labelCenter = 0f;
		float labelX = 0f;
		float gridPosition;
		if (!effect.IsLooping())
		{
			gridPosition = bounds.X;
		}
		else
		{
			gridPosition = bounds.X + bounds.Width;
		}
		SizeF maxSize = new SizeF(effect.scaleX, effect.rotation);
		for (int index = 0; index < values.Count; index++)
		{
			int value = Convert.ToInt32(effect.pathPoints[index]);
			int periods = DiffInPeriodUnits(unit, value, end, effect.Slide().IsModifiedFlag());
			float labelOffset = (float)(step * periods);
			// span is the width of one major interval counted from this value. gridPosition adds
			// up these widths to place the guide lines.
			span = (float)(step * DiffInPeriodUnits(unit, AddPeriods(effect.Easing(), effect.FadeEase(), (int)effect.RepeatCount(), value, effect.Slide().IsModifiedFlag()), value, effect.Slide().IsModifiedFlag()));
			if (effect.IsBetweenCategories() || layout.IsModified())
			{
				// Between categories, each label is centred in its period, so with step 50 it
				// moves by 25.
				labelOffset += (float)(step / 2.0);
			}
			if (!effect.IsLooping())
			{
				labelCenter = bounds.X + labelOffset;
				labelX = labelCenter;
				gridPosition += span;
			}
			else
			{
				labelCenter = bounds.X + bounds.Width - labelOffset;
				labelX = labelCenter;
				gridPosition -= span;
			}
			// Only every FrameCount-th value gets a label.
			if (effect.pointCount != 0 && index % effect.FrameCount() == 0)
			{
				string text = "";
				Color color = format.ForeColor();
				if (useLabels)
				{
					string formatCode = "";
					bool linked = false;
					// Indexes beyond the label list keep an empty format code and are treated as
					// not linked.
					if (index < labels.Count)
					{
						formatCode = ((LabelItem2)labels[index]).GetFormatCode();
					}
					if (index < labels.Count)
					{
						linked = ((LabelItem2)labels[index]).IsLinked();
					}
					text = TextBlockRenderer.FormatCellValue(effect.pathPoints[index], formatCode, linked);
					color = TextBlockRenderer.ParseColorOrDefault(effect.pathPoints[index], formatCode, color);
				}
				else
				{
					text = FormatCellValue(effect, effect.pathPoints[index]);
					color = TextBlockRenderer.ParseColorOrDefault(effect.pathPoints[index], format.Caption(), color);
				}
				float labelHeight = effect.rotation;
				Size textSize = TextMeasurer3.MeasureText(context, text, format.GetTextAngle(), format.GetDefaultSpacing(), maxSize, TextAlignment.Center, TextAlignment.Center);
				// The label height is capped at rotation; shorter measured text shrinks the box.
				if (textSize.Height < effect.rotation)
				{
					labelHeight = textSize.Height;
				}
				RectangleF labelRect = new RectangleF(labelCenter - effect.scaleX / 2f, labelTop, effect.scaleX, labelHeight);
				// Angles of 0, 90 and -90 are drawn in a rectangle; other angles are drawn around
				// a point.
				if (format.GetTextAngle() == 0 || format.GetTextAngle() == 90 || format.GetTextAngle() == -90)
				{
					DrawVerticalText(context, Rectangle.Round(labelRect), text, format.GetTextAngle(), format.GetDefaultSpacing(), color, TextAlignment.Center, TextAlignment.Center);
				}
				else
				{
					DrawAngledText(context, text, new PointF(labelX, labelY), new SizeF(effect.scaleX, labelHeight), format.GetTextAngle(), format.GetDefaultSpacing(), color, effect.Group());
				}
			}
			// A guide line is drawn for every LoopLimit-th value, but only when its position stays
			// inside the bounds.
			if (index % effect.LoopLimit() == 0 && gridPosition >= bounds.X && gridPosition <= bounds.X + bounds.Width)
			{
				DrawGuideLine(context, effect, mirrored, gridPosition, position, bounds);
			}
		}
		float tickPosition;
		if (!effect.IsLooping())
		{
			tickPosition = bounds.X;
		}
		else
		{
			tickPosition = bounds.X + bounds.Width;
		}
		int current = end;
		// major tracks the next major boundary. Minor steps use MoveEase and EndOffset, while
		// major steps use FadeEase and RepeatCount.
		int major = AddPeriods(effect.Easing(), effect.FadeEase(), (int)effect.RepeatCount(), end, effect.Slide().IsModifiedFlag());
		do
		{
			bool drawTick = true;
			int next = AddPeriods(effect.Easing(), effect.MoveEase(), (int)effect.EndOffset(), current, effect.Slide().IsModifiedFlag());
			// A minor step that lands exactly on a major boundary draws no tick, and major moves
			// on.
			if (next == major)
			{
				drawTick = false;
				major = AddPeriods(effect.Easing(), effect.FadeEase(), (int)effect.RepeatCount(), major, effect.Slide().IsModifiedFlag());
			}
			if (next >= major)
			{
				major = AddPeriods(effect.Easing(), effect.FadeEase(), (int)effect.RepeatCount(), major, effect.Slide().IsModifiedFlag());
			}
			float advance = (float)(step * DiffInPeriodUnits(unit, next, current, effect.Slide().IsModifiedFlag()));
			// A zero-width step would never leave the bounds, so it ends the loop.
			if (advance == 0f)
			{
				break;
			}
			if (!effect.IsLooping())
			{
				tickPosition += advance;
			}
			else
			{
				tickPosition -= advance;
			}
			// The loop keeps running while the tick position lies within the bounds.
			if (drawTick && tickPosition >= bounds.X && tickPosition <= bounds.X + bounds.Width)
			{
				RenderRows(context, effect, mirrored, tickPosition, position, bounds);
			}
			current = next;
		}
		while (tickPosition >= bounds.X && tickPosition <= bounds.X + bounds.Width);
	}
}
