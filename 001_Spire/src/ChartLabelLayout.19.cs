/*
 * Draws a chart's category axis labels along its axis line, one text box per label step. It first
 * finds, in pixels, how far the value axis crossing sits from the plot edge. It then adds the
 * shifted line, the base line or both to the axis line path, and for column charts moves the label
 * baseline onto the crossing. The line is cut into equal steps, one per label. Each label on the
 * label interval gets a box placed beside its step according to the line's slope. Segments are
 * drawn last with the same offset and label count.
 */
using System;
using System.Drawing;

internal partial struct ChartLabelLayout
{
	internal static void RenderLabels(RenderContext3 graphics, AxisScale2 ptm)
	{
		ChartModel tPath;
		PointF[] mcc;
		AxisScale2 entity;
		double upperEdge;
		double lowerEdge;
		double crossValue;
		bool sameCrossing;
		int offset;
		TextStyle3 paddingFormat;
		float padLen;
		double angle;
		float dx;
		float dy;
		int index;
		string padText;
		RectangleF block;

		if (ptm.GetChart().GetLayout().IsHidden())
			return;
		tPath = ptm.GetChart();
		tPath.GetPlotBounds();
		mcc = GeometryHelper2.GetAxisLine(tPath);
		entity = tPath.GetValueAxis();
		upperEdge = entity.GetMaximum();
		lowerEdge = entity.GetMinimum();
		crossValue = entity.GetCrossValue();
		sameCrossing = false;
		// Only read in the column placement branch below.
		if (entity.GetCrosses() == entity.GetCrossesAt())
			sameCrossing = true;
		// A reversed axis measures the crossing down from the maximum, otherwise up from the
		// minimum.
		if (entity.IsReversed())
			crossValue = upperEdge - crossValue;
		else
			crossValue -= lowerEdge;
		// Shift in pixels from the plot edge to the crossing point; e.g. min 0, max 100, cross 25,
		// plot length 400 gives 100. Equal maximum and minimum leave the line unshifted.
		offset = upperEdge == lowerEdge ? 0 : (int)(crossValue / (upperEdge - lowerEdge) * tPath.GetPlotBounds().GetLength());
		if (offset != 0)
			ptm.GetLinePath().AddLine(mcc[0].X, mcc[0].Y - offset, mcc[1].X, mcc[1].Y - offset);
		if (tPath.GetOriginOffset() >= 0)
			ptm.GetLinePath().AddLine(mcc[0].X, mcc[0].Y, mcc[1].X, mcc[1].Y);
		if (ptm.GetChartKind() == ChartKind.Column)
		{
			mcc[0].Y -= offset;
			mcc[1].Y -= offset;
		}
		tPath.GetAxisLayout();
		paddingFormat = ptm.GetTextStyle();
		tPath.GetAxisLayout().Update();
		padLen = ptm.GetTextStyle().GetOffset();
		// A vertical line would divide by zero here, so it gets a right angle directly; otherwise
		// the angle is the line's slope, between 0 and pi/2.
		if (mcc[1].X == mcc[0].X)
			angle = Math.PI / 2;
		else
			angle = Math.Atan((double)Math.Abs((mcc[0].Y - mcc[1].Y) / (mcc[1].X - mcc[0].X)));
		// Equal steps per label; e.g. a line from x 50 to 450 with 4 labels gives dx 100. With no
		// labels the float division does not throw and the loop never runs.
		dx = (float)(mcc[1].X - mcc[0].X) / ptm.Labels.Count;
		dy = (float)(mcc[1].Y - mcc[0].Y) / ptm.Labels.Count;
		for (int i = 0; i < ptm.Labels.Count; i++)
		{
			index = i;
			// Reversal only changes which text and interval test slot i uses; the box position
			// still follows i.
			if (ptm.IsReversed())
				index = ptm.Labels.Count - 1 - i;
			padText = "";
			padText = GetLabelText(ptm, ptm.Labels[index]);
			// Radar charts draw no labels here, but the segments after the loop are still drawn.
			if (ptm.GetChartKind() == ChartKind.Radar)
				continue;
			if (index % ptm.GetLabelInterval() != 0)
				continue;
			block = new RectangleF(0f, 0f, 0f, 0f);
			// With a non-negative origin offset boxes sit below the line, padded by padLen; the
			// column branch puts them above instead. A negative dx uses (i + 1) so X stays the
			// box's left edge.
			if (tPath.GetOriginOffset() >= 0)
			{
				if (mcc[0].Y == mcc[1].Y)
				{
					block.X = dx < 0f ? mcc[0].X + (i + 1) * dx : mcc[0].X + i * dx;
					block.Y = mcc[0].Y + padLen;
					block.Width = Math.Abs(dx);
					block.Height = ptm.LabelHeight;
				}
				else if (angle <= Math.PI / 4)
				{
					block.X = dx < 0f ? mcc[0].X + (i + 1) * dx : mcc[0].X + i * dx;
					block.Y = dy > 0f ? mcc[0].Y + (i + 1) * dy : mcc[0].Y + i * dy;
					block.Width = Math.Abs(dx);
					block.Height = ptm.LabelHeight;
				}
				else
				{
					block.X = dy > 0f ? mcc[0].X + i * dx : mcc[0].X + (i + 1) * dx;
					// Steep lines push the box sideways by padLen times sin(angle), to the right
					// or left by the sign of dx * dy; the left case also subtracts LabelWidth.
					block.X = dx * dy <= 0f ? block.X + padLen * (float)Math.Sin(angle) : block.X - padLen * (float)Math.Sin(angle) - ptm.LabelWidth;
					block.Y = dy > 0f ? mcc[0].Y + i * dy : mcc[0].Y + (i + 1) * dy;
					// Centres the box in its step; e.g. |dy| 60, height 20, vertical line gives
					// +20.
					block.Y += (Math.Abs(dy) - ptm.LabelHeight) * (float)Math.Sin(angle) / 2f;
					block.Width = ptm.LabelWidth;
					block.Height = ptm.LabelHeight;
				}
			}
			else if (!sameCrossing && ptm.GetChartKind() == ChartKind.Column)
			{
				if (mcc[0].Y == mcc[1].Y)
				{
					block.X = dx > 0f ? mcc[0].X + i * dx : mcc[0].X + (i + 1) * dx;
					block.Y = mcc[0].Y - ptm.LabelHeight - padLen;
					block.Width = Math.Abs(dx);
					block.Height = ptm.LabelHeight;
				}
				else if (angle <= Math.PI / 4)
				{
					block.X = dx < 0f ? mcc[0].X + (i + 1) * dx : mcc[0].X + i * dx;
					block.Y = dy < 0f ? mcc[0].Y + (i + 1) * dy : mcc[0].Y + i * dy;
					block.Y -= ptm.LabelHeight;
					block.Width = Math.Abs(dx);
					block.Height = ptm.LabelHeight;
				}
				else
				{
					block.X = dy < 0f ? mcc[0].X + i * dx : mcc[0].X + (i + 1) * dx;
					block.X = dx * dy >= 0f ? block.X + padLen * (float)Math.Sin(angle) : block.X - padLen * (float)Math.Sin(angle) - ptm.LabelWidth;
					block.Y = dy < 0f ? mcc[0].Y + i * dy : mcc[0].Y + (i + 1) * dy;
					block.Y -= (Math.Abs(dy) - ptm.LabelHeight) * (float)Math.Sin(angle) / 2f;
					block.Y -= ptm.LabelHeight;
					block.Width = ptm.LabelWidth;
					block.Height = ptm.LabelHeight;
				}
			}
			// Whatever width and height the branches set, every drawn box uses the label size.
			block.Width = ptm.LabelWidth;
			block.Height = ptm.LabelHeight;
			DrawText(graphics, Rectangle.Round(block), padText, paddingFormat.GetRotation(), paddingFormat.GetFont(), paddingFormat.GetColor(), TextAlignment.Center, TextAlignment.Center);
		}
		DrawSegments(graphics, ptm, offset, ptm.Labels.Count);
	}
}
