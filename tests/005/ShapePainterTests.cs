extern alias Part5;

using System.Drawing;
using Xunit;

namespace Enterprise.Tests.Part5
{
	// RenderContext and TriangleShape are named in 001 too: the 005 ones are taken through its reference alias.
	// A preset painter draws its shape through ShapePainter2.Render: the fill goes into the path the
	// painter builds (TriangleShape overrides the path under its numbered name), and a shape with no
	// fill leaves the page as it was.
	// libgdiplus draws on one thread at a time: the drawing tests share one collection.
	[Collection("Part5 drawing")]
	public class ShapePainterTests
	{
		private static Bitmap Paint(bool noFill)
		{
			Bitmap bitmap = new Bitmap(100, 100);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				shape.GetFill().SetNone(noFill);
				new Part5::TriangleShape(new Part5::RenderContext(g), 0, 0, shape).Render();
			}
			return bitmap;
		}

		[Fact]
		public void A_triangle_is_filled_inside_its_path_only()
		{
			using (Bitmap bitmap = Paint(false))
			{
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 20).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 90).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(95, 90).ToArgb());
			}
		}

		// A 97-2003 wedge-ellipse callout (ArcShape6, over ShapeRenderer3) is drawn through the guide engine
		// from its default adjustments (1350, 25920 in 21600ths): the ellipse fills the box and the pointer
		// runs down to below it, near the left edge.
		private static Bitmap PaintCallout()
		{
			Bitmap bitmap = new Bitmap(100, 130);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				new ArcShape6(new Part5::RenderContext(g), 0, 0, shape).Render();
			}
			return bitmap;
		}

		[Fact]
		public void A_wedge_ellipse_callout_draws_its_ellipse_and_pointer()
		{
			using (Bitmap bitmap = PaintCallout())
			{
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(3, 3).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(40, 110).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(12, 111).ToArgb());
			}
		}

		// A rounded frame whose bounds lie away from the painter's origin fills the same place its
		// outline is drawn: from the origin, the bounds' width and height across.
		[Fact]
		public void A_rounded_frame_is_filled_at_its_origin_not_at_its_bounds_position()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(40, 0, 60, 100));
				shape.GetFill().SetColor(Color.Red);
				new OutlinedShapePainter(new Part5::RenderContext(g), 0, 0, shape).Render();
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(20, 50).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(85, 50).ToArgb());
			}
		}

		// An arc (ArcGauge) whose adjustments hold only one value is drawn as the default quarter wedge,
		// from the top to the right edge, instead of failing on the missing end angle.
		[Fact]
		public void An_arc_with_a_single_adjustment_draws_the_default_wedge()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				shape.Adjustments = new ShapeAdjustments5();
				shape.Adjustments.Values.Add(5400000);
				new ArcGauge(new Part5::RenderContext(g), 0, 0, shape).Render();
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(70, 30).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(30, 70).ToArgb());
			}
		}

		// A painter turns the page for a rotated shape when it is made; before it lays out the shape's
		// text it drops that turn again, so the text box (in page coordinates) is not drawn turned or
		// mirrored.
		[Fact]
		public void The_text_step_drops_the_shape_rotation()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(10, 10, 60, 40));
				shape.SetRotation(30);
				ArcShape6 painter = new ArcShape6(new Part5::RenderContext(g), 10, 10, shape);
				Assert.False(g.Transform.IsIdentity);
				painter.RenderContent();
				Assert.True(g.Transform.IsIdentity);
			}
		}

		// A preset whose adjustment list holds fewer values than it reads takes the defaults for the
		// missing ones instead of failing.
		private static Bitmap PaintWithOneAdjustment(int value, bool wave)
		{
			Bitmap bitmap = new Bitmap(100, 100);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				shape.Adjustments = new ShapeAdjustments5();
				shape.Adjustments.Values.Add(value);
				shape.Direction = 1;
				if (wave)
				{
					new WavePainter(new Part5::RenderContext(g), 0, 0, shape).Render();
				}
				else
				{
					new TwelvePointShape(new Part5::RenderContext(g), 0, 0, shape).Render();
				}
			}
			return bitmap;
		}

		[Fact]
		public void A_bent_arrow_with_one_adjustment_draws_with_the_default_head()
		{
			using (Bitmap bitmap = PaintWithOneAdjustment(25000, false))
			{
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(75, 50).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(30, 30).ToArgb());
			}
		}

		[Fact]
		public void A_wave_with_one_adjustment_draws_without_skew()
		{
			using (Bitmap bitmap = PaintWithOneAdjustment(12500, true))
			{
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 3).ToArgb());
			}
		}

		// A brace (BracePairRenderer) whose adjustments hold only the curl size puts its middle point
		// at half the height instead of failing on the missing second value; its fill reaches the
		// left edge.
		[Fact]
		public void A_brace_with_one_adjustment_draws_with_the_middle_at_half_height()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				shape.Adjustments = new ShapeAdjustments5();
				shape.Adjustments.Values.Add(8333);
				shape.Direction = 1;
				new BracePairRenderer(new Part5::RenderContext(g), 0, 0, shape).Render();
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(25, 25).ToArgb());
			}
		}

		// A cut-corner rectangle (ChamferedShape) whose adjustments hold one value cuts by that value
		// alone instead of failing on the missing second one.
		[Fact]
		public void A_chamfered_rectangle_with_one_adjustment_builds_its_path()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.Adjustments = new ShapeAdjustments5();
				shape.Adjustments.Values.Add(20000);
				shape.Direction = 1;
				var path = new ChamferedShape(new Part5::RenderContext(g), 0, 0, shape).__n5feceb66ffc86f38d952786c(new RectangleF(0, 0, 100, 100));
				Assert.True(path.IsVisible(50, 50));
				Assert.False(path.IsVisible(3, 3));
			}
		}

		// A ribbon (SplitButtonShape) whose adjustments hold only the fold height takes 50000 for the
		// missing band width instead of failing on it; the band covers the middle of the box.
		[Fact]
		public void A_ribbon_with_one_adjustment_builds_its_band()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.Adjustments = new ShapeAdjustments5();
				shape.Adjustments.Values.Add(20000);
				var path = new SplitButtonShape(new Part5::RenderContext(g), 0, 0, shape).CreatePath(0, 0, 100, 100, 0);
				Assert.True(path.IsVisible(50, 50));
			}
		}

		// A rectangle with rounded sides (RoundedShape) whose adjustments hold one value rounds by that
		// value alone instead of failing on the missing second one.
		[Fact]
		public void A_rounded_side_rectangle_with_one_adjustment_builds_its_path()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.Adjustments = new ShapeAdjustments5();
				shape.Adjustments.Values.Add(20000);
				shape.Direction = 1;
				var path = new RoundedShape(new Part5::RenderContext(g), 0, 0, shape).CreatePath(new RectangleF(0, 0, 100, 100));
				Assert.True(path.IsVisible(50, 50));
			}
		}

		// A notched arrow (NotchedOutlineBuilder) whose adjustments hold only the shaft height takes half
		// the shorter side for the missing head length instead of failing on it.
		[Fact]
		public void A_notched_arrow_with_one_adjustment_builds_its_outline()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.Adjustments = new ShapeAdjustments5();
				shape.Adjustments.Values.Add(50000);
				shape.Direction = 1;
				var path = new NotchedOutlineBuilder(new Part5::RenderContext(g), 0, 0, shape).__n5feceb66ffc86f38d952786c(new RectangleF(0, 0, 100, 100));
				Assert.True(path.IsVisible(50, 50));
			}
		}

		// A badge (BadgeShape, a circle with a cross) placed away from the page origin draws its cross
		// through the centre of its own box: at left and top 100, size 80, the lines run at 140.
		[Fact]
		public void A_badge_away_from_the_origin_crosses_at_its_centre()
		{
			using (Bitmap bitmap = new Bitmap(200, 200))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(100, 100, 80, 80));
				shape.GetFill().SetNone(true);
				shape.GetLine().Active = true;
				new BadgeShape(new Part5::RenderContext(g), 100, 100, shape).Render();
				Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(120, 140).ToArgb());
				Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(140, 120).ToArgb());
			}
		}

		[Fact]
		public void A_shape_without_fill_paints_nothing()
		{
			using (Bitmap bitmap = Paint(true))
			{
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 20).ToArgb());
			}
		}

		[Fact]
		public void A_callout_without_adjustments_is_bounded_by_both_of_its_y_values()
		{
			// The default points: x at -0.08333 and -0.38333 of the width, y at 0.1875 and 1.125 of the height.
			ShapeStyle5 shape = new ShapeStyle5();
			shape.SetBounds(new RectangleF(0, 0, 100, 100));
			float weight = shape.GetLineFormat().GetWeight();
			RectangleF bounds = Part5::BoundsCalculator.ComputeFrameBoundsCompact(shape);
			Assert.Equal(138.333f + weight, bounds.Width, 2);
			Assert.Equal(112.5f + weight, bounds.Height, 2);
		}

		// A callout with a leader (FlippedTransformShape) flipped only horizontally mirrors its leader
		// across the width alone: the box keeps its place at the top and is not moved down by the leader's
		// overflow below it.
		[Fact]
		public void A_leader_callout_flipped_horizontally_keeps_its_box_in_place_vertically()
		{
			using (Bitmap bitmap = new Bitmap(130, 130))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				shape.SetFlips(true, false);
				new FlippedTransformShape(new Part5::RenderContext(g), 0, 0, shape).Render();
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 5).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 106).ToArgb());
			}
		}

		// Its twin FlipTransformShape flipped only vertically leaves its leader on the left: the box stays
		// shifted right past the leader instead of being mirrored back to the left edge.
		[Fact]
		public void A_leader_callout_flipped_vertically_keeps_its_box_in_place_horizontally()
		{
			using (Bitmap bitmap = new Bitmap(130, 130))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.GetFill().SetColor(Color.Red);
				shape.SetFlips(false, true);
				new FlipTransformShape(new Part5::RenderContext(g), 0, 0, shape).Render();
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(110, 50).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 50).ToArgb());
			}
		}

		// The U-turn outline (CloudShape over ShapeRenderer3) closes its left leg at the vertical corner
		// radius (0.36 of the height), where the outer arc starts, not at the horizontal one.
		[Fact]
		public void A_u_turn_outline_closes_its_left_leg_at_the_vertical_radius()
		{
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				using (System.Drawing.Drawing2D.GraphicsPath path = new CloudShape(new Part5::RenderContext(g), 0, 0, shape).CreatePath(new RectangleF(0, 0, 100, 100)))
				{
					PointF last = path.PathPoints[path.PointCount - 1];
					Assert.Equal(0f, last.X, 2);
					Assert.Equal(36f, last.Y, 2);
				}
			}
		}

		// The 97-2003 rectangle (PolygonRectangleShape) runs its outline round the box corner by corner, so
		// the middle of its left and right edges lies inside, not outside a bow-tie.
		[Fact]
		public void A_polygon_rectangle_outlines_the_whole_box()
		{
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				using (System.Drawing.Drawing2D.GraphicsPath path = new PolygonRectangleShape(new Part5::RenderContext(g), 0, 0, shape).getPath(new RectangleF(0, 0, 100, 100)))
				{
					Assert.True(path.IsVisible(10f, 50f));
					Assert.True(path.IsVisible(90f, 50f));
				}
			}
		}

		// A line (OutlinePathShape) no wider than its weight with an open arrowhead goes on to the
		// diagonal case and builds its line there instead of failing on points that were never made.
		[Fact]
		public void A_thin_line_with_an_open_arrowhead_builds_its_outline()
		{
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 2, 100));
				shape.Direction = 1;
				shape.GetLine().Active = true;
				shape.GetLine().SetWeight(2f);
				shape.GetLine().SetEndArrow(ProtectionFlag.Open);
				using (System.Drawing.Drawing2D.GraphicsPath path = new OutlinePathShape(new Part5::RenderContext(g), 0, 0, shape).CreateOutlinePath(new RectangleF(0, 0, 2, 100)))
				{
					Assert.Equal(2, path.PointCount);
				}
			}
		}

		// A cut-corner shape (HexagonPathShape) whose two adjustments add up to 100000 collapses to the
		// triangle at the corner its orientation picks: corner 2 covers the bottom-left half.
		[Fact]
		public void A_collapsed_corner_shape_takes_the_triangle_at_its_corner()
		{
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetBounds(new RectangleF(0, 0, 100, 100));
				shape.Adjustments = new ShapeAdjustments5();
				shape.Adjustments.Values.Add(40000);
				shape.Adjustments.Values.Add(60000);
				shape.Direction = 2;
				var path = new HexagonPathShape(new Part5::RenderContext(g), 0, 0, shape).CreateShapePath(new RectangleF(0, 0, 100, 100));
				Assert.True(path.IsVisible(10, 90));
				Assert.False(path.IsVisible(90, 10));
			}
		}

		// Stacked text (LabelLayout3, also named in 001) centred vertically in a box that starts below the top of the page
		// is drawn inside that box, its column placed from the box's own Y.
		[Fact]
		public void Stacked_text_centred_vertically_stays_in_a_box_below_the_page_top()
		{
			using (Bitmap bitmap = new Bitmap(60, 200))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Font font = new Font(FontFamily.GenericSansSerif, 10f))
			{
				g.Clear(Color.White);
				ShapeStyle5 shape = new ShapeStyle5();
				shape.SetTextDirection(Part5::FillStyle3.Stacked);
				Part5::LabelLayout3.DrawRotatedText(new Part5::RenderContext(g), shape, new RectangleF(0, 120, 60, 60), "AB", Part5::FillStyle3.Stacked, font, Color.Black, Part5::ShapeKind2.Left, Part5::ShapeKind2.Center);
				bool inkAbove = false;
				bool inkInside = false;
				for (int y = 0; y < 200; y++)
				{
					for (int x = 0; x < 60; x++)
					{
						if (bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
						{
							if (y < 110) inkAbove = true; else inkInside = true;
						}
					}
				}
				Assert.False(inkAbove);
				Assert.True(inkInside);
			}
		}

		// The bounds offset of a path (PathLayoutHelper) is its extent, max minus min, less the given
		// size: points from 5 to 10 give 5.
		[Fact]
		public void A_path_bounds_offset_is_its_extent()
		{
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
			{
				g.PageUnit = GraphicsUnit.Pixel;
				path.AddLine(5, 5, 10, 10);
				float x = 0f, y = 0f;
				Assert.True(PathLayoutHelper.ComputeBoundsOffset(new Part5::RenderContext(g), path, ref x, ref y));
				Assert.Equal(5f, x);
				Assert.Equal(5f, y);
			}
		}
	}
}
