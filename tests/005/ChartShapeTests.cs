extern alias Part5;

using System.Collections;
using System.Drawing;
using Xunit;

namespace Enterprise.Tests.Part5
{
	// A preset painter written over the older base name (ShapeElement, ShapePainter2's older name)
	// draws through ShapePainter2.Render: ComplexShapePath builds a rectangle with two corners cut by
	// the first adjustment (100,000ths of the shorter side); directions 1 and 4 cut the top corners,
	// 2 and 3 the bottom ones.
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
