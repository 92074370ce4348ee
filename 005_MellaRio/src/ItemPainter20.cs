/*
 * Builds a one-segment GraphicsPath for a line-like element and draws it with anti-aliasing. The
 * path method reads the element's edge kinds, a weight from akxk() and the two extents armk() and
 * arml(). It then picks a vertical, horizontal or diagonal segment, and sends diagonal cases to
 * one of five helpers chosen by edge kind. The branches and helpers pull the segment ends inward
 * by amounts that grow with the weight. arlj, from 1 to 4, picks which diagonal is used and which
 * way the segment runs. The parameterless override saves the smoothing mode, draws the border
 * unless akxe() is true, then restores the mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


internal class ItemPainter20 : ShapeElement
	{
		internal ItemPainter20(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
		{
		}

		/// <summary>
		/// Returns a path holding at most one line segment, placed inside bounds starting from the
		/// element's armn()/armo() origin. The path is empty when akxe() is true. It is also empty
		/// for a diagonal whose arlj is outside 1 to 4.
		/// </summary>
		internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
		{
			// Both offsets stay zero here, so the origin is exactly armn(), armo().
			float offsetX = 0f;
			float offsetY = 0f;
			// When both ends carry an edge kind, the end kind from akxn() overwrites the begin
			// kind from akxl(). Every later switch then uses the end kind, while the two flags
			// still record which ends are set.
			EdgeKind kind = EdgeKind.None;
			bool hasBeginEdge = false;
			bool hasEndEdge = false;
			if (element.armt().akxl() != EdgeKind.None)
			{
				kind = element.armt().akxl();
				hasBeginEdge = true;
			}
			if (element.armt().akxn() != EdgeKind.None)
			{
				kind = element.armt().akxn();
				hasEndEdge = true;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			// The edge flags are computed before this check, but nothing else happens once akxe()
			// is true: the caller gets an empty path.
			if (element.armt().akxe())
			{
				return graphicsPath;
			}
			PointF start = default(PointF);
			PointF end = default(PointF);
			// The weight drives every inset below. Values up to 1 use multiples of 4 or 5, and
			// larger values use weight/2 or 1.5*weight+1. At weight 0.8 a 5x inset is 4. At weight
			// 2 the 1.5x+1 inset is also 4.
			float weight = element.armt().akxk();
			float left = element.armn() + offsetX;
			float top = element.armo() + offsetY;
			float right = left + bounds.Width;
			float bottom = top + bounds.Height;
			// An armk() extent no larger than the weight means the element is drawn as a vertical
			// segment through the horizontal center. The segment's length is arml(), measured from
			// top, not bounds.Height.
			if (element.armk() <= weight)
			{
				float centerX = left + bounds.Width / 2f;
				switch (kind)
				{
				case EdgeKind.Diamond:
				case EdgeKind.Oval:
					// For Diamond and Oval with a begin edge, both points move down by the same
					// amount, so the segment shifts and keeps its length. At weight 0.5 the shift
					// is 2.5. At weight 3 it is 5.5. Without a begin edge the segment starts at
					// top.
					if (weight <= 1f)
					{
						if (hasBeginEdge)
						{
							start = new PointF(centerX, top + weight * 5f);
							end = new PointF(centerX, top + element.arml() + weight * 5f);
						}
						else
						{
							start = new PointF(centerX, top);
							end = new PointF(centerX, top + element.arml());
						}
					}
					else if (hasBeginEdge)
					{
						start = new PointF(centerX, top + 1.5f * weight + 1f);
						end = new PointF(centerX, top + element.arml() + 1.5f * weight + 1f);
					}
					else
					{
						start = new PointF(centerX, top);
						end = new PointF(centerX, top + element.arml());
					}
					break;
				// Open ends shift down by weight/2 only when the weight is above 1, and the edge
				// flags are not consulted.
				case EdgeKind.Open:
					if (weight <= 1f)
					{
						start = new PointF(centerX, top);
						end = new PointF(centerX, top + element.arml());
					}
					else
					{
						start = new PointF(centerX, top + weight / 2f);
						end = new PointF(centerX, top + element.arml() + weight / 2f);
					}
					break;
				default:
					start = new PointF(centerX, top);
					end = new PointF(centerX, top + element.arml());
					break;
				}
				// arlj 1 or 4 runs the path top to bottom, and any other value runs it bottom to
				// top. The path's start therefore follows arlj, not the edge kind.
				if (element.arlj == 1 || element.arlj == 4)
				{
					graphicsPath.AddLine(start, end);
				}
				else
				{
					graphicsPath.AddLine(end, start);
				}
			}
			else if (element.arml() <= weight)
			{
				// Reached only when armk() exceeds the weight and arml() does not, so the segment
				// is horizontal across the full width at the vertical middle.
				float middleY = top + bounds.Height / 2f;
				switch (kind)
				{
				case EdgeKind.Diamond:
					if (weight <= 1f)
					{
						// With edges at both ends, each end is pulled in by 5*weight. With only a
						// begin edge, both points move right by the same amount. With no begin
						// edge, only the right end is pulled in.
						if (hasBeginEdge && hasEndEdge)
						{
							start = new PointF(left + weight * 5f, middleY);
							end = new PointF(right - weight * 5f, middleY);
						}
						else if (hasBeginEdge)
						{
							start = new PointF(left + weight * 5f, middleY);
							end = new PointF(right + weight * 5f, middleY);
						}
						else
						{
							start = new PointF(left, middleY);
							end = new PointF(right - 5f * weight, middleY);
						}
					}
					else if (hasBeginEdge && hasEndEdge)
					{
						// For weights above 1 the inset is 1.5*weight+1. At weight 2 that is 4, so
						// a 100-wide box runs from left+4 to right-4.
						start = new PointF(left + 1.5f * weight + 1f, middleY);
						end = new PointF(right - (1.5f * weight + 1f), middleY);
					}
					else if (hasBeginEdge)
					{
						start = new PointF(left + 1.5f * weight + 1f, middleY);
						end = new PointF(right + 1.5f * weight + 1f, middleY);
					}
					else
					{
						start = new PointF(left, middleY);
						end = new PointF(right, middleY);
					}
					break;
				case EdgeKind.Oval:
					if (weight <= 1f)
					{
						if (hasBeginEdge && hasEndEdge)
						{
							start = new PointF(left + weight * 5f, middleY);
							end = new PointF(right - weight * 5f, middleY);
						}
						else if (hasBeginEdge)
						{
							start = new PointF(left + weight * 5f, middleY);
							end = new PointF(right + weight * 5f, middleY);
						}
						else
						{
							start = new PointF(left, middleY);
							end = new PointF(right - 5f * weight, middleY);
						}
					}
					else if (hasBeginEdge && hasEndEdge)
					{
						start = new PointF(left + weight * 1.5f + 1f, middleY);
						end = new PointF(right - (weight * 1.5f + 1f), middleY);
					}
					else if (hasBeginEdge)
					{
						start = new PointF(left + weight * 1.5f + 1f, middleY);
						end = new PointF(right + weight * 1.5f + 1f, middleY);
					}
					else
					{
						start = new PointF(left, middleY);
						// Unlike Diamond, Oval with no begin edge still pulls the right end in by
						// 1.5*weight+1 at heavy weights.
						end = new PointF(right - (weight * 1.5f + 1f), middleY);
					}
					break;
				// Open only trims the right end, by weight/2, and only above weight 1.
				case EdgeKind.Open:
					if (weight <= 1f)
					{
						start = new PointF(left, middleY);
						end = new PointF(right, middleY);
					}
					else
					{
						start = new PointF(left, middleY);
						end = new PointF(right - weight / 2f, middleY);
					}
					break;
				default:
					start = new PointF(left, middleY);
					end = new PointF(right, middleY);
					break;
				}
				// Horizontal direction is left to right for arlj 1 or 2 and right to left
				// otherwise. This is a different pairing from the vertical branch.
				if (element.arlj == 1 || element.arlj == 2)
				{
					graphicsPath.AddLine(start, end);
				}
				else
				{
					graphicsPath.AddLine(end, start);
				}
			}
			else
			{
				// Both extents exceed the weight, so the segment runs corner to corner. Triangle
				// and unknown kinds share a helper, and only that helper receives the begin/end
				// flags.
				switch (kind)
				{
				case EdgeKind.Stealth:
					AddStealthDiagonal(graphicsPath, left, top, right, bottom, weight);
					break;
				case EdgeKind.Diamond:
					AddDiamondDiagonal(graphicsPath, left, top, right, bottom, weight);
					break;
				case EdgeKind.Oval:
					AddOvalDiagonal(graphicsPath, left, top, right, bottom, weight);
					break;
				case EdgeKind.Open:
					AddOpenDiagonal(graphicsPath, left, top, right, bottom, weight);
					break;
				case EdgeKind.Triangle:
				default:
					AddTriangleDiagonal(graphicsPath, left, top, right, bottom, weight, hasBeginEdge, hasEndEdge);
					break;
				}
			}
			return graphicsPath;
		}

		/// <summary>
		/// Adds one diagonal, with insets that depend on arlj, on whether the weight exceeds 1, on
		/// wide and on which ends have edges. Only two of the four array slots are filled in any
		/// case. Slots 0 and 3 are the top-left to bottom-right pair, and slots 1 and 2 are the
		/// bottom-left to top-right pair.
		/// </summary>
		private void AddTriangleDiagonal(GraphicsPath path, float left, float top, float right, float bottom, float weight, bool hasBeginEdge, bool hasEndEdge)
		{
			PointF[] points = new PointF[4];
			// Wide means armk() is greater than arml(). For thin weights, a wide box takes its
			// insets along y and a tall box along x, so each end moves along its short side.
			bool wide = element.armk() > element.arml();
			switch (element.arlj)
			{
			// arlj 1 draws top-left to bottom-right. With a begin edge only, the far end is inset
			// by 1*weight instead of 4*weight.
			case 1:
				if (weight > 1f)
				{
					if (wide)
					{
						points[0] = new PointF(left, top);
						points[3] = new PointF(right, bottom);
					}
					else
					{
						points[0] = new PointF(left + weight / 2f, top);
						points[3] = new PointF(right, bottom - weight);
					}
				}
				else if (wide)
				{
					if (hasBeginEdge && hasEndEdge)
					{
						points[0] = new PointF(left, top + weight * 4f);
						points[3] = new PointF(right, bottom - 4f * weight);
					}
					else if (hasBeginEdge)
					{
						points[0] = new PointF(left, top + weight * 4f);
						points[3] = new PointF(right, bottom - 1f * weight);
					}
					else
					{
						points[0] = new PointF(left, top);
						points[3] = new PointF(right, bottom - 4f * weight);
					}
				}
				else if (hasBeginEdge && hasEndEdge)
				{
					points[0] = new PointF(left + 4f * weight, top);
					points[3] = new PointF(right - 4f * weight, bottom);
				}
				else if (hasBeginEdge)
				{
					points[0] = new PointF(left + 4f * weight, top);
					points[3] = new PointF(right - 1f * weight, bottom);
				}
				else
				{
					points[0] = new PointF(left, top);
					points[3] = new PointF(right - 4f * weight, bottom);
				}
				path.AddLine(points[0], points[3]);
				break;
			// arlj 2 draws bottom-left to top-right. Above weight 1 it uses the exact corners
			// whatever the edges. Some no-begin cases nudge the start right by a fixed 1 unit.
			case 2:
				if (weight > 1f)
				{
					points[1] = new PointF(left, bottom);
					points[2] = new PointF(right, top);
				}
				else if (wide)
				{
					if (hasBeginEdge && hasEndEdge)
					{
						points[1] = new PointF(left, bottom - 4f * weight);
						points[2] = new PointF(right, top + 4f * weight);
					}
					else if (hasBeginEdge)
					{
						points[1] = new PointF(left, bottom - 4f * weight);
						points[2] = new PointF(right, top);
					}
					else
					{
						points[1] = new PointF(left + 1f, bottom);
						points[2] = new PointF(right, top + 4f * weight);
					}
				}
				else if (hasBeginEdge && hasEndEdge)
				{
					points[1] = new PointF(left + 4f * weight, bottom);
					points[2] = new PointF(right - 4f * weight, top);
				}
				else if (hasBeginEdge)
				{
					points[1] = new PointF(left + 4f * weight, bottom);
					points[2] = new PointF(right, top);
				}
				else
				{
					points[1] = new PointF(left + 1f, bottom);
					points[2] = new PointF(right - 4f * weight, top);
				}
				path.AddLine(points[1], points[2]);
				break;
			// arlj 3 uses the same diagonal as arlj 1 but adds it from the bottom-right end. For
			// that reason the begin/end insets are swapped compared with case 1.
			case 3:
				if (weight > 1f)
				{
					points[0] = new PointF(left + weight / 2f, top);
					points[3] = new PointF(right, bottom - weight);
				}
				else if (wide)
				{
					if (hasBeginEdge && hasEndEdge)
					{
						points[0] = new PointF(left, top + 4f * weight);
						points[3] = new PointF(right, bottom - 4f * weight);
					}
					else if (hasBeginEdge)
					{
						points[0] = new PointF(left, top);
						points[3] = new PointF(right, bottom - 4f * weight);
					}
					else
					{
						points[0] = new PointF(left, top + 4f * weight);
						points[3] = new PointF(right, bottom - 1f);
					}
				}
				else if (hasBeginEdge && hasEndEdge)
				{
					points[0] = new PointF(left + weight * 4f, top);
					points[3] = new PointF(right - weight * 4f, bottom);
				}
				else if (hasBeginEdge)
				{
					points[0] = new PointF(left + weight * 1f, top);
					points[3] = new PointF(right - weight * 4f, bottom);
				}
				else
				{
					points[0] = new PointF(left + weight * 4f, top);
					points[3] = new PointF(right - weight * 1f, bottom);
				}
				// The path starts at the bottom-right point, so the path direction is reversed
				// compared with arlj 1.
				path.AddLine(points[3], points[0]);
				break;
			// arlj 4 is the reverse of arlj 2, running top-right to bottom-left, again with the
			// begin/end insets swapped.
			case 4:
				if (weight > 1f)
				{
					points[1] = new PointF(left, bottom);
					points[2] = new PointF(right, top);
				}
				else if (wide)
				{
					if (hasBeginEdge && hasEndEdge)
					{
						points[1] = new PointF(left, bottom - 4f * weight);
						points[2] = new PointF(right, top + 4f * weight);
					}
					else if (hasBeginEdge)
					{
						points[1] = new PointF(left, bottom);
						points[2] = new PointF(right, top + 4f * weight);
					}
					else
					{
						points[1] = new PointF(left, bottom - 4f * weight);
						points[2] = new PointF(right, top);
					}
				}
				else if (hasBeginEdge && hasEndEdge)
				{
					points[1] = new PointF(left + 4f * weight, bottom);
					points[2] = new PointF(right - 4f * weight, top);
				}
				else if (hasBeginEdge)
				{
					points[1] = new PointF(left, bottom);
					points[2] = new PointF(right - 4f * weight, top);
				}
				else
				{
					points[1] = new PointF(left + 4f * weight, bottom);
					points[2] = new PointF(right, top);
				}
				path.AddLine(points[2], points[1]);
				break;
			}
		}

		/// <summary>
		/// Stealth diagonal. Above weight 1 only the top-left or bottom-left start is changed: the
		/// top-left start moves in by weight/2 on both axes, and the anti-diagonal keeps its exact
		/// corners. Thin weights inset both ends by 4*weight along the short side.
		/// </summary>
		private void AddStealthDiagonal(GraphicsPath path, float left, float top, float right, float bottom, float weight)
		{
			PointF[] points = new PointF[4];
			bool wide = element.armk() > element.arml();
			switch (element.arlj)
			{
			case 1:
			case 3:
				if (weight > 1f)
				{
					points[0] = new PointF(left + weight / 2f, top + weight / 2f);
					points[3] = new PointF(right, bottom);
				}
				else if (wide)
				{
					points[0] = new PointF(left, top + weight * 4f);
					points[3] = new PointF(right, bottom - 4f * weight);
				}
				else
				{
					points[0] = new PointF(left + weight * 4f, top);
					points[3] = new PointF(right - weight * 4f, bottom);
				}
				// Within each shared case, arlj picks the order of the two points: 1 and 2 run
				// forward, 3 and 4 run reversed.
				if (element.arlj == 1)
				{
					path.AddLine(points[0], points[3]);
				}
				else
				{
					path.AddLine(points[3], points[0]);
				}
				break;
			case 2:
			case 4:
				if (weight > 1f)
				{
					points[1] = new PointF(left, bottom);
					points[2] = new PointF(right, top);
				}
				else if (wide)
				{
					points[1] = new PointF(left, bottom - weight * 4f);
					points[2] = new PointF(right, top + 4f * weight);
				}
				else
				{
					points[1] = new PointF(left + weight * 4f, bottom);
					points[2] = new PointF(right - weight * 4f, top);
				}
				if (element.arlj == 2)
				{
					path.AddLine(points[1], points[2]);
				}
				else
				{
					path.AddLine(points[2], points[1]);
				}
				break;
			}
		}

		/// <summary>
		/// Diamond diagonal. No wide test is made here, so thin insets of 4*weight are applied on
		/// both axes.
		/// </summary>
		private void AddDiamondDiagonal(GraphicsPath path, float left, float top, float right, float bottom, float weight)
		{
			PointF[] points = new PointF[4];
			switch (element.arlj)
			{
			case 1:
			case 3:
				if (weight > 1f)
				{
					points[0] = new PointF(left + weight / 2f, top + weight / 2f);
					// The main-diagonal end is at top + arml(), not at bottom. In the thin case
					// that y then moves a further 4*weight down.
					points[3] = new PointF(right, top + element.arml());
				}
				else
				{
					points[0] = new PointF(left + weight * 4f, top + weight * 4f);
					points[3] = new PointF(right - weight * 4f, top + element.arml() + 4f * weight);
				}
				if (element.arlj == 1)
				{
					path.AddLine(points[0], points[3]);
				}
				else
				{
					path.AddLine(points[3], points[0]);
				}
				break;
			case 2:
			case 4:
				if (weight > 1f)
				{
					points[1] = new PointF(left, bottom);
					points[2] = new PointF(right, top);
				}
				else
				{
					points[1] = new PointF(left + 4f * weight, bottom - 4f * weight);
					points[2] = new PointF(right - 4f * weight, top + 4f * weight);
				}
				if (element.arlj == 2)
				{
					path.AddLine(points[1], points[2]);
				}
				else
				{
					path.AddLine(points[2], points[1]);
				}
				break;
			}
		}

		/// <summary>
		/// Oval diagonal, with insets on both axes. Thin weights use 5*weight on every end. At
		/// weight 1 each end moves in 5 units on x and y.
		/// </summary>
		private void AddOvalDiagonal(GraphicsPath path, float left, float top, float right, float bottom, float weight)
		{
			PointF[] points = new PointF[4];
			switch (element.arlj)
			{
			case 1:
			case 3:
				if (weight > 1f)
				{
					points[0] = new PointF(left + weight / 2f, top + weight / 2f);
					// Above weight 1 the end inset is 1.5*weight+1, so weight 4 pulls the far end
					// in by 7 on each axis. The start moves in by only weight/2.
					points[3] = new PointF(right - 1.5f * weight - 1f, bottom - 1.5f * weight - 1f);
				}
				else
				{
					points[0] = new PointF(left + 5f * weight, top + 5f * weight);
					points[3] = new PointF(right - 5f * weight, bottom - 5f * weight);
				}
				if (element.arlj == 1)
				{
					path.AddLine(points[0], points[3]);
				}
				else
				{
					path.AddLine(points[3], points[0]);
				}
				break;
			case 2:
			case 4:
				if (weight > 1f)
				{
					points[1] = new PointF(left, bottom);
					points[2] = new PointF(right, top);
				}
				else
				{
					points[1] = new PointF(left + 5f * weight, bottom - 5f * weight);
					points[2] = new PointF(right - 5f * weight, top + 5f * weight);
				}
				if (element.arlj == 2)
				{
					path.AddLine(points[1], points[2]);
				}
				else
				{
					path.AddLine(points[2], points[1]);
				}
				break;
			}
		}

		/// <summary>
		/// Open diagonal. Above weight 1 it insets both ends of the main diagonal by weight/2 on
		/// each axis. Thin weights use 4*weight along the short side, like the Stealth helper.
		/// </summary>
		private void AddOpenDiagonal(GraphicsPath path, float left, float top, float right, float bottom, float weight)
		{
			PointF[] points = new PointF[4];
			bool wide = element.armk() > element.arml();
			switch (element.arlj)
			{
			case 1:
			case 3:
				if (weight > 1f)
				{
					points[0] = new PointF(left + weight / 2f, top + weight / 2f);
					points[3] = new PointF(right - weight / 2f, bottom - weight / 2f);
				}
				else if (wide)
				{
					points[0] = new PointF(left, top + weight * 4f);
					points[3] = new PointF(right, bottom - weight * 4f);
				}
				else
				{
					points[0] = new PointF(left + weight * 4f, top);
					points[3] = new PointF(right - weight * 4f, bottom);
				}
				if (element.arlj == 1)
				{
					path.AddLine(points[0], points[3]);
				}
				else
				{
					path.AddLine(points[3], points[0]);
				}
				break;
			case 2:
			case 4:
				if (weight > 1f)
				{
					// At heavy weight the anti-diagonal keeps its corners, except that arlj 4 in a
					// wide box raises the bottom-left end by 4*weight.
					if (element.arlj == 4 && wide)
					{
						points[1] = new PointF(left, bottom - weight * 4f);
						points[2] = new PointF(right, top);
					}
					else
					{
						points[1] = new PointF(left, bottom);
						points[2] = new PointF(right, top);
					}
				}
				else if (wide)
				{
					points[1] = new PointF(left, bottom - weight * 4f);
					points[2] = new PointF(right, top + 4f * weight);
				}
				else
				{
					points[1] = new PointF(left + 4f * weight, bottom);
					points[2] = new PointF(right - 4f * weight, top);
				}
				if (element.arlj == 2)
				{
					path.AddLine(points[1], points[2]);
				}
				else
				{
					path.AddLine(points[2], points[1]);
				}
				break;
			}
		}

		/// <summary>
		/// Draws the element with anti-aliasing, then puts the graphics smoothing mode back so that
		/// drawing which follows is unaffected.
		/// </summary>
		internal override void __n5feceb66ffc86f38d952786c()
		{
			SmoothingMode previousMode;
			// The current mode is read before it is changed so that it can be restored at the end.
			previousMode = graphics.__n8527a891e224136950ff32ca();
			graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
			// The same akxe() test that makes the path empty also skips drawing here. The border
			// uses the element's positionX/positionY and the size from arnp().
			if (!element.armt().akxe())
			{
				DrawBorder(graphics, positionX, positionY, element.arnp().Width, element.arnp().Height);
			}
			graphics.__n5feceb66ffc86f38d952786c(previousMode);
		}
	}
