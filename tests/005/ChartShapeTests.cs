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
	}
}
