/*
 * Computes bounding rectangles for a shape from a ShapeStyle3 and builds brushes from a
 * FillSource. The sizes come from armk() and arml(), the position from armn() and armo(), and the
 * stroke value from armt().akxk(). Optional adjustment values come from arlw.mls and are divided
 * by 100000. The methods are static and share no state. GetArrowSize and AdjustColor are private
 * helpers, and the other methods can be called in any order.
 */
using System;
using System.Drawing;

internal partial struct ShapeGeometry2
{

	/// <summary>
	/// Grows armr() by the stroke and by the arrow sizes along one axis, chosen by whether armk()
	/// exceeds arml(). The rectangle is placed at armn(), armo().
	/// </summary>
	internal static RectangleF ComputeOuterBounds(ShapeStyle3 A_0)
	{
		float single = 0f;
		float single1 = 0f;
		float single2 = 0f;
		float single3 = 0f;
		float single4 = 0f;
		float single5 = 0f;
		float single6 = A_0.armt().akxk();
		// single7 is the larger of armk() and arml(). It scales the first adjustment value into
		// the offset single5.
		float single7 = A_0.armk() > A_0.arml() ? A_0.armk() : A_0.arml();
		if (A_0.arlw != null && A_0.arlw.mls.Count > 0)
		{
			// Example: mls[0] of 75000 and single7 of 200 give 200 * 25000 / 100000 = 50. With no
			// list, single5 is half of single7.
			single5 = single7 * (Convert.ToSingle(A_0.arlw.mls[0]) - 50000f) / 100000f;
		}
		else
		{
			single5 = single7 * 50000f / 100000f;
		}
		// Only the A_5 output of each call reaches the result. It lands in single for the first
		// end and in single2 for the second. An end whose kind is None leaves its value at 0.
		if (A_0.armt().akxl() != EdgeKind.None)
		{
			ShapeGeometry2.GetArrowSize(A_0.armt().akxl(), A_0.armt().akxd(), A_0.armt().akxm(), A_0.armt(), ref single1, ref single);
		}
		if (A_0.armt().akxn() != EdgeKind.None)
		{
			ShapeGeometry2.GetArrowSize(A_0.armt().akxn(), A_0.armt().akxo(), A_0.armt().akxp(), A_0.armt(), ref single1, ref single2);
		}
		// Example with no list: armk 100, arml 40, akxk 2, no arrows. single4 = 2. single5 = 50
		// reaches armk/2, so single3 = 1 + 50 - 50 = 1. The result is armr() widened by 1 and
		// heightened by 2.
		if (A_0.armk() > A_0.arml())
		{
			single4 = single4 + (single6 + single + single2);
			if (Math.Abs(single5) >= A_0.armk() / 2f)
			{
				single3 = single3 + (single6 / 2f + Math.Abs(single5) - A_0.armk() / 2f);
			}
		}
		else
		{
			single3 = single6 + single + single2;
			if (Math.Abs(single5) >= A_0.arml() / 2f)
			{
				single4 = single4 + (single6 / 2f + Math.Abs(single5) - A_0.arml() / 2f);
			}
		}
		// The origin comes from armn() and armo(), but the base size comes from armr(), not from
		// armk() and arml().
		float single9 = A_0.armn();
		float single10 = A_0.armo();
		RectangleF rectangleF = A_0.armr();
		float single11 = rectangleF.Width + single3;
		rectangleF = A_0.armr();
		return new RectangleF(single9, single10, single11, rectangleF.Height + single4);
	}

	/// <summary>
	/// Writes fixed sizes into A_4 and A_5 from the width mode A_1, the length kind A_2 and the end
	/// kind A_0. Kinds not listed in a switch leave the ref value as it came in.
	/// </summary>
	private static void GetArrowSize(EdgeKind A_0, AnchorMode2 A_1, AnchorKind A_2, ArrowStyle A_3, ref float A_4, ref float A_5)
	{
		// When the stroke exceeds 1, the end kind is ignored. Narrow or Medium gives 3 and
		// anything else gives 5, for each output.
		if (A_3.akxk() > 1f)
		{
			if (A_1 == AnchorMode2.Narrow || A_1 == AnchorMode2.Medium)
			{
				A_4 = 3f;
			}
			else
			{
				A_4 = 5f;
			}
			if (A_2 == AnchorKind.Short || A_2 == AnchorKind.Medium)
			{
				A_5 = 3f;
			}
			else
			{
				A_5 = 5f;
			}
			return;
		}
		// A_4 is set only when A_1 is Narrow or Medium. Otherwise the else branch writes A_5,
		// which the A_2 switch below then overwrites for every listed kind.
		if (A_1 == AnchorMode2.Narrow || A_1 == AnchorMode2.Medium)
		{
			switch (A_0)
			{
				case EdgeKind.Triangle:
				case EdgeKind.Stealth:
				case EdgeKind.Diamond:
				case EdgeKind.Oval:
					A_4 = 4f;
					break;
				case EdgeKind.Open:
					A_4 = 8f;
					break;
			}
		}
		else
		{
			switch (A_0)
			{
				case EdgeKind.Triangle:
				case EdgeKind.Stealth:
				case EdgeKind.Diamond:
				case EdgeKind.Oval:
					A_5 = 4f;
					break;
				case EdgeKind.Open:
					A_5 = 8f;
					break;
			}
		}
		// Example: an Open end with A_2 Medium always leaves A_5 at 10, whatever A_1 set before.
		if (A_2 == AnchorKind.Short)
		{
			switch (A_0)
			{
				case EdgeKind.Triangle:
				case EdgeKind.Stealth:
				case EdgeKind.Diamond:
				case EdgeKind.Oval:
					A_5 = 4f;
					return;
				case EdgeKind.Open:
					A_5 = 8f;
					return;
			}
		}
		else if (A_2 == AnchorKind.Medium)
		{
			switch (A_0)
			{
				case EdgeKind.Triangle:
					A_5 = 6f;
					return;
				case EdgeKind.Stealth:
				case EdgeKind.Diamond:
				case EdgeKind.Oval:
					A_5 = 4f;
					return;
				case EdgeKind.Open:
					A_5 = 10f;
					return;
			}
		}
		else
		{
			switch (A_0)
			{
				case EdgeKind.Triangle:
				case EdgeKind.Stealth:
				case EdgeKind.Diamond:
				case EdgeKind.Oval:
					A_5 = 6f;
					return;
				case EdgeKind.Open:
					A_5 = 10f;
					return;
			}
		}
	}

	/// <summary>
	/// Picks each dimension as either the computed extent or the armr() size. It then inflates the
	/// result by half the stroke.
	/// </summary>
	internal static RectangleF ComputeInnerBounds(ShapeStyle3 A_0)
	{
		float single = 0f;
		float single1 = 0f;
		// This needs at least two adjustment values, otherwise the defaults are used. Example:
		// armk 100 with the default gives 50 + 20.473 = 70.473.
		if (A_0.arlw != null && A_0.arlw.mls.Count > 1)
		{
			single1 = A_0.armk() / 2f + Math.Abs(A_0.armk() * (Convert.ToSingle(A_0.arlw.mls[0]) / 100000f));
			single = A_0.arml() / 2f + Math.Abs(A_0.arml() * (Convert.ToSingle(A_0.arlw.mls[1]) / 100000f));
		}
		else
		{
			single1 = A_0.armk() / 2f + Math.Abs(A_0.armk() * -0.20473f);
			single = A_0.arml() / 2f + Math.Abs(A_0.arml() * 0.61957f);
		}
		RectangleF rectangleF = new RectangleF();
		// The computed extent is used on an axis only when it is strictly larger. If single1
		// equals armk() or single equals arml(), no branch matches, and the empty rectangle at the
		// origin is what gets inflated.
		if (single1 > A_0.armk() && single > A_0.arml())
		{
			rectangleF = new RectangleF(A_0.armn(), A_0.armo(), single1, single);
		}
		else if (single1 > A_0.armk() && single < A_0.arml())
		{
			float single2 = A_0.armn();
			float single3 = A_0.armo();
			float single4 = single1;
			RectangleF rectangleF1 = A_0.armr();
			rectangleF = new RectangleF(single2, single3, single4, rectangleF1.Height);
		}
		else if (single1 < A_0.armk() && single > A_0.arml())
		{
			float single7 = A_0.armn();
			float single8 = A_0.armo();
			RectangleF rectangleF4 = A_0.armr();
			rectangleF = new RectangleF(single7, single8, rectangleF4.Width, single);
		}
		else if (single1 < A_0.armk() && single < A_0.arml())
		{
			float single5 = A_0.armn();
			float single6 = A_0.armo();
			RectangleF rectangleF2 = A_0.armr();
			float width = rectangleF2.Width;
			rectangleF2 = A_0.armr();
			rectangleF = new RectangleF(single5, single6, width, rectangleF2.Height);
		}
		// Inflate grows each side, so the width rises by the full stroke and X moves back by half
		// of it.
		rectangleF.Inflate(A_0.armt().akxk() / 2f, A_0.armt().akxk() / 2f);
		return rectangleF;
	}

	/// <summary>
	/// Projects armk() and arml() through the angles from AngleMath.agsk of armq() and 90 - armq().
	/// The absolute components are summed into the width and height.
	/// </summary>
	internal static RectangleF ComputeRotatedBounds(ShapeStyle3 A_0)
	{
		RectangleF rectangleF = new RectangleF();
		float single = 0f;
		float single1 = 0f;
		float single2 = 0f;
		float single3 = 0f;
		double dbl = AngleMath.agsk(A_0.armq());
		double dbl1 = AngleMath.agsk(90 - A_0.armq());
		single = (float)((double)A_0.armk() * Math.Sin(dbl));
		single1 = (float)((double)A_0.armk() * Math.Cos(dbl));
		single2 = (float)((double)A_0.arml() * Math.Cos(dbl1));
		single3 = (float)((double)A_0.arml() * Math.Sin(dbl1));
		float single4 = 0f;
		float single5 = 0f;
		single4 = Math.Abs(single1) + Math.Abs(single2);
		single5 = Math.Abs(single) + Math.Abs(single3);
		rectangleF = new RectangleF(A_0.armn(), A_0.armo(), single4, single5);
		// This inflates by the full stroke on every side. Example: a stroke of 2 adds 4 to the
		// width and moves X back by 2.
		rectangleF.Inflate(A_0.armt().akxk(), A_0.armt().akxk());
		return rectangleF;
	}

	/// <summary>
	/// This is the same computation as ComputeRotatedBounds. In addition, it adds 4 to the shorter
	/// side when either end has an arrow.
	/// </summary>
	internal static RectangleF ComputeAdjustedBounds(ShapeStyle3 A_0)
	{
		RectangleF rectangleF = new RectangleF();
		float single = 0f;
		float single1 = 0f;
		float single2 = 0f;
		float single3 = 0f;
		double dbl = AngleMath.agsk(A_0.armq());
		double dbl1 = AngleMath.agsk(90 - A_0.armq());
		single = (float)((double)A_0.armk() * Math.Sin(dbl));
		single1 = (float)((double)A_0.armk() * Math.Cos(dbl));
		single2 = (float)((double)A_0.arml() * Math.Cos(dbl1));
		single3 = (float)((double)A_0.arml() * Math.Sin(dbl1));
		float single4 = 0f;
		float single5 = 0f;
		single4 = Math.Abs(single1) + Math.Abs(single2);
		single5 = Math.Abs(single) + Math.Abs(single3);
		rectangleF = new RectangleF(A_0.armn(), A_0.armo(), single4, single5);
		rectangleF.Inflate(A_0.armt().akxk(), A_0.armt().akxk());
		if (A_0.armt().akxl() != EdgeKind.None || A_0.armt().akxn() != EdgeKind.None)
		{
			// When the width equals the height, the extra 4 goes to the height.
			if (rectangleF.Width < rectangleF.Height)
			{
				rectangleF.Width += 4f;
			}
			else
			{
				rectangleF.Height += 4f;
			}
		}
		return rectangleF;
	}

	/// <summary>
	/// This gives the same result as ComputeRotatedBounds for the same style.
	/// </summary>
	internal static RectangleF ComputeBaseBounds(ShapeStyle3 A_0)
	{
		RectangleF rectangleF = new RectangleF();
		float single = 0f;
		float single1 = 0f;
		float single2 = 0f;
		float single3 = 0f;
		double dbl = AngleMath.agsk(A_0.armq());
		double dbl1 = AngleMath.agsk(90 - A_0.armq());
		single = (float)((double)A_0.armk() * Math.Sin(dbl));
		single1 = (float)((double)A_0.armk() * Math.Cos(dbl));
		single2 = (float)((double)A_0.arml() * Math.Cos(dbl1));
		single3 = (float)((double)A_0.arml() * Math.Sin(dbl1));
		float single4 = 0f;
		float single5 = 0f;
		single4 = Math.Abs(single1) + Math.Abs(single2);
		single5 = Math.Abs(single) + Math.Abs(single3);
		rectangleF = new RectangleF(A_0.armn(), A_0.armo(), single4, single5);
		rectangleF.Inflate(A_0.armt().akxk(), A_0.armt().akxk());
		return rectangleF;
	}

	private static Color AdjustColor(FillSource A_0, float A_1, float A_2)
	{
		Color color = A_0.aegh();
		float single = color.A;
		// A_2 is truncated, added, scaled by A_1, and clamped to 0..255, while alpha is kept.
		// Example: R 200, A_2 80.7, A_1 0.5 gives 280 * 0.5, truncated to 140. An A_1 above 1
		// saturates at 255.
		float single1 = color.R + (int)A_2;
		single1 = (float)Math.Max(0f, Math.Min(single1 * A_1, 255f));
		float single2 = color.G + (int)A_2;
		single2 = (float)Math.Max(0f, Math.Min(single2 * A_1, 255f));
		float single3 = color.B + (int)A_2;
		single3 = (float)Math.Max(0f, Math.Min(single3 * A_1, 255f));
		Color color1 = Color.FromArgb((int)single, (int)single1, (int)single2, (int)single3);
		return color1;
	}

	/// <summary>
	/// An aegf() source yields a brush of Color.Empty. An aegi() source gets its brush from
	/// aegg().aupw for the rectangle. Otherwise the colour is adjusted first. Each SolidBrush path
	/// creates a new brush, which the caller must dispose.
	/// </summary>
	internal static Brush CreateFillBrush(FillSource A_0, RectangleF A_1, float A_2, float A_3)
	{
		Brush solidBrush;
		if (A_0.aegf())
		{
			return new SolidBrush(Color.Empty);
		}
		if (A_0.aegi())
		{
			solidBrush = A_0.aegg().aupw(A_1);
		}
		else
		{
			// A_2 is passed as the multiplier and A_3 as the offset, matching the order of
			// AdjustColor's parameters.
			solidBrush = new SolidBrush(ShapeGeometry2.AdjustColor(A_0, A_2, A_3));
		}
		return solidBrush;
	}

	/// <summary>
	/// This follows the same selection as CreateFillBrush but uses aegh() unchanged.
	/// </summary>
	internal static Brush CreateSolidBrush(FillSource A_0, RectangleF A_1)
	{
		Brush solidBrush;
		if (A_0.aegf())
		{
			return new SolidBrush(Color.Empty);
		}
		if (A_0.aegi())
		{
			solidBrush = A_0.aegg().aupw(A_1);
		}
		else
		{
			solidBrush = new SolidBrush(A_0.aegh());
		}
		return solidBrush;
	}

	/// <summary>
	/// The GraphicsPath goes to aupw together with null, false and 1f, in place of a rectangle.
	/// </summary>
	internal static Brush CreatePathBrush(FillSource A_0, System.Drawing.Drawing2D.GraphicsPath A_1)
	{
		Brush solidBrush;
		if (A_0.aegf())
		{
			return new SolidBrush(Color.Empty);
		}
		if (A_0.aegi())
		{
			solidBrush = A_0.aegg().aupw(A_1, null, false, 1f);
		}
		else
		{
			solidBrush = new SolidBrush(A_0.aegh());
		}
		return solidBrush;
	}

	/// <summary>
	/// Extends the armk() by arml() box so that four offset points fit inside it. It adds the
	/// overshoot below zero and above each size, then inflates by half the stroke.
	/// </summary>
	internal static RectangleF ComputeMarginBounds(ShapeStyle3 A_0)
	{
		float single = 0f;
		float single1 = 0f;
		float single2 = 0f;
		float single3 = 0f;
		// All four values are needed. Indexes 0 and 2 scale arml(), and indexes 1 and 3 scale
		// armk().
		if (A_0.arlw != null && A_0.arlw.mls.Count > 3)
		{
			single = Convert.ToSingle(A_0.arlw.mls[0]) / 100000f * A_0.arml();
			single1 = Convert.ToSingle(A_0.arlw.mls[1]) / 100000f * A_0.armk();
			single2 = Convert.ToSingle(A_0.arlw.mls[2]) / 100000f * A_0.arml();
			single3 = Convert.ToSingle(A_0.arlw.mls[3]) / 100000f * A_0.armk();
		}
		else
		{
			single = 0.1875f * A_0.arml();
			single1 = -0.08333f * A_0.armk();
			single2 = 1.125f * A_0.arml();
			single3 = -0.38333f * A_0.armk();
		}
		float single4 = 0f;
		// Example with the defaults: armk 120 gives -10 and -46, so single4 = 46. arml 80 gives 15
		// and 90, so single7 = 90 - 80 = 10.
		float single5 = single1 > single3 ? single3 : single1;
		float single6 = single1 < single3 ? single3 : single1;
		if (single5 < 0f)
		{
			single4 += -single5;
		}
		if (single6 > A_0.armk())
		{
			single4 += single6 - A_0.armk();
		}
		float single7 = 0f;
		float single8 = single > single2 ? single2 : single;
		float single9 = single < single2 ? single2 : single;
		if (single8 < 0f)
		{
			single7 += -single8;
		}
		if (single9 > A_0.arml())
		{
			single7 += single9 - A_0.arml();
		}
		RectangleF rectangleF1 = new RectangleF(A_0.armn(), A_0.armo(), A_0.armk() + single4, A_0.arml() + single7);
		rectangleF1.Inflate(A_0.armt().akxk() / 2f, A_0.armt().akxk() / 2f);
		return rectangleF1;
	}
}
