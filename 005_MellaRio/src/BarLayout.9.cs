internal partial struct BarLayout
{
	/// <summary>
	/// Builds eight corner points for a lower and an upper cross-section of a bar, then fills and
	/// outlines up to three four-sided faces from them; which faces are drawn depends on the sign
	/// of delta.
	/// </summary>
	private static void DrawShadedFaces(RenderContext2 context, DataPoint3 point, ChartModel4 model, float position, float depth, float width, float start, float delta, float topScale, float bottomScale)
	{
		BrushModel brushModel = point.GetBrushModel();
		// Indices 0 and 3 hold the lower section's pair and 1 and 2 the upper pair; indices 4 to 7
		// repeat 0 to 3 moved up by that section's height.
		System.Drawing.PointF[] corners = new System.Drawing.PointF[8];
		float origin = model.GetValueAxis().GetOrigin();
		float level = start;
		int offset = 3;
		float radius = width * bottomScale;
		float height = depth * bottomScale;
		// Centres the scaled section within the full depth: with depth 20 and bottomScale 0.5,
		// left is position minus 5 and height is 10.
		float left = position - depth * (1f - bottomScale) / 2f;
		// Pass 0 uses bottomScale at level start; pass 1 uses topScale at level start plus delta.
		for (int i = 0; i < 2; i++)
		{
			// The span is twice the distance from the value-axis origin, and which side of the
			// origin the level lies on picks corner kinds 0 and 3 or 1 and 2.
			if (level <= origin)
			{
				float span = 2f * (origin - level);
				corners[i] = ChartLayout2.GetCornerPoint(model, left, span, radius, 0);
				corners[i + offset] = ChartLayout2.GetCornerPoint(model, left, span, radius, 3);
			}
			else
			{
				float span = 2f * (level - origin);
				corners[i] = ChartLayout2.GetCornerPoint(model, left, span, radius, 1);
				corners[i + offset] = ChartLayout2.GetCornerPoint(model, left, span, radius, 2);
			}
			corners[i + 4].X = corners[i].X;
			corners[i + 4].Y = corners[i].Y - height;
			corners[i + offset + 4].X = corners[i + offset].X;
			corners[i + offset + 4].Y = corners[i + offset].Y - height;
			// Set after the first pass so that pass 1 writes indices 1 and 2 instead of 0 and 3.
			offset = 1;
			level += delta;
			left = position - depth * (1f - topScale) / 2f;
			radius = width * topScale;
			height = depth * topScale;
		}
		using (System.Drawing.Pen pen = LineRenderer.CreatePen(point.GetLineFormat()))
		{
			// With delta zero both sections sit at the same level, so the faces joining them are
			// skipped and only the single face further down is drawn.
			if (delta != 0f)
			{
				System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
				graphicsPath.AddPolygon(new System.Drawing.PointF[4]
				{
					corners[0],
					corners[1],
					corners[5],
					corners[4]
				});
				using (System.Drawing.Brush brush = BrushFactory.CreateBrush(brushModel, PathConverter.GetBounds(graphicsPath)))
				{
					context.RenderPath(brush, graphicsPath);
				}
				// Each face is filled before its outline so the pen stroke stays on top of the
				// fill.
				System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
				graphicsPath2.AddPolygon(new System.Drawing.PointF[4]
				{
					corners[4],
					corners[5],
					corners[6],
					corners[7]
				});
				using (System.Drawing.Brush brush = BrushFactory.CreateBrush(brushModel, PathConverter.GetBounds(graphicsPath2), 2f / 3f))
				{
					context.RenderPath(brush, graphicsPath2);
				}
				context.RenderPath(pen, graphicsPath);
				context.RenderPath(pen, graphicsPath2);
			}
			// Positive delta draws face 1-2-6-5, while negative or zero delta draws face 0-3-7-4,
			// each with its own third CreateBrush argument.
			if (delta > 0f)
			{
				System.Drawing.Drawing2D.GraphicsPath graphicsPath3 = new System.Drawing.Drawing2D.GraphicsPath();
				graphicsPath3.AddPolygon(new System.Drawing.PointF[4]
				{
					corners[1],
					corners[2],
					corners[6],
					corners[5]
				});
				using (System.Drawing.Brush brush = BrushFactory.CreateBrush(brushModel, PathConverter.GetBounds(graphicsPath3), 0.5f))
				{
					context.RenderPath(brush, graphicsPath3);
				}
				context.RenderPath(pen, graphicsPath3);
			}
			else if (delta < 0f)
			{
				System.Drawing.Drawing2D.GraphicsPath graphicsPath4 = new System.Drawing.Drawing2D.GraphicsPath();
				graphicsPath4.AddPolygon(new System.Drawing.PointF[4]
				{
					corners[0],
					corners[3],
					corners[7],
					corners[4]
				});
				using (System.Drawing.Brush brush = BrushFactory.CreateBrush(brushModel, PathConverter.GetBounds(graphicsPath4), 0f))
				{
					context.RenderPath(brush, graphicsPath4);
				}
				context.RenderPath(pen, graphicsPath4);
			}
			else
			{
				System.Drawing.Drawing2D.GraphicsPath graphicsPath5 = new System.Drawing.Drawing2D.GraphicsPath();
				graphicsPath5.AddPolygon(new System.Drawing.PointF[4]
				{
					corners[0],
					corners[3],
					corners[7],
					corners[4]
				});
				using (System.Drawing.Brush brush = BrushFactory.CreateBrush(brushModel, PathConverter.GetBounds(graphicsPath5), 0.5f))
				{
					context.RenderPath(brush, graphicsPath5);
				}
				context.RenderPath(pen, graphicsPath5);
			}
		}
	}
}
