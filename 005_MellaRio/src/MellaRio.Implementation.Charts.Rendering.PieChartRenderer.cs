/*
 * Draws a pie chart in two passes over the same slices, both walking the slice angles from the
 * same starting edge. The first pass fills and outlines each slice, pushed outward along its
 * middle angle by its explosion. It also gathers every slice path into one combined path and a
 * list. The second pass places each data label at the outer edge of its slice and may draw a
 * leader line routed using the combined bounds and the slice list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents a renderer for a pie chart.
/// </summary>
internal partial struct PieChartRenderer
{
    #region Methods
    private static void DrawPies( RenderContext context, LayoutContext layout, Rectangle rect, ChartData data )
    {
        layout.Reset();
        int seriesIndex = data.GetSeriesIndex();
        // Absolute values are summed, so negative values still give positive slices.
        double sum = 0;
        SliceCollection slices = data.GetSlices();

        for ( int index = 0; index < slices.Count; index++ )
        {
            sum += Math.Abs( slices.GetValueItem( index ).GetValue() );
        }

        // Calculate first
        double x = rect.X + rect.Width / 2d;
        double y = rect.Y + rect.Height / 2d;
        // GDI+ sweeps clockwise from 3 o'clock while endAngle counts counterclockwise. Both track
        // the same edge: a first-slice angle of 0 gives -90 and 90, both meaning 12 o'clock.
        double startAngle = data.GetFirstSliceAngle() - 90f;
        double angle = 0;
        double endAngle = 90f - data.GetFirstSliceAngle();

        GraphicsPath path = new GraphicsPath();
        ArrayList list = new ArrayList();

        // The base radius shrinks so the most exploded slice still fits: a width of 200 with a
        // maximum explosion of 25 gives 100 / 1.25 = 80.
        double dr = rect.Width / 2d / ( 1f + data.GetMaxExplosion() / 100f );

        for ( int serieIndex = 0; serieIndex < slices.Count; serieIndex++ )
        {
            #region Calculate Attribute

            slices.GetItem( serieIndex ).GetLabel();
            angle = ComputeAngle( slices.GetValueItem( serieIndex ).GetValue(), sum );
            // This is the slice's middle angle. A 90-degree first slice starting at the top gives
            // 90 - 45 = 45 degrees, up and to the right.
            double radianAngle = ( endAngle - angle / 2d ) * Math.PI / 180d % ( 2 * Math.PI );
            DataPoint2 point = slices.GetItem( serieIndex );
            double ex = point.GetExplosion() / 100f;
            double deltaRadius = dr * ex;
            double deltaX = deltaRadius * Math.Cos( radianAngle );
            double deltaY = deltaRadius * Math.Sin( radianAngle );

            deltaX = x + deltaX;
            // Y is subtracted because screen y grows downward.
            deltaY = y - deltaY;

            RectangleF r = new RectangleF( ( float ) ( deltaX - dr ), ( float ) ( deltaY - dr ), ( float ) ( 2 * dr ), ( float ) ( 2 * dr ) );

            // The bump comes after the offset is computed, so it changes only the drawn sweep and
            // the running angles.
            if ( angle == 0 )
            {
                angle = 0.001;
            }

            #endregion

            // Render Filled Pies
            GraphicsPath tPath = new GraphicsPath();
            tPath.AddPie( r.X, r.Y, r.Width, r.Height, ( float ) startAngle, ( float ) angle );
            RectangleF bounds = PieOutlineBounds( r, ( float ) startAngle, ( float ) angle );

            using ( Brush brush = BrushFactory.CreateBrush( point.GetFill(), bounds ) )
            {
                context.FillPath( brush, tPath );
            }

            path.AddPath( tPath, false );
            // The combined path feeds the label pass's pie bounds, and the list is handed to
            // connector routing.
            list.Add( tPath );

            // Outlines
            using ( Pen p = ShapeDrawer.CreatePen( point.GetLine() ) )
            {
                context.DrawPath( p, tPath );
            }

            startAngle = startAngle + angle;
            endAngle = endAngle - angle;
        }

        // Rendering the data labels
        endAngle = 90f - data.GetFirstSliceAngle();
        RectangleF pieBounds = PathBounds.GetBounds( path );

        for ( int index = 0; index < slices.Count; index++ )
        {
            DataPoint2 point = slices.GetItem( index );
            LabelInfo label = point.GetLabel();
            double share;

            // With no total, every label gets a share of 0.01.
            if ( sum == 0 )
            {
                share = 0.01;
            }
            else
            {
                share = Math.Abs( point.GetValue() ) / sum;
            }

            angle = ComputeAngle( slices.GetValueItem( index ).GetValue(), sum );
            double angleInDegrees = ( endAngle - angle / 2d ) % 360d;
            double angleInRadians = angleInDegrees * Math.PI / 180d;
            label.Angle = angleInRadians;

            double explosion = point.GetExplosion() / 100f;
            // The anchor sits on the exploded slice's outer edge: with dr 80 and explosion 25 it
            // is at 100 from the centre.
            double deltaRadius = ( 1d + explosion ) * dr;
            double deltaX = deltaRadius * Math.Cos( angleInRadians );
            double deltaY = deltaRadius * Math.Sin( angleInRadians );

            deltaX = x + deltaX;
            deltaY = y - deltaY;

            RectangleF labelBounds = label.Bounds;
            DrawCellText( context, layout, seriesIndex, index, share, labelBounds, 0d );
            label.AnchorPoint = new PointF( ( float ) deltaX, ( float ) deltaY );
            float connectorOffset = ( float ) ( dr * ayig );

            // Leader lines are drawn only for labels placed by BestFit or Automatic.
            if ( data.HasLeaderLines() && ( label.GetPosition() == LabelPosition.BestFit || label.GetPosition() == LabelPosition.Automatic ) )
            {
                DrawRoutedConnector( context, pieBounds, list, data.GetLeaderLineFormat(), labelBounds, label.AnchorPoint, connectorOffset );
            }

            endAngle = endAngle - angle;
        }
    }
    #endregion
}
