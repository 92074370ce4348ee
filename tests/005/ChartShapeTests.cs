extern alias Part5;

using System.Collections;
using System.Drawing;
using Xunit;

namespace Enterprise.Tests.Part5
{
	// Preset painters written over ShapePainter2's older names draw through ShapePainter2.Render.
	// ComplexShapePath (over ShapeElement) builds a rectangle with two corners cut by the first
	// adjustment (100,000ths of the shorter side); directions 1 and 4 cut the top corners, 2 and 3 the
	// bottom ones. Octagon2 (over ShapeRenderer3, the 97-2003 drawing layer) cuts each corner by the
	// first adjustment as that format stores it (21600ths of the shorter side), else by 0.3.
	// libgdiplus draws on one thread at a time: the drawing tests share one collection.
	[Collection("Part5 drawing")]
	public class ChartShapeTests
	{
		private static Bitmap Paint(int direction)
		{
			Bitmap bitmap = new Bitmap(100, 100);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				shape.Direction = direction;
				shape.Adjustments = new ShapeAdjustments5();
				shape.Adjustments.Values.AddRange(new ArrayList { 30000, 0 });
				new ComplexShapePath(new Part5::RenderContext(g), 0, 0, shape).Render();
			}
			return bitmap;
		}

		private static Bitmap PaintOctagon(int adjustment)
		{
			Bitmap bitmap = new Bitmap(100, 100);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				if (adjustment > 0)
				{
					shape.ShapeProperties.ShapeAdjustments.Add(new ShapeAdjustment(327, adjustment));
				}
				new Octagon2(new Part5::RenderContext(g), 0, 0, shape).Render();
			}
			return bitmap;
		}

		[Fact]
		public void An_octagon_cuts_its_corners_by_the_stored_adjustment()
		{
			using (Bitmap bitmap = PaintOctagon(5400))
			{
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(14, 14).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
			}
		}

		[Fact]
		public void An_octagon_without_adjustment_cuts_three_tenths()
		{
			using (Bitmap bitmap = PaintOctagon(0))
			{
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(14, 14).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
			}
		}

		// The 97-2003 preset painters draw through PresetShape5 over a ShapeGeometry3: vertices that name a
		// guide (int.MinValue + n) take the guide's value, and the guides read the shape's adjustments.
		// The no-symbol (PresetShape6) is a ring whose thickness is its adjustment (21600ths, default 2700)
		// with a slash at 45 degrees: the two half-discs beside the slash stay empty.
		private static Bitmap PaintNoSymbol(int adjustment)
		{
			Bitmap bitmap = new Bitmap(100, 100);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				if (adjustment > 0)
				{
					shape.ShapeProperties.ShapeAdjustments.Add(new ShapeAdjustment(327, adjustment));
				}
				new PresetShape6(new Part5::RenderContext(g), 0, 0, shape).Render();
			}
			return bitmap;
		}

		[Fact]
		public void A_no_symbol_ring_is_as_thick_as_its_adjustment()
		{
			using (Bitmap thin = PaintNoSymbol(0))
			using (Bitmap thick = PaintNoSymbol(5400))
			{
				Assert.Equal(Color.White.ToArgb(), thin.GetPixel(3, 3).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), thin.GetPixel(50, 5).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), thin.GetPixel(50, 50).ToArgb());
				Assert.Equal(Color.White.ToArgb(), thin.GetPixel(50, 18).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), thick.GetPixel(50, 18).ToArgb());
			}
		}

		// The bracket pair (PresetGeometryShape) with no adjustment rounds its corners by the preset's
		// default 3600 (a sixth of the shorter side), so a point 3 in from a corner stays empty.
		[Fact]
		public void A_bracket_pair_without_adjustment_rounds_its_corners_by_a_sixth()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					ShapeStyle5 shape = new ShapeStyle5();
					shape.SetBounds(new RectangleF(0, 0, 100, 100));
					shape.GetFill().SetColor(Color.Red);
					new PresetGeometryShape(new Part5::RenderContext(g), 0, 0, shape).Render();
				}
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(3, 3).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
			}
		}

		[Fact]
		public void A_guide_reads_adjustments_other_guides_and_the_width()
		{
			ShapeGuide[] guides =
			{
				new ShapeGuide(0x2000, 327, 0, 0),      // adjustment 1
				new ShapeGuide(0x8000, 21600, 0, 0x400), // 21600 - guide 0
				new ShapeGuide(0x2001, 322, 1, 2),      // width * 1 / 2
			};
			ShapeGeometry3 geometry = new ShapeGeometry3(new Point[0], new ushort[0], guides, new[] { 5400 }, null, 21600, 21600, int.MinValue, int.MinValue, null);
			byte used = 0;
			Assert.Equal(16200f, geometry.EvaluateFormula(1, new[] { 5400 }, ref used));
			Assert.Equal(0, used);
			Assert.Equal(10800f, geometry.EvaluateFormula(2, new[] { 5400 }, ref used));
			Assert.Equal(2, used);
		}

		// Painters that read the shape under its third set of names (armr() the bounds, armn() the left
		// edge ...) draw it too: the ring painter insets its inner ellipse by its adjustment (100,000ths of
		// the shorter side, else a quarter), and the hole stays empty.
		[Fact]
		public void A_ring_painter_insets_its_hole_by_the_adjustment()
		{
			using (Bitmap quarter = PaintRing(0))
			using (Bitmap tenth = PaintRing(10000))
			{
				Assert.Equal(Color.White.ToArgb(), quarter.GetPixel(3, 3).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), quarter.GetPixel(50, 20).ToArgb());
				Assert.Equal(Color.White.ToArgb(), quarter.GetPixel(50, 50).ToArgb());
				Assert.Equal(Color.White.ToArgb(), tenth.GetPixel(50, 20).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), tenth.GetPixel(50, 5).ToArgb());
			}
		}

		private static Bitmap PaintRing(int adjustment)
		{
			Bitmap bitmap = new Bitmap(100, 100);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				if (adjustment > 0)
				{
					shape.Adjustments = new ShapeAdjustments5();
					shape.Adjustments.Values.Add(adjustment);
				}
				new EllipsePathShape(new Part5::RenderContext(g), 0, 0, shape).Render();
			}
			return bitmap;
		}

		[Fact]
		public void A_clipped_rectangle_cuts_its_top_corners_in_direction_1()
		{
			using (Bitmap bitmap = Paint(1))
			{
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(4, 4).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(95, 4).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(4, 95).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
			}
		}

		[Fact]
		public void A_clipped_rectangle_cuts_its_bottom_corners_in_direction_2()
		{
			using (Bitmap bitmap = Paint(2))
			{
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(4, 4).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(4, 95).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(95, 95).ToArgb());
			}
		}

		// A cut-corner rectangle in variant 3 with two cuts sizes its diagonal corner pairs alike: the
		// top-left corner is cut by the first value on both of its edges (20 on a 100 box), as in variant 1.
		[Fact]
		public void A_cut_corner_rectangle_in_variant_3_cuts_its_top_left_corner_evenly()
		{
			ShapeStyle5 shape = new ShapeStyle5();
			shape.SetBounds(new RectangleF(0, 0, 100, 100));
			shape.Direction = 3;
			shape.Adjustments = new ShapeAdjustments5();
			shape.Adjustments.Values.AddRange(new ArrayList { 20000, 10000 });
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (var path = new CutCornerShape3(new Part5::RenderContext(g), 0, 0, shape).__n5feceb66ffc86f38d952786c(new RectangleF(0, 0, 100, 100)))
			{
				Assert.Equal(new PointF(20, 0), path.PathPoints[0]);
			}
		}

		// A thick diagonal cross keeps its right-hand tips at 0.76 of the width, mirroring the left-hand
		// tips at 0.24.
		[Fact]
		public void A_thick_diagonal_cross_is_symmetric()
		{
			ShapeStyle5 shape = new ShapeStyle5();
			shape.SetBounds(new RectangleF(0, 0, 100, 100));
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (var path = new CrossShape3(new Part5::RenderContext(g), 0, 0, shape).__n5feceb66ffc86f38d952786c(new RectangleF(0, 0, 100, 100)))
			{
				float minX = float.MaxValue, maxX = float.MinValue;
				foreach (PointF point in path.PathPoints)
				{
					minX = System.Math.Min(minX, point.X);
					maxX = System.Math.Max(maxX, point.X);
				}
				Assert.Equal(100f, minX + maxX, 3);
			}
		}

		// A cut-corner rectangle (PresetShapePath) whose adjustments hold one value cuts only by that
		// value instead of failing on the missing second one.
		[Fact]
		public void A_cut_corner_rectangle_with_one_adjustment_is_built()
		{
			ShapeStyle5 shape = new ShapeStyle5();
			shape.SetBounds(new RectangleF(0, 0, 100, 100));
			shape.Direction = 1;
			shape.Adjustments = new ShapeAdjustments5();
			shape.Adjustments.Values.Add(20000);
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (var path = new PresetShapePath(new Part5::RenderContext(g), 0, 0, shape).CreatePath(new RectangleF(0, 0, 100, 100)))
			{
				Assert.Contains(new PointF(80, 100), path.PathPoints);
			}
		}

		[Fact]
		public void A_u_turn_arrow_off_the_origin_stays_inside_its_bounds_in_directions_3_and_4()
		{
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				foreach (int direction in new[] { 3, 4 })
				{
					ShapeStyle5 shape = new ShapeStyle5();
					shape.Direction = direction;
					RectangleF bounds = new RectangleF(200, 0, 100, 100);
					foreach (PointF point in new ContourPathBuilder(new Part5::RenderContext(g), 0, 0, shape).CreatePath(bounds).PathPoints)
					{
						Assert.InRange(point.X, 199.9f, 300.1f);
					}
				}
			}
		}

		// A rounded-rectangle callout (RoundedCalloutShape, over ShapeRenderer3) whose tip stands straight
		// above the box's centre (10800 and -5400 in 21600ths) still draws its box, moved down under the
		// tip.
		[Fact]
		public void A_rounded_callout_with_its_tip_straight_above_the_centre_draws_its_box()
		{
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.ShapeProperties.ShapeAdjustments.Add(new ShapeAdjustment(327, 10800));
				shape.ShapeProperties.ShapeAdjustments.Add(new ShapeAdjustment(328, -5400));
				using (var path = new RoundedCalloutShape(new Part5::RenderContext(g), 0, 0, shape).CreatePath(new RectangleF(0, 0, 100, 100)))
				{
					Assert.True(path.IsVisible(50, 75));
				}
			}
		}

		// The wedge-rectangle callout (GeometricShape, over ShapeRenderer3) with the same tip straight above
		// the centre draws its box too.
		[Fact]
		public void A_wedge_callout_with_its_tip_straight_above_the_centre_draws_its_box()
		{
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.ShapeProperties.ShapeAdjustments.Add(new ShapeAdjustment(327, 10800));
				shape.ShapeProperties.ShapeAdjustments.Add(new ShapeAdjustment(328, -5400));
				using (var path = new GeometricShape(new Part5::RenderContext(g), 0, 0, shape).__n5feceb66ffc86f38d952786c(new RectangleF(0, 0, 100, 100)))
				{
					Assert.True(path.IsVisible(50, 75));
				}
			}
		}
	}
}
