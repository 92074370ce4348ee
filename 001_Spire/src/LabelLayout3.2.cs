/*
 * Draws the grid rings of a radar-style chart for one value axis. Each ring is a polygon with
 * count vertices around the center of bounds, one ring per major and per minor step between the
 * axis minimum and maximum. When the style's avpl() is true a ring is drawn as joined gridline
 * segments; otherwise, if the tick mode allows, short tick marks cross each spoke. Major rings are
 * drawn before minor rings, and every line goes through LineDrawer.amim.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout3
{
    internal static void DrawSpiral(RenderContext2 context, ValueAxis axis, Rectangle bounds, int count)
    {
        if (MathUtil.avmz(bounds))
        {
            return;
        }

        // Major tick half-length comes from ScaleTo40Percent and minor from ScaleTo28Percent, both
        // applied to the same Size.
        float major_tick_size = ScaleTo40Percent(axis.pdf().__n5feceb66ffc86f38d952786c().Size);
        float minor_tick_size = ScaleTo28Percent(axis.pdf().__n5feceb66ffc86f38d952786c().Size);

        // Angle between neighbouring spokes: count 6 gives π/3. With count 0 this is infinity, but
        // the vertex loops then never run.
        double angle_diff_between_two_steps = 2 * Math.PI / count;

        double center_x = bounds.X + bounds.Width / 2.0;
        double center_y = bounds.Y + bounds.Height / 2.0;
        // Width is an int, so this is integer division: a width of 101 gives radius 50, while the
        // center offset is 50.5.
        double radius = bounds.Width / 2;

        double max_val;
        double min_val;
        double major_unit;
        double minor_unit;

        // When pda().cxd is set and this axis is the one cxr() returns, the limits come from the
        // fields pcb to pce, each passed through MathUtil.avmy when __ne7f6c011776e8db7cd330b54()
        // is true. Otherwise the accessor methods supply them.
        if (axis.pda().cxd && object.ReferenceEquals(axis, axis.pda().cxr()))
        {
            max_val = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(axis.pcb) : axis.pcb;
            min_val = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(axis.pcc) : axis.pcc;
            major_unit = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(axis.pcd) : axis.pcd;
            minor_unit = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(axis.pce) : axis.pce;
        }
        else
        {
            max_val = axis.__n4a44dc15364204a80fe80e90();
            min_val = axis.pdi();
            major_unit = axis.pdj();
            minor_unit = axis.pdk();
        }

        // Major rings
        if (major_unit > 0)
        {
            // The first ring is one unit above the minimum, so no ring is drawn at the center. If
            // max equals min, min plus a positive unit already exceeds max, so the loop never
            // starts and the division below never meets a zero span.
            for (double value = min_val + major_unit; value <= max_val; value = MathUtil.avmu(value, major_unit))
            {
                // Radius 100, min 0, max 50 and value 10 give a ring of radius 20.
                double ring_radius = radius * Math.Abs(value - min_val) / (max_val - min_val);
                // Vertices start at the top and go clockwise: the angle decreases, and y is
                // subtracted to match screen coordinates.
                double on_screen_angle = Math.PI / 2;
                PointF previous_point = PointF.Empty;

                for (int step = 0; step < count; step++)
                {
                    if (axis.pdd().avpl())
                    {
                        double ray_x = center_x + ring_radius * Math.Cos(on_screen_angle);
                        double ray_y = center_y - ring_radius * Math.Sin(on_screen_angle);
                        PointF current_point = new PointF((float)ray_x, (float)ray_y);

                        if (step == 0)
                        {
                            // Seeds previous_point with the vertex one step counter-clockwise,
                            // which is the ring's last vertex, so the first segment closes the
                            // polygon. With count 4 the vertices are at π/2, 0, −π/2 and −π, and
                            // the seed at π is the same point as −π.
                            double prev_x = center_x + ring_radius * Math.Cos(on_screen_angle + angle_diff_between_two_steps);
                            double prev_y = center_y - ring_radius * Math.Sin(on_screen_angle + angle_diff_between_two_steps);
                            previous_point = new PointF((float)prev_x, (float)prev_y);
                        }

                        // line from current position to last
                        if (Math.Abs(current_point.X - previous_point.X) > 1f || Math.Abs(current_point.Y - previous_point.Y) > 1f)
                        {
                            // previous_point moves only when a segment is drawn. Sub-pixel steps
                            // therefore add up until the gap exceeds 1 pixel.
                            LineDrawer.amim(context, current_point, previous_point, axis.pdd());
                            previous_point = current_point;
                        }
                    }
                    else if (axis.__n3fdba35f04dc8c462986c992() != LayoutMode.None && !axis.pde().avpl() && axis.__n19581e27de7ced00ff1ce50b())
                    {
                        // Both ends lie at distance √(r²+t²) and angle ±atan(t/r). That is the
                        // ring vertex moved t either way at right angles to the spoke, so the tick
                        // is 2t long. With r 3 and t 4 the ends lie 5 from the center.
                        double tick_angle = Math.Atan(major_tick_size / ring_radius);
                        double tick_radius = Math.Sqrt(Math.Pow(ring_radius, 2.0) + Math.Pow(major_tick_size, 2.0));
                        double tick_p1_x = center_x + tick_radius * Math.Cos(on_screen_angle + tick_angle);
                        double tick_p1_y = center_y - tick_radius * Math.Sin(on_screen_angle + tick_angle);
                        PointF tick_p1 = new PointF((float)tick_p1_x, (float)tick_p1_y);
                        double tick_p2_x = center_x + tick_radius * Math.Cos(on_screen_angle - tick_angle);
                        double tick_p2_y = center_y - tick_radius * Math.Sin(on_screen_angle - tick_angle);
                        PointF tick_p2 = new PointF((float)tick_p2_x, (float)tick_p2_y);

                        LineDrawer.amim(context, tick_p1, tick_p2, axis.pdc());
                    }

                    // The angle advances whether or not anything was drawn, so each step stays on
                    // its own spoke.
                    on_screen_angle -= angle_diff_between_two_steps;
                }
            }
        }

        // Minor rings
        if (minor_unit > 0)
        {
            // Repeats the major pass with minor_unit, the pde() style and minor_tick_size. A value
            // on both grids gets both rings.
            for (double value = min_val + minor_unit; value <= max_val; value = MathUtil.avmu(value, minor_unit))
            {
                double ring_radius = radius * Math.Abs(value - min_val) / (max_val - min_val);
                double on_screen_angle = Math.PI / 2;
                PointF previous_point = PointF.Empty;

                for (int step = 0; step < count; step++)
                {
                    if (axis.pde().avpl())
                    {
                        double ray_x = center_x + ring_radius * Math.Cos(on_screen_angle);
                        double ray_y = center_y - ring_radius * Math.Sin(on_screen_angle);
                        PointF current_point = new PointF((float)ray_x, (float)ray_y);

                        if (step == 0)
                        {
                            double prev_x = center_x + ring_radius * Math.Cos(on_screen_angle + angle_diff_between_two_steps);
                            double prev_y = center_y - ring_radius * Math.Sin(on_screen_angle + angle_diff_between_two_steps);
                            previous_point = new PointF((float)prev_x, (float)prev_y);
                        }

                        // line from current position to last
                        if (Math.Abs(current_point.X - previous_point.X) > 1f || Math.Abs(current_point.Y - previous_point.Y) > 1f)
                        {
                            LineDrawer.amim(context, current_point, previous_point, axis.pde());
                            previous_point = current_point;
                        }
                    }
                    else if (axis.__n4523540f1504cd17100c4835() != LayoutMode.None && axis.__n19581e27de7ced00ff1ce50b())
                    {
                        // Ticks here need only the minor tick mode and
                        // __n19581e27de7ced00ff1ce50b(). They share the pdc() style with major
                        // ticks.
                        double tick_angle = Math.Atan(minor_tick_size / ring_radius);
                        double tick_radius = Math.Sqrt(Math.Pow(ring_radius, 2.0) + Math.Pow(minor_tick_size, 2.0));
                        double tick_p1_x = center_x + tick_radius * Math.Cos(on_screen_angle + tick_angle);
                        double tick_p1_y = center_y - tick_radius * Math.Sin(on_screen_angle + tick_angle);
                        PointF tick_p1 = new PointF((float)tick_p1_x, (float)tick_p1_y);
                        double tick_p2_x = center_x + tick_radius * Math.Cos(on_screen_angle - tick_angle);
                        double tick_p2_y = center_y - tick_radius * Math.Sin(on_screen_angle - tick_angle);
                        PointF tick_p2 = new PointF((float)tick_p2_x, (float)tick_p2_y);

                        LineDrawer.amim(context, tick_p1, tick_p2, axis.pdc());
                    }

                    on_screen_angle -= angle_diff_between_two_steps;
                }
            }
        }
    }
}
