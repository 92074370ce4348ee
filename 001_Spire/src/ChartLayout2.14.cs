/*
 * Works out where each chart data point sits, draws it through DrawSymbol, and passes the
 * resulting anchor points to LayoutBoxes. LayoutHorizontal and LayoutNested are the two entry
 * points. Each hands off to a private variant (LayoutVertical or LayoutLeaf) when the category
 * axis reports LabelPosition.Vertical; that variant derives its slots from axis bounds and from
 * the CollectDescendants list instead of from a plain count. In every variant, an
 * __n785f3ec7eb32f30b90cd0fcf() result above 180 reverses the order in which categories are
 * visited. The category axis flag mirrors which data point index is read, and the value axis flag
 * flips the sign of heights. LayoutHorizontal and LayoutVertical call LayoutBoxes once at the end,
 * while the two nested variants call it once per category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	/// <summary>
	/// A_4 is the category count and sets the slot width. A_3 is passed to MathHelper3.rcf together
	/// with each transformed value before scaling. With A_4 zero the loop never runs and
	/// LayoutBoxes gets an empty list.
	/// </summary>
	internal static void LayoutHorizontal(RenderContext3 A_0, ChartModel A_1, float A_2, double A_3, int A_4)
	{
		ChartBuilder builder = A_1.aggy();
		int seriesCount = builder.Count;
		AxisScale2 valueAxis = A_1.agha();
		AxisScale2 categoryAxis = A_1.__n6b51d431df5d7f141cbececc();
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Vertical)
		{
			// The vertical variant takes A_2 and A_3 but not A_4, because it derives its own slot
			// count from the category axis bounds.
			LayoutVertical(A_0, A_1, A_2, A_3);
			return;
		}
		ArrayList arrayList = new ArrayList();
		// num is one category slot, num2 is one series inside it, and num4 is a percentage of num2
		// used as a leading gap. For example, agel() 400 over 4 categories gives num 100; num2 20
		// at 50 percent gives num4 10.
		float num = A_1.aghe().agel() / A_4;
		float num2 = A_1.aghe().agei(false, A_4, seriesCount);
		float num3 = A_1.aghe().agei();
		float num4 = num2 * A_1.__nb7a56873cd771f2c446d369b() / 100f;
		for (int i = 0; i < A_4; i++)
		{
			int num5 = i;
			if (A_1.__n785f3ec7eb32f30b90cd0fcf() > 180)
			{
				// Reversal happens before the offset is computed, so the first category drawn
				// takes the last slot.
				num5 = A_4 - 1 - i;
			}
			IList list = builder.avlz();
			double num6 = 1.0;
			for (int num7 = 0; num7 < list.Count; num7++)
			{
				int num8 = num7;
				if (A_1.__n785f3ec7eb32f30b90cd0fcf() > 180)
				{
					num8 = list.Count - 1 - num7;
				}
				ChartSeries2 spr = (ChartSeries2)list[num8];
				int key = spr.avkt();
				// Continuing the numbers above, category 2 and series 1 give 100*2 + 5 + 20 = 225
				// before the ageh() offset is added.
				float num9 = num * (float)num5 + num4 / 2f + (float)num8 * num2;
				num9 = A_1.aghe().ageh() + num9;
				DataPointCollection2 spr2 = spr.avkj();
				int num10 = num5;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					// Mirroring changes only which data point is read, not the slot it is drawn
					// in. The record keeps this mirrored index, which can therefore differ from
					// num5.
					num10 = A_4 - 1 - num5;
				}
				DataPoint obj = spr2.aeoa(num10);
				if (obj == null || obj.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				double num11 = valueAxis.__n19581e27de7ced00ff1ce50b(obj.__n3fdba35f04dc8c462986c992());
				// The value is divided by the axis span (max minus min) and multiplied by agen().
				// If the two bounds are equal, float division gives infinity or NaN instead of
				// throwing.
				float num12 = (float)MathHelper3.rcf(A_3, num11) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.aghe().agen();
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					num12 = 0f - num12;
				}
				// NaN is passed where the nested variants pass the rcb out value. num6 is shared
				// by reference across the series of one category and resets to 1.0 for each
				// category.
				DrawSymbol(A_0, obj, A_1, num9, num2, num3, A_2, num12, double.NaN, ref num6);
				// Zero counts as the negative side here, whereas LayoutVertical uses a strict
				// comparison.
				bool gg = MathHelper3.rcf((double)num12, 0.0) <= 0.0;
				PointF pointF = PlaceAtEdge(A_1, num9, num2, A_2, num12, gg);
				// Each record is {series key, point index, anchor, side flag}. LayoutBoxes
				// receives the records for all categories at once.
				arrayList.Add(new object[4] { key, num10, pointF, gg });
			}
		}
		LayoutBoxes(A_0, A_1, arrayList);
	}

	private static void LayoutVertical(RenderContext3 A_0, ChartModel A_1, float A_2, double A_3)
	{
		ChartBuilder builder = A_1.aggy();
		int seriesCount = builder.Count;
		AxisScale2 valueAxis = A_1.agha();
		AxisScale2 categoryAxis = A_1.__n6b51d431df5d7f141cbececc();
		ArrayList arrayList = new ArrayList();
		int num = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int num2 = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		PairedIndex spr = categoryAxis.__n4523540f1504cd17100c4835();
		// Slot count is the pac distance from the axis minimum to its maximum, plus one. The +1
		// makes both ends count, so bounds 1 and 5 with a one-step distance give 5 slots.
		int num3 = ChartLabelLayout.pac(spr, num, num2, A_1.__n9f14025af0065b30e47e23eb()) + 1;
		float num4 = A_1.aghe().agel() / num3;
		float num5 = A_1.aghe().agei(false, num3, seriesCount);
		float num6 = A_1.aghe().agei();
		float num7 = num5 * A_1.__nb7a56873cd771f2c446d369b() / 100f;
		// Each entry of this list is later turned into an int through ToString and int.Parse, so
		// an entry whose text is not an integer throws FormatException.
		ArrayList arrayList2 = AxisLabelLayout.CollectDescendants(A_1.aggy().avlq(), A_1.__n9f14025af0065b30e47e23eb());
		int count = arrayList2.Count;
		for (int i = 0; i < count; i++)
		{
			int num8 = i;
			if (A_1.__n785f3ec7eb32f30b90cd0fcf() > 180)
			{
				num8 = count - 1 - i;
			}
			int num9 = int.Parse(arrayList2[num8].ToString());
			num9 = ChartLabelLayout.pad(spr, num9, A_1.__n9f14025af0065b30e47e23eb());
			// The parsed value is mapped by pad and then measured from the axis minimum with pac.
			// This gives its slot, so slot position follows the value rather than the list
			// position.
			int num10 = ChartLabelLayout.pac(spr, num9, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), A_1.__n9f14025af0065b30e47e23eb());
			float num11 = num4 * (float)num10;
			num11 += A_1.aghe().ageh() + num7 / 2f;
			IList list = builder.avlz();
			double num12 = 1.0;
			for (int j = 0; j < list.Count; j++)
			{
				int num13 = j;
				if (A_1.__n785f3ec7eb32f30b90cd0fcf() > 180)
				{
					num13 = list.Count - 1 - j;
				}
				ChartSeries2 spr2 = (ChartSeries2)list[num13];
				int key = spr2.avkt();
				float agej = num11 + (float)num13 * num5;
				DataPointCollection2 spr3 = spr2.avkj();
				// The data point index is the position in the collected list, mirrored against its
				// count, not the parsed slot value.
				int num14 = num8;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					num14 = count - 1 - num8;
				}
				DataPoint obj = spr3.aeoa(num14);
				if (obj == null || obj.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				double num15 = valueAxis.__n19581e27de7ced00ff1ce50b(obj.__n3fdba35f04dc8c462986c992());
				float num16 = (float)MathHelper3.rcf(A_3, num15) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.aghe().agen();
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					num16 = 0f - num16;
				}
				DrawSymbol(A_0, obj, A_1, agej, num5, num6, A_2, num16, double.NaN, ref num12);
				// Unlike LayoutHorizontal, only strictly negative heights set the flag, so a zero
				// height counts as non-negative.
				bool row = MathHelper3.rcf((double)num16, 0.0) < 0.0;
				PointF pointF = PlaceAtEdge(A_1, agej, num5, A_2, num16, row);
				arrayList.Add(new object[4] { key, num14, pointF, row });
			}
		}
		LayoutBoxes(A_0, A_1, arrayList);
	}

	internal static void LayoutNested(RenderContext3 A_0, ChartModel A_1, double A_2, int A_3)
	{
		ChartBuilder builder = A_1.aggy();
		AxisScale2 valueAxis = A_1.agha();
		AxisScale2 categoryAxis = A_1.__n6b51d431df5d7f141cbececc();
		ArrayList arrayList2 = builder.avlz();
		// ResolveMode picks the baseline: mode 1 uses the value axis minimum, mode 2 its maximum,
		// and any other mode uses 0.
		int num5 = AxisLabelLayout.ResolveMode(arrayList2);
		double num6 = 0.0;
		if (num5 == 1)
		{
			num6 = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		}
		else if (num5 == 2)
		{
			num6 = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		float num7;
		if (A_1.agha().__n2c624232cdd221771294dfbb())
		{
			// num7 is the baseline's pixel position, measured from agej(). For example, with
			// bounds 0 to 100, mode 2 (num6 100) and no flag: |0 - 100|/100 = 1, so num7 = agej()
			// - agen().
			num7 = A_1.aghe().agej() - (float)Math.Abs((valueAxis.__nb17ef6d19c7a5b1ee83b907c() - num6) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * A_1.aghe().agen();
		}
		else
		{
			num7 = A_1.aghe().agej() - (float)Math.Abs((valueAxis.__nf5ca38f748a1d6eaf726b8a4() - num6) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * A_1.aghe().agen();
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Vertical)
		{
			// The vertical variant receives the already computed baseline num7 as A_2.
			LayoutLeaf(A_0, A_1, num7, A_2);
			return;
		}
		ArrayList arrayList = new ArrayList();
		float num = A_1.aghe().agel() / A_3;
		// One series width is requested because all series in a category share x position num19.
		float num2 = A_1.aghe().agei(false, A_3, 1);
		float num3 = A_1.aghe().agei();
		float num4 = num2 * A_1.__nb7a56873cd771f2c446d369b() / 100f;
		for (int k = 0; k < A_3; k++)
		{
			int num8 = k;
			if (A_1.__n785f3ec7eb32f30b90cd0fcf() > 180)
			{
				num8 = A_3 - 1 - k;
			}
			float num19 = A_1.aghe().ageh() + num * (float)num8 + num4 / 2f;
			ArrayList arrayList3 = new ArrayList();
			for (int m = 0; m < arrayList2.Count; m++)
			{
				ChartSeries2 spr2 = (ChartSeries2)arrayList2[m];
				int key = spr2.avkt();
				DataPointCollection2 spr3 = spr2.avkj();
				int num16 = num8;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					num16 = A_3 - 1 - num8;
				}
				DataPoint spr4 = spr3.aeoa(num16);
				if (spr4 == null || spr4.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				double num20 = spr4.__n3fdba35f04dc8c462986c992();
				// rcb may change num20 and returns the second value in pic, using all series, the
				// current series index and the axis bounds. When it returns false the point is
				// skipped entirely, so it gets neither a symbol nor a box.
				if (!MathHelper3.rcb(ref num20, out double pic, arrayList2, m, num16, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
				{
					continue;
				}
				if ((num5 == 1 || num5 == 2) && m == 0)
				{
					// Only the first series has the baseline subtracted from its own value. pic is
					// offset by num6 for every series further down.
					num20 -= num6;
				}
				float num21 = (float)num20 / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.aghe().agen();
				float num22 = (float)(pic - num6) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.aghe().agen();
				float num23;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					// The y position is the baseline moved by the difference between the scaled
					// pic and the scaled value. Without the axis flag the direction is reversed
					// and the height is negated to match.
					num23 = num7 + (num22 - num21);
				}
				else
				{
					num23 = num7 - (num22 - num21);
					num21 = 0f - num21;
				}
				object[] args = new object[5] { spr4, num19, num23, num21, pic };
				// Drawing is deferred: points are inserted into arrayList3 and drawn after all
				// series of the category are handled, in the order InsertByBounds leaves them, not
				// in series order.
				InsertByBounds(num20, args, arrayList3, valueAxis);
				PointF pointF = ComputeAnchorPoint(A_1, num19, num2, num3, num23, num21);
				arrayList.Add(new object[3]
				{
					key,
					num16,
					pointF
				});
			}
			// row starts at 1.0 for each category and is passed by reference through each
			// DrawSymbol call of that category.
			double row = 1.0;
			for (int n = 0; n < arrayList3.Count; n++)
			{
				object[] array = (object[])arrayList3[n];
				DataPoint spr5 = (DataPoint)array[0];
				DrawSymbol(A_0, spr5, A_1, (float)array[1], num2, num3, (float)array[2], (float)array[3], (double)array[4], ref row);
			}
			arrayList3.Clear();
			// Boxes are laid out per category, and clearing afterwards keeps the next category's
			// records separate.
			LayoutBoxes(A_0, A_1, arrayList);
			arrayList.Clear();
		}
	}

	private static void LayoutLeaf(RenderContext3 A_0, ChartModel A_1, float A_2, double A_3)
	{
		ChartBuilder builder = A_1.aggy();
		AxisScale2 valueAxis = A_1.agha();
		AxisScale2 categoryAxis = A_1.__n6b51d431df5d7f141cbececc();
		ArrayList arrayList = new ArrayList();
		int num5 = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int num6 = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		PairedIndex spr = categoryAxis.__n4523540f1504cd17100c4835();
		// Same slot arithmetic as LayoutVertical, but with one series width per slot, because
		// stacked series share a position.
		int num7 = ChartLabelLayout.pac(spr, num5, num6, A_1.__n9f14025af0065b30e47e23eb()) + 1;
		float num8 = A_1.aghe().agel() / num7;
		float num9 = A_1.aghe().agei(false, num7, 1);
		float num10 = A_1.aghe().agei();
		float num11 = num9 * A_1.__nb7a56873cd771f2c446d369b() / 100f;
		ArrayList arrayList3 = AxisLabelLayout.CollectDescendants(A_1.aggy().avlq(), A_1.__n9f14025af0065b30e47e23eb());
		int count2 = arrayList3.Count;
		for (int i = 0; i < count2; i++)
		{
			int j = i;
			if (A_1.__n785f3ec7eb32f30b90cd0fcf() > 180)
			{
				j = count2 - 1 - i;
			}
			int num12 = int.Parse(arrayList3[j].ToString());
			num12 = ChartLabelLayout.pad(spr, num12, A_1.__n9f14025af0065b30e47e23eb());
			int num13 = ChartLabelLayout.pac(spr, num12, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), A_1.__n9f14025af0065b30e47e23eb());
			float num14 = num8 * (float)num13;
			float num15 = A_1.aghe().ageh() + num11 / 2f + num14;
			ArrayList arrayList2 = new ArrayList();
			IList list = builder.avlz();
			// Series order is not reversed here, unlike the other variants. Only category order
			// depends on the above-180 check.
			for (int k = 0; k < list.Count; k++)
			{
				ChartSeries2 spr2 = (ChartSeries2)list[k];
				int key = spr2.avkt();
				DataPointCollection2 spr3 = spr2.avkj();
				int num16 = j;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					num16 = count2 - 1 - j;
				}
				DataPoint spr4 = spr3.aeoa(num16);
				if (spr4 == null || spr4.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				double value = spr4.__n3fdba35f04dc8c462986c992();
				if (!MathHelper3.rcb(ref value, out double num18, list, k, num16, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
				{
					continue;
				}
				// The value from rcb is scaled directly, with no baseline subtraction for the
				// first series. A_2 from LayoutNested is the reference position.
				float num17 = (float)value / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.aghe().agen();
				float num19 = (float)num18 / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.aghe().agen();
				float num20;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					num20 = A_2 + (num19 - num17);
				}
				else
				{
					num20 = A_2 - (num19 - num17);
					num17 = 0f - num17;
				}
				// As in LayoutNested, points are collected through InsertByBounds and drawn only
				// after the series loop ends.
				InsertByBounds(value, new object[5] { spr4, num15, num20, num17, num18 }, arrayList2, valueAxis);
				PointF pointF = ComputeAnchorPoint(A_1, num15, num9, num10, num20, num17);
				arrayList.Add(new object[3]
				{
					key,
					num16,
					pointF
				});
			}
			double row = 1.0;
			for (int m = 0; m < arrayList2.Count; m++)
			{
				object[] array = (object[])arrayList2[m];
				DataPoint spr5 = (DataPoint)array[0];
				DrawSymbol(A_0, spr5, A_1, (float)array[1], num9, num10, (float)array[2], (float)array[3], (double)array[4], ref row);
			}
			arrayList2.Clear();
			LayoutBoxes(A_0, A_1, arrayList);
			arrayList.Clear();
		}
	}
}
