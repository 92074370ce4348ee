/*
 * Lays out the series of a depth chart with a category axis, series by series. The spacing angle
 * chooses the order of series and categories. Each category slot maps to an x position and a
 * radius scaled from the value axis, and ComputeArcPoints turns these into a PointF array. Each
 * series' round goes to CollectBranchPoints and its point triplets to DrawEntries. Date category
 * axes go to LayoutEntries instead. currentRound and nextRound are reused, holding one series at a
 * time.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    #region COMMON METHODS
    internal static void CollectContourPoints( RenderContext context, PrintLayout layout, float scale, double baseValue, int categoryCount )
    {
        EntryCollection2 entries = layout.GetPageList();
        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();

        // For a Date category axis, LayoutEntries handles the whole layout and nothing below runs.
        if ( categoryAxis.GetAxisKind() == AxisKind.Date )
        {
            LayoutEntries( context, layout, scale, baseValue );
            return;
        }

        #region DIMENSIONS

        // Both settings are read as percentages, so a value of 150 becomes 1.5.
        float wCorrection = layout.MinimumWidth() / 100f;
        float hCorrection = layout.MaximumWidth() / 100f;

        ArrayList nextRound = new ArrayList();

        // When IsRunning is true, both bounds and the baseValue parameter go through ComputeLog,
        // so the radius below compares values that have all been passed through it.
        double maxValue = valueAxis.IsRunning() ? valueAxis.ComputeLog( valueAxis.StartOffset() ) : valueAxis.StartOffset();
        double minValue = valueAxis.IsRunning() ? valueAxis.ComputeLog( valueAxis.MoveDistance() ) : valueAxis.MoveDistance();
        baseValue = valueAxis.IsRunning() ? valueAxis.ComputeLog( baseValue ) : baseValue;

        bool between = categoryAxis.IsBetweenTicks() || layout.IsModified();

        int slotCount;
        // Between ticks, n categories fill n slots. Otherwise points sit on slot edges and span
        // n-1 gaps. A single category would give zero, so it is forced to 1 to avoid dividing by
        // zero. Width 400 with 5 categories gives 80 between ticks, 100 on edges.
        if ( between )
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if ( slotCount == 0 ) slotCount = 1;
        }

        float slotWidth = layout.GetPageOneHost().GetWidth() / slotCount;
        // With slotWidth 80, wCorrection 1.5 and hCorrection 0.5, depth is 80 * 1.5 / 1.5 = 80.
        float depth = slotWidth * wCorrection / ( 1f + hCorrection );

        ArrayList currentRound = new ArrayList();
        IList series = entries.SortedCopy();

        #endregion
        #region ANGLES
        // Only angles in [0,360) match either branch, so any other spacing value lays out nothing.
        if ( ( 0 <= layout.SpacingValue() && layout.SpacingValue() < 90 ) || ( 180 <= layout.SpacingValue() && layout.SpacingValue() < 270 ) )
        {
            for ( int i = 0; i < series.Count; i++ )
            {
                // This branch starts from the last series. With 3 series and i = 0, seriesPos is
                // 2. It flips to 0 for angles in [180,270), and a looping fifth view flips it
                // back.
                int seriesPos = series.Count - 1 - i;
                if ( 180 <= layout.SpacingValue() && layout.SpacingValue() < 270 ) seriesPos = series.Count - 1 - seriesPos;
                if ( layout.GetPageFiveView().IsLooping() ) seriesPos = series.Count - 1 - seriesPos;

                ChartSeries2 chartSeries = (ChartSeries2)series[ seriesPos ];
                int seriesIndex = chartSeries.GetIndex();
                PointCollection points = chartSeries.GetPoints();

                for ( int j = 0; j < categoryCount; j++ )
                {
                    int slot = j;
                    // For angles in [180,270), categories are placed right to left.
                    if ( 180 <= layout.SpacingValue() && layout.SpacingValue() < 270 ) slot = categoryCount - 1 - slot;

                    float x = slotWidth * slot;
                    x = layout.GetPageOneHost().GetLeft() + x;
                    if ( between ) x += slotWidth / 2f;

                    int pointIndex = slot;
                    // pointIndex picks the data point while slot keeps the x position, so a
                    // looping category axis reads points in reverse without moving them.
                    if ( categoryAxis.IsLooping() ) pointIndex = categoryCount - 1 - slot;

                    AnimationSequence2 point = points.GetEntry( pointIndex );
                    // A null placeholder keeps currentRound aligned with the slots, and nothing is
                    // added to nextRound.
                    if ( point == null || point.IsEmpty() )
                    {
                        currentRound.Add( null );
                        continue;
                    }

                    double value = valueAxis.ScaleValue( point.Offset() );
                    // With base 0, value 50, max 100, min 0 and height 200, radius is (0 - 50) /
                    // 100 * 200 = -100.
                    float radius = (float)( baseValue - value ) / (float)( maxValue - minValue ) * layout.GetPageOneHost().GetHeight();
                    if ( valueAxis.IsLooping() ) radius = -radius;

                    object[] entry = new object[ 2 ];
                    entry[ 0 ] = point;
                    // ComputeArcPoints receives the one-based series index and the series count
                    // along with the position.
                    entry[ 1 ] = ComputeArcPoints( context, layout, scale, radius, x, depth, seriesIndex + 1, series.Count );
                    currentRound.Add( entry );

                    int pointSlot = 0;
                    // Selects which arc point is recorded for DrawEntries: index 1 for angles in
                    // [90,270), otherwise index 0.
                    if ( 90 <= layout.SpacingValue() && layout.SpacingValue() < 270 ) pointSlot = 1;

                    nextRound.Add( new object[] { seriesIndex, pointIndex, ( (PointF[])entry[ 1 ] )[ pointSlot ] } );
                }

                // Each series is handed on and cleared before the next is computed, so both lists
                // never mix series.
                CollectBranchPoints( context, layout, currentRound );
                currentRound.Clear();
                DrawEntries( context, layout, nextRound );
                nextRound.Clear();
            }
        }
        else if ( ( 90 <= layout.SpacingValue() && layout.SpacingValue() < 180 ) || ( 270 <= layout.SpacingValue() && layout.SpacingValue() < 360 ) )
        {
            for ( int i = 0; i < series.Count; i++ )
            {
                // This branch starts from the first series. It reverses for angles in [270,360),
                // and again when the fifth view loops.
                int seriesPos = i;
                if ( 270 <= layout.SpacingValue() && layout.SpacingValue() < 360 ) seriesPos = series.Count - 1 - seriesPos;
                if ( layout.GetPageFiveView().IsLooping() ) seriesPos = series.Count - 1 - seriesPos;

                ChartSeries2 chartSeries = (ChartSeries2)series[ seriesPos ];
                int seriesIndex = chartSeries.GetIndex();
                PointCollection points = chartSeries.GetPoints();

                for ( int j = 0; j < categoryCount; j++ )
                {
                    int slot = j;
                    if ( 270 <= layout.SpacingValue() && layout.SpacingValue() < 360 ) slot = categoryCount - 1 - slot;

                    float x = slotWidth * slot;
                    x = layout.GetPageOneHost().GetLeft() + x;
                    if ( between ) x += slotWidth / 2f;

                    int pointIndex = slot;
                    if ( categoryAxis.IsLooping() ) pointIndex = categoryCount - 1 - slot;

                    AnimationSequence2 point = points.GetEntry( pointIndex );
                    if ( point == null || point.IsEmpty() ) { currentRound.Add( null ); continue; }

                    double value = valueAxis.ScaleValue( point.Offset() );
                    float radius = (float)( baseValue - value ) / (float)( maxValue - minValue ) * layout.GetPageOneHost().GetHeight();
                    if ( valueAxis.IsLooping() ) radius = -radius;

                    object[] entry = new object[ 2 ];
                    entry[ 0 ] = point;
                    entry[ 1 ] = ComputeArcPoints( context, layout, scale, radius, x, depth, seriesIndex + 1, series.Count );
                    currentRound.Add( entry );

                    int pointSlot = 0;
                    // In this branch the condition holds only for angles in [90,180).
                    if ( 90 <= layout.SpacingValue() && layout.SpacingValue() < 270 ) pointSlot = 1;

                    nextRound.Add( new object[] { seriesIndex, pointIndex, ( (PointF[])entry[ 1 ] )[ pointSlot ] } );
                }

                // The same hand-off and clearing as the first branch keeps each series separate.
                CollectBranchPoints( context, layout, currentRound );
                currentRound.Clear();
                DrawEntries( context, layout, nextRound );
                nextRound.Clear();
            }
        }
        #endregion
    }
    #endregion
}
