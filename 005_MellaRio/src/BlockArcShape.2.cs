/*
 * Draws a block-arc preset shape. It reads the shape's bounds from this.Shape and settles on a
 * single adjust value. It then builds a ShapeGeometry3 from static vertex, segment and guide
 * tables and passes it to a PresetShape5. That object takes the rotation and both flips before
 * drawing onto the canvas. The static tables are shared by every instance, and only adjustValues
 * changes from one draw to the next.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Runtime.CompilerServices;
	internal class BlockArcShape : ShapeRenderer3
	{
		/// <summary>
		/// Equals int.MinValue, the same value written directly into Vertices and passed twice to
		/// ShapeGeometry3.
		/// </summary>
		internal const int NoLimit = -2147483648;
		private static readonly Point[] Vertices = new Point[]
		{
			new Point(0, 0),
			new Point(-2147483648, 0),
			new Point(-2147483648, 21600),
			new Point(21600, 21600)
		};
		private static readonly ushort[] Segments = new ushort[]
		{
			3,
			32768
		};
		private static readonly ShapeGuide[] Guides = new ShapeGuide[]
		{
			new ShapeGuide(8192, 327, 0, 0)
		};
		private static readonly Point[] Handles = new Point[0];
		/// <summary>
		/// Starts at 10800, half of the 21600 extent passed to the geometry, and each draw call
		/// replaces it with the value it resolves.
		/// </summary>
		private int[] adjustValues = new int[]
		{
			10800
		};
		internal BlockArcShape(RenderContext2 context, float x, float y, ShapeStyle style) : base(context, x, y, style)
		{
		}

		internal override void __n5feceb66ffc86f38d952786c()
		{
			// Each bound is cast to int before being turned back into a float, so any fractional
			// part of the position or size is dropped.
			int left = (int)this.Shape.autk();
			int top = (int)this.Shape.autm();
			int width = (int)this.Shape.auth();
			int height = (int)this.Shape.autj();
			RectangleF rectangleF = new RectangleF((float)left, (float)top, (float)width, (float)height);
			int adjustValue = 0;
			ArrayList adjustments = this.Shape.ausx.ShapeAdjustments;
			// The stored adjustment is used only when the first entry's yaa() is 327, the same id
			// the single guide carries. An empty list or any other id falls back to 10800. For
			// example, a first entry with yaa() 327 and xzz() 5400 gives adjustValues {5400}.
			if (adjustments.Count > 0)
			{
				if ((int)((ShapeAdjustment)adjustments[0]).yaa() == 327)
				{
					adjustValue = Convert.ToInt32(((ShapeAdjustment)adjustments[0]).xzz());
				}
				else
				{
					adjustValue = 10800;
				}
			}
			else
			{
				adjustValue = 10800;
			}
			this.adjustValues = new int[]
			{
				adjustValue
			};
			// Both the geometry width and height are 21600, and the two int.MinValue arguments
			// match NoLimit.
			ShapeGeometry3 geometry = new ShapeGeometry3(BlockArcShape.Vertices, BlockArcShape.Segments, BlockArcShape.Guides, this.adjustValues, null, 21600, 21600, -2147483648, -2147483648, BlockArcShape.Handles);
			PresetShape5 shape = new PresetShape5(ShapeKind3.BlockArc, left, top, width, height, this.Shape.autt().ayfd(), this.Shape.autt().ayfh(), this.Shape.auts().xzv(), geometry);
			// Rotation and the flips are set on the shape before Draw, which receives the
			// truncated rectangle.
			shape.Rotation((float)this.Shape.autp());
			shape.FlipVertical(this.Shape.auuk());
			shape.FlipHorizontal(this.Shape.auuj());
			shape.Draw(this.Canvas, this.Shape, rectangleF);
		}
	}
