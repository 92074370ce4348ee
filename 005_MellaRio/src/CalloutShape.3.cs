/*
 * Builds a closed 18-vertex polygon inside a given rectangle for the callout shape. The polygon is
 * mirror-symmetric about the rectangle's vertical center line, with single vertices at top-center
 * and bottom-center. Four extents (a, b, c, d) are first resolved from the host's parameter list.
 * Each extent is either a fixed default or a parameter value scaled by width or height over 21600.
 * The other offsets are derived from those four, and a new GraphicsPath is created and returned on
 * each call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape : ShapeBase
{
	#region CalloutShape methods

	internal CalloutShape(RenderContext parentGroup, float x, float y, ShapeStyle chartShape)
		: base(parentGroup, x, y, chartShape)
	{

	}

	#endregion

	#region GetPath
	/// <summary>
	/// Takes its geometry only from rect and ShapeHost.Parameters, so the same parameters in a rect
	/// twice the size give a path scaled by two on both axes.
	/// </summary>
	internal override GraphicsPath GetPath(RectangleF rect)
	{
		GraphicsPath path = new GraphicsPath();
		PointF[] Waves = new PointF[18];
		// a and c scale with height, b and d with width; e to h are derived after the branching.
		// Any parameter combination the branches below don't match leaves a to d at zero, which
		// gives f = width, e = width / 2 and g = height.
		float a = 0, b = 0, c = 0, d = 0, e = 0, f = 0, g = 0, h = 0;

		// The count picks the branch. Zero or more than four uses all defaults, and four takes
		// items by position. One to three items are matched by ID, with 0x147 to 0x14A each
		// overriding one extent.
		int PoinsCount = ShapeHost.Parameters.Items.Count;
		#region path
		if (PoinsCount == 0 || PoinsCount > 4)
		{
			// Default for a, repeated in every branch that has no 0x147 item.
			a = rect.Height * (float)0.25462963;
			// Defaults for b, c and d as fractions of 21600. For a 216 x 216 rect they give b =
			// 52, c = 26.3 and d = 81.93.
			b = rect.Width * 5200 / 21600;
			c = rect.Height * 2630 / 21600;
			d = rect.Width * 8193 / 21600;
		}
		else if (PoinsCount == 1)
		{
			if (((ShapeParameter)ShapeHost.Parameters.Items[0]).GetId() == 0x147)
			{
				// Parameter values use the same 1/21600 units as the defaults, so a value of 10800
				// makes a half the height.
				a = rect.Height * (Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600);
				b = rect.Width * 5200 / 21600;
				c = rect.Height * 2630 / 21600;
				d = rect.Width * 8193 / 21600;
			}
			else if (((ShapeParameter)ShapeHost.Parameters.Items[0]).GetId() == 0x148)
			{
				a = rect.Height * (float)0.25462963;
				b = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600;
				c = rect.Height * 2630 / 21600;
				d = rect.Width * 8193 / 21600;
			}
			else if (((ShapeParameter)ShapeHost.Parameters.Items[0]).GetId() == 0x149)
			{
				a = rect.Height * (float)0.25462963;
				b = rect.Width * 5200 / 21600;
				c = rect.Height * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600;
				d = rect.Width * 8193 / 21600;
			}
			else
			{
				a = rect.Height * (float)0.25462963;
				b = rect.Width * 5200 / 21600;
				c = rect.Height * 2630 / 21600;
				// Any ID other than 0x147, 0x148 or 0x149 lands here and overrides d.
				d = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600;
			}
		}
		else if (PoinsCount == 2)
		{

			// With two items the pair must be in ascending ID order to match. Items ordered
			// (0x148, 0x147), for example, pass none of the checks and leave a to d at zero.
			if (((ShapeParameter)ShapeHost.Parameters.Items[0]).GetId() == 0x147)
			{
				if (((ShapeParameter)ShapeHost.Parameters.Items[1]).GetId() == 0x148)
				{
					a = rect.Height * (Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600);
					b = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
					c = rect.Height * 2630 / 21600;
					d = rect.Width * 8193 / 21600;
				}
				else if (((ShapeParameter)ShapeHost.Parameters.Items[1]).GetId() == 0x149)
				{
					a = rect.Height * (Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600);
					b = rect.Width * 5200 / 21600;
					c = rect.Height * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
					d = rect.Width * 8193 / 21600;
				}
				else if (((ShapeParameter)ShapeHost.Parameters.Items[1]).GetId() == 0x14A)
				{
					a = rect.Height * (Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600);
					b = rect.Width * 5200 / 21600;
					c = rect.Height * 2630 / 21600;
					d = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
				}
			}
			else if (((ShapeParameter)ShapeHost.Parameters.Items[0]).GetId() == 0x148)
			{
				if (((ShapeParameter)ShapeHost.Parameters.Items[1]).GetId() == 0x149)
				{
					a = rect.Height * 0.25462963f;
					b = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600;
					c = rect.Height * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
					d = rect.Width * 8193 / 21600;
				}
				else if (((ShapeParameter)ShapeHost.Parameters.Items[1]).GetId() == 0x14A)
				{
					a = rect.Height * 0.25462963f;
					b = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600;
					c = rect.Height * 2630 / 21600;
					d = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
				}
			}
			else if (((ShapeParameter)ShapeHost.Parameters.Items[0]).GetId() == 0x149)
			{
				if (((ShapeParameter)ShapeHost.Parameters.Items[1]).GetId() == 0x14A)
				{
					a = rect.Height * 0.25462963f;
					b = rect.Width * 5200 / 21600;
					c = rect.Height * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600;
					d = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
				}
			}
		}
		else if (PoinsCount == 3)
		{
			// Three items match only as ascending runs of the four IDs; any other order or mix
			// falls through with a to d left at zero.
			if (((ShapeParameter)ShapeHost.Parameters.Items[0]).GetId() == 0x147)
			{
				if (((ShapeParameter)ShapeHost.Parameters.Items[1]).GetId() == 0x148)
				{
					if (((ShapeParameter)ShapeHost.Parameters.Items[2]).GetId() == 0x149)
					{
						a = rect.Height * (Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600);
						b = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
						c = rect.Height * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[2]).GetValue()) / 21600;
						d = rect.Width * 8193 / 21600;
					}
					else if (((ShapeParameter)ShapeHost.Parameters.Items[2]).GetId() == 0x14A)
					{
						a = rect.Height * (Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600);
						b = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
						c = rect.Height * 2630 / 21600;
						d = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[2]).GetValue()) / 21600;
					}
				}
				else if (((ShapeParameter)ShapeHost.Parameters.Items[1]).GetId() == 0x149)
				{
					if (((ShapeParameter)ShapeHost.Parameters.Items[2]).GetId() == 0x14A)
					{
						a = rect.Height * (Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600);
						b = rect.Width * 5200 / 21600;
						c = rect.Height * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
						d = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[2]).GetValue()) / 21600;
					}
				}
			}
			else if (((ShapeParameter)ShapeHost.Parameters.Items[0]).GetId() == 0x148)
			{
				if (((ShapeParameter)ShapeHost.Parameters.Items[1]).GetId() == 0x149)
				{
					if (((ShapeParameter)ShapeHost.Parameters.Items[2]).GetId() == 0x14A)
					{
						a = rect.Height * 0.25462963f;
						b = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600;
						c = rect.Height * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
						d = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[2]).GetValue()) / 21600;
					}
				}
			}
		}
		else if (PoinsCount == 4)
		{

			// All four are taken by position as a, b, c, d without checking their IDs.
			a = rect.Height * (Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[0]).GetValue()) / 21600);
			b = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[1]).GetValue()) / 21600;
			c = rect.Height * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[2]).GetValue()) / 21600;
			d = rect.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Parameters.Items[3]).GetValue()) / 21600;
		}
		// f is the gap between the inner verticals at x = d and x = width - d, and e is the
		// distance from b to the center. With a 216-wide rect and defaults: f = 216 - 163.86 =
		// 52.14, e = 108 - 52 = 56.
		f = rect.Width - d * 2;
		e = rect.Width / 2 - b;
		// h sets how far vertices 1, 2, 16 and 17 sit from the top, and 7, 8, 10 and 11 from the
		// bottom. g is the height between the rows at y = a and y = height - a.
		h = c;
		g = rect.Height - a * 2;

		// Vertices run from top-center down the right side to bottom-center, then up the left
		// side; the order must stay continuous or the polygon self-intersects.
		Waves[0] = new PointF(rect.X + rect.Width / 2, rect.Y);

		Waves[1] = new PointF(rect.X + rect.Width - b, rect.Y + h);

		// width / 2 + f / 2 reduces to width - d, the right inner vertical. Likewise b + e - f / 2
		// on vertex 11 reduces to d, the left one.
		Waves[2] = new PointF(rect.X + rect.Width / 2 + f / 2, rect.Y + h);

		Waves[3] = new PointF(rect.X + rect.Width / 2 + f / 2, rect.Y + a);

		Waves[4] = new PointF(rect.X + rect.Width, rect.Y + a);

		// a + g equals height - a, and a + g + a - h equals height - h, so the lower half mirrors
		// the upper half.
		Waves[5] = new PointF(rect.X + rect.Width, rect.Y + a + g);

		Waves[6] = new PointF(rect.X + rect.Width / 2 + f / 2, rect.Y + a + g);

		Waves[7] = new PointF(rect.X + rect.Width / 2 + f / 2, rect.Y + a + g + a - h);

		Waves[8] = new PointF(rect.X + rect.Width - b, rect.Y + a + g + a - h);

		Waves[9] = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height);

		Waves[10] = new PointF(rect.X + b, rect.Y + a + g + a - h);

		Waves[11] = new PointF(rect.X + b + e - f / 2, rect.Y + a + g + a - h);

		Waves[12] = new PointF(rect.X + b + e - f / 2, rect.Y + a + g);

		Waves[13] = new PointF(rect.X, rect.Y + a + g);

		Waves[14] = new PointF(rect.X, rect.Y + a);

		Waves[15] = new PointF(rect.X + d, rect.Y + a);

		Waves[16] = new PointF(rect.X + d, rect.Y + h);

		Waves[17] = new PointF(rect.X + b, rect.Y + h);
		#endregion

		// AddPolygon closes the figure back to vertex 0, so no closing point is stored in the
		// array.
		path.AddPolygon(Waves);
		return path;
	}
	#endregion
}
