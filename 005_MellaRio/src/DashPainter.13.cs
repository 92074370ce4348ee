internal partial struct DashPainter
{
	/// <summary>
	/// Measures each entry of the axis's opc list with TextMeasurer.mkf and returns the widest
	/// result, or 0 when the list is empty. Entries take their text from one of two formatting
	/// paths.
	/// </summary>
	private static float MeasureMaxWidth(RenderContext A_0, ValueAxis A_1, DataSeries A_2)
	{
		ChartModel chartModel = A_1.opx();
		System.Collections.ArrayList opc = A_1.opc;
		CellStyle5 cellStyle = A_1.__ne7f6c011776e8db7cd330b54();
		string text2 = "";
		bool flag = false;
		bool flag2 = false;
		System.Collections.ArrayList arrayList = chartModel.agbb().aqqi();
		System.Collections.ArrayList[] array = chartModel.agbb().aqqm();
		// flag2 turns on only when arrayList has items and either the style check passes or the
		// aqqm array is non-empty. It selects the TextFormatter path below, but only when opy()
		// returns 0.
		if (cellStyle.__n4e07408562bedb8b60ce05c1() && arrayList.Count > 0)
		{
			flag2 = true;
		}
		if (array != null && array.Length > 0 && arrayList.Count > 0)
		{
			flag2 = true;
		}
		float num = 0f;
		for (int i = 0; i < opc.Count; i++)
		{
			string text;
			if (A_1.opy() != 0 || !flag2)
			{
				text = FormatCellValue(A_1, opc[i]);
			}
			else
			{
				// Indexes past the end of arrayList get an empty string and false. This lets opc
				// hold more entries than arrayList without going out of range.
				text2 = (i < arrayList.Count) ? ((LabelItem2)arrayList[i]).__nd4735e3a265e16eee03f5971() : "";
				flag = i < arrayList.Count && ((LabelItem2)arrayList[i]).__n6b86b273ff34fce19d6b804e();
				text = TextFormatter.azyd(A_1.opx().__n02d20bbd7e394ad5999a4ceb(), opc[i], text2, flag);
			}
			float num2 = TextMeasurer.mkf(A_0, text, cellStyle.__n19581e27de7ced00ff1ce50b());
			if (num2 > num)
			{
				num = num2;
			}
		}
		return num;
	}

	/// <summary>
	/// Lays out one rectangle per kept label along the edge from array[0] to array[1]. The edge is
	/// split into num2 equal steps, and the rectangles are unioned into one integer Rectangle.
	/// Returns Rectangle.Empty when no label yields a positive-size rectangle.
	/// </summary>
	internal static System.Drawing.Rectangle ComputeLabelBounds(RenderContext A_0, ValueAxis A_1, int A_2, bool A_3)
	{
		// A shallow copy, so the label count and indexing below work on a fixed snapshot of opc.
		System.Collections.ArrayList arrayList = (System.Collections.ArrayList)A_1.opc.Clone();
		ChartModel chartModel = A_1.opx();
		chartModel.agbh();
		bool flag = true;
		System.Drawing.PointF[] array;
		if (A_1.opy() != 0)
		{
			array = PageLayout2.GetRotatedEdges(chartModel);
			flag = false;
		}
		else
		{
			array = PageLayout2.GetRotatedCorners(chartModel);
		}
		bool flag2 = false;
		// Orientation 2 is switched to 1 for the layout when flag is set. flag2 records this so
		// the end of the method can set orientation back to 2.
		if (flag && A_1.__n4e07408562bedb8b60ce05c1() == (Orientation3)2)
		{
			flag2 = true;
			A_1.__nd4735e3a265e16eee03f5971(false);
			A_1.__n4e07408562bedb8b60ce05c1((Orientation3)1);
		}
		ValueAxis valueAxis = chartModel.agbd();
		double max = valueAxis.oqd();
		double min = valueAxis.oqe();
		double crossValue = valueAxis.__nd4735e3a265e16eee03f5971();
		bool flag5 = valueAxis.__nf5ca38f748a1d6eaf726b8a4() == valueAxis.__n5f9c4ab08cac7457e9111a30();
		// On a reversed axis the cross value is measured down from max, otherwise up from min. The
		// offset below is then a distance from the edge's starting end.
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			crossValue = max - crossValue;
		}
		else
		{
			crossValue -= min;
		}
		// Offset is the cross value's fraction of the value range, scaled by the plot height.
		// Example: min 0, max 100, cross 25 and height 200 give 50 pixels. If max equals min, the
		// offset is zero.
		int offset = (max == min) ? 0 : (int)(crossValue / (max - min) * chartModel.agbh().hjx());
		// For ItemKind 2 both edge endpoints move up by the offset, so labels follow the crossing
		// position rather than the plot edge.
		if (A_1.__n6f4b6612125fb3a0daecd279() == (ItemKind)2)
		{
			array[0].Y -= offset;
			array[1].Y -= offset;
		}
		chartModel.agbb();
		A_1.__ne7f6c011776e8db7cd330b54();
		chartModel.agbb().aqqi();
		chartModel.agbb().aqqm();
		float num = A_1.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		// flag3 picks slot-centred labels. When it is false, labels sit on slot boundaries: there
		// is one fewer step, and positions shift back half a step below.
		bool flag3 = A_1.__n5feceb66ffc86f38d952786c() || chartModel.__ne29c9c180c6279b0b02abd6a();
		int num2 = 0;
		if (flag)
		{
			if (flag2)
			{
				// Date path: the step count comes from CalculateDateDifference between the two
				// agaw values. Add one when labels are slot-centred; otherwise the count is at
				// least 1.
				int num3 = (int)chartModel.agaw().__nb17ef6d19c7a5b1ee83b907c();
				int num4 = (int)chartModel.agaw().__nf5ca38f748a1d6eaf726b8a4();
				AxisScale axisScale = A_1.__n86e50149658661312a9e0b35();
				if (flag3)
				{
					num2 = CalculateDateDifference(axisScale, num3, num4, A_1.opx().__n7a61b53701befdae0eeeffae()) + 1;
				}
				else
				{
					num2 = CalculateDateDifference(axisScale, num3, num4, A_1.opx().__n7a61b53701befdae0eeeffae());
					if (num2 == 0)
					{
						num2 = 1;
					}
				}
			}
			else if (flag3)
			{
				// Example: A_2 of 5 gives 5 steps when centred and 4 otherwise. A_2 of 1 would
				// give 0 when not centred, so that case is clamped to 1.
				num2 = A_2;
			}
			else
			{
				num2 = A_2 - 1;
				if (num2 == 0)
				{
					num2 = 1;
				}
			}
		}
		else
		{
			num2 = arrayList.Count;
		}
		// Per-step offset along the edge. Example: an edge from X 100 to X 500 with num2 of 4
		// gives num5 = 100.
		float num5 = (array[1].X - array[0].X) / num2;
		float num6 = (array[1].Y - array[0].Y) / num2;
		if (flag && A_3)
		{
			num5 = 0f;
			num6 = (float)(chartModel.agbh().hjx() / num2);
		}
		double angle;
		// Edge angle from horizontal, between 0 and π/2. A vertical edge is set to π/2 directly to
		// avoid dividing by zero.
		if (array[1].X == array[0].X)
		{
			angle = 1.5707963267948966;
		}
		else
		{
			angle = System.Math.Atan((double)System.Math.Abs((array[0].Y - array[1].Y) / (array[1].X - array[0].X)));
		}
		int degrees = MathUtil.awzu(angle * 180.0 / 3.1415926535897931);
		// flag4 selects the near-horizontal layout when the rounded angle in degrees is at most
		// MathUtil.awzq; steeper edges use the clearance formula.
		bool flag4 = degrees <= MathUtil.awzq;
		System.Collections.ArrayList arrayList2 = new System.Collections.ArrayList();
		for (int i = 0; i < arrayList.Count; i++)
		{
			int index = i;
			if (A_1.__n2c624232cdd221771294dfbb())
			{
				// On a reversed axis the skip test uses the index counted from the end, while the
				// position still uses i.
				index = arrayList.Count - 1 - i;
			}
			// ItemKind 3 drops every label. Otherwise only indexes divisible by the interval are
			// kept; an interval of 2 keeps 0, 2, 4 and so on.
			if (A_1.__n6f4b6612125fb3a0daecd279() == (ItemKind)3 || index % A_1.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}
			System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Empty;
			// A non-negative value places labels past the edge by num. A negative one places them
			// before it, but only without flag5 and with ItemKind 2. In every other case the
			// rectangle stays empty and is discarded.
			if (chartModel.__n59e19706d51d39f66711c265() >= 0)
			{
				if (array[0].Y == array[1].Y)
				{
					// Centres the label on its slot. Example: X 100, num5 100, i 1 and oow 40 give
					// 100 + 100 + 50 − 20 = 230.
					rectangleF.X = array[0].X + i * num5 + num5 / 2f - A_1.oow / 2f;
					rectangleF.Y = array[0].Y + num;
					if (!flag3)
					{
						rectangleF.X -= num5 / 2f;
					}
					rectangleF.Width = A_1.oow;
					rectangleF.Height = A_1.oox;
				}
				else
				{
					if (flag4)
					{
						rectangleF.X = array[0].X + i * num5 + num5 / 2f - A_1.oow / 2f;
						rectangleF.Y = array[0].Y + i * num6 + num6 / 2f;
						rectangleF.Y += num;
						rectangleF.Width = A_1.oow;
						rectangleF.Height = A_1.oox;
					}
					else
					{
						// Horizontal clearance for a slanted edge: half the label height over
						// tan(angle) plus num over sin(angle). The step signs then decide whether
						// the box sits left or right of the slot point.
						float num7 = (float)(A_1.oox / 2f / System.Math.Tan(angle) + num / System.Math.Sin(angle));
						if (num5 > 0f && num6 > 0f)
						{
							rectangleF.X = array[0].X + i * num5 + num5 / 2f - num7 - A_1.oow;
						}
						else if (num5 < 0f && num6 > 0f)
						{
							rectangleF.X = array[0].X + i * num5 + num5 / 2f + num7;
						}
						else if (num5 < 0f && num6 < 0f)
						{
							rectangleF.X = array[0].X + i * num5 + num5 / 2f - num7 - A_1.oow;
						}
						else
						{
							rectangleF.X = array[0].X + i * num5 + num5 / 2f + num7;
						}
						rectangleF.Y = array[0].Y + i * num6 + num6 / 2f - A_1.oox / 2f;
						rectangleF.Width = A_1.oow;
						rectangleF.Height = A_1.oox;
					}
					if (!flag3)
					{
						rectangleF.X -= num5 / 2f;
						rectangleF.Y -= num6 / 2f;
					}
				}
			}
			else if (!flag5 && A_1.__n6f4b6612125fb3a0daecd279() == (ItemKind)2)
			{
				if (array[0].Y == array[1].Y)
				{
					rectangleF.X = array[0].X + i * num5 + num5 / 2f - A_1.oow / 2f;
					rectangleF.Y = array[0].Y - A_1.oox - num;
					if (!flag3)
					{
						rectangleF.X -= num5 / 2f;
					}
					rectangleF.Width = A_1.oow;
					rectangleF.Height = A_1.oox;
				}
				else
				{
					if (flag4)
					{
						rectangleF.X = array[0].X + i * num5 + num5 / 2f - A_1.oow / 2f;
						rectangleF.Y = array[0].Y + i * num6 + num6 / 2f;
						rectangleF.Y -= num;
						rectangleF.Y -= A_1.oox;
						rectangleF.Width = A_1.oow;
						rectangleF.Height = A_1.oox;
					}
					else
					{
						float num8 = (float)(A_1.oox / 2f / System.Math.Tan(angle) + num / System.Math.Sin(angle));
						if (num5 > 0f && num6 < 0f)
						{
							rectangleF.X = array[0].X + i * num5 + num5 / 2f - num8 - A_1.oow;
						}
						else if (num5 < 0f && num6 < 0f)
						{
							rectangleF.X = array[0].X + i * num5 + num5 / 2f + num8;
						}
						else if (num5 < 0f && num6 > 0f)
						{
							rectangleF.X = array[0].X + i * num5 + num5 / 2f - num8 - A_1.oow;
						}
						else
						{
							rectangleF.X = array[0].X + i * num5 + num5 / 2f + num8;
						}
						rectangleF.Y = array[0].Y + i * num6 + num6 / 2f - A_1.oox / 2f;
						rectangleF.Width = A_1.oow;
						rectangleF.Height = A_1.oox;
					}
					if (!flag3)
					{
						rectangleF.X -= num5 / 2f;
						rectangleF.Y -= num6 / 2f;
					}
				}
			}
			// Keeps only rectangles with positive width and height.
			if (!rectangleF.IsEmpty && rectangleF.Width > 0f && rectangleF.Height > 0f)
			{
				arrayList2.Add(rectangleF);
			}
		}
		// The first kept rectangle seeds the union, and each later one extends an edge as needed.
		// Example: X 10 and width 50 merged with X 5 become X 5 and width 55. Float values are
		// truncated to int.
		System.Drawing.Rectangle rectTotal = System.Drawing.Rectangle.Empty;
		for (int j = 0; j < arrayList2.Count; j++)
		{
			System.Drawing.RectangleF rectangleF2 = (System.Drawing.RectangleF)arrayList2[j];
			if (rectTotal.IsEmpty)
			{
				rectTotal = new System.Drawing.Rectangle((int)rectangleF2.X, (int)rectangleF2.Y, (int)rectangleF2.Width, (int)rectangleF2.Height);
				continue;
			}
			if (rectangleF2.X < rectTotal.X)
			{
				rectTotal.Width += (int)(rectTotal.X - rectangleF2.X);
				rectTotal.X = (int)rectangleF2.X;
			}
			if (rectangleF2.Y < rectTotal.Y)
			{
				rectTotal.Height += (int)(rectTotal.Y - rectangleF2.Y);
				rectTotal.Y = (int)rectangleF2.Y;
			}
			if (rectangleF2.Right > rectTotal.Right)
			{
				rectTotal.Width += (int)(rectangleF2.Right - rectTotal.Right);
			}
			if (rectangleF2.Bottom > rectTotal.Bottom)
			{
				rectTotal.Height += (int)(rectangleF2.Bottom - rectTotal.Bottom);
			}
		}
		// Restores the orientation changed at the start.
		if (flag2)
		{
			A_1.__n4e07408562bedb8b60ce05c1((Orientation3)2);
		}
		return rectTotal;
	}
}
