/*
 * Draws a shape with curled edges as five separate paths over the bounds held in AppState, and
 * then draws its text. The first adjustment value sets the curl size dr. AppState.Orientation
 * mirrors the layout so the curled corner sits at the top-left, bottom-left, bottom-right or
 * top-right. Draw builds every part through CreateSegmentPath and fills them all with one brush
 * when a fill is set. It then outlines them when a line is set, so the outlines lie above all
 * fills, and DrawText runs last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MellaRio
{
	internal class CornerRoundedShape : ShapeBase
	{
        internal CornerRoundedShape(RenderContext3 worksheetHelper, float left, float top, ShapeStyle presetType) : base(worksheetHelper, left, top, presetType)
        {
		}

		internal override void Draw()
		{
            float rectX = AppState.GetLeft();
		    float rectY = AppState.GetTop();
		    float rectWidth = AppState.GetWidth();
		    float rectHeight = AppState.GetHeight();
		    RectangleF rect = new RectangleF(rectX, rectY, rectWidth, rectHeight);
		    // The brush is built from a rectangle covering the whole bounds rather than from any
		    // single part, so all five parts share one brush geometry.
		    GraphicsPath r0 = new GraphicsPath();
            r0.AddRectangle(rect);
		    Brush backBrush = DrawingHelper.CreatePathBrush(AppState.GetFill(), r0);
			Pen linePen = DrawingHelper.CreatePen(AppState.GetLine());

		    // Part indexes 0 to 4 select the pieces. Index 0 is the body outline with its spine, 1
		    // is the roll along the top or bottom edge, and 2 is the closed inner curl. Indexes 3
		    // and 4 are the curl pieces at the far end of the spine; index 4 reaches the default
		    // branch.
		    GraphicsPath path1 = CreateSegmentPath(rectX, rectY, rectWidth, rectHeight, 0);
            GraphicsPath path2 = CreateSegmentPath(rectX, rectY, rectWidth, rectHeight, 1);
            GraphicsPath path3 = CreateSegmentPath(rectX, rectY, rectWidth, rectHeight, 2);
            GraphicsPath path4 = CreateSegmentPath(rectX, rectY, rectWidth, rectHeight, 3);
            GraphicsPath path5 = CreateSegmentPath(rectX, rectY, rectWidth, rectHeight, 4);
			// Fill and outline are separate passes, so no later fill can cover an outline that was
			// already drawn.
			if (!AppState.GetFill().IsNoFill())
			{
				//Draw back
                Painter.FillPath(backBrush, path1);
                Painter.FillPath(backBrush, path2);
                Painter.FillPath(backBrush, path4);
                Painter.FillPath(backBrush, path3);
                Painter.FillPath(backBrush, path5);
			}
			if (!AppState.GetLine().IsNoLine())
			{
				//Draw Line
                Painter.DrawPath(linePen, path1);
                Painter.DrawPath(linePen, path2);
                Painter.DrawPath(linePen, path3);
                Painter.DrawPath(linePen, path4);
                Painter.DrawPath(linePen, path5);
			}

			base.DrawText();
		}

		/// <summary>
		/// Returns a new path for one part. The bounds come from the arguments, but dr comes from
		/// the AppState width and height. Angles follow GDI+: degrees clockwise from the positive x
		/// axis, with a negative sweep running counter-clockwise. The orientation branches mirror
		/// one another by moving the boxes and reversing these sweeps.
		/// </summary>
		private GraphicsPath CreateSegmentPath(float rectX, float rectY, float rectWidth, float rectHeight, int partIndex)
		{
			GraphicsPath path = new GraphicsPath();
			float adj = 0;
			// dr is the adjustment value as a fraction of 100000 of the shorter side. It falls
			// back to 13630 when there is no adjustment list or the list is empty. For a 200 by
			// 100 box, the default gives 13630 * 100 / 100000 = 13.63.
			if (AppState.Adjustments != null)
			{
				if (AppState.Adjustments.Values.Count > 0)
					adj = Convert.ToSingle(AppState.Adjustments.Values[0]) * (AppState.GetWidth() > AppState.GetHeight() ? AppState.GetHeight() : AppState.GetWidth()) / 100000;
				else
					adj = 13630 * (AppState.GetWidth() > AppState.GetHeight() ? AppState.GetHeight() : AppState.GetWidth()) / 100000;
			}
			else
				adj = 13630 * (AppState.GetWidth() > AppState.GetHeight() ? AppState.GetHeight() : AppState.GetWidth()) / 100000;

            float dr = adj;
			// A value outside 1 to 4 matches no case, and the path is returned empty.
			int this_orientationType = AppState.Orientation;
			switch (this_orientationType)
			{
				case 1:
				{
					// Orientation 1 puts the spine down the left side at x + dr and the roll
					// across the top.
					switch (partIndex)
					{
						case 0:
						{
							// The roll's end arc flows into the spine line and the bottom-left
							// curl arc. StartFigure then begins the bottom edge and right side as
							// a separate figure, so no segment joins them to the curl.
							path.AddArc(rectX + dr, rectY, dr, dr, 0, -180);
							path.AddLine(rectX + dr, rectY + dr / 2, rectX + dr, rectY + rectHeight - dr / 2);
							path.AddArc(rectX, rectY + rectHeight - dr, dr, dr, 0, 90);
							path.StartFigure();
							path.AddLine(rectX + dr / 2, rectY + rectHeight, rectX + rectWidth - 1.5f * dr, rectY + rectHeight);
							path.AddArc(rectX + rectWidth - 2 * dr, rectY + rectHeight - dr, dr, dr, 90, -90);
							path.AddLine(rectX + rectWidth - dr, rectY + rectHeight - dr / 2, rectX + rectWidth - dr, rectY + dr);
							// AddArc links from the previous end point with a straight segment. A
							// line at y + dr therefore runs implicitly from the right side to x +
							// 1.5dr before the half-size curl of diameter dr/2.
							path.AddArc(rectX + 1.25f * dr, rectY + dr / 2, dr / 2, dr / 2, 90, 180);
							path.AddLine(rectX + 1.5f * dr, rectY + dr / 2, rectX + 2 * dr, rectY + dr / 2);
							break;
						}
						case 1:
						{
							// Part 1 is the top roll: a right half-circle at its left end, then a
							// separate figure for its band. With x = 0, width 200 and dr = 13.63,
							// the band's lower line runs at y = 13.63 from 20.445 to 193.185.
							path.AddArc(rectX + dr, rectY, dr, dr, -90, 180);
							path.StartFigure();
							path.AddLine(rectX + 1.5f * dr, rectY + dr, rectX + rectWidth - dr / 2, rectY + dr);
							path.AddArc(rectX + rectWidth - dr, rectY, dr, dr, 90, -180);
							path.AddLine(rectX + rectWidth - dr / 2, rectY, rectX + 1.5f * dr, rectY);
							break;
						}
						case 2:
						{
							// Part 2 joins a quarter of the end circle to the half-size curl and
							// closes them, so it fills and outlines as one closed piece.
							path.AddArc(rectX + dr, rectY, dr, dr, 0, 90);
							path.AddArc(rectX + 1.25f * dr, rectY + dr / 2, dr / 2, dr / 2, 90, 180);
							path.CloseFigure();
							break;
						}
						case 3:
						{
							// Parts 3 and 4 build the curl at the foot of the spine. Each is a
							// half-size arc plus, in a separate figure, lines or an arc around the
							// square between x + dr/2 and x + dr.
							path.AddArc(rectX + 0.25f * dr, rectY + rectHeight - dr, dr / 2, dr / 2, -90, 180);
							path.StartFigure();
							path.AddLine(rectX + dr / 2, rectY + rectHeight - dr / 2, rectX + dr, rectY + rectHeight - dr / 2);
							path.AddLine(rectX + dr, rectY + rectHeight - dr / 2, rectX + dr, rectY + rectHeight - dr);
							path.AddLine(rectX + dr, rectY + rectHeight - dr, rectX + dr / 2, rectY + rectHeight - dr);
							break;
						}
						default:
						{
							path.AddArc(rectX + 0.25f * dr, rectY + rectHeight - dr, dr / 2, dr / 2, 90, -180);
							path.StartFigure();
							path.AddArc(rectX, rectY + rectHeight - dr, dr, dr, -90, -270);
							path.AddLine(rectX + dr, rectY + rectHeight - dr / 2, rectX + dr / 2, rectY + rectHeight - dr / 2);
							break;
						}
					}
					break;
				}
				// Orientation 2 mirrors orientation 1 top to bottom. The roll moves to the bottom,
				// y is measured from y + rectHeight, and the sweeps are reversed.
				case 2:
				{
					switch (partIndex)
					{
						case 0:
						{
							path.AddArc(rectX + dr, rectY + rectHeight - dr, dr, dr, 0, 180);
							path.AddLine(rectX + dr, rectY + rectHeight - dr / 2, rectX + dr, rectY + dr / 2);
							path.AddArc(rectX, rectY, dr, dr, 0, -90);
							path.StartFigure();
							path.AddLine(rectX + dr / 2, rectY, rectX + rectWidth - 1.5f * dr, rectY);
							path.AddArc(rectX + rectWidth - 2 * dr, rectY, dr, dr, 270, 90);
							path.AddLine(rectX + rectWidth - dr, rectY + dr / 2, rectX + rectWidth - dr, rectY + rectHeight - dr);
							path.AddArc(rectX + 1.25f * dr, rectY + rectHeight - dr, dr / 2, dr / 2, 270, -180);
							path.AddLine(rectX + 1.5f * dr, rectY + rectHeight - dr / 2, rectX + 2 * dr, rectY + rectHeight - dr / 2);
							break;
						}
						case 1:
						{
							path.AddArc(rectX + dr, rectY + rectHeight - dr, dr, dr, 270, 180);
							path.StartFigure();
							path.AddLine(rectX + 1.5f * dr, rectY + rectHeight, rectX + rectWidth - dr / 2, rectY + rectHeight);
							path.AddArc(rectX + rectWidth - dr, rectY + rectHeight - dr, dr, dr, 90, -180);
							path.AddLine(rectX + rectWidth - dr / 2, rectY + rectHeight - dr, rectX + 1.5f * dr, rectY + rectHeight - dr);
							break;
						}
						case 2:
						{
							path.AddArc(rectX + dr, rectY + rectHeight - dr, dr, dr, 0, -90);
							path.AddArc(rectX + 1.25f * dr, rectY + rectHeight - dr, dr / 2, dr / 2, 270, -180);
							path.CloseFigure();
							break;
						}
						case 3:
						{
							path.AddArc(rectX + 0.25f * dr, rectY + dr / 2, dr / 2, dr / 2, 270, 180);
							path.StartFigure();
							path.AddLine(rectX + dr / 2, rectY + dr, rectX + dr, rectY + dr);
							path.AddLine(rectX + dr, rectY + dr, rectX + dr, rectY + dr / 2);
							path.AddLine(rectX + dr, rectY + dr / 2, rectX + dr / 2, rectY + dr / 2);
							break;
						}
						default:
						{
							path.AddArc(rectX + 0.25f * dr, rectY + dr / 2, dr / 2, dr / 2, 270, 180);
							path.StartFigure();
							path.AddArc(rectX, rectY, dr, dr, 90, 270);
							path.AddLine(rectX + dr, rectY + dr / 2, rectX + dr / 2, rectY + dr / 2);
							break;
						}
					}
					break;
				}
				// Orientation 3 mirrors orientation 1 both ways: the spine sits at x + rectWidth -
				// dr and the roll runs along the bottom. Its part 1 adds the band lines before the
				// end arc, so the figure order differs from the other orientations.
				case 3:
				{
					switch (partIndex)
					{
						case 0:
						{
							path.AddArc(rectX + rectWidth - 2 * dr, rectY + rectHeight - dr, dr, dr, 180, -180);
							path.AddLine(rectX + rectWidth - dr, rectY + rectHeight - dr / 2, rectX + rectWidth - dr, rectY + dr / 2);
							path.AddArc(rectX + rectWidth - dr, rectY, dr, dr, 180, 90);
							path.StartFigure();
							path.AddLine(rectX + rectWidth - dr / 2, rectY, rectX + 1.5f * dr, rectY);
							path.AddArc(rectX + dr, rectY, dr, dr, 270, -90);
							path.AddLine(rectX + dr, rectY + dr / 2, rectX + dr, rectY + rectHeight - dr);
							path.AddLine(rectX + dr, rectY + rectHeight - dr, rectX + rectWidth - 1.5f * dr, rectY + rectHeight - dr);
							path.AddArc(rectX + rectWidth - 1.75f * dr, rectY + rectHeight - dr, dr / 2, dr / 2, 270, 180);
							path.AddLine(rectX + rectWidth - 1.5f * dr, rectY + rectHeight - dr / 2, rectX + rectWidth - 2 * dr, rectY + rectHeight - dr / 2);
							break;
						}
						case 1:
						{
							path.AddLine(rectX + rectWidth - 1.5f * dr, rectY + rectHeight - dr, rectX + dr / 2, rectY + rectHeight - dr);
							path.AddArc(rectX, rectY + rectHeight - dr, dr, dr, 270, -180);
							path.AddLine(rectX + dr / 2, rectY + rectHeight, rectX + rectWidth - 1.5f * dr, rectY + rectHeight);
							path.StartFigure();
							path.AddArc(rectX + rectWidth - 2 * dr, rectY + rectHeight - dr, dr, dr, 90, 180);
							break;
						}
						case 2:
						{
							path.AddArc(rectX + rectWidth - 2 * dr, rectY + rectHeight - dr, dr, dr, 270, -90);
							path.AddArc(rectX + rectWidth - 1.75f * dr, rectY + rectHeight - dr, dr / 2, dr / 2, 90, -180);
							path.CloseFigure();
							break;
						}
						case 3:
						{
							path.AddArc(rectX + rectWidth - 0.75f * dr, rectY + dr / 2, dr / 2, dr / 2, 270, -180);
							path.StartFigure();
							path.AddLine(rectX + rectWidth - dr / 2, rectY + dr, rectX + rectWidth - dr, rectY + dr);
							path.AddLine(rectX + rectWidth - dr, rectY + dr, rectX + rectWidth - dr, rectY + dr / 2);
							path.AddLine(rectX + rectWidth - dr, rectY + dr / 2, rectX + rectWidth - dr / 2, rectY + dr / 2);
							break;
						}
						default:
						{
							path.AddArc(rectX + rectWidth - 0.75f * dr, rectY + dr / 2, dr / 2, dr / 2, 270, -180);
							path.AddArc(rectX + rectWidth - dr, rectY, dr, dr, 90, -270);
							path.AddLine(rectX + rectWidth - dr, rectY + dr / 2, rectX + rectWidth - dr / 2, rectY + dr / 2);
							path.StartFigure();
							break;
						}
					}
					break;
				}
				// Orientation 4 mirrors orientation 1 left to right, with the spine on the right
				// and the roll along the top.
				case 4:
				{
					switch (partIndex)
					{
						case 0:
						{
							path.AddArc(rectX + rectWidth - 2 * dr, rectY, dr, dr, 180, 180);
							path.AddLine(rectX + rectWidth - dr, rectY + dr / 2, rectX + rectWidth - dr, rectY + rectHeight - dr / 2);
							path.AddArc(rectX + rectWidth - dr, rectY + rectHeight - dr, dr, dr, 180, -90);
							path.StartFigure();
							path.AddLine(rectX + rectWidth - dr / 2, rectY + rectHeight, rectX + 1.5f * dr, rectY + rectHeight);
							path.AddArc(rectX + dr, rectY + rectHeight - dr, dr, dr, 90, 90);
							path.AddLine(rectX + dr, rectY + rectHeight - dr / 2, rectX + dr, rectY + dr);
							path.AddArc(rectX + rectWidth - 1.75f * dr, rectY + dr / 2, dr / 2, dr / 2, 90, -180);
							path.AddLine(rectX + rectWidth - 1.5f * dr, rectY + dr / 2, rectX + rectWidth - 2 * dr, rectY + dr / 2);
							break;
						}
						case 1:
						{
							path.AddLine(rectX + rectWidth - 1.5f * dr, rectY, rectX + dr / 2, rectY);
							path.AddArc(rectX, rectY, dr, dr, 270, -180);
							path.AddLine(rectX + dr / 2, rectY + dr, rectX + rectWidth - 1.5f * dr, rectY + dr);
							path.StartFigure();
							path.AddArc(rectX + rectWidth - 2 * dr, rectY, dr, dr, 90, 180);
							break;
						}
						case 2:
						{
							path.AddArc(rectX + rectWidth - 2 * dr, rectY, dr, dr, 180, -90);
							path.AddArc(rectX + rectWidth - 1.75f * dr, rectY + dr / 2, dr / 2, dr / 2, 90, -180);
							path.CloseFigure();
							break;
						}
						case 3:
						{
							path.AddArc(rectX + rectWidth - 0.75f * dr, rectY + rectHeight - dr, dr / 2, dr / 2, 90, 180);
							path.StartFigure();
							path.AddLine(rectX + rectWidth - dr / 2, rectY + rectHeight - dr, rectX + rectWidth - dr, rectY + rectHeight - dr);
							path.AddLine(rectX + rectWidth - dr, rectY + rectHeight - dr / 2, rectX + rectWidth - dr / 2, rectY + rectHeight - dr / 2);
							break;
						}
						default:
						{
							path.AddArc(rectX + rectWidth - 0.75f * dr, rectY + rectHeight - dr, dr / 2, dr / 2, 90, 180);
							path.AddArc(rectX + rectWidth - dr, rectY + rectHeight - dr, dr, dr, 270, 270);
							path.StartFigure();
							path.AddLine(rectX + rectWidth - dr, rectY + rectHeight - dr / 2, rectX + rectWidth - dr / 2, rectY + rectHeight - dr / 2);
							break;
						}
					}
					break;
				}
			}
		    return path;
		}
	}
}
